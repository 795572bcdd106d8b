/*
 * Wraps one category toggle in the mall. Init gives it a type name, a sprite and a click callback,
 * and OnToggle passes the Toggle to that callback only when it turns on while the object is active
 * in the hierarchy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class MallGoodsToggleItem : MonoBehaviour
{
    [SerializeField]
    private Image m_TypeSprite;
    [SerializeField]
    private string m_ToggleType;

    public string ToggleType
    {
        get { return m_ToggleType; }
    }
    private Action<Toggle> m_ClickAction;
    public void Init(string toggleType, Sprite typeSprite, Action<Toggle> action)
    {
        m_ToggleType = toggleType;
        if (m_TypeSprite != null)
        {
            m_TypeSprite.sprite = typeSprite;
            m_TypeSprite.SetNativeSize();
        }
        m_ClickAction = action;
        SetViewVisible(true);
    }
    public void OnToggle(Toggle toggle)
    {
        if (gameObject.activeInHierarchy)
        {
            if (toggle.isOn && m_ClickAction != null)
            {
                m_ClickAction(toggle);
            }
        }

    }
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        // Resets the toggle to off on every visibility change, so a reused item never starts
        // selected; OnToggle ignores that off event.
        gameObject.GetComponent<Toggle>().isOn = false;
    }
}
