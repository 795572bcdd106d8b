/*
 * Keeps the client copy of a wish list keyed by wish id, plus star records and a star ranking, and
 * updates it from server replies and notifications. HandleGetWishRsp loads the map, and it must
 * run before the add, remove, star-update and claim handlers, which use the map without a null
 * check. For the main player only the map is taken from that reply; for another player the ranking
 * and records come from the same reply. The record counters split the records by whether they
 * carry the main player's role id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using StaticData;

public class WishData
{
    private Dictionary<int, WishItem> m_WishMap;
    private List<WishStarRecord> m_WishStarRecords;
    private List<WishStarRanking> m_WishStarRankings;

    /// <summary>
    /// Returns a new list copied from the map's values on every read, or an empty list before any
    /// map is loaded.
    /// </summary>
    public List<WishItem> WishItems
    {
        get
        {
            if (m_WishMap != null)
            {
                return m_WishMap.Values.ToList();
            }
            else
            {
                return new List<WishItem>();
            }   
        }
    }

    /// <summary>
    /// Linear search by wishId; when nothing matches it returns a fresh default WishItem rather
    /// than null.
    /// </summary>
    public WishItem GetItemById(int id)
    {
        for (int i = 0; i < WishItems.Count; i++)
        {
            if (WishItems[i].wishId == id)
            {
                return WishItems[i];
            }
        }
        return new WishItem();
    }

    public List<WishStarRecord> WishStarRecords
    {
        get
        {
            if (m_WishStarRecords == null)
            {
                m_WishStarRecords = new List<WishStarRecord>();
            }
            return m_WishStarRecords;
        }
    }

    public List<WishStarRanking> WishStarRankings
    {
        get
        {
            if (m_WishStarRankings == null)
            {
                m_WishStarRankings = new List<WishStarRanking>();
            }
            return m_WishStarRankings;
        }
    }

    /// <summary>
    /// Counts records whose player id equals the main player's role id; OtherRecordNum counts the
    /// rest, so for the same records the two sum to the record count.
    /// </summary>
    public int OwnRecordNum
    {
        get 
        {
            int ownCount = 0;
            for(int i=0;i<WishStarRecords.Count;i++)
            {
                if(WishStarRecords[i].playerInfo.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    ownCount++;
                }
            }
            return ownCount;
        }
    }

    public int OtherRecordNum
    {
        get
        {
            int otherCount = 0;
            for (int i = 0; i < WishStarRecords.Count; i++)
            {
                if (WishStarRecords[i].playerInfo.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    otherCount++;
                }
            }
            return otherCount;
        }
    }

    //include all of player's wishItems
    public int SortWishItem(WishItem item1, WishItem item2)
    {
        //complete
        if (item1.wishStar >= item1.needWishStar && item2.wishStar < item2.needWishStar)
        {
            // Completed wishes, those with wishStar at least needWishStar, sort before incomplete
            // ones, so a negative result puts item1 first.
            return -1;
        }
        if (item1.wishStar < item1.needWishStar && item2.wishStar >= item2.needWishStar)
        {
            return 1;
        }
        // Both complete: the earlier completeTime comes first.
        if (item1.wishStar >= item1.needWishStar)
        {
            if (item1.completeTime < item2.completeTime)
            {
                return -1;
            }
            if (item1.completeTime > item2.completeTime)
            {
                return 1;
            }
            return 0;
        }
        else
        {
            // Both incomplete: the later startTime comes first, so wishes started at 200 and 100
            // sort as 200, then 100.
            if (item1.startTime < item2.startTime)
            {
                return 1;
            }
            if (item1.startTime > item2.startTime)
            {
                return -1;
            }
            return 0;
        }
    }

    public void HandleAddWishRsp(PlayerAddWishRsp rsp)
    {
        // A duplicate wishId is logged and the existing entry is kept.
        if (!m_WishMap.ContainsKey(rsp.item.wishId))
        {
            m_WishMap.Add(rsp.item.wishId, rsp.item);
        }
        else
        {
            GlobalFunc.LogError("HandleAddWishRsp:has this wishId");
        }
    }

    public void HandleRemoveWishRsp(PlayerRemoveWishRsp rsp)
    {
        m_WishMap.Remove(rsp.wishId);
    }

    public void HandleGetWishRsp(PlayerGetWishRsp rsp)
    {
        if (rsp.targetId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // For the main player only the map is taken from the reply; the existing records and
            // rankings stay, and are just created empty if still null.
            m_WishMap = rsp.wishMap;
            if (m_WishMap == null)
            {
                m_WishMap = new Dictionary<int, WishItem>();
            }
            if (m_WishStarRecords == null)
            {
                m_WishStarRecords = new List<WishStarRecord>();
            }
            if (m_WishStarRankings == null)
            {
                m_WishStarRankings = new List<WishStarRanking>();
            }
        }
        else
        {
            // For another player all three collections are replaced from the reply and may become
            // null; the list getters and WishItems turn null into empty results.
            m_WishMap = rsp.wishMap;
            m_WishStarRankings = rsp.wishStarRankingList;
            m_WishStarRecords = rsp.wishStarRecordList;
        }
    }
    public void HandleUpdateWishStarhNtf(PlayerUpdateWishStarNtf ntf)
    {
        WishItem item;
        // Copies ntf.wishStar onto the item found by wishId; an unknown id is only logged.
        if (m_WishMap.TryGetValue(ntf.wishId, out item))
        {
            item.wishStar = ntf.wishStar;
        }
        else
        {
            GlobalFunc.LogError("HandleUpdateWishStarhNtf:do not have this wishId");
        }
    }

    public void HandleGetWishStarRecordRsp(PlayerGetWishStarRecordRsp rsp)
    {
        m_WishStarRecords = rsp.wishStarRecordList;
        if (m_WishStarRecords == null)
        {
            m_WishStarRecords = new List<WishStarRecord>();
        }
    }

    public void HandleGetWishStarRankingListRsp(PlayerGetWishStarRankingListRsp rsp)
    {
        m_WishStarRankings = rsp.wishStarRankingList;
        if(m_WishStarRankings == null)
        {
            m_WishStarRankings = new List<WishStarRanking>();
        }
    }
    public void HandleGetWishItemRsp(PlayerGetWishItemRsp rsp)
    {
        // A claimed wish leaves the map, the same as a removal.
        m_WishMap.Remove(rsp.wishId);
    }
}
