/*
 * Shows a row of prompt tokens and hides them one at a time as the caller's fade count rises.
 */
using UnityEngine;

public class LyricMatchPrompt : MonoBehaviour
{
    public int TokenCount
    {
        get { return m_PromptToken.Length; }
    }

    /// <summary>
    /// A count of zero or less shows every token; a count n from 1 to TokenCount hides token n-1,
    /// so 2 hides the second; larger counts do nothing.
    /// </summary>
    public void ActivePrompt( int nFadeCount )
    {
        if (nFadeCount <= 0)
        {
            for (int i = 0; i < m_PromptToken.Length; ++i)
            {
                m_PromptToken[i].SetActive(true);
            }
        }
        else
        {
            if (nFadeCount <= m_PromptToken.Length)
            {
                m_PromptToken[nFadeCount-1].SetActive(false);
            }
        }
    }

    [SerializeField]
    private GameObject[] m_PromptToken;
}
