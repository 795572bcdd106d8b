/*
 * Shows one double-reward period: its begin–end text, plus a buff icon built from the prefab under
 * the buff slot, sized 28 units square and given the period's experience bonus buff id. Each
 * InitUI call adds one more icon and removes none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Protocols;

/// <summary>
///  双倍活动详情节点
/// </summary>
public class DoubleRewardElem : MonoBehaviour
{     
     [SerializeField]
     private Text       m_TxtTimeRange;

     [SerializeField]
     private BuffItem   m_PreBuffItem;

     [SerializeField]
     private RectTransform m_RecttBuffPos;

     public void InitUI(StaticData.DoubleWeekendStaticData data)
     {
          m_TxtTimeRange.text = data.BeginTime + " - " + data.EndTime;

          GameObject buffObj = Instantiate(m_PreBuffItem.gameObject);
          BuffItem   BuffItem= buffObj.GetComponent<BuffItem>();
          RectTransform rect = BuffItem.GetComponent<RectTransform>();
          rect.SetParent(m_RecttBuffPos);
          // The rect is reset through the shared helper before the fixed 28×28 size is applied, so
          // the size set here is the one that holds.
          GlobalFunc.InitialRectTransform(rect);
          rect.sizeDelta      = Vector2.one * 28;
          BuffItem.BuffData   = new BuffData() { Id = data.ExpBonusBuffId, Timeout = DateTime.MinValue };
     }
}
