/*
 * Routes incoming protocol messages. A message with a body is broadcast through Messenger under
 * "N2L_" plus the body's type name. The message is then passed to the handler chain registered for
 * its ID, kept in a static dictionary.
 */
using UnityEngine;

using Protocols;
using System.Collections.Generic;


/// <summary>
/// NetMessage处理
/// </summary>
class NetMsgDispatcher {
    static Dictionary<int, NetMsgProcesser> s_NetMsgProcesser = new Dictionary<int, NetMsgProcesser>();

    public static void DispatchNetMsg(Protocol netMsg) {
		// The ID is narrowed to 16 bits before lookup, so a handler registered under an ID above
		// 65535 is never matched.
		int nMessageId = (ushort)( netMsg.GetID() );
		
		if ( netMsg != null && netMsg.GetBody() != null )
		{
			System.Type nType = netMsg.GetBody().GetType();
			string strLobbyBroadcast = "N2L_" + nType.Name;
			Messenger<Protocols.Protocol>.Broadcast( strLobbyBroadcast, netMsg, MessengerMode.DONT_REQUIRE_LISTENER );
		}
        if (s_NetMsgProcesser.ContainsKey(nMessageId)) {
			NetMsgProcesser processer = s_NetMsgProcesser[nMessageId];
			if ( processer != null )
			{
				processer( netMsg );
			}
			else
			{
				GlobalFunc.LogError("Processer is null, msg: " + nMessageId + "");
			}
        }
    }

	public static void RegistMsgProcesser(int nMsgType, NetMsgProcesser msgProcesser) {
        if (s_NetMsgProcesser.ContainsKey(nMsgType)) {
			NetMsgProcesser point = s_NetMsgProcesser[nMsgType];
			// Delegate combining keeps duplicates, so registering one handler twice runs it twice
			// per message.
			point += msgProcesser;
			s_NetMsgProcesser[nMsgType] = point;
        }
		else
		{
			s_NetMsgProcesser.Add(nMsgType, msgProcesser);
		}
    }

	public static void UnregistMsgProcesser(int nMsgType, NetMsgProcesser msgProcesser) {
        if (s_NetMsgProcesser.ContainsKey(nMsgType)) {
			NetMsgProcesser point = s_NetMsgProcesser[nMsgType];
			// Subtraction removes one occurrence; the key is dropped once the chain becomes empty.
			point -= msgProcesser;
			if ( point != null )
			{
				s_NetMsgProcesser[nMsgType] = point;
			}
			else
			{
				s_NetMsgProcesser.Remove(nMsgType);
			}
        }

    }

}
