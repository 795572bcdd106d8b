/*
 * Clickable scene object. A tap of 10 pixels or less sends the main player to m_Center, stopping
 * m_Distance away, and PrintLine runs on arrival. Unlike GroundMoveControl, the click does not
 * check the global move flag or the player's behaviour state. Down, drag and scroll events are
 * rebroadcast through Messenger in its default mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneItem : MonoBehaviour, IDragHandler, 
    IEventSystemHandler, IPointerDownHandler, IScrollHandler, 
    IPointerClickHandler {

    [SerializeField]
    private float m_Distance;
    [SerializeField]
    private Transform m_Center;
    PlayerMovementMotor playerMovementMotor;

    void Start () {
        playerMovementMotor = GamePlayer.MainPlayer.GetComponent<PlayerMovementMotor>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (playerMovementMotor == null)
        {
            playerMovementMotor = GamePlayer.MainPlayer.GetComponent<PlayerMovementMotor>();
        }

        if (playerMovementMotor != null)
        {
           if((eventData.pressPosition-eventData.position).magnitude<=10)
            {
                // Clears any earlier auto-move and its callback before setting this target.
                playerMovementMotor.StopAutoMove();
                playerMovementMotor.StartAutoMove(m_Center.position, m_Distance, PrintLine);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnPointerDown", eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnDrag", eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnScroll", eventData);
    }

    /// <summary>
    /// Runs once through onFinished when the player comes within m_Distance of the centre.
    /// </summary>
    void PrintLine()
    {
        GlobalFunc.LogError("到达目的地！");
    }
}
