/*
 * Pops up one rank graphic. The child whose index equals the rank's enum value is shown and the
 * rest are hidden; the object then scales from m_StartScale to one over m_RankDuration before
 * hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatupMatchRank : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_RankTrans;
    [SerializeField]
    private float m_RankDuration;
    [SerializeField]
    private Vector2 m_StartScale;

    public void EnableBeatupRank(EMatchBeatRank eBeatRank)
    {
        transform.localScale = m_StartScale;
        for (int i = 0; i < m_RankTrans.Length; i++)
        {
            if (i == (int)eBeatRank)
            {
                m_RankTrans[i].gameObject.SetActive(true);
            }
            else
            {
                m_RankTrans[i].gameObject.SetActive(false);
            }
        }
        TweenScale.Tween(gameObject, Vector3.one, EaseType.Linear,
            LoopType.None, m_RankDuration, DisableBeatupRank);
        gameObject.SetActive(true);
    }
    public void DisableBeatupRank()
    {
        gameObject.SetActive(false);
    }
}
