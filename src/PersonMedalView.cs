using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The head medals a player wears, on their personal board: one slot per medal id of the player's
/// medal text; medals beyond the slots are not shown.
/// </summary>
public class PersonMedalView : MonoBehaviour
{
    [SerializeField]
    private NewMedalItem[] m_MedalItems;

    public void Init(string medal)
    {
        List<int> medals = AchievementLogic.Instance.GetHeadMedalIDs(medal);
        for (int i = 0; i < m_MedalItems.Length; i++)
        {
            m_MedalItems[i].SetViewVisible(false);
            if (i < medals.Count)
            {
                m_MedalItems[i].gameObject.SetActive(true);
                m_MedalItems[i].Init(medals[i], true);
            }
        }
    }
}
