/// <summary>
/// Environment kinds; room is zero and none comes last at four.
/// </summary>
public enum EEnvType
{
    room,
    wutuanzhan,
    wutuanboss,
    juben,
    none
}
