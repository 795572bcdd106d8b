/*
 * A Unity UI row showing one player's end-of-stage ranking entry: rank badge, grade, score, name,
 * VIP and sex icons, location, avatar, and animated star-light and intimacy counters. RefreshUI
 * fills the visuals and stores the two counter values, and OnEnable reads those values to show or
 * hide the counters and start their count-up coroutines. So RefreshUI must run before the object
 * is enabled, or the counters show stale values until the next enable. OnClick passes PlayerId to
 * a caller-supplied callback, and OnShowOperatePanel uses the cached attributes to open the shared
 * operate panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class ScoreRankItem : MonoBehaviour
{
	/// <summary>
	/// Invoked by OnClick with PlayerId. If it is left null, clicks do nothing.
	/// </summary>
	public System.Action<ulong> OnClickAction { get; set; }					

	public ulong PlayerId { get; set; }										

	[SerializeField] private Image m_RankImg;								
	/// <summary>
	/// Indexed directly by RefreshUI's idx, so idx must be a valid zero-based index into this
	/// array.
	/// </summary>
	[SerializeField] private Sprite[] m_RankSprites;						

	[SerializeField] private FaceItem m_FaceItem;							
	[SerializeField] private Text m_NameText;								
	[SerializeField] private Image m_VipImg;								
	[SerializeField] private ScoreLevel m_ScoreLevel;						
	[SerializeField] private Image m_SexImg;								

	[SerializeField] private Text m_ScoreText;								
	[SerializeField] private Image m_CheckedImg;							

	[SerializeField] private Text m_LoactionText;							

	[SerializeField] private Image m_StarLightIcon;							
	[SerializeField] private Text m_StarLightText;							
	[SerializeField] private Image m_CoupleIcon;							
	[SerializeField] private Text m_CoupleText;								
	[SerializeField] private Button m_ShowBtn;								

	/// <summary>
	/// Stays null until RefreshUI runs, which is why OnShowOperatePanel checks it.
	/// </summary>
	private PlayerAttrData m_PlayerAttrData;								
	private int m_StarLight;												
	private int m_CoupleValue;												

	public void RefreshUI(int idx, EndStagePlayerInfo info, WaitRoomPlayerInfo waitRoomInfo, bool hideOperateButton = false)
	{
		PlayerId = info.id;

		m_RankImg.sprite = m_RankSprites[idx];
		m_RankImg.SetNativeSize();

		m_ScoreLevel.RefreshUI(info.grade);

		m_ScoreText.text = info.mark.ToString();

		// The attributes come from the wait-room player looked up by PlayerId, not from
		// waitRoomInfo. They are decoded through a protocol message and then merged into a fresh
		// PlayerAttrData.
		m_PlayerAttrData = new PlayerAttrData();
		PlayerAttrClientNtf pbPlayerAttr = new PlayerAttrClientNtf();
		pbPlayerAttr.Merge(WaitRoomLogic.waitRoomlogic.GetPlayerById(PlayerId).PlayerInfo.attrs.AttrsDict);
		pbPlayerAttr.Decode();
		m_PlayerAttrData.Merge(pbPlayerAttr.AttrsDict);

		m_NameText.text = waitRoomInfo.PlayerInfo.playerName;

		m_VipImg.sprite = CommonUI.Instance.GetVipSmallSprite(m_PlayerAttrData.IsVip, m_PlayerAttrData.VipLevel);
		m_VipImg.SetNativeSize();
		m_VipImg.gameObject.SetActive(m_PlayerAttrData.IsVip);

		m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(m_PlayerAttrData.Sex);
		m_SexImg.SetNativeSize();

		m_LoactionText.text = GetLocationById(m_PlayerAttrData.Location);

		m_StarLight = info.starLight;
		m_CoupleValue = info.intimacy;

		// The operate button is hidden on the local player's own row, and always hidden when
		// hideOperateButton is true.
		if (!hideOperateButton)
		{
			m_ShowBtn.gameObject.SetActive(PlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
		}
		else
		{
			m_ShowBtn.gameObject.SetActive(false);
		}
		m_FaceItem.InitImageItem(PlayerId, m_PlayerAttrData.Sex, m_PlayerAttrData.Avatar, m_PlayerAttrData.HeadFrameID);
	}


	/// <summary>
	/// Write-only; it only toggles the check mark.
	/// </summary>
	public bool Checked
	{
		set
		{
			m_CheckedImg.gameObject.SetActive(value);
		}
	}

	public void OnClick()
	{
		if (null != OnClickAction)
		{
			OnClickAction(PlayerId);
		}
	}

	public void OnShowOperatePanel()
	{
		// Ignores taps made before RefreshUI and taps on the local player's own row.
		if (null != m_PlayerAttrData && PlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
		{
			var friendInfo = new FriendInfo();
			friendInfo.id = m_PlayerAttrData.RoleId;
			friendInfo.isVIP = m_PlayerAttrData.IsVip;
			friendInfo.vipLevel = m_PlayerAttrData.VipLevel;
			friendInfo.level = m_PlayerAttrData.Level;
			friendInfo.sex = m_PlayerAttrData.Sex;
			friendInfo.name = m_PlayerAttrData.Name;
			friendInfo.headFrameID = m_PlayerAttrData.HeadFrameID;

			List<EOperateBtnId> operateIds = new List<EOperateBtnId>();

			// The invite entry and its callback are added only when the local player's dance-group
			// authority includes CanInvite. Otherwise the panel opens with an empty operation
			// list.
			if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().
				Contains(Protocols.EDGJobAuthority.CanInvite))
			{
				operateIds.Add(EOperateBtnId.InviteDanceGroup);

				CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction =
					() =>
					{
						GuildLogic.Instance.InviteJoinDanceGroup(friendInfo.id);
					};
			}

			CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, operateIds, PlayerId);
		}
	}

	private string GetLocationById(int locationId)
	{
		LocationStaticData locationStaticData = GlobalFunc.GetStaticDataById<LocationStaticData>(locationId);
		if (null != locationStaticData)
		{
			return locationStaticData.Name;
		}
		else
		{
			// An unknown location id shows the configured fallback tip instead of a name.
			return SystemTips.GetTipsContent("All_NotConfig");
		}
	}

	private void OnEnable()
	{
		if(m_StarLight > 0)
		{
			m_StarLightIcon.gameObject.SetActive(true);
			m_StarLightText.transform.localScale = Vector3.one;
			m_StarLightText.transform.parent.gameObject.SetActive(true);
			// The coroutine is started by name so that the same string can stop a run left over
			// from an earlier enable before it restarts.
			StopCoroutine("PlayStarLightAnim");
			StartCoroutine("PlayStarLightAnim");
		}
		else
		{
			m_StarLightIcon.gameObject.SetActive(false);
			m_StarLightText.transform.parent.gameObject.SetActive(false);
			StopCoroutine("PlayStarLightAnim");
		}

		if (m_CoupleValue > 0)
		{
			m_CoupleIcon.gameObject.SetActive(true);
			m_CoupleText.transform.localScale = Vector3.one;
			m_CoupleText.transform.parent.gameObject.SetActive(true);
			StopCoroutine("PlayCoupleValueAnim");
			StartCoroutine("PlayCoupleValueAnim");
		}
		else
		{
			m_CoupleIcon.gameObject.SetActive(false);
			m_CoupleText.transform.parent.gameObject.SetActive(false);
			StopCoroutine("PlayCoupleValueAnim");
		}
	}

	private void OnDisable()
	{
		if (m_FaceItem != null)
		{
			// Releases the avatar image whenever the row is hidden.
			m_FaceItem.RelaseImage();
		}
	}

	private IEnumerator PlayStarLightAnim()
	{
		int current = 0;
		float time = 0.5f;
		// Counts from 0 to m_StarLight inclusive, waiting 0.5/m_StarLight seconds per step. For
		// example, a value of 5 shows "+0" through "+5" at 0.1-second intervals. The loop only
		// runs when OnEnable has seen a positive value, so the division never uses zero.
		while (current <= m_StarLight)
		{
			m_StarLightText.text = "+" + current.ToString();
			current++;

			yield return new WaitForSeconds(time / m_StarLight);
		}

		int times = 0;
		// Pulses the text toward 1.2 scale. The callback removes the TweenScale component on its
		// first call, which ends the pulse; OnEnable resets the scale to one.
		TweenScale.Tween(m_StarLightText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.1f, delegate
		{
			times++;
			if(times >= 1)
			{
				Destroy(m_StarLightText.GetComponent<TweenScale>());
			}
		});
	}

	private IEnumerator PlayCoupleValueAnim()
	{
		int current = 0;
		float time = 0.5f;
		// Same count-up and pulse as the star-light counter, driven by the intimacy value.
		while (current <= m_CoupleValue)
		{
			m_CoupleText.text = "+" + current.ToString();
			current++;

			yield return new WaitForSeconds(time / m_CoupleValue);
		}

		int times = 0;
		TweenScale.Tween(m_CoupleText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.1f, delegate
		{
			times++;
			if (times >= 1)
			{
				Destroy(m_CoupleText.GetComponent<TweenScale>());
			}
		});
	}
}
