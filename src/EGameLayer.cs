/// <summary>
/// Explicit, non-consecutive values from Default 0 to Scene_Wall 29; members keep their numbers
/// whatever their order.
/// </summary>
public enum EGameLayer
{
    Default = 0,
    UI = 5,
    Player_SceneBody = 12,
    Player_UIBody = 13,
    Player_Title = 14,
    Player_Effect = 15,
    Player_Emoji = 16,
    Player_Effect_Hide = 17,
    Player_Title_Hide = 18,
    Scene = 26,
    Scene_UI = 27,
    Scene_Item = 28,
    Scene_Wall = 29
}
