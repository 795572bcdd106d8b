using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Places a pop-up panel beside a button, preferring the right side, and returns a position scaled
/// from scene units to screen units.
/// </summary>
public class PositionMenuShareHelper
{
    public static Vector3 CalculateScreenPos(Vector2 btnPos, Vector2 btnSize, Vector2 btnPivot, Vector2 panelSize, Vector3 disPos)
    {
        // Half of the gap in disPos is used as the margin on each side. For example, disPos.x of
        // 20 gives a margin of 10.
        float num = disPos.x / 2f;
        float num2 = disPos.x / 2f;
        float num3 = disPos.y / 2f;
        float num4 = disPos.y / 2f;
        GameFacade instance = GameFacade.Instance;
        // Shifts the button position to its center whatever its pivot. For example, x 100, width
        // 50 and pivot 0 give a center of 125.
        float x = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float num5 = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float y = btnPos.y + btnSize.y * (0.5f - btnPivot.y);
        // num5 becomes the button's left edge and x its right edge. With the example above these
        // are 100 and 150.
        num5 = (float)((double)num5 + (double)btnSize.x * (-0.5 - 0.5 + (double)btnPivot.x));
        x = (float)((double)x + (double)btnSize.x * (0.5 + 0.5 - (double)btnPivot.x));
        Vector2 vector = new Vector2(instance.GetSceneWidth(), instance.GetSceneHeight());
        num5 += num2;
        x += num;
        x += panelSize.x;
        // If the panel would pass the right edge of a centered scene, it flips to the button's
        // left side instead.
        if (x > vector.x / 2f)
        {
            num5 = btnPos.x - btnSize.x / 2f - panelSize.x - num2;
            x = num5 + panelSize.x;
        }
        // If it still passes the left edge, it clamps to that edge and drops half a button height.
        if (num5 < (0f - vector.x) / 2f)
        {
            num5 = (0f - vector.x) / 2f + num4;
            x = num5 + panelSize.x;
            y -= btnSize.y / 2f;
        }
        y = (float)((double)y - (double)btnSize.y * (0.5 + 0.5 - (double)btnPivot.y));
        y -= num3;
        y -= panelSize.y;
        float num6 = y;
        // When the panel falls below the scene, it is pulled back up. Within 300 units of the
        // bottom limit it is clamped to that limit; otherwise it goes to whichever of below or
        // above the button is nearer. In all three cases it is moved one button width plus 10
        // toward the center.
        if (y < (0f - vector.y) / 2f)
        {
            float num7 = (0f - vector.y) / 2f + num3;
            if (Mathf.Abs(num6 - num7) < 300f)
            {
                y = num7 + panelSize.y;
                num5 = x;
                num5 = ((!(x < 0f)) ? (num5 - (btnSize.x + 10f)) : (num5 + (btnSize.x + 10f)));
            }
            else
            {
                float num8 = btnPos.y - btnSize.y / 2f - panelSize.y - num3;
                float num9 = btnPos.y + btnSize.y / 2f + panelSize.y + num4;
                if (Mathf.Abs(num6 - num8) < Mathf.Abs(num9 - num6))
                {
                    y = num8 + panelSize.y;
                    num5 = x;
                    num5 = ((!(x < 0f)) ? (num5 - (btnSize.x + 10f)) : (num5 + (btnSize.x + 10f)));
                }
                else
                {
                    y = num9;
                    num5 = x;
                    num5 = ((!(x < 0f)) ? (num5 - (btnSize.x + 10f)) : (num5 + (btnSize.x + 10f)));
                }
            }
        }
        // Scales by the ratio of canvas scene width to screen width, so a zero screen width makes
        // the result non-finite.
        float num10 = instance.GetSceneWidth(instance.Root.canvas) / instance.GetScreenWidth();
        num5 *= num10;
        y *= num10;
        return new Vector3(num5, y, 0f);
    }
}
