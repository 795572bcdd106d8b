/*
 * Central bridge between game logic and the platform SDK on Android. Outgoing requests go one of
 * two ways: as numeric PEventMessage codes to SDKManager.SendUnityMessage, or by name through
 * SDKManager.invoke with a string array whose first element is the method name. Replies come back
 * later as strings to handlers that are registered with PT_ThirdNoticer under their method names;
 * InitMessageCallBack registers most of them. Handlers such as GetAPKInfo and OnGetMMPlayerInfo
 * parse the text and rebroadcast it through EventManager. The platform identity is kept in one
 * static field that is set from a string.
 */
using System.Linq;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PCommonLogic
{
    /// <summary>
    /// Starts as Internal and changes only through the StrPlatform setter.
    /// </summary>
    private static Protocols.EPID m_PlatformId = Protocols.EPID.Internal;
    public static Protocols.EPID PlatformID
    {
        get
        {
            return m_PlatformId;
        }
    }

    public static string StrPlatform
    {
        // Matches a few names exactly, with YTEST matched in any case, then falls back to an enum
        // name lookup. IsDefined is case-sensitive, so the ignoreCase flag on Parse only applies
        // once the exact name has already matched. Example: "ytest" gives YTest, while "Momo"
        // fails both checks and is logged and reset to Internal.
        set
        {
            if (value == "Internal")
            {
                m_PlatformId = Protocols.EPID.Internal;
            }
            else if (value == "MOMO")
            {
                m_PlatformId = Protocols.EPID.MOMO;
            }
            else if (value.ToUpper() == "YTEST")
            {
                m_PlatformId = Protocols.EPID.YTest;
            }
            else if (value == "INDONESIA")
            {
                m_PlatformId = Protocols.EPID.INDONESIA;
            }
            else if (value == "INDONESIAUC")
            {
                m_PlatformId = Protocols.EPID.INDONESIAUC;
            }
            else if (value == "INDONESIABAIDU")
            {
                m_PlatformId = Protocols.EPID.INDONESIABAIDU;
            }
            else if (value == "VELRETO_INDO")
            {
                m_PlatformId = Protocols.EPID.VELRETO_INDO;
            }
            else if (System.Enum.IsDefined(typeof(Protocols.EPID), value))
            {
                m_PlatformId = (Protocols.EPID)System.Enum.Parse(typeof(Protocols.EPID), value, true);
            }
            else
            {
                GlobalFunc.LogError("the platfromid get from third is not exist:" + value + "  than we set platformid=EPID.Internal");
                m_PlatformId = Protocols.EPID.Internal;
            }                     
        }
    }

    public static Protocols.EDeviceOS CurDeviceOS
    {
        get 
        {
            // The PC default is replaced before returning, so the getter reports Android.
            Protocols.EDeviceOS os = Protocols.EDeviceOS.PC;

                os = Protocols.EDeviceOS.Android;
            return os;
        }
    }
    
    ///SDK方法
    /// <summary>
    /// 发送登录消息
    /// </summary>
    public static void SendLoginMessage()
    {
        SendPlatformMessage(PEventMessage.Login);
    }

    ///SDK方法
    /// <summary>
    /// 发送支付请求消息
    /// </summary>
    public static void SendPaymentMessage()
    {
        SendPlatformMessage(PEventMessage.Payment);
    }

    ///SDK方法
    /// <summary>
    /// 发送切换账号消息
    /// </summary>
    public static void SendUserCenterMessage()
    {
        SendPlatformMessage(PEventMessage.UserCenter);
    }

    ///SDK方法
    /// <summary>
    /// 发送退出游戏消息
    /// </summary>

    public static void SendLoginOutMessage(PCallback cb)
    {
        // When the SDK reports its own exit flow, cb is not invoked here. Only when hasThirdExit
        // returns false does the game's callback run, and it runs immediately.
        bool hasthirdexit = PAndroidInterface.CallStaticMethod<bool>("com.ixlefen.common.inface.SDKManager", "hasThirdExit");
        if (!hasthirdexit)
        {
            if (cb != null)
            {
                cb();
            }
        }
    }

    /// <summary>
    /// 发送绑定账号消息
    /// </summary>
    public static void SendBindAccountMessage()
    {
        SendPlatformMessage(PEventMessage.BindAccount);
    }

    /// <summary>
    /// 发送账号切换消息
    /// </summary>
    public static void SendSwitchAccountMessage()
    {
        SendPlatformMessage(PEventMessage.SwitchAccount);
    }

    /// <summary>
    /// 发送邀请好友
    /// </summary>
    public static void SendInviteFriendMessage()
    {
        SendPlatformMessage(PEventMessage.InviteFriend);
    }

    /// <summary>
    /// 进入游戏消息
    /// </summary>
    public static void SendEnterWorldMessage()
    {
        SendPlatformMessage(PEventMessage.EnterWorld);
    }

    /// <summary>
    /// 退出游戏消息
    /// </summary>
    public static void SendExitWorldMessage()
    {
        SendPlatformMessage(PEventMessage.ExitWorld);
    }

    /// <summary>
    /// 联系我们消息
    /// </summary>
    public static void SendContactUsMessage()
    {
        SendPlatformMessage(PEventMessage.ContactUs);
    }

    /// <summary>
    /// 公测赛事消息
    /// </summary>
    public static void SendMatchMessage()
    {
        SendPlatformMessage(PEventMessage.Match);
    }

    /// <summary>
    /// 运营公告消息
    /// </summary>
    public static void SendAnnouncementMessage()
    {
        SendPlatformMessage(PEventMessage.Announcement);
    }

    /// <summary>
    /// 积分墙
    /// </summary>
    public static void SendIntegralWallMessage()
    {
        SendPlatformMessage(PEventMessage.IntegralWall);
    }

    /// <summary>
    /// 防沉迷系统
    /// </summary>
    public static void SendAntiAddictionMessage()
    {
        SendPlatformMessage(PEventMessage.AntiAddiction);
    }

    /// <summary>
    /// VIP过期消息
    /// </summary>
    public static void SendVIPMessage()
    {
        SendPlatformMessage(PEventMessage.VIP);
    }

    /// <summary>
    /// 上传图片告示消息
    /// </summary>
    public static void SendUploadPhotoMessage()
    {
        SendPlatformMessage(PEventMessage.UploadPhotoNotice);
    }

    /// <summary>
    /// 分享
    /// </summary>
    public static void SendShareMessage()
    {
        SendPlatformMessage(PEventMessage.Share);
    }

    /// <summary>
    /// 发送玩家信息消息
    /// </summary>
    /// <param name="userInfo"></param>
    public static void SendUserInfoMessage(PUserInfo userInfo)
    {
        if (userInfo == null)
        {
            GlobalFunc.LogError("Platform SetUserInfo error, PUserInfo can not be null.");
            return;
        }

        // The user is sent as the JSON from PUserInfo.ToString, which holds a "user" map and a
        // "role" array, through the named SDK method setUserInfo.
        string eventMessage = userInfo.ToString();
        if (!string.IsNullOrEmpty(eventMessage))
        {
            CallPlatformMethod("setUserInfo", eventMessage);
        }
        else
        {
            GlobalFunc.LogError("Platform SetUserInfo error, Param can not be null.");
        }
    }

    /// <summary>
    /// 发送平台消息
    /// </summary>
    public static void SendPlatformMessage(PEventMessage nWhat)
    {
        // The enum is cast to int, so the Java side receives only the numeric code; changing the
        // numeric values of PEventMessage changes what SDKManager receives.
        PAndroidInterface.CallStaticMethod("com.ixlefen.common.inface.SDKManager", "SendUnityMessage", (int)nWhat);
    }

    public static void CallPlatformMethod(string methodName, params string[] args)
    {
         // Builds one string array with the method name first and the arguments after it. Example:
         // CallPlatformMethod("getMomoInfo", "42") sends ["getMomoInfo", "42"]. With no arguments,
         // params supplies an empty array and only the name is sent.
         int paraCount = 1;
         if (args != null)
         {
             paraCount += args.Length;
         }
         string[] paraArr = new string[paraCount];
         paraArr[0] = methodName;
         for (int i = 0; i < args.Length; i++)
         {
            paraArr[i + 1] = args[i];
         }
         // The array is wrapped in an object[] so it reaches Java as one String[] argument. Passed
         // directly, C# array covariance would treat it as the params array and spread its
         // elements into separate parameters.
         PAndroidInterface.CallStaticMethod("com.ixlefen.common.inface.SDKManager", "invoke", new object[] { paraArr });
    }

    public static string CallPlatformMethodString(string methodName, params string[] args)
    {
        string result = string.Empty;
        int paraCount = 1;
        if (args != null)
        {
            paraCount += args.Length;
        }
        string[] paraArr = new string[paraCount];
        paraArr[0] = methodName;
        for (int i = 0; i < args.Length; i++)
        {
            paraArr[i + 1] = args[i];
        }
        return result;
    }

    /// <summary>
    /// 获取安卓系统SD卡目录
    /// </summary>
    public static string GetAndroidSDCardDir()
    {
        string sdcardDir = null;
        // Environment.getExternalStorageDirectory returns a Java File, and its toString gives the
        // path text.
        using (AndroidJavaObject object1 = PAndroidInterface.CallStaticMethod<AndroidJavaObject>("android.os.Environment", "getExternalStorageDirectory"))
        {
            sdcardDir = PAndroidInterface.CallMethod<string>(object1, "toString");
        }
        return sdcardDir;
    }

    public static string GetStorageDir()
    {
        string s = "mnt/sdcard";
        // The initial path text is overwritten by the result of AutoUpdate.getSDPath, which is
        // what the caller receives.
        s = PAndroidInterface.CallStaticMethod<string>("com.ixlefen.autoupdate.AutoUpdate", "getSDPath");
        return s;
    }

    public static void ShowToast(string tips)
    {
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            PAndroidInterface.CallMethod(activity, "showToast", tips);
        }
    }

    private static void CaptureTexture(PCallback<string> OnCaptureTextureResult, int type, string savePath, Vector2 aspetRatio, Vector2 clipOriSize, List<PhotoTargetInfo> list)
    {
        // The result handler is registered before the Java call so the reply to captureTexture has
        // a handler. Like every other callback, it is keyed by the handler's method name.
        RegisterMessageCallback(OnCaptureTextureResult);
        string args = string.Empty;
        // Sends one JSON object containing type, savePath, the aspect ratio and clip size as
        // separate x and y numbers, and photolist. Photolist is an array with one object per
        // target, each holding photoName, widthPixel and heightPixel.
        Hashtable eventMessage = new Hashtable();
        eventMessage.Add("type", type);
        eventMessage.Add("savePath", savePath);
        eventMessage.Add("aspetRatioX", aspetRatio.x);
        eventMessage.Add("aspetRatioY", aspetRatio.y);
        eventMessage.Add("clipwidth", clipOriSize.x);
        eventMessage.Add("clipheight", clipOriSize.y);
        ArrayList photolist = new ArrayList();
        for (int i = 0; i < list.Count; i++)
        {
            Hashtable temp = new Hashtable();
            temp.Add("photoName", list[i].PhotoName);
            temp.Add("widthPixel", list[i].PhotoSize.x);
            temp.Add("heightPixel", list[i].PhotoSize.y);
            photolist.Add(temp);
        }
        eventMessage.Add("photolist", photolist);
        args = MiniJSON.jsonEncode(eventMessage);
        using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var playerUnityActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                playerUnityActivity.Call("captureTexture", args);
            }
        }
    }

    public static void CaptureTexture(PCallback<string> OnCaptureTextureResult, ECaptureType type, List<PhotoTargetInfo> list)
    {
        // Photos go to a fixed subfolder of AppDir. The folder is created when absent and then
        // passed to PhotoFtpLoader.ReleasePhotoDir before the capture request is sent.
        string dir = GlobalDefine.AppDir + GlobalDefine.s_PhotoThirdMidDir + "/";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        PhotoFtpLoader.ReleasePhotoDir(dir, true);

        Vector2 aspectRatio = Vector2.one * 10f;//裁剪比例
		Vector2 clipSize = Vector2.one * 300f;//裁剪图片大小
        CaptureTexture(OnCaptureTextureResult, (int)type, dir, aspectRatio, clipSize, list);
    }

    public static void GetMMPlayerInfo(string momoUseId)//通过MOMOID获取momo玩家显示信息
    {
        CallPlatformMethod("getMomoInfo", momoUseId);
    }

    public static void GetSelfMMInfo()//获取本人的momo信息
    {
        CallPlatformMethod("getUserInfo");
    }

    /// <summary>
    /// Nothing is returned here; the reply is expected through a registered message callback such
    /// as GetAPKInfo.
    /// </summary>
    public static void ReqAPKInfoAsyn()
    {
        CallPlatformMethod("getAPKInfo");
    }
    
    /// <summary>
    /// Reads LoginLogic.loginLogic, ShareLogic.Instance and CommonLogic.Instance to bind their
    /// handlers, so those instances must exist first. Binding a method group to a null instance
    /// throws NullReferenceException.
    /// </summary>
    public static void InitMessageCallBack()
	{
		/*momo登录回调*/
        RegisterMessageCallback(LoginLogic.loginLogic.OnGetMMUserInfo);
        RegisterMessageCallback(OnGetMMPlayerInfo);
        RegisterMessageCallback(ShareLogic.Instance.OnGetShareResultCallBack);
        RegisterMessageCallback(CommonLogic.Instance.OnGetProductList);
        RegisterMessageCallback(OnResume);
        RegisterMessageCallback(OnPause);
        RegisterMessageCallback(CommonLogic.Instance.IOSPayFailed);
        RegisterMessageCallback(PrintThirdErrorLog);
        RegisterMessageCallback(GetAPKInfo);
        RegisterMessageCallback(ShowThirdErrorTips);

    }

    public static void GetAPKInfo(string msg)
    {
        // Always builds a new APKInfo, even when the text does not parse, so listeners may receive
        // an instance with every version at 0.
        GlobalFunc.Log("===getAPKInfo:  " + msg);
        APKInfo apkInfo = new APKInfo();
        apkInfo.Serialize(msg);
        EventManager.BroadcastL2UEvent<APKInfo>("P2U_GetAPKInfo", apkInfo, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void OnGetMMPlayerInfo(string msg)
    {
        MMInfo mMInfo = new MMInfo();
        mMInfo.Serialize(msg);
        EventManager.BroadcastL2UEvent<MMInfo>(PEventMessage.L2U_OnGetMMPlayerInfo.ToString(), mMInfo, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void OnResume(string msg)
    {
        // Expects "flag" or "flag_seconds". Example: "1_12.5" broadcasts true and passes 12.5 to
        // BackToGame, while "0" broadcasts false. If the flag is not a number, TryParse leaves
        // flag at 0, so neither the broadcast nor the resume timing runs.
        string[] msgArray = msg.Split('_');
        int flag;
        bool isSuccess = int.TryParse(msgArray[0], out flag);
        if (isSuccess)
        {
            EventManager.BroadcastP2UEvent<bool>(PEventMessage.P2U_GameResume.ToString(), flag!=0, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        if (msgArray.Length == 2 && flag==1)
        {
            float time = float.Parse(msgArray[1]);
            AutomaticDisconnectionObj.Instance.BackToGame(time);
        }
    }

    public static void OnPause(string msg)
    {
        EventManager.BroadcastP2UEvent(PEventMessage.P2U_GamePause.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void PrintThirdErrorLog(string msg)
    {
        GlobalFunc.LogError(msg);
        // Strips the iOS_ErrorLog: prefix before matching known prefixes; the message has already
        // been logged in full.
        msg = msg.Replace("iOS_ErrorLog:", string.Empty);
        if (msg.StartsWith("buyProduct"))
        {

        }
        else if (msg.StartsWith("beginpay"))
        {

        }
    }

    public static void ShowThirdErrorTips(string str)
    {
        // Expects JSON such as {"type":"1","msg":"..."}. Chinese text is shown as is, and any
        // other text is used as a SystemTips key. Type 0 shows an OK dialog and type 1 pushes a
        // bubble tip. Other types show nothing, and so does a missing msg or a missing CommonUI.
        object obj = MiniJSON.jsonDecode(str);
        GlobalFunc.LogError(str);
        Hashtable data = null;
        if (obj is Hashtable)
        {
            data = obj as Hashtable;
        }
        if (data != null && data.ContainsKey("type") && CommonUI.Instance != null)
        {
            int tempInt;
            string msg = null;
            if (data.ContainsKey("msg"))
            {
                if (GlobalFunc.IsChineseStr(data["msg"].ToString()))
                {
                    msg = data["msg"].ToString();
                }
                else
                {
                    msg = SystemTips.GetTipsContent(data["msg"].ToString());
                }

                if (int.TryParse(data["type"].ToString(), out tempInt))
                {
                    if (tempInt == 0)//弹框提示
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(msg));
                    }
                    else if (tempInt == 1)
                    {
                        CommonUI.Instance.BubbleTips.Push(msg);
                    }
                }
            }
        }
    }

    public static void RegisterMessageCallback(PCallback<string> cb)
    {
        if (cb != null)
        {
            // Uses the delegate's method name as the key, for example "GetAPKInfo" or "OnResume",
            // so renaming a handler changes the name it is registered under. A null cb is ignored.
            string funcName = cb.Method.Name;
            PT_ThirdNoticer.RegisterMessageCallback(funcName, cb);
        }
    }

    public static void RemoveAllMessageCallback()
    {
        PT_ThirdNoticer.RemoveAllMessageCallback();
    }
}
