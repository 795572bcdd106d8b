using StaticData;

/// <summary>
/// Sorts item types into their kinds by the ranges of EItemType.
/// </summary>
public static class ItemTypeFilter
{
    public static bool IsCloth(EItemType type)
    {
        return type >= EItemType.Cloth_Dress && type <= EItemType.Cloth_Halo;
    }

    public static bool IsAccessory(EItemType type)
    {
        return type >= EItemType.Accessory_Wing && type <= EItemType.Accessory_Arm;
    }

    public static bool IsJewelry(EItemType type)
    {
        return type >= EItemType.Jewelry_LeftFinger && type <= EItemType.Jewelry_Halos;
    }

    /// <summary>
    /// Anything that is worn: cloth, surfaces, accessories, jewelry and the other body slots.
    /// </summary>
    public static bool IsEquip(EItemType type)
    {
        return type > EItemType.None && type < EItemType.MaxType && type != EItemType.StartAccessoryType;
    }

    public static bool IsProps(EItemType type)
    {
        return type >= EItemType.Props_Gift && type <= EItemType.Props_Scenario;
    }
}
