/*
 * Drives the wardrobe features through the client's own UI while the in-process game server runs.
 * Each test enters the world with its own account inside Serve, clicks UI paths and waits with
 * FramesUntil on client state. It then checks both the client's logic singletons and the matching
 * server role part: Wardrobe, ItemBag or ShowOff. Record taps one request ID, so a test can prove
 * a refused action sent nothing. OpenCollocations is the shared way into the bag's collocation
 * tab.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using Xunit;
using static GameDriver;

/// <summary>
/// The wardrobe through the game's own code: a collocation saved, renamed and tried on in the bag,
/// the rename's mistakes, the cloth manager's modify and a cloth's nickname, a halo made in the build hall, the show-off
/// outfit activated and its switch kept.
/// </summary>
[Collection("ClientNet")]
public class WardrobeTests
{
    /// <summary>
    /// Prefix of the collocation tab's UI paths; the trailing slash lets callers append a child
    /// name directly.
    /// </summary>
    private const string Panel = "UI_ItemBag/m_CollocationPanel/";

    private static void OpenCollocations()
    {
        Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_BagBtn");
        FramesUntil(() => Showing(EWndID.UI_ItemBag), "the bag");
        Click("UI_ItemBag/m_TopButtons/m_CollocationBtn");
        // Waiting for collocation 1 in ItemBagLogic, not just for the tab, means the server's
        // groups have arrived before any panel button is clicked. Every caller then works on group
        // 1.
        FramesUntil(() => ItemBagLogic.Instance.GetCollocationById(1) != null, "the collocations");
    }

    [Fact]
    public void CollocationIsSavedRenamedAndTriedOn()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe1");
            World.Role role = server.World.Roles.Values.Single();
            OpenCollocations();
            Click("UI_ItemBag/m_TopButtons/m_ClothesBtn");
            Click("UI_ItemBag/m_ItemGroup/m_Layout/ItemElement100301");
            // The half second lets the shirt click take effect before the tab switch, so the
            // following save picks up the shirt as the coat.
            Frames(0.5f);
            Click("UI_ItemBag/m_TopButtons/m_CollocationBtn");

            Click(Panel + "m_Btns/m_SaveColBtn");
            FramesUntil(() => ScreenShows("Red Shirt"), "the saved collocation lists the shirt");
            // The server keeps the group's clothes keyed by slot: the coat slot's int value maps
            // to item 100301, the shirt just worn.
            Assert.Equal(100301, role.Part<Wardrobe>().Groups[1].dictClothesGroup[(int)StaticData.EItemType.Cloth_Coat]);

            Click(Panel + "m_Btns/m_RenameBtn");
            Write("UI_ItemBag/RenameCollocation/m_InputField", "Popstar");
            Click("UI_ItemBag/RenameCollocation/OkBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetCollocationById(1).Name == "Popstar", "the new name");
            Assert.Equal("Popstar", role.Part<Wardrobe>().Groups[1].clothesGroupName);

            Click("UI_ItemBag/ResetBtn");
            Click("UI_ItemBag/m_TopButtons/m_ClothesBtn");
            Click("UI_ItemBag/m_TopButtons/m_CollocationBtn");
            // After ResetBtn, the tab round trip and the pause refresh the panel. The check below
            // shows the shirt unequipped, so only the try-on can equip it.
            Frames(0.5f);
            ItemElem shirt = At(Panel + "m_Layout/ItemElement100301").GetComponent<ItemElem>();
            Assert.False(shirt.IsEquiped);
            Click(Panel + "m_Btns/m_TryOnBtn");
            FramesUntil(() => shirt.IsEquiped, "the model wears the collocation");
        });
    }

    [Fact]
    public void EmptyOrLongCollocationNameShowsItsTipAndSendsNothing()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe2");
            World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> renames = Record(ProtoID.CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_REQ);
            OpenCollocations();
            Click(Panel + "m_Btns/m_RenameBtn");

            Write("UI_ItemBag/RenameCollocation/m_InputField", "");
            Click("UI_ItemBag/RenameCollocation/OkBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("ItemBag_RenameCollocationEmpty")), "the empty name's tip");
            // Popstar, at seven characters, is accepted in the rename test, while Popstar Night,
            // at thirteen, is refused as too long. The client's limit therefore lies between those
            // lengths.
            Write("UI_ItemBag/RenameCollocation/m_InputField", "Popstar Night");
            Click("UI_ItemBag/RenameCollocation/OkBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("ItemBag_RenameCollocationTooLong")), "the long name's tip");

            // Neither refused name reached the server: no rename request was recorded, and the
            // group keeps its starting name, Outfit 1.
            Assert.Empty(renames);
            Assert.Equal("Outfit 1", role.Part<Wardrobe>().Groups[1].clothesGroupName);
        });
    }

    [Fact]
    public void ClothManagerKeepsAModifyAndTheHatGetsANickname()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe3");
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ClothManagerBtn");
            FramesUntil(() => Showing(EWndID.UI_ClothManager), "the cloth manager");
            Click("UI_ClothManager/m_ItemGroup/m_Layout/m_ItemElemPreb(Clone)#2");
            Click("UI_ClothManager/m_SaveBtn");
            // The wait on 102201, the hat's item id, shows that the save applied the picked item's
            // pose as the role's single display action.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifySingleDisplayAction == 102201, "the hat's pose is used");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("ClothSaveSuccess")));
            Click("UI_ClothManager/CloseBtn");

            const string Detail = "UI_ItemBag/m_ClothDetailControl(Clone)/m_ClothDetailView/";
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_BagBtn");
            FramesUntil(() => Showing(EWndID.UI_ItemBag), "the bag");
            Click("UI_ItemBag/m_TopButtons/m_AccessoryBtn");
            Click("UI_ItemBag/m_ItemGroup/m_Layout/ItemElement102201");
            Click("UI_ItemBag/m_ItemGroup/m_Layout/ItemElement102201/m_DetailObj");
            Click(Detail + "m_NickNameObj/m_ModifyNickNameBtn");
            Write(Detail + "m_ChangeClothNickName/m_NewName", "Sunny");
            Click(Detail + "m_ChangeClothNickName/OkBtn");
            // The wait is on the client's item; the asserts below then cover the server's ItemBag
            // entry and the detail view's label.
            FramesUntil(() => ItemBagLogic.Instance.GetItem(102201).TradEquipNickname == "Sunny", "the nickname is kept");

            Assert.Equal("Sunny", role.Part<ItemBag>().Items[102201].TradEquipNickname);
            Assert.Equal(0, ItemBagHandlers.Count(role, 200201));
            Assert.Equal("Sunny", At(Detail + "m_NickName").GetComponent<UnityEngine.UI.Text>().text);
        });
    }

    [Fact]
    public void HaloIsMadeFromRubyShardsAndWorn()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe4");
            World.Role role = server.World.Roles.Values.Single();
            Click("NewWorldMap/BuildHall_8");
            FramesUntil(() => Showing(EWndID.UI_BuildHall), "the build hall");
            Click("UI_BuildHall/m_TryOnHaloView/m_HaloUIItems[0]");
            Click("UI_BuildHall/m_TryOnHaloView/m_HaloUIItems[0]/m_BuildBtn");
            Click("UI_BuildHall/m_HalosBuildBox/BuildBtn");
            // The wait keys on halo 102901 becoming the worn jewelry, which shows that building it
            // also puts it on.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.JewelryHalos == 102901, "the halo made is worn");

            Assert.True(ScreenShows(SystemTips.GetTipsContent("Build_BuildHalosSuccess")));
            // One build leaves the server with one halo, seven of item 6120001 and a gorgeous
            // value of 50, and the hall then offers the next halo.
            Assert.Equal(1, ItemBagHandlers.Count(role, 102901));
            Assert.Equal(7, ItemBagHandlers.Count(role, 6120001));
            Assert.Equal(50L, role.Long("GorgeousValue"));
            Assert.True(ScreenShows("Bright Star Halo"), "the next level is offered");
        });
    }

    [Fact]
    public void ShowOffOutfitIsActivatedForItsBadgesAndItsSwitchKept()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe5");
            World.Role role = server.World.Roles.Values.Single();
            OpenCollocations();
            Click(Panel + "m_BuyBtn");
            Click("UI_Common/m_TipBox/m_YesButton");
            Click("UI_ItemBag/m_ShowOffTipBox/m_OkBtn");
            // The expected tip is the success text formatted with the level-one name as its
            // argument.
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("ItemBag_ShowOffActiveSuccess", new[] { SystemTips.GetTipsContent("ItemBag_ShowOffLevel1") })), "the first level's tip");
            Assert.Equal(1u, role.Part<ShowOff>().Level);
            // After the first activation the role holds two show-off badges, and the panel shows
            // level 1.
            Assert.Equal(2, ItemBagHandlers.Count(role, WardrobeHandlers.ShowOffItemId));
            Assert.Equal("1", TextAt(Panel + "m_ShowOffGroupLevelText"));
            Click("UI_Common/m_TipBox/m_OkButton");

            // the second level takes three badges: with two, the tip box's ok sends nothing
            List<ProtoBody> activations = Record(ProtoID.CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_REQ);
            Enter("toggle UI_ItemBag/m_RightToggles/m_Layout/m_ToggleItemPreb(Clone)#3");
            Click(Panel + "m_BuyBtn");
            Click("UI_ItemBag/m_ShowOffTipBox/m_OkBtn");
            // The pause gives a request time to go out before the empty recording is checked.
            Frames(0.5f);
            Assert.Empty(activations);
            Click("UI_ItemBag/m_ShowOffTipBox/m_CancelBtn");

            // Returns to the first toggle before opening the manager, whose first switch sets the
            // dance flag.
            Enter("toggle UI_ItemBag/m_RightToggles/m_Layout/m_ToggleItemPreb(Clone)");
            Click(Panel + "m_ManagerBtn");
            Click(Panel + "m_ManagerObj/m_Switch1");
            FramesUntil(() => ItemBagLogic.Instance.m_CloseDanceShowOff, "the dance switch closed");
            Assert.True(role.Part<ShowOff>().CloseDance);
            Assert.False(role.Part<ShowOff>().CloseScene);
            // Closing the dance switch leaves the scene switch open on the server. The checkmark's
            // anchored x of -30 is where the view puts it after the switch closes.
            Assert.Equal(-30f, At(Panel + "m_ManagerObj/m_Switch1/m_CheckmarkRect").GetComponent<UnityEngine.RectTransform>().anchoredPosition3D.x);
        });
    }

    [Fact]
    public void ClothManagerResetDropsTheModifyPickedBeforeIt()
    {
        Serve(server =>
        {
            EnterWorld("wardrobe6");
            // Recording saves from the start lets the test prove that the reset left nothing for
            // the save button to send.
            List<ProtoBody> saves = Record(ProtoID.CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_REQ);
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ClothManagerBtn");
            FramesUntil(() => Showing(EWndID.UI_ClothManager), "the cloth manager");
            Click("UI_ClothManager/m_ItemGroup/m_Layout/m_ItemElemPreb(Clone)#2");
            Click("UI_ClothManager/m_TopButtons/m_EffectBtn");
            // Reset, after picking the second item and switching to the effect tab, must drop that
            // pick. The display action staying 0 shows that nothing was applied on the client
            // either.
            Click("UI_ClothManager/ResetBtn");
            Click("UI_ClothManager/m_SaveBtn");
            Frames(0.5f);

            Assert.Empty(saves);
            Assert.Equal(0, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifySingleDisplayAction);
        });
    }
}
