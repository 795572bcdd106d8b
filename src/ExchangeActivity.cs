/*
 * Exchange activity panel. Refresh shows the panel and fills its description and time. It then
 * fills a pooled list of ExchangeInfo rows from the exchange table, creating rows only when the
 * pool is shorter than the table. A coroutine then waits 0.2 s and picks a row: one whose reward
 * holds a requested item id, otherwise the first row that can be exchanged. It scrolls the content
 * so that row comes into view and moves the shared selection highlight onto it. OnDisable hides
 * that highlight again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

/// <summary>
/// 兑换活动
/// </summary> 
public class ExchangeActivity : ActivityDetailBase
{
     [SerializeField]
     private GameObject  m_LayOutGroup;

     [SerializeField]
     private GameObject  m_ActivityItemPre;

     [SerializeField]
     private Text        m_ActivityDescription;

     [SerializeField]
     private Text        m_Time;

     /// <summary>
     /// Pool of rows: index i shows the table's i-th key. Rows beyond the table's count stay
     /// inactive and are never destroyed.
     /// </summary>
     private List<ExchangeInfo>  m_ExchangeInfoList = new List<ExchangeInfo>();

     void OnDisable()
     {
          CommonUI.Instance.HideActivityItemSelected();
     }

     public override void InitUI()
     {
          this.Refresh();
     }

     /// <summary>
     /// Private overload that fills the rows. Every pooled row is hidden first, so a shorter table
     /// leaves the extras hidden. Example: pool 5 and table 3 gives rows 0–2 refilled and rows 3–4
     /// hidden. Pool 2 and table 4 gives two rows reused and two created.
     /// </summary>
     private void InitUI(Dictionary<int, ItemExchangeStaticData> itemList)
     {
          for (int i = 0; i < m_ExchangeInfoList.Count; ++i)
          {
               m_ExchangeInfoList[i].gameObject.SetActive(false);
          }

          for (int i = 0; i < itemList.Count; ++i)
          {
               if (i < m_ExchangeInfoList.Count)
               {
                    // The key list is rebuilt on each pass, and the i-th key follows Dictionary
                    // enumeration order.
                    List<System.Int32> keys = new List<System.Int32>(itemList.Keys);
                    ItemExchangeStaticData item;
                    itemList.TryGetValue(keys[i],out item);
                    ExchangeInfo info = m_ExchangeInfoList[i];
                    info.gameObject.SetActive(true);
                    info.InitUI(item);
               }
               else
               {
                    // A new row goes under the layout group with its local transform reset, then
                    // is added to the pool before it is filled.
                    GameObject itemObj          = Instantiate(m_ActivityItemPre);
                    itemObj.transform.SetParent(m_LayOutGroup.transform);
                    itemObj.transform.localPosition     = Vector3.zero;
                    itemObj.transform.localRotation     = Quaternion.identity;
                    itemObj.transform.localScale        = Vector3.one;
                    m_ExchangeInfoList.Add(itemObj.GetComponent<ExchangeInfo>());

                    List<System.Int32> keys = new List<System.Int32>(itemList.Keys);
                    ItemExchangeStaticData item;
                    itemList.TryGetValue(keys[i],out item);
                    ExchangeInfo info = itemObj.GetComponent<ExchangeInfo>();
                    info.gameObject.SetActive(true);
                    info.InitUI(item);
               }
          }

     }

     private void Refresh()
     {
          gameObject.SetActive(true);
          ActivityStaticData ActivityData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
          m_ActivityDescription.text = ActivityData.Description;
          m_Time.text = ActivityData.BeginTime + " - " + ActivityData.EndTime;

          Dictionary<int, ItemExchangeStaticData> itemlist = ActivityLogic.Instance.GetActivityData().ExchangeStaticDataDic;
          // A null or empty table skips the row overload entirely, so rows from an earlier fill
          // keep their visibility, but LocateItem still runs.
          if (null != itemlist && itemlist.Count > 0)
          {
               this.InitUI(itemlist);
          }

          StartCoroutine(LocateItem());
     }

     private IEnumerator LocateItem()
     {
          // The requested id is read and then cleared, so it is used for one locate only. Only
          // positive ids count, and a later Refresh falls back to the first exchangeable row.
          int locateItemId = -1;
          if (ActivityLogic.Instance.m_LocateItemId > 0)
          {
               locateItemId = ActivityLogic.Instance.m_LocateItemId;
               ActivityLogic.Instance.m_LocateItemId = -1;
          }

          yield return new WaitForSeconds(0.2f);
          RectTransform selfRect   = this.transform as RectTransform;
          RectTransform pRect      = m_ScrollContent.transform.parent as RectTransform;
          // halfY is half the sum of this panel's height and the height of the scroll content's
          // parent, and it is used for both the offset and the clamp below.
          float halfY              = (selfRect.sizeDelta.y + pRect.sizeDelta.y) / 2;
          int idx = -1;
          if (locateItemId != -1)
          {
               // Each row's reward string for the player's sex is split on '|' into entries and
               // each entry on ','. The first field is parsed as an item id, and a non-numeric
               // field makes int.Parse throw. Example: "1001,2|1002,1" with id 1002 matches the
               // second entry. The break leaves only the inner loop, so idx ends as the last
               // matching row.
               for (int i = 0; i < m_ExchangeInfoList.Count; i++)
               {
                    ItemExchangeStaticData Config = m_ExchangeInfoList[i].m_Config;
                    string reward = Config.FemaleReward;
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
                    {
                         reward = Config.MaleReward;
                    }
                    string[] rewardlist = reward.Split('|');
                    for (int j = 0; j < rewardlist.Length; ++j)
                    {
                         string[] item = rewardlist[j].Split(',');
                         if (item.Length > 0 && int.Parse(item[0]) == locateItemId)
                         {
                              idx = i;
                              break;
                         }
                    }
               }
          }
          else
          {
               // With no requested id, the choice is the first row, in pool order, whose exchange
               // button is interactable.
               for (int i = 0; i < m_ExchangeInfoList.Count; i++)
               {
                    if (m_ExchangeInfoList[i].CanExchange())
                    {
                         idx = i;
                         break;
                    }
               }
          }

          if (idx != -1)
          {
               RectTransform rt = m_ExchangeInfoList[idx].transform as RectTransform;
               Vector3 m_Pos = rt.anchoredPosition3D;

               RectTransform rect = m_ScrollContent.transform as RectTransform;
               Vector3 pos = rect.anchoredPosition3D;
               // Example: halfY 300 and row y −450 give pos.y = 300 + 450 − 45 = 705. With a
               // content height of 1000, maxY = 1000 − 600 = 400, so the value is clamped to 400.
               float itemY = Mathf.Abs(m_Pos.y);
               pos.y = halfY + itemY - 45;

               float maxY = rect.sizeDelta.y - halfY * 2;
               if (pos.y > maxY)
               {
                    pos.y = maxY;
               }
               rect.anchoredPosition3D = pos;

               // The shared highlight is reparented to the chosen row, reset to 512×128, and made
               // first sibling so it draws beneath the row's other children.
               CommonUI.Instance.ActivityItemSelected.SetParent(m_ExchangeInfoList[idx].transform);
               CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
               CommonUI.Instance.ActivityItemSelected.localPosition = Vector3.zero;
               (CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(512, 128);
               CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
               CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling();
          }
     }
}
