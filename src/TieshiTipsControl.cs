/*
 * Push raises every tip still listed by one ITEM_HEIGHT from where it stands now, then makes a new
 * tip from the prefab under m_ItemParent and appends it. m_Items holds the living tips, oldest
 * first, and m_Leaving holds those still sliding out. A tip moves from the first list to the
 * second when its life action fires or when a push overfills the stack, and it is destroyed once
 * its leave move ends. The callbacks find tips by their running Index rather than by reference.
 * ClearAllTips destroys both lists at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tips that stack up from the bottom: a new one pushes the others up, each leaves to the left when
/// its life ends, and at most MAX_COUNT stay. A tip that comes with a message model is also kept in
/// the message box.
/// </summary>
public class TieshiTipsControl : MonoBehaviour
{
    [SerializeField]
    private TieshiTipItem m_ItemPreb;
    [SerializeField]
    private Transform m_ItemParent;

    private const int MAX_COUNT = 3;
    private const float ITEM_HEIGHT = 60f;
    private const float MOVE_TIME = 0.3f;
    private const float LEAVE_DISTANCE = 600f;

    private readonly List<TieshiTipItem> m_Items = new List<TieshiTipItem>();
    private readonly List<TieshiTipItem> m_Leaving = new List<TieshiTipItem>();
    /// <summary>
    /// This only ever counts up, and ClearAllTips does not reset it, so no two tips of one control
    /// share an Index.
    /// </summary>
    private int m_NextIndex = 0;

    public void Push(string content)
    {
        // A null of this type fails the as cast in the generic overload, so nothing goes to the
        // message box.
        Push<MsgBoxItemModel>(content, null);
    }

    public void Push<T>(string content, T data)
    {
        // Data of any other type also gives null here; the tip still shows, but nothing is kept in
        // the message box.
        MsgBoxItemModel model = data as MsgBoxItemModel;
        if (model != null)
        {
            CommonUI.Instance.MsgBox.Push(model);
        }

        for (int i = 0; i < m_Items.Count; i++)
        {
            Vector3 from = m_Items[i].transform.localPosition;
            // Each tip rises from its current position. For example, after three pushes the oldest
            // sits 120 above the newest.
            m_Items[i].StartMoveUp(from, from + new Vector3(0, ITEM_HEIGHT, 0), MOVE_TIME, null);
        }

        TieshiTipItem item = Instantiate(m_ItemPreb);
        item.transform.SetParent(m_ItemParent);
        GlobalFunc.InitialTransform(item.transform);
        item.gameObject.SetActive(true);
        // Passing true lets the Text be found even when it sits on an inactive child.
        Text text = item.GetComponentInChildren<Text>(true);
        if (text != null)
            text.text = content;
        item.Index = m_NextIndex++;
        item.LifeTimeOutAction = OnItemLifeTimeOut;
        m_Items.Add(item);

        // On the fourth push the count is 4, which is more than 3, so the tip at index 0 (the
        // oldest) starts leaving and drops out of m_Items, and three tips stay.
        if (m_Items.Count > MAX_COUNT)
            OnItemLifeTimeOut(m_Items[0].Index);
    }

    public void ClearAllTips()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            Destroy(m_Items[i].gameObject);
        }
        for (int i = 0; i < m_Leaving.Count; i++)
        {
            Destroy(m_Leaving[i].gameObject);
        }
        m_Items.Clear();
        m_Leaving.Clear();
    }

    private void OnItemLifeTimeOut(int index)
    {
        // A timeout for a tip that was already evicted or cleared finds nothing here and is
        // ignored.
        TieshiTipItem item = m_Items.Find(t => t.Index == index);
        if (item != null)
        {
            m_Items.Remove(item);
            Vector3 from = item.transform.localPosition;
            item.StartMoveLeft(from, from - new Vector3(LEAVE_DISTANCE, 0, 0), MOVE_TIME, OnItemLeft);
            m_Leaving.Add(item);
        }
    }

    private void OnItemLeft(int index)
    {
        TieshiTipItem item = m_Leaving.Find(t => t.Index == index);
        if (item != null)
        {
            m_Leaving.Remove(item);
            Destroy(item.gameObject);
        }
    }
}
