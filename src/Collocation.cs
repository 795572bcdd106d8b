/*
 * Holds one saved outfit: an id, a name and a map from cloth type to item id. GetClothes resolves
 * each item id to the player's own bag item.
 */
using System;
using System.Collections.Generic;
using StaticData;

/// <summary>
/// 搭配 
/// </summary>
public class Collocation
{
    //搭配ID
    public int Id { get; set; }
    //搭配的类型 衣服类型--> 道具ID
    public Dictionary<int, int> ClothDict { get; set; }
    //搭配的名字
    public string Name { get; set; }


    //获取该搭配的道具列表
    public List<BasicItem> GetClothes()
    {
        List<BasicItem> basicList = new List<BasicItem>();
        // A null dictionary yields an empty list.
        if (ClothDict != null)
        {
            foreach (int id in ClothDict.Values)
            {
                ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(id);
                if (itemStatic != null)
                {
                    // Items that are in the table but not in the bag are logged and left out. Ids
                    // missing from the table are logged unless they are 0.
                    BasicItem basicItem = ItemBagLogic.Instance.GetItem((EItemType)itemStatic.Type, itemStatic.Id);
                    if (basicItem != null)
                    {
                        basicList.Add(basicItem);
                    }
                    else
                    {
                        GlobalFunc.LogError("this item is no exist in bag :  id=" + id + "  name=" + itemStatic.Name);
                    }
                }
                else if (id != 0) //id = 0 表示不穿
                {
                    GlobalFunc.LogError("this item is no exist in itemExcel : id=" + id);
                }
            }
        }

        return basicList;
    }
}
