using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One handbook level of the reward list: the level and the items it gives the player's sex
/// (reward text "itemId,count|itemId,count").
/// </summary>
public class ManualRewardElem : MonoBehaviour
{
    public int m_Level;

    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private CommonItemBrief[] m_Items;
    [SerializeField]
    private LayoutElement m_LayoutElement;

    public void InitItems(ManulLevelConf conf)
    {
        m_Level = conf.ManualLevel;
        m_LevelText.text = conf.ManualLevel.ToString();
        string reward = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? conf.MaleReward : conf.FemaleReward;
        List<CommonItemInfo> items = ParseReward(reward);
        for (int i = 0; i < m_Items.Length; ++i)
        {
            m_Items[i].gameObject.SetActive(i < items.Count);
            if (i < items.Count)
                m_Items[i].InitItem(items[i], false, false);
        }
    }

    public float GetPreferredWidth()
    {
        return m_LayoutElement.preferredWidth;
    }

    public static List<CommonItemInfo> ParseReward(string reward)
    {
        List<CommonItemInfo> items = new List<CommonItemInfo>();
        if (string.IsNullOrEmpty(reward))
            return items;
        foreach (string part in reward.Split('|'))
        {
            string[] fields = part.Split(',');
            CommonItemInfo info = new CommonItemInfo();
            if (fields.Length == 0 || !int.TryParse(fields[0], out info.ItemId))
                continue;
            if (fields.Length > 1)
                int.TryParse(fields[1], out info.Count);
            items.Add(info);
        }
        return items;
    }
}
