/*
 * Queues achievement notifications and shows them one at a time as pop-ups, taking the objects
 * from the item pool built in Awake. Update shows the next pending entry only outside the dance
 * and wedding scenes, only after login, and only when more than m_IntervalTime seconds of server
 * time have passed since the last one. At most m_MaxQuantity pop-ups are visible; when that many
 * are showing, the oldest is returned early. Each pop-up hands itself back through FinishItem when
 * its fade ends.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 成就提示
/// </summary>
public class AchievementTipsControl : MonoBehaviour
{
    [SerializeField] Transform m_RootNode;
    [SerializeField] Transform m_CacheNode;
    [SerializeField] GameObject[] m_ItemPrebs;

    AchievementItemPool m_ItemPool;

    DateTime m_LastTipTime = DateTime.MinValue;
    readonly int m_MaxQuantity = 3; //最大数量
    readonly float m_IntervalTime = 0.5f; //间隔时间

    //当前显示的成就标记
    List<AchievementTipItemBase> m_RootNodeList = new List<AchievementTipItemBase>();

    //显示延迟队列
    List<AchievementItem> m_Showlist = new List<AchievementItem>();

    /// <summary>
    /// 加入成就
    /// </summary>
    public void Push(AchievementItem item)
    {
        StaticData.AchievementEntry entry = AchievementLogic.Instance.AchievementStaticDic[item.Id];
        if(entry == null)
        {
            GlobalFunc.LogError("can not find AchievementEntry by id: " + item.Id);
            return;
        }
        // None and Max have no pool queue, so entries with those table types are logged and
        // dropped instead of queued.
        AchievementType tableType = (AchievementType)entry.CountType;
        if(tableType == AchievementType.None || tableType == AchievementType.Max)
        {
            GlobalFunc.LogError("AchievementItem countType is error type = " + tableType.ToString() + "  id is " + item.Id);
            return;
        }

        m_Showlist.Add(item);
    }

    /// <summary>
    /// 辅助界面打开时，清除所有提示
    /// </summary>
    public void ClearAllTips()
    {
        m_Showlist.Clear();
        // The pool destroys only its idle objects; the visible ones are destroyed in the loop
        // below.
        m_ItemPool.Clear();

        for (int i = 0; i < m_RootNodeList.Count; i++)
        {
            AchievementTipItemBase item = m_RootNodeList[i];
            GameObject.Destroy(item.gameObject);
        }
        m_RootNodeList.Clear();
    }

    void Update()
    {
        if(CanShow() && m_Showlist.Count > 0 && LoginLogic.loginLogic.IsLoginSuccess)
        {
            DateTime curTime = ServerTime.Instance.CurServerTime;
            // m_LastTipTime starts at DateTime.MinValue, so the first pending entry passes at
            // once. After that, strictly more than 0.5 s must pass.
            if(curTime.Subtract(m_LastTipTime).TotalSeconds > m_IntervalTime)
            {
                if(m_RootNodeList.Count >= m_MaxQuantity)
                {
                    // Visible items are appended in the order they are shown, so index 0 is the
                    // oldest.
                    AchievementTipItemBase firstItem = m_RootNodeList[0];
                    FinishItem(firstItem);
                }

                AchievementItem item = m_Showlist[0];
                m_Showlist.Remove(item);

                AchievementUnit data = new AchievementUnit(item);
                AchievementTipItemBase itemObj = m_ItemPool.GetAchievementItem(data.achievementType);
                itemObj.ShowTip(FinishItem, data);

                m_RootNodeList.Add(itemObj);

                m_LastTipTime = curTime;
            }
        }
    }

    bool CanShow()
    {
        return (GlobalDefine.s_CurPlayerLocation!=EPlayerLocation.DANCESCENE && GlobalDefine.s_CurPlayerLocation!= EPlayerLocation.WEDDINGSCENE); //prevent  hide success tips
    }

    void FinishItem(AchievementTipItemBase item)
    {
        // Both eviction in Update and the fade callback come through here.
        m_ItemPool.FreeAchievementItem(item);
        if (m_RootNodeList.Contains(item))
        {
            m_RootNodeList.Remove(item);
        }
    }

    void Awake()
    {
        // Keeps the object across scene loads, so pending tips are not lost on a scene change.
        GameObject.DontDestroyOnLoad(this);
        m_ItemPool = new AchievementItemPool(m_RootNode, m_CacheNode, m_ItemPrebs);
    }
}
