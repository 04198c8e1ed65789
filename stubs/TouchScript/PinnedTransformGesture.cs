// Stand-in for TouchScript: the pinned (rotate-only) transform gesture. Not TouchScript's code; written from what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// For each moving touch, raises Transformed with DeltaRotation: the degrees the touch turned
    /// around the object's position on the XY plane, counter-clockwise positive, about RotationAxis.
    /// </summary>
    public class PinnedTransformGesture : Gesture
    {
        public event EventHandler<EventArgs> Transformed;

        private float deltaRotation;

        public float DeltaRotation
        {
            get { return deltaRotation; }
        }

        public Vector3 RotationAxis
        {
            get { return Vector3.forward; }
        }

        protected override void StopTracking()
        {
            // Touches are not followed between frames; Cancel's ignored fingers are enough.
        }

        private void Update()
        {
            if (State == GestureState.Cancelled || State == GestureState.Ended || State == GestureState.Failed)
            {
                State = GestureState.Possible;
            }

            List<Touch> touches = ActiveTouches();
            Vector3 pin = transform.position;
            foreach (Touch touch in touches)
            {
                if (touch.phase != TouchPhase.Moved) continue;
                Vector2 current, previous;
                if (!ScreenToWorld(touch.position, out current) ||
                    !ScreenToWorld(touch.position - touch.deltaPosition, out previous)) return;

                Vector2 from = new Vector2(previous.x - pin.x, previous.y - pin.y);
                Vector2 to = new Vector2(current.x - pin.x, current.y - pin.y);
                // No angle is defined for a touch on the pin itself.
                if (from.sqrMagnitude < 1e-12f || to.sqrMagnitude < 1e-12f) continue;

                float cross = from.x * to.y - from.y * to.x;
                float dot = from.x * to.x + from.y * to.y;
                deltaRotation = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;

                EventHandler<EventArgs> handler = Transformed;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }
    }
}
