/*
 * Relays round-mark sync notifications from the network layer to the UI: the registered handler
 * casts the protocol body to SyncRoundMarkNtf and rebroadcasts it without requiring a listener.
 * ClearLogicData drops the lazily created singleton.
 */
using Protocols;
class MatchMarkLogic : LogicModule
{
    private static MatchMarkLogic s_MatchMarkLogic;

    public static MatchMarkLogic matchMarkLogic
    {
        get
        {
            if (s_MatchMarkLogic == null)
            {
                s_MatchMarkLogic = new MatchMarkLogic();
            }
            return s_MatchMarkLogic;
        }
    }

    public override void RegisterLogicEvent()
    {
        AttachLogicEventProcesser("N2L_SyncRoundMarkNtf", OnHandleSyncRoundMark);
    }

    void OnHandleSyncRoundMark(Protocols.Protocol protocol)
    {
        // A body of another type becomes null and is broadcast as null.
        SyncRoundMarkNtf ntf = protocol.GetBody() as SyncRoundMarkNtf;
        Messenger<SyncRoundMarkNtf>.Broadcast("L2U_MatchMark_SyncRoundMarkNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void ClearLogicData()
    {
        s_MatchMarkLogic = null;
    }
}
