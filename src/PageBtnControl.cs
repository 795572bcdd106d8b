/*
 * Page indicator whose IsOn setter shows exactly one of two images: the on image when true and the
 * off image when false. The getter returns the last value set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageBtnControl : MonoBehaviour
{
    [SerializeField]
    private Image m_ImageOn;

    [SerializeField]
    private Image m_ImageOff;

    private bool m_IsOn;

    public bool IsOn
    {
        get
        {
            return this.m_IsOn;
        }
        set
        {
            this.m_IsOn = value;
            if (this.m_IsOn)
            {
                this.m_ImageOn.gameObject.SetActive(true);
                this.m_ImageOff.gameObject.SetActive(false);
            }
            else
            {
                this.m_ImageOn.gameObject.SetActive(false);
                this.m_ImageOff.gameObject.SetActive(true);
            }
        }
    }
}
