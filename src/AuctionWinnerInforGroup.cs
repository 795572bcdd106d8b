/*
 * Rebuilds a list of winner rows from AuctionPlayer data, reusing pooled AuctionWinnerInfor rows
 * and creating more from the prefab only when the list outgrows the pool. It also counts winners
 * and buyout purchases, which the owner can read after Refresh.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AuctionWinnerInforGroup : MonoBehaviour
{
    [SerializeField]
    private Transform m_Parent;

    [SerializeField]
    private GameObject m_Preb;

    private int m_OneTimePriceNum;

    private int m_WinnerInforCount;

    /// <summary>
    /// Rows in creation order; rows are hidden rather than destroyed, so the pool only grows.
    /// </summary>
    private List<AuctionWinnerInfor> m_InforList = new List<AuctionWinnerInfor>();

    public int WinnerInforCount
    {
        get
        {
            return this.m_WinnerInforCount;
        }
    }

    public int OneTimePriceNum
    {
        get
        {
            return this.m_OneTimePriceNum;
        }
    }

    public void Refresh(List<AuctionPlayer> playerList, bool isDarkAuctionView = false, int realPrice = 0)
    {
        this.m_OneTimePriceNum = 0;
        this.m_WinnerInforCount = 0;
        // Every pooled row is hidden first, so a null or empty list shows nothing and both counts
        // stay zero.
        for (int i = 0; i < this.m_InforList.Count; i++)
        {
            this.m_InforList[i].SetViewVisible(false);
        }
        if (playerList != null && playerList.Count > 0)
        {
            if (isDarkAuctionView)
            {
                // Sorts the caller's list in place: the price nearest realPrice comes first and
                // equal prices go by earlier time. Example with realPrice 100: bids of 95, 120 and
                // 95 become 95, 95, 120, with the two 95s in time order. Different prices at the
                // same distance, such as 90 and 110, compare equal.
                playerList.Sort(delegate(AuctionPlayer a1, AuctionPlayer a2)
                {
                    if (a1.Price != a2.Price)
                    {
                        return Mathf.Abs(a1.Price - realPrice) - Mathf.Abs(a2.Price - realPrice);
                    }
                    return a1.dt.CompareTo(a2.dt);
                });
            }
            this.m_WinnerInforCount = playerList.Count;
            for (int j = 0; j < playerList.Count; j++)
            {
                if (playerList[j].IsBuyoutPrice)
                {
                    this.m_OneTimePriceNum++;
                }
                AuctionWinnerInfor auctionWinnerInfor;
                if (j < this.m_InforList.Count)
                {
                    auctionWinnerInfor = this.m_InforList[j];
                }
                else
                {
                    GameObject rowObj = UnityEngine.Object.Instantiate<GameObject>(this.m_Preb);
                    rowObj.transform.SetParent(this.m_Parent);
                    RectTransform rowRect = rowObj.GetComponent<RectTransform>();
                    if (rowRect != null)
                    {
                        GlobalFunc.InitialRectTransform(rowRect);
                    }
                    auctionWinnerInfor = rowObj.GetComponent<AuctionWinnerInfor>();
                    this.m_InforList.Add(auctionWinnerInfor);
                }
                auctionWinnerInfor.Init(playerList[j]);
                auctionWinnerInfor.SetViewVisible(true);
            }
        }
    }
}
