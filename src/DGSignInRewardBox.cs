/*
 * Fills the sign-in reward box from the group data, with a reward amount in the merit text and the
 * player's status name in the status text; closing only deactivates the box.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class DGSignInRewardBox : MonoBehaviour
{
	[SerializeField]
	private Text m_MeritText = null;

	[SerializeField]
	private Text m_StatusText = null;

	public void OnShowSignInRewardBox()
	{
		List<KeyValuePair<GameResourceTypes, int>> RewardList = MyDanceGroupData.s_MyDanceGroupData.GetSignInRewardList();
		// Each entry overwrites the text, so the last reward in the list is the one shown.
		foreach (var info in RewardList)
		{
			m_MeritText.text = info.Value.ToString();
		}

		m_StatusText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGMyStatusName();
	}

	public void OnCloseSignInReward()
    {
        this.gameObject.SetActive(false);
    }
}
