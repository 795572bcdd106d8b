/*
 * Shows a grid of location entries built once from LocationStaticData and reports the picked area
 * to a callback supplied by the caller. InitView must run before any selection. It stores the
 * callback, shows the view, builds the items on first use only, and then marks the entry matching
 * the given area id. OnSelectArea forwards the choice and hides the view.
 */
using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class LocationView : MonoBehaviour
{
    [SerializeField] private GridLayoutGroup m_GridLayoutGroup;
    [SerializeField] private GameObject m_LocationItemPreb;
    private Action<int, string> m_OnSelectLocation;
    /// <summary>
    /// Guards ShowView so that repeated InitView calls reuse the existing items instead of
    /// instantiating duplicates.
    /// </summary>
    public bool HasInited { get; set; }
    private readonly List<LocationItem> m_LocationList = new List<LocationItem>();

    public void InitView(Action<int, string> onSelectLocation, int areaId)
    {
        m_OnSelectLocation = onSelectLocation;
        SetViewVisible(true);
        if (!HasInited)
        {
           ShowView();
            HasInited = true;
        }
        // Each item gets its checked image set or cleared on every call, so a mark from an earlier
        // call never survives.
        for (int i = 0; i < m_LocationList.Count; i++)
        {
            if (m_LocationList[i].GetAreaId() == areaId)
            {
                m_LocationList[i].OnShowCheckedImg(true);
            }
            else
            {
                m_LocationList[i].OnShowCheckedImg(false);
            }
        }
    }
  
    private void ShowView()
    {
        var locations = StaticDataVisitor.Instance.GetDataEnumerator<LocationStaticData>();
        var iter = locations.GetEnumerator();
        while (iter.MoveNext())
        {
            var curLocation = iter.Current;
            if (curLocation == null)
            {
                // Enumeration stops at the first null entry, so any entries after it get no item.
                break;
            }
            GameObject locationItemGo = Instantiate(m_LocationItemPreb);
            locationItemGo.transform.SetParent(m_GridLayoutGroup.transform);
            // SetParent keeps the world transform by default, so scale and position are reset to
            // sit in the grid's local space.
            locationItemGo.transform.localScale = Vector3.one;
            locationItemGo.transform.localPosition = Vector3.zero;
            LocationItem locationItem = locationItemGo.GetComponent<LocationItem>();
            locationItem.InitItem(curLocation, this);
        
            m_LocationList.Add(locationItem);
        }
    }
    public void OnSelectArea(int id, string areaName)
    {
        if (m_OnSelectLocation != null)
        {
            // The callback is optional; with none set, the choice is dropped but the view still
            // hides.
            m_OnSelectLocation(id, areaName);
        }
        SetViewVisible(false);
    }

    public void OnCancelBtnClick()
    {
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void DestroySelf()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
