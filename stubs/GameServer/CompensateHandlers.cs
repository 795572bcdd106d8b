// Part of the game server's plain stand-in (see Program.cs): compensations, activities of the PlayerCompensate type
// (Data/Compensate.json) that each role claims once from the world window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// The compensation activities a role has claimed.
    /// </summary>
    public class ClaimedCompensations
    {
        public readonly HashSet<int> ActivityIds = new HashSet<int>();
    }

    public static class CompensateHandlers
    {
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data", "Compensate.json");

        private static List<ActivityStaticData> s_Activities;
        private static List<CompensateConf> s_Confs;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_Compensate_OpenUI_REQ] = OpenUI;
            // the compensations are activities of the activity tables, claimed and told among the rewards to claim there
            foreach (ActivityStaticData activity in Activities.Values)
            {
                ActivityHandlers.Tables.ActivityTable[activity.ActivityId] = activity;
            }
            ActivityHandlers.Claims[ACTIVITY_TYPE.PlayerCompensate] = Claim;
            ActivityHandlers.RewardsToClaim.Add(Pending);
        }

        /// <summary>
        /// The compensation activities, by activity id, as the activity tables carry them.
        /// </summary>
        public static Dictionary<int, ActivityStaticData> Activities
        {
            get
            {
                Load();
                return s_Activities.ToDictionary(a => a.ActivityId);
            }
        }

        /// <summary>
        /// The compensations the role hasn't claimed yet.
        /// </summary>
        public static List<int> Pending(World.Role role)
        {
            Load();
            return s_Confs.Select(c => c.ActivityId).Where(id => !role.Part<ClaimedCompensations>().ActivityIds.Contains(id)).ToList();
        }

        private static void Load()
        {
            if (s_Confs == null)
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(DataPath)))
                {
                    s_Activities = Rows<ActivityStaticData>(doc.RootElement.GetProperty("Activities"));
                    s_Confs = Rows<CompensateConf>(doc.RootElement.GetProperty("Confs"));
                }
            }
        }

        /// <summary>
        /// The rows of a table of the data file, each cell setting the record's field of its name.
        /// </summary>
        private static List<T> Rows<T>(JsonElement table) where T : new()
        {
            List<T> rows = new List<T>();
            foreach (JsonElement row in table.EnumerateArray())
            {
                T record = new T();
                foreach (JsonProperty cell in row.EnumerateObject())
                {
                    FieldInfo field = typeof(T).GetField(cell.Name);
                    field.SetValue(record, cell.Value.Deserialize(field.FieldType));
                }
                rows.Add(record);
            }
            return rows;
        }

        private static CompensateConf Conf(World.Role role, int activityId)
        {
            return role != null && Pending(role).Contains(activityId) ? s_Confs.First(c => c.ActivityId == activityId) : null;
        }

        /// <summary>
        /// What an unclaimed compensation gives, with its activity's description.
        /// </summary>
        private static void OpenUI(Server server, Connection conn, ProtoBody body)
        {
            int activityId = ((PlayerActivityCompensateOpenUIReq)body).activityId;
            CompensateConf conf = Conf(conn.Role, activityId);
            PlayerActivityCompensateOpenUIRsp rsp = new PlayerActivityCompensateOpenUIRsp { activityId = activityId, errCode = (int)ErrorID.StateIsNotValid };
            if (conf != null)
            {
                rsp.errCode = (int)ErrorID.Success;
                rsp.conf = conf;
                rsp.Description = s_Activities.First(a => a.ActivityId == activityId).Description;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Claims the compensation (target: its conf): its items of the role's sex and its resources go to the role.
        /// </summary>
        private static ErrorID Claim(World.Role role, PlayerActivityClaimRewardReq req)
        {
            CompensateConf conf = Conf(role, req.activityId);
            if (conf == null || conf.Id != req.targetId)
            {
                return ErrorID.StateIsNotValid;
            }
            role.Part<ClaimedCompensations>().ActivityIds.Add(req.activityId);
            List<ItemAddInfo> items = MailHandlers.Items(conf.MaleRewardItem, conf.FemaleRewardItem, (ESex)role.Sex);
            items.AddRange(MailHandlers.Items(conf.RewardResource, conf.RewardResource, (ESex)role.Sex));
            ItemBagHandlers.Give(role, EItemActionSrc.Compensate, items);
            return ErrorID.Success;
        }
    }
}
