using System;

/// <summary>
/// 消息盒子列表条目的模型
/// </summary>


public class MsgBoxItemModel
{
    /// <summary>
    /// 图标类型
    /// </summary>

    public EMsgBoxItemIconType IconType { get; set; }

    /// <summary>
    /// 消息类型
    /// </summary>

    public EMsgBoxItemMsgType MsgType { get; set; }

	/// <summary>
	/// 查看按钮按下后的操作
	/// </summary>
	
	public Action OnCheckAction { get; set; }

	/// <summary>
	/// 忽略（清空列表&关闭）的操作
	/// </summary>
	
	public Action OnIgnoreAction { get; set; }

	/// <summary>
	/// 是否已读
	/// </summary>
	
	public bool BeRead { get; set; }

	/// <summary>
	/// 信息
	/// </summary>
	public string MsgText { get; set; }
	
	/// <summary>
	/// 接收时间
	/// </summary>
	public DateTime ReceivedTime { get; set; }
}
