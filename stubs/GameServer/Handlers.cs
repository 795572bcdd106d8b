// Part of the game server's plain stand-in (see Program.cs).
using System;
using System.Collections.Generic;
using Protocols;

namespace GameServer
{
    /// <summary>
    /// What the stand-in answers: one entry per request id. Each job adds the handlers its
    /// requests need to Map, and the handler methods below it.
    /// </summary>
    public static class Handlers
    {
        public delegate void Handler(Server server, Connection conn, ProtoBody body);

        public static readonly Dictionary<ProtoID, Handler> Map = new Dictionary<ProtoID, Handler>
        {
            { ProtoID.CMD_GATE_CLIENT_HEART_NTF, Heart },
            { ProtoID.CMD_LOGIN_CREATE_ACCOUNT_REQ, CreateAccount },
        };

        private static void Heart(Server server, Connection conn, ProtoBody body)
        {
            conn.LastHeart = DateTime.Now;
        }

        /// <summary>
        /// A new account gets the next id; the answer echoes the request.
        /// </summary>
        private static void CreateAccount(Server server, Connection conn, ProtoBody body)
        {
            CreateAccountReq req = (CreateAccountReq)body;
            if (server.World.Accounts.ContainsKey(req.account))
            {
                // The refusal code for a taken account comes with the register job.
                Console.WriteLine("account taken: " + req.account);
                return;
            }
            CreateAccountRsp rsp = new CreateAccountRsp();
            rsp.errorCode = Protocols.Error.ErrorID.Succeed;
            rsp.req = req;
            rsp.accountID = server.World.AddAccount(req.account, req.password, req.platformType).AccountId;
            conn.Send(rsp);
        }
    }
}
