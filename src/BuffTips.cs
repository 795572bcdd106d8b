/*
 * A popup that can be parented under any transform when shown and goes back to the common UI root
 * when freed. Every ShowUI redraws from BuffData, so BuffData must be set before showing. The name
 * comes from the buff table and the description prefers the server's text. The time line shows
 * either a forever text or the time left.
 */
using System;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup a buff icon opens: the buff's name, description and time left.
/// </summary>
public class BuffTips : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Text m_TimeText;

    private BuffData m_BuffData;

    public BuffData BuffData
    {
        get { return m_BuffData; }
        set { m_BuffData = value; }
    }

    public void AttachTo(Transform parentTran, bool top = false)
    {
        transform.SetParent(parentTran);
        // Being the last sibling draws it over the other children of the new parent.
        if (top)
        {
            transform.SetAsLastSibling();
        }
        GlobalFunc.InitialTransform(transform);
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        Refresh();
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void Free()
    {
        Transform commonRootTran = CommonUI.Instance.GetTransform();
        // Reparented only when it has been moved elsewhere, then hidden, so the object is kept for
        // the next show instead of destroyed.
        if (transform.parent != commonRootTran)
        {
            transform.SetParent(commonRootTran);
        }
        HideUI();
    }

    /// <summary>
    /// The description the server sent wins over the table's.
    /// </summary>
    private void Refresh()
    {
        // With no data, the texts keep whatever the last buff wrote.
        if (m_BuffData == null)
            return;
        BuffStaticData staticData = GlobalFunc.GetStaticDataById<BuffStaticData>(m_BuffData.Id);
        m_NameText.text = staticData != null ? staticData.Name : string.Empty;
        m_DescText.text = !string.IsNullOrEmpty(m_BuffData.Desc) ? m_BuffData.Desc : (staticData != null ? staticData.Desc : string.Empty);
        // A timeout at the maximum date means the buff never ends.
        if (GlobalFunc.IsMaxDateTime(m_BuffData.Timeout))
        {
            m_TimeText.text = SystemTips.GetTipsContent("All_Forever");
        }
        else
        {
            int seconds = (int)(m_BuffData.Timeout - DateTime.Now).TotalSeconds;
            // The duration shown is at least 60 seconds. Example: 30 seconds left gives Max(30,
            // 60) = 60, while 150 seconds left gives 150; a past timeout also shows 60.
            m_TimeText.text = GlobalFunc.GetItemDurationStr(Math.Max(seconds, 60));
        }
    }

    public void OnClickClose()
    {
        HideUI();
    }
}
