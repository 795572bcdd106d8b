/*
 * Fills the honor description and effect texts from tip content, then shows the box; OnClose only
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HonorTipsBox : MonoBehaviour
{
    [SerializeField]
    Text m_EffectTxt;
    [SerializeField]
    Text m_DescTxt;

    public void ShowView()
    {
        m_DescTxt.text = SystemTips.GetTipsContent("Manual_HonorDescTxt");
        m_EffectTxt.text = SystemTips.GetTipsContent("Manual_HonorEffectTxt");
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
