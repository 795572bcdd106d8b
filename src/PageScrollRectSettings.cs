/*
 * Holds inspector values that PageScrollRect reads in its Awake: the drag distance that turns a
 * page, the indicator slider image and the bar length used to place that slider.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ScrollRect的一些设置.
/// </summary>
public class PageScrollRectSettings : MonoBehaviour
{
    // 多远（单位是像素吧）翻页.  
    [SerializeField]
    private int m_DistanceToTurnPage;
    public int DistanceToTurnPage
    {
        get
        {
            return m_DistanceToTurnPage;
        }
    }
    // 滑动条滑块和滑动条长度  
    [SerializeField]
    private Image m_ScrollBarSlider;
    public Image ScrollBarSlider
    {
        get
        {
            return m_ScrollBarSlider;
        }
    }
    [SerializeField]
    private float m_ScrollBarLength;
    public float ScrollBarLength
    {
        get
        {
            return m_ScrollBarLength;
        }
    }
}
