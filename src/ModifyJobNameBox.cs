/*
 * Edits the five job titles of the dance group. SetModifyJobBox fills the input fields with the
 * current names. Confirming checks each field in a fixed order and sends PlayerRenameDGJobNameReq
 * with only the non-empty titles. The default button sends all five default titles, read from tip
 * text. Every path closes the box, including a failed check.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class ModifyJobNameBox : MonoBehaviour {
    [SerializeField] private InputField m_LeaderText;
    [SerializeField] private InputField m_ViceLeaderText;
    [SerializeField] private InputField m_MangerText;
    [SerializeField] private InputField m_EliteText;
    [SerializeField] private InputField m_MemberText;

    /// <summary>
    /// This dictionary is cleared before each request and then handed to the request itself.
    /// </summary>
    private Dictionary<EDGJob, string> m_AppointModifyJobName = new Dictionary<EDGJob, string>();


    /// <summary>
    /// 设置舞团职位
    /// </summary>
    public void SetModifyJobBox()
    {
        //设置职位名字为当前舞团职位名字
        m_LeaderText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(EDGJob.Leader);
        m_ViceLeaderText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(EDGJob.ViceLeader);
        m_MangerText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(EDGJob.Manager);
        m_EliteText.text =  MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(EDGJob.Elite);
        m_MemberText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(EDGJob.Member);

        
    }

    /// <summary>
    /// 关闭修改职位名字界面
    /// </summary>
    public void OnCloseModifyJobNameBox()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 确认修改
    /// </summary>
    public void OnAffirmModify()
    {
        m_AppointModifyJobName.Clear();
        // If all five fields are empty, a tip is shown and the box closes without sending.
        if ( 0 == m_LeaderText.text.Length &&0 == m_ViceLeaderText.text.Length && 0 == m_EliteText.text.Length && 0 == m_MangerText.text.Length
            && 0 == m_MemberText.text.Length)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameEmpty"), "", null), null);
            this.gameObject.SetActive(false);
            return;
        }

        // Fields are checked in the order Leader, ViceLeader, Manager, Elite, Member. An empty
        // field is left out, 1 to 12 characters are included, and more than 12 clears that field,
        // shows a tip and closes without sending. Example: Leader "abc" with a 13-character
        // ViceLeader sends nothing, clears ViceLeader and keeps Leader.
        if (m_LeaderText.text.Length > 0 && m_LeaderText.text.Length <= 12)
        {
            m_AppointModifyJobName.Add(EDGJob.Leader, m_LeaderText.text);
        }
        else if (m_LeaderText.text.Length > 12)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameLengthTooLong"), "", null), null);
            m_LeaderText.text = string.Empty;
            this.gameObject.SetActive(false);
            return;
        }

        if (m_ViceLeaderText.text.Length > 0 && m_ViceLeaderText.text.Length <= 12)
        {
            m_AppointModifyJobName.Add(EDGJob.ViceLeader, m_ViceLeaderText.text);
        }
        else if (m_ViceLeaderText.text.Length > 12)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameLengthTooLong"), "", null), null);
            m_ViceLeaderText.text = string.Empty;
            this.gameObject.SetActive(false);
            return;
        }

        if (m_MangerText.text.Length > 0 && m_MangerText.text.Length <= 12)
        {
            m_AppointModifyJobName.Add(EDGJob.Manager, m_MangerText.text);
        }
        else if (m_MangerText.text.Length > 12)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameLengthTooLong"), "", null), null);
            m_MangerText.text = string.Empty;
            this.gameObject.SetActive(false);
            return;
        }

        if (m_EliteText.text.Length > 0 && m_EliteText.text.Length <= 12)
        {
            m_AppointModifyJobName.Add(EDGJob.Elite, m_EliteText.text);
        }
        else if (m_EliteText.text.Length > 12)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameLengthTooLong"), "", null), null);
            m_EliteText.text = string.Empty;
            this.gameObject.SetActive(false);
            return;
        }

        if (m_MemberText.text.Length > 0 && m_MemberText.text.Length <= 12)
        {
            m_AppointModifyJobName.Add(EDGJob.Member, m_MemberText.text);
        }
        else if (m_MemberText.text.Length > 12)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ModifyJobNameLengthTooLong"), "", null), null);
            m_MemberText.text = string.Empty;
            this.gameObject.SetActive(false);
            return;
        }

        // Only titles that passed the check are in the request, so the blank fields are left out
        // of the request.
        PlayerRenameDGJobNameReq playerRenameReq = new PlayerRenameDGJobNameReq();
        playerRenameReq.dictJobName = m_AppointModifyJobName;
        playerRenameReq.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;

        ClientNet.SendMessage(playerRenameReq);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 一键恢复按钮
    /// </summary>
    public void OnDefaultButton()
    {
        //“舞长”，“副舞长”，“舞监”，“精英”，“成员”
        if (m_AppointModifyJobName != null)
        {
            m_AppointModifyJobName.Clear();
        }

        // All five titles are replaced with the default names from tip text, whatever the fields
        // show. The request is sent at once, without the length check or a confirmation.
        m_AppointModifyJobName.Add(EDGJob.Leader, SystemTips.GetTipsContent("Guild_DefaultLeaderName"));
        m_AppointModifyJobName.Add(EDGJob.ViceLeader, SystemTips.GetTipsContent("Guild_DefaultViceLeaderName"));
        m_AppointModifyJobName.Add(EDGJob.Manager, SystemTips.GetTipsContent("Guild_DefaultManagerName"));
        m_AppointModifyJobName.Add(EDGJob.Elite, SystemTips.GetTipsContent("Guild_DefaultEliteName"));
        m_AppointModifyJobName.Add(EDGJob.Member, SystemTips.GetTipsContent("Guild_DefaultMemberName"));

        PlayerRenameDGJobNameReq playerRenameReq = new PlayerRenameDGJobNameReq();
        playerRenameReq.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        playerRenameReq.dictJobName = m_AppointModifyJobName;
        ClientNet.SendMessage(playerRenameReq);
        this.gameObject.SetActive(false);
    }
}
