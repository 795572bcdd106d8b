// Part of the game server's plain stand-in (see Program.cs): each role's quests (Data/Quest.json: a new role has
// finished the first and is on the second), their templates, a danced match counted for the quests that ask for it, and
// submitting a finished quest for its reward.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// A quest of the data file: its template, its reward in the game's reward format, and how far a new role has
    /// come in each of its conditions.
    /// </summary>
    public class QuestData
    {
        public QuestTemplateBody Template;
        public string Reward;
        public ushort[] Reached;
    }

    /// <summary>
    /// The quests a role holds (not yet submitted).
    /// </summary>
    public class QuestLog
    {
        public readonly List<QuestInfoBody> Quests = new List<QuestInfoBody>();

        public QuestLog()
        {
            foreach (QuestData data in QuestHandlers.Data)
            {
                QuestInfoBody quest = new QuestInfoBody { Id = Quests.Count + 1, TemplateId = data.Template.QuestTemplateId, ReachItemSet = new List<QuestReachItemInfoBody>() };
                for (int i = 0; i < data.Template.ReachItemSet.Count; i++)
                {
                    quest.ReachItemSet.Add(new QuestReachItemInfoBody { ItemType = data.Template.ReachItemSet[i].ItemType, ReachedNum = data.Reached[i] });
                }
                quest.Status = QuestHandlers.Status(quest);
                Quests.Add(quest);
            }
        }
    }

    public static class QuestHandlers
    {
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data", "Quest.json");

        /// <summary>The condition a danced match reaches (Data/Quest.json's "Dance a song").</summary>
        public const ushort DanceItemType = 2;

        private static List<QuestData> s_Data;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add((server, conn, role) => conn.Send(new SyncQuestInfoRsp { QuestInfoSet = role.Part<QuestLog>().Quests }));
            Handlers.Map[ProtoID.CMD_QUEST_GETQUESTTEMPLATEINFO_REQ] = Templates;
            Handlers.Map[ProtoID.CMD_QUEST_SUBMITQUEST_REQ] = Submit;
            Handlers.Map[ProtoID.CMD_QUEST_ACCEPTQUEST_REQ] = (server, conn, body) => Answer(conn, ((AcceptQuestReq)body).QuestId,
                quest => quest.Status == (byte)AcceptedQuestStatus.Acceptable, quest => quest.Status = Status(quest), result => new AcceptQuestRsp { Result = result });
            Handlers.Map[ProtoID.CMD_QUEST_READQUEST_REQ] = (server, conn, body) => Answer(conn, ((ReadQuestReq)body).QuestId,
                quest => true, quest => quest.IsRead = true, result => new ReadQuestRsp { Result = result });
            Handlers.Map[ProtoID.CMD_QUEST_RESETQUEST_REQ] = (server, conn, body) => Answer(conn, ((ResetQuestReq)body).QuestId,
                quest => quest.Status != (byte)AcceptedQuestStatus.Acceptable, Reset, result => new ResetQuestRsp { Result = result });
            MatchHandlers.MatchEnded.Add((server, scene, match, ntf) => ntf.listPlayer.ForEach(danced => Reach(server.World.Roles[danced.id], DanceItemType)));
        }

        /// <summary>
        /// The quests of the data file; each template's reward is filled from its reward string.
        /// </summary>
        public static List<QuestData> Data
        {
            get
            {
                if (s_Data == null)
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(DataPath)))
                    {
                        s_Data = doc.RootElement.GetProperty("Quests").Deserialize<List<QuestData>>(new JsonSerializerOptions { IncludeFields = true });
                    }
                    foreach (QuestData data in s_Data)
                    {
                        List<ItemAddInfo> items = MailHandlers.Items(data.Reward, data.Reward, ESex.Male);
                        data.Template.Reward = new QuestRewardTemplateBody
                        {
                            GameItemSet = items.Where(i => !i.IsGameRes()).Select(i => new GameNormalItem { itemId = i.itemId, quantity = i.itemCount, duration = i.itemDuration }).ToList(),
                            ResourceSet = items.Where(i => i.IsGameRes()).Select(i => new KeyValuePair<byte, int>((byte)i.itemId, i.itemCount)).ToList(),
                        };
                    }
                }
                return s_Data;
            }
        }

        /// <summary>
        /// Finished when each condition has been reached as often as its template asks, else in progress.
        /// </summary>
        public static byte Status(QuestInfoBody quest)
        {
            QuestTemplateBody template = Data.First(d => d.Template.QuestTemplateId == quest.TemplateId).Template;
            bool finished = template.ReachItemSet.All(need => quest.ReachItemSet.Any(r => r.ItemType == need.ItemType && r.ReachedNum >= need.ReachNum));
            return (byte)(finished ? AcceptedQuestStatus.Completed : AcceptedQuestStatus.InProgress);
        }

        private static QuestInfoBody Find(World.Role role, long questId)
        {
            return role == null ? null : role.Part<QuestLog>().Quests.FirstOrDefault(q => q.Id == questId);
        }

        /// <summary>
        /// The templates asked for that the data file holds.
        /// </summary>
        private static void Templates(Server server, Connection conn, ProtoBody body)
        {
            List<int> ids = ((GetQuestTemplateInfoReq)body).TemplateIdSet ?? new List<int>();
            conn.Send(new GetQuestTemplateInfoRsp { TemplateSet = Data.Where(d => ids.Contains(d.Template.QuestTemplateId)).Select(d => d.Template).ToList() });
        }

        /// <summary>
        /// Hands in the finished quests asked for: each one's result, then the quests left (if any), then the rewards to
        /// the role's items and currencies. A quest the role doesn't hold or hasn't finished is refused.
        /// </summary>
        private static void Submit(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            SubmitQuestRsp rsp = new SubmitQuestRsp { ResultSet = new Dictionary<long, ErrorID>() };
            List<ItemAddInfo> reward = new List<ItemAddInfo>();
            foreach (long id in ((SubmitQuestReq)body).QuestIdSet ?? new List<long>())
            {
                QuestInfoBody quest = Find(role, id);
                if (quest == null || quest.Status != (byte)AcceptedQuestStatus.Completed)
                {
                    rsp.ResultSet[id] = ErrorID.StateIsNotValid;
                    continue;
                }
                quest.Status = (byte)AcceptedQuestStatus.Submitted;
                role.Part<QuestLog>().Quests.Remove(quest);
                string items = Data.First(d => d.Template.QuestTemplateId == quest.TemplateId).Reward;
                reward.AddRange(MailHandlers.Items(items, items, ESex.Male));
                rsp.ResultSet[id] = ErrorID.Success;
                ActivityHandlers.DailyDone(role, 2);
            }
            conn.Send(rsp);
            if (rsp.ResultSet.ContainsValue(ErrorID.Success))
            {
                // an empty list comes to the client as none at all, which its handler doesn't take
                if (role.Part<QuestLog>().Quests.Count > 0)
                {
                    conn.Send(new SyncQuestStatusRsp { QuestInfoSet = role.Part<QuestLog>().Quests });
                }
                ItemBagHandlers.Give(role, EItemActionSrc.Quest, reward);
            }
        }

        /// <summary>
        /// Accept, read and reset: the quest, when the role holds it and the change may be made, changes and its new
        /// state follows the answer; else the answer refuses.
        /// </summary>
        private static void Answer(Connection conn, long questId, Func<QuestInfoBody, bool> allowed, Action<QuestInfoBody> change, Func<ErrorID, ProtoBody> answer)
        {
            QuestInfoBody quest = Find(conn.Role, questId);
            if (quest == null || !allowed(quest))
            {
                conn.Send(answer(ErrorID.StateIsNotValid));
                return;
            }
            change(quest);
            conn.Send(answer(ErrorID.Success));
            conn.Send(new SyncQuestStatusRsp { QuestInfoSet = new List<QuestInfoBody> { quest } });
        }

        /// <summary>
        /// The role has reached the condition once more: each of its quests in progress that asks for it counts it, its
        /// status follows, and the role hears of the quests changed.
        /// </summary>
        public static void Reach(World.Role role, ushort itemType)
        {
            List<QuestInfoBody> changed = new List<QuestInfoBody>();
            foreach (QuestInfoBody quest in role.Part<QuestLog>().Quests.Where(q => q.Status == (byte)AcceptedQuestStatus.InProgress))
            {
                QuestReachItemInfoBody reached = quest.ReachItemSet.FirstOrDefault(r => r.ItemType == itemType);
                if (reached != null)
                {
                    reached.ReachedNum++;
                    quest.Status = Status(quest);
                    changed.Add(quest);
                }
            }
            if (changed.Count > 0)
            {
                role.Conn?.Send(new SyncQuestStatusRsp { QuestInfoSet = changed });
            }
        }

        /// <summary>
        /// Starts the quest again: no condition reached.
        /// </summary>
        private static void Reset(QuestInfoBody quest)
        {
            foreach (QuestReachItemInfoBody reached in quest.ReachItemSet)
            {
                reached.ReachedNum = 0;
            }
            quest.Status = Status(quest);
        }
    }
}
