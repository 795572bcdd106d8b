/*
 * Drives a per-frame tween on a component: a static Tween call in a subclass finds or adds the
 * component, stores the target, then DoTween resets progress, picks linear or spring easing and
 * calls PrepareTween to capture start values. Update advances elapsed time and calls ApplyUpdate
 * until progress leaves the 0-1 range, then TweenComplete wraps time for Loop, flips direction for
 * Pingpong, or otherwise stops, fires the finish callback and destroys the component.
 */
using UnityEngine;

public abstract class TweenBase : MonoBehaviour
{
	[SerializeField]
	private float m_Duration = 1.0f;
	[SerializeField]
	private EaseType m_EaseType;
	[SerializeField]
	private LoopType m_LoopType;

	private bool m_bStarted;
	private bool m_bValid;
	private bool m_bActive;
	private bool m_bReverse;
	
	private float m_fRunningTime;
	private float m_fTweenPercent;
	
	private TweenEaseFunc m_TweenEase;
	private TweenFinishCB m_TweenFinish;
	
	/// <summary>
	/// Clamped to 0..1 because elapsed time overshoots the duration on the last frame; the raw
	/// value is kept for the completion test and loop wrap.
	/// </summary>
	protected float TweenPercent {
		get {
			if (m_fTweenPercent > 1.0f) {
				return 1.0f;
			}
			else if (m_fTweenPercent < 0.0f) {
				return 0.0f;
			}
			return m_fTweenPercent;
		}
	}
	
	protected TweenEaseFunc TweenEase {
		get {
			return m_TweenEase;
		}
	}
	
	/// <summary>
	/// A component set up in the Inspector starts itself here; one already started by DoTween is
	/// not restarted.
	/// </summary>
	private void Start()
	{
		if (!m_bStarted)
		{
			TweenStart();
		}
	}

	private void Update()
	{
		if (m_bValid && m_bActive)
		{	
			if (!m_bReverse)
			{
				if (m_fTweenPercent < 1.0f)
				{
					TweenUpdate();
				}
				else
				{
					TweenComplete();
				}
			}
			else
			{
				if (m_fTweenPercent > 0.0f)
				{
					TweenUpdate();
				}
				else
				{
					TweenComplete();
				}
			}
		}
	}
	
	protected static T CreateTween<T>( GameObject targetObj) where T : TweenBase
	{
		T tween = targetObj.GetComponent<T>();
		if (tween == null)
		{
			tween = targetObj.AddComponent<T>();
		}
		return tween;
	}
	
	protected static void DeactiveTween<T>( GameObject targetObj) where T : TweenBase
	{
		T tween = targetObj.GetComponent<T>();
		if (tween != null)
		{
			tween.m_bActive = false;
			tween.ResetTween();
		}
	}
	
	protected void DoTween( EaseType eEaseType, LoopType eLoopType, 
		float fDuration, TweenFinishCB cbFinish)
	{
		m_EaseType = eEaseType;
		m_LoopType = eLoopType;
		m_Duration = fDuration;
		m_TweenFinish = cbFinish;
		
		TweenStart();
	}
	
	private void TweenStart()
	{
		m_bStarted = true;
		m_bActive = true;

		ResetTween();
		if (m_EaseType == EaseType.Spring)
		{
			m_TweenEase = SpringEase;
		}
		else
		{
			m_TweenEase = LinearEase;
		}
		
		if (PrepareTween())
		{
			m_bValid = true;
		}
		else
		{
			GlobalFunc.LogError("tween prepare failed");
		}
	}
	
	private void TweenUpdate()
	{
		UpdatePercent();
		
		ApplyUpdate();
	}
	
	private void TweenComplete()
	{
		ApplyUpdate();
		bool bFinished = false;
		
		if (m_LoopType == LoopType.Loop)
		{
			// Carries the overshoot into the next cycle: with duration 1 and 1.05 elapsed, time
			// becomes 0.05 and progress 0.05.
			m_fRunningTime -= m_Duration;
			m_fTweenPercent = m_fRunningTime / m_Duration;
		}
		else if (m_LoopType == LoopType.Pingpong)
		{
			m_bReverse = !m_bReverse;
			m_fRunningTime -= m_Duration;
			// Pingpong progress runs backward while reversed, so 0.05 elapsed on the way back
			// gives 0.95.
			m_fTweenPercent = !m_bReverse ? m_fRunningTime / m_Duration : 1.0f - m_fRunningTime / m_Duration;
		}
		else
		{
			bFinished = true;
			m_bActive = false;
		}
		
		if (m_TweenFinish != null)
		{
			m_TweenFinish();
		}
		
		// The inactive check keeps the component when the finish callback started a new tween on
		// it.
		if (bFinished && !m_bActive)
		{
			Destroy(this);
		}
	}
	
	private void ResetTween()
	{
		m_bReverse = false;
		m_fRunningTime = 0.0f;
		m_fTweenPercent = 0.0f;
	}
	
	private void UpdatePercent()
	{
		m_fRunningTime += Time.deltaTime;
		m_fTweenPercent = !m_bReverse ? m_fRunningTime / m_Duration : 1.0f - m_fRunningTime / m_Duration;
	}
	
	private float LinearEase( float fFrom, float fTo, float fPercent)
	{
		return Mathf.Lerp(fFrom, fTo, fPercent);
	}
	
	private float SpringEase( float fFrom, float fTo, float fPercent)
	{
		fPercent = Mathf.Clamp01(fPercent);
		fPercent = ( Mathf.Sin( fPercent * Mathf.PI * ( 0.2f + 2.5f * fPercent * fPercent * fPercent)) * 
			Mathf.Pow( 1f - fPercent, 2.2f) + fPercent) * (1f + (1.2f * (1f - fPercent ) ) );
		return fFrom + (fTo - fFrom) * fPercent;
	}
	
	protected virtual bool PrepareTween()
	{
		return true;
	}
	
	protected abstract void ApplyUpdate();
}
