/*
 * Drives the world map. Each building handler checks m_IsClicked, records a target window and
 * data, and calls FocusCamera. FocusCamera hides the world UI, moves the camera toward that
 * building's stand point over 1 s while a white overlay fades out, and then OnFinish opens the
 * recorded window. Once m_IsClicked is set, further building clicks are ignored. Only ResetCamera
 * and ResetCameraInstant clear it, and OnEnterGameHallInstant sets it. Stand point 0 is the home
 * camera position. Start must run before any of these methods, because they use the cached camera
 * and stand points.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WorldScene : MonoBehaviour
{
    public bool IsClicked
    {
        get
        {
            return m_IsClicked;
        }

        set
        {
            m_IsClicked = value;
        }
    }

    [SerializeField]
    private Image m_BlockingImage;

    [SerializeField]
    private GameObject[] m_HalfBuildings;

    /// <summary>
    /// Set by a building click and cleared by the reset methods. While it is true, every building
    /// handler does nothing.
    /// </summary>
    private bool m_IsClicked = false;
    private EWndID m_ShowWndId;
    /// <summary>
    /// Passed to the window opened in OnFinish. Only the guild lobby sets it to something other
    /// than null.
    /// </summary>
    private object m_data;

    private Camera m_SceneCam;
    private Transform[] m_BuildingTrans;

    /// <summary>
    /// Stand points are read from the first set; index 0 is home and indices 1 to 9 are buildings.
    /// </summary>
    private void Start()
    {
        m_SceneCam = MSceneBehaviour.Current.CurSceneCamera;
        m_BuildingTrans = MSceneBehaviour.Current.StandPlayerPosition[0].m_PlayerPosition;
    }

    private void FocusCamera(int buildingIndex)
    {
        UIManager.HideUI(EWndID.UI_World);

        Vector3 pos1 = m_BuildingTrans[0].position;
        Vector3 pos2 = m_BuildingTrans[buildingIndex].position;
        // The camera moves 20% of the way toward the building. For example, home (0,0,0) and
        // building (10,0,5) give a target of (2,0,1).
        Vector3 tarPos = pos1 + (pos2 - pos1) * 0.2f;

        TweenPosition.Tween(m_SceneCam.gameObject, tarPos, false, EaseType.Linear, LoopType.None, 1, OnFinish);

        m_BlockingImage.gameObject.SetActive(true);
        // The overlay starts fully opaque and fades to zero over 1 s, matching the camera tween.
        m_BlockingImage.color = new Color(1, 1, 1, 1);
        TweenAlpha.Tween(m_BlockingImage.gameObject, 0f, EaseType.Linear, LoopType.None, 1, null);
    }

    private void OnFinish()
    {
        m_BlockingImage.gameObject.SetActive(false);
        UIManager.ShowUISync(m_ShowWndId, m_data, EWndID.UI_World);
    }

    /// <summary>
    /// 服务器控制世界地图建筑是否显示
    /// </summary>
    public void ReFreshBuildingStaus()
    {
        bool serverSettingOpen = ServerSetting.SwitchSetting.WorldMapSetting;
        for (int i = 0; i < m_HalfBuildings.Length; i++)
        {
            m_HalfBuildings[i].SetActive(serverSettingOpen);
        }
    }

    public void ResetCamera(EWndID id = EWndID.UI_World, bool showWorldUi = true)
    {
        // Stored first so that OnResetCameraFinish opens this window after the tween.
        m_ShowWndId = id;

        // Only after a building click does the camera tween home. Otherwise the window is shown at
        // once and the camera is not moved.
        if (m_IsClicked)
        {
            UIManager.HideUI(EWndID.UI_World);
            m_BlockingImage.gameObject.SetActive(false);
            m_data = null;
            m_IsClicked = false;

            if (showWorldUi)
            {
                TweenPosition.Tween(m_SceneCam.gameObject, m_BuildingTrans[0].position, true, EaseType.Linear, LoopType.None, 1, OnResetCameraFinish);
            }
            else {
                // No callback is given here, so no window opens when the camera arrives.
                TweenPosition.Tween(m_SceneCam.gameObject, m_BuildingTrans[0].position, true, EaseType.Linear, LoopType.None, 1);
            }

            m_BlockingImage.gameObject.SetActive(true);
            m_BlockingImage.color = new Color(1, 1, 1, 1);
            TweenAlpha.Tween(m_BlockingImage.gameObject, 0f, EaseType.Linear, LoopType.None, 1, null);
        }
        else
        {
            UIManager.ShowUISync(m_ShowWndId, null);
        }
    }

    /// <summary>
    /// Snaps the camera home and clears the click state at once. It does not change m_ShowWndId.
    /// </summary>
    public void ResetCameraInstant(bool showWorldUi = false)
    {
        if (showWorldUi)
        {
            UIManager.ShowUISync(EWndID.UI_World, null);
        }
        else
        {
            UIManager.HideUI(EWndID.UI_World);
        }

        m_BlockingImage.gameObject.SetActive(false);
        m_data = null;
        m_IsClicked = false;
        m_SceneCam.transform.position = m_BuildingTrans[0].position;
    }

    /// <summary>
    /// Sets m_IsClicked and places the camera directly at building 1's focus point, with no tween
    /// and no OnFinish, so no lobby window is opened here.
    /// </summary>
    public void OnEnterGameHallInstant()
    {
        m_data = null;
        m_IsClicked = true;
        m_BlockingImage.gameObject.SetActive(false);
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby);

        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;

        Vector3 pos1 = m_BuildingTrans[0].position;
        Vector3 pos2 = m_BuildingTrans[1].position;
        Vector3 tarPos = pos1 + (pos2 - pos1) * 0.2f;

        m_SceneCam.transform.position = tarPos;
    }

    private void OnResetCameraFinish()
    {
        UIManager.ShowUISync(m_ShowWndId, null);
    }

    private void OnEnterGameHall()
    {
        if (!m_IsClicked)
        {
            // The behaviour report is sent only when the report switch is on and the guide is at
            // this step.
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
                && GuideData.Instance.CurrentStep == EGuideStep.DanceLobby_ClickLobby)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 58;
                GlobalFunc.SendPlayerBehavious(req);
            }
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_DanceLobby;
            FocusCamera(1);
            // The lobby join request is sent right away, while the camera tween is still running.
            SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby);

            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;
        }
    }

    private void OnEnterDanceGroupLobby()
    {
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = 1;
            m_ShowWndId = EWndID.UI_GuildLobby;
            FocusCamera(2);
        }
    }

    private void OnEnterWeddingHall()
    {
        // The system switch is checked before m_IsClicked, so the unavailable tip shows even while
        // a click is in progress.
        if (!SystemOnOffData.IsOn(SystemOnOffType.Ceremony))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_PartySelect;
            FocusCamera(3);
        }
    }

    private void OnShowRank()
    {
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_Rank;
            // Stand point indices do not follow the order of the handlers: rank uses 5 and the
            // mall uses 4. The highest index used is 9, so at least ten stand points are required.
            FocusCamera(5);
        }
    }

    private void OnEnterMall()
    {
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_MomoMall;
            FocusCamera(4);
        }
    }

    private void OnShowActivityCenter()
    {
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_ActivityCenter;
            FocusCamera(6);

            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
                && GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ClickAC)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 16;
                GlobalFunc.SendPlayerBehavious(req);
            }
        }
    }

    /// <summary>
    /// Like the other private handlers, this has no caller in this class. Unity's SendMessage can
    /// reach it by name.
    /// </summary>
    private void OnShowBuildHall()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.Build))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_BuildHall;
            FocusCamera(8);
        }
    }
    private void OnShowExhibitionHall()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.Exihibition))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_Exhibition;
            FocusCamera(7);
        }
    }

    public void OnShowPlayField()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.Drama))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        if (!m_IsClicked)
        {
            m_IsClicked = true;
            m_data = null;
            m_ShowWndId = EWndID.UI_Drama;
            FocusCamera(9);
        }
    }
}
