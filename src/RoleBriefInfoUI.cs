/*
 * Shows the main player's name, level, sex icon, VIP badge, current line name, face with head
 * frame and up to three buffs in a persistent panel. Outside code parks the panel under parents
 * with ShowUI and returns it to the common UI root with Free. Listeners registered on first enable
 * drive the refreshes: buff notifications rebuild the buff row, attribute responses redraw the
 * text and icons, face-change events reload the face, and a bool event toggles visibility.
 * RefreshBuff fills m_ShowBuffDatas, and CheckCreateBuffItem pools BuffItem instances to match
 * that list.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 角色简略信息界面.
/// </summary>
public class RoleBriefInfoUI : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private Text m_RoleNameTxt;

    [SerializeField]
    private Text m_TxtLineName;

    [SerializeField]
    private Text m_TxtLevel;

    [SerializeField]
    private FaceItem m_FaceItem;

    [SerializeField]
    private Image m_VipLevel;

    [SerializeField]
    private RectTransform m_BuffContainer;

    [SerializeField]
    private BuffItem m_BuffItemPrefab;

    [SerializeField]
    private Image m_SexImg;

    private RenderTexture m_RenderTexture;
    private UnityEngine.Coroutine m_LoadHeadCoroutine;

    // 是否已经初始化.
    private bool m_HasInited = false;

    //记录本身Transform.
    private Transform m_Transform;
    private RectTransform m_RectTransform;

    // 要显示的Buff数据.
    private List<BuffData> m_ShowBuffDatas = new List<BuffData>();

    // Buff道具列表.
    private List<BuffItem> m_BuffItems = new List<BuffItem>();

    /// <summary>
    /// Callback passed in as uiData by ShowUI and run by OnClickShowLineUI; Free clears it so a
    /// later owner does not inherit it.
    /// </summary>
    private Action OnShowLineUI;
    /// <summary>
    /// Limits ShowUI to one face load per show cycle; Free clears it together with releasing the
    /// face image.
    /// </summary>
    private bool m_HasLoadedFace = false;

    private void Awake()
    {
        m_HasInited = false;

        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();

        // Keeps the panel alive across scene loads so it can be reattached to each new scene's UI,
        // and it starts hidden until ShowUI or the visibility event activates it.
        DontDestroyOnLoad(this);
        SetViewVisible(false);
    }

    private void OnEnable()
    {
        // Listeners are added only on the first enable, so hide/show cycles through SetActive do
        // not register the same handlers again.
        if (!m_HasInited)
        {
            m_HasInited = true;

            EventManager.AddL2UEventListener("L2U_PlayerBuffNtf", RefreshBuff);
            EventManager.AddU2UEventListener<bool>("U2U_Role_BriefInfoUI", SetViewVisible);
            EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", RefreshData);
            EventManager.AddU2UEventListener("U2U_Role_ChangeFaceImage", RefreshFace);
        }

        // Runs on every enable, including the one caused by SetViewVisible(true) at the end of
        // ShowUI.
        RefreshFace();
    }

    /// <summary>
    /// 当销毁时.
    /// </summary>
    private void OnDestroy()
    {
        // Removal is skipped when the panel was never enabled, since nothing was registered then.
        if (m_HasInited)
        {
            EventManager.RemoveL2UEventListener("L2U_PlayerBuffNtf", RefreshBuff);
            EventManager.RemoveL2UEventListener<bool>("U2U_Role_BriefInfoUI", SetViewVisible);
            EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", RefreshData);
            EventManager.RemoveL2UEventListener("U2U_Role_ChangeFaceImage", RefreshFace);
        }
    }

    /// <summary>
    /// Places the panel last among siblings, drawn on top, when top is true, and first, drawn
    /// behind them, otherwise.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        m_Transform.SetParent(parentTran);
        if (top)
        {
            m_Transform.SetAsLastSibling();
        }
        else
        {
            m_Transform.SetAsFirstSibling();
        }
        // Zero offset and sizeDelta make the rect take exactly the area its anchors give in the
        // new parent, and unit scale drops any scale picked up from reparenting.
        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    /// <summary>
    /// With no parent the panel stays where it is and only its sibling order changes; data and
    /// buffs are refreshed while it may still be inactive, then activation shows them.
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else
        {
            if (top)
            {
                m_Transform.SetAsLastSibling(); 
            }
            else
            {
                m_Transform.SetAsFirstSibling();    
            }
            
        }

        if (uiData != null)
        {
            // uiData must be an Action; any other non-null object makes this cast throw
            // InvalidCastException.
            OnShowLineUI = (Action)uiData;
        }

        RefreshData();
        RefreshBuff();

        if (!m_HasLoadedFace)
        {
            m_HasLoadedFace = true;
            RefreshFace();
        }
        
        SetViewVisible(true);
        
    }

    /// <summary>
    /// Returns the panel to the common UI root and drops per-owner state, so the next ShowUI loads
    /// the face again.
    /// </summary>
    public void Free()
    {
        Transform uiRoot = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != uiRoot)
        {
            m_Transform.SetParent(uiRoot);
        }
        OnShowLineUI = null;
        m_HasLoadedFace = false;
        m_FaceItem.RelaseImage();
    }

    /// <summary>
    /// Only deactivates the panel and frees the face image; the parent, callback and
    /// m_HasLoadedFace stay as they were.
    /// </summary>
    public void HideUI()
    {
        SetViewVisible(false);
        m_FaceItem.RelaseImage();
    }

    /// <summary>
    /// 点击头像事件.
    /// </summary>
    public void OnClickHead(BaseEventData data)
    {
        CommonUI.Instance.MenuBar.OnRoleBtnClick();
    }

    public void OnClickShowLineUI()
    {
        if (OnShowLineUI != null)
        {
            OnShowLineUI();
        }
    }

    /// <summary>
    /// 刷新数据.
    /// </summary>
    private void RefreshData()
    {
        if (GamePlayer.MainPlayer != null)
        {
            PlayerAttrData data = GamePlayer.MainPlayer.PlayerAttr.AttrData;

            // When the line is found, its name is copied into the attribute data, so later
            // refreshes can still show it if the list no longer holds that Id.
            GameLineInfo currGameLine= WorldLogic.worldLogic.GameLineList.Find((GameLineInfo gameLineInfo) =>
            {
                return gameLineInfo.Id == GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId;
            });
            m_VipLevel.gameObject.SetActive(true);
            if (currGameLine != null)
            {
                m_TxtLineName.text = currGameLine.Name;
                data.CurLineName = currGameLine.Name;
            }
            else
            {
                m_TxtLineName.text = data.CurLineName;

            }

            // The badge was activated above and is hidden again here for non-VIP players.
            if (data.IsVip)
            {
                m_VipLevel.sprite =  CommonUI.Instance.GetVipBigSprite(data.IsVip, data.VipLevel);
            }
            else
            {
                m_VipLevel.gameObject.SetActive(false);
            }
            m_RoleNameTxt.text = data.Name;
            m_TxtLevel.text = data.Level.ToString();
            m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(data.Sex);
            m_SexImg.SetNativeSize();
            // A changed head frame reloads the face, so attribute responses also keep the frame
            // current.
            if (m_FaceItem.HeadFrameID != data.HeadFrameID)
            {
                RefreshFace();
            }
        }
    }

    private void RefreshBuff()
    {
        m_ShowBuffDatas = BuffLogic.Instance.GetSortedBuffs();
        // Keeps at most the first three sorted buffs: 5 buffs give indices 0 to 2, 2 buffs give
        // both, and 0 gives an empty list.
        m_ShowBuffDatas = m_ShowBuffDatas.GetRange(0, System.Math.Min(m_ShowBuffDatas.Count, 3));
        CheckCreateBuffItem();
    }

    private void RefreshFace()
    {
        PlayerAttrData attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        m_FaceItem.InitImageItem(attrData.RoleId, attrData.Sex, attrData.Avatar, attrData.HeadFrameID);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 检查创建Buff道具.
    /// </summary>
    private void CheckCreateBuffItem()
    {
        // Items are pooled, not destroyed: with 5 items and 2 buffs, items 0 and 1 are shown and 2
        // to 4 hidden; with 1 item and 3 buffs, item 0 is shown and two more are instantiated.
        if (m_BuffItems.Count > m_ShowBuffDatas.Count)
        {
            for (int i = 0; i < m_ShowBuffDatas.Count; ++i)
            {
                m_BuffItems[i].gameObject.SetActive(true);
            }
            for (int i = m_ShowBuffDatas.Count; i < m_BuffItems.Count; ++i)
            {
                m_BuffItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int itemCount = m_BuffItems.Count;
            for (int i = 0; i < m_ShowBuffDatas.Count; i++)
            {
                if (i < itemCount)
                {
                    m_BuffItems[i].gameObject.SetActive(true);
                }
                else
                {
                    GameObject item = GameObject.Instantiate(m_BuffItemPrefab.gameObject);
                    m_BuffItems.Add(item.GetComponent<BuffItem>());
                }
            }
        }
        // Binds each active item to the buff at the same index and parents it into the container;
        // in both branches every item index here is below m_ShowBuffDatas.Count.
        for (int i = 0; i < m_BuffItems.Count; i++)
        {
            if (m_BuffItems[i].gameObject.activeSelf)
            {
                BuffItem item = m_BuffItems[i];
                Transform itemTransform = item.gameObject.transform;
                itemTransform.SetParent(m_BuffContainer);
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;
                item.BuffData = m_ShowBuffDatas[i];
            }
        }
    }
}
