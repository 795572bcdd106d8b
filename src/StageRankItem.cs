/*
 * One row of a stage ranking list. RefreshData stores the rank view and player id, then shows the
 * rank as a medal sprite for places 1 to 3 or as two digit images from the rank view above that.
 * It also shows a VIP badge when set, fills the player card when the entry is a contribution
 * entry, and writes the key value. A separate path loads a boss head from an atlas: InitBossImg
 * starts the load, and Update polls each frame and places the sprite once. Clicking the row opens
 * the operate panel for anyone but the main player.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class StageRankItem : MonoBehaviour
{
    [SerializeField]
    private Image m_VipImage;
    [SerializeField]
	private GameObject m_ImgRankTxt;//排名图片 1-9
    [SerializeField]
    private Image[] m_RankImgs;
    [SerializeField]
    private Image m_RankImg;        //第1，2，3名图片  名次图片
    [SerializeField]
    private Sprite[] m_SprRanks;    //第1，2，3名图片  名次图片

    [SerializeField]
    private Text m_NameText;        //玩家名称
    [SerializeField]
    private Text m_LevelText;       //玩家等级

    [SerializeField]
    private FaceItem m_FaceItem;    //玩家头像

    [SerializeField]
    private Image m_SexImg;         //玩家性别
    [SerializeField]
    private Sprite[] m_SexSprites;  //玩家性别图标

    [SerializeField]
    private Text m_CampDegreeText;     //排名值

    /// <summary>
    /// Source of the digit sprites. RefreshData sets it before calling SetRankValue, which needs it
    /// for ranks above 3.
    /// </summary>
    private DramaStageRankView m_RankView;

    AtlasLoader m_AtlasLoader = null;
    /// <summary>
    /// False while a boss head load is pending. Update sets it true after its single attempt.
    /// </summary>
    bool m_IconSet = false;
    string m_IconName;
    ulong m_RoleId;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="rankInfo">排名信息</param>
    /// <param name="rankView">排行榜界面</param>
    public void RefreshData(RankBaseInfo rankInfo, DramaStageRankView rankView)
    {
        this.m_RankView = rankView;
        m_RoleId = rankInfo.PlayerID;
        // The cast gives null for other rank info types, and InitCardInfo then leaves the card as
        // it was.
        RankContributeInfo info = rankInfo as RankContributeInfo;
        SetRankValue(rankInfo.RankID);
        if (rankInfo.IsVIP)
        {
            // The badge is resized to its sprite's native size, since VIP levels can differ in
            // size.
            m_VipImage.sprite = CommonUI.Instance.GetVipSmallSprite(rankInfo.IsVIP, rankInfo.VIPLevel);
            m_VipImage.SetNativeSize();
            m_VipImage.gameObject.SetActive(true);
        }
        else
        {
            m_VipImage.gameObject.SetActive(false);
        }

        InitCardInfo(info);
        // KeyValue is the ranking's score, shown as text.
        m_CampDegreeText.text = rankInfo.KeyValue.ToString();
        this.gameObject.SetActive(true);
    }


    //初始化卡片信息
    private void InitCardInfo(RankContributeInfo info)
    {
        if (info != null)
        {
            StaticData.DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(DramaLogic.Instance.m_CurStageId);
            m_NameText.text = info.PlayerName;
            m_LevelText.text = SystemTips.GetTipsContent("All_Level") + info.Level.ToString();
            m_FaceItem.InitImageItem(info.PlayerID, info.Sex, info.HeadURL, info.HeadFrameID);
            m_SexImg.sprite = info.Sex == ESex.Male ? m_SexSprites[0] : m_SexSprites[1];
        }
    }

    ///根据ID 来取得是哪种相应的名次类型
    /// <param name="rankId">排名ID</param>
    private void SetRankValue(int rankId)
    {
        //第一名，第二名，第三名
        if (rankId <= 3)
        {
            // Places up to 3 hide the digit images and show a medal sprite at its native size.
            m_ImgRankTxt.SetActive(false);
            m_RankImg.sprite = GetRankSprite(rankId);
            m_RankImg.gameObject.SetActive(true);
            m_RankImg.SetNativeSize();
            return;
        }
        else
        {
            // Without a rank view, nothing changes for ranks above 3, so the previous rank display
            // stays.
            if (m_RankView != null)
            {
                //排名  1-9
                m_ImgRankTxt.SetActive(true);

                // Two digits are shown. Rank 47 gives tens 4 and units 7; rank 7 hides the tens
                // image and shows only 7; rank 123 shows 2 and 3, since only the last two digits
                // are used.
                int tenBit = (rankId / 10) % 10;
                m_RankImgs[0].gameObject.SetActive(rankId >= 10);
                m_RankImgs[0].sprite = m_RankView.GetRankNumSpr(tenBit);
                int unitBit = (rankId % 10);
                m_RankImgs[1].sprite= m_RankView.GetRankNumSpr(unitBit);
                m_RankImg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 根据名次获取对应名次的图片
    /// </summary>
    /// <returns>The rank sprite.</returns>
    /// <param name="index">名次</param>
    private Sprite GetRankSprite(int index)
    {
        // Ranks 1 to 3 map to m_SprRanks entries 0 to 2; anything above 3 logs an error and
        // returns null.
        if (index > 3)
        {
            GlobalFunc.LogError("index is not available: " + index);
            return null;
        }

        //第一名 第二名 第三名是三种单独的显示
        return m_SprRanks[index - 1];
    }

    //根据BossId 来初始化Boss信息
    private void InitBossImg(int bossId)
    {
        StaticData.DramaBossConf dramaBossConfData = DramaLogic.Instance.GetDramaBossConfByBossId(bossId);
        if (dramaBossConfData != null)
        {
            // The previous loader is kept here and released only after the new load is started.
            AtlasLoader lastAtlasLoader = m_AtlasLoader;
            m_IconName = dramaBossConfData.HeadIcon;
            //Find Image
            if (!string.IsNullOrEmpty(dramaBossConfData.Atlas) &&
                !string.IsNullOrEmpty(dramaBossConfData.HeadIcon))
            {
                // An atlas is loaded only when both its name and the icon name are present; the
                // pending flag lets Update place the sprite.
                m_AtlasLoader = AtlasLoader.LoadAtlas(dramaBossConfData.Atlas);

                m_IconSet = false;
            }
            else
            {
                m_AtlasLoader = null;
                // With no atlas or icon name, the flag is set to true so Update makes no attempt.
                m_IconSet = true;
            }

            if (lastAtlasLoader != null)
            {
                lastAtlasLoader.ReleaseAtlas();
            }

            // The face image stays hidden until Update places the boss sprite.
            m_FaceItem.m_SprImage.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Runs once per load. The sprite is placed, or, when the atlas lacks the name, the image
        // stays hidden and an error is logged.
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite bossSprite = m_AtlasLoader.GetSprite(m_IconName);
            if (bossSprite != null)
            {
                m_FaceItem.m_SprImage.sprite = bossSprite;
                m_FaceItem.m_SprImage.gameObject.SetActive(true);
            }
            else
            {
                m_FaceItem.m_SprImage.gameObject.SetActive(false);
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }
            m_IconSet = true;
        }
    }

    public void HideSelf()
    {
        // Hides the row and lets the face item release its image.
        this.gameObject.SetActive(false);
        m_FaceItem.RelaseImage();
    }

    //打开选项面板
    public void OnClickOpenOperaPanel()
    {
        //选中自己 不显示操作面板
        if (m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // The panel opens only for other players' rows; clicking the main player's own row
            // does nothing.
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, null, m_RoleId);
        }
    }
}
