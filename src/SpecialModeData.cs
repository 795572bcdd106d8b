/*
 * Builds a lookup from the static DanceModuleData table: for each row id, cast to EDifficulty, it
 * maps special-mode levels to a count. GetInverseCount answers from that lookup using the
 * difficulty of the player's current manual stage or wait room. LoadAuctionInverseData must run
 * first, or every query returns 0. A reload clears the lookup and rebuilds it from the table.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;

public class SpecialModeData
{
    private static SpecialModeData m_SpecialModeData;


    /// <summary>
    /// 缓存抢占/竞技场中所有数据的逆序表
    /// </summary>
    private Dictionary<EDifficulty, Dictionary<int, int>> m_InverseIndexDic = new Dictionary<EDifficulty, Dictionary<int, int>>();

    public static SpecialModeData Instance
    {
        get
        {
            if (m_SpecialModeData == null)
            {
                m_SpecialModeData = new SpecialModeData();
            }
            return m_SpecialModeData;
        }
    }

    /// <summary>
    /// DifficLevel holds pipe-separated "level,value" pairs, so "1,5|2,8" becomes {1:5, 2:8}. A
    /// part without exactly two comma fields is logged and skipped. A repeated level keeps its
    /// first value. int.Parse throws on text that is not a number.
    /// </summary>
    public void LoadAuctionInverseData()
    {
        m_InverseIndexDic.Clear();
        var table = StaticDataVisitor.Instance.GetDataEnumerator<DanceModuleData>();
        var iter = table.GetEnumerator();
        while (iter.MoveNext())
        {
            var data = iter.Current;
            if (data != null)
            {
                int key = data.Id;              //模式所对应的ID
                string diffLevelStr = data.DifficLevel;
                var splitDifficStr = diffLevelStr.Split('|');
                var innerDic = new Dictionary<int, int>();
                for (int i = 0; i < splitDifficStr.Length; i++)
                {
                    string diffAndTime = splitDifficStr[i];
                    var diffAndTimeVec = diffAndTime.Split(',');
                    if (diffAndTimeVec.Length == 2)
                    {
                        int diff = int.Parse(diffAndTimeVec[0]);    //对应的特殊模式等级
                        int time = int.Parse(diffAndTimeVec[1]);    //对应的等级
                        if (!innerDic.ContainsKey(diff))
                        {
                            innerDic.Add(diff, time);
                        }
                        else
                        {
                            GlobalFunc.LogError("DanceModuleData xlsx is error,has duplicate level");
                        }
                    }
                    else
                    {
                        GlobalFunc.LogError("DanceModuleData xlsx is error");
                    }
                }
                // A repeated row id is logged, and the first row's map is kept.
                if (!m_InverseIndexDic.ContainsKey((EDifficulty)key))
                {
                    m_InverseIndexDic.Add((EDifficulty)key, innerDic);
                }
                else
                {
                    GlobalFunc.LogError("DanceModuleData xlsx is error,has duplicate difficult");
                }
            }
        }
    }


    /// <summary>
    /// 获得对应当前特殊等级的曲目数
    /// </summary>
    public int GetInverseCount(int level)
    {
        // On a manual stage the difficulty comes from ManualStageLogic; anywhere else it comes
        // from the wait room info. With {1:5, 2:8} stored for that difficulty, level 2 returns 8
        // and level 3 returns 0. An unknown difficulty also returns 0.
        EDifficulty curdifficult = EDifficulty.None;
        if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            curdifficult = ManualStageLogic.Instance.SceneBriefInfo.difficulty;
        }
        else  //In wait room
        {
            curdifficult = WaitRoomLogic.waitRoomlogic.BriefInfo.info.difficulty;
        }
        if (m_InverseIndexDic.ContainsKey(curdifficult))
        {
            var innerDic = m_InverseIndexDic[curdifficult];
            if (innerDic.ContainsKey(level))
                return innerDic[level];
        }
        return 0;
        
    }





}
