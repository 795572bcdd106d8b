/*
 * Shows one right-hand sub-category toggle, identified by the int value of a modify type. Init
 * picks its icon by name from m_IconSprites and turns it off. Both IsOn and OnToggle swap its name
 * sprite, which is taken from m_NameSprites by the type's position in spriteOrder. The window's
 * callback is invoked only when the toggle turns on while active. RefreshToggle shows the red
 * point when any item of the type is marked newest in the item bag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Protocols;
using StaticData;

public class ClothManagerRightToggleItem : MonoBehaviour
{
    [SerializeField]
    private Image m_NameImg;
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private GameObject m_RedPoint;
    [SerializeField]
    private Sprite[] m_NameSprites;
    [SerializeField]
    private Sprite[] m_IconSprites;

    private Action<int> m_OnClickAction;

    private int m_ToggleId;

    /// <summary>
    /// m_NameSprites must hold two sprites per entry in this order, off then on; for example,
    /// Body_Effect at index 1 uses sprite 2 when off and sprite 3 when on.
    /// </summary>
    private List<ETradEquipModifyType> spriteOrder = new List<ETradEquipModifyType>()
    {
        ETradEquipModifyType.Scene_Effect,
        ETradEquipModifyType.Body_Effect,
        ETradEquipModifyType.Showtime_Effect,
        ETradEquipModifyType.Hands_Tailing_Effect,

        ETradEquipModifyType.Single_Display_Action,
        ETradEquipModifyType.Couple_Display_Action,
        ETradEquipModifyType.Start_Action,
        ETradEquipModifyType.Single_Showtime_Action,
        ETradEquipModifyType.Couple_Showtime_Action,

        ETradEquipModifyType.Audition_Dance_Mode_Icon,
        ETradEquipModifyType.Karaoke_Dance_Mode_Icon,
        ETradEquipModifyType.Bubble_Dance_Mode_Icon,
        ETradEquipModifyType.Beatup_Dance_Mode_Icon,
        ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon,

        ETradEquipModifyType.Dance_Scene,
    };

    public int ToggleId
    {
        get { return m_ToggleId; }
    }

    public bool IsOn
    {
        get { return GetComponent<Toggle>().isOn; }
        // Sets the Toggle component and updates the name sprite to match.
        set
        {
            GetComponent<Toggle>().isOn = value;
            SetNameSprite(value);
        }
    }

    /// <summary>
    /// The toggle joins the given group and starts off and visible; selecting the first toggle is
    /// left to the caller.
    /// </summary>
    public void InitToggle(int toggleId, ToggleGroup toggleGroup, Action<int> onClickAction)
    {
        m_ToggleId = toggleId;
        m_Icon.sprite = GetToggleIconByType(toggleId);
        m_Icon.SetNativeSize();
        m_OnClickAction = onClickAction;
        GetComponent<Toggle>().group = toggleGroup;
        IsOn = false;
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public bool IsViewVisible()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Only turning on reports the id, and only while the object is active in the hierarchy;
    /// turning off just swaps the name sprite.
    /// </summary>
    public void OnToggle(Toggle toggle)
    {
        if (gameObject.activeInHierarchy && toggle.isOn && m_OnClickAction != null)
        {
            m_OnClickAction(m_ToggleId);
        }

        SetNameSprite(toggle.isOn);
    }

    public void RefreshToggle()
    {
        m_RedPoint.gameObject.SetActive(HasNewestItems());
    }

    private bool HasNewestItems()
    {
        // The clothes that give this toggle's modify type; the newest marks are the item bag's.
        ETradEquipModifyType modifyType = (ETradEquipModifyType)m_ToggleId;
        List<ClothEffectItem> itemList = ClothManagerLogic.Instance.FilterItem(ClothManagerLogic.Instance.GetFilterTypeByModifyType(modifyType), modifyType);

        // Returns false when the list is null, when no ItemBagControl is found, or when none of
        // the items is newest.
        if (itemList != null)
        {
            ItemBagControl ibagControl = FindObjectOfType<ItemBagControl>();
            if (ibagControl != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (ibagControl.IsNewestItem(itemList[i].staticData.Id))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    private void SetNameSprite(bool isOn)
    {
        m_NameImg.sprite = GetToggleSpriteByType(m_ToggleId, isOn);
        m_NameImg.SetNativeSize();
    }

    /// <summary>
    /// The name sprite is at index*2 plus 1 when on, so Start_Action at index 6 maps to 12 when off
    /// and 13 when on; a type not in spriteOrder gives null.
    /// </summary>
    private Sprite GetToggleSpriteByType(int toggleId, bool isOn)
    {
        string spriteName = string.Empty;
        ETradEquipModifyType modifyType = (ETradEquipModifyType)toggleId;
        int index = spriteOrder.IndexOf(modifyType);
        int offSetIndex = !isOn ? 0 : 1;

        if (index >= 0)
        {
            return m_NameSprites[index * 2 + offSetIndex];
        }

        return null;
    }

    private Sprite GetToggleIconByType(int toggleId)
    {
        string spriteName = string.Empty;
        ETradEquipModifyType modifyType = (ETradEquipModifyType)toggleId;

        // Types not listed fall back to the same name as Body_Effect.
        switch (modifyType)
        {
            case ETradEquipModifyType.Single_Display_Action: spriteName = "guanli_tp_drzs"; break;
            case ETradEquipModifyType.Couple_Display_Action: spriteName = "guanli_tp_ql"; break;
            case ETradEquipModifyType.Single_Showtime_Action: spriteName = "guanli_tp_drwd"; break;
            case ETradEquipModifyType.Couple_Showtime_Action: spriteName = "guanli_tp_qlwd"; break;
            case ETradEquipModifyType.Start_Action: spriteName = "guanli_tp_kc"; break;

            case ETradEquipModifyType.Scene_Effect: spriteName = "guanli_tp_cj"; break;
            case ETradEquipModifyType.Body_Effect: spriteName = "guanli_tp_zs"; break;
            case ETradEquipModifyType.Showtime_Effect: spriteName = "guanli_tp_wdsk"; break;
            case ETradEquipModifyType.Hands_Tailing_Effect: spriteName = "guanli_tp_sbtw"; break;

            case ETradEquipModifyType.Audition_Dance_Mode_Icon: spriteName = "guanli_tp_jingwu"; break;
            case ETradEquipModifyType.Karaoke_Dance_Mode_Icon: spriteName = "guanli_tp_hg"; break;
            case ETradEquipModifyType.Bubble_Dance_Mode_Icon: spriteName = "guanli_tp_pp"; break;
            case ETradEquipModifyType.Beatup_Dance_Mode_Icon: spriteName = "guanli_tp_jw"; break;
            case ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon: spriteName = "guanli_tp_fj"; break;

            case ETradEquipModifyType.Dance_Scene: spriteName = "guanli_tp_wdcj"; break;

            default: spriteName = "guanli_tp_zs"; break;
        }
        // Matches on the sprite asset's name and returns null when no sprite has that name.
        for (int i = 0; i < m_IconSprites.Length; i++)
        {
            if (m_IconSprites[i].name.Equals(spriteName))
            {
                return m_IconSprites[i];
            }
        }
        return null;
    }
}
