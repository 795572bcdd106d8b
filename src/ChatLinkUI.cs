/*
 * Shows one clickable chat link and reacts when it is clicked. RefreshData stores the link and
 * displays the part of ShowText before the first '|'. OnLink branches on the link type and may
 * send a dance group entry request. It then starts a coroutine that waits for MyDanceGroupData to
 * report membership before it sends the follow-up request or event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChatLinkUI : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private Image m_UnderlineImg;

    private ChatLinkData m_ChatLinkData;

    public ChatLinkUI()
    {
    }

    public void RefreshData(ChatLinkData data)
    {
        m_ChatLinkData = data;
        // ShowText must not be null. If it contains no '|', the whole string is shown.
        string[] arr = data.ShowText.Split('|');
        m_Text.text = arr[0];
    }

    public void OnLink(BaseEventData data)
    {
        // Other link types only reach the log at the end.
        if (m_ChatLinkData.Type == EChatLinkType.DanceGroupCallOn)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
            {
                Protocols.EnterRoleDanceGroupReq req = new Protocols.EnterRoleDanceGroupReq();
                req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                ClientNet.SendMessage(req);

                // The coroutine runs on GameMain.maingame, not on this component, so it keeps
                // running if this link is disabled or destroyed. It polls once per frame until
                // m_IsInDanceGroup becomes true.
                GameMain.maingame.StartCoroutine(OnLoadDGMisson());
            }
        }
        else if(m_ChatLinkData.Type == EChatLinkType.UgreGuildLeader)
        {            
            // The checks run in order: already enrolled during Enroll, then any phase past Invite,
            // then not yet in the group. The > test relies on the numeric order of
            // DanceGroupWarPhase.
            if(GuildBattleLogic.Instance.State == Protocols.DanceGroupWarPhase.Enroll && GuildBattleLogic.Instance.IsEnroll)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("War_EnrolledAlready"), false);
            }
            else if(GuildBattleLogic.Instance.State > Protocols.DanceGroupWarPhase.Invite)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("War_EnrollClosed"), false);
            }
            else if (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
            {
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                {
                    Protocols.EnterRoleDanceGroupReq req = new Protocols.EnterRoleDanceGroupReq();
                    req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                    ClientNet.SendMessage(req);

                    GameMain.maingame.StartCoroutine(OnLoadGuildActivity());
                }
            }
            else
            {
                EventManager.BroadcastL2UEvent("U2U_DanceGroup_OpenGBBoxAfterActivityBox", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        GlobalFunc.Log(m_ChatLinkData.ShowText);
    }

    public void RemoveEventTrigger()
    {
        var eventTrigger = GetComponent<EventTrigger>();
        if (eventTrigger != null)
        {
            Destroy(eventTrigger);
        }
    }

    public void SetLinkColor(Color color)
    {
        m_Text.color = color;
        m_UnderlineImg.color = color;
    }

    private IEnumerator OnLoadDGMisson()
    {
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            yield return null;
        }

        Protocols.GetDGActivityMissionInfoReq msg = new Protocols.GetDGActivityMissionInfoReq();
        msg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(msg);
    }

    private IEnumerator OnLoadGuildActivity()
    {
        while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
        {
            yield return null;
        }

        EventManager.BroadcastL2UEvent("U2U_DanceGroup_OpenGBBoxAfterActivityBox", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public float PreferredWidth()
    {
        return m_Text.preferredWidth;
    }
}
