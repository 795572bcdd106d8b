/*
 * Displays one stage of a guild boss map or battle report. ShowView fills in the difficulty badge,
 * boss head and name, health bar and text, and the beaten, fighting and weapon markers. It builds
 * these from the stage id, the remaining health percent and the stage being fought, and the
 * serialized view type chooses the Map or ReportView variant of each part. It keeps the stage id
 * so that OnClickBtn can later ask the server to open that stage.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

/// <summary>
/// 工会Boss地图单元（关卡）
/// </summary>
public class GBossMapStageItem : MonoBehaviour 
{
    #region Fields

    [SerializeField]
    private EBossInfoType m_BossInfoType = EBossInfoType.Map;      // 界面类型

    [SerializeField]
    private Image m_BossHead = null;

    [SerializeField]
    private Sprite[] m_BossHeadSprites = null;

    [SerializeField]
    private Text m_BossName = null;

    [SerializeField]
    private Slider m_BossBlood = null;

    [SerializeField]
    private Text m_BossBloodText = null;

    [SerializeField]
    private Image m_BeatImg = null;

    /// <summary>
    /// 关卡难度图片
    /// </summary>
    [SerializeField]
    private Image m_DifficultImg = null;

    [SerializeField]
    private Sprite[] m_DifficultSprites = null;

    /// <summary>
    /// 战斗中
    /// </summary>
	[SerializeField]
    private Image m_FightingImg = null;

    /// <summary>
    /// 武器出现层
    /// </summary>
	[SerializeField]
    private Image m_Weapon = null;

    /// <summary>
    /// 关卡
    /// </summary>
    private int m_StageId;

    #endregion

    #region Public Methods

    /// <summary>
    /// 显示界面
    /// </summary>
    public void ShowView(int stageId, float bloodPercent, int fightingStageId)
    {
        // 难度
        var difficult = Mathf.Clamp(stageId - 1, 0, m_DifficultSprites.Length - 1);
        // The stage id is shifted to a zero-based index and clamped, so stage 1 gets sprite 0,
        // while ids of 0 or less use the first sprite and ids past the array use the last one.
        m_DifficultImg.sprite = m_DifficultSprites[difficult];
        m_DifficultImg.SetNativeSize();

        m_StageId = stageId;

        // Boss血量
        m_BossBlood.value = bloodPercent / 100.0f;

        if (m_BossInfoType == EBossInfoType.Map)
        {
            // The Map view shows a percentage, while the report view shows absolute health from
            // the stage config: Blood 2000 at 37.5 percent gives "750/2000". If the config is
            // missing, the old text stays.
            m_BossBloodText.text = bloodPercent + "%";
        }
        else if (m_BossInfoType == EBossInfoType.ReportView)
        {
            GuildBossStageConf stageConf = GuildBossLogic.Instance.GetBossStageConfByStageId(m_StageId);
            if (stageConf != null)
            {
                m_BossBloodText.text = (int)(stageConf.Blood * bloodPercent / 100) + "/" + stageConf.Blood;
            }
        }

        // Boss信息
        GuildBossBossRewardConf bossConf = GuildBossLogic.Instance.BossConf;
        if (bossConf != null)
        {
            m_BossName.text = bossConf.Name;

            // Five consecutive boss ids share one head sprite: ids 1–5 give index 0 and id 7 gives
            // index 1. The result is clamped to the array.
            var bossIndex = Mathf.Clamp((GuildBossLogic.Instance.BossId - 1) / 5, 0, m_BossHeadSprites.Length - 1);
            m_BossHead.sprite = m_BossHeadSprites[bossIndex];
        }
        
        // 击毙(通关)时，显示已击毙(已通关)图片
        if (m_BeatImg != null)
        {
            if (m_BossInfoType == EBossInfoType.Map)
            {
                // Any health at or below zero counts as beaten.
                m_BeatImg.gameObject.SetActive(bloodPercent <= 0);
            }
            else
            {
                m_BeatImg.gameObject.SetActive(false);
            }
        }
        
        // 战斗层
        if (m_FightingImg != null)
        {
            if (m_BossInfoType == EBossInfoType.ReportView)
            {
                // The Map view shows the weapon layer for the fighting stage instead, so only one
                // marker shows.
                m_FightingImg.gameObject.SetActive(stageId == fightingStageId);
            }
            else
            {
                m_FightingImg.gameObject.SetActive(false);
            }
        }
        
        if (m_Weapon != null)
        {
            if (m_BossInfoType == EBossInfoType.Map)
            {
                m_Weapon.gameObject.SetActive(stageId == fightingStageId);
            }
            else
            {
                m_Weapon.gameObject.SetActive(false);
            }
        }

        // The item activates itself here, so a hidden item comes back on each ShowView call.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void OnClickBtn()
    {
        // The wait starts before sending and is keyed to the response id. The request carries the
        // stage id from the last ShowView call, or 0 if ShowView has never been called.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_RSP);

        GuildBossPlayerOpenBossStageUiReq req = new GuildBossPlayerOpenBossStageUiReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        req.StageId = m_StageId;
        ClientNet.SendMessage(req);
    }

    #endregion
}
