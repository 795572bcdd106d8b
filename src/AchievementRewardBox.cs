/*
 * Shows achievement entries, sorted, in a scroll list and routes an entry's action to the parent
 * control, which SetParent must supply before any item calls GoAchievement.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;

public class AchievementRewardBox : MonoBehaviour
{
    [SerializeField]
    ScrollListView m_ScrollListView;

    AchievementUIControl m_UIControl;

    public void SetParent(AchievementUIControl parent)
    {
        m_UIControl = parent;
    }

    public void ShowView(List<AchievementUnit> unitList)
    {
        // A null list leaves the view as it was, neither refreshed nor shown.
        if (unitList == null)
        {
            return;
        }
        // Unfinished entries sort before completed ones, then lower priority first, then lower id;
        // priorities 3 and 1 put the 1 first. The caller's list is reordered in place.
        unitList.Sort(delegate(AchievementUnit a1, AchievementUnit a2)
        {
            if (a1.flag == EAchievementFlag.Completed && a2.flag == EAchievementFlag.DoNotFinished)
            {
                return 1;
            }
            else if (a1.flag == EAchievementFlag.DoNotFinished && a2.flag == EAchievementFlag.Completed)
            {
                return -1;
            }

            if (a1.priority != a2.priority)
            {
                return a1.priority - a2.priority;
            }
            return a1.achievementId - a2.achievementId;
        });

        List<object> itemDatas = new List<object>();
        for (int i = 0; i < unitList.Count; ++i)
        {
            AchievementRewardItemInitData initData = new AchievementRewardItemInitData();
            // Each item calls back here, so a tap reaches the parent's GoCurAchievement.
            initData.action = GoAchievement;
            initData.unit = unitList[i];
            itemDatas.Add(initData);
        }

        m_ScrollListView.RefreshData(itemDatas);
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    void GoAchievement(int id)
    {
        m_UIControl.GoCurAchievement(id);
    }
}
