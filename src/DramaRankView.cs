/*
 * Shows the daily ranking for a drama camp. ShowRankView takes the rank type from the camp's
 * static entry, sends a GetRankListReq, starts the network wait and activates the view. The
 * CMD_GET_RANK_RSP handler is registered in OnDoEnable and removed in OnDoDisable. On a successful
 * response it reads the cached list from RankLogic and fills pooled DramaRankItem rows. Below the
 * list it shows the player's own rank as digit images, or a quest tip when the player is unranked.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剧情排行榜显示
/// </summary>
public class DramaRankView : UINetBehaviour
{
    [SerializeField]
    DramaRankItem m_DramaRankItem;

    [SerializeField]
    RectTransform m_ItemContainer;

    [SerializeField]
    Sprite[] m_SprNums;

    [SerializeField]
    Image[] m_RankImgs;

    [SerializeField]
    GameObject m_MyRankView;

    [SerializeField]
    Image m_QuestTipsImg;

    DramaControl mDramaControl;

    /// <summary>
    /// Row pool that grows to the longest list seen; it never shrinks, and spare rows are hidden on
    /// each refresh.
    /// </summary>
    List<DramaRankItem> m_DramaRankItems = new List<DramaRankItem>();


    public void ShowRankView(int dramaId, int campId, DramaControl dramaControl)
    {
        // Kept so ShowRankData can later call ShowRankImgTips on it.
        mDramaControl = dramaControl;
        StaticData.DramaCampEntry entry = DramaLogic.Instance.GetDramaCampEntryByCampId(campId);
        GetRankListReq cmd = new GetRankListReq();
        cmd.type = entry.RankId;
        // The period is always daily, whatever camp is asked for.
        cmd.period = (int)RANK_PERIOD_TYPE.RPT_DAILY;
        ClientNet.SendMessage(cmd);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_RANK_RSP);
        this.gameObject.SetActive(true);
    }

    void OnHandleGetRankListRsp(Protocols.Protocol netmsg)
    {
        GetRankListRsp cmd = netmsg.GetBody() as GetRankListRsp;

        // Error responses and bodies of another type are ignored. Period and rank type come from
        // the request echoed in the response, not from ShowRankView's arguments.
        if (cmd != null && cmd.errorCode == (uint)Protocols.ErrorCode.PROR_ERROR_NONE)
        {
            ShowRankData((Protocols.RANK_PERIOD_TYPE)cmd.req.period, (Protocols.RANK_TYPE)cmd.req.type);
        }
    }

    void ShowRankData(Protocols.RANK_PERIOD_TYPE timeType, Protocols.RANK_TYPE rankType)
    {
        // Hiding every row first keeps rows past the new list's length hidden.
        for (int i = 0; i < m_DramaRankItems.Count; i++)
        {
            m_DramaRankItems[i].gameObject.SetActive(false);
        }

        RankInfoGroup rankInfoGroup = RankLogic.Instance.GetRankList(timeType, rankType);

        if (rankInfoGroup != null && rankInfoGroup.m_RankList != null)
        {
            // The first pass grows the pool to the list length. The second pass fills each row
            // with its entry and shows it, which covers rows that were just created.
            for (int i = 0; i < rankInfoGroup.m_RankList.Count; i++)
            {
                DramaRankItem item = null;
                int cnt = m_DramaRankItems.Count;
                if (i < cnt)
                {
                    m_DramaRankItems[i].gameObject.SetActive(true);
                }
                else
                {
                    item = CreateRankItem(rankType);
                    m_DramaRankItems.Add(item);
                }
            }

            for (int i = 0; i < rankInfoGroup.m_RankList.Count; i++)
            {
                m_DramaRankItems[i].RefreshData(rankInfoGroup.m_RankList[i]);
                m_DramaRankItems[i].gameObject.SetActive(true);
            }
        }

        // A positive own rank shows the digit view; zero or below shows the quest tip instead.
        SetMyRankImg(rankInfoGroup.m_SelfRankId);
        m_MyRankView.SetActive(rankInfoGroup.m_SelfRankId > 0);
        m_QuestTipsImg.gameObject.SetActive(rankInfoGroup.m_SelfRankId <= 0);

        // Depends on ShowRankView having stored a DramaControl before the response arrives.
        mDramaControl.ShowRankImgTips(false);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clones the m_DramaRankItem template under m_ItemContainer and resets its transform with
    /// GlobalFunc.InitialTransform.
    /// </summary>
    DramaRankItem CreateRankItem(RANK_TYPE type)
    {
        DramaRankItem item = null;
        GameObject itemObj = Object.Instantiate(m_DramaRankItem.gameObject);
        item = itemObj.GetComponent<DramaRankItem>();
        Transform trans = item.transform;
        trans.SetParent(m_ItemContainer);
        GlobalFunc.InitialTransform(trans);

        return item;
    }

    /// <summary>
    /// Uses the same digit split as DramaRankItem. Example: rank 12 gives tens 1 and units 2. For a
    /// rank of 0 or less the images keep their previous sprites.
    /// </summary>
    void SetMyRankImg(int rankId)
    {
        if (rankId > 0)
        {
            // 多个
            int ten = (rankId / 10) % 10;

            if (rankId >= 10)
                m_RankImgs[0].gameObject.SetActive(true);
            else
                m_RankImgs[0].gameObject.SetActive(false);

            m_RankImgs[0].sprite = GetRankNumSpr(ten);

            int single = rankId % 10;
            m_RankImgs[1].sprite = GetRankNumSpr(single);
        }
    }
    /// <summary>
    /// Digits 0 to 9 index m_SprNums; 10 or more logs an error and returns null.
    /// </summary>
    Sprite GetRankNumSpr(int index)
    {
        if (index < 10)
        {
            return m_SprNums[index];
        }
        else
        {
            GlobalFunc.LogError("index is not available: " + index);
        }

        return null;
    }

    /// <summary>
    /// Also hides the own-rank view and the quest tip so the next response decides them again.
    /// </summary>
    public void HideRankView()
    {
        this.gameObject.SetActive(false);
        m_MyRankView.gameObject.SetActive(false);
        m_QuestTipsImg.gameObject.SetActive(false);
    }

    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP, OnHandleGetRankListRsp);
    }
    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP);
    }
}
