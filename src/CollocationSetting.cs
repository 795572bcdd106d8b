/*
 * Shows two switches that mirror the item bag's dance and scene show-off settings and sends
 * changes to the server. Clicks flip only the backing flags and send a request. The checkmarks
 * move when the response event fires the handler, which reloads both flags from ItemBagLogic.
 */
using UnityEngine;
using Protocols;

public class CollocationSetting : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_CheckmarkRect1;
    [SerializeField]
    private RectTransform m_CheckmarkRect2;

    [SerializeField]
    private float m_OnPos;
    [SerializeField]
    private float m_OffPos;


    private bool m_IsOn1;
    private bool m_IsOn2;

    public bool IsOn1
    {
        get
        {
            return m_IsOn1;
        }

        private set
        {
            m_IsOn1 = value;
            // Setting the property moves the checkmark along x and keeps its y: true goes to
            // m_OffPos, false to m_OnPos.
            m_CheckmarkRect1.anchoredPosition3D = new Vector3(!m_IsOn1 ? m_OnPos : m_OffPos, m_CheckmarkRect1.anchoredPosition3D.y, 0);
        }
    }

    public bool IsOn2
    {
        get
        {
            return m_IsOn2;
        }

        private set
        {
            m_IsOn2 = value;
            m_CheckmarkRect2.anchoredPosition3D = new Vector3(!m_IsOn2 ? m_OnPos : m_OffPos, m_CheckmarkRect2.anchoredPosition3D.y, 0);
        }
    }

    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_ItemBag_ShowOffGroupSwitchSetRsp", OnHandleShowOffGroupSwitchSetRsp);
        // Syncs the switches to the current settings each time the panel opens.
        OnHandleShowOffGroupSwitchSetRsp();
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_ItemBag_ShowOffGroupSwitchSetRsp", OnHandleShowOffGroupSwitchSetRsp);

    }

    void OnHandleShowOffGroupSwitchSetRsp()
    {
        // The logic stores "close" flags, so each is negated into an on state.
        IsOn1 = !ItemBagLogic.Instance.m_CloseDanceShowOff;
        IsOn2 = !ItemBagLogic.Instance.m_CloseSceneShowOff;
    }

    public void OnSwitch1Click()
    {
        // Writes the field, not the property, so the checkmark stays put until the response
        // arrives.
        m_IsOn1 = !m_IsOn1;
        SendPlayerSettingReq();
    }

    public void OnSwitch2Click()
    {
        m_IsOn2 = !m_IsOn2;
        SendPlayerSettingReq();
    }

    public void OnCloseButtonClick()
    {
        this.gameObject.SetActive(false);
    }

    void SendPlayerSettingReq()
    {
        ShowOffGroupSwitchSetReq req = new ShowOffGroupSwitchSetReq();
        req.closeDanceShowOff = !IsOn1;
        req.closeSceneShowOff = !IsOn2;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_RSP);
    }
}
