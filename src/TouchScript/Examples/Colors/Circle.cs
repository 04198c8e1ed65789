/*
 * Merges dragged circles. When a circle under an active transform gesture touches another Circle,
 * both are removed and a copy of this one takes their place, with a combined size and a blended
 * colour. isDestroyed stops a removed circle from merging again when the other circle's trigger
 * also fires.
 */
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript.Examples.Colors
{
    public class Circle : MonoBehaviour
    {
        private bool isDestroyed;

        public Color Kill()
        {
            isDestroyed = true;
            GetComponent<TransformGesture>().Cancel(true, true);
            GetComponent<TransformGesture>().Cancel(true, true);
            var color = GetComponent<Renderer>().sharedMaterial.color;
            Destroy(gameObject);
            return color;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (isDestroyed) return;
            var tg = GetComponent<TransformGesture>();
            // Only a circle that is currently being moved by its gesture starts a merge.
            if (tg.State != Gesture.GestureState.Changed && tg.State != Gesture.GestureState.Began) return;

            var circle = other.GetComponent<Circle>();
            if (!circle) return;

            var otherColor = circle.Kill();
            // The scales combine like areas: scales 3 and 4 give sqrt(9 + 16) = 5.
            var newScale = Mathf.Sqrt(circle.transform.localScale.x * circle.transform.localScale.x +
                                      transform.localScale.x * transform.localScale.x);
            var newColor = Color.Lerp(GetComponent<Renderer>().sharedMaterial.color, otherColor, 0.5f);

            var newCircle = GameObject.Instantiate(gameObject);
            newCircle.transform.SetParent(transform.parent);
            newCircle.transform.localPosition = transform.localPosition;
            newCircle.transform.localRotation = transform.localRotation;
            // Y stays at 1, so only X and Z carry the new size.
            newCircle.transform.localScale = new Vector3(newScale, 1, newScale);
            newCircle.GetComponent<Renderer>().sharedMaterial.color = newColor;
            Kill();
        }
    }
}
