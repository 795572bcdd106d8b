/// <summary>
/// Two target kinds: Image is zero and Renderer is one.
/// </summary>
public enum MedalObjType
{
    Image,
    Renderer
}
