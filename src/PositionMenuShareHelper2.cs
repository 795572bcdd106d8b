using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirror of PositionMenuShareHelper that prefers the left side and writes the panel's
/// localPosition directly, without scaling.
/// </summary>
public static class PositionMenuShareHelper2
{
    public static void ChangePosWithScreen(Vector2 btnPos, Vector2 btnSize, Vector2 btnPivot, Vector2 panelSize, Vector3 disPos, RectTransform panelTran)
    {
        // Each margin is half of the disPos gap. Here the vertical value is computed first, but
        // the arithmetic matches the sibling class.
        float num = disPos.y / 2f;
        float num2 = disPos.y / 2f;
        float num3 = disPos.x / 2f;
        float num4 = disPos.x / 2f;
        GameFacade instance = GameFacade.Instance;
        float x = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float num5 = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float y = btnPos.y + btnSize.y * (0.5f - btnPivot.y);
        num5 = (float)((double)num5 + (double)btnSize.x * (-0.5 - 0.5 + (double)btnPivot.x));
        x = (float)((double)x + (double)btnSize.x * (0.5 + 0.5 - (double)btnPivot.x));
        Vector2 vector = new Vector2(instance.GetSceneWidth(), instance.GetSceneHeight());
        // num5 is the panel's left edge, one margin plus a panel width left of the button. x holds
        // the right-hand bound.
        x += num3;
        num5 -= num4;
        num5 -= panelSize.x;
        // If the panel overflows the left edge, it flips to the right of the button; x then
        // becomes num5 minus the panel width.
        if (num5 < (0f - vector.x) / 2f)
        {
            num5 = btnPos.x + btnSize.x / 2f + num4;
            x = num5 - panelSize.x;
        }
        // If x passes the right edge, the panel clamps to the left scene edge and drops half a
        // button height.
        if (x > vector.x / 2f)
        {
            num5 = (0f - vector.x) / 2f + num4;
            x = num5 - panelSize.x;
            y -= btnSize.y / 2f;
        }
        y = (float)((double)y - (double)btnSize.y * (0.5 + 0.5 - (double)btnPivot.y));
        y -= num;
        y -= panelSize.y;
        float num6 = y;
        // If the panel falls below the bottom, it goes to the bottom limit when within 300 units,
        // or else to the nearer of below or above the button. It is then moved one button width
        // plus 10 away from the side given by the sign of x.
        if (y < (0f - vector.y) / 2f)
        {
            float num7 = (0f - vector.y) / 2f + num2;
            if (Mathf.Abs(num6 - num7) < 300f)
            {
                y = num7 + panelSize.y;
                num5 = ((!(x > 0f)) ? (num5 + (btnSize.x + 10f)) : (num5 - (btnSize.x + 10f)));
            }
            else
            {
                float num8 = btnPos.y - btnSize.y / 2f - panelSize.y - num2;
                float num9 = btnPos.y + btnSize.y / 2f + panelSize.y + num;
                if (Mathf.Abs(num6 - num8) < Mathf.Abs(num9 - num6))
                {
                    y = num8 + panelSize.y;
                    num5 = ((!(x > 0f)) ? (num5 + (btnSize.x + 10f)) : (num5 - (btnSize.x + 10f)));
                }
                else
                {
                    y = num9;
                    num5 = ((!(x > 0f)) ? (num5 + (btnSize.x + 10f)) : (num5 - (btnSize.x + 10f)));
                }
            }
        }
        // Written as localPosition, so the values count as the parent's local units.
        panelTran.localPosition = new Vector3(num5, y, 0f);
    }
}
