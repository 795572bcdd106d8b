/*
 * Cycles the song list's sort order on each click and redraws the list. Every state change swaps
 * the button sprite and calls the parent's RefreshMusicList, so SetParent must run before Init;
 * MusicListWnd does this in its Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

//======================================
//用途：音乐排序类型
//=====================================
public class MusicSortBtn : MonoBehaviour
{
    [SerializeField]
    Image m_DefaultObj = null;
    [SerializeField]
    Sprite[] m_SortSprites = null;

    MusicListWnd m_Parent = null;
    MusicSortType m_CurType = MusicSortType.Default;

    #region 公共接口
    public MusicSortType CurType
    {
        get { return m_CurType; }
    }

    public void SetParent(MusicListWnd parent)
    {
        m_Parent = parent;
    }

    public void Init()
    {
        m_CurType = MusicSortType.Default;
        FreshState();
    }
    #endregion
    public void OnClick()
    {
        // Steps to the next sort type and wraps at Max. This relies on the enum values being
        // consecutive, with Max as the last one.
        m_CurType++;
        if (m_CurType == MusicSortType.Max)
        {
            m_CurType = MusicSortType.Default;
        }
        FreshState();
    }

    void FreshState()
    {
        switch (m_CurType)
        {
            case MusicSortType.Default:
                // Sprite slots 0, 1 and 2 must match Default, BpmAscending and BpmDescending in
                // that order.
                m_DefaultObj.sprite = m_SortSprites[0];
                break;
            case MusicSortType.BpmAscending:
                m_DefaultObj.sprite = m_SortSprites[1];
                break;
            case MusicSortType.BpmDescending:
                m_DefaultObj.sprite = m_SortSprites[2];
                break;
        }
        m_DefaultObj.SetNativeSize();
        m_Parent.RefreshMusicList(m_CurType);
    }
}
