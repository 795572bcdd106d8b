/*
 * Collects every completed achievement from AchievementLogic and sorts them by completion date,
 * newest first. They are shown in item views that are created on demand and reused on later opens;
 * leftover views are hidden rather than destroyed.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// The history of completed achievements, newest first, one AchievementCompletedItem each.
/// </summary>
public class CompleteAchievementBox : MonoBehaviour
{
    [SerializeField]
    private AchievementCompletedItem m_ItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;

    private List<AchievementCompletedItem> m_Items = new List<AchievementCompletedItem>();

    public void ShowView()
    {
        List<AchievementUnit> units = new List<AchievementUnit>();
        foreach (List<AchievementItem> list in AchievementLogic.Instance.AchievementsArray)
        {
            if (list == null)
                continue;
            foreach (AchievementItem item in list)
            {
                if (item.flag == EAchievementFlag.Completed)
                    units.Add(new AchievementUnit(item));
            }
        }
        // b is compared with a, so the order is descending and the latest date comes first.
        units.Sort((a, b) => b.completeDate.CompareTo(a.completeDate));
        for (int i = 0; i < units.Count; ++i)
        {
            // A new view is cloned only when this open has more entries than any open before; view
            // i always shows entry i.
            if (i >= m_Items.Count)
            {
                GameObject go = Instantiate(m_ItemPrefab.gameObject);
                go.transform.SetParent(m_ItemParent);
                go.transform.localScale = Vector3.one;
                m_Items.Add(go.GetComponent<AchievementCompletedItem>());
            }
            m_Items[i].gameObject.SetActive(true);
            m_Items[i].Init(units[i], true);
        }
        for (int i = units.Count; i < m_Items.Count; ++i)
            m_Items[i].gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
