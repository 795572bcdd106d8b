/// <summary>
/// Contract for scroll entries: RefreshUI receives untyped data, and Release takes no arguments.
/// </summary>
public interface IScrollItem
{
    void RefreshUI(object uiData);

    void Release();
}
