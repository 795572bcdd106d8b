/*
 * Lazily created shared holder of a set of recharge entry ids that RechargeItem checks to choose
 * which reward line and tag a row shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class RechargeData
{
    private static RechargeData m_data = null;

    public static RechargeData Instance
    {
        get
        {
            if (m_data == null)
            {
                m_data = new RechargeData();
            }

            return m_data;
        }
    }

    public HashSet<int> stateSet;

    public RechargeData()
    {
        stateSet = new HashSet<int>();
    }
}
