/*
 * Keeps the client's copy of the player's buffs, keyed by buff id, in step with server notices,
 * and gives the UI a list ready to display. RegistLogicMsg binds four notice types to handlers.
 * These replace, merge into, remove from or overwrite entries in one shared dictionary. The
 * handlers then raise the L2U_PlayerBuffNtf event, except that the update handler raises it only
 * when the id is already held. The UI can then re-read the buffs through GetSortedBuffs, which
 * keeps only buffs with an icon and path and orders them by their static Index.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;


//Buff逻辑类，只负责简单的逻辑（和服务器交互，封包以及广播等）。
public class BuffLogic : LogicModule {
    private static BuffLogic s_BuffLogic = null;
    /// <summary>
    /// Creates the single instance lazily on first access; no locking is done around the check.
    /// </summary>
    public static BuffLogic Instance {
        get {
            if (s_BuffLogic == null) {
                s_BuffLogic = new BuffLogic();
            }
            return s_BuffLogic;
        }
    }
    private Dictionary<int, BuffData> m_DictBuffs = new Dictionary<int, BuffData>();
    public Dictionary<int, BuffData> DictBuffs {
        get {
            return m_DictBuffs;
        }
        // Assigning null stores a new empty dictionary instead, so the other members can iterate
        // and index the field without a null check.
        set {
            m_DictBuffs = value;
            if (m_DictBuffs == null) {
                m_DictBuffs = new Dictionary<int, BuffData>();
            }
        }
    }
    //获取排序后的Buff
    public List<BuffData> GetSortedBuffs() {
        List<BuffData> list = new List<BuffData>();
        foreach (var item in DictBuffs) {
            // Static buff data decides what is shown: an id with no static entry, or one missing
            // its Path or Icon, is left out of the list.
            BuffStaticData data = StaticDataVisitor.Instance.GetDataById<BuffStaticData>(item.Value.Id);
            if (data != null && !string.IsNullOrEmpty(data.Path) && !string.IsNullOrEmpty(data.Icon)) {
                list.Add(item.Value);
            }
        }

        // Sorts ascending by static Index; List.Sort is not stable, so buffs that share an Index
        // may come out in any order.
        list.Sort(SortBuffData);
        return list;
    }

    public override void RegistLogicMsg() {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_BUFF_PLAYER_BUFF_NTF, HandleBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_BUFF_PLAYER_ADD_BUFF_NTF, HandleAddBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_BUFF_PLAYER_REMOVE_BUFF_NTF, HandleRemoveBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_BUFF_PLAYER_UPDATE_BUFF_NTF, HandleUpdateBuffNtf);
    }

    /// <summary>
    /// Empties the cached buffs in place rather than replacing the dictionary object.
    /// </summary>
    public override void ClearLogicData() {
        if(m_DictBuffs != null) {
            m_DictBuffs.Clear();
        }
    }

    //排序函数
    private int SortBuffData(BuffData buff1, BuffData buff2) {
        BuffStaticData data1 = StaticDataVisitor.Instance.GetDataById<BuffStaticData>(buff1.Id);
        BuffStaticData data2 = StaticDataVisitor.Instance.GetDataById<BuffStaticData>(buff2.Id);
        // Returning 1, 0 or -1 puts lower Index values first; for example, Index 2 against Index 5
        // gives -1, so buff1 is placed ahead.
        if(data1.Index > data2.Index) {
            return 1;
        } else if(data1.Index == data2.Index) {
            return 0;
        }
        return -1;
    }

    private void HandleBuffNtf(Protocol protocol) {
        PlayerBuffNtf ntf = protocol.GetBody() as PlayerBuffNtf;
        if(ntf != null) {
            // A full list replaces the whole dictionary rather than merging; if the notice carries
            // null, the dictionary becomes empty.
            DictBuffs = ntf.m_dictBuffs;
            EventManager.BroadcastL2UEvent("L2U_PlayerBuffNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Merges rather than replaces: each listed buff is inserted or overwrites the entry with the
    /// same id, and buffs not in the list are kept.
    /// </summary>
    private void HandleAddBuffNtf(Protocol protocol) {
        PlayerAddBuffNtf ntf = protocol.GetBody() as PlayerAddBuffNtf;
        if(ntf != null) {
            for (int i = 0; i < ntf.m_listBuffs.Count; i++) {
                BuffData buff = ntf.m_listBuffs[i];
                if(m_DictBuffs == null) {
                    m_DictBuffs = new Dictionary<int, BuffData>();
                }
                // Assigning by key lets a re-sent buff update its entry, where Add would throw on
                // the duplicate key.
                if (m_DictBuffs.ContainsKey(buff.Id)) {
                    m_DictBuffs[buff.Id] = buff;
                } else {
                    m_DictBuffs.Add(buff.Id, buff);
                }
            }
            // Raised once after the whole batch, even when the list was empty.
            EventManager.BroadcastL2UEvent("L2U_PlayerBuffNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void HandleRemoveBuffNtf(Protocol protocol) {
        PlayerRemoveBuffNtf ntf = protocol.GetBody() as PlayerRemoveBuffNtf;
        if (ntf != null) {
            // Ids that are not present are ignored, since Dictionary.Remove just returns false for
            // them.
            for(int i = 0; i < ntf.m_listBuffIds.Count; i++) {
                m_DictBuffs.Remove(ntf.m_listBuffIds[i]);
            }
            EventManager.BroadcastL2UEvent("L2U_PlayerBuffNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Only refreshes a buff the client already holds; an update for an unknown id is dropped and
    /// raises no event.
    /// </summary>
    private void HandleUpdateBuffNtf(Protocol protocol) {
        PlayerUpdateBuffNtf ntf = protocol.GetBody() as PlayerUpdateBuffNtf;
        if(ntf != null) {
            if(m_DictBuffs != null) {
                if(ntf.buff != null) {
                    if (m_DictBuffs.ContainsKey(ntf.buff.Id)) {
                        m_DictBuffs[ntf.buff.Id] = ntf.buff;
                        EventManager.BroadcastL2UEvent("L2U_PlayerBuffNtf", MessengerMode.DONT_REQUIRE_LISTENER);
                    }
                }
            }
        }
    }
}
