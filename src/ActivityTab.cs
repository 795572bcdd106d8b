/*
 * Drives one activity tab: its name, small icon, a red point for unclaimed rewards, a category
 * badge and a status label. InitTab does nothing unless the activity has static data. When it
 * does, InitTab swaps the icon atlas, fills the texts and badges, clears the selection and shows
 * the tab. The icon appears only once Update sees the atlas ready, and m_IconSet makes that a
 * one-time step until the next InitTab or release. Clicking hands the activity id to
 * ActivityTabGroup, which sets IsSelected on every tab.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class ActivityTab : MonoBehaviour
{
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Image m_SelectedImage;
    [SerializeField]
    private GameObject m_RedPoint;
    [SerializeField]
    private Button m_Btn;
    [SerializeField]
    private Image m_CategoryImg;
    [SerializeField]
    private Sprite[] m_CategoryImgArr;
    [SerializeField]
    private Sprite[] m_StatuSprites;
    [SerializeField]
    private Text m_StatusText;
    [SerializeField]
    private Image m_StatusImage;

    private ActivityTabGroup m_TabGroup;
    PlayerActivityStatus m_ActivityInfo;
    private bool m_IsSelected;

    private AtlasLoader m_AtlasLoader;
    private bool m_IconSet = false;
    private string m_IconName;

    /// <summary>
    /// A selected tab has its button disabled and its highlight shown, so the same tab can't be
    /// clicked again.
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

    public void InitTab(PlayerActivityStatus activityInfo, ActivityTabGroup tabGroup)
    {
        m_ActivityInfo = activityInfo;
        m_TabGroup = tabGroup;

        StaticData.ActivityStaticData data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(activityInfo.activityId);
        // Without static data the tab keeps its previous texts, icon and visibility, though
        // m_ActivityInfo has already been replaced.
        if (data != null)
        {
            // The previous loader is released only after the new one is requested; when there is
            // no icon, no loader is kept and the old name stays.
            AtlasLoader tmpLoader = m_AtlasLoader;
            m_AtlasLoader = null;
            if (!string.IsNullOrEmpty(activityInfo.SmallIconPath) && !string.IsNullOrEmpty(activityInfo.SmallIconName))
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(activityInfo.SmallIconPath);
                m_IconName = activityInfo.SmallIconName;
            }

            if (null != tmpLoader)
            {
                tmpLoader.ReleaseAtlas();
            }

            m_IconImage.gameObject.SetActive(false);
            m_IconSet = false;
            m_NameText.text = data.ActivityName;
            RefreshAvailableRewardStatus();
            // Category is stored as a string and is parsed to an int before being cast to
            // EActivityCategory.
            Sprite sprite = GetSpriteOfCategory((EActivityCategory)int.Parse(data.Category));
            if (sprite != null)
            {
                m_CategoryImg.sprite = sprite;
                m_CategoryImg.gameObject.SetActive(true);
            }
            else
            {
                m_CategoryImg.gameObject.SetActive(false);
            }
            // Unopened and closed activities show a text label, while an opening one shows the
            // first status sprite and no text; other statuses only clear the text.
            switch (activityInfo.activityStatus)
            {
                case ACTIVITY_STATUS_TYPE.UNOPENED:
                    m_StatusText.text = SystemTips.GetTipsContent("Activity_OpeningSoon");//即将开始
                    m_StatusImage.gameObject.SetActive(false);
				break;
                case ACTIVITY_STATUS_TYPE.OPENING:
                    m_StatusText.text = string.Empty;
                    m_StatusImage.gameObject.SetActive(true);
                    m_StatusImage.sprite = m_StatuSprites[0];//进行中
                    break;
                case ACTIVITY_STATUS_TYPE.CLOSED:
                    m_StatusText.text = SystemTips.GetTipsContent("Activity_CloseSoon");//即将结束
                    m_StatusImage.gameObject.SetActive(false);
                    break;
                default:
                    m_StatusText.text = string.Empty;
                    break;
            }

            IsSelected = false;

            SetViewVisible(true);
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

    void OnDestroy()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
            m_IconSet = false;
        }
    }

    public bool IsViewVisible()
    {
        return gameObject.activeSelf;
    }

    public void RefreshAvailableRewardStatus()
    {
        // Asks the activity data whether this activity has rewards to claim, and the red point
        // follows that answer.
        m_RedPoint.SetActive(ActivityLogic.Instance.GetActivityData().HasAvailableRewardsOfActivity(m_ActivityInfo.activityId));
    }

    public PlayerActivityStatus GetActivityInfo()
    {
        return m_ActivityInfo;
    }

    public void OnClick()
    {
        m_TabGroup.OnSelectActivity(m_ActivityInfo.activityId);
    }

    void Update()
    {
        // Unlike ActivityNewsTab, this keeps the image's existing size instead of calling
        // SetNativeSize.
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);

            if (sprite != null)
            {
                m_IconImage.sprite = sprite;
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

    /// <summary>
    /// Maps New to "icon_new" and Hot to "icon_hot", then finds the sprite with that asset name in
    /// m_CategoryImgArr; other categories, or no match, return null, which hides the badge.
    /// </summary>
    private Sprite GetSpriteOfCategory(EActivityCategory category)
    {
        string spriteName = string.Empty;
        switch (category)
        {
            case EActivityCategory.New:
                spriteName = "icon_new";
                break;

            case EActivityCategory.Hot:
                spriteName = "icon_hot";
                break;
        }

        if (!string.IsNullOrEmpty(spriteName))
        {
            for (int i = 0; i < m_CategoryImgArr.Length; i++)
            {
                if (m_CategoryImgArr[i].name.Equals(spriteName))
                {
                    return m_CategoryImgArr[i];
                }
            }
        }

        return null;
    }
}
