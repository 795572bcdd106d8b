/*
 * Shows one reward tier as a row of item icons and toggles its stage tag. The CommonItemBrief
 * instances made from the prefab are kept and reused, and new ones are created only when a tier
 * has more items than any earlier call showed. Clear releases their atlases without destroying
 * them.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBRewardLevelElem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_RewardItemPRe;

	[SerializeField]
	private Transform m_LayOut;

	/// <summary>
	/// 联军战阶段，战阶段才有意义,即当前阶段即可领这档奖励
	/// </summary>
	[SerializeField]
	private GameObject m_StageTag;

	/// <summary>
	/// Stage this tier belongs to; 0 means the tag is never shown.
	/// </summary>
	[SerializeField]
	private int m_Stage = 0;
 

  	/// <summary>
  	/// Only grows; surplus entries are hidden, not removed.
  	/// </summary>
  	private List<CommonItemBrief> m_ItemList = new List<CommonItemBrief>();

	public void Init(ItemAddInfoList addInfolist, int stage)
	{
		// A null list leaves whatever was shown before unchanged.
		if (addInfolist == null) return;
		var itemAddInfoList = addInfolist.itemList;
		for (int i = 0; i < itemAddInfoList.Count; i++)
		{
			CommonItemBrief itemBrief = null;
			if (i < m_ItemList.Count)
			{
				itemBrief = m_ItemList[i];
			}
			else
			{
				var go = Instantiate(m_RewardItemPRe);
				go.transform.SetParent(m_LayOut);
				var rect = go.GetComponent<RectTransform>();
				if (rect != null)
				{
					GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
				}
				itemBrief = go.GetComponent<CommonItemBrief>();
				if (itemBrief != null)
				{
					m_ItemList.Add(itemBrief);
				}
			}

			itemBrief.InitItem(new CommonItemInfo() { ItemId = itemAddInfoList[i].ItemId, Count = itemAddInfoList[i].ItemCount,LeftTime =itemAddInfoList[i].ItemDuration }, true, true);
			itemBrief.SetViewVisible(true);
		}
		if (m_Stage != 0)
		{
			m_StageTag.SetActive(stage == m_Stage);
		}
		else
		{
			m_StageTag.SetActive(false);
		}

		// Example: 5 items and then 3 keeps all five instances but hides indices 3 and 4.
		if (itemAddInfoList.Count < m_ItemList.Count)
		{
			for (int i = itemAddInfoList.Count; i < m_ItemList.Count; i++)
			{
				m_ItemList[i].SetViewVisible(false);
			}
		}
	}

	public void Clear()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			m_ItemList[i].ReleaseAtlas();
		}
	}
}
