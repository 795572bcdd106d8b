/*
 * Shows a text panel: Show activates this object and fills the Text, while OnClickClose hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleManualBox : MonoBehaviour
{
	[SerializeField]
	Text m_Description;

	public PuzzleManualBox()
	{
	}

	public void Show(string str)
	{
		gameObject.SetActive(true);
		m_Description.text = str;
	}

	public void OnClickClose ()
	{
		gameObject.SetActive(false);
	}

}
