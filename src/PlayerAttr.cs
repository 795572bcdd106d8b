/*
 * A player component keeps one player's attribute data in step with the server. While it is
 * enabled, one handler is registered for four protocol ids, and the registration is dropped when
 * it is disabled. The handler dispatches on the runtime type of the message body. Attribute pushes
 * and change responses are merged only when this RoleId equals the main player's, and
 * RebuildOwnPlayer then refreshes clothing if a clothing-related key changed. Get-attribute and
 * popularity responses apply only when the id in the response equals this RoleId.
 */
using UnityEngine;
using Protocols;
using Protocols.Error;
using System;
using ProtoBuf;
using System.Xml.Serialization;
using System.Collections.Generic;

public class PlayerAttr : MonoBehaviour
{
    // The player's money kinds; the values are the currency ids of PlayerAttrData.GetCurrencyCount.
    public enum EMoneyType
    {
        coin = 1,
        gold = 2,
        bindGold = 3,
    }

    private static TipsBoxControl.CallBKNoData qu = null;

    /// <summary>
    /// 玩家属性数据，这里使用模型是为了防止玩家数据未初始化
    /// </summary>
    private PlayerAttrData m_AttrData = new PlayerAttrData();
    public PlayerAttrData AttrData
    {
        get
        {
            // Recreates the data object when it is null, so reads after ClearData see a freshly
            // constructed PlayerAttrData instead of failing.
            return (m_AttrData == null) ? (m_AttrData = new PlayerAttrData()) : m_AttrData;
        }
        set
        {
            m_AttrData = value;
        }
    }
    //属性数据设置
    public GamePlayer OwnerPlayer
    {
        get;
        set;
    }

    /// <summary>
    /// Drops the data; the next AttrData read builds a new, freshly constructed instance.
    /// </summary>
    public void ClearData()
    {
        m_AttrData = null;
    }

    #region 消息处理

    /// <summary>
    /// 注册网路消息通知
    /// </summary>
    private void RegistLogicMsg()
    {
        // All four ids share HandleNetEvent, and UnRegisterLogicMsg must list the same ids to
        // detach them all.
        NetMsgDispatcher.RegistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_ATTR_CLIENT_NTF, HandleNetEvent);
        NetMsgDispatcher.RegistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_CHANGE_ATTR_RSP, HandleNetEvent);
        NetMsgDispatcher.RegistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_GET_ATTR_RSP, HandleNetEvent);
        NetMsgDispatcher.RegistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_RSP, HandleNetEvent);
    }

    /// <summary>
    /// 取消网路消息
    /// </summary>
    private void UnRegisterLogicMsg()
    {
        NetMsgDispatcher.UnregistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_ATTR_CLIENT_NTF, HandleNetEvent);
        NetMsgDispatcher.UnregistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_CHANGE_ATTR_RSP, HandleNetEvent);
        NetMsgDispatcher.UnregistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_GET_ATTR_RSP, HandleNetEvent);
        NetMsgDispatcher.UnregistMsgProcesser((UInt16)ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_RSP, HandleNetEvent);
    }


    /// <summary>
    /// 消息处理
    /// </summary>
    /// <param name="protocol">协议消息对象</param>
    private void HandleNetEvent(Protocols.Protocol protocol)
    {
        // A missing protocol or body is logged and dropped.
        if (protocol == null || protocol.GetBody() == null)
        {
            GlobalFunc.LogError("PlayerAttr : Handle net event null error !");
            return;
        }
        // Exact type equality is used, so a body type not listed below is ignored.
        Type type = protocol.GetBody().GetType();
        if (type == typeof(PlayerAttrClientNtf))
        {
            //属性改变
            HandlePlayerAttrClientNtf((PlayerAttrClientNtf)protocol.GetBody());
        }
        else if (type == typeof(PlayerChangeAttrRsp))
        {
            //属性改变回应
            HandlePlayerChangeAttrRsp((PlayerChangeAttrRsp)protocol.GetBody());
        }
        else if (type == typeof(GetPlayerAttrRsp))
        {
            //获取玩家属性
            HandleGetPlayerAttrRsp((GetPlayerAttrRsp)protocol.GetBody());
        }
        else if (type == typeof(PlayerAddPopularityForSomeoneRsp))
        {
            //请求给某玩家添加人气值
            HandleAddPopularityForSomeoneRsp((PlayerAddPopularityForSomeoneRsp)protocol.GetBody());
        }

        
    }

    /// <summary>
    /// 由于动画播放原因，必须加激活判断
    /// </summary>
    private bool IsMainPlayer()
    {
        // Both checks must pass: another GameObject carrying the same RoleId is not treated as the
        // main player.
        return AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
            && gameObject.Equals(GamePlayer.MainPlayer.gameObject);
    }

    /// <summary>
    /// 根据角色属性改变对象产生的相关改变
    /// </summary>
    private void RebuildOwnPlayer(Dictionary<string, object> dic)
    {
        bool bUpdate = false;
        // Walks item types from None up to int value 29 and stops at the first hit. A type counts
        // when its name is a key, or when its "_Style" key is present and the nonzero style it
        // maps to is currently worn. A dictionary with no keys formed from these names leaves
        // bUpdate false, and nothing is rebuilt.
        for (StaticData.EItemType item = StaticData.EItemType.None; (int)item < 30; ++item) 
        {
            bool bOnUiCommonShow = false;
            if (dic.ContainsKey(item.ToString() + "_Style"))
            {
                // Callers merge before calling this, so the style read here is already the updated
                // value.
                int style = OwnerPlayer.PlayerAttr.AttrData.GetAttrOfInt(item.ToString());
                if (style != 0)
                {
                    bOnUiCommonShow = OwnerPlayer.RoleFitting.IsOnClothSimple(new ClothData(style));
                }
            }

            if (dic.ContainsKey(item.ToString()) || bOnUiCommonShow)
            {
                bUpdate = true;
                break;
            }
        }

        // The rebuild is skipped while the owner GameObject is inactive. InitClothInfo runs before
        // the InitClothBody coroutine starts.
        if (bUpdate && OwnerPlayer.gameObject.activeSelf)
        {
            OwnerPlayer.RoleFitting.InitClothInfo();
            StartCoroutine(OwnerPlayer.RoleFitting.InitClothBody());
        }
    }

    /// <summary>
    /// 处理属性更新消息
    /// </summary>
    /// <param name="ntf">更新消息对象</param>
    private void HandlePlayerAttrClientNtf(PlayerAttrClientNtf ntf)
    {
        // Decode fills AttrsDict, so it must run before AttrsDict is read.
        ntf.Decode();
        if (AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            AttrData.Merge(ntf.AttrsDict);
            RebuildOwnPlayer(ntf.AttrsDict);
        }
    }

    /// <summary>
    /// 属性改变回应
    /// </summary>
    /// <param name="rsp">属性改变回应消息对象</param>
    private void HandlePlayerChangeAttrRsp(PlayerChangeAttrRsp rsp)
    {
        if (AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            Dictionary<string, object> dicUpDate = new Dictionary<string, object>();
            // Keys are copied from the request, and each accepted key is merged with the value
            // that was requested. For example, if A and B are requested and only B has an error,
            // only A is merged. Errors are shown only on the main player object. HeadIcon errors
            // stay silent, and ItemNotEnough opens the shopping cart for the rename item. Any
            // other error shows an OK box whose text is looked up by the error's name.
            List<string> keys = new List<string>(rsp.req.dictAttrs.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];
                if (!rsp.dictErrors.ContainsKey(key))
                {
                    dicUpDate.Add(key, rsp.req.dictAttrs[key]);
                }
                else
                {
                    if (IsMainPlayer())
                    {
                        ErrorID error = rsp.dictErrors[key];
                        if (key == "HeadIcon")
                        {
                            continue;
                        }
                        else if (error == ErrorID.ItemNotEnough)
                        {
                            ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.ItemSetting.renameItemId);
                        }
                        else
                        {
                            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.dictErrors[key].ToString()),
                          string.Empty, null, false), delegate() { }, false);
                        }
                    }
                    
                }
            }
            // Only accepted keys reach the merge and the clothing rebuild.
            AttrData.Merge(dicUpDate);
            RebuildOwnPlayer(dicUpDate);
        }
    }

    /// <summary>
    /// 获取玩家属性回应
    /// </summary>
    /// <param name="rsp">玩家属性回应消息对象</param>
    private void HandleGetPlayerAttrRsp(GetPlayerAttrRsp rsp)
    {
        // Failed responses change nothing. On success the wish list is replaced wholesale by the
        // server's map.
        if (rsp.errorCode == ErrorID.Success)
        {
            rsp.ntf.Decode();
            if (rsp.req.playerId == AttrData.RoleId)
            {
                AttrData.Merge(rsp.ntf.AttrsDict);
                AttrData.WishItemList = rsp.wishMap;
            }
        }
    }

    private void HandleAddPopularityForSomeoneRsp(PlayerAddPopularityForSomeoneRsp rsp)
    {
        if (rsp.errorCode == ErrorID.Success && rsp.targetPlayerId == AttrData.RoleId)
        {
            // The response's popularityValue is cast to int before it is stored.
            AttrData.Popularity = (int)rsp.popularityValue;
        }
    }

    #region Monobehavior接口
    /// <summary>
    /// Pairs with OnDisable so that messages are handled only while this component is enabled.
    /// </summary>
    void OnEnable()
    {
        RegistLogicMsg();
    }

    void OnDisable()
    {
        UnRegisterLogicMsg();
    }

    #endregion

    #endregion

}

/// <summary>
/// A plain data holder with no behaviour; its string fields start as empty strings, not null.
/// </summary>
public class FigureInfo
{
    public int m_nFigureID;
    public string m_strFigureRes = string.Empty;
    public string m_strIdleAni = string.Empty;
    public string m_strSpecialAni = string.Empty;
    public int m_style;
}
