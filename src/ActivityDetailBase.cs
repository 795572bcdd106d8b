/*
 * Base for the per-type detail panels the activity center shows. ShowView stores the activity id,
 * runs the overridable InitUI and then activates the object, while BackToTop resets the scroll
 * content.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityDetailBase : MonoBehaviour
{
    public StaticData.ACTIVITY_TYPE ActivityType
    {
        get
        {
            return m_ActivityType;
        }
    }

    /// <summary>
    /// Set in the inspector. The activity center matches on this value, so it decides which
    /// activity type the panel displays.
    /// </summary>
    [SerializeField]
    StaticData.ACTIVITY_TYPE m_ActivityType;

    [SerializeField]
    protected RectTransform m_ScrollContent;

    protected bool m_HasInitUI = false;

    protected int m_ActivityId = 0;

    /// <summary>
    /// InitUI runs before SetViewVisible(true), so overrides may run while the object is still
    /// inactive.
    /// </summary>
    public void ShowView(int activtiyId)
    {
        m_ActivityId = activtiyId;
        InitUI();
        SetViewVisible(true);
    }

    public virtual void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Zeroes only the y of the anchored position, keeping x and z. It also clears the parent
    /// ScrollRect's velocity so leftover inertia does not move the content again.
    /// </summary>
    public void BackToTop()
    {
        Vector3 pos = m_ScrollContent.anchoredPosition3D;
        pos.y = 0;
        m_ScrollContent.anchoredPosition3D = pos;

        ScrollRect panel = m_ScrollContent.GetComponentInParent<ScrollRect>();
        if (panel != null)
        {
            panel.velocity = Vector2.zero;
        }
    }
    public virtual void InitUI()
    {
    }
}
