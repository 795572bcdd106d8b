/*
 * Fills one row from a ChallengeRecord and keeps that record, so the detail button can pass it
 * back to the callback the stage view supplied to InitItem.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One challenge of a stage's record list: attacker against defender with their marks and the
/// time; the detail button hands the record back to the stage view.
/// </summary>
public class GBBattleRecordItem : MonoBehaviour
{
    [SerializeField]
    private Text m_AttackerName;
    [SerializeField]
    private Text m_DefenderName;
    [SerializeField]
    private Text m_AttackerMark;
    [SerializeField]
    private Text m_DefenderMark;
    [SerializeField]
    private Text m_Time;
    [SerializeField]
    private GameObject m_WinMark;

    private ChallengeRecord m_Record;
    private Action<ChallengeRecord> m_DetailAction;

    public void InitItem(ChallengeRecord record, Action<ChallengeRecord> detailAction)
    {
        m_Record = record;
        m_DetailAction = detailAction;
        m_AttackerName.text = record.attacker.playerInfo.name;
        // A record can lack a defender or its player info; the name then shows empty instead of
        // throwing.
        m_DefenderName.text = record.defender == null || record.defender.playerInfo == null ? string.Empty : record.defender.playerInfo.name;
        m_AttackerMark.text = record.attacker.mark.ToString();
        // The mark needs only the defender, not its player info.
        m_DefenderMark.text = record.defender == null ? string.Empty : record.defender.mark.ToString();
        m_Time.text = record.challengeTime.ToString("MM/dd HH:mm");
        // Any positive winOrLose shows the win mark; zero or below hides it.
        m_WinMark.SetActive(record.winOrLose > 0);
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickDetail()
    {
        // Before InitItem sets a callback, a click does nothing.
        if (m_DetailAction != null)
            m_DetailAction(m_Record);
    }
}
