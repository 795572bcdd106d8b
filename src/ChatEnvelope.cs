using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A red envelope inside a chat line: shows its wishes; a click opens the envelope in the dance
/// group's envelope view.
/// </summary>
public class ChatEnvelope : MonoBehaviour
{
    [SerializeField]
    private Text m_Wishes;

    private int m_EnvelopeId;

    public void Init(string wishes, int envelopeId)
    {
        m_Wishes.text = wishes;
        m_EnvelopeId = envelopeId;
    }

    public void OnClick()
    {
        EventManager.BroadcastU2UEvent("U2U_Guild_OnShowEnveopeView", true, m_EnvelopeId, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
