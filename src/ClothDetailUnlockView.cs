/*
 * Shows a panel with two ways to unlock one style of an item: the first needs bag items plus full
 * experience for the current level, the second needs only bag items. InitUI reads the unlock
 * templates for that style, fills the condition texts in green or red, and saves whether each
 * condition is met. The two unlock click handlers use those saved flags. When a flag is set, the
 * handler sends an unlock request and hides the panel. Otherwise it shows a tip.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ClothDetailUnlockView : MonoBehaviour
{
    [SerializeField]
    private Text m_ConditionText1_1;
    [SerializeField]
    private Text m_ConditionText1_2;
    [SerializeField]
    private Text m_ConditionText1_3;
    [SerializeField]
    private Text m_ConditionText2_1;
    [SerializeField]
    private Text m_ConditionText2_2;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Button m_UnlockBtn1;
    [SerializeField]
    private Button m_UnlockBtn2;


    /// <summary>
    /// Set by InitUI and read by SendUnlockRequest, so InitUI must run before any unlock click.
    /// </summary>
    private TradEquipExStaticData m_TradEquipExStaticData;
    private int m_StyleIdx;
    /// <summary>
    /// These flags are stored apart from the buttons' interactable state. When showCondition3 turns
    /// both buttons off, the flags keep their computed values.
    /// </summary>
    private bool m_Condition1;
    private bool m_Condition2;

    public void InitUI(TradEquipExStaticData tradEquipExStaticData, int styleIdx, BasicItem basicItem, bool showCondition3 = false)
    {
        gameObject.SetActive(true);

        // styleIdx is zero-based, so index 0 shows the title with 1.
        m_TitleText.text = "款式" + (styleIdx + 1).ToString();

        m_TradEquipExStaticData = tradEquipExStaticData;

        m_StyleIdx = styleIdx;

        TradEquipStyleUnlockTmpl unlockTmpl = m_TradEquipExStaticData.GetStyleUnlockTmpl(styleIdx, 1);
        ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(unlockTmpl.itemID);
        BasicItem basicItem_Bag = ItemBagLogic.Instance.GetItem(unlockTmpl.itemID);

        // A missing bag entry counts as zero. With a requirement of 3, the text then reads a red 0
        // over 3.
        int itemCount = basicItem_Bag != null ? basicItem_Bag.m_nCount : 0;
        string greenOrRed = itemCount >= unlockTmpl.itemCount ? "<color=#00FF00FF>" : "<color=#FF0000FF>";
        string colorTail = "</color>";
        // If the item's static data is missing, the text is left as it was from any earlier call.
        if (itemStaticData != null)
        {
            m_ConditionText1_1.text = "消耗<color=#FFFF00FF>" + unlockTmpl.itemCount.ToString() + "把" + itemStaticData.Name + "</color>解锁   (" + greenOrRed + itemCount.ToString() + colorTail + "/" + unlockTmpl.itemCount.ToString() + ")";
        }

        // The experience condition is met once the item's experience reaches the maximum for its
        // current level.
        int maxExp = m_TradEquipExStaticData.GetLevelMaxExp(basicItem.TradEquipLevel);
        greenOrRed = basicItem.TradEquipExp >= maxExp ? "<color=#00FF00FF>" : "<color=#FF0000FF>";
        m_ConditionText1_2.text = m_TradEquipExStaticData.ExpCondDesc + "  (" + greenOrRed + basicItem.TradEquipExp.ToString() + colorTail + "/" + maxExp.ToString() + ")";

        m_UnlockBtn1.interactable = itemCount >= unlockTmpl.itemCount && basicItem.TradEquipExp >= maxExp;
        m_Condition1 = itemCount >= unlockTmpl.itemCount && basicItem.TradEquipExp >= maxExp;

        // Template 2 reuses the same locals. This route checks only the item count, with no
        // experience condition.
        unlockTmpl = m_TradEquipExStaticData.GetStyleUnlockTmpl(styleIdx, 2);
        itemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(unlockTmpl.itemID);
        basicItem_Bag = ItemBagLogic.Instance.GetItem(unlockTmpl.itemID);

        itemCount = basicItem_Bag != null ? basicItem_Bag.m_nCount : 0;
        greenOrRed = itemCount >= unlockTmpl.itemCount ? "<color=#00FF00FF>" : "<color=#FF0000FF>";
        if (itemStaticData != null)
        {
            m_ConditionText2_1.text = "消耗<color=#FFFF00FF>" + unlockTmpl.itemCount.ToString() + "把" + itemStaticData.Name + "</color>直接解锁   (" + greenOrRed + itemCount.ToString() + colorTail + "/" + unlockTmpl.itemCount.ToString() + ")";
        }

        //是否显示时装的第三个条件
        m_ConditionText1_3.gameObject.SetActive(showCondition3);
        m_ConditionText2_2.gameObject.SetActive(showCondition3);

        m_UnlockBtn2.interactable = itemCount >= unlockTmpl.itemCount;
        m_Condition2 = itemCount >= unlockTmpl.itemCount; 

        // This runs after the flags are set, so it disables only the buttons, not the flags.
        if(showCondition3 == true)
        {
            m_UnlockBtn1.interactable = false;
            m_UnlockBtn2.interactable = false;
        }
    }

    public void OnCloseButtonClick()
    {
        gameObject.SetActive(false);
    }

    public void OnUnlock1ButtonClick()
    {
        if (m_Condition1)
        {
            SendUnlockRequest(1);
            // The panel closes right after sending, without waiting for a reply.
            OnCloseButtonClick();
        }
        else
        {
            ConditionTip();
        }
    }

    public void OnUnlock2ButtonClick()
    {
        if (m_Condition2)
        {
            SendUnlockRequest(2);
            OnCloseButtonClick();
        }
        else
        {
            ConditionTip();
        }
    }

    private void ConditionTip()
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ClothDetail_ConditionNotReached"), string.Empty, null, false), null, false);
    }

    /// <summary>
    /// unlockType is 1 or 2, the same number passed to GetStyleUnlockTmpl for that route.
    /// </summary>
    private void SendUnlockRequest(int unlockType)
    {
        Protocols.TradEquipUnlockStyleReq req = new Protocols.TradEquipUnlockStyleReq();
        req.col = 0;
        req.itemId = m_TradEquipExStaticData.Id;
        req.styleIndex = m_StyleIdx;
        req.unlockType = unlockType;
        ClientNet.SendMessage<Protocols.TradEquipUnlockStyleReq>(req);
    }
}
