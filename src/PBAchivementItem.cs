/*
 * Shows one achievement entry by choosing a view from m_Other by achievement type: Count 0, Score
 * 1, Normal 2, Completed 3. That view is shown and resized to width 498 for the player's own list
 * or 390 otherwise, and every other view is hidden. The simple medal summary appears only for
 * other players. An unknown type is logged and returns after the object is activated, leaving the
 * views as they were.
 */
using UnityEngine;

/// <summary>
/// 奖章背包界面的item，根据成就类型动态改变UI材质
/// </summary>
public class PBAchivementItem : MonoBehaviour
{
    [SerializeField]
    private AchievementTipItemBase[] m_Other;
    [SerializeField]
    private SimpleAchievementItem m_Self;

    /// <summary>
    /// Index 0 is the width for another player's entry and index 1 for the player's own.
    /// </summary>
    private float[] m_MyScrollRectWidth = new float[] { 390f, 498f };

    public void Hide()
    {
        for (int i = 0; i < m_Other.Length; ++i)
        {
            m_Other[i].HideView();
        }
        m_Self.SetViewVisible(false);
        gameObject.SetActive(false);
    }

    public void Refresh(AchievementUnit unit, bool isSelf)
    {
        gameObject.SetActive(true);
        int index = 0;
        if (unit.achievementType == AchievementType.Count)
        {
            index = 0;
        }
        else if (unit.achievementType == AchievementType.Score)
        {
            index = 1;
        }
        else if (unit.achievementType == AchievementType.Normal)
        {
            index = 2;
        }
        else if (unit.achievementType == AchievementType.Completed)
        {
            index = 3;
        }
        else
        {
            GlobalFunc.LogError("AchievementItem type is error" + unit.achievementType);
            return;
        }
        // An index at or beyond m_Other.Length matches no view, so every view is hidden.
        for (int i = 0; i < m_Other.Length; ++i)
        {
            if (i == index)
            {
                m_Other[i].ShowView(unit);
                Vector2 sizeTemp = m_Other[i].gameObject.GetComponent<RectTransform>().sizeDelta;
                if (isSelf)
                    sizeTemp.x = m_MyScrollRectWidth[1];
                else
                    sizeTemp.x = m_MyScrollRectWidth[0];
                m_Other[i].gameObject.GetComponent<RectTransform>().sizeDelta = sizeTemp;
            }
            else
            {
                m_Other[i].HideView();
            }
        }
        
        if (!isSelf)
        {
            m_Self.Init(unit.medalId, unit.achievementName, AchievementLogic.Instance.IsCompleted(unit.achievementId));
            m_Self.gameObject.SetActive(true);
        }
        else
        {
            m_Self.gameObject.SetActive(false);
        }
    }
}
