/*
 * Renders one challenge record row: the attacker's card, grade, star icons and team flag, a time
 * stamp, and a summary line. The summary is built from one of four format strings on the owning
 * GBRealTimeRecordView. InitItem stores the record and the resolved stage name so the detail
 * button can later open the detail view with that stage's icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GBRealTimeRecordItem : MonoBehaviour
{
    [SerializeField]
    GBRealTimeRecordView mRealTimeRecordView;
    // 角色信息
    [SerializeField]
    BusinessCardItem m_CardItem;
    [SerializeField]
    Image m_Flag;
    [SerializeField]
    ScoreLevel m_ScoreLevel;
    [SerializeField]
    GameObject[] yinFuArr;

    // 战斗结果
    [SerializeField]
    Text m_TopTimeTxt;
    [SerializeField]
    Text m_TopTxt;

    Protocols.ChallengeRecord m_Record;

    string m_strStageName;

    // 详情
    public void OnClickDetail()
    {
        // Does nothing until InitItem has stored a record.
        if (m_Record != null)
        {
            mRealTimeRecordView.RecordDetailView.ShowView(m_Record, GuildBattleLogic.Instance.GetStageIconNameByStageName(m_strStageName));
        }
    }

    public void InitItem(Protocols.ChallengeRecord record)
    {
        m_Record = record;

        // Formats challengeTime as a 24-hour clock time.
        m_TopTimeTxt.text = record.challengeTime.ToString("HH:mm:ss");

        // 头部信息
        BusinessCardItem card = m_CardItem;
        BusinessCardInfo info = new BusinessCardInfo();
        info.RoleId = record.attacker.playerInfo.id;
        info.IsVIP = record.attacker.playerInfo.isVIP;
        info.Level = record.attacker.playerInfo.level;
        info.RoleName = record.attacker.playerInfo.name;
        info.Sex = record.attacker.playerInfo.sex;
        info.VIPLevel = record.attacker.playerInfo.vipLevel;
        info.HeadIcon = record.attacker.playerInfo.headIcon;
        info.HeadFrameID = record.attacker.playerInfo.headFrameID;
        card.RefreshUI(info);


        m_ScoreLevel.RefreshUI(record.attacker.grade);

        // An icon is shown for each index below the star count; e.g. 2 stars with 3 icons shows
        // two icons and hides the third.
        for (int i = 0; i < yinFuArr.Length; i++)
        {
            if (i < record.attacker.stars)
                yinFuArr[i].SetActive(true);
            else
                yinFuArr[i].SetActive(false);
        }

        // Same flag rule as GBRankItem: the player's own group is Blue and any other group is Red.
        GBRankRecordView.TeamSide side = record.attacker.groupId!= GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId ? GBRankRecordView.TeamSide.Red : GBRankRecordView.TeamSide.Blue;
        m_Flag.sprite = mRealTimeRecordView.FlagSprites[(int)side];

        // The attacker's stage name is preferred; the record-level name is used when it is null or
        // empty.
        m_strStageName = record.attacker.stageName;
        if (string.IsNullOrEmpty(m_strStageName))
        {
            m_strStageName = record.stageName;
        }

        // A missing defender or missing defender player info yields an empty name, id 0 and an
        // empty team name, which steers the text choice below.
        string strDefenderName = record.defender == null || record.defender.playerInfo == null ? string.Empty : record.defender.playerInfo.name;

        ulong ulDefenderId = record.defender == null || record.defender.playerInfo == null ? 0 : record.defender.playerInfo.id;

        string strDefenderTeamName = record.defender == null || record.defender.playerInfo == null ? string.Empty : record.defender.danceGroupName;

        // 中间战斗文字
        int nIdx = 0;
        // Exactly four tips are needed because nIdx ranges from 0 to 3. Otherwise the summary is
        // cleared and the method returns, with the card, stars and flag already set.
        if (mRealTimeRecordView.Tips.Length != 4)
        {
            GlobalFunc.LogError("GBRealTimeRecord Error:Tips init wrong!");
            m_TopTxt.text = string.Empty;
            return;
        }
        // winOrLose 0 selects tip 1. Otherwise, a defender distinct from the attacker with a
        // non-empty name and team has its mark compared: an attacker mark not above the defender's
        // selects 0, and a higher one selects 3. Any other case selects 2.
        if (record.winOrLose == 0)
        {
            nIdx = 1;

        }
        else if (ulDefenderId != record.attacker.playerInfo.id && strDefenderName.Length > 0 && strDefenderTeamName.Length > 0)
        {
            // 非系统自动战斗
            if (record.attacker.mark <= record.defender.mark)
            {
                nIdx = 0;
            }
            else
            {
                nIdx = 3;
            }
        }
        else
        {
            nIdx = 2;
        }

        // Arguments map to {0} attacker name, {1} attacker group, {2} stage, {3} defender name,
        // {4} defender team, {5} stars and {6} extraScores.
        m_TopTxt.text = string.Format(mRealTimeRecordView.Tips[nIdx], record.attacker.playerInfo.name,
            record.attacker.danceGroupName, m_strStageName, strDefenderName, strDefenderTeamName, 
            record.attacker.stars, record.extraScores);
    }
}
