/*
 * A pooled rank popup: EnableLyricRank places it and scales it from m_StartScale to one over
 * m_RankDuration, then DisableLyricRank hides it and returns it to whichever owner registered it.
 */
using UnityEngine;

public class LyricRankElement : MonoBehaviour
{
    public EMatchBeatRank LyricRankType
    {
        get { return m_LyricRank; }
    }

    public void RegisterLyricControl( LyricMatchControl lyricControl )
    {
        m_LyricControl = lyricControl;
    }

    public void RegisterLyricControl(NoviceTeachLyric lyricControl)
    {
        m_NoviceTeachLyric = lyricControl;
    }

	public void EnableLyricRank( Vector3 rankWorldPos )
	{
        this.transform.position = rankWorldPos;
        // m_StartScale is a Vector2, so the starting z scale is 0.
        this.transform.localScale = m_StartScale;
        TweenScale.Tween(this.gameObject, Vector3.one, EaseType.Linear, LoopType.None, m_RankDuration, this.DisableLyricRank);
        this.gameObject.SetActive(true);
	}

	public void DisableLyricRank()
	{
        this.gameObject.SetActive(false);
        // LyricMatchControl takes precedence if both owners were registered; with neither, the
        // popup is only hidden.
        if( m_LyricControl != null )
        {
            m_LyricControl.RecyleLyricRank(this);
        }
        else if( m_NoviceTeachLyric != null )
        {
            m_NoviceTeachLyric.RecyleLyricRank(this);
        }
    }

    [SerializeField]
    private EMatchBeatRank       m_LyricRank;

    [SerializeField]
    private float m_RankDuration;
    [SerializeField]
    private Vector2 m_StartScale;

    private LyricMatchControl   m_LyricControl;
    private NoviceTeachLyric    m_NoviceTeachLyric;
}
