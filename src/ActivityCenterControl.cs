/*
 * Activity center window that waits until the activity statuses have arrived, refreshes the tab
 * states, attaches the shared item-detail and buff-tip views to its canvas, and then picks which
 * activity view to open. ReadyToShow only starts a coroutine, so base.ReadyToShow runs after the
 * wait. AlreadyHide frees the shared views and hides the content. The choice reads and sets
 * ActivityLogic.Instance.m_HasFirstOpen, which is shared state, so the first opening takes a
 * different path from later ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Protocols;

public class ActivityCenterControl : UIWindow {

    [SerializeField]
    private ActivityContent m_ActivityContent;
    protected override void ReadyToShow(object uiData)
    {
        StartCoroutine(ReadyToShow_Routine(uiData));
    }

    /// <summary>
    /// Polls once per frame, so if the status list never fills, base.ReadyToShow is never reached.
    /// </summary>
    IEnumerator ReadyToShow_Routine(object uiData)
    {
        while (ActivityLogic.Instance.GetActivityData().GetAllActivityStatus().Count == 0)
        {
            yield return null;
        }

        m_ActivityContent.RefreshTabState();

        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform,true);
        CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform, true);

        base.ReadyToShow(uiData);
        // An explicit selection only comes through when uiData is a Dictionary<string, int>
        // holding "SelectedActivity". Any other payload, null included, falls through to the
        // default choice.
        Dictionary<string, int> uiDataDic = uiData as Dictionary<string, int>;
        if (uiDataDic != null && uiDataDic.ContainsKey("SelectedActivity"))
        {
            StartCoroutine(m_ActivityContent.ShowView(uiDataDic["SelectedActivity"]));
        }
        else
        {
            Protocols.QuestInfoBody questInfo = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(148);//7日目标指引任务
            // While quest template 148 exists with a status other than 3, the seven-day target
            // activity is preferred. An id of 0 opens the news view only on the first opening;
            // otherwise ShowView gets the id as it is, 0 included.
            if (questInfo != null && questInfo.Status != 3)
            {
                int selectActivityid = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.SevenDayTarget);
                if (selectActivityid == 0 && !ActivityLogic.Instance.m_HasFirstOpen)
                {
                    m_ActivityContent.ShowNewMessageView(ActivityGroupType.News);
                    ActivityLogic.Instance.m_HasFirstOpen = true;
                }
                else
                {
                    StartCoroutine(m_ActivityContent.ShowView(selectActivityid));
                }
            }
            else
            {
                if (!ActivityLogic.Instance.m_HasFirstOpen)
                {
                    Protocols.PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().
                        GetActivityStatusByType(StaticData.ACTIVITY_TYPE.MallRecommend);
                    if (!ActivityLogic.Instance.IsActivityClose(status))
                    {
                        m_ActivityContent.ShowMallRecommendView(ActivityGroupType.MallRecommend);
                    }
                    else
                    {
                        m_ActivityContent.ShowNewMessageView(ActivityGroupType.News);
                    }
                    ActivityLogic.Instance.m_HasFirstOpen = true;
                }
                else
                {
                    // Later openings reuse the mall recommend view only when a cache exists, and
                    // otherwise select the Limit group.
                    if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
                    {
                        m_ActivityContent.ChangeToggleState(ActivityGroupType.MallRecommend);
                        // the content was hidden with the window: the toggle's event doesn't show it again
                        m_ActivityContent.ShowMallRecommendView(ActivityGroupType.MallRecommend);
                    }
                    else
                    {
                        StartCoroutine(m_ActivityContent.SelectGroupType(ActivityGroupType.Limit));
                    }

                }
            }
        }
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.BuffTips.Free();
        base.AlreadyHide();
        m_ActivityContent.SetViewVisible(false);
    }
}
