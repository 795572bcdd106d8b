/*
 * Client side of the share flow: it routes the server's share messages and sends share reports
 * after a platform share. Server notices open the text share panel. Share replies close the panel
 * and, on success, ask for the share state again so reward icons update. State replies are
 * rebroadcast as "L2U_PlayerGetShareTypeStateRsp". OnShareSuc and OnGetShareResultCallBack share
 * m_CountTime, timeSpan and m_SocialShare, which keep repeated successes within about three
 * seconds from sending a second report. SharePhoto and ShareText pass the content to
 * PShareLogic.Share2MicroBlog.
 */
using System;
using Protocols;
using UnityEngine;
using System.Collections;

public class ShareLogic : LogicModule
{
    /// <summary>
    /// Start of the current throttle window. MinValue means no share has been counted yet.
    /// </summary>
    DateTime m_CountTime = DateTime.MinValue;
    TimeSpan timeSpan = new TimeSpan();
    bool m_SocialShare;

    private EPlayerShareType m_EPShareType;
    private EPlayerShareType m_ShareTypeTwice;
    /// <summary>
    /// Share type used in share reports and state queries. SharePhotoControl swaps it with
    /// EPShareTypeTwice before a MOMO share.
    /// </summary>
    public EPlayerShareType EPShareType
    {
        set { m_EPShareType = value; }
        get { return m_EPShareType; }
    }
    public EPlayerShareType EPShareTypeTwice
    {
        set 
        {
            m_ShareTypeTwice = value;
        }
        get { return m_ShareTypeTwice; }
    }
    
    private static ShareLogic s_ShareLogic = null;
    /// <summary>
    /// Created lazily on first access and shared from then on.
    /// </summary>
    public static ShareLogic Instance
    {
        get
        {
            if (s_ShareLogic == null)
            {
                s_ShareLogic = new ShareLogic();
            }
            return s_ShareLogic;
        }
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_SHARE_Ntf, OnHandlePlayerShareNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_SHARE_RSP, OnHandlePlayerShareRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_GET_SHARETYPE_STATE_RSP, OnHandleGetShareTypeStateRsp);
    }

    private void OnHandleGetShareTypeStateRsp(Protocol netMsg)
    {
        PlayerGetShareTypeStateRsp rsp = (netMsg.GetBody()) as PlayerGetShareTypeStateRsp;

        // DONT_REQUIRE_LISTENER lets this broadcast go out when no share element is listening.
        Messenger<PlayerGetShareTypeStateRsp>.Broadcast("L2U_PlayerGetShareTypeStateRsp", rsp,
        MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnHandlePlayerShareRsp(Protocol netMsg)
    {
        PlayerShareRsp rsp = (netMsg.GetBody()) as PlayerShareRsp;
        CommonUI.Instance.ShareControl.HideUI();

        if (rsp.errorCode == Error.ErrorID.Success)
        {
            // A successful share makes the client ask again whether this share type still rewards,
            // so CaptureScreenShotElem's reward icon can change.
            PlayerGetShareTypeStateReq req = new PlayerGetShareTypeStateReq();
            req.shareType = EPShareType;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_SHARETYPE_STATE_RSP);
        }
    }

    void OnHandlePlayerShareNtf(Protocol netMsg)
    {
        PlayerShareNtf ntf = (netMsg.GetBody()) as PlayerShareNtf;
        CommonUI.Instance.ShareControl.OnHandlePlayerShareNtf(ntf.showData);
    }

    public void OnShareSuc(string uiFlag)
    {
        // Tests the timeSpan stored by the previous call, not the time elapsed now. Trace: a first
        // call at 0s resets the window and sends. A call at 1s stores 1s and sends nothing. A call
        // at 5s passes the check on the stored 1s, stores 5s and sends. A call at 6s sees 5s above
        // 3 and starts a new window.
        if (m_CountTime != DateTime.MinValue && timeSpan.TotalSeconds <= 3.0f)
        {
            timeSpan = DateTime.Now.Subtract(m_CountTime);
            m_SocialShare = timeSpan.TotalSeconds >= 3.0f ? true : false;
        }
        else
        {
            timeSpan = new TimeSpan();
            m_CountTime = DateTime.Now;
            m_SocialShare = true;
        }

        if (m_SocialShare)
        {
            GlobalFunc.LogError("ShareSuccess");
            PlayerShareReq msg = new PlayerShareReq();
            msg.shareType = EPShareType;
            msg.Level = GamePlayer.MainPlayer.PlayerAttr.AttrData.Level;
            ClientNet.SendMessage(msg);
        }
    }

    public void OnGetShareResultCallBack(string str)
    {
        GlobalFunc.Log(str);
        // Both MOMO buttons are re-enabled whatever the result, since ShareTextControl disables
        // its button when the share starts.
        CommonUI.Instance.ShareControl.m_SharePhotoCtrl.m_MOMOBtn.interactable = true;
        CommonUI.Instance.ShareControl.m_ShareTextCtrl.m_MOMOBtn.interactable = true;
        object json = MiniJSON.jsonDecode(str);
        Hashtable responseData = null;
        if (json is Hashtable)
        {
            responseData = json as Hashtable;
        }

        if (responseData != null && responseData.ContainsKey("result"))
        {
            int result;
            if (Int32.TryParse(responseData["result"].ToString(), out result))
            {
                if (result == 0)
                {
                    PCommonLogic.ShowToast("Delivered successfully");
        
                    // The elapsed time is measured before the check here. A callback within three
                    // seconds of the window start is suppressed, and a later one starts a new
                    // window and sends. With MinValue the elapsed time is huge, so the first
                    // callback always sends. For example, callbacks at 0s, 2s and 4s send, skip
                    // and send.
                    timeSpan = DateTime.Now.Subtract(m_CountTime);
                    if (m_CountTime != DateTime.MinValue && timeSpan.TotalSeconds <= 3.0f)
                    {
                        GlobalFunc.Log("1");
                        m_SocialShare = timeSpan.TotalSeconds >= 3.0f ? true : false;
                    }
                    else
                    {
                        GlobalFunc.Log("2");
                        timeSpan = new TimeSpan();
                        m_CountTime = DateTime.Now;
                        m_SocialShare = true;
                    }

                    if (m_SocialShare)
                    {
                        GlobalFunc.LogError("ShareSuccess");
                        PlayerShareReq msg = new PlayerShareReq();
                        msg.shareType = EPShareType;
                        msg.Level = GamePlayer.MainPlayer.PlayerAttr.AttrData.Level;
                        ClientNet.SendMessage(msg);
                    }

                }
                else
                {
                    if (responseData.ContainsKey("errorInfo"))
                    {
                        // A non-zero result shows the platform's errorInfo text when present, and
                        // no report is sent.
                        PCommonLogic.ShowToast(responseData["errorInfo"] as string);
                    }
                }
            }
            else
            {
                // A result that is not an integer is still treated as sent. The report goes out
                // without the time throttle.
                PCommonLogic.ShowToast(SystemTips.GetTipsContent("Share_SendSuccessAndTip"));

                PlayerShareReq msg = new PlayerShareReq();
                msg.shareType = EPShareType;
                msg.Level = GamePlayer.MainPlayer.PlayerAttr.AttrData.Level;
                ClientNet.SendMessage(msg);
            }
        }
        else
        {
            GlobalFunc.LogError("ParseErrorInfo : string parse error");
        }
    }

    public void SharePhoto(string filePath, string shareContent, string platform, EPlayerShareType shareuiFlag)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            Debug.LogWarning("Share other photo path is null.Please check it.");
            return;
        }
        // A platform string equal to SharePlatform.MOMO.ToString() is not forwarded. MOMO shares
        // go through CallPlatformMethod instead.
        if (platform != SharePlatform.MOMO.ToString())
        {
            
            PShareLogic.Share2MicroBlog(filePath, shareContent, platform, shareuiFlag.ToString());
        }
    }

    public void ShareText(string filePath, string shareContent, string platform)
    {
        if (string.IsNullOrEmpty(shareContent))
        {
            Debug.LogWarning("Share Content is null.Please check it.");
            return;
        }
        // Text shares pass "0" where photo shares pass the share type name.
        PShareLogic.Share2MicroBlog(filePath, shareContent, platform, "0");
    }
}
