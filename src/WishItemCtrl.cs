/*
 * Shows one wish as an item slot with its star progress and its receive, delete and light buttons,
 * and forwards button clicks to callbacks set by the owner. RefreshUi stores the item that those
 * callbacks receive. The player's own wishes show receive and delete, while another player's show
 * light. Delete asks for confirmation before the delete callback runs.
 */
using UnityEngine;
using StaticData;
using Protocols;

public class WishItemCtrl : CommonItemBrief
{
    [SerializeField]
    private UnityEngine.UI.Text ItemNameTxt;
    [SerializeField]
    private UnityEngine.UI.Text m_StarCountTxt;
    [SerializeField]
    private UnityEngine.UI.Button m_ReceiveBtn;
    [SerializeField]
    private UnityEngine.UI.Button m_DelBtn;
    [SerializeField]
    private UnityEngine.UI.Button m_LightBtn;

    public System.Action<WishItem> OnReceiveAction { get; set; }
    public System.Action<WishItem> OnDelAction { get; set; }
    public System.Action<WishItem> OnLightAction { get; set; }
    public WishItem WishItem {get; private set;}
    public void RefreshUi(WishItem item,bool isMyWish = true)
    {
        //图标,附属信息跟背包中的物品相同
        CommonItemInfo itemInfo = new CommonItemInfo();
        itemInfo.ItemId = item.itemId;
        itemInfo.Count = item.count;
        // duration is scaled by 3600 into LeftTime, so 2 becomes 7200; any negative duration
        // becomes -1.
        itemInfo.LeftTime = item.duration < 0 ? -1 : item.duration * 3600;
        this.InitItem(itemInfo,false,true);
        WishItem = item;
        this.ItemNameTxt.text = ItemStaticData.Name;
        m_StarCountTxt.text = item.wishStar.ToString()+"/"+item.needWishStar.ToString();
        if (isMyWish)
        {
            m_ReceiveBtn.gameObject.SetActive(true);
            m_DelBtn.gameObject.SetActive(true);
            m_LightBtn.gameObject.SetActive(false);
            // Receive works only once wishStar reaches needWishStar, for example 5/5, while light
            // on another player's wish works only below it, for example 4/5.
            m_ReceiveBtn.interactable = (item.wishStar >= item.needWishStar);

        }
        else
        {
            m_ReceiveBtn.gameObject.SetActive(false);
            m_DelBtn.gameObject.SetActive(false);
            m_LightBtn.gameObject.SetActive(true);
            m_LightBtn.interactable = (item.wishStar < item.needWishStar);
        }
    }
    public void OnReceiveBtn()
    {
        if (OnReceiveAction != null)
        {
            OnReceiveAction(WishItem);
        }
    }
    public void OnDelBtn()
    {
        // The delete callback is checked here so no confirmation box appears without one; DelWish
        // is handed to the yes/no box as its callback.
        if (OnDelAction != null)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wish_ConfirmDelWish"), string.Empty),DelWish);
        }
    }
    public void OnLightBtn()
    {
        if (OnLightAction != null)
        {
            OnLightAction(WishItem);
        }
    }
    void OnDisable()
    {
        ReleaseAtlas();
    }
    private void DelWish()
    {
        if (OnDelAction != null)
        {
            OnDelAction(WishItem);
        }
        // After the delete callback the item's atlas is released, as OnDisable also does.
        ReleaseAtlas();
    }
}
