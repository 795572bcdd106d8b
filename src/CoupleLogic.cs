/*
 * 配偶模块逻辑
 */

using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Client-side couple and marriage module. Request senders build protocol messages and pass them to
/// ClientNet. Every registered reply or notification comes back through HandleNetEvent, which
/// updates the single MyCoupleData object and then broadcasts L2U events or pushes tips for the UI.
/// The constructor is private, so the only instance comes from Instance.
/// </summary>
public class CoupleLogic : LogicModule
{
    /// <summary>
    /// Holds the single instance and stays null until Instance is first read. Nothing here resets
    /// it, so ClearLogicData empties the data but keeps the object.
    /// </summary>
    private static CoupleLogic s_Instance = null;
    /// <summary>
    /// Lookup of LoverDateQuestConf rows by Id, filled on a read that finds the dictionary empty.
    /// If the static data yields no non-null rows, the dictionary stays empty and every later read
    /// scans the table again.
    /// </summary>
    public Dictionary<Int32, LoverDateQuestConf> LoverDateQuestStaticDic
    {
        get
        {
            if (m_LoverDateQuestStaticDic.Count == 0)
            {
                var all = StaticDataVisitor.Instance.GetDataEnumerator<StaticData.LoverDateQuestConf>();
                var enumerator = all.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    //临时判断
                    var el = enumerator.Current;
                    // Null rows from the enumerator are skipped without logging.
                    if (el != null)
                    {
                        // With a duplicate Id, the first row read is kept and each later one only
                        // logs an error. For example, two rows with Id 5 leave the first of them
                        // in the dictionary.
                        if (!m_LoverDateQuestStaticDic.ContainsKey(el.Id))
                        {
                            m_LoverDateQuestStaticDic.Add(el.Id, el);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two LoverDateQuestConf has same id !");
                        }
                    }
                }
            }
            return m_LoverDateQuestStaticDic;
        }
    }
    /// <summary>
    /// Backing store for LoverDateQuestStaticDic. It is created empty, so the Count check in the
    /// getter triggers the load on the first read.
    /// </summary>
    Dictionary<Int32, LoverDateQuestConf> m_LoverDateQuestStaticDic = new Dictionary<int, StaticData.LoverDateQuestConf>();
    private CoupleLogic()
    {
    }

    /// <summary>
    /// Creates the instance on first access. The private constructor leaves nothing to set up
    /// beyond the field initialisers.
    /// </summary>
    public static CoupleLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new CoupleLogic();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Exposes the one MyCoupleData object this module writes to. The field is readonly, so callers
    /// always see the same instance, and ClearLogicData empties it in place rather than replacing
    /// it.
    /// </summary>
    public MyCoupleData MyCoupleData
    {
        get
        {
            return m_MyCoupleData;
        }
    }

    private readonly MyCoupleData m_MyCoupleData = new MyCoupleData();

    /// <summary>
    /// Registers eighteen protocol ids, all with the same HandleNetEvent callback. A new id added
    /// here also needs a matching body-type branch in HandleNetEvent, or its messages reach the
    /// dispatcher and are dropped.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_INFO_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_BREAKUP_COUPLE_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_BREAKUP_COUPLE_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_UPDATE_COUPLE_INFO_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_BREAKUP_MARRY_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_BREAKUP_MARRY_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_CHANGE_OATH_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_BREAKUPMARRYFAILNOW_RSP, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_COUPLE_PLAYER_BREAKINGUPMARRY_NTF, HandleNetEvent);
        AttachLogicMsgProcesser((UInt16)ProtoID.CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_RSP, HandleNetEvent);
    }

    //协议发送
    public void SendGetCoupleInfoReq(ulong playerId, bool loading = true)
    {
        // Asks for the couple info of playerId. The answer arrives as PlayerGetCoupleInfoRsp and
        // is handled by HandleGetCoupleInfoRsp.
        PlayerGetCoupleInfoReq req = new PlayerGetCoupleInfoReq()
        {
            playerId = playerId
        };
        ClientNet.SendMessage(req);
        // The wait indicator is keyed to the response id. Handlers that refresh data after a
        // result pass false, so no waiting UI appears.
        if (loading)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_INFO_RSP);
        }
    }

    public void SendPlayerGetLoverDateLoverInfoReq(ulong roleId, bool loading = true)
    {
        // The answer is PlayerGetLoverDateLoverInfoRsp, handled by
        // HandlePlayerGetLoverDateLoverInfoRsp, which broadcasts the same UI event as a
        // couple-info response.
        var request = new Protocols.PlayerGetLoverDateLoverInfoReq();
        request.roleId = roleId;
        ClientNet.SendMessage(request);
        if (loading)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_RSP);
        }
    }

    public void SendAnswerApplyReq(EAnswerType answerType, ulong applyPlayerId, string oath)
    {
        // Replies to an incoming confession, where applyPlayerId is the applicant, and the result
        // comes back to HandleAnswerApplyRsp. IgnoreExpressing calls this with Ignore, and the
        // tips entry's ignore action calls it with Refuse.
        PlayerAnswerApplyForCoupleReq req = new PlayerAnswerApplyForCoupleReq()
        {
            answerType = answerType,
            applyPlayerId = applyPlayerId,
            oath = oath
        };
        ClientNet.SendMessage(req);
    }

    public void SendApplyReq(ulong targetPlayerId, string applyMsg)
    {
        // The request field is spelled targerPlayerId, as in the protocol class. The reply goes to
        // HandleApplyRsp, which can resend this same request after a refusal.
        PlayerApplyForCoupleReq req = new PlayerApplyForCoupleReq()
        {
            targerPlayerId = targetPlayerId,
            oath = applyMsg
        };
        ClientNet.SendMessage(req);
    }

    public void SendBreakUpReq()
    {
        // The request has no fields set. The reply returns as PlayerBreakUpCoupleRsp, and on
        // success HandleBreakUpRsp breaks up the stored couple data.
        PlayerBreakUpCoupleReq req = new PlayerBreakUpCoupleReq();
        ClientNet.SendMessage(req);
    }

    public void SendGetMessageInfoReq(int page, ulong targetPlayerId)
    {
        // The reply is turned into a list of CoupleMsgItem in HandlePlayerGetCoupleMessageInfoRsp.
        // That list is broadcast with the page index and total page count taken from the response.
        PlayerGetCoupleMessageInfoReq req = new PlayerGetCoupleMessageInfoReq()
        {
            page = page,
            targetPlayerId = targetPlayerId,
        };
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 给情侣发送离婚请求
    /// </summary>
    public void SendDivorceReq()
    {
        // On success, HandlePlayerDivorceRsp starts the local divorce countdown and records the
        // main player as the originator.
        PlayerBreakUpMarryReq req = new PlayerBreakUpMarryReq();
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 给情侣发送取消离婚请求
    /// </summary>
    public void SendCancelDivorceReq()
    {
        // The reply is handled by HandlePlayerCancelDivorceRsp, which clears the local divorce
        // state only on success.
        PlayerGoBackBreakUpMarryReq req = new PlayerGoBackBreakUpMarryReq();
        ClientNet.SendMessage(req);
    }

    public void SendPlayerChangeOathReq(string oath)
    {
        // The stored oath changes only when the reply reports success, and it uses the oath
        // carried in the reply.
        PlayerChangeOathReq req = new PlayerChangeOathReq()
        {
            oath = oath
        };
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 忽略告白
    /// </summary>
    /// <param name="playerId"></param>
    public void IgnoreExpressing(ulong playerId)
    {
        // Sends Ignore with an empty oath. The tips entry built in HandleBeAppliedNtf sends Refuse
        // instead, with the applicant's oath.
        SendAnswerApplyReq(EAnswerType.Ignore, playerId, string.Empty);
    }

    /// <summary>
    /// 判断是否是配偶
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public bool IsMyLover(ulong playerId)
    {
        // Returns false when no couple data is stored. Otherwise it compares playerId with the id
        // GetLoverId returns for the main player's role id, so GamePlayer.MainPlayer must exist
        // once couple data is set.
        if (this.MyCoupleData.GetCoupleData() != null && playerId == this.MyCoupleData.GetCoupleData().GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
        {
            return true;
        }
        return false;
    }

    public bool IsMyLover(string playerName)
    {
        // Same check by name, using GetLoverName with the main player's name. playerName must not
        // be null, because Equals is called on it.
        if (this.MyCoupleData.GetCoupleData() != null && playerName.Equals(this.MyCoupleData.GetCoupleData().GetLoverName(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public override void ClearLogicData()
    {
        // Base data is cleared first, then the couple data. The MyCoupleData object itself is
        // kept.
        base.ClearLogicData();
        this.MyCoupleData.ClearData();
    }
    #region  ---------------处理服务器发来的消息---------------

    /// <summary>
    /// 处理网络数据
    /// </summary>
    /// <param name="protocol"></param>
    private void HandleNetEvent(Protocol protocol)
    {
        // A null protocol or a null body is logged and dropped before any branch runs.
        if (protocol == null || protocol.GetBody() == null)
        {
            GlobalFunc.LogError("Couple Logic : Handle net event null error !");
            return;
        }
        // Dispatch compares exact runtime types. A body whose type matches none of the branches,
        // including a subclass of a listed type, falls through and is ignored without a log.
        Type t = protocol.GetBody().GetType();

        if (t == typeof(PlayerGetCoupleInfoRsp))
        {
            HandleGetCoupleInfoRsp((PlayerGetCoupleInfoRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerAnswerApplyForCoupleRsp))
        {
            HandleAnswerApplyRsp((PlayerAnswerApplyForCoupleRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerApplyForCoupleRsp))
        {
            HandleApplyRsp((PlayerApplyForCoupleRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerApplyForCoupleNtf))
        {
            HandleBeAppliedNtf((PlayerApplyForCoupleNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakUpCoupleNtf))
        {
            HandleBreakUpNtf((PlayerBreakUpCoupleNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakUpCoupleRsp))
        {
            HandleBreakUpRsp((PlayerBreakUpCoupleRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerUpdateCoupleInfoNtf))
        {
            HandleUpdateCoupleInfoNtf((PlayerUpdateCoupleInfoNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerSendCoupleMessageInfoRsp))
        {
            HandleSendMessageInfoRsp((PlayerSendCoupleMessageInfoRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakUpMarryRsp))
        {
            HandlePlayerDivorceRsp((PlayerBreakUpMarryRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakUpMarryNtf))
        {
            HandlePlayerDivorceNtf((PlayerBreakUpMarryNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerGoBackBreakUpMarryRsp))
        {
            HandlePlayerCancelDivorceRsp((PlayerGoBackBreakUpMarryRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerGoBackBreakUpMarryNtf))
        {
            HandlePlayerCancelDivorceNtf((PlayerGoBackBreakUpMarryNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerChangeOathRsp))
        {
            HandlePlayerChangeOathRsp((PlayerChangeOathRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerGetCoupleMessageInfoRsp))
        {
            HandlePlayerGetCoupleMessageInfoRsp((PlayerGetCoupleMessageInfoRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerBlessForCoupleRsp))
        {
            HandlePlayerBlessForCoupleRsp((PlayerBlessForCoupleRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakUpMarryNowFailRsp))
        {
            HandlePlayerBreakUpMarryNowFailRsp((PlayerBreakUpMarryNowFailRsp)protocol.GetBody());
        }
        else if (t == typeof(PlayerBreakingUpMarryNtf))
        {
            HandlePlayerBreakingUpMarryNtf((PlayerBreakingUpMarryNtf)protocol.GetBody());
        }
        else if (t == typeof(PlayerGetLoverDateLoverInfoRsp))
        {
            HandlePlayerGetLoverDateLoverInfoRsp((PlayerGetLoverDateLoverInfoRsp)protocol.GetBody());
        }

    }

    #region  02: 获取配偶信息
    /// <summary>
    /// Builds CoupleData from a LoverAttr. It is stored only when no main player exists yet or its
    /// TargetPlayerId is the main player's role id; data about anyone else is only broadcast. The
    /// event name is the same as for both couple-info responses, so one UI listener serves all
    /// three sources.
    /// </summary>
    public void OnShowLoverDateInfo(LoverAttr lover)
    {
        CoupleData cdLover = new CoupleData(lover);
        if (null == GamePlayer.MainPlayer || cdLover.TargetPlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_MyCoupleData.UpdateCoupleData(cdLover);
        }
        //通知上层UI
        EventManager.BroadcastL2UEvent<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", cdLover, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// 处理获取配偶详细信息响应
    /// </summary>
    /// <param name="response"></param>
    private void HandleGetCoupleInfoRsp(PlayerGetCoupleInfoRsp response)
    {
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {
            // Stored only when it describes the main player, or when no main player exists. Info
            // about other players reaches the UI without changing MyCoupleData.
            CoupleData cd = new CoupleData(response);
            if (null == GamePlayer.MainPlayer || response.targetPlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_MyCoupleData.UpdateCoupleData(cd);
            }
            //通知上层UI
            EventManager.BroadcastL2UEvent<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", cd, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // On failure, listeners still get the event, with null data, before the error box
            // appears, so a UI waiting for it can react.
            EventManager.BroadcastL2UEvent<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", null, MessengerMode.DONT_REQUIRE_LISTENER);
            ShowError(response.errorCode);
        }
    }

    private void HandlePlayerGetLoverDateLoverInfoRsp(PlayerGetLoverDateLoverInfoRsp rsp)
    {
        if (rsp.errorId == Error.ErrorID.SUCCESS)
        {
            // rsp.coupleInfo is read without a null check, so a success reply must carry it. Note
            // that the result field here is errorId, not errorCode.
            CoupleData cd = new CoupleData(rsp.coupleInfo);
            if (null == GamePlayer.MainPlayer || rsp.coupleInfo.targetPlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_MyCoupleData.UpdateCoupleData(cd);
            }
            //通知上层UI
            EventManager.BroadcastL2UEvent<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", cd, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            EventManager.BroadcastL2UEvent<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", null, MessengerMode.DONT_REQUIRE_LISTENER);
            ShowError(rsp.errorId);
        }
    }

    #endregion

    #region  03: 申请成为配偶

    /// <summary>
    /// 处理应答答复
    /// </summary>
    /// <param name="response"></param>
    private void HandleAnswerApplyRsp(PlayerAnswerApplyForCoupleRsp response)
    {
        // The marry oath held by WeddingRoomLogic is cleared before the result is checked, so it
        // is reset on success and on every failure.
        WeddingRoomLogic.Instance.m_MarryOath = null;
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {
            // Both tips are formatted with the applicant's name. Each text serves as the tips key
            // and also as the message text.
            string title = SystemTips.GetTipsContent("Couple_BecomeCoupleTip1", new string[] { response.applyPlayerName });
            string content = SystemTips.GetTipsContent("Couple_BecomeCoupleTip2", new string[] { response.applyPlayerName });

            CommonUI.Instance.TieshiTips.Push(title, new MsgBoxItemModel()
            {
                MsgText = title,
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });
            CommonUI.Instance.TieshiTips.Push(content, new MsgBoxItemModel()
            {
                MsgText = content,
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });

            //请求配偶信息
            SendGetCoupleInfoReq(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, false);

        }
        else if (response.errorCode == Error.ErrorID.Couple_NotSingle)
        {
            // Here the tips key and the message text come from different tip keys:
            // Couple_TargetExpressLoveFailTip and Couple_NotSingle.
            CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Couple_TargetExpressLoveFailTip"), new MsgBoxItemModel()
            {
                MsgText = SystemTips.GetTipsContent("Couple_NotSingle"),
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });
        }
        else if (response.errorCode == Error.ErrorID.Couple_PlayerOffline)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_ExpressOffLineFail")));
        }
        else
        {
            // Any other code is shown by using its enum name as a tip key, the same lookup
            // ShowError does.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(response.errorCode.ToString())));
        }
    }

    /// <summary>
    /// 处理申请成为情侣响应
    /// </summary>
    /// <param name="response"></param>
    private void HandleApplyRsp(PlayerApplyForCoupleRsp response)
    {
        // Success mirrors HandleAnswerApplyRsp but uses the target's name. It then refreshes
        // couple info without a wait indicator and closes the confession panel if it is showing.
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {

            string title = SystemTips.GetTipsContent("Couple_BecomeCoupleTip1", new string[] { response.targerPlayerName });
            string content = SystemTips.GetTipsContent("Couple_BecomeCoupleTip2", new string[] { response.targerPlayerName });

            CommonUI.Instance.TieshiTips.Push(title, new MsgBoxItemModel()
            {
                MsgText = title,
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });
            CommonUI.Instance.TieshiTips.Push(content, new MsgBoxItemModel()
            {
                MsgText = content,
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgType = EMsgBoxItemMsgType.Notification,
                OnCheckAction = null,
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });

            //请求配偶信息
            SendGetCoupleInfoReq(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, false);
            if (CommonUI.Instance.ExpressLoveControl.IsShowing())
            {
                CommonUI.Instance.ExpressLoveControl.HideAll();
            }

        }
        else if (response.errorCode == Error.ErrorID.Couple_TargetRefuse)
        {
            // On refusal, the tip's check action opens a yes/no box. Yes resends the apply request
            // with the target id and oath taken from this response; no does nothing.
            CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Couple_ExpressLoveFailTip"), new MsgBoxItemModel()
            {
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgText = SystemTips.GetTipsContent("Couple_ExpressLoveToSomeoneFailTip", new string[] { response.targerPlayerName }),
                MsgType = EMsgBoxItemMsgType.MissingInfo,
                OnCheckAction = () =>
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                    new TipsBoxContent(SystemTips.GetTipsContent("Couple_ExpressLoveToSomeoneFailTip", new string[] { response.targerPlayerName })),
                    SystemTips.GetTipsContent("Couple_ExpressLoveTryAgain"),
                    () =>
                    {
                        // The resend goes through SendApplyReq, so its reply is handled here again
                        // and can repeat the same choice.
                        SendApplyReq(response.targerPlayerId, response.oath);
                    },
                    () =>
                    {

                    });
                },
                OnIgnoreAction = null,
                ReceivedTime = DateTime.Now,
            });
        }
        else if (response.errorCode == Error.ErrorID.Couple_SameSex || response.errorCode == Error.ErrorID.Couple_TargetNotSingle ||
                response.errorCode == Error.ErrorID.Couple_PlayerOffline || response.errorCode == Error.ErrorID.Couple_NotReachLevel ||
                response.errorCode == Error.ErrorID.Couple_TargetNotReachLevel || response.errorCode == Error.ErrorID.Couple_PlayerSettingRefuse ||
                response.errorCode == Error.ErrorID.Couple_OathInvalid || response.errorCode == Error.ErrorID.Couple_AlreadyApply)
        {
            //同性角色、目标玩家不单身、目标玩家不在线、玩家等级不足、目标玩家等级不足、目标玩家不接受告白、誓言违规、重复申请
            ShowError(response.errorCode);
        }
        else if (response.errorCode == Error.ErrorID.ItemNotEnough)
        {
            //道具不足，引导购买
            ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.CoupleSetting.applyCoupleItemId);
        }
        else
        {
            // Codes not handled above show the same OK box that ShowError would.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(response.errorCode.ToString())));
        }
    }

    /// <summary>
    /// 处理被告白情侣通知
    /// </summary>
    /// <param name="notify"></param>
    private void HandleBeAppliedNtf(PlayerApplyForCoupleNtf notify)
    {
        // The main player is the receiver, and the applicant's id, name and oath come from the
        // notification. IsReceive marks the model as an incoming confession.
        ExpressLoveModel model = new ExpressLoveModel()
        {
            ToId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId,
            ToName = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name,
            FromId = notify.applyPlayerId,
            FromName = notify.applyPlayerName,
            ApplyMsg = notify.oath,
            IsReceive = true
        };

        // The panel opens directly only outside the dance scene and only when neither the quit box
        // nor the tips box is active. Otherwise, for example in the dance scene, the confession
        // waits as a tips entry.
        if (GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCESCENE)
        {
            if (!CommonUI.Instance.QuitTipsBox.gameObject.activeSelf && !CommonUI.Instance.TipsBox.gameObject.activeSelf)
            {
                CommonUI.Instance.ExpressLoveControl.Push(model);
                // Returning here skips the tips entry, so each confession takes only one of the
                // two paths.
                return;
            }
        }
        // The entry's check action opens the confession panel later. Its ignore action sends a
        // Refuse answer that carries the applicant's oath.
        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Couple_BeExpressedLoveMsgBoxTip"), new MsgBoxItemModel()
        {
            IconType = EMsgBoxItemIconType.Qinglv,
            MsgText = SystemTips.GetTipsContent("Couple_BeExpressedLoveTip", new string[] { model.FromName }),
            MsgType = EMsgBoxItemMsgType.MissingInfo,
            ReceivedTime = DateTime.Now,
            OnCheckAction = () =>
            {
                CommonUI.Instance.ExpressLoveControl.Push(model);
            },
            OnIgnoreAction = () =>
            {
                SendAnswerApplyReq(EAnswerType.Refuse, model.FromId, model.ApplyMsg);
            },
        });
    }

    #endregion

    #region  04: 解除情侣关系

    /// <summary>
    /// 处理解除配偶关系
    /// </summary>
    /// <param name="notify"></param>
    private void HandleBreakUpNtf(PlayerBreakUpCoupleNtf notify)
    {
        // Handles a break-up notified by the server. On success, the attached message is wrapped
        // in a CoupleMsgItem and passed to BreakUp before the UI event fires.
        if (notify.errorCode == Error.ErrorID.SUCCESS)
        {
            m_MyCoupleData.BreakUp(new CoupleMsgItem(notify.coupleMessage));

            EventManager.BroadcastL2UEvent("L2U_Couple_PlayerBreakUpCouple");

        }
        else
        {
            ShowError(notify.errorCode);
        }
    }

    /// <summary>
    /// Reply to this client's own SendBreakUpReq. On success it updates data like the notification
    /// does, but on failure it shows nothing.
    /// </summary>
    private void HandleBreakUpRsp(PlayerBreakUpCoupleRsp response)
    {
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {
            m_MyCoupleData.BreakUp(new CoupleMsgItem(response.coupleMessage));
            EventManager.BroadcastL2UEvent("L2U_Couple_PlayerBreakUpCouple");
        }
    }

    #endregion

    #region  05: 更新情侣信息

    private void HandleUpdateCoupleInfoNtf(PlayerUpdateCoupleInfoNtf notify)
    {
        // Reuses the couple-info handler on the nested response. A failed update therefore also
        // broadcasts null and shows an error box.
        HandleGetCoupleInfoRsp(notify.rsp);
    }


    #endregion

    #region  06: 赠送礼物或道具

    private void HandleSendMessageInfoRsp(PlayerSendCoupleMessageInfoRsp response)
    {
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {
            // The sent item is added to the local message list before the UI is told, so listeners
            // can read it from MyCoupleData.
            m_MyCoupleData.AddMessage(new CoupleMsgItem(response.messageItem));
            EventManager.BroadcastL2UEvent("L2U_Couple_PlayerSendCoupleMessageInfoRsp");
        }
        else
        {
            ShowError(response.errorCode);
        }
    }

    #endregion

    #region  07: 离婚请求

    private void HandlePlayerDivorceRsp(PlayerBreakUpMarryRsp response)
    {
        // Here the result code sits inside response.rsp, unlike the flat errorCode of most
        // replies.
        if (response.rsp.errorCode == Error.ErrorID.SUCCESS)
        {
            // Divorcing runs first, then the originator is set on the stored CoupleData, which
            // must not be null at this point. The main player is recorded as the one who asked.
            m_MyCoupleData.Divorcing(response.breakUpMarryCountDown);
            m_MyCoupleData.GetCoupleData().BreakUpMarryOriginator = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            EventManager.BroadcastL2UEvent("L2U_Couple_DivorceRsp");
        }
    }

    #endregion

    #region  08 : 确认离婚通知

    private void HandlePlayerDivorceNtf(PlayerBreakUpMarryNtf notify)
    {
        // The result code again sits in a nested object, ntf.
        if (notify.ntf.errorCode == Error.ErrorID.SUCCESS)
        {
            // Local data changes first. Fresh couple info is then requested without a wait
            // indicator, and the OK box follows the UI event.
            m_MyCoupleData.Divorce();
            //请求配偶信息
            SendGetCoupleInfoReq(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, false);

            //通知
            EventManager.BroadcastL2UEvent("L2U_Couple_DivorceNtf");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                SystemTips.GetTipsContent("Couple_RingDisappear")));
        }
    }

    #endregion

    #region  09 : 取消离婚请求

    private void HandlePlayerCancelDivorceRsp(PlayerGoBackBreakUpMarryRsp response)
    {
        if (response.errorCode == Error.ErrorID.SUCCESS)
        {
            // Failures are dropped without any message.
            m_MyCoupleData.CancelDivorce();

            EventManager.BroadcastL2UEvent("L2U_Couple_CancelDivorce");
        }
    }

    #endregion

    #region  10 : 取消离婚通知

    private void HandlePlayerCancelDivorceNtf(PlayerGoBackBreakUpMarryNtf notify)
    {
        // No result code is checked, so the local divorce state is always cleared. The lover's
        // name used in both texts comes from the stored couple data, which must be present.
        m_MyCoupleData.CancelDivorce();

        //通知
        CommonUI.Instance.TieshiTips.Push(
            SystemTips.GetTipsContent("Couple_GoBackBreakUpMsgTieshiTip", new string[] { this.MyCoupleData.GetCoupleData().GetLoverName(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name) }),
            new MsgBoxItemModel()
            {
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgText = SystemTips.GetTipsContent("Couple_GoBackBreakUpMsgMsgBoxTip", new string[] { this.MyCoupleData.GetCoupleData().GetLoverName(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name) }),
                MsgType = EMsgBoxItemMsgType.Notification,
                ReceivedTime = DateTime.Now,
                OnCheckAction = null,
                OnIgnoreAction = null,
            });

        EventManager.BroadcastL2UEvent("L2U_Couple_CancelDivorce");
    }

    #endregion

    #region  11 : 修改誓言

    void HandlePlayerChangeOathRsp(PlayerChangeOathRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.SUCCESS)
        {
            // The oath returned in the reply is stored, not the string passed to
            // SendPlayerChangeOathReq.
            m_MyCoupleData.UpdateOath(rsp.oath);
            EventManager.BroadcastL2UEvent("L2U_Couple_PlayerChangeOath");
        }
    }

    #endregion

    #region  12 : 获取某情侣的留言信息

    /// <summary>
    /// 处理获取某情侣的留言信息
    /// </summary>
    /// <param name="rsp"></param>
    private void HandlePlayerGetCoupleMessageInfoRsp(PlayerGetCoupleMessageInfoRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.SUCCESS)
        {
            // A null message list becomes an empty list, so on success listeners always receive a
            // non-null list.
            List<CoupleMsgItem> messageList = new List<CoupleMsgItem>();
            if (rsp.coupleMessage != null)
            {
                for (int i = 0; i < rsp.coupleMessage.Count; i++)
                {
                    messageList.Add(new CoupleMsgItem(rsp.coupleMessage[i]));
                }
            }
            // Listeners get pageIndex, totalPageCount and the converted items, in that order.
            // Failures broadcast nothing.
            EventManager.BroadcastL2UEvent<int, int, List<CoupleMsgItem>>("L2U_Couple_GetCoupleMessageInfoRsp", rsp.pageIndex, rsp.totalPageCount, messageList);
        }
    }

    #endregion

    #region  13 : 为心意值排名靠前的情侣送上祝福

    private void HandlePlayerBlessForCoupleRsp(PlayerBlessForCoupleRsp rsp)
    {
        if (rsp.errorCode == Error.ErrorID.SUCCESS)
        {
            // Only forwards the couple id and the blessing value from the reply; no local data
            // changes.
            EventManager.BroadcastL2UEvent<ulong, uint>("L2U_Couple_PlayerBlessForCoupleRsp", rsp.coupleId, rsp.blessingValue);
        }
    }

    #endregion

    #region  14 : 请调道具立即离婚

    private void HandlePlayerBreakUpMarryNowFailRsp(PlayerBreakUpMarryNowFailRsp rsp)
    {
        // Only failures are handled; a success reply does nothing here.
        if (rsp.errorCode != Error.ErrorID.SUCCESS)
        {
            if (rsp.errorCode == Error.ErrorID.ItemNotEnough)
            {
                // The item name comes from the static item table. If the row is missing, the text
                // of the Item_YellowRose tip key is used instead.
                StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ServerSetting.CoupleSetting.breakUpMarryItemId);
                CommonUI.Instance.TipsBox.ShowOKTipsBox(
                    new TipsBoxContent(SystemTips.GetTipsContent(Error.ErrorID.ItemNotEnough.ToString(),
                    new string[] { itemData != null ? itemData.Name : SystemTips.GetTipsContent("Item_YellowRose") })));
            }
            else
            {
                ShowError(rsp.errorCode);
            }
        }
    }


    #endregion

    #region  15 : 别人请求离婚，通知配偶

    private void HandlePlayerBreakingUpMarryNtf(PlayerBreakingUpMarryNtf ntf)
    {
        // countDown is cast to UInt32 before Divorcing. The originator is then set to the lover's
        // id, marking the other side as the one who asked, the reverse of HandlePlayerDivorceRsp.
        this.MyCoupleData.Divorcing((UInt32)ntf.countDown);
        // The message text's second argument divides countDown by 86400 with integer division. For
        // example, 200000 gives 2, and any value below 86400 gives 0.
        this.MyCoupleData.GetCoupleData().BreakUpMarryOriginator = this.MyCoupleData.GetCoupleData().GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);

        //弹通知
        CommonUI.Instance.TieshiTips.Push(
            SystemTips.GetTipsContent("Couple_RecvBreakUpMsgTieshiTip", new string[] { this.MyCoupleData.GetCoupleData().GetLoverName(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name) }),
            new MsgBoxItemModel()
            {
                IconType = EMsgBoxItemIconType.Qinglv,
                MsgText = SystemTips.GetTipsContent("Couple_RecvBreakUpMsgMsgBoxTip", new string[] 
                { 
                    this.MyCoupleData.GetCoupleData().GetLoverName(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name),
                    (ntf.countDown/86400).ToString()
                }),
                MsgType = EMsgBoxItemMsgType.Notification,
                ReceivedTime = DateTime.Now,
                OnCheckAction = null,
                OnIgnoreAction = null,
            });

        // The UI event fires after the divorce state and the tip are set, so listeners see the new
        // countdown and originator.
        EventManager.BroadcastL2UEvent("L2U_Couple_PlayerBreakingUpMarryNtf");
    }

    #endregion

    #endregion

    /// <summary>
    /// 错误码弹窗显示
    /// </summary>
    /// <param name="error"></param>
    private void ShowError(Error.ErrorID error)
    {
        // Uses the error's enum name as the tip key; for example, Couple_SameSex looks up the tip
        // of that same name.
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(error.ToString())));
    }
}
