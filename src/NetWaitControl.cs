/*
 * Network-wait overlay that blocks the UI while the client waits for chosen reply messages.
 * StartWaiting registers handlers for the awaited ids plus the server-disconnect id, and each call
 * replaces any earlier wait. Update fades the overlay in after m_Delay seconds and shows a timeout
 * tip later. A reply ends the wait at once, or, when waitAll is set, only after every awaited id
 * has arrived.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticData;
public class NetWaitControl : UINetBehaviour
{
    #region Field

    [SerializeField]
    private Image m_Mask;

    [SerializeField]
    private GameObject m_Tip;

    [SerializeField]
    private float m_Delay;

    public readonly List<ProtoID> MsgListWaiting = new List<ProtoID>();

    private bool m_bAreaShow;

    private float m_fCountdown;

    private bool m_WaitAll = false;

    #endregion // Field


    #region Method

    private void Awake()
    {
        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (m_bAreaShow)
        {
            // For the first m_Delay seconds the overlay is fully transparent with no tip; after
            // that it darkens and shows the tip.
            m_fCountdown += Time.deltaTime;
            if (m_fCountdown < m_Delay)
            {
                m_Mask.color = new Color(0f, 0f, 0f, 0f);
                m_Tip.SetActive(false);
                gameObject.SetActive(true);
            }
            else if (m_fCountdown >= m_Delay && m_fCountdown <= 30)
            {
                m_Mask.color = new Color(0f, 0f, 0f, 0.67058825f);
                m_Tip.SetActive(true);
                gameObject.SetActive(true);
            }
            else if (m_fCountdown > 20)
            {
                string content = SystemTips.GetTipsContent("All_TimeOut");
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty, null, false), null);
                m_bAreaShow = false;
                m_fCountdown = 0;
                gameObject.SetActive(false);
            }
        }
    }

    #region Public

    public void StartWaiting( ProtoID msgWaiting )
    {
        StartWaiting( new[] { msgWaiting }, false );

        GlobalFunc.Log("wait message: " + msgWaiting.ToString());
    }

    public void StartWaiting( ProtoID[] arMsgWaiting, bool waitAll = false )
    {
        ToWait(arMsgWaiting, waitAll);
    }

    public void StopWaiting()
    {
        NoWait();
    }

    #endregion // Public

    #region Private

    private void ToWait(ProtoID[] arMsgWaiting, bool waitAll)
    {
        m_WaitAll = waitAll;
        // Drops the handlers of any earlier wait before the new ones are attached.
        ClearUIMsgProcesser();
        MsgListWaiting.Clear();
        // With a null array only the previous wait state is cleared, and no overlay is shown.
        if ( arMsgWaiting != null)
        {
            foreach (ProtoID msgWaiting in arMsgWaiting)
            {
                AttachUIMsgProcessor(msgWaiting.ID, OnMsgResponse);
                MsgListWaiting.Add(msgWaiting);
            }

            AttachUIMsgProcessor((ushort)ProtoIDReserve.CMD_SERVER_DISCONNECTED, OnMsgResponse);

            m_bAreaShow = true;
            m_fCountdown = 0f;
            m_Mask.color = new Color(0f, 0f, 0f, 0f);
            m_Tip.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    void NoWait()
    {
        MsgListWaiting.Clear();
        m_bAreaShow = false;
        m_fCountdown = 0f;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// In single mode, any awaited id ends the wait. In wait-all mode each id is crossed off, and
    /// the wait ends when none are left.
    /// </summary>
    void OnMsgResponse(Protocol msg)
    {
        if (MsgListWaiting.Contains(msg.GetID()))
        {
            if (!m_WaitAll)
            {
                NoWait();
                return;
            }
            MsgListWaiting.Remove(msg.GetID());
        }

        if (MsgListWaiting.Count == 0)
        {
            NoWait();
        }
    }

    #endregion // Private

    #endregion // Method
}
