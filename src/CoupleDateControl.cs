/*
 * Drives the couple daily-activity window. On awake it stores itself as the static Instance and
 * gives the suit configuration from activity data to the clothing selector. Each time it is shown,
 * it attaches the shared item-detail and personal-board widgets and rebuilds its content.
 * RefreshView hides every child, then shows only the identify view when love-date data exists, and
 * clears the invite list held by CoupleDateLogic. Status, break-up and divorce notifications
 * registered while the window is enabled all lead to that same refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

///<summary>
///情侣日常活动控制类
///</summary>
public class CoupleDateControl : UIWindow
{
    [SerializeField]
    private CoupleIdentifyView m_CoupleIdentifyView;

    [SerializeField]
    private SelectClothView m_SelectClothView;

    public static CoupleDateControl Instance;

    protected override void OnDoAwake()
    {
        Instance = this;
        m_SelectClothView.InitUI(ActivityLogic.Instance.GetActivityData().LoverDateSuitConfDic);
    }

    protected override void ReadyToShow(object uiData)
    {
        // Both attachments are undone in AlreadyHide, so each show must be followed by a hide
        // before the widgets can be attached elsewhere.
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);

        RefreshView();
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);

        CommonUI.Instance.ItemDetailView.Free();
    }

    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener("L2U_CoupleDateActivityStatusNtf", OnHandleCoupleDateStatusNtf);

        EventManager.AddL2UEventListener("L2U_Couple_PlayerBreakUpCouple", OnHandleBreakUpCouple);
        // Divorce and break-up share one handler because both only need a full rebuild of the
        // view.
        EventManager.AddL2UEventListener("L2U_Couple_DivorceNtf", OnHandleBreakUpCouple);

        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandleActivityListStateNtf);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_CoupleDateActivityStatusNtf", OnHandleCoupleDateStatusNtf);

        EventManager.RemoveL2UEventListener("L2U_Couple_PlayerBreakUpCouple", OnHandleBreakUpCouple);
        EventManager.RemoveL2UEventListener("L2U_Couple_DivorceNtf", OnHandleBreakUpCouple);

        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandleActivityListStateNtf);
    }

    private void OnHandleCoupleDateStatusNtf()
    {
        RefreshView();
    }

    private void OnHandleBreakUpCouple()
    {
        RefreshView();
    }

    private void OnHandleActivityListStateNtf()
    {
        PlayerActivityStatus actStatus = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.CoupleDate);
        if (actStatus == null) return;
    }

    private void RefreshView()
    {
        // Every child, including the clothing selector, is hidden first, so only views re-enabled
        // below stay visible; with no love-date data the window is left with nothing shown.
        InActiveChilds();

        if (ActivityLogic.Instance.GetActivityData().LoveDateData != null)
        {
            //clear player invite record.
            CoupleDateLogic.Instance.ClearInvitedElems();

            m_CoupleIdentifyView.gameObject.SetActive(true);
            m_CoupleIdentifyView.RefreshView();
        }
    }

    public void OnClickQuitBtn()
    {
        Quit();
    }

    public void Quit()
    {
        // Any location other than the world, not only the waiting room, falls back to showing the
        // waiting-room window.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_CoupleDate);
        }
        else
        {
            UIManager.ShowUISync(EWndID.UI_WaitRoom, null, EWndID.UI_CoupleDate);
        }
    }

    public void OnCloseExchangeView()
    {
        RefreshView();
    }

    private void InActiveChilds()
    {
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
