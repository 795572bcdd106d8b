/*
 * Fills one activity ranking row with the host player's name, level, VIP badge, face, sex icon,
 * rank, party room details and activity value. Init keeps the player info so that
 * OnShowOperatePanel can later open the operate panel for that player. SetRankNum draws the rank
 * in one of three ways depending on its size. It uses GetCount to find how many digit images are
 * needed. OnDisable releases the face image.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartyActivityRankItem : MonoBehaviour
{
    [SerializeField]
    private Sprite[] m_SpecialNumArr;

    [SerializeField]
    private Sprite[] m_NumArr;

    [SerializeField]
    private Image m_SpecialImage;

    [SerializeField]
    private Image[] m_RankImageList;

    [SerializeField]
    private Text m_RankText;

    [SerializeField]
    private UIPartyRoomItem m_RoomItem;

    [SerializeField]
    private Text m_PlayerLvText;

    [SerializeField]
    private Text m_RoleNameText;

    [SerializeField]
    private Image m_PlayerVip;

    [SerializeField]
    private FaceItem m_FaceItem;

    [SerializeField]
    private Image m_SexImg;

    [SerializeField]
    private Text m_ActivityValue;

    private Elem m_MyInfo;

    /// <summary>
    /// A null info is logged and the row keeps whatever it showed before.
    /// </summary>
    public void Init(Elem info, int rank, PartySceneInfoNtf ntf,int activity)
    {
        if (info == null)
        {
            GlobalFunc.LogError("info is null rank = " + rank);
            return;
        }
        m_MyInfo = info;

        m_RoleNameText.text = info.name;//昵称
        m_PlayerLvText.text = SystemTips.GetTipsContent("All_Level") + info.level.ToString();//等级
        // The VIP badge shows only when isVip is exactly 1.
        if (info.isVip == 1)
        {
            m_PlayerVip.gameObject.SetActive(true);
            m_PlayerVip.sprite = CommonUI.Instance.GetVipSmallSprite(true, info.vip);
            m_PlayerVip.SetNativeSize();
        }
        else
        {
            m_PlayerVip.gameObject.SetActive(false);
        }
        m_FaceItem.InitImageItem(info.id, (ESex)info.sex, info.icon, info.headFrameID);//头像
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite((ESex)info.sex);//性别
        m_SexImg.SetNativeSize();

        //排名
        SetRankNum(rank);

        //派对详情
        m_RoomItem.RefreshData(ntf);

        //活跃度
        m_ActivityValue.text = activity.ToString();
    }

    public void OnShowOperatePanel()
    {
        // The operate panel opens only for a row that is not the main player's own, and it is
        // given an empty button list.
        if (m_MyInfo != null && m_MyInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            List<EOperateBtnId> btnIDList = new List<EOperateBtnId>();
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, btnIDList, m_MyInfo.id);
        }
    }

    private void SetRankNum(int rank)
    {
        // Every rank display is hidden first, so only the branch chosen below stays visible.
        m_SpecialImage.gameObject.SetActive(false);
        m_RankText.gameObject.SetActive(false);
        for (int i = 0; i < m_RankImageList.Length; i++)
        {
            m_RankImageList[i].gameObject.SetActive(false);
        }
        // Ranks above 9999 fall back to plain text.
        if (rank > 9999)
        {
            m_RankText.gameObject.SetActive(true);
            m_RankText.text = rank.ToString();
        }
        else if (rank > 3 && rank <= 9999)
        {
            // Image i shows the i-th digit from the right; for rank 305, GetCount gives 3, and the
            // images show 5, 0 and 3.
            for (int i = 0; i < GetCount(rank); i++)
            {
                m_RankImageList[i].gameObject.SetActive(true);
                m_RankImageList[i].sprite = m_NumArr[(rank / (int)System.Math.Pow(10, i)) % 10];
                m_RankImageList[i].SetNativeSize();
            }
        }
        else
        {
            // Ranks 1 to 3 use a dedicated sprite, with rank 1 at index 0.
            m_SpecialImage.gameObject.SetActive(true);
            m_SpecialImage.sprite = m_SpecialNumArr[rank - 1];
            m_SpecialImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Counts decimal digits by repeated division: 7 gives 1, and 1234 gives 4.
    /// </summary>
    private int GetCount(int data)
    {
        int i = 1;
        while ((data /= 10) != 0)
        {
            i++;
        }
        return i;
    }

    void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
