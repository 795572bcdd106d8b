/*
 * Lets a player choose a new guild job for one member from a drop-down and sends the change to the
 * server. InitAppointJobBox must run first, since it stores the member, fills the job buttons and
 * resets the pending choice. OnModifyJobButton opens or closes the list with size and rotation
 * tweens, and their finish callbacks set m_IsShow. OnSelectJobButton records the pick and closes
 * the list, and OnAffirmModify sends the request, asking for extra confirmation when the pick is
 * Leader.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;
public class AppointJobBox : MonoBehaviour
{
    [SerializeField] private GameObject m_JobArrow;
    [SerializeField] private GameObject m_JobGroupMask;
    [SerializeField] private Text m_PlayerName;
    [SerializeField] private Text m_ButtonText;
    [SerializeField] private JobButtonElem[] m_JobButtonElems;
    [SerializeField] private GridLayoutGroup m_GroupLayout;
    /// <summary>
    /// Becomes true only once the open tween has finished, and false again only once the close
    /// tween has finished.
    /// </summary>
    private bool m_IsShow = false;
    private DGMemberInfo m_MemberInfo;
    /// <summary>
    /// Job picked in the drop-down but not yet sent; starts equal to the member's current job.
    /// </summary>
    private EDGJob m_TargetJob;

    public void InitAppointJobBox(DGMemberInfo memberInfo)
    {
        m_MemberInfo = memberInfo;
        m_PlayerName.text = memberInfo.name;
        EDGJob myJob = memberInfo.job;
        m_ButtonText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(myJob);
        int index = 0;

        // A viewer who is the guild leader may also offer Leader; anyone else starts at
        // ViceLeader, so Leader is not listed for them.
        EDGJob stratPos;
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.leaderId)
        {
            stratPos = EDGJob.Leader;
        }
        else
        {
            stratPos = EDGJob.ViceLeader;
        }
        // Steps through the enum values from the start job up to Member, skips the member's
        // current job and fills buttons from index 0.
        for (EDGJob pos = stratPos; pos <= EDGJob.Member; pos++)
        {
            if (pos != myJob)
            {
                m_JobButtonElems[index].SetDGJobButton(pos);
                index++;
            }
        }

        // Hides every button from the last one down to the first unfilled slot; with 5 buttons and
        // 3 filled, buttons 4 and 3 are hidden.
        for (int i = m_JobButtonElems.Length -1; i > index-1; --i)
        {
            m_JobButtonElems[i].gameObject.SetActive(false);
        }

        // Because of this reset, confirming without a pick sends nothing.
        m_TargetJob = m_MemberInfo.job;
    }

    private void ShowComboBox()
    {
        Vector2 cellSize = m_GroupLayout.cellSize;
        // The height counts every button in the array, hidden ones included, plus two extra
        // spacings; with cell height 40, spacing 5 and 4 buttons it is 45 * 4 + 10 = 190.
        float offsetY = (cellSize.y + m_GroupLayout.spacing.y) * m_JobButtonElems.Length + m_GroupLayout.spacing.y * 2f;
        TweenSize.Tween(m_JobGroupMask, new Vector2(140, offsetY), EaseType.Spring, LoopType.None, 0.4f,ShowFinish);
        TweenRotation.Tween(m_JobArrow, new Vector3(0, 180, 90), true, EaseType.Linear, LoopType.None, 0.2f, null);
    }

    private void HideComboBox()
    {
        TweenSize.Tween(m_JobGroupMask, new Vector2(140, 0), EaseType.Linear, LoopType.None, 0.3f, HideFinish);
        TweenRotation.Tween(m_JobArrow, new Vector3(0, 180, 0), true, EaseType.Linear, LoopType.None, 0.2f, null);
    }

    void ShowFinish()
    {
        m_IsShow = true;
    }
    void HideFinish()
    {
        m_IsShow = false;
    }

    public void OnModifyJobButton()
    {
        if (!m_IsShow)
        {
            ShowComboBox();
        }
        else
        {
            HideComboBox();
        }
    }

    public void OnSelectJobButton(JobButtonElem jobButton)
    {
        m_TargetJob = jobButton.m_DGJob;
        m_ButtonText.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(jobButton.m_DGJob);
        HideComboBox();
    }

    public void OnAffirmModify()
    {
        // While the list is open, confirm only closes it, and a request is sent only if the pick
        // differs from the current job.
        if (!m_IsShow)
        {
            PlayerChangeMemberJobReq playerChangeMemberJobReq = new PlayerChangeMemberJobReq();
            playerChangeMemberJobReq.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            playerChangeMemberJobReq.id = m_MemberInfo.id;
            string showTips = null;
            if (m_MemberInfo.job != m_TargetJob)
            {
                if (m_TargetJob == EDGJob.Leader)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_DoTransferChaiman",m_MemberInfo.name), string.Empty, null, false), 
                   delegate
                    {
                        // 3 * 24 * 60 * 60 is 259200. The second warning appears when logoutTime
                        // reaches that value, or else when the status is below Normal.
                        if(m_MemberInfo.logoutTime >= 3 * 24 * 60 * 60)
                        {
                            showTips = SystemTips.GetTipsContent("Guild_TransferTargetSignInLess", m_MemberInfo.name);
                        } else if(m_MemberInfo.status < (int)EDGMemberStatus.Normal)
                        {
                            showTips = SystemTips.GetTipsContent("Guild_TransferTargetNotActive", m_MemberInfo.name);
                        }
                        if(showTips != null)
                        {
                            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(showTips, string.Empty, null, false), 
                              () => { 
                                playerChangeMemberJobReq.job = m_TargetJob;
                                ClientNet.SendMessage(playerChangeMemberJobReq);
                            }, null, false);
                        }
                        else
                        {
                            playerChangeMemberJobReq.job = m_TargetJob;
                            ClientNet.SendMessage(playerChangeMemberJobReq);
                        }
                    }, null, false);
                    // The box closes as soon as the first question is shown, and the captured
                    // request and member are still used when the player answers.
                    gameObject.SetActive(false);
                }
                else
                {
                    playerChangeMemberJobReq.job = m_TargetJob;
                    ClientNet.SendMessage(playerChangeMemberJobReq);
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            HideComboBox();
        }
        
    }

    public void OnCancelAppointJobBox()
    {
        // m_IsShow still holds its old value here because HideFinish runs later, so a click while
        // the list is open only closes the list.
        HideComboBox();
        if (!m_IsShow)
        {
            gameObject.SetActive(false);
        }

    }
}
