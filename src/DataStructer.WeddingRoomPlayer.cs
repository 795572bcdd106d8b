/*
 * Holds one wedding-scene player's client-side state. DoDecode fills it from a server detail
 * record, and UpdatePosition then keeps it current from move messages. DoDecode also marks the
 * record as the local player when its role ID matches the main player's. FireWorkInfo gives
 * fireworks an order by level and then by index, and MarryOath pairs an oath text with the
 * applicant's ID and name.
 */
using UnityEngine;
using StaticData;
using Protocols;

public class WeddingRoomPlayer
{
	// 是否自己
	public bool m_IsMainPlayer = false; 
	// 玩家ID
	public ulong m_RoleId = 0;
	// 玩家姓名
	public string m_RoleName = string.Empty;
    // 玩家性别
    public ESex m_RoleSex = ESex.ESex_Female;
    // 状态
    public EWeddingScenePlayerStatus m_PlayerStatus;
    // 玩家头像url
    public string m_HeadUrl = string.Empty;
    // 头像框id
    public uint m_HeadFrameID = 0;
    // vip等级
    public int m_VipLevel = 0;
    // 是否vip
    public bool m_IsVip = false;
    // 等级
    public int m_Level = 0;
    // 玩家属性
    public PlayerAttrData m_AttrData = new PlayerAttrData();
    // 玩家绑定的GamePlayer
    public GamePlayer m_GamePlayer = null;
    // 房主标记
    public bool m_IsHost = false;
    // 剩余红包
    public int m_LeftEnvelope = 0;
    // 朝向
    public float fOrient = 0.0f;
    // 方向x
    public float fDirectionX = 0.0f;
    // 方向z
    public float fDirectionZ = 0.0f;
    // 位置x
    public float fPosX = 0.0f;
    // 位置y
    public float fPosY = 0.0f;
    // 位置z
    public float fPosZ = 0.0f;

    /// <summary>
    /// Copies identity, status, envelope, VIP, level, frame and pose fields from the record. It
    /// does not touch m_HeadUrl, m_AttrData or m_GamePlayer, so they keep earlier values or their
    /// defaults.
    /// </summary>
    public void DoDecode(WeddingScenePlayerDetailInfo playerinfo)
    {
        this.m_RoleId = playerinfo.playerId;
        this.m_RoleName = playerinfo.playerName;
        // Sex and status arrive as raw numbers and are cast straight to the enums with no range
        // check.
        this.m_RoleSex = (ESex)playerinfo.sex;
        this.m_PlayerStatus = (EWeddingScenePlayerStatus)playerinfo.status;
        this.m_IsHost = playerinfo.bHost;
        this.m_LeftEnvelope = playerinfo.leftRedEnvelope;
        // The local-player flag is recomputed on every decode. If the main player or its
        // attributes are still null, the record counts as another player, so decoding before the
        // local role is loaded gives false.
        if (GamePlayer.MainPlayer != null
                    && GamePlayer.MainPlayer.PlayerAttr != null
                    && m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_IsMainPlayer = true;
        }
        else
        {
            m_IsMainPlayer = false;
        }
        this.m_VipLevel = playerinfo.vipLevel;
        this.m_IsVip = playerinfo.isVip;
        this.m_Level = playerinfo.level;
        this.m_HeadFrameID = playerinfo.headFrameID;
        this.fOrient = playerinfo.fOrient;
        this.fDirectionX = playerinfo.fDirectionX;
        this.fDirectionZ = playerinfo.fDirectionZ;
        this.fPosX = playerinfo.fPosX;
        this.fPosY = playerinfo.fPosY;
        this.fPosZ = playerinfo.fPosZ;
    }

    /// <summary>
    /// Overwrites only orientation, direction and position. Identity, status and envelope count
    /// stay as DoDecode left them. Direction carries only X and Z, while position also carries Y.
    /// </summary>
    public void UpdatePosition(ScenePlayerMoveReq positionInfo)
    {
        this.fOrient = positionInfo.fOrient;
        this.fDirectionX = positionInfo.fDirectionX;
        this.fDirectionZ = positionInfo.fDirectionZ;
        this.fPosX = positionInfo.fPosX;
        this.fPosY = positionInfo.fPosY;
        this.fPosZ = positionInfo.fPosZ;

    }

    // 用于查看好友名片
    public BusinessCardInfo ConverToBusinessCardInfo()
    {
        // Builds a new card on each call. HeadIcon comes from m_HeadUrl, which DoDecode never
        // fills, so it is an empty string unless it was assigned separately.
        BusinessCardInfo info = new BusinessCardInfo();
        info.RoleId = m_RoleId;
        info.RoleName = m_RoleName;
        info.Sex = m_RoleSex;
        info.IsVIP = m_IsVip;
        info.Level = m_Level;
        info.VIPLevel = m_VipLevel;
        info.HeadIcon = m_HeadUrl;
        info.HeadFrameID = m_HeadFrameID;

        return info;
    }
}

public class FireWorkInfo : System.IComparable<FireWorkInfo>
{
    /// <summary>
    /// 开场的位置
    /// </summary>
    public float x;
    public float y;

    public int level;
    public ulong plyayerid;
    public int index;
    public float continueTime;

    /// <summary>
    /// Sorts by level first and index second, and returns 0 when both are equal. For example,
    /// level 1 with index 5 against level 2 with index 3 gives -1.
    /// </summary>
    public int CompareTo(FireWorkInfo other)
    {
        int t = 0;
        // Index decides only when levels tie. For example, level 3 with index 4 against level 3
        // with index 1 gives 1.
        if (this.level != other.level)
        {
            t = this.level.CompareTo(other.level);
        }

        else
        {
            t = this.index.CompareTo(other.index);
        }
        return t;
    }
}

public class MarryOath
{
    public ulong applyPlayerId;
    public string applyPlayerName;
    public string oath;
}
