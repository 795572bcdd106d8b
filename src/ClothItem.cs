/*
 * Shows one clothing entry in a list, with its name, a not-for-sale marker and a selection state
 * that also shows or hides the buy button and highlight frame. InitItem must run first, since it
 * stores the owning ClothView and the attribute data of the role whose clothes are listed. A click
 * toggles selection and reports the new state to the view. The buy button checks sex and mall
 * availability before filling the quick cart. The detail button either sends a detail request to
 * the server, whose reply reaches OnHandleGetTargetRoleItemDetailInfoRsp, or opens the base detail
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using StaticData;
using Protocols;

public class ClothItem : CommonItemBase
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private GameObject m_BuyBtn;
    [SerializeField]
    private Image m_SelectedFrame;
    [SerializeField]
    private GameObject m_NoSellObj;
    private bool m_IsItemSelected;
    private ClothView m_ClothView;
    /// <summary>
    /// Role whose clothes are shown; its RoleId becomes the request target and it is handed to the
    /// detail panel.
    /// </summary>
    private PlayerAttrData m_AttrData;

    void OnEnable()
    {
        // Responses are handled only while this item is enabled, because OnDisable removes the
        // listener.
        EventManager.AddL2UEventListener<GetTargetRoleItemDetailInfoRsp>("L2U_ItemBag_GetTargetRoleItemDetailInfoRsp", OnHandleGetTargetRoleItemDetailInfoRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GetTargetRoleItemDetailInfoRsp>("L2U_ItemBag_GetTargetRoleItemDetailInfoRsp", OnHandleGetTargetRoleItemDetailInfoRsp);
    }

    public bool IsItemSelected
    {
        get { return m_IsItemSelected; }
        set 
        { 
            m_IsItemSelected = value;
            m_BuyBtn.gameObject.SetActive(m_IsItemSelected);
            m_SelectedFrame.gameObject.SetActive(m_IsItemSelected);
        }
    }


    public void InitItem(ItemStaticData itemData, ClothView clothView, PlayerAttrData attrData)
    {
        m_AttrData = attrData;
        // The attribute key is the item type's enum name plus "_Style".
        Style = attrData.GetAttrOfInt(((EItemType)itemData.Type).ToString() + "_Style");
        base.InitItem(itemData.Id, false, true);
        m_ClothView = clothView;
        m_NameText.text = itemData.Name;

        MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(itemData.Id);
        // Items without a mall entry show no marker.
        m_NoSellObj.SetActive(goods != null && goods.IsNoSell);

        // Going through the setter also hides the buy button and frame left over from earlier use.
        IsItemSelected = false;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        IsItemSelected = !IsItemSelected;
        // The view receives the state after the toggle.
        m_ClothView.OnClothItemSelected(this, IsItemSelected);
    }

    public void OnBuyBtnClick()
    {   
        // A different sex shows an explanatory tip instead of buying.
        if (IsSameSex())
        {
            MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(ItemStaticData.Id);
            if (goods != null && !goods.IsNoSell)
            {
                ShoppingCartData.Instance.AddCartGood(goods.Id);
                UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InvalidBuy"), false);
            }
        }
        else
        {
            // Sex 1 selects the male text and any other value the female text, naming whom the
            // item is for.
            string sex = ItemStaticData.Sex != 1 ? SystemTips.GetTipsContent("All_Female") : SystemTips.GetTipsContent("All_Male");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("CannotBuyOtherSexCloth", sex), string.Empty, null, false), null, false);
        }
    }

    public override void OnItemClick()
    {
        IsItemSelected = !IsItemSelected;
        m_ClothView.OnClothItemSelected(this, IsItemSelected);
    }

    public void OnItemDetailBtnClick()
    {
        TradEquipExStaticData tradEquip = ClothManagerLogic.Instance.GetTradEquipByClothId(ItemStaticData.Id);
        // Only types 1 to 28 that have a trade-equip entry query the server.
        if (ItemStaticData.Type >= 1 && ItemStaticData.Type <= 28 && tradEquip != null)
        {
            GetTargetRoleItemDetailInfoReq req = new GetTargetRoleItemDetailInfoReq();
            req.sponsorRoleID = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            req.targetRoleID = m_AttrData.RoleId;
            req.itemId = ItemStaticData.Id;
            req.col = 0;
            ClientNet.SendMessage(req);
            // Blocks input until the matching response ID arrives.
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_RSP }, false);
        }
        else
        {
            base.ShowDetailView();
        }
    }

    /// <summary>
    /// Starts at the parent, so a Canvas on this object is skipped; returns null when no ancestor
    /// has one.
    /// </summary>
    Transform GetUiCanvas()
    {
        Transform parent = transform.parent;
        while (parent != null)
        {
            if (parent.GetComponent<Canvas>() != null)
                break;
            parent = parent.parent;
        }
        return parent;
    }

    //判断外显物品性别与角色性别是否相同
    public bool IsSameSex()
    {
        // Sex 0 fits every player, so such items always pass.
        return ItemStaticData.Sex == 0 || ItemStaticData.Sex == (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
    }

    private void OnHandleGetTargetRoleItemDetailInfoRsp(GetTargetRoleItemDetailInfoRsp rsp)
    {
        // A reply without an item opens nothing.
        if (rsp.item != null)
        {
            BasicItem basicItem = new BasicItem(rsp.item);
            CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.ClothDetail, new object[] { basicItem, m_AttrData });
        }
    }

}
