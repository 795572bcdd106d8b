/*
 * Runs the outfit selection screen of a couple date. It fills a container with one item per suit
 * config and renders a copy of the local player into a RawImage through a UI camera, so suits can
 * be tried on and off that model. Enabling the view builds the model in a coroutine and subscribes
 * to two server events; disabling destroys the model and unsubscribes. m_CurSelectClothId (-1 for
 * none) is compared with the suit id in the activity data (0 for none) to decide whether
 * confirming sends a select request, moves on, or shows a tip.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SelectClothView : MonoBehaviour
{
    /// <summary>
    /// Its interactable state is driven from outside through RefreshView: it is disabled once a
    /// suit has been chosen.
    /// </summary>
    [SerializeField] private Button m_SelectClothBtn;
    [SerializeField] private RectTransform m_ItemContainer;
    [SerializeField] private SelectClothItem m_SelectClothItemPrefab;
    [SerializeField] private Text m_TimeText;
    /// <summary>
    /// This marker and the next one give the world-space corners that CreateUICamera frames the
    /// model between.
    /// </summary>
    [SerializeField] private Transform m_TopLeftShowModel;
    [SerializeField] private Transform m_BottomRightShowModel;
    [SerializeField] private FittingZoom m_FittingZoom;
    [SerializeField] private RawImage m_ModelView;
    [SerializeField] private CoupleDateMainView m_CoupleDateMainView; // 情侣约会主界面
    
    /// <summary>
    /// The preview model. CreateRole creates it and HideUI destroys it, so it is null while the
    /// view is disabled.
    /// </summary>
    private GamePlayer m_Player;
    /// <summary>
    /// Keyed by the suit config key passed to InitUI; that same key is the id handed back by the
    /// item callbacks and sent in the select request.
    /// </summary>
    private Dictionary<int, SelectClothItem> m_Items = new Dictionary<int, SelectClothItem>();
    /// <summary>
    /// The suit currently tried on the model; -1 means none.
    /// </summary>
    private int m_CurSelectClothId = -1;
    private Dictionary<int, ItemStaticData> m_Equiped = new Dictionary<int, ItemStaticData>();

    private void OnEnable()
    {
        // CreateRole is started here, so the model is rebuilt on every enable and re-dressed with
        // m_CurSelectClothId if one is set.
        ResetUI();
        EventManager.AddL2UEventListener("L2U_PlayerSelectClothes2DateRsp", OnHandleSelectClothes2DateRsp);
        EventManager.AddL2UEventListener("L2U_LoverSelectedSuitNtf", OnHandleLoverSelectedSuitNtf);
    }
    
    private void OnDisable()
    {
        HideUI();
        EventManager.RemoveL2UEventListener("L2U_PlayerSelectClothes2DateRsp", OnHandleSelectClothes2DateRsp);
        EventManager.RemoveL2UEventListener("L2U_LoverSelectedSuitNtf", OnHandleLoverSelectedSuitNtf);
    }

    /// <summary>
    /// Seeds the selection from the server-side suit so item buttons reflect an earlier choice.
    /// Dictionary.Add throws on a key already present, so this must run once per instance.
    /// </summary>
    public void InitUI(Dictionary<int, LoverDateSuitConf> dict)
    {
        if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId != 0)
        {
            m_CurSelectClothId = ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId;
        }
        
        foreach (var item in dict)
        {
            // Instantiated without a parent. SetParent keeps the world transform, so localPosition
            // and localScale are reset afterwards.
            GameObject go = Instantiate(m_SelectClothItemPrefab.gameObject);
            SelectClothItem clothItem = go.GetComponent<SelectClothItem>();
            clothItem.RefreshUI(item.Value);
            clothItem.RefreshButtonState(m_CurSelectClothId);
            m_Items.Add(item.Key, clothItem);
            clothItem.transform.SetParent(m_ItemContainer);
            clothItem.transform.localPosition = Vector3.zero;
            clothItem.transform.localScale = Vector3.one;
            clothItem.OnSelectAction = OnSelectClothItem;
            clothItem.OnUnSelectAction = OnUnSelectClothItem;
        }
    }

    /// <summary>
    /// Hides the RawImage until CreateRole assigns the new camera texture.
    /// </summary>
    private void ResetUI()
    {
        m_ModelView.gameObject.SetActive(false);
        StartCoroutine(CreateRole());
    }
    
    private void HideUI()
    {
        if (m_Player != null)
        {
            GamePlayer.DestoryPlayer(m_Player);
            m_Player = null;
        }
        m_ModelView.texture = null;
    }

    public void RefreshView(bool hasSelected)
    {
        m_SelectClothBtn.interactable = !hasSelected;
    }
    
    /// <summary>
    /// Example cases: server suit 0 and nothing tried gives a tip; server suit 0 and suit 5 tried
    /// sends a request; server suit 3 and suit 3 tried moves on; server suit 3 and suit 5 tried
    /// shows the already-selected tip.
    /// </summary>
    public void OnClickSelectClothBtn()
    {
        if (m_CurSelectClothId == -1)
        {
            if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId == 0)
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("PleaseTryOnASetOfClothing"));
            else
                GotoDanceLobby();      
            return;
        }

        if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId == m_CurSelectClothId)
        {
            GotoDanceLobby();
            return;
        }

        if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId == 0 && m_CurSelectClothId != -1)
        {
            PlayerDateSelectClothesReq req = new PlayerDateSelectClothesReq();
            req.id = m_CurSelectClothId;
            ClientNet.SendMessage(req);
            // Blocks input until the response arrives; OnHandleSelectClothes2DateRsp then
            // refreshes the items and moves on.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_DATE_SELECT_CLOTHES_RSP);
        }

        if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId != 0 && m_CurSelectClothId != ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId)       
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_HaveSelectedClothes"));
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void OnClickQuitBtn()
    {
        UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_CoupleDate);
    }

    /// <summary>
    /// Rebuilds the mall cart from the tried suit. Pieces with no mall good are skipped, and each
    /// cart good is flagged by whether the preview model is wearing it. This needs m_Player to
    /// exist.
    /// </summary>
    public void OnShowShoppingCart()
    {
        if (m_CurSelectClothId == -1)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("PleaseTryOnASetOfClothing"));
            return;
        }
        
        if (m_Items.ContainsKey(m_CurSelectClothId))
        {
            // The cart is cleared first, so the loop below only sees goods from this suit.
            ShoppingCartData.Instance.ClearAllCartGood();
            var clothItem = m_Items[m_CurSelectClothId];
            for (int i = 0; i < clothItem.VipRewardItems.Count; i++)
            {
                var momoGoods = MomoMallData.Instance.GetMomoGoodByItemId(clothItem.VipRewardItems[i].ItemStaticData.Id);
                if (momoGoods != null)
                    ShoppingCartData.Instance.AddCartGood(momoGoods.Id);
            }
            
            List<CartGood> cartGoods = ShoppingCartData.Instance.GetCartGoodList();
            for (int i = 0; i < cartGoods.Count; i++)
            {
                if (m_Player.RoleFitting.IsOnCloth(new ClothData(cartGoods[i].itemStaticData)))
                    cartGoods[i].IsEquiped = true;
                else
                    cartGoods[i].IsEquiped = false;
            }
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.MallCart);    
        }
    }

    private void OnHandleSelectClothes2DateRsp()
    {
        RefreshItems();
        GotoDanceLobby();
    }

    /// <summary>
    /// The partner's suit choice affects every item's label, so all items are refreshed.
    /// </summary>
    private void OnHandleLoverSelectedSuitNtf()
    {
        List<SelectClothItem> list = new List<SelectClothItem>(m_Items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].RefreshSelectedText();
        }
    }

    private void GotoDanceLobby()
    {
        // Only asks the main view to refresh; that view decides what to show next.
        m_CoupleDateMainView.RefreshView();
    }
    private void OnSelectClothItem(int id)
    {
        // Clicking the suit that is already selected does nothing.
        if (m_CurSelectClothId != id)
        {
            m_CurSelectClothId = id;
            TryOnClothes(id);
        }
    }

    /// <summary>
    /// Turns each reward item of the suit into ClothData and starts dressing the model. The buttons
    /// are refreshed immediately, without waiting for the coroutine to finish.
    /// </summary>
    private void TryOnClothes(int id)
    {
        if (m_Items.ContainsKey(id))
        {
            SelectClothItem item = m_Items[id];
            List<ClothData> list = new List<ClothData>();
            for (int i = 0; i < item.VipRewardItems.Count; i++)
            {
                list.Add(new ClothData(item.VipRewardItems[i].ItemStaticData));
            }
            StartCoroutine(TryOnClothes(list.ToArray()));
            RefreshItems();
        }
    }

    private void OnUnSelectClothItem(int id)
    {
        if (m_Items.ContainsKey(id))
        {
            // Clears the selection whichever id was passed, then takes each piece of that suit off
            // the model.
            m_CurSelectClothId = -1;
            SelectClothItem item = m_Items[id];
            List<ClothData> list = new List<ClothData>();
            for (int i = 0; i < item.VipRewardItems.Count; i++)
            {
                list.Add(new ClothData(item.VipRewardItems[i].ItemStaticData));
            }
            StartCoroutine(TryOffClothes(list.ToArray()));
            RefreshItems();
        }
    }

    private void RefreshItems()
    {
        List<SelectClothItem> list = new List<SelectClothItem>(m_Items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].RefreshButtonState(m_CurSelectClothId);
        }
    }

    /// <summary>
    /// 创建玩家
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateRole()
    {
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }
        
        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            // 如果是服装
            if (System.Enum.IsDefined(typeof (EItemType), keys[i]))
            {
                // 穿上玩家自己穿过的服装
                int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
                if (itemData != null)
                {
                    m_Player.RoleFitting.TryOnClothLogic(new ClothData(itemData));
                }
            }
        }

        // 创建角色
        var itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        // The body iterator is advanced by hand, one MoveNext per frame, instead of being yielded
        // as a nested coroutine.
        while (itor.MoveNext())
        {
            yield return null;
        }
        // 根据UI窗口创建人物镜头
        Vector2 sizeDelta = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, sizeDelta);
        // 设置脸部摄像机距离
        m_FittingZoom.TargetPlayer = m_Player;
        // 脚踏地面
        m_Player.RoleAni.PlayerJustStand();
        // 渲染角色到屏幕上面
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);

        // 如果已选择也要显示装扮
        if (m_CurSelectClothId != -1)
        {
            // Reapplies the suit preselected by InitUI or tried before the model was rebuilt.
            TryOnClothes(m_CurSelectClothId);
        }
    }

    /// <summary>
    /// 创建服装
    /// </summary>
    IEnumerator TryOnClothes(ClothData[] items)
    {
        var itor = m_Player.RoleFitting.TryOnClothes(items);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Removes the pieces one after another; each removal iterator runs to completion, one step per
    /// frame, before the next starts.
    /// </summary>
    IEnumerator TryOffClothes(ClothData[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            var itor = m_Player.RoleFitting.TryOffCloth(items[i]);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
    }
}
