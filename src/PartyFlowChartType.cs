/// <summary>
/// 记录聚会流程类型
/// </summary>
public enum PartyFlowChartType
{
    /// <summary>
    /// Members after None count up from 1, so StarBeach is 6; add new types at the end.
    /// </summary>
    None = 0,
    Interactive, //互动类
    Fireworlk, //烟花类
    Menu,   //酒宴类
    BBQ,    //烧烤类
    PickShell, //贝壳
    StarBeach,    //财之海滩
}
