/*
 * Plays every particle system in m_PressedParticle when the pointer goes down on this object.
 * Nothing stops them on release, so each runs its own course.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// 按钮贴图按压播放粒子特效
/// </summary>
public class ButtonParticle : MonoBehaviour, IPointerDownHandler
{
    #region Members

    [SerializeField]
    private ParticleSystem[] m_PressedParticle;

    #endregion Members


    #region Public Functions

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_PressedParticle != null)
        {
            for (int i = 0; i < m_PressedParticle.Length; i++)
            {
                ParticleSystem particle = m_PressedParticle[i];
                particle.Play();
            }
        }
    }

    #endregion Public Functions
}
