/*
 * Builds and keeps the list of auction entries for one auction type, reusing hidden entries from a
 * pool instead of destroying them. Refresh moves every current entry into the pool and creates one
 * entry per config. It then scrolls to the top and switches on the requested entry's toggle.
 * SelectGoods tells the server to close the previous activity's UI, passes the new config to the
 * control, and asks the server to open the new one. m_CurId holds the selected activity and is
 * reset to -1 whenever the list is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class AuctionGoodsGroup : MonoBehaviour
{
    [SerializeField]
    GameObject m_AuctionGoodsPreb;
    [SerializeField]
    Transform m_GoodsParent;
    [SerializeField]
    ToggleGroup m_ToggleGroup;
    [SerializeField]
    AuctionControl m_Control;
    [SerializeField]
    Transform m_UnActivityRoot;

    /// <summary>
    /// Entries currently shown, in display order; after Refresh or DeleteItem each entry's number
    /// is its index plus one.
    /// </summary>
    List<AuctionGoods> m_GoodsList = new List<AuctionGoods>();
    /// <summary>
    /// Hidden entries parked under m_UnActivityRoot; CreateItem takes them from the front before
    /// instantiating new ones.
    /// </summary>
    List<AuctionGoods> m_UnActiveList = new List<AuctionGoods>();
    StaticData.AUCTION_TYPE m_CurAuctionType;
    /// <summary>
    /// ActivityId of the selected entry, or -1 when nothing has been selected since the last
    /// rebuild.
    /// </summary>
    int m_CurId = -1;
    public int SelectActivityId
    {
        get
        {
            return m_CurId;
        }
    }

    void CreateItem(StaticData.AuctionConf conf, int index)
    {
        AuctionGoods goods;
        // Pooled entries already have their toggle group, so only new instances get it assigned
        // below.
        if (m_UnActiveList.Count > 0)
        {
            goods = m_UnActiveList[0];
            m_UnActiveList.RemoveAt(0);
            goods.transform.SetParent(m_GoodsParent);
        }
        else
        {
            GameObject goodsItem = GameObject.Instantiate(m_AuctionGoodsPreb);
            goodsItem.transform.SetParent(m_GoodsParent);
            RectTransform rect = goodsItem.GetComponent<RectTransform>();
            if (rect != null)
            {
                GlobalFunc.InitialRectTransform(rect);
            }
            goods = goodsItem.GetComponent<AuctionGoods>();
           
            Toggle itemToggle = goodsItem.GetComponent<Toggle>();
            itemToggle.group = m_ToggleGroup;
        }
        if( goods != null)
        {
            
            m_GoodsList.Add(goods);
            goods.Init(index, conf, this);
            goods.SetViewVisble(true);
        }
        
    }

    public void Refresh(StaticData.AUCTION_TYPE auctionType, List<StaticData.AuctionConf> confList, StaticData.AuctionConf conf)
    {
        // A null or empty list leaves the current entries and selection untouched.
        if( confList == null || confList.Count <= 0)
        {
            return;
        }
        m_CurAuctionType = auctionType;
        // Resetting m_CurId here means SelectGoods sends the open request for the entry chosen
        // below, even if it was selected before the rebuild.
        HideAllToggleItems();
        for(int i = 0; i < confList.Count; i++)
        {
            CreateItem(confList[i], i);
        }
        BackToTop();
        // Falls back to the first entry when conf is null or not in confList. For example, conf at
        // position 2 selects m_GoodsList[2], since entries were added in list order.
        int selectHeroIndex = 0;
        if (conf != null)
        {
            selectHeroIndex = confList.IndexOf(conf);
            if (selectHeroIndex < 0)
            {
                selectHeroIndex = 0;
            }
        }
        Toggle candidateHeroItem = m_GoodsList[selectHeroIndex].gameObject.GetComponent<Toggle>();
        if (candidateHeroItem != null)
        {
            // The ToggleGroup switches off any other entry in the group.
            candidateHeroItem.isOn = true;
        }
        
    }

    public void DeleteItem(int activityId)
    {
        // Closing the selected activity closes the whole panel instead of removing just its entry.
        if (activityId == m_CurId)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                   SystemTips.GetTipsContent("Auction_TheActivityHasClosed"), string.Empty), null);
            m_Control.OnClickClose();
        }
        else
        {
            for (int i = 0; i < m_GoodsList.Count; i++)
            {
                if (m_GoodsList[i].ActivityId == activityId)
                {
                    AuctionGoods auctionGoods = m_GoodsList[i];
                    m_UnActiveList.Add(auctionGoods);
                    auctionGoods.transform.SetParent(m_UnActivityRoot);
                    m_GoodsList.Remove(auctionGoods);
                    auctionGoods.SetViewVisble(false);
                    // Stops after the first match, so only one entry with this id is removed and
                    // the loop does not continue over the shortened list.
                    break;
                }
            }
            //对藏在后面的节点进行排序
            for (int i = 0; i < m_GoodsList.Count; i++)
            {
                // Keeps numbers contiguous. For example, removing the second of four entries turns
                // 1,2,3,4 into 1,2,3.
                m_GoodsList[i].Number = i + 1;
            }
        }
        
    }

    public void SelectGoods(StaticData.AuctionConf conf)
    {
        // Reselecting the current activity sends nothing.
        if (m_CurId != conf.ActivityId)
        {
            if (m_CurAuctionType == StaticData.AUCTION_TYPE.AUCTION_DARK)
            {
                //通知服务器已打开的关闭
                ActivityDarkAuctionCloseUIReq req = new ActivityDarkAuctionCloseUIReq();
                req.activityId = m_CurId;
                ClientNet.SendMessage(req);
            }
            else if (m_CurAuctionType == StaticData.AUCTION_TYPE.AUCTION)
            {
                ActivityAuctionCloseUIReq req = new ActivityAuctionCloseUIReq();
                req.activityId = m_CurId;
                ClientNet.SendMessage(req);
            }
            // Updated between the two requests, so the close carries the old id and the open
            // carries the new one.
            m_CurId = conf.ActivityId;

            m_Control.ChangeCurConfig(conf);

            // Any type other than AUCTION, not only AUCTION_DARK, takes the dark-auction open path
            // below.
            if (m_CurAuctionType == StaticData.AUCTION_TYPE.AUCTION)
            {
                ActivityAuctionOpenUIReq req = new ActivityAuctionOpenUIReq();
                req.activityId = conf.ActivityId;
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_RSP);
            }
            else
            {
                ActivityDarkAuctionOpenUIReq req = new ActivityDarkAuctionOpenUIReq();
                req.activityId = conf.ActivityId;
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_RSP);
            }
            
        }
    }


    void HideAllToggleItems()
    {
        m_CurId = -1;
        // Entries enter the pool in display order, so the next Refresh reuses them in that same
        // order.
        m_UnActiveList.AddRange(m_GoodsList);
        for (int i= 0; i < m_GoodsList.Count; i++)
        {
            m_GoodsList[i].SetViewVisble(false);
            m_GoodsList[i].transform.SetParent(m_UnActivityRoot);
        }
        m_GoodsList.Clear();
    }

    void BackToTop()
    {
        RectTransform rect = m_GoodsParent.GetComponent<RectTransform>();
        // Keeps the horizontal offset and zeroes y and z, moving the content back to its start.
        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, 0, 0);
    }

}
