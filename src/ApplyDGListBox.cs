/*
 * Fills a fixed pool of ApplyDGInfoElem children with the groups the player has applied to. Awake
 * collects the pool once. SetPagination stores a list, and ShowCurrentPage hides every child,
 * resets the element cursor and activates one pooled element per group in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ApplyDGListBox : MonoBehaviour
{
    [SerializeField]
    GameObject m_DGInfoGroup;

    [SerializeField]
    Text m_ApplyDGCount;

    private int m_ELemIndex;

    List<BasicDanceGroup> m_DGInfoList = new List<BasicDanceGroup>();

    List<ApplyDGInfoElem> m_DGElemList = new List<ApplyDGInfoElem>();

    void Awake()
    {
        m_DGInfoGroup.GetComponentsInChildren<ApplyDGInfoElem>(m_DGElemList);
    }

    public void    ShowCurrentPage()
    {
        HideItemGroup();

        for (int i = 0; i < m_DGInfoList.Count; i++)
        {
            ShowItemElement(m_DGInfoList[i]);
        }
        // The count comes from DanceGroupLobbyData, not from the size of the shown list.
        m_ApplyDGCount.text = DanceGroupLobbyData.dancegGroupLobbyData.GetAppliedDanceGroupCount().ToString();
    }

    public void SetPagination(List<BasicDanceGroup> DGList)
    {
        m_DGInfoList = DGList;
        ShowCurrentPage();
    }

    /// <summary>
    /// m_ELemIndex is the next free pooled element, so the list must not hold more groups than the
    /// pool has elements.
    /// </summary>
    public void ShowItemElement(BasicDanceGroup danceGroup)
    {
        m_DGElemList[m_ELemIndex].gameObject.SetActive(true);
        m_DGElemList[m_ELemIndex].InitDanceGroupInfo(danceGroup);
        m_ELemIndex++;
    }

    public void HideItemGroup()
    {
        m_ELemIndex = 0;
        foreach (Transform elem in m_DGInfoGroup.transform)
        {
            elem.gameObject.SetActive(false);
        }
    }

    public void OnCloseApplyBox()
    {
        HideItemGroup();
        gameObject.SetActive(false);
    }
}
