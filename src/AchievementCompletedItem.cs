/*
 * Shows an achievement's completion date, formatted as year.month.day, in a UI text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCompletedItem : AchievementTipItemBase
{
	[SerializeField]
	private Text m_TimeText;

	public override void DoInit(AchievementUnit item)
	{
		m_TimeText.text = item.completeDate.ToString("yyyy.MM.dd");
	}
}
