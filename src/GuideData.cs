/*
 * Holds the data and routing for a quest-based tutorial that shows guide prompts to the player.
 * GuideData is a lazily created single instance. It keeps one guide procedure object per quest
 * template id, plus a table of callbacks keyed by guide step. Quest updates go through
 * AddGuideProc, which builds or refreshes a procedure. Later calls to Trigger pass a step to the
 * first procedure whose IsValid accepts it, and that procedure decides whether to run the callback
 * registered for the step. GetGuideBodysByStep turns a step into one or more GuideBody prompt
 * descriptions (text, arrow direction, framing, sorting and countdown) for the UI to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

/// <summary>
/// Describes one guide prompt. A new instance starts as a forced, clickable rectangle frame on the
/// "Default" sorting layer at order 0 with no offset and no countdown, and GetGuideBodysByStep
/// changes only the fields that differ from that per step.
/// </summary>
public class GuideBody
{
    public string Desc;
    public EGuideDirection Direction;
    public EGuideStep Step;
    /// <summary>
    /// Defaults to zero, so the prompt stays unshifted unless a step sets it, as
    /// DanceLobby_ClickLobby does with (-60, 0).
    /// </summary>
    public Vector2 Offset = Vector2.zero;
    public EGuideFrame Frame = EGuideFrame.Rectangle;
    /// <summary>
    /// Sorting layer and order for the guide effect. Most steps change only the order, while
    /// ShoppingCart_ClickPayBtn also switches the layer name.
    /// </summary>
    public string EffectSortingLayerName = "Default";
    public int EffectSortingOrder;
    /// <summary>
    /// True unless a step clears it, as most entry and in-game teaching steps do.
    /// </summary>
    public bool IsForce = true;
    /// <summary>
    /// Cleared for steps that only show information, such as description countdowns and press or
    /// slide teaching steps.
    /// </summary>
    public bool IsClickable = true;
    
    /// <summary>
    /// When IsCountdown is set, CountdownTime comes either from EGuideConstant.DescCountDownTime or
    /// from a literal such as 3 in SetWaitRoom_SelectDesc.
    /// </summary>
    public bool IsCountdown;
    public int CountdownTime;
    /// <summary>
    /// GetGuideBodysByStep never assigns these two, so they keep their default values unless other
    /// code sets them.
    /// </summary>
    public Vector3 WorldPosition;
    public Rect Rect;

    /// <summary>
    /// Copies every field into a new instance. The step cases that build a pair of prompts call
    /// this only after configuring the first one, so both entries end up with the same settings.
    /// </summary>
    public GuideBody Clone()
    {
        GuideBody body = new GuideBody();
        body.Desc = this.Desc;
        body.Direction = this.Direction;
        body.Step = this.Step;
        body.IsCountdown = this.IsCountdown;
        body.CountdownTime = this.CountdownTime;
        body.WorldPosition = this.WorldPosition;
        body.Rect = this.Rect;
        body.Offset = this.Offset;
        body.Frame = this.Frame;
        body.EffectSortingLayerName = this.EffectSortingLayerName;
        body.EffectSortingOrder = this.EffectSortingOrder;
        body.IsForce = this.IsForce;
        body.IsClickable = this.IsClickable;
        return body;
    }
}

/// <summary>
/// 存储任务位置信息
/// </summary>
public class GuidePosData
{
    public Vector3 WorldPosition;
    public Rect Rect;
    /// <summary>
    /// Stores the world position and rect exactly as given, with no conversion.
    /// </summary>
    public GuidePosData(Vector3 worldPos, Rect rect)
    {
        WorldPosition = worldPos;
        Rect = rect;
    }
}

/// <summary>
/// 每一个新手任务
/// </summary>
public class GuideData
{
    public GuideData() { }
    static GuideData s_GuideData;
    /// <summary>
    /// Creates the instance on first access and returns that same object after that. The public
    /// constructor still lets other code make separate instances that this property does not know
    /// about.
    /// </summary>
    public static GuideData Instance
    {
        get
        {
            if (s_GuideData == null)
                s_GuideData = new GuideData();
            return s_GuideData;
        }
    }

    /// <summary>
    /// Callback type stored in the response table. It takes no arguments, so a callback learns
    /// which step fired only by reading CurrentStep, which DoResponse sets before the call.
    /// </summary>
    public delegate void GuideDelegate();

    /// <summary>
    /// The step most recently passed to NextStep. It is set by DoResponse just before a callback
    /// runs and is reset to None by ClearData.
    /// </summary>
    private EGuideStep m_CurrentStep;
    public EGuideStep CurrentStep
    {
        get { return m_CurrentStep; }
        set { m_CurrentStep = value; }
    }

    /// <summary>
    /// At most one procedure per quest template id. Only ids accepted by CreateGuideProc ever get
    /// an entry.
    /// </summary>
    private Dictionary<int/*TemplateId*/, GuideProcBase> m_GuideProcs = new Dictionary<int, GuideProcBase>();
    /// <summary>
    /// One callback per step. RegisterResponse replaces an existing entry rather than chaining a
    /// second one.
    /// </summary>
    private Dictionary<EGuideStep, GuideDelegate> m_Responses = new Dictionary<EGuideStep, GuideDelegate>();
    public Dictionary<EGuideStep, GuideDelegate> Responses
    {
        get { return m_Responses; }
    }

    /// <summary>
    /// Add or update guide proc.
    /// </summary>
    /// <param name="info"></param>
    public void AddGuideProc(Protocols.QuestInfoBody info)
    {
        // Quest ids outside EGuideQuestId are ignored completely, including the completion
        // handling further down.
        if (!Enum.IsDefined(typeof(EGuideQuestId), info.TemplateId))
        {
            return;
        }
        // For a known quest, only QuestInfo is swapped. The procedure keeps its current NextStep,
        // so any progress in the gating is not reset.
        if (m_GuideProcs.ContainsKey(info.TemplateId))
        {
            m_GuideProcs[info.TemplateId].QuestInfo = info;
        }
        else
        {
            // Returns null for defined ids that have no case in CreateGuideProc. In that case
            // nothing is stored, but the finish check below still runs against whichever
            // procedures already exist.
            GuideProcBase proc = CreateGuideProc(info);
            if (proc != null)
            {
                m_GuideProcs.Add(info.TemplateId, proc);
            }
        }
        //testtimes任务完成特殊处理
        if (info.Status == (int)Protocols.EQuestStatus.Finish && info.TemplateId != (int)EGuideQuestId.RoomTimes&& info.TemplateId != (int)EGuideQuestId.TrackTimes)
        {
            // 这里将下一步设置为点击完成步骤。任务章节中使用Fake NextStep，不能继续向下触发
            ResetNextStep(EGuideStep.Quest_CompleteTaskMenu);
            // Runs right after ResetNextStep, so the gated Quest_CompleteTaskMenu check in the
            // procedure's Trigger matches NextStep and its callback can fire, provided one is
            // registered.
            Trigger(EGuideStep.Quest_CompleteTaskMenu);
        }
    }

    /// <summary>
    /// Frees the shared guide UI only when a procedure was actually removed. Unknown ids leave the
    /// UI as it is.
    /// </summary>
    public void RemoveGuideProc(int templateId)
    {
        if (m_GuideProcs.ContainsKey(templateId))
        {
            m_GuideProcs.Remove(templateId);
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// 重设该任务下一步
    /// </summary>
    /// <param name="step"></param>
    public void ResetNextStep(EGuideStep step)
    {
        // Only the first procedure in the dictionary's enumeration order whose IsValid accepts the
        // step gets the new NextStep. The others are not touched, even if their ranges overlap.
        foreach (var item in m_GuideProcs)
        {
            if (item.Value.IsValid(step))
            {
                item.Value.ResetNextStep(step);
                break;
            }
        }
    }

    /// <summary>
    /// 触发任务
    /// </summary>
    /// <param name="step"></param>
    public void Trigger(EGuideStep step)
    {
        // Hands the step to the first procedure that accepts it and stops there. Procedures share
        // the TaskBase range, so with several procedures stored, common quest steps reach only the
        // first one.
        foreach (var item in m_GuideProcs)
        {
            if (item.Value.IsValid(step))
            {
                item.Value.Trigger(step);
                break;
            }
        }
    }

    /// <summary>
    /// Registering again for the same step overwrites the old callback, so each step has at most
    /// one response.
    /// </summary>
    public void RegisterResponse(EGuideStep step, GuideDelegate dele)
    {
        if (m_Responses.ContainsKey(step))
            m_Responses[step] = dele;
        else
            m_Responses.Add(step, dele);
    }

    /// <summary>
    /// Returns 0 when no procedure is stored. Otherwise it returns the template id of the first
    /// procedure in enumeration order.
    /// </summary>
    public int GetCurGuideTemplateId()
    {
        GuideProcBase proc = GetCurGuideProc();
        if (proc != null)
            return proc.QuestInfo.TemplateId;
        return 0;
    }

    /// <summary>
    /// Only records the step in CurrentStep. It does not touch any procedure's NextStep property,
    /// despite the shared name.
    /// </summary>
    public void NextStep(EGuideStep newStep)
    {
        CurrentStep = newStep;
    }

    // 现阶段只允许添加一个任务，若多于一个则取第一个。
    private GuideProcBase GetCurGuideProc()
    {
        // Returns the first entry found, or null when the dictionary is empty.
        foreach (var item in m_GuideProcs)
        {
            return item.Value;
        }
        return null;
    }
    /// <summary>
    /// Maps a quest template id to its procedure subclass. Each constructor stores the quest info
    /// and starts gating at Quest_ClickTaskMenu.
    /// </summary>
    private GuideProcBase CreateGuideProc(Protocols.QuestInfoBody info)
    {
        GuideProcBase proc = null;
        switch ((EGuideQuestId)info.TemplateId)
        {
            case EGuideQuestId.MatchTeach:
                proc = new GuideProc_MatchTeach(info);
                break;
            case EGuideQuestId.DanceLobby:
                proc = new GuideProc_DanceLobby(info);
                break;
            case EGuideQuestId.CreateWaitRoom:
                proc = new GuideProc_CreateRoom(info);
                break;
            case EGuideQuestId.SetWaitRoom:
                proc = new GuideProc_SetRoom(info);
                break;
            case EGuideQuestId.SignIn:
                proc = new GuideProc_SignIn(info);
                break;
            case EGuideQuestId.SevenDayTarget:
                proc = new GuideProc_7DayTarget(info);
                break;
            case EGuideQuestId.ChangeCloth:
                proc = new GuideProc_ChangeCloth(info);
                break;
            case EGuideQuestId.HornChat:
                proc = new GuideProc_HornChat(info);
                break;
            case EGuideQuestId.ShoppingMall:
                proc = new GuideProc_ShoppingMall(info);
                break;
            // Defined ids without a case here return null, so AddGuideProc does not store anything
            // for them.
            default:
                break;
        }
        return proc;
    }

    /// <summary>
    /// Always returns at least one body with Step set. Steps without a case return a single body
    /// that keeps the GuideBody defaults, with Desc left null. Some steps return two or three
    /// bodies, which the caller presumably shows in sequence.
    /// </summary>
    public List<GuideBody> GetGuideBodysByStep(EGuideStep step)
    {
        List<GuideBody> body = new List<GuideBody>();
        // The body is added before it is configured. Because GuideBody is a class, the later
        // assignments change the object that is already in the list.
        GuideBody temp = new GuideBody();
        body.Add(temp);
        temp.Step = step;

        GuideProcBase proc;
        switch (step)
        {
            case EGuideStep.NoviceTeach_ClickLeft:
            case EGuideStep.NoviceTeach_ClickUp:
            case EGuideStep.NoviceTeach_ClickSpace:
            case EGuideStep.NTOsu_ClickOneClick:
            case EGuideStep.NTOsu_ClickMultiClickFirst:
            case EGuideStep.NTOsu_ClickMultiClickSecond:
            case EGuideStep.NTLyric_OneClickFirst:
            case EGuideStep.NTLyric_OneClickSecond:
            case EGuideStep.NTBeatup_OneClickFirst:
            case EGuideStep.NTBeatup_OneClickSecond:
            case EGuideStep.NTBeatup_MixClickFirst:
            case EGuideStep.NTBeatup_MixClickSecond:
                temp.Desc = GetNTGuideDesc(step);
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Top;
                temp.IsForce = false;
                // The two mixed-click Beatup steps get a second identical prompt. For example,
                // NTBeatup_MixClickFirst yields two bodies, each with the same text, Down
                // direction, Top order and IsForce false.
                if (step == EGuideStep.NTBeatup_MixClickFirst || step == EGuideStep.NTBeatup_MixClickSecond)
                {
                    body.Add(temp.Clone());
                }
                break;
            case EGuideStep.NTOsu_SlideOneSlide:
            case EGuideStep.NTOsu_PointerDownLongPress:
            case EGuideStep.NTLyric_MixClick:
            case EGuideStep.NTLyric_OnePressFirst:
            case EGuideStep.NTLyric_OnePressSecond:
            case EGuideStep.NTLyric_MixPress:
            case EGuideStep.NTBeatup_Press:
                temp.Desc = GetNTGuideDesc(step);
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Top;
                temp.IsForce = false;
                // Same as the click group above, except these prompts cannot be clicked. The mixed
                // click and press Lyric steps are the ones that get doubled here.
                temp.IsClickable = false;
                if (step == EGuideStep.NTLyric_MixClick || step == EGuideStep.NTLyric_MixPress)
                {
                    body.Add(temp.Clone());
                }
                break;
            case EGuideStep.Quest_ClickTaskMenu:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickPanelViewTasks");
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;

            case EGuideStep.Quest_TaskTitle:
                temp.Desc = SystemTips.GetTipsContent("Guide_GetNewTask");// "已接任务";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.EffectSortingOrder = (int)EGuideUILayer.Top;
                temp.IsClickable = false;
                break;

            case EGuideStep.Quest_TaskDesc:
                // Uses the task description of the current procedure. When no procedure is stored,
                // Desc stays null, but the body is still returned.
                proc = GetCurGuideProc();
                if (proc != null)
                    temp.Desc = proc.TaskDesc;
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.IsClickable = false;
                break;

            case EGuideStep.Quest_TaskClose:
                temp.Desc = SystemTips.GetTipsContent("Guide_CloseTaskUI");// "点击任务界面关闭按钮";
                temp.Direction = EGuideDirection.Right;
                temp.EffectSortingOrder = (int)EGuideUILayer.Top;
                break;

            case EGuideStep.DanceLobby_ClickLobby:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickIntoGameHall");// "点击进入跳舞大厅";
                temp.Direction = EGuideDirection.Down;
                temp.Frame = EGuideFrame.GameHall;
                temp.Offset = new Vector2(-60, 0);
                temp.IsForce = false;
                break;

            case EGuideStep.Quest_CompleteTaskMenu:
                temp.Desc = SystemTips.GetTipsContent("Guide_TaskCanComplete");
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;
            case EGuideStep.Quest_CompleteTask:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToComplete");// "点击完成任务";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Top;
                break;
            case EGuideStep.CreateWaitRoom_ClickCreate:
                temp.Desc = SystemTips.GetTipsContent("Guide_TryToCreateRoom");// "点击创建房间";
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;
            case EGuideStep.SetWaitRoom_ClickSelect:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToSetRoomDes");// "尝试设置房间信息";
                temp.Direction = EGuideDirection.Up;
                break;
            case EGuideStep.SetWaitRoom_SelectDesc:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickIconSelectMusic");// "点击该图标选择舞曲";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = 3;
                temp.Offset = new Vector2(0, -70.0f);
                temp.IsForce = false;
                // Reassigning temp leaves the first, already configured body in the list and
                // starts a new default body. This step therefore returns three prompts: the first
                // has a 3-second countdown and a (0, -70) offset, and the second and third use
                // plain defaults apart from their text, direction and IsForce.
                temp = new GuideBody();
                body.Add(temp);
                temp.Step = step;
                temp.Desc = SystemTips.GetTipsContent("Guide_CanSelectAllScene");// "您能选择所有场景的舞曲";
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                temp = new GuideBody();
                body.Add(temp);
                temp.Step = step;
                temp.Desc = SystemTips.GetTipsContent("Guide_CanSelectAllMode");// "您能选择所有模式的舞曲";
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;
            case EGuideStep.SetWaitRoom_ConfirmSelect:
                temp.Desc = SystemTips.GetTipsContent("Guide_ConfirmBackToRoom");// "您选择好舞曲，点击返回房间按钮";
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;
            case EGuideStep.SetWaitRoom_ClickStart:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToStartDance");// "点击开始舞蹈，体验真正的跳起舞来的感觉。";
                temp.Direction = EGuideDirection.Right;
                temp.IsForce = false;
                break;
            case EGuideStep.SignIn_ClickSignInIcon:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToOpenSign");// "点击打开签到UI";
                temp.Direction = EGuideDirection.Up;
                temp.IsForce = false;
                break;
            case EGuideStep.SignIn_ClickSignInBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToSelectMood");// "点击进入心情选择界面";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;
            case EGuideStep.SignIn_ShowMoodPanel:
                temp.Desc = SystemTips.GetTipsContent("Guide_PleaseSelectTodayMood");// "请根据今日状态选择相应心情";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                temp.IsClickable = false;
                break;
            case EGuideStep.SignIn_ConfirmSignIn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToSign");// "点击进行签到";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;
            case EGuideStep.SignIn_ConfirmBuff:
                temp.Desc = SystemTips.GetTipsContent("Guide_YouGetSignAddition");// "成功签到，将获得加成效果";
                temp.Direction = EGuideDirection.Up;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;
            case EGuideStep.SignIn_SignInClose:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToCloseSign");// "点击关闭签到UI";
                temp.Direction = EGuideDirection.Right;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;

            case EGuideStep.SevenDayTarget_ClickAC:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToEnterActivity");// "点击进入活动主界面";
                temp.Direction = EGuideDirection.Down;
                temp.Frame = EGuideFrame.Activity;
                temp.Offset = new Vector2(-15, 0);
                temp.IsForce = false;
                break;
            case EGuideStep.SevenDayTarget_TitleDesc:
                temp.Desc = SystemTips.GetTipsContent("Guide_HasCompleteFirst");// "已完成第一天的秘密任务，点击领取按钮获得相应奖励";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.IsClickable = false;
                break;
            case EGuideStep.SevenDayTarget_ClickRewardBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToGetReward");// "点击领取按钮";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Activity;
                break;
            case EGuideStep.SevenDayTarget_ACClose:
                temp.Desc = SystemTips.GetTipsContent("Guide_CloseActivityUI");// "点击活动界面关闭按钮";
                temp.Direction = EGuideDirection.Right;
                temp.EffectSortingOrder = (int)EGuideUILayer.Activity;
                break;

            case EGuideStep.ChangeCloth_ClickBagMenu:
                temp.Desc = SystemTips.GetTipsContent("Guide_TryOnNewCloth");// "尝试换上新衣服";
                temp.Direction = EGuideDirection.Down;
                break;
            case EGuideStep.ChangeCloth_SelectClothType:
                temp.Desc = SystemTips.GetTipsContent("Guide_SelectHair");// "选择头发进行更换";
                temp.Direction = EGuideDirection.Right;
                temp.EffectSortingOrder = 16;
                break;
            case EGuideStep.ChangeCloth_ClickItemElem:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickClothIconToEquip");// "点击触发装备效果";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = 16;
                break;
            case EGuideStep.ChangeCloth_SaveCloth:
                temp.Desc = SystemTips.GetTipsContent("Guide_RememberToSave");// "记得保存";
                temp.Direction = EGuideDirection.Left;
                temp.EffectSortingOrder = 16;
                break;

            case EGuideStep.HornChat_ClickMiniChat:
                temp.Desc = SystemTips.GetTipsContent("Guide_OpenChatUI");// "打开聊天框";
                temp.Direction = EGuideDirection.Down;
                temp.IsForce = false;
                break;
            case EGuideStep.HornChat_ClickCurChannelText:
                temp.Desc = SystemTips.GetTipsContent("Guide_SelectSendChannel");// "选择消息发送频道";
                temp.Direction = EGuideDirection.Up;
                break;
            case EGuideStep.HornChat_ClickChannelBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_SelectLoudSpeaker");// "我们选择喇叭频道";
                temp.Direction = EGuideDirection.Up;
                break;
            case EGuideStep.HornChat_InputText:
                temp.Desc = SystemTips.GetTipsContent("Guide_InputSendMessage");// "输入要发送的消息";
                temp.Direction = EGuideDirection.Up;
                break;
            case EGuideStep.HornChat_ClickSendBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToSend");// "点击发送按钮";
                temp.Direction = EGuideDirection.Up;
                break;

            case EGuideStep.Mall_ClickMall:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickToEnterMall");// "点击进入商城";
                temp.Direction = EGuideDirection.Up;
                temp.Frame = EGuideFrame.Mall;
                break;
            case EGuideStep.Mall_ShowMoney:
                temp.Desc = SystemTips.GetTipsContent("Guide_HasGetCurrencyToShopping");// "现在你已有足够金币购买想要的衣服";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.IsClickable = false;
                break;
            case EGuideStep.Mall_ClickClothToggle:
                temp.Desc = SystemTips.GetTipsContent("Guide_FindDesiredCloth");// "查找想要的衣服";
                temp.Direction = EGuideDirection.Up;
                temp.EffectSortingOrder = (int)EGuideUILayer.Mall;
                break;
            case EGuideStep.Mall_ClickHairToggle:
                temp.Desc = SystemTips.GetTipsContent("Guide_SelectHairClassification");// "选择头发查找";
                temp.Direction = EGuideDirection.Right;
                temp.EffectSortingOrder = (int)EGuideUILayer.Mall;
                break;
            case EGuideStep.Mall_ClickGoodItem:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickDesiredItem");// "选择想要的头发";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Mall;
                break;
            case EGuideStep.Mall_ClickBuyBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickBuyBtn");// "选择购买按钮";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Mall;
                break;
            case EGuideStep.Mall_ClickShoppingCartBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_OpenShoppingCart");// "打开购物车界面";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Mall;
                break;
            case EGuideStep.ShoppingCart_ShowDuration:
                temp.Desc = SystemTips.GetTipsContent("Guide_CanSelectClothDuration");// "可以选择衣物有效时长";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.IsClickable = false;
                break;
            case EGuideStep.ShoppingCart_ShowVipDiscount:
                temp.Desc = SystemTips.GetTipsContent("Guide_VipUpCanPromotionDiscount=VI");// "VIP等级越高，商城购买折扣越多，升级VIP，获取更多奖励吧!!";
                temp.Direction = EGuideDirection.Down;
                temp.IsCountdown = true;
                temp.CountdownTime = (int)EGuideConstant.DescCountDownTime;
                temp.IsClickable = false;
                break;
            case EGuideStep.ShoppingCart_ClickPayBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_ClickPayBtn");// "点击确认按钮就完成购物了";
                temp.Direction = EGuideDirection.Down;
                // The only case that changes the sorting layer name. It uses the enum member's
                // name string.
                temp.EffectSortingLayerName = UILayer.eLayer.TopLayer.ToString();
                temp.EffectSortingOrder = 37;
                break;

            case EGuideStep.MatchTeach_ClickSetIcon:
                temp.Desc = SystemTips.GetTipsContent("Guide_OpenSettingUI");// "打开设置界面";
                temp.Direction = EGuideDirection.Right;
                temp.IsForce = false;
                break;
            case EGuideStep.MatchTeach_SelectTeachTab:
                temp.Desc = SystemTips.GetTipsContent("Guide_SelectDanceModeTeachUI");// "选择舞曲模式教学界面";
                temp.Direction = EGuideDirection.Left;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;
            case EGuideStep.MatchTeach_ClickTeachBtn:
                temp.Desc = SystemTips.GetTipsContent("Guide_TryToLearnAuMode");// "点击尝试学习音符模式";
                temp.Direction = EGuideDirection.Down;
                temp.EffectSortingOrder = (int)EGuideUILayer.Coat;
                break;
            // Unlisted steps fall through with the single default body already built.
            default:
                break;
        }

        return body;
    }

    /// <summary>
    /// Returns the localized text for the novice-teaching steps. Both NTBeatup_OneClick steps share
    /// one key, and any other step gets an empty string.
    /// </summary>
    private string GetNTGuideDesc(EGuideStep step)
    {
        switch (step)
        {
            case EGuideStep.NoviceTeach_ClickLeft:
                return SystemTips.GetTipsContent("Guide_NTAu_ClickLeft");
            case EGuideStep.NoviceTeach_ClickUp:
                return SystemTips.GetTipsContent("Guide_NTAu_ClickUp");
            case EGuideStep.NoviceTeach_ClickSpace:
                return SystemTips.GetTipsContent("Guide_NTAu_ClickSpace");
            case EGuideStep.NTOsu_ClickOneClick:
                return SystemTips.GetTipsContent("Guide_NTOsu_ClickOneClick");
            case EGuideStep.NTOsu_ClickMultiClickFirst:
                return SystemTips.GetTipsContent("Guide_NTOsu_ClickMultiClickFirst");
            case EGuideStep.NTOsu_ClickMultiClickSecond:
                return SystemTips.GetTipsContent("Guide_NTOsu_ClickMultiClickSecond");
            case EGuideStep.NTOsu_SlideOneSlide:
                return SystemTips.GetTipsContent("Guide_NTOsu_SlideOneSlide");
            case EGuideStep.NTOsu_PointerDownLongPress:
                return SystemTips.GetTipsContent("Guide_NTOsu_PointerDownLongPress");
            case EGuideStep.NTLyric_OneClickFirst:
                return SystemTips.GetTipsContent("Guide_NTLyric_OneClickFirs");
            case EGuideStep.NTLyric_OneClickSecond:
                return SystemTips.GetTipsContent("Guide_NTLyric_OneClickSecond");
            case EGuideStep.NTLyric_MixClick:
                return SystemTips.GetTipsContent("Guide_NTLyric_MixClick");
            case EGuideStep.NTLyric_OnePressFirst:
                return SystemTips.GetTipsContent("Guide_NTLyric_OnePressFirst");
            case EGuideStep.NTLyric_OnePressSecond:
                return SystemTips.GetTipsContent("Guide_NTLyric_OnePressSecond");
            case EGuideStep.NTLyric_MixPress:
                return SystemTips.GetTipsContent("Guide_NTLyric_MixPress");
            case EGuideStep.NTBeatup_OneClickFirst:
            case EGuideStep.NTBeatup_OneClickSecond:
                return SystemTips.GetTipsContent("Guide_NTBeatup_OneClick");
            case EGuideStep.NTBeatup_MixClickFirst:
                return SystemTips.GetTipsContent("Guide_NTBeatup_MixClick");
            case EGuideStep.NTBeatup_MixClickSecond:
                return SystemTips.GetTipsContent("Guide_NTBeatup_MixClickAgain");
            case EGuideStep.NTBeatup_Press:
                return SystemTips.GetTipsContent("Guide_NTBeatup_Press");
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Relies on the numeric order of EGuideStep: for a step with value n it returns the step with
    /// value n+1, whether or not that value is a defined member. Max is returned unchanged, so
    /// calling it repeatedly stops there.
    /// </summary>
    public EGuideStep GetNextStep(EGuideStep step)
    {
        if (step == EGuideStep.Max)
            return EGuideStep.Max;
        EGuideStep newStep = step + 1;
        return newStep;
    }

    /// <summary>
    /// Resets CurrentStep to None and drops all procedures and callbacks. Callbacks must be
    /// registered again before any step can respond.
    /// </summary>
    public void ClearData()
    {
        NextStep(EGuideStep.None);
        m_GuideProcs.Clear();
        m_Responses.Clear();
    }
}

/// <summary>
/// 表示一个新手任务章节，记录任务各状态下证件内容，处理各状态响应。
/// </summary>
public abstract class GuideProcBase
{
    /// <summary>
    /// Decides whether this procedure handles a step. GuideData uses it to pick the single
    /// procedure that receives Trigger and ResetNextStep.
    /// </summary>
    public abstract bool IsValid(EGuideStep step);
    /// <summary>
    /// Decides whether the step's callback runs, based on the step, NextStep and the quest status.
    /// </summary>
    public abstract void Trigger(EGuideStep step);

    /// <summary>
    /// Replaced by AddGuideProc whenever updated info arrives for the same template id.
    /// </summary>
    public Protocols.QuestInfoBody QuestInfo { get; set; }
    /// <summary>
    /// The one gated step this procedure will currently accept. In the code shown, it changes only
    /// through the constructor and ResetNextStep.
    /// </summary>
    protected EGuideStep NextStep { get; set; }
    /// <summary>
    /// True only when the quest status equals EQuestStatus.Finish. Subclasses use it to stop
    /// ungated steps once the quest is done.
    /// </summary>
    protected bool QuestIsCompleted
    {
        get
        {
            return (int)Protocols.EQuestStatus.Finish == QuestInfo.Status;
        }
    }

    /// <summary>
    /// Called by GuideData.ResetNextStep, for example to open the completion gate when a finished
    /// quest arrives.
    /// </summary>
    public void ResetNextStep(EGuideStep step)
    {
        NextStep = step;
    }

    /// <summary>
    /// Runs the callback only when the step is valid for this procedure and a callback is
    /// registered. Otherwise the call does nothing.
    /// </summary>
    protected void DoResponse(EGuideStep step)
    {
        // IsValid is checked again here so that a direct call from a subclass cannot run a
        // response for a step outside its ranges.
        if (IsValid(step) && GuideData.Instance.Responses.ContainsKey(step))
        {
            // 修复第二次登陆任务完成状态后连续出现两次任务描述框的bug。
            GuideData.Instance.NextStep(step);
            // Sets the shared CurrentStep before calling the callback, so the callback sees the
            // new step.
            GuideData.Instance.Responses[step]();
        }
    }

    /// <summary>
    /// 若该任务类型，子类未覆盖默认使用通用任务描述。
    /// </summary>
    public virtual string TaskDesc
    {
        // Default text used when a subclass does not override it. GetGuideBodysByStep reads it for
        // Quest_TaskDesc.
        get
        {
            return SystemTips.GetTipsContent("Guide_TaskDetail");
        }
    }
}

/// <summary>
/// Seven-day-target quest: handles its own step range plus the shared TaskBase range.
/// </summary>
public class GuideProc_7DayTarget : GuideProcBase
{
    public GuideProc_7DayTarget(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        // The first gated step this procedure accepts is Quest_ClickTaskMenu. For example,
        // Trigger(Quest_TaskTitle) does nothing until ResetNextStep moves the gate to
        // Quest_TaskTitle.
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Both ranges are inclusive on their Begin and End members and compared by numeric value.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.SevenDayTarget_Begin && (int)step <= (int)EGuideStep.SevenDayTarget_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// Gated steps fire only when they equal NextStep. ACClose fires whether or not the quest is
    /// finished. Any other valid step fires only while the quest is still unfinished.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu || step == EGuideStep.SevenDayTarget_ClickAC
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (step == EGuideStep.SevenDayTarget_ACClose)
        {
            // Still goes through DoResponse, so it needs IsValid and a registered callback, but
            // the completion check is skipped.
            DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            // Ungated steps stop responding once QuestInfo reports Finish.
            DoResponse(step);
        }
    }

    /// <summary>
    /// Replaces the generic task description with this quest's own text.
    /// </summary>
    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_ToCompleteTheFirstDayOfSenveDay");
        }
    }
}

/// <summary>
/// Change-cloth quest. It follows the same gating pattern as the other procedures, with
/// ChangeCloth_ClickBagMenu as its entry step.
/// </summary>
public class GuideProc_ChangeCloth : GuideProcBase
{
    public GuideProc_ChangeCloth(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Accepts the ChangeCloth range and the shared TaskBase range, both inclusive.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.ChangeCloth_Begin && (int)step <= (int)EGuideStep.ChangeCloth_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// The five listed steps respond only when they equal NextStep. Any other step responds only
    /// while the quest is unfinished.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.ChangeCloth_ClickBagMenu
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            DoResponse(step);
        }
    }

    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_ToTryOnCloth");
        }
    }
}

/// <summary>
/// Create-room quest. Its gated entry step is CreateWaitRoom_ClickCreate, and its task text is the
/// same tip key that step uses for its prompt.
/// </summary>
public class GuideProc_CreateRoom : GuideProcBase
{
    public GuideProc_CreateRoom(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Accepts the CreateWaitRoom range and the shared TaskBase range, both inclusive.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.CreateWaitRoom_Begin && (int)step <= (int)EGuideStep.CreateWaitRoom_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// Same gating as the other procedures: the listed steps need a match with NextStep, and the
    /// remaining valid steps need the quest to be unfinished.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.CreateWaitRoom_ClickCreate
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            DoResponse(step);
        }
    }

    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_TryToCreateRoom");
        }
    }
}

/// <summary>
/// Dance-lobby quest. Its gated entry step is DanceLobby_ClickLobby.
/// </summary>
public class GuideProc_DanceLobby : GuideProcBase
{
    public GuideProc_DanceLobby(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Accepts the DanceLobby range and the shared TaskBase range, both inclusive.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.DanceLobby_Begin && (int)step <= (int)EGuideStep.DanceLobby_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// The listed steps fire only on a match with NextStep. Other valid steps fire only before the
    /// quest reaches Finish.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.DanceLobby_ClickLobby
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            DoResponse(step);
        }
    }

    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_ToGoToDanceHall");
        }
    }
}

/// <summary>
/// Horn-chat quest. Its gated entry step is HornChat_ClickMiniChat, and later chat steps are
/// ungated while the quest is unfinished.
/// </summary>
public class GuideProc_HornChat : GuideProcBase
{
    public GuideProc_HornChat(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Accepts the HornChat range and the shared TaskBase range, both inclusive.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.HornChat_Begin && (int)step <= (int)EGuideStep.HornChat_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// Steps after the mini-chat click, such as choosing a channel or sending, are not gated by
    /// NextStep. They respond on every trigger until the quest is finished.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.HornChat_ClickMiniChat
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            DoResponse(step);
        }
    }

    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_ToUseLoudSpeaker");
        }
    }
}

/// <summary>
/// Match-teach quest. Its gated entry step is MatchTeach_ClickSetIcon.
/// </summary>
public class GuideProc_MatchTeach : GuideProcBase
{
    public GuideProc_MatchTeach(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        // Starts with the task-menu gate like every procedure shown, so the quest's own entry step
        // cannot fire until NextStep is moved to it.
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    /// <summary>
    /// Accepts the MatchTeach range and the shared TaskBase range, both inclusive.
    /// </summary>
    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.MatchTeach_Begin && (int)step <= (int)EGuideStep.MatchTeach_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    /// <summary>
    /// The listed steps need NextStep to match. Other valid steps such as tab selection respond
    /// only while the quest is unfinished.
    /// </summary>
    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.MatchTeach_ClickSetIcon
             || step == EGuideStep.Quest_CompleteTaskMenu
             || step == EGuideStep.Quest_TaskTitle || step == EGuideStep.Quest_CompleteTask)
        {
            if (step == NextStep)
                DoResponse(step);
        }
        else if (!QuestIsCompleted)
        {
            DoResponse(step);
        }
    }

    public override string TaskDesc
    {
        get
        {
            return SystemTips.GetTipsContent("Guide_ToLeanDanceMode");
        }
    }
}
