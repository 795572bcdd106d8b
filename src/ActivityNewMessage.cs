/*
 * Shows one news entry: its time span, its description and up to three icons. InitView first hides
 * the view, which clears the path and name dictionaries and releases loaded atlases. It then
 * copies the matching config's paths and names into slot dictionaries keyed by EIconState. Slots
 * with both a path and a name start an atlas load and are flagged pending in m_IconSet. Update
 * assigns each sprite once its atlas is ready and clears the flag, and icons stay hidden until
 * their sprite is found.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using StaticData;

public class ActivityNewMessage : MonoBehaviour
{
    #region Attribute

    [SerializeField]
    private Text m_ActivityTime;
    [SerializeField]
    private Text m_ActivityDescription;
    [SerializeField]
    private Image[] m_Icons;
    /// <summary>
    /// Slot-keyed dictionaries, where slots 0 to maxSize-1 are the left, middle and right images as
    /// mapped by EIconState.
    /// </summary>
    private Dictionary<int, string> m_IconPath = new Dictionary<int, string>();
    private Dictionary<int, string> m_IconName = new Dictionary<int, string>();
    private Dictionary<int, AtlasLoader> m_AtlasLoaders = new Dictionary<int, AtlasLoader>();
    /// <summary>
    /// True while a slot's sprite is waiting to be applied by Update.
    /// </summary>
    private Dictionary<int, bool> m_IconSet = new Dictionary<int, bool>();

    #endregion

    public void InitView(int Id)
    {
        // This clearing is needed because AddNews never overwrites a key, so old paths and names
        // would otherwise stay.
        SetViewVisible(false);
        Dictionary<int, NewMessageConf> mData = ActivityLogic.Instance.GetActivityData().NewMessageConfDic;

        if (null != mData)
        {
            // Every config whose Id matches is applied, but a second match keeps the first one's
            // paths and names, since those keys already exist.
            foreach (var item in mData)
            {
                if (item.Value.Id == Id)
                {
                    AddNews(m_IconPath, item.Value.IconPath1, (int)EIconState.leftImage);
                    AddNews(m_IconPath, item.Value.IconPath2, (int)EIconState.middleImage);
                    AddNews(m_IconPath, item.Value.IconPath3, (int)EIconState.rightImage);

                    AddNews(m_IconName, item.Value.IconName1, (int)EIconState.leftImage);
                    AddNews(m_IconName, item.Value.IconName2, (int)EIconState.middleImage);
                    AddNews(m_IconName, item.Value.IconName3, (int)EIconState.rightImage);

                    m_ActivityTime.text = item.Value.BeginTime + " - " + item.Value.EndTime;
                    m_ActivityDescription.text = item.Value.Context;

                    // A slot needs both a path and a name; otherwise it gets no loader and its
                    // icon stays hidden.
                    for (int i = 0; i < (int)EIconState.maxSize; i++)
                    {
                        if (!string.IsNullOrEmpty(m_IconPath[i]) && !string.IsNullOrEmpty(m_IconName[i]))
                        {
                            m_AtlasLoaders[i] = AtlasLoader.LoadAtlas(m_IconPath[i]);
                            m_IconSet[i] = true;
                        }
                        else
                        {
                            m_IconSet[i] = false;
                        }
                    }
                }
            }
        }
        SetViewVisible(true);
    }

    public virtual void ReleaseAtlas()
    {
        m_IconPath.Clear();
        m_IconName.Clear();

        // m_IconSet and m_AtlasLoaders keep their keys, so later AddNews calls find them and do
        // not add them again.
        for (int i = 0; i < m_AtlasLoaders.Count; ++i)
        {
            if (m_AtlasLoaders[i] != null)
            {
                m_AtlasLoaders[i].ReleaseAtlas();
                m_AtlasLoaders[i] = null;
            }
            m_IconSet[i] = false;
            m_Icons[i].gameObject.SetActive(false);
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);

        if (!visible)
        {
           ReleaseAtlas();
        }
    }

    void Update()
    {
        for (int i = 0; i < m_IconPath.Count; i++)
        {
            // Each slot is applied once: the flag is cleared whether or not the sprite was found.
            if (m_IconSet[i] && m_AtlasLoaders[i] != null && m_AtlasLoaders[i].AssetReady)
            {
                Sprite sprite = m_AtlasLoaders[i].GetSprite(m_IconName[i]);
                if (sprite != null)
                {
                    m_Icons[i].sprite = sprite;
                    m_Icons[i].SetNativeSize();
                    m_Icons[i].gameObject.SetActive(true);
                }
                else
                {
                    m_Icons[i].gameObject.SetActive(false);
                    GlobalFunc.LogError(m_IconName[i] + " is not exist in " + m_AtlasLoaders[i].AtlasName);
                }
                m_IconSet[i] = false;
            }
        }
    }

    /// <summary>
    /// 添加活动纹理或活动名字
    /// </summary>
    /// <param name="dic">数据结构</param>
    /// <param name="content">活动名字或者路径</param>
    /// <param name="index">下表便于数据管理，可能造成空间浪费</param>
    private void AddNews(Dictionary<int, string> dic, string content, int index)
    {
        // A null content is stored as an empty string, so the slot check in InitView treats it as
        // missing.
        if (null != content)
        {
            if (!dic.ContainsKey(index))
            {
                dic.Add(index, content);
            }
        }
        else
        {
            if (!dic.ContainsKey(index))
            {
                dic.Add(index, string.Empty);
            }
        }

        // Ensures the slot key exists in m_IconSet and m_AtlasLoaders, so InitView and Update can
        // index them.
        if (!m_IconSet.ContainsKey(index))
        {
            m_IconSet.Add(index, false);
            m_AtlasLoaders.Add(index, null);
        }
    }
}
