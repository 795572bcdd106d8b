/*
 * Pairs a PlayerBaseInfo with a guild name string.
 */
using Protocols;

public struct OperatePanelModel
{
    public PlayerBaseInfo BaseInfo;
    public string GuildName;
}
