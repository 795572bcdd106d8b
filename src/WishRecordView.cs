/*
 * Shows a scrolling list of wish-star records while keeping at most ItemMaxCount rows alive, and
 * recycles row objects as the content scrolls. m_AllItems holds the rows from lowest to highest
 * record index, while their sibling order is reversed so that the highest index comes first in the
 * layout. After a drag ends or the scroll value moves, RefreshContent swaps rows at either end and
 * shifts the container by the swapped row's height. Rows are pooled by whether the record belongs
 * to the local player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine.UI;

public class WishRecordView : MonoBehaviour {
    public int ItemMaxCount = 8;
    [SerializeField]
    RectTransform m_RecordContainer;
    [SerializeField]
    WishRecordOwn m_WishRecordOwnPrefab;
    [SerializeField]
    WishRecordOther m_WishRecordOtherPrefab;
    [SerializeField]
    RectTransform m_UnActiveRoot;

    List<GameObject> m_AllItems = new List<GameObject>();
    /// <summary>
    /// The highest and lowest record indices currently shown as rows; the two always move together,
    /// so the window keeps its size.
    /// </summary>
    int m_TopIndex;
    int m_BottomIndex;
    float m_TopLine = 100;
    List<WishStarRecord> m_StarRecords;
    /// <summary>
    /// Rows in use and pooled rows, both keyed by whether the record is the local player's; a
    /// pooled row is only reused for the same kind.
    /// </summary>
    Dictionary<bool, List<GameObject>> m_RecordElems = new Dictionary<bool, List<GameObject>>();
    Dictionary<bool, List<GameObject>> m_UnActiveChatElems = new Dictionary<bool, List<GameObject>>();
    [SerializeField]
    VerticalLayoutGroup m_VerticalLayoutGroup;
    bool m_InDrag;

    public void RefreshView(List<WishStarRecord> starRecords)
    {
        gameObject.SetActive(true);
        ClearAllItems();
        m_AllItems.Clear();
        m_StarRecords = starRecords;
        m_RecordContainer.anchoredPosition = new Vector2(m_RecordContainer.anchoredPosition.x, 0);

        // With 20 records and ItemMaxCount 8 this shows indices 12 to 19; with 3 records it shows
        // 0 to 2; with none the loop below is skipped.
        m_TopIndex = m_StarRecords.Count - 1;
        m_BottomIndex = m_StarRecords.Count <= ItemMaxCount ? 0 : m_TopIndex - ItemMaxCount + 1;

        for (var i = m_BottomIndex; i <= m_TopIndex; i++)
        {
            OnRecvChatNtf(m_StarRecords[i]);
        }
    }
    public void OnBeginDrag(BaseEventData eventData)
    {
        m_InDrag = true;
    }
    public void OnEndDrag(BaseEventData eventData)
    {
        m_InDrag = false;
        RefreshContent();
    }
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        if (vec.sqrMagnitude > 0)
        {
            RefreshContent();
        }
    }

    private float GetItemHeight(int index)
    {
        var last = m_AllItems[index];
        return last.GetComponent<LayoutElement>().preferredHeight;
    }

    private void RefreshContent()
    {
        // Recycling is skipped mid-drag and when every record already fits in the window.
        if (!m_InDrag && m_StarRecords.Count > ItemMaxCount)
        {

            // While the container stays above m_TopLine even without the top row, and earlier
            // records remain, the top row is moved to the bottom to hold the next earlier record.
            while (m_RecordContainer.anchoredPosition.y - m_VerticalLayoutGroup.spacing - GetItemHeight(m_AllItems.Count - 1) > m_TopLine && m_BottomIndex > 0)
            {
                MoveTopItemBottom();
            }
            // While the container sits below m_TopLine and later records remain, the bottom row is
            // recycled into a new top row for the next later record.
            while (m_RecordContainer.anchoredPosition.y < m_TopLine && m_TopIndex < m_StarRecords.Count - 1)
            {
                MoveBottomItemTop(true);
            }
        }
    }

    void MoveTopItemBottom()
    {
        // Measured before the row is recycled, because the container moves down by exactly the
        // height that leaves the top.
        var offset = m_VerticalLayoutGroup.spacing + GetItemHeight(m_AllItems.Count - 1);

        RecoverRecordItem(m_StarRecords[m_TopIndex], m_AllItems[m_AllItems.Count - 1]);
        m_AllItems.RemoveAt(m_AllItems.Count - 1);
        m_TopIndex--;
        m_BottomIndex--;

        var anchoredPos = m_RecordContainer.anchoredPosition;
        anchoredPos.y -= offset;
        m_RecordContainer.anchoredPosition = anchoredPos;

        var go = CheckCreateChatItem(m_StarRecords[m_BottomIndex]);
        go.transform.SetParent(m_RecordContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        // Last sibling puts the earlier record at the visual bottom, and Insert(0) keeps
        // m_AllItems in ascending index order.
        go.transform.SetAsLastSibling();
        m_AllItems.Insert(0, go);
    }
    void MoveBottomItemTop(bool resetPos)
    {
        RecoverRecordItem(m_StarRecords[m_BottomIndex], m_AllItems[0]);
        m_AllItems.RemoveAt(0);
        m_TopIndex++;
        m_BottomIndex++;

        var go = CheckCreateChatItem(m_StarRecords[m_TopIndex]);
        go.transform.SetParent(m_RecordContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.SetSiblingIndex(0);
        m_AllItems.Add(go);

        // Measured on the row just added, so the container moves up by the height that the new top
        // row pushes everything down.
        if (resetPos)
        {
            var offset = m_VerticalLayoutGroup.spacing + GetItemHeight(m_AllItems.Count - 1);
            var anchoredPos = m_RecordContainer.anchoredPosition;
            anchoredPos.y += offset;
            m_RecordContainer.anchoredPosition = anchoredPos;
        }
    }
    void OnRecvChatNtf(WishStarRecord chatNtf)
    {
        var go = CheckCreateChatItem(chatNtf);
        m_AllItems.Add(go);
        go.transform.SetParent(m_RecordContainer);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.SetSiblingIndex(0);
    }

    void RecoverRecordItem(WishStarRecord record, GameObject go)
    {
        var isSelf = record.playerInfo.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        List<GameObject> normalRecordElems;
        // If no in-use list exists yet for this kind, nothing happens to the row.
        if (m_RecordElems.TryGetValue(isSelf, out normalRecordElems))
        {
            normalRecordElems.Remove(go);
            go.transform.SetParent(m_UnActiveRoot);
            var dictElems = CreateDictValueByKey(isSelf, m_UnActiveChatElems);
            dictElems.Add(go);
        }
    }

    GameObject CheckCreateChatItem(WishStarRecord record)
    {
        var isSelf = record.playerInfo.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        GameObject chatRecord;
        var normalRecordElems = GetDictValueByKey(isSelf, m_UnActiveChatElems);
        // Reuses the first pooled row of the matching kind, or instantiates the own or other
        // prefab when none is pooled.
        if (normalRecordElems != null && normalRecordElems.Count > 0)
        {
            chatRecord = normalRecordElems[0];
            normalRecordElems.RemoveAt(0);
        }
        else
        {
            chatRecord = GameObject.Instantiate(isSelf ? m_WishRecordOwnPrefab.gameObject : m_WishRecordOtherPrefab.gameObject);
        }
        var recordOwn = chatRecord.GetComponent<WishRecordOwn>();
        if(recordOwn != null)
        {
            // Own rows are laid out against a fixed total width of 300.
            recordOwn.RefreshUI(record, 300);
        }
        var recordOther = chatRecord.GetComponent<WishRecordOther>();
        if(recordOther != null)
        {
            recordOther.RefreshUI(record);
        }

        // Every row handed out is registered as in use, so that ClearAllItems and SetViewVisible
        // can pool it later.
        var dictElems = CreateDictValueByKey(isSelf, m_RecordElems);
        dictElems.Add(chatRecord);
        return chatRecord;
    }

    public void SetViewVisible(bool visible)
    {
        // Hiding returns all in-use rows to the pool under m_UnActiveRoot in the same way
        // ClearAllItems does; showing only reactivates the view.
        if (!visible)
        {
            foreach (var pair in m_RecordElems)
            {
                var dictElems = CreateDictValueByKey(pair.Key, m_UnActiveChatElems);
                for(var i = 0; i < pair.Value.Count; i++)
                {
                    pair.Value[i].transform.SetParent(m_UnActiveRoot);
                    dictElems.Add(pair.Value[i]);
                }
                m_RecordElems[pair.Key].Clear();
            }
        }
        gameObject.SetActive(visible);
    }
    
    List<GameObject> GetDictValueByKey(bool isSelf, Dictionary<bool, List<GameObject>> dict)
    {
        List<GameObject> dictValue;
        if (!dict.TryGetValue(isSelf, out dictValue))
        {
            return null;
        }
        return dictValue;
    }

    List<GameObject> CreateDictValueByKey(bool isSelf, Dictionary<bool, List<GameObject>> dict)
    {
        List<GameObject> dictValue;
        if (!dict.TryGetValue(isSelf, out dictValue))
        {
            dictValue = new List<GameObject>();
            dict.Add(isSelf, dictValue);
        }
        return dictValue;
    }

    private void ClearAllItems()
    {
        foreach (var pair in m_RecordElems)
        {
            var dictElems = CreateDictValueByKey(pair.Key, m_UnActiveChatElems);
            for (var i = 0; i < pair.Value.Count; i++)
            {
                pair.Value[i].transform.SetParent(m_UnActiveRoot);
                dictElems.Add(pair.Value[i]);
            }
            m_RecordElems[pair.Key].Clear();
        }
    }
}
