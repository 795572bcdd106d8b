/*
 * Extends the item slot with a count label that shows either a quantity or, for equipment, the
 * remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonItemBrief : CommonItemBase
{
	[SerializeField]
	private Text m_CountText;

	public virtual void InitItem(CommonItemInfo itemInfo, bool showModel = true, bool canBuy = true)
	{
		base.InitItem(itemInfo.ItemId, showModel, canBuy);
		if (ItemStaticData != null)
		{
			if (ItemStaticData.IsEquip())
			{
				SetTimeToShow(itemInfo.LeftTime, m_CountText);
			}
			else
			{
				// A count of zero or less shows nothing instead of "X0".
				m_CountText.text = ((itemInfo.Count > 0) ? ("X" + itemInfo.Count) : string.Empty);
			}
		}
		else if (SpecialResData != null)
		{
			m_CountText.text = ((itemInfo.Count > 0) ? ("X" + itemInfo.Count) : string.Empty);
		}
	}

	/// <summary>
	/// A negative time means the item never expires, and zero shows nothing. Any other value, in
	/// seconds, is shown in its largest whole unit, rounded down. For example, 3725 becomes 62
	/// minutes and is shown as 1 hour, and 90000 becomes 25 hours and is shown as 1 day.
	/// </summary>
	private void SetTimeToShow(int time, Text uiText)
	{
		if (time < 0)
		{
			uiText.text = SystemTips.GetTipsContent("All_Forever");
		}
		else if (time == 0)
		{
			uiText.text = string.Empty;
		}
		else
		{
			int seconds = time % 60;
			int minutes = time / 60;
			if (minutes == 0)
			{
				uiText.text = seconds + SystemTips.GetTipsContent("All_Second");
			}
			else if (minutes < 60)
			{
				uiText.text = minutes + SystemTips.GetTipsContent("All_Minute");
			}
			else
			{
				int hours = minutes / 60;
				if (hours < 24)
				{
					uiText.text = hours + SystemTips.GetTipsContent("All_Hour");
				}
				else
				{
					int days = hours / 24;
					uiText.text = days + SystemTips.GetTipsContent("All_Day");
				}
			}
		}
	}
}
