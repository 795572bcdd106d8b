/*
 * Displays one VIP advertisement entry from a config string of the form "Type" or "Type,value":
 * the type selects a main sprite and a text sprite by its enum index, and for some types a value
 * label is formatted and placed at a fixed offset. The public string overload hides the label
 * first; the two-argument overload sets the sprites, then turns the label back on only for types
 * that show a value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using StaticData;

public class VipAdBaseElem : MonoBehaviour
{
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

    public void RefreshUI(string str)
    {
        // "VipDiscount" gives one part and sets sprites only; "VipDiscount,0.15" gives two. Three
        // or more parts, or a value that fails to parse, leave only the label hidden and the
        // sprites unchanged; an unknown type name makes Enum.Parse throw.
        string[] parts = str.Split(',');
        m_Text.gameObject.SetActive(false);
        if (parts.Length == 1)
        {
            RefreshUI((EVipAdType)Enum.Parse(typeof(EVipAdType), parts[0]));
        }
        else if (parts.Length == 2)
        {
            decimal value;
            if (decimal.TryParse(parts[1], out value))
            {
                RefreshUI((EVipAdType)Enum.Parse(typeof(EVipAdType), parts[0]), value);
            }
        }
    }

    private void RefreshUI(EVipAdType type, decimal value)
    {
        RefreshUI(type);

        RectTransform rt = m_Text.gameObject.GetComponent<RectTransform>();

        switch (type)
        {
            case EVipAdType.VipDiscount:
                m_Text.gameObject.SetActive(true);
                // Fraction to percent with truncation: 0.15 becomes "15%", and 0.159 gives 15.9,
                // cast to 15.
                m_Text.text = (int)(value * 100) + "%";
                rt.anchoredPosition = new Vector2(30, -10);
                break;
            case EVipAdType.VipExpPlus:
                m_Text.gameObject.SetActive(true);
                m_Text.text = (int)(value * 100) + "%";
                rt.anchoredPosition = new Vector2(15, 55);
                break;
            case EVipAdType.VipTurntablePoint:
                m_Text.gameObject.SetActive(true);
                // The int cast truncates toward zero, so 2.7 shows as "+2".
                m_Text.text = "+" + (int)value;
                rt.anchoredPosition = new Vector2(30, 0);
                break;
            case EVipAdType.VipWishPoolExtraTimes:
                m_Text.gameObject.SetActive(true);
                // Whole count followed by a localized suffix.
                m_Text.text = "+" + (int)value + SystemTips.GetTipsContent("ALL_Th");
                rt.anchoredPosition = new Vector2(30, -10);
                break;
            case EVipAdType.VipDanceGroupGraffitiExtraTimes:
                m_Text.gameObject.SetActive(true);
                m_Text.text = "+" + (int)value + SystemTips.GetTipsContent("ALL_Th");
                rt.anchoredPosition = new Vector2(30, -10);
                break;
            case EVipAdType.VipBuildReduce:
                m_Text.gameObject.SetActive(true);
                m_Text.text = (int)(value * 100) + "%";
                rt.anchoredPosition = new Vector2(15, 55);
                break;
            case EVipAdType.VipDanceGroupBossExtraTimes:
                m_Text.gameObject.SetActive(true);
                m_Text.text = "+" + (int)value + SystemTips.GetTipsContent("ALL_Th");
                rt.anchoredPosition = new Vector2(30, -10);
                break;
            case EVipAdType.VipDramaStrengthExtraTimes:
                m_Text.gameObject.SetActive(true);
                m_Text.text = "+" + (int)value + SystemTips.GetTipsContent("ALL_Th");
                rt.anchoredPosition = new Vector2(30, -10);
                break;
            // Other types keep the label hidden by the string overload.
            default:
                break;
        }

    }

    private void RefreshUI(EVipAdType type)
    {
        // Both sprite lists are indexed by the enum's integer value, so their order must follow
        // the enum's order.
        var index = (int)type;
        if(index<0 || index>=m_MainSprites.Count || index>=m_TextSprites.Count)
        {
            GlobalFunc.LogError("EVipAdType.index is out of range.");
            // Out of range falls back to the last index both lists share: 5 main and 3 text
            // sprites give index 2. If either list is empty, the images are left unchanged.
            index = Mathf.Min(m_MainSprites.Count, m_TextSprites.Count) - 1;
            if (index < 0)
            {
                return;
            }
        }

        m_MainImg.sprite = m_MainSprites[index];
        // Resizes the image to the sprite's pixel size, since sprites can differ per type.
        m_MainImg.SetNativeSize();

        m_TextImg.sprite = m_TextSprites[index];
        m_TextImg.SetNativeSize();
    }
}
