/*
 * Shows the daily ranking of one stage, using the same request and response flow as the camp
 * ranking. The rank type comes from the stage's static entry. Rows are StageRankItem clones of
 * m_RankItem, and each row's RefreshData receives this view so it can call the public
 * GetRankNumSpr. Below the list it shows the player's own rank digits or an unranked marker, and
 * always the player's own score.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DramaStageRankView : UINetBehaviour {
    [SerializeField]
    GameObject m_RankItem;

    [SerializeField]
    RectTransform m_ItemContainer;

    [SerializeField]
    Sprite[] m_SprNums;

    [SerializeField]
    Image[] m_RankImgs;

    [SerializeField]
    GameObject m_MyRankView;

	[SerializeField]
	Text m_MyScore;

	[SerializeField]
	GameObject m_UnRank;


    /// <summary>
    /// Pool of rows that only grows; spare rows are hidden on each refresh.
    /// </summary>
    List<StageRankItem> m_DramaRankItems = new List<StageRankItem>();

    public void ShowRankView(int stageId)
    {
        StaticData.DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(stageId);
        GetRankListReq cmd = new GetRankListReq();
        cmd.type = stageEntry.RankId;
        // Always requests the daily period.
        cmd.period = (int)RANK_PERIOD_TYPE.RPT_DAILY;
        ClientNet.SendMessage(cmd);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_RANK_RSP);
        this.gameObject.SetActive(true);
    }

    void OnHandleGetRankListRsp(Protocols.Protocol netmsg)
    {
        GetRankListRsp cmd = netmsg.GetBody() as GetRankListRsp;

        // Error responses and other body types are ignored; period and rank type come from the
        // echoed request.
        if (cmd != null && cmd.errorCode == (uint)Protocols.ErrorCode.PROR_ERROR_NONE)
        {
            ShowRankData((Protocols.RANK_PERIOD_TYPE)cmd.req.period, (Protocols.RANK_TYPE)cmd.req.type);
        }
    }

    void ShowRankData(Protocols.RANK_PERIOD_TYPE timeType, Protocols.RANK_TYPE rankType)
    {
        // Hides all rows first so leftovers from a longer previous list stay hidden.
        for (int i = 0; i < m_DramaRankItems.Count; i++)
        {
            m_DramaRankItems[i].gameObject.SetActive(false);
        }

        RankInfoGroup rankInfoGroup = RankLogic.Instance.GetRankList(timeType, rankType);

        if (rankInfoGroup != null && rankInfoGroup.m_RankList != null)
        {
            // The first pass extends the pool to the list length; the second pass refreshes and
            // shows each row.
            for (int i = 0; i < rankInfoGroup.m_RankList.Count; i++)
            {
                StageRankItem item = null;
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
                // Passing this lets the row fetch digit sprites from this view's m_SprNums.
                m_DramaRankItems[i].RefreshData(rankInfoGroup.m_RankList[i], this);
                m_DramaRankItems[i].gameObject.SetActive(true);
            }
        }

        SetMyRankImg(rankInfoGroup.m_SelfRankId);
        // A positive own rank shows the digit view; zero or below shows m_UnRank instead.
        m_MyRankView.SetActive(rankInfoGroup.m_SelfRankId > 0);

		m_UnRank.SetActive(rankInfoGroup.m_SelfRankId <= 0);
		// The own score is written whether or not the player is ranked.
		m_MyScore.text = rankInfoGroup.m_SelfValue.ToString();
        this.gameObject.SetActive(true);
    }

    StageRankItem CreateRankItem(RANK_TYPE type)
    {
        StageRankItem item = null;
        // m_RankItem is already a GameObject, so .gameObject is the template itself.
        GameObject itemObj = Object.Instantiate(m_RankItem.gameObject);
        item = itemObj.GetComponent<StageRankItem>();
        Transform trans = item.transform;
        trans.SetParent(m_ItemContainer);
        GlobalFunc.InitialTransform(trans);

        return item;
    }

    /// <summary>
    /// Example: rank 8 hides the tens image and shows 8; rank 35 shows 3 and 5. Ranks of 0 or below
    /// leave the images unchanged.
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
    /// Public because rows built in ShowRankData read digits through it; 0 to 9 return a sprite,
    /// and 10 or more log an error and return null.
    /// </summary>
    public Sprite GetRankNumSpr(int index)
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

    public void HideRankView()
    {
        // m_UnRank is left as it is; the next ShowRankData sets it.
        this.gameObject.SetActive(false);
        m_MyRankView.gameObject.SetActive(false);
    }



    protected override void OnDoEnable()
    {
        // The response handler is registered only while this view is enabled.
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP, OnHandleGetRankListRsp);
    }
    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_RANK_RSP);
    }
}
