/*
 * Splits dance group record messages into rows that fit a fixed width and shows them sixteen rows
 * per page. SetPagination rebuilds the row list through CalculateRowCount and ParseRecordMsg,
 * which measure each character by writing it into m_ChText and reading its preferred width.
 * ShowCurrentPage hides all row elements, fills them in order from the current page's slice, and
 * then updates the arrow buttons and the page label. The arrow handlers keep the page within 1 to
 * m_TotalPage and redraw. m_ELemIndex is a cursor shared by HideItemGroup and ShowItemElement, so
 * the group must be hidden before rows are shown.
 */
using System.Collections.Generic;
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DGNotesPagination : MonoBehaviour
{
	/// <summary>
	/// Rows per page, and also the limit on how many row elements ShowItemElement will fill.
	/// </summary>
	private const int m_pageCount = 16;
	/// <summary>
	/// Maximum measured width of one row, in the same units as Text.preferredWidth.
	/// </summary>
	private const float m_RowWide = 440f;

	[SerializeField]
	private Text m_PageText = null;

	[SerializeField]
	private GameObject m_DGInfoGroup = null;

	[SerializeField]
	private Button m_LeftBtn = null;

	[SerializeField]
	private Button m_RightBtn = null;

	[SerializeField]
	private Text m_ChText = null;

	private List<string> m_DGInfoList = new List<string>();

	private int m_CurrentPage = 1;

	private int m_TotalPage = 1;

	private int m_ELemIndex;

	private List<DGNotesInfoElem> m_DGElemList = new List<DGNotesInfoElem>();

	
	private void Awake()
	{
		// Collects the row elements under the group once; the list order decides which element
		// holds which row of a page.
		m_DGInfoGroup.GetComponentsInChildren<DGNotesInfoElem>(m_DGElemList);
	}

	public void ShowCurrentPage()
	{
		int pagestart = (m_CurrentPage - 1) * m_pageCount;
		// The end index is clamped to the row count, so the last page may be partial: with 40
		// rows, page 3 starts at 32 and ends at 40, showing 8 rows.
		int pageend = ((pagestart + m_pageCount) >= m_DGInfoList.Count ? m_DGInfoList.Count : pagestart + m_pageCount);
		HideItemGroup();

		for (int i = pagestart; i < pageend; i++)
		{
			ShowItemElement(m_DGInfoList[i]);
		}
		RefreshButtonState();
		m_PageText.text = m_CurrentPage + "/" + m_TotalPage;
	}

	public void SetPagination(List<DanceGroupRecordBody> NotesList)
	{
		// A null list keeps the previous rows and page but still redraws them.
		if (NotesList != null)
		{
			CalculateRowCount(NotesList);

			m_CurrentPage = 1;
			// Ceiling division: 33 rows give 2 full pages plus 1 for the remainder, so 3 pages.
			// Zero rows give 0, which the next line raises to 1 so the label reads 1/1.
			m_TotalPage = m_DGInfoList.Count / m_pageCount + (m_DGInfoList.Count % m_pageCount > 0 ? 1 : 0);
			m_TotalPage = Mathf.Max(m_TotalPage, 1);
		}
		if (m_DGElemList != null)
		{
			ShowCurrentPage();
		}
	}

	public void ShowItemElement(string info)
	{
		if (m_ELemIndex < m_pageCount)
		{
			m_DGElemList[m_ELemIndex].gameObject.SetActive(true);
			m_DGElemList[m_ELemIndex].InitDGNotesInfo(info);
			m_ELemIndex++;
		}
	}
	public void HideItemGroup()
	{
		// Resets the fill cursor so the next ShowItemElement starts again at the first element.
		m_ELemIndex = 0;
		foreach (Transform item in m_DGInfoGroup.transform)
		{
			item.gameObject.SetActive(false);
		}
	}

	public void OnLeftPageButton()
	{
		if (m_CurrentPage > 1)
		{
			m_CurrentPage--;
		}

		ShowCurrentPage();
	}

	public void OnRightPageButton()
	{
		if (m_CurrentPage < m_TotalPage)
		{
			m_CurrentPage++;
		}

		ShowCurrentPage();
	}

	private int CalculateRowCount(List<DanceGroupRecordBody> NotesList)
	{
		m_DGInfoList.Clear();
		for (int i = 0; i < NotesList.Count; i++)
		{
			List<string> infolist = ParseRecordMsg(NotesList[i].Message);
			m_DGInfoList.AddRange(infolist);
		}
		return m_DGInfoList.Count;
	}

	private List<string> ParseRecordMsg(string record)
	{
		string strTmp = string.Empty;
		string strRtn = record;
		string strColFlag = string.Empty;
		bool bHaveLink = false; 
		// A record that starts with a color tag and contains a closing tag has its prefix split
		// off. strTmp keeps the markup up to and including the first closing tag (8 characters).
		// strColFlag keeps only the prefix's visible text, and strRtn keeps the rest.
		if (record.StartsWith("<color") && record.IndexOf("</color>") > 0)
		{
			bHaveLink = true;
			int iTmp = record.IndexOf("</color>");
			int i = iTmp + 8;
			strRtn = record.Substring(i);
			strTmp = record.Substring(0, i);
			int st = strTmp.IndexOf(">") + 1;
			int et = strTmp.IndexOf("</color>");
			strColFlag = strTmp.Substring(st, et - st);
		}
		// The first row starts with the prefix's visible width, so the prefix text counts against
		// the first row but its markup does not.
		float Width = GetStrWidth(strColFlag);
		int aaa = 0;
		List<string> infolist = new List<string>();
		for (int i = 0; i < strRtn.Length; i++)
		{
			Width += GetStrWidth(strRtn[i].ToString());
			// When a character makes the row too wide, the row ends before that character and the
			// width restarts from it. With 100 per character, four characters reach 400 and the
			// fifth makes 500, so a four-character row is cut and the fifth character starts the
			// next row.
			if (Width > m_RowWide)
			{
				Width = GetStrWidth(strRtn[i].ToString());
				string currentStr = strRtn.Substring(aaa, i - aaa);
				aaa = i;
				infolist.Add(currentStr);
			}
		}
		// The remainder is always added, so every record yields at least one row, which is an
		// empty string for an empty message.
		string endStr = strRtn.Substring(aaa);
		infolist.Add(endStr);
		if (bHaveLink && infolist.Count > 0)
		{
			// The full markup prefix is put back in front of the first row so its tags render
			// there.
			infolist[0] = strTmp + infolist[0];
		}
		return infolist;
	}

	private void RefreshButtonState()
	{
		// Left is disabled on page 1 and right on the last page; with a single page, both are
		// disabled.
		if (m_CurrentPage <= 1)
		{
			m_LeftBtn.interactable = false;
		}
		else
		{
			m_LeftBtn.interactable = true;
		}

		if (m_CurrentPage >= m_TotalPage)
		{
			m_RightBtn.interactable = false;
		}
		else
		{
			m_RightBtn.interactable = true;
		}
	}

	private float GetOneSpaceWidth()
	{
		string noSpaceText = SystemTips.GetTipsContent("Chat_TwoChineseNoSpace");
		string withSpaceText = SystemTips.GetTipsContent("Chat_TwoChineseWithSpace");
		// The width of one space is taken as the difference between the measured widths of two tip
		// texts.
		return GetStrWidth(withSpaceText) - GetStrWidth(noSpaceText);
	}

	private float GetStrWidth(string str)
	{
		float Width = 0f;
		// A lone space is measured through GetOneSpaceWidth rather than by setting it on the Text
		// component.
		if (str == " ")
		{
			Width = GetOneSpaceWidth();
		}
		else
		{
			// Measuring overwrites m_ChText's text on each call. An ArgumentException while
			// measuring counts as zero width and is logged.
			this.m_ChText.text = str;
			try
			{
				Width = (float)this.m_ChText.preferredWidth;
			}
			catch (ArgumentException)
			{
				GlobalFunc.Log("Error!!!ChatItemControl.GetStrWidth:无法解析的字符串");
				Width = 0f;
			}
		}
		return Width;
	}
}
