using System.Collections.Generic;
using System.Linq;
using Protocols;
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
    private const string Board = "UI_World/m_PersonalBoardControl(Clone)/";

    private static string TextAt(string path)
    {
        UnityEngine.GameObject go = At(path);
        return go.GetComponent<InputField>() is InputField field ? field.text : go.GetComponent<Text>().text;
    }

    [Fact]
    public void BoardShowsTheRoleKeepsItsSignatureAndASettingSwitchesOffAndOn()
    {
        Serve(server =>
        {
            string name = EnterWorld("dancer11");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> popularity = Record(ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_REQ);

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenShows(name) && ScreenConsoleHas(Board + "m_PersonalInfoView/m_PlayerNameText"), "the board opens");
            Assert.Equal(name, TextAt(Board + "m_PersonalInfoView/m_PlayerNameText"));
            Write(Board + "m_PersonalInfoView/m_SignatureText", "Dancing all night");
            FramesUntil(() => "Dancing all night".Equals(role.Attrs["Sign"]), "the stand-in keeps the signature");

            Click(Board + "m_PersonalInfoView/m_PopularityBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("PersonalBoard_CannotAddPopularityToSelf")), "no popularity for oneself");
            Click("UI_Common/m_TipBox/m_BoxArea/m_OkButton");
            Click(Board + "m_CloseBtn");
            Click("UI_World/m_BrifeInfoUI/m_FaceItem");
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_SignatureText") && TextAt(Board + "m_PersonalInfoView/m_SignatureText") == "Dancing all night", "the board shows the kept signature");
            Assert.Empty(popularity);
            Click(Board + "m_CloseBtn");

            Click("UI_World/m_SetBtn");
            FramesUntil(() => Showing(EWndID.UI_GameSetting), "the settings window");
            SettingsSwitchItem sound = At("UI_GameSetting/m_Setting/GameSound").GetComponent<SettingsSwitchItem>();
            Assert.True(sound.IsOn);
            Click("UI_GameSetting/m_Setting/GameSound");
            FramesUntil(() => !sound.IsOn, "the sound switch turns off");
            Assert.Equal(0, role.Part<GameServer.RoleSettings>().Switches[(byte)EPlayerSettingType.GameSound]);
            Click("UI_GameSetting/m_Setting/GameSound");
            FramesUntil(() => sound.IsOn, "and on again");
            Assert.Equal(1, role.Part<GameServer.RoleSettings>().Switches[(byte)EPlayerSettingType.GameSound]);
        });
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
            server.World.Roles.Add(1, new GameServer.World.Role { RoleId = 1, Name = "Taken" });
            List<ProtoBody> changes = Record(ProtoID.CMD_PLAYER_CHANGE_ATTR_REQ);
            // the role gets a rename card, as the bag hears of an item
            ItemUpdateNtf card = new ItemUpdateNtf();
            card.updateData.Add(new GridItem { ItemId = ServerSetting.ItemSetting.renameItemId, Count = 1 });
            role.Conn.Send(card);
            FramesUntil(() => ItemBagLogic.Instance.GetItem(ServerSetting.ItemSetting.renameItemId) != null, "the card in the bag");

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenConsoleHas(Board + "m_PersonalInfoView/m_ChangeNameBtn"), "the board opens");
            Click(Board + "m_PersonalInfoView/m_ChangeNameBtn");
            Write(Board + "m_ModifyNameView/m_NewText", string.Empty);
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Greate_RoleNameCantNull")), "the empty name's tip");
            Click("UI_Common/m_TipBox/m_BoxArea/m_OkButton");

            Write(Board + "m_ModifyNameView/m_NewText", "Taken");
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_BoxArea/m_YesButton");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("RoleNameExist")), "a taken name is refused");
            Assert.Equal(name, role.Name);
            Assert.Equal(name, GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            Click("UI_Common/m_TipBox/m_BoxArea/m_OkButton");

            Click(Board + "m_PersonalInfoView/m_ChangeNameBtn");
            Write(Board + "m_ModifyNameView/m_NewText", "Renamed");
            Click(Board + "m_ModifyNameView/m_ConfirmBtn");
            Click("UI_Common/m_TipBox/m_BoxArea/m_YesButton");
            FramesUntil(() => TextAt(Board + "m_PersonalInfoView/m_PlayerNameText") == "Renamed", "the board shows the new name");
            Assert.Equal("Renamed", role.Name);
            Assert.Equal(2, changes.Count);
        });
    }

    private static bool ScreenConsoleHas(string path)
    {
        return UnityEngine.ScreenConsole.Find(path) != null;
    }
}
