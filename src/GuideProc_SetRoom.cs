/// <summary>
/// The guide of the SetWaitRoom quest, in the form of the other GuideProc classes: the task steps and
/// its first step fire only in order; its other steps fire while the quest is not completed. The task text is the common one.
/// </summary>
public class GuideProc_SetRoom : GuideProcBase
{
    public GuideProc_SetRoom(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.SetWaitRoom_Begin && (int)step <= (int)EGuideStep.SetWaitRoom_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.SetWaitRoom_ClickSelect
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
}
