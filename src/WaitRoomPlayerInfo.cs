/*
 * Pairs a player's network record with their model object in the waiting room. ClearAssertData
 * releases both: a main-role model is only moved back to its position, while any other model is
 * destroyed. IsStatus checks the record's numeric status against the enum.
 * ConverToBusinessCardInfo fills card data from both halves.
 */
using Protocols;
using UnityEngine;

public class WaitRoomPlayerInfo
{
    /// <summary>
    /// 玩家网络信息
    /// </summary>
    private DanceScenePlayerDetailInfo m_PlayerInfo;

    /// <summary>
    /// 玩家模型对象
    /// </summary>
    private GamePlayer m_PlayerBody;

    public WaitRoomPlayerInfo() { }

    /// <summary>
    /// 玩家网络信息
    /// </summary>
    public DanceScenePlayerDetailInfo PlayerInfo
    {
        get
        {
            return m_PlayerInfo;
        }
        set
        {
            this.m_PlayerInfo = value;
        }
    }

    /// <summary>
    /// 玩家模型对象
    /// </summary>
    public GamePlayer PlayerBody
    {
        get
        {
            return m_PlayerBody;
        }
        set
        { m_PlayerBody = value; }
    }

    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearAssertData()
    {
        if (this.PlayerBody != null)
        {
            // The main role's model outlives the clear and is only repositioned. Other models are
            // destroyed and the reference is nulled so it is not reused.
            if (this.PlayerBody.IsMainRole)
            {
                m_PlayerBody.ResetPlayerPosition();
            }
            else
            {
                GamePlayer.DestoryPlayer(this.PlayerBody);
                this.PlayerBody = null;
            }
        }
        m_PlayerInfo = null;
    }

    public bool IsStatus(EDanceScenePlayerStatus status)
    {
        // A missing record gives false instead of throwing.
        return (PlayerInfo != null && PlayerInfo.status == (int)status);
    }

    /// <summary>
    /// 转换为名片数据
    /// </summary>
    /// <returns></returns>
    public BusinessCardInfo ConverToBusinessCardInfo()
    {
        // Needs both the record and the model to be set. Id, name and sex come from the network
        // record; VIP, level, avatar and head frame come from the model's attributes.
        BusinessCardInfo info = new BusinessCardInfo();
        info.RoleId = m_PlayerInfo.playerId;
        info.RoleName = m_PlayerInfo.playerName;
        info.Sex = (ESex)m_PlayerInfo.sex;
        info.IsVIP = m_PlayerBody.PlayerAttr.AttrData.IsVip;
        info.Level = m_PlayerBody.PlayerAttr.AttrData.Level;
        info.VIPLevel = m_PlayerBody.PlayerAttr.AttrData.VipLevel;
        info.HeadIcon = m_PlayerBody.PlayerAttr.AttrData.Avatar;
        info.HeadFrameID = m_PlayerBody.PlayerAttr.AttrData.HeadFrameID;
        return info;
    }
}
