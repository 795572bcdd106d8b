/// <summary>
/// Animation kinds: none is zero, then wait1 to wait3 hold one to three.
/// </summary>
public enum EQiubiteAnimationType
{
    none,
    wait1,
    wait2,
    wait3
}
