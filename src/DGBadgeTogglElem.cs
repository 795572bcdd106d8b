using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One badge choice of the modify-badge box (a toggle of the box's group); turning it on makes it
/// the box's selection.
/// </summary>
public class DGBadgeTogglElem : MonoBehaviour
{
    public int m_BadgeId;

    [SerializeField]
    private Toggle m_Toggle;
    [SerializeField]
    private ModifyBadgeBox m_Parent;

    private void Awake()
    {
        m_Toggle.onValueChanged.AddListener(OnToggle);
    }

    public void SetBadgeState()
    {
        m_Toggle.isOn = true;
    }

    public void ClearBadgeState()
    {
        m_Toggle.isOn = false;
    }

    private void OnToggle(bool isOn)
    {
        if (isOn)
            m_Parent.OnSelectBadgeButton(this);
    }
}
