/*
 * Shows one pawn-shop exchange row: the cost item with its owned and needed counts, and the
 * returned item with its count. A click goes either to a shortage tip or to the owning control's
 * confirm window. InitItem must run before any click, because it stores the counts and the control
 * that OnClickToExChange uses.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

/// <summary>
/// 交易物品元素
/// </summary>
public class PawnItemElem : MonoBehaviour {
    [SerializeField]
    private Text m_NameTxt;

    [SerializeField]
    private CommonItemBase m_ItemIcon;

    [SerializeField]
    private Text m_ConditionTxt;

    [SerializeField]
    private CommonItemBase m_MoneyIcon;
    [SerializeField]
    private Text m_MoneyText;

    private PawnShopControl m_PawnCtrl;

    private int m_Id;
    private string m_Name;
    private int hasCount;
    private int needCount;

    public void InitItem(HockShopConf conf,PawnShopControl ctrl)
    {
        m_PawnCtrl = ctrl;

        ItemStaticData dataConf = GlobalFunc.GetStaticDataById<ItemStaticData>(conf.CostItemId);
        m_Id = conf.Id;
        m_Name = dataConf.Name;
        m_NameTxt.text = dataConf.Name;
        m_ItemIcon.InitItem(dataConf.Id, true, true);
        m_ItemIcon.SetViewVisible(true);
        hasCount = ItemBagLogic.Instance.GetItemCount(dataConf.Id);
            needCount = conf.CostCount;
        // When the player is short, the owned count is wrapped in red rich text; e.g. owning 3 of
        // 5 shows a red 3 followed by /5.
        if (hasCount < needCount)
        {
            m_ConditionTxt.text = "<color=red>" + hasCount + "</color>" + "/" + needCount;
        }
        else
        {
            m_ConditionTxt.text = hasCount + "/" + needCount;
        }
        m_MoneyIcon.InitItem(conf.ReturnItemId,true,true);
        m_MoneyText.text = conf.ReturnCount.ToString();

        // The row is shown only if both icons are visible after being initialised.
        if(m_MoneyIcon.IsViewVisible()&&m_ItemIcon.IsViewVisible())
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }

    public void SetViewVisible(bool visible)
    {
       gameObject.SetActive(visible);
    }

    /// <summary>
    /// 兑换
    /// </summary>
    public void OnClickToExChange()
    {
        // Uses the counts captured in InitItem. The tip receives the item name and the shortfall,
        // e.g. 5 - 3 = 2.
        if(hasCount<needCount)
        {
            int tmp = needCount - hasCount;
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("HockShop_ItemIsNotEnough", m_Name, tmp.ToString()), string.Empty, null, false), null, false);
        }
        else
        {
            // Enough items are owned, so the config Id is passed on and the control opens its
            // confirmation window.
            m_PawnCtrl.ShowPawnConfirmWin(m_Id);
        }
    }
}
