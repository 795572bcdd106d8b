/*
 * Shows the details of one guild-battle stage from a server notification: song, mode, type,
 * difficulty, star bonuses, rewards, challenge records, remaining challenges, and either the stage
 * icon or the current occupier with a rendered 3D model. ShowView fills every widget and requests
 * the song icon atlas, and Update assigns the icon once that atlas is ready. When the stage has an
 * occupier, the CreateRole coroutine runs on GameMain.maingame and renders the player into
 * m_ModelView. The cloth, record detail and confirm child views are built from prefabs on first
 * access. OnDisable releases atlases and destroys the model, and OnEnable restarts an interrupted
 * model build.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GBStageInfoView : MonoBehaviour
{
    [SerializeField]
    private Image m_SongIcon;

    [SerializeField]
    private Text m_SongNameTxt;

    [SerializeField]
    private Text m_SingerTxt;

    [SerializeField]
    private GameObject m_BpmLabel;

    [SerializeField]
    private Text m_BpmTxt;

    [SerializeField]
    private Text m_ModeTxt;

    [SerializeField]
    private Text m_TypeTxt;

    /// <summary>
    /// The first ntf.difficuty entries are shown and the rest hidden; for example, difficulty 3
    /// with five entries shows indices 0 to 2.
    /// </summary>
    [SerializeField]
    private GameObject[] m_DiffArr;

    [SerializeField]
    private Text m_ScoreLevel1;

    [SerializeField]
    private Text m_ScoreLevel2;

    [SerializeField]
    private Text m_ScoreLevel3;

    [SerializeField]
    private CommonItemBrief[] m_RewardItemArr;

    [SerializeField]
    private GameObject m_RecordPreb;

    [SerializeField]
    private Transform m_RecordParent;

    [SerializeField]
    private Text m_TimesTxt;

    [SerializeField]
    private GameObject m_RecordDetailPreb;

    [SerializeField]
    private GameObject m_ConfirmViewPreb;

    [SerializeField]
    private GameObject m_OccupantObj;

    [SerializeField]
    private Image m_StageIcon;

    [SerializeField]
    private Text m_StageNameTxt;

    /// <summary>
    /// Searched by sprite name in GetStageSpriteByName when the stage has no occupier.
    /// </summary>
    [SerializeField]
    private Sprite[] m_StageIconArr;

    [SerializeField]
    private Text m_OccupantScoreTxt;

    /// <summary>
    /// The first `stars` entries of the occupier are active.
    /// </summary>
    [SerializeField]
    private GameObject[] m_OccupantNoteArr;

    [SerializeField]
    private ScoreLevel m_OccupantScoreLevel;

    [SerializeField]
    private GameObject m_ClothViewPreb;

    [SerializeField]
    private Text m_OccupyName;

    [SerializeField]
    private GameObject m_OccupyInfoGroup;

    [SerializeField]
    private Transform m_TopLeftShowModel;

    [SerializeField]
    private Transform m_BottomRightShowModel;

    [SerializeField]
    private FittingZoom m_FittingZoom;

    [SerializeField]
    private RawImage m_ModelView;

    /// <summary>
    /// Kept so the record detail view can show the same stage icon.
    /// </summary>
    private string m_StageIconName;

    private GamePlayer m_Player;

    private int m_StageId;

    /// <summary>
    /// Runs on GameMain.maingame rather than on this object, so disabling this view does not stop
    /// it; HideView and OnDisable stop it explicitly.
    /// </summary>
    private Coroutine m_MyCoroutine;

    /// <summary>
    /// Set by OnDisable when it stops an unfinished model build, so OnEnable knows to start
    /// CreateRole again.
    /// </summary>
    private bool m_RoleInterrupted;

    private AtlasLoader m_AtlasLoader;

    private string m_IconName;

    /// <summary>
    /// False while Update still has to take the song icon from m_AtlasLoader; true once that is
    /// done or when there is no atlas to wait for.
    /// </summary>
    private bool m_IconSet;

    private ClothView m_ClothView;

    private GBRecordDetail m_RecordDetailView;

    private GBChallengeConfirmView m_ConfirmView;

    /// <summary>
    /// Pool of record rows reused across ShowView calls; it only grows, and unused rows are hidden.
    /// </summary>
    private List<GBBattleRecordItem> m_RecordList = new List<GBBattleRecordItem>();

    /// <summary>
    /// Occupier attributes are merged into this one instance on each ShowView rather than replacing
    /// it; CreateRole and the cloth button both read it.
    /// </summary>
    private PlayerAttrData m_PlayAttrData = new PlayerAttrData();

    /// <summary>
    /// Created as a sibling of this view under the same parent, unlike the record detail and
    /// confirm views, which become children of this view.
    /// </summary>
    private ClothView ClothView
    {
        get
        {
            if (m_ClothView == null)
            {
                GameObject clothViewObj = UnityEngine.Object.Instantiate(m_ClothViewPreb);
                clothViewObj.transform.SetParent(base.transform.parent);
                clothViewObj.transform.localScale = Vector3.one;
                clothViewObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                // A zero sizeDelta leaves the size entirely to the prefab's anchors.
                clothViewObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_ClothView = clothViewObj.GetComponent<ClothView>();
            }
            return m_ClothView;
        }
    }

    /// <summary>
    /// Built once from m_RecordDetailPreb as a child of this view and reused for every record.
    /// </summary>
    private GBRecordDetail RecordDetailView
    {
        get
        {
            if (m_RecordDetailView == null)
            {
                GameObject detailViewObj = UnityEngine.Object.Instantiate(m_RecordDetailPreb);
                detailViewObj.transform.SetParent(base.transform);
                detailViewObj.transform.localScale = Vector3.one;
                detailViewObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                detailViewObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_RecordDetailView = detailViewObj.GetComponent<GBRecordDetail>();
            }
            return m_RecordDetailView;
        }
    }

    /// <summary>
    /// Built once from m_ConfirmViewPreb as a child of this view; public so other code can reach
    /// the same instance.
    /// </summary>
    public GBChallengeConfirmView ConfirmView
    {
        get
        {
            if (m_ConfirmView == null)
            {
                GameObject confirmViewObj = UnityEngine.Object.Instantiate(m_ConfirmViewPreb);
                confirmViewObj.transform.SetParent(base.transform);
                confirmViewObj.transform.localScale = Vector3.one;
                confirmViewObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                confirmViewObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_ConfirmView = confirmViewObj.GetComponent<GBChallengeConfirmView>();
            }
            return m_ConfirmView;
        }
    }

    public void ShowView(DanceGroupWarStageInfoUIStateNtf ntf, string stageIconName)
    {
        m_StageId = ntf.stageId;
        m_StageIconName = stageIconName;
        RoomMusicInfo musicInfoByID = MusicData.GetMusicInfoByID(ntf.songId);
        if (musicInfoByID != null)
        {
            // The previous loader is held and released only after the new state is set, so the old
            // atlas is freed whether or not the new song has an icon.
            AtlasLoader atlasLoader = m_AtlasLoader;
            m_IconName = musicInfoByID.MusicIcon;
            if (!string.IsNullOrEmpty(musicInfoByID.IconPath) && !string.IsNullOrEmpty(m_IconName))
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(musicInfoByID.IconPath);
                // Update will pick the sprite named m_IconName once this loader reports
                // AssetReady.
                m_IconSet = false;
            }
            else
            {
                m_AtlasLoader = null;
                m_IconSet = true;
            }
            if (atlasLoader != null)
            {
                atlasLoader.ReleaseAtlas();
            }
            // The icon stays hidden until Update finds the sprite in the loaded atlas.
            m_SongIcon.gameObject.SetActive(value: false);
            m_SongNameTxt.text = musicInfoByID.MusicName;
            m_SingerTxt.text = musicInfoByID.SongerName;
            // The BPM is truncated to a whole number, so 128.7 shows as "128".
            m_BpmTxt.text = ((int)musicInfoByID.MusicBpm).ToString();
            m_BpmLabel.SetActive(value: true);
        }
        else
        {
            m_SongIcon.gameObject.SetActive(value: false);
            m_SongNameTxt.text = string.Empty;
            m_SingerTxt.text = string.Empty;
            m_BpmTxt.text = string.Empty;
            m_BpmLabel.SetActive(value: false);
        }
        m_ModeTxt.text = GetModeNameByType((EDanceMode)ntf.danceMode);
        m_TypeTxt.text = GetStageTypeName(ntf.stageType);
        for (int i = 0; i < m_DiffArr.Length; i++)
        {
            m_DiffArr[i].gameObject.SetActive(i < ntf.difficuty);
        }
        // Each star level missing from starBonuses shows "0" instead of throwing on lookup.
        m_ScoreLevel1.text = ((!ntf.starBonuses.ContainsKey(1)) ? "0" : ntf.starBonuses[1].ToString());
        m_ScoreLevel2.text = ((!ntf.starBonuses.ContainsKey(2)) ? "0" : ntf.starBonuses[2].ToString());
        m_ScoreLevel3.text = ((!ntf.starBonuses.ContainsKey(3)) ? "0" : ntf.starBonuses[3].ToString());
        ShowRewards(ntf.rewards);
        ShowRecords(ntf.challengeRecords);
        // Shown as left over total, for example "2/5".
        m_TimesTxt.text = GuildBattleLogic.Instance.LeftChallengeTimes + "/" + GuildBattleLogic.Instance.TotalChallengeTimes;
        // With no occupier, the stage's own icon and name are shown and the occupier widgets are
        // hidden.
        if (ntf.occupierInfos == null || ntf.occupierInfos.Count == 0)
        {
            m_OccupantObj.SetActive(value: false);
            Sprite stageSpriteByName = GetStageSpriteByName(stageIconName);
            if (stageSpriteByName != null)
            {
                m_StageIcon.sprite = stageSpriteByName;
                m_StageIcon.gameObject.SetActive(value: true);
            }
            else
            {
                m_StageIcon.gameObject.SetActive(value: false);
            }
            m_StageNameTxt.text = ntf.stageName;
            m_OccupyInfoGroup.SetActive(value: false);
        }
        else
        {
            m_OccupyInfoGroup.SetActive(value: true);
            // Only the first occupier is shown, and its attributes are taken from index 0 of
            // occupierPlayerAttrClientNtfs.
            m_OccupyName.text = ntf.occupierInfos[0].playerInfo.name;
            PlayerAttrClientNtf playerAttrClientNtf = ntf.occupierPlayerAttrClientNtfs[0];
            // Decode must run before AttrsDict is read for the merge.
            playerAttrClientNtf.Decode();
            m_PlayAttrData.Merge(playerAttrClientNtf.AttrsDict);
            m_OccupantObj.SetActive(value: true);
            m_StageIcon.gameObject.SetActive(value: false);
            m_StageNameTxt.text = string.Empty;
            m_OccupantScoreTxt.text = ntf.occupierInfos[0].mark.ToString();
            for (int j = 0; j < m_OccupantNoteArr.Length; j++)
            {
                m_OccupantNoteArr[j].SetActive(j < ntf.occupierInfos[0].stars);
            }
            m_OccupantScoreLevel.RefreshUI(ntf.occupierInfos[0].grade);
            // The model is built over several frames; the handle is kept so HideView or OnDisable
            // can stop it.
            m_MyCoroutine = GameMain.maingame.StartCoroutine(CreateRole(m_PlayAttrData));
        }
        base.gameObject.SetActive(value: true);
        // Moving this view to the last sibling draws it above the other children of its parent.
        base.gameObject.transform.SetAsLastSibling();
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    public void OnClickClothBtn()
    {
        if (m_PlayAttrData != null)
        {
            ClothView.ShowView(m_PlayAttrData, null);
        }
    }

    public void OnChallengeBtnClick()
    {
        ConfirmView.ShowView(m_StageId);
    }

    /// <summary>
    /// Passed to each record row as its callback, so a row click opens the shared detail view for
    /// that record.
    /// </summary>
    private void OnDetailAction(ChallengeRecord record)
    {
        RecordDetailView.ShowView(record, m_StageIconName);
    }

    /// <summary>
    /// Sends a stage info request with the current stage id and leaves opCode unset, whereas
    /// GVGStageItem sets it to 1, then stops the model build and hides.
    /// </summary>
    private void HideView()
    {
        DanceGroupWarOpenStageInfoUIReq danceGroupWarOpenStageInfoUIReq = new DanceGroupWarOpenStageInfoUIReq();
        danceGroupWarOpenStageInfoUIReq.stageId = m_StageId;
        ClientNet.SendMessage(danceGroupWarOpenStageInfoUIReq);
        if (m_MyCoroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_MyCoroutine);
            m_MyCoroutine = null;
        }
        base.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Modes without a case give an empty label.
    /// </summary>
    private string GetModeNameByType(EDanceMode danceMode)
    {
        switch (danceMode)
        {
            case EDanceMode.Karaoke:
                return SystemTips.GetTipsContent("DanceMode_Karaoke");
            case EDanceMode.Beatup:
                return SystemTips.GetTipsContent("DanceMode_Beatup");
            case EDanceMode.Bubble:
                return SystemTips.GetTipsContent("DanceMode_Bubble");
            case EDanceMode.Audition:
                return SystemTips.GetTipsContent("DanceMode_Audition");
            case EDanceMode.AuditionReverse:
                return SystemTips.GetTipsContent("DanceMode_AuditionInverse");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only stage types 1 and 2 have labels; any other value gives an empty string.
    /// </summary>
    private string GetStageTypeName(int stageType)
    {
        switch (stageType)
        {
            case 1:
                return SystemTips.GetTipsContent("GuildBattle_StageType_One");
            case 2:
                return SystemTips.GetTipsContent("GuildBattle_StageType_Two");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Slot i shows reward i; slots beyond the list length, or all slots when the list is null, are
    /// hidden. For example, 2 rewards and 4 slots fill slots 0 and 1 and hide slots 2 and 3.
    /// </summary>
    private void ShowRewards(List<ItemAddInfo> itemList)
    {
        for (int i = 0; i < m_RewardItemArr.Length; i++)
        {
            if (itemList != null && i < itemList.Count)
            {
                m_RewardItemArr[i].InitItem(new CommonItemInfo
                {
                    ItemId = itemList[i].ItemId,
                    Count = itemList[i].ItemCount,
                    LeftTime = itemList[i].ItemDuration
                });
                m_RewardItemArr[i].SetViewVisible(true);
            }
            else
            {
                m_RewardItemArr[i].SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// Sorts the incoming list in place with the newest challengeTime first, refills pooled rows in
    /// that order and instantiates rows only when the pool is too small. For example, 5 pooled rows
    /// and 3 records refill rows 0 to 2 and leave rows 3 and 4 hidden, while 7 records add 2 new
    /// rows.
    /// </summary>
    private void ShowRecords(List<ChallengeRecord> recordList)
    {
        for (int i = 0; i < m_RecordList.Count; i++)
        {
            m_RecordList[i].SetViewVisible(visible: false);
        }
        recordList.Sort(delegate (ChallengeRecord record1, ChallengeRecord record2)
        {
            // Comparing record2 to record1 reverses the order, giving a descending sort.
            return record2.challengeTime.CompareTo(record1.challengeTime);
        });
        if (recordList.Count > 0)
        {
            for (int j = 0; j < recordList.Count; j++)
            {
                if (j < m_RecordList.Count)
                {
                    m_RecordList[j].InitItem(recordList[j], OnDetailAction);
                }
                else
                {
                    GameObject recordObj = UnityEngine.Object.Instantiate(m_RecordPreb);
                    recordObj.transform.SetParent(m_RecordParent);
                    recordObj.transform.localPosition = Vector3.zero;
                    recordObj.transform.localScale = Vector3.one;
                    GBBattleRecordItem recordItem = recordObj.GetComponent<GBBattleRecordItem>();
                    recordItem.InitItem(recordList[j], OnDetailAction);
                    m_RecordList.Add(recordItem);
                }
            }
        }
    }

    /// <summary>
    /// Clearing m_IconSet and hiding the icon means a later ShowView starts the icon lookup fresh;
    /// the reward slots release their own atlases too.
    /// </summary>
    private void ReleaseAtlas()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        m_IconSet = false;
        m_SongIcon.gameObject.SetActive(value: false);
        for (int i = 0; i < m_RewardItemArr.Length; i++)
        {
            m_RewardItemArr[i].ReleaseAtlas();
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on the sprite name; returns null when nothing matches, which
    /// hides the stage icon.
    /// </summary>
    private Sprite GetStageSpriteByName(string stageIconName)
    {
        for (int i = 0; i < m_StageIconArr.Length; i++)
        {
            if (m_StageIconArr[i].name.Equals(stageIconName))
            {
                return m_StageIconArr[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reuses m_Player if it exists, steps the body-creation iterator one step per frame, then
    /// creates a UI camera framed by the two marker transforms and sized to the RawImage, and shows
    /// that camera's target texture.
    /// </summary>
    private IEnumerator CreateRole(PlayerAttrData data)
    {
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(data, false);
        }
        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        // Each MoveNext advances the body creation by one step, and yielding null waits a frame
        // between steps.
        while (itor.MoveNext())
        {
            yield return null;
        }
        Vector2 size = ((m_ModelView.transform as RectTransform).rect.size);
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, size);
        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(value: true);
    }

    /// <summary>
    /// Polls until the atlas is ready, then sets the icon exactly once by setting m_IconSet.
    /// </summary>
    private void Update()
    {
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
            if (sprite != null)
            {
                m_SongIcon.sprite = sprite;
                m_SongIcon.gameObject.SetActive(value: true);
            }
            else
            {
                m_SongIcon.gameObject.SetActive(value: false);
                // A missing sprite hides the icon and logs the icon and atlas names.
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }
            m_IconSet = true;
        }
    }

    /// <summary>
    /// Restarts the model build only if OnDisable interrupted it and no build is already running.
    /// </summary>
    private void OnEnable()
    {
        if (m_RoleInterrupted)
        {
            m_RoleInterrupted = false;
            if (m_MyCoroutine == null)
            {
                m_MyCoroutine = GameMain.maingame.StartCoroutine(CreateRole(m_PlayAttrData));
            }
        }
    }

    /// <summary>
    /// Stopping an unfinished build sets m_RoleInterrupted; a completed build leaves it false, so
    /// re-enabling does not rebuild the model even though the player is destroyed below.
    /// </summary>
    private void OnDisable()
    {
        ReleaseAtlas();
        if (m_MyCoroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_MyCoroutine);
            m_MyCoroutine = null;
            m_RoleInterrupted = true;
        }
        if (m_Player != null)
        {
            // The field is cleared after the player is destroyed, so the next CreateRole creates
            // a new player.
            GamePlayer.DestoryPlayer(m_Player);
            m_Player = null;
        }
    }
}
