/*
 * Computes two-finger pinch and rotation gestures into static fields. Each Calculate call first
 * zeroes them, then fills them only when exactly two touches exist and at least one moved this
 * frame. Distances are in screen pixels and angles are in degrees from Angle, with the rotation
 * change scaled by pinchTurnRatio.
 */
using UnityEngine;

public class DetectTouchMovement : MonoBehaviour
{
    const float pinchTurnRatio = Mathf.PI / 2f;
    const float minTurnAngle = 0f;

    const float pinchRatio = 1f;
    const float minPinchDistance = 0f;

    const float panRatio = 1f;
    const float minPanDistance = 0f;

    public static float turnAngleDelta;
    public static float turnAngle;
    public static float pinchDistanceDelta;
    public static float pinchDistance;

    public static void Calculate()
    {
        pinchDistance = pinchDistanceDelta = 0f;
        turnAngle = turnAngleDelta = 0f;

        if (Input.touchCount == 2)
        {
            Touch touch1 = Input.touches[0];
            Touch touch2 = Input.touches[1];

            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                pinchDistance = Vector2.Distance(touch1.position, touch2.position);
                // Subtracting deltaPosition gives each touch's position on the previous frame, so
                // the delta is this frame's change in finger spacing.
                var prevDistance = Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);

                pinchDistanceDelta = pinchDistance - prevDistance;
                // With a zero threshold only an exact zero change is cleared.
                if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
                {
                    pinchDistanceDelta *= pinchRatio;
                }
                else
                {
                    pinchDistance = pinchDistanceDelta = 0f;
                }

                turnAngle = Angle(touch1.position, touch2.position);
                var prevTurn = Angle(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
                // DeltaAngle takes the shortest signed difference, so going from 350 to 10 gives
                // 20, not -340.
                turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle);
                if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                {
                    turnAngleDelta *= pinchTurnRatio;
                }
                else
                {
                    turnAngle = turnAngleDelta = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Returns the direction from pos1 to pos2 as 0 to 360 degrees counterclockwise from +x.
    /// Vector2.Angle gives only 0 to 180, and cross.z equals -from.y, so a downward vector is
    /// mirrored: from (0, -1) gives 90, then 360 - 90 = 270.
    /// </summary>
    private static float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(1, 0);

        float result = Vector2.Angle(from, to);
        Vector3 cross = Vector3.Cross(from, to);

        if (cross.z > 0)
        {
            result = 360f - result;
        }

        return result;
    }

}
