/// <summary>
/// Six click and press kinds, zero to five; Max equals six, their count.
/// </summary>
public enum ELyricBallType
{
    LeftClick,
    RightClick,
    LRMixClick,
    LeftPress,
    RightPress,
    LRMixPress,
    Max
}
