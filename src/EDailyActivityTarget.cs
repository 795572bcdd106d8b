/// <summary>
/// Internal target ids from DA_Sign 1 to DA_Blessing 10; zero has no name.
/// </summary>
internal enum EDailyActivityTarget
{
    DA_Sign = 1,
    DA_DailyTask,
    DA_CompleteSong,
    DA_Mall,
    DA_Vip,
    DA_ShoppingStreet,
    DA_Doodle,
    DA_DGTask,
    DA_Approval,
    DA_Blessing
}
