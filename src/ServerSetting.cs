/*
 * Holds the server's settings in static fields that other client code reads directly. Each field
 * starts as a default object. SetSystemSetting replaces a field only when the notice carries that
 * section, so a partial notice keeps the earlier values of the other sections.
 */
using Protocols;

/// <summary>
/// The server's settings for this role, from the SystemSettingNtf part of the role login notice.
/// Each section keeps its defaults until the notice brings it.
/// </summary>
public static class ServerSetting
{
    public static ItemSetting ItemSetting = new ItemSetting();
    public static ChatSetting ChatSetting = new ChatSetting();
    public static CoupleSetting CoupleSetting = new CoupleSetting();
    public static SceneSetting SceneSetting = new SceneSetting();
    public static VipItemSetting VipItemSetting = new VipItemSetting();
    public static SwitchSetting SwitchSetting = new SwitchSetting();
    public static DramaSetting DramaSetting = new DramaSetting();
    /// <summary>
    /// The default is given a SandBeachSetting so sandData is not null before any notice arrives. A
    /// notice's partySetting replaces the whole object, sandData included.
    /// </summary>
    public static PartySetting PartySetting = new PartySetting() { sandData = new SandBeachSetting() };
    public static LoverDateSetting LoverDateSetting = new LoverDateSetting();
    public static IndianaSetting IndianaSetting = new IndianaSetting();

    public static void SetSystemSetting(SystemSettingNtf ntf)
    {
        if (ntf == null)
        {
            return;
        }
        // Sections are assigned by reference, so the notice's objects become the live settings.
        if (ntf.itemSetting != null) ItemSetting = ntf.itemSetting;
        if (ntf.chatSetting != null) ChatSetting = ntf.chatSetting;
        if (ntf.coupleSetting != null) CoupleSetting = ntf.coupleSetting;
        if (ntf.sceneSetting != null) SceneSetting = ntf.sceneSetting;
        if (ntf.vipItemSetting != null) VipItemSetting = ntf.vipItemSetting;
        if (ntf.switchSetting != null) SwitchSetting = ntf.switchSetting;
        if (ntf.dramaSetting != null) DramaSetting = ntf.dramaSetting;
        if (ntf.partySetting != null) PartySetting = ntf.partySetting;
        // The lover-date and indiana sections arrive nested in activitySetting, and each one is
        // replaced independently of the other.
        if (ntf.activitySetting != null)
        {
            if (ntf.activitySetting.loverDate != null) LoverDateSetting = ntf.activitySetting.loverDate;
            if (ntf.activitySetting.indiana != null) IndianaSetting = ntf.activitySetting.indiana;
        }
    }
}
