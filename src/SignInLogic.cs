/*
 * Receives the four sign-in replies. Each reply body goes to SignInData before a Messenger
 * broadcast, so the UI reads data that is already updated. Sign-in and mood replies also push a
 * bubble tip on error. A successful sign-in that is not for today pushes a make-up success tip. A
 * flag records whether the reward list has arrived, and ClearLogicData resets the flag, the data
 * and the singleton.
 */
using Protocols;

/// <summary>
/// 签到相关逻辑
/// </summary>
public class SignInLogic : LogicModule
{
    private static SignInLogic s_SignInLogic;
    /// <summary>
    /// Becomes true on the first reward-list reply and is only reset by ClearLogicData.
    /// </summary>
    private bool m_HasInitSignInRewardList;

    public bool m_IsLongClick = false;
    
    public static SignInLogic signInLogic
    {
        get
        {
            if (s_SignInLogic == null)
            {
                s_SignInLogic = new SignInLogic();
            }
            return s_SignInLogic;
        }
    }

    public bool HasInitSignInRewardList
    {
        get { return m_HasInitSignInRewardList; }
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_RSP, HandleGetSignInRewardListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SIGNIN_SIGN_IN_RSP, HandleSignInRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SIGNIN_SET_SIGN_IN_MOOD_RSP, HandleSetSignInMoodRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SIGNIN_GET_SIGN_IN_STATE_RSP, HandleGetSignInStateRsp);
    }

    private void HandleGetSignInRewardListRsp(Protocol protocol)
    {
        // Set before the broadcast below, so its listeners already see HasInitSignInRewardList as
        // true.
        m_HasInitSignInRewardList = true;
        var rsp = protocol.GetBody() as GetSignInRewardListRsp;
        SignInData.Instance.HandleGetSignInRewardListRsp(rsp);
        Messenger.Broadcast("L2U_SignIn_GetSignInRewardListRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleGetSignInStateRsp(Protocol protocol)
    {
        var rsp = protocol.GetBody() as GetSignInStateRsp;
        SignInData.Instance.HandleGetSignInStateRsp(rsp);
        Messenger.Broadcast("L2U_SignIn_GetSignInStateRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleSignInRsp(Protocol protocol)
    {
        var rsp = protocol.GetBody() as SignInRsp;
        // The data is updated before the error check, so SignInData also receives failed replies.
        SignInData.Instance.HandleSignInRsp(rsp);

        if (rsp.error != Error.ErrorID.Succeed)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error.ToString()));
        }
        else
        {
            // IsToday is read after HandleSignInRsp has updated the data; false means the sign-in
            // filled an earlier day.
            if (!SignInData.Instance.IsToday)
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SignIn_ReplenishSignSuccess"));
        }
        // The broadcast is sent on success and on failure, carrying the error code either way.
        Messenger <Error.ErrorID>.Broadcast("L2U_SignIn_SignInRsp", rsp.error, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void HandleSetSignInMoodRsp(Protocol protocol)
    {
        var rsp = protocol.GetBody() as SetSignInMoodRsp;
        SignInData.Instance.HandleSetSignInMoodRsp(rsp);
        if (rsp.error != Error.ErrorID.Succeed)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error.ToString()));
        }
        // buffDesc is broadcast together with the error code, whatever the result.
        Messenger<Error.ErrorID, string>.Broadcast("L2U_SignIn_SetSignInMoodRsp", rsp.error, rsp.buffDesc, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void ClearLogicData()
    {
        m_HasInitSignInRewardList = false;
        SignInData.Instance.ClearData();
        s_SignInLogic = null;
    }
}
