// Stand-in for TouchScript: the Cube example's redirected input source. Not TouchScript's code; written from what src/ calls.
using TouchScript.InputSources;
using UnityEngine;

namespace TouchScript.Examples.Cube
{
    /// <summary>
    /// An input source whose touches the Cube example's proxies hide; nothing more is needed here.
    /// </summary>
    public class RedirectInput : MonoBehaviour, IInputSource
    {
    }
}
