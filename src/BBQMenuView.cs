/*
 * Shows one tab per menu group, each attached to this view so that its click comes back to
 * OnSelectTab. The group with the lowest id opens first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The party's barbecue menu: one tab per menu group (in id order) and the chosen group's dishes.
/// </summary>
public class BBQMenuView : MonoBehaviour
{
    [SerializeField]
    private PartyMenuTab[] m_Tabs;
    [SerializeField]
    private BBQMenuGroup m_MenuGroup;

    public void ShowView()
    {
        List<int> groupIds = PartyLogic.partyLogic.PartyData.GetMenuEntryIdList();
        // After sorting, tab i shows the i-th smallest group id. Groups beyond the tab count get
        // no tab, and tabs beyond the group count are hidden.
        groupIds.Sort();
        for (int i = 0; i < m_Tabs.Length; ++i)
        {
            bool show = i < groupIds.Count;
            m_Tabs[i].gameObject.SetActive(show);
            if (show)
            {
                m_Tabs[i].Attach(this);
                m_Tabs[i].Init(groupIds[i]);
            }
        }
        gameObject.SetActive(true);
        if (groupIds.Count > 0)
            OnSelectTab(groupIds[0]);
    }

    public void OnSelectTab(int groupId)
    {
        StaticData.BarbecueMenuEntry entry = PartyLogic.partyLogic.PartyData.GetMenuGroupEntryById(groupId);
        // An unknown group id leaves the dish list showing the previous group.
        if (entry != null)
            m_MenuGroup.Init(entry);
    }
}
