/*
 * Activates this panel with the given text, and hides it again when its close handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DGGuildManualBox : MonoBehaviour
{
	/// <summary>
	/// Set in the Inspector; Show writes its text here.
	/// </summary>
	[SerializeField] private Text m_Description;

	public DGGuildManualBox()
	{
	}

	public void Show(string str)
	{
		gameObject.SetActive(true);	
		m_Description.text = str;
	}

	public void OnClickClose()
	{
		base.gameObject.SetActive(false);
	}
}
