/*
 * Adds its own hidden AudioSource on Awake for rank feedback; BeatRankSound acts only on ranks
 * strictly between Miss and Max.
 */
using UnityEngine;

public class LyricMatchSound : MonoBehaviour
{
    public void BeatRankSound( EMatchBeatRank eBeatRank )
    {
        if( eBeatRank < EMatchBeatRank.Max && eBeatRank > EMatchBeatRank.Miss )
        {

        }
    }

    private void Awake()
    {
        m_LyricMatchAudio = this.gameObject.AddComponent<AudioSource>();
        // HideAndDontSave keeps the added source out of the hierarchy and out of saved scenes.
        m_LyricMatchAudio.hideFlags = HideFlags.HideAndDontSave;
    }

    [SerializeField]
    private AudioClip                     m_RankClip;
    private AudioSource                   m_LyricMatchAudio;
}
