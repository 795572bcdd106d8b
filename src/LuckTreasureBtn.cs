/*
 * Drives the activity entry button: a reward marker whose state is mirrored into ActivityLogic,
 * and an icon and caption switched between opening-soon and closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckTreasureBtn : MonoBehaviour
{
	[SerializeField] private Text m_ReadyToOpenText;

	[SerializeField] private GameObject m_Tilak;

	[SerializeField] private Image m_Icon;

	[SerializeField] private Sprite[] m_IconImg;

	public void HasRewardToGet(bool hasReward)
	{
		m_Tilak.gameObject.SetActive(hasReward);
		ActivityLogic.Instance.m_IndianaRewardable = hasReward;
	}

	public void ReadyToStart(bool hasReady)
	{
		// m_IconImg needs at least two sprites: index 0 for opening soon and 1 for closed.
		m_Icon.sprite = m_IconImg[0];
		m_ReadyToOpenText.gameObject.SetActive(hasReady);
		m_ReadyToOpenText.text = SystemTips.GetTipsContent("Activity_OpeningSoon");
	}

	public void HasClosed()
	{
		m_Icon.sprite = m_IconImg[1];
		m_ReadyToOpenText.gameObject.SetActive(value: true);
		m_ReadyToOpenText.text = SystemTips.GetTipsContent("Activity_IndianaClosed");
	}
}
