/*
 * Builds the double-reward activity panel a single time: the activity's description and begin–end
 * time come from its static data, then one DoubleRewardElem row is spawned under the container for
 * each entry of the double-weekend table, and that row is handed its entry. The m_HasInitUI flag
 * makes every later InitUI call return without touching the panel.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

/// <summary>
/// 双倍活动详情
/// </summary>
public class DoubleRewardContent : ActivityDetailBase
{
     [SerializeField]
     private Text             m_ActivityDescription;

     [SerializeField]
     private Text             m_TimeRange;

     [SerializeField]
     private RectTransform    m_ElemContainer;

     [SerializeField]
     private DoubleRewardElem m_ElemPrefab;

     /// <summary>
     /// Rows are kept in the order they were created and are neither reused nor cleared here.
     /// </summary>
     private List<DoubleRewardElem> m_Elems = new List<DoubleRewardElem>();

     public override void InitUI()
     {
          // The flag is set before any data is read, so even an exception further down leaves the
          // panel marked as built.
          if (!m_HasInitUI)
          {
               m_HasInitUI = true;

               ActivityStaticData ActivityData          = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
               m_ActivityDescription.text               = ActivityData.Description;
               m_TimeRange.text                         = ActivityData.BeginTime + " - " + ActivityData.EndTime;

               Dictionary<int, DoubleWeekendStaticData> DoubleWeekendDic = ActivityLogic.Instance.GetActivityData().DoubleWeekendStaticDataDic;
               // Rows are parented in the order the dictionary enumerates, which sets their
               // sibling order in the container.
               foreach(var item in DoubleWeekendDic)
               {
                    GameObject      obj             = Instantiate(m_ElemPrefab.gameObject);
                    DoubleRewardElem doubleReward    = obj.GetComponent<DoubleRewardElem>();
                    m_Elems.Add(doubleReward);

                    Transform       tfObj           = obj.transform;
                    // SetParent keeps the world transform, so local position and scale are reset
                    // afterwards to put the row at the container origin at unit scale.
                    tfObj.SetParent(m_ElemContainer);
                    tfObj.localPosition              = Vector3.zero;
                    tfObj.localScale                 = Vector3.one;

                    doubleReward.InitUI(item.Value);
               }
          }
     }
}
