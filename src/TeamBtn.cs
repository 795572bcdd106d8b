/*
 * Sets a team button's background and label sprites, using the team id's integer value as the
 * index into both arrays.
 */
using UnityEngine;
using UnityEngine.UI;
public class TeamBtn : MonoBehaviour
{
    [SerializeField]
    private Image m_BtnImg;
    [SerializeField]
    private Image m_BtnTextImg;
    [SerializeField]
    private Sprite[] m_BtnSprites;
    [SerializeField]
    private Sprite[] m_BtnTextSprites;

    public void RefreshUI(Protocols.TeamId teamId)
    {
        int index =(int)teamId;
        // An out-of-range id falls back to index 0. Only m_BtnSprites is checked, so
        // m_BtnTextSprites must be at least as long.
        if (index < 0 || index >= m_BtnSprites.Length)
        {
            index = 0;
        }
        m_BtnImg.sprite = m_BtnSprites[index];
        m_BtnTextImg.sprite = m_BtnTextSprites[index];
    }
}
