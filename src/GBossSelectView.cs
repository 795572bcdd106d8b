/*
 * Shows the boss picked for the guild boss event. The egg element and star rating come from
 * GuildBossLogic's BossConf, the dance mode and difficulty come from the BossInfo passed in, and
 * it also shows the guild-resource cost of rerolling the egg or the mode. The countdown to the end
 * of selection goes through the parent GBossBox. RegisterParent must therefore be called before
 * the view is shown or becomes active, since both ShowView and Update use m_Parent. The reroll
 * buttons send a GuildBossSelectBossReq and start a network wait keyed to the select-boss
 * response. The close button hides both this view and the parent.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class GBossSelectView : MonoBehaviour
{
    [SerializeField]
    private Image m_EggImg;
    [SerializeField]
    private Sprite[] m_EggSprites;
    [SerializeField]
    private GameObject[] m_EggStar;
    [SerializeField]
    private Text m_EggName;
    [SerializeField]
    private Text m_CountDownText;
    [SerializeField]
    private Text m_BossDescText;
    [SerializeField]
    private Text m_DanceModeText;
    [SerializeField]
    private Image[] m_DifficultyStarImgs;

    [SerializeField]
    private Text m_ChangeEggCostText;
    [SerializeField]
    private Text m_ChangeModCostText;

    [SerializeField]
    private GBossRandomMusic m_RandomMusic;

    private GBossBox m_Parent;
	
    /// <summary>
    /// Rebuilds the countdown text every frame while the view is active.
    /// </summary>
    private void Update()
    {
        m_CountDownText.text = SystemTips.GetTipsContent("GuildBoss_DefendersTurnOnCountdown") + m_Parent.GetLeftTime(GuildBossLogic.Instance.GuildBossPhaseNtf.SelectEndTime);
    }

    public void RegisterParent(GBossBox parent)
    {
        m_Parent = parent;
    }

    public void ShowView(GuildBossSelectBossOpenUiRsp rsp)
    {
        ShowView(rsp.Boss);
    }

    public void ShowView(BossInfo bossInfo)
    {
        // Also set here, so the text is already correct when the view is activated, before its
        // first Update.
        m_CountDownText.text = SystemTips.GetTipsContent("GuildBoss_DefendersTurnOnCountdown") + m_Parent.GetLeftTime(GuildBossLogic.Instance.GuildBossPhaseNtf.SelectEndTime);

        GuildBossBossRewardConf conf = GuildBossLogic.Instance.BossConf;
        // Without a BossConf, the stars, egg name, egg image, description and music difficulty
        // keep whatever they showed before.
        if (conf != null)
        {
            for (int i = 0; i < m_EggStar.Length; ++i)
            {
                // One star object per point of conf.Star. For example, Star 3 with five objects
                // shows the first three.
                m_EggStar[i].SetActive(i < conf.Star);
            }

            // Egg values 1 to 5 map to sprites 0 to 4. Any other value leaves the name and sprite
            // unchanged.
            switch (conf.Egg)
            {
                case 1:
                    m_EggName.text = SystemTips.GetTipsContent("GuildBoss_FireBoss");
                    m_EggImg.sprite = m_EggSprites[0];
                    break;
                case 2:
                    m_EggName.text = SystemTips.GetTipsContent("GuildBoss_WaterBoss");
                    m_EggImg.sprite = m_EggSprites[1];
                    break;
                case 3:
                    m_EggName.text = SystemTips.GetTipsContent("GuildBoss_GoldBoss");
                    m_EggImg.sprite = m_EggSprites[2];
                    break;
                case 4:
                    m_EggName.text = SystemTips.GetTipsContent("GuildBoss_WoodBoss");
                    m_EggImg.sprite = m_EggSprites[3];
                    break;
                case 5:
                    m_EggName.text = SystemTips.GetTipsContent("GuildBoss_SoilBoss");
                    m_EggImg.sprite = m_EggSprites[4];
                    break;
            }

            m_EggImg.SetNativeSize();

            m_BossDescText.text = SystemTips.GetTipsContent("GuildBoss_CongratulationsGettingBoss", new string[] { conf.Star.ToString() });
            // The random music panel's difficulty follows the boss star rating.
            m_RandomMusic.SetMusicDifficulty(conf.Star);
        }

        // The tips key is "DanceMode_" followed by the string form of bossInfo.Mod.
        m_DanceModeText.text = SystemTips.GetTipsContent("DanceMode_" + bossInfo.Mod);
        for (int i = 0; i < m_DifficultyStarImgs.Length; ++i)
        {
            // The difficulty cast to int is the number of visible stars. Values above the array
            // length simply show all of them.
            m_DifficultyStarImgs[i].gameObject.SetActive(i < (int)bossInfo.Difficulty);
        }

        GuildBossSelectPhaseConf selectPhaseConf = GuildBossLogic.Instance.GetGuildBossSelectPhaseConf();
        if (selectPhaseConf != null)
        {
            // Only the two amounts reach the screen. The item id arguments are passed as 0, and
            // SetChangeCost does not read them.
            SetChangeCost(0, selectPhaseConf.SelectBossCostGuildResNum, 0, selectPhaseConf.SelectModCostGuildResNum);
        }

        gameObject.SetActive(true);
    }

    public void HideView(bool bCloseParent)
    {
        gameObject.SetActive(false);
        // With true, the whole GBossBox closes. With false, only this view hides.
        if (bCloseParent)
        {
            m_Parent.HideView();
        }        
    }

    private void SetChangeCost(int changeEggCostItemId, int changeEggCostItemNum, int changeModCostItemId, int changeModCostItemNum)
    {
        // Both costs use the same tips template, filled with the amount only.
        m_ChangeEggCostText.text = SystemTips.GetTipsContent("GuildBoss_ModifyConsumption", new string[] { changeEggCostItemNum.ToString() });
        m_ChangeModCostText.text = SystemTips.GetTipsContent("GuildBoss_ModifyConsumption", new string[] { changeModCostItemNum.ToString() });
    }

    public void OnClickChangeBtn(int choice)
    {        
        // The wait starts before sending, so it is already active when the select-boss response
        // arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_SELECT_BOSS_RSP);
        GuildBossSelectBossReq req = new GuildBossSelectBossReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        // Choice 0 rerolls the egg; any other value rerolls the dance mode.
        req.Select = choice == 0 ? SelectBossActor.Egg : SelectBossActor.Mod;
        ClientNet.SendMessage(req);
    }

    public void OnClickCloseBtn()
    {
        HideView(true);
    }

    public void OnClickTipsBtn()
    {
        // Shows the intro text under the "GuildBoss_UnSelectView" key, the same text the unselect
        // view uses.
        m_Parent.ShowSystemIntro(SystemTips.GetIntroContent("GuildBoss_UnSelectView"));
    }
}
