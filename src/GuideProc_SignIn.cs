/// <summary>
/// The guide of the SignIn quest, in the form of the other GuideProc classes: the task steps and
/// its first step fire only in order; its other steps fire while the quest is not completed. The task text is the common one.
/// </summary>
public class GuideProc_SignIn : GuideProcBase
{
    public GuideProc_SignIn(Protocols.QuestInfoBody info)
    {
        QuestInfo = info;
        NextStep = EGuideStep.Quest_ClickTaskMenu;
    }

    public override bool IsValid(EGuideStep step)
    {
        if (((int)step >= (int)EGuideStep.SignIn_Begin && (int)step <= (int)EGuideStep.SignIn_End) ||
            ((int)step >= (int)EGuideStep.TaskBase_Begin && (int)step <= (int)EGuideStep.TaskBase_End))
            return true;
        return false;
    }

    public override void Trigger(EGuideStep step)
    {
        if (step == EGuideStep.Quest_ClickTaskMenu
             || step == EGuideStep.SignIn_ClickSignInIcon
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
