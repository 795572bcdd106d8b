/*
 * Displays one VIP fairy advertisement tile: a main picture, a text picture and a remaining-count
 * line, selected by an EVipFairyAdType name. RefreshUI takes a config string holding a type name,
 * optionally followed by a comma and a number. It also takes a description, which OnClick later
 * passes to OnClickAction. The enum value indexes two inspector sprite lists, so their order must
 * follow the enum.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public enum EVipFairyAdType
{
    /// <summary>
    /// VIP精灵跳转提示界面福利1
    /// </summary>
    VipGodBless = 0,
    /// <summary>
    /// VIP精灵跳转提示界面福利2
    /// </summary>
    VipElfSecretaryDiscountLimit = 1,
    /// <summary>
    /// VIP精灵跳转提示界面福利3
    /// </summary>
    VipPrayExtraBless = 2,
    /// <summary>
    /// VIP精灵跳转提示界面福利4
    /// </summary>
    VipActivityDoubleCount = 3,
    /// <summary>
    /// VIP精灵跳转提示界面福利5
    /// </summary>
    VipResetDungeonCountByCrystal = 4,
    /// <summary>
    /// VIP精灵跳转提示界面福利6
    /// </summary>
    VipClearFantasyCDUseCrystal = 5,
    /// <summary>
    /// VIP精灵跳转提示界面福利7
    /// </summary>
    VipResourceNotRobbed = 6,
    /// <summary>
    /// VIP精灵跳转提示界面福利8
    /// </summary>
    VipArrestNoCD = 7,
    /// <summary>
    /// VIP精灵跳转提示界面福利9
    /// </summary>
    VipBuyGoldAddition = 8,
    /// <summary>
    /// VIP精灵跳转提示界面福利10
    /// </summary>
    VipSkipCooling = 9,
    /// <summary>
    /// VIP精灵跳转提示界面福利11
    /// </summary>
    VipJiebiaozhe = 10
}

public class VipFairyAdBaseElem : MonoBehaviour
{
    #region -> Inspector Params
    [SerializeField]
    private Image m_MainImg;

    [SerializeField]
    private Image m_TextImg;

    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private List<Sprite> m_MainSprites;

    [SerializeField]
    private List<Sprite> m_TextSprites;

    [SerializeField]
    private Text m_LeftTimeText;
    #endregion

    public void RefreshUI(string str, string desc)
    {
        m_Desc = desc;
        // One field is parsed as the type name. Two fields require the second to parse as a float,
        // or nothing is refreshed; three or more fields are ignored. Enum.Parse throws on an
        // unknown name.
        string[] strSplits = str.Split(',');
        // The plain text label is hidden for every ad type.
        m_Text.gameObject.SetActive(false);
        if (strSplits.Length == 1)
        {
            RefreshUI((EVipFairyAdType)Enum.Parse(typeof(EVipFairyAdType), strSplits[0]));
        }
        else
        {
            float value;
            if (strSplits.Length == 2 && float.TryParse(strSplits[1], out value))
            {
                RefreshUI((EVipFairyAdType)Enum.Parse(typeof(EVipFairyAdType), strSplits[0]), value);
            }
        }
    }

    public Action<string> OnClickAction { get; set; }
    private string m_Desc;
    public void OnClick()
    {
        if (OnClickAction != null)
            OnClickAction(m_Desc);
    }

    private void RefreshUI(EVipFairyAdType type, float value)
    {
        RefreshUI(type);
    }

    private void RefreshUI(EVipFairyAdType type)
    {
        int index = (int)type;
        // An index past either sprite list is logged and clamped to the last index both lists
        // share: 11 main and 9 text sprites give index 8.
        if (index < 0 || index >= m_MainSprites.Count || index >= m_TextSprites.Count)
        {
            GlobalFunc.LogError("EVipFairyAdType.index is out of range.");
            index = Mathf.Min(m_MainSprites.Count, m_TextSprites.Count) - 1;
        }
        m_MainImg.sprite = m_MainSprites[index];
        m_MainImg.SetNativeSize();
        m_TextImg.sprite = m_TextSprites[index];
        m_TextImg.SetNativeSize();

        // Only the first two types show a weekly remaining-count line, with the count from
        // VipLogic in yellow. All other types clear the line.
        switch (type)
        {
            case EVipFairyAdType.VipGodBless:
                m_LeftTimeText.text = "Pekan ini tinggal" + 
                                      "<color=yellow>" + VipLogic.Instance.left_chest_crit_times + "</color>" +
                                      "kali";
                break;
            case EVipFairyAdType.VipElfSecretaryDiscountLimit:
                m_LeftTimeText.text = "Pekan ini tinggal" +
                                      "<color=yellow>" + VipLogic.Instance.m_left_add_discount_times + "</color>" +
                                      "kali";
                break;
            default:
                m_LeftTimeText.text = string.Empty;
                break;
        }
    }
}
