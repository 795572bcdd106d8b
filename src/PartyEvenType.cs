/// <summary>
/// Five party events, from Fireworks zero through EatSkewer four.
/// </summary>
public enum PartyEvenType
{
    Fireworks,
    RoomFullAir,
    SkewerParty,
    BeatchShadow,
    EatSkewer
}
