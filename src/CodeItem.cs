/*
 * Shows one code string, with the record image visible when isSuccess is true, and reports its
 * layout's preferred height.
 */
using UnityEngine;
using UnityEngine.UI;

public class CodeItem : MonoBehaviour
{
	[SerializeField]
	private Text m_CodeTxt;
	[SerializeField]
	private GameObject m_RecordImg;
	[SerializeField]
	private LayoutElement m_LayoutElement;

	public void InitItem(string code, bool isSuccess)
	{
		m_RecordImg.SetActive(isSuccess);
		m_CodeTxt.text = code;
	}

	public float GetPreferredHeight()
	{
		return m_LayoutElement.preferredHeight;
	}
}
