/*
 * One selectable suit entry in a list. RefreshUI stores the LoverDateSuitConf, shows its name,
 * builds the reward list for the main player's sex from the male and female suits, and lays out
 * pooled ActivityRewardItem widgets for those rewards. The select and unselect buttons report the
 * suit Id through callbacks the owner sets; RefreshButtonState shows the button for the player's
 * current pick, and RefreshSelectedText marks a suit the lover has picked.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectClothItem : MonoBehaviour
{
    [SerializeField] private GameObject m_RewardItemPrefab;

    [SerializeField] private RectTransform m_ItemContainer;

    [SerializeField] private Button m_SelectBtn;

    [SerializeField] private Button m_UnSelectBtn;

    [SerializeField] private Text m_SelectBtnText;

    [SerializeField] private Text m_ShowNameText;

    [SerializeField] private Text m_OtherSelectedText;

    /// <summary>
    /// Both callbacks receive CoupleDateClothesConf.Id; when left null the buttons do nothing.
    /// </summary>
    public System.Action<int> OnSelectAction { get; set; }
    public System.Action<int> OnUnSelectAction { get; set; }

    List<GameItemBase> m_UpgradeRewards = null;
    List<ActivityRewardItem> m_VipRewardItems = new List<ActivityRewardItem>();

    public List<ActivityRewardItem> VipRewardItems
    {
        get { return m_VipRewardItems; }
    }

    public StaticData.LoverDateSuitConf CoupleDateClothesConf { get; private set; }

    /// <summary>
    /// Re-checks the lover's pick each time the entry is enabled; before RefreshUI has run it
    /// changes nothing.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }

    public void OnClickSelectBtn()
    {
        if (OnSelectAction != null)
        {
            OnSelectAction(CoupleDateClothesConf.Id);
        }
    }

    public void OnClickUnSelectBtn()
    {
        if (OnUnSelectAction != null)
        {
            OnUnSelectAction(CoupleDateClothesConf.Id);
        }
    }
    

    public void RefreshUI(StaticData.LoverDateSuitConf data)
    {
        CoupleDateClothesConf = data;

        m_ShowNameText.text = data.Name;

        m_UpgradeRewards = RewardItem.CreateAndFill(data.MaleSuit, data.FemaleSuit)
            .GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

        CheckCreateUpgradeRewardItem();

        Refresh();
    }

    public void Refresh()
    {
        RefreshSelectedText();
    }

    /// <summary>
    /// suitId is the currently selected suit: with suitId 3, the entry whose Id is 3 shows the
    /// unselect button and every other entry shows select.
    /// </summary>
    public void RefreshButtonState(int suitId)
    {
        if (CoupleDateClothesConf != null)
        {

            bool isShowSelectBtn = (CoupleDateClothesConf.Id == suitId);

            m_SelectBtn.gameObject.SetActive(!isShowSelectBtn);
            m_UnSelectBtn.gameObject.SetActive(isShowSelectBtn);
        }
    }

    /// <summary>
    /// The marker appears when the lover's loverSuitId equals this suit's Id.
    /// </summary>
    public void RefreshSelectedText()
    {
        if (CoupleDateClothesConf != null)
        {
            bool isShow =
                ActivityLogic.Instance.GetActivityData().LoveDateData.loverSuitId == CoupleDateClothesConf.Id;

            m_OtherSelectedText.gameObject.SetActive(isShow);
        }
    }
    
    /// <summary>
    /// Widgets are pooled: with 5 widgets and 3 rewards the first 3 are activated and 2 hidden;
    /// with 2 widgets and 4 rewards both are activated and 2 new ones instantiated. Equal counts
    /// take the else branch and simply activate them all.
    /// </summary>
    void CheckCreateUpgradeRewardItem()
    {
        if (m_VipRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = 0; i < m_UpgradeRewards.Count; i++)
            {
                m_VipRewardItems[i].gameObject.SetActive(true);
            }

            for (int i = m_UpgradeRewards.Count; i < m_VipRewardItems.Count; i++)
            {
                m_VipRewardItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int activeItemCount = m_VipRewardItems.Count;

            for (int i = 0; i < m_UpgradeRewards.Count; i++)
            {
                if (i < activeItemCount)
                {
                    m_VipRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    GameObject obj = GameObject.Instantiate(m_RewardItemPrefab.gameObject);

                    m_VipRewardItems.Add(obj.GetComponent<ActivityRewardItem>());
                }
            }
        }

        // Every active widget has an index below the reward count, so m_UpgradeRewards[i] is in
        // range; only Normal and Resource rewards fill their widget.
        for (int i = 0; i < m_VipRewardItems.Count; i++)
        {
            if (m_VipRewardItems[i].gameObject.activeSelf)
            {
                var item = m_VipRewardItems[i];

                Transform trans = item.gameObject.transform;
                // Reparented into the container on every refresh, with position and scale reset
                // after SetParent.
                trans.SetParent(m_ItemContainer);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                if (m_UpgradeRewards[i].catalog == EItemCatalogues.Normal)
                {
                    GameNormalItem normalItemInfo = (GameNormalItem) m_UpgradeRewards[i];
                    item.InitItem(new CommonItemInfo()
                    {
                        ItemId = normalItemInfo.ItemId,
                        Count = normalItemInfo.ItemCount,
                        LeftTime = normalItemInfo.ItemDuration,
                    }, false);
                    item.SetViewVisible(true);
                    
                }
                else if (m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
                {
                    GameResourceItem resourceItemInfo = (GameResourceItem) m_UpgradeRewards[i];
                    item.InitItem(new CommonItemInfo()
                    {
                        ItemId = resourceItemInfo.ItemId,
                        Count = resourceItemInfo.ItemCount,
                        LeftTime = resourceItemInfo.ItemDuration,
                    }, false);
                    item.SetViewVisible(true);
                }
            }
        }
    }
}
