/*
 * Queues love confessions, both those the player sends and those received, and shows them one at a
 * time. Push filters each model and appends it, and ShowView takes the front model only when none
 * is showing. Each button handler clears m_Showing, hides the view and calls ShowView again, so
 * the next queued model appears at once. The control survives scene loads and starts hidden.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 告白控件
/// </summary>
public class ExpressLoveControl : MonoBehaviour
{
    [SerializeField]
    private Text m_ToText;
    [SerializeField]
    private Text m_FromText;
    [SerializeField]
    private InputField m_ApplyMsgText;
    [SerializeField]
    private GameObject m_BtnGroupSendExpression;
    [SerializeField]
    private GameObject m_BtnGroupReciveExpression;

    /// <summary>
    /// True while a model is on screen. It must be cleared before ShowView is called, or the next
    /// model is not shown.
    /// </summary>
    private bool m_Showing;
    private ExpressLoveModel m_CurrentModel;
    private readonly List<ExpressLoveModel> m_List = new List<ExpressLoveModel>();

    /// <summary>外部接口添加model(发送的信息，接收的消息，都在这里mvc)</summary>
    public void Push(ExpressLoveModel model)
    {
        // Sending is refused with a tip when the target is blacklisted or the player's level is
        // below the configured couple level.
        if (!model.IsReceive && FriendLogic.Instance.GetRelationById(model.ToId) == ERelationType.Black)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_ExpressLoveFailTip"), string.Empty), null, false);
            return;
        }
        //发送的时候要检查自己的等级
        if (!model.IsReceive && (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level < ServerSetting.CoupleSetting.coupleForPlayerLevel))
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_NotReachLevelToExpressLove", new string[] { ServerSetting.CoupleSetting.coupleForPlayerLevel.ToString() }), string.Empty), null, false);
            return;
        }

        //接收时检查自己的设置是否允许被告白
        if (!model.IsReceive || PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.ApplyForCouple))
        {
            // Sent models that passed the checks always reach this point. Received ones reach it
            // only when the ApplyForCouple setting is on; otherwise the sender is ignored in the
            // else branch.
            m_List.Add(model);
            ShowView();
        }
        //不允许则忽略
        else
        {
            CoupleLogic.Instance.IgnoreExpressing(model.FromId);
        }
    }

    public void OnAgreeBtnClick()
    {
        CoupleLogic.Instance.SendAnswerApplyReq(EAnswerType.Agree, m_CurrentModel.FromId, m_CurrentModel.ApplyMsg);
        m_Showing = false;
        SetViewVisible(false);
        ShowView();
    }

    //忽略
    public void OnIgnoreBtnClick()
    {
        CoupleLogic.Instance.IgnoreExpressing(m_CurrentModel.FromId);
        m_Showing = false;
        SetViewVisible(false);
        ShowView();
    }

    public void OnRefuseBtnClick()
    {
        CoupleLogic.Instance.SendAnswerApplyReq(EAnswerType.Refuse, m_CurrentModel.FromId, m_CurrentModel.ApplyMsg);
        m_Showing = false;
        SetViewVisible(false);
        ShowView();
    }

    public void OnExpressBtnClick()
    {
        StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.CoupleSetting.applyCoupleItemId);

        // The cost item comes from the configured apply-couple item id. Any count above zero
        // allows sending the typed message.
        bool hasItem = ItemBagLogic.Instance.GetItemCount((EItemType)item.Type, item.Id) > 0;

        if (hasItem)
        {
            CoupleLogic.Instance.SendApplyReq(m_CurrentModel.ToId, m_ApplyMsgText.text);
            m_Showing = false;
            SetViewVisible(false);
            ShowView();
        }
        else
        {
            // Without the item, a prompt appears only if the mall sells it, and accepting adds the
            // good to the cart and opens the quick cart. Otherwise nothing happens and the view
            // stays open.
            MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(item.Id);
            if (good != null)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", new string[] { item.Name }), string.Empty), () =>
                {
                    ShoppingCartData.Instance.AddCartGood(good.Id);
                    UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
                }, null, false);
            }
        }

    }

    public void OnCancelBtnClick()
    {
        m_Showing = false;
        SetViewVisible(false);
        ShowView();
    }

    public void HideAll()
    {
        // Ignores the sender of every queued model and clears the queue. The model on screen is
        // not in the list, so it is only hidden.
        for (int i = 0; i < m_List.Count; i++)
        {
            CoupleLogic.Instance.IgnoreExpressing(m_List[i].FromId);
        }
        m_List.Clear();
        m_Showing = false;
        SetViewVisible(false);
    }

    public bool IsShowing()
    {
        // Visibility is the GameObject's own active state, since SetViewVisible toggles it
        // directly.
        return gameObject.activeSelf;
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        m_Showing = false;
        SetViewVisible(false);
    }

    private void ShowView()
    {
        if (!m_Showing && m_List.Count > 0)
        {
            m_Showing = true;
            // The model is removed from the queue as it is shown, so m_CurrentModel is the only
            // reference the button handlers use.
            m_CurrentModel = m_List[0];
            m_List.RemoveAt(0);
            m_ToText.text = SystemTips.GetTipsContent("ExpressLove_ToSomebody", new string[] { m_CurrentModel.ToName });
            m_FromText.text = SystemTips.GetTipsContent("ExpressLove_ToSomebody", new string[] { m_CurrentModel.FromName });
            m_ApplyMsgText.text = m_CurrentModel.ApplyMsg;
            // The message is editable only for a confession being sent. The receive and send
            // button groups switch on the same flag.
            m_ApplyMsgText.interactable = !m_CurrentModel.IsReceive;

            m_BtnGroupReciveExpression.SetActive(m_CurrentModel.IsReceive);
            m_BtnGroupSendExpression.SetActive(!m_CurrentModel.IsReceive);
            SetViewVisible(true);
        }
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

}
