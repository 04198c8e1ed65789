using TouchScript.Behaviors.Visualizer;

namespace TouchScript.Examples.Cube
{
    /// <summary>
    /// Demo script to customize touch proxies. Here the script hides touches
    /// that come from a redirected input source.
    /// </summary>
    public class CustomTouchProxy : TouchProxy
    {
        protected override void updateOnce(TouchPoint touch)
        {
            // Touches from a RedirectInput source are hidden; the base update still runs for every
            // touch.
            if (touch.InputSource is RedirectInput) Hide();

            base.updateOnce(touch);
        }
    }
}
