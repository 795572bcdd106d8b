/*
 * Keeps the outfit one player is wearing as a slot per item type and pushes it to that player's
 * RoleBody. AttachTo must run first: it stores the owner and fills each slot from the owner's
 * attributes. The Logic methods only edit the slot array, applying the coat, pants and suit rules
 * and falling back to default clothes. The coroutine methods then copy every slot into a
 * dictionary and run RoleBody.ChangeNormalInfo and then RebuildBody. GetChangedEquipedItems
 * compares the slots with the attribute-derived starting outfit.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlayerFitting : MonoBehaviour
{

    //玩家类
    private GamePlayer m_OwnerPlayer = null;

    //玩家佩带的装备
    private ClothData[] m_FittingCloths = new ClothData[(int)StaticData.EItemType.Max];
    /// <summary>
    /// Indexed by the integer value of the item type; a null entry means nothing is worn in that
    /// slot.
    /// </summary>
    public ClothData[] FittingCloths { get { return m_FittingCloths; } }

    //角色附加到这个角色上
    public void AttachTo(GamePlayer ownerPlayer)
    {
        m_OwnerPlayer = ownerPlayer;
        InitClothInfo();
    }

    public void InitClothInfo()
    {
        // The None slot is included, but GetInitEquip always returns null for it.
        for (StaticData.EItemType type = StaticData.EItemType.None; type < StaticData.EItemType.Max; ++type)
        {
            ClothData cloth = this.GetInitEquip(type);
            m_FittingCloths[(int)type] = cloth;
        }
    }

    //获取某个部位佩带的装备
    public ClothData GetCloth(StaticData.EItemType partType)
    {
        return m_FittingCloths[(int)partType];
    }

    //改变即时佩带的装备
    public void ChangeCloth(StaticData.EItemType partType, ClothData newCloth)
    {
        // Item types that ItemTypeFilter does not count as equipment are ignored, leaving their
        // slot untouched.
        if (ItemTypeFilter.IsEquip(partType))
            m_FittingCloths[(int)partType] = newCloth;
    }

    //验证装备是否已经被佩带
    public bool IsOnCloth(StaticData.ItemStaticData item)
    {
        return IsOnCloth(new ClothData(item));
    }

    public bool IsOnCloth(ClothData clothRes)
    {
        if (null != clothRes && null != clothRes.ItemStaticData && clothRes.ItemStaticData.IsEquip())
        {
            // The item's Type value is used directly as the slot index.
            ClothData onCloth = m_FittingCloths[clothRes.ItemStaticData.Type];
            // Counts as worn only when both the item id and the style match; IsOnClothSimple below
            // ignores style.
            if (null != onCloth && onCloth.ItemStaticData.Id == clothRes.ItemStaticData.Id && onCloth.Style == clothRes.Style)
                return true;
        }

        return false;
    }

    public bool IsOnClothSimple(ClothData clothRes)
    {
        if (null != clothRes && null != clothRes.ItemStaticData && clothRes.ItemStaticData.IsEquip())
        {
            ClothData onCloth = m_FittingCloths[clothRes.ItemStaticData.Type];
            if (null != onCloth && onCloth.ItemStaticData.Id == clothRes.ItemStaticData.Id)
            {
                return true;
            }
        }

        return false;
    }

    public IEnumerator TryOnCloth(StaticData.ItemStaticData item)
    {
        // The inner coroutine is stepped by hand, and each of its steps is re-yielded as null, so
        // the values it yields are dropped.
        IEnumerator itor = TryOnCloth(new ClothData(item));
        while (itor.MoveNext()) yield return null;
    }

    //佩带装备    
    public IEnumerator TryOnCloth(ClothData clothItem)
    {
        Dictionary<StaticData.EItemType, ClothData> dicFittingInfo = new Dictionary<StaticData.EItemType, ClothData>();

        Protocols.ESex clothSex = (Protocols.ESex)clothItem.ItemStaticData.Sex;
        // An item fits when its sex matches the owner's, or when it is None or Max, which are both
        // treated as wearable by anyone.
        if (m_OwnerPlayer.PlayerAttr.AttrData.Sex == clothSex ||
            clothSex == Protocols.ESex.None ||
            clothSex == Protocols.ESex.Max)
        {
            // An item already worn with the same id and style changes nothing and triggers no
            // rebuild.
            if (false == IsOnCloth(clothItem))
            {
                TryOnClothLogic(clothItem);
                //添加到dic
                for (int i = 0; i < m_FittingCloths.Length; ++i)
                    dicFittingInfo.Add((StaticData.EItemType)i, m_FittingCloths[i]);

                if (dicFittingInfo.Count > 0)
                {
                    IEnumerator itor = m_OwnerPlayer.RoleBody.ChangeNormalInfo(dicFittingInfo);
                    while (itor.MoveNext()) yield return null;

                    itor = m_OwnerPlayer.RoleBody.RebuildBody();
                    while (itor.MoveNext()) yield return null;
                }                
            }
        }
        else
        {
            // A sex value of 1 picks the "All_Male" tip text; any other value picks "All_Female".
            string sex = clothItem.ItemStaticData.Sex == 1 ? SystemTips.GetTipsContent("All_Male") : SystemTips.GetTipsContent("All_Female");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("CannotTryOnOtherSexCloth", sex), string.Empty, null));
        }
    }

    //同时穿上多件装备    
    public IEnumerator TryOnClothes(ClothData[] clothItems)
    {
        Dictionary<StaticData.EItemType, ClothData> dicFittingInfo = new Dictionary<StaticData.EItemType, ClothData>();

        for (int i = 0; i < clothItems.Length; i++)
        {
            ClothData clothItem = clothItems[i];
            Protocols.ESex clothSex = (Protocols.ESex)clothItem.ItemStaticData.Sex;
            // Items of the wrong sex are skipped silently here, without the tip box that
            // TryOnCloth shows.
            if (m_OwnerPlayer.PlayerAttr.AttrData.Sex == clothSex ||
                clothSex == Protocols.ESex.None ||
                clothSex == Protocols.ESex.Max)
            {
                if (false == IsOnCloth(clothItem))
                {
                    // Items are applied in order, so a later item for the same slot replaces an
                    // earlier one.
                    TryOnClothLogic(clothItem);
                }
            }
        }

        for (int i = 0; i < m_FittingCloths.Length; ++i)
            dicFittingInfo.Add((StaticData.EItemType)i, m_FittingCloths[i]);

        // The body is rebuilt once after the loop, whether or not any item changed a slot, as long
        // as the slot array is non-empty.
        if (dicFittingInfo.Count > 0)
        {
            IEnumerator itor = m_OwnerPlayer.RoleBody.ChangeNormalInfo(dicFittingInfo);
            while (itor.MoveNext()) yield return null;

            itor = m_OwnerPlayer.RoleBody.RebuildBody();
            while (itor.MoveNext()) yield return null;
        }
    }

    //试穿装备
    public void TryOnClothLogic(StaticData.ItemStaticData item)
    {
        TryOnClothLogic(new ClothData(item));
    }
    public void TryOnClothLogic(ClothData clothItem)
    {
        StaticData.EItemType partType = (StaticData.EItemType)clothItem.ItemStaticData.Type;
        // Example: if a suit is worn and a coat is put on, the suit slot is cleared and the pants
        // slot gets the owner's default pants. Putting on a coat when no suit is worn changes only
        // the coat slot.
        ChangeCloth(partType, clothItem);
        //如果穿的是上装或者裤子
        if (partType == StaticData.EItemType.Cloth_Coat || partType == StaticData.EItemType.Cloth_Pant)
        {
            //如果穿着套装
            if (null != m_FittingCloths[(int)StaticData.EItemType.Cloth_Suit])
            {
                ChangeCloth(StaticData.EItemType.Cloth_Suit, null);
                //如果穿的是上装，那么需要脱掉裤子
                if (partType == StaticData.EItemType.Cloth_Coat)
                {
                    int clothId = ItemBagLogic.Instance.GetDefaultClothEquip(StaticData.EItemType.Cloth_Pant, m_OwnerPlayer.PlayerAttr.AttrData.Sex);
                    ChangeCloth(StaticData.EItemType.Cloth_Pant, new ClothData(clothId));
                }
                //如果穿的是裤子，那么需要脱掉上衣
                else
                {
                    int clothId = ItemBagLogic.Instance.GetDefaultClothEquip(StaticData.EItemType.Cloth_Coat, m_OwnerPlayer.PlayerAttr.AttrData.Sex);
                    ChangeCloth(StaticData.EItemType.Cloth_Coat, new ClothData(clothId));
                }
            }
        }
        else if (partType == StaticData.EItemType.Cloth_Suit)
        {
            // A suit takes the place of both coat and pants, so their slots become empty rather
            // than default.
            ChangeCloth(StaticData.EItemType.Cloth_Coat, null);
            ChangeCloth(StaticData.EItemType.Cloth_Pant, null);
        }
    }

    //脱掉装备
    public IEnumerator TryOffCloth(StaticData.ItemStaticData item)
    {
        IEnumerator itor = TryOffCloth(new ClothData(item));
        while (itor.MoveNext()) yield return null;
    }
    public IEnumerator TryOffCloth(ClothData clothItem)
    {
        // Only an item worn with the same id and style is removed; otherwise nothing is rebuilt.
        if (IsOnCloth(clothItem))
        {
            TryOffClothLogic(clothItem);
            Dictionary<StaticData.EItemType, ClothData> dicFittingInfo = new Dictionary<StaticData.EItemType, ClothData>();
            for (int i = 0; i < m_FittingCloths.Length; ++i)
                dicFittingInfo.Add((StaticData.EItemType)i, m_FittingCloths[i]);

            IEnumerator itor = m_OwnerPlayer.RoleBody.ChangeNormalInfo(dicFittingInfo);
            while (itor.MoveNext()) yield return null;

            itor = m_OwnerPlayer.RoleBody.RebuildBody();
            while (itor.MoveNext()) yield return null;            
        }
    }

    //脱掉装备
    public void TryOffClothLogic(StaticData.ItemStaticData item)
    {
        TryOffClothLogic(new ClothData(item));
    }
    public void TryOffClothLogic(ClothData clothItem)
    {
        StaticData.EItemType partType = (StaticData.EItemType)clothItem.ItemStaticData.Type;
        // After the slot is cleared, a suit brings back the default coat and pants. Types from
        // Cloth_Shoes to Cloth_Coat by enum value, and Hand and Head, get their defaults. Other
        // types stay empty.
        ChangeCloth(partType, null);
        //如果脱的是套装，则全部脱掉并显示初始装备
        if (StaticData.EItemType.Cloth_Suit == partType)
        {
            int clothId = ItemBagLogic.Instance.GetDefaultClothEquip(StaticData.EItemType.Cloth_Coat, m_OwnerPlayer.PlayerAttr.AttrData.Sex);
            ChangeCloth(StaticData.EItemType.Cloth_Coat, new ClothData(clothId));

            clothId = ItemBagLogic.Instance.GetDefaultClothEquip(StaticData.EItemType.Cloth_Pant, m_OwnerPlayer.PlayerAttr.AttrData.Sex);
            ChangeCloth(StaticData.EItemType.Cloth_Pant, new ClothData(clothId));
        }
        else if ((int)StaticData.EItemType.Cloth_Shoes <= (int)partType && (int)partType <= (int)StaticData.EItemType.Cloth_Coat || 
            partType == StaticData.EItemType.Cloth_Hand || partType == StaticData.EItemType.Cloth_Head)
        {
            int clothId = ItemBagLogic.Instance.GetDefaultClothEquip(partType, m_OwnerPlayer.PlayerAttr.AttrData.Sex);
            ChangeCloth(partType, new ClothData(clothId));
        }
    }

    //初始化装备 隐藏不该显示的部件
    public IEnumerator InitClothBody()
    {
        Dictionary<StaticData.EItemType, ClothData> dicFittingInfo = new Dictionary<StaticData.EItemType, ClothData>();
        for (StaticData.EItemType partType = StaticData.EItemType.None; (int)partType < (int)StaticData.EItemType.Max; ++partType)
        {
            dicFittingInfo.Add(partType, m_FittingCloths[(int)partType]);
        }

        // Pushes the current slots unchanged, as after AttachTo, without editing any of them.
        IEnumerator itor = m_OwnerPlayer.RoleBody.ChangeNormalInfo(dicFittingInfo);
        while (itor.MoveNext()) yield return null;

        itor = m_OwnerPlayer.RoleBody.RebuildBody();
        while (itor.MoveNext()) yield return null;       
    }

    //获取发生更改的装备
    public Dictionary<int,int> GetChangedEquipedItems()
    {
        Dictionary<int, int> ItemTemplateIds = new Dictionary<int, int>();
        for (StaticData.EItemType partType = StaticData.EItemType.None; (int)partType < (int)StaticData.EItemType.Max; ++partType)
        {
            ClothData cloth1 = m_FittingCloths[(int)partType];
            // An empty slot, or one without static data, counts as id 0.
            int clothId1 = cloth1 == null || cloth1.ItemStaticData == null ? 0 : cloth1.ItemStaticData.Id;
            ClothData cloth2 = GetInitEquip(partType);
            int clothId2 = cloth2 == null || cloth2.ItemStaticData == null ? 0 : cloth2.ItemStaticData.Id;
            // Only ids are compared, so a change of style alone is not reported. Example: a
            // starting coat of id 1001 now replaced by 1002 gives the coat's type key mapped to
            // 1002; an emptied slot maps to 0.
            if (clothId1 != clothId2)
            {
                if(clothId1 == 0)
                    ItemTemplateIds.Add((int)partType, 0);//如果脱掉了某个装备，那么放0进去
                else
                    ItemTemplateIds.Add((int)partType, m_FittingCloths[(int)partType].ItemStaticData.Id);
            }
        }
        return ItemTemplateIds;
    }

    private ClothData GetInitEquip(StaticData.EItemType itemType)
    {
        if (itemType == StaticData.EItemType.None)
        {
            return null;
        }
        ClothData cloth = null;

        // Attributes are read by the enum's name: for Cloth_Coat, the id comes from "Cloth_Coat"
        // and the style from "Cloth_Coat_Style".
        string attrName = itemType.ToString();
        int clothId = m_OwnerPlayer.PlayerAttr.AttrData.GetAttrOfInt(attrName);
        int style = m_OwnerPlayer.PlayerAttr.AttrData.GetAttrOfInt(attrName + "_Style");
        // An id of 0 means the attribute holds no item, so the slot starts empty.
        if (clothId != 0)
        {
            cloth = new ClothData(clothId, style);
        }

        return cloth;
    }
}
