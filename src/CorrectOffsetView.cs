/*
 * Lets the player tune an intonation offset between -1000 and 1000 in steps of 10, by clicking or
 * by holding a button, and sends it on save. Every change passes through SetOffsetText, which
 * updates both the settings value and the label. A press sets its down flag and starts
 * ChangeOffset, which keeps stepping until the matching up handler clears that flag.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class CorrectOffsetView : MonoBehaviour
{
	[SerializeField] private Text m_CurOffsetText;
	private int m_CurOffset;

	private int m_MaxOffset = 1000;
	private int m_MinOffset = -1000;

	private bool m_IsReduceBtnDown;
	private bool m_IsAddBtnDown;

	/// <summary>
	/// Only one hold coroutine runs at a time, because each down handler stops the previous one
	/// before starting its own.
	/// </summary>
	private Coroutine m_MyCoroutine;

	public void ShowView()
	{
		m_CurOffset = PlayerSettingsLogic.Instance.IntonationOffset;
		SetOffsetText();
		gameObject.SetActive(true);
	}

	public void HideView()
	{
		gameObject.SetActive(false);
	}

	public void OnClickReduceBtnDown()
	{
		m_IsReduceBtnDown = true;
		m_IsAddBtnDown = false;
		if (m_MyCoroutine != null)
		{
			StopCoroutine(m_MyCoroutine);
		}

		m_MyCoroutine = StartCoroutine(ChangeOffset(false));
	}

	public void OnClickAddBtnDown()
	{
		m_IsAddBtnDown = true;
		m_IsReduceBtnDown = false;
		if (m_MyCoroutine != null)
		{
			StopCoroutine(m_MyCoroutine);
		}

		m_MyCoroutine = StartCoroutine(ChangeOffset(true));
	}

	public void OnClickSaveBtn()
	{
		Protocols.PlayerOffsetReq req = new Protocols.PlayerOffsetReq();
		req.offsetValue = m_CurOffset;

		ClientNet.SendMessage(req);
	}

	public void OnClickReduceBtnUp()
	{
		m_IsReduceBtnDown = false;
	}

	public void OnClickReduceBtn()
	{
		// The bound is checked before the step, so from 0 the value stops exactly at -1000.
		if (m_CurOffset > m_MinOffset)
		{
			m_CurOffset -= 10;
			SetOffsetText();
		}
	}

	public void OnClickAddBtn()
	{
		if (m_CurOffset < m_MaxOffset)
		{
			m_CurOffset += 10;
			SetOffsetText();
		}
	}

	public void OnClickAddBtnUp()
	{
		m_IsAddBtnDown = false;
	}

	public void OnClickRecoveryBtn()
	{
		m_CurOffset = 0;
		SetOffsetText();
	}

	private void SetOffsetText()
	{
		PlayerSettingsLogic.Instance.IntonationOffset = m_CurOffset;

		m_CurOffsetText.text = m_CurOffset.ToString();
	}

	IEnumerator ChangeOffset(bool isAdd)
	{
		float startInterval = 0.5f;
		float minInterval = 0.1f;
		float time = 0;
		float totleTime = 0;
		while ((isAdd && m_IsAddBtnDown) || (!isAdd && m_IsReduceBtnDown))
		{
			time += Time.deltaTime;
			totleTime += Time.deltaTime;

			// After more than 2 seconds of holding, the interval becomes Min(0.1, 0.5 - 0.1) =
			// 0.1, so stepping speeds up from every 0.5 seconds to every 0.1 seconds.
			if (totleTime > 2f && startInterval > minInterval)
			{
				startInterval -= 0.1f;
				startInterval = Mathf.Min(minInterval, startInterval);
			}
			if (time >= startInterval)
			{
				if (isAdd)
				{
					if (m_CurOffset < m_MaxOffset)
					{
						m_CurOffset += 10;
						SetOffsetText();
					}
				}
				else
				{
					if (m_CurOffset > m_MinOffset)
					{
						m_CurOffset -= 10;
						SetOffsetText();
					}
				}

				// Resetting to zero rather than subtracting the interval allows at most one step
				// per frame.
				time = 0;
			}
			yield return null;
		}
	}
}
