/*
 * Fills a two-column end-of-stage score panel: one column with the local player's figures and one
 * with another player's, each showing combo, continuous-perfect count and the number of hits at
 * each of the five rounding ranks. InitMyScoreInfo writes only the local fields and
 * RefreshOthersScoreInfo writes only the compare fields, so the two can be called in any order and
 * repeatedly. Passing null to either blanks its column instead of leaving old numbers visible.
 */
using Protocols;
using UnityEngine;

public class MyScoresInfo : MonoBehaviour {
    [SerializeField]
    private UnityEngine.UI.Text m_ComboCount = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareComboCount = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Combo_P_Count = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareCombo_P_Count = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Perfect = null;
    [SerializeField]
    private UnityEngine.UI.Text m_ComparePerfect = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Great = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareGreat = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Good = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareGood = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Bad = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareBad = null;
    [SerializeField]
    private UnityEngine.UI.Text m_Miss = null;
    [SerializeField]
    private UnityEngine.UI.Text m_CompareMiss = null;

    [SerializeField]
    private UnityEngine.UI.Text m_OthersNameText = null;

    [SerializeField]
    private GameObject m_LoveTag = null;
    [SerializeField]
    private GameObject m_VsTag = null;

    /// <summary>
    /// Each rank count is read from info.dictRankNum by its ERoundRank key, so the info must carry
    /// an entry for Perfect, Great, Good, Bad and Miss.
    /// </summary>
    public void InitMyScoreInfo(EndStagePlayerInfo info) {
        if (info != null) {
            m_ComboCount.text = info.comboNum.ToString();
            m_Combo_P_Count.text = info.continuePerfectNum.ToString();
            m_Perfect.text = info.dictRankNum[ERoundRank.Perfect].ToString();
            m_Great.text = info.dictRankNum[ERoundRank.Great].ToString();
            m_Good.text = info.dictRankNum[ERoundRank.Good].ToString();
            m_Bad.text = info.dictRankNum[ERoundRank.Bad].ToString();
            m_Miss.text = info.dictRankNum[ERoundRank.Miss].ToString();
        } else {
            m_ComboCount.text = string.Empty;
            m_Combo_P_Count.text = string.Empty;
            m_Perfect.text = string.Empty;
            m_Great.text = string.Empty;
            m_Good.text = string.Empty;
            m_Bad.text = string.Empty;
            m_Miss.text = string.Empty;
        }
    }

    /// <summary>
    /// Exactly one of the two tags is shown: loveType true shows the love tag, and the default
    /// false shows the vs tag. The tags are switched before the null check, so they change even
    /// when the column is cleared.
    /// </summary>
    public void RefreshOthersScoreInfo(EndStagePlayerInfo info, bool loveType = false) {
        m_LoveTag.SetActive(loveType);
        m_VsTag.SetActive(!loveType);
        if (info != null) {
            m_CompareComboCount.text = info.comboNum.ToString();
            m_CompareCombo_P_Count.text = info.continuePerfectNum.ToString();
            m_ComparePerfect.text = info.dictRankNum[ERoundRank.Perfect].ToString();
            m_CompareGreat.text = info.dictRankNum[ERoundRank.Great].ToString();
            m_CompareGood.text = info.dictRankNum[ERoundRank.Good].ToString();
            m_CompareBad.text = info.dictRankNum[ERoundRank.Bad].ToString();
            m_CompareMiss.text = info.dictRankNum[ERoundRank.Miss].ToString();
            // The other player's name comes from the wait-room player list by info.id, not from
            // the score info itself.
            var player = WaitRoomLogic.waitRoomlogic.GetPlayerById(info.id);
            m_OthersNameText.text = player.PlayerInfo.playerName;
        } else {
            m_CompareComboCount.text = string.Empty;
            m_CompareCombo_P_Count.text = string.Empty;
            m_ComparePerfect.text = string.Empty;
            m_CompareGreat.text = string.Empty;
            m_CompareGood.text = string.Empty;
            m_CompareBad.text = string.Empty;
            m_CompareMiss.text = string.Empty;
            // The name text is cleared here as well, since the non-null branch is its only writer.
            m_OthersNameText.text = string.Empty;
        }
    }
}
