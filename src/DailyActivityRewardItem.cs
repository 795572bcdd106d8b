/*
 * Shows one reward item: its icon, loaded asynchronously from an atlas, a count or duration label,
 * and a VIP badge. InitItem resolves the item in the regular item table first and the special item
 * table second, then keeps or swaps the atlas loader. Update assigns the sprite once the atlas is
 * ready. Release frees the atlas when the owning window hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyActivityRewardItem : MonoBehaviour
{
    #region UI
    [SerializeField]
    private Image m_IconImg;
    [SerializeField]
    private Text m_DurationText;
    [SerializeField]
    private Image m_BkgImg;
    [SerializeField]
    private Sprite m_NormalBkgSprite;
    [SerializeField]
    private Sprite m_VipBkgSprite;
    [SerializeField]
    private Sprite m_SpecialBkgSprite;

    [SerializeField]
    private Image m_VipIcon;
    #endregion

    private AtlasLoader m_AtlasLoader;
    private bool m_IconSet = false;
    private string m_IconName;
    private Transform m_Parent;
    #region Property

    public int ItemId
    {
        get;
        private set;
    }
    #endregion

    /// <summary>
    /// Equipment shows a duration, and other regular items and special items show "X" with the
    /// count.
    /// </summary>
    public void InitItem(Protocols.ItemAddInfo itemInfo, bool isVip)
    {
        string assetName = string.Empty;
        m_IconName = string.Empty;
        this.ItemId = itemInfo.ItemId;
        StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemInfo.ItemId);
        if (null != itemData)
        {
            assetName = itemData.IconPath;
            m_IconName = itemData.Icon;
            if (itemData.IsEquip())
            {
                SetTimeToShow(itemInfo.ItemDuration, m_DurationText);
            }
            else
            {
                m_DurationText.text = "X"+itemInfo.ItemCount;
            }
        }
        else
        {
            StaticData.SpecialItemResStaticData specialItemData = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(itemInfo.ItemId);
            if (null != specialItemData)
            {
                assetName = specialItemData.IconPath;
                m_IconName = specialItemData.Icon;
                m_DurationText.text = "X"+itemInfo.itemCount;
            }
        }

        // Keeps the loader when the new item's icon is in the same atlas. Otherwise it releases
        // the old one and hides the icon, so a stale sprite is not shown while the new atlas
        // loads.
        if (null != m_AtlasLoader && m_AtlasLoader.AtlasName != assetName)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_IconImg.gameObject.SetActive(false);
            m_AtlasLoader = null;
        }

        if (null == m_AtlasLoader)
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(assetName);
        }
        // Clearing this makes Update assign the new item's sprite once the atlas reports ready.
        m_IconSet = false;
        m_VipIcon.gameObject.SetActive(isVip);
    }

    public void Release()
    {
        if (null != m_AtlasLoader)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    public void OnItemClick()
    {
        ItemDetailViewModel viewModel = new ItemDetailViewModel();
        viewModel.ItemId = this.ItemId;
        viewModel.CanBuy = false;
        viewModel.ShowModel = true;
        CommonUI.Instance.ItemDetailView.ShowUI(m_Parent, viewModel);
    }

    /// <summary>
    /// Runs the sprite lookup once per InitItem. A sprite name missing from the atlas leaves the
    /// icon hidden instead of retrying every frame.
    /// </summary>
    void Update()
    {
        if (false == m_IconSet && null != m_AtlasLoader && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
            if (null != sprite)
            {
                m_IconImg.sprite = sprite;
                m_IconImg.gameObject.SetActive(true);
            }
            else
            {
                m_IconImg.gameObject.SetActive(false);
            }
            m_IconSet = true;
        }
    }

    /// <summary>
    /// Shows only the largest whole unit, rounded down: 45 gives seconds, 5400 gives 90 minutes and
    /// so 1 hour, and 200000 gives 55 hours and so 2 days. Negative means forever, and zero leaves
    /// the label empty.
    /// </summary>
    void SetTimeToShow(int time, Text uiText)
    {
        if (time < 0)
        {
            uiText.text = SystemTips.GetTipsContent("All_Forever");
        }
        else if (time == 0)
        {
            uiText.text = string.Empty;
        }
        else
        {
            int second = time % 60;
            int minute = time / 60;
            if (minute == 0)
            {
                uiText.text = second + SystemTips.GetTipsContent("All_Second");
            }
            else if (minute < 60)
            {
                uiText.text = minute + SystemTips.GetTipsContent("All_Minute");
            }
            else
            {
                int hour = minute / 60;
                if (hour < 24)
                {
                    uiText.text = hour + SystemTips.GetTipsContent("All_Hour");
                }
                else
                {
                    int day = hour / 24;
                    uiText.text = day + SystemTips.GetTipsContent("All_Day");
                }
            }
        }
    }
}
