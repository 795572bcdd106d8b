/*
 * Popup that shows a fairy ad's description text and hides itself when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipSpecialInforWnd : MonoBehaviour 
{
    [SerializeField]Text m_Infor;

    public void RefreshUI(string str)
    {
        m_Infor.text = str;
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickClose()
    {
        SetViewVisible(false);
    }

}
