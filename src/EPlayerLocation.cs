/// <summary>
/// Fifteen locations, from WORLD zero to PARTYSCENE fourteen; WORLD is therefore the default value.
/// </summary>
public enum EPlayerLocation
{
    WORLD,
    DANCELOBBY,
    DANCEWAITROOM,
    DANCESCENE,
    WEDDINGHALL,
    WEDDINGROOM,
    WEDDINGSCENE,
    NOVICETEACH,
    GBSCENE,
    GUILDBOSSLOBBY,
    GUILDBOSSSTAGE,
    DRAMASTAGE,
    MANUALSTAGE,
    PARTYLOBBY,
    PARTYSCENE
}
