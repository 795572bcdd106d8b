/*
 * Shows the dance group extra star light ranking and its reward popup. ShowView stores the tip
 * callback and the hasReward flag, shows the draw button only for players in a dance group, then
 * fills pooled rows in m_RankList, creating rows from the prefab when the pool is short and hiding
 * rows past the new list length. The draw button sends a claim request and starts the network wait
 * for its response. The reward popup is created on first use and gets whatever hasReward the last
 * ShowView stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 舞团额外星光排行榜界面
/// </summary>
public class StarDanceRankView : MonoBehaviour
{
    #region 数据成员

    [SerializeField]
    private GameObject m_RankItemPreb = null;

    [SerializeField]
    private Transform m_Layout = null;

    [SerializeField]
    private Button m_DrawBtn = null;

    [SerializeField]
    private GameObject m_RewardViewPreb = null;

    /// <summary>
    /// Set by ShowView and passed to each row and to the reward popup, so ShowView should run
    /// before ShowRewardView.
    /// </summary>
    private bool m_HasReward = false;

    /// <summary>
    /// Row pool: it only grows, and index i holds the row for rank i+1.
    /// </summary>
    private readonly List<StarDanceRankItem> m_RankList = new List<StarDanceRankItem>();

    /// <summary>
    /// Null until ShowView runs; until then the tip button does nothing.
    /// </summary>
    private System.Action<string> m_ShowSystemInfor;
    private StarDanceRewardView m_RewardView = null;

    #endregion

    #region 属性定义

    private StarDanceRewardView RewardView
    {
        get
        {
            if(m_RewardView == null)
            {
                // Placed under this view at zero offset and zero size delta with unit scale; later
                // calls return the same instance.
                GameObject obj = GameObject.Instantiate(m_RewardViewPreb);
                obj.name = "RewardView";
                obj.transform.SetParent(transform);
                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                obj.transform.localScale = Vector3.one;
                m_RewardView = obj.GetComponent<StarDanceRewardView>();
            }
            return m_RewardView;
        }
    }

    #endregion

    #region 公共方法定义

    public void OnClickRankTipBtn()
    {
        if (m_ShowSystemInfor != null)
            m_ShowSystemInfor(SystemTips.GetIntroContent("Activity_StarRank"));
    }

    public void ShowView(List<Protocols.StarLightRankingInfo> rankInfoList, bool hasReward, System.Action<string> action)
    {
        m_ShowSystemInfor = action;
        m_HasReward = hasReward;

        m_DrawBtn.gameObject.SetActive(GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup());
        if (rankInfoList != null && rankInfoList.Count != 0)
        {
            // Taken before CreateOrReuseItem adds rows, so HideUselessItem compares against the
            // old pool size. E.g. with a pool of 10 and a list of 6, rows 0 to 5 are refilled and
            // rows 6 to 9 are hidden.
            int currentCount = m_RankList.Count;
            CreateOrReuseItem(rankInfoList);
            HideUselessItem(currentCount, rankInfoList.Count);
        }
        else
        {
            // An empty or null list hides every pooled row but keeps the rows for reuse.
            HideAllItems();
        }
        SetViewVisible(true);
    }

    /// <summary>
    /// 设置界面UI的显示或隐藏
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnDrawBtnClick()
    {
        Protocols.PlayerActivityStarDanceListClaimRewardReq req = new Protocols.PlayerActivityStarDanceListClaimRewardReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
        req.arg = 1;
        ClientNet.SendMessage(req);
        // The wait is tied to the claim response ID.
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_Rsp);
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    public void ShowRewardView(int rank, string guildName, List<Protocols.ItemAddInfo> rewardList)
    {
        RewardView.ShowView(rank, guildName, rewardList, m_HasReward);
    }

    #endregion

    #region 私有方法定义

    /// <summary>
    /// 重用创建排行榜子项
    /// </summary>
    private void CreateOrReuseItem(List<Protocols.StarLightRankingInfo> rankInfoList)
    {
        int currentCount = m_RankList.Count;
        for (int i = 0; i < rankInfoList.Count; i++)
        {
            StarDanceRankItem item = null;
            if (i < currentCount)
            {
                item = m_RankList[i];
            }
            else
            {
                GameObject obj = Instantiate(m_RankItemPreb);
                obj.transform.SetParent(m_Layout);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                item = obj.GetComponent<StarDanceRankItem>();
                m_RankList.Add(item);
            }
            if (item != null)
            {
                item.InitItem(i + 1, rankInfoList[i].danceGroupName, rankInfoList[i].totalStarLight, rankInfoList[i].rewards, m_HasReward);
                // Moving each row to the end in rank order keeps the sibling order equal to the
                // rank order.
                item.transform.SetAsLastSibling();
                item.SetViewVisible(true);
            }
        }
    }

    /// <summary>
    /// 隐藏全部Item
    /// </summary>
    private void HideAllItems()
    {
        for (int i = 0; i < m_RankList.Count; i++)
        {
            m_RankList[i].SetViewVisible(false);
        }
    }

    /// <summary>
    /// 隐藏多余的Item
    /// </summary>
    private void HideUselessItem(int currentCount, int itemCount)
    {
        if (itemCount < currentCount)
        {
            for (int i = itemCount; i < currentCount; i++)
            {
                m_RankList[i].SetViewVisible(false);
            }
        }
    }

    #endregion
}
