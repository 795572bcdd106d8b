/*
 * Shows one synthesis material with a background chosen by its kind and an available-over-needed
 * count, and reports clicks with its item id.
 */
using System;
using StaticData;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class SynthetizeMaterialItem : CommonItemBase {
    [SerializeField]
    Text m_ItemNumTag;
    [SerializeField]
    Image m_Bg;
    [SerializeField]
    Sprite[] m_Sprites;
    [SerializeField]
    Sprite m_HalosSprite;
    int m_NeedNum;
    int m_ItemId;
    Action<int> m_Action;

	public void Init (int itemId,int needNum, Action<int> clickAc) {
        // Halos use a single sprite; jewels pick a sprite by level, clamped into the array, e.g.
        // level 7 with five sprites uses index 4.
        ProduceItemConf halosConf = BuildData.Instance.GetHalosConfById(itemId);
        if (halosConf != null) {
            m_Bg.sprite = m_HalosSprite;
        } else {
            JewelConf conf = BuildData.Instance.GetJewelConfByItemId(itemId);
            if (conf == null) {
                // For an item of neither kind this logs and returns before storing the id, need
                // and callback, so earlier values remain.
                GlobalFunc.LogError("itemIs is neither stone nor Jewel");
                return;
            }
            int level = conf.JewelLevel;
            int newlevel = Mathf.Clamp(level, 0, m_Sprites.Length - 1);
            m_Bg.sprite = m_Sprites[newlevel];
        }
        m_ItemId = itemId;
        
        InitItem(itemId, false, false);

        m_NeedNum = needNum;
        m_Action = clickAc;
	}

    public void SetItemNum(int AvailableNum) {
        // A shortfall colors the available count red with rich text, e.g. 3 available of 5 needed
        // shows a red 3 followed by /5.
        if (AvailableNum < m_NeedNum) {
            m_ItemNumTag.text = "<color=red>" + AvailableNum + "</color>/" + m_NeedNum;
        } else {
            m_ItemNumTag.text = AvailableNum + "/" + m_NeedNum;
        }
    }

    public void OnClick() {
        if (m_Action != null) {
            m_Action(m_ItemId);
        }
    }

}
