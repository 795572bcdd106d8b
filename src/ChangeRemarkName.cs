/*
 * A popup for giving a friend a remark name. RefreshUI stores the friend record, and ShowUI can
 * reparent the panel before showing it. OnOk reads the stored friend's id, so RefreshUI must be
 * called before it. OnOk then sends a request with the typed name, waits on the response id,
 * clears the input and frees the panel. Free moves the panel back under the CommonUI root and
 * hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 修改备注昵称
/// </summary>
public class ChangeRemarkName : MonoBehaviour, IStaticAttachedCommonUI
{
	[SerializeField]
	private InputField m_Text;	// 昵称输入框
	private Protocols.FriendInfo m_FriendInfo; // 备注的好友的信息

	public Protocols.FriendInfo FriendInfo
	{
		get
		{
			return m_FriendInfo;
		}
	}

	private void Awake()
	{
		// The panel is kept across scene loads and starts hidden until ShowUI activates it.
		UnityEngine.Object.DontDestroyOnLoad(this);
		gameObject.SetActive(false);
	}

	public void OnOk()
	{
		// Empty input shows a tip and sends nothing, but whitespace-only text is accepted.
		if (m_Text.text == string.Empty)
		{
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Friend_RemarkNameNull"), false);
			return;
		}
		Protocols.ChangeRemarkNameReq req = new Protocols.ChangeRemarkNameReq();
		req.playerId = FriendInfo.id;
		req.remarkName = m_Text.text;
		ClientNet.SendMessage(req);
		// The panel closes right after this without waiting for the response.
		CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_FRIEND_CHANGE_REMARK_NAME_RSP);
		this.m_Text.text = string.Empty;
		Free();
	}

	public void OnCancel()
	{
		this.m_Text.text = string.Empty;
		Free();
	}

	public void OnHide(BaseEventData data)
	{
		Free();
	}

	public void RefreshUI(Protocols.FriendInfo info)
	{
		m_FriendInfo = info;
	}

	#region IStaticAttachedCommonUI implementation

	public void AttachTo(Transform parentTran, bool top = false)
	{
		this.transform.SetParent(parentTran);
		if (top == true)
		{
			this.transform.SetAsLastSibling();
		}
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = Vector3.one;
		this.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		this.gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
	}

	public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
	{
		if (parentTran != null)
		{
			AttachTo(parentTran, top);
		}
		else
		{
			if (top == true)
			{
				this.transform.SetAsLastSibling();
			}
		}
		gameObject.SetActive(true);
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}

	public void Free()
	{
		Transform tran = CommonUI.Instance.GetTransform();
		// The panel is reparented only when needed, which returns it to the shared root whichever
		// parent AttachTo gave it.
		if (transform.parent != tran)
		{
			transform.SetParent(tran);
		}
		gameObject.SetActive(false);
	}

	#endregion
}
