/// <summary>
/// Ten internal kinds numbered zero to nine, with VipElfSecretaryDiscountLimit first and
/// VipDanceGroupBossExtraTimes last.
/// </summary>
internal enum EVipFairyAdType
{
    VipElfSecretaryDiscountLimit,
    VipWishAddIntimacy,
    VipKeepDanceGroupPoint,
    VipDanceGroupDevoteAddition,
    VipDanceGroupShopDiscount,
    VipGodBless,
    VipHuaLiDengChang,
    VipLoveValueAddIntimacy,
    VipLuckRoulette,
    VipDanceGroupBossExtraTimes
}
