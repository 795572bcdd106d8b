/*
 * Holds the camp selection UI pieces. CampBriefItem shows a camp name in its color with a
 * friendship value, and CampBtnBG is a serializable sprite row per color. CampBtnItem is a
 * selectable button that reports its camp index to DramaControl.SelectCamp. It needs InitCampBtn
 * before any click, since that call stores the DramaControl the click goes to.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System;

public class CampBriefItem : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtCampName;

    [SerializeField]
    private Text m_TxtFriendlyDegree;
    
    public void InitCampName(string campName, ECampColor campColor,RectTransform prt)
    {
        transform.SetParent(prt);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        m_TxtCampName.text = campName + ":";
        m_TxtCampName.color = GetCampTextColor(campColor);
        
        m_TxtFriendlyDegree.text = "0";
    }

    public void RefreshCampProgress(int friendlyDegree)
    {
        // The value is shown after a leading space, unlike the plain "0" set by InitCampName.
        m_TxtFriendlyDegree.text = " " + friendlyDegree.ToString();
    }

    /// <summary>
    /// Blue gets light blue; Red and every other color fall to the red-orange default.
    /// </summary>
    private Color GetCampTextColor(ECampColor campColor)
    {
        Color textColor;
        switch (campColor)
        {
            case ECampColor.Blue:
                textColor = new Color(0.23f, 0.75f, 0.92f, 1f);
                break;
            case ECampColor.Red:
            default:
                textColor = new Color(0.84f, 0.254f, 0.113f, 1f);
                break;
        }
        return textColor;
    }
}

[Serializable]
public class CampBtnBG
{    
    /// <summary>
    /// As GetBGSpr reads it, index 0 holds the selected sprite and index 1 the normal sprite.
    /// </summary>
    public Sprite[] m_BGSprs;
}

public class CampBtnItem : MonoBehaviour
{

    [SerializeField]
    private CampBtnBG[] m_CampBgSprs;

    [SerializeField]
    private Image m_CampBGNormal;

    [SerializeField]
    private Image m_CampBGSelect;

    [SerializeField]
    private Text m_TxtCampName;

    private int mCampIndex;

    private DramaControl mDramaControl;

    public void InitCampBtn(DramaControl dramaControl, Transform ptf)
    {
        transform.SetParent(ptf);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        mDramaControl = dramaControl;
    }

    public void RefreshBtn(ECampColor campColor, int campIndex, string campName)
    {
        m_CampBGNormal.sprite = GetBGSpr(campColor, false);
        m_CampBGSelect.sprite = GetBGSpr(campColor, true);
        mCampIndex = campIndex;
        m_TxtCampName.text = campName;

        gameObject.SetActive(true);
    }

    public void OnClickSelect()
    {                 
        mDramaControl.SelectCamp(mCampIndex);
    }

    /// <summary>
    /// Shows exactly one of the normal and selected backgrounds and shifts the name 4 units right
    /// while selected.
    /// </summary>
    public void ChangeBtnStatus(bool isSelected)
    {
        m_CampBGNormal.gameObject.SetActive(!isSelected);
        m_CampBGSelect.gameObject.SetActive(isSelected);
        Vector2 anchoredPos = !isSelected ? Vector2.zero : new Vector2(4, 0);

        m_TxtCampName.GetComponent<RectTransform>().anchoredPosition = anchoredPos;
    }

    private Sprite GetBGSpr(ECampColor campColor, bool isSelectBG)
    {
        Sprite bgSprite;
       // Blue reads row 0 of m_CampBgSprs; every other color reads row 1.
       if(campColor == ECampColor.Blue)
        {
            bgSprite = m_CampBgSprs[0].m_BGSprs[isSelectBG ? 0 : 1];
            
        }
        else
        {
            bgSprite = m_CampBgSprs[1].m_BGSprs[isSelectBG ? 0 : 1];
        }

        return bgSprite;
    }

}
