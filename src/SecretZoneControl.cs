/*
 * Controls the secret zone window and passes server traffic to SecretZoneView. ReadyToShow sends
 * an open request with OpCode 1 and waits for the state notification. AlreadyHide sends OpCode 0.
 * Event listeners and the purchase handler are registered in OnDoEnable and removed in
 * OnDoDisable. A state notification is stored and then handed to the view once by RefreshView.
 * Records, draw responses and bag updates are forwarded to the view straight away. Failed
 * purchases caused by missing currency offer a path to the recharge window.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class SecretZoneControl : UIWindow
{
    [SerializeField]
    private SecretZoneView m_MainView;

    [SerializeField]
    private GameObject m_SystemInfoPreb;

    /// <summary>
    /// Holds the latest state notification until RefreshView passes it to the view; it is null
    /// after that.
    /// </summary>
    private PlayerActivitySecretZoneStateNtf m_SecretZoneStateNtf;

    private SystemIntro m_SystemInfo;
    /// <summary>
    /// The intro panel is created from the prefab on first access, placed under this window, and
    /// reused after that. PrepareToShow therefore creates it the first time the window opens.
    /// </summary>
    private SystemIntro SystemInfo
    {
        get
        {
            if (m_SystemInfo == null)
            {
                GameObject info = Instantiate(m_SystemInfoPreb);
                info.transform.SetParent(this.transform);
                info.transform.localPosition = Vector3.zero;
                info.transform.localScale = Vector3.one;

                RectTransform rt = info.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;

                m_SystemInfo = info.GetComponent<SystemIntro>();
            }
            return m_SystemInfo;
        }
    }

    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);

        //将ItemDetailView设为本界面子节点
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.SecretZone);

        // Hidden on every show so that a panel left open earlier does not reappear.
        SystemInfo.HideView();
    }

    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);

        PlayerActivitySecretZoneOpenUIReq req = new PlayerActivitySecretZoneOpenUIReq();
        req.OpCode = 1;
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.SecretZone);;
        ClientNet.SendMessage(req);
        // The network wait is tied to the state notification protocol, which is the reply to the
        // request above.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_State_Ntf);
    }

    protected override void AlreadyHide()
    {
        PlayerActivitySecretZoneOpenUIReq req = new PlayerActivitySecretZoneOpenUIReq();
        // OpCode 0 is the counterpart of the OpCode 1 request sent in ReadyToShow.
        req.OpCode = 0;
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.SecretZone); ;
        ClientNet.SendMessage(req);

        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.SecretZone);

        SystemInfo.HideView();
    }

    protected override void OnDoEnable()
    {
        base.OnDoEnable();

        EventManager.AddL2UEventListener<PlayerActivitySecretZoneStateNtf>("L2U_PlayerActivitySecretZoneStateNtf", OnHandlePlayerActivitySecretZoneStateNtf);
        EventManager.AddL2UEventListener<PlayerActivitySecretZoneState1Ntf>("L2U_PlayerActivitySecretZoneState1Ntf", OnHandlePlayerActivitySecretZoneState1Ntf);
        EventManager.AddL2UEventListener<List<int>, int, List<SecretZoneCard>>("L2U_PlayerActivitySecretZoneDrawRsp", OnHandleSecretZoneDrawRsp);
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleItemUpdateNtf);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP, OnHandleBuyMerchandiseRsp);
    }

    protected override void OnDoDisable()
    {
        base.OnDoDisable();
        EventManager.RemoveL2UEventListener<PlayerActivitySecretZoneStateNtf>("L2U_PlayerActivitySecretZoneStateNtf", OnHandlePlayerActivitySecretZoneStateNtf);
        EventManager.RemoveL2UEventListener<PlayerActivitySecretZoneState1Ntf>("L2U_PlayerActivitySecretZoneState1Ntf", OnHandlePlayerActivitySecretZoneState1Ntf);
        EventManager.RemoveL2UEventListener<List<int>, int, List<SecretZoneCard>>("L2U_PlayerActivitySecretZoneDrawRsp", OnHandleSecretZoneDrawRsp);
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleItemUpdateNtf);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP);
    }

    public void OnCloseBtnClick()
    {
        // If the activity data has a mall recommend cache, closing returns to the activity center.
        // Otherwise it returns to the current scene's window.
        if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
        {
            UIManager.ShowUISync(EWndID.UI_ActivityCenter, null, EWndID.UI_SecretZone);
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_SecretZone);
        }
    }

    public void RefreshView()
    {
        // RefreshView consumes the stored notification. A second call does nothing until a new
        // notification arrives.
        if (m_SecretZoneStateNtf == null)
        {
            return;
        }

        m_MainView.ShowView(m_SecretZoneStateNtf, this);
        m_SecretZoneStateNtf = null;
    }

    /// <summary>
    /// 点击问号
    /// </summary>
    public void OnClickTipButton()
    {
        SystemInfo.ShowView(SystemTips.GetIntroContent("Activity_SecretZone"));
    }

    private void OnHandlePlayerActivitySecretZoneStateNtf(PlayerActivitySecretZoneStateNtf ntf)
    {
        m_SecretZoneStateNtf = ntf;

        // With the prompt flag set, only an OK box is shown and the method returns. The
        // notification stays stored, and because the box callback is null, nothing here shows it
        // to the view.
        if (m_SecretZoneStateNtf.promptFor20Times)
        {
            // For example, a maximum of 20 and 5 used times gives 15 for the message.
            int rechargeTimes = m_SecretZoneStateNtf.secretZoneMaxTimes - m_SecretZoneStateNtf.secretZoneTimes;

            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                SystemTips.GetTipsContent("SecretZone_PromptFor20Times", m_SecretZoneStateNtf.secretZoneMaxTimes.ToString(), rechargeTimes.ToString()),
                string.Empty), null);
            return;
        }

        RefreshView();
    }

    private void OnHandlePlayerActivitySecretZoneState1Ntf(PlayerActivitySecretZoneState1Ntf ntf)
    {
        m_MainView.ShowRecords(ntf.drawRecords);
        m_MainView.ShowBigRewards(ntf.rewardsPreview);
        m_MainView.ResetTime(ntf.resetTime);
    }

    private void OnHandleSecretZoneDrawRsp(List<int> cardList, int drawType, List<SecretZoneCard> cards)
    {
        m_MainView.OnDrawRsp(cardList, drawType, cards);
    }

    private void OnHandleItemUpdateNtf(List<GridItem> items)
    {
        m_MainView.RefreshItemCountText();
    }
    
    private void OnHandleBuyMerchandiseRsp(Protocol netmsg)
    {
        var body = netmsg.GetBody() as PlayerBuyMerchandiseRsp;
        // A null body or a success is ignored. Of the error codes, only NotEnoughCurrencyM gets a
        // response; every other error is dropped silently.
        if (body == null || body.error == Error.ErrorID.NONE)
        {
            return;
        }

        if (body.error == Error.ErrorID.NotEnoughCurrencyM)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
            new TipsBoxContent(SystemTips.GetTipsContent(body.error.ToString()), string.Empty),
            () =>
            {
                // Choosing yes opens the recharge window; choosing no does nothing.
                UIManager.ShowUISync(EWndID.UI_Recharge, null);
            },
            null);
        }
    }
}
