using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A voice message in a chat bubble: its length, an unread point and the playing mark; a click
/// plays it (or stops it while it plays) and marks it heard.
/// </summary>
public class VoiceItem : MonoBehaviour
{
    [SerializeField]
    private Text m_SecondsText;
    [SerializeField]
    private GameObject m_UnreadPoint;
    [SerializeField]
    private GameObject m_PlayingMark;

    private bool m_IsPlaying;

    public string VoiceUrl { get; private set; }

    public bool IsPlaying
    {
        get { return m_IsPlaying; }
        set
        {
            m_IsPlaying = value;
            m_PlayingMark.SetActive(value);
        }
    }

    public bool Unread
    {
        set { m_UnreadPoint.SetActive(value); }
    }

    private void OnEnable()
    {
        Messenger<string>.AddListener("U2U_Chat_PlayVoiceEnd", OnPlayVoiceEnd);
    }

    private void OnDisable()
    {
        Messenger<string>.RemoveListener("U2U_Chat_PlayVoiceEnd", OnPlayVoiceEnd);
    }

    public void RefreshUI(ChatInfo info, float lineWidth)
    {
        VoiceUrl = info.VoiceUrl;
        m_SecondsText.text = info.VoiceSeconds + "\"";
    }

    public void OnClickVoice()
    {
        if (IsPlaying)
        {
            ChatLogic.Instance.StopVoice();
            return;
        }
        ChatLogic.Instance.StopVoice();
        ChatLogic.Instance.CurPlayingVoiceUrl = VoiceUrl;
        ChatLogic.Instance.AddReadedVoice(VoiceUrl);
        PSpeechLogic.PlaySpeech(VoiceUrl);
        IsPlaying = true;
        Unread = false;
    }

    private void OnPlayVoiceEnd(string url)
    {
        if (url == VoiceUrl)
            IsPlaying = false;
    }
}
