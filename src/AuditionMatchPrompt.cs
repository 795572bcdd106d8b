/*
 * Shows the section prompt: a bar that grows from zero to its authored width over a given time,
 * and a text holding the round's ball count. Both are cleared by DeactivePrompt at section end.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuditionMatchPrompt : MonoBehaviour
{
    [SerializeField]
    private Transform m_PromptRoot = null;
    [SerializeField]
    private RectTransform m_LevelRect = null;    
    [SerializeField]
    private Text m_LevelInfo = null;     

    private Vector2 m_LevelOriSize = Vector2.zero;

    private void Awake()
    {
        // The size set in the editor is kept as the target of each fill tween.
        m_LevelOriSize = m_LevelRect.sizeDelta;
    }

    public void PromptLevel(float fPromptTime)
    {
        Vector2 vecNewSize = m_LevelOriSize;
        // Only the width starts at zero; the height stays at its authored value.
        vecNewSize.x = 0.0f;
        m_LevelRect.sizeDelta = vecNewSize;

        m_PromptRoot.gameObject.SetActive(true);
        TweenSize.Tween(m_LevelRect.gameObject, m_LevelOriSize, EaseType.Linear, LoopType.None, fPromptTime);
    }

    public void DeactivePrompt()
    {
        m_PromptRoot.gameObject.SetActive(false);
        // Clears the count so a stale number is not shown when the next section's prompt appears.
        m_LevelInfo.text = string.Empty;
    }

    public void ChangeLevel(int nRoundLevel)
    {
        m_LevelInfo.text = nRoundLevel.ToString();
    }
};
