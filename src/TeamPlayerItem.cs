/*
 * Renders one player row of an end-of-stage team result and plays its reward animations. RefreshUI
 * fills score, grade and exp from the round info, takes name, VIP, sex, location and face from
 * that player's wait-room attributes, and stores the star-light and intimacy gains. OnEnable reads
 * those stored gains, so RefreshUI has to run before the row is activated. TeamRankItem
 * deactivates each row before RefreshUI and reactivates it after, which re-runs OnEnable with the
 * new values. Clicks pass the player id to OnClickAction, and OnShowOperatePanel opens the shared
 * operate panel for other players.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;

public class TeamPlayerItem : MonoBehaviour
{
    public Action<ulong> OnClickAction { get; set; }
    public ulong PlayerId { get; set; }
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
    [SerializeField] private Text m_ExpText;

    private PlayerAttrData m_PlayerAttrData;

    private int m_StarLight;

    private int m_CoupleValue;
    public void RefreshUI(EndStagePlayerInfo info,int exp)
    {
        PlayerId = info.id;
        m_ScoreLevel.RefreshUI(info.grade);
        m_ScoreText.text = info.mark.ToString();

        m_PlayerAttrData = new PlayerAttrData();
        // Attributes come from the wait-room record for the same id. They are decoded and merged
        // into a fresh PlayerAttrData, so values from a previously shown player are not kept.
        PlayerAttrClientNtf playerAttr = WaitRoomLogic.waitRoomlogic.GetPlayerById(PlayerId).PlayerInfo.attrs;
        playerAttr.Decode();
        m_PlayerAttrData.Merge(playerAttr.AttrsDict);

        m_NameText.text = m_PlayerAttrData.Name;
        m_VipImg.sprite = CommonUI.Instance.GetVipSmallSprite(m_PlayerAttrData.IsVip, m_PlayerAttrData.VipLevel);
        m_VipImg.SetNativeSize();
        // The VIP sprite is set even for non-VIP players, but the image is shown only when IsVip
        // is true.
        m_VipImg.gameObject.SetActive(m_PlayerAttrData.IsVip);

        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(m_PlayerAttrData.Sex);
        m_SexImg.SetNativeSize();

        m_LoactionText.text = GetLocationById(m_PlayerAttrData.Location);

        m_ExpText.text = "+" + info.exp;

        // Kept for OnEnable, which shows these gains and counts them up. A value of zero or less
        // hides the matching icon and label.
        m_StarLight = info.starLight;
        m_CoupleValue = info.intimacy;

        m_FaceItem.InitImageItem(PlayerId, m_PlayerAttrData.Sex, m_PlayerAttrData.Avatar, m_PlayerAttrData.HeadFrameID);
    }

    public bool Checked
    {
        set {m_CheckedImg.gameObject.SetActive(value); }
    }

    public void OnClick()
    {
        if(OnClickAction != null)
        {
            OnClickAction(PlayerId);
        }
    }

    public void OnShowOperatePanel()
    {
        // Does nothing until RefreshUI has filled the attributes, and does nothing for the local
        // player's own row.
        if (m_PlayerAttrData!=null && PlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            FriendInfo info = new FriendInfo();
            info.id = m_PlayerAttrData.RoleId;
            info.isVIP = m_PlayerAttrData.IsVip;
            info.vipLevel = m_PlayerAttrData.VipLevel;
            info.level = m_PlayerAttrData.Level;
            info.sex = m_PlayerAttrData.Sex;
            info.name = m_PlayerAttrData.Name;
            info.headFrameID = m_PlayerAttrData.HeadFrameID;

            List<EOperateBtnId> operateBtnIdList = new List<EOperateBtnId>();
            // The invite button and its callback are added only when the local player's
            // dance-group authority includes CanInvite. Otherwise the panel opens with an empty
            // button list. The callback captures this row's role id.
            if (MyDanceGroupData.s_MyDanceGroupData.GetMyAuthority().Contains(EDGJobAuthority.CanInvite))
            {
                operateBtnIdList.Add(EOperateBtnId.InviteDanceGroup);
                CommonUI.Instance.OperatePanel.OnInviteJoinDanceGroupAction = () => { GuildLogic.Instance.InviteJoinDanceGroup(info.id); };
            }
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, operateBtnIdList, PlayerId);
        }
    }

    private string GetLocationById(int locationId)
    {
        LocationStaticData staticData = GlobalFunc.GetStaticDataById<LocationStaticData>(locationId);
        if (staticData!=null)
        {
            return staticData.Name;
        }
        else
        {
            return SystemTips.GetTipsContent("All_NotConfig");
        }
    }

    void OnEnable()
    {
        if (m_StarLight > 0)
        {
            m_StarLightIcon.gameObject.SetActive(true);
            // Scale is reset to one before the pulse restarts, so a label left enlarged by an
            // earlier run starts from normal size.
            m_StarLightText.transform.localScale = Vector3.one;
            m_StarLightText.transform.parent.gameObject.SetActive(true);
            // Stopping by name before starting keeps a re-enabled row from running two counters on
            // the same label.
            StopCoroutine("PlayStarLightAnim");
            StartCoroutine("PlayStarLightAnim");
        }
        else
        {
            m_StarLightIcon.gameObject.SetActive(false);
            m_StarLightText.transform.parent.gameObject.SetActive(false);
            StopCoroutine("PlayStarLightAnim");
        }

        if(m_CoupleValue > 0)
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

    void OnDisable()
    {
        if (m_FaceItem != null)
        {
            // Disabling releases the face image. RefreshUI loads it again through InitImageItem on
            // the next fill.
            m_FaceItem.RelaseImage();
        }
    }

    /// <summary>
    /// Counts the label from +0 up to +m_StarLight inclusive, waiting 0.5 / m_StarLight seconds per
    /// step. With 5 that gives six texts and six 0.1 s waits, about 0.6 s. OnEnable starts this
    /// only when m_StarLight is above zero, so that call never divides by zero. A ping-pong pulse
    /// to 1.2 scale over 0.1 s follows, and its first finish callback removes the TweenScale
    /// component.
    /// </summary>
    IEnumerator PlayStarLightAnim()
    {
        int number = 0;
        float time = 0.5f;
        while (number <= m_StarLight)
        {
            m_StarLightText.text = "+" + number;
            number++;
            yield return new WaitForSeconds(time / m_StarLight);
        }
        int loop = 0;
        TweenScale.Tween(m_StarLightText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.1f,
            new TweenFinishCB(() =>
            {
                loop++;
                if (loop >= 1)
                {
                    Destroy(m_StarLightText.GetComponent<TweenScale>());
                }
            }));
    }

    /// <summary>
    /// Same count-up and pulse as PlayStarLightAnim, driven by m_CoupleValue and the couple label.
    /// </summary>
    IEnumerator PlayCoupleValueAnim()
    {
        int number = 0;
        float time = 0.5f;
        while (number <= m_CoupleValue)
        {
            m_CoupleText.text = "+" + number;
            number++;
            yield return new WaitForSeconds(time / m_CoupleValue);
        }
        int loop = 0;
        TweenScale.Tween(m_CoupleText.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.1f,
            new TweenFinishCB(() =>
            {
                loop++;
                if (loop >= 1)
                {
                    Destroy(m_CoupleText.GetComponent<TweenScale>());
                }
            }));
    }
}
