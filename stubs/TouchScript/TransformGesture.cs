// Stand-in for TouchScript: the one-touch transform (drag) gesture. Not TouchScript's code; written from what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// Begins when a touch starts over this object's 2D collider, is Changed while that touch moves
    /// (moving the object by the touch's world delta) and ends with the touch. The frame after it
    /// ends or is cancelled, with no touch followed, it is Possible again.
    /// </summary>
    public class TransformGesture : Gesture
    {
        private bool tracking;
        private int fingerId;

        protected override void StopTracking()
        {
            tracking = false;
        }

        private void Update()
        {
            List<Touch> touches = ActiveTouches();

            if (tracking)
            {
                int index = touches.FindIndex(t => t.fingerId == fingerId);
                if (index < 0)
                {
                    // The touch vanished without an end phase.
                    tracking = false;
                    State = GestureState.Ended;
                    return;
                }
                Touch touch = touches[index];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    tracking = false;
                    State = GestureState.Ended;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 current, previous;
                    if (ScreenToWorld(touch.position, out current) &&
                        ScreenToWorld(touch.position - touch.deltaPosition, out previous))
                    {
                        Vector2 delta = current - previous;
                        transform.position += new Vector3(delta.x, delta.y, 0f);
                    }
                    State = GestureState.Changed;
                }
                return;
            }

            if (State == GestureState.Ended || State == GestureState.Cancelled || State == GestureState.Failed)
            {
                State = GestureState.Possible;
            }

            Collider2D area = GetComponent<Collider2D>();
            if (area == null) return;
            foreach (Touch touch in touches)
            {
                if (touch.phase != TouchPhase.Began) continue;
                Vector2 world;
                if (ScreenToWorld(touch.position, out world) && area.OverlapPoint(world))
                {
                    tracking = true;
                    fingerId = touch.fingerId;
                    State = GestureState.Began;
                    return;
                }
            }
        }
    }
}
