/*
 * AuditionMatchSound
 * 
 * 舞蹈模式中音效接口
 * 
 */


using UnityEngine;
using Protocols;

public class AuditionMatchSound : MonoBehaviour
{
	[SerializeField]
	private AudioClip		m_StepPassClip;
	[SerializeField]
	private AudioClip[]		m_RoundRankClip;
	[SerializeField]
	private AudioClip[]		m_PerfectBonusClip;


	private AudioSource		m_AuMatchAudio;


	private void Awake()
	{
		// The AudioSource is added at runtime and is hidden in the hierarchy, not saved in the
		// editor and not editable. All three methods play through it with PlayOneShot, so clips
		// can overlap.
		m_AuMatchAudio = gameObject.AddComponent<AudioSource>();
		m_AuMatchAudio.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
	}

	/// <summary>
	/// Steps the finish sound.
	/// </summary>
	public void StepFinishSound(bool bPassed)
	{
		// Only a passed step makes a sound, and only while the GameSound setting is on. A failed
		// step plays nothing.
		if (bPassed && PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.GameSound))
			m_AuMatchAudio.PlayOneShot(m_StepPassClip);
	}

	/// <summary>
	/// Rounds the finish sound.
	/// </summary>
	public void RoundFinishSound(EMatchBeatRank eBeatRank)
	{
		// The clip is picked by the rank's integer value, so the array order has to follow
		// EMatchBeatRank.
		if (PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.GameSound))
			m_AuMatchAudio.PlayOneShot(m_RoundRankClip[(int)eBeatRank]);
	}


	/// <summary>
	/// Perfects the bonus sound.
	/// </summary>
	public void PerfectBonusSound(EMatchBeatBonus eBeatBonus)
	{
		if (PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.GameSound))
		{
			// The bonus value is shifted down by one to index the clips. For example, bonus value
			// 1 plays clip 0 and value 3 plays clip 2.
			int count = (int)eBeatBonus - 1;
			m_AuMatchAudio.PlayOneShot(m_PerfectBonusClip[count]);
		}
	}
}
