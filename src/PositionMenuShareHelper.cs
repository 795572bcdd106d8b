/*
 * Places a pop-up panel beside a button, in coordinates centred on the scene origin, so the edges
 * sit at plus or minus half the scene size. The panel goes to the right of the button and flips
 * left if it overflows. It is moved vertically when its bottom would leave the scene, then scaled
 * by a canvas-to-screen width ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionMenuShareHelper
{
    public static Vector3 CalculateScreenPos(Vector2 btnPos, Vector2 btnSize, Vector2 btnPivot, Vector2 panelSize, Vector3 disPos)
    {
        float marginX = disPos.x / 2f;
        float marginY = disPos.y / 2f;
        GameFacade instance = GameFacade.Instance;
        // Example: btnPos.x 125, btnSize.x 50 and pivot 0.5 give x and left both 125.
        float x = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float left = btnPos.x + btnSize.x * (0.5f - btnPivot.x);
        float y = btnPos.y + btnSize.y * (0.5f - btnPivot.y);
        // left becomes the button's left edge and x its right edge. With the example above these
        // are 100 and 150.
        left = (float)((double)left + (double)btnSize.x * (-0.5 - 0.5 + (double)btnPivot.x));
        x = (float)((double)x + (double)btnSize.x * (0.5 + 0.5 - (double)btnPivot.x));
        Vector2 sceneSize = new Vector2(instance.GetSceneWidth(), instance.GetSceneHeight());
        left += marginX;
        x += marginX;
        x += panelSize.x;
        // With scene width 1280, margin 10 and panel width 300, btnPos.x 500 gives x 835, which is
        // past 640, so left becomes 165.
        if (x > sceneSize.x / 2f)
        {
            left = btnPos.x - btnSize.x / 2f - panelSize.x - marginX;
            x = left + panelSize.x;
        }
        if (left < (0f - sceneSize.x) / 2f)
        {
            left = (0f - sceneSize.x) / 2f + marginY;
            x = left + panelSize.x;
            y -= btnSize.y / 2f;
        }
        // The pivot terms cancel, leaving y at btnPos.y minus half the button height, or a further
        // half height if the left-edge branch ran.
        y = (float)((double)y - (double)btnSize.y * (0.5 + 0.5 - (double)btnPivot.y));
        y -= marginY;
        y -= panelSize.y;
        float startY = y;
        if (y < (0f - sceneSize.y) / 2f)
        {
            float bottomLimit = (0f - sceneSize.y) / 2f + marginY;
            // Example: button y -300, height 40, panel height 200, scene height 720, marginY 10.
            // Then startY is -530 and bottomLimit -350. The 180 gap is under 300, so y becomes
            // -150 and left moves toward zero from x.
            if (Mathf.Abs(startY - bottomLimit) < 300f)
            {
                y = bottomLimit + panelSize.y;
                left = x;
                left = ((!(x < 0f)) ? (left - (btnSize.x + 10f)) : (left + (btnSize.x + 10f)));
            }
            else
            {
                float belowButtonY = btnPos.y - btnSize.y / 2f - panelSize.y - marginY;
                float aboveButtonY = btnPos.y + btnSize.y / 2f + panelSize.y + marginY;
                if (Mathf.Abs(startY - belowButtonY) < Mathf.Abs(aboveButtonY - startY))
                {
                    y = belowButtonY + panelSize.y;
                    left = x;
                    left = ((!(x < 0f)) ? (left - (btnSize.x + 10f)) : (left + (btnSize.x + 10f)));
                }
                else
                {
                    y = aboveButtonY;
                    left = x;
                    left = ((!(x < 0f)) ? (left - (btnSize.x + 10f)) : (left + (btnSize.x + 10f)));
                }
            }
        }
        // Both coordinates are scaled by this one width ratio.
        float widthScale = instance.GetSceneWidth(instance.Root.canvas) / instance.GetScreenWidth();
        left *= widthScale;
        y *= widthScale;
        return new Vector3(left, y, 0f);
    }
}
