/*
 * Pairs an item's static data with a style number. The constructors either take the data directly
 * or look it up by item ID, and the style defaults to 0.
 */
using UnityEngine;
using StaticData;

public class ClothData
{
    public ItemStaticData ItemStaticData;

    public int Style;

    public ClothData(int itemId)
    {
        ItemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
        Style = 0;
    }

    public ClothData(ItemStaticData itemStaticData)
    {
        ItemStaticData = itemStaticData;
        Style = 0;
    }

    public ClothData(int itemId, int style)
    {
        ItemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
        Style = style;
    }

    public ClothData(ItemStaticData itemStaticData, int style)
    {
        ItemStaticData = itemStaticData;
        Style = style;
    }
}
