// Stand-in for TouchScript: the visualizer's touch proxy. Not TouchScript's code; written from what src/ calls.
using UnityEngine;

namespace TouchScript.Behaviors.Visualizer
{
    /// <summary>
    /// The object that shows one touch. The visualizer (here the host) calls Init when a touch
    /// starts and UpdateTouch when it moves.
    /// </summary>
    public class TouchProxy : MonoBehaviour
    {
        // The visualizer's call for a new touch: parents the proxy, shows it and places it.
        public void Init(RectTransform parent, TouchPoint touch)
        {
            transform.SetParent(parent);
            Show();
            updateOnce(touch);
        }

        // The visualizer's call for a moved touch.
        public void UpdateTouch(TouchPoint touch)
        {
            updateOnce(touch);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        // Places the proxy at the touch.
        protected virtual void updateOnce(TouchPoint touch)
        {
            transform.position = new Vector3(touch.Position.x, touch.Position.y, 0f);
        }
    }
}
