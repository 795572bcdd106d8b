/*
 * Plays two or three roles against one server: the client is driven through its screens by object
 * paths, while OtherPlayer clients send requests and Wait for the answers and notices the server
 * pushes. The helpers build on one another. MeetInAWaitRoom puts both roles in the player's new
 * wait room, Propose sends a proposal from there through the other's card and operate panel, and
 * AgreeToTheOthersProposal makes a couple the other way round, from the world window. Cases reach
 * into the server directly, through ItemBagHandlers.Give, CoupleHandlers.Of and the Couple's
 * State, to hand out items, make a couple married and check what was spent. Item 200401 is the one
 * a proposal or an oath change consumes.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;
using static WeddingTests;

/// <summary>
/// Couples: in a wait room another dancer's card opens the operate panel, whose proposal sends the
/// love letter; the other agrees and both are a couple, shown on the personal board's couple tab
/// with the proposal's oath and their messages, until the player breaks up.
/// </summary>
[Collection("ClientNet")]
public class CoupleTests
{
    /// <summary>
    /// The operate panel's instance name; paths under it carry no window prefix.
    /// </summary>
    private const string Panel = "m_OperatePanel(Clone)";
    /// <summary>
    /// The personal board instantiated under the world window; every couple-tab path here hangs
    /// below it.
    /// </summary>
    private const string Board = "UI_World/m_PersonalBoardControl(Clone)";

    [Fact]
    public void ProposeInAWaitRoomTheOtherAgreesAndTheBoardShowsTheCouple()
    {
        Serve(server =>
        {
            // EnterWorld returns the player's name, later matched against the proposal's sender
            // and the break-up message's sender.
            string name = EnterWorld("couple1", 0);
            using (OtherPlayer other = new OtherPlayer("couple2"))
            {
                // The player's server role, found by the client's own RoleId so items can be put
                // in its bag directly.
                GameServer.World.Role me = server.World.Roles[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId];
                // The other takes proposals only with ApplyForCouple on; without it the server
                // refuses, as UnwelcomeAndRefusedProposalsLeaveBothSingle shows.
                other.Send(new PlayerSettingReq { settingType = EPlayerSettingType.ApplyForCouple, isOpen = 1 });
                // One love letter for the proposal; its count falls to 0 once the proposal is
                // sent.
                GameServer.ItemBagHandlers.Give(me, EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200401, itemCount = 1 } });
                MeetInAWaitRoom(other);
                Propose(other);
                // The notice carries the proposer's name and id and the oath, all sent back
                // unchanged in the answer.
                PlayerApplyForCoupleNtf proposal = other.Wait<PlayerApplyForCoupleNtf>();
                Assert.Equal(name, proposal.applyPlayerName);
                Assert.Equal(0, GameServer.ItemBagHandlers.Count(me, 200401));

                // Agree answers the proposal with the id and oath taken from the notice.
                other.Send(new PlayerAnswerApplyForCoupleReq { answerType = EAnswerType.Agree, applyPlayerId = proposal.applyPlayerId, oath = proposal.oath });
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Couple_BecomeCoupleTip1", other.Name)), "both are a couple");
                // The tip alone doesn't prove the state, so the client's CoupleId and the lover
                // known to CoupleLogic are waited for as well.
                FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId != 0 && CoupleLogic.Instance.IsMyLover(other.RoleId), "the couple's attributes and info");

                // The personal board opens from the world's menu bar, so the player leaves the
                // wait room and then the lobby first.
                Click("UI_WaitRoom/BtnLeave");
                FramesUntil(() => Showing(EWndID.UI_DanceLobby), "back in the lobby");
                Click("UI_DanceLobby/BtnBack");
                FramesUntil(() => Showing(EWndID.UI_World), "back in the world");
                Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
                FramesUntil(() => ScreenConsole.Find(Board + "/m_CoupleInfoBtn") != null, "the personal board");
                Click(Board + "/m_CoupleInfoBtn");
                // The couple tab shows the lover's name and the oath the proposal carried.
                FramesUntil(() => ScreenShows(other.Name) && ScreenShows(proposal.oath), "the couple tab shows the lover and the oath");

                // A message goes through the board's input view; the board shows it and the lover
                // is sent it in PlayerUpdateCoupleInfoNtf.
                Click(Board + "/m_CoupleInfoView/m_AddMsgBtn");
                Write(Board + "/m_InputView/m_InputField", "see you tonight");
                Click(Board + "/m_InputView/BtnConfirm");
                FramesUntil(() => ScreenShows("see you tonight"), "the new message on the board");
                Assert.Contains(other.Wait<PlayerUpdateCoupleInfoNtf>().rsp.coupleMessage, m => m.Msg == "see you tonight");

                // Breaking up needs the tip box's Yes; the lover's notice carries a message whose
                // sender is the player.
                Click(Board + "/m_CoupleInfoView/m_BreakUpBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                Assert.Equal(name, other.Wait<PlayerBreakUpCoupleNtf>().coupleMessage.SenderName);
                // Once single, CoupleId is 0 and the board no longer has a break-up button.
                FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId == 0 && ScreenConsole.Find(Board + "/m_CoupleInfoView/m_BreakUpBtn") == null, "single again, the board's break-up gone");
            }
        });
    }

    /// <summary>The player makes a wait room, the other joins it.</summary>
    private static void MeetInAWaitRoom(OtherPlayer other)
    {
        Click("NewWorldMap/GameHall_1");
        FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
        // The player makes a room named Tango from the dance lobby and is taken to its wait room.
        Click("UI_DanceLobby/m_BtnCreate");
        Write("UI_DanceLobby/m_CreateRoomUI/m_RoomNameInput", "Tango");
        Click("UI_DanceLobby/m_CreateRoomUI/BtnOK");
        FramesUntil(() => Showing(EWndID.UI_WaitRoom), "the wait room");
        // The other joins the dance lobby scene, lists the first page of rooms and joins the only
        // one there; Single throws unless exactly one room is listed.
        other.Send(new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.DanceLobby });
        other.Wait<PlayerJoinSceneRsp>();
        other.Send(new SceneBriefInfoListReq { page = 1 });
        other.Send(new PlayerTryJoinSceneReq { sceneIndex = other.Wait<SceneBriefInfoListRsp>().listSceneInfo.Single().sceneIndex });
        // The other's body is on screen once an object with its name can be found.
        FramesUntil(() => ScreenConsole.Find(other.Name) != null, "the other's body in the room");
    }

    /// <summary>The other's body, its card and operate panel: the proposal box sends the proposal.</summary>
    private static void Propose(OtherPlayer other)
    {
        // The click on the other's body is repeated inside the condition, one more try each frame,
        // until the card window exists.
        FramesUntil(() => { Click(other.Name); return ScreenConsole.Find("UI_WaitRoom/m_PlayerInfoView") != null; }, "a click on the body shows its card");
        // Expanding the card opens the operate panel, whose notice button leads to the love box;
        // BtnExpress sends the proposal.
        Click("UI_WaitRoom/m_PlayerInfoView/m_CardItem/m_BtnExpand");
        FramesUntil(() => ScreenConsole.Find(Panel + "/m_GridLayoutGroup/m_NoticeBtn") != null, "the operate panel offers to propose");
        Click(Panel + "/m_GridLayoutGroup/m_NoticeBtn");
        Click("UI_Common/m_ExpressLoveControl/m_BtnGroupSendExpression/BtnExpress");
    }

    /// <summary>
    /// A proposal to a role that takes none is refused at once and keeps the love letter; one the other refuses
    /// spends it, tells the player and leaves both single.
    /// </summary>
    [Fact]
    public void UnwelcomeAndRefusedProposalsLeaveBothSingle()
    {
        Serve(server =>
        {
            EnterWorld("couple5", 0);
            using (OtherPlayer other = new OtherPlayer("couple6"))
            {
                // The player's server role, looked up to hand it the love letter directly.
                GameServer.World.Role me = server.World.Roles[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId];
                GameServer.ItemBagHandlers.Give(me, EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200401, itemCount = 1 } });
                MeetInAWaitRoom(other);
                Propose(other);
                // The other never turned on ApplyForCouple, so the proposal is refused at once and
                // the client shows this text.
                FramesUntil(() => ScreenShows("This player takes no proposals"), "the other takes no proposals");
                // The refused proposal leaves the love letter in the bag, and the other is sent no
                // proposal notice.
                Assert.Equal(1, GameServer.ItemBagHandlers.Count(me, 200401));
                Assert.DoesNotContain(other.Received, m => m is PlayerApplyForCoupleNtf);
                // The tip is dismissed so that the second proposal can start from the card again.
                Click("UI_Common/m_TipBox/m_OkButton");

                other.Send(new PlayerSettingReq { settingType = EPlayerSettingType.ApplyForCouple, isOpen = 1 });
                // Waiting for the setting's answer makes sure the server has it before the second
                // proposal is sent.
                other.Wait<PlayerSettingRsp>();
                Propose(other);
                PlayerApplyForCoupleNtf proposal = other.Wait<PlayerApplyForCoupleNtf>();
                // Refuse answers the proposal with its id and oath.
                other.Send(new PlayerAnswerApplyForCoupleReq { answerType = EAnswerType.Refuse, applyPlayerId = proposal.applyPlayerId, oath = proposal.oath });
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Couple_ExpressLoveFailTip")), "the refusal told");
                // The refused proposal still spends the love letter; the player's CoupleId stays 0
                // and the server keeps no Couple for the other.
                Assert.Equal(0, GameServer.ItemBagHandlers.Count(me, 200401));
                Assert.Equal(0UL, GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId);
                Assert.Null(GameServer.CoupleHandlers.Of(server.World.Roles[other.RoleId]));
            }
        });
    }

    /// <summary>
    /// The player takes proposals (its settings), the other proposes with a love letter and the player agrees in the
    /// proposal box: both are a couple.
    /// </summary>
    public static void AgreeToTheOthersProposal(GameServer.Server server, OtherPlayer other)
    {
        Click("UI_World/m_SetBtn");
        // The player turns on taking proposals in the settings window and waits until its local
        // settings data shows it.
        Click("UI_GameSetting/m_Setting/ApplyForCouple");
        FramesUntil(() => PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.ApplyForCouple), "proposals taken");
        Click("UI_GameSetting/m_CloseBtn");
        // The other is given the love letter its proposal needs, then proposes with the oath "be
        // mine", which the married case later reads back.
        GameServer.ItemBagHandlers.Give(server.World.Roles[other.RoleId], EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200401, itemCount = 1 } });
        other.Send(new PlayerApplyForCoupleReq { targerPlayerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, oath = "be mine" });
        // The proposal box's agree button appears; clicking it makes the other's request answer
        // Success.
        FramesUntil(() => ScreenConsole.Find("UI_Common/m_ExpressLoveControl/m_BtnGroupReciveExpression/BtnAgree") != null, "the proposal box");
        Click("UI_Common/m_ExpressLoveControl/m_BtnGroupReciveExpression/BtnAgree");
        Assert.Equal(Protocols.Error.ErrorID.Success, other.Wait<PlayerApplyForCoupleRsp>().errorCode);
        FramesUntil(() => CoupleLogic.Instance.IsMyLover(other.RoleId), "a couple");
    }

    /// <summary>
    /// A married couple's board: the player changes the oath for a love letter (the lover's board gets it); another
    /// role blesses the couple with roses; the player asks to divorce (the lover, who didn't ask, can't take it back,
    /// nor divorce at once without a yellow rose), takes it back, asks again and divorces at once with a yellow rose
    /// bought in the quick cart: both are single, the board the divorced one, whose messages and paged list begin with
    /// the divorce's line. The board's wish rows (personal and couple tabs) show the player's wish.
    /// </summary>
    [Fact]
    public void MarriedCoupleChangesTheOathIsBlessedAndDivorces()
    {
        Serve(server =>
        {
            EnterWorld("couple7", 0);
            using (OtherPlayer other = new OtherPlayer("couple8"))
            using (OtherPlayer guest = new OtherPlayer("couple9"))
            {
                GameServer.World.Role me = server.World.Roles[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId];
                // First a couple by proposal; then the server's Couple is made Married with
                // today's wedding, so the board offers the married actions.
                AgreeToTheOthersProposal(server, other);
                // married, as the wedding's ceremony leaves them (WeddingTests)
                GameServer.Couple couple = GameServer.CoupleHandlers.Of(me);
                couple.State = CoupleState.Married;
                couple.Wedded = System.DateTime.Now;
                // A love letter for the oath change, which spends it.
                GameServer.ItemBagHandlers.Give(me, EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200401, itemCount = 1 } });
                // A wish of duration 168 (7 × 24) is shown on the wish row as "7" followed by the
                // All_Day text.
                me.Part<GameServer.MallWishes>().Wishes[1] = new WishItem { wishId = 1, itemId = 100201, count = 1, duration = 168, needWishStar = 3 };
                Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
                FramesUntil(() => ScreenConsole.Find(Board + "/m_CoupleInfoBtn") != null && Shown(Board + "/m_PersonalInfoView/m_WishItemParent/m_WishItemPre(Clone)"), "the personal board, the wish on its wish row");
                Assert.Equal("7" + SystemTips.GetTipsContent("All_Day"), TextAt(Board + "/m_PersonalInfoView/m_WishItemParent/m_WishItemPre(Clone)/m_CountText"));
                Click(Board + "/m_CoupleInfoBtn");
                // Only with the married state does the couple tab show the oath edit button; the
                // wish also appears on the couple tab's row.
                FramesUntil(() => Shown(Board + "/m_CoupleInfoView/m_EditOathBtn") && Shown(Board + "/m_CoupleInfoView/m_ItemParent/m_WishItemPre(Clone)"), "a married couple's oath to edit, the wish on the wish row");

                Click(Board + "/m_CoupleInfoView/m_EditOathBtn");
                // The edit view opens holding the current oath, "be mine" from the proposal.
                Assert.Equal("be mine", TextAt(Board + "/m_ModifyOathView/m_OathText"));
                Write(Board + "/m_ModifyOathView/m_OathText", "forever and a day");
                Click(Board + "/m_ModifyOathView/BtnConfirm");
                FramesUntil(() => TextAt(Board + "/m_CoupleInfoView/m_OathMsgText") == "forever and a day", "the new oath on the board");
                // The lover is sent the new oath in an update notice, and the love letter is used
                // up.
                Assert.Equal("forever and a day", other.Wait<PlayerUpdateCoupleInfoNtf>(n => n.rsp.oath == "forever and a day").rsp.oath);
                Assert.Equal(0, GameServer.ItemBagHandlers.Count(me, 200401));

                // The guest role is given two roses, 200402, and blesses the couple with both: the
                // server answers a blessing value of 2 and the board shows "2".
                GameServer.ItemBagHandlers.Give(server.World.Roles[guest.RoleId], EItemActionSrc.Hock, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200402, itemCount = 2 } });
                guest.Send(new PlayerBlessForCoupleReq { coupleId = couple.Id, itemId = 200402, itemCount = 2 });
                Assert.Equal(2u, guest.Wait<PlayerBlessForCoupleRsp>().blessingValue);
                FramesUntil(() => TextAt(Board + "/m_CoupleInfoView/m_BlessingValueText") == "2", "the blessing on the couple's board");

                string breakUp = Board + "/m_CoupleInfoView/m_BreakUpBtn", countDown = Board + "/m_CoupleInfoView/m_DivorceCountDown";
                Click(breakUp);
                Click("UI_Common/m_TipBox/m_YesButton");
                // The lover is told of the divorce request with a countdown equal to
                // CoupleHandlers.DivorceSeconds.
                Assert.Equal(GameServer.CoupleHandlers.DivorceSeconds, other.Wait<PlayerBreakingUpMarryNtf>().countDown);
                FramesUntil(() => Shown(countDown) && Shown(Board + "/m_CoupleInfoView/m_BreakUpNowBtn"), "the divorce's countdown");
                // The lover didn't ask for the divorce, so it can't take it back
                // (StateIsNotValid), and without a yellow rose it can't divorce at once
                // (ItemNotEnough).
                other.Send(new PlayerGoBackBreakUpMarryReq());
                Assert.Equal(Protocols.Error.ErrorID.StateIsNotValid, other.Wait<PlayerGoBackBreakUpMarryRsp>().errorCode);
                other.Send(new PlayerBreakUpMarryNowReq());
                Assert.Equal(Protocols.Error.ErrorID.ItemNotEnough, other.Wait<PlayerBreakUpMarryNowFailRsp>().errorCode);

                // During the countdown the break-up button takes the request back with no confirm
                // box; the lover gets the player's role id in a notice, and the couple is married
                // again.
                Click(breakUp);
                Assert.Equal(me.RoleId, other.Wait<PlayerGoBackBreakUpMarryNtf>().gobackMarrayPlayerId);
                FramesUntil(() => !Shown(countDown) && couple.State == CoupleState.Married, "the divorce taken back");

                // Received is cleared so that the next Wait can't take the first request's notice
                // for the second one.
                other.Received.Clear();
                Click(breakUp);
                Click("UI_Common/m_TipBox/m_YesButton");
                other.Wait<PlayerBreakingUpMarryNtf>();
                FramesUntil(() => Shown(Board + "/m_CoupleInfoView/m_BreakUpNowBtn"), "divorcing again");
                // With no yellow rose, 200403, the immediate divorce opens the quick cart instead.
                Click(Board + "/m_CoupleInfoView/m_BreakUpNowBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                FramesUntil(() => Showing(EWndID.UI_ShoppingCart), "the quick cart offers a yellow rose");
                Click("UI_ShoppingCart/m_PayBtn");
                // The bought rose is in the client's bag and the purchase's tip shows; the divorce
                // is then asked for again.
                FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200403) == 1 && Shown("UI_Common/m_TipBox/m_OkButton"), "a yellow rose bought");
                Click("UI_Common/m_TipBox/m_OkButton");
                Click(Board + "/m_CoupleInfoView/m_BreakUpNowBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                // The lover is sent the divorce as a BreakUpMarry couple message.
                Assert.Equal(CoupleMsgType.BreakUpMarry, (CoupleMsgType)other.Wait<PlayerBreakUpMarryNtf>().ntf.coupleMessage.MsgType);
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Couple_RingDisappear")) && GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId == 0, "divorced: single again");
                // After the divorce the board has no break-up actions, no countdown and an empty
                // female name text.
                FramesUntil(() => !Shown(Board + "/m_CoupleInfoView/m_BreakUpNowBtn") && !Shown(countDown) && TextAt(Board + "/m_CoupleInfoView/m_FemaleNameText") == "", "the divorced board: no lover, no action");
                // the divorce's line, on the board and in the paged list (its colour tags dropped)
                string divorce = "[" + me.Name + "&" + other.Name + "]";
                // The divorce's line reads "[" plus the player's name, "&", the lover's name and
                // "]", and is the first message on the board.
                Assert.Equal(divorce, TextAt(Board + "/m_CoupleInfoView/m_MessageList/MsgItem1/m_MsgText"));
                Click(Board + "/m_CoupleInfoView/m_MoreMsgBtn");
                FramesUntil(() => Shown(Board + "/m_CoupleInfoView/m_moreMsgView/m_MessageList/MoreMessageItem0"), "the paged messages");
                // The paged list's text carries colour tags; the regex drops every tag before
                // comparing.
                Assert.Equal(divorce, System.Text.RegularExpressions.Regex.Replace(TextAt(Board + "/m_CoupleInfoView/m_moreMsgView/m_MessageList/MoreMessageItem0/m_MsgText"), "<[^>]+>", ""));
                // The yellow rose is spent, and the server keeps no Couple for the former lover.
                Assert.Equal(0, GameServer.ItemBagHandlers.Count(me, 200403));
                Assert.Null(GameServer.CoupleHandlers.Of(server.World.Roles[other.RoleId]));
            }
        });
    }

    /// <summary>
    /// The invite view instantiated in the common window; its m_Invite, m_Success, m_Greeting and
    /// m_BeInvite parts are reached below it.
    /// </summary>
    private const string Invite = "UI_Common/m_LoveInviteControl/m_ObjView/m_Parent/m_InviteViewPrefab(Clone)";
    private const string Date = "UI_CoupleDate";

    /// <summary>
    /// The couple date: the lover's proposal agreed to in the proposal box, the date's couple button invites the
    /// lover, who accepts; dating, the player picks a suit, greets the lover, claims the greeting quest's love value
    /// and exchanges it for a rose.
    /// </summary>
    [Fact]
    public void AgreeToAProposalThenDateGreetClaimAndExchange()
    {
        Serve(server =>
        {
            EnterWorld("couple3", 0);
            using (OtherPlayer other = new OtherPlayer("couple4"))
            {
                AgreeToTheOthersProposal(server, other);
                // Dating needs a couple known to the date logic, so HasCouple is waited for before
                // the button is used.
                FramesUntil(() => CoupleDateLogic.Instance.HasCouple(), "a couple to date");

                Click("UI_World/m_TopRightUI/m_CoupleDateBtn");
                FramesUntil(() => Showing(EWndID.UI_CoupleDate), "the couple date");
                // The couple button opens the invite view, and BtnSend sends the lover an
                // invitation, which the lover accepts with the notice's roleId.
                Click(Date + "/m_CoupleIdentifyView/m_CoupleBtn");
                Click(Invite + "/m_Invite/BtnSend");
                OtherPlayerInviteDateNtf invitation = other.Wait<OtherPlayerInviteDateNtf>();
                other.Send(new PlayerAcceptDateInvitationReq { roleId = invitation.roleId });
                FramesUntil(() => ScreenConsole.Find(Invite + "/m_Success/BtnOk") != null, "the date begins");
                Click(Invite + "/m_Success/BtnOk");
                Click(Date + "/m_CoupleIdentifyView/m_CoupleBtn");
                FramesUntil(() => ScreenConsole.Find(Date + "/m_SelectClothView") != null, "the suits to pick");
                // Picking the listed suit and confirming tells the lover suit 1.
                Click(Date + "/m_SelectClothView/m_ItemContainer/m_SelectClothItemPrefab(Clone)/m_SelectBtn");
                Click(Date + "/m_SelectClothView/m_SelectClothBtn");
                Assert.Equal(1, other.Wait<PlayerDateSuitSelectedNtf>().suitId);
                FramesUntil(() => ScreenConsole.Find(Date + "/m_MainView/m_CoupleTaskView/m_GreetingBtn") != null, "the quests after the suit");

                // The greeting button opens the greeting view; sending it reaches the lover with
                // the player's name as sender.
                Click(Date + "/m_MainView/m_CoupleTaskView/m_GreetingBtn");
                Click(Invite + "/m_Greeting/BtnSend");
                Assert.Equal(GamePlayer.MainPlayer.PlayerAttr.AttrData.Name, other.Wait<PlayerLoveGreetingNtf>().senderName);
                // The greeting counts once nLeftGreetingTimes reads 2.
                FramesUntil(() => ActivityLogic.Instance.GetActivityData().LoveDateData.nLeftGreetingTimes == 2, "the greeting answered (the suits' tab again)");
                // The toggle at index 1 switches to the quests, where the greeting quest's row can
                // be claimed.
                Enter("toggle " + Date + "/m_MainView/m_Toggles[1]");
                string quest = Date + "/m_MainView/m_CoupleTaskView/m_ItemContainer/m_CoupleTaskItemPrefab(Clone)#2";
                FramesUntil(() => ScreenConsole.Find(quest + "/m_GetBtn") != null, "the greeting quest done");
                Click(quest + "/m_GetBtn");
                // Claiming the greeting quest brings the player's love value to 30.
                FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.LoveValue == 30, "the quest's love value");
                Click(Date + "/m_MainView/BtnQuit");
                FramesUntil(() => Showing(EWndID.UI_World), "back in the world");

                Click("UI_World/m_TopRightUI/m_CoupleDateBtn");
                Click(Date + "/m_CoupleIdentifyView/BtnExchange");
                string rose = Date + "/m_CoupleExchangeView/m_ItemContainer/m_Prefab(Clone)";
                Click(rose);
                Click(rose + "/m_ButtonGroup/BtnExchange");
                Click("UI_Common/m_TipBox/m_YesButton");
                // The rose costs 20 of the 30 love value: 30 - 20 = 10 are left, with one rose,
                // 200402, in the bag.
                FramesUntil(() => ItemBagLogic.Instance.GetItemCount(200402) == 1 && GamePlayer.MainPlayer.PlayerAttr.AttrData.LoveValue == 10, "the rose for 20 love value");
            }
        });
    }

    /// <summary>
    /// A single player's date: the other invites and the player accepts. The board's couple tab shows the two as a
    /// couple for the day, with no wedding date and the in-love break-up button, which ends the date.
    /// </summary>
    [Fact]
    public void TheBoardsBreakUpButtonEndsADate()
    {
        Serve(server =>
        {
            EnterWorld("couple11", 0);
            using (OtherPlayer other = new OtherPlayer("couple12"))
            {
                // The player is single; the other invites it with an empty message.
                other.Send(new PlayerInviteDateReq { loverId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, word = string.Empty });
                FramesUntil(() => ScreenConsole.Find(Invite + "/m_BeInvite/BtnAccept") != null, "the invitation");
                Click(Invite + "/m_BeInvite/BtnAccept");
                FramesUntil(() => ActivityLogic.Instance.GetActivityData().LoveDateData.lover != null, "the date");
                Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
                FramesUntil(() => ScreenConsole.Find(Board + "/m_CoupleInfoBtn") != null, "the personal board");
                Click(Board + "/m_CoupleInfoBtn");
                // The couple tab's start date is today's date as yyyy-MM-dd.
                FramesUntil(() => Shown(Board + "/m_CoupleInfoView") && TextAt(Board + "/m_CoupleInfoView/m_StartDateText") == System.DateTime.Today.ToString("yyyy-MM-dd"), "the couple for the day");
                // A date has no wedding date row, and its break-up button carries the in-love
                // text.
                Assert.False(Shown(Board + "/m_CoupleInfoView/m_WeddingDateRow"));
                Assert.True(Shown(Board + "/m_CoupleInfoView/m_BreakUpBtn"));
                Assert.Equal(SystemTips.GetTipsContent("PersonalBoard_BreakUpText_InLove"), TextAt(Board + "/m_CoupleInfoView/m_BreakUpBtn/m_BreakUpBtnText"));
                Click(Board + "/m_CoupleInfoView/m_BreakUpBtn");
                Click("UI_Common/m_TipBox/m_YesButton");
                // Confirming the break-up ends the date, and the other is sent
                // PlayerLoveDateDismissNtf.
                other.Wait<PlayerLoveDateDismissNtf>();
            }
        });
    }

    /// <summary>
    /// The lover breaks up while the player's board shows its personal tab, the couple tab not shown: the board takes
    /// the notice without an error.
    /// </summary>
    [Fact]
    public void TheLoverBreaksUpWhileTheBoardShowsThePersonalTab()
    {
        Serve(server =>
        {
            EnterWorld("couple9", 0);
            using (OtherPlayer other = new OtherPlayer("couple10"))
            {
                AgreeToTheOthersProposal(server, other);
                Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
                FramesUntil(() => ScreenConsole.Find(Board + "/m_CoupleInfoBtn") != null, "the personal board");
                // Logged runs the block and returns what was logged as errors or exceptions; the
                // break-up arrives while only the personal tab is built.
                List<string> errors = Logged(() =>
                {
                    other.Send(new PlayerBreakUpCoupleReq());
                    FramesUntil(() => CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleState == CoupleState.BrokeUp, "broken up");
                }, LogType.Error, LogType.Exception);
                // The state reaching BrokeUp with nothing logged shows the board took the notice
                // without its couple tab.
                Assert.Empty(errors);
            }
        });
    }
}
