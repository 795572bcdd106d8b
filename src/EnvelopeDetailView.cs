/*
 * Lists the opened shares of one red envelope in fixed row views. Unopened shares are skipped,
 * unused rows are hidden and the row with the largest amount is marked. EnvelopeId records which
 * envelope is showing.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Who opened a red envelope and how much each took; the largest share is marked as the best.
/// </summary>
public class EnvelopeDetailView : MonoBehaviour
{
    [SerializeField]
    private Text m_RoleName;
    [SerializeField]
    private Text m_Wishes;
    [SerializeField]
    private GameObject m_ExpiredTag;
    [SerializeField]
    private EnvelopeRewardElem[] m_RewardElems;

    public int EnvelopeId { get; private set; }

    public void ShowView(bool expired, RedEnvelopeInfo info)
    {
        EnvelopeId = info.redEnvelopeId;
        gameObject.SetActive(true);
        // The sender line is the sender's dance group job name and name, joined by a dash.
        m_RoleName.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(info.senderjob) + "-" + info.senderName;
        m_Wishes.text = info.message;
        m_ExpiredTag.SetActive(expired);
        int count = 0;
        int bestRow = -1;
        int bestAmount = 0;
        // The loop stops at the row count, so shares beyond it are neither shown nor considered
        // for the best.
        for (int i = 0; i < info.redEnvelopes.Count && count < m_RewardElems.Length; ++i)
        {
            RedEnvelopeState state = info.redEnvelopes[i];
            // Unopened shares have no opener yet.
            if (state.openerId == 0)
                continue;
            m_RewardElems[count].SetVisible(true);
            m_RewardElems[count].Refresh(state);
            // Strictly greater keeps the earlier row on a tie. Example: amounts 5, 9, 9 mark the
            // second row.
            if (bestRow < 0 || state.amount > bestAmount)
            {
                bestRow = count;
                bestAmount = state.amount;
            }
            count++;
        }
        for (int i = count; i < m_RewardElems.Length; ++i)
            m_RewardElems[i].SetVisible(false);
        // When no share has been opened, no row is marked.
        if (bestRow >= 0)
            m_RewardElems[bestRow].ShowBesg();
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
