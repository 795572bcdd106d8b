/*
 * Paging and group data, plus a player list that is null in a default value.
 */
using System.Collections.Generic;
using Protocols;

public struct InvitationNetModel
{
    public int CurrentPage;
    public int TotalPage;
    public EInvitationGroupType GroupType;
    public List<PlayerBaseInfo> PlayerInfoList;
}
