/*
 * Animates an Image's fillAmount from its value at tween start to a target value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenFill : TweenBase
{
	[SerializeField]
	private float m_ToFill;
	
	private float m_fFromFill;
	
	private Image m_TweenImage;

	public static TweenFill Tween( GameObject targetObj, float toFill,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenFill tween = CreateTween<TweenFill>(targetObj);
		tween.m_ToFill = toFill;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenFill>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		// Spring easing can carry the eased value past the target mid-tween, about 1.05 of the way
		// at half progress.
		m_TweenImage.fillAmount = TweenEase( m_fFromFill, m_ToFill, TweenPercent);
	}
	
	/// <summary>
	/// Returns false when no Image exists, which leaves the tween invalid.
	/// </summary>
	protected override bool PrepareTween()
	{
		m_TweenImage = GetComponent<Image>();
		
		if (m_TweenImage != null)
		{
			m_fFromFill = m_TweenImage.fillAmount;
			return true;
		}
		
		return false;
	}
}
