/// <summary>
/// Detail toggles are numbered from RecommendCollocation 0, Other 5 and PropsOther 31. None comes
/// last at 32, so the default value is RecommendCollocation, not None. Inserting a member shifts
/// every later value.
/// </summary>
public enum EMomoMallDetailToggleType
{
    RecommendCollocation,
    RecommendPreferredBuy,
    RecommendDiscount,
    RecommendUnSell,
    All,
    Other,
    ClothHair,
    ClothJacket,
    ClothPants,
    ClothSuit,
    ClothGloves,
    ClothShose,
    AccessoriesWing,
    AccessoriesLeftHand,
    AccessoriesRightHand,
    AccessoriesShoulder,
    AccessoriesExpression,
    AccessoriesSock,
    AccessoriesBottomshirt,
    OtherAccessoriesHead,
    OtherAccessoriesFace,
    OtherAccessoriesArm,
    OtherAccessoriesWrist,
    OtherAccessoriesButt,
    OtherAccessoriesLeg,
    JewelryNecklace,
    JewelryWeddingRing,
    JewelryRing,
    JewelryEarring,
    PropsConsume,
    PropsSpecial,
    PropsOther,
    None
}
