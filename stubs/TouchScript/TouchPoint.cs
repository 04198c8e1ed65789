// Stand-in for TouchScript: touch points and their input sources. Not TouchScript's code; written from what src/ calls.
using UnityEngine;
using TouchScript.InputSources;

namespace TouchScript.InputSources
{
    /// <summary>
    /// A source of touches.
    /// </summary>
    public interface IInputSource
    {
    }
}

namespace TouchScript
{
    /// <summary>
    /// A touch as the visualizer sees it: its id, screen position in pixels and input source.
    /// </summary>
    public class TouchPoint
    {
        public TouchPoint(int id, Vector2 position, IInputSource inputSource)
        {
            Id = id;
            Position = position;
            InputSource = inputSource;
        }

        public int Id { get; private set; }

        public Vector2 Position { get; set; }

        public IInputSource InputSource { get; private set; }
    }
}
