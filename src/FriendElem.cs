/*
 * Drives one row of a friend list. RefreshUI copies a WrapFriendInfo into the row's serialized
 * widgets and stores the friend's id and puid in Id and PUId. OnShowOperateBoard then uses Id to
 * look up the current relation in FriendLogic and opens the shared operate panel with matching
 * buttons, so RefreshUI has to run first. HasUnRead, Checked and IsOnline are write-only and only
 * toggle indicator objects, so they can be set again at any time. OnClick passes the tap on to
 * whatever OnClickAction the owning list assigned.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendElem : MonoBehaviour
{
    public bool HasUnRead
    {
        set
        {
            m_UnRead.gameObject.SetActive(value);
        }
    }

    public ulong Id { get; private set; }

    public string PUId { get; private set; }

    public bool Checked
    {
        set
        {
            m_CheckedImg.gameObject.SetActive(value);
        }
    }

    public bool IsOnline
    {
        set
        {
            // The overlay is the inverse of the flag: false turns m_GrayImg on to gray out the
            // row, and true hides it.
            m_GrayImg.gameObject.SetActive(!value);
        }
    }

    public Action<FriendElem> OnClickAction { get; set; }

    public void RefreshUI(WrapFriendInfo m_WrapFriendInfo)
    {
        // Id and PUId are set first because the relation and MomoFriends checks at the end of this
        // method read them.
        Id = m_WrapFriendInfo.friendInfo.id;
        PUId = m_WrapFriendInfo.friendInfo.puid;
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(m_WrapFriendInfo.friendInfo.sex);
        m_FaceItem.InitImageItem(m_WrapFriendInfo.friendInfo.id, m_WrapFriendInfo.friendInfo.sex, m_WrapFriendInfo.friendInfo.headIcon, m_WrapFriendInfo.friendInfo.headFrameID);
        HasUnRead = !m_WrapFriendInfo.isReaded;
        // A non-empty remark name wins over the account name; both null and an empty string fall
        // back to name.
        if (!string.IsNullOrEmpty(m_WrapFriendInfo.friendInfo.remarksName))
        {
            m_RemarksName.text = m_WrapFriendInfo.friendInfo.remarksName;
        }
        else
        {
            m_RemarksName.text = m_WrapFriendInfo.friendInfo.name;
        }
        m_VIP.sprite = CommonUI.Instance.GetVipSmallSprite(m_WrapFriendInfo.friendInfo.isVIP, m_WrapFriendInfo.friendInfo.vipLevel);
        // SetNativeSize resizes the Image to whichever sprite was just picked. The sprite is
        // fetched even for non-VIP friends, whose badge is then hidden on the next line.
        m_VIP.SetNativeSize();
        m_VIP.gameObject.SetActive(m_WrapFriendInfo.friendInfo.isVIP);
        m_Level.text = SystemTips.GetTipsContent("All_Level") + m_WrapFriendInfo.friendInfo.level;

        // Lover takes precedence over dance-group membership, so at most one relation marker is
        // shown. A lover in the same dance group shows only the couple marker.
        if (m_WrapFriendInfo.friendInfo.isLover)
        {
            m_RelationCouple.gameObject.SetActive(true);
            m_RelationDanceGroup.gameObject.SetActive(false);
        }
        else
        {
            m_RelationCouple.gameObject.SetActive(false);

            if (m_WrapFriendInfo.friendInfo.isInSameDanceGroup)
            {
                m_RelationDanceGroup.gameObject.SetActive(true);
            }
            else
            {
                m_RelationDanceGroup.gameObject.SetActive(false);
            }
        }
        IsOnline = m_WrapFriendInfo.friendInfo.isOnline;
        ERelationType relationType = FriendLogic.Instance.GetRelationById(Id);
        // m_MomoImg appears only for a Friend relation whose non-empty PUId is a key in
        // FriendLogic.MomoFriends. Strangers, blacklisted players and rows with an empty puid hide
        // it.
        if (relationType == ERelationType.Friend && !string.IsNullOrEmpty(PUId))
        {
            m_MomoImg.gameObject.SetActive(FriendLogic.Instance.MomoFriends.ContainsKey(PUId));
        }
        else
        {
            m_MomoImg.gameObject.SetActive(false);
        }
    }

    public void OnShowOperateBoard()
    {
        ERelationType relationType = FriendLogic.Instance.GetRelationById(Id);
        // Relations other than the three handled below open no panel at all.
        switch (relationType)
        {
            case ERelationType.Friend:
                List<EOperateBtnId> operateBtnIdList = new List<EOperateBtnId>();
                // The invite button and its callback are added only when the local player's
                // dance-group authority includes CanInvite. The lambda captures this row's Id, so
                // the invite goes to the player the board was opened for.
                if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
                {
                    operateBtnIdList.Add(EOperateBtnId.InviteDanceGroup);
                    CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () =>
                    {
                        GuildLogic.Instance.InviteJoinDanceGroup(Id);
                    };
                }
                operateBtnIdList.Add(EOperateBtnId.ChangeRemarkName);
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Friend, operateBtnIdList, Id);
                break;
            case ERelationType.Stranger:
                // Strangers and blacklisted players pass null instead of a button list; only the
                // from-type passed to InitView differs between the two cases.
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Friend, null, Id);
                break;
            case ERelationType.Black:
                CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Friend_BlackList, null, Id);
                break;
        }
    }

    public void OnClick()
    {
        if (OnClickAction != null)
        {
            OnClickAction(this);
        }
    }

    #region UI组件
    [SerializeField]
    private FaceItem m_FaceItem;         // 头像

    [SerializeField]
    private RectTransform m_UnRead;      // 未读小红点

    [SerializeField]
    private Text m_RemarksName;          // 备注姓名

    [SerializeField]
    private Text m_Level;                // 等级

    [SerializeField]
    private Image m_VIP;                 // VIP

    [SerializeField]
    private RectTransform m_RelationDanceGroup;

    [SerializeField]
    private RectTransform m_RelationCouple;

    [SerializeField]
    private Image m_Bg;                 // 背景框

    [SerializeField]
    private Image m_CheckedImg;

    [SerializeField]
    private Image m_MomoImg;

    [SerializeField]
    private Image m_SexImg;

    [SerializeField]
    private Image m_GrayImg;
    #endregion
}
