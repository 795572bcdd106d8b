/*
 * A dialog listing expired outfit items. OnShowErrorItems stores a callback and its data, moves
 * old elements into a pool, and fills one element per item before showing. OnUnBuyExpired hides
 * the dialog and invokes the callback with the stored data. OnBuyExpired hides it and quick-buys
 * every listed item id without invoking the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;
using Protocols;

/// <summary>
/// 搭配过期处理界面
///  
/// 搭配列表存在过期的衣服：选择继续（取消过期的品类）；选择提示（出提示）
/// 搭配列表过期的衣服提示购买，如果玩家确认将购买列表中其他过期的品类
/// </summary>
public class CollocationErrorView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PreItemElement;

    [SerializeField]
    private Transform m_ErrorItemParent;

    public Callback<object> m_CallBack;

    private object m_Data;

    private List<ItemElem> m_ItemElementList = new List<ItemElem>();
    private List<ItemElem> m_ItemElementPool = new List<ItemElem>();

    private List<BasicItem> m_ErrorList = new List<BasicItem>(); 

    public void OnShowErrorItems(List<BasicItem> infoList, Callback<object> callback, object data)
    {
        // A null list returns before anything changes, keeping the previous callback, data and
        // elements.
        if(infoList == null)
        {
            return;
        }
        m_CallBack = callback;
        m_Data = data;
        m_ErrorList = infoList;

        // Moves every shown element into the pool and hides it before the new list is filled.
        while (m_ItemElementList.Count > 0)
        {
            ItemElem oneElem = m_ItemElementList[0];
            m_ItemElementList.RemoveAt(0);
            if (oneElem != null)
            {
                oneElem.transform.SetAsLastSibling();
                m_ItemElementPool.Add(oneElem);
                oneElem.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            ItemElem oneElem = null;
            if (m_ItemElementPool.Count > 0)
            {
                oneElem = m_ItemElementPool[0];
                m_ItemElementPool.RemoveAt(0);
            }
            else
            {
                // New elements are parented under m_ErrorItemParent with their local transform
                // reset, so they sit at the layout origin at unit scale.
                GameObject obj = GameObject.Instantiate(m_PreItemElement);
                oneElem = obj.GetComponent<ItemElem>();
                oneElem.transform.SetParent(m_ErrorItemParent);
                RectTransform rectTransform = oneElem.GetComponent<RectTransform>();
                rectTransform.localPosition = Vector3.zero;
                rectTransform.localRotation = Quaternion.identity;
                rectTransform.localScale = Vector3.one;
            }
            // No click action is passed, so the listed items have no per-item click handler.
            oneElem.IntiItemElem(infoList[i], null);
            oneElem.gameObject.SetActive(true);
            this.m_ItemElementList.Add(oneElem);
        }

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 不购买了
    /// </summary>
    public void OnUnBuyExpired()
    {
        this.gameObject.SetActive(false);
        if (m_CallBack != null)
        {
            m_CallBack.Invoke(m_Data);
        }
    }

    /// <summary>
    /// 确定购买过期的装备
    /// </summary>
    public void OnBuyExpired()
    {
        this.gameObject.SetActive(false);
        if (m_ErrorList != null && m_ErrorList.Count > 0)
        {
            List<int> itemIdList = new List<int>();
            for (int i = 0; i < m_ErrorList.Count; i++)
            {
                // Collects the m_nId of each listed item for one quick-buy call.
                itemIdList.Add(m_ErrorList[i].m_nId);
            }
            ShoppingCartLogic.Instance.OnQuickBuyItemList(itemIdList);
        }
    }

    /// <summary>
    /// Hides every listed element through SetViewVisible(false). Pooled elements are already
    /// hidden.
    /// </summary>
    public void ReleaseItemAtlas()
    {
        if (this.m_ItemElementList != null)
        {
            for (int i = 0; i < this.m_ItemElementList.Count; i++)
            {
                ItemElem itemElem = this.m_ItemElementList[i];
                if(itemElem != null)
                {
                    itemElem.SetViewVisible(false);
                }
            }
        }
    }
}
