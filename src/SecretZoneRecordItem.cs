/*
 * One line of the draw record list. It fills a tips template with the player name and a reward
 * description built from item static data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretZoneRecordItem : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    public void InitItem(string playerName, int itemId, int itemCount, int duration)
    {
        m_Text.text = SystemTips.GetTipsContent("SecretZone_Reward", playerName, GetRewardItemDescription(itemId, itemCount, duration));
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Returns one bracketed unit only, using the largest unit that fits and truncating. A negative
    /// time means forever and 0 gives an empty string. Examples: 45 gives seconds 45; 125 gives 2
    /// minutes (the seconds are dropped); 3700 gives 61 minutes, which becomes 1 hour; 90000 gives
    /// 25 hours, which becomes 1 day.
    /// </summary>
    private string FormatTime(int time)
    {
        string formatStr = "({0})";

        if (time < 0)
        {
            return string.Format(formatStr, SystemTips.GetTipsContent("All_Forever"));
        }

        if (time == 0)
        {
            return string.Empty;
        }

        //秒数
        int ss = time % 60;

        int mmCount = time / 60;
        if (mmCount == 0)
        {
            return string.Format(formatStr, ss + SystemTips.GetTipsContent("All_Second"));
        }

        if (mmCount < 60)
        {
            return string.Format(formatStr, mmCount + SystemTips.GetTipsContent("All_Minute"));
        }

        int hhCount = mmCount / 60;
        if (hhCount < 24)
        {
            return string.Format(formatStr, hhCount + SystemTips.GetTipsContent("All_Hour"));
        }

        int ddCount = hhCount / 24;
        return string.Format(formatStr, ddCount + SystemTips.GetTipsContent("All_Day"));
    }

    /// <summary>
    /// An equip shows its name plus duration, and any other item shows its name, X and the count.
    /// An id not found in the item table falls back to the special resource table. An id found in
    /// neither table gives an empty description.
    /// </summary>
    private string GetRewardItemDescription(int itemId, int itemCount, int duration)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        StaticData.ItemStaticData staticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
        if (staticData != null)
        {
            sb.Append(staticData.Name);
            if (staticData.IsEquip())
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
            StaticData.SpecialItemResStaticData specialDt = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(itemId);
            if (specialDt != null)
            {
                sb.Append(specialDt.Res);
                sb.Append("X");
                sb.Append(itemCount);
            }
        }

        return sb.ToString();
    }
}
