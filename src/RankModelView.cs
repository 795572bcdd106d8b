/*
 * Shows the 3D models of selected ranked players, rendered through a UI camera into a RawImage.
 * ShowModels starts CreateRole for one player or a couple, and ShowTeamModels starts
 * CreateTeamRole for up to two team members. Both first call RemoveModels, which stops the running
 * build coroutine, destroys earlier models and clears the cupid decoration. The build coroutines
 * set the two ready flags that ShowQiubiteView_Routine waits on before attaching a cupid. Couple
 * info responses received while enabled can upgrade that cupid's animation, and the stored
 * attribute data feeds the lazily created ClothView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
public class RankModelView : MonoBehaviour
{
    /// <summary>
    /// The world positions of this corner and m_BottomRight bound the area passed to
    /// CreateUICamera.
    /// </summary>
    [SerializeField] private RectTransform m_TopLeft;
    [SerializeField] private RectTransform m_BottomRight;
    [SerializeField] private FittingZoom m_FittingZoom;
    [SerializeField] private RawImage m_RawImage;
    [SerializeField] private int m_CoupleAnimInterval;
    [SerializeField] private GameObject m_ClothViewPreb;
    [SerializeField] private Button m_BtnCloth;

    /// <summary>
    /// Camera local position for single and couple displays; team displays use the same point
    /// shifted to x -0.17.
    /// </summary>
    private Vector3 m_DefaultCameraLocalPos = new Vector3(0, 1.95f, 8.02f);

    private ClothView m_ClothView;
    /// <summary>
    /// Created on first use from the prefab as a sibling of this view, with zero anchored position
    /// and size delta so it takes exactly its anchor rectangle.
    /// </summary>
    private ClothView ClothView
    {
        get
        {
            if (m_ClothView == null)
            {
                GameObject obj = GameObject.Instantiate(m_ClothViewPreb);
                obj.transform.SetParent(transform.parent);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_ClothView = obj.GetComponent<ClothView>();
            }
            return m_ClothView;
        }
    }
    private PlayerAttrData m_PlayerAttrData;

    private PlayerAttrData m_CoupleAttrData; //女
    private GamePlayer m_FirstPlayer;
    private GamePlayer m_SecondPlayer;
    private Coroutine m_Coroutine;
    private bool m_FirstPlayerReady;
    private bool m_SecondPlayerReady;
    private bool m_IsShowingCouple;
    /// <summary>
    /// Last model created by CreateRole, kept so ClearGamePlayerModels can destroy it even if the
    /// build stops before it reaches m_FirstPlayer or m_SecondPlayer. The cupid routine also
    /// parents to it. CreateTeamRole uses a local of the same name instead.
    /// </summary>
    private GamePlayer player;

    private void Awake()
    {
        if (m_BtnCloth != null)
        {
            m_BtnCloth.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Listens only while enabled, so responses that arrive while hidden leave the cupid
        // unchanged.
        EventManager.AddL2UEventListener<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", HandleGetCoupleInfoRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<CoupleData>("L2U_Couple_PlayerGetCoupleInfoRsp", HandleGetCoupleInfoRsp);
    }

    private void OnDestroy()
    {
        // Releases the extra team dance clips that CreateTeamRole loads.
        AnimationLoader.ReleaseTeamDanceExtraAni();
    }

    #region GamePlayer(模型播放)
    /// <summary>
    /// The build runs on GameMain.maingame rather than on this component, and its handle is kept so
    /// ClearGamePlayerModels can stop it. The stored data is what OnShowClothView passes on.
    /// </summary>
    public void ShowModels(PlayerAttrData first, PlayerAttrData secondFemale)
    {
        RemoveModels();

        if (first == null && secondFemale == null)
        {
            //第一名为空时，需设置相关数据为空
            if (m_BtnCloth != null)
                m_BtnCloth.gameObject.SetActive(false);
        }
        else
        {
            if (m_BtnCloth != null)
                m_BtnCloth.gameObject.SetActive(true);

            m_PlayerAttrData = first;
            m_CoupleAttrData = secondFemale;
            m_Coroutine = GameMain.maingame.StartCoroutine(CreateRole(first, secondFemale));
        }
    }

    /// <summary>
    /// Unlike ShowModels, this stores no attribute data, so after RemoveModels the cloth button
    /// shows the no-selection tip. Only the first two entries are displayed.
    /// </summary>
    public void ShowTeamModels(List<PlayerAttrData> attrDatas,bool isWin)
    {
        RemoveModels();
        if (attrDatas != null && attrDatas.Count > 0)
            m_Coroutine = GameMain.maingame.StartCoroutine(CreateTeamRole(attrDatas,isWin));
    }


    private IEnumerator CreateTeamRole(List<PlayerAttrData> attrDatas,bool isWin)
    {
        //加载团舞额外动画
        var itor = AnimationLoader.LoadTeamDanceExtraAni();
        // The inner iterator is stepped by hand, one step per frame; whatever it yields is not
        // itself waited on.
        while (itor.MoveNext())
            yield return null;


        GamePlayer player = GamePlayer.CreatePlayer(attrDatas[0], false);
        // Kept hidden until both bodies are built, then shown together with their animations.
        player.gameObject.SetActive(false);

        itor = player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
            yield return null;
        m_FirstPlayer = player;
        m_FirstPlayerReady = true;

        
        if (attrDatas.Count > 1)
        {
            player = GamePlayer.CreatePlayer(attrDatas[1], false);
            // Placed half a unit toward negative x from the first model.
            player.transform.position = m_FirstPlayer.transform.position - new Vector3(0.5f, 0, 0);
            //玩家隐藏掉，等外层处理
            player.gameObject.SetActive(false);

            itor = player.CreateBody(EGameLayer.Player_UIBody,true);
            while (itor.MoveNext())
                yield return null;
            m_SecondPlayer = player;
            m_SecondPlayerReady = true;
        }


        //贴回装和播动作
        m_FirstPlayer.gameObject.SetActive(true);
        m_FirstPlayer.ReplayAllAccessoryAnis();

        bool firstIsMan = m_FirstPlayer.PlayerAttr.AttrData.Sex == ESex.Male;
        if (isWin)
        {
            // Win and lose clips are picked at random by sex, registered under a fixed name, then
            // played by that name.
            m_FirstPlayer.RoleAni.AddAniClip(AnimationLoader.GetWinAniRandom(firstIsMan), "T_win");
            m_FirstPlayer.RoleAni.ChangePlayerAnimation("T_win");
        }
        else
        {
            m_FirstPlayer.RoleAni.AddAniClip(AnimationLoader.GetLoserAniRandom(firstIsMan), "T_loser");
            m_FirstPlayer.RoleAni.ChangePlayerAnimation("T_loser");
        }


        if (m_SecondPlayer != null)
        {
            m_SecondPlayer.gameObject.SetActive(true);
            m_SecondPlayer.ReplayAllAccessoryAnis();

            bool secondIsMan = m_SecondPlayer.PlayerAttr.AttrData.Sex == ESex.Male;
            if (isWin)
            {
                m_SecondPlayer.RoleAni.AddAniClip(AnimationLoader.GetWinAniRandom(secondIsMan), "T_win");
                m_SecondPlayer.RoleAni.ChangePlayerAnimation("T_win");
            }
            else
            {
                m_SecondPlayer.RoleAni.AddAniClip(AnimationLoader.GetLoserAniRandom(secondIsMan), "T_loser");
                m_SecondPlayer.RoleAni.ChangePlayerAnimation("T_loser");
            }
        }

        
        //创建相机
        CreateUiRoleCamera(m_FirstPlayer,new Vector3(-0.17f, 1.95f, 8.02f));
    }



    private IEnumerator CreateRole(PlayerAttrData first, PlayerAttrData secondFemale)
    {
        // Decides later between the single display action and the paired couple animation.
        m_IsShowingCouple = (secondFemale != null);
        player = GamePlayer.CreatePlayer(first, false);
        player.gameObject.SetActive(false);

        //第一个角色模型创建
        var itor = player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
            yield return null;
        m_FirstPlayer = player;
        m_FirstPlayerReady = true;

        if (secondFemale != null)
        {
            player = GamePlayer.CreatePlayer(secondFemale, false);
            player.transform.position = m_FirstPlayer.transform.position;
            //玩家隐藏掉
            player.gameObject.SetActive(false);

            itor = player.CreateBody(EGameLayer.Player_UIBody, true);
            while (itor.MoveNext()) yield return null;

            m_SecondPlayer = player;
            m_SecondPlayerReady = true;
        }

        if (!m_IsShowingCouple)
        {
            m_FirstPlayer.gameObject.SetActive(true);
            m_FirstPlayer.ReplayAllAccessoryAnis();
            //只有一个玩家时只播放表演动画
            itor = PlayerAniData.Instance.LoadSingleDisplayAction(m_FirstPlayer);
            while (itor.MoveNext()) yield return null;
            CreateUiRoleCamera(m_FirstPlayer,m_DefaultCameraLocalPos);
        }
        else
        {
            m_FirstPlayer.gameObject.SetActive(true);
            m_FirstPlayer.ReplayAllAccessoryAnis();

            m_SecondPlayer.gameObject.SetActive(true);
            m_SecondPlayer.ReplayAllAccessoryAnis();

            GamePlayer malePlayer = null;
            GamePlayer femalePlayer = null;

            // The first player's mask sex takes precedence, then the second's, then the first
            // player's own sex. Example: first mask None and second mask Female gives male =
            // first, female = second; first mask Male gives male = first whatever the second is.
            bool firstPlayerIsboy = m_FirstPlayer.PlayerAttr.AttrData.IsBoy();
            EMaskSex firstMaskSex = m_FirstPlayer.PlayerAttr.AttrData.MaskSex;
            EMaskSex secondMaskSex = m_SecondPlayer.PlayerAttr.AttrData.MaskSex;
            bool isMask = firstMaskSex != EMaskSex.None || secondMaskSex!=EMaskSex.None;
            if(firstMaskSex!=EMaskSex.None)
            {
                malePlayer = firstMaskSex == EMaskSex.Male ? m_FirstPlayer : m_SecondPlayer ;
                femalePlayer = firstMaskSex == EMaskSex.Female ? m_FirstPlayer : m_SecondPlayer;
            }
            else if(secondMaskSex !=EMaskSex.None)
            {
                malePlayer = secondMaskSex == EMaskSex.Male ? m_SecondPlayer : m_FirstPlayer;
                femalePlayer = secondMaskSex == EMaskSex.Female ? m_SecondPlayer : m_FirstPlayer;
            }
            else
            {
                malePlayer = firstPlayerIsboy ? m_FirstPlayer : m_SecondPlayer;
                femalePlayer = firstPlayerIsboy ? m_SecondPlayer : m_FirstPlayer;
            }
           
            //选取男方为相机制作的目标
            PlayerAttrData leftMaleAttr = malePlayer.PlayerAttr.AttrData;
            PlayerAttrData rightFemaleAttr = femalePlayer.PlayerAttr.AttrData;
            // Looks up replacement clips for the couple display action from both players'
            // attribute data. The values are loaded as clip names, and the whole map is then
            // applied to each model.
            var dicAni = ClothManagerLogic.Instance.GetReplacingAnimations(leftMaleAttr, rightFemaleAttr, new StaticData.ETradEquipModifyType[] { StaticData.ETradEquipModifyType.Couple_Display_Action });

            List<GamePlayer> playerList = new List<GamePlayer>() { malePlayer, femalePlayer };
            // For each model, the display controller is loaded before the replacement clips, and
            // both come before ReplaceAni applies the map.
            for(int i=0; i< playerList.Count; i++)
            {
                var gplayer = playerList[i];
                itor = gplayer.RoleAni.LoadAnimatorCtrl(PlayerAniData.sDisplayControllerName);
                while (itor.MoveNext()) yield return null;

                itor = gplayer.RoleAni.LoadETradEquipModifyAni(new List<string>(dicAni.Values));
                while (itor.MoveNext()) yield return null;

                gplayer.RoleAni.ReplaceAni(dicAni);
            }
  
            // The two calls differ only in the second flag, which marks the male side; isMask goes
            // to both.
            malePlayer.RoleAni.PlayerUIDisplayAni(false, true, isMask);
            femalePlayer.RoleAni.PlayerUIDisplayAni(false, false, isMask);

            // The camera is framed on the male model.
            CreateUiRoleCamera(malePlayer, m_DefaultCameraLocalPos);
        }
    }


    /// <summary>
    /// Stops the build coroutine first so it cannot assign or show models after they are destroyed.
    /// Resetting the ready flags makes a later cupid routine wait for the next build.
    /// </summary>
    private void ClearGamePlayerModels()
    {
        //清空之前的协程,播放定时动画的协程
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }
        //清空之前Player信息
        GamePlayer.DestoryPlayer(player);
        if (m_FirstPlayer != null)
            GamePlayer.DestoryPlayer(m_FirstPlayer);
        if (m_SecondPlayer != null)
            GamePlayer.DestoryPlayer(m_SecondPlayer);
        m_FirstPlayerReady = false;
        m_SecondPlayerReady = false;
        //相机
        m_RawImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the camera from the RawImage's rect size and the two corner markers, shows its
    /// render texture, and points FittingZoom at the same player. The RawImage stays hidden if the
    /// camera has no target texture.
    /// </summary>
    private void CreateUiRoleCamera(GamePlayer player, Vector3 localCameraPos)
    {
        //这里直接取贴图窗口的长宽，然后将UI坐标转为世界坐标
        Vector2 size = m_RawImage.transform.GetComponent<RectTransform>().rect.size;

        //创建摄像机
        var camera = player.CreateUICamera(m_TopLeft.position, m_BottomRight.position, size);

        //设置贴图
        m_RawImage.texture = camera.targetTexture;

        m_FittingZoom.TargetPlayer = player;

        if (m_RawImage.texture != null)
            m_RawImage.gameObject.SetActive(true);
    }
    #endregion

    #region other
    public void SetRawImageState(bool isActive)
    {
        m_RawImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Leaves the view empty: the models and build coroutine are gone, stored data and texture are
    /// cleared, and the cupid is removed.
    /// </summary>
    public void RemoveModels()
    {
        this.ClearGamePlayerModels();
        m_PlayerAttrData = null;
        m_CoupleAttrData = null;
        m_RawImage.texture = null;
        this.ClearQiubiteData();
    }

    /// <summary>
    /// With no stored data, a tip is shown instead; otherwise the ClothView property creates the
    /// view on first use.
    /// </summary>
    public void OnShowClothView()
    {
        if (m_CoupleAttrData == null && m_PlayerAttrData == null)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Rank_NoSelect")));
            return;
        }

        ClothView.ShowView(m_PlayerAttrData, m_CoupleAttrData);
    }
    #endregion

    #region 装饰冒泡
    private Coroutine m_QiubiteCoroutine;
    private QiubiteAni m_Qiubite;
    /// <summary>
    /// Needs both players. With vipFairyId 2: coupleExp 6000 and both at 2 gives wait3; 4000 and
    /// both at 2 gives wait2; only one at 2 gives wait1; neither gives none, and nothing starts.
    /// The default coupleExp of 0 never reaches wait3.
    /// </summary>
    public void ShowQiubiteView(PlayerAttrData first,PlayerAttrData secondFemale, int coupleExp = 0)
    {
        if (first != null && secondFemale != null)
        {
            int vipFairyId = 2;
            EQiubiteAnimationType type = EQiubiteAnimationType.none;
            if (coupleExp >= 5000 && first.VipFairy == vipFairyId && secondFemale.VipFairy == vipFairyId)
                type = EQiubiteAnimationType.wait3;
            else if (first.VipFairy == vipFairyId && secondFemale.VipFairy == vipFairyId)
                type = EQiubiteAnimationType.wait2;
            else if (first.VipFairy == vipFairyId || secondFemale.VipFairy == vipFairyId)
                type = EQiubiteAnimationType.wait1;

            if (type != EQiubiteAnimationType.none)
            {
                // Only one cupid routine runs at a time; ClearQiubiteData stops it and clears the
                // handle.
                if (m_QiubiteCoroutine == null)
                    m_QiubiteCoroutine = StartCoroutine(ShowQiubiteView_Routine(type));
            }
        }
    }


    private IEnumerator ShowQiubiteView_Routine(EQiubiteAnimationType type)
    {
        // Waits until both models are built. A reselection stops this routine through
        // ClearQiubiteData.
        while(!m_FirstPlayerReady || !m_SecondPlayerReady)
            yield return null;


        // Attached under the player field, which after a couple build in CreateRole is the second
        // model. It sits at a fixed local offset and is moved onto the same layer as the model
        // bodies.
        GameObject obj = GameObject.Instantiate(CommonUI.Instance.QiubitePreb);
        obj.transform.SetParent(player.transform);
        obj.transform.localPosition = new Vector3(-0.58f, 1.44f, 0.2f);
        GlobalFunc.SetLayer(obj,EGameLayer.Player_UIBody);

        m_Qiubite = obj.GetComponent<QiubiteAni>();
        if(m_Qiubite !=null)
        {
            m_Qiubite.Init(type);
        }
    }

    private void HandleGetCoupleInfoRsp(CoupleData coupleData)
    {
        // Upgrades only a cupid currently showing wait2, and only above 5000 experience, while
        // ShowQiubiteView already picks wait3 at exactly 5000.
        if (coupleData.CoupleExp > 5000 && m_Qiubite != null && m_Qiubite.m_CurType == EQiubiteAnimationType.wait2 )
            m_Qiubite.RefreshAni(EQiubiteAnimationType.wait3);
    }

    /// <summary>
    /// Runs when models are removed, so a pending cupid never appears afterward, and an existing
    /// cupid is cleared before its object is destroyed.
    /// </summary>
    private void ClearQiubiteData()
    {
        if (m_QiubiteCoroutine != null)
        {
            StopCoroutine(m_QiubiteCoroutine);
            m_QiubiteCoroutine = null;
        }
        if(m_Qiubite != null)
        {
            m_Qiubite.Clear();
            GameObject.Destroy(m_Qiubite.gameObject);

            m_Qiubite = null;
        }
    }
    #endregion
}
