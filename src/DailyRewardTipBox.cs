/*
 * Popup for a daily-activity chest: it shows the target points and the reward items it is given,
 * and enables claiming only when allowed. Both buttons hide the popup first and then hand back to
 * DailyActivityControl, with the stored chest id or to take the items back.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardTipBox : MonoBehaviour
{
    [SerializeField]
    Transform m_Parent;

    [SerializeField]
    Text m_TargetActivity;

    [SerializeField]
    DailyActivityControl m_Control;
    [SerializeField]
    Button m_RewardButton;

    int m_ChestId;

    /// <summary>
    /// The item objects are owned by the caller; each is moved under m_Parent, reset to zero
    /// position and unit scale, and activated. A null list is skipped. chestId is stored for
    /// OnClickGetReward.
    /// </summary>
    public void ShowView(List<DailyActivityRewardItem> list, List<DailyActivityRewardItem> vipList, int activityPoints, int chestId, bool canReceive)
    {
        m_RewardButton.interactable = canReceive;
        m_ChestId = chestId;
        m_TargetActivity.text = activityPoints.ToString();

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].transform.SetParent(m_Parent);
                list[i].transform.localPosition = Vector3.zero;
                list[i].transform.localScale = Vector3.one;
                list[i].gameObject.SetActive(true);
            }
        }

        if (vipList != null)
        {
            for (int i = 0; i < vipList.Count; i++)
            {
                vipList[i].transform.SetParent(m_Parent);
                vipList[i].transform.localPosition = Vector3.zero;
                vipList[i].transform.localScale = Vector3.one;
                vipList[i].gameObject.SetActive(true);
            }
        }
        gameObject.SetActive(true);

        // The outline colour follows canReceive: muted when the chest cannot be claimed, brighter
        // blue when it can.
        m_RewardButton.GetComponentInChildren<Outline>().effectColor = !canReceive ? new Color(0.49f, 0.55f, 0.67f, 0.5f) : new Color(0.23f, 0.5f, 0.96f, 0.5f);
    }

    public void OnClickGetReward()
    {
        gameObject.SetActive(false);
        m_Control.GetReward(m_ChestId);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
        // Closing without claiming calls CollectionRewardItem on the control.
        m_Control.CollectionRewardItem();
    }
}
