/*
 * Moves the transform from its position at tween start to a target, in local or world space as
 * chosen by the Tween call.
 */
using UnityEngine;

public class TweenPosition : TweenBase
{
	[SerializeField]
	private bool m_IsLocal = true;
	[SerializeField]
	private Vector3 m_ToPosition = Vector3.zero;
	
	private Vector3 m_FromPosition = Vector3.zero;

	public static TweenPosition Tween( GameObject targetObj, Vector3 toPosition, bool isLocal,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenPosition tween = CreateTween<TweenPosition>(targetObj);
		// The space flag must be set before DoTween, since PrepareTween reads it to pick which
		// start position to capture.
		tween.m_IsLocal = isLocal;
		tween.m_ToPosition = toPosition;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenPosition>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		Vector3 position = Vector3.zero;
		position.x = TweenEase( m_FromPosition.x, m_ToPosition.x, TweenPercent);
		position.y = TweenEase( m_FromPosition.y, m_ToPosition.y, TweenPercent);
		position.z = TweenEase( m_FromPosition.z, m_ToPosition.z, TweenPercent);
		
		if (m_IsLocal)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
	}
	
	protected override bool PrepareTween()
	{
		// Start and target share the space that ApplyUpdate writes back to.
		m_FromPosition = m_IsLocal ? transform.localPosition : transform.position;
		return true;
	}
}
