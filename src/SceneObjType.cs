/// <summary>
/// Scene object kinds: Normal is 0, Move takes 1 implicitly.
/// </summary>
public enum SceneObjType
{
    Normal = 0,
    Move
}
