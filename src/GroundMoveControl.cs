/*
 * Handles pointer input on the ground surface. A click that moved 10 pixels or less starts
 * auto-movement of the main player to the raycast hit point. Down, drag and scroll events are
 * rebroadcast through Messenger, and no listener is required.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GroundMoveControl : MonoBehaviour, IDragHandler,
    IEventSystemHandler, IPointerDownHandler, IScrollHandler,
    IPointerClickHandler
{
    PlayerMovementMotor playerMovementMotor;

    void Start()
    {
        playerMovementMotor = GamePlayer.MainPlayer.GetComponent<PlayerMovementMotor>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are dropped while the global move flag is off or the player is in a behaviour
        // (Other).
        if (!PlayerMoveController.s_MoveEventActive || GamePlayer.MainPlayer.gameObject.GetComponent<PlayerAni>().CurMoveType == PlayerMoveType.Other)
        {
            return;
        }

        if (playerMovementMotor == null)
        {
            playerMovementMotor = GamePlayer.MainPlayer.GetComponent<PlayerMovementMotor>();
        }

        if (playerMovementMotor != null)
        {
            // Tap test, in screen pixels: a press at (100,100) released at (106,108) is exactly 10
            // away and still counts.
            if ((eventData.pressPosition - eventData.position).magnitude <= 10)
            {
                // Clears any earlier target and its finish callback before the new one, which
                // stops 0.02 units short.
                playerMovementMotor.StopAutoMove();
                playerMovementMotor.StartAutoMove(eventData.pointerPressRaycast.worldPosition, 0.02f, null);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnPointerDown", eventData, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnDrag", eventData, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnScroll(PointerEventData eventData)
    {
        Messenger<PointerEventData>.Broadcast("U2U_Event_OnScroll", eventData, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
