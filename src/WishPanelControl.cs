/*
 * Turns a wishable shop good into a wish. RefreshData fills in the item name, the buy options and
 * the star cost and starts loading the icon atlas, and Update shows the icon once the atlas is
 * ready. The chosen option lives in m_Index, which RefreshData and toggle changes set, and
 * ResetPrice shows its star cost. OnClickWish sends that option to the server, and a successful
 * reply for the same item closes the panel.
 */
using UnityEngine;
using StaticData;
using Protocols;

public class WishPanelControl : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.ToggleGroup m_SelectButtonGroup;
    [SerializeField]
    private UnityEngine.UI.Toggle[] m_ToggleBuyType;
    [SerializeField]
    private UnityEngine.UI.Text[] m_TxtBuyTypes;
    [SerializeField]
    private UnityEngine.UI.Image m_IconImg;
    [SerializeField]
    private UnityEngine.UI.Text m_TxtItemName;
    [SerializeField]
    private UnityEngine.UI.Text m_TxtStarNum;

    private MomoGoods m_MomoGood;
    /// <summary>
    /// True while RefreshData sets the toggles itself, so OnToggleBuyType ignores the change events
    /// this causes.
    /// </summary>
    private bool m_IsRefreshData;
    private int m_Index;
    private AtlasLoader m_AtlasLoader;
    /// <summary>
    /// False until Update has handled the loaded atlas once; RefreshData and OnDisable reset it.
    /// </summary>
    private bool m_IconSet = false;
    private ItemStaticData m_ItemInfo;


    public void RefreshData(MomoGoods momoGood)
    {
        // Goods that are null or not wishable leave the panel unchanged.
        if (momoGood != null && momoGood.IsWish)
        {
            m_IsRefreshData = true;
            m_MomoGood = momoGood;
            m_Index = 0;
            ResetPrice();

            m_ItemInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(momoGood.ItemId);
            // Any atlas from an earlier good is released before the new one is loaded, and the
            // icon stays hidden until Update finds the new atlas ready.
            if (m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }
            m_AtlasLoader = AtlasLoader.LoadAtlas(m_ItemInfo.IconPath);
            m_IconSet = false;
            m_IconImg.gameObject.SetActive(false);
            m_TxtItemName.text = m_ItemInfo.Name;
            for (int i = 0; i < m_ToggleBuyType.Length; i++)
            {
                m_ToggleBuyType[i].gameObject.SetActive(false);
            }

            int j = 0;
            // Three option slots are read, so listTimerOrCountData needs at least three entries; a
            // timeOrCount of 0 means the slot is not offered, and its toggle stays hidden.
            for (int i = 0; i < 3; i++)
            {
                int timeOrCount = m_MomoGood.listTimerOrCountData[i].timeOrCount;
                if (timeOrCount != 0)
                {
                    if (m_ItemInfo != null && m_ItemInfo.IsEquip())
                    {
                        // For equipment timeOrCount is treated as seconds, with -1 meaning
                        // forever: 172800 gives 2 days, and 5400 is under a day but at least an
                        // hour, so 1.5 rounds to 2 hours.
                        if (timeOrCount == -1)
                        {
                            m_TxtBuyTypes[i].text = SystemTips.GetTipsContent("All_Forever");
                        }
                        else if (timeOrCount / (60 * 60 * 24) > 0)
                        {
                            m_TxtBuyTypes[i].text = Mathf.RoundToInt(timeOrCount * 1.0f / (60 * 60 * 24)) + SystemTips.GetTipsContent("All_Day");
                        }
                        else if (timeOrCount / (60 * 60) > 0)
                        {
                            m_TxtBuyTypes[i].text = Mathf.RoundToInt(timeOrCount * 1.0f / (60 * 60)) + SystemTips.GetTipsContent("All_Hour");
                        }
                        else
                        {
                            m_TxtBuyTypes[i].text = Mathf.RoundToInt(timeOrCount * 1.0f / 60) + SystemTips.GetTipsContent("All_Minute");
                        }
                    }
                    else
                    {
                        // Other items show timeOrCount as a count.
                        m_TxtBuyTypes[i].text = timeOrCount + SystemTips.GetTipsContent("All_One");
                    }
                    // Labels and toggles both use the slot index i; the first offered slot is selected.
                    m_ToggleBuyType[i].gameObject.SetActive(true);
                    if (j == 0)
                    {
                        m_Index = i;
                    }
                    j++;
                }
            }
            this.gameObject.SetActive(true);
            m_SelectButtonGroup.SetAllTogglesOff();
            // The toggle of the first offered option is forced on; m_Index was set to it above.
            m_ToggleBuyType[m_Index].isOn = true;
            // ResetPrice runs again now that m_Index points at the first offered slot; if no slot
            // is offered, m_Index stays 0.
            ResetPrice();
            m_IsRefreshData = false;
        }
    }


    public void OnToggleBuyType(UnityEngine.UI.Toggle toggle)
    {
        // Only a toggle switched on by the player updates m_Index and the star cost; a toggle
        // turning off is ignored.
        if (!m_IsRefreshData)
        {
            if (toggle.isOn)
            {
                for (int i = 0; i < m_ToggleBuyType.Length; i++)
                {
                    if (toggle == m_ToggleBuyType[i])
                    {
                        m_Index = i;
                        ResetPrice();
                    }
                }
            }
        }
    }

    public void OnClose()
    {
        this.gameObject.SetActive(false);
        m_MomoGood = null;
    }

    public void OnClickWish()
    {
        PlayerAddWishReq req = new PlayerAddWishReq();
        req.goodsId = m_MomoGood.Id;
        // The server index is one-based: m_Index 0 is sent as 1.
        req.index = m_Index + 1;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ADD_WISH_RSP);
    }

    public void OnClickItemIcon()
    {
        ItemDetailViewModel itemDetailViewModel = new ItemDetailViewModel();
        itemDetailViewModel.ItemId = m_ItemInfo.Id;
        itemDetailViewModel.CanBuy = false;
        itemDetailViewModel.ShowModel = true;
        CommonUI.Instance.ItemDetailView.ShowUI(null, itemDetailViewModel, true);
    }

    void OnEnable()
    {
        // The add-wish listener exists only while the panel is enabled, so a reply that arrives
        // after the panel is disabled is not handled here.
        EventManager.AddL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        m_IconSet = false;
        m_IconImg.gameObject.SetActive(false);
    }

    void Update()
    {
        // Polls each frame until the atlas is ready, then sets the icon once; m_IconSet is set
        // even when the sprite is missing, so the lookup is not retried.
        if (!m_IconSet)
        {
            if (m_AtlasLoader != null && m_AtlasLoader.AssetReady)
            {
                Sprite sprite = m_AtlasLoader.GetSprite(m_ItemInfo.Icon);
                if (sprite != null)
                {
                    m_IconImg.sprite = sprite;
                    m_IconImg.gameObject.SetActive(true);
                }
                m_IconSet = true;
            }
        }
    }

    private void OnHandleAddWishRsp(PlayerAddWishRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            // Only a successful reply for this panel's item closes it; the cart-tips refresh below
            // is broadcast for every reply.
            if (m_MomoGood != null)
            {
                if (rsp.item.itemId == m_MomoGood.ItemId)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
        Messenger.Broadcast("U2U_RefreshCartTips", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void ResetPrice()
    {
        if (m_MomoGood != null)
        {
            // Shows the wishStar cost of the selected slot; RefreshData calls this with m_Index 0
            // and again once the first offered slot is known.
            TimeOrCountData data = m_MomoGood.listTimerOrCountData[m_Index];
            m_TxtStarNum.text = data.wishStar.ToString();
        }
    }
}
