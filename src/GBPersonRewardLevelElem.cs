/*
 * Fills one reward tier row with item briefs built from an ItemAddInfoList, and marks the row when
 * its stage matches. Briefs are pooled like the flag layout: existing ones are reused, new ones
 * are cloned from m_RewardItemPRe under m_LayOut, and any surplus is hidden. Clear releases the
 * briefs' atlases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocols;

public class GBPersonRewardLevelElem : MonoBehaviour
{
    [SerializeField]
    GameObject m_RewardItemPRe;
    [SerializeField]
    Transform m_LayOut;

    /// <summary>
    /// The tier this row stands for. A value of 0 means the stage tag is never shown.
    /// </summary>
    [SerializeField]
    int m_Stage;

    [SerializeField]
    GameObject m_StageTag;

    /// <summary>
    /// Holds every brief created so far, reused across Init calls.
    /// </summary>
    List<CommonItemBrief> m_ItemList = new List<CommonItemBrief>();

    public void Init(ItemAddInfoList addInfolist, int stage)
    {
        // A null list returns early and leaves the previously shown items and tag untouched.
        if (addInfolist == null)
        {
            return;
        }
        List<ItemAddInfo> list = addInfolist.itemList;
        if (list == null)
        {
            return;
        }
        for(int index = 0; index < list.Count; index++)
        {
            CommonItemBrief brief = null;
            if (index < m_ItemList.Count)
            {
                brief = m_ItemList [index];
            }
            else
            {
                GameObject go = Instantiate(m_RewardItemPRe);
                go.transform.SetParent(m_LayOut);
                if (go.GetComponent<RectTransform>() != null)
                {
                    GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
                }
                brief = go.GetComponent<CommonItemBrief>();
                if (brief != null)
                {
                    m_ItemList.Add(brief);
                }
            }
            CommonItemInfo info = new CommonItemInfo();
            info.ItemId = list[index].ItemId;
            info.Count = list[index].ItemCount;
            // The item's duration is passed as the brief's remaining time.
            info.LeftTime = list[index].ItemDuration;
            brief.InitItem(info, true);
            brief.SetViewVisible(true);
        }
        if (list.Count < m_ItemList.Count)
        {
            for (int index = list.Count; index < m_ItemList.Count; index++)
            {
                m_ItemList[index].SetViewVisible(false);
            }
        }

        if(m_Stage == 0)
        {
            m_StageTag.SetActive(false);
        }
        else
        {
            // For example, m_Stage 2 shows the tag only when stage is 2.
            m_StageTag.SetActive(m_Stage == stage);
        }
    }

    /// <summary>
    /// It only releases atlases; the briefs stay in the pool and keep their visibility.
    /// </summary>
    public void Clear()
    {
        for (int index = 0; index < m_ItemList.Count; index++)
        {
            m_ItemList[index].ReleaseAtlas();
        }
    }
}
