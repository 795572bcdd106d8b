/*
 * Shows an online-reward activity panel with its description, time range and one element per
 * reward entry showing that entry's claim state. InitUI builds the elements once from the activity
 * data, and the refresh event re-reads each element's state into it. Each time the panel is
 * enabled, a coroutine picks one element, scrolls the content so it is in view and moves the
 * shared CommonUI selection marker onto it. The marker is hidden again when the panel is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class OnlineRewardContent : ActivityDetailBase
{
    [SerializeField]
    private RectTransform m_ElemContainer;
    [SerializeField]
    private OnlineDayRewardElem m_ElemPrefab;
    [SerializeField]
    private Text m_ActivityDescription;
    [SerializeField]
    private Text m_TimeRange;

    private List<OnlineDayRewardElem> m_Elems = new List<OnlineDayRewardElem>();
    private void OnEnable()
    {
        EventManager.AddU2UEventListener("L2U_PlayerOnlineRewardRefresh", HandlePlayerGetOnlineRewardRsp);

        StartCoroutine(LocateItem());
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerOnlineRewardRefresh", HandlePlayerGetOnlineRewardRsp);

        CommonUI.Instance.HideActivityItemSelected();
    }

    public override void InitUI()
    {
        // The flag keeps repeated InitUI calls from instantiating a second set of elements into
        // the container.
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;

            ActivityStaticData staticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
            m_ActivityDescription.text = staticData.Description;
            m_TimeRange.text = staticData.BeginTime + " - " + staticData.EndTime;


            Dictionary<int, OnlineRewardStaticData> pool = ActivityLogic.Instance.GetActivityData().OnlineRewardStaticDataDic;

            // Elements follow the dictionary's enumeration order, and m_Elems keeps that same
            // order for the refresh handler and LocateItem.
            foreach (KeyValuePair<int,OnlineRewardStaticData> iter in pool)
            {
                GameObject rewardElemObj = Instantiate(m_ElemPrefab.gameObject);
                OnlineDayRewardElem rewardElemScr = rewardElemObj.GetComponent<OnlineDayRewardElem>();
                m_Elems.Add(rewardElemScr);
                rewardElemScr.InitUI(iter.Value);

                EOnlineRewardState onlineState = ActivityLogic.Instance.GetActivityData().GetOnlineRewardStateById(iter.Key);
                rewardElemScr.RefreshUI(onlineState);

                // SetParent keeps world position by default, so the local position and scale are
                // reset afterwards to place the element cleanly under the container.
                Transform tran = rewardElemObj.transform;
                tran.SetParent(m_ElemContainer);
                tran.localPosition = Vector3.zero;
                tran.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Looks up each element's state again by its static data Id, so only elements created by
    /// InitUI are refreshed.
    /// </summary>
    private void HandlePlayerGetOnlineRewardRsp()
    {
        for (int i = 0; i < m_Elems.Count; i++)
        {
            EOnlineRewardState onlineState = ActivityLogic.Instance.GetActivityData().GetOnlineRewardStateById(m_Elems[i].m_OnlineRewardStaticData.Id);
            m_Elems[i].RefreshUI(onlineState);
        }
    }

    private IEnumerator LocateItem()
    {
        // The requested item id is read and reset to -1 before the wait, so each request is used
        // by only one enable.
        int itemId = -1;
        if (ActivityLogic.Instance.m_LocateItemId != -1)
        {
            itemId = ActivityLogic.Instance.m_LocateItemId;
            ActivityLogic.Instance.m_LocateItemId = -1;
        }

        yield return new WaitForSeconds(0.2f);

        RectTransform selfRect = transform as RectTransform;
        RectTransform pRect = m_ScrollContent.transform.parent as RectTransform;
        // Half the sum of this panel's height and the scroll parent's height, for example (600 +
        // 400) / 2 = 500.
        float halfY = ((selfRect.sizeDelta).y + (pRect.sizeDelta).y) / 2;

        int idx = -1;
        // With a requested item, pick the first entry whose sex-specific reward holds that item
        // and which CanJump accepts; otherwise pick the first entry that can be claimed now.
        if (itemId != -1)
        {
            for (int i = 0; i < m_Elems.Count; ++i)
            {
                string reward = m_Elems[i].m_OnlineRewardStaticData.FemaleRewardItem;
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
                {
                    reward = m_Elems[i].m_OnlineRewardStaticData.MaleRewardItem;
                }
                bool have = ActivityLogic.Instance.GetActivityData().HaveItem(reward, itemId);
                if (have && CanJump(m_Elems[i].m_OnlineRewardStaticData))
                {
                    idx = i;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_Elems.Count; ++i)
            {
                EOnlineRewardState state = ActivityLogic.Instance.GetActivityData().GetOnlineRewardStateById(m_Elems[i].m_OnlineRewardStaticData.Id);
                if (state == EOnlineRewardState.CanGetReward)
                {
                    idx = i;
                    break;
                }
            }
        }

        // If there are no elements or nothing matches, idx stays -1 and the view neither scrolls
        // nor shows the marker.
        if (idx != -1)
        {
            Vector3 m_Pos = (m_Elems[idx].transform as RectTransform).anchoredPosition3D;
            RectTransform rect = m_ScrollContent.transform as RectTransform;
            Vector3 pos = rect.anchoredPosition3D;
            // Example: halfY 500 and an element y of -300 give 500 + 300 - 68 = 732.
            pos.y = halfY + Mathf.Abs(m_Pos.y) - 68;

            // The offset is capped: with a content height of 1200, maxY is 1200 - 1000 = 200, so
            // 732 becomes 200.
            float maxY = rect.sizeDelta.y - halfY * 2;
            if (pos.y > maxY)
            {
                pos.y = maxY;
            }
            rect.anchoredPosition3D = pos;

            // The marker is a single shared transform, so parenting it here moves it away from
            // wherever it was shown before.
            CommonUI.Instance.ActivityItemSelected.SetParent(m_Elems[idx].transform);
            CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
            CommonUI.Instance.ActivityItemSelected.localPosition = Vector3.zero;
            (CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(512, 128);
            CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
            CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling(); //防止面板被遮住
        }
    }

    /// <summary>
    /// Returns true when the entry can be claimed now, or when its BeginTime parses and is later
    /// than the current server time. It returns false for an unparseable BeginTime or an entry that
    /// has started but cannot be claimed.
    /// </summary>
    private bool CanJump(OnlineRewardStaticData data)
    {
        EOnlineRewardState state = ActivityLogic.Instance.GetActivityData().GetOnlineRewardStateById(data.Id);
        if(state == EOnlineRewardState.CanGetReward)
        { return true; }

        DateTime beginTime;
        if (DateTime.TryParse(data.BeginTime, out beginTime) && DateTime.Compare(beginTime, ServerTime.Instance.CurServerTime) > 0)
        { return true; }

        return false;
    }
}
