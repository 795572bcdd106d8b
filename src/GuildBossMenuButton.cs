/*
 * Shows the guild boss entry button for the current phase and opens the activity when clicked.
 * Setting GuildBossState picks the label and the visibility. For the challenge and award phases
 * the top button adds a countdown that is computed only at that moment, so it changes only when
 * the state is set again. Clicks are refused when the system switch is off, and in the None phase
 * players without a dance group are sent to the guild lobby.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

//菜单按钮
public class GuildBossMenuButton : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private bool m_IsTopBtn;

    [SerializeField]
    private Image m_Img;

    private GuildBossPhase m_GuildBossState;

    public GuildBossPhase GuildBossState
    {
        get { return m_GuildBossState; }
        set
        {
            // Any phase not listed hides the button; the value is stored after the switch in every
            // case.
            switch (value)
            {
                //仙盟BOSS尚未开放（因为玩家暂无仙盟）
                case GuildBossPhase.None:
                    m_Text.text = SystemTips.GetTipsContent("GuildBoss_NotOpen");
                    SetViewVisible(true);
                    break;

                case GuildBossPhase.SelectBoss://选BOSS阶段
                    m_Text.text = SystemTips.GetTipsContent("GuildBoss_SelectPeriod");
                    SetViewVisible(true);
                    break;

                case GuildBossPhase.Scount://准备阶段
                    m_Text.text = SystemTips.GetTipsContent("GuildBoss_PreparePeriod");
                    SetViewVisible(true);
                    break;

                case GuildBossPhase.Start://挑战阶段
                    if (m_IsTopBtn)
                    {
                        // Seconds left until StartEndTime by server time, truncated and floored at
                        // 0, so a phase that has ended shows 00:00:00.
                        m_Text.text = SystemTips.GetTipsContent("GuildBoss_ChallengePeriod") +
                                      FormatTime(Mathf.Max((int)GuildBossLogic.Instance.GuildBossPhaseNtf.StartEndTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
                    }
                    else
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBoss_ChallengePeriod");
                    }
                    SetViewVisible(true);
                    break;

                case GuildBossPhase.Idle://奖励阶段
                    if (m_IsTopBtn)
                    {
                        // The same countdown, measured toward IdleEndTime.
                        m_Text.text = SystemTips.GetTipsContent("GuildBoss_AwardPeriod") +
                                      FormatTime(Mathf.Max((int)GuildBossLogic.Instance.GuildBossPhaseNtf.IdleEndTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds, 0));
                    }
                    else
                    {
                        m_Text.text = SystemTips.GetTipsContent("GuildBoss_AwardPeriod");
                    }

                    SetViewVisible(true);
                    break;

                default:
                    SetViewVisible(false);
                    break;
            }

            m_GuildBossState = value;
        }
    }

    //打开地图
    public void OnClick()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.GuildBoss))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }

        //挑战战斗未开始时点击按钮
        if (GuildBossState == GuildBossPhase.None)
        {
            // Without a dance group, the OK box leads to the guild lobby with the world window as
            // return. With a dance group, None means this week's activity was missed.
            if (!GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBattle_NoGuildTip"), string.Empty),
                    ()=> { UIManager.ShowUISync(EWndID.UI_GuildLobby, null, EWndID.UI_World); });
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("GuildBoss_MissThisWeekActivity"));
            }
        }
        else
        {
            // Every other phase only broadcasts the open event; opening the map is left to
            // whatever listens for it.
            EventManager.BroadcastU2UEvent(U2UGameEvent.U2U_GuildBoss_OpenGBUI);
        }
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    private string FormatTime(int time)
    {
        int h = 0;
        int mi = 0;
        int s;
        // Splits seconds into h:m:s. For 3725, s = 5 and mi = 62, which becomes h = 1 and mi = 2,
        // giving "01:02:05"; 45 gives "00:00:45".
        if (time >= 60)
        {
            s = time % 60;
            mi = time / 60;

            if (mi >= 60)
            {
                h = mi / 60;
                mi = mi % 60;
            }
        }
        else
        {
            s = time;
        }

        // Hours of 10 or more print without D2, which gives the same digits, so 36000 gives
        // "10:00:00".
        return (h >= 10 ? h.ToString() : h.ToString("D2")) + ":" + mi.ToString("D2") + ":" + s.ToString("D2");
    }
}
