using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's CG animation and passes its animation events on to the actors taking part:
/// each target object gets the event's name through SendMessage("OnAniEvent").
/// </summary>
public class AniEventDispatcher : MonoBehaviour
{
    [SerializeField]
    private Animation m_CGAnimation;
    [SerializeField]
    private string m_CGClipName;
    [SerializeField]
    private List<GameObject> m_Targets = new List<GameObject>();

    public AniEventDispatcher Instance
    {
        get { return this; }
    }

    public void PlayCGAnimation()
    {
        if (m_CGAnimation != null)
            m_CGAnimation.Play(m_CGClipName);
    }

    /// <summary>
    /// The new object takes the old one's place among the targets.
    /// </summary>
    public void ReplaceTargetGameObject(GameObject oldTarget, GameObject newTarget)
    {
        int index = m_Targets.IndexOf(oldTarget);
        if (index >= 0)
            m_Targets[index] = newTarget;
        else
            m_Targets.Add(newTarget);
    }

    // Called by the CG animation's events.
    public void OnAniEvent(string eventName)
    {
        for (int i = 0; i < m_Targets.Count; ++i)
        {
            if (m_Targets[i] != null)
                m_Targets[i].SendMessage("OnAniEvent", eventName);
        }
    }
}
