/*
 * Drives the quest window. ReadyToShow subscribes to quest responses, loads templates and calls
 * RefreshQuestWindow, which picks a filter tab and a selected template and then turns that tab's
 * toggle on. OnHandleFilter fills the title zone, which returns the selected ID, and passes that
 * ID to the content zone. m_CurTemplateId is state shared by every path: guide highlights read it,
 * back-button reports are keyed on it, and on hide it picks the next guide step. Guide steps
 * registered in OnDoEnable reach ShowGuide, which draws its highlight one frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestUIControl : UIWindow {

	/// <summary>
	/// Each toggle carries its own m_QuestFilterType, which RefreshQuestWindow matches against the
	/// chosen type.
	/// </summary>
	[SerializeField] QuestFilterToggle[] m_FilterToggles;

	[SerializeField] DetailTitleZone m_DetailTitleZone;
	[SerializeField] QuestContentZone m_QuestContentZone;
	[SerializeField] SimpleTitleZone m_SimpleTitleZone;
    [SerializeField] RectTransform m_BtnReturnRectt;
    [SerializeField] GameObject m_EmptyView;

	/// <summary>
	/// Max means no tab has been chosen yet; RefreshQuestWindow then resolves a concrete type.
	/// </summary>
	public EQuestFIlterType m_CurQuestType { get; set; }
	//记录窗口点开的模板ID号
	public int m_CurTemplateId { get; set; }
    /// <summary>
    /// These three flags feed the behaviour report in OnClickBack. They are set by the quest sync
    /// response and by DrawGuide, and cleared on every close.
    /// </summary>
    bool m_ReceiveQuest;
    bool m_ClickTitle;
    bool m_ClickContent;


    /// <summary>
    /// The same handler serves all four quest guide steps; DrawGuide branches on GuideData's
    /// current step.
    /// </summary>
    protected override void OnDoEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.Quest_TaskTitle, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Quest_TaskDesc, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Quest_TaskClose, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Quest_CompleteTask, ShowGuide);
    }

    protected override void PrepareToShow(object uiData){

        // Hidden until OnHandleFilter finds both zones inactive.
        m_EmptyView.SetActive(false);
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, true, MessengerMode.DONT_REQUIRE_LISTENER);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
		// Every tab starts off, so the single tab RefreshQuestWindow switches on is the only one
		// selected.
		for(int i = 0; i < m_FilterToggles.Length; ++i){
			m_FilterToggles[i].GetComponent<Toggle>().isOn = false;
		}
	}


    protected override void ReadyToShow(object uiData)
    {
        // Four of these responses simply rerun RefreshQuestWindow with the current tab. All of
        // them are removed again in AlreadyHide with matching signatures.
        EventManager.AddL2UEventListener("L2U_Quest_SyncQuestStatusRsp", OnHandleSyncQuestStatusRSP);
        EventManager.AddL2UEventListener("L2U_Quest_GetQuestTemplateInfoRsp", OnHandleGetQuestTemplateInfoRSP);
        EventManager.AddL2UEventListener<List<int>>("L2U_Quest_SubmitQuestRsp", OnHandleSubmitQuestRSP);
        EventManager.AddL2UEventListener("L2U_Quest_RefreshQuestInfoRsp", OnHandleRefreshQuestInfoRes);
        EventManager.AddL2UEventListener("L2U_Quest_SyncQuestInfoRsp", OnHandleSyncQuestInfoRsp);

        // Clearing the selection lets RefreshQuestWindow pick the guide's template or a default
        // quest for this opening.
        m_CurTemplateId = 0;
		m_CurQuestType = EQuestFIlterType.Max;
        
        // uiData is unboxed as EQuestFIlterType. A null uiData leaves Max, so RefreshQuestWindow
        // chooses the tab itself.
        if(uiData != null){
            m_CurQuestType = (EQuestFIlterType)uiData;
        }

        // Nothing is drawn here when the load returns false; the response handlers call
        // RefreshQuestWindow when they fire.
        bool _bFlag = QuestLogic.Instance.LoadAllTemplateBody();
        if (_bFlag)
        {
            RefreshQuestWindow(m_CurQuestType);
        }
    }


	protected override void AlreadyHide()
    {
        EventManager.RemoveL2UEventListener("L2U_Quest_SyncQuestStatusRsp", OnHandleSyncQuestStatusRSP);
        EventManager.RemoveL2UEventListener("L2U_Quest_GetQuestTemplateInfoRsp", OnHandleGetQuestTemplateInfoRSP);
        EventManager.RemoveL2UEventListener<List<int>>("L2U_Quest_SubmitQuestRsp", OnHandleSubmitQuestRSP);
        EventManager.RemoveL2UEventListener("L2U_Quest_RefreshQuestInfoRsp", OnHandleRefreshQuestInfoRes);
        EventManager.RemoveL2UEventListener("L2U_Quest_SyncQuestInfoRsp", OnHandleSyncQuestInfoRsp);

        // Only the first matching branch runs. For these template IDs, a quest that is still
        // InProgress when the window hides sets the guide's next step; 152 also triggers its step
        // at once.
        if (m_CurTemplateId == 147 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SignIn_ClickSignInIcon);
        }
        else if (m_CurTemplateId == 148 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SevenDayTarget_ClickAC);
        }
        else if (m_CurTemplateId == 149 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.Mall_ClickMall);
        }
        else if (m_CurTemplateId == 150 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.ChangeCloth_ClickBagMenu);
        }
        else if (m_CurTemplateId == 1 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.DanceLobby_ClickLobby);
        }
        else if (m_CurTemplateId == 2 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.CreateWaitRoom_ClickCreate);
        }
        else if (m_CurTemplateId == 151 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SetWaitRoom_ClickSelect);
        }
        else if (m_CurTemplateId == 152 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.HornChat_ClickMiniChat);
            GuideData.Instance.Trigger(EGuideStep.HornChat_ClickMiniChat);
        }
        else if (m_CurTemplateId == 284 && QuestLogic.Instance.GetStatusByTemplateId(m_CurTemplateId) == Protocols.AcceptedQuestStatus.InProgress)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.MatchTeach_ClickSetIcon);
        }

        // Only the shared guide overlay parented to this window is freed.
        HideGuide();
        CommonUI.Instance.ItemDetailView.Free();
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, false, MessengerMode.DONT_REQUIRE_LISTENER);
		m_QuestContentZone.SetViewVisible(false);
	}


	/// <summary>
	/// Sends behaviour reports only while the PlayerBehaviour system is on, with the ID chosen by
	/// the template last shown. For 147 during the Quest_TaskClose step, two reports go out: first
	/// 4, carrying the three flags as 1 or 0, and then 5.
	/// </summary>
	public void OnClickBack(){
        if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
        {
            if (GuideData.Instance.CurrentStep == EGuideStep.Quest_TaskClose && m_CurTemplateId == 147)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 4;
                req.param1 = m_ReceiveQuest ? 1 : 0;
                req.param2 = m_ClickTitle ? 1 : 0;
                req.param3 = m_ClickContent ? 1 : 0;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 147)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 5;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 148)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 15;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 150)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 23;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 284)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 36;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 1)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 57;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 2)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 62;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 151)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 71;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 152)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 81;
                GlobalFunc.SendPlayerBehavious(req);
            }
            if (m_CurTemplateId == 66)
            {
                var req = new Protocols.PlayerBehaviourReportReq();
                req.behaviourId = 92;
                GlobalFunc.SendPlayerBehavious(req);
            }
        }
        // The flags are reset on every close, even when no report was sent, so the next opening
        // records fresh values.
        m_ReceiveQuest = false;
        m_ClickTitle = false;
        m_ClickContent = false;
        

        // The quest window is hidden before the current scene's own window is shown.
        UIManager.HideUI(EWndID.UI_Quest);
	    
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null);

	}



    /// <summary>
    /// Resolves the tab and selection in order. First, with no selection and no tab, it uses the
    /// guide's template ID and takes the tab from that template. Next, a tab still at Max becomes
    /// Activity if Activity has quests, otherwise Main. Finally, with still no selection, it takes
    /// the first quest whose Status is 3.
    /// </summary>
    private void RefreshQuestWindow(EQuestFIlterType type)
    {
        if (m_CurTemplateId == 0 && type == EQuestFIlterType.Max)
        {
            m_CurTemplateId = GuideData.Instance.GetCurGuideTemplateId();
            if (m_CurTemplateId > 0)
            {
                type = QuestLogic.Instance.JudgeQuestTemplateBodyType(QuestLogic.Instance.GetQuestTemplateByTempId(m_CurTemplateId));
                GlobalFunc.Log("RefreshQuestWindow GuideTemplateId:" + m_CurTemplateId + "   type:" + type);
            }
        }

        if (type == EQuestFIlterType.Max){
            type = EQuestFIlterType.Activity;
            List<QuestInfoTempalteBody> _reulstList = QuestLogic.Instance.GetQuestByFilterType(type);
            if (_reulstList.Count  <= 0)
            {
                type = EQuestFIlterType.Main;
            }
            else {
                GlobalFunc.Log("have get Activity quest:" + _reulstList.Count);
            }
        }

        if (m_CurTemplateId == 0)
        {
            // The first match follows the order returned by GetQuestByFilterType, which is not
            // sorted here, so it can differ from the first row SimpleTitleZone displays.
            List<QuestInfoTempalteBody> _result = QuestLogic.Instance.GetQuestByFilterType(type);
            for (int i = 0; i < _result.Count; ++i)
            {
                // Status 3 is the same value DrawGuide requires before it highlights the submit
                // button.
                if (_result[i].InfoBody.Status == 3)
                {
                    m_CurTemplateId = _result[i].InfoBody.TemplateId;
                    break;
                }
            }
            GlobalFunc.Log("ShowWindow questType :" + type + "  count:" + _result.Count);
        }
        // Each toggle's status is refreshed before one of them is switched on.
        RefreshStatus();
        for (int i = 0; i < m_FilterToggles.Length; i++)
        {
            // Forcing isOn from false to true, with the object reactivated, makes it a real change
            // of value even if the tab was already on. Only the first toggle of the matching type
            // is used.
            if (m_FilterToggles[i].m_QuestFilterType == type)
            {
                m_FilterToggles[i].gameObject.SetActive(false);
                m_FilterToggles[i].GetComponent<Toggle>().isOn = false;
                m_FilterToggles[i].gameObject.SetActive(true);
                m_FilterToggles[i].GetComponent<Toggle>().isOn = true;
                break;
            }
        }

        // A selected quest at Status 3 sends the guide to CompleteTask, and any other case sends
        // it to TaskTitle. Both steps are then triggered, which covers either choice.
        Protocols.QuestInfoBody questInfo = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(m_CurTemplateId);
        if (questInfo != null && questInfo.Status == 3)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.Quest_CompleteTask);
        }
        else
        {
            GuideData.Instance.ResetNextStep(EGuideStep.Quest_TaskTitle);
        }

        GuideData.Instance.Trigger(EGuideStep.Quest_TaskTitle);
        GuideData.Instance.Trigger(EGuideStep.Quest_CompleteTask);
    }

	
	/// <summary>
	/// Sets the current tab and refreshes both zones. For example, if template 12 is selected and
	/// the new tab does not list it, the title zone gets 0 and returns its own pick. The empty view
	/// shows only when both zones end up inactive.
	/// </summary>
	public void OnHandleFilter(EQuestFIlterType type){

        m_CurQuestType = type;

        // The chosen quest is kept while this tab lists it; otherwise the tab's default pick is shown.
        int templateId = QuestLogic.Instance.GetQuestByFilterType(type).Exists(q => q.InfoBody.TemplateId == m_CurTemplateId) ? m_CurTemplateId : 0;
        m_CurTemplateId = RefreshTitleZone(type, templateId);
		RefreshContentZone(type, m_CurTemplateId);

        if (!m_DetailTitleZone.gameObject.activeSelf && !m_QuestContentZone.gameObject.activeSelf)
        {
            m_EmptyView.SetActive(true);
        }
        else 
        {
            m_EmptyView.SetActive(false);
        }
	}


	/// <summary>
	/// Default and Main use the simple zone and Daily uses the detail zone. Any other type,
	/// Activity included, hides both zones, switches every toggle off, logs an error and returns 0.
	/// </summary>
	int RefreshTitleZone(EQuestFIlterType type, int templateId){
        int _title = 0;
        if (type == default(EQuestFIlterType) || type == EQuestFIlterType.Main)
        {
            m_DetailTitleZone.SetViewVisible(false);
            m_SimpleTitleZone.SetViewVisible(true);
            _title = m_SimpleTitleZone.RefreshTitle(type, templateId);
		}
        else if (type == EQuestFIlterType.Daily)
        {
            m_SimpleTitleZone.SetViewVisible(false);
            m_DetailTitleZone.SetViewVisible(true);
            _title = m_DetailTitleZone.RefreshTitle(type, templateId);
		}
        else
        {
            for(int i = 0; i < m_FilterToggles.Length; ++i){
                m_FilterToggles[i].GetComponent<Toggle>().isOn = false;
            }

            m_DetailTitleZone.SetViewVisible(false);
            m_SimpleTitleZone.SetViewVisible(false);

			GlobalFunc.LogError("RefreshTitleZone type error:" + type);
		}

        return _title;
	}


	/// <summary>
	/// The ID is stored as current even for tabs whose content zone is hidden, so guide checks
	/// still compare against it.
	/// </summary>
	public void RefreshContentZone(EQuestFIlterType type, int templateId){

		m_CurTemplateId = templateId;
        if (type == default(EQuestFIlterType) || type == EQuestFIlterType.Main )
        {
            m_QuestContentZone.RefreshContent(templateId);
		}else {
			m_QuestContentZone.SetViewVisible(false);
		}
	}


	void RefreshStatus(){ 
		for(int i = 0; i < m_FilterToggles.Length; ++i){
			m_FilterToggles[i].RefreshStatus();
		}
	}
	
	
	#region L2UEventHandle

	void OnHandleSyncQuestStatusRSP(){

		RefreshQuestWindow(m_CurQuestType);
	}
	
	void OnHandleGetQuestTemplateInfoRSP(){

		RefreshQuestWindow(m_CurQuestType);
	}

    /// <summary>
    /// Marks that a quest was received, for the behaviour report.
    /// </summary>
    void OnHandleSyncQuestInfoRsp()
    {
        m_ReceiveQuest = true;
		RefreshQuestWindow(m_CurQuestType);
	}

    void OnHandleRefreshQuestInfoRes()
    {
        
		RefreshQuestWindow(m_CurQuestType);
	}
	/// <summary>
	/// An empty list does nothing. On Daily, the window refreshes once per entry. On other tabs, if
	/// the current quest was submitted, the selection is cleared to 0 so RefreshQuestWindow picks
	/// another quest.
	/// </summary>
	void OnHandleSubmitQuestRSP(List<int> successList){
        for (int i = 0; i < successList.Count; ++i)
        {
            if (m_CurQuestType == EQuestFIlterType.Daily)
            {
				RefreshQuestWindow(m_CurQuestType);
            }
            else if (successList.Contains(m_CurTemplateId))
            {
                m_CurTemplateId = 0;
				RefreshQuestWindow(m_CurQuestType);
			}
		}

	}

    #endregion


    /// <summary>
    /// The zone is chosen by the template's own type, not the current tab, and null is returned
    /// when that zone has no row for the ID.
    /// </summary>
    RectTransform GetQuestTitleItemRectt(int templateId)
    {
        RectTransform _rectt = null;
        EQuestFIlterType _type = QuestLogic.Instance.JudgeQuestTemplateBodyType(QuestLogic.Instance.GetQuestTemplateByTempId(templateId));
        if (_type == EQuestFIlterType.Daily)
        {
            QuestDetailItem _detailItem = m_DetailTitleZone.GetQuestTitleByTemplateId(templateId);
            if (_detailItem != null)
            {
                _rectt = _detailItem.GetComponent<RectTransform>();
            }
        }
        else
        {
            QuestSimpleItem _simpleItem = m_SimpleTitleZone.GetQuestTitleByTemplateId(templateId);
            if (_simpleItem != null)
            {
                _rectt = _simpleItem.GetComponent<RectTransform>();
            }
        }
        return _rectt;
    }

    /// <summary>
    /// Unity rejects StartCoroutine on an inactive object, so the guide is drawn only while this
    /// window is active and enabled.
    /// </summary>
    void ShowGuide()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    void HideGuide()
    {
        // The shared guide can be attached elsewhere; it is freed only when it is showing under
        // this window.
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    IEnumerator DrawGuide()
    {
        // Waits one frame before reading any RectTransform position, so rows activated in the same
        // frame are read after that frame.
        yield return null;
        if (GuideData.Instance.CurrentStep == EGuideStep.Quest_TaskTitle)
        {
            // These flags record that the step was reached, even when no highlight is drawn
            // because the selection differs from the guide's template.
            m_ClickTitle = true;
            if (m_CurTemplateId == GuideData.Instance.GetCurGuideTemplateId() )
            {
                RectTransform _rectt = GetQuestTitleItemRectt(m_CurTemplateId);
                if (_rectt != null)
                {
                    CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(_rectt.position, _rectt.rect) }, true);
                }
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Quest_TaskDesc)
        {
            m_ClickContent = true;
            if(m_CurTemplateId == GuideData.Instance.GetCurGuideTemplateId()){
                CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_QuestContentZone.ContentDescRectt.position, m_QuestContentZone.ContentDescRectt.rect) }, true);
            }
            
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Quest_TaskClose)
        {
            // The back button is highlighted whatever template is selected.
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_BtnReturnRectt.position, m_BtnReturnRectt.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Quest_CompleteTask)
        {
            if (m_CurTemplateId == GuideData.Instance.GetCurGuideTemplateId())
            {
                Protocols.QuestInfoBody questInfo = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(m_CurTemplateId);
                if (questInfo != null && questInfo.Status == 3)
                {
                    CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_QuestContentZone.ButSubmitRectt.position, m_QuestContentZone.ButSubmitRectt.rect) }, true);
                }
            }
        }
    }
}
