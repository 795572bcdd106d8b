/*
 * Flips a strip of light images between a normal and a highlight sprite while a draw runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RltLights : MonoBehaviour
{
    [SerializeField]
    private Image[] m_Lights;

    [SerializeField]
    private Sprite m_Normal;

    [SerializeField]
    private Sprite m_Highlight;

    /// <summary>
    /// Init anim
    /// </summary>
    public void InitLights()
    {
        for (int i = 0; i < m_Lights.Length; i++)
        {
            // Even-indexed lights start lit and odd ones dark, so flipping every light makes the
            // lit pattern shift.
            m_Lights[i].sprite = i % 2 == 0 ? m_Highlight : m_Normal;
            m_Lights[i].SetNativeSize();
        }
    }

    /// <summary>
    /// Start anim
    /// </summary>
    public void StartAnim()
    {
        StartCoroutine(DoAnimation());
    }

    /// <summary>
    /// Stop anim
    /// </summary>
    public void StopAnim()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Animation
    /// </summary>
    IEnumerator DoAnimation()
    {
        while (true)
        {
            for (int i = 0; i < m_Lights.Length; i++)
            {
                // Compared by sprite name; every light flips each 0.15 s. StartAnim adds another
                // loop on each call, and StopAnim ends all of them.
                m_Lights[i].sprite = m_Lights[i].sprite.name == m_Normal.name ? m_Highlight : m_Normal;
                m_Lights[i].SetNativeSize();
            }

            yield return new WaitForSeconds(0.15f);
        }
    }
}
