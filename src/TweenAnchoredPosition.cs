/*
 * Moves a RectTransform's anchored position from where it is when the tween starts to a target,
 * easing each axis separately.
 */
using UnityEngine;

public class TweenAnchoredPosition : TweenBase
{
	private Vector3 m_ToPosition = Vector3.zero;
	
	private Vector3 m_FromPosition = Vector3.zero;

	public static TweenAnchoredPosition Tween( GameObject targetObj, Vector3 toPosition,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenAnchoredPosition tween = CreateTween<TweenAnchoredPosition>(targetObj);
		tween.m_ToPosition = toPosition;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenAnchoredPosition>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		// anchoredPosition is two-dimensional, so the eased z only fills the Vector3 before Unity
		// drops it on assignment.
		Vector3 position = Vector3.zero;
		position.x = TweenEase( m_FromPosition.x, m_ToPosition.x, TweenPercent);
		position.y = TweenEase( m_FromPosition.y, m_ToPosition.y, TweenPercent);
		position.z = TweenEase( m_FromPosition.z, m_ToPosition.z, TweenPercent);
		
		gameObject.GetComponent<RectTransform>().anchoredPosition = position;
	}
	
	protected override bool PrepareTween()
	{
		// Returns true unconditionally, capturing the start position at tween start.
		m_FromPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
		return true;
	}
}
