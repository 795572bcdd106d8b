/*
 * Displays the trimmed text of one static normal chat entry. RefreshData must run before a click,
 * since OnClickNormalChat broadcasts that entry's untrimmed text.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NormalChatControl : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    private StaticData.NormalChatStaticData m_NormalChatSD;

    public void RefreshData(StaticData.NormalChatStaticData data)
    {
        this.m_NormalChatSD = data;
        this.m_Text.text = this.m_NormalChatSD.Text.Trim();
    }

    public void OnClickNormalChat()
    {
        Messenger<string>.Broadcast("U2U_Chat_ClickNormalChat", this.m_NormalChatSD.Text);
    }
}
