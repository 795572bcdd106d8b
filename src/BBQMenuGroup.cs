/*
 * Fills one menu category panel. It shows the category name, looks up that category's food entries
 * in the party data by the category id, and binds each entry to a BBQMenuItem row under the
 * layout. A row is instantiated only when the pool is too small. Rows beyond the current entry
 * count are hidden rather than destroyed, so later Init calls reuse them. Hiding goes through
 * BBQMenuItem.SetVisible(false), which also releases that row's atlas, and OnDestroy does this for
 * every pooled row.
 */
using UnityEngine;
using StaticData;
using System.Collections.Generic;
using UnityEngine.UI;

public class BBQMenuGroup : MonoBehaviour
{

    /// <summary>
    /// Rows created so far. The list only grows, and after Init, index i holds the row bound to
    /// entry i.
    /// </summary>
    private List<BBQMenuItem> m_MenuItemList = new List<BBQMenuItem>();

    [SerializeField]
    private Text m_EntryName;

    [SerializeField]
    private GameObject m_BbqItemPre;

    [SerializeField]
    private Transform m_Layout;

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="entry">Entry.</param>
    public void Init(BarbecueMenuEntry entry)
    {
        m_EntryName.text = entry.TypeName;
        List<BarbecueTypeEntry> allItem = new List<BarbecueTypeEntry>();

        Dictionary<int, List<BarbecueTypeEntry>> allMenu = PartyLogic.partyLogic.PartyData.AllMenuItem;
        // When the id has no entry, allItem stays empty and the whole block below is skipped, so
        // rows shown by an earlier Init keep their current state.
        if (allMenu.ContainsKey(entry.Id))
            allItem.AddRange(allMenu[entry.Id]);
        if (allItem.Count > 0)
        {
            for (int i = 0; i < allItem.Count; i++)
            {
                BBQMenuItem menuItem;
                if (i < m_MenuItemList.Count)
                    menuItem = m_MenuItemList[i];
                else
                {
                    GameObject go = Object.Instantiate(m_BbqItemPre);
                    go.transform.SetParent(m_Layout);
                    GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
                    menuItem = go.GetComponent<BBQMenuItem>();
                    m_MenuItemList.Add(menuItem);
                }

                menuItem.Init(allItem[i]);
                menuItem.SetVisible(true);

            }
            // For example, 3 entries with 5 pooled rows rebind and show rows 0 to 2, then hide
            // rows 3 and 4.
            if (allItem.Count < m_MenuItemList.Count)
            {
                for (int i = allItem.Count; i < m_MenuItemList.Count; i++)
                {
                    m_MenuItemList[i].SetVisible(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides every pooled row, and each hidden row releases its own atlas loader.
    /// </summary>
    public void ReleaseAtlas()
    {
        for (int i = 0; i < m_MenuItemList.Count; i++)
        {
            m_MenuItemList[i].SetVisible(false);
        }
    }

    void OnDestroy()
    {
        ReleaseAtlas();
    }

}
