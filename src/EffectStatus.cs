/*
 * Each frame raycasts the UI at the screen position of m_CenterObj. It shows m_Effect only when
 * the topmost hit is m_HideObj and the slider is strictly between 0 and 1; any other top hit, or
 * no hit at all, hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class EffectStatus : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Effect;
	[SerializeField]
	private RectTransform m_CenterObj;
	[SerializeField]
	private GameObject m_HideObj;
	[SerializeField]
	private Slider m_SliderObj;

	private Vector3 m_ScreenPosition;
	private List<RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();

	void Update()
	{
		m_ScreenPosition = UIManager.GetUICamera().WorldToScreenPoint(m_CenterObj.position);
		PointerEventData m_PointerEventData = new PointerEventData(EventSystem.current);
		m_PointerEventData.position = m_ScreenPosition;
		results.Clear();
		EventSystem.current.RaycastAll(m_PointerEventData, results);
		if (results.Count == 0 || (results.Count > 0 && results[0].gameObject != m_HideObj))
		{		
			if(m_Effect.gameObject.activeInHierarchy)
			{
				m_Effect.gameObject.SetActive(false);
			}
		}
		else
		{
			// The slider range is only checked when turning the effect on, so an active effect
			// stays on at 0 or 1 while the top hit is still m_HideObj.
			if(!m_Effect.gameObject.activeInHierarchy && m_SliderObj.value < 1f && m_SliderObj.value > 0f)
			{
				m_Effect.gameObject.SetActive(true);
			}
		}
	}
}
