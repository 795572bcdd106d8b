using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number drawn with digit sprites: one image per digit, m_NumSprites[0..9] by digit value.
/// </summary>
public class GBArtTextGroup : MonoBehaviour
{
    [SerializeField]
    private Image[] m_DigitImgs;
    [SerializeField]
    private Sprite[] m_NumSprites;

    /// <summary>
    /// Digits beyond the images available are dropped from the left; unused images are hidden.
    /// </summary>
    public void Init(int value)
    {
        string str = Mathf.Max(0, value).ToString();
        int start = Mathf.Max(0, str.Length - m_DigitImgs.Length);
        for (int i = 0; i < m_DigitImgs.Length; ++i)
        {
            int idx = start + i;
            bool show = idx < str.Length;
            m_DigitImgs[i].gameObject.SetActive(show);
            if (show)
                m_DigitImgs[i].sprite = m_NumSprites[str[idx] - '0'];
        }
    }
}
