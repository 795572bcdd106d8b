/*
 * Shows one couple team's round result: its tag, the two partners from the wait room's matching
 * team, each partner's star light, the shared lover exp, scores and a row of hearts. InitUI fills
 * everything from the round info. SetVisible then shows or hides the item and, when it shows it,
 * plays the heart pop and the score roll-up. Index 0 of each paired array is the left partner and
 * index 1 the right. SetVisible reads the scores and heart list that InitUI stores, so InitUI must
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;

public class TrueLoveRankItem : MonoBehaviour
{
    [SerializeField] private GameObject[] m_StarLightObj;
    [SerializeField] private Text[] m_StarLights;
    [SerializeField] private GameObject[] m_CoupleObj;
    [SerializeField] private Text[] m_CoupleValue;
    [SerializeField] private FaceItem[] m_Heads;
    [SerializeField] private Text[] m_Names;
    [SerializeField] private Image[] m_VipImgs;
    [SerializeField] private Text m_DanceScore;
    [SerializeField] private Text m_CoupleScore;
    [SerializeField] private Text m_Experience;
    [SerializeField] private Transform m_HearParent;
    [SerializeField] private Image m_HeartImg;
    [SerializeField] private Sprite[] m_HeartSprites;
    [SerializeField] private GameObject[] m_TeamTags;
    [SerializeField] private Transform m_HeartImgParent;
    [SerializeField] private GameObject m_HideHeartIcon;

    public ELoveTeamType LoveTeamType
    {
        get
        {
            return m_LoveType;
        }
    }

    private ELoveTeamType m_LoveType;

    private int total_Score;

    private int add_Score;

    //爱心列表;
    private List<Image> m_HeartImgs = new List<Image>();

    public void InitUI(EndStageLoverTeamInfo info, ELoveTeamType type, Dictionary<ulong, EndStagePlayerInfo> endInfos)
    {
        m_LoveType = type;
        // Tag 0 is Angel and tag 1 is Demon. Star-light and couple badges start hidden and the
        // heart icon starts shown; the code below turns them on or off for each partner.
        m_TeamTags[0].SetActive(type == ELoveTeamType.Angel);
        m_TeamTags[1].SetActive(type == ELoveTeamType.Demon);
        m_StarLightObj[0].SetActive(false);
        m_StarLightObj[1].SetActive(false);
        m_CoupleObj[0].SetActive(false);
        m_CoupleObj[1].SetActive(false);
        m_HideHeartIcon.SetActive(true);

        // Both sides show the same team-wide lover_exp, visible only when it is above zero.
        for(int i = 0; i < 2; i ++)
        {
            m_CoupleValue[i].text = info.lover_exp.ToString();
            m_CoupleObj[i].SetActive(info.lover_exp > 0);
        }

        // Any type other than Angel reads DemonTeam. A null team or a failed id lookup leaves that
        // side's info null, which hides its head, name and VIP mark below.
        LoveTeamInfo loveInfo = type == ELoveTeamType.Angel ? WaitRoomLogic.waitRoomlogic.AngelTeam : WaitRoomLogic.waitRoomlogic.DemonTeam;
        WaitRoomPlayerInfo wait_info_l = null;
        WaitRoomPlayerInfo wait_info_r = null;
        if(loveInfo != null)
        {
            wait_info_l = WaitRoomLogic.waitRoomlogic.GetPlayerById(loveInfo.Left);
            wait_info_r = WaitRoomLogic.waitRoomlogic.GetPlayerById(loveInfo.Right);
        }
        if(wait_info_l != null)
        {
            m_Heads[0].gameObject.SetActive(true);
            m_Names[0].gameObject.SetActive(true);
            m_Heads[0].InitImageItem(loveInfo.Left, wait_info_l.PlayerBody.PlayerAttr.AttrData.Sex, wait_info_l.PlayerBody.PlayerAttr.AttrData.Avatar,
                wait_info_l.PlayerBody.PlayerAttr.AttrData.HeadFrameID);
            m_Names[0].text = wait_info_l.PlayerBody.PlayerAttr.AttrData.Name;
            if(wait_info_l.PlayerBody.PlayerAttr.AttrData.IsVip)
            {
                m_VipImgs[0].gameObject.SetActive(true);
                m_VipImgs[0].sprite = CommonUI.Instance.GetVipSmallSprite(true, wait_info_l.PlayerBody.PlayerAttr.AttrData.VipLevel);
            }
            else
            {
                m_VipImgs[0].gameObject.SetActive(false);
            }
            // Star light shows only when the end-of-stage dictionary has this id and its value is
            // above zero.
            if(endInfos.ContainsKey(loveInfo.Left) && endInfos[loveInfo.Left].starLight>0)
            {
                m_StarLightObj[0].SetActive(true);
                m_StarLights[0].text = endInfos[loveInfo.Left].starLight.ToString();
            }
            else
            {
                m_StarLightObj[0].SetActive(false);
            }
        }
        else
        {
            m_Heads[0].gameObject.SetActive(false);
            m_Names[0].gameObject.SetActive(false);
            m_VipImgs[0].gameObject.SetActive(false);
            // A missing partner on either side hides the heart icon, even when the other partner
            // is present.
            m_HideHeartIcon.SetActive(false);
        }

        if (wait_info_r != null)
        {
            m_Heads[1].gameObject.SetActive(true);
            m_Names[1].gameObject.SetActive(true);
            m_Heads[1].InitImageItem(loveInfo.Right, wait_info_r.PlayerBody.PlayerAttr.AttrData.Sex, wait_info_r.PlayerBody.PlayerAttr.AttrData.Avatar,
                wait_info_r.PlayerBody.PlayerAttr.AttrData.HeadFrameID);
            m_Names[1].text = wait_info_r.PlayerBody.PlayerAttr.AttrData.Name;
            if (wait_info_r.PlayerBody.PlayerAttr.AttrData.IsVip)
            {
                m_VipImgs[1].gameObject.SetActive(true);
                m_VipImgs[1].sprite = CommonUI.Instance.GetVipSmallSprite(true, wait_info_r.PlayerBody.PlayerAttr.AttrData.VipLevel);
            }
            else
            {
                m_VipImgs[1].gameObject.SetActive(false);
            }

            if (endInfos.ContainsKey(loveInfo.Right) && endInfos[loveInfo.Right].starLight > 0)
            {
                m_StarLightObj[1].SetActive(true);
                m_StarLights[1].text = endInfos[loveInfo.Right].starLight.ToString();
            }
            else
            {
                m_StarLightObj[1].SetActive(false);
            }
        }
        else
        {
            m_Heads[1].gameObject.SetActive(false);
            m_Names[1].gameObject.SetActive(false);
            m_VipImgs[1].gameObject.SetActive(false);
            m_HideHeartIcon.SetActive(false);
        }

        // The full total is shown here. SetVisible later rolls the text from the total minus
        // add_score back up to the total.
        m_DanceScore.text = info.total_score.ToString();
        m_Experience.text = "+" + info.exp.ToString();
        if(info.add_score > 0)
        {
            m_CoupleScore.gameObject.SetActive(true);
            m_CoupleScore.text = "+" + info.add_score.ToString();
        }
        else
        {
            m_CoupleScore.gameObject.SetActive(false);
        }

        // Creates max_star hearts under m_HeartImgParent. The first star hearts get
        // m_HeartSprites[1] and the rest get m_HeartSprites[0]. With max_star 5 and star 3,
        // indexes 0 to 2 use sprite 1 and indexes 3 to 4 use sprite 0.
        for(int i = 0; i < info.max_star; i ++)
        {
            Image image = GameObject.Instantiate(m_HeartImg);
            image.transform.SetParent(m_HeartImgParent);
            RectTransform trans = image.gameObject.GetComponent<RectTransform>();
            if(trans != null)
            {
                GlobalFunc.InitialRectTransform(trans);
            }
            image.sprite = i >= info.star ? m_HeartSprites[0] : m_HeartSprites[1];
            m_HeartImgs.Add(image);
            add_Score = info.add_score;
            total_Score = info.total_score;
            image.gameObject.SetActive(true);
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);

        if(visible)
        {
            for (int i = 0; i < m_HeartImgs.Count; i++)
            {
                // Each heart using m_HeartSprites[1] starts at scale 2 and springs back to 1 over
                // 1 s. For each such heart the score text drops to total minus bonus, and the
                // bonus label is reset to (180, 30). A TipItem, added if absent, moves the label
                // to (180, 35), and its callback hides it. A 1.5 s spin then restores the full
                // total. With a total of 1200 and a bonus of 200, the text shows 1000 and then
                // 1200 after the spin.
                if (m_HeartImgs[i].sprite == m_HeartSprites[1])
                {
                    m_HeartImgs[i].transform.localScale = new Vector3(2, 2, 2);
                    TweenScale.Tween(m_HeartImgs[i].gameObject, new Vector3(1f, 1f, 1f), EaseType.Spring, LoopType.None, 1f);
                    m_DanceScore.text = (total_Score - add_Score).ToString();
                    m_CoupleScore.gameObject.transform.localPosition = new Vector3(180f, 30f, 0f);
                    m_CoupleScore.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    TipItem tip = m_CoupleScore.GetComponent<TipItem>();
                    if (tip == null) tip = m_CoupleScore.gameObject.AddComponent<TipItem>();
                    tip.StartMove(m_CoupleScore.gameObject.transform.localPosition, new Vector3(180f, 35f, 0f), false, 2, delegate { m_CoupleScore.gameObject.SetActive(false); }, true);

                    TweenRotation.Tween(m_DanceScore.gameObject, new Vector3(360f, 0f, 0f), true, EaseType.Linear, LoopType.None, 1.5f, new TweenFinishCB(() => { m_DanceScore.text = total_Score.ToString(); }));
                }
            }
        }
    }
}
