/*
 * Fills a record-detail panel from a ChallengeRecord. The challenger half always shows that
 * player's card, score, grade, stars and per-rank hit counts. The occupant half shows the same
 * stats for the defending player, or, when the record has no defender, zeroed counts with a stage
 * icon and name. A name is replaced by a localized label when its player id equals the main
 * player's role id. ShowView activates the object only after filling every widget, and a null
 * record hides it, as HideView does.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBRecordDetail : MonoBehaviour
{
	[SerializeField]
	private GameObject m_WinLogo;

	[SerializeField]
	private BusinessCardItem m_ChallengerInfo;
	[SerializeField]
	private BusinessCardItem m_OccupantInfo;

	[SerializeField]
	private Text m_ChallengerScoreTxt;
	[SerializeField]
	private ScoreLevel m_ChallengerScoreLevel;
	[SerializeField]
	private Text m_ChallengerNameTxt;
	/// <summary>
	/// Star markers in display order; ShowView lights the first `stars` of them, so the array
	/// length caps how many stars can appear.
	/// </summary>
	[SerializeField]
	private GameObject[] m_ChallengerNoteArr;

	[SerializeField]
	private Text m_OccupantScoreTxt;
	[SerializeField]
	private ScoreLevel m_OccupantScoreLevel;
	[SerializeField]
	private Text m_OccupantNameTxt;
	[SerializeField]
	private GameObject[] m_OccupantNoteArr;
	/// <summary>
	/// Container for the defending player's card and score, hidden when the record has no defender.
	/// </summary>
	[SerializeField]
	private GameObject m_OccupantContent;

	[SerializeField]
	private Text m_ChallengerPerfectTxt;
	[SerializeField]
	private Text m_ChallengerGreatTxt;
	[SerializeField]
	private Text m_ChallengerGoodTxt;
	[SerializeField]
	private Text m_ChallengerBadTxt;
	[SerializeField]
	private Text m_ChallengerMissTxt;
	[SerializeField]
	private Text m_ChallengerComboTxt;
	[SerializeField]
	private Text m_ChallengerConPTxt;

	[SerializeField]
	private Text m_OccupantPerfectTxt;
	[SerializeField]
	private Text m_OccupantGreatTxt;
	[SerializeField]
	private Text m_OccupantGoodTxt;
	[SerializeField]
	private Text m_OccupantBadTxt;
	[SerializeField]
	private Text m_OccupantMissTxt;
	[SerializeField]
	private Text m_OccupantComboTxt;
	[SerializeField]
	private Text m_OccupantConPTxt;

	[SerializeField]
	private Image m_StageIcon;
	[SerializeField]
	private Text m_StageName;
	/// <summary>
	/// Candidate stage sprites, matched by Sprite.name against the stageIconName passed to
	/// ShowView.
	/// </summary>
	[SerializeField]
	private Sprite[] m_StageIconArr;
 
	/// <summary>
	/// stageIconName is used only when the record has no defender.
	/// </summary>
	public void ShowView(ChallengeRecord record, string stageIconName)
	{
		if (record != null)
		{
			// A winOrLose of 1 shows the win logo; any other value hides it.
			m_WinLogo.SetActive(record.winOrLose == 1);

			m_ChallengerInfo.RefreshUI(new BusinessCardInfo()
			{
				IsVIP = record.attacker.playerInfo.isVIP,
				Level = record.attacker.playerInfo.level,
				RoleId = record.attacker.playerInfo.id,
				RoleName = record.attacker.playerInfo.name,
				Sex = record.attacker.playerInfo.sex,
				VIPLevel = record.attacker.playerInfo.vipLevel,
				HeadIcon = record.attacker.playerInfo.headIcon,
				HeadFrameID = record.attacker.playerInfo.headFrameID
			});

			m_ChallengerScoreTxt.text = record.attacker.mark.ToString();
			m_ChallengerScoreLevel.RefreshUI(record.attacker.grade);
			// Compared by role id: when the challenger is the local main player, the localized
			// own-rating label replaces the name.
			m_ChallengerNameTxt.text = record.attacker.playerInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId ? record.attacker.playerInfo.name : SystemTips.GetTipsContent("GuildBattle_MyRatingLabel");

			for (int i = 0 ; i < m_ChallengerNoteArr.Length ; i++)
			{
				// Example: stars = 3 with five markers turns on indices 0 to 2 and turns off 3 and
				// 4; zero or negative stars hide all of them.
				m_ChallengerNoteArr[i].SetActive(i < record.attacker.stars);
			}

			// dictRankNum is indexed directly, so each of the five ranks must be a key or the
			// lookup throws and the rest of the panel stays unfilled.
			m_ChallengerPerfectTxt.text = record.attacker.dictRankNum[ERoundRank.Perfect].ToString();
			m_ChallengerGreatTxt.text = record.attacker.dictRankNum[ERoundRank.Great].ToString();
			m_ChallengerGoodTxt.text = record.attacker.dictRankNum[ERoundRank.Good].ToString();
			m_ChallengerBadTxt.text = record.attacker.dictRankNum[ERoundRank.Bad].ToString();
			m_ChallengerMissTxt.text = record.attacker.dictRankNum[ERoundRank.Miss].ToString();
			m_ChallengerComboTxt.text = record.attacker.comboNum.ToString();
			m_ChallengerConPTxt.text = record.attacker.continuePerfectNum.ToString();

			// Without a defender, the stage stands in for the occupant: its name fills both the
			// stage label and the occupant name, and every count is reset to 0 so values from a
			// previously shown record don't remain on the reused widgets.
			if (record.defender == null)
			{
				m_OccupantContent.SetActive(false);

				for (int j = 0 ; j < m_OccupantNoteArr.Length ; j++)
				{
					m_OccupantNoteArr[j].SetActive(false);
				}

				m_OccupantPerfectTxt.text = "0";
				m_OccupantGreatTxt.text = "0";
				m_OccupantGoodTxt.text = "0";
				m_OccupantBadTxt.text = "0";
				m_OccupantMissTxt.text = "0";
				m_OccupantComboTxt.text = "0";
				m_OccupantConPTxt.text = "0";

				// When no sprite matches, the icon is hidden rather than left showing the previous
				// record's sprite.
				Sprite stageSprite = GetStageSpriteByName(stageIconName);
				if (stageSprite != null)
				{
					m_StageIcon.sprite = stageSprite;
					m_StageIcon.gameObject.SetActive(true);
				}
				else
				{
					m_StageIcon.gameObject.SetActive(false);
				}

				m_StageName.text = record.stageName;
				m_OccupantNameTxt.text = record.stageName;
			}
			else
			{
				// Reactivated here because an earlier no-defender record may have hidden it.
				m_OccupantContent.SetActive(true);

				m_OccupantInfo.RefreshUI(new BusinessCardInfo()
				{
					IsVIP = record.defender.playerInfo.isVIP,
					Level = record.defender.playerInfo.level,
					RoleId = record.defender.playerInfo.id,
					RoleName = record.defender.playerInfo.name,
					Sex = record.defender.playerInfo.sex,
					VIPLevel = record.defender.playerInfo.vipLevel,
					HeadIcon = record.defender.playerInfo.headIcon,
					HeadFrameID = record.defender.playerInfo.headFrameID
				});

				m_OccupantScoreTxt.text = record.defender.mark.ToString();
				m_OccupantScoreLevel.RefreshUI(record.defender.grade);
				m_OccupantNameTxt.text = record.defender.playerInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId ? record.defender.playerInfo.name : SystemTips.GetTipsContent("GuildBattle_MyRatingLabel");

				for (int j = 0 ; j < m_OccupantNoteArr.Length ; j++)
				{
					m_OccupantNoteArr[j].SetActive(j < record.defender.stars);
				}
					
				m_OccupantPerfectTxt.text = record.defender.dictRankNum[ERoundRank.Perfect].ToString();
				m_OccupantGreatTxt.text = record.defender.dictRankNum[ERoundRank.Great].ToString();
				m_OccupantGoodTxt.text = record.defender.dictRankNum[ERoundRank.Good].ToString();
				m_OccupantBadTxt.text = record.defender.dictRankNum[ERoundRank.Bad].ToString();
				m_OccupantMissTxt.text = record.defender.dictRankNum[ERoundRank.Miss].ToString();
				m_OccupantComboTxt.text = record.defender.comboNum.ToString();
				m_OccupantConPTxt.text = record.defender.continuePerfectNum.ToString();

				// The stage label and icon only apply to the no-defender case, so they are cleared
				// here.
				m_StageName.text = string.Empty;
				m_StageIcon.gameObject.SetActive(false);
			}

			SetViewVisible(true);
		}
		else
		{
			SetViewVisible(false);
		}
	}

	public void HideView()
	{
		SetViewVisible(false);
	}

	private void SetViewVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}

	/// <summary>
	/// Linear scan that returns the first sprite whose name equals stageIconName by ordinal,
	/// case-sensitive comparison; returns null when nothing matches or the array is empty.
	/// </summary>
	private Sprite GetStageSpriteByName(string stageIconName)
	{
		for (var i = 0; i < m_StageIconArr.Length; i++)
		{
			if (m_StageIconArr[i].name.Equals(stageIconName))
			{
				return m_StageIconArr[i];
			}
		}

		return null;
	}
}
