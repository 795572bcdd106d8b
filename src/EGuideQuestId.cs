/// <summary>
/// Explicit ids, not in numeric order: SignIn 147, SetWaitRoom 151, MatchTeach 284.
/// </summary>
public enum EGuideQuestId
{
    DanceLobby = 1,
    CreateWaitRoom = 2,
    SetWaitRoom = 151,
    SignIn = 147,
    SevenDayTarget = 148,
    ChangeCloth = 150,
    HornChat = 152,
    ShoppingMall = 149,
    RoomTimes = 153,
    TrackTimes = 154,
    MatchTeach = 284
}
