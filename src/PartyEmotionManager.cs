/*
 * Builds a panel of emotion items once, from the party data's emotion animation table, and
 * afterwards only toggles the panel's active state. ShowView creates the items on its first call,
 * HideView and OnClickClose deactivate the panel, and OnDestroy hides every created item and
 * empties the list.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class PartyEmotionManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_EmotionItemPre;
    [SerializeField]
    Transform m_Layout;
    /// <summary>
    /// Guards the one-time build, so later ShowView calls reuse the existing items instead of
    /// instantiating duplicates.
    /// </summary>
    bool m_FirstShow = true;
    List<PartyEmotionItem> m_ItemList = new List<PartyEmotionItem>();

    public void ShowView()
    {
        if (m_FirstShow)
        {
            // Cleared before the null check, so a null dictionary on first show is not retried and
            // the panel stays empty.
            m_FirstShow = false;
            Dictionary<int, EmotionAnimationEntry> dic = PartyLogic.partyLogic.PartyData.EmotionAniDic;
            if (dic != null)
            {
                foreach (KeyValuePair<int, EmotionAnimationEntry> kvp in dic)
                {
                    GameObject itemObj = Instantiate(m_EmotionItemPre);
                    // Each dictionary entry yields one item under m_Layout, added in enumeration
                    // order.
                    itemObj.transform.SetParent(m_Layout);
                    GlobalFunc.InitialRectTransform(itemObj.GetComponent<RectTransform>()); // 修正预设体对齐问题
                    PartyEmotionItem item = itemObj.GetComponent<PartyEmotionItem>();
                    m_ItemList.Add(item);
                    item.Init(kvp.Value);
                }
            }
        }
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        HideView();
    }

    void OnDestroy()
    {
        for (var i = 0; i < m_ItemList.Count; ++i)
        {
            // Each created item is hidden before the list drops its references.
            m_ItemList[i].SetVisible(false);
        }
        m_ItemList.Clear();
    }
}
