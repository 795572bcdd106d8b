/*
 * Builds one line of the roulette reward record by filling the "Roulette_Reward" template with a
 * player name and a reward description. The description is the item name followed by a duration
 * for equipment, or by "X" and the count for anything else. Ids missing from the item data are
 * looked up as special resources, and an id found in neither gives an empty description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using StaticData;

public class RltRecordItem : MonoBehaviour
{
    #region PrivateMemberVariables

    [SerializeField]
    private Text m_Text;

    #endregion

    #region PublicMethods

    public void InitItem(string playerName, int itemId, int itemCount, int duration)
    {
        m_Text.text = SystemTips.GetTipsContent("Roulette_Reward",
            playerName,
            GetRewardItemDescription(itemId, itemCount, duration));

        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    #endregion
    
    #region PrivateMethods

    /// <summary>
    /// Negative means forever and zero gives an empty string. Other values show only the largest
    /// whole unit, truncated: 45 gives seconds, 150 gives 2 minutes, 7200 gives 2 hours, and 90000
    /// (25 hours) gives 1 day.
    /// </summary>
    private string FormatTime(int time)
    {
        const string NORMAL_FORMAT = "({0})";
        if (time < 0)
        {
            return String.Format(NORMAL_FORMAT, SystemTips.GetTipsContent("All_Forever"));
        }
        if (time == 0)
        {
            return string.Empty;
        }

        int second = time % 60;
        int minute = time / 60;
        if (minute == 0)
        {
            return String.Format(NORMAL_FORMAT, (second + SystemTips.GetTipsContent("All_Second")));
        }

        if (minute < 60)
        {
            return String.Format(NORMAL_FORMAT, (minute + SystemTips.GetTipsContent("All_Minute")));
        }
        int hour = minute / 60;
        if (hour < 24)
        {
            return String.Format(NORMAL_FORMAT, (hour + SystemTips.GetTipsContent("All_Hour")));
        }
        int day = hour / 24;
        return String.Format(NORMAL_FORMAT, (day + SystemTips.GetTipsContent("All_Day")));
    }

    private string GetRewardItemDescription(int itemId, int itemCount, int duration)
    {
        StringBuilder sb = new StringBuilder();
        ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
        if (itemStatic != null)
        {
            sb.Append(itemStatic.Name);
            if (itemStatic.IsEquip())
            {
                sb.Append(FormatTime(duration));
            }
            else
            {
                sb.Append("X");
                sb.Append(itemCount);
            }
        }
        else
        {
            SpecialItemResStaticData specialItemStatic =
                GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(itemId);

            if (specialItemStatic != null)
            {
                sb.Append(specialItemStatic.Res);
                sb.Append("X");
                sb.Append(itemCount);
            }
        }

        return sb.ToString();
    }

    #endregion
}
