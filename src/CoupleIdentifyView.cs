/*
 * Serves as the entry screen of the love-date activity and chooses between single and couple mode.
 * RefreshView checks the couple data or the date's lover to decide whether the player already has
 * a partner, enables the matching button, disables both buttons when the activity is closed, and
 * starts loading the background atlas, which Update applies once the asset is ready. While dating,
 * both mode buttons open the main view. Otherwise, single mode requests a player list and couple
 * mode shows the invitation view. The list response is received only while enabled and opens the
 * couple selection view. The effect object is hidden while the selection list or the intro panel
 * is shown, and the intro's close action restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class CoupleIdentifyView : MonoBehaviour {

    [SerializeField]
    private Button m_SingleBtn;
    [SerializeField]
    private Button m_CoupleBtn;
	[SerializeField]
	private Text m_DetailText;
    [SerializeField]
    private Toggle m_Toggle;
    [SerializeField]
    private SelectCoupleView m_SelectCoupleView;
    [SerializeField]
    private CoupleExchangeView m_CoupleExchangeView;
    [SerializeField]
    private CoupleDateMainView m_MainView;
    [SerializeField]
    private Image m_BgImage;

    [SerializeField]
    private GameObject m_Effect;
    [SerializeField]
    private GameObject m_SystemInfoPreb;

    void OnEnable() {
        EventManager.AddL2UEventListener<PlayerLoverDateListRsp>("L2U_PlayerLoverDateListRsp", HandlePlayerLoverDateListRsp);
    }

    void OnDisable() {
        EventManager.RemoveL2UEventListener<PlayerLoverDateListRsp>("L2U_PlayerLoverDateListRsp", HandlePlayerLoverDateListRsp);
    }
    
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Created lazily like the main view's panel: one instance, placed beside this view with zero
    /// offset and zero size delta.
    /// </summary>
    private SystemIntro SystemIntro {
        get {
            if (m_SystemIntro == null) {
                var introObj = Instantiate(m_SystemInfoPreb);
                introObj.transform.SetParent(transform.parent);
                introObj.transform.localPosition = Vector3.zero;
                introObj.transform.localScale = Vector3.one;
                var tran = introObj.GetComponent<RectTransform>();
                tran.anchoredPosition3D = Vector3.zero;
                tran.sizeDelta = Vector2.zero;
                m_SystemIntro = introObj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    public void RefreshView() {
		// A partner counts either through CoupleDateLogic or through a lover already set in the
		// date data. With a partner, only the couple button is usable and the invite toggle is
		// locked.
		bool hasLover = CoupleDateLogic.Instance.HasCouple();
		if (!hasLover) {
			hasLover = ActivityLogic.Instance.GetActivityData().LoveDateData.lover != null;
		}
		m_SingleBtn.interactable = !hasLover;
		m_Toggle.interactable = !hasLover;

		// 高亮根据开关状态来决定 opposite
		if (!hasLover) {
			m_Toggle.isOn = ! ActivityLogic.Instance.GetActivityData ().ShowLoverDateInviteBox;
		}

		m_CoupleBtn.interactable = hasLover;
		Protocols.PlayerActivityStatus curActivity = ActivityLogic.Instance.GetActivityData ().GetActivityStatusByType (StaticData.ACTIVITY_TYPE.CoupleDate);
		// A closed activity overrides the partner check and disables both mode buttons.
		if (curActivity.activityStatus == Protocols.ACTIVITY_STATUS_TYPE.CLOSED) {
			m_SingleBtn.interactable = false;
			m_CoupleBtn.interactable = false;
		}
        m_DetailText.text = SystemTips.GetIntroContent("Couple_LoveDateRule");

        LoadIconResource();

        ShowEffect();
    }

    public void ShowEffect() {
        m_Effect.SetActive(true);
    }

    public void HideEffect() {
        m_Effect.SetActive(false);
    }

    public void OnClickSingleBtn() {
        // Only Dating and Init act; any other status leaves the screen unchanged. Dating replaces
        // this screen with the main view.
        switch (ActivityLogic.Instance.GetActivityData().LoveDateData.status) {
            case ELoveDateStatus.Dating:
                m_MainView.gameObject.SetActive(true);
                m_MainView.RefreshView();
                this.gameObject.SetActive(false);
                break;
            case ELoveDateStatus.Init:
                m_SelectCoupleView.SetLocation(false);
                ActivityLogic.Instance.SendPlayerLoverDateListReq(0);
                break;
        }
    }

	private void HandlePlayerLoverDateListRsp(Protocols.PlayerLoverDateListRsp rsp)
	{
		if (rsp.code == Protocols.Error.ErrorID.Success) {
			// A success code alone is not enough. An empty list shows a message box and leaves
			// this screen as it is.
			if(rsp.total > 0 && rsp.lovers.Count > 0){
				m_SelectCoupleView.gameObject.SetActive(true);
				m_SelectCoupleView.RefreshView(rsp.lovers, false);
                HideEffect();
            } else {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_NoPlayers"), string.Empty), null);
            }
		} else if(rsp.code == Protocols.Error.ErrorID.CoupleDateLevelNotEnough) {
			// The level error message is filled with the configured opening level. Other errors
			// use the error code's name as the tip key.
			CommonUI.Instance.BubbleTips.Push (SystemTips.GetTipsContent (rsp.code.ToString (),ServerSetting.LoverDateSetting.activityOpenLevel.ToString()));
		} else {
			CommonUI.Instance.BubbleTips.Push (SystemTips.GetTipsContent (rsp.code.ToString ()));
		}
	}

	public void OnClickCoupleBtn()
	{
		switch (ActivityLogic.Instance.GetActivityData().LoveDateData.status)
		{
		case ELoveDateStatus.Dating:
			m_MainView.gameObject.SetActive(true);
			m_MainView.RefreshView();
			this.gameObject.SetActive(false);
			break;
		case ELoveDateStatus.Init:
            // 看悦会受邀显示
            CommonUI.Instance.LoveInviteControl.ShowInvitedView(CoupleLogic.Instance.MyCoupleData.GetCoupleData().GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId));
            break;
		}
	}

    public void OnClickExchangeBtn() {
        m_CoupleExchangeView.gameObject.SetActive(true);
        m_CoupleExchangeView.RefreshView();
        this.gameObject.SetActive(false);
    }

	public void OnClickToggle(Toggle toggle) {
        // 将开关状态保存 oppsite展示
		ActivityLogic.Instance.GetActivityData().ShowLoverDateInviteBox = ! toggle.isOn;
	}

    public void OnClickQuitBtn() {
        if (CoupleDateControl.Instance != null) {
            CoupleDateControl.Instance.Quit();
        }
        // Releases the background atlas loaded by RefreshView. Clearing the field also stops
        // Update from applying its sprite.
        if (m_AtlasLoader != null) {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    public void OnClickTipButton() {
        // The close action is set before the panel is shown, so the effect returns when the intro
        // is closed.
        SystemIntro.SetCloseAction(() => {
            ShowEffect();
        });
        HideEffect();
        SystemIntro.ShowView(SystemTips.GetIntroContent("Couple_LoveDateIntro"));
    }
    #region Load Icon Res
    private AtlasLoader m_AtlasLoader;
    /// <summary>
    /// False while a loaded atlas still has to be applied. Update sets it back to true after one
    /// attempt, so the sprite is assigned once per RefreshView.
    /// </summary>
    private bool IconSet = true;

    private string m_IconName = string.Empty;

    void LoadIconResource() {
        m_IconName = "yuehui_gg_1";
        m_AtlasLoader = AtlasLoader.LoadAtlas("guanggao_id");
        IconSet = false;
    }

    void Update() {
        // The sprite is looked up by its lowercased name. If it is found, the image is shown at
        // the sprite's native size; if not, the background image is hidden.
        if (!IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady) {
            var name = m_IconName.ToLower();
            var icon = m_AtlasLoader.GetSprite(name);
            if (icon != null) {
                m_BgImage.sprite = icon;
                m_BgImage.gameObject.SetActive(true);
                m_BgImage.SetNativeSize();
            } else {
                m_BgImage.gameObject.SetActive(false);
            }
            IconSet = true;
        }
    }
    #endregion
}
