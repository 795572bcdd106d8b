/*
 * ShowView stores the wish data and the player whose wishes they are, moves the view under the
 * front attach point and fills pooled wish controls. Only when the list is the player's own does
 * it ask the server for star records and the ranking. Those answers come as events without a
 * payload, so their handlers re-read m_WishData and show whatever that object holds when the event
 * fires. The wish buttons send claim, delete and light requests, and the answers refresh the list
 * while the view is shown. The view's own object is never deactivated here, so its listeners stay
 * registered while it is hidden.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's wish list: the owner claims or deletes wishes, a visitor lights a star on them; the
/// owner also sees the star records and the ranking of who lit most. It hangs under the most
/// recently registered attach point.
/// </summary>
public class WishView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_View;
    [SerializeField]
    private WishItemCtrl m_WishItemPreb;
    [SerializeField]
    private Transform m_WishItemParent;
    [SerializeField]
    private WishRecordView m_RecordView;
    [SerializeField]
    private WishRankingItem m_RankingItemPreb;
    [SerializeField]
    private Transform m_RankingParent;
    [SerializeField]
    private Text m_EmptyText;

    private readonly List<Transform> m_AttachedPoints = new List<Transform>();
    private readonly List<WishItemCtrl> m_WishItems = new List<WishItemCtrl>();
    private readonly List<WishRankingItem> m_RankingItems = new List<WishRankingItem>();
    private WishData m_WishData;
    /// <summary>
    /// This id is compared with the main player's RoleId to tell the owner from a visitor.
    /// </summary>
    private ulong m_TargetId;
    /// <summary>
    /// This is the wish last lit here; the next use-star answer writes its new star count into it.
    /// </summary>
    private WishItem m_LitWish;

    private bool IsMyWish
    {
        get { return m_TargetId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId; }
    }

    public void InitWishView()
    {
        m_View.SetActive(false);
    }

    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_Wish_GetWishStarRecordRsp", OnRecordRsp);
        EventManager.AddL2UEventListener("L2U_Wish_GetWishStarRankingListRsp", OnRankingRsp);
        EventManager.AddL2UEventListener<Protocol>("L2U_Wish_PlayerRemoveWishRsp", OnWishChanged);
        EventManager.AddL2UEventListener<Protocol>("L2U_Wish_PlayerGetWishItemRsp", OnWishChanged);
        EventManager.AddL2UEventListener<Protocol>("L2U_Wish_UseWishStarRsp", OnWishStarUsed);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Wish_GetWishStarRecordRsp", OnRecordRsp);
        EventManager.RemoveL2UEventListener("L2U_Wish_GetWishStarRankingListRsp", OnRankingRsp);
        EventManager.RemoveL2UEventListener<Protocol>("L2U_Wish_PlayerRemoveWishRsp", OnWishChanged);
        EventManager.RemoveL2UEventListener<Protocol>("L2U_Wish_PlayerGetWishItemRsp", OnWishChanged);
        EventManager.RemoveL2UEventListener<Protocol>("L2U_Wish_UseWishStarRsp", OnWishStarUsed);
    }

    /// <summary>
    /// Registering a point again moves it to the front; the view goes under the front point.
    /// </summary>
    public void RegisterAttach(Transform attachedPoint)
    {
        if (attachedPoint == null)
            return;
        // Removing the point before inserting it keeps each point once. For example, registering
        // A, then B, then A again gives [A, B].
        m_AttachedPoints.Remove(attachedPoint);
        m_AttachedPoints.Insert(0, attachedPoint);
    }

    public void UnRegisterAttach(Transform attachedPoint)
    {
        // Only a point that was registered moves the view. When the last point goes, the view
        // falls back to the common UI root, hidden.
        if (attachedPoint != null && m_AttachedPoints.Remove(attachedPoint))
        {
            Transform parent = m_AttachedPoints.Count > 0 ? m_AttachedPoints[0] : CommonUI.Instance.GetTransform();
            transform.SetParent(parent);
            GlobalFunc.InitialTransform(transform);
            SetViewVisible(false);
        }
    }

    public void ShowView(WishData wishData, ulong targetId)
    {
        m_WishData = wishData;
        m_TargetId = targetId;
        // With no attach point registered, the view keeps its current parent.
        if (m_AttachedPoints.Count > 0)
        {
            transform.SetParent(m_AttachedPoints[0]);
            GlobalFunc.InitialTransform(transform);
        }
        // The view becomes the last sibling so it is drawn over the others under the same parent.
        transform.SetAsLastSibling();
        SetViewVisible(true);
        RefreshWishItems();
        if (IsMyWish)
        {
            ClientNet.SendMessage(new PlayerGetWishStarRecordReq { targetId = targetId });
            ClientNet.SendMessage(new PlayerGetWishStarRankingListReq { targetId = targetId });
        }
        else
        {
            m_RecordView.SetViewVisible(false);
            // A visitor gets an empty ranking, which hides every pooled ranking item.
            RefreshRanking(new List<WishStarRanking>());
        }
    }

    public void SetViewVisible(bool visible)
    {
        // Only m_View is toggled; the object itself stays active, which keeps OnEnable's listeners
        // in place.
        gameObject.SetActive(true);
        m_View.SetActive(visible);
    }

    public void OnClickClose()
    {
        SetViewVisible(false);
    }

    private void RefreshWishItems()
    {
        // Null data shows an empty list and the empty text.
        List<WishItem> items = m_WishData != null ? m_WishData.WishItems : new List<WishItem>();
        for (int i = 0; i < items.Count; i++)
        {
            // The pool only grows, and each control is bound to the three actions once, when it is
            // made.
            if (i >= m_WishItems.Count)
            {
                WishItemCtrl ctrl = Instantiate(m_WishItemPreb);
                ctrl.transform.SetParent(m_WishItemParent);
                GlobalFunc.InitialTransform(ctrl.transform);
                ctrl.OnReceiveAction = OnReceiveWish;
                ctrl.OnDelAction = OnDeleteWish;
                ctrl.OnLightAction = OnLightWish;
                m_WishItems.Add(ctrl);
            }
            m_WishItems[i].gameObject.SetActive(true);
            // Each control is told whether the viewer owns the list.
            m_WishItems[i].RefreshUi(items[i], IsMyWish);
        }
        // Pooled controls past the list are hidden. For example, 5 pooled controls and 2 wishes
        // hide controls 2 to 4.
        for (int i = items.Count; i < m_WishItems.Count; i++)
        {
            m_WishItems[i].gameObject.SetActive(false);
        }
        m_EmptyText.gameObject.SetActive(items.Count == 0);
    }

    private void RefreshRanking(List<WishStarRanking> rankings)
    {
        for (int i = 0; i < rankings.Count; i++)
        {
            if (i >= m_RankingItems.Count)
            {
                WishRankingItem item = Instantiate(m_RankingItemPreb);
                item.transform.SetParent(m_RankingParent);
                GlobalFunc.InitialTransform(item.transform);
                item.Atach(this);
                m_RankingItems.Add(item);
            }
            m_RankingItems[i].gameObject.SetActive(true);
            // The place shown is the position plus one, so the list's order is the ranking order.
            m_RankingItems[i].RefreshUI(i + 1, rankings[i]);
        }
        for (int i = rankings.Count; i < m_RankingItems.Count; i++)
        {
            m_RankingItems[i].gameObject.SetActive(false);
        }
    }

    private void OnRecordRsp()
    {
        // Answers that arrive while another player's wishes are shown, or before any data is set,
        // are ignored.
        if (m_WishData != null && IsMyWish)
        {
            m_RecordView.SetViewVisible(true);
            m_RecordView.RefreshView(m_WishData.WishStarRecords);
        }
    }

    private void OnRankingRsp()
    {
        if (m_WishData != null && IsMyWish)
            RefreshRanking(m_WishData.WishStarRankings);
    }

    private void OnWishChanged(Protocol protocol)
    {
        // A hidden view is not refreshed; the next ShowView refreshes it anyway.
        if (m_View.activeSelf)
            RefreshWishItems();
    }

    /// <summary>
    /// The answer to a star lit here tells the wish's stars now; the wish shown takes them.
    /// </summary>
    private void OnWishStarUsed(Protocol protocol)
    {
        PlayerUseWishStarRsp rsp = protocol.GetBody() as PlayerUseWishStarRsp;
        // The body is null for any other message type, and then the star count is left as it was.
        if (m_LitWish != null && rsp != null)
            m_LitWish.wishStar = rsp.wishStar;
        OnWishChanged(protocol);
    }

    private void OnReceiveWish(WishItem item)
    {
        ClientNet.SendMessage(new PlayerGetWishItemReq { wishId = item.wishId });
    }

    private void OnDeleteWish(WishItem item)
    {
        ClientNet.SendMessage(new PlayerRemoveWishReq { wishId = item.wishId });
    }

    private void OnLightWish(WishItem item)
    {
        m_LitWish = item;
        // Each click lights one star on the wish of the player being viewed.
        ClientNet.SendMessage(new PlayerUseWishStarReq { targetId = m_TargetId, wishId = item.wishId, wishStar = 1 });
    }
}
