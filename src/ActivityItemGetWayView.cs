/*
 * Shows an item's tip panel that lists the activities dropping the item, and lets the player jump
 * to one of them. ShowUI stores the model and calls ShowView, which fills the item icon and text.
 * Only when the item's static data resolves does it make the view visible and rebuild the source
 * list from PuzzleControl. Source rows are pooled: ClearAllElem parks every active row under
 * m_UnActiveRoot, and CheckCreateElem reuses parked rows before instantiating new ones from the
 * template. Clicking a row's go button opens the activity center on that activity and then hides
 * this view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using StaticData;

public class ActivityItemGetWayView : MonoBehaviour
{
#region Attributes

    [SerializeField]
    private CommonItemBase m_ItemIcon;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Transform m_ActivityItemGetWayViewParent;
    [SerializeField]
    private Transform m_UnActiveRoot;
    [SerializeField]
    private ActivityGetWayItem m_ActivityGetWayItem;
    [SerializeField]
    private GameObject m_GetWay;
    [SerializeField]
    private PuzzleControl m_PuzzleControl;
    /// <summary>
    /// Pool of rows parked under m_UnActiveRoot; rows are taken from the front when needed.
    /// </summary>
    private List<ActivityGetWayItem> m_UnActiveElems = new List<ActivityGetWayItem>();
    /// <summary>
    /// Rows currently shown, in the order of the drop config list.
    /// </summary>
    private List<ActivityGetWayItem> m_ActiveItems = new List<ActivityGetWayItem>();


    private Transform m_Transform;
    private RectTransform m_RectTransform;
    private Transform m_PreParent;

    private GamePlayer m_Player;
    public ItemDetailViewModel m_Model;
    private int m_ItemId;

#endregion
    #region Methods

    public void ShowUI(ItemDetailViewModel model)
    {
        m_Model = model;
        // The icon is hidden first, so it is shown again only through ShowView after InitItem.
        m_ItemIcon.SetViewVisible(false);

        ShowView(m_Model.ItemId, m_Model.CanBuy, m_Model.ShowModel, true);
    }


    public void HideUI()
    {
        SetViewVisible(false);
        // Hiding also tells other UI that item tips are now off.
        EventManager.BroadcastU2UEvent<bool>("U2U_ItemTipsEnabled", false);
    }

    public void OnCloseItemTipsWnd()
    {
        HideUI();
    }
 
#endregion



    private void ShowView(int itemId, bool canBuy, bool showModel, bool showGetWay)
    {
        m_ItemId = itemId;
        m_ItemIcon.InitItem(itemId,true ,true );
        m_ItemIcon.SetViewVisible(true);

        // With no static data the view is left as it was and the source list is not rebuilt.
        if (null != m_ItemIcon.ItemStaticData)
        {
            SetViewVisible(true);
            m_DescText.text = SystemTips.GetTipsContent("Puzzle_NoBrush", m_ItemIcon.ItemStaticData.Name);
            ShowGetWay(showGetWay);
        }
    }

    #region 获得途径
    void OnDisable()
    {
        m_ItemIcon.ReleaseAtlas();
    }

    // Show/Hide activity item view
    private void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }

    private void ShowGetWay(bool show)
    {
        m_GetWay.SetActive(show);
        if (show)
        {
            ClearAllElem();
            var list = m_PuzzleControl.GetBrushesDropConfListByItemId(m_ItemId);

            CheckCreateElem(list, m_ActivityItemGetWayViewParent);
        }
    }

    private void ClearAllElem()
    {
        // Every shown row goes back into the pool; rows already parked are reparented to the same
        // root again.
        m_UnActiveElems.AddRange(m_ActiveItems);
        for (int i = 0; i < m_UnActiveElems.Count; i++)
        {
            m_UnActiveElems[i].gameObject.transform.SetParent(m_UnActiveRoot);
        }
        m_ActiveItems.Clear();
    }

    private void CheckCreateElem(List<BrushesDropConf> list, Transform parent)
    {
        // Starts at the active count, which is 0 after ClearAllElem, so one row is bound per
        // config; for example, 3 configs with 2 pooled rows reuse both and instantiate one.
        for (int i = m_ActiveItems.Count; i < list.Count; i++)
        {
            ActivityGetWayItem item;
            if (m_UnActiveElems.Count > 0)
            {
                item = m_UnActiveElems[0];
                m_UnActiveElems.RemoveAt(0);
                item.transform.SetParent(parent);
            }
            else
            {
                GameObject go = Instantiate(m_ActivityGetWayItem.gameObject);
                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                item = go.GetComponent<ActivityGetWayItem>();
            }
            item.Init(this, list[i]);
            m_ActiveItems.Add(item);          
        }
        // Rows that cannot jump are pushed to the end of the sibling order, so jumpable sources
        // are listed first.
        for (int i = 0; i < m_ActiveItems.Count; i++)
        {
            if (!m_ActiveItems[i].canJump)
            {
                m_ActiveItems[i].transform.SetAsLastSibling();
            }
        }
    }

    public void OnClickGoBtn(ActivityGetWayItem item)//ActivityItemGetWayView点击跳转按钮时响应
    {
        GoActivity(item);
        HideUI();
    }

    //指定Id活动跳转,Dictionary<string, int> dict 中包含了活动跳转的界面初始化参数
    private void GoActivity(ActivityGetWayItem m_Item)
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        
        int activityId = m_Item.Data.ActivityId;//跳转活动Id,获得方式配置
        dict.Add("SelectedActivity", activityId);
        // Set before the window opens so the activity center can locate this item.
        ActivityLogic.Instance.m_LocateItemId = m_Item.Data.ItemId;
        UIManager.ShowUISync(EWndID.UI_ActivityCenter, dict);
    }

    #endregion
}
