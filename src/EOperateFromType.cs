/// <summary>
/// Operation sources from None zero through Invitation eight, in declared order.
/// </summary>
public enum EOperateFromType
{
    None,
    Chat,
    Friend,
    Friend_BlackList,
    MyDanceGroup,
    WaitingRoom,
    WeddingRoom,
    Wish,
    Invitation
}
