// The engine's plain stand-in for EventTrigger: the game only looks it up and removes it.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}
