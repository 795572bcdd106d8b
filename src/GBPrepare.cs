/*
 * Drives the guild-war preparation panel. ShowView fills the resource and contribution counters,
 * art text groups and progress bars from a server notification and records the prepare end time.
 * Update then refreshes an HH:MM:SS countdown each frame until that time passes, and the panel
 * hides itself along with its parent GBBox. The donate and contribution buttons first make the
 * player enter their dance group when the client is not yet in it. A coroutine on the global game
 * object then waits for membership before asking for activity info. SetParent must be called
 * before any member that uses m_Parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;

public class GBPrepare : MonoBehaviour
{
    [SerializeField]
    Text m_Time;
    [SerializeField]
    GBArtTextGroup m_ResourceArtGroup;
    [SerializeField]
    GBArtTextGroup m_ContributionArtGroup;
    [SerializeField]
    GameObject m_RewardPreb;
    [SerializeField]
    MyProgress m_ResourceProgress;
    [SerializeField]
    MyProgress m_ContributionProgress;
    [SerializeField]
    Text m_ResourcePersentText;
    [SerializeField]
    Text m_ContriButionPersentText;

    [SerializeField]
    Image m_DonateBtnImg;

    /// <summary>
    /// Set by RefreshTime once the countdown reaches zero; Update reads it on the next frame and
    /// hides the panel.
    /// </summary>
    bool m_PrepareEnd = false;

    private GBRewardView m_GBRwardView = null;

    private DateTime m_PrepareEndTime;

    private GBBox m_Parent;

    /// <summary>
    /// Creates the reward view from the prefab on first access, parents it under this panel and
    /// sets its rect offsets, then caches it so later calls reuse the same instance.
    /// </summary>
    private GBRewardView GBRwardView
    {
        get
        {
            if (m_GBRwardView == null)
            {
                GameObject view = Instantiate(m_RewardPreb);
                view.transform.SetParent(this.transform);

                RectTransform rTran = view.GetComponent<RectTransform>();
                GlobalFunc.InitialRectTransform(rTran);
                rTran.offsetMin = new Vector2(0, 0);
                rTran.offsetMax = new Vector2(1, 1);

                m_GBRwardView = view.GetComponent<GBRewardView>();
            }

            return m_GBRwardView;
        }
    }

    public void OnHandleSystemOnOff()
    {
        // Passes the negated donate switch, so the button image gets the alternate material while
        // the donate system is off.
        GlobalFunc.SetImgMaterial(m_DonateBtnImg, !SystemOnOffData.IsOn(SystemOnOffType.GuildDonateRes));
    }

    #region 按钮事件

    public void OnClickCloseBtn()
    {
        // Sends DanceGroupWarOpenPrepareUIReq to the server before hiding the panel and its parent
        // locally.
        ClientNet.SendMessage(new DanceGroupWarOpenPrepareUIReq());
        HideView();
    }

    public void OnClickBattleMemberBtn()
    {
        m_Parent.OpenMemberListBox();
    }

    public void OnClickContributionBtn()
    {
        // If the client has no loaded group but the player attributes report one, it requests
        // entry into that group, hides the parent object and starts the waiting coroutine. If the
        // player has no group at all, nothing happens. If the client is already in the group, it
        // just closes the panel.
        if (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
            {
                EnterRoleDanceGroupReq msg = new EnterRoleDanceGroupReq();
                msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                ClientNet.SendMessage(msg);

                transform.parent.gameObject.SetActive(false);
                // Started on GameMain.maingame rather than on this component, because the parent
                // object was just deactivated and Unity cannot run coroutines on an inactive
                // object.
                GameMain.maingame.StartCoroutine(OnLoadGuildActivity(false));
            }
        }
        else
        {
            OnClickCloseBtn();
        }
    }

    public void OnClickRewardBtn()
    {
        DanceGroupWarOpenRewardUIReq msg = new DanceGroupWarOpenRewardUIReq();
        ClientNet.SendMessage(msg);
        // Shows the network wait indicator until the reward UI response protocol arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarOpenRewardUIRsp);
    }

    public void OnClickDispatchBtn()
    {
        m_Parent.OpenMemberListBox();
    }

    public void OpenRewardBox(DanceGroupWarOpenRewardUIRsp rsp)
    {
        GBRwardView.ShowView(rsp);
    }

    public void OnClickDonateBtn()
    {
        // The switch is checked first, so a disabled donate system shows a tip without entering
        // the group or closing the panel.
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildDonateRes))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }

        if (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
            {
                EnterRoleDanceGroupReq msg = new EnterRoleDanceGroupReq();
                msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                ClientNet.SendMessage(msg);

                transform.parent.gameObject.SetActive(false);
                GameMain.maingame.StartCoroutine(OnLoadGuildActivity(true));
            }
        }
        else
        {
            OnClickCloseBtn();
            // Already in the group: the panel closes first, then the event that opens the donate
            // box is broadcast.
            EventManager.BroadcastL2UEvent("U2U_DanceGroup_OpenDonateAfterActivtyBox", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    
    /// <summary>
    /// Starts the wait indicator, then polls once per frame until the membership flag turns true
    /// after the entry request. It then requests the group's activity info and, with isOpenDonate,
    /// also broadcasts the donate event. If membership never arrives, it keeps polling.
    /// </summary>
    private IEnumerator OnLoadGuildActivity(bool isOpenDonate = false)
    {
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_GETACTIVITYINFO_RSP);
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            yield return null;
        }

        GetDanceGroupActivityInfoReq msg = new GetDanceGroupActivityInfoReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(msg);

        if (isOpenDonate)
        {
            EventManager.BroadcastL2UEvent("U2U_DanceGroup_OpenDonateAfterActivtyBox", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    #endregion

    #region 公开方法

    public void ShowView(DanceGroupWarPrepareUIStateNtf ntf)
    {
        // Resets the end flag so that a reopened panel does not hide itself on its first Update.
        m_PrepareEnd = false;
        m_PrepareEndTime = GuildBattleLogic.Instance.PrepareEndTime;
        
        // The displayed numerator is capped at the maximum, e.g. 120 of 100 reads 100/100, while
        // the art groups and progress bars receive the uncapped current value.
        int resVal = Mathf.Min(ntf.curResource, ntf.maxResource);
        m_ResourcePersentText.text = resVal + "/" + ntf.maxResource;

        int conVal = Mathf.Min(ntf.curContribute, ntf.maxContribute);
        m_ContriButionPersentText.text = conVal + "/" + ntf.maxContribute;

        m_ResourceArtGroup.Init(ntf.curResource);
        m_ContributionArtGroup.Init(ntf.curContribute); 
        m_ResourceProgress.Init(ntf.curResource, ntf.maxResource, ntf.resourceList);
        m_ContributionProgress.Init(ntf.curContribute, ntf.maxContribute, ntf.contributionList);

        // Fills the countdown at once so the first shown frame has a time; if the end time has
        // already passed, this sets m_PrepareEnd and the next Update hides the panel.
        RefreshTime();

        OnHandleSystemOnOff();
        gameObject.SetActive(true);
    }

    public void OnClickPrePareTipBtn()
    {
        m_Parent.OpenTipBox(SystemTips.GetIntroContent("GuildBattle_PrepareView"));
    }
    
    public void SetParent(GBBox parent)
    {
        m_Parent = parent;
    }

    public void HideView()
    {
        gameObject.SetActive(false);

        m_Parent.HideView();
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// Runs only while the object is active; each frame it either closes the panel once the end
    /// flag is set or updates the countdown.
    /// </summary>
    void Update()
    {
        if (m_PrepareEnd)
        {
            HideView();
        }
        else
        {
            RefreshTime();
        }
    }

    void RefreshTime()
    {
        // Remaining seconds are measured against server time. Example: 3725.6 s gives hh = 1, mm =
        // (3725 - 3600) / 60 = 2 and ss = 3725 - 3600 - 120 = 5, shown as 01:02:05. Fractions are
        // truncated.
        TimeSpan ts = m_PrepareEndTime - ServerTime.Instance.CurServerTime;
        double sec = ts.TotalSeconds;

        if (sec > 0)
        {
            int hh = (int)(sec / 3600);
            int mm = ((int)sec - hh * 3600) / 60;
            int ss = (int)sec - hh * 3600 - mm * 60;
            m_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hh, mm, ss);
            m_PrepareEnd = false;
        }
        else
        {
            // Zero or negative remaining time keeps the last shown text and only flags the end.
            m_PrepareEnd = true;
        }
    }
    #endregion
}
