// Part of the game server's plain stand-in (see Program.cs): the invitation view's friends and guild members tabs, paged
// as its random tab is (SceneHandlers.Invitees): the role's friends, or the other members of its guild, on line and not
// in its room.
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;

namespace GameServer
{
    public static class InvitationHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_FRIEND_GET_INVITEE_LIST_REQ] = Friends;
            Handlers.Map[ProtoID.CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_REQ] = GuildMembers;
        }

        private static void Friends(Server server, Connection conn, ProtoBody body)
        {
            GetInviteeListOfFriendsReq req = (GetInviteeListOfFriendsReq)body;
            if (conn.Role == null)
            {
                return;
            }
            GetInviteeListOfFriendsRsp rsp = new GetInviteeListOfFriendsRsp { req = req };
            rsp.listInvitee = SceneHandlers.Invitees(conn.Role, conn.Role.Part<FriendHandlers.FriendState>().Friends.Keys
                .Where(server.World.Roles.ContainsKey).Select(id => server.World.Roles[id]), req.pageIndex, out rsp.totalPageCount);
            conn.Send(rsp);
        }

        private static void GuildMembers(Server server, Connection conn, ProtoBody body)
        {
            GetInviteeListOfDGMembersReq req = (GetInviteeListOfDGMembersReq)body;
            if (conn.Role == null)
            {
                return;
            }
            GetInviteeListOfDGMembersRsp rsp = new GetInviteeListOfDGMembersRsp { req = req };
            rsp.listInvitee = SceneHandlers.Invitees(conn.Role, GuildHandlers.GuildMates(server.World, conn.Role), req.pageIndex, out rsp.totalPageCount);
            conn.Send(rsp);
        }
    }
}
