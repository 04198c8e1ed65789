// Stand-in for the Unity engine: the Animator playing one clip, with its events. Not Unity's code; written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // An event of the clip: at normalised time `time` (0..1) the animator sends `functionName` to its object.
    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public struct AnimatorStateInfo
    {
        // Seconds of the clip.
        public float length;
        // Time / length; goes past 1 once the clip has played over.
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        // The clip, set by the host as the clip asset would set it.
        public float clipLength;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        float playSpeed = 1f;
        // Seconds played.
        double time;

        public float speed
        {
            get { return playSpeed; }
            set { playSpeed = value; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimatorStateInfo info;
            info.length = clipLength;
            info.normalizedTime = (float)Normalized(time);
            return info;
        }

        public double GetTime()
        {
            return time;
        }

        double Normalized(double seconds)
        {
            return clipLength > 0f ? seconds / clipLength : 0.0;
        }

        void Update()
        {
            double before = Normalized(time);
            time = Math.Max(0.0, time + Time.deltaTime * playSpeed);
            double after = Normalized(time);
            if (after > before)
            {
                SendEvents(before, after);
            }
        }

        // Sends the events whose time falls in (before, after], as Unity sends animation events; an
        // event at 0 goes out on the first step.
        void SendEvents(double before, double after)
        {
            foreach (AnimationEvent e in events.OrderBy(e => e.time).ToList())
            {
                if (e.time > before && e.time <= after || e.time == 0 && before == 0)
                {
                    gameObject.SendMessage(e.functionName);
                }
            }
        }
    }
}
