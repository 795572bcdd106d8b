using UnityEngine;

/// <summary>
/// Put on an actor's body: an event from AniEventDispatcher plays the actor's clip of that name.
/// </summary>
public class AniEventReceiver : MonoBehaviour
{
    public void OnAniEvent(string clipName)
    {
        Animation ani = GetComponentInChildren<Animation>();
        if (ani != null && ani[clipName] != null)
            ani.CrossFade(clipName);
    }
}
