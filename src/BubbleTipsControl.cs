using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short messages that pop up one after another, each for a few seconds.
/// </summary>
public class BubbleTipsControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Bubble;
    [SerializeField]
    private Text m_BubbleText;

    /// <summary>
    /// Seconds each message stays.
    /// </summary>
    private const float SHOW_TIME = 2f;

    private readonly Queue<string> m_Waiting = new Queue<string>();
    private string m_Current = null;
    private float m_LeftTime = 0f;

    /// <summary>
    /// Queues a message; with ignoreSame, a message already shown or waiting is not queued again.
    /// </summary>
    public void Push(string content, bool ignoreSame = true)
    {
        if (string.IsNullOrEmpty(content))
            return;
        if (ignoreSame && (content == m_Current || m_Waiting.Contains(content)))
            return;
        m_Waiting.Enqueue(content);
        if (m_Current == null)
            ShowNext();
    }

    public void ClearAllTips()
    {
        m_Waiting.Clear();
        m_Current = null;
        m_Bubble.SetActive(false);
    }

    private void ShowNext()
    {
        if (m_Waiting.Count == 0)
        {
            m_Current = null;
            m_Bubble.SetActive(false);
            return;
        }
        m_Current = m_Waiting.Dequeue();
        m_BubbleText.text = m_Current;
        m_LeftTime = SHOW_TIME;
        m_Bubble.SetActive(true);
    }

    void Update()
    {
        if (m_Current == null)
            return;
        m_LeftTime -= Time.deltaTime;
        if (m_LeftTime <= 0f)
            ShowNext();
    }
}
