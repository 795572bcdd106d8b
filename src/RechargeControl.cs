/*
 * Drives the recharge window: it lists purchasable recharge entries from static data, widens the
 * layout with an advert while the player has not yet first-charged, and starts platform payment
 * once an order id arrives. On showing, InitView builds the list from current player data and a
 * first-recharge-state request is sent. The response to that request, or a first-charge attribute
 * change, rebuilds the list through InitView, while a pay attribute response sends the request
 * again. RechargeItem rows are pooled in m_ItemList and reused by index, and surplus rows are
 * hidden rather than destroyed. A loading overlay raised when payment starts is cleared by the pay
 * callback or by Update after WaitTime seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Listeners are added in ReadyToShow and removed in AlreadyHide with the same names and callbacks,
/// so both lists must be edited together.
/// </summary>
public class RechargeControl : UIWindow
{
    #region member define
    //非首充界面拉伸
    [SerializeField]
    private Transform m_ItemParent;
    [SerializeField]
    private RectTransform m_ScrollRect;
    [SerializeField]
    private GameObject m_RechargeItemPreb;
    [SerializeField]
    private RectTransform m_BkgLeft;
    [SerializeField]
    private RectTransform m_BkgRight;
    [SerializeField]
    private RechargeAdView m_Ad;

    /// <summary>
    /// Seconds of real time the loading overlay may stay up after a payment starts before Update
    /// clears it.
    /// </summary>
    private const int WaitTime = 30;
    /// <summary>
    /// Set together with m_TimeStartWait in GetOrderIdRsp and reset together in Update; the start
    /// time is Time.realtimeSinceStartup at payment start.
    /// </summary>
    private bool m_StartWaiting = false;
    private float m_TimeStartWait = 0;
    /// <summary>
    /// Pool of rows created so far; after InitView, index i shows the i-th listed recharge entry,
    /// and rows past the current count are kept but hidden.
    /// </summary>
    private readonly List<RechargeItem> m_ItemList = new List<RechargeItem>();

    //与PandoraBox冲突的界面
    private List<EWndID> m_ConflictWndIDs = new List<EWndID> { EWndID.UI_GuildLobby };
    #endregion

    #region callback

    /// <summary>
    /// 支付SDK返回后的回调
    /// </summary>
    public void OnPayCallback(string result)
    {
        // Only tears down the waiting UI; it does not rebuild the list, so refreshed state has to
        // arrive through the registered events.
        GlobalFunc.Log("OnPayCallback:" + result);
        CommonUI.Instance.NetWaitControl.StopWaiting();
        CommonUI.Instance.LoadingControl.ShowLoading(false);
    }

    public void OnCloseBtnClick()
    {
        UIManager.HideUI(EWndID.UI_Recharge);
    }

    #endregion

    protected override void PrepareToShow(object uiData)
    {
        // Builds the view from cached player attributes first so the window has content before the
        // state response arrives, which runs InitView again.
        InitView();

        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);

        // The Recharge ban is lifted in AlreadyHide; adding and removing must stay paired.
        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.Recharge);

        SendPlayerGetFirstRechargeStateReq();
    }

    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);

        EventManager.AddU2UEventListener("U2U_FirstChargedAttrChanged", new Callback(Refresh));
        EventManager.AddL2UEventListener("L2U_Pay_GetAttrRsp", new Callback(GetAttrRsp));
        EventManager.AddL2UEventListener<string, string>("L2U_Pay_GetOrderIdRsp", new Callback<string, string>(GetOrderIdRsp));
        EventManager.AddL2UEventListener("L2U_PlayerGetFirstRechargeStateRsp", new Callback(HandlePlayerGetFirstRechargeStateRsp));
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.Recharge);

        EventManager.RemoveU2UEventListener("U2U_FirstChargedAttrChanged", new Callback(Refresh));
        EventManager.RemoveL2UEventListener("L2U_Pay_GetAttrRsp", new Callback(GetAttrRsp));
        EventManager.RemoveL2UEventListener<string, string>("L2U_Pay_GetOrderIdRsp", new Callback<string, string>(GetOrderIdRsp));
        EventManager.RemoveL2UEventListener("L2U_PlayerGetFirstRechargeStateRsp", new Callback(HandlePlayerGetFirstRechargeStateRsp));
    }

    private void SendPlayerGetFirstRechargeStateReq()
    {
        // Looks up the id of the FirstRechargeDouble activity so the request asks about
        // first-recharge state for that activity.
        int dataId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.FirstRechargeDouble);
        PlayerGetFirstRechargeStateReq req = new PlayerGetFirstRechargeStateReq();
        req.activityId = dataId;
        ClientNet.SendMessage(req);
    }

    private void HandlePlayerGetFirstRechargeStateRsp()
    {
        // Rebuilds with justDoneRecharge left false, so the layout follows IsFirstCharged alone.
        InitView();
    }

    private void GetAttrRsp()
    {
        // A pay attribute change is answered by asking again for first-recharge state, whose
        // response then rebuilds the view, rather than by rebuilding directly.
        SendPlayerGetFirstRechargeStateReq();
    }

    private void GetOrderIdRsp(string productId, string orderId)
    {
        // MOMO gets only product id and order number; other non-Internal platforms also get
        // server, role, level, guild, VIP and balance details; Internal starts no payment and
        // raises no overlay.
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            Dictionary<string, string> map1 = new Dictionary<string, string>();
            map1.Add("productId", productId);
            map1.Add("number", orderId);            
            PCommonLogic.CallPlatformMethod("beginpay", new string[]{
                MiniJSON.jsonEncode(map1)});
            // Starts the timeout that Update uses to drop the overlay if no pay callback clears it
            // first.
            m_TimeStartWait = Time.realtimeSinceStartup;
            m_StartWaiting = true;
            CommonUI.Instance.LoadingControl.ShowLoading(true);
        }
        else if (PCommonLogic.PlatformID != EPID.Internal)
        {
            Dictionary<string, string> map1 = new Dictionary<string, string>();            
            map1.Add("serverId", PlayerSetting.LastServerIdFirst.ToString());
            map1.Add("roleId", GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId.ToString());
            map1.Add("roleLevel", GamePlayer.MainPlayer.PlayerAttr.AttrData.Level.ToString());
            map1.Add("roleName", GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            map1.Add("guildName", GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupName);
            map1.Add("vipLevel", GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel.ToString());
            map1.Add("balance", GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString());
            map1.Add("productId", productId);
            // The order id travels under the key extenalString as spelled here.
            map1.Add("extenalString", orderId);
            PCommonLogic.CallPlatformMethod("beginpay", new string[]{
                MiniJSON.jsonEncode(map1)});
            m_TimeStartWait = Time.realtimeSinceStartup;
            m_StartWaiting = true;
            CommonUI.Instance.LoadingControl.ShowLoading(true);
        }

        GlobalFunc.LogError("=client=GetOrderIdRsp= productId:" + productId + "  orderId:" + orderId);
    }

    /// <summary>
    /// 拿到一个界面应该显示的界面ID
    /// </summary>
    /// <param name="hideID">只关闭的界面ID</param>
    private EWndID GetShouldShowWndID(EWndID hideID)
    {
        List<EWndID> showIDList = UIManager.uimanager.ShowUIIDs;
        for (int i = 0; i < showIDList.Count; i++)
        {
            if (showIDList[i] != hideID && m_ConflictWndIDs.Contains(showIDList[i]))
            {
                return EWndID.None;
            }
        }

        return GlobalFunc.GetCurSceneWndID();
    }

    private void Refresh()
    {
        InitView();
    }

    private void InitView(bool justDoneRecharge = false)
    {
        // Width of the split background: 768 while the advert is shown, else 600.
        float bkgWidth = 600;

        // The advert branch needs both the player not yet first-charged and no recharge just done;
        // the scroll area then shifts right by 88 to make room for the advert.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsFirstCharged == false && !justDoneRecharge)
        {
            bkgWidth = 768;
            m_ScrollRect.anchoredPosition3D = new Vector3(88, -23, 0);
            m_Ad.InitView();
        }
        else
        {
            m_ScrollRect.anchoredPosition3D = new Vector3(0, -23, 0);
            m_Ad.SetViewVisible(false);
        }

        // Each half sits a quarter width from centre and is half as wide, so they meet at x=0: for
        // 768, left at -192 and right at 192, each 384 wide, spanning -384 to 384; for 600 they
        // sit at ±150, 300 wide. The y values are kept.
        m_BkgLeft.anchoredPosition3D = new Vector3(-bkgWidth / 4, m_BkgLeft.anchoredPosition3D.y);
        m_BkgLeft.sizeDelta = new Vector2(bkgWidth / 2, m_BkgLeft.sizeDelta.y);
        m_BkgRight.anchoredPosition3D = new Vector3(bkgWidth / 4, m_BkgRight.anchoredPosition3D.y);
        m_BkgRight.sizeDelta = new Vector2(bkgWidth / 2, m_BkgRight.sizeDelta.y);

        List<RechargeStaticData> tempList = new List<RechargeStaticData>();
        
        RechargeStaticData data;
        {
            // An entry needs IsShow and then must be enabled for the current OS; PC takes every
            // shown entry, and any other OS value adds none.
            foreach (var it in StaticDataVisitor.Instance.GetDataEnumerator<RechargeStaticData>())
            {
                data = it;

                //先根据 Show显示 ，再根据 Android|IOS 打开与否
                if (data.IsShow)
                {
                    if ((PCommonLogic.CurDeviceOS == EDeviceOS.Android && data.Android == 1) ||
                        (PCommonLogic.CurDeviceOS == EDeviceOS.IOS && data.IOS == 1) ||
                        (PCommonLogic.CurDeviceOS == EDeviceOS.PC))
                    {
                        tempList.Add(data);
                    }
                }
            }
        }


        // With no matching entries every pooled row is hidden instead of destroyed.
        if (tempList.Count == 0)
        {
            HideAllItems();
        }
        else
        {
            // Pool size is captured before CreateOrReuseItem grows it, so HideUselessItem only
            // hides rows left over from an earlier, longer list.
            int itemCount = m_ItemList.Count;
            CreateOrReuseItem(tempList, justDoneRecharge);
            HideUselessItem(itemCount, tempList.Count);
        }
    }

    private void CreateOrReuseItem(List<RechargeStaticData> rechargeInfoList, bool justDoneRecharge)
    {
        int itemCount = m_ItemList.Count;

        for (int i = 0; i < rechargeInfoList.Count; ++i)
        {
            RechargeItem item;

            // Rows below the old pool size are reused; past it a prefab copy is made under
            // m_ItemParent with scale and local position reset.
            if (i < itemCount)
            {
                item = m_ItemList[i];
            }
            else
            {
                GameObject obj = Instantiate(m_RechargeItemPreb);
                obj.transform.SetParent(m_ItemParent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                item = obj.GetComponent<RechargeItem>();

                // Added even when it has no RechargeItem component, keeping list indices aligned
                // with data indices; the null check below then skips it.
                m_ItemList.Add(item);
            }

            if (item != null)
            {
                // InitItem also makes the row visible, which re-shows rows hidden by an earlier
                // refresh.
                item.InitItem(rechargeInfoList[i], justDoneRecharge);
            }
        }
    }

    private void HideUselessItem(int currentCount, int itemCount)
    {
        // Example: a pool of 8 and a new list of 5 hide indices 5 to 7; when the new list is as
        // long or longer, nothing is hidden.
        if (itemCount < currentCount)
        {
            for (int i = itemCount; i < currentCount; ++i)
            {
                m_ItemList[i].SetViewVisible(false);
            }
        }
    }

    private void HideAllItems()
    {
        for (int i = 0; i < m_ItemList.Count; ++i)
        {
            m_ItemList[i].SetViewVisible(false);
        }
    }

    void Update()
    {
        // realtimeSinceStartup keeps counting when time scale is zero, so the timeout still fires
        // then.
        if (m_StartWaiting && (Time.realtimeSinceStartup - m_TimeStartWait) >= WaitTime)
        {
            CommonUI.Instance.LoadingControl.ShowLoading(false);
            // Clearing the flag stops further checks until the next payment starts.
            m_StartWaiting = false;
            m_TimeStartWait = 0;
        }
    }
}
