/*
 * Adds a progress text to the tip, written as count/totalCount, such as 3/10, when the base Init
 * calls DoInit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AchievementScoreItem
/// </summary>
public class AchievementScoreItem : AchievementTipItemBase
{
    [SerializeField] Text m_ScorePercent;

    public override void DoInit(AchievementUnit item)
    {
        m_ScorePercent.text = item.count + "/" + item.totalCount;
    }
}
