/*
 * Popup list of statuses the host can assign to a guest. OnShowStatusList recycles its items
 * through a pool, places the list at the calling row's dock point, and remembers that row. A click
 * on an item comes back through SelectStatus, which sends the change and closes the popup.
 */
using UnityEngine;
using Protocols;
using System.Collections.Generic;

public class PartyGuestStatusControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PartyGuestStatusItem;
    [SerializeField]
    private Transform m_Layout;
    [SerializeField]
    private PartyRoomUIControl m_PartyRoomControl;

    private PartyGuestItem m_CurGuestItem;

    private List<PartyGuestStatusItem> m_StatusPool = new List<PartyGuestStatusItem>();
    private List<PartyGuestStatusItem> m_StatusList = new List<PartyGuestStatusItem>();

    public void OnShowStatusList(List<EPartyScenePlayerStatus> statusList, Transform dock, PartyGuestItem guestItem)
    {
        // Items shown last time are hidden, moved to the end of the layout's children and returned
        // to the pool before the new list is built. New items are instantiated only when the pool
        // runs out.
        while (m_StatusList.Count > 0)
        {
            PartyGuestStatusItem item = m_StatusList[0];
            m_StatusList.RemoveAt(0);
            item.HideSelf();
            item.transform.SetAsLastSibling();
            m_StatusPool.Add(item);
        }

        for (int i = 0; i < statusList.Count; i++)
        {
            PartyGuestStatusItem statusItem = null;
            if (m_StatusPool.Count > 0)
            {
                statusItem = m_StatusPool[0];
                m_StatusPool.RemoveAt(0);
            }
            else
            {
                GameObject tmepObj = Object.Instantiate(m_PartyGuestStatusItem);
                statusItem = tmepObj.GetComponent<PartyGuestStatusItem>();
                statusItem.InitTemplate(m_Layout.transform, this);
            }

            statusItem.RefreshData(statusList[i]);
            m_StatusList.Add(statusItem);
        }

        m_CurGuestItem = guestItem;

        // The dock's world position is converted into this object's local space so the list
        // appears beside the clicked row.
        m_Layout.localPosition = this.transform.InverseTransformPoint(dock.position);

        this.gameObject.SetActive(true);
    }

    public void SelectStatus(EPartyScenePlayerStatus status)
    {
        // No request is sent when the chosen status equals the current one. m_CurGuestItem is
        // cleared on disable, so this only works while the popup is open.
        if (m_CurGuestItem.PlayerInfo != null && m_CurGuestItem.PlayerInfo.m_PlayerStatus != status)
        {
            SceneLogic.Instance.PlayerChangeStatusReq(m_CurGuestItem.PlayerInfo.m_RoleId, (int)status, true);
        }
        this.gameObject.SetActive(false);
    }

    public void OnHideSelf()
    {
        this.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        m_CurGuestItem = null;
    }
}
