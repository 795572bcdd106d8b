/// <summary>
/// The collocation slots are 0 (the current outfit) to 5, and All jumps to 11 so the categories
/// count on from 12. Renumbering would break any code that keeps these values.
/// </summary>
public enum EItemBagRightToggleType
{
    CollocationCurrent = 0,
    Collocation1 = 1,
    Collocation2,
    Collocation3,
    Collocation4,
    Collocation5,
    /// <summary>
    /// All is pinned to 11; Cloth_Hair is 12, and every later member follows from it.
    /// </summary>
    All = 11,
    Cloth_Hair,
    Cloth_Coat,
    Cloth_Pant,
    Cloth_Suit,
    Cloth_Shoes,
    Cloth_Head,
    Cloth_Hand,
    Surface_Shirt,
    Surface_Sock,
    Accessory_Wing,
    Accessory_LeftCane,
    Accessory_RightCane,
    Accessory_Shoulder,
    Accessory_Hip,
    Accessory_Wrist,
    Accessory_Face,
    Accessory_Hat,
    Accessory_Leg,
    Accessory_Arm,
    Jewelry_LeftFinger,
    Jewelry_RightFinger,
    Jewelry_Neck,
    Jewelry_Ear,
    Jewelry_Halos,
    Props_Consumable,
    Props_Other,
    Props_Special,
    Props_Drama
}
