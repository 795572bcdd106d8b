/*
 * Pooled rank popup. EnableOsuRank places it at a world position and tweens its scale from
 * m_StartScale to one over m_RankDuration, with DisableOsuRank as the completion callback.
 * DisableOsuRank hides it and returns it to whichever owner was registered, the match control
 * taking precedence over the tutorial controller. With neither registered, it is only hidden.
 */
using UnityEngine;

public class OsuRankElem : MonoBehaviour
{
    [SerializeField]
    private EMatchBeatRank m_OsuRank;
    [SerializeField]
    private float m_RankDuration;
    [SerializeField]
    private Vector2 m_StartScale;

    private OsuMatchControl m_OsuControl;
    private NoviceTeachOsu m_NoviceTeachOsu;

    public EMatchBeatRank OsuRankType
    {
        get { return m_OsuRank; }
    }

    public void RegisterOsuControl(OsuMatchControl osuControl)
    {
        m_OsuControl = osuControl;
    }

    public void RegisterOsuControl(NoviceTeachOsu osuControl)
    {
        m_NoviceTeachOsu = osuControl;
    }

    public void EnableOsuRank(Vector3 rankWorldPos)
    {
        transform.position = rankWorldPos;
        transform.localScale = m_StartScale;

        TweenScale.Tween(gameObject, Vector3.one,
            EaseType.Linear, LoopType.None, m_RankDuration, DisableOsuRank);
        gameObject.SetActive(true);
    }

    public void DisableOsuRank()
    {
        gameObject.SetActive(false);

        if (m_OsuControl != null)
        {
            m_OsuControl.RecyleOsuRank(this);
        }
        else if (m_NoviceTeachOsu != null)
        {
            m_NoviceTeachOsu.RecyleOsuRank(this);
        }
    }
}
