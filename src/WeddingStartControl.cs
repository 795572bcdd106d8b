/*
 * Runs the HUD window for a wedding in progress. PrepareToShow creates the screenshot-share
 * element under this window once, and through the lazy properties it creates the red-envelope and
 * blessing widgets under UICanvas. It then toggles them by system switches and seeds the blessing
 * and XinDong speaker counts from WeddingRoomLogic. While the window is enabled, blessing,
 * red-envelope and speaker notifications and red-envelope responses are forwarded to those
 * widgets. The quit button appears only after a show-quit event. Quitting sends the player back to
 * the world and requests the wedding lobby.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;


//[添补.结婚]_04.场景-婚礼开始
public class WeddingStartControl : UIWindow
{
    [SerializeField]
    private GameObject m_BtnQuit;
    [SerializeField]
    private GameObject m_ScreenShotPrefab;
    [SerializeField]
    private GameObject m_RedEnvelopePreb;
    [SerializeField]
    private GameObject m_BlessIconPrefab;


    private CaptureScreenShotElem m_CaptureScreenShotToShareElem;
    private RedEnvelopePrefab m_RedEnvelope;
    private BlessIconPrefab m_BlessIcon;

    /// <summary>
    /// Builds the widget on first access and reuses it afterwards; since every handler goes through
    /// this getter, a notification that arrives early still creates it. Anchored position and size
    /// delta are zeroed so the prefab's own anchors decide its placement.
    /// </summary>
    private RedEnvelopePrefab RedEnvelopePrefab
    {
        get
        {
            if (m_RedEnvelope == null)
            {
                GameObject go = Instantiate(m_RedEnvelopePreb);
                Transform t0 = go.transform;
                t0.SetParent(UICanvas.transform);
                t0.localScale = Vector3.one;
                t0.localRotation = Quaternion.identity;

                RectTransform rectTs0 = go.GetComponent<RectTransform>();
                rectTs0.anchoredPosition3D = Vector3.zero;
                rectTs0.sizeDelta = Vector2.zero;

                m_RedEnvelope = go.GetComponent<RedEnvelopePrefab>();
            }
            return m_RedEnvelope;
        }
    }

    /// <summary>
    /// Same lazy pattern as the red-envelope widget, with local position also zeroed.
    /// </summary>
    private BlessIconPrefab BlessIconPrefab
    {
        get
        {
            if (m_BlessIcon == null)
            {
                GameObject go = Instantiate(m_BlessIconPrefab);
                Transform t0 = go.transform;
                t0.SetParent(UICanvas.transform);
                t0.localPosition = Vector3.zero;
                t0.localScale = Vector3.one;
                t0.localRotation = Quaternion.identity;

                RectTransform rectTs0 = go.GetComponent<RectTransform>();
                rectTs0.anchoredPosition3D = Vector3.zero;
                rectTs0.sizeDelta = Vector2.zero;

                m_BlessIcon = go.GetComponent<BlessIconPrefab>();
            }
            return m_BlessIcon;
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform, true);
    }

    protected override void PrepareToShow(object uiData)
    {
        // Created once and kept across shows; it is parented to this window rather than UICanvas,
        // and zero offsets put its edges on its anchors.
        if (m_CaptureScreenShotToShareElem == null)
        {
            m_CaptureScreenShotToShareElem = Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();
            RectTransform rectParant = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            rectParant.SetParent(transform);
            rectParant.localScale = Vector3.one;
            rectParant.anchoredPosition3D = Vector3.zero;
            rectParant.offsetMin = Vector2.zero;
            rectParant.offsetMax = Vector2.zero;
        }
        // Visibility follows the Share switch on every prepare, but InitType runs either way.
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.WedidngStartScene);

        // With the red-envelope switch off, the getter still creates the widget and then hides it.
        if (SystemOnOffData.IsOn(SystemOnOffType.WeddingRedEnvelope))
            RedEnvelopePrefab.InitView();
        else
            RedEnvelopePrefab.gameObject.SetActive(false);

        //祝福
        BlessIconPrefab.RefreshBlessCount(WeddingRoomLogic.Instance.m_BlessValue, WeddingRoomLogic.Instance.m_BlessLevel);
        BlessIconPrefab.RefreshXinDongSpeakerCount(WeddingRoomLogic.Instance.m_XinDongSpeakerNum);

        // The quit button stays hidden until U2U_Wedding_ShowQuitBtn arrives.
        m_BtnQuit.SetActive(false);
    }

    /// <summary>
    /// Each listener added here is removed in OnDoDisable with the same key and handler, so a
    /// disabled window receives no updates.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddU2UEventListener("U2U_Wedding_ShowQuitBtn", OnShowQuitBtn);
        EventManager.AddL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", OnHandleWeddingBlessingValueChangedNtf);
        EventManager.AddL2UEventListener<WeddingSceneRedEnvelopeChangedNtf>("L2U_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", OnHandleWeddingRedEnvelopeChangedNtf);
        EventManager.AddL2UEventListener("L2U_WeddingScene_XinDongLoudSpeakerNumChangedNtf", OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf);

        EventManager.AddL2UEventListener("L2U_WeddingScene_CreateRedEnvelopeRsp", OnHandleCreateRedEncelpoeRsp);
        EventManager.AddL2UEventListener<WeddingGrabRedEnvelopeRsp>("L2U_Wedding_GrabRedEnvelopeRsp", OnHandleWeddingGrabRedEnvelopeRsp);
        
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveU2UEventListener("U2U_Wedding_ShowQuitBtn", OnShowQuitBtn);
        EventManager.RemoveL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", OnHandleWeddingBlessingValueChangedNtf);
        EventManager.RemoveL2UEventListener<WeddingSceneRedEnvelopeChangedNtf>("L2U_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", OnHandleWeddingRedEnvelopeChangedNtf);
        EventManager.RemoveL2UEventListener("L2U_WeddingScene_XinDongLoudSpeakerNumChangedNtf", OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf);

        EventManager.RemoveL2UEventListener("L2U_WeddingScene_CreateRedEnvelopeRsp", OnHandleCreateRedEncelpoeRsp);
        EventManager.RemoveL2UEventListener<WeddingGrabRedEnvelopeRsp>("L2U_Wedding_GrabRedEnvelopeRsp", OnHandleWeddingGrabRedEnvelopeRsp);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.EmotionPopupControl.Free();
    }


    //--------------------------------
    private void OnHandleCreateRedEncelpoeRsp()  
    {
        RedEnvelopePrefab.CreateSuccessAni();
    }

    private void OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf()
    {
        BlessIconPrefab.RefreshXinDongSpeakerCount(WeddingRoomLogic.Instance.m_XinDongSpeakerNum);
    }

    //红包列表的刷新
    private void OnHandleWeddingRedEnvelopeChangedNtf(WeddingSceneRedEnvelopeChangedNtf ntf)
    {
        RedEnvelopePrefab.RefreshView(ntf);
    }

    //祝福值变化
    private void OnHandleWeddingBlessingValueChangedNtf(WeddingSceneBlessingValueChangedNtf ntf)
    {
        // Uses the values carried by the notification, while PrepareToShow reads
        // WeddingRoomLogic's fields instead.
        BlessIconPrefab.RefreshBlessCount(ntf.blessingValue, ntf.blessingLevel);
    }

    //抢红包的回复
    private void OnHandleWeddingGrabRedEnvelopeRsp(WeddingGrabRedEnvelopeRsp rsp)
    {
        RedEnvelopePrefab.OnShowGrabView(rsp);
    }

    private void OnShowQuitBtn()
    {
        m_BtnQuit.SetActive(true);
    }
    //点击离开婚礼
    public void OnQuitWeddingRoom()
    {
        // The coroutine runs on GameMain's object, so it is not stopped when this window closes;
        // by the next line it has only run up to its first yield.
        GameMain.maingame.StartCoroutine(WeddingRoomLogic.Instance.BackToWorld(EWndID.UI_WeddingHall));

        // The location is set to wedding hall before the lobby join request goes out;
        // CoupleDateControl.Quit reads this same field.
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WEDDINGHALL;
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.WeddingLobby, false);
    }
}
