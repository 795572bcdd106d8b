/*
 * Runs a couple-activity exchange shop screen. It fills a list of CoupleMallItem entries from the
 * activity's exchange configuration, shows the player's love value and a once-per-second countdown
 * to the activity's end, and renders a copy of the main player that items can dress. Enabling the
 * view starts a coroutine that builds that model and subscribes to money refreshes. Disabling
 * destroys the model and unsubscribes. InitItem hands each item this view, and SelectItem and
 * UnSelectItem push the current selection to every listed item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class  CoupleExchangeView : MonoBehaviour
{
    [SerializeField]
    CoupleMallItem      m_Prefab;
    [SerializeField]
    Transform           m_UnActiveRoot;
    [SerializeField]
    RectTransform       m_ItemContainer;
    [SerializeField]
    Text                m_LoveValue;
    [SerializeField]
    Text                m_TimeText;
    [SerializeField]
    CoupleIdentifyView  m_CoupleIdentifyView;

    /// <summary>
    /// Pool of parked items under m_UnActiveRoot, which are reused before any new prefab instance
    /// is created.
    /// </summary>
    List<CoupleMallItem>  m_UnActiveElems = new List<CoupleMallItem>();
    List<CoupleMallItem>  m_Elems = new List<CoupleMallItem>();

    /// <summary>
    /// -1 means nothing is selected, and every item receives this value through
    /// ChangeHightLightState.
    /// </summary>
    int m_CurSelectedId = -1;
    /// <summary>
    /// Time.time of the last countdown refresh.
    /// </summary>
    float m_CurTime;

    [SerializeField]
    Transform               m_TopLeftShowModel;
    [SerializeField]
    Transform               m_BottomRightShowModel;
    [SerializeField]
    FittingZoom             m_FittingZoom;
    [SerializeField]
    RawImage                m_ModelView;
    GamePlayer              m_Player;

    private void OnEnable()
    {
        ResetUI();
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", this.RefreshOwnMoney);
    }

    private void OnDisable()
    {
        HideUI();
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", this.RefreshOwnMoney);
    }

    // Update is called once per frame
    void Update()
    {
        // Throttles the text update to roughly once per second. m_CurTime starts at 0, so the
        // first refresh comes once game time passes one second.
        if (Time.time - m_CurTime > 1.0f)
        {
            m_CurTime = Time.time;
            TimeSpan  leftTime = ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityUIEndCountldown - ServerTime.Instance.CurServerTime;
            // Clamps to zero after the end time so the countdown never shows negative numbers.
            if (leftTime.TotalSeconds <= 0)
            {
                leftTime = TimeSpan.Zero;
            }
            double totalSeconds = leftTime.TotalSeconds;
            // For example, 3725 seconds gives 3725/3600 = 1 hour, (3725%3600)/60 = 2 minutes and
            // 3725%60 = 5 seconds, shown as "01:02:05". Hours are not wrapped at 24, so larger
            // values simply print more digits.
            m_TimeText.text = SystemTips.GetTipsContent("Couple_ExchangeLeftTime") + " : " + string.Format("{0:00}:{1:00}:{2:00}", (int)(totalSeconds / 3600), (int)((totalSeconds % 3600) / 60), (int)(totalSeconds % 60));
        }
    }

    public void RefreshView()
    {
        m_LoveValue.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.LoveValue.ToString();
        m_CurSelectedId = -1;
        // Emptying m_Elems makes CheckCreateElem start at index 0 and re-initialise every entry
        // from current config.
        ClearAllElem();
        CheckCreateElem(m_ItemContainer);
    }

    void RefreshOwnMoney()
    {
        m_LoveValue.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.LoveValue.ToString();
    }

    void ClearAllElem()
    {
        // Items are only re-parented, not deactivated. The loop also re-parents entries that were
        // already in the pool.
        m_UnActiveElems.AddRange(m_Elems);
        for (int i = 0; i < m_UnActiveElems.Count; i++)
        {
            m_UnActiveElems[i].gameObject.transform.SetParent(m_UnActiveRoot);
        }
        m_Elems.Clear();
    }

    void CheckCreateElem(RectTransform parent)
    {
        // Entry order follows the dictionary's enumeration of its values.
        List<LoverDateExchangeConf> conf = new List<LoverDateExchangeConf>(ActivityLogic.Instance.GetActivityData().LoverDateExchangeStaticDic.Values);
        // Starting at m_Elems.Count fills only the missing entries. After ClearAllElem that means
        // all of them.
        for (int i = m_Elems.Count; i < conf.Count; i++)
        {
            CoupleMallItem elem;
            if (m_UnActiveElems.Count > 0)
            {
                elem = m_UnActiveElems[0];
                m_UnActiveElems.RemoveAt(0);
                elem.transform.SetParent(parent);
            }
            else
            {
                // Only fresh instances get their local position and scale reset. Reused items keep
                // the transform they already had.
                GameObject go = Instantiate(m_Prefab.gameObject);
                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                elem = go.GetComponent<CoupleMallItem>();
            }
            elem.InitItem(conf[i], this);
            m_Elems.Add(elem);
        }
    }

    public void OnClickQuitBtn()
    {
        CoupleDateControl.Instance.OnCloseExchangeView();
    }

    public void SelectItem(int Id)
    {
        // Selecting the already selected id does nothing.
        if (m_CurSelectedId != Id)
        {
            m_CurSelectedId = Id;
            for (int i = 0; i < m_Elems.Count; i++)
            {
                m_Elems[i].ChangeHightLightState(m_CurSelectedId);
            }
        }
    }

    public void UnSelectItem(int Id)
    {
        // The Id argument is not checked, so any call clears whatever is currently selected.
        if (m_CurSelectedId != -1)
        {
            m_CurSelectedId = -1;
            for (int i = 0; i < m_Elems.Count; i++)
            {
                m_Elems[i].ChangeHightLightState(m_CurSelectedId);
            }
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnClickResumeBtn()
    {
        if (m_Player != null)
        {
            // Reruns the fitting setup on the preview model, and does nothing while no model
            // exists.
            m_Player.RoleFitting.InitClothInfo();
            StartCoroutine(m_Player.RoleFitting.InitClothBody());
        }
    }

    IEnumerator CreateRole()
    {
        // The model is reused if present. HideUI nulls it, so each enable builds a fresh one.
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }
        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; ++i)
        {
            // Only attribute keys that name an EItemType value are read as item ids. These clothes
            // are applied before the body is created.
            if (Enum.IsDefined(typeof(StaticData.EItemType), keys[i]))
            {
                int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
                if (itemData != null)
                {
                    m_Player.RoleFitting.TryOnClothLogic(new ClothData(itemData));
                }
            }
        }
        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        // Steps the nested enumerator by hand, waiting one frame per step. Whatever the inner
        // routine yields is therefore not awaited by Unity itself.
        while (itor.MoveNext())
        {
            yield return null;
        }
        // The UI camera is framed between the two marker transforms at the RawImage's size. The
        // image is shown only once its texture is assigned.
        Vector2 sizeDelta = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, sizeDelta);
        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    IEnumerator TryOnCloth(ItemStaticData item)
    {
        // Steps through the fitting routine one frame per step, the same way CreateRole does.
        IEnumerator itor = m_Player.RoleFitting.TryOnCloth(new ClothData(item));
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    IEnumerator TryOffCloth(ItemStaticData item)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOffCloth(new ClothData(item));
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    public void OnTryOnCloth(ItemStaticData item)
    {
        StartCoroutine(TryOnCloth(item));
    }

    public void OnTryOffCloth(ItemStaticData item)
    {
        StartCoroutine(TryOffCloth(item));
    }

    void ResetUI()
    {
        m_ModelView.gameObject.SetActive(false);
        // Model creation spans several frames, so the RawImage stays hidden until CreateRole
        // finishes.
        StartCoroutine(CreateRole());
    }

    void HideUI()
    {
        if (m_Player != null)
        {
            // Destroys the preview model and clears the texture, so the next enable starts from
            // nothing.
            GamePlayer.DestoryPlayer(m_Player);
            m_Player = null;
        }
        m_ModelView.texture = null;
    }
}
