/*
 * Defines the client item record and a shop variant of it. BasicItem fills its fields from a
 * server grid item or from a binary stream, writes them back in the same order, and looks up the
 * item's static data by id for its sex, type and resource checks. MallItem adds shop-only data
 * such as the discount and the required levels. Deserialize and InSerialize must stay in lockstep
 * field for field, since the stream carries no names or tags.
 */
using System.Collections.Generic;
using System.IO;
using System;
using Protocols;
using StaticData;


/// <summary>
/// 道具类
/// </summary>
public class BasicItem : ICloneable
{
    public int m_nId;
    public int m_nColumn;
    public int m_nIndex;
    public int m_nUseTimes;
    public int m_nCount;
    public int m_GetTime;
    public bool m_IsEquiped;
    public int m_nLeftLiveTime;
    public int m_nLeftCDTime;
    public bool isEquiped;
    public StaticData.ItemStaticData m_ItemInfo;
    public bool m_IsExpired;
    public string TradEquipNickname;
    public uint TradEquipSerialNumber;
    public int TradEquipLevel;
    public int TradEquipExp;
    public int TradEquipMaxUnlockedStyleIndex;
    public int TradEquipUsedStyleIndex;

    public BasicItem()
    {
    }

    /// <summary>
    /// Copies the grid item and resolves static data for its ItemId. m_nUseTimes, m_nColumn,
    /// m_nIndex and m_GetTime are not set here and stay 0.
    /// </summary>
    public BasicItem(GridItem gridItem)
    {
        m_nCount = gridItem.Count;
        m_nId = gridItem.ItemId;
        m_ItemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_nId);
        ItemCreateTime = gridItem.CreateTime;
        ItemTimeoutLimit = gridItem.TimeoutLimit;
        ItemTimeoutRenew = gridItem.TimeoutRenew;
        m_nLeftCDTime = gridItem.LeftCDTime;
        m_nLeftLiveTime = gridItem.LeftLiveTime;
        m_IsEquiped = gridItem.isEquiped;
        m_IsExpired = gridItem.isExpired;
        TradEquipNickname = gridItem.TradEquipNickname;
        TradEquipSerialNumber = gridItem.TradEquipSerialNumber;
        TradEquipLevel = gridItem.TradEquipLevel;
        TradEquipExp = gridItem.TradEquipExp;
        TradEquipMaxUnlockedStyleIndex = gridItem.TradEquipMaxUnlockedStyleIndex;
        TradEquipUsedStyleIndex = gridItem.TradEquipUsedStyleIndex;
    }

    // 实现 Clone()，返回浅表复制
    public Object Clone()
    {
        // The copy shares the same m_ItemInfo object with the source.
        return this.MemberwiseClone();
    }

    // 反序列化, 从流中载入道具
    public void Deserialize(System.IO.Stream stream)
    {
        // Reads in the exact order InSerialize writes: id, count, three DateTime tick values, live
        // time, CD time, the trade-equip fields, then the two flags. The reader is not disposed,
        // so the caller's stream stays open.
        var reader = new BinaryReader(stream);
        m_nId = reader.ReadInt32();
        m_nCount = reader.ReadInt32();
        long ticks = reader.ReadInt64();
        // A DateTime rebuilt from ticks has Unspecified Kind, so a Local or Utc marking on the
        // written value does not survive the round trip.
        this.ItemCreateTime = new DateTime(ticks);
        ticks = reader.ReadInt64();
        this.ItemTimeoutLimit = new DateTime(ticks);
        ticks = reader.ReadInt64();
        this.ItemTimeoutRenew = new DateTime(ticks);

        int LeftLiveTime = reader.ReadInt32();
        m_nLeftLiveTime = LeftLiveTime;

        int LeftCDTime = reader.ReadInt32();
        m_nLeftCDTime = LeftCDTime;

        TradEquipNickname = reader.ReadString();
        TradEquipSerialNumber = reader.ReadUInt32();
        TradEquipLevel = reader.ReadInt32();
        TradEquipExp = reader.ReadInt32();
        TradEquipMaxUnlockedStyleIndex = reader.ReadInt32();
        TradEquipUsedStyleIndex = reader.ReadInt32();

        bool isEquiped = reader.ReadBoolean();
        m_IsEquiped = isEquiped;
        bool isExpired = reader.ReadBoolean();
        m_IsExpired = isExpired;

        m_ItemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_nId);
    }

    public void InSerialize(System.IO.Stream stream)
    {
        // BinaryWriter writes fixed-size little-endian primitives and a length-prefixed string.
        // Flush pushes the buffered bytes to the stream without closing it.
        var writer = new BinaryWriter(stream);
        writer.Write(this.m_nId);
        writer.Write(this.m_nCount);
        writer.Write(this.ItemCreateTime.Ticks);
        writer.Write(this.ItemTimeoutLimit.Ticks);
        writer.Write(this.ItemTimeoutRenew.Ticks);
        writer.Write(this.m_nLeftLiveTime);
        writer.Write(this.m_nLeftCDTime);

        // A null nickname is written as empty, so it reads back as an empty string rather than
        // null.
        writer.Write(this.TradEquipNickname ?? string.Empty);
        writer.Write(this.TradEquipSerialNumber);
        writer.Write(this.TradEquipLevel);
        writer.Write(this.TradEquipExp);
        writer.Write(this.TradEquipMaxUnlockedStyleIndex);
        writer.Write(this.TradEquipUsedStyleIndex);

        writer.Write(this.m_IsEquiped);
        writer.Write(this.m_IsExpired);
        writer.Flush();
    }

    // 判断道具是否可用
    public bool IsValid()
    {
        // An item is usable only when static data exists for its id and at least one unit is held;
        // a count of 0 or less makes it invalid.
        return ItemInfo != null && m_nCount > 0;
    }

    /// <summary>
    /// ItemInfo must resolve for m_nId. Items marked Any count for both sexes, so IsForMale and
    /// IsForFemale can both be true.
    /// </summary>
    public bool IsForMale()
    {
        return ItemInfo.Sex == (int)StaticData.EItemSex.Any ||
            ItemInfo.Sex == (int)StaticData.EItemSex.Male;
    }

    public bool IsForFemale()
    {
        return ItemInfo.Sex == (int)StaticData.EItemSex.Any ||
            ItemInfo.Sex == (int)StaticData.EItemSex.Female;
    }

    public bool IsItemType(StaticData.EItemType itemType)
    {
        return ItemInfo.Type == (int)itemType;
    }

    public string ResourceFile
    {
        get
        {
            string path = string.Empty;
            // Only equipment types get a resource file: the module name plus ".clh". Example: an
            // equip with module name X yields "X.clh", while any other type yields an empty
            // string.
            if (ItemTypeFilter.IsEquip((EItemType)ItemInfo.Type))
            {
                path = ItemInfo.ModuleName + ".clh";
            }
            return path;
        }
    }

    /// <summary>
    /// 道具静态信息
    /// </summary>
    public StaticData.ItemStaticData ItemInfo
    {
        // Looks up static data by m_nId on every read. The setter stores only into m_ItemInfo,
        // which this getter does not read.
        get
        {
            return GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_nId);
        }
        set
        {
            m_ItemInfo = value;
        }
    }

    public int Count
    {
        get
        {
            return m_nCount;
        }
        set
        {
            m_nCount = value;
        }
    }

    public int UseTimes
    {
        get
        {
            return m_nUseTimes;
        }
        set
        {
            m_nUseTimes = value;
        }
    }

    public String Resource
    {
        get
        {
            // Unlike ResourceFile, this returns empty when no static data exists for the id.
            return (this.ItemInfo == null) ? String.Empty : this.ItemInfo.ModuleName;
        }
    }

    /// <summary>
    /// 商品创建时间
    /// </summary>
    public DateTime ItemCreateTime
    {
        get;
        set;
    }

    /// <summary>
    /// 商品购买后到期时间
    /// </summary>
    public DateTime ItemTimeoutLimit
    {
        get;
        set;
    }

    /// <summary>
    /// 商品在限时后再自AutoRenewSpan天后续费的时间
    /// </summary>
    public DateTime ItemTimeoutRenew
    {
        get;
        set;
    }
}

/// <summary>
/// 商城使用的道具类
/// </summary>
public class MallItem : BasicItem
{
    public MallItem()
    {
    }

    #region My Property(s)

    public byte DiscountRatio
    {
        get;
        set;
    }

    /// <summary>
    /// 所需公会等级
    /// </summary>
    public short RequiredGroupLevel
    {
        get;
        set;
    }

    /// <summary>
    /// 所需宝箱等级
    /// </summary>
    public KeyValuePair<int, short> RequiredResourceLevel1
    {
        get;
        set;
    }

    /// <summary>
    /// 所需承载等级
    /// </summary>
    public KeyValuePair<int, short> RequiredResourceLevel2
    {
        get;
        set;
    }

    /// <summary>
    /// 所需折扣等级
    /// </summary>
    public KeyValuePair<int, short> RequiredResourceLevel3
    {
        get;
        set;
    }

    #endregion // My Property(s)
}
