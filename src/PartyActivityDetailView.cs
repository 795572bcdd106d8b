/*
 * Shows the party activity rules, fetched from SystemTips under one intro key, and hides the panel
 * on close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The party room's activity rules.
/// </summary>
public class PartyActivityDetailView : MonoBehaviour
{
    [SerializeField]
    private Text m_DescText;

    public void ShowView()
    {
        m_DescText.text = SystemTips.GetIntroContent("Party_ActivityDetail");
        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
