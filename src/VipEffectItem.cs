/*
 * Places a VIP particle effect over an Image whose sprite matches a big or small VIP sprite for
 * levels 17 to 20, and hides or removes the effect as conditions change. Update polls the sprite
 * every frame, and any change restarts a coroutine. The coroutine waits a frame, destroys any old
 * effect, then spawns a new one at a child anchor created in Start. It copies the parent canvas
 * sorting settings and this object's layer onto the new effect. Update also raycasts at the
 * anchor's screen point to hide the effect when other UI covers it, and can hide it when the
 * anchor leaves the enclosing ScrollRect vertically.
 */
using UnityEngine;
using Protocols;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using StaticData;

public class VipEffectItem : MonoBehaviour
{

    private GameObject m_Effect;

    private const float m_DesignWidth = 46;

    private Vector3 m_ScreenPosition;

    private Coroutine m_Routine;

    private Image m_Image;

    private int vipLevel;
    private Sprite m_PreSprite;

    private static float canvasScaleFactor = 1f;

    void Start()
    {
        if (m_Image == null)
            m_Image = gameObject.GetComponent<Image>();


        // A child RectTransform at the world centre of this rect, the midpoint of the bottom-left
        // and top-right corners, serves as the effect's position and raycast point.
        GameObject centerObj = new GameObject();
        centerObj.transform.SetParent(transform);
        m_CenterObj = centerObj.AddComponent<RectTransform>();

        Vector3[] v3s = new Vector3[4];
        RectTransform rectTransform = transform as RectTransform;
        rectTransform.GetWorldCorners(v3s);

        m_CenterObj.transform.position = (v3s[0] + v3s[2]) / 2;
    }

    void OnEnable()
    {
        Spawn();

        EventManager.AddL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
    }

    void OnDisable()
    {
        Despawn();
        EventManager.RemoveL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
    }

    //特效
    private void Spawn()
    {
        // Stops any earlier coroutine so only one spawn is pending at a time.
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }

        m_Routine = StartCoroutine(Routine());
    }

    private void Despawn()
    {
        if (m_Effect == null)
        {
            return;
        }

        // A vipLevel of -1 means no level was matched. Despawn sets it back to -1 after destroying
        // the effect.
        if (vipLevel == -1)
        {
            return;
        }

        Destroy(m_Effect);
        vipLevel = -1;
        m_Effect = null;
    }

    public bool IsCheckLayer = true;

    private RectTransform m_CenterObj = null;

    public Vector3 m_OffsetCheckPos = Vector3.zero;

    public bool m_CheckScrollRect = false;

    private IEnumerator Routine()
    {
        // Waiting one frame lets Start, which runs after OnEnable on first activation, create
        // m_CenterObj before it is read below.
        yield return null;


        Despawn();

        //创造
        vipLevel = CheckVipLevel();

        if (vipLevel == -1)
        {
            yield break;
        }
        //防止隐藏衣服的人看到VIP特效
        bool isClothEffectOn = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.ClothSpecialEffects);
        // With cloth effects turned off, objects on the Player_Title layer get no effect, while
        // other layers still get one.
        if (!isClothEffectOn && this.gameObject.layer == LayerMask.NameToLayer("Player_Title"))
        {
            yield break;
        }

        m_Effect = CommonUI.Instance.SpawnVipEffect(vipLevel);
        m_Effect.transform.SetParent(transform);
        m_Effect.transform.localScale = Vector3.one;
        m_Effect.transform.position = m_CenterObj.transform.position;
        m_Effect.SetActive(true);

        Canvas canvas = GetParentCanvas();
        // Copying the canvas sorting layer and order into EffectDepth makes the particles sort
        // with that canvas's UI.
        if (canvas != null)
        {
            EffectDepth m_EffectDepth = m_Effect.GetComponent<EffectDepth>();

            if (m_EffectDepth == null)
            {
                m_EffectDepth = m_Effect.AddComponent<EffectDepth>();
            }

            m_EffectDepth.SortingLayerName = canvas.sortingLayerName;
            m_EffectDepth.SortingOrder = canvas.sortingOrder;
        }
        // Sets the layer on the whole effect hierarchy, not only on its root.
        ChangeLayer(m_Effect.transform, gameObject.layer);
    }

    private void ChangeLayer(Transform tr, int layer)
    {
        tr.gameObject.layer = layer;
        for (int i = 0; i < tr.childCount; i++)
        {
            ChangeLayer(tr.GetChild(i), layer);
        }
    }

    private int CheckVipLevel()
    {
        //大图
        Sprite sprite = null;
        // Big sprites are checked before small ones, each for levels 17 to 20, and the first match
        // wins. -1 means the image shows no level that has an effect.
        for (int i = 17; i <= 20; i++)
        {
            sprite = CommonUI.Instance.GetVipBigSprite(true, i);
            if (sprite != null && sprite == m_Image.sprite)
            {
                return i;
            }
        }
        //图
        for (int i = 17; i <= 20; i++)
        {
            sprite = CommonUI.Instance.GetVipSmallSprite(true, i);
            if (sprite != null && sprite == m_Image.sprite)
            {
                return i;
            }
        }

        return -1;
    }


    private void CheckSpriteChange()
    {
        // Comparing with the last seen sprite means the effect is respawned only when the sprite
        // changes.
        if (m_PreSprite != m_Image.sprite)
        {
            m_PreSprite = m_Image.sprite;

            Spawn();

        }
    }

    private int showEffectVipLevel = 1;


    private void HandlePlayerSettingRsp(EPlayerSettingType settingType)
    {
        if (settingType != EPlayerSettingType.ClothSpecialEffects)
            return;
        bool isClothEffectOn = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.ClothSpecialEffects);

        // Spawn restarts the coroutine, which checks the sprite level again before creating
        // anything.
        if (isClothEffectOn && m_Effect == null)
        {
            Spawn();
        }


        if (!isClothEffectOn && m_Effect != null)
        {
            Despawn();
        }
    }

    void Update()
    {
        CheckSpriteChange();

        if (!IsCheckLayer)
        {
            return;
        }

        if (m_Effect == null)
        {
            return;
        }

        // Raycasts all UI at the anchor's screen point plus m_OffsetCheckPos, and the topmost hit
        // decides visibility.
        m_ScreenPosition = UIManager.GetUICamera().WorldToScreenPoint(m_CenterObj.transform.position);

        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);

        pointerEventData.position = m_ScreenPosition + m_OffsetCheckPos;
        results.Clear();
        EventSystem.current.RaycastAll(pointerEventData, results);

        // When the top hit is another object, the effect is hidden unless that object is named
        // NetWait or is an Image with alpha below 0.039. Those two cases keep the effect visible.
        if (results.Count > 0 && results[0].gameObject != this.gameObject)
        {
            bool isActive = true;
            if (results[0].gameObject.name == "NetWait")
            {
                isActive = false;
            }


            Image image = results[0].gameObject.GetComponent<Image>();
            if (image != null)
            {
                if (image.color.a < 0.039f)
                {
                    isActive = false;
                }

            }

            if (!isActive)
            {
                if (!m_Effect.gameObject.activeInHierarchy)
                {
                    m_Effect.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_Effect.gameObject.activeInHierarchy)
                {
                    m_Effect.gameObject.SetActive(false);
                }
            }
        }
        else if (!m_Effect.gameObject.activeInHierarchy)
        {
            // With no hit, or with this object itself on top, the effect is shown.
            m_Effect.gameObject.SetActive(true);
        }


        if (m_CheckScrollRect )
        {
            if (m_Effect.gameObject.activeInHierarchy)
            {
                ScrollRect scrollRect = GetParentScrollRect();

                if (scrollRect != null)
                {
                    RectTransform scrollRectTransform = scrollRect.transform as RectTransform;
                    Vector3 [] v3s = new Vector3[4];
                    scrollRectTransform.GetWorldCorners(v3s);
                  
                        // Hides the effect when the anchor is below the bottom or above the top of
                        // the ScrollRect's world corners. This runs after the raycast step, so it
                        // can only hide the effect.
                        if (m_CenterObj.transform.position.y < v3s[0].y ||
                            m_CenterObj.transform.position.y > v3s[1].y)
                        {
                            m_Effect.gameObject.SetActive(false);
                        }
                }
            }
        }

    }

    /// <summary>
    /// Result buffer that is reused and cleared before each raycast, so no new list is allocated
    /// per frame.
    /// </summary>
    private List<RaycastResult> results = new List<RaycastResult>();

    /// <summary>
    /// Walks from this transform up to the root and returns the nearest Canvas, including one on
    /// this object itself, or null if none is found.
    /// </summary>
    private Canvas GetParentCanvas()
    {
        Transform tf = transform;
        Canvas canvas = null;
        while (true)
        {
            canvas = tf.GetComponent<Canvas>();
            if (canvas != null)
            {
                break;
            }

            if (tf.parent == null)
            {
                break;
            }

            tf = tf.parent;
        }

        return canvas;
    }

    /// <summary>
    /// Same upward search as GetParentCanvas, but for a ScrollRect.
    /// </summary>
    private ScrollRect GetParentScrollRect()
    {
        Transform tf = transform;
        ScrollRect scrollRect = null;
        while (true)
        {
            scrollRect = tf.GetComponent<ScrollRect>();
            if (scrollRect != null)
            {
                break;
            }

            if (tf.parent == null)
            {
                break;
            }

            tf = tf.parent;
        }

        return scrollRect;
    }
}
