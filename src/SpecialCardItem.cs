/*
 * Fills one player card from a contribution ranking entry: name, level text, face, dance hall name
 * and sex icon. A null entry leaves the card as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class SpecialCardItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;                 //玩家名称
    [SerializeField]
    private Text m_LevelText;           //玩家等级
    [SerializeField]
    private FaceItem m_FaceItem;        //玩家头像
    [SerializeField]
    private Text m_MyGuildNameText;     //舞会名称
    [SerializeField]
    private Image m_SexImg;             //性别
    [SerializeField]
    private Sprite[] m_SexSprites;      //性别图标  男  女


    //初始化卡片信息
    public void InitCardInfo(RankContributeInfo info)
    {
        if (info != null)
        {
            m_NameText.text = info.PlayerName;
            // The level text is the looked-up prefix followed by the level number.
            m_LevelText.text = SystemTips.GetTipsContent("All_Level") + info.Level;
            m_FaceItem.InitImageItem(info.PlayerID,info.Sex,info.HeadURL, info.HeadFrameID);
            m_MyGuildNameText.text = info.DanceGrounName;
            // Male uses the first sex sprite; any other sex uses the second.
            m_SexImg.sprite = info.Sex == ESex.Male ? m_SexSprites[0] : m_SexSprites[1];
        }
    }

    //释放数据
    public void RelaseImage()
    {
        // Hands the face image back through the face item.
        m_FaceItem.RelaseImage();
    }

}
