/*
 * Gives its object an AudioSource at Awake, flagged HideAndDontSave so it is neither shown in the
 * hierarchy nor saved with the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatupMatchSound : MonoBehaviour
{
    [SerializeField]
    AudioClip m_RankClip;

    AudioSource m_BeatupMatchAudio;
    private void Awake()
    {
        m_BeatupMatchAudio = gameObject.AddComponent<AudioSource>();
        m_BeatupMatchAudio.hideFlags = HideFlags.HideAndDontSave;
    }

    public void BeatRankSound(EMatchBeatRank eBeatRank)
    {
        if (eBeatRank < EMatchBeatRank.Max && eBeatRank > EMatchBeatRank.Miss)
        {
        }
    }
}
