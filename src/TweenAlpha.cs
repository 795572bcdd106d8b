/*
 * Fades the alpha of an Image on the target object from its current value to a target, keeping the
 * red, green and blue channels unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : TweenBase
{
	[SerializeField]
	private float m_ToAlpha;

	private float m_fFromAlpha;

	private Image m_TweenImage;

	public static TweenAlpha Tween( GameObject targetObj, float toAlpha,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenAlpha tween = CreateTween<TweenAlpha>(targetObj);
		tween.m_ToAlpha = toAlpha;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenAlpha>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		Color color = m_TweenImage.color;
		color.a = TweenEase( m_fFromAlpha, m_ToAlpha, TweenPercent);
		m_TweenImage.color = color;
	}
	
	/// <summary>
	/// Fails when the object has no Image, leaving the tween invalid so ApplyUpdate is never
	/// reached.
	/// </summary>
	protected override bool PrepareTween()
	{
		m_TweenImage = GetComponent<Image>();
		
		if (m_TweenImage != null)
		{
			m_fFromAlpha = m_TweenImage.color.a;
			return true;
		}
		
		return false;
	}
}
