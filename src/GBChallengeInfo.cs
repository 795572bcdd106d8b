using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of the guild battle main view: the group's name, score, challenges used and stages
/// held; with no group the panel shows empty.
/// </summary>
public class GBChallengeInfo : MonoBehaviour
{
    [SerializeField]
    private Text m_GroupName;
    [SerializeField]
    private Text m_Score;
    [SerializeField]
    private Text m_ChallengeTimes;
    [SerializeField]
    private Text m_OccupiedCount;
    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private GameObject m_EmptyObj;

    public void ShowView(WarMainUIDGBaseInfo info)
    {
        m_Content.SetActive(info != null);
        m_EmptyObj.SetActive(info == null);
        if (info == null)
            return;
        m_GroupName.text = info.groupName;
        m_Score.text = info.score + "/" + info.maxScore;
        m_ChallengeTimes.text = info.curChallengeTimes + "/" + info.totalChallengeTimes;
        m_OccupiedCount.text = info.occupiedStageCount.ToString();
    }
}
