/*
 * Dropdown of card choices: Init fills the slots in list order with each item's name and id.
 * ReFresh toggles visibility using its own flag rather than the GameObject state.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipSelectItemGroup : MonoBehaviour
{
    [SerializeField]VipSelectItem[] m_ItemList;

    private bool m_IsShowing = false;
    public void Init(List<int> list)
    {
        if(list!=null)
        {
            for(int i=0;i<list.Count;i++)
            {
                StaticData.ItemStaticData itemSD = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(list[i]);
                // The slot array must have at least as many entries as the list; the open dialog
                // passes two ids.
                m_ItemList[i].SetText(itemSD.Name);
                m_ItemList[i].id = itemSD.Id;
            }
        }
    }

    public void ReFresh()
    {
        if (m_IsShowing)
            Hide();
        else
            Show();
    }

    public void Hide()
    {
        m_IsShowing = false;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        m_IsShowing = true;
        gameObject.SetActive(true);
    }
}
