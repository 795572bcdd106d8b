/*
 * Tab button for one barbecue menu group. It shows the group's name from party static data and
 * tells its parent menu view when it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyMenuTab : MonoBehaviour
{
    [SerializeField]
    private Text m_TabName;

    private int m_GroupId;

    public int GroupId
    {
        get
        {
            return m_GroupId;
        }
    }

    private BBQMenuView m_Parent;
    /// <summary>
    /// Must be called before OnClick fires, because m_Parent is otherwise unset.
    /// </summary>
    public void Attach(BBQMenuView menuView)
    {
        m_Parent = menuView;
    }
    public void Init(int groupId)
    {
        m_GroupId = groupId;
        StaticData.BarbecueMenuEntry groupEntry = PartyLogic.partyLogic.PartyData.GetMenuGroupEntryById(groupId);
        if (null != groupEntry)
        {
            this.m_TabName.text = groupEntry.TypeName;
        }
    }

    public void OnClick(Toggle toggle)
    {
        // Toggles in a group also fire when turned off, so only the newly selected tab notifies
        // the parent.
        if(toggle.isOn)
        {
            m_Parent.OnSelectTab(m_GroupId);
        }
    }
}
