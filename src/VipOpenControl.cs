/*
 * Dialog for activating VIP with a card item from the bag. Awake stores the quarter, month and
 * week card ids in that order. ShowUI picks the first card the player holds and shows its name and
 * count, and the other two ids fill the selection dropdown. Confirming uses the card if one is
 * held; otherwise it offers to put the card in the mall quick cart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VipOpenControl : MonoBehaviour
{
    [SerializeField]Text m_CurCardInfor=null;
    [SerializeField]VipSelectItemGroup m_Group;

    private int m_CurCardCount;
    private string m_CurCardName;
    private BasicItem m_CurItem;

    /// <summary>
    /// Card item ids indexed by m_CurIndex; set in Awake from server settings.
    /// </summary>
    private int[] m_VipCardList = new int[3];

    private int m_CurIndex;
    /// <summary>
    /// Recounts the current card from the Props bag filter, shows it as "Name(count)", and passes
    /// the other two ids to the dropdown; e.g. with index 1 the list is quarter then week.
    /// </summary>
    public void ReFresh()
    {
        m_CurCardCount = 0;
        m_CurItem = null;
        int id = m_VipCardList[m_CurIndex];
        StaticData.ItemStaticData itemSD = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(id);
        if(itemSD == null)
        {
            GlobalFunc.LogError("do not have this item :" + id);
        }
        m_CurCardName = itemSD.Name;
        List<BasicItem> items = ItemBagLogic.Instance.FilterItem(EBagFilterType.Props, EItemBagRightToggleType.All);
        if(items!=null)
        {
            for(int i=0;i<items.Count;i++)
            {
                if(items[i].m_nId==id)
                {
                    m_CurCardCount = items[i].m_nCount;
                    m_CurItem = items[i];
                    break;
                }
            }
        }

        m_CurCardInfor.text = m_CurCardName + "(" + m_CurCardCount.ToString()+")";
        List<int> list = new List<int>();
        for(int i=0;i<m_VipCardList.Length;i++)
        {
            if(i!=m_CurIndex)
            {
                list.Add(m_VipCardList[i]);
            }
        }
        m_Group.Init(list);
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
        m_Group.Hide();
        SetCurIndex();
        ReFresh();
    }

    public void OnClickOk()
    {
        if(m_CurCardCount>0 && m_CurItem!=null)
        {
            Protocols.ItemUseReq req = new Protocols.ItemUseReq();
            req.itemId = m_CurItem.ItemInfo.Id;
            // The column value 1 is sent as is with the item id of the held card.
            req.col = 1;
            ClientNet.SendMessage(req);
            gameObject.SetActive(false);
        }
        else
        {
            string tip = SystemTips.GetTipsContent("Vip_OpenLackOfProps", m_CurCardName);
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tip), OnBuy, null);
        }
    }

    /// <summary>
    /// Looks up the mall good for the current card id; if found it is added to the cart and the
    /// quick cart opens, else an error is logged.
    /// </summary>
    void OnBuy()
    {
        gameObject.SetActive(false);
        Protocols.MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(m_VipCardList[m_CurIndex]);

        if (good != null)
        {
            ShoppingCartData.Instance.AddCartGood(good.Id);
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
        }
        else
        {
            GlobalFunc.LogError("mall have not the good:" + m_VipCardList[m_CurIndex]);
        }
    }

    public void OnClickChancel()
    {
        gameObject.SetActive(false);
    }

    public void OnClickSelect()
    {
        m_Group.ReFresh();
    }

    /// <summary>
    /// Toggles the dropdown, closing it after a pick, then switches to the chosen card's index and
    /// refreshes.
    /// </summary>
    public void OnSelectItem(VipSelectItem item)
    {
        m_Group.ReFresh();
        for (int i = 0; i < m_VipCardList.Length; i++)
        {
            if (m_VipCardList[i] == item.id)
            {
                m_CurIndex = i;
                ReFresh();
                break;
            }
        }
    }

    void Awake()
    {
        m_VipCardList[0] = ServerSetting.VipItemSetting.quarterItemId;
        m_VipCardList[1] = ServerSetting.VipItemSetting.monthItemId;
        m_VipCardList[2] = ServerSetting.VipItemSetting.weekItemId;
    }

    /// <summary>
    /// Prefers the first card in quarter, month, week order that the bag holds; with none held it
    /// falls back to the last, the week card.
    /// </summary>
    void SetCurIndex()
    {
        for (int i = 0; i < m_VipCardList.Length; i++)
        {
            if(ItemBagLogic.Instance.GetItemCount(m_VipCardList[i])>0)
            {
                m_CurIndex = i;
                return;
            }
        }
        m_CurIndex = m_VipCardList.Length-1;
    }
}
