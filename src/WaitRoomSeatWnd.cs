/*
 * Seat panel that refreshes every seat item from the shared wait room control, then shows itself.
 * While enabled, it refreshes again on the waiting-room position event and turns the guide off,
 * turning it back on when disabled.
 */
using UnityEngine;
public class WaitRoomSeatWnd : MonoBehaviour
{
    [SerializeField]
    private WaitRoomSeatItem[] m_HoleList;
    [SerializeField]
    private WaitRoomControl m_WaitRoomControl;
    public void ShowView()
    {
        // Seats are refreshed before activation, because the refresh listener is only registered
        // once OnEnable runs.
        RefreshDancePositionStatus();
        gameObject.SetActive(true);
    }
    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
    private void RefreshDancePositionStatus()
    {
        for (var fixSeatNumber = 0; fixSeatNumber < m_HoleList.Length; fixSeatNumber++)
        {
            m_HoleList[fixSeatNumber].RefreshHole(m_WaitRoomControl);
        }
    }
    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_WaitingRoom_RefreshDancePositionStatus", RefreshDancePositionStatus);
        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    void OnDisable()
    {
        // Pairs with the OnEnable registration so a hidden panel stops refreshing.
        EventManager.RemoveL2UEventListener("L2U_WaitingRoom_RefreshDancePositionStatus", RefreshDancePositionStatus);
        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
