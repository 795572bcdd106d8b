/*
 * Lets the player capture the current scene and UI into a shareable photo and shows whether
 * sharing this type still earns a reward. On Start it asks the server for the share state of the
 * type set by InitType, so InitType must run before Start. The reply reaches
 * HandlePlayerGetShareTypeStateRsp through the event that ShareLogic rebroadcasts. On a click the
 * photo is captured from the main and UI cameras, and the share type is handed to ShareLogic
 * before the photo share panel opens.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenShotElem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_RewardIcon;

    [SerializeField]
    private GameObject m_LogoGameObject;

    public Button m_Btn;
    private Transform m_RoleCameTLDock;
    private Transform m_RoleCamBRDock;
    /// <summary>
    /// Cameras used for the capture, filled in Start with the main camera and then the UI camera.
    /// </summary>
    private List<Camera> m_SharePhotoCamera = new List<Camera>();
    private EPlayerShareType m_EPShareType;

    public void InitType(EPlayerShareType shareType)
    {
        m_EPShareType = shareType;
    }

    void OnEnable()
    {
        EventManager.AddL2UEventListener<PlayerGetShareTypeStateRsp>("L2U_PlayerGetShareTypeStateRsp", HandlePlayerGetShareTypeStateRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerGetShareTypeStateRsp>("L2U_PlayerGetShareTypeStateRsp", HandlePlayerGetShareTypeStateRsp);
    }


    void Start()
    {
        m_SharePhotoCamera.Add(Camera.main);
        m_SharePhotoCamera.Add(UIManager.GetUICamera());
        m_LogoGameObject.SetActive(false);

        var req = new PlayerGetShareTypeStateReq();
        req.shareType = m_EPShareType;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_SHARETYPE_STATE_RSP);

        // Reward icon stays hidden until the server reply says a reward is available.
        m_RewardIcon.SetActive(false);
    }

    private void HandlePlayerGetShareTypeStateRsp(PlayerGetShareTypeStateRsp rsp)
    {
        m_RewardIcon.SetActive(rsp.canReward);
    }

    public void OnClickCaptureToShareBtn()
    {
        // The logo is active only while CaptureImage runs and is hidden again right after the
        // share panel is requested.
        m_LogoGameObject.SetActive(true);
        CaptureData.CaptureImage(m_SharePhotoCamera);

        // SharePhotoControl.InitPhotoShot reads this value as the type of the photo being shared.
        ShareLogic.Instance.EPShareType = m_EPShareType;
        CommonUI.Instance.ShareControl.ShowUI(null, EShareType.SharePhoto, true);

        m_LogoGameObject.SetActive(false);
    }
}
