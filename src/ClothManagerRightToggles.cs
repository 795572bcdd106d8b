/*
 * Shows one toggle per id in a given list, reusing toggle objects made by earlier calls and
 * creating new ones from the prefab only when the list is longer than the pool. ShowView hides the
 * panel and rebinds every needed toggle to its id and the click callback. It then hides pooled
 * toggles beyond the list, turns on the toggle for the selected id and shows the panel again.
 * RefreshView and GetToggleItemByToggleId work over the same pool afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ClothManagerRightToggles : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ToggleItemPreb;
    [SerializeField]
    private GameObject m_Layout;
    /// <summary>
    /// Pool of toggle items; it only grows, and entries past the current id count stay in it,
    /// hidden.
    /// </summary>
    private readonly List<ClothManagerRightToggleItem> m_ToggleList = new List<ClothManagerRightToggleItem>();

    public void ShowView(List<int> idList, int selectedId, Action<int> onClickAction)
    {
        SetViewVisible(false);

        int eleCount = idList.Count;
        // Pool size is read before CreateOrReuseToggle adds to it; with 5 pooled and 3 ids,
        // HideUselessToggle(5, 3) hides entries 3 and 4.
        int itemCount = m_ToggleList.Count;
        CreateOrReuseToggle(idList, onClickAction);
        HideUselessToggle(itemCount, eleCount);

        //设置选中状态
        if (m_ToggleList.Count > 0)
            m_ToggleList[idList.IndexOf(selectedId)].IsOn = true;

        // Puts the layout back at its origin, so a rebuilt list does not keep the previous offset.
        m_Layout.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Searches the whole pool, including toggles hidden by the last ShowView, and returns the
    /// first match or null.
    /// </summary>
    public ClothManagerRightToggleItem GetToggleItemByToggleId(int toggleId)
    {
        for (int i = 0; i < m_ToggleList.Count; i++)
        {
            if (m_ToggleList[i].ToggleId == toggleId)
                return m_ToggleList[i];
        }

        return null;
    }

    /// <summary>
    /// Only toggles left visible by the last ShowView are refreshed.
    /// </summary>
    public void RefreshView()
    {
        for (int i = 0; i < m_ToggleList.Count; i++)
        {
            if (m_ToggleList[i].IsViewVisible())
                m_ToggleList[i].RefreshToggle();
        }
    }

    private void CreateOrReuseToggle(List<int> idList, Action<int> onClickAction)
    {
        int srcItemCount = m_ToggleList.Count;
        // Every toggle receives this same group component.
        ToggleGroup toggleGroup = GetComponent<ToggleGroup>();
        for (int i = 0; i < idList.Count; i++)
        {
            ClothManagerRightToggleItem item;
            if (i < srcItemCount)
            {
                item = m_ToggleList[i];
            }
            else
            {
                GameObject go = Instantiate(m_ToggleItemPreb);
                go.transform.SetParent(m_Layout.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                item = go.GetComponent<ClothManagerRightToggleItem>();
                m_ToggleList.Add(item);
            }

            if (item != null)
            {
                item.InitToggle(idList[i], toggleGroup, onClickAction);
                item.IsOn = false;
                item.SetViewVisible(true);
            }
        }
    }

    private void HideUselessToggle(int elemCount, int itemCount)
    {
        if (itemCount >= elemCount) return;
        for (int i = itemCount; i < elemCount; i++)
        {
            m_ToggleList[i].SetViewVisible(false);
        }
    }
}
