/*
 * Keeps a reusable set of tip objects cloned from one prefab under one parent, so tips can be
 * shown and hidden without creating a new object each time. m_TipsObjList records every object the
 * pool has made, and m_FreeObjList holds the inactive ones ready to hand out. GetOne takes from
 * the free list and FreeOne returns to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleTipsPool
{
	private readonly List<GameObject> m_FreeObjList;

	private readonly Vector3 m_InitPos;

	private readonly GameObject m_ItemPreb;

	private readonly Transform m_ParentTran;

	private readonly List<GameObject> m_TipsObjList;

	public BubbleTipsPool(GameObject itemPreb, Vector3 initPos, Transform parentTran, int initCount)
	{
		m_TipsObjList = new List<GameObject>();
		m_FreeObjList = new List<GameObject>();
		m_ItemPreb = itemPreb;
		m_ParentTran = parentTran;
		m_InitPos = initPos;
		InitItem(initCount);
	}

	public GameObject GetOne()
	{
		// When nothing is free, the pool grows by one object, so GetOne does not run out.
		if (m_FreeObjList.Count == 0)
		{
			InitItem(1);
		}
		GameObject tipObj = m_FreeObjList[0];
		m_FreeObjList.RemoveAt(0);
		tipObj.SetActive(true);
		return tipObj;
	}

	public void FreeOne(GameObject obj)
	{
		// Objects this pool did not create are ignored. An object with no Text child is taken out
		// of the pool and destroyed instead of being put back.
		if (m_TipsObjList.Contains(obj))
		{
			Text tipText = obj.GetComponentInChildren<Text>();
			if (tipText != null)
			{
				tipText.text = string.Empty;
				obj.SetActive(false);
				obj.transform.localPosition = m_InitPos;
				m_FreeObjList.Add(obj);
			}
			else
			{
				m_TipsObjList.Remove(obj);
				Object.Destroy(obj);
			}
		}
	}

	private void InitItem(int count)
	{
		if (count < 0)
		{
			return;
		}
		// A count of zero creates nothing.
		for (int i = 0; i < count; i++)
		{
			GameObject tipObj = Object.Instantiate(m_ItemPreb);
			tipObj.transform.SetParent(m_ParentTran);
			GlobalFunc.InitialRectTransform(tipObj.GetComponent<RectTransform>());
			tipObj.SetActive(false);
			m_TipsObjList.Add(tipObj);
			// This only logs a warning, and creation continues past 100.
			if (m_TipsObjList.Count > 100)
			{
				Debug.LogWarning("BubbleTipsPool capacity is above 100 !");
			}
			m_FreeObjList.Add(tipObj);
		}
	}
}
