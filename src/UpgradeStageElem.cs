/*
 * Shows one entry of the upgrade stage box. Refresh stores the entry's type and callback and fills
 * its texts and icon, and OnClickGo passes the stored type back to that callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级展示条目
/// </summary>
public class UpgradeStageElem : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private Text m_Title;

    [SerializeField]
    private Text m_Content;

    [SerializeField]
    private Sprite[] m_Sprites;

    private EUpgradeDescType m_Type;
    private System.Action<EUpgradeDescType> m_Action;
    public void Refresh(UpgradeLevelDescInfo info, System.Action<EUpgradeDescType> action)
    {
        m_Action = action;
        m_Type = info.DescType;
        m_Title.text = info.Title;
        m_Content.text = info.Content;
        // Icons are indexed by DescType minus 1, so type value 1 uses the first sprite; a type
        // beyond the sprite array keeps the previous icon.
        if ((int)info.DescType - 1 < m_Sprites.Length)
        {
            m_Icon.sprite = m_Sprites[(int)info.DescType - 1];
        }
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (isVisible && m_Type == EUpgradeDescType.Vip)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void OnClickGo()
    {
        if (m_Action != null)
        {
            m_Action(m_Type);
        }
    }
}
