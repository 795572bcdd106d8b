/*
 * Shows one stored chat phrase and broadcasts it when clicked. The setter keeps the raw string and
 * displays a trimmed copy, so the broadcast carries the untrimmed value.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NearestChatControl : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    private string m_NearestChatText;

    public string Text
    {
        get
        {
            return this.m_NearestChatText;
        }
        set
        {
            this.m_NearestChatText = value;
            this.m_Text.text = this.m_NearestChatText.Trim();
        }
    }

    public void OnClickNearestChat()
    {
        Messenger<string>.Broadcast("U2U_Chat_ClickNearestChat", this.m_NearestChatText);
    }
}
