/*
 * Drives the client through its own UI against the server handed over by Serve, and checks each
 * change on both sides: the server's role record (Attrs, Name, parts, bag) and the client's
 * PlayerAttrData. Each test enters the world under an account name, then acts by clicking scene
 * paths and writing text. It waits with FramesUntil until the screen or the server has caught up,
 * and only then asserts. Record is called before the action it watches, so its list collects the
 * requests of that id sent afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// Role info from the world: the personal board with the role's attributes and its changes, the
/// settings window's switches, the server lines; through the game's own code and the server
/// stand-in.
/// </summary>
[Collection("ClientNet")]
public class RoleInfoTests
{
    /// <summary>
    /// Every board path is built on this prefix, so a change to the board's place in the scene is
    /// made here once.
    /// </summary>
    private const string Board = "UI_World/m_PersonalBoardControl(Clone)/";

    [Fact]
    public void BoardShowsTheRoleKeepsItsSignatureAndASettingSwitchesOffAndOn()
    {
        Serve(server =>
        {
            string name = EnterWorld("dancer11");
            // Single also asserts that the entered role is the only one on the server.
            GameServer.World.Role role = server.World.Roles.Values.Single();
            // Recorded before the popularity click, so the Assert.Empty further down shows that
            // clicking it on one's own board sends no request, only the tip.
            List<ProtoBody> popularity = Record(ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_REQ);

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenShows(name) && ScreenConsoleHas(Board + "m_PersonalInfoView/m_PlayerNameText"), "the board opens");
            Assert.Equal(name, TextAt(Board + "m_PersonalInfoView/m_PlayerNameText"));
            Write(Board + "m_PersonalInfoView/m_SignatureText", "Dancing all night");
            // Waits on the server's Attrs["Sign"], so the signature is known to be kept before the
            // board is closed and reopened.
            FramesUntil(() => "Dancing all night".Equals(role.Attrs["Sign"]), "the stand-in keeps the signature");

            Click(Board + "m_PersonalInfoView/m_PopularityBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("PersonalBoard_CannotAddPopularityToSelf")), "no popularity for oneself");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click(Board + "m_CloseBtn");
            // The board is reopened through the face item, a second way into the same board, and
            // must still show the signature.
            Click("UI_World/m_BrifeInfoUI/m_FaceItem");
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_SignatureText") && TextAt(Board + "m_PersonalInfoView/m_SignatureText") == "Dancing all night", "the board shows the kept signature");
            Assert.Empty(popularity);
            Click(Board + "m_CloseBtn");

            Click("UI_World/m_SetBtn");
            FramesUntil(() => Showing(EWndID.UI_GameSetting), "the settings window");
            SettingsSwitchItem sound = At("UI_GameSetting/m_Setting/GameSound").GetComponent<SettingsSwitchItem>();
            Assert.True(sound.IsOn);
            // The knob's anchored x is 30 with the switch on and -30 with it off, as the checks
            // after each click expect.
            Assert.Equal(30, Knob().x);
            Click("UI_GameSetting/m_Setting/GameSound");
            FramesUntil(() => !sound.IsOn, "the sound switch turns off");
            // The server's RoleSettings part stores the switch as 0 for off and 1 for on, indexed
            // by the setting type's byte value.
            Assert.Equal(0, role.Part<GameServer.RoleSettings>().Switches[(byte)EPlayerSettingType.GameSound]);
            Assert.Equal(-30, Knob().x);

            // logged in again, the window shows the kept switch
            StartAtLocalServer();
            Write("UI_Login/m_InputAccount", "dancer11");
            Write("UI_Login/m_InputPassword", "abc123");
            Click("UI_Login/m_LoginUI/BtnLogin");
            // The activity center opens first after login and is closed before the settings button
            // is clicked.
            FramesUntil(() => Showing(EWndID.UI_ActivityCenter), "the world again");
            Click("UI_ActivityCenter/m_ActivityContent/m_CloseBtn");
            Click("UI_World/m_SetBtn");
            FramesUntil(() => Showing(EWndID.UI_GameSetting), "the settings window again");
            // Looked up again after the new login, so the asserts read the switch the window shows
            // now and not the earlier reference.
            sound = At("UI_GameSetting/m_Setting/GameSound").GetComponent<SettingsSwitchItem>();
            Assert.False(sound.IsOn);
            Assert.Equal(-30, Knob().x);
            Click("UI_GameSetting/m_Setting/GameSound");
            FramesUntil(() => sound.IsOn, "and on again");
            Assert.Equal(1, role.Part<GameServer.RoleSettings>().Switches[(byte)EPlayerSettingType.GameSound]);
            Assert.Equal(30, Knob().x);
        });
    }

    // the sound switch's knob: right when on, left when off
    private static Vector2 Knob()
    {
        return At("UI_GameSetting/m_Setting/GameSound/m_CheckmarkRect").GetComponent<RectTransform>().anchoredPosition;
    }

    [Fact]
    public void LineListSwitchesTheRoleToTheChosenLine()
    {
        Serve(server =>
        {
            EnterWorld("dancer12");
            Click("UI_World/m_BrifeInfoUI/m_TxtLineName");
            FramesUntil(() => ScreenShows("Line 3"), "the line list");

            Click("UI_World/m_LineCtrl/m_LineItemParent/m_PreLineItem(Clone)#2");
            FramesUntil(() => TextAt("UI_World/m_BrifeInfoUI/m_TxtLineName") == "Line 2", "the role's line follows the switch");
            // Both the server's Attrs["LineId"] and the client's CurLineId must follow the choice,
            // not only the label on screen.
            Assert.Equal(2, server.World.Roles.Values.Single().Attrs["LineId"]);
            Assert.Equal(2, GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId);
        });
    }

    [Fact]
    public void RenameRefusesAnEmptyAndATakenNameAndTakesANewOne()
    {
        Serve(server =>
        {
            string name = EnterWorld("dancer13");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            // A second role named Taken is added at the server, so the name check there finds that
            // name in use.
            server.World.Roles.Add(1, new GameServer.World.Role { RoleId = 1, Name = "Taken" });
            // Recorded before any confirm: the empty name must never be sent, so only the taken
            // name and the new one make up the two requests asserted at the end.
            List<ProtoBody> changes = Record(ProtoID.CMD_PLAYER_CHANGE_ATTR_REQ);
            // Exactly one rename item is given; the check at the end expects none left after both
            // the refused and the accepted rename.
            GiveItem(role, ServerSetting.ItemSetting.renameItemId, 1);

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_ChangeNameBtn"), "the board opens");
            Click(Board + "m_PersonalInfoView/m_ChangeNameBtn");
            Write(Board + "m_ModifyNameView/m_NewText", string.Empty);
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            // The tip is checked with no frames waited, so the client refuses the empty name
            // itself, before anything is sent.
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Greate_RoleNameCantNull")), "the empty name's tip");
            Click("UI_Common/m_TipBox/m_OkButton");

            Write(Board + "m_ModifyNameView/m_NewText", "Taken");
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            // Yes answers the confirm box that the confirm button opens.
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("RoleNameExist")), "a taken name is refused");
            // After the refusal, both the server role and the client data still hold the name from
            // EnterWorld.
            Assert.Equal(name, role.Name);
            Assert.Equal(name, GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            Click("UI_Common/m_TipBox/m_OkButton");

            Click(Board + "m_PersonalInfoView/m_ChangeNameBtn");
            Write(Board + "m_ModifyNameView/m_NewText", "Renamed");
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => TextAt(Board + "m_PersonalInfoView/m_PlayerNameText") == "Renamed", "the board shows the new name");
            Assert.Equal("Renamed", role.Name);
            Assert.Equal(2, changes.Count);
            Assert.Equal(0, GameServer.ItemBagHandlers.Count(role, ServerSetting.ItemSetting.renameItemId));
        });
    }

    [Fact]
    public void PopularityForAnotherRoleAddsTheTicketsToItsCountAndItsBoardAsksFriendship()
    {
        Serve(server =>
        {
            EnterWorld("dancer14");
            GameServer.World.Role other = new GameServer.World.Role { RoleId = 1, Name = "Other" };
            // The other role has no connection, which is how the client's own role is told apart
            // from it further down.
            server.World.Roles.Add(1, other);

            // another role's board opens through the same request as one's own (as the friends' lists send it)
            ClientNet.SendMessage(new GetPlayerAttrReq { playerId = 1 });
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_PopularityBtn") && TextAt(Board + "m_PersonalInfoView/m_PlayerNameText") == "Other", "the other role's board");
            // without a ticket the button offers the quick cart, which sells five
            Click(Board + "m_PersonalInfoView/m_PopularityBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            FramesUntil(() => ScreenShows("Popularity Ticket") && ScreenConsoleHas("UI_ShoppingCart/m_PayBtn"), "the ticket in the quick cart");
            // Toggles the cart item's second buy type before paying; the wait below expects five
            // tickets in the bag.
            Enter("toggle UI_ShoppingCart/m_StoreCartItemGroup/m_CartItemParent/m_PreCartItem(Clone)/m_ToggleBuyType[1]");
            Click("UI_ShoppingCart/m_PayBtn");
            // Waits for both the bag count and the purchase tip, so the OK click lands on that
            // tip.
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(ServerSetting.ItemSetting.popularityItemId) == 5 && ScreenConsoleHas("UI_Common/m_TipBox/m_OkButton"), "five tickets bought");
            Click("UI_Common/m_TipBox/m_OkButton");
            Click(Board + "m_PersonalInfoView/m_PopularityBtn");
            // One press of increase, then confirm: with five bought, the other role's popularity
            // becomes 2 and 3 tickets are left.
            Click(Board + "m_UseItemPreb(Clone)/m_IncreaseBtn");
            Click(Board + "m_UseItemPreb(Clone)/m_ConfirmBtn");
            FramesUntil(() => TextAt(Board + "m_PersonalInfoView/m_PopularityValueText") == "2", "the board shows the new popularity");
            Assert.Equal(2, other.Attrs["Popularity"]);
            // The only role with a connection is the client's own; 5 bought minus 2 given leaves
            // 3.
            Assert.Equal(3, GameServer.ItemBagHandlers.Count(server.World.Roles.Values.First(r => r.Conn != null), ServerSetting.ItemSetting.popularityItemId));

            // the board's add friend asks the stranger for friendship
            List<ProtoBody> applications = Record(ProtoID.CMD_APPLY_ADD_FRIEND_REQ);
            Click(Board + "m_PersonalInfoView/m_AddFriendBtn");
            Click("UI_Common/m_ApplyFriendTipsBox/BtnOk");
            FramesUntil(() => applications.Count == 1, "the application sent");
            // The application targets role id 1, the other role added above.
            Assert.Equal(1UL, ((ApplyAddFriendReq)applications[0]).targetPlayerId);
        });
    }

    /// <summary>
    /// A match that brings the role's exp to the next level's (level 2 takes 20) raises its level: the award box shows the
    /// level's reward and what the level opens, the reward is given once, the close reaches the stand-in; "Rising Star"
    /// counts the level reached and the board shows the exp in the new level.
    /// </summary>
    [Fact]
    public void EnoughExpFromAMatchRaisesTheLevelAndTheAwardBoxGivesItsReward()
    {
        Serve(server =>
        {
            EnterWorld("dancer14");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> closed = Record(ProtoID.CMD_PLAYER_ATTR_LEVEL_UP_REWARD_CLOSE_UI_REQ);
            // Set at the server before the match: with level 2 at 20, the board later expects 25 -
            // 20 = 5 toward the next level's 40.
            role.Attrs["Exp"] = 25L;
            QuestTests.DanceMatches(1);

            const string Box = "UI_Common/m_UpgradeAwardsBox/m_ViewObject/";
            PlayerAttrData attrs = GamePlayer.MainPlayer.PlayerAttr.AttrData;
            // Waits for both the box and the reward in the client's data, CurrencyG 200 and
            // LevelUpRewardLevel 2.
            FramesUntil(() => ScreenConsoleHas(Box + "m_CloseBtn") && attrs.CurrencyG == 200 && attrs.LevelUpRewardLevel == 2, "the award box, its reward given");
            Assert.Equal("2", TextAt(Box + "m_UpgradeStageBox/m_LevelText"));
            Assert.Equal("Friends", TextAt(Box + "m_UpgradeStageBox/m_Elems[0]/m_Title"));
            // The second item clone's count text reads X200, the same 200 that CurrencyG reaches.
            Assert.Equal("X200", TextAt(Box + "m_MainUI/m_ItemGroup/m_ItemPrefab(Clone)#2/m_CountText"));
            Click(Box + "m_CloseBtn");
            FramesUntil(() => closed.Count == 1, "the close reaches the stand-in");
            // One more frame after the close, so a box or tip shown again would already be on
            // screen for the check below.
            Frames(1);
            Assert.False(ScreenConsoleHas(Box + "m_CloseBtn") || ScreenConsoleHas("UI_Common/m_TipBox/m_OkButton"), "the reward is not asked for again");
            // Achievement 10201 in the Person catalog counts the new level, 2.
            Assert.Equal(2, AchievementLogic.Instance.GetItemsByAchievementCatalog(AchievementCatalog.Person).Single(a => a.Id == 10201).count);

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_ExpText"), "the board opens");
            Assert.Equal("2", TextAt(Board + "m_PersonalInfoView/m_LevelText"));
            Assert.Equal("5 / 40", TextAt(Board + "m_PersonalInfoView/m_ExpText"));
        });
    }

    // The role gets the items in its bag at the server, as a reward would give them.
    private static void GiveItem(GameServer.World.Role role, int itemId, int count)
    {
        GameServer.ItemBagHandlers.Give(role, EItemActionSrc.None, new System.Collections.Generic.List<ItemAddInfo> { new ItemAddInfo { itemId = itemId, itemCount = count } });
        // Waits until the client's bag holds the item, so the clicks that follow can see it.
        FramesUntil(() => ItemBagLogic.Instance.GetItem(itemId) != null, "the item in the bag");
    }

    private static bool ScreenConsoleHas(string path)
    {
        // True once ScreenConsole finds an object at the path; FramesUntil conditions use it to
        // wait for a view to appear.
        return UnityEngine.ScreenConsole.Find(path) != null;
    }
}
