/*
 * Draws one gem slot: Init picks a background by gem level, or the fixed fifth sprite for debris,
 * records the level and owned count, and stores a callback that OnItemClick invokes with the item
 * id.
 */
using System;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 合成界面石头控件
/// </summary>
public class ProduceStoneItem : CommonItemBase
{
	/// <summary>
	/// 宝石个数
	/// </summary>
	[SerializeField]
	private Text m_Quantity;

	/// <summary>
	/// 背景框
	/// </summary>

	[SerializeField]
	private Image m_Bg;

    [SerializeField]
    private Sprite[] m_BgSprites;

	private Action<int> m_ClickAction;

    private int m_Level = 0;
    public int Level
    {
        get { return m_Level; }
    }
	public void Init(int itemId, bool isDebris, bool showCount, Action<int> clickAc)
	{
        m_ClickAction = clickAc;
        base.InitItem(itemId, false, false);

		if (isDebris)
		{
			// Debris returns here, so Level and the quantity text keep their earlier values.
			m_Bg.sprite = m_BgSprites[4];
            return;
		}
        var gemstoneConf = BuildData.Instance.GetJewelConfByItemId(itemId);
        if (gemstoneConf != null)
        {
            // The sprite index is clamped but Level keeps the raw value; e.g. JewelLevel 7 with
            // five sprites shows m_BgSprites[4] while Level returns 7.
            int level = Mathf.Clamp(gemstoneConf.JewelLevel, 0, m_BgSprites.Length - 1);
            m_Level = gemstoneConf.JewelLevel;
            m_Bg.sprite = m_BgSprites[level];
           var count =  ItemBagLogic.Instance.GetItemCount(itemId);
           m_Quantity.text = count.ToString();
           m_Quantity.gameObject.SetActive(showCount);
        }

	}

    //更新数量
    public void SetItemNum(int count)
    {
        m_Quantity.text = count.ToString();
    }

	public void OnItemClick()
	{
		if (null != m_ClickAction)
		{
			m_ClickAction(ItemStaticData.Id);
		}
	}
}
