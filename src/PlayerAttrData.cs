/*
 * Holds one role's attributes in two forms: a raw dictionary keyed by the server's attribute
 * names, and a set of typed properties. Merge takes a batch of key/value pairs. It stores each
 * pair in the dictionary, then switches on the key to convert the value through DictionaryTool and
 * write the matching property. Keys with no case stay only in the dictionary and are logged.
 * GetAttrOfInt, GetAttrOfString, GetAttrDic and GetAttrDicWithoutCloth read the dictionary, not
 * the properties. Merge never sets RoleId, so SetRoleId or the setter decides whether a LoveValue
 * rise shows the main player's tip.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// Role Attribute Storage Machine
/// </summary>
public class PlayerAttrData
{
    /// <summary>
    /// Backing field for PuName. It holds null until a value is set, and the getter swaps a null
    /// for an empty string on first read.
    /// </summary>
    private string m_PuName;

    /// <summary>
    /// Leaves every property at its type default: numbers at 0, strings and WishItemList at null,
    /// and DateTime values at DateTime.MinValue. Each one keeps that default until Merge gets its
    /// key or a caller sets it.
    /// </summary>
    public PlayerAttrData()
    {
    }

    #region 属性

    /// <summary>
    /// No case in Merge fills this. A "RoleId" key would fall into the default branch and be
    /// logged, so SetRoleId or this setter must assign it. ProcessLoveValueChange compares it with
    /// the main player's RoleId.
    /// </summary>
    public ulong RoleId { get; set; }

    /// <summary>
    /// Filled by Merge from the "Name" key through TryGetString. Like most properties here, it is
    /// changed only when that key is in the batch, so a batch without it leaves the old name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// VIP等级
    /// </summary>
    public int VipLevel { get; set; }

    /// <summary>
    /// 升级奖励等级（当升级后可以领取奖励，服务器发的这个值会+1），客户端只读，服务器维护
    /// </summary>
    public int LevelUpRewardLevel { get; set; }

    /// <summary>
    /// 经验值
    /// </summary>
    public long Exp { get; set; }

    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 角色性别
    /// </summary>
    public ESex Sex { get; set; }

    /// <summary>
    /// 角色生日
    /// </summary>
    public DateTime Birthday { get; set; }

    /// <summary>
    /// 星座
    /// </summary>
    public EConstellation Constellation { get; set; }

    /// <summary>
    /// 角色位置
    /// </summary>
    public int Location { get; set; }

    /// <summary>
    /// 头像
    /// </summary>
    public string Avatar { get; set; }

    /// <summary>
    /// 个性签名
    /// </summary>
    public string Sign { get; set; }

    /// <summary>
    /// 亲密度
    /// </summary>
    public int Intimacy { get; set; }

    /// <summary>
    /// 情侣id
    /// </summary>
    public ulong LoverId { get; set; }

    /// <summary>
    /// 约会对象id
    /// </summary>
    public ulong DateLoverRoleId { get; set; }

    /// <summary>
    /// 情侣名字
    /// </summary>
    public string LoverName { get; set; }

    /// <summary>
    /// 舞团贡献值
    /// </summary>
    public int DGContribute { get; set; }

    /// <summary>
    /// 角色受欢迎度
    /// </summary>
    public int Popularity { get; set; }

    /// <summary>
    /// 打底发型
    /// </summary>
    public int ClothHair { get; set; }

    /// <summary>
    /// 衣服
    /// </summary>
    public int ClothCoat { get; set; }

    /// <summary>
    /// 裤子
    /// </summary>
    public int ClothPant { get; set; }

    /// <summary>
    /// 鞋子
    /// </summary>
    public int ClothShoes { get; set; }

    /// <summary>
    /// 配装
    /// </summary>
    public int ClothSuit { get; set; }

    /// <summary>
    /// 手套
    /// </summary>
    public int ClothHand { get; set; }

    /// <summary>
    /// 天使光环
    /// </summary>
    public int ClothHead { get; set; }

    /// <summary>
    /// 内搭衬衣
    /// </summary>
    public int SurfaceShirt { get; set; }

    /// <summary>
    /// 袜子
    /// </summary>
    public int SurfaceSock { get; set; }

    /// <summary>
    /// 帽子
    /// </summary>
    public int AccessoryHat { get; set; }

    /// <summary>
    /// 脸饰
    /// </summary>
    public int AccessoryFace { get; set; }

    /// <summary>
    /// 后背
    /// </summary>
    public int AccessoryWing { get; set; }

    /// <summary>
    /// 左手外挂
    /// </summary>
    public int AccessoryLeftCane { get; set; }

    /// <summary>
    /// 右手外挂
    /// </summary>
    public int AccessoryRightCane { get; set; }

    /// <summary>
    /// 肩饰
    /// </summary>
    public int AccessoryShoulder { get; set; }

    /// <summary>
    /// 腕饰
    /// </summary>
    public int AccessoryWrist { get; set; }

    /// <summary>
    /// 腰饰
    /// </summary>
    public int AccessoryHip { get; set; }

    /// <summary>
    /// 手饰
    /// </summary>
    public int AccessoryArm { get; set; }

    /// <summary>
    /// 脚饰
    /// </summary>
    public int AccessoryLeg { get; set; }

    /// <summary>
    /// 项链
    /// </summary>
    public int JewelryNeck { get; set; }

    /// <summary>
    /// 耳环
    /// </summary>
    public int JewelryEar { get; set; }

    /// <summary>
    /// 左手戒指
    /// </summary>
    public int JewelryLeftFinger { get; set; }

    /// <summary>
    /// 右手戒指
    /// </summary>
    public int JewelryRightFinger { get; set; }

    /// <summary>
    /// 时装光环
    /// </summary>
    public int JewelryHalos { get; set; }

    /// <summary>
    /// 禁止聊天的时间，记录的是Ticks
    /// </summary>
    public long ChatForbiddenTime { get; set; }

    /// <summary>
    /// 是否已经结婚
    /// </summary>
    public bool IsMarried { get; set; }

    /// <summary>
    /// 结婚对象角色ID
    /// </summary>
    public ulong CoupleId { get; set; }

    /// <summary>
    /// 血型
    /// </summary>
    public EBloodType BloodType { get; set; }

    /// <summary>
    /// 昵称
    /// </summary>
    public string PuName
    {
        // A stored null is replaced by string.Empty and kept, so this getter never returns null,
        // even after Merge or a caller passes null.
        get { return m_PuName ?? (m_PuName = string.Empty); }
        // The setter stores null as given; only the next read turns it into an empty string.
        set { m_PuName = value; }
    }

    /// <summary>
    /// 呦呦ID
    /// </summary>
    public string Puid { get; set; }

    /// <summary>
    /// 舞团ID
    /// </summary>
    public uint DanceGroupId { get; set; }

    /// <summary>
    /// 舞团名称
    /// </summary>
    public string DanceGroupName { get; set; }

    /// <summary>
    /// 舞团海报Id
    /// </summary>
    public int DanceGroupBadgeIndex { get; set; }

    /// <summary>
    /// Merge fills this from the "DanceGroupJobPosition" key by casting the int straight to EDGJob.
    /// A number that matches no named member is kept as is, with no error.
    /// </summary>
    public EDGJob DanceGroupJobPosition { get; set; }

    /// <summary>
    /// 呦呦ID是否可见
    /// </summary>
    public bool IsMomoIdVisible { get; set; }

    /// <summary>
    /// 平台ID
    /// </summary>
    public int CurLineId { get; set; }

    /// <summary>
    /// 平台名称
    /// </summary>
    public string CurLineName { get; set; }

    /// <summary>
    /// 是否VIP
    /// </summary>
    public bool IsVip { get; set; }

    /// <summary>
    /// Vip经验
    /// </summary>
    public long VipExp { get; set; }

    /// <summary>
    /// VIP到期时间
    /// </summary>
    public DateTime VipDueDate { get; set; }

    /// <summary>
    /// 角色创建日期
    /// </summary>
    public DateTime CreateTimeStamp { get; set; }

    /// <summary>
    /// 角色拥有金币数
    /// </summary>
    public long CurrencyG { get; set; }

    /// <summary>
    /// 角色拥有钻石数
    /// </summary>
    public long CurrencyM { get; set; }

    /// <summary>
    /// 角色拥有优惠卷数目
    /// </summary>
    public long Coupon { get; set; }

    /// <summary>
    /// 可减少金额
    /// </summary>
    public long VipDiscountLimit { get; set; }

    /// <summary>
    /// Merge has no case for a wish-list key, so this stays null after construction unless a caller
    /// assigns a dictionary.
    /// </summary>
    public Dictionary<int, WishItem> WishItemList { get; set; } 

    /// <summary>
    /// Filled by Merge from "IsFirstCharged" through DictionaryTool.TryGetBool.
    /// </summary>
    public bool IsFirstCharged { get; set; }
    /// <summary>
    /// 是否其它角色可见自己的Puid
    /// </summary>
    public bool IsPuInfoVisible { get; set; }

    /// <summary>
    /// 自增编号，作为会话级唯一的identifier //预备他用
    /// </summary>
    public int AuthSessionId { get; set; }

    /// <summary>
    /// 恋人等级
    /// </summary>
    public int CoupleLevel { get; set; }

    /// <summary>
    /// 社交经验值
    /// </summary>
    public int SocialExp { get; set; }

    /// <summary>
    /// 社交经验等级
    /// </summary>
    public int SocialExpLevel { get; set; }

    /// <summary>
    /// 是否是游戏玩家
    /// </summary>
    public bool IsMomoMember { get; set; }

    /// <summary>
    /// 游戏玩家等级
    /// </summary>
    public int MomoMemberLevel { get; set; }

    /// <summary>
    /// 游戏玩家勋章列表
    /// </summary>
    public string Medal { get; set; }

    /// <summary>
    /// Medal1 to Medal10 are int values read from the keys "Medal1" to "Medal10". They are separate
    /// from the Medal string, which is read from the "Medal" key.
    /// </summary>
    public int Medal1 { get; set; }

    public int Medal2 { get; set; }

    public int Medal3 { get; set; }

    public int Medal4 { get; set; }

    public int Medal5 { get; set; }

    public int Medal6 { get; set; }

    public int Medal7 { get; set; }

    public int Medal8 { get; set; }

    public int Medal9 { get; set; }

    public int Medal10 { get; set; }

    /// <summary>
    /// 隐藏性别
    /// </summary>
    public EMaskSex MaskSex { get; set; }


    /// <summary>
    /// 魅力值
    /// </summary>
    public int LoveValue { get; set; }


    /// <summary>
    /// 华丽值
    /// </summary>
    public int GorgeousValue { get; set; }


    /// <summary>
    /// 周华丽值
    /// </summary>
    public int WeekGorgeousValue { get; set; }

    /// <summary>
    /// 仙子开放等级
    /// </summary>
    public int VipFairy { get; set; }


    /// <summary>
    /// 手册等级
    /// </summary>
    public int ManualLevel { get; set; }


    /// <summary>
    /// 手册总经验
    /// </summary>
    public int ManualTotalExp { get; set; }


    /// <summary>
    /// 光环手册勋章
    /// </summary>
    public int ManualHonour { get; set; }

    /// <summary>
    /// Each Modify* property is read as an int from the key with exactly the same name. Merge does
    /// no range check on these values.
    /// </summary>
    public int ModifySingleDisplayAction { get; set; }

    public int ModifyCoupleDisplayAction { get; set; }

    public int ModifySingleShowtimeAction { get; set; }

    public int ModifyCoupleShowtimeAction { get; set; }

    /// <summary>
    /// 自定义起跳动作
    /// </summary>
    public int ModifyStartAction { get; set; }

    public int ModifySceneEffect { get; set; }

    public int ModifyBodyEffect { get; set; }

    public int ModifyShowtimeEffect { get; set; }

    public int ModifyHandsTailingEffect { get; set; }

    public int ModifyAuditionDanceModeIcon { get; set; }

    public int ModifyKaraokeDanceModeIcon { get; set; }

    public int ModifyBubbleDanceModeIcon { get; set; }

    public int ModifyBeatupDanceModeIcon { get; set; }

    /// <summary>
    /// 自定义反向试听跳动作
    /// </summary>
    public int ModifyAuditionReverseDanceModeIcon { get; set; }

    /// <summary>
    /// Filled from "ModifyDanceScene" like the other Modify* settings, through TryGetInt.
    /// </summary>
    public int ModifyDanceScene { get; set; }

    /// <summary>
    /// Read as a uint through TryGetUInt32 from the "HeadFrameID" key, unlike the int Modify*
    /// values above.
    /// </summary>
    public uint HeadFrameID { get; set; }

    /// <summary>
    /// The *_Style properties keep the underscore spelling of their keys, so "Cloth_Hair_Style"
    /// fills Cloth_Hair_Style. The plain slot properties drop the underscore: "Cloth_Hair" fills
    /// ClothHair. Jewelry_Halos has no style counterpart.
    /// </summary>
    public int Cloth_Hair_Style { get; set; }

    public int Cloth_Coat_Style { get; set; }

    public int Cloth_Pant_Style { get; set; }

    public int Cloth_Shoes_Style { get; set; }

    public int Cloth_Suit_Style { get; set; }

    public int Cloth_Hand_Style { get; set; }

    public int Cloth_Head_Style { get; set; }

    public int Surface_Shirt_Style { get; set; }

    public int Surface_Sock_Style { get; set; }

    public int Accessory_Hat_Style { get; set; }

    public int Accessory_Face_Style { get; set; }

    public int Accessory_Wing_Style { get; set; }

    public int Accessory_LeftCane_Style { get; set; }

    public int Accessory_RightCane_Style { get; set; }

    public int Accessory_Shoulder_Style { get; set; }

    public int Accessory_Wrist_Style { get; set; }

    public int Accessory_Hip_Style { get; set; }

    public int Accessory_Arm_Style { get; set; }

    public int Accessory_Leg_Style { get; set; }

    public int Jewelry_Neck_Style { get; set; }

    public int Jewelry_Ear_Style { get; set; }

    public int Jewelry_LeftFinger_Style { get; set; }

    public int Jewelry_RightFinger_Style { get; set; }

    /// <summary>
    /// Filled from "PartyEquipId", the last named case before Merge's default branch.
    /// </summary>
    public int PartyEquipId { get; set; }

    #endregion

    /// <summary>
    /// 根据key获取值
    /// </summary>
    public int GetAttrOfInt(string key)
    {
        // Reads m_AttrDic, not the typed properties. A value written only through a property
        // setter, such as RoleId, is invisible here. Keys that Merge sends to its default branch,
        // such as "SkinColour", can be read only this way or through GetAttrOfString and
        // GetAttrDic.
        return DictionaryTool.TryGetInt(m_AttrDic, key);
    }

    /// <summary>
    /// 根据ｋｅｙ获取字符串
    /// </summary>
    public string GetAttrOfString(string key)
    {
        // Same dictionary lookup as GetAttrOfInt, with the value converted to a string by
        // DictionaryTool instead of an int.
        return DictionaryTool.TryGetString(m_AttrDic, key);
    }

    /// <summary>
    /// Holds every pair ever passed to Merge, under the server's key spelling. The shown code only
    /// adds or overwrites entries and never removes one, so a key absent from later batches keeps
    /// its last value.
    /// </summary>
    private readonly Dictionary<string, object> m_AttrDic = new Dictionary<string, object>();

    /// <summary>
    /// 获取字典
    /// </summary>
    public Dictionary<string, object> GetAttrDic()
    {
        // Returns the live dictionary, not a copy. Writes through it change what GetAttrOfInt and
        // GetAttrOfString return, but the typed properties stay unchanged until the same pairs
        // pass through Merge.
        return m_AttrDic;
    }

    /// <summary>
    /// 获取去掉穿戴衣服的属性
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> GetAttrDicWithoutCloth()
    {
        // Builds a new dictionary so the stored one is not altered. The values are the same
        // objects, not copies.
        Dictionary<string, object> result = new Dictionary<string, object>();

        foreach (var pair in m_AttrDic)
        {
            // Enum.IsDefined with a string checks for an EItemType member name with exact,
            // case-sensitive spelling. Keys named after such members are left out.
            if (Enum.IsDefined(typeof(EItemType), pair.Key))
            {
                // Every other key is kept, including ones Merge logged as unknown.
                continue;
            }
            result.Add(pair.Key, pair.Value);
        }

        // The result is a fresh dictionary on each call, so later merges do not show up in it.
        return result;
    }

    /// <summary>
    /// 合并数据
    /// </summary>
    public void Merge(Dictionary<string, object> attrDic)
    {
        // Keys are copied into a list so they can be read by index, since Dictionary.Keys has no
        // indexer.
        var tempKeys = new List<string>(attrDic.Keys);

        // n is taken once from the key count, which equals tempKeys.Count.
        for (int i = 0, n = attrDic.Keys.Count; i < n; ++i)
        {
            // Every key, known or not, is stored before the switch. The dictionary is therefore
            // updated even when the default branch logs an error, and a key seen again replaces
            // the older value.
            if (m_AttrDic.ContainsKey(tempKeys[i]))
            {
                m_AttrDic[tempKeys[i]] = attrDic[tempKeys[i]];
            }
            else
            {
                m_AttrDic.Add(tempKeys[i], attrDic[tempKeys[i]]);
            }


            // dt is used only by the "VipDueDate" case below.
            DateTime dt;
            switch (tempKeys[i])
            {
                case "VipDueDate":
                    // VipDueDate arrives as text and is parsed with DateTime.TryParse, which
                    // follows the current culture's date format. A missing, empty or unparseable
                    // string goes to the else branch.
                    var temp = DictionaryTool.TryGetString(attrDic, "VipDueDate");
                    if (DateTime.TryParse(temp, out dt))
                    {
                        VipDueDate = dt;
                    }
                    else
                    {
                        // On a failed parse the due date becomes DateTime.MaxValue, the latest
                        // value DateTime can hold, so it compares later than any real time.
                        VipDueDate = DateTime.MaxValue;
                    }
                    break;
                case "CreateTimeStamp":
                    // CreateTimeStamp arrives as a tick count of 100-nanosecond units since
                    // DateTime.MinValue. A count of 0 gives DateTime.MinValue. A negative count,
                    // or one above DateTime.MaxValue.Ticks, makes the constructor throw
                    // ArgumentOutOfRangeException, which skips the remaining keys in the batch.
                    long ticks = DictionaryTool.TryGetLong(attrDic, "CreateTimeStamp");
                    CreateTimeStamp = new DateTime(ticks);

                    break;
                case "Name":
                    Name = DictionaryTool.TryGetString(attrDic, "Name");
                    break;
                // The server key is spelled "VIPLevel" while the property is VipLevel. Several
                // cases map keys to differently spelled properties ("Constell", "HeadIcon",
                // "Blood", "LineId", "LineName", "VIPExp", "IsVIP"). The string in each case must
                // match the server's spelling, not the property's.
                case "VIPLevel":
                    VipLevel = DictionaryTool.TryGetInt(attrDic, "VIPLevel");
                    break;
                case "LevelUpRewardLevel":
                    LevelUpRewardLevel = DictionaryTool.TryGetInt(attrDic, "LevelUpRewardLevel");
                    break;
                case "Exp":
                    Exp = DictionaryTool.TryGetLong(attrDic, "Exp");
                    break;
                case "Level":
                    Level = DictionaryTool.TryGetInt(attrDic, "Level");
                    break;
                case "Sex":
                    // Sex, Birthday, Constellation and BloodType use dedicated DictionaryTool
                    // helpers that return the enum or DateTime directly. DanceGroupJobPosition and
                    // MaskSex instead use a plain int cast.
                    Sex = DictionaryTool.TryGetSex(attrDic, "Sex");
                    break;
               case "Birthday":
                    Birthday = DictionaryTool.TryGetDate(attrDic, "Birthday");
                    break;
                case "Constell":
                    Constellation = DictionaryTool.TryGetConstellation(attrDic, "Constell");
                    break;
                case "Location":
                    Location = DictionaryTool.TryGetInt(attrDic, "Location");
                    break;
                case "HeadIcon":
                    // The avatar comes from the "HeadIcon" key; an "Avatar" key would only be
                    // logged as unknown.
                    Avatar = DictionaryTool.TryGetString(attrDic, "HeadIcon");
                    break;
                case "Sign":
                    Sign = DictionaryTool.TryGetString(attrDic, "Sign");
                    break;
                case "Intimacy":
                    Intimacy = DictionaryTool.TryGetInt(attrDic, "Intimacy");
                    break;
                case "LoverId":
                    LoverId = DictionaryTool.TryGetULong(attrDic, "LoverId");
                    break;
                case "DateLoverRoleId":
                    DateLoverRoleId = DictionaryTool.TryGetULong(attrDic, "DateLoverRoleId");
                    break;
                case "LoverName":
                    LoverName = DictionaryTool.TryGetString(attrDic, "LoverName");
                    break;
                case "DGContribute":
                    DGContribute = DictionaryTool.TryGetInt(attrDic, "DGContribute");
                    break;
                case "Popularity":
                    Popularity = DictionaryTool.TryGetInt(attrDic, "Popularity");
                    break;
                case "Cloth_Hair":
                    // Slot keys carry an underscore ("Cloth_Hair") that the property name drops.
                    // Each slot is an int read with TryGetInt.
                    ClothHair = DictionaryTool.TryGetInt(attrDic, "Cloth_Hair");
                    break;
                case "Cloth_Coat":
                    ClothCoat = DictionaryTool.TryGetInt(attrDic, "Cloth_Coat");
                    break;
                case "Cloth_Pant":
                    ClothPant = DictionaryTool.TryGetInt(attrDic, "Cloth_Pant");
                    break;
                case "Cloth_Shoes":
                    ClothShoes = DictionaryTool.TryGetInt(attrDic, "Cloth_Shoes");
                    break;
                case "Cloth_Suit":
                    ClothSuit = DictionaryTool.TryGetInt(attrDic, "Cloth_Suit");
                    break;
                case "Cloth_Hand":
                    ClothHand = DictionaryTool.TryGetInt(attrDic, "Cloth_Hand");
                    break;
                case "Cloth_Head":
                    ClothHead = DictionaryTool.TryGetInt(attrDic, "Cloth_Head");

                    break;
                case "Surface_Shirt":
                    SurfaceShirt = DictionaryTool.TryGetInt(attrDic, "Surface_Shirt");

                    break;
                case "Surface_Sock":
                    SurfaceSock = DictionaryTool.TryGetInt(attrDic, "Surface_Sock");

                    break;
                case "Accessory_Hat":
                    AccessoryHat = DictionaryTool.TryGetInt(attrDic, "Accessory_Hat");

                    break;
                case "Accessory_Face":
                    AccessoryFace = DictionaryTool.TryGetInt(attrDic, "Accessory_Face");

                    break;
                case "Accessory_Wing":
                    AccessoryWing = DictionaryTool.TryGetInt(attrDic, "Accessory_Wing");

                    break;
                case "Accessory_LeftCane":
                    AccessoryLeftCane = DictionaryTool.TryGetInt(attrDic, "Accessory_LeftCane");

                    break;
                case "Accessory_RightCane":
                    AccessoryRightCane = DictionaryTool.TryGetInt(attrDic, "Accessory_RightCane");

                    break;
                case "Accessory_Shoulder":
                    AccessoryShoulder = DictionaryTool.TryGetInt(attrDic, "Accessory_Shoulder");

                    break;
                case "Accessory_Wrist":
                    AccessoryWrist = DictionaryTool.TryGetInt(attrDic, "Accessory_Wrist");

                    break;
                case "Accessory_Hip":
                    AccessoryHip = DictionaryTool.TryGetInt(attrDic, "Accessory_Hip");

                    break;
                case "Accessory_Arm":
                    AccessoryArm = DictionaryTool.TryGetInt(attrDic, "Accessory_Arm");

                    break;
                case "Accessory_Leg":
                    AccessoryLeg = DictionaryTool.TryGetInt(attrDic, "Accessory_Leg");

                    break;
                case "Jewelry_Neck":
                    JewelryNeck = DictionaryTool.TryGetInt(attrDic, "Jewelry_Neck");

                    break;
                case "Jewelry_Ear":
                    JewelryEar = DictionaryTool.TryGetInt(attrDic, "Jewelry_Ear");

                    break;
                case "Jewelry_LeftFinger":
                    JewelryLeftFinger = DictionaryTool.TryGetInt(attrDic, "Jewelry_LeftFinger");

                    break;
                case "Jewelry_RightFinger":
                    JewelryRightFinger = DictionaryTool.TryGetInt(attrDic, "Jewelry_RightFinger");

                    break;
                case "Jewelry_Halos":
                    JewelryHalos = DictionaryTool.TryGetInt(attrDic, "Jewelry_Halos");
                    break;
                case "ChatForbiddenTime":
                    // Kept as a raw tick count in a long, unlike CreateTimeStamp, which is turned
                    // into a DateTime.
                    ChatForbiddenTime = DictionaryTool.TryGetLong(attrDic, "ChatForbiddenTime");
                    break;
                case "IsMarried":
                    IsMarried = DictionaryTool.TryGetBool(attrDic, "IsMarried");
                    break;
                case "CoupleId":
                    CoupleId = DictionaryTool.TryGetULong(attrDic, "CoupleId");
                    break;
                case "Blood":
                    // The blood type comes from the short key "Blood".
                    BloodType = DictionaryTool.TryGetBloodType(attrDic, "Blood");
                    break;
                case "PuName":
                    PuName = DictionaryTool.TryGetString(attrDic, "PuName");
                    break;
                case "Puid":
                    Puid = DictionaryTool.TryGetString(attrDic, "Puid");
                    break;
                case "DanceGroupId":
                    DanceGroupId = DictionaryTool.TryGetUInt32(attrDic, "DanceGroupId");
                    break;
                case "DanceGroupName":
                    DanceGroupName = DictionaryTool.TryGetString(attrDic, "DanceGroupName");
                    break;
                case "DanceGroupBadgeIndex":
                    DanceGroupBadgeIndex = DictionaryTool.TryGetInt(attrDic, "DanceGroupBadgeIndex");
                    break;
                case "IsMomoIdVisible":
                    IsMomoIdVisible = DictionaryTool.TryGetBool(attrDic, "IsMomoIdVisible");
                    break;
                case "LineId":
                    // "LineId" and "LineName" feed CurLineId and CurLineName; keys spelled like
                    // the properties would go to the default branch.
                    CurLineId = DictionaryTool.TryGetInt(attrDic, "LineId");
                    break;
                case "LineName":
                    CurLineName = DictionaryTool.TryGetString(attrDic, "LineName");
                    break;
                case "VIPExp":
                    // "VIPExp" and "IsVIP" use upper-case VIP, unlike the VipExp and IsVip
                    // properties.
                    VipExp = DictionaryTool.TryGetLong(attrDic, "VIPExp");
                    break;
                case "IsVIP":
                    IsVip = DictionaryTool.TryGetBool(attrDic, "IsVIP");
                    break;
                case "CurrencyG":
                    CurrencyG = DictionaryTool.TryGetLong(attrDic, "CurrencyG");
                    break;
                case "CurrencyM":
                    CurrencyM = DictionaryTool.TryGetLong(attrDic, "CurrencyM");
                    break;
                case "Coupon":
                    Coupon = DictionaryTool.TryGetLong(attrDic, "Coupon");
                    break;
                case "VipDiscountLimit":
                    VipDiscountLimit = DictionaryTool.TryGetLong(attrDic, "VipDiscountLimit");
                    break;
                case "IsFirstCharged":
                    IsFirstCharged = DictionaryTool.TryGetBool(attrDic, "IsFirstCharged");

                    break;
                case "IsPuInfoVisible":
                    IsPuInfoVisible = DictionaryTool.TryGetBool(attrDic, "IsPuInfoVisible");

                    break;
                case "AuthSessionId":
                    AuthSessionId = DictionaryTool.TryGetInt(attrDic, "AuthSessionId");
                    break;

                case "CoupleLevel":
                    CoupleLevel = DictionaryTool.TryGetInt(attrDic, "CoupleLevel");
                    break;

                case "SocialExp":
                    SocialExp = DictionaryTool.TryGetInt(attrDic, "SocialExp");
                    break;
                case "SocialExpLevel":
                    SocialExpLevel = DictionaryTool.TryGetInt(attrDic, "SocialExpLevel");
                    break;
                case "DanceGroupJobPosition":
                    DanceGroupJobPosition = (EDGJob)DictionaryTool.TryGetInt(attrDic, "DanceGroupJobPosition");
                    break;
                case "IsMomoMember":                                        
                    IsMomoMember = DictionaryTool.TryGetBool(attrDic, "IsMomoMember");
                    break;
                case "MomoMemberLevel":
                    MomoMemberLevel = DictionaryTool.TryGetInt(attrDic, "MomoMemberLevel");                    
                    break;
                case "Medal":
                    Medal = DictionaryTool.TryGetString(attrDic, "Medal");
                    break;
                    case "Medal1":
                    Medal1 = DictionaryTool.TryGetInt(attrDic, "Medal1");
                    break;
                    case "Medal2":
                    Medal2 = DictionaryTool.TryGetInt(attrDic, "Medal2");
                    break;
                    case "Medal3":
                    Medal3 = DictionaryTool.TryGetInt(attrDic, "Medal3");
                    break;
                    case "Medal4":
                    Medal4 = DictionaryTool.TryGetInt(attrDic, "Medal4");
                    break;
                    case "Medal5":
                    Medal5 = DictionaryTool.TryGetInt(attrDic, "Medal5");
                    break;
                    case "Medal6":
                    Medal6 = DictionaryTool.TryGetInt(attrDic, "Medal6");
                    break;
                    case "Medal7":
                    Medal7 = DictionaryTool.TryGetInt(attrDic, "Medal7");
                    break;
                    case "Medal8":
                    Medal8 = DictionaryTool.TryGetInt(attrDic, "Medal8");
                    break;
                    case "Medal9":
                    Medal9 = DictionaryTool.TryGetInt(attrDic, "Medal9");
                    break;
                    case "Medal10":
                    Medal10 = DictionaryTool.TryGetInt(attrDic, "Medal10");
                    break;
                case "MaskSex":

                    {
                        var sex = DictionaryTool.TryGetInt(attrDic, "MaskSex");
                        MaskSex = (EMaskSex)sex;
                    }
                  break;
                // ProcessLoveValueChange must run before LoveValue is assigned, because it
                // measures the gain against the old value. With LoveValue 10, an incoming 15 shows
                // a tip for 5, while an incoming 8 shows none and LoveValue drops to 8. Since
                // LoveValue starts at 0, the first positive value merged for the main player shows
                // its whole amount.
                case "LoveValue":
                    {
                        var graceValue = DictionaryTool.TryGetInt(attrDic, "LoveValue");
                        ProcessLoveValueChange(graceValue);
                        LoveValue = graceValue;
                    }
                    break;
                case "GorgeousValue":                    
                    // GorgeousValue and WeekGorgeousValue are assigned directly; only LoveValue
                    // raises a tip.
                    GorgeousValue = DictionaryTool.TryGetInt(attrDic, "GorgeousValue");
                    break;

                case "WeekGorgeousValue":
                    WeekGorgeousValue = DictionaryTool.TryGetInt(attrDic, "WeekGorgeousValue");
                    break;
                case "VipFairy":
                    VipFairy = DictionaryTool.TryGetInt(attrDic, "VipFairy");
                    break;
                case "ManualLevel":
                    ManualLevel = DictionaryTool.TryGetInt(attrDic, "ManualLevel");
                    break;
                case "ManualTotalExp":
                    ManualTotalExp = DictionaryTool.TryGetInt(attrDic, "ManualTotalExp");
                    break;
                case "ManualHonour":
                    ManualHonour = DictionaryTool.TryGetInt(attrDic, "ManualHonour");
                    break;

                case "ModifySingleDisplayAction":
                    ModifySingleDisplayAction = DictionaryTool.TryGetInt(attrDic, "ModifySingleDisplayAction");
                    break;
          
                case "ModifyCoupleDisplayAction":
                    ModifyCoupleDisplayAction = DictionaryTool.TryGetInt(attrDic, "ModifyCoupleDisplayAction");
                    break;

                case "ModifySingleShowtimeAction":
                    ModifySingleShowtimeAction = DictionaryTool.TryGetInt(attrDic, "ModifySingleShowtimeAction");
                    break;

                case "ModifyCoupleShowtimeAction":
                    ModifyCoupleShowtimeAction = DictionaryTool.TryGetInt(attrDic, "ModifyCoupleShowtimeAction");
                    break;
                case "ModifyStartAction":
                    ModifyStartAction = DictionaryTool.TryGetInt(attrDic, "ModifyStartAction");
                    break;
                case "ModifySceneEffect":
                    ModifySceneEffect = DictionaryTool.TryGetInt(attrDic, "ModifySceneEffect");
                    break;
                case "ModifyBodyEffect":
                    ModifyBodyEffect = DictionaryTool.TryGetInt(attrDic, "ModifyBodyEffect");
                    break;
                case "ModifyShowtimeEffect":
                    ModifyShowtimeEffect = DictionaryTool.TryGetInt(attrDic, "ModifyShowtimeEffect");
                    break;
                case "ModifyHandsTailingEffect":
                    ModifyHandsTailingEffect = DictionaryTool.TryGetInt(attrDic, "ModifyHandsTailingEffect");
                    break;

                case "ModifyAuditionDanceModeIcon":
                    ModifyAuditionDanceModeIcon = DictionaryTool.TryGetInt(attrDic, "ModifyAuditionDanceModeIcon");
                    break;
                case "ModifyKaraokeDanceModeIcon":
                    ModifyKaraokeDanceModeIcon = DictionaryTool.TryGetInt(attrDic, "ModifyKaraokeDanceModeIcon");
                    break;
                case "ModifyBubbleDanceModeIcon":
                    ModifyBubbleDanceModeIcon = DictionaryTool.TryGetInt(attrDic, "ModifyBubbleDanceModeIcon");
                    break;
                case "ModifyBeatupDanceModeIcon":
                    ModifyBeatupDanceModeIcon = DictionaryTool.TryGetInt(attrDic, "ModifyBeatupDanceModeIcon");
                    break;
                case "ModifyAuditionReverseDanceModeIcon":
                    ModifyAuditionReverseDanceModeIcon = DictionaryTool.TryGetInt(attrDic, "ModifyAuditionReverseDanceModeIcon");
                    break;
                case "ModifyDanceScene":
                    ModifyDanceScene = DictionaryTool.TryGetInt(attrDic, "ModifyDanceScene");
                    break;
                case "HeadFrameID":
                    HeadFrameID = DictionaryTool.TryGetUInt32(attrDic, "HeadFrameID");
                    break;

                case "Cloth_Hair_Style":
                    Cloth_Hair_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Hair_Style");
                    break;
                    case "Cloth_Coat_Style":
                    Cloth_Coat_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Coat_Style");
                    break;
                    case "Cloth_Pant_Style":
                    Cloth_Pant_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Pant_Style");
                    break;
                    case "Cloth_Shoes_Style":
                    Cloth_Shoes_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Shoes_Style");
                    break;
                    case "Cloth_Suit_Style":
                    Cloth_Suit_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Suit_Style");
                    break;
                    case "Cloth_Hand_Style":
                    Cloth_Hand_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Hand_Style");
                    break;
                    case "Cloth_Head_Style":
                    Cloth_Head_Style = DictionaryTool.TryGetInt(attrDic, "Cloth_Head_Style");
                    break;
                    case "Surface_Shirt_Style":
                    Surface_Shirt_Style = DictionaryTool.TryGetInt(attrDic, "Surface_Shirt_Style");
                    break;
                    case "Surface_Sock_Style":
                    Surface_Sock_Style = DictionaryTool.TryGetInt(attrDic, "Surface_Sock_Style");
                    break;
                    case "Accessory_Hat_Style":
                    Accessory_Hat_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Hat_Style");
                    break;
                    case "Accessory_Face_Style":
                    Accessory_Face_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Face_Style");
                    break;
                    case "Accessory_Wing_Style":
                    Accessory_Wing_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Wing_Style");
                    break;
                    case "Accessory_LeftCane_Style":
                    Accessory_LeftCane_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_LeftCane_Style");
                    break;
                    case "Accessory_RightCane_Style":
                    Accessory_RightCane_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_RightCane_Style");
                    break;
                    case "Accessory_Shoulder_Style":
                    Accessory_Shoulder_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Shoulder_Style");
                    break;
                    case "Accessory_Wrist_Style":
                    Accessory_Wrist_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Wrist_Style");
                    break;
                    case "Accessory_Hip_Style":
                    Accessory_Hip_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Hip_Style");
                    break;
                    case "Accessory_Arm_Style":
                    Accessory_Arm_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Arm_Style");
                    break;
                    case "Accessory_Leg_Style":
                    Accessory_Leg_Style = DictionaryTool.TryGetInt(attrDic, "Accessory_Leg_Style");
                    break;
                    case "Jewelry_Neck_Style":
                    Jewelry_Neck_Style = DictionaryTool.TryGetInt(attrDic, "Jewelry_Neck_Style");
                    break;
                    case "Jewelry_Ear_Style":
                    Jewelry_Ear_Style = DictionaryTool.TryGetInt(attrDic, "Jewelry_Ear_Style");
                    break;
                    case "Jewelry_LeftFinger_Style":
                    Jewelry_LeftFinger_Style = DictionaryTool.TryGetInt(attrDic, "Jewelry_LeftFinger_Style");
                    break;
                    case "Jewelry_RightFinger_Style":
                    Jewelry_RightFinger_Style = DictionaryTool.TryGetInt(attrDic, "Jewelry_RightFinger_Style");
                    break;
                case "PartyEquipId":
                    PartyEquipId = DictionaryTool.TryGetInt(attrDic, "PartyEquipId");
                    break;
                default:
                    // Reached by keys with no case. Their value is already in m_AttrDic from the
                    // step above, so this branch only logs. A new attribute needs a case above to
                    // reach its property.
                    if (!string.IsNullOrEmpty(tempKeys[i]) && attrDic[tempKeys[i]] != null)
                    {
                        // "SkinColour" has no property and is kept silently in the dictionary
                        // without an error log.
                        if (tempKeys[i]!="SkinColour")
                        {
                            GlobalFunc.LogError("Attribute need to add : " + tempKeys[i] + " type : " + attrDic[tempKeys[i]].GetType());
                        }
                    }
                    else if (string.IsNullOrEmpty(tempKeys[i]))
                    {
                        // A Dictionary with string keys cannot hold a null key, so this branch is
                        // reached by an empty-string key.
                        GlobalFunc.LogError("Attribute key is null ");
                    }
                    else
                    {
                        // Reached by a non-empty key whose value is null. The null is still stored
                        // in m_AttrDic. A null value under a known key goes to its case instead
                        // and is not logged here.
                        GlobalFunc.LogError("Attribute value is null ");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 设置玩家myRoleID
    /// </summary>
    public void SetRoleId(ulong roleId)
    {
        // Merge never touches RoleId, so this setter decides which role the LoveValue tip check
        // matches.
        RoleId = roleId;
    }

    /// <summary>
    /// Has the same effect as the DanceGroupId setter. Merge overwrites the value whenever a
    /// "DanceGroupId" key arrives.
    /// </summary>
    public void SetDanceGroupId(uint danceGroupId)
    {
        DanceGroupId = danceGroupId;
    }

    /// <summary>
    /// 是否有自己的舞团
    /// </summary>
    /// <returns></returns>
    public bool HasDanceGroup()
    {
        // A group id of 0 counts as no dance group; any non-zero id counts as membership.
        return DanceGroupId != 0;
    }

    public bool IsBoy()
    {
        // True only for ESex.Male; every other ESex value gives false.
        return Sex == ESex.Male;
    }

    /// <summary>
    /// 获取货币数量
    /// </summary>
    /// <returns></returns>
    internal long GetCurrencyCount(int id)
    {
        // Maps a currency id to a balance: 1 to CurrencyG, 2 to CurrencyM, 3 to Coupon. Any other
        // id, for example 4, returns 0, which looks the same as an empty balance.
        if (id == 1)
        {
            return CurrencyG;
        }
        if (id == 2)
        {
            return CurrencyM;
        }
        if (id == 3)
        {
            return Coupon;
        }
        return 0;
    }

    /// <summary>
    /// Shows a bubble tip when this data belongs to the main player and LoveValue rises. Merge
    /// calls it while LoveValue still holds the previous value.
    /// </summary>
    private void ProcessLoveValueChange(int curLoveValue)
    {
        // Compares RoleIds, not object identity, so any PlayerAttrData carrying the main player's
        // RoleId raises the tip. The null check skips the tip before a main player exists.
        if (GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == RoleId)
        {
            // The gain over the old LoveValue; a zero or negative change shows nothing.
            var changedLoveValue = curLoveValue - LoveValue;
            if (changedLoveValue > 0)
            {
                // The "Couple_LoveValue" text and the gain become the two arguments of the
                // "Item_ReceiveItems1" template. A gain of 5, for example, passes the string "5"
                // as the second argument.
                var tipsCont = SystemTips.GetTipsContent("Couple_LoveValue");
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1", new string[] { tipsCont, changedLoveValue.ToString() }), false);
            }
        }
    }
}
