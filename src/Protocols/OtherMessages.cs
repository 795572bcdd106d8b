using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>A role of the account as the role list and role creation give it.</summary>
    [ProtoContract]
    public class RoleInfo4ClientChosen
    {
        [ProtoMember(1)]
        public ulong roleID;
    }

    [ProtoContract]
    public class OtherPlayerAchievementListReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong OtherPlayerId;
    }

    /// <summary>A role's achievements as its personal board lists them: every one of the table with the role's progress.</summary>
    [ProtoContract]
    public class OtherPlayerAchievementListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong OtherPlayerId;
        [ProtoMember(2)]
        public List<AchievementItem> list = new List<AchievementItem>();
    }

    /// <summary>The player's achievements that have progress: all of them at login, then each one as it changes.</summary>
    [ProtoContract]
    public class AchievementUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<AchievementItem> list = new List<AchievementItem>();
    }

    /// <summary>An achievement the player has just completed.</summary>
    [ProtoContract]
    public class AchievementCompletedNtf : ProtoBody
    {
        [ProtoMember(1)]
        public AchievementItem item;
    }

    /// <summary>The medals the player shows.</summary>
    [ProtoContract]
    public class PlayerUpdateMedalReq : ProtoBody
    {
        [ProtoMember(1)]
        public List<int> medal_list = new List<int>();
    }

    /// <summary>A dance group's place in the star light ranking.</summary>
    [ProtoContract]
    public class StarLightRankingInfo
    {
        [ProtoMember(1)]
        public string danceGroupName;
        [ProtoMember(2)]
        public int totalStarLight;
        [ProtoMember(3)]
        public List<ItemAddInfo> rewards = new List<ItemAddInfo>();
    }

    /// <summary>One discount gift package: its table row, contents and how often it was bought.</summary>
    [ProtoContract]
    public class DiscountGiftPackageTarget
    {
        [ProtoMember(1)]
        public global::StaticData.DiscountGiftPackageConf conf;
        [ProtoMember(2)]
        public List<ItemAddInfo> items = new List<ItemAddInfo>();
        [ProtoMember(3)]
        public int curBuyTimes;
    }

    [ProtoContract]
    public class PlayerActivityDiscountGiftPackageStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<DiscountGiftPackageTarget> targets = new List<DiscountGiftPackageTarget>();
    }

    [ProtoContract]
    public class PlayerBreakUpMarryFailNowRsp : ProtoBody
    {
    }

    [ProtoContract]
    public class LoverQuestRewardRsp : ProtoBody
    {
    }

    /// <summary>One achievement of the player: its progress count, and when it was completed.</summary>
    [ProtoContract]
    public class AchievementItem
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public EAchievementFlag flag;
        [ProtoMember(3)]
        public int count;
        [ProtoMember(4)]
        public DateTime complete_date;
    }
}
