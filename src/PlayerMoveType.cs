/// <summary>
/// 角色移动类型
/// </summary>
public enum PlayerMoveType
{
    /// <summary>
    /// No member is 0, so default(PlayerMoveType) matches none of these.
    /// </summary>
    Stand = 1,
    Walk = 2,
    Fly = 3,
    Other = 4
}
