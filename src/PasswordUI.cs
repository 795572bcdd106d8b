/*
 * Password prompt for joining a dance scene; ShowUI remembers the scene id for the join request.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class PasswordUI : MonoBehaviour
{
    [SerializeField]
    private InputField m_PasswordInput;

    private int m_SceneId;

    public void ShowUI(int sceneId)
    {
        m_SceneId = sceneId;
        gameObject.SetActive(true);
    }

    public void OnClickSubmitPassword()
    {
        // Passwords longer than six characters get a tip instead of a request.
        if (m_PasswordInput.text.Length > 6 )
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong"), string.Empty, null), null);
        }
        else
        {
            SceneLogic.Instance.PlayerJoinSceneReq(ESceneTypeDef.DanceScene, m_SceneId, m_PasswordInput.text,
            (byte)EPositionType.Random);
        }
        // Both paths close the prompt and clear the input and scene id, so the password must be
        // retyped.
        HideUI();
    }

    public void OnClickCancelPassword()
    {
        HideUI();
    }

    private void HideUI()
    {
        m_PasswordInput.text = string.Empty;
        m_SceneId = 0;
        gameObject.SetActive(false);
    }
}
