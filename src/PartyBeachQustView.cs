/*
 * Fills the star beach quest list from a state notice. It shows the countdown, then pairs each
 * configured quest entry with the player's Party-catalog achievement progress. Each entry gets one
 * row, and the rows are pooled and reused across calls.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The star beach quests of a party room: each quest with its progress, and the time left.
/// </summary>
public class PartyBeachQustView : MonoBehaviour
{
    [SerializeField]
    private PartyBeachQuestItem m_ItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;
    [SerializeField]
    private Text m_CountdownText;

    private List<PartyBeachQuestItem> m_Items = new List<PartyBeachQuestItem>();

    public void RefreshView(PartyStarBeachStateNtf ntf)
    {
        // Divides the millisecond count by 1000, so 90000 is shown as a 90-second countdown.
        m_CountdownText.text = GlobalFunc.GetCountDownTime(ntf.CountdownMs / 1000);
        List<AchievementEntry> entries = PartyLogic.partyLogic.GetBeatchQuestEntryList();
        List<AchievementItem> progress = AchievementLogic.Instance.GetItemsByAchievementCatalog(AchievementCatalog.Party);
        for (int i = 0; i < entries.Count; ++i)
        {
            // Rows are only ever added, never destroyed; when a later call has fewer entries, the
            // loop below hides the surplus rows.
            if (i >= m_Items.Count)
            {
                GameObject go = Instantiate(m_ItemPrefab.gameObject);
                go.transform.SetParent(m_ItemParent);
                // SetParent keeps the world transform, which can change the scale under a scaled
                // parent, so the scale is reset to one.
                go.transform.localScale = Vector3.one;
                m_Items.Add(go.GetComponent<PartyBeachQuestItem>());
            }
            int count = 0;
            if (progress != null)
            {
                AchievementItem item = progress.Find(a => a.Id == entries[i].Id);
                if (item != null)
                    count = item.count;
            }
            m_Items[i].gameObject.SetActive(true);
            // Progress is capped at the target Param, so a count of 7 against a Param of 5 shows
            // as 5; a missing progress list or item counts as 0.
            m_Items[i].Init(Mathf.Min(count, entries[i].Param), entries[i].Param, entries[i].Name, entries[i].Id);
        }
        for (int i = entries.Count; i < m_Items.Count; ++i)
            m_Items[i].gameObject.SetActive(false);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
