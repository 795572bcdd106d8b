/*
 * Holds on/off switches from the static table by id so IsOn can answer from memory. InitDate must
 * run first, and an id missing from the table counts as on.
 */
using UnityEngine;
using StaticData;
using System.Collections.Generic;
using Protocols;

public class SystemOnOffData
{
    private static Dictionary<int, bool> m_OnOffDic = new Dictionary<int, bool>();

    public static void InitDate()
    {
        m_OnOffDic.Clear();
        foreach(SystemOnOffStaticData data in StaticDataVisitor.Instance.GetDataEnumerator<SystemOnOffStaticData>())
        {
            if(data.Id > 0)
            {
                // Ids at or below zero are skipped. On a repeated id the first row stays and the
                // later one is only logged.
                if(m_OnOffDic.ContainsKey(data.Id))
                {
                    GlobalFunc.LogError("double id:" + data.Id);
                }
                else
                {
                    // Only an OnOff of exactly 1 means on; any other value, such as 2, means off.
                    bool on = (data.OnOff == 1);
                    m_OnOffDic.Add(data.Id, on);
                }
            }
        }
    }

    public static bool IsOn(SystemOnOffType type)
    {
        int index = (int)type;
        if (!m_OnOffDic.ContainsKey(index))
        {
            return true;//默认开放
        }
        else
        {
            return m_OnOffDic[index];
        }
    }

    public static void NotAvailableTip()
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("FunctionNotAvailable")), null);
    }
}
