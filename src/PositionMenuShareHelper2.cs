/*
 * Works like PositionMenuShareHelper but tries the button's left side first and flips to the right
 * on overflow, with the same vertical fallback. The result goes straight into
 * panelTran.localPosition, with no width-ratio scaling.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PositionMenuShareHelper2
{
    public static void ChangePosWithScreen(Vector2 btnPos, Vector2 btnSize, Vector2 btnPivot, Vector2 panelSize, Vector3 disPos, RectTransform panelTran)
    {
        float marginY = disPos.y / 2f;
        float marginX = disPos.x / 2f;
        GameFacade instance = GameFacade.Instance;
        float x = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float left = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float y = btnPos.y + btnSize.y * (0.5f - btnPivot.y);
        // The pivot cancels here: left ends at btnPos.x minus half the button width.
        left = (float)((double)left + (double)btnSize.x * (-0.5 - 0.5 + (double)btnPivot.x));
        x = (float)((double)x + (double)btnSize.x * (0.5 + 0.5 - (double)btnPivot.x));
        Vector2 sceneSize = new Vector2(instance.GetSceneWidth(), instance.GetSceneHeight());
        // left is the panel's left edge, one margin plus a panel width left of the button. x holds
        // the right-hand bound.
        x += marginX;
        left -= marginX;
        left -= panelSize.x;
        // If the panel overflows the left edge, it flips to the right of the button; x then
        // becomes left minus the panel width.
        if (left < (0f - sceneSize.x) / 2f)
        {
            // Example: scene width 1280, btnPos.x -500, width 50, panel 300, margin 10. Then left
            // is -835, past -640, so left becomes -465.
            left = btnPos.x + btnSize.x / 2f + marginX;
            x = left - panelSize.x;
        }
        // If x still passes the right edge, left is pinned near the left edge and y drops by half
        // a button height.
        if (x > sceneSize.x / 2f)
        {
            left = (0f - sceneSize.x) / 2f + marginX;
            x = left - panelSize.x;
            y -= btnSize.y / 2f;
        }
        // y now sits at btnPos.y minus half the button height, minus another half if the branch
        // above ran.
        y = (float)((double)y - (double)btnSize.y * (0.5 + 0.5 - (double)btnPivot.y));
        y -= marginY;
        y -= panelSize.y;
        float startY = y;
        if (y < (0f - sceneSize.y) / 2f)
        {
            float bottomLimit = (0f - sceneSize.y) / 2f + marginY;
            if (Mathf.Abs(startY - bottomLimit) < 300f)
            {
                y = bottomLimit + panelSize.y;
                // left moves by the button width plus 10, decreasing when x is positive and
                // increasing otherwise.
                left = ((!(x > 0f)) ? (left + (btnSize.x + 10f)) : (left - (btnSize.x + 10f)));
            }
            else
            {
                // Example: scene height 720, button y -300, height 40, panel 400, margin 10. Then
                // startY is -730, below -730 and above 130. Below is nearer, so y becomes -330.
                float belowButtonY = btnPos.y - btnSize.y / 2f - panelSize.y - marginY;
                float aboveButtonY = btnPos.y + btnSize.y / 2f + panelSize.y + marginY;
                if (Mathf.Abs(startY - belowButtonY) < Mathf.Abs(aboveButtonY - startY))
                {
                    y = belowButtonY + panelSize.y;
                    left = ((!(x > 0f)) ? (left + (btnSize.x + 10f)) : (left - (btnSize.x + 10f)));
                }
                else
                {
                    y = aboveButtonY;
                    left = ((!(x > 0f)) ? (left + (btnSize.x + 10f)) : (left - (btnSize.x + 10f)));
                }
            }
        }
        panelTran.localPosition = new Vector3(left, y, 0f);
    }
}
