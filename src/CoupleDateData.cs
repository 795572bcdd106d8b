using Protocols;
using UnityEngine;

/// <summary>
/// 情侣约会
/// </summary>
public class CoupleDateData
{
    /// <summary>
    /// Plain holder; every field is set from outside.
    /// </summary>
    public CoupleDateData()
    {

    }

    public System.DateTime BeginTime { get; set; }

    public System.DateTime EndTime { get; set; }

    public string InviteWord { get; set; }

    /// <summary>
    /// 约会状态
    /// </summary>
    public Protocols.EDateStatus Status { get; set; }

    /// <summary>
    /// 选择的衣服
    /// </summary>
    public int SelectClothesId { get; set; }
}
