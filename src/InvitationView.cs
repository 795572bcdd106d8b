/*
 * Runs the paged invite-candidate window with friend, dance-group and random tabs. Changing the
 * tab, refreshing or paging hides the rows and sends a page request to the server. The list event
 * handler fills the InvitationItem rows only when the response's group type matches the current
 * tab. It also keeps a per-player time of the last invite, which the rows check through CanInvite
 * and MarkPlayerInvited to enforce a short cooldown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class InvitationView : MonoBehaviour
{
	[SerializeField]
	private Toggle m_FriendToggle;
	[SerializeField]
	private Toggle m_RandomToggle;
	[SerializeField]
	private Button m_RefreshBtn;
	[SerializeField]
	private InvitationItem[] m_ItemList;
	[SerializeField]
	private Text m_PageIndexText;
	[SerializeField]
	private PageScrollRect m_PageScrollRect;
	/// <summary>
	/// Shown as 1-based. It is 0 until a list response arrives, so requests ask for m_CurrentPage +
	/// 1.
	/// </summary>
	private int m_CurrentPage;
	private int m_TotalPage;
	private EInvitationGroupType m_InvitationType;
	/// <summary>
	/// The last invite time for each player id. Entries past the interval are pruned in OnEnable.
	/// </summary>
	private readonly Dictionary<ulong, DateTime> m_InvitationTime = new Dictionary<ulong, DateTime>();
	/// <summary>
	/// The cooldown between invites to the same player, in seconds.
	/// </summary>
	private int m_InviteInterval = 3;

	private EInvitationGroupType InvitationType
	{
		get
		{
			return this.m_InvitationType;
		}
		set
		{
			// Assigning the same type does nothing. A new type resets the paging to 0/0 and
			// requests page 1 of that group.
			if (this.m_InvitationType != value)
			{
				this.m_InvitationType = value;
				this.HideAllItems();
				this.m_CurrentPage = 0;
				this.m_TotalPage = 0;
				this.ResetPageIndexText();
				this.RequestInviteeList(this.m_InvitationType, this.m_CurrentPage + 1);
			}
		}
	}

	public void ShowView()
	{
		this.SetViewVisible(true);
		// The random tab is hidden inside a wedding room or party scene.
		this.m_RandomToggle.gameObject.SetActive(GlobalDefine.s_CurPlayerLocation != EPlayerLocation.WEDDINGROOM && GlobalDefine.s_CurPlayerLocation != EPlayerLocation.PARTYSCENE);
		this.m_FriendToggle.isOn = true;
		this.InvitationType = EInvitationGroupType.Friend;
		// Refresh always requests page 1, so the friend list is fetched even when the type was
		// already Friend and the setter did nothing.
		this.OnRefreshBtnClick();
		this.m_PageScrollRect.OnGoPrePageAction = new Action(this.OnGoPrePage);
		this.m_PageScrollRect.OnGoNextPageAction = new Action(this.OnGoNextPage);
	}

	public bool CanInvite(ulong playerId)
	{
		if (this.m_InvitationTime.ContainsKey(playerId))
		{
			TimeSpan timeSpan = DateTime.Now.Subtract(this.m_InvitationTime[playerId]);
			// For example, an invite sent 2.5 seconds ago with an interval of 3 returns false, and
			// one sent 3 seconds ago returns true.
			return timeSpan.TotalSeconds >= m_InviteInterval;
		}
		return true;
	}

	public void MarkPlayerInvited(ulong playerId)
	{
		if (this.m_InvitationTime.ContainsKey(playerId))
		{
			this.m_InvitationTime[playerId] = DateTime.Now;
		}
		else
		{
			this.m_InvitationTime.Add(playerId, DateTime.Now);
		}
	}

	public void OnCloseBtnClick()
	{
		this.SetViewVisible(false);
	}

	public void OnToggleTabClick(Toggle toggle)
	{
		// Only reacts to a toggle turning on, and picks the tab by the toggle's GameObject name.
		// Unknown names are ignored.
		if (toggle.isOn)
		{
			string name = toggle.name;
			switch (name)
			{
			case "ToggleFriend":
				if (this.InvitationType != EInvitationGroupType.Friend)
				{
					this.InvitationType = EInvitationGroupType.Friend;
				}
				break;
			case "ToggleWutuan":
				if (this.InvitationType != EInvitationGroupType.Wutuan)
				{
					this.InvitationType = EInvitationGroupType.Wutuan;
				}
				break;
			case "ToggleRandom":
				if (this.InvitationType != EInvitationGroupType.Random)
				{
					this.InvitationType = EInvitationGroupType.Random;
				}
				break;
			}
		}
	}

	public void OnRefreshBtnClick()
	{
		this.HideAllItems();
		this.m_CurrentPage = 0;
		this.m_TotalPage = 0;
		this.ResetPageIndexText();
		this.RequestInviteeList(this.InvitationType, this.m_CurrentPage + 1);
	}

	public void OnGoPrePage()
	{
		// Going back requires the current page to be above 1. Going forward requires it to be
		// below the total, so with 0/0 neither direction sends anything.
		if (this.m_CurrentPage > 1 && this.m_TotalPage > 1)
		{
			this.HideAllItems();
			this.RequestInviteeList(this.InvitationType, this.m_CurrentPage - 1);
		}
	}

	public void OnGoNextPage()
	{
		if (this.m_CurrentPage < this.m_TotalPage)
		{
			this.HideAllItems();
			this.RequestInviteeList(this.InvitationType, this.m_CurrentPage + 1);
		}
	}

	private void SetViewVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
		if (!visible)
		{
			this.HideAllItems();
		}
	}

	private void InitItemList(List<PlayerBaseInfo> itemInfoList)
	{
		if (itemInfoList == null)
		{
			return;
		}
		// If there are more players than row slots, an error is logged and only the first
		// m_ItemList.Length players are shown.
		if (itemInfoList.Count > this.m_ItemList.Length)
		{
			GlobalFunc.LogError("InvitationView : ItemInfoList count error !");
		}
		this.HideAllItems();
		for (int i = 0; i < itemInfoList.Count && i < this.m_ItemList.Length; i++)
		{
			InvitationItem invitationItem = this.m_ItemList[i];
			invitationItem.InitItem(i, itemInfoList[i], this);
			invitationItem.SetViewVisible(true);
		}
	}

	private void HideAllItems()
	{
		for (int i = 0; i < this.m_ItemList.Length; i++)
		{
			this.m_ItemList[i].SetViewVisible(false);
		}
	}

	private void RequestInviteeList(EInvitationGroupType groupType, int pageIndex)
	{
		EInvitationGroupType eInvitationGroupType = groupType;
		switch (eInvitationGroupType)
		{
		case EInvitationGroupType.Friend:
		{
			GetInviteeListOfFriendsReq message = new GetInviteeListOfFriendsReq
			{
				pageIndex = pageIndex
			};
			ClientNet.SendMessage(message);
			break;
		}
		case EInvitationGroupType.Wutuan:
		{
			GetInviteeListOfDGMembersReq message = new GetInviteeListOfDGMembersReq
			{
				pageIndex = pageIndex
			};
			ClientNet.SendMessage(message);
			break;
		}
		case EInvitationGroupType.Random:
		{
			GetInviteeListOfRandomReq message = new GetInviteeListOfRandomReq
			{
				pageIndex = pageIndex
			};
			ClientNet.SendMessage(message);
			break;
		}
		}
	}

	private void OnEnable()
	{
		// Disables the guide while the window is open. OnDisable re-enables it.
		Messenger<bool>.Broadcast("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
		this.RegisterEvents();
		// Clears expired cooldown entries every time the window opens, so the dictionary does not
		// keep old player ids.
		this.CheckInviteTime();
	}

	private void OnDisable()
	{
		Messenger<bool>.Broadcast("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);
		this.UnRegisterEvents();
		this.HideAllItems();
	}

	private void RegisterEvents()
	{
		EventManager.AddL2UEventListener<InvitationNetModel>("L2U_WaitingRoom_GetInviteeListRsp", new Callback<InvitationNetModel>(this.OnGetInviteeListRsp));
		EventManager.AddL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", new Callback<PlayerJoinSceneReqFailRsp>(this.OnPlayerJoinSceneReqFailRsp));
	}

	private void UnRegisterEvents()
	{
		EventManager.RemoveL2UEventListener<InvitationNetModel>("L2U_WaitingRoom_GetInviteeListRsp", new Callback<InvitationNetModel>(this.OnGetInviteeListRsp));
		EventManager.RemoveL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", new Callback<PlayerJoinSceneReqFailRsp>(this.OnPlayerJoinSceneReqFailRsp));
	}

	private void OnGetInviteeListRsp(InvitationNetModel model)
	{
		// Drops responses for a tab that is no longer selected, for example a friend page arriving
		// after switching to Random.
		if (model.GroupType != this.InvitationType)
		{
			return;
		}
		this.m_TotalPage = model.TotalPage;
		// Clamps the page to the total. For example, a response with CurrentPage 5 and TotalPage 3
		// shows "3/3".
		this.m_CurrentPage = ((model.CurrentPage <= this.m_TotalPage) ? model.CurrentPage : this.m_TotalPage);
		this.ResetPageIndexText();
		this.InitItemList(model.PlayerInfoList);
	}

	private void OnPlayerJoinSceneReqFailRsp(PlayerJoinSceneReqFailRsp rsp)
	{
		CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty, null, false), null, false);
	}

	private void CheckInviteTime()
	{
		// Copies the keys first, because removing from the dictionary while enumerating its Keys
		// directly would throw.
		List<ulong> list = new List<ulong>(this.m_InvitationTime.Keys);
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				ulong playerId = list[i];
				DateTime dateTime = this.m_InvitationTime[playerId];
				if (DateTime.Now.Subtract(dateTime).TotalSeconds >= m_InviteInterval)
				{
					this.m_InvitationTime.Remove(playerId);
				}
			}
		}
	}

	private void ResetPageIndexText()
	{
		this.m_PageIndexText.text = new StringBuilder(string.Empty).Append(this.m_CurrentPage).Append("/").Append(this.m_TotalPage).ToString();
	}
}
