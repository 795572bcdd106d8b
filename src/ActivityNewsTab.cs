/*
 * Drives one tab in the news list, showing the config's name and small icon. The tab is visible
 * only while the current server time lies strictly between the config's begin and end times. The
 * icon atlas loads asynchronously; Update applies the sprite on the first frame the atlas is
 * ready, and m_IconSet records that this was done. Clicking forwards the config Id to the owning
 * ActivityNewsTabGroup, which sets IsSelected on every tab. Hiding or destroying the tab releases
 * its atlas.
 */
using UnityEngine;
using StaticData;
using UnityEngine.UI;

public class ActivityNewsTab : MonoBehaviour
{
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Image m_SelectedImage;
    [SerializeField]
    private Button m_Btn;


    private ActivityNewsTabGroup m_TabGroup;
    private NewMessageConf m_ActivityInfo;
    private bool m_IsSelected;

    private AtlasLoader m_AtlasLoader;
    private bool m_IconSet = false;
    private string m_IconName;

    /// <summary>
    /// A selected tab's button is disabled so it can't be clicked again, and its highlight image is
    /// shown.
    /// </summary>
    public bool IsSelected
    {
        get { return m_IsSelected; }
        set
        {
            m_IsSelected = value;
            m_Btn.interactable = !value;
            m_SelectedImage.gameObject.SetActive(m_IsSelected);
        }
    }

    public void InitTab(NewMessageConf activityInfo, ActivityNewsTabGroup tabGroup)
    {
        m_ActivityInfo = activityInfo;
        m_TabGroup = tabGroup;

        if (activityInfo != null)
        {
            // The old loader is released after the new one is requested; when the config has no
            // icon, no loader is kept.
            AtlasLoader tmpLoader = m_AtlasLoader;
            m_AtlasLoader = null;
            if (!string.IsNullOrEmpty(activityInfo.LittleIconPath) && !string.IsNullOrEmpty(activityInfo.LittleIconName))
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(activityInfo.LittleIconPath);
                m_IconName = activityInfo.LittleIconName;
            }

            if (null != tmpLoader)
            {
                tmpLoader.ReleaseAtlas();
            }

            m_IconImage.gameObject.SetActive(false);
            m_IconSet = false;
            m_NameText.text = activityInfo.ShowName;
            IsSelected = false;
            // Both times are parsed with DateTime.Parse on each init, and a time equal to either
            // bound counts as outside the window.
            if (System.DateTime.Parse(activityInfo.BeginTime) < ServerTime.Instance.CurServerTime && System.DateTime.Parse(activityInfo.EndTime) > ServerTime.Instance.CurServerTime)
            {
                SetViewVisible(true);
            }
            else
            {
                // A hidden tab drops its loader, so its icon is requested again on the next
                // InitTab.
                SetViewVisible(false);
            }
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);

        if (!visible)
        {
            IsSelected = false;
            if (m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
                m_IconSet = false;
            } 
        }
    }

    public bool IsViewVisible()
    {
        return gameObject.activeSelf;
    }

    public NewMessageConf GetActivityInfo()
    {
        return m_ActivityInfo;
    }

    public void OnClick()
    {
        m_TabGroup.OnSelectActivity(m_ActivityInfo.Id);
    }

    void Update()
    {
        // Runs at most once per loader, because m_IconSet blocks repeats until InitTab or a
        // release clears it.
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);

            if (sprite != null)
            {
                m_IconImage.sprite = sprite;
                m_IconImage.SetNativeSize();
                m_IconImage.gameObject.SetActive(true);
            }
            else
            {
                m_IconImage.gameObject.SetActive(false);
                GlobalFunc.LogError(m_IconName + " is not exist in atlas:" + m_AtlasLoader.AtlasName);
            }

            m_IconSet = true;
        }
    }

    void OnDestroy()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
            m_IconSet = false;
        }
    }
}
