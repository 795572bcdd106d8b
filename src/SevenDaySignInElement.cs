/*
 * Renders one day of the seven-day login activity: its title, reward icons, and a sign-in button.
 * The first RefreshUI overload takes the day key and config. It builds the reward list for the
 * player's sex, adds any resource rewards, and reuses or creates icon views for them. The second
 * overload sets the signed-in state. OnClickLogin sends a claim request whose response
 * SevenDaySignInControl handles.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SevenDaySignInElement : MonoBehaviour {
    [SerializeField]
    private RectTransform m_ItemContains;

    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private Image m_HasSignInImage;

    [SerializeField]
    public Button m_SignInBtn;

    [SerializeField]
    private GameObject m_ItemPrefab;

    private int m_ActivityId;

    private readonly List<CommonItemBrief> m_SevenDaySignInRewardItems = new List<CommonItemBrief>();

    List<GameItemBase> m_RewardInfo = new List<GameItemBase>();

    public SevenDayLoginConf conf { get; private set; }

    /// <summary>
    /// Extra icons are hidden and missing ones are instantiated. Only normal-item and resource
    /// catalogs are filled; other entries keep their previous view content.
    /// </summary>
    private void CheckCreateActivityDailyRewardItems() {
        if (m_SevenDaySignInRewardItems.Count > m_RewardInfo.Count) {
            for (var itemIndex = 0; itemIndex < m_SevenDaySignInRewardItems.Count; ++itemIndex) {
                m_SevenDaySignInRewardItems[itemIndex].gameObject.SetActive(itemIndex < m_RewardInfo.Count);
            }
        }
        else {
            var eCountDiff = m_SevenDaySignInRewardItems.Count;

            for (var itemIndex = 0; itemIndex < m_RewardInfo.Count; ++itemIndex) {
                if (itemIndex < eCountDiff) {
                    m_SevenDaySignInRewardItems[itemIndex].gameObject.SetActive(true);
                }
                else {
                    var go = Instantiate(m_ItemPrefab.gameObject);
                    m_SevenDaySignInRewardItems.Add(go.GetComponent<CommonItemBrief>());
                }
            }
        }
        for (int i = 0; i < m_RewardInfo.Count; i++) {
            CommonItemBrief tempItem = m_SevenDaySignInRewardItems[i];
            Transform t = tempItem.gameObject.transform;
            t.SetParent(m_ItemContains);
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            if (m_RewardInfo[i].catalog == EItemCatalogues.NormalItem) {
                var rewardItem = (GameNormalItem)m_RewardInfo[i];
                tempItem.InitItem(new CommonItemInfo() { ItemId = rewardItem.ItemId, Count = rewardItem.ItemCount, LeftTime = rewardItem.ItemDuration }, false, true);
                tempItem.SetViewVisible(true);
                
            }
            else if (m_RewardInfo[i].catalog == EItemCatalogues.Resource) {
                var resourceItem = (GameResourceItem)m_RewardInfo[i];
                tempItem.InitItem(new CommonItemInfo() { ItemId = resourceItem.ItemId, Count = resourceItem.ItemCount, LeftTime = resourceItem.ItemDuration }, false, true);
                tempItem.SetViewVisible(true);
            }
        }
    }

    public void RefreshUI(int id, SevenDayLoginConf data) {
        conf = data;
        m_ActivityId = conf.ActivityId;
        // The day key is zero-based, so key 0 is shown as day 1.
        m_TitleText.text = SystemTips.GetTipsContent("Activity_SevenDaySignDays", new string[] { (id + 1).ToString() });
        m_RewardInfo = RewardItem.CreateAndFill(conf.MaleReward, conf.FemaleReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (conf.RewardResource != null) {
            // The same resource config is passed for both sexes, so these rewards do not depend on
            // sex.
            m_RewardInfo.AddRange(RewardItem.CreateAndFill(conf.RewardResource, conf.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }
        // Re-enabled on every refresh because RefreshUI(false) turns it off.
        m_SignInBtn.GetComponent<ButtonScale>().enabled = true;
        CheckCreateActivityDailyRewardItems();
    }

    /// <summary>
    /// A signed day hides the button entirely. An unsigned day keeps it visible but inert until the
    /// controller enables it.
    /// </summary>
    public void RefreshUI(bool hasLogin) {
        if (hasLogin) {
            m_SignInBtn.gameObject.SetActive(false);
        }
        else {
            m_SignInBtn.interactable = false;
            m_SignInBtn.GetComponent<ButtonScale>().enabled = false;
        }
    }

    public void OnClickLogin() {
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP);
        var data = ActivityLogic.Instance.GetActivityData().SevenDayLoginData;
        PlayerActivityClaimRewardReq req = new PlayerActivityClaimRewardReq();
        req.activityId = m_ActivityId;
        // The next day to claim, counted from one: after two logins this requests 3.
        req.targetId = data.m_LoginTimes + 1;
        ClientNet.SendMessage(req);
    }
       

    /// <summary>
    /// Hides each icon view created so far, including inactive ones.
    /// </summary>
    public void ReleaseAtlas() {
        for (int i = 0; i < m_SevenDaySignInRewardItems.Count; i++) {
            var signInItem = m_SevenDaySignInRewardItems[i].GetComponent<CommonItemBrief>();
            signInItem.SetViewVisible(false);
        }
    }
}
