/*
 * Collects a room password and sends a join request for a party or wedding scene. OnPrepareShow
 * clears the field and stores the scene id and status. OnJoinWeddingRoomWithPW then validates the
 * text, calls SceneLogic.PlayerJoinSceneReq when it passes, and closes the panel in every case.
 */
using UnityEngine;
using Protocols;
using UnityEngine.UI;

public class PasswordUIControl : MonoBehaviour
{
    [SerializeField]
    private InputField m_InputPassword;

    /// <summary>
    /// Chooses which scene type is sent and whether the stored status is passed on. Any other value
    /// sends ESceneTypeDef.None with status 0.
    /// </summary>
    [SerializeField]
    private RoomType m_RoomType;

    private int m_SceneId;
    private int m_Statues;

    public void OnPrepareShow(int sceneId, int status)
    {
        m_InputPassword.text = string.Empty;
        m_SceneId = sceneId;
        m_Statues = status;
        this.gameObject.SetActive(true);
    }

    public void OnJoinWeddingRoomWithPW()
    {
        int status = 0;
        // Only party rooms pass on the stored status; wedding rooms always send 0.
        if (m_RoomType == RoomType.PartyRoom)
        {
            status = m_Statues;
        }
        else if (m_RoomType == RoomType.WeddingRoom)
        {
            status = 0;
        }

        ESceneTypeDef sceneType = ESceneTypeDef.None;
        if (m_RoomType == RoomType.PartyRoom)
        {
            sceneType = ESceneTypeDef.PartyScene;
        }
        else if (m_RoomType == RoomType.WeddingRoom)
        {
            sceneType = ESceneTypeDef.WeddingScene;
        }

        // An empty field joins with an empty password. A non-empty one must be digits only and at
        // most 6 characters: "1234567" shows the too-long tip and "12a" the invalid tip, and
        // neither sends a request.
        if (m_InputPassword.text.Length != 0)
        {
            if(GlobalFunc.IsNumStr(m_InputPassword.text))
            {
                if(m_InputPassword.text.Length <= 6)
                {
                    SceneLogic.Instance.PlayerJoinSceneReq(sceneType, m_SceneId, m_InputPassword.text, status);
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong"), string.Empty, null, false), null);
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdInvalid"), string.Empty, null, false), null);
            }
        }
        else
            SceneLogic.Instance.PlayerJoinSceneReq(sceneType, m_SceneId, m_InputPassword.text, status);

        this.gameObject.SetActive(false);
    }

    public void OnCancelJoinWeddingRoom()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing the field on disable means a closed panel keeps no typed password.
    /// </summary>
    void OnDisable()
    {
        m_InputPassword.text = string.Empty;
    }
}
