/*
 * Match header HUD showing the song title (scrolled through MoveText), singer, BPM, section
 * counter, and remaining time with a progress bar. The settings view is built on first use.
 * UpdateSection also asks AutoChangeClothControl to change the dancing player's outfit for the new
 * section. That player is chosen by the current location.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchBasicInfo : MonoBehaviour 
{
    [SerializeField]
    Text m_BriefInfo;

    [SerializeField]
    Text m_BPM;

	[SerializeField]
	Text m_TimeInfo;

	[SerializeField]
	Text m_SectionInfo;

    [SerializeField]
    Transform m_TimeBar;

    [SerializeField]
    Text m_Singer;

	public void SetBasicInfo(string strSong, string strSinger, float fBPM)
	{
        m_BriefInfo.transform.parent.gameObject.AddComponent<MoveText>().InitRollInfo(strSong, m_BriefInfo, false, false, EMoveType.None);
        m_Singer.text = strSinger;
        // The BPM is truncated, so 128.7 shows as 128, in white, followed by the localized tip
        // text in a second colour using rich text tags.
        m_BPM.text = string.Concat("<color=#FFFFFF>", (int)fBPM, "</color><color=#4EFAFF>", SystemTips.GetTipsContent("All_BPM"), "</color>");
	}

    [SerializeField]
    private GameObject m_SceneSettingsViewPreb;
    private SceneSettingsView m_SettingsView;
    /// <summary>
    /// On first access, instantiates the prefab under the nearest ancestor Canvas, or under this
    /// transform if there is none. It is placed as the last sibling so it draws on top, and given
    /// zero offset and size delta so it sizes to the parent per its anchors. Later accesses reuse
    /// the instance.
    /// </summary>
    private SceneSettingsView SettingsView
    {
        get
        {
            if (m_SettingsView == null)
            {
                GameObject objView = Instantiate(m_SceneSettingsViewPreb);
                objView.name = "SceneSettingsView";
                objView.transform.SetParent(GetUiCanvas() ?? transform);
                objView.transform.SetAsLastSibling();
                objView.transform.localPosition = Vector3.zero;
                objView.transform.localScale = Vector3.one;
                objView.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                objView.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_SettingsView = objView.GetComponent<SceneSettingsView>();
            }

            return m_SettingsView;
        }
    }

	public void UpdateSection(int nCurSection, int nMatchSection)
	{
		m_SectionInfo.text = nCurSection.ToString() + "/" + nMatchSection.ToString();

        // Guild boss and manual stages use the stage dancer. Elsewhere, the local player's
        // waiting-room body is used only if that player has Dancer status. With no player, no
        // outfit change happens.
        GamePlayer player = null;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            player = GBossStageLogic.Instance.DancePlayer.Player;
        }
        else if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            player = ManualStageLogic.Instance.DancePlayer.Player;
        }
        else
        {
            WaitRoomPlayerInfo myInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
            if(null != myInfo && myInfo.IsStatus(Protocols.EDanceScenePlayerStatus.Dancer))
            {
                player = myInfo.PlayerBody;
            }
        }
        if(null != player)
        {
            AutoChangeClothControl.Instance.ChangeNextCloth(player, nCurSection);
        }
	}

	public void UpdateTime(float fCurTime, float fMatchTime)
	{
        // Remaining seconds are truncated. For example, a fMatchTime of 200 and a fCurTime of 75.5
        // give 124, shown as "02:04"; a zero or negative remainder shows "00:00".
        int elapse = (int)(fMatchTime - fCurTime);
        int minute = elapse <= 0 ? 0 : elapse / 60;
        int second = elapse <= 0 ? 0 : elapse % 60;
        m_TimeInfo.text = minute.ToString("D2") + ":" + second.ToString("D2");

        // The bar's x scale is the elapsed fraction; for example, 75.5/200 gives 0.3775.
        Vector3 scale = m_TimeBar.localScale;
        scale.x = fCurTime / fMatchTime;
        m_TimeBar.localScale = scale;
    }

    public void OnSettingsBtnClick()
    {
        SettingsView.ShowView();
    }

    /// <summary>
    /// Searches upward starting from the parent, not this object, and returns the first transform
    /// with a Canvas, or null if there is none.
    /// </summary>
    Transform GetUiCanvas()
    {
        Transform parent = transform.parent;
        while(null != parent && null == parent.GetComponent<Canvas>() )
        {
            parent = parent.parent;
        }

        return parent;
    }
}
