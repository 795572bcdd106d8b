/*
 * One row of the weekly prosperity rewards. It shows progress toward one stage's point target,
 * that stage's reward items and a claim button. SetProsperousRewardInfo compares the group's
 * weekly points with the stage's ReachPoints and fills the progress bar and texts. It looks up the
 * stage config by those points and picks one of three button states. The target is kept in
 * m_TargetProsperous so OnGetReward can name the stage in the claim request. OnDisable releases
 * the atlases of the item slots.
 */
using System.Collections.Generic;

using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class ProsperousRewardElem : MonoBehaviour
{
    [SerializeField]
    Image m_PersentImage = default(Image);

    [SerializeField]
    Text m_CurText = default(Text);

    [SerializeField]
    Text m_NeedText = default(Text);

    [SerializeField]
    Text m_GetHonor = default(Text);

    [SerializeField]
    Text m_TargetPorsperousText = default(Text);

    [SerializeField]
    List<CommonItemBrief> m_RewardItemList = default(List<CommonItemBrief>);

    [SerializeField]
    Button m_GetReward = default(Button);

    [SerializeField]
    GameObject m_GrayGetReward = default(GameObject);

    int m_TargetProsperous = 0;

    void Awake()
    {
        // The claim button is wired once here, so the listener is not added again on later
        // refreshes.
        m_GetReward.onClick.AddListener(() => { OnGetReward(); });
    }

    void OnDisable()
    {
        if (m_RewardItemList != null)
        {
            for (int i = 0; i < m_RewardItemList.Count; ++i)
            {
                CommonItemBrief item = m_RewardItemList[i];
                if (item != null)
                {
                    item.ReleaseAtlas();
                }
            }
        }
    }

    public void SetProsperousRewardInfo(DGActivityBoomStageRewardItemBody reward)
    {
        int curProsperous = MyDanceGroupData.s_MyDanceGroupData.GetDGProsperousBody().WeeklyBoomPoints;
        m_TargetProsperous = reward.ReachPoints;
        // The current-points text stops at the target: 1500 points toward a 1000 target shows
        // "1000" next to "/1000".
        if (curProsperous > m_TargetProsperous)
        {
            m_CurText.text = m_TargetProsperous.ToString();
        }
        else
        {
            m_CurText.text = curProsperous.ToString();
        }
        // The float cast keeps the fraction: 300 toward 1000 gives 0.3 and not integer 0.
        m_PersentImage.fillAmount = curProsperous / (float)m_TargetProsperous;
        m_NeedText.text = "/" + m_TargetProsperous.ToString();
        m_TargetPorsperousText.text = m_TargetProsperous.ToString();
        DGActivityBoomStageRewardItemConfigBody rewardConfig = MyDanceGroupData.s_MyDanceGroupData.GetProsperousReward(m_TargetProsperous);
        List<KeyValuePair<int, ushort>> rewardItem = new List<KeyValuePair<int, ushort>>();
        rewardItem.AddRange(rewardConfig.GameItemSet);
        // Honour resources are left out of this pair list. Exploit resources are added next to the
        // item pairs, with their amount cast to ushort.
        for (int i = 0; i < rewardConfig.ResourceSet.Count; ++i)
        {
            KeyValuePair<GameResourceTypes, int> itemPair = rewardConfig.ResourceSet[i];
            if (itemPair.Key == GameResourceTypes.DanceGroupHonour)
            {
                continue;
            }
            else if (rewardConfig.ResourceSet[i].Key == GameResourceTypes.DanceGroupExploit)
            {
                rewardItem.Add(new KeyValuePair<int, ushort>(103, (ushort)itemPair.Value));
            }
        }

        // All slots are hidden first, so slots past this stage's item count stay hidden. Slot i
        // shows GameItemSet[i], so the slot list must be at least as long as the item set.
        foreach (CommonItemBrief item in m_RewardItemList)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < rewardConfig.GameItemSet.Count; ++i)
        {
            KeyValuePair<int, ushort> pair = rewardConfig.GameItemSet[i];

            int itemId = pair.Key;

            ItemStaticData data = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);

            CommonItemInfo info = new CommonItemInfo();

            // Items without static data still show with their id and count, and a left time of 0
            // in place of the item's cooldown.
            if (data != null)
            {
                info.ItemId = itemId;
                info.Count = rewardConfig.GameItemSet[i].Value;
                info.LeftTime = data.CooldownDuration;
            }
            else
            {
                info.ItemId = itemId;
                info.Count = rewardConfig.GameItemSet[i].Value;
                info.LeftTime = 0;
            }

            m_RewardItemList[i].InitItem(info, true, true);

            m_RewardItemList[i].SetViewVisible(true);
        }

        // There are three exclusive cases: not drawn and reached shows the active button. Drawn
        // shows the gray button with the already-got text. Not drawn and below target shows the
        // gray button with the get text.
        if (!reward.IsDrawn && curProsperous >= m_TargetProsperous)
        {
            m_GetReward.gameObject.SetActive(true);
            m_GrayGetReward.SetActive(false);
        }
        else if (reward.IsDrawn)
        {
            m_GetReward.gameObject.SetActive(false);
            m_GrayGetReward.SetActive(true);
            Text grayText = m_GrayGetReward.GetComponentInChildren<Text>();
            grayText.text = SystemTips.GetTipsContent("All_HaveGet");
        }
        else if (!reward.IsDrawn && curProsperous < m_TargetProsperous)
        {
            m_GetReward.gameObject.SetActive(false);
            m_GrayGetReward.SetActive(true);
            Text grayText = m_GrayGetReward.GetComponentInChildren<Text>();
            grayText.text = SystemTips.GetTipsContent("All_Get");
        }
    }

    public void OnGetReward()
    {
        DrawDGActivityBoomRewardReq req = new DrawDGActivityBoomRewardReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        // The stage is named by its point target, which is the same value that chose the reward
        // config.
        req.ReachPoints = m_TargetProsperous;
        ClientNet.SendMessage(req);
    }
}
