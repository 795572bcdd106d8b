/*
 * Keeps a menu button in step with the guild battle phase. Setting GuildBattleState picks the
 * button's caption from the tips table and shows or hides the button, based on enrollment, dance
 * group membership and whether the guild window is open. SetTimeText writes a countdown as
 * hours:minutes:seconds. A click checks the system switch and then broadcasts the event that opens
 * the guild battle UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GuildBattleMenuButton : MonoBehaviour
{
    /// <summary>
    /// The setter does the work: it updates caption and visibility for the new phase before storing
    /// it, so setting the same phase again refreshes the button.
    /// </summary>
    public DanceGroupWarPhase GuildBattleState
    {
        get
        {
            return m_GuildBattleState;
        }
        set
        {
            switch (value)
            {
                //舞团战未开启
            case DanceGroupWarPhase.UnOpened:
                    // Before the battle opens, the button shows only while the player's guild
                    // window is open.
                    if (UIManager.uimanager.IsUIShowing(EWndID.UI_MyGuild))
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_Unopened");
                        SetViewVisible(true);
                    }
                    else
                    {
                        SetViewVisible(false);
                    }
                    break;
                //报名期
            case DanceGroupWarPhase.Enroll:
                    // During enrollment the button is always shown; only the caption depends on
                    // whether the player's group has enrolled.
                    if(!GuildBattleLogic.Instance.IsEnroll)
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_NotEnroll");
                        SetViewVisible(true);
                    }
                    else
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_Enrolled");
                        SetViewVisible(true);
                    }
                    break;
                //准备期
            case DanceGroupWarPhase.Prepare:
                    // Because && binds before ||, the button shows when the player has a dance
                    // group that is enrolled, or whenever the guild window is open. The same rule
                    // applies to the later phases.
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() && GuildBattleLogic.Instance.IsEnroll || UIManager.uimanager.IsUIShowing(EWndID.UI_MyGuild))
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_Preparing");
                        SetViewVisible(true);
                    }
                    else
                    {
                        SetViewVisible(false);
                    }
                    break;
                //准备结束期
            case DanceGroupWarPhase.PrepareFinished:
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() && GuildBattleLogic.Instance.IsEnroll || UIManager.uimanager.IsUIShowing(EWndID.UI_MyGuild))
                    {
                        // The caption includes the battle's start time formatted as HH:mm.
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_PreparedNotStart", GuildBattleLogic.Instance.StartBeginTime.ToString("HH:mm"));
                        SetViewVisible(true);
                    }
                    else
                    {
                        SetViewVisible(false);
                    }
                    break;
                //战斗期
            case DanceGroupWarPhase.Start:
                    // This phase leaves the caption as it is, so any countdown written through
                    // SetTimeText stays.
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() && GuildBattleLogic.Instance.IsEnroll || UIManager.uimanager.IsUIShowing(EWndID.UI_MyGuild))
                    {
                        SetViewVisible(true);
                    }
                    else
                    {
                        SetViewVisible(false);
                    }
                    break;
                //战斗结束期
            case DanceGroupWarPhase.Closed:
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() && GuildBattleLogic.Instance.IsEnroll || UIManager.uimanager.IsUIShowing(EWndID.UI_MyGuild))
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBattle_MenuButtonText_End");
                        SetViewVisible(true);
                    }
                    else
                    {
                        SetViewVisible(false);
                    }
                    break;
                // Any other phase value hides the button.
                default:
                    SetViewVisible(false);
                    break;
            }
            m_GuildBattleState = value;
        }
    }

    public void SetTimeText(int time)
    {
        m_Text.text = FormatTime(time);
    }

    /// <summary>
    /// When the guild battle system is switched off, the button only shows the not-available tip.
    /// Otherwise the open event is broadcast, and it does not need a listener to be registered.
    /// </summary>
    public void OnClick()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildBattle))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }
        EventManager.BroadcastU2UEvent("U2U_GuildBattle_OpenGBUI", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Splits a second count into hours, minutes and seconds. For example, 3725 gives 5 seconds and
    /// 62 minutes, which become 1 hour and 2 minutes, so the result is "01:02:05". Values under 60
    /// are seconds only, so 45 gives "00:00:45".
    /// </summary>
    private string FormatTime(int time)  
    {
        int hour = 0;
        int minutes = 0;
        int seconds;
        if (time >= 60)
        {
            seconds = time % 60;
            minutes = time / 60;
            if (minutes >= 60)
            {
                hour = minutes / 60;
                minutes = minutes % 60;
            }
        }
        else
        {
            seconds = time;
        }
        // Hours under 10 are padded to two digits; minutes and seconds are always two digits.
        return (hour >= 10 ? hour.ToString() : hour.ToString("D2")) 
            + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
    }

    DanceGroupWarPhase m_GuildBattleState;

    [SerializeField]
    Text m_Text;              //时间显示


}
