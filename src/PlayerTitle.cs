/*
 * Builds the overhead title of one GamePlayer from its attribute data: VIP badge, honor icon,
 * name, level, membership badge, custom tag, medals, and a guild or couple block. SetPlayerTitle
 * redraws all of these from OwnPlayer. FitAttribute calls it only when a changed attribute name
 * appears in m_AffectTitleAttrs. Wedding and team markers are set through their own methods, which
 * store their visibility in two flags so that a later full redraw keeps them. When both the guild
 * block and the couple block have data, a repeating invoke swaps between them every ten seconds.
 */
#region Imports

using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;
using System.Linq;
using StaticData;
#endregion

public class PlayerTitle : MonoBehaviour
{
    [SerializeField] private Image m_GuildIconSprite;
    [SerializeField] private Text m_GuildNameTxt;
    [SerializeField] private Text m_GuildJobTxt;
    [SerializeField] private Image m_MomoSprite;
    /// <summary>
    /// Slot 0 is used for membership levels 1 and 2, and slot 1 for any other level.
    /// </summary>
    [SerializeField] private Sprite[] m_MomoSpriteArr;
    [SerializeField] private Text m_PlayerNameTxt;
    [SerializeField] private Text m_PlayerLevelTxt;
    [SerializeField] private Image m_TeamImgRenderer;
    [SerializeField] private Image m_VipLevelSprite;
    [SerializeField] private Text m_WeddingStatusTxt;
    /// <summary>
    /// Indexed by the dance group badge index minus one, clamped at zero.
    /// </summary>
    [SerializeField] private Sprite[] m_GuildIconSprites;
    /// <summary>
    /// Slot 0 is the Team1 marker and slot 1 is the Team2 marker.
    /// </summary>
    [SerializeField] private Sprite[] m_TeamSprites;
    [SerializeField] private Text m_LoverNameTxt;
    [SerializeField] private Text m_CoupleLevelTxt;
    [SerializeField] private Image m_LoveIcon;
    [SerializeField] private Transform m_GuildGroup;
    [SerializeField] private Transform m_CoupleGroup;
    /// <summary>
    /// Medal slots filled in order by SetMedalSprite; medals beyond the slot count are not shown.
    /// </summary>
    [SerializeField] private NewMedalItem[] m_MedalSprites;
    [SerializeField] private Image m_MaskSexSprite;
    [SerializeField]
    private Sprite m_MedalDefaultSprite;//佩戴勋章的默认图
    [SerializeField] private PlayerTitleBuff m_TitleBuff;
    [SerializeField] private BubbleTipsControl m_TitleBubbleTips;
    [SerializeField]
    private Image m_HonorImg;
    /// <summary>
    /// Indexed directly by the key of the manual icon config entry that SetHonorImg picks.
    /// </summary>
    [SerializeField]
    private Sprite[] m_HonorSprites;

    /// <summary>
    /// These two flags persist across redraws so SetPlayerTitle reapplies the team and wedding
    /// markers. Only the team and wedding setters and the two hide methods change them.
    /// </summary>
    private bool m_TeamTitleShow = false;
    private bool m_WeddingTitleShow = false;

    /// <summary>
    /// Font sizes for the wedding status text: 90 for bride and groom, 85 for bridesmaid and
    /// groomsman.
    /// </summary>
    private readonly int m_LargeSize = 90;
    private readonly int m_BigSize = 85;
    private readonly int m_NormalSize = 80;
    
    /// <summary>
    /// Attribute names whose change needs a redraw; List.Contains matches them exactly and
    /// case-sensitively.
    /// </summary>
    private readonly List<string> m_AffectTitleAttrs = new List<string>
        {
            "Name",
            "VIPLevel",
            "Level",
            "IsVIP",
            "DanceGroupBadgeIndex",
            "IsMarried",
            "DanceGroupId",
            "DanceGroupName",
            "CoupleLevel",
            "CoupleId",
            "DanceGroupJobPosition",
            "LoverName",
            "MomoMemberLevel",
            "IsMomoMember",
            "Medal",
            "MaskSex",
            "ManualHonour",
            "ManualLevel"
        };

    /// <summary>
    /// The player whose attribute data every redraw reads; it must be assigned before
    /// SetPlayerTitle or FitAttribute runs.
    /// </summary>
    public GamePlayer OwnPlayer
    {
        get; set;
    }

    public void PushTittleBubble(string str)
    {
        m_TitleBubbleTips.Push(str, false); 
    }

    public void ShowTitleBuffer(string iconName, string iconPath, int duration)
    {
        m_TitleBuff.ShowBuff(iconName, iconPath, duration);
    }

    public void HideTitleBuffer()
    {
        m_TitleBuff.HideBuff();
    }
    #region 属性绑定

    public void FitAttribute(string attr)
    {
        if (m_AffectTitleAttrs.Contains(attr))
        {
            SetPlayerTitle();
        }
    }

    /// <summary>
    /// Stops at the first relevant name, so a batch of changed attributes causes at most one
    /// redraw.
    /// </summary>
    public void FitAttribute(List<string> attrList)
    {
        for (int i = 0; i < attrList.Count; ++i)
        {
            if (m_AffectTitleAttrs.Contains(attrList[i]))
            {
                SetPlayerTitle();
                break;
            }
        }
    }

    #endregion

    #region 布局设置

    public void SetPlayerTitle()
    {
        Vector3 tempVec = Vector3.zero;
        //vip标志
        if (OwnPlayer.PlayerAttr.AttrData.IsVip == true)
        {
            m_VipLevelSprite.sprite =
                CommonUI.Instance.GetVipSmallSprite(OwnPlayer.PlayerAttr.AttrData.IsVip,
                                                    OwnPlayer.PlayerAttr.AttrData.VipLevel);
            m_VipLevelSprite.gameObject.SetActive(true);
        }
        else
        {
            m_VipLevelSprite.gameObject.SetActive(false);
        }
        //荣誉
        if (OwnPlayer.PlayerAttr.AttrData.ManualHonour != 0)
        {
            // The sprite is refreshed only for a nonzero honour, and the image is hidden when
            // honour is zero.
            m_HonorImg.sprite = SetHonorImg();
        }
        m_HonorImg.gameObject.SetActive(OwnPlayer.PlayerAttr.AttrData.ManualHonour == 0 ? false : true);
        //用户名
        m_PlayerNameTxt.text = OwnPlayer.PlayerAttr.AttrData.Name;
        // The local player's name is drawn in yellow and every other player's name in white.
        if (OwnPlayer.IsMainRole == true)
        {
            SetTextColor(m_PlayerNameTxt, Color.yellow);
        }
        else
        {
            SetTextColor(m_PlayerNameTxt, Color.white);
        }
        m_PlayerNameTxt.gameObject.SetActive(true);
        //帮会或情侣信息
        if (IsInvoking("ExchangeCoupleAndGuildInfo"))
        {
            CancelInvoke("ExchangeCoupleAndGuildInfo");
        }
        //两边都有数据，就每10秒切换一次显示
        if (SetDanceGroupTitle() & SetCoupleTitle())
        {
            // The non-short-circuit & above makes both setters run, so each block is shown or
            // hidden even when the other has no data. With both present, the first call fires at
            // once: the couple block is hidden, the guild block is shown, and the two then swap
            // every ten seconds.
            InvokeRepeating("ExchangeCoupleAndGuildInfo", 0.0f, 10.0f);
        }
       
        //等级
        m_PlayerLevelTxt.text = SystemTips.GetTipsContent("All_Level") + OwnPlayer.PlayerAttr.AttrData.Level;
        // The level line uses the same localized level prefix as the couple level, followed by the
        // number.
        SetTextColor(m_PlayerLevelTxt, Color.yellow);
        m_PlayerLevelTxt.gameObject.SetActive(true);
        //奇迹会员
        if (GamePlayer.MainPlayer != null)
        {
            // For the local player the membership badge comes from the login data, and for other
            // players it comes from their attributes. Example: level 2 picks m_MomoSpriteArr[0],
            // and level 3 picks m_MomoSpriteArr[1].
            if (OwnPlayer.PlayerAttr.AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                if (LoginLogic.loginLogic.MMUseData.IsMMVIP == true)
                {
                    m_MomoSprite.sprite = (LoginLogic.loginLogic.MMUseData.MMVIPLevel == 1 || LoginLogic.loginLogic.MMUseData.MMVIPLevel == 2) ? m_MomoSpriteArr[0] : m_MomoSpriteArr[1];
                    m_MomoSprite.gameObject.SetActive(true);
                }
                else
                {
                    m_MomoSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                if (OwnPlayer.PlayerAttr.AttrData.IsMomoMember == true)
                {
                    m_MomoSprite.sprite =
                        (OwnPlayer.PlayerAttr.AttrData.MomoMemberLevel == 1 || OwnPlayer.PlayerAttr.AttrData.
                                                                                      MomoMemberLevel == 2)
                            ? m_MomoSpriteArr[0]
                            : m_MomoSpriteArr[1];
                    m_MomoSprite.gameObject.SetActive(true);
                }
                else
                {
                    m_MomoSprite.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Without a main player the ownership check cannot be made, so the badge is hidden.
            m_MomoSprite.gameObject.SetActive(false);
            GlobalFunc.Log("999999999999999999999999999999");
        }
        //在头顶显示自定义标签信息
        SetMaskSexSprite();
        //布局显示逻辑
        m_WeddingStatusTxt.gameObject.SetActive(m_WeddingTitleShow);
        // The markers follow the stored flags, so a redraw does not undo what
        // SetWeddingStatusTitle or SetTeamStatusTitle last set.
        m_TeamImgRenderer.gameObject.SetActive(m_TeamTitleShow);
        SetMedalSprite();
    }
    /// <summary>
    /// 设定荣誉图标
    /// </summary>
    /// <returns></returns>
    private Sprite SetHonorImg()
    {
        // Walks the config keys from highest to lowest and takes the first one whose required
        // manual level the player meets, then uses that key as the sprite index. Example: keys 0,
        // 1 and 2 needing levels 0, 10 and 20, with a player at level 15, give key 1 and
        // m_HonorSprites[1]. Returns null if the config is missing or no entry qualifies.
        Sprite sp = null;
        var m = ManualLogic.Instance.m_DicManualIconConf;
        if (m != null)
        {
            var items = from pair in m
                        orderby pair.Key descending
                        select pair;
            foreach (var pair in items)
            {
                if (OwnPlayer.PlayerAttr.AttrData.ManualLevel>= pair.Value.ManualLevel)
                {
                    sp = m_HonorSprites[pair.Key];
                    break;
                }
            }
        }
        return sp;
    }
    private void SetMaskSexSprite()
    {
        // EMaskSex.None hides the tag; any other value shows the sprite that CommonUI returns for
        // it.
        if (OwnPlayer.PlayerAttr.AttrData.MaskSex != EMaskSex.None)
        {
            m_MaskSexSprite.gameObject.SetActive(true);
            m_MaskSexSprite.sprite = CommonUI.Instance.GetMaskSexSprite(OwnPlayer.PlayerAttr.AttrData.MaskSex);
        }
        else
        {
            m_MaskSexSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置舞团信息显示
    /// </summary>
    public bool SetDanceGroupTitle()
    {
        //字符串替换\n，把所有强制换行去掉
        if (OwnPlayer.PlayerAttr.AttrData.HasDanceGroup() == true)
        {
            // Returns true when the player has a dance group; SetPlayerTitle combines this result
            // with the couple result to decide whether to alternate. The badge index is reduced by
            // one and clamped at zero, so badges 0 and 1 both use the first sprite. Line breaks
            // are stripped from the group name so it stays on one line.
            m_GuildGroup.gameObject.SetActive(true);
            //设置会标
            m_GuildIconSprite.sprite = m_GuildIconSprites[Mathf.Max(OwnPlayer.PlayerAttr.AttrData.DanceGroupBadgeIndex - 1, 0)];
            //设置舞团名字
            m_GuildNameTxt.text = Regex.Replace(OwnPlayer.PlayerAttr.AttrData.DanceGroupName, "\n", string.Empty);
            // The job label below is looked up by a key built from the job enum's name, and it is
            // hidden when the job is EDGJob.None.
            m_GuildNameTxt.gameObject.SetActive(true);
            SetTextColor(m_GuildNameTxt, Color.green);
            //职务,非帮主，副帮主以外的
            m_GuildJobTxt.text =
                SystemTips.GetTipsContent("Guild_Default" + OwnPlayer.PlayerAttr.AttrData.DanceGroupJobPosition + "Name");
            //非帮主不显示职位
            m_GuildJobTxt.gameObject.SetActive(OwnPlayer.PlayerAttr.AttrData.DanceGroupJobPosition !=
                                               EDGJob.None);
            SetTextColor(m_GuildJobTxt, Color.white);
            return true;
        }
        m_GuildGroup.gameObject.SetActive(false);
        return false;
    }
    /// <summary>
    /// 设置情侣信息
    /// </summary>
    public bool SetCoupleTitle()
    {
        // A nonzero CoupleId means the player has a partner. The lover's name gets a married or
        // unmarried suffix, and the couple level gets the level prefix. Returns whether the block
        // is shown.
        if (OwnPlayer.PlayerAttr.AttrData.CoupleId != 0)
        {
            m_CoupleGroup.gameObject.SetActive(true);
            //情人名字和关系
            string loveName = OwnPlayer.PlayerAttr.AttrData.LoverName +
                              (OwnPlayer.PlayerAttr.AttrData.IsMarried == false
                                   ? SystemTips.GetTipsContent("PlayerTitle_CoupleNameNotMarried")
                                   : SystemTips.GetTipsContent("PlayerTitle_CoupleNameMarried"));
            m_LoverNameTxt.text = loveName;
            m_LoverNameTxt.gameObject.SetActive(true);
            // Pink for the lover name and cyan for the couple level; SetTextColor also applies
            // each color to the outline.
            SetTextColor(m_LoverNameTxt, new Color(0.99607843f, 0.0f, 0.49803922f));
            //情侣度
            string CoupleLevel = SystemTips.GetTipsContent("All_Level") + OwnPlayer.PlayerAttr.AttrData.CoupleLevel;
            m_CoupleLevelTxt.text = CoupleLevel;
            m_CoupleLevelTxt.gameObject.SetActive(true);
            SetTextColor(m_CoupleLevelTxt, new Color(0.24313726f, 0.8352941f, 0.91764706f));
            return true;
        }
        m_CoupleGroup.gameObject.SetActive(false);
        return false;
    }
    /// <summary>
    /// 设置婚礼状态信息
    /// </summary>
    public void SetWeddingStatusTitle(EWeddingScenePlayerStatus playerStatus)
    {
        // Only bride, groom, bridesmaid and groomsman show a title; any other status hides it and
        // clears the stored flag.
        var needShowTitle = true;
        var fontSize = m_NormalSize;

        switch (playerStatus)
        {
            case EWeddingScenePlayerStatus.Bride:
                fontSize = m_LargeSize;
                break;
            case EWeddingScenePlayerStatus.Bridesmaid:
                fontSize = m_BigSize;
                break;
            case EWeddingScenePlayerStatus.Groom:
                fontSize = m_LargeSize;
                break;
            case EWeddingScenePlayerStatus.Groomsman:
                fontSize = m_BigSize;
                break;
            default:
                needShowTitle = false;
                break;
        }

        m_WeddingTitleShow = needShowTitle;
        if (needShowTitle == true)
        {
            // The text key is built from the enum name, so Bride looks up Wedding_Bride.
            var weddingText = SystemTips.GetTipsContent("Wedding_" + playerStatus);
            m_WeddingStatusTxt.text = weddingText;
            m_WeddingStatusTxt.fontSize = fontSize;
            m_WeddingStatusTxt.gameObject.SetActive(true);
        }
        else
        {
            m_WeddingStatusTxt.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 设置阵营状态信息
    /// </summary>
    public void SetTeamStatusTitle(TeamId teamId)
    {
        // Team1 uses the first team sprite, Team2 uses the second, and TeamId.None hides the
        // marker. The result is stored so that SetPlayerTitle keeps the same state.
        var needShowTitle = true;

        Sprite teamSprite = null;
        switch (teamId)
        {
            case TeamId.None:
                needShowTitle = false;
                break;
            case TeamId.Team1:
                teamSprite = m_TeamSprites[0];
                break;
            case TeamId.Team2:
                teamSprite = m_TeamSprites[1];
                break;
        }
        m_TeamTitleShow = needShowTitle;

        if (needShowTitle == true)
        {
            m_TeamImgRenderer.sprite = teamSprite;
        }
        m_TeamImgRenderer.gameObject.SetActive(needShowTitle);
    }
    /// <summary>
    /// 隐藏婚礼状态的显示
    /// </summary>
    public void HideWeddingStatusTitle()
    {
        // Clearing the flag keeps a later SetPlayerTitle from showing the marker again.
        m_WeddingTitleShow = false;
        m_WeddingStatusTxt.gameObject.SetActive(false);
    }
    /// <summary>
    /// 隐藏阵营状态的显示
    /// </summary>
    public void HideTeamStatusTitle()
    {
        m_TeamTitleShow = false;
        m_TeamImgRenderer.gameObject.SetActive(false);
    }
    #endregion

    #region 特殊处理

    /// <summary>
    /// 设置徽章显示
    /// </summary>
    private void SetMedalSprite()
    {
        // All slots are hidden first, then filled in order from the head medal list. With three
        // slots and two medals, the third slot stays hidden.
        for (int i = 0; i < m_MedalSprites.Length; i++)
        {
            m_MedalSprites[i].SetViewVisible(false);
        }
        List<int> medals = AchievementLogic.Instance.GetHeadMedalIDs(OwnPlayer.PlayerAttr.AttrData.Medal);
        for (int i = 0; i < m_MedalSprites.Length; i++)
        {
            if (i < medals.Count)
            {
                m_MedalSprites[i].gameObject.SetActive(true);
                m_MedalSprites[i].Init(medals[i],true);
            }
        }
    }
    /// <summary>
    /// 改变文字颜色和阴影
    /// </summary>
    private void SetTextColor(Text info, Color color)
    {
        info.color = color;
        // An Outline on the same object, if there is one, takes the same color as the text.
        Outline outline = info.gameObject.GetComponent<Outline>();
        if (outline != null)
        {
            outline.effectColor = color;
        }
    }
    /// <summary>
    /// 情人信息和帮会信息切换
    /// </summary>
    private void ExchangeCoupleAndGuildInfo()
    {
        // Toggles the couple block, then sets the guild block to the opposite of the couple
        // block's new state, so afterwards exactly one of the two is active.
        m_CoupleGroup.gameObject.SetActive(!m_CoupleGroup.gameObject.activeSelf);
        m_GuildGroup.gameObject.SetActive(!m_CoupleGroup.gameObject.activeSelf);
    }

    #endregion
}
