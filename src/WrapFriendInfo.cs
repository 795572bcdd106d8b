/*
 * Wraps a FriendInfo with timestamp, read flag and its private chat list.
 */
using System.Collections.Generic;
using Protocols;

public class WrapFriendInfo
{
    public FriendInfo friendInfo;
    public float timeStamp;
    public bool isReaded = true;
    public List<ChatInfo> privateChats = new List<ChatInfo>();
}
