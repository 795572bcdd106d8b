using UnityEngine;
using UnityEngine.UI;

public class CommonItemBrief : CommonItemBase
{
	[SerializeField]
	private Text m_CountText;

	/// <summary>
	/// Equipment shows time left; other items show "X" plus the count, or nothing for a count of 0
	/// or less.
	/// </summary>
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
				m_CountText.text = ((itemInfo.Count > 0) ? ("X" + itemInfo.Count) : string.Empty);
			}
		}
		else if (SpecialResData != null)
		{
			m_CountText.text = ((itemInfo.Count > 0) ? ("X" + itemInfo.Count) : string.Empty);
		}
	}

	private void SetTimeToShow(int time, Text uiText)
	{
		// Negative time means permanent; zero shows nothing.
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
			// Shows only the largest whole unit, rounded down: 150 gives 2 minutes, 7200 gives 2
			// hours, 90000 gives 1 day.
			int num = time % 60;
			int num2 = time / 60;
			if (num2 == 0)
			{
				uiText.text = num + SystemTips.GetTipsContent("All_Second");
			}
			else if (num2 < 60)
			{
				uiText.text = num2 + SystemTips.GetTipsContent("All_Minute");
			}
			else
			{
				int num3 = num2 / 60;
				if (num3 < 24)
				{
					uiText.text = num3 + SystemTips.GetTipsContent("All_Hour");
				}
				else
				{
					int num4 = num3 / 24;
					uiText.text = num4 + SystemTips.GetTipsContent("All_Day");
				}
			}
		}
	}
}
