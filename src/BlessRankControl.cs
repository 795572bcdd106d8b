/*
 * Drives the wedding blessing ranking panel. GetRankListFromServer records the requested period
 * and type and sends the request. HandleGetRankRSP redraws only when the response matches that
 * request, and ShowRankData then builds rows from RankLogic's list and selects the first entry.
 * Selecting an entry shows the couple's models, either from the player's own couple data or
 * through a two-player attribute request that HandleGetMultiAttrRSP matches against the stored
 * ids. Rows are pooled when the panel closes and destroyed by AlreadyHide.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;


public class BlessRankControl : MonoBehaviour
{
    [SerializeField]
    private RankListView m_RankListView;
    [SerializeField]
    private RectTransform m_RankItemParent;
    [SerializeField]
    private GameObject m_PreRankCoupleItem;
    [SerializeField]
    private Text m_TxtTips;
    [SerializeField]
    private Sprite[] m_SprRanks;                    // 排行榜等级
    [SerializeField]
    private Sprite[] m_SprNums;                     //排行榜号码牌 
    [SerializeField]
    private RankModelView m_RankModelView;
    [SerializeField]
    private Image m_ImgRankFirst;
    [SerializeField]
    private GameObject m_BtnShowCloth;

    private List<RankBaseItem> m_RankBaseItems = new List<RankBaseItem>();
    private List<BlessRankItem> m_RankCoupleItemPool = new List<BlessRankItem>();
    private RANK_TYPE m_CurRankType = RANK_TYPE.WeddingCeremonyBlessingValue;
    private RANK_PERIOD_TYPE m_CurRankTimeType = RANK_PERIOD_TYPE.TOTAL;

    private ulong m_CurPlayerId = 0;
    private ulong m_CurFemalePlayerId;

    /// <summary>
    /// Rank 1 to 3 maps to elements 0 to 2, so rank 2 returns m_SprRanks[1]. Larger values log an
    /// error and return null.
    /// </summary>
    public Sprite GetRankSprite(Int32 index)
    {
        if (index <= 3)  //序号只有1,2,3
            return m_SprRanks[index - 1];

        GlobalFunc.LogError("index is not available: " + index);

        return null;
    }

    /// <summary>
    /// The index is used directly, so 7 returns m_SprNums[7]. An index of 10 or more logs an error
    /// and returns null.
    /// </summary>
    public Sprite GetRankNumSpr(Int32 index)
    {
        if (index < 10)
        {
            return m_SprNums[index];
        }
        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }

    /// <summary>
    /// Rows are destroyed here rather than returned to the pool, unlike OnCloseRank.
    /// </summary>
    public void AlreadyHide()
    {
        m_RankModelView.RemoveModels();
        ReleaseRankItems();
    }
    /// <summary>
    /// 释放排行列表子项(销毁)
    /// </summary>
    private void ReleaseRankItems()
    {
        // Empties the list from the front, destroying each row's GameObject, so the list is empty
        // afterwards.
        while (m_RankBaseItems.Count > 0)
        {
            RankBaseItem item = m_RankBaseItems[0];
            m_RankBaseItems.RemoveAt(0);
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    #region 协议处理
    public void HandleGetMultiAttrRSP(GetMultiPlayerAttrRsp rsp)
    {
        if (rsp == null)
        {
            return;
        }
        if (rsp.errorCode == Protocols.Error.ErrorID.Success)
        {
            // Accepts only the two-player request sent by OnClickShowModelView, with ids in its
            // male-then-female order. After another row is selected the stored ids change, so an
            // older response no longer matches and is dropped.
            if (rsp.req.useType == 2 && rsp.req.listPlayerId != null &&
                rsp.req.listPlayerId.Count == 2 && rsp.req.listPlayerId[0] == m_CurPlayerId && rsp.req.listPlayerId[1] == m_CurFemalePlayerId)

            {
                PlayerAttrData attr = new PlayerAttrData();
                PlayerAttrData femaleattr = new PlayerAttrData();
                PlayerAttrClientNtf ntf = null;
                if (rsp.dictPlayerAttr.TryGetValue(m_CurPlayerId, out ntf))
                {
                    ntf.Decode();
                    attr.Merge(ntf.AttrsDict);
                    attr.SetRoleId(m_CurPlayerId);
                }

                PlayerAttrClientNtf femalentf = null;
                if (rsp.dictPlayerAttr.TryGetValue(m_CurFemalePlayerId, out femalentf))
                {
                    femalentf.Decode();
                    femaleattr.Merge(femalentf.AttrsDict);
                    femaleattr.SetRoleId(m_CurFemalePlayerId);
                }

                // Models show only when both players' attributes came back.
                if (ntf != null && femalentf != null)
                {
                    m_RankModelView.ShowModels(attr, femaleattr);
                    m_RankModelView.ShowQiubiteView(attr, femaleattr, 0);
                    CoupleLogic.Instance.SendGetCoupleInfoReq(attr.RoleId, false);//获得星格与家园等级
                }
            }
        }
        else
        {
            // Any error code shows its tip text in an OK box.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty), null, false);
        }
    }


    public void HandleGetRankRSP(GetRankListRsp rsp)
    {
        // The request ints are cast back to enums and compared with the last request from
        // GetRankListFromServer, so a response for a period or type the user has since left is
        // ignored. The list itself is read from RankLogic in ShowRankData.
        if ((m_CurRankTimeType == (RANK_PERIOD_TYPE)rsp.req.period) && (m_CurRankType == (RANK_TYPE)rsp.req.type))
        {
            ShowRankData(m_CurRankTimeType, m_CurRankType);
        }
    }

    #endregion

    public void SetRawImageState(bool isActive)
    {
        m_RankModelView.SetRawImageState(isActive);
    }

    public void GetRankListFromServer(RANK_PERIOD_TYPE periodType, RANK_TYPE type)
    {
        // Stored before sending so HandleGetRankRSP can match the response.
        m_CurRankType = type;
        m_CurRankTimeType = periodType;

        GetRankListReq req = new GetRankListReq();
        req.type = (int)type;
        req.period = (int)periodType;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 根据时间类型和排行类型显示排行榜单
    /// </summary>
    /// <param name="timeType">时间类型</param>
    /// <param name="rankType">排行类型</param>
    private void ShowRankData(RANK_PERIOD_TYPE timeType, RANK_TYPE rankType)
    {
        m_CurRankType = rankType;
        m_CurRankTimeType = timeType;

        List<RankBaseItem> itemList = new List<RankBaseItem>();

        RankInfoGroup info = RankLogic.Instance.GetRankList(timeType, rankType);
        if (info != null)
        {
            // Creates one row per entry up to the view's ItemMaxCount, so 50 entries with a limit
            // of 20 give 20 rows. Each row is also kept in m_RankBaseItems so hiding and releasing
            // can find it.
            for (int i = 0; i < info.m_RankList.Count && i < m_RankListView.ItemMaxCount; i++)
            {
                RankBaseItem item = CreateRankItem(rankType);
                itemList.Add(item);
                m_RankBaseItems.Add(item);
            }
            m_RankListView.RefreshData(info.m_RankList, itemList);

            // A non-empty list selects its first entry. An empty list hides the first-place badge
            // and the cloth button.
            if (info.m_RankList.Count > 0)
            {
                OnClickShowModelView(info.m_RankList[0]);
                m_BtnShowCloth.gameObject.SetActive(true);
            }
            else
            {
                m_ImgRankFirst.gameObject.SetActive(false);
                m_BtnShowCloth.gameObject.SetActive(false);
            }
        }

        // The panel is shown even when RankLogic has no list for this period and type.
        this.gameObject.SetActive(true);
    }

    private void HideRankItems()
    {
        while (m_RankBaseItems.Count > 0)
        {
            RankBaseItem item = m_RankBaseItems[0];
            m_RankBaseItems.RemoveAt(0);
            // Null entries are dropped, only BlessRankItem rows go back into the pool, and every
            // non-null row is hidden.
            if (item != null)
            {
                if (item is BlessRankItem)
                {
                    m_RankCoupleItemPool.Add(item as BlessRankItem);
                }
                item.HideSelf();
            }
        }
    }

    /// <summary>
    /// 创建一个排行item
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private RankBaseItem CreateRankItem(RANK_TYPE type)
    {
        RankBaseItem item = null;
        if (type == RANK_TYPE.WeddingCeremonyBlessingValue)
        {
            // Reuses the oldest pooled row and reactivates it. Otherwise a new row is instantiated
            // from the prefab and given its parent and this control. Other rank types return null.
            if (m_RankCoupleItemPool.Count > 0)
            {
                item = m_RankCoupleItemPool[0];
                m_RankCoupleItemPool.RemoveAt(0);
                item.gameObject.SetActive(true);
            }
            else
            {
                GameObject commonSkillItemGO = UnityEngine.Object.Instantiate(m_PreRankCoupleItem);
                item = commonSkillItemGO.GetComponent<BlessRankItem>();
                item.InitTemplate(m_RankItemParent, this);
            }
        }

        return item;
    }

    /// <summary>
    /// Models are removed whenever the panel is disabled, including through OnCloseRank.
    /// </summary>
    protected void OnDisable()
    {
        m_RankModelView.RemoveModels();
    }

    public void OnClickShowModelView(RankBaseInfo info)
    {
        if (info.RankType == RANK_TYPE.WeddingCeremonyBlessingValue)
        {
            RankCoupleInfo roleInfo = info as RankCoupleInfo;
            m_RankModelView.RemoveModels();
            // The ids are stored before any request goes out so HandleGetMultiAttrRSP can match
            // its response.
            m_CurFemalePlayerId = roleInfo.FemalePlayerID;
            m_CurPlayerId = roleInfo.PlayerID;
            //自己的婚纱信息优先
            if (CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null &&
                roleInfo.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
            {
                // The player's own couple is drawn from local couple data with its couple exp, and
                // no request is sent.
                m_RankModelView.ShowModels(CoupleLogic.Instance.MyCoupleData.GetCoupleData().MaleAttrData,
                    CoupleLogic.Instance.MyCoupleData.GetCoupleData().FemaleAttrData);
                m_RankModelView.ShowQiubiteView(CoupleLogic.Instance.MyCoupleData.GetCoupleData().MaleAttrData,
                    CoupleLogic.Instance.MyCoupleData.GetCoupleData().FemaleAttrData, CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleExp);
            }
            else
            {
                GetMultiPlayerAttrReq req = new GetMultiPlayerAttrReq();
                List<ulong> playerIds = new List<ulong>();
                playerIds.Add(roleInfo.PlayerID);
                playerIds.Add(roleInfo.FemalePlayerID);
                req.listPlayerId = playerIds;
                req.useType = 2;
                ClientNet.SendMessage(req);
            }
        }

        //切换选中排行项
        RankInfoGroup rankGroup = RankLogic.Instance.GetRankList(info.RankPeriodType, info.RankType);
        if (rankGroup != null)
        {
            //选中标记刷新
            for (int i = 0; i < rankGroup.m_RankList.Count; i++)
            {
                // The selected flag is kept on the cached rank data as well as on the live rows
                // below.
                rankGroup.m_RankList[i].HasSelected = (info.RankID == rankGroup.m_RankList[i].RankID);
            }
        }

        for (int i = 0; i < m_RankBaseItems.Count; i++)
        {
            if (info.RankID == m_RankBaseItems[i].RankId)
            {
                m_RankBaseItems[i].ChangeSelectImgState(true);
            }
            else
            {
                m_RankBaseItems[i].ChangeSelectImgState(false);
            }
        }
        // The first-place image shows only when the selected entry has rank id 1.
        m_ImgRankFirst.gameObject.SetActive(info.RankID == 1);
    }

    public void OnCloseRank()
    {
        // Rows are pooled for reuse by CreateRankItem before the panel is hidden.
        HideRankItems();
        this.gameObject.SetActive(false);
    }
}
