/*
 * Receives server protocol messages about player attributes, role creation, popularity, server
 * text tips, payment and first-recharge state, and turns them into client data updates, UI views
 * and L2U events. The single lazily created instance registers fifteen message IDs, all routed to
 * one dispatcher that picks a handler by the runtime type of the message body. Handlers either
 * broadcast events for UI listeners, write into shared data such as RechargeData and the main
 * player's attribute data, or open CommonUI panels and tip boxes directly. Attribute notifications
 * wait in a coroutine until the main player exists before their values are merged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using Protocols.Error;
using System;

/// <summary>
/// Singleton logic module; the private constructor means the only instance is the one created on
/// the first read of Instance.
/// </summary>
public class CommonLogic : LogicModule
{
    private CommonLogic() { }
    /// <summary>
    /// Stays null until Instance is first read, and after that holds the only CommonLogic ever
    /// created.
    /// </summary>
    private static CommonLogic s_Instance = null;
    public static CommonLogic Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new CommonLogic();
            return s_Instance;
        }
    }
    /// <summary>
    /// Every ID is bound to the same HandleNetEvent, which chooses the handler from the body's
    /// type. A new message therefore needs both a registration here and a matching branch in
    /// HandleNetEvent, or it is silently dropped.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_DANCESTAGE_END_STAGE_NTF), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_ATTR_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOGIN_CREATE_ROLE_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ATTR_CLIENT_NTF), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_CHANGE_ATTR_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_CHAT_SERVER_TEXT_Ntf), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ATTR_LevelUpRewardRsp), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_OP_PANEL_ATTR_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PAY_GETATTR_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_FIRST_CHARGE_STATE_NTF), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PAY_TRADE_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PAY_GET_ORDER_ID_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_BASEINFO_RSP), HandleNetEvent);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_FIRST_RECHARGE_STATE_RSP), HandleNetEvent);
    }

    /// <summary>
    /// Only writes the raw result string to the error log; nothing is parsed or stored.
    /// </summary>
    public void OnGetProductList(string result)
    {
        GlobalFunc.LogError("OnGetProductList : " + result);
    }

    /// <summary>
    /// Compares exact runtime types with ==, not "is", so a subclass of a listed message type
    /// matches no branch. A body with an unlisted type is ignored, and a null body returns before
    /// any lookup.
    /// </summary>
    void HandleNetEvent(Protocols.Protocol protocol)
    {
        if (protocol.GetBody() == null) return;
        Type msgType = protocol.GetBody().GetType();
        if (msgType == typeof(EndStageNtf)) {
            OnEndStageNtf(protocol.GetBody() as EndStageNtf);
        } else if (msgType == typeof(GetPlayerAttrRsp)) {
            OnGetPlayerAttrRsp(protocol.GetBody() as GetPlayerAttrRsp);
        } else if (msgType == typeof(CreateRoleRsp)) {
            HandleCreateRoleRsp(protocol.GetBody() as CreateRoleRsp);
        } else if (msgType == typeof(PlayerAttrClientNtf)) {
            HandlePlayerAttrClientNtf(protocol.GetBody() as PlayerAttrClientNtf);
        } else if (msgType == typeof(PlayerChangeAttrRsp)) {
            HandlePlayerChangeAttrRsp(protocol.GetBody() as Protocols.PlayerChangeAttrRsp);
        } else if (msgType == typeof(PlayerAddPopularityForSomeoneRsp)) {
            HandleAddPopularityForSomeoneRsp(protocol.GetBody() as Protocols.PlayerAddPopularityForSomeoneRsp);
        } else if (msgType == typeof(ServerTextNtf)) {
            HandleServerTipNtf(protocol.GetBody() as Protocols.ServerTextNtf);
        } else if (msgType == typeof(PlayerAttrLevelUpRewardRsp)) {
            HandlePlayerAttrLevelUpRewardRsp(protocol.GetBody() as PlayerAttrLevelUpRewardRsp);
        } else if (msgType == typeof(GetPlayerOpPanelAttrRsp)) {
            HandleGetPlayerOpPanelAttrRsp(protocol.GetBody() as Protocols.GetPlayerOpPanelAttrRsp);
        } else if(msgType == typeof(GetAttrRsp)) {
            HandleGetPayAttrRsp(protocol.GetBody() as GetAttrRsp);
        } else if(msgType == typeof(TradeRsp)) {
            HandleTradeRsp(protocol.GetBody() as TradeRsp);
        } else if(msgType == typeof(GetOrderIdRsp)) {
            HandleGetOrderIdRsp(protocol.GetBody() as GetOrderIdRsp);
        } else if(msgType == typeof(GetPlayerBaseInfoRsp)) {
            HandleGetPlayerBaseInfoRsp(protocol.GetBody() as GetPlayerBaseInfoRsp);
        } else if(msgType == typeof (PlayerGetFirstRechargeStateRsp)) {
            HandlePlayerGetFirstRechargeStateRsp(protocol.GetBody() as PlayerGetFirstRechargeStateRsp);
        }
    }

    /// <summary>
    /// Only a successful response is broadcast; a failed one produces no event and no tip.
    /// </summary>
    void HandleGetPlayerBaseInfoRsp(GetPlayerBaseInfoRsp rsp)
    {
        if (rsp.errorCode == (uint)Error.ErrorID.Error_Success) {
            EventManager.BroadcastL2UEvent<PlayerBaseInfo>("L2U_Common_GetPlayerBaseInfo", rsp.info);
        }
    }

    /// <summary>
    /// A null stateSet is replaced with an empty set so readers of RechargeData never see null. The
    /// event fires even when the set is empty.
    /// </summary>
    void HandlePlayerGetFirstRechargeStateRsp(PlayerGetFirstRechargeStateRsp rsp)
    {
        if (rsp == null) return;
        RechargeData.Instance.stateSet = (rsp.stateSet != null) ? rsp.stateSet : new HashSet<int>();
        EventManager.BroadcastL2UEvent("L2U_PlayerGetFirstRechargeStateRsp");
    }

    private void OnEndStageNtf(EndStageNtf ntf)
    {
        EventManager.BroadcastL2UEvent<EndStageNtf>("L2U_Common_EndStageNtf", ntf);
    }

    /// <summary>
    /// Does nothing unless the request succeeded. useType 0 opens the personal board with fresh
    /// data if it is hidden, otherwise broadcasts the response so the open board can refresh.
    /// useType 3 opens the cloth view, but only when decoded attributes exist. Any other useType is
    /// ignored.
    /// </summary>
    void OnGetPlayerAttrRsp(GetPlayerAttrRsp rsp)
    {
        if (rsp.errorCode == (uint)Error.ErrorID.Error_Success) {
            // Must run before AttrsDict is read below, because both branches build their data from
            // the decoded dictionary.
            rsp.ntf.Decode();
            if (rsp.req.useType == 0) {
                if (!CommonUI.Instance.PersonalBoard.gameObject.activeSelf) {
                    PlayerAttrData attrData = new PlayerAttrData();
                    attrData.Merge(rsp.ntf.AttrsDict);
                    attrData.SetRoleId(rsp.req.playerId);
                    attrData.WishItemList = rsp.wishMap;
                    CommonUI.Instance.PersonalBoard.ShowView(attrData);
                } else {
                    EventManager.BroadcastL2UEvent<GetPlayerAttrRsp>("L2U_PlayerAttr_GetPlayerAttrRsp", rsp);
                }
            } else if(rsp.req.useType == 3 && rsp.ntf.AttrsDict != null) {
                PlayerAttrData attrData = new PlayerAttrData();
                attrData.Merge(rsp.ntf.AttrsDict);
                attrData.SetRoleId(rsp.req.playerId);
                // The cloth view receives a two-entry dictionary: key 0 holds the requested
                // player's data, key 1 is left null.
                Dictionary<int, PlayerAttrData> dictData = new Dictionary<int, PlayerAttrData>();
                dictData.Add(0, attrData);
                dictData.Add(1, null);
                CommonUI.Instance.ClothView.ShowUI(null, dictData);
            }
        }
    }

    /// <summary>
    /// On success, work happens only when the new role ID is above zero; a success carrying ID 0
    /// does nothing. On failure, the error enum's name is used as the tip key, e.g. an error value
    /// named X shows the tip stored under "X".
    /// </summary>
    void HandleCreateRoleRsp(CreateRoleRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.Error_Success) {
            if (rsp.roleInfo.roleID > 0) {
                if(SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)) {
                    // Behaviour ID 1 with the role-creation error code. Each param is 1 if the
                    // matching LoginLogic flag is set, else 0; e.g. a changed name and sex give
                    // param1 = 1, param2 = 0, param3 = 0, param4 = 1.
                    PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                    req.behaviourId = 1;
                    req.errorCode = (int)rsp.errorCode;
                    req.param1 = LoginLogic.loginLogic.m_ChangeName ? 1 : 0;
                    req.param2 = LoginLogic.loginLogic.m_ChangeBirthday ? 1 : 0;
                    req.param3 = LoginLogic.loginLogic.m_ChangeArea ? 1 : 0;
                    req.param4 = LoginLogic.loginLogic.m_ChangeSex ? 1 : 0;
                    GlobalFunc.SendPlayerBehavious(req);
                }
                EventManager.BroadcastL2UEvent<ulong>("L2U_PlayerAttr_CreateRoleRsp", rsp.roleInfo.roleID);
                // Set after the broadcast, so listeners of L2U_PlayerAttr_CreateRoleRsp still see
                // the previous IsNewRoleCreated value.
                LoginLogic.loginLogic.IsNewRoleCreated = true;
            }
        } else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorCode.ToString()),
                    string.Empty
                )
                , null, false);
        }
    }

    void HandlePlayerAttrClientNtf(PlayerAttrClientNtf ntf)
    {        
        // Started on GameMain's coroutine runner because the notification can arrive before the
        // main player object exists.
        GameMain.maingame.StartCoroutine(WaitMainPlayer(ntf));
    }

    /// <summary>
    /// Merges the values the client asked for, taken from the echoed request rather than from
    /// server-sent values, and skips every attribute that has an entry in dictErrors. E.g. a
    /// request for {Name, Sex} with dictErrors {Sex} merges only Name.
    /// </summary>
    void HandlePlayerChangeAttrRsp(PlayerChangeAttrRsp rsp)
    {
        Dictionary<string, object> addDict = new Dictionary<string, object>();
        List<string> list = new List<string>(rsp.req.dictAttrs.Keys);
        for (int i = 0; i < list.Count; i++) {
            string attrName = list[i];
            if (!rsp.dictErrors.ContainsKey(attrName)) {
                addDict.Add(attrName, rsp.req.dictAttrs[attrName]);
            }
        }
        // Merging comes before the event branches, so the Level branch below reads the already
        // updated level from AttrData.
        GamePlayer.MainPlayer.PlayerAttr.AttrData.Merge(addDict);

        List<string> attrList = new List<string>(addDict.Keys);
        GamePlayer.MainPlayer.RoleTitle.FitAttribute(attrList);

        // Only the first matching category fires its specific event. E.g. a change containing both
        // DanceGroupId and CurrencyG broadcasts only L2U_DanceGroup_HasGroupNtf, not the money
        // refresh.
        if (addDict.ContainsKey("DanceGroupId")) {
            EventManager.BroadcastL2UEvent("L2U_DanceGroup_HasGroupNtf");
        } else if (addDict.ContainsKey("CurrencyG") || addDict.ContainsKey("CurrencyM")
            || addDict.ContainsKey("Coupon") || addDict.ContainsKey("VipDiscountLimit")
            || addDict.ContainsKey("GorgeousValue")) {
            EventManager.BroadcastL2UEvent("L2U_RefreshOwnMoney");
        } else if (addDict.ContainsKey("Level")) {
            // A Level change clears the award NetError flag, then reports the level-up through
            // LoginLogic using the freshly merged role ID, name, level and creation time.
            UpgradeAwardsData.Instance.NetError = false;
            PlayerAttrData attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
            LoginLogic.loginLogic.SendThirdLoginInfo(attrData.RoleId, attrData.Name, attrData.Level, "levelUp" ,attrData.CreateTimeStamp);
        } else if (addDict.ContainsKey("IsPuInfoVisible")){
        } else if (addDict.ContainsKey("IsFirstCharged")) {
            Messenger.Broadcast("U2U_FirstChargedAttrChanged");
        }
        // When every requested attribute failed, addDict is empty and no generic change event is
        // sent.
        if (addDict.Count > 0) {
            EventManager.BroadcastL2UEvent("L2U_PlayerAttr_ChangeAttrRsp");
        }
    }

    /// <summary>
    /// Only success is broadcast, with the target player ID and the returned popularity value.
    /// </summary>
    void HandleAddPopularityForSomeoneRsp(PlayerAddPopularityForSomeoneRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.Error_Success) {
            EventManager.BroadcastL2UEvent<ulong, uint>("L2U_PlayerAttr_PlayerAddPopularityForSomeoneRsp", rsp.targetPlayerId, rsp.popularityValue);
        }
    }

    /// <summary>
    /// Sends the message to one of three CommonUI tip queues by tip type; any other tip type is
    /// ignored.
    /// </summary>
    void HandleServerTipNtf(ServerTextNtf ntf)
    {

        switch (ntf.tipType) {
            case Protocols.ETipType.Announce:
                // The protocol's announce type is cast through int into the client EAnnounceType,
                // so the numeric values of the two enums must match.
                CommonUI.Instance.AnnounceTips.Push((EAnnounceType)(int)ntf.announceType, ntf.message);
                break;
            case Protocols.ETipType.Bubble:
                CommonUI.Instance.BubbleTips.Push(ntf.message);
                break;
            case Protocols.ETipType.Tieshi:
                CommonUI.Instance.TieshiTips.Push(ntf.message);
                break;
        }
    }

    void HandlePlayerAttrLevelUpRewardRsp(PlayerAttrLevelUpRewardRsp rsp)
    {
        // Passes the raw error code, cast to ErrorID, straight to the award box, which decides how
        // to handle success or failure.
        CommonUI.Instance.UpgradeAwardBox.HandlePlayerAttrLevelUpRewardRsp((ErrorID)rsp.errCode);
    }

    /// <summary>
    /// On success, builds a panel model from the base info and guild name and shows the operate
    /// panel. On failure, shows an OK tip keyed by the error code's ToString.
    /// </summary>
    void HandleGetPlayerOpPanelAttrRsp(Protocols.GetPlayerOpPanelAttrRsp rsp)
    {
        if (rsp.errorCode == (uint)Error.ErrorID.Error_Success) {
            OperatePanelModel ins = new OperatePanelModel();
            ins.BaseInfo = rsp.info;
            ins.GuildName = rsp.guildName;
            CommonUI.Instance.OperatePanel.ShowView(ins);
        } else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorCode.ToString()),
                    string.Empty
                )
                , null, false);
        }
    }

    void HandleGetPayAttrRsp(GetAttrRsp rsp)
    {
        // Hidden before the result check, so the loading indicator is cleared on both success and
        // failure.
        CommonUI.Instance.LoadingControl.ShowLoading(false);
        if (rsp.error == ErrorID.Error_Success) {
            // Builds the success text: the rebate goes on the main line after a comma, and the
            // first-recharge bonus goes on a new line. E.g. amount 60, rebate 6 CurrencyG and
            // bonus 60 CurrencyM give "Success\nGetMb*60,
            // RebateGetSilver*6\nFirstRechargeGetMb*60", with each word being its SystemTips text.
            string tip = SystemTips.GetTipsContent("Recharge_Success") + "\n";
            tip += SystemTips.GetTipsContent("Recharge_GetMb") + "*" + rsp.amount;
            // A reward of a type other than CurrencyG, CurrencyM or Coupon adds no text, even when
            // its amount is positive.
            if (rsp.rewardAmount > 0) {
                switch (rsp.rewardType) {
                    case GameResourceTypes.CurrencyG:
                        tip += ", " + SystemTips.GetTipsContent("Recharge_RebateGetSilver") + "*" + rsp.rewardAmount;
                        break;
                    case GameResourceTypes.CurrencyM:
                        tip += ", " + SystemTips.GetTipsContent("Recharge_RebateGetMb") + "*" + rsp.rewardAmount;
                        break;
                    case GameResourceTypes.Coupon:
                        tip += ", " + SystemTips.GetTipsContent("Recharge_RebateGetBindingCurrency") + "*" + rsp.rewardAmount;
                        break;
                    default:
                        break;
                }
            }
            if (rsp.firstRechargeDoubleRewardAmount > 0) {
                switch (rsp.firstRechargeDoubleRewardType) {
                    case GameResourceTypes.CurrencyG:
                        tip += "\n" + SystemTips.GetTipsContent("Recharge_FirstRechargeGetSilver") + "*" + rsp.firstRechargeDoubleRewardAmount;
                        break;
                    case GameResourceTypes.CurrencyM:
                        tip += "\n" + SystemTips.GetTipsContent("Recharge_FirstRechargeGetMb") + "*" + rsp.firstRechargeDoubleRewardAmount;
                        break;
                    case GameResourceTypes.Coupon:
                        tip += "\n" + SystemTips.GetTipsContent("Recharge_FirstRechargeGetBindingCurrency") + "*" + rsp.firstRechargeDoubleRewardAmount;
                        break;
                    default:
                        break;
                }
            }
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tip,
            string.Empty), null, false);
            // Broadcast only on success, after the tip box is shown.
            EventManager.BroadcastL2UEvent("L2U_Pay_GetAttrRsp");
        } else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                 new TipsBoxContent(
                     SystemTips.GetTipsContent(rsp.error.ToString()),
                     string.Empty
                 )
                 , null, false);
        }
    }

    void HandleTradeRsp(TradeRsp rsp)
    {

    }

    /// <summary>
    /// Public entry for reporting a failed iOS payment: it logs the message, stops both the network
    /// wait and the loading indicator, then broadcasts L2U_Pay_IOSPayFailed.
    /// </summary>
    public void IOSPayFailed(string msg)
    {
        GlobalFunc.LogError(msg);
        CommonUI.Instance.NetWaitControl.StopWaiting();
        CommonUI.Instance.LoadingControl.ShowLoading(false);
        EventManager.BroadcastL2UEvent("L2U_Pay_IOSPayFailed");
    }

    /// <summary>
    /// On success, broadcasts the product ID echoed from the request together with the new order
    /// ID, and leaves the loading indicator up. Only the failure path hides it and shows an error
    /// tip.
    /// </summary>
    void HandleGetOrderIdRsp(GetOrderIdRsp rsp)
    {
        if(rsp.error == ErrorID.Error_Success) {
            EventManager.BroadcastL2UEvent<string, string>("L2U_Pay_GetOrderIdRsp", rsp.req.productId, rsp.orderId);
        } else {
            CommonUI.Instance.LoadingControl.ShowLoading(false);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                 new TipsBoxContent(
                     SystemTips.GetTipsContent(rsp.error.ToString()),
                     string.Empty
                 )
                 , null, false);
        }
    }

    /// <summary>
    /// Yields one frame at a time, with no limit, until GamePlayer.MainPlayer is set. It then
    /// decodes and merges the attributes and refreshes role titles for the changed keys.
    /// </summary>
    IEnumerator WaitMainPlayer(PlayerAttrClientNtf ntf)
    {
        while (GamePlayer.MainPlayer == null) {
            yield return null;
        }
        // Decoding happens after the wait, so AttrsDict is read only once it is filled.
        ntf.Decode();
        if (GamePlayer.MainPlayer != null) {
            GamePlayer.MainPlayer.PlayerAttr.AttrData.Merge(ntf.AttrsDict);
            List<string> attrList = new List<string>(ntf.AttrsDict.Keys);
            GamePlayer.MainPlayer.RoleTitle.FitAttribute(attrList);

            // Same first-match chain as HandlePlayerChangeAttrRsp, but this one also covers
            // LoveValue for money, plus MaskSex and CoupleId. The money refresh here goes through
            // Messenger.Broadcast rather than EventManager.
            if (ntf.AttrsDict.ContainsKey("DanceGroupId")) {
                EventManager.BroadcastL2UEvent("L2U_DanceGroup_HasGroupNtf");
            } else if (ntf.AttrsDict.ContainsKey("CurrencyG") || ntf.AttrsDict.ContainsKey("CurrencyM")
                || ntf.AttrsDict.ContainsKey("Coupon") || ntf.AttrsDict.ContainsKey("VipDiscountLimit")
            || ntf.AttrsDict.ContainsKey("LoveValue") || ntf.AttrsDict.ContainsKey("GorgeousValue")) {
                Messenger.Broadcast("L2U_RefreshOwnMoney");
            } else if (ntf.AttrsDict.ContainsKey("Level")) {
                UpgradeAwardsData.Instance.NetError = false;
                PlayerAttrData attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
                LoginLogic.loginLogic.SendThirdLoginInfo(attrData.RoleId, attrData.Name, attrData.Level, "levelUp", attrData.CreateTimeStamp);
            } else if (ntf.AttrsDict.ContainsKey("IsFirstCharged")) {
                Messenger.Broadcast("U2U_FirstChargedAttrChanged");
            } else if (ntf.AttrsDict.ContainsKey("MaskSex")) {
                // MaskSex 1 or 2 shows the mask-success bubble, 0 shows the removal bubble, and
                // any other value shows nothing.
                int maskSexValue = DictionaryTool.TryGetInt(ntf.AttrsDict, "MaskSex");
                if (maskSexValue == 1 || maskSexValue == 2) {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_MaskSexSuccess"));
                } else if (maskSexValue == 0) {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_MaskSexRemove"));
                }
            } else if(ntf.AttrsDict.ContainsKey("CoupleId")) {
                Messenger.Broadcast("L2U_PlayerCoupleChange");
            }
            // Sent for every notification after merging, regardless of which branch above ran.
            EventManager.BroadcastL2UEvent("L2U_PlayerAttr_ChangeAttrRsp");
        }
    }
}
