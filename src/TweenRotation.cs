/*
 * Rotates the transform by easing each Euler angle from its value at tween start to target angles,
 * in local or world space.
 */
using UnityEngine;

public class TweenRotation : TweenBase
{
	[SerializeField]
	private bool m_IsLocal = true;
	[SerializeField]
	private Vector3 m_ToRotation = Vector3.zero;
	
	private Vector3 m_FromRotation = Vector3.zero;

	public static TweenRotation Tween( GameObject targetObj, Vector3 toRotation, bool isLocal,
		EaseType eEaseType, LoopType eLoopType, float fDuration, TweenFinishCB cbFinish = null)
	{
		TweenRotation tween = CreateTween<TweenRotation>(targetObj);
		tween.m_IsLocal = isLocal;
		tween.m_ToRotation = toRotation;
		tween.DoTween( eEaseType, eLoopType, fDuration, cbFinish);
		return tween;
	}
	
	public static void Deactive( GameObject targetObj)
	{
		DeactiveTween<TweenRotation>(targetObj);
	}
	
	protected override void ApplyUpdate()
	{
		// Angles ease component-wise, not along the shortest arc: from 350 to 10 degrees the
		// rotation sweeps back through 180 rather than 20.
		Vector3 euler = Vector3.zero;
		euler.x = TweenEase( m_FromRotation.x, m_ToRotation.x, TweenPercent);
		euler.y = TweenEase( m_FromRotation.y, m_ToRotation.y, TweenPercent);
		euler.z = TweenEase( m_FromRotation.z, m_ToRotation.z, TweenPercent);
		
		if (m_IsLocal)
		{
			transform.localRotation = Quaternion.Euler(euler);
		}
		else
		{
			transform.rotation = Quaternion.Euler(euler);
		}
	}
	
	protected override bool PrepareTween()
	{
		// eulerAngles reports angles in 0..360, which is the range the start values are eased
		// from.
		m_FromRotation = m_IsLocal ? transform.localEulerAngles : transform.eulerAngles;
		return true;
	}
}
