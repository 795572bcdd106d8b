/*
 * Holds one player's state in a party scene. DoDecode fills identity, VIP, level, pose and
 * interaction fields from a server detail record, and UpdatePosition overwrites only the pose from
 * a move request. ConverToBusinessCardInfo copies the identity fields into a new card. The head
 * URL, buff fields, attribute data and GamePlayer are not set by these methods.
 */
using Protocols;

public class PartyPlayerInfor
{
    // 玩家player id
    public bool m_IsMainPlayer = false;
    public ulong m_RoleId;
    // 玩家名字
    public string m_RoleName = string.Empty;
    // 性别
    public ESex m_RoleSex;
    //vip等级
    public int m_VipLevel;
    public bool m_IsVip;
    public int m_Level;
    //头像URL
    public string m_HeadUrl = string.Empty;
    // 属性数据
    public PlayerAttrData m_AttrData = new PlayerAttrData();
    #region PartyPlayerDetailInfo
    /// <summary>
    /// Orientation, direction and position are written by both DoDecode and UpdatePosition.
    /// </summary>
    public float fOrient;					// 角色朝向, 与服务器交互
    public float fDirectionX;					// 角色方向 x轴分量
    public float fDirectionZ;					// 角色方向 z轴分量
    public float fPosX;						// 角色位置 x轴分量
    public float fPosY;						// 角色位置 y轴分量
    public float fPosZ;						// 角色位置 z轴分量
    /// <summary>
    /// Facility id and slot the player is interacting with, taken from facilityId and facilityPos.
    /// </summary>
    public int m_InteractiveObjId;
    public int m_InteractivePosition;
    public int m_BuffAniId = 0;         //传道时候播放的sp动画
    public string m_BuffEffect;         //传道时候播放的特效
    public int m_BuffId;
    #endregion
    public GamePlayer m_GamePlayer;         // 玩家场景数据

    public EPartyScenePlayerStatus m_PlayerStatus;

    /// <summary>
    /// 解析playerinfo
    /// </summary>
    /// <param name="playerinfo"></param>
    public void DoDecode(PartyScenePlayerDetailInfo playerinfo)
    {
        m_RoleId = playerinfo.playerId;
        m_RoleName = playerinfo.playerName;
        m_RoleSex = (Protocols.ESex)playerinfo.sex;
        m_PlayerStatus = (Protocols.EPartyScenePlayerStatus)playerinfo.status;

        // Main-player detection needs MainPlayer and its PlayerAttr to be present. Otherwise, or
        // on a RoleId mismatch, the flag is cleared, so decoding again can turn it off.
        if (GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.PlayerAttr != null && m_RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_IsMainPlayer = true;
        }
        else
        {
            m_IsMainPlayer = false;
        }
        m_VipLevel = playerinfo.vipLevel;
        m_IsVip = playerinfo.isVip;
        m_Level = playerinfo.level;

        fOrient = playerinfo.fOrient;
        fDirectionX = playerinfo.fDirectionX;
        fDirectionZ = playerinfo.fDirectionZ;
        fPosX = playerinfo.fPosX;
        fPosY = playerinfo.fPosY;
        fPosZ = playerinfo.fPosZ;
        m_InteractiveObjId = playerinfo.facilityId;
        m_InteractivePosition = playerinfo.facilityPos;
    }
    /// <summary>
    /// 更新位置
    /// </summary>
    /// <param name="positionInfo"></param>
    public void UpdatePosition(ScenePlayerMoveReq positionInfo)
    {
        fOrient = positionInfo.fOrient;
        fDirectionX = positionInfo.fDirectionX;
        fDirectionZ = positionInfo.fDirectionZ;
        fPosX = positionInfo.fPosX;
        fPosY = positionInfo.fPosY;
        fPosZ = positionInfo.fPosZ;
    }
    /// <summary>
    /// 将自身转换为businesscard结构的数据
    /// </summary>
    /// <returns></returns>
    public BusinessCardInfo ConverToBusinessCardInfo()
    {
        // A new card is built on each call.
        BusinessCardInfo playerinfo = new BusinessCardInfo();
        playerinfo.RoleId = m_RoleId;
        playerinfo.RoleName = m_RoleName;
        playerinfo.Sex = m_RoleSex;
        playerinfo.IsVIP = m_IsVip;
        playerinfo.Level = m_Level;
        playerinfo.VIPLevel = m_VipLevel;
        // HeadFrameID comes from m_AttrData, which DoDecode does not fill, so it reflects whatever
        // was assigned to that object elsewhere.
        playerinfo.HeadFrameID = m_AttrData.HeadFrameID;
        return playerinfo;
    }
}
