/*
 * Swaps a button's look while it is pressed. Pointer down hides every m_NormalImage object and
 * shows every m_PressedImage object, and pointer up does the reverse. A null array is skipped.
 * Unity sends pointer up to the object that received pointer down, so the normal look comes back
 * even if the pointer is released off the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮贴图按压切换效果
/// </summary>
public class ButtonImage : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Members

    [SerializeField]
    private Image[] m_NormalImage;
    [SerializeField]
    private Image[] m_PressedImage;
    #endregion Members


    #region Public Functions

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_NormalImage != null)
        {
            for (int i = 0; i < m_NormalImage.Length; i++)
            {
                Image img = m_NormalImage[i];
                // This acts on the image's GameObject, so its children are hidden along with it.
                img.gameObject.SetActive(false);
            }
        }

        if (m_PressedImage != null)
        {
            for (int i = 0; i < m_PressedImage.Length; i++)
            {
                Image img = m_PressedImage[i];
                img.gameObject.SetActive(true);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_NormalImage != null)
        {
            for (int i = 0; i < m_NormalImage.Length; i++)
            {
                Image img = m_NormalImage[i];
                img.gameObject.SetActive(true);
            }
        }

        if (m_PressedImage != null)
        {
            for (int i = 0; i < m_PressedImage.Length; i++)
            {
                Image img = m_PressedImage[i];
                img.gameObject.SetActive(false);
            }
        }
    }

    #endregion Public Functions
}
