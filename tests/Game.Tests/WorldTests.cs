using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// The world's entries: a building of the world map and a menu-bar button, clicked by the paths
/// the screen prints, reach their jobs through the game's own code.
/// </summary>
[Collection("ClientNet")]
public class WorldTests
{
    [Fact]
    public void BuildingAndMenuBarButtonOpenTheirJobs()
    {
        Serve(server =>
        {
            EnterWorld("dancer2");
            List<ProtoBody> joins = Record(ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_REQ);
            List<ProtoBody> attrs = Record(ProtoID.CMD_PLAYER_GET_ATTR_REQ);

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => attrs.Count == 1, "the role button asks for the role's attributes");
            Assert.Equal(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, ((GetPlayerAttrReq)attrs[0]).playerId);

            Click("NewWorldMap/GameHall_1");
            FramesUntil(() => joins.Count == 1, "the game hall joins the dance lobby");
            Assert.Equal((int)ESceneTypeDef.DanceLobby, ((PlayerJoinSceneReq)joins[0]).sceneType);
            Assert.False(Showing(EWndID.UI_World));
            Assert.True(Object.FindObjectOfType<WorldScene>().IsClicked, "the map takes no other building until the camera is back");
        });
    }
}
