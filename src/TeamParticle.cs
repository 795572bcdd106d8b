/*
 * Applies one start colour to three assigned particle systems so that they stay matched.
 */
using UnityEngine;
public class TeamParticle : MonoBehaviour 
{ 
    [SerializeField]
    private ParticleSystem m_ParticleSystem0;
    [SerializeField]
    private ParticleSystem m_ParticleSystem1;
    [SerializeField]
    private ParticleSystem m_ParticleSystem2;

    /// <summary>
    /// The new colour applies to particles emitted after the call.
    /// </summary>
    public void SetStartColor(Color32 color)
    {
        m_ParticleSystem0.startColor = color;
        m_ParticleSystem1.startColor = color;
        m_ParticleSystem2.startColor = color;
    }
}
