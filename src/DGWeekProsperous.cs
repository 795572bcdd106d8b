/*
 * Shows the group's weekly prosperity against its next stage threshold and lists the stage
 * rewards. SetDGWeekProsperous reads the current points from MyDanceGroupData and picks the target
 * threshold. It then sizes the progress mask, writes the colored value text, draws the value as
 * digit sprites, and passes the stage list to SetPagination. ShowCurrentPage hides every child of
 * the layout and fills the first m_RewardCount elements in order, using m_ELemIndex as the cursor
 * that HideMailGroup resets.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DGWeekProsperous : MonoBehaviour
{
	[SerializeField]
	private Image[] m_NumImgs = null;

	[SerializeField]
	private Sprite[] m_NumIcos = null;

	[SerializeField]
	private RectTransform m_ScallBarMask = null;

	[SerializeField]
	private RectTransform m_ImageBack = null;

	[SerializeField]
	private Transform m_SignInListLayout = null;

	[SerializeField]
	private Text m_CurProsperousText = null;

	[SerializeField]
	private ProsperousRewardElem m_prosperousRewarElem = null;

	/// <summary>
	/// Number of rewards shown; the stage list and the collected elements must each hold at least
	/// this many.
	/// </summary>
	[SerializeField]
	private int m_RewardCount;

	private List<DGActivityBoomStageRewardItemBody> m_RewardInfoList = null;

	private int m_ELemIndex = 0;

	private List<ProsperousRewardElem> m_ElementToggles = new List<ProsperousRewardElem>();

	public void SetDGWeekProsperous(List<DGActivityBoomStageRewardItemBody> prosperousList)
	{
		m_SignInListLayout.GetComponentsInChildren<ProsperousRewardElem>(m_ElementToggles);
		//繁荣度
		int CurProsperous = MyDanceGroupData.s_MyDanceGroupData.GetDGProsperousBody().WeeklyBoomPoints;
		int MaxProsperous = 0;
		bool bloopend = true;
		//条
		for (int i = 0; i < prosperousList.Count; i++)
		{
			// The target is the first stage whose threshold is above the current points, so stages
			// are expected in ascending order: with stages 100, 300 and 600 and 250 points, the
			// target is 300.
			if (CurProsperous < prosperousList[i].ReachPoints)
			{
                MaxProsperous = prosperousList[i].ReachPoints;
				bloopend = false;
				break;
			}
		}
		// At or past every threshold, both values are pinned to the last threshold so the bar
		// shows full; this needs a non-empty list. With 700 points and a last stage of 600, the
		// text reads 600/600.
		if (bloopend)
		{
            MaxProsperous = prosperousList[prosperousList.Count - 1].ReachPoints;
			CurProsperous = prosperousList[prosperousList.Count - 1].ReachPoints;
		}
		
		float f = 0;
		if (MaxProsperous != 0)
		{
			f = CurProsperous / (float)MaxProsperous;
		}
        
        // The bar's full width is 399; 250 of 300 gives about 333.
        m_ScallBarMask.sizeDelta = new Vector2(399 * f, m_ScallBarMask.sizeDelta.y);

		m_CurProsperousText.text = "<color=#00F4FF>" + CurProsperous + "</color>" + "<color=#FFFFFF>/" + MaxProsperous + "</color>";
		SetNumImgs(CurProsperous);

		SetPagination(prosperousList);
	}

    public void OnCloseDGWeekProsperous()
    {
        this.gameObject.SetActive(false);
    }

	public void ShowCurrentPage()
	{
		HideMailGroup();

		for (int i = 0; i < m_RewardCount; i++)
		{
			CreatItemElement(m_RewardInfoList[i]);
		}
	}

	public void SetPagination(List<DGActivityBoomStageRewardItemBody> itemList)
	{
		m_RewardInfoList = itemList;

		ShowCurrentPage();
	}

	public void CreatItemElement(DGActivityBoomStageRewardItemBody item)
	{
		
		m_ElementToggles[m_ELemIndex].gameObject.SetActive(true);
		m_ElementToggles[m_ELemIndex].SetProsperousRewardInfo(item);
		m_ELemIndex++;
	}

	public void HideMailGroup()
	{
		m_ELemIndex = 0;
		foreach (Transform item in m_SignInListLayout)
		{
			item.gameObject.SetActive(false);
		}
	}

	public void DrawProsperous()
	{

	}


	private void SetNumImgs(int prosperity)
	{
		string str = string.Empty + prosperity;
		for (int i = 0; i < m_NumImgs.Length; i++)
		{
			if (i < str.Length)
			{
				// Subtracting 48, the character code of '0', turns each digit into an index into
				// m_NumIcos, which must hold the sprites for 0 to 9 in order. Image slots beyond
				// the number's length are hidden, and digits beyond the slot count are not drawn.
				m_NumImgs[i].sprite = m_NumIcos[str[i] - 48];
				m_NumImgs[i].gameObject.SetActive(true);
			}
			else
			{
				m_NumImgs[i].gameObject.SetActive(false);
			}
		}
	}
}
