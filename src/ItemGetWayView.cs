/*
 * Shows an item tip panel with the item's icon, name, an optional expiry time, a trimmed
 * description and a list of ways to obtain it, built from the drop configuration for the stored
 * item id. ShowUI stores the id before ShowView runs, because ShowGetWay later looks up entries by
 * m_ItemId rather than by its argument. Row objects are pooled: ClearAllElem parks every active
 * row under a hidden root, and CheckCreateElem reuses those before it instantiates copies of the
 * template. Each row calls back into OnClickGoBtn, which routes by the row's type to a stage
 * screen, a quick purchase or the quest window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ItemGetWayView : MonoBehaviour
{
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private CommonItemBase m_ItemIcon;
    [SerializeField]
    private Text m_TimeText;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Transform m_GetWayItemParent;
    [SerializeField]
    private Transform m_UnActiveRoot;
    [SerializeField]
    private GetWayItem m_GetWayItem;
    [SerializeField]
    private GameObject m_GetWay;
    [SerializeField]
    private BuildUIControl m_BuildUIControl;

    private Transform m_Transform;
    private RectTransform m_RectTransform;
    private Transform m_PreParent;

    private GamePlayer m_Player;
    private int m_ItemId;

    /// <summary>
    /// Pool of parked rows under m_UnActiveRoot, taken from the front before any new row is
    /// instantiated.
    /// </summary>
    private List<GetWayItem> m_UnActiveElems = new List<GetWayItem>();
    /// <summary>
    /// Rows currently shown under m_GetWayItemParent, one per drop config entry.
    /// </summary>
    private List<GetWayItem> m_ActiveItems = new List<GetWayItem>();

    public void ShowUI(int itemId)
    {
        m_ItemId = itemId;
        m_ItemIcon.SetViewVisible(false);
        ShowView(itemId, true);
    }

    public void HideUI()
    {
        SetViewVisible(false);
        EventManager.BroadcastU2UEvent<bool>("U2U_ItemTipsEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnCloseItemTipsWnd()
    {
        HideUI();
    }

    private void ShowView(int itemId, bool showGetWay)
    {
        m_ItemIcon.InitItem(itemId, true, true);
        m_ItemIcon.SetViewVisible(true);

        // Without static data the panel is neither activated nor updated, so it keeps whatever
        // state it had.
        if (m_ItemIcon.ItemStaticData != null)
        {
            SetViewVisible(true);
            m_ItemName.text = m_ItemIcon.ItemStaticData.Name;

            DateTime timeout;
            // The time line is shown only when the timeout is neither the max date nor at or
            // before the zero date; in the at-or-before-zero case m_TimeText.enabled is not
            // touched and keeps its earlier value.
            if (GlobalFunc.IsMaxDateTime(m_ItemIcon.ItemStaticData.Timeout) == false)
            {
                DateTime dateTime = DateTime.Parse("0001/01/01 00:00:00");
                if (m_ItemIcon.ItemStaticData.Timeout > dateTime)
                {
                    m_TimeText.enabled = true;
                    timeout = m_ItemIcon.ItemStaticData.Timeout;
                    // Year, month and day go into one format tip and hour, minute and second into
                    // another, joined by a newline.
                    m_TimeText.text = SystemTips.GetTipsContent("Item_ValidDates") +
                        SystemTips.GetTipsContent("All_YYYYMMDD", timeout.Year.ToString(), timeout.Month.ToString(), timeout.Day.ToString()) + "\n" + 
                        SystemTips.GetTipsContent("All_HHMMSS", timeout.Hour.ToString(), timeout.Minute.ToString(), timeout.Second.ToString());
                }
            }
            else
            {
                m_TimeText.enabled = false;
            }

            string levelText = m_ItemIcon.ItemStaticData.LevelReq > 0 ? SystemTips.GetTipsContent("Item_LevelRequire") + m_ItemIcon.ItemStaticData.LevelReq : string.Empty;
            string popularText = m_ItemIcon.ItemStaticData.PopularReq > 0 ? SystemTips.GetTipsContent("Item_PopularRequire") + m_ItemIcon.ItemStaticData.PopularReq : string.Empty;
            string vipLevelText = m_ItemIcon.ItemStaticData.VIPLevelReq > 0 ? SystemTips.GetTipsContent("Item_VipLevelRequire") + m_ItemIcon.ItemStaticData.VIPLevelReq : string.Empty;
            m_DescText.text = m_ItemIcon.ItemStaticData.Desc.Trim();

            ShowGetWay(showGetWay);
        }
    }

    /// <summary>
    /// Any deactivation, including one caused by a parent, releases the icon atlas, not only
    /// HideUI.
    /// </summary>
    private void OnDisable()
    {
        m_ItemIcon.ReleaseAtlas();
    }

    private void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if (!visible)
        {
            m_ItemIcon.ReleaseAtlas();
        }
    }

    private void ShowGetWay(bool visible)
    {
        // The container is toggled either way, but rows are rebuilt only when it is shown, so
        // hiding keeps the old rows.
        m_GetWay.SetActive(visible);
        if (visible)
        {
            ClearAllElem();

            var list = VipLogic.Instance.GetJewelDropConfByItemId(m_ItemId);
            CheckCreateElem(list, m_GetWayItemParent);
        }
    }

    private void ClearAllElem()
    {
        // Active rows join the pool, then the loop reparents the whole pool, including rows that
        // were already parked.
        m_UnActiveElems.AddRange(m_ActiveItems);
        for (int i = 0; i < m_UnActiveElems.Count; i++)
        {
            m_UnActiveElems[i].gameObject.transform.SetParent(m_UnActiveRoot);
        }
        m_ActiveItems.Clear();
    }

    private void CheckCreateElem(List<StaticData.JewelDropConf> list, Transform parent)
    {
        // Starts at m_ActiveItems.Count, which is 0 after ClearAllElem, so one row is made per
        // list entry; a null list throws on Count.
        for (int i = m_ActiveItems.Count; i < list.Count; i++)
        {
            GetWayItem elem;
            if (m_UnActiveElems.Count > 0)
            {
                // RemoveAt(0) shifts the remaining pooled rows down by one.
                elem = m_UnActiveElems[0];
                m_UnActiveElems.RemoveAt(0);
                elem.transform.SetParent(parent);
            }
            else
            {
                GameObject obj = Instantiate(m_GetWayItem.gameObject);
                obj.transform.SetParent(parent);
                // SetParent keeps world position by default, so new copies are reset to zero local
                // position and unit scale; reused rows skip this reset.
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                elem = obj.GetComponent<GetWayItem>();
            }
            // Passing this view lets the row call OnClickGoBtn back.
            elem.Init(this, list[i]);
            m_ActiveItems.Add(elem);
        }
    }

    public void OnClickGoBtn(GetWayItem item)
    {
        switch (item.m_GetWayType)
        {
            case EGetWayType.drama:
                GoDrama(item);
                break;
            case EGetWayType.mall:
                GoMall(item);
                break;
            case EGetWayType.quest:
                GoQuest();
                break;
            // Any other way type does nothing.
            default:
                break;
        }
    }

    
    private void GoDrama(GetWayItem item)
    {
        var stageId = item.Data.StageId;
        var finish = DramaLogic.Instance.JudgeStageFinishStatus(stageId);
        // A finished stage opens the stage screen focused on that stage.
        if (finish)
        {
            DramaLogic.Instance.m_ShowStageId= stageId;
            UIManager.ShowUISync(EWndID.UI_Drama);
            // Registers DramaRelationAc with the stage window; that callback reopens the build
            // hall with m_ItemId.
            UIManager.uimanager.AddRelation(EWndID.UI_Drama, DramaRelationAc);

        }
        else
        {
            // The supplied callback opens the stage screen with m_ShowStageId reset to 0 instead
            // of the unfinished stage.
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Build_StageNotFinish"),
              string.Empty, null,false), new TipsBoxControl.CallBKNoData(delegate
              {
                  DramaLogic.Instance.m_ShowStageId = 0;
                  UIManager.ShowUISync(EWndID.UI_Drama);
                  UIManager.uimanager.AddRelation(EWndID.UI_Drama, DramaRelationAc);
              }));
        }
    }

    private void DramaRelationAc()
    {
        UIManager.ShowUISync(EWndID.UI_BuildHall, m_ItemId);
    }
   

    private void GoMall(GetWayItem item)
    {
        ShoppingCartLogic.Instance.OnQuickBuyItem(item.Data.MallItemId);
    }

    private void GoQuest()
    {
        // Opens the quest window with no parameter, passing the build hall window as the third
        // argument.
        UIManager.ShowUISync(EWndID.UI_Quest, null, EWndID.UI_BuildHall);
    }

}
