/*
 * Shows either the active or the inactive tail object according to the stored flag. OnEnable
 * reapplies it, so a flag set while the object is disabled takes effect when it is shown.
 */
using UnityEngine;

public class OsuPressTail : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ActiveTail;
    [SerializeField]
    private GameObject m_DeactiveTail;

    private bool m_bActive = true;

    private void OnEnable()
    {
        RefreshTail();
    }

    public void ActiveTail(bool bActive)
    {
        m_bActive = bActive;
        RefreshTail();
    }

    private void RefreshTail()
    {
        m_ActiveTail.SetActive(m_bActive);
        m_DeactiveTail.SetActive(!m_bActive);
    }
}
