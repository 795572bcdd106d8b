/*
 * Caches the player's quests on the client in two dictionaries keyed by quest template id, one for
 * server quest state and one for quest templates. Server responses reach the handlers bound in
 * RegistLogicMsg and flow into AddQuest, UpdateQuest or RemoveQuestById, which keep GuideData in
 * step and broadcast a tips refresh. Template ids that have no cached template are requested from
 * the server, and the template response fires its UI event only once every held quest has a
 * template. Query methods join both dictionaries to filter and count quests by category. Outgoing
 * requests carry the server quest id, looked up from the held entry, so a quest must be held
 * before it can be submitted, accepted, reset or read.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestLogic : LogicModule
{
    private static QuestLogic s_QuestLogic;

    /// <summary>
    /// Filled only from template responses; a repeated QuestTemplateId replaces the earlier
    /// template.
    /// </summary>
    private Dictionary<int, QuestTemplateBody> m_QuestTemplateDic = new Dictionary<int, QuestTemplateBody>();
    /// <summary>
    /// Keyed by TemplateId, not by the server quest Id, so it holds at most one quest per template
    /// and a later quest with the same template replaces the first.
    /// </summary>
    private Dictionary<int, QuestInfoBody> m_QuestStatusDic = new Dictionary<int, QuestInfoBody>();

    public int UnreadQuestCount
    {
        get
        {
            // Walks a snapshot of the keys and counts entries whose IsRead is false; an empty
            // cache gives 0.
            int unreadCount = 0;
            List<int> list = new List<int>(this.m_QuestStatusDic.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                QuestInfoBody questInfoBody = this.m_QuestStatusDic[list[i]];
                if (!questInfoBody.IsRead)
                {
                    unreadCount++;
                }
            }
            return unreadCount;
        }
    }

    public int FinishedQuestCount
    {
        get
        {
            // Counts held quests whose Status equals 3 across all categories, whether or not their
            // template is cached.
            int finishedCount = 0;
            List<int> list = new List<int>(this.m_QuestStatusDic.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                QuestInfoBody questInfoBody = this.m_QuestStatusDic[list[i]];
                if (questInfoBody.Status == 3)
                {
                    finishedCount++;
                }
            }
            return finishedCount;
        }
    }

    public static QuestLogic Instance
    {
        get
        {
            if (QuestLogic.s_QuestLogic == null)
            {
                QuestLogic.s_QuestLogic = new QuestLogic();
            }
            return QuestLogic.s_QuestLogic;
        }
    }

    public bool LoadAllTemplateBody()
    {
        // Returns true when every held quest already has a template. Otherwise it sends one
        // request listing the missing ids and returns false; e.g. held {1, 2, 5} with templates
        // {1, 5} sends [2]. Callers treat false as a reason to hold back their UI event.
        List<int> list = new List<int>();
        List<int> heldIds = new List<int>(this.m_QuestStatusDic.Keys);
        for (int i = 0; i < heldIds.Count; i++)
        {
            if (!this.m_QuestTemplateDic.ContainsKey(heldIds[i]))
            {
                list.Add(heldIds[i]);
            }
        }
        if (list.Count > 0)
        {
            this.SendGetQuestTemplateReq(list);
            return false;
        }
        return true;
    }

    public int GetFinishedQuestCount(EQuestFIlterType type)
    {
        // Same Status 3 test as FinishedQuestCount, restricted to one filter type; quests without
        // a cached template are logged and left out, so the count can be low until templates
        // arrive.
        int finishedCount = 0;
        foreach (QuestInfoBody current in this.m_QuestStatusDic.Values)
        {
            QuestTemplateBody questTemplateByTempId = this.GetQuestTemplateByTempId(current.TemplateId);
            if (questTemplateByTempId != null)
            {
                if (this.JudgeQuestTemplateBodyType(questTemplateByTempId) == type)
                {
                    if (current.Status == 3)
                    {
                        finishedCount++;
                    }
                }
            }
            else
            {
                GlobalFunc.LogError("GetFinishedQuestCount  have not get the quest template:" + current.TemplateId);
            }
        }
        return finishedCount;
    }

    public EQuestFIlterType JudgeQuestTemplateBodyType(QuestTemplateBody info)
    {
        // Max is the fallback for a null template or an unmapped catalog.
        EQuestFIlterType result = EQuestFIlterType.Max;
        if (info != null)
        {
            // Ids defined in EGuideQuestId map to Main before the catalog is looked at.
            if (Enum.IsDefined(typeof(EGuideQuestId), info.QuestTemplateId))
            {
                result = EQuestFIlterType.Main;
            }
            else
            {
                // MainLine and BranchLine map to Main; Daily, Guild and Lover map to Daily;
                // Activity maps to Activity. Each case returns at once.
                switch ((QuestCatalogues)info.Catalog)
                {
                    case QuestCatalogues.MainLine:
                        result = EQuestFIlterType.Main;
                        return result;

                    case QuestCatalogues.BranchLine:
                        result = EQuestFIlterType.Main;
                        return result;

                    case QuestCatalogues.Daily:
                        result = EQuestFIlterType.Daily;
                        return result;

                    case QuestCatalogues.Guild:
                        result = EQuestFIlterType.Daily;
                        return result;

                    case QuestCatalogues.Activity:
                        result = EQuestFIlterType.Activity;
                        return result;

                    case QuestCatalogues.Lover:
                        result = EQuestFIlterType.Daily;
                        return result;
                }
                // Reached only when no case matched; the result stays Max, so the quest matches no
                // filter except Max.
                GlobalFunc.LogError("JudgeQuestTemplateBodyType the quest type is not available:" + info.Catalog + "  tempalteId:" + info.QuestTemplateId);
            }
        }
        return result;
    }

    public List<QuestInfoTempalteBody> GetQuestByFilterType(EQuestFIlterType type)
    {
        // Builds a new list pairing each held quest with its template, in the dictionary's
        // enumeration order; held quests without a template are logged and skipped.
        List<QuestInfoTempalteBody> list = new List<QuestInfoTempalteBody>();
        List<QuestInfoBody> heldQuests = new List<QuestInfoBody>(this.m_QuestStatusDic.Values);
        for (int i = 0; i < heldQuests.Count; i++)
        {
            QuestInfoBody info = heldQuests[i];
            QuestTemplateBody questTemplateByTempId = this.GetQuestTemplateByTempId(info.TemplateId);
            if (questTemplateByTempId != null)
            {
                if (type == this.JudgeQuestTemplateBodyType(questTemplateByTempId))
                {
                    QuestInfoTempalteBody item = new QuestInfoTempalteBody(info, questTemplateByTempId);
                    list.Add(item);
                }
            }
            else
            {
                GlobalFunc.LogError("GetQuestByFilterType the questinfoboyd of templateid:" + info.TemplateId + " is have not in local");
            }
        }
        return list;
    }

    public QuestTemplateBody GetQuestTemplateByTempId(int templateId)
    {
        // Zero or negative ids return null without logging; a positive id missing from the cache
        // is logged first.
        if (templateId > 0)
        {
            if (this.m_QuestTemplateDic.ContainsKey(templateId))
            {
                return this.m_QuestTemplateDic[templateId];
            }
            GlobalFunc.LogError("GetQuestTemplateByTempId is null:" + templateId);
            return null;
        }
        return null;
    }

    public QuestInfoBody GetQuestInfoBodyByTemplateId(int templateId)
    {
        // Looks up by template id, the key of the state cache; returns null when the quest is not
        // held.
        if (this.m_QuestStatusDic.ContainsKey(templateId))
        {
            return this.m_QuestStatusDic[templateId];
        }
        return null;
    }

    public AcceptedQuestStatus GetStatusByTemplateId(int templatedId)
    {
        QuestInfoBody questInfoBodyByTemplateId = this.GetQuestInfoBodyByTemplateId(templatedId);
        if (questInfoBodyByTemplateId != null)
        {
            // Casts the raw Status value directly; a quest that is not held gives None.
            return (AcceptedQuestStatus)questInfoBodyByTemplateId.Status;
        }
        return AcceptedQuestStatus.None;
    }

    private void SendGetQuestTemplateReq(List<int> tmpList)
    {
        // Sends all missing ids in one request and starts a wait on NetWaitControl keyed to the
        // template response ID.
        GetQuestTemplateInfoReq getQuestTemplateInfoReq = new GetQuestTemplateInfoReq();
        getQuestTemplateInfoReq.TemplateIdSet = tmpList;
        ClientNet.SendMessage(getQuestTemplateInfoReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_QUEST_GETQUESTTEMPLATEINFO_RSP);
    }

    public void SendSubmitQuestReq(int templateId)
    {
        // The request takes a set, so the single quest id goes into a one-element list; if the
        // template is not held, the id sent is -1.
        SubmitQuestReq submitQuestReq = new SubmitQuestReq();
        long item = this.ConvertTemplateIdToQuestId(templateId);
        List<long> list = new List<long>();
        list.Add(item);
        submitQuestReq.QuestIdSet = list;
        ClientNet.SendMessage(submitQuestReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_QUEST_SUBMITQUEST_RSP);
    }

    public void SendAcceptQuestReq(int templateId)
    {
        AcceptQuestReq acceptQuestReq = new AcceptQuestReq();
        // As with submit and reset, an unheld template id turns into -1, which is still sent.
        acceptQuestReq.QuestId = this.ConvertTemplateIdToQuestId(templateId);
        ClientNet.SendMessage(acceptQuestReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_QUEST_ACCEPTQUEST_RSP);
    }

    public void SendResetQuestReq(int templateId)
    {
        ResetQuestReq resetQuestReq = new ResetQuestReq();
        resetQuestReq.QuestId = this.ConvertTemplateIdToQuestId(templateId);
        ClientNet.SendMessage(resetQuestReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_QUEST_RESETQUEST_RSP);
    }

    public void SendReadQuestReq(int templateId)
    {
        // Unlike the other senders, this starts no network wait.
        ReadQuestReq readQuestReq = new ReadQuestReq();
        readQuestReq.QuestId = this.ConvertTemplateIdToQuestId(templateId);
        ClientNet.SendMessage(readQuestReq);
    }

    private void AddQuestTemplate(QuestTemplateBody questTmp)
    {
        // Replacing on a duplicate id lets a resent template refresh the cache.
        if (this.m_QuestTemplateDic.ContainsKey(questTmp.QuestTemplateId))
        {
            this.m_QuestTemplateDic[questTmp.QuestTemplateId] = questTmp;
        }
        else
        {
            this.m_QuestTemplateDic.Add(questTmp.QuestTemplateId, questTmp);
        }
    }

    private void AddQuest(QuestInfoBody questInfo)
    {
        // Status must be a defined AcceptedQuestStatus and neither 0 nor 4; any other status is
        // dropped without logging, and an existing entry stays as it was.
        if (Enum.IsDefined(typeof(AcceptedQuestStatus), questInfo.Status) && questInfo.Status != 0 && questInfo.Status != 4)
        {
            if (this.m_QuestStatusDic.ContainsKey(questInfo.TemplateId))
            {
                this.m_QuestStatusDic[questInfo.TemplateId] = questInfo;
            }
            else
            {
                // 2016-6-29 新手行为统计埋点
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
                   && GamePlayer.MainPlayer != null)
                {
                    // These reports run only for a newly added quest, while the behaviour switch
                    // is on and a main player exists. The PlayerPrefs key is the role id followed
                    // by the template id, e.g. role 1001 with template 148 gives "1001148". Once
                    // that key is set, the report for that role is not sent again on this device.
                    if (questInfo.TemplateId == 148
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "148"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 14;
                        GlobalFunc.SendPlayerBehavious(info);
                        // 玩家行为上报埋点
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "148", 14);
                    }
                    if (questInfo.TemplateId == 150
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "150"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 22;
                        GlobalFunc.SendPlayerBehavious(info);
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "150", 22);
                    }
                    if (questInfo.TemplateId == 284
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "284"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 35;
                        GlobalFunc.SendPlayerBehavious(info);
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "284", 35);
                    }
                    if (questInfo.TemplateId == 1
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "1"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 56;
                        GlobalFunc.SendPlayerBehavious(info);
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "1", 56);
                    }

                    if (questInfo.TemplateId == 2
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "2"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 61;
                        GlobalFunc.SendPlayerBehavious(info);
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "2", 61);
                    }

                    if (questInfo.TemplateId == 66
                       && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "66"))
                    {
                        PlayerBehaviourReportReq info = new PlayerBehaviourReportReq();
                        info.behaviourId = 91;
                        GlobalFunc.SendPlayerBehavious(info);
                        PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "66", 91);
                    }
                } 

                // Reached for every new quest with an accepted status, whether or not reporting is
                // on.
                this.m_QuestStatusDic.Add(questInfo.TemplateId, questInfo);
            }
            
            GlobalFunc.Log("AddQuest TemplateId:" + questInfo.TemplateId + " Status:"+questInfo.Status);
            // GuideData gets every accepted insert or replacement, so guide progress follows the
            // cache.
            GuideData.Instance.AddGuideProc(questInfo);
        }
        // Runs even when the status check rejected the quest.
        Messenger.Broadcast("U2U_Quest_UpdateQuestTips", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void UpdateQuest(QuestInfoBody questInfo)
    {
        // Only quests already held are updated; an unknown id or rejected status is logged and
        // leaves the cache, GuideData and tips unchanged. No behaviour reports are sent here.
        if (this.m_QuestStatusDic.ContainsKey(questInfo.TemplateId))
        {
            if (Enum.IsDefined(typeof(AcceptedQuestStatus), questInfo.Status) && questInfo.Status != 0 && questInfo.Status != 4)
            {
                this.m_QuestStatusDic[questInfo.TemplateId] = questInfo;
                GlobalFunc.Log("UpdateQuest TemplateId:" + questInfo.TemplateId + " status:"+ questInfo.Status);
                GuideData.Instance.AddGuideProc(questInfo);
                Messenger.Broadcast("U2U_Quest_UpdateQuestTips", MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                GlobalFunc.LogError("UpdateQuest the quest status is error :" + questInfo.Status);
            }
        }
        else
        {
            GlobalFunc.LogError("UpdateQuest client have not the questId:" + questInfo.TemplateId + "  when udpate quest status.");
        }
    }

    private void RemoveQuestById(int templateId)
    {
        // Dictionary.Remove does nothing for a missing key, yet GuideData is still told to remove
        // that id.
        this.m_QuestStatusDic.Remove(templateId);
        GuideData.Instance.RemoveGuideProc(templateId);
    }

    private int ConverQuestIdToTemplateId(long questId)
    {
        QuestInfoBody questInfoBody = null;
        // The cache is keyed by template id, so finding a server Id needs a linear scan; the first
        // match wins.
        foreach (KeyValuePair<int, QuestInfoBody> current in this.m_QuestStatusDic)
        {
            if (current.Value.Id == questId)
            {
                questInfoBody = current.Value;
                break;
            }
        }
        if (questInfoBody != null)
        {
            return questInfoBody.TemplateId;
        }
        GlobalFunc.LogError("ConverQuestIdToTemplateId m_QuestStatusDic have not the quest:" + questId);
        // -1 marks an unknown server id; callers pass it on unchanged.
        return -1;
    }

    private long ConvertTemplateIdToQuestId(int templateId)
    {
        if (this.m_QuestStatusDic.ContainsKey(templateId))
        {
            return this.m_QuestStatusDic[templateId].Id;
        }
        GlobalFunc.LogError("ConvertTemplateIdToQuestId m_QuestStatusDic have not the templateid:" + templateId);
        // -1 marks a template that is not held; the Send methods put it into the request as is.
        return -1L;
    }

    private void AddQuestTemplateSet(List<QuestTemplateBody> questTemplateSet)
    {
        // Each template goes through AddQuestTemplate, so duplicates in the set end with the last
        // one.
        for (int i = 0; i < questTemplateSet.Count; i++)
        {
            this.AddQuestTemplate(questTemplateSet[i]);
        }
    }

    private List<int> AddQuestInfoSet(List<QuestInfoBody> questInfoSet)
    {
        // Returns the template ids that still lack a template. They are requested only while the
        // quest window is open; otherwise they stay missing until LoadAllTemplateBody or a later
        // set requests them.
        List<int> list = new List<int>();
        for (int i = 0; i < questInfoSet.Count; i++)
        {
            this.AddQuest(questInfoSet[i]);
            // Checked after AddQuest for every entry, including ones AddQuest rejected, so a
            // rejected quest can still put its template id in the list.
            if (!this.m_QuestTemplateDic.ContainsKey(questInfoSet[i].TemplateId))
            {
                list.Add(questInfoSet[i].TemplateId);
            }
        }
        if (UIManager.uimanager.IsUIShowing(EWndID.UI_Quest) && list.Count > 0)
        {
            this.SendGetQuestTemplateReq(list);
        }
        return list;
    }

    public override void RegistLogicMsg()
    {
        // Binds eight response IDs; the read response has a handler even though SendReadQuestReq
        // starts no wait.
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_REFRESHQUESTINFO_RSP, new NetMsgProcesser(this.OnHandleRefreshQuestInfoRSP));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_SYNCQUESTINFO_RSP, new NetMsgProcesser(this.OnHandleSyncQuestInfoRSP));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_SYNCQUESTSTATUS_RSP, new NetMsgProcesser(this.OnHandleSyncQuestStatusRSP));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_GETQUESTTEMPLATEINFO_RSP, new NetMsgProcesser(this.OnHandleGetQuestTemplateInfoRSP));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_SUBMITQUEST_RSP, new NetMsgProcesser(this.OnHandleSubmitQuestRSP));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_RESETQUEST_RSP, new NetMsgProcesser(this.OnHandleResetQuestRsp));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_ACCEPTQUEST_RSP, new NetMsgProcesser(this.OnHandleAcceptQuestRsp));
        this.AttachLogicMsgProcesser((UInt16)Protocols.ProtoID.CMD_QUEST_READQUEST_RSP, new NetMsgProcesser(this.OnHandleReadQuestRsp));
    }

    private void OnHandleSubmitQuestRSP(Protocols.Protocol protocol)
    {
        SubmitQuestRsp submitQuestRsp = protocol.GetBody() as SubmitQuestRsp;
        List<int> list = new List<int>();
        // Each entry maps a server quest id to its own result, so one response can mix successes
        // and failures.
        foreach (KeyValuePair<long, Protocols.Error.ErrorID> current in submitQuestRsp.ResultSet)
        {
            if (current.Value == Protocols.Error.ErrorID.Success)
            {
                // Must come before RemoveQuestById, because the conversion scans the entry that
                // the removal deletes.
                int templateId = this.ConverQuestIdToTemplateId(current.Key);
                list.Add(templateId);
                this.RemoveQuestById(templateId);
                // 2016-6-29 新手行为统计埋点
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
                {
                    // These reports go straight through ClientNet and are not deduplicated through
                    // PlayerPrefs, unlike the ones in AddQuest.
                    if (templateId == 147)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 13;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 148)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 21;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 150)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 34;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 284)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 55;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 1)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 60;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 2)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 68;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 151)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 78;
                        ClientNet.SendMessage(info);
                    }
                    if (templateId == 152)
                    {
                        var info = new PlayerBehaviourReportReq();
                        info.behaviourId = 90;
                        ClientNet.SendMessage(info);
                    }
                }
            }
            else
            {
                GlobalFunc.LogError("quest:" + current.Key + "  commit error:" + current.Value.ToString());
                // Each failed quest shows its own bubble tip, keyed by the error name.
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(current.Value.ToString()));
            }
        }
        // Sent even when the list is empty, e.g. when every result failed.
        EventManager.BroadcastL2UEvent<List<int>>("L2U_Quest_SubmitQuestRsp", list, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleRefreshQuestInfoRSP(Protocols.Protocol protocol)
    {
        RefreshQuestInfoRsp refreshQuestInfoRsp = protocol.GetBody() as RefreshQuestInfoRsp;
        GlobalFunc.Log("OnHandleRefreshQuestInfoRSP questNum:"+ refreshQuestInfoRsp.QuestInfoSet.Count);
        // The event fires only when no template is missing and the quest window is open; if
        // templates were requested, the template response's event takes its place.
        if (this.AddQuestInfoSet(refreshQuestInfoRsp.QuestInfoSet).Count <= 0 && UIManager.uimanager.IsUIShowing(EWndID.UI_Quest))
        {
            EventManager.BroadcastL2UEvent("L2U_Quest_RefreshQuestInfoRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleSyncQuestInfoRSP(Protocols.Protocol protocol)
    {
        SyncQuestInfoRsp syncQuestInfoRsp = protocol.GetBody() as SyncQuestInfoRsp;
        GlobalFunc.Log("OnHandleSyncQuestInfoRSP questNum:" + syncQuestInfoRsp.QuestInfoSet.Count);
        // Same rule as the refresh handler: no missing templates and an open quest window, or no
        // event.
        if (this.AddQuestInfoSet(syncQuestInfoRsp.QuestInfoSet).Count <= 0 && UIManager.uimanager.IsUIShowing(EWndID.UI_Quest))
        {
            EventManager.BroadcastL2UEvent("L2U_Quest_SyncQuestInfoRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleSyncQuestStatusRSP(Protocols.Protocol protocol)
    {
        SyncQuestStatusRsp syncQuestStatusRsp = protocol.GetBody() as SyncQuestStatusRsp;
        // Each entry goes through UpdateQuest, so quests not already held are logged and not
        // added.
        for (int i = 0; i < syncQuestStatusRsp.QuestInfoSet.Count; i++)
        {
            this.UpdateQuest(syncQuestStatusRsp.QuestInfoSet[i]);
        }
        // Short-circuit order matters: LoadAllTemplateBody, which may send a request, runs only
        // while the window is open, and the event waits until every template is present.
        if (UIManager.uimanager.IsUIShowing(EWndID.UI_Quest) && this.LoadAllTemplateBody())
        {
            EventManager.BroadcastL2UEvent("L2U_Quest_SyncQuestStatusRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleGetQuestTemplateInfoRSP(Protocols.Protocol protocol)
    {
        GetQuestTemplateInfoRsp getQuestTemplateInfoRsp = protocol.GetBody() as GetQuestTemplateInfoRsp;
        // Templates are merged first, then every held quest is checked again against the updated
        // cache.
        this.AddQuestTemplateSet(getQuestTemplateInfoRsp.TemplateSet);
        List<int> list = new List<int>();
        List<int> heldIds = new List<int>(this.m_QuestStatusDic.Keys);
        for (int i = 0; i < heldIds.Count; i++)
        {
            if (!this.m_QuestTemplateDic.ContainsKey(heldIds[i]))
            {
                list.Add(heldIds[i]);
            }
        }
        if (list.Count <= 0)
        {
            EventManager.BroadcastL2UEvent("L2U_Quest_GetQuestTemplateInfoRsp", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // No further request is sent here, so the missing templates stay missing until another
            // call requests them.
            GlobalFunc.LogError("have not get these questTemplate");
        }
    }

    private void OnHandleResetQuestRsp(Protocols.Protocol protocol)
    {
        ResetQuestRsp resetQuestRsp = protocol.GetBody() as ResetQuestRsp;
        // Only failures are handled; the cache is not changed by this response.
        if (resetQuestRsp != null && resetQuestRsp.Result != Protocols.Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(resetQuestRsp.Result.ToString()), string.Empty, null));
        }
    }

    private void OnHandleReadQuestRsp(Protocols.Protocol protocol)
    {
        ReadQuestRsp readQuestRsp = protocol.GetBody() as ReadQuestRsp;
        if (readQuestRsp != null && readQuestRsp.Result != Protocols.Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(readQuestRsp.Result.ToString()), string.Empty, null));
        }
    }

    private void OnHandleAcceptQuestRsp(Protocols.Protocol protocol)
    {
        AcceptQuestRsp acceptQuestRsp = protocol.GetBody() as AcceptQuestRsp;
        if (acceptQuestRsp != null && acceptQuestRsp.Result != Protocols.Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(acceptQuestRsp.Result.ToString()), string.Empty, null));
        }
    }

    public override void ClearLogicData()
    {
        // Both dictionaries are emptied, so counts return 0 and lookups return null or None until
        // new quests arrive; GuideData is not called here.
        this.m_QuestTemplateDic.Clear();
        this.m_QuestStatusDic.Clear();
    }
}
