// Stand-in for TouchScript: the gesture base. Not TouchScript's code; written from what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// Gestures read UnityEngine.Input.touches each frame in their own Update. A cancelled gesture
    /// ignores the touches that were down until they lift.
    /// </summary>
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Possible,
            Began,
            Changed,
            Ended,
            Cancelled,
            Failed,
            Recognized = Ended
        }

        private GestureState state = GestureState.Possible;
        private List<int> ignoredFingers;

        public GestureState State
        {
            get { return state; }
            protected set { state = value; }
        }

        public void Cancel(bool cancelTouches, bool returnTouches)
        {
            StopTracking();
            if (ignoredFingers == null) ignoredFingers = new List<int>();
            foreach (Touch touch in Input.touches)
            {
                if (!ignoredFingers.Contains(touch.fingerId)) ignoredFingers.Add(touch.fingerId);
            }
            state = GestureState.Cancelled;
        }

        // Called by Cancel: forget the touches being followed.
        protected abstract void StopTracking();

        // The touches of this frame that the gesture may use; forgets ignored fingers that lifted.
        protected List<Touch> ActiveTouches()
        {
            Touch[] touches = Input.touches;
            List<Touch> result = new List<Touch>(touches.Length);
            if (ignoredFingers != null)
            {
                ignoredFingers.RemoveAll(id => System.Array.FindIndex(touches, t => t.fingerId == id) < 0);
            }
            foreach (Touch touch in touches)
            {
                if (ignoredFingers != null && ignoredFingers.Contains(touch.fingerId))
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        ignoredFingers.Remove(touch.fingerId);
                    }
                    continue;
                }
                result.Add(touch);
            }
            return result;
        }

        // A screen point as a world point on the XY plane (orthographic main camera); false without one.
        protected static bool ScreenToWorld(Vector2 screen, out Vector2 world)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                world = Vector2.zero;
                return false;
            }
            Vector3 point = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
            world = new Vector2(point.x, point.y);
            return true;
        }
    }
}
