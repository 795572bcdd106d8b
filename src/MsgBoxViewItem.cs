/*
 * Shows one message as a row with a type label, text, icon, received time and an optional action
 * button, and passes button clicks to the owning view. InitItem must run before any click, since
 * the click uses the stored model and view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 消息项
/// </summary>
public class MsgBoxViewItem : MonoBehaviour
{
    [SerializeField] private Image m_Icon;              // 图片控件

	[SerializeField] private Text m_MsgText;			// 消息文本
	[SerializeField] private Text m_TimeText;			// 时间文本
	[SerializeField] private Text m_TypeText;			// 类型文本

	[SerializeField] private Button m_ActionButton;		// "查看"按钮
	[SerializeField] private Text m_BtnText;			// 按钮文本

	private MsgBoxItemModel m_Model;					// 当前显示的项模型
    private MsgBoxView m_MsgBoxView;

    public void InitItem(MsgBoxItemModel model, Sprite iconSprite, MsgBoxView msgBoxView)
    {
		m_Model = model;
	    m_MsgBoxView = msgBoxView;

		// The type label is looked up as a tip whose id is the enum name of the icon type.
		m_TypeText.text = SystemTips.GetTipsContent(model.IconType.ToString());
		m_MsgText.text = model.MsgText;
	    m_Icon.sprite = iconSprite;
		m_Icon.SetNativeSize();
		m_TimeText.text = model.ReceivedTime.ToString("yyyy-MM-dd HH:mm:ss");

		// None and Notification messages get no button; Ads messages get a delete label and every
		// other type a look label.
		if (model.MsgType == EMsgBoxItemMsgType.None ||
			model.MsgType == EMsgBoxItemMsgType.Notification)
		{
			m_ActionButton.gameObject.SetActive(false);
		}
		else
		{
		    if (model.MsgType == EMsgBoxItemMsgType.Ads)
		    {
		        m_BtnText.text = SystemTips.GetTipsContent("Message_DeleteMessage");
		    }
		    else
		    {
		        m_BtnText.text = SystemTips.GetTipsContent("Message_LookMessage");
		    }

            m_ActionButton.gameObject.SetActive(true);
		}
	}

	public void OnActionBtnClick()
	{
		if (m_Model.OnCheckAction != null)
		{
			m_Model.OnCheckAction();
		}

        // Ads and Record messages also close the whole message box; in every case the message is
        // then removed and the page redrawn.
        if (m_Model.MsgType == EMsgBoxItemMsgType.Ads || m_Model.MsgType == EMsgBoxItemMsgType.Record)
        {
            CommonUI.Instance.MsgBox.HideUI();
        }

        m_MsgBoxView.RefreshViewWhenOpen(m_Model);
	}

	private string GetTimeString()
	{
		TimeSpan ts = DateTime.Now.Subtract(m_Model.ReceivedTime);
		// Uses the largest nonzero unit of elapsed time, checked as days, then hours, then
		// minutes; under a minute gives the MsgBox_Just tip.
		if (ts.Days > 0)
		{
			return SystemTips.GetTipsContent("MsgBox_AnyDaysBefore", ts.Days.ToString());
		}
		else if (ts.Hours > 0)
		{
			return SystemTips.GetTipsContent("MsgBox_AnyDaysBefore", ts.Hours.ToString());
		}
		else if (ts.Minutes > 0)
		{
			return SystemTips.GetTipsContent("MsgBox_AnyDaysBefore", ts.Minutes.ToString());
		}
		else
		{
			return SystemTips.GetTipsContent("MsgBox_Just");
		}
	}
}
