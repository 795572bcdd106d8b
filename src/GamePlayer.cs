/*
 * Builds and owns one player character in the scene: CreatePlayer makes a persistent GameObject,
 * puts it at its own x slot and adds the attribute, fitting, body, animation, pivot and trigger
 * components. CreateBody and the effect coroutines then load the look step by step through
 * PlayerBody. CreateUICamera renders the player into a temporary render texture for UI display,
 * and a static stack of these cameras decides where a single shared UI body light sits. Title and
 * emoji widgets hang under the pivot's camera-facing node. Static state tracks the main player and
 * reuses x slots freed when players are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class GamePlayer : MonoBehaviour
{
    #region Variant

    private bool m_bMainRole = false;

    private bool m_bBodyCreate = false;
    private bool m_bBodyReady = false;

    /// <summary>
    /// This player's own x coordinate, so players far apart do not overlap; set by PlacePlayer and
    /// given back to the pool in OnDestroy.
    /// </summary>
    private float m_fSpecPosX = 0f;

    private Camera m_RoleUICamera = null;

    private PlayerFitting m_RoleFitting = null;
    private PlayerPivot m_RolePivot = null;
    private PlayerAni m_RoleAni = null;
    private PlayerAttr m_RoleAttr = null;
    private PlayerBody m_RoleBody = null;
    private PlayerTrigger m_RoleTrigger = null;
    private PlayerTitle m_RoleTitle = null;
    private PlayerEmoji m_RoleEmoji = null;
    private NpcPlayerTitle m_NpcTitle = null;
    private PlayerMovementMotor m_MovementMotor = null;
    private string m_strTrailEffect = string.Empty;
    private string m_strBodyEffect = string.Empty;

    /// <summary>
    /// Only one player at a time is kept as the main role; set by the IsMainRole setter and cleared
    /// by DestoryPlayer.
    /// </summary>
    private static GamePlayer s_MainPlayer = null;
    /// <summary>
    /// Next fresh x slot; each new slot moves it on by 100.
    /// </summary>
    private static float s_IdlePosX = 1000f;
    private static Queue<float> s_CachePosX = new Queue<float>();
    /// <summary>
    /// Stack of UI camera objects, newest last; the shared body light follows the newest one that
    /// still exists.
    /// </summary>
    private static List<GameObject> s_BodyLightParentsList = new List<GameObject>();
    public static GameObject m_LightGo = new GameObject();
    #endregion

    #region Properties

    public static GamePlayer MainPlayer
    {
        get { return s_MainPlayer; }
    }

    public bool IsMainRole
    {
        get { return m_bMainRole; }
        // Setting true also renames the GameObject, and a later main role replaces this one in
        // MainPlayer; setting false does not clear MainPlayer.
        protected set
        {
            m_bMainRole = value;
            if (m_bMainRole)
            {
                s_MainPlayer = this;
                s_MainPlayer.gameObject.name = "MainPlayer";
            }
        }
    }

    public bool BodyReady
    {
        get { return m_bBodyReady; }
    }

    public Camera RoleUICamera
    {
        get { return m_RoleUICamera; }
    }

    public PlayerFitting RoleFitting
    {
        get { return m_RoleFitting; }
    }

    public PlayerBody RoleBody
    {
        get { return m_RoleBody; }
    }

    public PlayerPivot RolePivot
    {
        get { return m_RolePivot; }
    }

    public PlayerAttr PlayerAttr
    {
        get { return m_RoleAttr; }
    }

    public PlayerAni RoleAni
    {
        get { return m_RoleAni; }
    }

    public PlayerTrigger RoleTrigger
    {
        get { return m_RoleTrigger; }
    }

    public PlayerTitle RoleTitle
    {
        get { return m_RoleTitle; }
    }

    public PlayerEmoji RoleEmoji
    {
        get 
        {
            return m_RoleEmoji;
        }
    }

    public GameObject WaitRoomEffect { get; set; }

    public PlayerMovementMotor MovementMotor
    {
        get 
        {
            return m_MovementMotor;
        }
        set
        {
            m_MovementMotor = value;
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Gives the x slot back so the next CreatePlayer can reuse it.
    /// </summary>
    void OnDestroy()
    {
        s_CachePosX.Enqueue(m_fSpecPosX);
    }

    /// <summary>
    /// Components are added in a fixed order, attributes first, because fitting and animation
    /// attach to the player after AttrData is set. The body is not built here; call CreateBody
    /// afterwards.
    /// </summary>
    public static GamePlayer CreatePlayer(PlayerAttrData attrData, bool bMainRole)
    {
        GameObject gamePlayerOb = new GameObject(attrData.Name);
        // The player survives scene loads, so it must be removed with DestoryPlayer.
        GameObject.DontDestroyOnLoad(gamePlayerOb);
        GamePlayer rs = gamePlayerOb.AddComponent<GamePlayer>();
        rs.IsMainRole = bMainRole;
        // Runs before any other component is added, so the player is already at its slot when they
        // start.
        rs.PlacePlayer();

        //  创建属性
        PlayerAttr rsPlayerAttr = gamePlayerOb.AddComponent<PlayerAttr>();
        rsPlayerAttr.OwnerPlayer = rs;
        rsPlayerAttr.AttrData = attrData;
        rs.m_RoleAttr = rsPlayerAttr;

        //  创建服饰
        PlayerFitting rsPlayerFitting = gamePlayerOb.AddComponent<PlayerFitting>();
        rsPlayerFitting.AttachTo(rs);
        rs.m_RoleFitting = rsPlayerFitting;

        //  创建出
        PlayerBody rsPlayerBody = gamePlayerOb.AddComponent<PlayerBody>();
        rs.m_RoleBody = rsPlayerBody;

        //  创建出
        PlayerAni rsPlayerAni = gamePlayerOb.AddComponent<PlayerAni>();
        rsPlayerAni.AttachTo(rs);
        rs.m_RoleAni = rsPlayerAni;

        //  创建基准位置
        PlayerPivot rsPlayerPivot = gamePlayerOb.AddComponent<PlayerPivot>();
        rs.m_RolePivot = rsPlayerPivot;

        //  创建触发器
        PlayerTrigger rsPlayerTrigger = gamePlayerOb.AddComponent<PlayerTrigger>();
        rs.m_RoleTrigger = rsPlayerTrigger;

        return rs;
    }

    public static void DestoryPlayer(GamePlayer player)
    {
        if (player != null)
        {
            if (player.IsMainRole)
            {
                s_MainPlayer = null;
            }

            GameObject targetGo = player.gameObject;
            player.DestroyUICamera();
            // This clears only the local copy; the caller's reference stays set. Use the ref
            // overload to clear the caller's variable too.
            player = null;

            GameObject.Destroy(targetGo);
        }
    }

    //  清理玩家实例
    public static void DestoryPlayer(ref GamePlayer player)
    {
        if (player != null)
        {
            if (player.IsMainRole)
            {
                s_MainPlayer = null;
            }

            GameObject targetGo = player.gameObject;
            player.DestroyUICamera();
            // Through ref, this nulls the caller's variable so it no longer points at the
            // destroyed player.
            player = null;

            GameObject.Destroy(targetGo);
        }
    }

    //  刷新所有出资源
    public IEnumerator CreateBody(EGameLayer eBodyLayer, bool creatTitle = true)
    {
        // The body is built once per player; later calls finish at once and do not touch
        // BodyReady.
        if (!m_bBodyCreate)
        {
            m_bBodyCreate = true;

            //  创建头顶姓名
            if (creatTitle)
            {
                CreateTitle();
            }

            // The inner enumerator is stepped by hand, one frame per step, so the caller can run
            // this as one coroutine.
            IEnumerator itor = BuildBody(eBodyLayer);
            while(itor.MoveNext())
            {
                yield return null;
            }

            //  完毕
            m_bBodyReady = true;
        }
    }

    //  添加特效
    public IEnumerator AddEffect(string strEffectId)
    {
        // The effect goes in as a one-item list through the same install path as the body.
        IEnumerator itor = m_RoleBody.InstallEffect(new List<string>{strEffectId});
        while(itor.MoveNext())
        {
            yield return null;
        }
    }

    //  卸载特效
    public void RemoveEffect(string strEffectID)
    {
        m_RoleBody.UninstallEffect(strEffectID);
    }

    //  重置所有用于播放动画的身体部位的动画
    public void ReplayAllAccessoryAnis()
    {
        m_RoleBody.ReplayAllAccessoryAnis();
    }

    /// <summary>
    /// Returns the existing camera unchanged if there already is one, and null with a logged error
    /// if no UI camera exists to measure against. The new camera is a child of the player, draws
    /// only the UI body and effect layers, and sits one depth above the UI camera.
    /// </summary>
    public Camera CreateUICamera(Vector3 posTL, Vector3 posBR, Vector2 sizeDelta)
    {
        Camera uiCamera = UIManager.GetUICamera();
        if (uiCamera != null)
        {
            if (m_RoleUICamera == null)
            {
                GameObject cameraOb = new GameObject("UICamera");
                cameraOb.transform.SetParent(transform);
                cameraOb.transform.localScale = Vector3.one;

                m_RoleUICamera = cameraOb.AddComponent<Camera>();
                // Depends on PlayerAttr having been set by CreatePlayer.
                RelocateUICamera(PlayerAttr.AttrData.IsBoy());

                m_RoleUICamera.clearFlags = CameraClearFlags.Depth;
                m_RoleUICamera.depth = uiCamera.depth + 1;
                m_RoleUICamera.fieldOfView = 16f;
                m_RoleUICamera.nearClipPlane = GlobalDefine.s_PerspectiveCa.x;
                m_RoleUICamera.farClipPlane = GlobalDefine.s_PerspectiveCa.y;
                GlobalFunc.SetMask(m_RoleUICamera, EGameLayer.Player_UIBody, EGameLayer.Player_Effect);

                // Pushed before ResetBodyLight so the shared light moves to this newest camera.
                s_BodyLightParentsList.Add(m_RoleUICamera.gameObject);
                // The two corners are turned into a viewport rect; for example, screen points
                // (100, 500) and (300, 200) on a 1000 by 1000 screen give x 0.1, y 0.2, width 0.2
                // and height 0.3.
                Vector3 posTLView = uiCamera.WorldToScreenPoint(posTL);
                Vector3 posBRView = uiCamera.WorldToScreenPoint(posBR);
                float deltaX = posBRView.x - posTLView.x;
                float deltaY = posTLView.y - posBRView.y;

                Rect cameraRect = new Rect(posTLView.x / Screen.width, posBRView.y / Screen.height, deltaX / Screen.width, deltaY / Screen.height);
                if (m_RoleUICamera.rect != cameraRect)
                {
                    m_RoleUICamera.rect = cameraRect;
                }

                ResetBodyLight();

                // The camera then draws into a transparent texture of sizeDelta pixels across its
                // whole viewport. The texture comes from the temporary pool and DestroyUICamera
                // gives it back.
                m_RoleUICamera.clearFlags = CameraClearFlags.SolidColor;
                m_RoleUICamera.backgroundColor = new Color(0, 0, 0, 0);
                m_RoleUICamera.rect = new Rect(0f, 0f, 1f, 1f);
                RenderTexture targetTexture = RenderTexture.GetTemporary((int)sizeDelta.x, (int)sizeDelta.y, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, GameSetting.AntiAliasing);
                m_RoleUICamera.targetTexture = targetTexture;
            }
        }
        else
        {
            GlobalFunc.LogError("Find no ui camera as reference object to calculate TL&BR");
        }

        return m_RoleUICamera;
    }

    /// <summary>
    /// Moves the one shared light to the newest camera in the stack that still exists. Entries for
    /// destroyed cameras are popped on the way, and if none remain the light goes back under
    /// CommonUI and is turned off.
    /// </summary>
    private static void ResetBodyLight()
    {
        // The light object is taken from CommonUI each time, so every camera shares the same
        // light.
        m_LightGo = CommonUI.Instance.UIBodyLightPreb;
       
        if (s_BodyLightParentsList != null && s_BodyLightParentsList.Count > 0)
        {
            GameObject curCameraGo = s_BodyLightParentsList[s_BodyLightParentsList.Count - 1];
            // A destroyed Unity object compares equal to null, so stale cameras are dropped from
            // the top of the stack here.
            while (curCameraGo == null)
            {
                s_BodyLightParentsList.RemoveAt(s_BodyLightParentsList.Count - 1);
                if (s_BodyLightParentsList.Count > 0)
                {
                    curCameraGo = s_BodyLightParentsList[s_BodyLightParentsList.Count - 1];
                }
                else
                {
                    m_LightGo.transform.SetParent(CommonUI.Instance.transform);
                    m_LightGo.SetActive(false);
                    return;
                }
            }
            // Parenting to the camera with zero local offsets puts the light at the camera's pose.
            // Moving it to the camera's parent keeps that world pose, so the light then follows
            // the player rather than the camera.
            m_LightGo.transform.SetParent(curCameraGo.transform);
            m_LightGo.transform.localScale = Vector3.one;
            m_LightGo.transform.localPosition = Vector3.zero;
            m_LightGo.transform.localRotation = Quaternion.identity;
            m_LightGo.transform.SetParent(curCameraGo.transform.parent);
            m_LightGo.SetActive(true);
        }
        else
        {
            m_LightGo.transform.SetParent(CommonUI.Instance.transform);
            m_LightGo.SetActive(false);
        }
    }

    public void DestroyUICamera()
    {
        if (m_RoleUICamera != null)
        {
            if (m_RoleUICamera.targetTexture != null)
            {
                // The texture must go back to the temporary pool before the camera is destroyed,
                // or the pool loses track of it.
                RenderTexture.ReleaseTemporary(m_RoleUICamera.targetTexture);
                m_RoleUICamera.targetTexture = null;
            }

            // Removed before ResetBodyLight so the light moves to the next newest camera, or is
            // turned off.
            s_BodyLightParentsList.Remove(m_RoleUICamera.gameObject);
            ResetBodyLight();
            Camera curCamera = m_RoleUICamera;
            m_RoleUICamera = null;
            GameObject.Destroy(curCamera.gameObject);
        }
    }

    /// <summary>
    /// The bIsBoy argument is not used; every role gets the same fixed pose in front of the player.
    /// </summary>
    public void RelocateUICamera(bool bIsBoy)
    {
        if (m_RoleUICamera != null)
        {
            m_RoleUICamera.transform.localPosition = new Vector3(0f, 1.95f, 8f);
            Quaternion curLocalRotate = m_RoleUICamera.transform.localRotation;
            curLocalRotate.eulerAngles = new Vector3(172.5f, 0f, 180f);
            m_RoleUICamera.transform.localRotation = curLocalRotate;
        }
    }

    /// <summary>
    /// The trail effect is installed before the body effect; each runs to the end before the next
    /// starts.
    /// </summary>
    public IEnumerator AddTrailAndBodyEffect(string strTrailEffect = null,string strBodyEffect = null)
    {
        IEnumerator itor = AddTrailEffect(strTrailEffect);
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = AddBodyEffect(strBodyEffect);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    public IEnumerator AddTrailEffect(string strTrailEffect = null)
    {

        // With no name given, the trail starts as the default hand effect. A right-finger jewel
        // with hand-effect data replaces it, and a nonzero hand-trail modify id replaces it again,
        // so the modify config wins when both exist.
        if (string.IsNullOrEmpty(strTrailEffect))
        {
            m_strTrailEffect = "hands_effect01";
            ClothData rightfingerInfo = m_RoleFitting.GetCloth(EItemType.Jewelry_RightFinger);
            if (rightfingerInfo != null)
            {
                HandEffectStaticData handEffectSD = GlobalFunc.GetStaticDataById<HandEffectStaticData>(rightfingerInfo.ItemStaticData.Id);
                if (handEffectSD != null)
                {
                    m_strTrailEffect = handEffectSD.EffectName;
                }
            }
            int clothId = PlayerAttr.AttrData.ModifyHandsTailingEffect;
            if( clothId != 0)
            {
                TradEquipModifyConf conf = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)SuitAttributesModifyType.HandsTailEffect, clothId, PlayerAttr.AttrData);
                if(conf != null)
                {
                    m_strTrailEffect = conf.ResValue;
                }
            }
        }
        else
        {
            m_strTrailEffect = strTrailEffect;
        }
        // A config whose value is empty ends the coroutine with nothing installed.
        if (string.IsNullOrEmpty(m_strTrailEffect))
        {
            yield break;
        }
        IEnumerator itor = m_RoleBody.InstallEffect(new List<string> { m_strTrailEffect });
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    public IEnumerator AddBodyEffect(string strBodyEffect = null)
    {
        if (string.IsNullOrEmpty(strBodyEffect))
        {
            // Unlike the trail, there is no default body effect: with no name and no modify id,
            // the name from the last call is installed again.
            int clothId = PlayerAttr.AttrData.ModifyBodyEffect;
            if (clothId != 0)
            {
                TradEquipModifyConf conf = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)SuitAttributesModifyType.BodyEffect, clothId, PlayerAttr.AttrData);
                if (conf != null)
                {
                    m_strBodyEffect = conf.ResValue;
                }
            }
        }
        else
        {
            m_strBodyEffect = strBodyEffect;
        }
        if (string.IsNullOrEmpty(m_strBodyEffect))
        {
            yield break;
        }
        IEnumerator itor = m_RoleBody.InstallEffect(new List<string> { m_strBodyEffect });
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Both names are cleared after removal, so a second call does nothing.
    /// </summary>
    public void RmvTrailAndBodyEffect()
    {
        if (!string.IsNullOrEmpty(m_strTrailEffect))
        {
            RemoveEffect(m_strTrailEffect);
            m_strTrailEffect = string.Empty;
        }
        if (!string.IsNullOrEmpty(m_strBodyEffect))
        {
            RemoveEffect(m_strBodyEffect);
            m_strBodyEffect = string.Empty;
        }
    }

    public void ShowEffectTrail(bool toShow)
    {
        // Errors from the body are logged rather than thrown, so the caller keeps running.
        if (m_strTrailEffect != null)
        {
            try
            {
                RoleBody.VisableEffectTail(m_strTrailEffect, toShow);
            }
            catch (Exception e)
            {
                GlobalFunc.LogError("GamePlayer ShowEffectTrail error:---" + e.Message + "---");
            }
        }
    }

    /// <summary>
    /// Only the first call does anything; later calls keep the existing NPC title and ignore new
    /// name and info.
    /// </summary>
    public void CreateNpcTitle(string name, List<string> info, float changeInfotime)
    {
        if (m_NpcTitle == null)
        {
            GameObject titleGo = Instantiate(CommonUI.Instance.NpcPlayerTitle.gameObject);
            GlobalFunc.SetLayer(titleGo, EGameLayer.Player_Title, true);
            NpcPlayerTitle titleTip = titleGo.GetComponent<NpcPlayerTitle>();
            if (titleTip != null)
            {
                m_NpcTitle = titleTip;

                titleGo.transform.SetParent(RolePivot.PlayerToCamH);
                titleGo.transform.localEulerAngles = new Vector3(0, 180.0f, 0);
                titleGo.transform.localPosition = new Vector3(0.0f, 2.0f, 0.0f);

                if (m_RoleAttr != null)
                {
                    //  设置缩放
                    RectTransform tipRt = titleGo.GetComponent<RectTransform>();
                    if (tipRt != null)
                    {
                        Vector3 ObjVector = new Vector3(0.0025f, 0.0025f, 0.0025f);
                        // Any role that IsBoy reports true for gets its scale divided by the boy
                        // body scale to make up for the larger body, with z set to 0; other roles
                        // keep a uniform 0.0025.
                        tipRt.localScale = m_RoleAttr.AttrData.IsBoy() ? new Vector3(ObjVector.x / PlayerBody.s_BoyScale, ObjVector.y / PlayerBody.s_BoyScale, 0f) : ObjVector;
                    }
                }

                titleTip.InitNpcInfo(name, info, changeInfotime);
            }
        }
    }

    /// <summary>
    /// A second call keeps the same title object and only refreshes its text through
    /// SetPlayerTitle.
    /// </summary>
    public void CreateTitle()
    {
        if (m_RoleTitle == null)
        {
            GameObject titleGo = Instantiate(CommonUI.Instance.PlayerTitle.gameObject);
            GlobalFunc.SetLayer(titleGo, EGameLayer.Player_Title, true);
            PlayerTitle titleTip = titleGo.GetComponent<PlayerTitle>();
            if (titleTip != null)
            {
                m_RoleTitle = titleTip;
                m_RoleTitle.OwnPlayer = this;
                titleGo.transform.SetParent(RolePivot.PlayerToCamH);
                titleGo.transform.localEulerAngles = new Vector3(0, 180.0f, 0);
                titleGo.transform.localPosition = new Vector3(0.0f, 1.8f, 0.0f);

                if (m_RoleAttr != null)
                {
                    //  设置缩放
                    RectTransform tipRt = titleGo.GetComponent<RectTransform>();
                    if (tipRt != null)
                    {
                        Vector3 ObjVector = new Vector3(0.0025f, 0.0025f, 0.0025f);
                        tipRt.localScale = m_RoleAttr.AttrData.IsBoy() ? new Vector3(ObjVector.x / PlayerBody.s_BoyScale, ObjVector.y / PlayerBody.s_BoyScale, 0f) : ObjVector;
                    }
                }

                titleTip.SetPlayerTitle();
            }
        }
        else
        {
            m_RoleTitle.SetPlayerTitle();
        }
    }

    public void DestroyPlayerTitle()
    {
        if (m_RoleTitle != null)
        {
            GameObject playerTitle = m_RoleTitle.gameObject;
            m_RoleTitle = null;
            // Unparenting first takes the title out of the pivot's hierarchy at once, since
            // Destroy only runs at the end of the frame.
            playerTitle.transform.SetParent(null);
            GameObject.Destroy(playerTitle);
        }
    }

    /// <summary>
    /// Created once per player; the emoji sits at a fixed offset left of and below the title.
    /// </summary>
    public void CreateEmoji()
    {
        if (m_RoleEmoji == null)
        {
            GameObject emojiGo = Instantiate(CommonUI.Instance.PlayerEmoji);
            GlobalFunc.SetLayer(emojiGo, EGameLayer.Player_Title, true);
            emojiGo.name = "PlayerEmoji";
            emojiGo.transform.SetParent(RolePivot.PlayerToCamH);
            emojiGo.transform.localEulerAngles = new Vector3(0, 180.0f, 0);
            emojiGo.transform.localPosition = new Vector3(-0.3f, 1.71f, 0.1f);

            m_RoleEmoji = emojiGo.GetComponent<PlayerEmoji>();
            m_RoleEmoji.GamePlayer = this;
        }
    }

    //默认至于无限远处,以防止在别的模块使用的时候还要需要清一次GamePlayer
    public void ResetPlayerPosition()
    {
        // Sends the player back to its own x slot at the origin height, away from other players.
        transform.position = new Vector3(m_fSpecPosX, 0f, 0f);
    }

    /// <summary>
    /// A freed slot is reused before a new one is made: the first two new players get x 1000 and
    /// 1100, and if the first is destroyed, the next player gets 1000 again.
    /// </summary>
    private void PlacePlayer()
    {
        if (s_CachePosX.Count > 0)
        {
            m_fSpecPosX = s_CachePosX.Dequeue();
        }
        else
        {
            m_fSpecPosX = s_IdlePosX;
            s_IdlePosX += 100f;
        }

        transform.position = new Vector3(m_fSpecPosX, 0f, 0f);
    }

    private IEnumerator BuildBody(EGameLayer eBodyLayer)
    {
        IEnumerator itor = null;
        // Steps the item type up from None until its integer value reaches 30, handing each slot
        // the cloth the fitting holds for it, including none.
        for (EItemType eBodyType = EItemType.None; (int)eBodyType < 30; ++eBodyType)
        {
            itor = m_RoleBody.ChangeNormalInfo(eBodyType, m_RoleFitting.GetCloth(eBodyType));
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        // Light probes are used only when the body is drawn in the scene layer; other layers, such
        // as the UI body, turn them off.
        bool bUseLightProb = eBodyLayer == EGameLayer.Player_SceneBody;
        m_RoleBody.ChangeBodyLayer(eBodyLayer);
        m_RoleBody.ChangeBodyLight(bUseLightProb);

        // The rebuild runs last, after every slot, the layer and the lighting are set.
        itor = m_RoleBody.RebuildBody();
        while(itor.MoveNext())
        {
            yield return null;
        }
    }

    #endregion
}
