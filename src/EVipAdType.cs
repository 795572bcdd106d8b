/// <summary>
/// Internal ad kinds numbered zero to twelve; VipDanceGroupBossExtraTimes is 11 here but 9 in
/// EVipFairyAdType.
/// </summary>
internal enum EVipAdType
{
    VipLevelupReward,
    VipDiscount,
    VipExpPlus,
    VipTurntablePoint,
    VipWishPoolExtraTimes,
    VipDanceGroupGraffitiExtraTimes,
    VipElfOn,
    VipGoodsLeadUp,
    VipAnnouncement,
    VipKickout,
    VipBuildReduce,
    VipDanceGroupBossExtraTimes,
    VipDramaStrengthExtraTimes
}
