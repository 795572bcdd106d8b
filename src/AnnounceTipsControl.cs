/*
 * Queues announcements and shows them one at a time in a single bar. Push puts a new emergency
 * after the emergencies already waiting but before every other kind, and starts showing at once
 * when the bar is idle. ShowNext takes the head of the queue and resets the timer, or hides the
 * bar when the queue is empty. Update counts that timer down each frame. Skipping, clearing a type
 * and the timer running out all go through ShowNext, so the next waiting entry follows straight
 * away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The announcement bar: server announcements and room reminders run one at a time, emergencies
/// before the others.
/// </summary>
public class AnnounceTipsControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Bar;
    [SerializeField]
    private Text m_AnnounceText;

    /// <summary>
    /// Seconds an announcement stays.
    /// </summary>
    private const float SHOW_TIME = 8f;

    private struct Announce
    {
        public EAnnounceType Type;
        public string Message;
    }

    private readonly List<Announce> m_Waiting = new List<Announce>();
    /// <summary>
    /// Null means the bar is idle. Push reads it to decide whether to start showing, and Update
    /// reads it to decide whether to tick.
    /// </summary>
    private Announce? m_Current = null;
    private float m_LeftTime = 0f;
    private Camera m_UiCamera = null;

    public Camera UiCamera
    {
        get { return m_UiCamera; }
        set { m_UiCamera = value; }
    }

    public void Push(EAnnounceType type, string message)
    {
        Announce announce = new Announce { Type = type, Message = message };
        if (type == EAnnounceType.Emergency)
        {
            // Example: with [E1, N1, N2] waiting, a new E2 goes to index 1, giving [E1, E2, N1,
            // N2]. With only emergencies waiting, FindIndex gives -1 and the new one goes at the
            // end.
            int idx = m_Waiting.FindIndex(a => a.Type != EAnnounceType.Emergency);
            m_Waiting.Insert(idx < 0 ? m_Waiting.Count : idx, announce);
        }
        else
        {
            m_Waiting.Add(announce);
        }
        // Starts showing only when idle; otherwise the new entry waits its turn without cutting
        // off the one on screen.
        if (m_Current == null)
            ShowNext();
    }

    public void HideCurTips()
    {
        // Moves straight to the next waiting entry, or hides the bar if none is left.
        ShowNext();
    }

    /// <summary>
    /// Drops the announcements of one type, the one showing included.
    /// </summary>
    public void ClearTips(EAnnounceType type)
    {
        m_Waiting.RemoveAll(a => a.Type == type);
        if (m_Current.HasValue && m_Current.Value.Type == type)
            ShowNext();
    }

    public void ClearAllTips()
    {
        m_Waiting.Clear();
        m_Current = null;
        m_Bar.SetActive(false);
    }

    /// <summary>
    /// Over everything, for scenes whose own camera covers the UI camera.
    /// </summary>
    public void ChangeRenderModeToOverlay()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
    }

    public void ResetRenderMode()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // Assigns whatever UiCamera holds, so it should be set before this is called.
            canvas.worldCamera = m_UiCamera;
        }
    }

    private void ShowNext()
    {
        if (m_Waiting.Count == 0)
        {
            m_Current = null;
            m_Bar.SetActive(false);
            return;
        }
        m_Current = m_Waiting[0];
        m_Waiting.RemoveAt(0);
        m_AnnounceText.text = m_Current.Value.Message;
        m_LeftTime = SHOW_TIME;
        m_Bar.SetActive(true);
    }

    void Update()
    {
        if (m_Current == null)
            return;
        // Time.deltaTime is scaled time, so the game's time scale stretches or shrinks the eight
        // seconds.
        m_LeftTime -= Time.deltaTime;
        if (m_LeftTime <= 0f)
            ShowNext();
    }
}
