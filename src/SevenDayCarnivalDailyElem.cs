/*
 * Shows one day's free rewards in the carnival panel. RefreshFreeUI builds the day's reward list
 * for the player's sex and syncs a pool of reward icons to it. RefreshRewardBtn sets the claim
 * button from the day's server record, and clicking the button sends a free-reward claim for the
 * stored day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class SevenDayCarnivalDailyElem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_RewardItemPrefab;
    [SerializeField]
    private RectTransform m_ItemContainer;
    [SerializeField]
    public Text m_GetBtnText;
    [SerializeField]
    public Button m_GetDailyRewardButton;
    public int m_Time;
    public int m_SelectDay;
    public int Max_Activity_Date = 7;
    static SevenDayCarnivalDailyElem s_Instance;

    public StaticData.SevenDayCrazyConf conf
    {
        get;
        private set;
    }
    private List<SevenCarnivalRewardItem> m_SevenDayCarDailyRewardItems = new List<SevenCarnivalRewardItem>();
    private List<Protocols.GameItemBase> m_CrazyDailyRewardInfo = new List<Protocols.GameItemBase>();
    public void RefreshRewardBtn(int selectday,
        int time, Dictionary<int, CrazyInfo> records)
    {

        m_Time = time;
        m_SelectDay = selectday;
        // With a record, the button is enabled only while the free reward is unclaimed and the day
        // has been reached, and the label switches to already-claimed. Without a record, the label
        // offers the claim and the button is enabled once the day is reached, but the press-scale
        // effect stays off.
        if (records.Count != 0 && records.ContainsKey(selectday))
        {
            m_GetDailyRewardButton.interactable = !records[selectday].isGetFree&& !(m_Time < selectday);
            m_GetBtnText.text = SystemTips.GetTipsContent(records[selectday].isGetFree? "All_HaveGet" :"All_Get");
            m_GetDailyRewardButton.GetComponent<ButtonScale>().enabled = !records[selectday].isGetFree && !(m_Time < selectday);
        }
        else
        {
            m_GetBtnText.text = SystemTips.GetTipsContent("All_Get");
            m_GetDailyRewardButton.interactable = selectday <= m_Time;
            m_GetDailyRewardButton.GetComponent<ButtonScale>().enabled = false;
        }
    }
    public void RefreshFreeUI(StaticData.SevenDayCrazyConf data)
    {
        conf = data;
        // The male and female lists are resolved by sex; resource rewards are appended when
        // present, using the same list for both sexes.
        m_CrazyDailyRewardInfo = Protocols.RewardItem.CreateAndFill(data.MaleFree, data.FemaleFree).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if(data.ResourceFree!=null)
        {
            m_CrazyDailyRewardInfo.AddRange(Protocols.RewardItem.CreateAndFill(data.ResourceFree, data.ResourceFree).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }
        
        CheckCreateActivityDailyRewardItems();
    }
    private void CheckCreateActivityDailyRewardItems()
    {
        // The icon pool is never reduced: with 5 icons and 3 rewards, indices 3 and 4 are hidden.
        // Otherwise, existing icons are reactivated and new ones are instantiated for the
        // remaining rewards.
        if (m_SevenDayCarDailyRewardItems.Count > m_CrazyDailyRewardInfo.Count)
        {
            for (int i = 0; i < m_SevenDayCarDailyRewardItems.Count; i++)
            {
                m_SevenDayCarDailyRewardItems[i].gameObject.SetActive(i < m_CrazyDailyRewardInfo.Count);
            }
        }
        else
        {
            int oldCount = m_SevenDayCarDailyRewardItems.Count;
            for (int i = 0; i < m_CrazyDailyRewardInfo.Count; i++)
            {
                if (i < oldCount)
                {
                    m_SevenDayCarDailyRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    var newGO = Instantiate(m_RewardItemPrefab.gameObject);

                    m_SevenDayCarDailyRewardItems.Add(newGO.GetComponent<SevenCarnivalRewardItem>());
                }
            }
        }

        // Active icons line up by index with the reward list and are reparented each time.
        // Catalogues other than Normal and Resource leave an icon active but not initialized.
        for (int i = 0; i < m_SevenDayCarDailyRewardItems.Count; i++)
        {
            if (m_SevenDayCarDailyRewardItems[i].gameObject.activeSelf)
            {
                var newItem = m_SevenDayCarDailyRewardItems[i];
                var itemTransform = newItem.gameObject.transform;
                itemTransform.SetParent(m_ItemContainer);
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;
                if (m_CrazyDailyRewardInfo[i].catalog == Protocols.EItemCatalogues.Normal)
                {
                    var retItem = m_CrazyDailyRewardInfo[i] as GameNormalItem;
                    newItem.InitItem(new CommonItemInfo() { ItemId = retItem.ItemId, Count = retItem.ItemCount, LeftTime = retItem.ItemDuration }
                        , false);
                    newItem.SetViewVisible(true);
                }
                else if(m_CrazyDailyRewardInfo[i].catalog == Protocols.EItemCatalogues.Resource)
                {
                    var retItem = m_CrazyDailyRewardInfo[i] as GameResourceItem;
                    newItem.InitItem(new CommonItemInfo() { ItemId = retItem.ItemId, Count = retItem.ItemCount, LeftTime = retItem.ItemDuration }
                        , false);
                    newItem.SetViewVisible(true);
                }
            }

        }
    }
    public void OnClickGetDailyRewardBtn()
    {
        Protocols.PlayerActivityCrazyRewardReq msg = new Protocols.PlayerActivityCrazyRewardReq();
        msg.activityId = 9;
        // m_SelectDay is the day from the last RefreshRewardBtn call, and isFree 1 marks this as
        // the free claim.
        msg.id = m_SelectDay;
        msg.isFree = 1;
        ClientNet.SendMessage(msg);
    }
}
