/*
 * Shows a popup of status choices next to a guest item, reusing GuestStatusItem instances from a
 * pool. OnShowStatusList rebuilds the list, remembers the guest and moves the popup to the dock. A
 * clicked item calls SelectStatus, which sends a change request when the status differs and hides
 * the popup. Disabling the popup clears the remembered guest, so SelectStatus relies on the popup
 * having been opened through OnShowStatusList.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class GuestStatusControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PreWeddingStatusItem;

    [SerializeField]
    private Transform m_PosTransform;

    [SerializeField]
    private UnityEngine.UI.HorizontalLayoutGroup m_StatusListHLG;

    [SerializeField]
    private WeddingRoomControl m_WeddingRoomControl;

    private WeddingGuestItem m_CurGuestItem;

    private List<GuestStatusItem> m_StatusPool = new List<GuestStatusItem>();
    private List<GuestStatusItem> m_StatusList = new List<GuestStatusItem>();

    public void OnShowStatusList(List<EWeddingScenePlayerStatus> statusList, Transform dock, WeddingGuestItem guestItem)
    {
        while (m_StatusList.Count > 0)
        {
            GuestStatusItem item = m_StatusList[0];
            m_StatusList.RemoveAt(0);
            item.HideSelf();
            // Hidden items go to the end of the layout, so reused items line up first in list
            // order.
            item.transform.SetAsLastSibling();
            m_StatusPool.Add(item);
        }

        for (int i = 0; i < statusList.Count; ++i)
        {
            GuestStatusItem item = null;
            if (m_StatusPool.Count > 0)
            {
                item = m_StatusPool[0];
                m_StatusPool.RemoveAt(0);
            }
            else
            {
                GameObject go = Object.Instantiate(m_PreWeddingStatusItem);
                item = go.GetComponent<GuestStatusItem>();
                item.InitTemplate(m_StatusListHLG.transform, this);
            }
            item.RefreshData(statusList[i]);
            m_StatusList.Add(item);
        }

        m_CurGuestItem = guestItem;
        // Converts the dock's world position into this transform's local space, placing the popup
        // at the guest item.
        m_PosTransform.localPosition = this.transform.InverseTransformPoint(dock.position);
        gameObject.SetActive(true);
    }

    public void SelectStatus(EWeddingScenePlayerStatus status)
    {
        // No request is sent for a guest without PlayerInfo or for the status it already has; the
        // popup hides in either case.
        if (m_CurGuestItem.PlayerInfo != null && m_CurGuestItem.PlayerInfo.m_PlayerStatus != status)
        {
            SceneLogic.Instance.PlayerChangeStatusReq(m_CurGuestItem.PlayerInfo.m_RoleId, (int)status, true);
        }
        this.gameObject.SetActive(false);
    }

    public void OnHideSelf()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        m_CurGuestItem = null;
    }
}
