/// <summary>
/// Matches ELyricBallType shifted up by one, with None at zero and PressEnd at seven.
/// </summary>
public enum ELyricOperatorType
{
    None,
    LeftClick,
    RightClick,
    LRMixClick,
    LeftPress,
    RightPress,
    LRMixPress,
    PressEnd
}
