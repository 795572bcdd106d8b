/*
 * Displays one friendship reward tier of a camp: level label, required degree, reward icons and a
 * claim button driven by states 0, 1 or 2. OnGetReward sends the camp id and m_Degree.
 * CampRewardView later matches the response's Friendship against m_Degree to mark this tier
 * claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class DramRewardElem : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_ItemLayout;

    [SerializeField]
    private GameObject m_DramaRewardItem;

    [SerializeField]
    private Text m_DegreeCountText;

    [SerializeField]
    private Button m_ReceiveBtn;

    [SerializeField]
    private Text m_BtnText;

    [SerializeField]
    private Text m_LevelTxt;

    private int m_CampId;

    public int m_Degree;

    private List<GameItemBase> m_RewardInfos = new List<GameItemBase>();

    private List<CommonItemBrief> m_RewardList = new List<CommonItemBrief>();

    public void InitUI(int index, string reward,int campId, int btnStatus, int degree)
    {        
        // Labels and reward items are rebuilt only when the camp id differs from the previous
        // call. A repeat call for the same camp refreshes only the button.
        if (m_CampId != campId )
        {
            m_CampId = campId;
            m_Degree = degree;
            m_LevelTxt.text = SystemTips.GetTipsContent(ETipsCode.Drama_RewardLevelTxt, index.ToString());
            m_DegreeCountText.text = SystemTips.GetTipsContent(ETipsCode.Drama_CampFriendShip, degree.ToString());
            m_RewardInfos = null;
            // Reward items are picked for the main player's sex from the reward string.
            m_RewardInfos = RewardItem.CreateAndFill(reward, reward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            GlobalFunc.CheckCreateRewardItem(m_RewardInfos, m_RewardList, m_DramaRewardItem, m_ItemLayout, DramaLogic.Instance.mHasInitReward);
        }

        RefreshStatus(btnStatus);
    }

    /// <summary>
    /// A value other than 0, 1 or 2 leaves the button and its text unchanged. ButtonScale is
    /// enabled only while the reward is claimable.
    /// </summary>
    public void RefreshStatus(int rewardStatus)
    {
        //0 不可领取 1可领取 2已领取
        if (rewardStatus == 0)
        {
            m_ReceiveBtn.interactable = false;
            m_ReceiveBtn.GetComponent<ButtonScale>().enabled = false;
            m_BtnText.text = SystemTips.GetTipsContent("All_NotComplete");
        }
        if (rewardStatus == 1)
        {
            m_ReceiveBtn.interactable = true;
            m_ReceiveBtn.GetComponent<ButtonScale>().enabled = true;
            m_BtnText.text = SystemTips.GetTipsContent("All_Get");
        }
        if (rewardStatus == 2)
        {            
            m_ReceiveBtn.interactable = false;
            m_ReceiveBtn.GetComponent<ButtonScale>().enabled = false;
            m_BtnText.text = SystemTips.GetTipsContent("All_HaveGet");
        }
    }


    public void OnGetReward()
    {
        DramaCampRewardReq req = new DramaCampRewardReq();
        req.CampId = m_CampId;
        req.Friendship = m_Degree;
        ClientNet.SendMessage(req);
    }
}
