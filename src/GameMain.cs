/*
 * GameMain is the persistent MonoBehaviour that boots the client and routes it between server
 * selection, login and restart. StartGame, reached through StartIOS, sets the static instance and
 * keeps the object across scene loads. It then sets up logging and runs OnShowSelectServer, which
 * prepares the UI resources and shows the server list. Each frame, Update drains one network
 * message, ticks the heartbeat and refreshes the OSS token when needed. A successful connect leads
 * to PrepareLogin, which loads the static tables once and sends the login request. A disconnect or
 * LogoutGame leads to ReStartGame, which tears state down, loads an empty scene and shows server
 * selection again. AllyLoader is a per-path cached asset loader that also loads and releases the
 * textures its bundle lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using StaticData;
using Protocols;

/// <summary>
/// Update can run before StartGame, so anything reached through maingame must allow it to still be
/// null.
/// </summary>
public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Shown while loading. It is hidden once the server list is up and shown again by ReStartGame.
    /// It survives scene loads because StartGame passes it to DontDestroyOnLoad.
    /// </summary>
    [SerializeField]
    private Canvas m_StartBGCanvas;

    public Transform m_TLRecttPoint;
    public Transform m_BRRecttPoint;

    /// <summary>
    /// Assigned only in StartGame and read through maingame.
    /// </summary>
    private static GameMain s_MainGame;
    /// <summary>
    /// Created only when SystemSetting.ShowPanel is set. Otherwise it stays null and LogHandler
    /// skips it.
    /// </summary>
    private DebugPanel m_DebugPanel;
    /// <summary>
    /// 平台账号信息
    /// </summary>
    public Hashtable m_AccountData;

    /// <summary>
    /// Seconds left before another OSS token request is allowed. It starts at 0, so the first
    /// eligible frame requests at once. It only counts down while the token branch in Update is
    /// entered.
    /// </summary>
    private float intervalTime = 0;

    /// <summary>
    /// UnityEngine.Random.Range with ints excludes the upper bound, so this value lies in
    /// 10000..99999.
    /// </summary>
    public int m_MaskNum = 0;

    /// <summary>
    /// Both values are joined into the comma-separated login token built in PrepareLogin.
    /// </summary>
    public string m_AppID = "YOUR_APP_ID";
    public string m_AppSecret = "YOUR_APP_SECRET";
    /// <summary>
    /// Overwritten by PrepareLogin from the "userid" and "vtoken" keys of m_AccountData, only when
    /// those keys are present.
    /// </summary>
    public string m_UserId = string.Empty;
    public string m_Vtoken = "";

    /// <summary>
    /// Runs before StartGame and registers the message callbacks. The unexpected-disconnect path
    /// removes them again, which is why ReStartGame registers them once more.
    /// </summary>
    private void Awake()
    {
        PT_ThirdNoticer.InitThirdNoticer();
        PCommonLogic.InitMessageCallBack();
        // 屏蔽外挂
        m_MaskNum = UnityEngine.Random.Range(10000, 100000);
    }

    /// <summary>
    /// Forwards its string argument unchanged as the platform name.
    /// </summary>
    private void StartIOS(string str)
    {
        StartGame(str);
    }


    /// <summary>
    /// The order matters. The log file is set up before the first GlobalFunc.Log, and StrPlatform
    /// is assigned before PlatformID is logged, so the logged ID follows the platform just given.
    /// </summary>
    private void StartGame(string platfrom)
    {
        s_MainGame = this;
        DontDestroyOnLoad(gameObject); // 组件所在的GameObject对象不会被销毁切换scene不会被销毁
        DontDestroyOnLoad(m_StartBGCanvas); // 将GameObject对象从当前场景转移到新场景
        SystemTipsMgr.LoadSysTip();

        RedirectionLog();

        GlobalFunc.Log(ProtoIDReserve.CMD_SERVER_CONNECTED.Name);
        PCommonLogic.StrPlatform = platfrom;
        GlobalFunc.Log("Login:====PlatformID=" + PCommonLogic.PlatformID);

        StartCoroutine(OnShowSelectServer());
    }

    // Update is called once per frame
    private void Update()
    {
        // GetMessage is called once per frame, so at most one queued message is handled per frame
        // and a backlog drains at the frame rate.
        ProcessNetMsg();

        ClientHeartManager.Instance.UpdateHeart();         

        // Background music only starts updating after StartGame has set the static instance.
        if (GameMain.maingame != null)
        {
            BgMusicManager.Instance.Update();
        }

        // The token is refreshed only when the current one was obtained successfully and no load
        // is running. For example, with 500 seconds left before expiry (under 600) and
        // intervalTime already below 0, GetOSSToken is called and the next request is held back
        // for 300 seconds of frames spent in this branch.
        if (OSSPhotoLoader.stsToken.errorCode == ErrorCode.Succeed
            && !StSToken.s_IsLoading)
        {
            double dNextTimeSpan = (OSSPhotoLoader.stsToken.ExpriationTime - ServerTime.Instance.CurServerTime).TotalSeconds;
            intervalTime -= Time.deltaTime;
            if (dNextTimeSpan < 600 && intervalTime < 0)
            {
                intervalTime = 300;
                LoginLogic.loginLogic.GetOSSToken();
            }
        }
        if (Input.GetKey(KeyCode.Escape))
        {
            // 屏蔽返回键退出
        }

        // The countdown is reduced by the frame time, so it can end slightly below zero. Once it
        // is at or under zero it is left alone.
        if (DramaLogic.Instance.m_RushCountdownS > 0)
        {
            DramaLogic.Instance.m_RushCountdownS -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Called once, guarded by LoginLogic.InitMainGame in PrepareLogin. Several logic initialisers
    /// run right after the table they follow, such as MusicData after music.bytes, SystemOnOffData
    /// after systemonoff.bytes, the drama and scene logic after their files, and ManualLogic after
    /// the manul files. Keep each initialiser after its load when reordering.
    /// </summary>
    private void InitMainGame()
    {
        SystemTipsMgr.LoadLoadingTip();
        SystemTipsMgr.LoadInformationTip();
        SystemTipsMgr.LoadSysIntroTip();

        // The visitor is given WriteLogDelegate, whose body is empty, so its log output is
        // dropped.
        StaticDataVisitor.Instance.Init(WriteLogDelegate);

        GlobalFunc.LoadStaticBytes("item.bytes", typeof(ItemStaticData), typeof(AccessoryAnimaStaticData),
            typeof(SpecialItemResStaticData), typeof(ItemAutoDownloadStaticData), typeof(HandEffectStaticData));
        GlobalFunc.LoadStaticBytes("tradequipexconf.bytes", typeof(TradEquipExStaticData));
        GlobalFunc.LoadStaticBytes("tradequipmodifyconf.bytes", typeof(TradEquipModifyConf));
        GlobalFunc.LoadStaticBytes("location.bytes", typeof(LocationStaticData));
        GlobalFunc.LoadStaticBytes("level.bytes", typeof(LevelStaticData), typeof(LevelUpRewardConf));
        GlobalFunc.LoadStaticBytes("music.bytes", typeof(MusicStaticData));
        // Placed after music.bytes so the random list is built from the loaded music table.
        MusicData.GenerateMusicRankdomList();
        GlobalFunc.LoadStaticBytes("buff.bytes", typeof(BuffStaticData));
        GlobalFunc.LoadStaticBytes("totalonlinegift.bytes", typeof(TotalOnlineGiftConf));
        GlobalFunc.LoadStaticBytes("consumptionrecommendconf.bytes", typeof(ConsumptionRecommendConf));
        GlobalFunc.LoadStaticBytes("shoppingstreet.bytes", typeof(ShoppingStreetConf));
        GlobalFunc.LoadStaticBytes("chat.bytes", typeof(ChatEmotionStaticData), typeof(NormalChatStaticData));
        GlobalFunc.LoadStaticBytes("rolename.bytes", typeof(FamilyName), typeof(MaleName), typeof(FemaleName), typeof(SymbolName));
        GlobalFunc.LoadStaticBytes("social.bytes", typeof(SocialCallStaticData), typeof(SocialCallRelationStaticData));
        GlobalFunc.LoadStaticBytes("vip.bytes", typeof(VIPStaticData), typeof(SpecialFairy));
        GlobalFunc.LoadStaticBytes("recharge.bytes", typeof(RechargeStaticData));
        GlobalFunc.LoadStaticBytes("quickbuygoods.bytes", typeof(QuickGoods));
        GlobalFunc.LoadStaticBytes("guildbossbossrewardconf.bytes", typeof(GuildBossBossRewardConf));
        GlobalFunc.LoadStaticBytes("guildbossbuyfighttimesconf.bytes", typeof(GuildBossBuyFightTimesConf));
        GlobalFunc.LoadStaticBytes("guildbossfightphaseconf.bytes", typeof(GuildBossFightPhaseConf));
        GlobalFunc.LoadStaticBytes("guildbossfragmentexchangedconf.bytes", typeof(GuildBossFragmentExchangedConf));
        GlobalFunc.LoadStaticBytes("guildbossgroupscountconf.bytes", typeof(GuildBossGroupScountConf));
        GlobalFunc.LoadStaticBytes("guildbossplayerscountlevelconf.bytes", typeof(GuildBossPlayerScountLevelConf));
        GlobalFunc.LoadStaticBytes("guildbossplayerscountrewardconf.bytes", typeof(GuildBossPlayerScountRewardConf));
        GlobalFunc.LoadStaticBytes("guildbossscountphaseconf.bytes", typeof(GuildBossScountPhaseConf));
        GlobalFunc.LoadStaticBytes("guildbossstageconf.bytes", typeof(GuildBossStageConf));
        GlobalFunc.LoadStaticBytes("guildbossstagedamagerewardconf.bytes", typeof(GuildBossStageDamageRewardConf));
        GlobalFunc.LoadStaticBytes("guildbossselectphaseconf.bytes", typeof(GuildBossSelectPhaseConf));
        GlobalFunc.LoadStaticBytes("bossmusicbpmconf.bytes", typeof(BossMusicBpmConf));
        GlobalFunc.LoadStaticBytes("bossmodedifficultyconf.bytes", typeof(BossModeDifficultyConf));
        GlobalFunc.LoadStaticBytes("exhibitsysmodule.bytes", typeof(CostumeOrnament), typeof(Boutique));
        GlobalFunc.LoadStaticBytes("medalconf.bytes", typeof(MedalConf));
        GlobalFunc.LoadStaticBytes("achievemententry.bytes", typeof(AchievementEntry));
        GlobalFunc.LoadStaticBytes("wedding.bytes", typeof(WeddingRedEnvelopeStaticData), typeof(WeddingBlessingStaticData), typeof(XinDongLoudSpeakerStaticData));
        GlobalFunc.LoadStaticBytes("dancemodulestaticdata.bytes", typeof(DanceModuleData));
        GlobalFunc.LoadStaticBytes("produceitemconf.bytes", typeof(ProduceItemConf));
        GlobalFunc.LoadStaticBytes("producetypeconf.bytes", typeof(ProduceTypeConf));
        GlobalFunc.LoadStaticBytes("jewelconf.bytes", typeof(JewelConf));
        BuildData.Instance.LoadHalosData();
        GlobalFunc.LoadStaticBytes("oppocheatstaticdata.bytes", typeof(LanbetecCheatStaticData));
        GlobalFunc.LoadStaticBytes("loverdate.bytes", typeof(LoverDateQuestConf), typeof(LoverDateExchangeConf), typeof(LoverDateSuitConf));
        GlobalFunc.LoadStaticBytes("privilege.bytes", typeof(VipPrivilegeConf));
        GlobalFunc.LoadStaticBytes("jeweldropconf.bytes", typeof(JewelDropConf));
        GlobalFunc.LoadStaticBytes("halosgorgeousconf.bytes", typeof(HalosGorgeousConf));
        GlobalFunc.LoadStaticBytes("brushesdropconf.bytes", typeof(BrushesDropConf));
        GlobalFunc.LoadStaticBytes("systemonoff.bytes", typeof(SystemOnOffStaticData));
        SystemOnOffData.InitDate();
        GlobalFunc.LoadStaticBytes("party.bytes", typeof(PartySceneEntry), typeof(SceneFacilityEntry), typeof(SceneEntitySpawnEntry), typeof(BarbecueMenuEntry), typeof(BarbecueTypeEntry),
            typeof(SceneActivityLevelEntry), typeof(SceneSocialExpLevelEntry), typeof(PartyFireworksEntry), typeof(PartyFireworksOpenEntry), typeof(PartyStarBeachEntry),
            typeof(PartyItemEntry), typeof(SceneNPCEntry), typeof(PartyBarbecueConventionEntry), typeof(EmotionAnimationEntry), typeof(PartyBuffEntry));
        GlobalFunc.LoadStaticBytes("drama.bytes", typeof(DramaStageEntry), typeof(DramaCampEntry), typeof(DramaEntry), typeof(DramaQuestEntry), typeof(DramaBuyThewTimesEntry)
            , typeof(DramaBossConf), typeof(DramaDialoguesConf), typeof(DramaStarEntry), typeof(DramaFriendShipLevelEntry));
        DramaLogic.Instance.InitDramaStaticData();
        DramaQuestLogic.Instance.InitDramaQuestStaticData();
        GlobalFunc.LoadStaticBytes("scene.bytes", typeof(SceneStaticData));
        SceneLogic.Instance.InitSceneData();
        GlobalFunc.LoadStaticBytes("indiana.bytes", typeof(IndianaItemEntry), typeof(IndianaProbalilityRevise));
        // 漫画
        GlobalFunc.LoadStaticBytes("manulconf.bytes", typeof(ManulConf));
        GlobalFunc.LoadStaticBytes("manulentranceiconconf.bytes", typeof(ManulEntranceIconConf));
        GlobalFunc.LoadStaticBytes("manulexchangeconf.bytes", typeof(ManulExchangeConf));
        GlobalFunc.LoadStaticBytes("manullevelconf.bytes", typeof(ManulLevelConf));
        GlobalFunc.LoadStaticBytes("manulpointsrewardconf.bytes", typeof(ManulPointsRewardConf));
        GlobalFunc.LoadStaticBytes("manulexchangequesttemplate.bytes", typeof(ManulExchangeQuestTemplate));
        GlobalFunc.LoadStaticBytes("manulquestchainconf.bytes", typeof(ManulQuestChainConf));
        GlobalFunc.LoadStaticBytes("manulquestchaintemplate.bytes", typeof(ManulQuestChainTemplate));
        GlobalFunc.LoadStaticBytes("manulquestchainsartreward.bytes", typeof(ManulQuestChainSartReward));
        ManualLogic.Instance.InitManualStaticData();
        GlobalFunc.LoadStaticBytes("headframestaticdata.bytes", typeof(HeadFrameStaticData));
        GlobalFunc.LoadStaticBytes("packageitempreviewstaticdata.bytes", typeof(PackageItemPreviewStaticData));

        // Of these directory calls, only this one passes true as the second argument.
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoStrangeFaceMidDir, true); // 不要删除
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir, false);
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoProfileDir, false);
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_StrangePhotoWallDir, false);
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir, false);
        PhotoFtpLoader.ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PersonalPhotoWallDir, false);
    }

    /// <summary>
    /// Accepts the visitor's format and arguments and discards them.
    /// </summary>
    private void WriteLogDelegate(string format, params object[] args)
    {
    }

    /// <summary>
    /// The two reserved IDs for connect and disconnect are handled here first. Every message,
    /// including those two, is still passed to NetMsgDispatcher afterwards. A message with a null
    /// body is logged as an error but is dispatched anyway.
    /// </summary>
    private void ProcessNetMsg()
    {
        Protocol protocol = ClientNet.GetMessage();
        if (protocol != null)
        {
            if (protocol.GetID() == ProtoIDReserve.CMD_SERVER_CONNECTED)
            {//连接服务器成功
                ServerConnected message = (ServerConnected)protocol.GetBody();
                OnServerConnected(message.success);
            }
            else if (protocol.GetID() == ProtoIDReserve.CMD_SERVER_DISCONNECTED)
            {
                OnServerDisconnected();
            }

            if (protocol.GetBody() != null)
            {
                GlobalFunc.Log(DateTime.Now + "------Recv------" + protocol.GetBody().GetType());//打印网络消息
            }
            else
            {
                GlobalFunc.LogError("netProtocol error: " + protocol.GetID());
            }

            NetMsgDispatcher.DispatchNetMsg(protocol);
        }
    }

    /// <summary>
    /// On success, login preparation starts. On failure, the loading object is hidden, an OK tip
    /// box reports the disconnect and the failure is logged.
    /// </summary>
    private void OnServerConnected(bool bConnected)
    {
        if (bConnected)
        {
            LoginLogic.loginLogic.HasConnectedServer = true;
            PrepareLogin();
        }
        else
        {
            LoginLogic.loginLogic.HasConnectedServer = false;
            EventManager.BroadcastL2UEvent<bool>("L2U_Login_HandleLoadingGameObject", false, MessengerMode.DONT_REQUIRE_LISTENER);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Error_ServerDisconnected"), string.Empty, null, false));
            GlobalFunc.LogError("========= server connect failed =========");
        }
    }

    /// <summary>
    /// Also passed as the confirm callback of the network-anomaly dialog. timeScale is restored
    /// here because OnServerDisconnected sets it to 0. Coroutines are stopped first so an earlier
    /// OnShowSelectServer or ReStartGame cannot keep running, and the new ReStartGame is started
    /// after the stop.
    /// </summary>
    public void LogoutGame()
    {
        Time.timeScale = 1.0f;
        StopAllCoroutines();
        UIManager.uimanager.StopAllCoroutines();

        StartCoroutine(ReStartGame());
    }

    /// <summary>
    /// Teardown runs in this order: show the start background, re-register callbacks, clear the
    /// logic, music, UI, guide and player state, then load EmptyScene. Only after that scene is
    /// done are ReAwake and server selection run again.
    /// </summary>
    IEnumerator ReStartGame()
    {
        if (m_StartBGCanvas != null)
        {
            m_StartBGCanvas.gameObject.SetActive(true);
        }
        PCommonLogic.InitMessageCallBack();

        // If a third-party login already supplied account data, the select-server buttons are
        // shown again without a new platform login.
        if (m_AccountData != null)
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_Third_ShowSelectServerBtns", true, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);

        LogicManager.logicmanager.OnPlayerLogout();
        BgMusicManager.Instance.ClearData();
        CommonUI.Instance.AllFree();
        UIManager.DestroyAllUI();
        UIManager.uimanager.ClearRelation();
        CommonUI.Instance.ClearUIDatas();
        GuideData.Instance.ClearData();

        OSSPhotoLoader.s_MyHeadStr = null;

        if (GamePlayer.MainPlayer != null)
        {
            Destroy(GamePlayer.MainPlayer.gameObject);
        }

        // Loading EmptyScene unloads the current scene, while objects passed to DontDestroyOnLoad,
        // this one and the start canvas, survive. If the call returns null, the error is logged
        // and the restart still goes on.
        AsyncOperation asyncOp = Application.LoadLevelAsync("EmptyScene");
        if (asyncOp != null)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GlobalFunc.LogError("Empty scene load error");
        }

        LogicManager.logicmanager.ReAwake();
        StartCoroutine(OnShowSelectServer());
    }

    /// <summary>
    /// There are three cases. After a deliberate third-party logout or a failed server entry, only
    /// the matching flag is cleared. Any other disconnect pauses the game, stops the heartbeat and
    /// music, removes the SDK callbacks, and shows a dialog whose confirm runs LogoutGame. In every
    /// case the loading object is hidden at the end.
    /// </summary>
    private void OnServerDisconnected()
    {
        CommonUI.Instance.NetWaitControl.StopWaiting();
        CommonUI.Instance.LoadingControl.HideViolently();

        LoginLogic.loginLogic.HasConnectedServer = false;

        if (LoginLogic.loginLogic.IsThirdLogouting)
        {
            GlobalFunc.LogError("========= logout =========");
            LoginLogic.loginLogic.IsThirdLogouting = false;
        }
        else if (LoginLogic.loginLogic.IsEnterServerFailed)
        {
            LoginLogic.loginLogic.IsEnterServerFailed = false;
        }
        else
        {
            GlobalFunc.LogError("========= server disconnect =========");
            // With timeScale at 0, Time.deltaTime is 0. The OSS throttle and the rush countdown in
            // Update therefore stop until LogoutGame sets the scale back to 1.
            Time.timeScale = 0.0f;
            // 停止心跳包
            ClientHeartManager.Instance.StopHeart();
            BgMusicManager.Instance.ClearData();
            MatchLogic.matchlogic.ReleaseMatchMusic();
            // 移除第三方SDK监听
            RemoveThirdListerner();
            
            CommonUI.Instance.GameExitControl.ShowYesBox(SystemTips.GetTipsContent("NetworkAnomaly"), LogoutGame);
        }

        EventManager.BroadcastL2UEvent<bool>("L2U_Login_HandleLoadingGameObject", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void RemoveThirdListerner()
    {
        PCommonLogic.RemoveAllMessageCallback();
    }

    /// <summary>
    /// Every log entry goes to the log file. Only Error and Exception entries also reach the debug
    /// panel, and only when that panel exists.
    /// </summary>
    private void LogHandler(string strLogInfo, string stackTrace, LogType eLogType)
    {
        if (m_DebugPanel != null)
        {
            if (eLogType == LogType.Error || eLogType == LogType.Exception)
            {
                m_DebugPanel.ReceiveLog(strLogInfo);
            }
        }

        LogFileHandler.RecordLog(strLogInfo, stackTrace, eLogType);
    }

    /// <summary>
    /// The internal platform just opens the login window, with UI_SelectServer as its third
    /// argument. Every other platform needs m_AccountData from OnThirdLogin. Missing keys leave
    /// empty strings, and a value that is not a string becomes null through the as cast.
    /// </summary>
    private void PrepareLogin()
    {
        if (!LoginLogic.loginLogic.InitMainGame)
        {            
            InitMainGame();
            LoginLogic.loginLogic.InitMainGame = true;
        }

        if (PCommonLogic.PlatformID == EPID.Internal)
        {
            UIManager.ShowUISync(EWndID.UI_Login, null, EWndID.UI_SelectServer);
        }
        else
        {
            PPhoneInfo phoneInfo = LoginLogic.loginLogic.PhoneInfo;
            // 个平台的账号信息
            if (m_AccountData != null)
            {
                string userId = string.Empty;
                string token = string.Empty;
                string gameId = string.Empty;
                string uId = string.Empty;

                if (m_AccountData.ContainsKey("userid"))
                {
                    userId = m_AccountData["userid"] as string;
                    m_UserId = userId;
                }
                if (m_AccountData.ContainsKey("vtoken"))
                {
                    token = m_AccountData["vtoken"] as string;
                    m_Vtoken = token;
                }
                if (m_AccountData.ContainsKey("gameid"))
                {
                    gameId = m_AccountData["gameid"] as string;
                }

                if (m_AccountData.ContainsKey("keymd5"))
                {
                    uId = m_AccountData["keymd5"] as string; //An optional field
                }

                UserLoginReq loginMsgBody = new UserLoginReq();
                loginMsgBody.platformType = (ushort)PCommonLogic.PlatformID;
                loginMsgBody.os = PCommonLogic.CurDeviceOS;
                loginMsgBody.puid = userId;
                loginMsgBody.ChannelName = (phoneInfo != null) ?phoneInfo.ChannelName : string.Empty;
                Debug.LogError(loginMsgBody.ChannelName);
                loginMsgBody.PhoneModelName = (phoneInfo != null) ? phoneInfo.PhoneModelName : string.Empty;
                // The listed platform IDs send five comma-separated fields: app ID, app secret,
                // vtoken, userid and keymd5. Other platforms send four, ending with gameid. For
                // example, with app ID A, secret S, token t, userId u and no keymd5, the first
                // form gives "A,S,t,u," with an empty last field.
                if (PCommonLogic.PlatformID == EPID.MOMO || PCommonLogic.PlatformID == EPID.INDONESIA || PCommonLogic.PlatformID == EPID.INDONESIAUC || PCommonLogic.PlatformID == EPID.INDONESIABAIDU
                    || PCommonLogic.PlatformID == EPID.VELRETO_INDO)
                {
                    loginMsgBody.token = m_AppID + "," + m_AppSecret + "," + token + "," + userId+","+ uId;
                }
                else
                {
                    loginMsgBody.token = m_AppID + "," + m_AppSecret + "," + token + "," + gameId;
                }

                // The wait indicator is tied to the login response ID. The enter-world message is
                // sent right after the login request without waiting for that response.
                ClientNet.SendMessage(loginMsgBody);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_LOGIN_USERLOGIN_RSP);
                PCommonLogic.SendEnterWorldMessage();
            }
            else
            {
                GlobalFunc.LogError("m_AccountData is null");
            }
        }
    }

    /// <summary>
    /// The exit-world message is sent before the connection is closed, so it still goes out on the
    /// open connection.
    /// </summary>
    void OnApplicationQuit()
    {
        PCommonLogic.SendExitWorldMessage();
        ClientNet.DisconnectServer();

    }

    /// <summary>
    /// The debug panel component is added only when SystemSetting.ShowPanel is set. The log file is
    /// always initialised, with SystemSetting.ShowDebug passed along.
    /// </summary>
    void RedirectionLog()
    {
        if (SystemSetting.ShowPanel)
        {
            m_DebugPanel = gameObject.AddComponent<DebugPanel>();
        }
        LogFileHandler.InitLogFile(GlobalDefine.s_LogDir, SystemSetting.ShowDebug);
    }

    /// <summary>
    /// Only a JSON object, which decodes to a Hashtable, is accepted. Any other JSON value is
    /// logged as an error and leaves the previous account data in place. On success, open tip boxes
    /// are hidden, the account data is replaced and the UI is told to show the server buttons.
    /// </summary>
    private void OnThirdLogin(string data)
    {
        object dataDecode = MiniJSON.jsonDecode(data);
        Hashtable ht = null;
        if (dataDecode is Hashtable)
        {
            ht = dataDecode as Hashtable;
        }
        
        if (ht != null)
        {

            CommonUI.Instance.TipsBox.HideAllTipsBox(true);
            m_AccountData = ht;
            EventManager.BroadcastU2UEvent<bool>("U2U_Third_ShowSelectServerBtns", true, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            GlobalFunc.LogError("have not get info from third login");
        }
    }

    /// <summary>
    /// Nested routines are driven by calling MoveNext directly and yielding null, so each inner
    /// step takes exactly one frame whatever that step yields. UI resources are prepared only the
    /// first time, tracked by IsUIResPrepared. Without account data, the platform login is started
    /// through SendLoginMessage.
    /// </summary>
    IEnumerator OnShowSelectServer()
    {
        IEnumerator enumerator = null;

        if (!LoginLogic.loginLogic.IsUIResPrepared)
        {
            enumerator = PrepareUIResource();
            while (enumerator.MoveNext())
            {
                yield return null;
            }

            LoginLogic.loginLogic.IsUIResPrepared = true;
        }

        enumerator = UIManager.ShowUIAsync(EWndID.UI_SelectServer, null);
        while (enumerator.MoveNext())
        {
            yield return null;
        }

        if (m_StartBGCanvas != null)
        {
            m_StartBGCanvas.gameObject.SetActive(false);
        }

        if (m_AccountData != null)
        {
            EventManager.BroadcastU2UEvent<bool>("U2U_Third_ShowSelectServerBtns", true, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            PCommonLogic.SendLoginMessage();
        }
    }

    /// <summary>
    /// Steps run strictly in order: wait for the shaders, then SceneLoader.PrepareUI, then the
    /// additive UI_Common scene. A null load operation is logged and the routine simply ends.
    /// </summary>
    IEnumerator PrepareUIResource()
    {
        ShaderLoader shaderLoader = ShaderLoader.LoadShader();
        while (!shaderLoader.AssetReady)
        {
            yield return null;
        }

        IEnumerator enumerator = SceneLoader.PrepareUI();
        while (enumerator.MoveNext())
        {
            yield return null;
        }

        AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync("UI_Common");
        if (asyncOp != null)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GlobalFunc.LogError("Stage level load error: UI_Common");
        }
    }

    /// <summary>
    /// Returns null until StartGame has run.
    /// </summary>
    public static GameMain maingame
    {
        get
        {
            return s_MainGame;
        }
    }

    public DebugPanel DebugPanel
    {
        get
        {
            return m_DebugPanel;
        }
    }
}


/// <summary>
/// Keeps one loader per asset path in s_AllAlly. A repeated LoadAlly for a cached path calls
/// AssetInUse on the existing loader instead of creating a new one. ReleaseAlly calls AssetNoUse.
/// When the base class reports the loader useless, it is removed from the cache, so the next
/// LoadAlly for that path creates a new loader.
/// </summary>
public class AllyLoader : AssetLoader
{
    /// <summary>
    /// Holds the texture loaders started for the bundle's listed names. They are released in
    /// OnAssetRelease.
    /// </summary>
    private List<TextureLoader> m_TexLoaders = new List<TextureLoader>();

    private AllyLoader(string strAllyPath)
        :base(strAllyPath)
    {
        
    }

    private static Dictionary<string, AllyLoader> s_AllAlly = new Dictionary<string, AllyLoader>();
    public static AllyLoader LoadAlly(string strAllyPath)
    {
        AllyLoader loader = null;
        if (s_AllAlly.ContainsKey(strAllyPath))
        {
            loader = s_AllAlly[strAllyPath];
            loader.AssetInUse();
        }
        else
        {
            loader = new AllyLoader(strAllyPath);
            s_AllAlly.Add(strAllyPath, loader);
        }
        return loader;
    }

    public void ReleaseAlly()
    {
        AssetNoUse();
    }

    /// <summary>
    /// Reports ready only when every texture loader is ready. An empty list counts as ready.
    /// </summary>
    protected override bool IsPreprocDone()
    {
        bool ready = true;
        for (int i = 0; i < m_TexLoaders.Count; i++)
        {
            ready &= m_TexLoaders[i].AssetReady;
        }
        return ready;
    }

    /// <summary>
    /// Textures are loaded only when the bundle's main asset is a Holder_ArString whose name starts
    /// with "allytex_". Each listed name is lowercased and turned into a path under
    /// s_DecorateMidDir, so "Ring01" becomes "&lt;dir&gt;/ring01.tex".
    /// </summary>
    protected override void OnAssetDownload()
    {
        base.OnAssetDownload();

        //装饰品纹理图加载
        if (m_AssetBundle != null)
        {
            UnityEngine.Object mainAsset = m_AssetBundle.mainAsset;
            Holder_ArString texStrs = mainAsset as Holder_ArString;
            if (texStrs != null && texStrs.name.StartsWith("allytex_"))
            {
                for (int i = 0; i < texStrs.m_szStringContent.Length; i++)
                {
                    string texRes = GlobalDefine.s_DecorateMidDir + "/" + texStrs.m_szStringContent[i].ToLower() + ".tex";
                    TextureLoader loader = TextureLoader.LoadTexture(texRes);
                    m_TexLoaders.Add(loader);
                }
            }
        }
    }

    /// <summary>
    /// Each texture is released from the front of the list until it is empty, before the base
    /// release runs.
    /// </summary>
    protected override void OnAssetRelease()
    {
        while (m_TexLoaders.Count > 0)
        {
            m_TexLoaders[0].ReleaseTexture();
            m_TexLoaders.RemoveAt(0);
        }

        base.OnAssetRelease();
    }

    /// <summary>
    /// Drops this loader from the static cache by its asset path.
    /// </summary>
    protected override void OnLoaderUseless()
    {
        s_AllAlly.Remove(m_strAssetPath);
    }
}
