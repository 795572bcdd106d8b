/*
 * Resizes a RectTransform by easing its sizeDelta from its value at tween start to a target size.
 */
using UnityEngine;

public class TweenSize : TweenBase
{
	[SerializeField]
	private Vector2 m_ToSize = Vector2.zero;
	
	private Vector2 m_FromSize = Vector2.zero;
	
	private RectTransform m_TweenRect;

	public static TweenSize Tween( GameObject targetObj, Vector2 toSize,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenSize tween = CreateTween<TweenSize>(targetObj);
		tween.m_ToSize = toSize;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenSize>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		Vector2 size = Vector2.zero;
		size.x = TweenEase( m_FromSize.x, m_ToSize.x, TweenPercent);
		size.y = TweenEase( m_FromSize.y, m_ToSize.y, TweenPercent);
		
		// sizeDelta is relative to the anchors, so with stretched anchors the target is an offset
		// rather than an absolute size.
		m_TweenRect.sizeDelta = size;
	}
	
	protected override bool PrepareTween()
	{
		// Objects without a RectTransform fail preparation and the tween never runs.
		m_TweenRect = GetComponent<RectTransform>();
		
		if (m_TweenRect != null)
		{
			m_FromSize = m_TweenRect.sizeDelta;
			return true;
		}
		
		return false;
	}
}
