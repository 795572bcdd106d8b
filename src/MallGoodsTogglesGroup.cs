/*
 * Builds the row of category toggles for the mall from a list of EMomoMallDetailToggleType values.
 * ShowView hides every pooled item, reuses the items by position, and instantiates more from
 * m_GoodsTogglePreb when the list is longer. It then switches on the toggle whose value equals
 * type. Items are only hidden, never destroyed, so the pool only grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility;
public class MallGoodsTogglesGroup : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GoodsTogglePreb;
    [SerializeField]
    private Sprite[] m_TypeSprites;
    private List<MallGoodsToggleItem> m_ToggleItems = new List<MallGoodsToggleItem>();
    public List<MallGoodsToggleItem> ToggleItems
    {
        get { return m_ToggleItems; }
    }

    public void ShowView(List<int> list, int type, Action<Toggle> action)
    {
        HideAllToggleItems();
        for (int i = 0; i < list.Count; i++)
        {
            MallGoodsToggleItem toggleItem;
            // The enum name becomes the item's ToggleType, and the raw value also indexes
            // m_TypeSprites, so that array needs an entry at every value that can appear.
            string name = ((EMomoMallDetailToggleType)(list[i])).ToString();
            if (i< m_ToggleItems.Count)
            {
                toggleItem = m_ToggleItems[i];
            }
            else
            {
                GameObject obj = Instantiate(m_GoodsTogglePreb);
                toggleItem = obj.GetComponent<MallGoodsToggleItem>();
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                // New items join this object's ToggleGroup, so only one of them can be on at a
                // time.
                obj.GetComponent<Toggle>().group = GetComponent<ToggleGroup>();
                m_ToggleItems.Add(toggleItem);
            }
            toggleItem.gameObject.SetActive(true);
            toggleItem.Init(name, m_TypeSprites[list[i]], action);
        }
        if (list != null && list.Count > 0)
        {
            // The selected toggle is found by the position of type in list, which matches the
            // pooled item at that index. Setting isOn raises the toggle's value-change event.
            int index = list.IndexOf(type);
            Toggle toggle = m_ToggleItems[index].GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = true;
            }
        }
    }
    private void HideAllToggleItems()
    {
        // Turning all toggles off before hiding keeps a reused item from starting out selected.
        GetComponent<ToggleGroup>().SetAllTogglesOff();

        for (int i = 0; i < m_ToggleItems.Count; i++)
        {
            m_ToggleItems[i].gameObject.SetActive(false);
        }
    }
}
