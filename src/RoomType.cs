/// <summary>
/// 房间类型
/// </summary>
public enum RoomType
{
    /// <summary>
    /// Implicit values from 0, so an unset RoomType reads as WaitRoom.
    /// </summary>
    WaitRoom,   //等待室
    PartyRoom,  //派对室
    WeddingRoom //婚礼室
}
