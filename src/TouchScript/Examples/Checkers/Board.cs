using System;
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript.Examples.Checkers
{
    /// <summary>
    /// Demo script to rotate a board around it's Z axis with an XY plane <see cref="PinnedTransformGesture"/>.
    /// </summary>
    public class Board : MonoBehaviour
    {
        private PinnedTransformGesture gesture;

        private void OnEnable()
        {
            gesture = GetComponent<PinnedTransformGesture>();
            // Requires a PinnedTransformGesture on the same object. Unsubscribed in OnDisable, so
            // no rotation happens while disabled.
            gesture.Transformed += transformedHandler;
        }

        private void OnDisable()
        {
            gesture.Transformed -= transformedHandler;
        }

        private void transformedHandler(object sender, EventArgs e)
        {
            // Applies only the change since the last event, so the rotation builds up. Multiplying
            // on the right rotates in local space.
            transform.localRotation *= Quaternion.AngleAxis(gesture.DeltaRotation, gesture.RotationAxis);
        }
    }
}
