/*
 * Displays one row of a ranking list and forwards clicks on it. Each row is bound to either a
 * RankUIControl or a BlessRankControl through the matching InitTemplate overload, and that owner
 * supplies the rank medal and digit sprites. RefreshData copies the rank id, type and period from
 * a RankBaseInfo and fills the face, name, level, VIP, value and selection visuals. Click handlers
 * later use those three keys to fetch the current entry from RankLogic instead of keeping the info
 * object. HideSelf clears the id and releases the face image so the row can be reused.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankBaseItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ImgRankTxtGo;
    [SerializeField]
    private Image[] m_ImgTxtRank;
    [SerializeField]
    private Image m_ImgRank;
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Text m_TxtName;
    [SerializeField]
    private Image m_ImgVip;
    [SerializeField]
    private Text m_TxtValue;
    [SerializeField]
    private Image m_ImgSelect;
    [SerializeField]
    private LayoutElement m_LayoutElement;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private Image m_SexImg;

    /// <summary>
    /// Set by one of the two InitTemplate overloads. RefreshData uses m_RankControl when it is
    /// present, otherwise m_BlessRankControl; with neither set, the rank badge is left untouched.
    /// </summary>
    private RankUIControl m_RankControl;
    private BlessRankControl m_BlessRankControl;
    private RANK_TYPE m_RankType;
    public int RankId { get { return m_RankId; } }
    private RANK_PERIOD_TYPE m_RankTimeType;
    public RANK_TYPE RankType { get { return m_RankType; } }
    public RANK_PERIOD_TYPE RankPeriodType { get { return m_RankTimeType; } }
    private int m_RankId;

    /// <summary>
    /// The row starts hidden under pTrans and becomes visible only when RefreshData runs.
    /// </summary>
    public void InitTemplate(Transform pTrans, RankUIControl control)
    {
        gameObject.SetActive(false);
        var iItemRect = GetComponent<RectTransform>();
        iItemRect.SetParent(pTrans);
        GlobalFunc.InitialRectTransform(iItemRect);
        m_RankControl = control;
    }

    public void InitTemplate(Transform pTrans, BlessRankControl control)
    {
        gameObject.SetActive(false);
        var iItemRect = GetComponent<RectTransform>();
        iItemRect.SetParent(pTrans);
        GlobalFunc.InitialRectTransform(iItemRect);
        m_BlessRankControl = control;
    }

    /// <summary>
    /// Subclasses override this to fill extra fields. Its last step shows the row, so any override
    /// code that runs after this call runs while the row is already active.
    /// </summary>
    public virtual void RefreshData(RankBaseInfo rankInfo)
    {
        m_RankId = rankInfo.RankID;
        m_RankType = rankInfo.RankType;
        m_RankTimeType = rankInfo.RankPeriodType;

        if (m_RankControl == null)
        {
            if (m_BlessRankControl != null)
            {
                SetBlessRankVale(m_RankId);
            }
        }
        else
        {
            SetRankVale(rankInfo.RankID);
        }
        m_FaceItem.InitImageItem(rankInfo.PlayerID, rankInfo.Sex, rankInfo.HeadURL,rankInfo.HeadFrameID);
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(rankInfo.Sex);
        m_SexImg.SetNativeSize();
        m_TxtName.text = rankInfo.PlayerName;
        m_LevelText.text = SystemTips.GetTipsContent("All_Level") + rankInfo.Level;
        m_ImgVip.gameObject.SetActive(rankInfo.IsVIP);
        m_ImgVip.sprite = CommonUI.Instance.GetVipSmallSprite(rankInfo.IsVIP, rankInfo.VIPLevel);
        m_ImgVip.SetNativeSize();
        m_TxtValue.text = rankInfo.KeyValue.ToString();
        ChangeSelectImgState(rankInfo.HasSelected);
        gameObject.SetActive(true);
    }

    public void OnShowFirstOperatePanel()
    {
        // Reads the entry fresh from RankLogic by period, type and id. Rows belonging to the local
        // player open no panel.
        RankBaseInfo rankInfo = RankLogic.Instance.GetRankInfo(m_RankTimeType, m_RankType, m_RankId);
        if (rankInfo != null)
        {
            if (rankInfo.PlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                return;
            }
            List<EOperateBtnId> opBtnIdList = new List<EOperateBtnId>();
            // The invite option is added only when the player's dance group role has invite
            // authority. The panel's shared invite action is replaced on each call and captures
            // this row's player id.
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(Protocols.EDGJobAuthority.CanInvite))
            {
                opBtnIdList.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
                {
                    GuildLogic.Instance.InviteJoinDanceGroup(rankInfo.PlayerID);
                };
            }
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, opBtnIdList, rankInfo.PlayerID);
        }
    }

    public void OnClickShowModel()
    {
        RankBaseInfo rankInfo = RankLogic.Instance.GetRankInfo(m_RankTimeType, m_RankType, m_RankId);
        if (rankInfo != null)
        {
            m_RankControl.OnClickShowModelView(rankInfo);
        }
    }

    public void OnClickShowBlessModel()
    {
        RankBaseInfo rankInfo = RankLogic.Instance.GetRankInfo(m_RankTimeType, m_RankType, m_RankId);
        if (rankInfo != null)
        {
            m_BlessRankControl.OnClickShowModelView(rankInfo);
        }
    }

    public void ChangeSelectImgState(bool isState)
    {
        m_ImgSelect.gameObject.SetActive(isState);
    }

    public virtual void HideSelf()
    {
        // Zeroing the id means later lookups made through this row use id 0.
        m_RankId = 0;
        gameObject.SetActive(false);
        m_FaceItem.RelaseImage();
    }

    /// <summary>
    /// Ranks 1 to 3 show a medal sprite, and higher ranks are drawn as two digit images. For rank 7
    /// the tens digit is 0, so its image is hidden and only 7 shows; for 57 the images show 5 and
    /// 7. Only the tens and ones digits are drawn, so 123 shows 2 and 3.
    /// </summary>
    private void SetRankVale(int rankId)
    {
        if (rankId <= 3)
        {
            m_ImgRankTxtGo.SetActive(false);
            m_ImgRank.sprite = m_RankControl.GetRankSprite(rankId);
            m_ImgRank.gameObject.SetActive(true);
            m_ImgRank.SetNativeSize();
        }
        else
        {
            m_ImgRankTxtGo.SetActive(true);
            int bigRank = (rankId / 10) % 10;
            m_ImgTxtRank[0].gameObject.SetActive(bigRank != 0);
            m_ImgTxtRank[0].sprite = m_RankControl.GetRankNumSpr(bigRank);
            int smallRank = rankId % 10;
            m_ImgTxtRank[1].sprite = m_RankControl.GetRankNumSpr(smallRank);

            m_ImgRank.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same layout as SetRankVale, with the sprites taken from the bless rank control.
    /// </summary>
    private void SetBlessRankVale(int rankId)
    {
        if (rankId <= 3)
        {
            m_ImgRankTxtGo.SetActive(false);
            m_ImgRank.sprite = m_BlessRankControl.GetRankSprite(rankId);
            m_ImgRank.gameObject.SetActive(true);
            m_ImgRank.SetNativeSize();
        }
        else
        {
            m_ImgRankTxtGo.SetActive(true);
            int bigRank = (rankId / 10) % 10;
            m_ImgTxtRank[0].gameObject.SetActive(bigRank != 0);
            m_ImgTxtRank[0].sprite = m_BlessRankControl.GetRankNumSpr(bigRank);
            int smallRank = rankId % 10;
            m_ImgTxtRank[1].sprite = m_BlessRankControl.GetRankNumSpr(smallRank);

            m_ImgRank.gameObject.SetActive(false);
        }
    }

    public float GetPreferredHeight()
    {
        return m_LayoutElement.preferredHeight;
    }
}
