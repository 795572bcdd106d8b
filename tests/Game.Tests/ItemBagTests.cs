/*
 * A test signs a new role into the world through the UI, then acts in the bag or the build hall.
 * Its outcome is checked twice: on the client through ItemBagLogic and the player's attributes,
 * and on the server through ItemBagHandlers.Count on the role. Record captures requests so the
 * test can assert that none were sent.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocols;
using Xunit;
using static GameDriver;

/// <summary>
/// The bag and the build hall through the game's own code: the bag the server stand-in sends at
/// role login, using a box (the chest window), equipping a cloth, the item that can't be used, and
/// gemstone synthesis.
/// </summary>
[Collection("ClientNet")]
public class ItemBagTests
{
    /// <summary>
    /// An item's element name is this prefix followed by its item id, e.g. Bag + "200002".
    /// </summary>
    private const string Bag = "UI_ItemBag/m_ItemGroup/m_Layout/ItemElement";

    [Fact]
    public void LuckyBoxOpensIntoTheChestAndAClothIsEquipped()
    {
        Serve(server =>
        {
            EnterWorld("bag1");
            World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_BagBtn");
            FramesUntil(() => Showing(EWndID.UI_ItemBag), "the bag");

            Click("UI_ItemBag/m_TopButtons/m_PropsBtn");
            Click(Bag + "200002");
            Click("UI_ItemBag/UseItemView/ConfirmBtn");
            FramesUntil(() => Showing(EWndID.UI_Chest), "the chest window shows what came out");
            // Server and client counts are both checked, so a use that reached only one side
            // fails.
            Assert.Equal(2, ItemBagHandlers.Count(role, 200002));
            Assert.Equal(2, ItemBagLogic.Instance.GetItemCount(200002));
            Assert.Single(ItemBagLogic.Instance.ChestList);
            // The first chest entry's item is looked up in the role's bag on the server.
            Assert.True(ItemBagHandlers.Count(role, ItemBagLogic.Instance.ChestList[0].itemId) > 0, "what came out is in the bag");
            Click("UI_Chest/m_Content");

            Click("UI_ItemBag/m_TopButtons/m_ClothesBtn");
            Click(Bag + "100301");
            // The frame lets the selected cloth take effect before the save is clicked.
            Frames(1);
            Click("UI_ItemBag/m_SaveBtn");
            // The client's attribute is polled until the server's answer arrives; the server's own
            // record is then read under the key Cloth_Coat.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.ClothCoat == 100301, "the coat is worn");
            Assert.Equal(100301, role.Attrs["Cloth_Coat"]);
            Assert.True(ScreenShows(SystemTips.GetTipsContent("ClothSaveSuccess")));
        });
    }

    [Fact]
    public void ItemThatCannotBeUsedShowsItsTipAndSendsNothing()
    {
        Serve(server =>
        {
            EnterWorld("bag2");
            // Recording starts after login, so only use requests sent from the bag count.
            List<ProtoBody> uses = Record(ProtoID.CMD_ITEM_USE_REQ);
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_BagBtn");
            FramesUntil(() => Showing(EWndID.UI_ItemBag), "the bag");

            Click("UI_ItemBag/m_TopButtons/m_PropsBtn");
            Click(Bag + "200005");
            Frames(1);

            Assert.True(ScreenShows(SystemTips.GetTipsContent("ItemCannotUse")));
            // The tip comes from the client alone: the list stays empty because no use request
            // reached the server.
            Assert.Empty(uses);
        });
    }

    [Fact]
    public void GemstoneSynthesisTurnsLowerGemsIntoAHigherOne()
    {
        Serve(server =>
        {
            EnterWorld("bag3");
            World.Role role = server.World.Roles.Values.Single();
            Click("NewWorldMap/BuildHall_8");
            FramesUntil(() => Showing(EWndID.UI_BuildHall), "the build hall");
            // Switches the build hall to its third top tab by index (#2), the one with the
            // gemstone view.
            Enter("toggle UI_BuildHall/m_TopToggleParent/m_TopItemPre(Clone)#2");

            Click("UI_BuildHall/m_GemstoneView/m_Layout/m_StonePre(Clone)");
            Click("UI_BuildHall/m_DetialView/m_SynBtn");
            // the picker makes what it shows: +, + and - show 1
            string picker = "UI_BuildHall/m_StoneSelectView/m_Elems[0]/m_Regulator/";
            Click(picker + "m_AddButton");
            Click(picker + "m_AddButton");
            Click(picker + "m_ReduceButton");
            Assert.Equal("1", TextAt(picker + "m_CurNumText"));
            // the shards shown are those the count chosen leaves
            Assert.Equal("7/3", TextAt("UI_BuildHall/m_StoneSelectView/m_Elems[0]/m_TheItem/m_ItemNumTag"));
            Click("UI_BuildHall/m_StoneSelectView/SynthetizeBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(6120002) == 1, "one ruby from three shards");
            FramesUntil(() => TextAt(picker + "m_CurNumText") == "0", "the open panel starts again from 0");
            // Max shows the two that the seven shards left make
            Click(picker + "m_MaxBtn");
            Assert.Equal("2", TextAt(picker + "m_CurNumText"));
            Click("UI_BuildHall/m_StoneSelectView/SynthetizeBtn");
            FramesUntil(() => ItemBagLogic.Instance.GetItemCount(6120002) == 3, "two rubies more from six shards");

            // 10 - 3 - 6 = 1 shard is left on the server, and 1 + 2 = 3 rubies were made.
            Assert.Equal(1, ItemBagHandlers.Count(role, 6120001));
            Assert.Equal(3, ItemBagHandlers.Count(role, 6120002));
        });
    }
}
