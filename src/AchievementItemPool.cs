/*
 * Keeps reusable achievement tip objects in one queue per achievement type between None and Max,
 * with the queue for a type at slot (int)type - 1. GetAchievementItem takes an idle object from
 * that queue or instantiates the matching prefab, puts it under the parent node and leaves it
 * inactive for the caller to show. FreeAchievementItem puts the object back in its queue, moves it
 * under the catch node when one is set, and hides it. Clear destroys only the queued idle objects;
 * items handed out and not yet freed are left alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementItemPool
{
    private Transform m_Parent;
    private List<GameObject> m_ItemPrebs = new List<GameObject>();
    /// <summary>
    /// Sized (int)Max - 1, so each type above None and below Max gets its own queue.
    /// </summary>
    private Queue<AchievementTipItemBase>[] m_ItemListArray = new Queue<AchievementTipItemBase>[(int)AchievementType.Max - 1];
    private Transform m_CatchNode;
    private int m_NameIndex = 0;

    public AchievementItemPool(Transform parent, Transform catchNode, GameObject[] prefabObjs)
    {
        m_Parent = parent;
        m_ItemPrebs.AddRange(prefabObjs);
        // Orders prefabs by their declared type, so index (int)type - 1 picks the prefab of that
        // type when there is exactly one prefab per type.
        m_ItemPrebs.Sort((a1, a2) => { return a1.GetComponent<AchievementTipItemBase>().AchievementType.CompareTo(a2.GetComponent<AchievementTipItemBase>().AchievementType); });
        m_CatchNode = catchNode;

        for (int i = 0; i < m_ItemListArray.Length; i++)
        {
            m_ItemListArray[i] = new Queue<AchievementTipItemBase>();
        }
    }

    /// <summary>
    /// 获取成就
    /// </summary>
    public AchievementTipItemBase GetAchievementItem(AchievementType type, bool atHead = false)
    {
        AchievementTipItemBase item = null;
        // None, Max and anything outside that range return null, so callers must handle a missing
        // item.
        if(type > AchievementType.None && type < AchievementType.Max)
        {
            Queue<AchievementTipItemBase> itemQueue = m_ItemListArray[(int)type - 1];
            if(itemQueue.Count > 0)
            {
                item = itemQueue.Dequeue();
            }
            else
            {
                GameObject obj = GameObject.Instantiate(m_ItemPrebs[(int)type - 1]);
                item = obj.GetComponent<AchievementTipItemBase>();
                // Fresh instances are named by a running counter: 0, 1, 2 and so on. Clear
                // restarts it at 0.
                obj.name = m_NameIndex.ToString();
                ++m_NameIndex;
            }

            item.transform.SetParent(m_Parent);
            if (atHead)
            {
                item.transform.SetAsFirstSibling();
            }

            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;

            // Returned inactive; ShowTip on the item activates it.
            item.gameObject.SetActive(false);
        }

        return item;
    }

    /// <summary>
    /// 归还成就
    /// </summary>
    public void FreeAchievementItem(AchievementTipItemBase item)
    {
        AchievementType type = item.AchievementType;
        // An item whose type is out of range is not queued, but it is still moved and hidden
        // below.
        if (type > AchievementType.None && type < AchievementType.Max)
        {
            m_ItemListArray[(int)type - 1].Enqueue(item);
        }

        if (m_CatchNode != null)
        {
            item.transform.SetParent(m_CatchNode);
        }
        
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.transform.localRotation = Quaternion.identity;

        item.HideView();
    }

    /// <summary>
    /// clear
    /// </summary>
    public void Clear()
    {
        m_NameIndex = 0;
        for (int i = 0; i < m_ItemListArray.Length; i++)
        {
            var moveArray = m_ItemListArray[i].ToArray();
            for (int j = 0; j < m_ItemListArray[i].Count; j++)
            {
                var item = moveArray[j];
                GameObject.Destroy(item.gameObject);
            }
            m_ItemListArray[i].Clear();
        }
    }
}
