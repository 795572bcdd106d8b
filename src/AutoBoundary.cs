/*
 * Places a panel next to the mouse on click, to the left or right and above or below the pointer
 * so it stays on screen, then converts the position to coordinates measured from the screen
 * centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoBoundary : MonoBehaviour
{

    [SerializeField]
    private RectTransform target;
    
    
    public void OnClickButton()
    {
        Vector3 pos = Input.mousePosition;
        ShowBox(pos, target);
    }

    private void ShowBox(Vector3 pos, RectTransform trans)
    {
        Vector3 boxPos = trans.localPosition;
        // The scale is 960 divided by the screen width, capped at 1; a screen 1920 pixels wide
        // gives 0.5.
        float fscale = 960.0f / Screen.width;
        if (fscale > 1)
        {
            fscale = 1;
        }
        if (pos.x > Screen.width - (trans.rect.width + 15))
        {
            boxPos.x = pos.x - (trans.rect.width + 15) / 2;
        }
        else
        {
            boxPos.x = pos.x + (trans.rect.width + 15) / 2;
        }
        if (pos.y > trans.rect.height + 30)
        {
            boxPos.y = pos.y - trans.rect.height / 2;
        }
        else
        {
            boxPos.y = pos.y + trans.rect.height / 2;
        }
        target.localPosition = new Vector3((boxPos.x - Screen.width / 2f) * fscale, (boxPos.y - Screen.height / 2f) * fscale, 0);
    }
}
