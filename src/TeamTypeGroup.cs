/*
 * Tracks which toggle in a list is selected. InitToggles turns every toggle off and then turns on
 * the one at the given index. OnClickToggle, fed by toggle events, updates the index that CurType
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TeamTypeGroup : MonoBehaviour
{
    [SerializeField]
    private List<Toggle> m_Toggles;
    [SerializeField]
    private GameObject m_ToggleGoup;

    private int m_CurIndex = -1;
    public int CurType
    {
        get { return m_CurIndex; }
    }
    public void InitToggles(int index)
    {
        m_ToggleGoup.SetActive(false);
        for (int i = 0; i < m_Toggles.Count;i++ )
        {
            m_Toggles[i].isOn = false;
        }
        m_CurIndex = index;
        // An out-of-range index such as -1 leaves every toggle off, yet CurType still returns that
        // index.
        if (m_CurIndex >= 0 && m_CurIndex < m_Toggles.Count )
        {
            m_Toggles[m_CurIndex].isOn = true;
        }
        m_ToggleGoup.SetActive(true);
    }
    public void OnClickToggle(Toggle toggle)
    {
        // Off events are ignored. A toggle not in the list gives -1 and is ignored too.
        if (toggle.isOn)
        {
            int index = m_Toggles.IndexOf(toggle);
            if (index >= 0 && index != m_CurIndex)
            {
                m_CurIndex = index;
            }
        }
    }
}
