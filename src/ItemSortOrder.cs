/*
 * Maps item types to a fixed sort rank: clothes, then surface layers, accessories, jewelry and
 * props, numbered 1 to 34 in the order they are added. GetOrder returns that rank, or 100 for any
 * type not in the table, so unlisted types come after all listed ones when ranks are compared in
 * ascending order.
 */
using System.Collections.Generic;
using StaticData;

public class ItemSortOrder
{
    private readonly Dictionary<EItemType, int> m_OrderDict;

    public ItemSortOrder()
    {
        m_OrderDict = new Dictionary<EItemType, int>();
        // Pre-increment makes the first rank 1; Dictionary.Add throws if a type is added twice.
        var order = 0;
        m_OrderDict.Add(EItemType.Cloth_Hair, ++order);
        m_OrderDict.Add(EItemType.Cloth_Coat, ++order);
        m_OrderDict.Add(EItemType.Cloth_Pant, ++order);
        m_OrderDict.Add(EItemType.Cloth_Suit, ++order);
        m_OrderDict.Add(EItemType.Cloth_Shoes, ++order);
        m_OrderDict.Add(EItemType.Cloth_Head, ++order);
        m_OrderDict.Add(EItemType.Cloth_Hand, ++order);
        
        m_OrderDict.Add(EItemType.Surface_Shirt, ++order);
        m_OrderDict.Add(EItemType.Surface_Sock, ++order);

        m_OrderDict.Add(EItemType.Accessory_Wing, ++order);
        m_OrderDict.Add(EItemType.Accessory_LeftCane, ++order);
        m_OrderDict.Add(EItemType.Accessory_RightCane, ++order);
        m_OrderDict.Add(EItemType.Accessory_Shoulder, ++order);
        m_OrderDict.Add(EItemType.Accessory_Hip, ++order);
        m_OrderDict.Add(EItemType.Accessory_Wrist, ++order);
        m_OrderDict.Add(EItemType.Accessory_Face, ++order);
        m_OrderDict.Add(EItemType.Accessory_Hat, ++order);
        m_OrderDict.Add(EItemType.Accessory_Leg, ++order);
        m_OrderDict.Add(EItemType.Accessory_Arm, ++order);

        m_OrderDict.Add(EItemType.Jewelry_LeftFinger, ++order);
        m_OrderDict.Add(EItemType.Jewelry_RightFinger, ++order);
        m_OrderDict.Add(EItemType.Jewelry_Neck, ++order);
        m_OrderDict.Add(EItemType.Jewelry_Ear, ++order);

        m_OrderDict.Add(EItemType.Props_Gift, ++order);
        m_OrderDict.Add(EItemType.Props_Box, ++order);
        m_OrderDict.Add(EItemType.Props_VIP, ++order);
        m_OrderDict.Add(EItemType.Props_Couple, ++order);
        m_OrderDict.Add(EItemType.Props_DanceGroup, ++order);
        m_OrderDict.Add(EItemType.Props_Social, ++order);
        m_OrderDict.Add(EItemType.Props_Basic, ++order);
        m_OrderDict.Add(EItemType.Props_Match, ++order);
        m_OrderDict.Add(EItemType.Props_Gain, ++order);
        m_OrderDict.Add(EItemType.Props_Party, ++order);
        m_OrderDict.Add(EItemType.Props_Scenario, ++order);
    }

    /// <summary>
    /// For example, Cloth_Hair gives 1, Jewelry_Neck gives 22 and Props_Scenario gives 34.
    /// </summary>
    public int GetOrder(EItemType itemType)
    {
        // 100 is above every listed rank, the highest being 34.
        if (!m_OrderDict.ContainsKey(itemType))
        {
            return 100;
        }
        return m_OrderDict[itemType];
    }
}
