/*
 * Base component whose Action does nothing until a subclass overrides it.
 */
using UnityEngine;

public class PartyEvent : MonoBehaviour
{
    public virtual void Action()
    {
    }
}
