/*
 * Blends all four channels of an Image's color from the color it has when the tween starts to a
 * target color.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : TweenBase
{
	[SerializeField]
	private Color m_ToColor = Color.white;
	
	private Color m_FromColor = Color.white;
	
	private Image m_TweenImage;

	public static TweenColor Tween( GameObject targetObj, Color toColor, 
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenColor tween = CreateTween<TweenColor>(targetObj);
		tween.m_ToColor = toColor;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenColor>(targetObj);
	}

	protected override void ApplyUpdate()
	{
		// Every channel is overwritten by the eased value, so the white default never shows.
		Color color = Color.white;
		color.r = TweenEase( m_FromColor.r, m_ToColor.r, TweenPercent);
		color.g = TweenEase( m_FromColor.g, m_ToColor.g, TweenPercent);
		color.b = TweenEase( m_FromColor.b, m_ToColor.b, TweenPercent);
		color.a = TweenEase( m_FromColor.a, m_ToColor.a, TweenPercent);
		m_TweenImage.color = color;
	}
	
	/// <summary>
	/// Without an Image this returns false, the tween stays invalid and Update never applies it.
	/// </summary>
	protected override bool PrepareTween()
	{
		m_TweenImage = GetComponent<Image>();
		
		if (m_TweenImage != null)
		{
			m_FromColor = m_TweenImage.color;
			return true;
		}
		
		return false;
	}
}
