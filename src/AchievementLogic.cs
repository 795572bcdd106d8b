/*
 * Keeps the client's view of achievements. The achievement table is read lazily into a dictionary
 * by id. From that dictionary one list per catalog is built, and every entry starts as a fresh
 * item with only its id set. The server notifications bound in RegistLogicMsg replace those items
 * through SetItem and then broadcast an L2U event; a completed one also pushes a tip. Points,
 * completion checks and the completed list all read the same per-catalog lists. ClearLogicData
 * drops only those lists, so the server's records are gone until SetItem stores them again.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;

/// <summary>
/// The player's achievements and medals. Entries come from the achievement table; an achievement
/// id's catalog is its first digits (id / 10000), and AchievementsArray holds one list per catalog
/// (catalog - 1). Worn head medals are the player's Medal text, ids joined by '|'.
/// </summary>
public class AchievementLogic : LogicModule
{
    /// <summary>
    /// Created on the first read of Instance and then kept; ClearLogicData does not reset it.
    /// </summary>
    private static AchievementLogic s_AchievementLogic;

    /// <summary>
    /// Built once on the first read of AchievementStaticDic. A repeated id in the table overwrites
    /// the earlier row rather than throwing, because the indexer is used instead of Add.
    /// </summary>
    private Dictionary<int, AchievementEntry> m_AchievementStaticDic;
    /// <summary>
    /// Null until AchievementsArray is first read, and null again after ClearLogicData.
    /// </summary>
    private List<AchievementItem>[] m_AchievementsArray;

    public static AchievementLogic Instance
    {
        get
        {
            if (s_AchievementLogic == null)
                s_AchievementLogic = new AchievementLogic();
            return s_AchievementLogic;
        }
    }

    public Dictionary<int, AchievementEntry> AchievementStaticDic
    {
        get
        {
            if (m_AchievementStaticDic == null)
            {
                m_AchievementStaticDic = new Dictionary<int, AchievementEntry>();
                foreach (AchievementEntry entry in StaticDataVisitor.Instance.GetDataEnumerator<AchievementEntry>())
                    m_AchievementStaticDic[entry.Id] = entry;
            }
            return m_AchievementStaticDic;
        }
    }

    /// <summary>
    /// Every achievement of the table, by catalog; one the player has no record of is not completed.
    /// </summary>
    public List<AchievementItem>[] AchievementsArray
    {
        get
        {
            if (m_AchievementsArray == null)
            {
                // Holds one slot per catalog between None and Max. For example, if None is 0 and
                // Max is 5, catalogs 1 to 4 map to slots 0 to 3.
                m_AchievementsArray = new List<AchievementItem>[(int)AchievementCatalog.Max - 1];
                for (int i = 0; i < m_AchievementsArray.Length; ++i)
                    m_AchievementsArray[i] = new List<AchievementItem>();
                foreach (AchievementEntry entry in AchievementStaticDic.Values)
                {
                    // Ids the catalog lookup rejects give None and are left out of every list.
                    // TotalPoints still counts them, because it reads the dictionary.
                    int catalog = (int)GetAchievementCatalogById(entry.Id);
                    if (catalog > 0)
                        m_AchievementsArray[catalog - 1].Add(new AchievementItem { Id = entry.Id });
                }
            }
            return m_AchievementsArray;
        }
    }

    public int CurPoints
    {
        get
        {
            int points = 0;
            // Sums RewardPoint over completed items only. The ContainsKey check skips server
            // records whose id is not in the table, which SetItem can add.
            foreach (List<AchievementItem> list in AchievementsArray)
                foreach (AchievementItem item in list)
                    if (item.flag == EAchievementFlag.Completed && AchievementStaticDic.ContainsKey(item.Id))
                        points += AchievementStaticDic[item.Id].RewardPoint;
            return points;
        }
    }

    public int TotalPoints
    {
        get
        {
            int points = 0;
            // Counts every table row, including rows whose id has no catalog. CurPoints can
            // therefore stay below this even when every listed item is completed.
            foreach (AchievementEntry entry in AchievementStaticDic.Values)
                points += entry.RewardPoint;
            return points;
        }
    }

    public AchievementCatalog GetAchievementCatalogById(int id)
    {
        // Integer division drops the last four digits. Example: id 30012 gives 3, which is
        // returned as a catalog only if it lies strictly between None and Max; otherwise None is
        // returned.
        int catalog = id / 10000;
        return catalog > (int)AchievementCatalog.None && catalog < (int)AchievementCatalog.Max ? (AchievementCatalog)catalog : AchievementCatalog.None;
    }

    public AchievementEntry GetEntryById(int id)
    {
        AchievementEntry entry;
        // TryGetValue leaves the out value at its default, so an id missing from the table returns
        // null.
        AchievementStaticDic.TryGetValue(id, out entry);
        return entry;
    }

    public List<AchievementItem> GetItemsByAchievementCatalog(AchievementCatalog catalog)
    {
        if (catalog <= AchievementCatalog.None || catalog >= AchievementCatalog.Max)
            return null;
        // Returns a new list, so a caller can reorder or filter it without changing the shared
        // list; the items inside are the same objects.
        return new List<AchievementItem>(AchievementsArray[(int)catalog - 1]);
    }

    public bool IsCompleted(int id)
    {
        // An id with no valid catalog makes the list null and counts as not completed. An id
        // missing from its list also gives false.
        List<AchievementItem> list = GetItemsByAchievementCatalog(GetAchievementCatalogById(id));
        if (list == null)
            return false;
        AchievementItem item = list.Find(a => a.Id == id);
        return item != null && item.flag == EAchievementFlag.Completed;
    }

    /// <summary>
    /// Binds two notifications to their handlers: the two that update this player's records. It
    /// also binds the reply that carries another player's list.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ACHIEVEMENT_UPDATE_NTF, OnHandleAchievementUpdateNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ACHIEVEMENT_COMPLETED_NTF, OnHandleAchievementCompletedNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_RSP, OnHandleOtherPlayerAchievementListRsp);
    }

    /// <summary>
    /// The server's record of an achievement takes the place of the table's item of that id.
    /// </summary>
    private void SetItem(AchievementItem item)
    {
        // A record whose id has no valid catalog is dropped. An id not yet in its list is
        // appended, so a record can exist without a table row.
        AchievementCatalog catalog = GetAchievementCatalogById(item.Id);
        if (catalog == AchievementCatalog.None)
            return;
        List<AchievementItem> list = AchievementsArray[(int)catalog - 1];
        int index = list.FindIndex(a => a.Id == item.Id);
        if (index < 0)
            list.Add(item);
        else
            list[index] = item;
    }

    private void OnHandleAchievementUpdateNtf(Protocol protocol)
    {
        AchievementUpdateNtf ntf = protocol.GetBody() as AchievementUpdateNtf;
        if (ntf == null)
            return;
        // Every record is stored before the single broadcast, so listeners see the whole batch at
        // once.
        ntf.list.ForEach(SetItem);
        EventManager.BroadcastL2UEvent("L2U_AchievementUpdateNtf", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleAchievementCompletedNtf(Protocol protocol)
    {
        AchievementCompletedNtf ntf = protocol.GetBody() as AchievementCompletedNtf;
        if (ntf == null || ntf.item == null)
            return;
        // Stored before the tip and the event, so a listener that reads IsCompleted or CurPoints
        // already sees it.
        SetItem(ntf.item);
        CommonUI.Instance.AchievementTips.Push(ntf.item);
        EventManager.BroadcastL2UEvent("L2U_AchievementCompletedNtf", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleOtherPlayerAchievementListRsp(Protocol protocol)
    {
        OtherPlayerAchievementListRsp rsp = protocol.GetBody() as OtherPlayerAchievementListRsp;
        if (rsp == null)
            return;
        // Another player's list is not stored anywhere; it is only passed on with the event, so
        // this player's own lists stay untouched.
        EventManager.BroadcastL2UEvent("L2U_AchievementOtherPlayerAchievementListRsp", rsp.list, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public MedalConf GetMedalConfById(int id)
    {
        // Scans the medal table row by row on every call and returns null when no row has the id.
        foreach (MedalConf conf in StaticDataVisitor.Instance.GetDataEnumerator<MedalConf>())
        {
            if (conf.Id == id)
                return conf;
        }
        return null;
    }

    public List<MedalConf> GetMedalsByType(int type)
    {
        List<MedalConf> medals = new List<MedalConf>();
        foreach (MedalConf conf in StaticDataVisitor.Instance.GetDataEnumerator<MedalConf>())
        {
            // EMedalType.All matches every row whatever its Type. The result is then sorted by id,
            // so its order does not depend on the table's enumeration order.
            if (conf.Type == type || type == (int)EMedalType.All)
                medals.Add(conf);
        }
        medals.Sort((a, b) => a.Id.CompareTo(b.Id));
        return medals;
    }

    public List<int> GetHeadMedalIDs()
    {
        // Reads the worn medals from the main player's attributes held by the login module.
        return GetHeadMedalIDs(LoginLogic.loginLogic.m_MainPlayerAttr.Medal);
    }

    public List<int> GetHeadMedalIDs(string medal)
    {
        List<int> ids = new List<int>();
        if (string.IsNullOrEmpty(medal))
            return ids;
        // Example: "12|x||7" splits into "12", "x", "" and "7". Only 12 and 7 parse, so the result
        // is [12, 7], and parts that fail to parse are skipped silently.
        foreach (string part in medal.Split('|'))
        {
            int id;
            if (int.TryParse(part, out id))
                ids.Add(id);
        }
        return ids;
    }

    public override void ClearLogicData()
    {
        // Only the per-catalog lists are dropped; the table dictionary stays. The next read of
        // AchievementsArray rebuilds every item as not completed.
        m_AchievementsArray = null;
    }
}
