/*
 * Holds the text, optional item list, optional toggle callback and label, and auto-close settings
 * for one tip box; the second constructor sets the toggle fields and leaves the title empty.
 */
using Protocols;
using System.Collections.Generic;

public class TipsBoxContent
{
    public TipsBoxContent(string tip, string title = "", List<CommonItemInfo> itemList = null, bool autoDestroy = false  )
    {
        Title = title;
        Tip = tip;
        ItemList = (itemList ?? new List<CommonItemInfo>());
        m_AutoDestroy = autoDestroy;
    }

    public TipsBoxContent(string tip, CallBKToggle callback, string toggleTip, bool autoDestroy = false )
    {
        Title = string.Empty;
        Tip = tip;
        ItemList = new List<CommonItemInfo>();
        m_ToggleBack = callback;
        m_StrToggleTip = toggleTip;
        m_AutoDestroy = autoDestroy;
    }

    public string Title { get; private set; }
    public string Tip { get; private set; }
    public List<CommonItemInfo> ItemList { get; private set; }

    public CallBKToggle m_ToggleBack;
    public string m_StrToggleTip;
    public bool m_AutoDestroy = false;
    /// <summary>
    /// Seconds left before auto-close; TipsBoxControl.Update counts this down in place on the
    /// content object itself.
    /// </summary>
    public float m_DestroyTime = 5.0f;

}
