/// <summary>
/// Team sides, with None at zero, Angel one and Demon two.
/// </summary>
public enum ELoveTeamType
{
    None,
    Angel,
    Demon
}
