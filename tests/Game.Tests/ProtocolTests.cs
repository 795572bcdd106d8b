/*
 * Round-trips protocol bodies through their protobuf-net contracts and checks how wire ids map to
 * body classes. Each body is written with Serialize into a MemoryStream, and the stream is
 * rewound. ProtoBody.Deserialize then reads it back as the class that the ProtoID's GetBodyType
 * names. The checks cover one message with a nested object and lists, every registered net message
 * built empty, and the conversion from a raw ushort back to a registered ProtoID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Protocols;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void BodyWrittenBySerializeReadsBackWithItsFields()
    {
        GetQuestChainStarRewardRsp sent = new GetQuestChainStarRewardRsp();
        sent.questChainType = 3;
        // The list holds three values, one of them zero, so the check at the end also covers
        // element order and zero elements surviving the round trip.
        sent.getRewardSate = new List<int> { 1, 0, 2 };
        sent.error_code = Protocols.Error.ErrorID.ItemNotEnough;
        sent.tipsInfo = new ManualTipsInfo();
        sent.tipsInfo.canGetLevelReward = true;
        sent.tipsInfo.canGetRewardChainTypeList = new List<int> { 5 };

        ProtoID id = ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP;
        MemoryStream stream = new MemoryStream();
        sent.Serialize(stream, (ushort)id);
        // Rewound so that Deserialize reads from the first byte Serialize wrote; left at the end,
        // the stream would have nothing to read.
        stream.Position = 0;
        // If the id names another class, the as cast leaves got null, and Assert.NotNull then
        // reports it.
        GetQuestChainStarRewardRsp got = ProtoBody.Deserialize(stream, id.GetBodyType()) as GetQuestChainStarRewardRsp;

        Assert.NotNull(got);
        Assert.Equal(3, got.questChainType);
        Assert.Equal(new List<int> { 1, 0, 2 }, got.getRewardSate);
        Assert.Equal(Protocols.Error.ErrorID.ItemNotEnough, got.error_code);
        Assert.True(got.tipsInfo.canGetLevelReward);
        Assert.Equal(new List<int> { 5 }, got.tipsInfo.canGetRewardChainTypeList);
    }

    // Every id's body class must have a contract protobuf-net can write and read, or the
    // message can't travel at all.
    [Fact]
    public void EveryRegisteredBodyClassTravels()
    {
        List<string> broken = new List<string>();
        foreach (ProtoID id in ProtoID.AllIDs)
        {
            if (!id.IsNetMsg)
            {
                continue;
            }
            // Failures are gathered instead of thrown, so one run names every broken id, not just
            // the first.
            try
            {
                ProtoBody body = (ProtoBody)Activator.CreateInstance(id.GetBodyType());
                MemoryStream stream = new MemoryStream();
                body.Serialize(stream, (ushort)id);
                stream.Position = 0;
                if (ProtoBody.Deserialize(stream, id.GetBodyType()) == null)
                {
                    broken.Add(id + ": read back null");
                }
            }
            catch (Exception e)
            {
                // GetBaseException unwraps the TargetInvocationException that Activator wraps
                // around a throwing constructor, so the listed message is the real cause.
                broken.Add(id + ": " + e.GetBaseException().Message);
            }
        }
        Assert.Empty(broken);
    }

    [Fact]
    public void IdReadFromTheWireFindsItsBodyClass()
    {
        ProtoID id = ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_RSP;
        // Assert.Same checks that converting the id's ushort back returns the very registered
        // instance.
        Assert.Same(id, (ProtoID)(ushort)id);
        Assert.Equal(typeof(PlayerJoinSceneRsp), ProtoID.GetBodyType((ushort)id));
        Assert.Same(ProtoIDReserve.CMD_SERVER_CONNECTED, (ProtoID)0xff01);
        // A value with no registered id converts to null rather than throwing.
        Assert.Null((ProtoID)0xfeff);
    }
}
