/*
 * Keeps the player's settings and an integer intonation offset on the client, updated from server
 * messages. RegistLogicMsg binds four protocol IDs to handlers. A setting response changes one
 * setting and notifies the UI, and a setting notification replaces settings from a map. An offset
 * notification overwrites the offset, and an offset-set response only shows errors. All state sits
 * in one lazily created instance, and ClearLogicData empties the settings data but keeps the
 * offset.
 */
using System;
using UnityEngine;
using Protocols;

public class PlayerSettingsLogic : LogicModule
{
    /// <summary>
    /// Created on first read and reused after that; the constructor is private, so this getter is
    /// the only way to get an instance.
    /// </summary>
    public static PlayerSettingsLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new PlayerSettingsLogic();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// The setter only writes the local field and sends nothing; an offset notification from the
    /// server later overwrites whatever was set here.
    /// </summary>
    public int IntonationOffset
    {
        set
        {
            m_IntonationOffset = value;
        }
        get
        {
            return m_IntonationOffset;
        }
    }

    public override void RegistLogicMsg()
    {
        base.RegistLogicMsg();
        // The base registrations run first, then each protocol ID gets its own handler; the
        // offset-set response is handled but no send method for it appears in this class.
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_PLAYER_SETTING_RSP, new NetMsgProcesser(this.OnHandlePlayerSettingRsp));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_PLAYER_SETTING_NTF, new NetMsgProcesser(this.OnHandlePlayerSettingNtf));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_PLAYER_OFFSET_NTF, new NetMsgProcesser(this.OnHandlePlayerOffsetNtf));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_PLAYER_SET_OFFSET_RSP, new NetMsgProcesser(this.OnHandlePlaySetOffsetRsp));
    }

    public override void ClearLogicData()
    {
        base.ClearLogicData();
        // Only the settings data is cleared; m_IntonationOffset keeps its last value until a new
        // offset notification arrives.
        m_PlayerSettingsData.ClearData();
    }

    public PlayerSettingsData GetPlayerSettingsData()
    {
        // Returns the single held object rather than a copy, so callers see later updates and
        // clears through the same reference.
        return m_PlayerSettingsData;
    }

    #region NetWork
    private void OnHandlePlayerSettingRsp(Protocols.Protocol protocol)
    {
        Protocols.PlayerSettingRsp rsp = (protocol.GetBody() as Protocols.PlayerSettingRsp);
        if (rsp != null)
        {
            if (rsp.errorCode == Error.ErrorID.Success)
            {
                // The setting type and flag come from the request echoed back in the response;
                // isOpen is an integer, so 0 gives false and any other value, e.g. 1, gives true.
                m_PlayerSettingsData.UpdatePlayerSettingsByType(rsp.req.settingType, rsp.req.isOpen != 0);
                EventManager.BroadcastL2UEvent<Protocols.EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", rsp.req.settingType, MessengerMode.DONT_REQUIRE_LISTENER );
            }
            else
            {
                // The error code's name is used as the tips key; local settings are left unchanged
                // on failure.
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()),
                    string.Empty, null));
            }
        }
    }

    private void OnHandlePlayerSettingNtf(Protocols.Protocol protocol)
    {
        Protocols.PlayerSettingNtf ntf = (protocol.GetBody() as Protocols.PlayerSettingNtf);
        if (ntf != null)
        {
            m_PlayerSettingsData.UpdatePlayerSettings(ntf.settingMap);
            EventManager.BroadcastL2UEvent("L2U_PlayerSettings_PlayerSettingNtf", MessengerMode.DONT_REQUIRE_LISTENER );
        }
    }

    private void OnHandlePlayerOffsetNtf(Protocol protocol)
    {
        PlayerOffsetNtf ntf = (protocol.GetBody() as PlayerOffsetNtf);
        if (ntf != null)
        {
            // Stored without any range check and without a UI broadcast.
            m_IntonationOffset = ntf.offsetValue;
        }
    }

    private void OnHandlePlaySetOffsetRsp(Protocol protocol)
    {
        PlayerOffsetRsp rsp = protocol.GetBody() as PlayerOffsetRsp;
        if (rsp != null)
        {
            // Success needs no action; the local offset changes only through the offset
            // notification handler.
            if (rsp.error != Error.ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(
                new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()),
                    string.Empty, null));
            }
        }
    }
    #endregion

    static PlayerSettingsLogic s_Instance;
    private int m_IntonationOffset = 0;
    private PlayerSettingsLogic()
    {
        m_PlayerSettingsData = new PlayerSettingsData();
    }

    private readonly PlayerSettingsData m_PlayerSettingsData;
}
