/*
 * Runs the quest window: catalog toggles, a main-line title list with a content panel, and a daily
 * detail list. Showing it clears the toggles, then ReadyToShow subscribes to quest-update and
 * reward messages and turns on the first toggle. RefreshQuestWindow records the catalog, updates
 * the finished-quest dots, picks a quest when none is current (the first Completed one) and passes
 * it through the title zone, which may replace it, to the content zone. An update notification
 * resets the current id to 0 so the choice is made again; hiding detaches both handlers.
 */
using UnityEngine;
using Protocols;
using UnityEngine.UI;

/// <summary>
/// 历程系统
/// </summary>
public class DramaQuestControl : UIWindow
{
    [SerializeField] Toggle[] m_TypeToggles;
    [SerializeField] DramaDetailZone m_DetailTitleZone;
    [SerializeField] DramaQuestContent m_QuestContentZone;
    [SerializeField] DramaSimpleZone m_SimpleTitleZone;
    [SerializeField] GameObject m_EmptyView;
    public int m_CurTemplateId { get; set; }    //当前查看的任务
    public EDramaQuestCatalog m_CurQuestType { get; set; }  //当前任务类型

     /// <summary>
     /// Indexed by catalog value minus one, so catalogs 1 and 2 use slots 0 and 1.
     /// </summary>
     [SerializeField] GameObject[] m_QuestFinishedPoints;
    [SerializeField] Text m_EmptyTipText;
    protected override void PrepareToShow(object uiData)
    {
        SetEmptyView(false);
        m_EmptyTipText.text = SystemTips.GetTipsContent("Drama_QuestNotTake");
        // 等待服务器下发数据
        for (int i = 0; i < m_TypeToggles.Length; i++)
        {
            m_TypeToggles[i].isOn = false;
        }
    }
    
    protected override void ReadyToShow(object uiData)
    {
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF, OnHandleDramaQuestUpdateNtf);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_REWARD_RSP, OnHandleDramaQuestRewardRsp);

        CommonUI.Instance.ItemDetailView.AttachTo(this.UICanvas.transform, true);
        // 0 means no quest is being viewed, so the next refresh chooses one.
        m_CurTemplateId = 0;    //默认未查看任务
        m_CurQuestType = EDramaQuestCatalog.Main;

        m_TypeToggles[0].isOn = true;
    }

    protected override void AlreadyHide()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_REWARD_RSP);

        CommonUI.Instance.ItemDetailView.Free();
    }
    
    /// <summary>
    /// 任务更新通知
    /// </summary>
    private void OnHandleDramaQuestUpdateNtf(Protocol netMsg)
    {
        // Clearing the id makes RefreshQuestWindow choose the quest to show afresh from the
        // updated data.
        m_CurTemplateId = 0;
        RefreshQuestWindow(m_CurQuestType);
    }

    private void OnHandleDramaQuestRewardRsp(Protocol netmsg)
    {
    }

    /// <summary>
    /// 刷新剧情面板
    /// </summary>
    private void RefreshQuestWindow(EDramaQuestCatalog type)
    {
        m_CurQuestType = type;
        var Quests = DramaQuestLogic.Instance.GetDramaQuestByType(type);
        // Dots for catalogs 1 and 2 are refreshed on every call, whichever catalog is shown.
        SetFinishTips(1);
        SetFinishTips(2);

        // Max asks for a default: Main, or Daily when the queried list is empty.
        if (type == EDramaQuestCatalog.Max) //如果类型是Max那么默认选择显示界面
        {
            type = EDramaQuestCatalog.Main;    
            if(Quests.Count <= 0 ) //主线任务为空
            {
                type = EDramaQuestCatalog.Daily;
            }
            else
            {
                GlobalFunc.Log("have get Activity quest:" + Quests.Count);
            }
        }

        // Picks the first Completed quest so a claimable one opens first; if none is Completed the
        // id stays 0 and the title zone decides.
        if (m_CurTemplateId == 0) //如果打开界面的时候默认寻找已经完成的任务然后显示
        {
            for (int i = 0; i < Quests.Count; i++)
            {
                DramaQuestItem info = DramaQuestLogic.Instance.GetDramaQuestStatusById(Quests[i].Id);
                if (info.flag == EDramaQuestFlag.Completed)
                {
                    m_CurTemplateId = info.Id;
                    break;
                }
            }
            GlobalFunc.Log("ShowWindow questType :" + type + "  count:" + Quests.Count);
        }

        // For Main the title zone returns the first entry's id when given 0, or 0 when the chosen
        // quest is not listed; Daily always yields 0.
        m_CurTemplateId = RefreshTitleZone(m_CurQuestType, m_CurTemplateId);
        RefreshContentZone(m_CurQuestType, m_CurTemplateId);
    }

    /// <summary>
    /// 检查完成任务是否存在
    /// </summary>
    void SetFinishTips(int type)
    {
        int count = DramaQuestLogic.Instance.GetFinishedQuestCount((EDramaQuestCatalog)type);
        // The dot is shown only when the catalog has finished quests and its slot exists.
        if(count > 0 && type-1 >= 0  && type-1 < m_QuestFinishedPoints.Length)
        {
            m_QuestFinishedPoints[type-1].SetActive(true);
        }
        else
        {
            m_QuestFinishedPoints[type - 1].SetActive(false);
        }
    }
    
    /// <summary>
    /// 刷新标题栏
    /// </summary>
    private int RefreshTitleZone(EDramaQuestCatalog type , int templateId)
    {
        // Catalogs other than Main and Daily change no views and return 0.
        int result = 0;
        if (type == EDramaQuestCatalog.Main)
        {
            // Main uses the simple list plus the content panel; Daily below uses the detail list
            // alone.
            m_DetailTitleZone.SetViewVisible(false);
            m_SimpleTitleZone.SetViewVisible(true);
            m_QuestContentZone.SetViewVisible(true);
            result = m_SimpleTitleZone.RefreshTitle(type, templateId);
        }
        else if (type == EDramaQuestCatalog.Daily)
        {
            m_SimpleTitleZone.SetViewVisible(false);
            m_QuestContentZone.SetViewVisible(false);
            m_DetailTitleZone.SetViewVisible(true);
            m_DetailTitleZone.ShowView(type);          
        }
        return result;
    }

    public void SetEmptyView(bool visible)
    {
        if (visible)
        {
            m_EmptyView.SetActive(true);
        }
        else
        {
            m_EmptyView.SetActive(false);
        }
    }

    /// <summary>
    /// 主线
    /// </summary>
    public void OnToggleMain(bool isOn)
    {
        if (isOn)
        {
            RefreshQuestWindow(EDramaQuestCatalog.Main);
        }
    }

    /// <summary>
    /// 日常
    /// </summary>
    public void OnToggleDaily(bool isOn)
    {
        if (isOn)
        {
            RefreshQuestWindow(EDramaQuestCatalog.Daily);
        }
    }

    public void RefreshContentZone(EDramaQuestCatalog type, int templateId)
    {
        // Storing the id here means a selection from the title list also becomes the window's
        // current quest.
        m_CurTemplateId = templateId;
        if (type == EDramaQuestCatalog.Main)
        {
            m_QuestContentZone.RefreshContent(templateId);
        }
        else
        {
            m_QuestContentZone.SetViewVisible(false);
        }
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    public void OnClickBack()
    {
        UIManager.HideUI(EWndID.UI_DramaQuest);
    }
}
