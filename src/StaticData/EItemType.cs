namespace StaticData
{
    /// <summary>
    /// Item type, the Type column of the item table. Worn parts come first (cloth in the order the bag
    /// lists it, then surfaces, accessories, jewelry, tail, wings, pet; one body slot each below MaxType),
    /// props after them. Helpers test the part by the name's prefix (Cloth_, Surface_, Accessory_,
    /// Jewelry_), so the names must keep it.
    /// </summary>
    public enum EItemType
    {
        None = 0,
        Cloth_Dress = 1,
        Cloth_Hair = 2,
        Cloth_Coat = 3,
        Cloth_Pant = 4,
        Cloth_Suit = 5,
        Cloth_Shoes = 6,
        Cloth_Head = 7,
        Cloth_Hand = 8,
        Cloth_Halo = 9,
        Surface_Shirt = 10,
        Surface_Sock = 11,
        Surface_BodyUp = 12,
        Surface_BodyDown = 13,
        StartAccessoryType = 14,
        Accessory_Wing = 15,
        Accessory_LeftCane = 16,
        Accessory_RightCane = 17,
        Accessory_Shoulder = 18,
        Accessory_Hip = 19,
        Accessory_Wrist = 20,
        Accessory_Face = 21,
        Accessory_Hat = 22,
        Accessory_Leg = 23,
        Accessory_Arm = 24,
        Jewelry_LeftFinger = 25,
        Jewelry_RightFinger = 26,
        Jewelry_Neck = 27,
        Jewelry_Ear = 28,
        Jewelry_Halos = 29,
        Hold_Tail = 30,
        SharpWing = 31,
        Pet = 32,
        MaxType = 33,
        Max = 33,

        /// <summary>The upper-body slot as the equip request keys it.</summary>
        Top = 50,

        Props_Gift = 101,
        Props_Box = 102,
        Props_VIP = 103,
        Props_Couple = 104,
        Props_DanceGroup = 105,
        Props_Social = 106,
        Props_Basic = 107,
        Props_Match = 108,
        Props_Gain = 109,
        Props_Party = 110,
        Props_Scenario = 111,
    }
}
