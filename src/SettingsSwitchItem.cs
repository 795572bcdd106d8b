/*
 * One on/off row in the settings window, bound to a single EPlayerSettingType. RefreshItem pulls
 * the stored value from PlayerSettingsLogic and moves the checkmark to match. A click only sends a
 * request for the opposite value. The row changes when SetControl calls RefreshItem after the
 * setting reply or notice.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class SettingsSwitchItem : MonoBehaviour
{
    [SerializeField]
    private EPlayerSettingType m_SettingType;

    [SerializeField]
    private GameObject m_LabelOn;

    [SerializeField]
    private GameObject m_LableOff;

    [SerializeField]
    private RectTransform m_CheckmarkRect;

    [SerializeField]
    private float m_OnPos;

    [SerializeField]
    private float m_OffPos;

    private bool m_IsOn;

    public bool IsOn
    {
        private set
        {
            m_IsOn = value;
            // When on, the checkmark goes to m_OffPos on x; when off, to m_OnPos. Its y is kept
            // and its z is set to 0.
            m_CheckmarkRect.anchoredPosition3D = new Vector3(!m_IsOn ? m_OnPos : m_OffPos, m_CheckmarkRect.anchoredPosition3D.y,
                0);
        }
        get { return m_IsOn; }
    }

    public EPlayerSettingType SettingType
    {
        get
        {
            return m_SettingType;
        }
    }

    public void RefreshItem()
    {
        IsOn = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(m_SettingType);
    }

    public void OnSwitchClick()
    {
        SendPlayerSettingReq(!IsOn);
    }

    private void SendPlayerSettingReq(bool isOn)
    {
        var msg = new PlayerSettingReq();
        // The new state goes over the network as a byte: 1 for on, 0 for off.
        msg.isOpen = (byte)(!isOn ? 0 : 1);
        msg.settingType = SettingType;

        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_SETTING_RSP);
    }
}
