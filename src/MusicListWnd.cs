using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;

//========================
//功能：选歌界面按钮逻辑
//========================

/// <summary>
/// 音乐筛选类型
/// </summary>
#if SECOND_COPY // second copy of EFilterMusicType.cs, kept out of the build
public enum EFilterMusicType
{
    /// <summary>
    /// The enumerator names must match the names of the filter toggle GameObjects, because
    /// OnToggleFilterMusic parses the toggle name into this enum.
    /// </summary>
    AllArea,                //全部
    MainLandArea,           //大陆
    TaiWanArea,             //台湾
    KoreaArea,              //韩国
    SJArea                 //SJ
}
#endif

/// <summary>
/// Song selection panel for the waiting room. It holds the pending choice of song, difficulty,
/// mode, stage and team type, and sends all of them to the server in one request on confirm.
/// </summary>
public class MusicListWnd : MonoBehaviour
{
    [SerializeField]
    Image[] m_StarList = null;
    [SerializeField]
    PageScrollRect m_ModeScroll = null;
    [SerializeField]
    Image[] m_ModeList = null;
    [SerializeField]
    PageScrollRect m_SceneScroll = null;
    [SerializeField]
    Image m_SceneImg = null;
    [SerializeField]
    ToggleGroup m_MusicGroupLayout = null;
    [SerializeField]
    WaitRoomMusicItem m_PreMusicItem = null;
    [SerializeField]
    WaitRoomMusicItem m_RandomMusicItem = null;
    [SerializeField]
    RectTransform m_MusicInfo = null;
    [SerializeField]
    RectTransform m_SceneGroupArea = null;
    [SerializeField]
    RectTransform m_ModeGroupArea = null;
    [SerializeField]
    RectTransform m_ConfirmBtnArea = null;

    [SerializeField]
    GameObject m_MyRank = null;
    [SerializeField]
    Text m_TxtRankIndex = null;
    [SerializeField]
    MusicSortBtn m_MusicSortBtn = null;
    [SerializeField]
    TeamTypeGroup m_TeamTypeGroup = null;

    #region 成员定义

    bool m_IsInited = false;
    EDifficulty m_CurDiffLevel;
    EDanceMode m_CurDanceMode;
    int m_CurDanceScene = 0;

    /// <summary>
    /// Zero is the random song. It hides the rank panel and selects the random item.
    /// </summary>
    int m_CurMusicId = 0;         //0 代表随机 
    EFilterMusicType m_CurFilterType = EFilterMusicType.AllArea;

    List<WaitRoomMusicItem> m_MusicItemList = new List<WaitRoomMusicItem>();

    List<int> m_ActiveDanceScenes = new List<int>();

    List<EDanceMode> m_ActiveModeList = new List<EDanceMode>();
    //用于场景图片异步加载记录
    private AtlasLoader mSceneLoader = null;
    /// <summary>
    /// Holds the atlas that is still loading, while mSceneLoader holds the atlas behind the sprite
    /// now shown. The old atlas is released only once the new sprite is in place.
    /// </summary>
    private AtlasLoader mBufferLoader = null;
    private Coroutine mCoroutine = null;
    #endregion

    #region 外部方法
    public GuidePosData[] GetSelectDescRectTransforms()
    {
        GuidePosData posMusic = new GuidePosData(m_MusicInfo.position, m_MusicInfo.rect);
        GuidePosData posScene = new GuidePosData(m_SceneGroupArea.position, m_SceneGroupArea.rect);
        GuidePosData posMode = new GuidePosData(m_ModeGroupArea.position, m_ModeGroupArea.rect);

        return new GuidePosData[] { posMusic, posScene, posMode };
    }

    public RectTransform ConfirmBtnArea
    {
        get { return m_ConfirmBtnArea; }
    }


    /// <summary>
    /// Steps the difficulty up by one and wraps from Hard back to Easy. This assumes the enum
    /// values between Easy and Hard are consecutive.
    /// </summary>
    public void OnChangeDiffLevel()
    {
        //难度切换 轮换
        if (m_CurDiffLevel == EDifficulty.Hard)
        {
            m_CurDiffLevel = EDifficulty.Easy;
        }
        else
        {
            m_CurDiffLevel = m_CurDiffLevel + 1;
        }

        SetDiffLevel(m_CurDiffLevel);

        // The change flag is only ever set here, never cleared. Stepping back to the room's
        // original difficulty leaves it true.
        if (WaitRoomLogic.waitRoomlogic.BriefInfo.info.difficulty != m_CurDiffLevel)
        {
            WaitRoomLogic.waitRoomlogic.m_ChangeDifficult = true;
        }
    }

    /// <summary>
    /// Moves to the previous active mode and wraps to the last one. If the current mode is not in
    /// the list, FindIndex gives -1, which becomes -2 here, so the last mode is picked.
    /// </summary>
    public void OnGOPreModePage()
    {
        if (m_ActiveModeList.Count > 0)
        {
            int CurIndex = m_ActiveModeList.FindIndex(delegate (EDanceMode scene)
            {
                return scene == m_CurDanceMode;
            });

            CurIndex--;
            if (CurIndex >= 0)
            {
                m_CurDanceMode = m_ActiveModeList[CurIndex];
            }
            else
            {
                int nextIndex = m_ActiveModeList.Count - 1;
                m_CurDanceMode = m_ActiveModeList[nextIndex];
            }

            RefreshModeUI(m_CurDanceMode);
        }
    }



    public void OnGONextModePage()
    {
        if (m_ActiveModeList.Count > 0)
        {
            int CurIndex = m_ActiveModeList.FindIndex(delegate (EDanceMode scene)
            {
                return scene == m_CurDanceMode;
            });

            // If the current mode is not in the list, -1 becomes 0 here and the first mode is
            // picked.
            CurIndex++;
            if (CurIndex < m_ActiveModeList.Count)
            {
                m_CurDanceMode = m_ActiveModeList[CurIndex];
            }
            else
            {
                m_CurDanceMode = m_ActiveModeList[0];
            }
            RefreshModeUI(m_CurDanceMode);

            // The scene-change flag is set whenever the new mode is not the first active mode,
            // including when the room's original mode was already that one.
            if (m_CurDanceMode != m_ActiveModeList[0])
            {
                WaitRoomLogic.waitRoomlogic.m_ChangeScene = true;
            }
        }
    }

    /// <summary>
    /// Same wrap rules as the mode pages, applied to the active stage list.
    /// </summary>
    public void OnGOPreScenePage()
    {
        if (m_ActiveDanceScenes.Count > 0)
        {
            int CurIndex = m_ActiveDanceScenes.FindIndex(delegate (int scene)
            {
                return scene == m_CurDanceScene;
            });

            CurIndex--;
            if (CurIndex >= 0)
            {
                m_CurDanceScene = m_ActiveDanceScenes[CurIndex];
            }
            else
            {
                int nextIndex = m_ActiveDanceScenes.Count - 1;
                m_CurDanceScene = m_ActiveDanceScenes[nextIndex];
            }

            RefreshSceneUI(m_CurDanceScene);
        }
    }



    public void OnGONextScenePage()
    {
        if (m_ActiveDanceScenes.Count > 0)
        {
            int CurIndex = m_ActiveDanceScenes.FindIndex(delegate (int scene)
            {
                return scene == m_CurDanceScene;
            });

            CurIndex++;
            if (CurIndex < m_ActiveDanceScenes.Count)
            {
                m_CurDanceScene = m_ActiveDanceScenes[CurIndex];
            }
            else
            {
                m_CurDanceScene = m_ActiveDanceScenes[0];
            }

            RefreshSceneUI(m_CurDanceScene);
        }
    }

    public void RefreshMyRankInfo()
    {
        RefreshMyRankInfo(m_CurMusicId, m_CurDanceMode);
    }

    //在更改舞曲操作时会弹出确定取消框，如果用户不确认就要还原以前的选择
    public void OnClickCancel()
    {
        // If the guide quest is not completed, cancelling rewinds the guide to the click-start
        // step so the tutorial can continue.
        if (QuestLogic.Instance.GetStatusByTemplateId(151) != AcceptedQuestStatus.Completed)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SetWaitRoom_ClickStart);
            GuideData.Instance.Trigger(EGuideStep.SetWaitRoom_ClickStart);
        }
        
        this.gameObject.SetActive(false);
        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnClickConfirm()
    {
        // The behaviour report is sent at most once per role on this device. A PlayerPrefs key
        // made from the role id records that it was sent.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ConfirmMusicInfo") == false)
        {
            PlayerBehaviourReportReq data = new PlayerBehaviourReportReq();

            data.behaviourId = (int)EBehaviourID.EBI_CheckMusicSelect;
            GlobalFunc.SendPlayerBehavious(data);

            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ConfirmMusicInfo", (int)EBehaviourID.EBI_CheckMusicSelect);
        }

        PlayerChangeMusicReq req = new PlayerChangeMusicReq();

        DanceSceneMutableInfo tmpInfo = new DanceSceneMutableInfo();

        tmpInfo.backgroundId = m_CurDanceScene;
        tmpInfo.difficulty = m_CurDiffLevel;
        tmpInfo.mode = m_CurDanceMode;
        tmpInfo.musicId = m_CurMusicId;
        tmpInfo.playCheckCode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.playCheckCode;
        tmpInfo.playWay = WaitRoomLogic.waitRoomlogic.BriefInfo.info.playWay;
        // The team type is read from the toggle group at confirm time. Unlike the other fields, it
        // is not tracked in a member.
        tmpInfo.team_mode = (EDanceTeamMode)m_TeamTypeGroup.CurType;

        req.info = tmpInfo;

        ClientNet.SendMessage(req);
        // Input is blocked until the server answers with either the failure response or the change
        // notification.
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_DANCESCENE_CHANGE_MUSIC_FAIL_RSP, ProtoID.CMD_DANCESCENE_CHANGE_MUSIC_NTF }, false);
        this.gameObject.SetActive(false);
    }

    public void PrepareShowMusicWnd()
    {
        //显示音乐列表之前请求获取收藏列表信息(主要是用于音乐播放顺序显示用)
        //如果服务器端下发了默认歌单数据了就不需要重新请求了
        if (MusicData.s_HasGetCollectedMusic == false)
        {
            GetCollectedSongListReq req = new GetCollectedSongListReq();
            ClientNet.SendMessage(req);

            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MUSIC_GET_COLLECTED_SONG_LIST_RSP);
        }
        GetMySongScoreRankListReq rankReq = new GetMySongScoreRankListReq();
        ClientNet.SendMessage(rankReq);

        // The one-time setup reads the active stages and modes from the settings and copies the
        // room's current choices. Later openings reuse this state, so the stage list changes only
        // through OnHandleHostDanceSceneInfoNtf.
        if (m_IsInited == false)
        {
            m_IsInited = true;

            //随机的信息需要在UI表里面去绑定
            RoomMusicInfo randomMusicInfo = new RoomMusicInfo();
            // The random entry carries music id 0, which matches the m_CurMusicId convention.
            randomMusicInfo.MusicID = 0;

            m_RandomMusicItem.MusicInfo = randomMusicInfo;

            Dictionary<EDanceMode, bool> danceModeDic = ServerSetting.SceneSetting.danceModeMap;
            Dictionary<int, bool> danceSceneDic = WaitRoomLogic.waitRoomlogic.DanceSceneDic;

            if (danceSceneDic != null)
            {
                foreach (var item in danceSceneDic)
                {
                    if (item.Value == true)
                    {
                        m_ActiveDanceScenes.Add(item.Key);
                    }
                }
            }

            if (danceModeDic != null)
            {
                foreach (var item in danceModeDic)
                {
                    if (item.Value)
                    {
                        m_ActiveModeList.Add(item.Key);
                    }
                }
            }
            //初始化舞曲模式
            m_CurDanceMode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
            m_ModeScroll.OnGoPrePageAction = OnGOPreModePage;
            m_ModeScroll.OnGoNextPageAction = OnGONextModePage;
            // Falls back to the first active mode. This needs at least one active mode, or
            // indexing [0] throws.
            if (!m_ActiveModeList.Contains(m_CurDanceMode))
            {
                m_CurDanceMode = m_ActiveModeList[0];
            }

            RefreshModeUI(m_CurDanceMode);

            //初始化场景
            m_CurDanceScene = WaitRoomLogic.waitRoomlogic.BriefInfo.info.backgroundId;
            m_SceneScroll.OnGoPrePageAction = OnGOPreScenePage;
            m_SceneScroll.OnGoNextPageAction = OnGONextScenePage;

            // Falls back to the first active stage. This needs at least one active stage. The
            // stage image itself is refreshed further down, on every opening.
            if (!m_ActiveDanceScenes.Contains(m_CurDanceScene))
            {
                m_CurDanceScene = m_ActiveDanceScenes[0];
            }

            //初始化难度等级
            m_CurDiffLevel = WaitRoomLogic.waitRoomlogic.BriefInfo.info.difficulty;
            SetDiffLevel(m_CurDiffLevel);

            // The panel is activated before the list is built, so OnEnable runs its stage check
            // first and the list items come up active.
            this.gameObject.SetActive(true);

            //初始化音乐
            m_CurMusicId = WaitRoomLogic.waitRoomlogic.BriefInfo.info.musicId;
            m_CurFilterType = EFilterMusicType.AllArea;
            RefreshMusicList(m_MusicSortBtn.CurType);

            RefreshMyRankInfo(m_CurMusicId, m_CurDanceMode);

            //初始化队伍类型
            m_TeamTypeGroup.InitToggles((int)WaitRoomLogic.waitRoomlogic.BriefInfo.info.team_mode);
        }

        // Drawn last so the panel sits above its sibling windows.
        this.transform.SetAsLastSibling();

        

        this.gameObject.SetActive(true);
        RefreshSceneUI(m_CurDanceScene);

        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnSelectMusic(WaitRoomMusicItem musicItem)
    {
        int musicID = 0;

        // The random item is recognised by reference, not by its MusicInfo. Its id is forced to 0.
        if (m_RandomMusicItem == musicItem)
        {
            musicID = 0;
        }
        else
        {
            musicID = musicItem.MusicInfo.MusicID;
        }

        // Clicking the song that is already selected does nothing, so no list rebuild and no
        // preview replay.
        if (musicID != m_CurMusicId)
        {
            WaitRoomLogic.waitRoomlogic.m_ChangeMusic = true;
            m_CurMusicId = musicID;
            RefreshMusicList(m_MusicSortBtn.CurType);

            RefreshMyRankInfo(m_CurMusicId, m_CurDanceMode);

            BgMusicManager.Instance.PlayBgMusic(EBgMusicType.Audition, m_CurMusicId, false);
        }
    }

    public void OnToggleFilterMusic(GameObject toggleGO)
    {
        // Toggle groups fire for both the toggle switching off and the one switching on. Only the
        // one switching on is handled.
        if (toggleGO.GetComponent<Toggle>().isOn == true)
        {
            if (Enum.IsDefined(typeof(EFilterMusicType), toggleGO.name))
            {
                m_CurFilterType = (EFilterMusicType)Enum.Parse(typeof(EFilterMusicType), toggleGO.name);
            }
            else
            {
                GlobalFunc.LogError("toggle error:" + toggleGO.name);
            }
            RefreshMusicList(m_MusicSortBtn.CurType);

            // 使用toggle的时候改回左边界
            RectTransform rt = this.m_MusicGroupLayout.GetComponent<RectTransform>();
            // Resets the scroll content to y = 0 so a newly filtered list starts at the top.
            Vector3 nowPos = rt.anchoredPosition3D;
            nowPos.y = 0f;
            rt.anchoredPosition3D = nowPos;
        }
    }

    
    public void RefreshMusicCollectionInfo()
    {
        RefreshMusicList(m_MusicSortBtn.CurType);
    }

    /// <summary>
    /// 根据过滤类型过滤数据之后，再按照排序过滤再刷新列表
    /// </summary>
    /// <param name="type"></param>
    public void RefreshMusicList(MusicSortType type = MusicSortType.Default)
    {
        List<RoomMusicInfo> itemList = MusicData.GetMusicItemListByFilter(m_CurFilterType);

        SortMusicList(itemList, type);

        for (int i = 0; i < itemList.Count; i++)
        {
            WaitRoomMusicItem item = null;
            if (i < m_MusicItemList.Count)
            {
                item = m_MusicItemList[i];
                
            }
            else
            {
                GameObject go_item = UnityEngine.Object.Instantiate(m_PreMusicItem.gameObject);
                go_item.transform.SetParent(m_MusicGroupLayout.transform);
                go_item.transform.localPosition = Vector3.zero;
                go_item.transform.localRotation = Quaternion.identity;
                go_item.transform.localScale = Vector3.one;
                item = go_item.GetComponent<WaitRoomMusicItem>();

                m_MusicItemList.Add(item);
            }

            item.gameObject.SetActive(true);

            // Every reused item is re-bound with InitUI, because slot i can hold a different song
            // after filtering or sorting.
            item.InitUI(this, itemList[i]);
            item.RefreshMusicItem(m_CurMusicId);

            

        }

        if (itemList.Count < m_MusicItemList.Count)
        {
            for (int i = itemList.Count; i < m_MusicItemList.Count; i++)
            {
                m_MusicItemList[i].gameObject.SetActive(false);
            }
        }

        if (m_CurFilterType == EFilterMusicType.AllArea)
        {
            m_RandomMusicItem.gameObject.SetActive(true);
            //随机状态的播放顺序按照正常的（随机的）来播放 这边不需要设置
            m_RandomMusicItem.ChangeCheckState(m_CurMusicId);
        }
        else
        {
            m_RandomMusicItem.gameObject.SetActive(false);
        }
    }

    //因为收藏歌单的歌曲已经按照服务器下发的顺序播放过了
    //所以歌曲排序不需要排序收藏歌单中的歌曲了
    //不过只有在舞曲界面有用到 选择界面没有使用到
    private void SortMusicList(List<RoomMusicInfo> itemList, MusicSortType type)
    {
        if (itemList == null)
        {
            return;
        }

        switch (type)
        {
            case MusicSortType.Default:
                {
                    //按照显示规则设置其进行规则排序
                    List<RoomMusicInfo> listNew = new List<RoomMusicInfo>();
                    List<RoomMusicInfo> listHot = new List<RoomMusicInfo>();
                    List<RoomMusicInfo> listNomal = new List<RoomMusicInfo>();

                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].MusicLable == EMusicLable.New)
                        {
                            listNew.Add(itemList[i]);

                            continue;
                        }
                        if (itemList[i].MusicLable == EMusicLable.Hot)
                        {
                            listHot.Add(itemList[i]);
                            continue;
                        }
                        listNomal.Add(itemList[i]);
                    }
                    listNew.Sort(delegate(RoomMusicInfo a1, RoomMusicInfo a2)
                    {
                        // The comparer never returns 0, even for equal ids.
                        if (a1.MusicID > a2.MusicID)
                        {
                            return 1;
                        }

                        return -1;
                    });

                    listHot.Sort(delegate(RoomMusicInfo a1, RoomMusicInfo a2)
                    {
                            if (a1.MusicID > a2.MusicID)
                        {
                            return 1;
                        }

                        return -1;
                    });

                    listNomal.Sort(delegate(RoomMusicInfo a1, RoomMusicInfo a2)
                    {
                            if (a1.MusicID > a2.MusicID)
                        {
                            return 1;
                        }

                        return -1;
                    });

                    itemList.Clear();

                    itemList.AddRange(listNew);
                    itemList.AddRange(listHot);
                    itemList.AddRange(listNomal);

                    break;
                }
            case MusicSortType.BpmAscending:
                itemList.Sort(delegate(RoomMusicInfo a1, RoomMusicInfo a2)
                {
                    float cmpRet = a1.MusicBpm.CompareTo(a2.MusicBpm);
                    // Float.CompareTo returns only -1, 0 or 1. Any non-zero result passes this
                    // threshold, so the threshold only separates equal from unequal.
                    if (System.Math.Abs(cmpRet) >= 1e-05)
                    {
                        if (cmpRet > 0)
                            return 1;
                        else
                            return -1;
                    }
                    else
                    {
                        // Subtraction gives ascending id order on ties. Example: ids 12 and 7 give
                        // 5, so 7 comes first.
                        return a1.MusicID - a2.MusicID;
                    }
                });
                break;
            case MusicSortType.BpmDescending:

                itemList.Sort(delegate(RoomMusicInfo a1, RoomMusicInfo a2)
                {
                    float cmpRet = a1.MusicBpm.CompareTo(a2.MusicBpm);
                    if (System.Math.Abs(cmpRet) >= 1e-05)
                    {
                        // The sign is inverted against the ascending case, so a higher Bpm sorts
                        // first.
                        if (cmpRet < 0)
                            return 1;
                        else
                            return -1;
                    }
                    else
                    {
                        return a1.MusicID - a2.MusicID;
                    }
                });
                break;
        }
    }

    //刷新舞曲模式UI
    void RefreshModeUI(EDanceMode emode)
    {
        for (int i = 0; i < m_ModeList.Length; i++)
        {
            if (i == (int)emode-1)
            {   
                m_ModeList[i].gameObject.SetActive(true);
            }
            else
            {
                m_ModeList[i].gameObject.SetActive(false);
            }
        }
        RefreshMyRankInfo(m_CurMusicId, emode);
    }

    /// <summary>
    /// Stops any stage image load still in progress and releases its half-loaded atlas before
    /// starting a new one, so rapid paging does not leak atlases or let an older load overwrite a
    /// newer one.
    /// </summary>
    void RefreshSceneUI(int danceScene)
    {
        //反复点击时会导致重复加载，这边需要取消旧的加载再请求加载场景面板资源
        if (this.mCoroutine != null)
        {
            this.StopCoroutine(this.mCoroutine);
            this.mCoroutine = null;
            if (mBufferLoader != null)
            {
                this.mBufferLoader.ReleaseAtlas();
                this.mBufferLoader = null;
            }
        }

        mCoroutine = StartCoroutine(this.LoadSceneImg(danceScene));
    }

    private IEnumerator LoadSceneImg(int danceScene)
    {
        StaticData.SceneStaticData staticData = SceneLogic.Instance.GetSceneStaticDataByBackgoundId(danceScene);
        if (staticData != null)
        {
            this.mBufferLoader = AtlasLoader.LoadAtlas(staticData.StageAtlas);
            while (!mBufferLoader.AssetReady)
            {
                yield return null;
            }
            m_SceneImg.sprite = mBufferLoader.GetSprite(staticData.StageIcon);
            if (this.mSceneLoader != null)
            {
                this.mSceneLoader.ReleaseAtlas();
            }
            this.mSceneLoader = this.mBufferLoader;
            this.mBufferLoader = null;
        }
    }

    void SetDiffLevel(EDifficulty diffLevel)
    {
        for (int i = 0; i < m_StarList.Length; i++)
        {
            // Shows one star per difficulty step. Example: a difficulty value of 2 lights stars 0
            // and 1.
            if (i < (int)diffLevel)
            {
                m_StarList[i].gameObject.SetActive(true);
            }
            else
            {
                m_StarList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 我的排行榜信息
    /// </summary>
    void RefreshMyRankInfo(int songId, EDanceMode mode)
    {
        if (songId == 0)
        {
            m_MyRank.gameObject.SetActive(false);
            return;
        }
        m_MyRank.gameObject.SetActive(true);

        int rankIndex = WaitRoomLogic.waitRoomlogic.GetSelfRank(songId, mode);

        // GetSelfRank returns -1 when the player is not on the list.
        if (rankIndex == -1)
        {
            m_TxtRankIndex.text = SystemTips.GetTipsContent("Rank_NotOnTheList");
        }
        else
        {
            m_TxtRankIndex.text = SystemTips.GetTipsContent("WaitRoom_TheRanking", new string[] { rankIndex.ToString() });
        }
    }
    #endregion

    #region 内部事件响应
    /// <summary>
    /// When the host's stage set changes, the list is rebuilt. If the current stage is no longer
    /// active, the room's own stage is restored.
    /// </summary>
    private void OnHandleHostDanceSceneInfoNtf()
    {
        Dictionary<int, bool> danceScenes = WaitRoomLogic.waitRoomlogic.DanceSceneDic;
        if (danceScenes != null)
        {
            m_ActiveDanceScenes.Clear();
            foreach (var item in danceScenes)
            {
                if (item.Value == true)
                {
                    m_ActiveDanceScenes.Add(item.Key);
                }
            }
        }

        if (!m_ActiveDanceScenes.Contains(m_CurDanceScene))
        {
            m_CurDanceScene = WaitRoomLogic.waitRoomlogic.BriefInfo.info.backgroundId;
            RefreshSceneUI(m_CurDanceScene);
        }
    }

    #endregion

    #region 系统函数
    void Start()
    {
        m_MusicSortBtn.SetParent(this);
        m_MusicSortBtn.Init();
    }

    void OnEnable()
    {
        // The listener is added through AddU2UEventListener but removed in OnDisable through
        // RemoveL2UEventListener.
        EventManager.AddU2UEventListener("L2U_WaitingRoom_HostDanceSceneInfoNtf", OnHandleHostDanceSceneInfoNtf);
        //激活的时候如果没有选定的场景再做一次检查
        OnHandleHostDanceSceneInfoNtf();
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_WaitingRoom_HostDanceSceneInfoNtf", OnHandleHostDanceSceneInfoNtf);
    }

    void OnDestroy()
    {
        if (this.mSceneLoader != null)
        {
            this.mSceneLoader.ReleaseAtlas();
        }
        if (this.mBufferLoader != null)
        {
            this.mBufferLoader.ReleaseAtlas();
        }

        // The change flags are cleared here, when the panel is destroyed, not on confirm or
        // cancel.
        WaitRoomLogic.waitRoomlogic.m_ChangeScene = false;
        WaitRoomLogic.waitRoomlogic.m_ChangeDifficult = false;
        WaitRoomLogic.waitRoomlogic.m_ChangeMusic = false;
    }
    #endregion
}
