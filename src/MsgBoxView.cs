/*
 * Shows the message box list seven messages per page, using row objects made from a prefab and
 * kept for reuse. RefreshData takes the shared list from MsgBoxControl, recomputes the page count
 * and returns to page 1. RefreshView then shows the rows for the current page. When a row's action
 * runs, RefreshViewWhenOpen removes its message and redraws without changing the page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息盒子视图
/// </summary>
public class MsgBoxView : MonoBehaviour
{
	private const int ItemCountPerPage = 7;
	

	[SerializeField] private GameObject m_MsgBoxItemPreb;

	[SerializeField] private MsgBoxControl m_MsgBoxControl;				// 消息盒子控制
	[SerializeField] private MsgBoxBtnControl m_MsgBoxBtnControl;		// 消息按钮	
	[SerializeField] private GridLayoutGroup m_PageScrollGrid;			// 滚动条

	[SerializeField] private Sprite[] m_IconSprites;

	private List<MsgBoxViewItem> m_ItemList;							// 各Item列表
	private int m_CurrentPage;											// 当前页
	private int m_TotalPage;											// 总页数

	private List<MsgBoxItemModel> m_ModelList;							// 消息列表

	private int CurrentPage
	{
		get
		{
			return m_CurrentPage;
		}
		set
		{
			// A value equal to the current page, or outside 1 to m_TotalPage, is ignored, so the
			// page stays in that range once it is set.
			if (m_CurrentPage != value 
				&& value > 0 
				&& value <= m_TotalPage)
			{
			    m_CurrentPage = value;
				// 真正的刷新放在RefreshView中触发,注意这里RefreshView有可能CurrentPage不变也调用
			}
		}
	}

	#region 内部实现

	/// <summary>
	/// 刷新所有数据,包含页码,主要用于打开界面时重置状态
	/// </summary>
	public void RefreshData()
	{
        m_ModelList = m_MsgBoxControl.GetMsgList();
        // Integer division plus one: 10 messages give 10 / 7 + 1 = 2 pages, and an empty list
        // gives 1.
        m_TotalPage = m_ModelList.Count / ItemCountPerPage + 1;
		// The page starts at 0, so this assignment takes effect the first time.
		CurrentPage = 1;
		RefreshView();
	}

	/// <summary>
	/// 刷新界面 , 不重置页码
	/// </summary>
	public void RefreshView()
	{
		// Every row is hidden first, so an empty list leaves nothing shown.
		HideAllItems();
		if (m_ItemList == null)
		{
			m_ItemList = new List<MsgBoxViewItem>();
		}	

        if (m_ModelList.Count <= 0)
		{
			//暂无消息
		    return;
		}

		//最后一页不够Item条数,计算需要显示的Item数(等于0时在上面全隐藏了,下面不用再管控)
		int showItemNum = m_ModelList.Count - (CurrentPage - 1) * ItemCountPerPage < ItemCountPerPage
				? m_ModelList.Count - (CurrentPage - 1) * ItemCountPerPage
				: ItemCountPerPage;

		// Rows are indexed by message position, not by position on the page. For 10 messages on
		// page 2, showItemNum is 10 - 7 = 3, so indices 7 to 9 are shown, reusing rows at those
		// indices and creating any that are missing.
		for (int i = (CurrentPage - 1) * ItemCountPerPage; i < (CurrentPage - 1) * ItemCountPerPage + showItemNum; i++)
		{
			if (i < m_ItemList.Count)
			{
				MsgBoxViewItem item = m_ItemList[i];
                MsgBoxItemModel model = m_ModelList[i];
				item.InitItem(model, GetIconByType(model.IconType),this);
				item.gameObject.SetActive(true);
			}
			else
			{
				GameObject go = Instantiate(m_MsgBoxItemPreb);
                go.name = "MsgBoxViewItem" + i;
				go.transform.SetParent(m_PageScrollGrid.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
				MsgBoxViewItem item = go.GetComponent<MsgBoxViewItem>();
                MsgBoxItemModel model = m_ModelList[i];
				item.InitItem(model, GetIconByType(model.IconType), this);
				m_ItemList.Add(item);
			}
		}
    }

    public void RefreshViewWhenOpen(MsgBoxItemModel srcModel)
    {
        // The view's list is the same instance as the control's, so the message leaves both lists
        // at once.
        if (m_ModelList.Contains(srcModel))
        {
            m_MsgBoxControl.RemoveMsg(srcModel);
            m_ModelList.Remove(srcModel);
        }

        m_MsgBoxBtnControl.NoticeMsgBox(m_MsgBoxControl.GetMsgBoxShakeStatus());

        RefreshView();
    }

    public void ClearList()
	{
        DestroyAllItems();
    }

    #endregion

    #region 按钮事件

    public void OnCloseBtnClick()
	{
		gameObject.SetActive(false);
	}

	public void OnClearBtnClick()
	{
		// Rows are destroyed before the control runs each message's ignore callback and empties
		// the list.
		ClearList();

        m_MsgBoxControl.ClearMsg();
    }

    #endregion

    #region list item

    private void HideAllItems()
	{
		if (m_ItemList != null)
		{
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				m_ItemList[i].gameObject.SetActive(false);
			}
		}
	}

    private void DestroyAllItems()
    {
        if (m_ItemList != null)
        {
            for (int i = m_ItemList.Count - 1; i >= 0; i--)
            {
                Destroy(m_ItemList[i].gameObject);
            }
            m_ItemList.Clear();
        }
    }
    #endregion

    private void Start()
    {
        // Fills the view the first time the object becomes active.
        RefreshData();
    }

	public Sprite GetIconByType(EMsgBoxItemIconType iconType)
	{
		// Sprites are matched by name; the sprite named icon_xx serves the Default type, and null
		// is returned when nothing matches.
		for (int i = 0; i < m_IconSprites.Length; i++)
		{
			Sprite icon = m_IconSprites[i];
			if (icon.name == GetIconTypeName(iconType) ||
			    (icon.name == "icon_xx" && iconType == EMsgBoxItemIconType.Default))
			{
				return icon;
			}
		}
		return null;
	}

	/// <summary>
	/// 获取图片名称
	/// </summary>
	/// <param name="iconType"></param>
	/// <returns></returns>
	private string GetIconTypeName(EMsgBoxItemIconType iconType)
	{
		// Types not listed here get null, which matches no sprite name.
		if (iconType == EMsgBoxItemIconType.DanceGroup)
		{
			return "icon_wutuan";
		}

		if (iconType == EMsgBoxItemIconType.Mall)
		{
			return "icon_mall";
		}

		if (iconType == EMsgBoxItemIconType.Friend)
		{
			return "icon_haoyou";
		}

		if (iconType == EMsgBoxItemIconType.Qinglv)
		{
			return "icon_gb";
		}

		if (iconType == EMsgBoxItemIconType.RedEvlelope)
		{
			return "box_5400014";
		}

		if (iconType == EMsgBoxItemIconType.Level)
		{
			return "icon_shengji";
		}

		return null;
	}
}
