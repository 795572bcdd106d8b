/*
 * Fills one row of a dance group war member list from a ParticipateMemberInfo and turns the row's
 * appoint and cancel buttons into edit requests sent over ClientNet. ShowView must run before any
 * click handler, because it stores the RoleId that the handlers and the operate panel use. It also
 * sets which controls show according to whether the member participates, and lets only leaders and
 * vice leaders press the appoint buttons. HideView just deactivates the row.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBMemberElem : MonoBehaviour
{
	[SerializeField]
	private Button m_AppointBtn;
	[SerializeField]
	private Button m_CancleAppointBtn;
	[SerializeField]
	private Text m_AppointText;
	[SerializeField]
	private Text m_LastWeekAchievement;
	[SerializeField]
	private Text m_PrePareContribution;
	[SerializeField]
	private FaceItem m_Head;
	[SerializeField]
	private GameObject m_BattleStateObj;
	[SerializeField]
	private Image m_VipImg;
	[SerializeField]
	private Text m_MemberName;
	[SerializeField]
	private Text m_Level;
	[SerializeField]
	private Image m_SexImg;
	[SerializeField]
	private GameObject m_OperateBtn;
	[SerializeField]
	private Image m_ContributionLevelImg;
	[SerializeField]
	private Sprite[] m_ContributionLevelSprites;
	[SerializeField]
	private GameObject m_ApplyTag;

	/// <summary>
	/// Set only by ShowView; before that the click handlers would send the default 0.
	/// </summary>
	public ulong RoleId
	{
		get;
		set;
	}

	public void ShowView(ParticipateMemberInfo info)
	{
		// The apply tag shows only for non-participants whose WarAutoApplication flag is set.
		if (info.participate)
		{
			this.m_ApplyTag.SetActive(false);
		}
		else
		{
			this.m_ApplyTag.SetActive(info.WarAutoApplication);
		}
		// The operate button is hidden on the main player's own row.
		this.m_OperateBtn.SetActive(info.playerInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
		// True only for Leader or ViceLeader; it decides whether the appoint buttons can be
		// pressed, not whether they are visible.
		bool active = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == EDGJob.Leader || GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupJobPosition == EDGJob.ViceLeader;
		this.RoleId = info.playerInfo.id;
		this.m_Head.InitImageItem(info.playerInfo.id, info.playerInfo.sex, info.playerInfo.headIcon, info.playerInfo.headFrameID);
		this.m_LastWeekAchievement.text = info.totalScore.ToString();
		this.m_PrePareContribution.text = info.prepareContribution.ToString();
		this.m_VipImg.sprite = CommonUI.Instance.GetVipBigSprite(info.playerInfo.isVIP, info.playerInfo.vipLevel);
		this.m_VipImg.gameObject.SetActive(info.playerInfo.isVIP);
		this.m_Level.text = SystemTips.GetTipsContent("All_Level") + " " + info.playerInfo.level;
		this.m_MemberName.text = info.playerInfo.name;
		this.m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(info.playerInfo.sex);
		// Levels 1 to 4 pick sprite index level-1, so level 3 uses index 2 and the array needs at
		// least four entries; level 5 or higher uses the last sprite, and 0 or below hides the
		// image.
		if (info.prepareContributionLevel <= 0)
		{
			this.m_ContributionLevelImg.gameObject.SetActive(false);
		}
		else if (info.prepareContributionLevel > 0 && info.prepareContributionLevel < 5)
		{
			this.m_ContributionLevelImg.gameObject.SetActive(true);
			this.m_ContributionLevelImg.sprite = this.m_ContributionLevelSprites[info.prepareContributionLevel - 1];
		}
		else
		{
			this.m_ContributionLevelImg.gameObject.SetActive(true);
			this.m_ContributionLevelImg.sprite = this.m_ContributionLevelSprites[this.m_ContributionLevelSprites.Length - 1];
		}
		// Exactly one of the appoint and cancel buttons is visible, and the battle state marker
		// appears only for participants.
		if (info.participate)
		{
			this.m_AppointBtn.gameObject.SetActive(false);
			this.m_CancleAppointBtn.gameObject.SetActive(true);
			this.m_BattleStateObj.SetActive(true);
		}
		else
		{
			this.m_AppointBtn.gameObject.SetActive(true);
			this.m_CancleAppointBtn.gameObject.SetActive(false);
			this.m_BattleStateObj.SetActive(false);
		}
		this.m_AppointBtn.interactable = active;
		this.m_CancleAppointBtn.interactable = active;
		base.gameObject.SetActive(true);
	}

	public void HideView()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickOperateBtn()
	{
		CommonUI.Instance.OperatePanel.InitView(EOperateFromType.MyDanceGroup, null, this.RoleId);
	}

	/// <summary>
	/// Only sends the request; the row changes only when ShowView is called again with new data.
	/// </summary>
	public void OnClickAppointBtn()
	{
		DanceGroupWarEditParticipateMemberReq danceGroupWarEditParticipateMemberReq = new DanceGroupWarEditParticipateMemberReq();
		danceGroupWarEditParticipateMemberReq.roleId = this.RoleId;
		danceGroupWarEditParticipateMemberReq.participate = true;
		ClientNet.SendMessage(danceGroupWarEditParticipateMemberReq);
	}

	public void OnClickCancleBtn()
	{
		DanceGroupWarEditParticipateMemberReq danceGroupWarEditParticipateMemberReq = new DanceGroupWarEditParticipateMemberReq();
		danceGroupWarEditParticipateMemberReq.roleId = this.RoleId;
		danceGroupWarEditParticipateMemberReq.participate = false;
		ClientNet.SendMessage(danceGroupWarEditParticipateMemberReq);
	}
}
