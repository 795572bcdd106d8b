/// <summary>
/// The sorting layers of the UI, by name (eLayer.ToString() is the layer's name).
/// </summary>
public static class UILayer
{
    public enum eLayer
    {
        Default,
        TopLayer,
    }
}
