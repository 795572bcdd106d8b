/*
 * Scales the transform's local scale from its value at tween start to a target scale, easing each
 * axis independently.
 */
using UnityEngine;

public class TweenScale : TweenBase
{
	[SerializeField]
	private Vector3 m_ToScale = Vector3.one;
	
	private Vector3 m_FromScale = Vector3.one;

	public static TweenScale Tween( GameObject targetObj, Vector3 toScale,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenScale tween = CreateTween<TweenScale>(targetObj);
		tween.m_ToScale = toScale;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenScale>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		// Every axis is overwritten, so the zero initial vector is never applied.
		Vector3 scale = Vector3.zero;
		scale.x = TweenEase( m_FromScale.x, m_ToScale.x, TweenPercent);
		scale.y = TweenEase( m_FromScale.y, m_ToScale.y, TweenPercent);
		scale.z = TweenEase( m_FromScale.z, m_ToScale.z, TweenPercent);
		
		transform.localScale = scale;
	}
	
	/// <summary>
	/// Always succeeds, since every GameObject has a transform; the start scale is captured at
	/// tween start, not at creation.
	/// </summary>
	protected override bool PrepareTween()
	{
		m_FromScale = transform.localScale;
		return true;
	}
}
