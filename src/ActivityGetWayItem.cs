/*
 * One row in an item's list of ways to obtain it. Assigning Data decides whether the row offers a
 * jump, based on whether the linked activity is open and its rewards include the item; it then
 * colours the label and sizes the button. Clicks go back to the owning ActivityItemGetWayView
 * stored by Init.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// 获取道具的方式
public class ActivityGetWayItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private GameObject m_GoObj;
    [SerializeField]
    private Button m_TextBtn;

    private ActivityItemGetWayView m_ItemGetWayView;

    public EGetWayType m_GetWayType;

    /// <summary>
    /// Recomputed on every Data assignment, and it also sets whether the go marker shows and the
    /// button is interactable.
    /// </summary>
    public bool canJump;

    private StaticData.BrushesDropConf m_Data;

    /// <summary>
    /// Data is assigned first, which runs the whole setter; the view reference is needed only
    /// later, by OnClickGoBtn.
    /// </summary>
    public void Init(ActivityItemGetWayView view, StaticData.BrushesDropConf data)
    {
        Data = data;
        m_ItemGetWayView = view;
    }

    /// 点击跳转按钮
    public void OnClickGoBtn()
    {
        m_ItemGetWayView.OnClickGoBtn(this);
    }
    ///对应的战利品的数据
    public StaticData.BrushesDropConf Data
    {
        // canJump is reset on every assignment, so reusing this item with new data starts from
        // false.
        set
        {
            m_Data = value;
            canJump = false;

            ///获取道具途径
            ///是否为限时活动
            if (m_Data.ActivityId != 0)
            {
                var activityId = m_Data.ActivityId;

                
                ///限时活动是否开启
                var status = ActivityLogic.Instance.GetActivityData().GetActivityStatusById(activityId);
                // Only an OPENING status continues; a null status or any other status keeps
                // canJump false.
                if (status != null && status.activityStatus== ACTIVITY_STATUS_TYPE.OPENING)
                {
                    //根据道具和类型，点击跳转按钮
                    var type = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(activityId);
                    ///如果是精彩活动
                    if (type == StaticData.ACTIVITY_TYPE.ItemExchange)
                    {
                        var configs = ActivityLogic.Instance.GetActivityData().ExchangeStaticDataDic;

                        // Each reward string is a '|'-separated list whose entries start with an
                        // item id before the first ','. For "101,2|205,1" and ItemId 205, the
                        // second entry matches. The break leaves only the inner loop, so later
                        // configs are still scanned, which cannot turn canJump back to false. An
                        // entry whose first field is not an integer makes int.Parse throw.
                        var list = new List<StaticData.ItemExchangeStaticData>(configs.Values);
                        for (int i = 0; i < list.Count; i++)
                        {
                            string rewards = list[i].FemaleReward;
                            // Male players use the male reward column, and everyone else uses the
                            // female one.
                            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
                            {
                                rewards = list[i].MaleReward;
                            }
                            var itemDatas = rewards.Split('|');
                            foreach (var item in itemDatas)
                            {
                                var itemFields = item.Split(',');
                                if (itemFields.Length > 0 && int.Parse(itemFields[0]) == value.ItemId)
                                {
                                    canJump = true;
                                    break;
                                }
                            }
                        }                        
                    }
                    ///如果是签到活动
                    if (type == StaticData.ACTIVITY_TYPE.OnlineReward)
                    {
                        var configs = ActivityLogic.Instance.GetActivityData().OnlineRewardStaticDataDic;

                        var list = new List<StaticData.OnlineRewardStaticData>(configs.Values);
                        for (int i = 0; i < list.Count; i++)
                        {
                            string rewards = list[i].FemaleRewardItem;
                            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
                            {
                                rewards = list[i].MaleRewardItem;
                            }

                            // A config containing the item enables the jump only if CanJump holds.
                            // The first config that passes stops the scan; one that fails leaves
                            // canJump false and the scan continues.
                            var hasItem = ActivityLogic.Instance.GetActivityData().HaveItem(rewards, value.ItemId);
                            if (hasItem)
                            {
                                canJump = CanJump(list[i]);
                                if(canJump)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    
                }
            }

            // Only a jumpable row has its button width fitted to the label's preferred width. A
            // row that cannot jump keeps whatever width it had before.
            m_GoObj.gameObject.SetActive(canJump);
            m_TextBtn.interactable = canJump;
            if (canJump)
            {
                m_NameText.text = "<color=#00FF00FF>" + SystemTips.GetTipsContent("GetWay") + m_Data.Name.ToString() + "</color>";
                float width = m_NameText.preferredWidth;
                RectTransform itemRectTransform = (RectTransform)m_TextBtn.transform;
                itemRectTransform.sizeDelta = new Vector2(width, itemRectTransform.sizeDelta.y);
            }
            else
            {
                m_NameText.text = "<color=white>" + SystemTips.GetTipsContent("GetWay") + m_Data.Name.ToString() + "</color>";
            }
        }
        get
        {
            return m_Data;
        }
    }

    /// <summary>
    /// True when the reward can be collected now, or when BeginTime parses and lies after the
    /// current server time (for example, an hour ahead). A past or unparsable begin time gives
    /// false unless the reward is collectable.
    /// </summary>
    bool CanJump(StaticData.OnlineRewardStaticData data)
    {
        EOnlineRewardState state = ActivityLogic.Instance.GetActivityData().GetOnlineRewardStateById(data.Id);
        if (state == EOnlineRewardState.CanGetReward)
        {
            return true;
        }
        DateTime time;
        if (DateTime.TryParse(data.BeginTime, out time) && DateTime.Compare(time, ServerTime.Instance.CurServerTime) > 0)
        {
            return true;
        }

        return false;
    }
}
