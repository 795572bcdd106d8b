/*
 * Shows an egg-type item: its brief, name, type, quality and description, a stepper for how many
 * to open, and the list of items it can contain. Count clamps every change to the number held in
 * the bag and keeps the decrease and increase buttons in step; m_Count is set to -1 before each
 * reset so the setter never skips it. The use button sends an item-use request. The response
 * event, subscribed only while enabled, rereads the bag count and either resets the stepper or
 * closes the panel. Clicking a contents entry opens the cloth detail for equipment, or the shared
 * item detail otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;
using System.Collections.Generic;

public class EggDetailView : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief m_CommonItemBrief;
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Text m_Type;
    [SerializeField]
    private Text m_Quality;
    [SerializeField]
    private Text m_Desc;
    [SerializeField]
    private GameObject m_ItemPrefab;
    [SerializeField]
    private Button m_DecreaseBtn;
    [SerializeField]
    private Button m_IncreaseBtn;
    [SerializeField]
    private Text m_CountText;
    [SerializeField]
    private Transform m_Layout;
    [SerializeField]
    private ClothSimpleDetailView m_ClothSimpleDetailView;
    [SerializeField]
    private GameObject m_UseObj;

    private ItemStaticData m_ItemStaticData;
    private int m_TotalCount; //礼包总数
    private int m_Count=-1;   //打开礼包的数量
    private readonly List<EggDetailItemElem> m_ItemElemList = new List<EggDetailItemElem>();

    /// <summary>
    /// Paired with OnDisable, this means use responses are handled only while the panel is active.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_ItemBag_ItemUseRsp", OnHandleUseItem);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_ItemBag_ItemUseRsp", OnHandleUseItem);
    }

    /// <summary>
    /// Clamps to 1..m_TotalCount, or to 0 with both buttons off when none are held. With 5 held: 0
    /// becomes 1 with decrease off, 3 stays 3, and 7 becomes 5 with increase off; with 1 held the
    /// value is 1 and both buttons are off.
    /// </summary>
    private int Count
    {
        get
        {
            return m_Count;
        }
        set
        {
            // An unchanged request returns before buttons and text are touched, which is why
            // callers set m_Count to -1 before forcing a refresh.
            if (m_Count == value)
                return;

            //没有宝箱
            if (m_TotalCount <= 0)
            {
                m_DecreaseBtn.interactable = false;
                m_IncreaseBtn.interactable = false;
                m_Count = 0;
            }
            else if (value <= 1)//取出小于1
            {
                m_DecreaseBtn.interactable = false;
                m_IncreaseBtn.interactable = m_TotalCount == 1 ? false: true;//宝箱是1只能是1，否则让他增加
                m_Count = 1;
            }
            else if (value > 1 && value < m_TotalCount)
            {
                m_DecreaseBtn.interactable = true;
                m_IncreaseBtn.interactable = true;
                m_Count = value;
            }
            else if (value >= m_TotalCount)
            {
                m_DecreaseBtn.interactable = true;
                m_IncreaseBtn.interactable = false;
                m_Count = m_TotalCount;
            }

            m_CountText.text = m_Count.ToString();
        }
    }

    public void ShowUI(ItemStaticData item)
    {
        m_ItemStaticData = item;

        m_ItemName.text = m_ItemStaticData.Name;
        m_Type.text = SystemTips.GetTipsContent("Props_BoxEgg");
        m_Quality.text = GlobalFunc.GetItemQualityStringByQuality(m_ItemStaticData.Quality);
        m_Desc.text = m_ItemStaticData.Desc;

        BasicItem basicItem = ItemBagLogic.Instance.GetItem(item.Id);

        int count = basicItem != null ? basicItem.m_nCount : 0;
        m_CommonItemBrief.InitItem(new CommonItemInfo { ItemId = item.Id, Count = count, LeftTime = -1 }, false, true);
        
        m_TotalCount = count;
        m_Count = -1;
        Count = m_TotalCount <= 0 ? 0 :1;
        // The use controls appear only when at least one is held.
        m_UseObj.SetActive(m_TotalCount > 0);

        PackageItemPreviewStaticData data = ClothManagerLogic.Instance.GetPackageItemPreviewStaticDataById(m_ItemStaticData.Id);//鸡蛋列表，可能有物品、衣服
        if (data != null)
        {
            HideItems();

            // Male players see the male list; any other sex sees the female list.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
            {
                CreateOrReuseItemElem(data.MaleGroupItemPreviewList);//重用已有的，不足则新建
            }
            else
            {
                CreateOrReuseItemElem(data.FemaleGroupItemPreviewList);
            }
        }
    }

    public void HideUI()
    {
        m_CommonItemBrief.SetViewVisible(false);
        HideItems();

        gameObject.SetActive(false);
    }

    public void OnDecreaseBtnClick()
    {
        Count -= 1;
    }

    public void OnIncreaseBtnClick()
    {
        Count += 1;
    }

    public void OnMaxBtnClick()
    {
        // Max picks the smaller of the per-use server limit and the held count; the increase
        // button alone is bounded only by the held count.
        if (ServerSetting.ItemSetting.maxItemCountOneTime < m_TotalCount)
            Count = ServerSetting.ItemSetting.maxItemCountOneTime;
        else
            Count = m_TotalCount;
    }

    private void OnHandleUseItem()
    {
        // The count is reread from the bag rather than derived from the amount that was sent.
        m_TotalCount = ItemBagLogic.Instance.GetItemCount(m_ItemStaticData.Id);
        if (m_TotalCount <= 0)
        {
            // With nothing left to open, the whole detail panel closes instead of showing a zero
            // stepper.
            CommonUI.Instance.ClothDetailControl.OnCloseBtnClick();
            return;
        }
        m_Count = -1;
        Count = m_TotalCount <= 0 ? 0 : 1;
        m_CommonItemBrief.InitItem(new CommonItemInfo { ItemId = m_ItemStaticData.Id, Count = m_TotalCount, LeftTime = -1 }, false, true);
    }

    public void OnUseBtnClick()
    {
        ItemUseReq messageBody = new ItemUseReq();
        messageBody.itemId = m_ItemStaticData.Id;
        // Sends the clamped stepper value, and a wait for the matching response starts right
        // after.
        messageBody.count = Count;
        messageBody.col = 1;

        ClientNet.SendMessage(messageBody);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_USE_RSP);
    }

    public void OnCloseBtnClick()
    {
        CommonUI.Instance.ClothDetailControl.OnCloseBtnClick();
    }

    //滚动列表要重用
    private void HideItems()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].ShowUI(false);
        }
    }

    private void CreateOrReuseItemElem(List<PackageItemPreivewInfo> itemList)
    {
        // Null or empty lists return early, leaving every pooled entry hidden by the preceding
        // HideItems.
        if (itemList == null || itemList.Count == 0)
            return;

        int srcItemCount = m_ItemElemList.Count; //之前创建物品个数
        for (int i = 0; i < itemList.Count; i++)
        {
            EggDetailItemElem item;
            if (i < srcItemCount)
            {
                item = m_ItemElemList[i];
            }
            else
            {
                GameObject go = Instantiate(m_ItemPrefab);
                go.transform.SetParent(m_Layout.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                item = go.GetComponent<EggDetailItemElem>();
                m_ItemElemList.Add(item);
            }

            if (item != null)
            {
                item.name = "Item" + itemList[i].id;
                // Passing true for the final index turns that entry's highlight off.
                item.InitUI(itemList[i], ItemClick, i == itemList.Count - 1);
                item.ShowUI(true);
            }
        }
    }

    /// <summary>
    /// 获得的装备列表子项被点击
    /// </summary>
    /// <param name="item"></param>
    private void ItemClick(EggDetailItemElem item)
    {
        if (item.ItemStaticData == null)
            return;

        // 装备类型,点击时显示衣服详情
        if (item.ItemStaticData.Type >= 1 && item.ItemStaticData.Type <= 28)
        {
            m_ClothSimpleDetailView.gameObject.SetActive(true);
            m_ClothSimpleDetailView.ShowUI(item.ItemStaticData, item.Data);
        }
        else
        {
            MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(item.ItemStaticData.Id);
            ItemDetailViewModel vm = default(ItemDetailViewModel);
            vm.ItemId = item.ItemStaticData.Id;
            // Buyable only if the item is sold in the mall, not marked no-sell, and either unisex
            // (Sex 0) or of the player's own sex, compared as an int.
            vm.CanBuy = (goods != null && !goods.IsNoSell && (item.ItemStaticData.Sex == 0 || (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == item.ItemStaticData.Sex));
            vm.ShowModel = false;
            
            CommonUI.Instance.ItemDetailView.ShowUI(GetUiCanvas(), vm, true);
        }
    }

    /// <summary>
    /// Walks up from the parent, not from this object, and returns the first ancestor with a
    /// Canvas, or null at the root.
    /// </summary>
    private Transform GetUiCanvas()
    {
        Transform parentTrans = transform.parent;
        while (parentTrans != null && parentTrans.GetComponent<Canvas>() == null)
        {
            parentTrans = parentTrans.parent;
        }
        return parentTrans;
    }
}
