/*
 * Drives the VIP fairy panel: on opening it asks the server for the player's special fairies, and
 * it rebuilds the ad list and cost display for the selected fairy type. Pooled ad elements are
 * filled from SpecialFairy static rows for that type. The random button checks the player's
 * currency, may first show a confirm box, then sends a freshen request. A successful response runs
 * the Random coroutine, which flashes through the fairy items before settling on an owned one.
 * m_Routine holds that animation and m_Timer a 5-second fallback that re-enables the button if no
 * response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class VipFairyControl : MonoBehaviour 
{
    /// <summary>
    /// Pool of ad elements that grows as needed and is never shrunk; surplus entries are only
    /// hidden.
    /// </summary>
    private List<VipFairyAdBaseElem> m_FairyAdElems = new List<VipFairyAdBaseElem>();

    [SerializeField]VipFairyItem[] m_FairyItems;

    [SerializeField]VipSpecialInforWnd m_InfoWnd;

    [SerializeField]VipFairyAdBaseElem m_FairyAdElemPrefab;
    [SerializeField]RectTransform m_AdElemContainer;

    [SerializeField]Button m_WishBtn;
    [SerializeField]Toggle m_TipToggle;
    [SerializeField]GameObject m_TipBox;
    [SerializeField]Text m_TipText;
    [SerializeField]Image m_BoundMBImg;
    [SerializeField]Image m_MBImg;
    [SerializeField]Text m_PriceText;
    [SerializeField]Button m_RandomBtn;
  
    [SerializeField]VipControl m_VipControl;

    /// <summary>
    /// Handle to the running Random animation, kept so a new response or OnClose can stop it first.
    /// </summary>
    private Coroutine m_Routine = null;
    /// <summary>
    /// Handle to the Timer fallback, replaced each time a freshen request is sent.
    /// </summary>
    private Coroutine m_Timer = null;

    /// <summary>
    /// Listeners are tied to the enabled state, so server events are ignored while the panel is
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_Vip_ServerOpenOrCloseSpecialFairyNtf", HandleOpenCloseSpecialFairyNtf);
        EventManager.AddL2UEventListener("L2U_Vip_PlayerGetSpecialFairyRsp", HandleGetSpecialFairyRsp);
        EventManager.AddL2UEventListener<bool>("L2U_Vip_PlayerFreshenVipFairyRsp", HandlePlayerFreshenVipFairyRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Vip_ServerOpenOrCloseSpecialFairyNtf", HandleOpenCloseSpecialFairyNtf);
        EventManager.RemoveL2UEventListener("L2U_Vip_PlayerGetSpecialFairyRsp", HandleGetSpecialFairyRsp);
        EventManager.RemoveL2UEventListener<bool>("L2U_Vip_PlayerFreshenVipFairyRsp", HandlePlayerFreshenVipFairyRsp);
    }

    void HandleOpenCloseSpecialFairyNtf()
    {
        for (int i = 0; i < m_FairyItems.Length; i++)
        {
            m_FairyItems[i].RefreshUI();
        }
    }

    /// <summary>
    /// Each item is passed to OnClickFairyBtn, but only the item whose toggle is on rebuilds the
    /// details, so the list ends up matching the current selection.
    /// </summary>
    void HandleGetSpecialFairyRsp()
    {
        CommonUI.Instance.NetWaitControl.StopWaiting();
        for (int i = 0; i < m_FairyItems.Length; i++)
        {
            m_FairyItems[i].RefreshUI();

            OnClickFairyBtn(m_FairyItems[i]);
        }
    }

    /// <summary>
    /// On success any running animation is stopped and restarted; on failure the button, disabled
    /// when the request was sent, is simply enabled again.
    /// </summary>
    void HandlePlayerFreshenVipFairyRsp(bool success)
   
    {
        if (success)
        {
            if (m_Routine != null)
            {
                StopCoroutine(m_Routine);
                m_Routine = null;
            }

            m_Routine = StartCoroutine(Random());
        }
        else
        {
            m_RandomBtn.interactable = true;
        }
    }

    /// <summary>
    /// Shows one ad element per data row, reusing pooled ones; e.g. 5 pooled and 3 rows hides
    /// elements 3 and 4, while 2 pooled and 4 rows instantiates 2 more.
    /// </summary>
    void CheckCreateUpgradeRewardItem(List<SpecialFairy> fairySDs)
    {
        if (m_FairyAdElems.Count > fairySDs.Count)
        {
            for (int i = fairySDs.Count; i < m_FairyAdElems.Count; i++)
            {
                m_FairyAdElems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int curCount = m_FairyAdElems.Count;
            for (int i = curCount; i < fairySDs.Count; i++)
            {
                GameObject go = GameObject.Instantiate(m_FairyAdElemPrefab.gameObject);
                m_FairyAdElems.Add(go.GetComponent<VipFairyAdBaseElem>());
            }
        }

        for (int i = 0; i < fairySDs.Count; i++)
        {
            VipFairyAdBaseElem elem = m_FairyAdElems[i];
            elem.gameObject.SetActive(true);
            Transform trans = elem.gameObject.transform;
            // New instances are created without a parent, so each one is reparented and reset to
            // the container's origin and unit scale.
            trans.SetParent(m_AdElemContainer);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;

            elem.RefreshUI(fairySDs[i].SpecialFairyAD, fairySDs[i].Desc);
            // Clicking an element opens the info window with that element's text.
            elem.OnClickAction = OnClickFairyElem;
        }
    }

    void OnClickFairyElem(string str)
    {
        m_InfoWnd.RefreshUI(str);
        m_InfoWnd.SetViewVisible(true);
    }

    /// <summary>
    /// Money type 1 shows the bound-currency icon; any other value shows the regular one.
    /// </summary>
    void RefreshFairyDetails(EVipSpecialFairy type)
    {
        CheckCreateUpgradeRewardItem(GetDatasByFairyType(type));

        // The wish button only appears for the Cupid fairy.
        m_WishBtn.gameObject.SetActive(type == EVipSpecialFairy.Cupid);
        if (ServerSetting.VipItemSetting.freshen_fairy_cost_money_type == 1)
        {
            m_BoundMBImg.gameObject.SetActive(true);
            m_MBImg.gameObject.SetActive(false);
        }
        else
        {
            m_BoundMBImg.gameObject.SetActive(false);
            m_MBImg.gameObject.SetActive(true);
        }

        m_PriceText.text = ServerSetting.VipItemSetting.freshen_fairy_cost_money_num.ToString();
    }

    /// <summary>
    /// Maps the fairy type to its SpecialFairyID (Secretary 1, Cupid 2, DanceGroupStar 3, FuluStar
    /// 4) and scans every static row with that ID. Any other type leaves the ID at 0. An empty
    /// table logs an error and returns an empty list.
    /// </summary>
    List<SpecialFairy> GetDatasByFairyType(EVipSpecialFairy type)
    {
        List<SpecialFairy> datas = new List<SpecialFairy>();
        int count = StaticDataVisitor.Instance.GetCount(typeof(SpecialFairy));
        if (count <= 0)
        {
            GlobalFunc.LogError("Fail to get staticData:SpecialFairy.");
            return datas;
        }

        int specialFairyId = 0;
        switch (type)
        {
            case EVipSpecialFairy.Secretary:
                specialFairyId = 1;
                break;
            case EVipSpecialFairy.Cupid:
                specialFairyId = 2;
                break;
            case EVipSpecialFairy.DanceGroupStar:
                specialFairyId = 3;
                break;
            case EVipSpecialFairy.FuluStar:
                specialFairyId = 4;
                break;
        }

        for (int i = 0; i < count; i++)
        {
            SpecialFairy sd = StaticDataVisitor.Instance.GetDataByIndex<SpecialFairy>(i);
            if (sd.SpecialFairyID == specialFairyId)
            {
                datas.Add(sd);
            }
        }

        return datas;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);

        if (visible)
        {
            PlayerGetSpecialFairyReq req = new PlayerGetSpecialFairyReq();
            ClientNet.SendMessage(req);

            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_SPECIALFAIRY_RSP);

            // Max means no requested type, so the first item is selected; otherwise the matching
            // item's toggle is turned on.
            if (VipLogic.Instance.ShowFairyType != EVipSpecialFairy.Max)
            {
                for(int i=0;i<m_FairyItems.Length;i++)
                {
                    if (m_FairyItems[i].VipFairyType == VipLogic.Instance.ShowFairyType)
                    {
                        m_FairyItems[i].Toggle.isOn = true;
                        break;
                    }
                }
            }
            else
            {
                m_FairyItems[0].Toggle.isOn = true;
            }

            // Details are built here for the first item's type; the server response later reruns
            // OnClickFairyBtn for each item to match the selected toggle.
            RefreshFairyDetails(m_FairyItems[0].VipFairyType);

            m_RandomBtn.interactable = true;
        }
        else
        {
            // Hiding clears the requested type so the next opening falls back to the first item.
            VipLogic.Instance.ShowFairyType = EVipSpecialFairy.Max;
        }
    }

    public void OnClickFairyBtn(VipFairyItem item)
    {
        if (item.GetComponent<Toggle>().isOn)
        {
            RefreshFairyDetails(item.VipFairyType);
        }
    }

    public void OnClickWishButton()
    {
        // A wish request needs an existing couple with a nonzero id; the target is the lover of
        // the main player's role.
        if (CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null && CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId != 0)
        {
            ulong sweetId = CoupleLogic.Instance.MyCoupleData.GetCoupleData().GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);

            PlayerGetWishReq req = new PlayerGetWishReq();
            req.targetId = sweetId;
            ClientNet.SendMessage(req);

            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_WISH_RSP);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_NoCoupleInfo")), null);
        }
    }

    /// <summary>
    /// Once the player has closed the tip for today, the request goes out directly; otherwise the
    /// confirm box shows the cost and currency name, and its toggle starts off.
    /// </summary>
    public void OnClickRandomBtn()
    {
        if(VipLogic.Instance.is_close_tip_today)
        {
            SendPlayerFreshenVipFairyReq();
        }
        else
        {
            m_TipToggle.isOn = VipLogic.Instance.is_close_tip_today;
            string moneyTypeStr = SystemTips.GetTipsContent("All_MCoin");
            if(ServerSetting.VipItemSetting.freshen_fairy_cost_money_type == 1)
            {
                moneyTypeStr = SystemTips.GetTipsContent("All_Coupon");
            }
            m_TipText.text = SystemTips.GetTipsContent("Vip_ConfirmRandomFairy", "<color=#eea95a>"+ServerSetting.VipItemSetting.freshen_fairy_cost_money_num.ToString()+"</color>", "<color=#eea95a>"+moneyTypeStr+"</color>");
            m_TipBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each pass picks a random index differing from the previous pick and from OldFairy, selects
    /// and lights it, then waits 0.2s. It stops on the first owned fairy once at least 6 passes
    /// have run, with a scale pulse to 1.4 and back, or after 51 passes, about 10 seconds.
    /// </summary>
    IEnumerator  Random()
    {
        int preIdx = -1;
        int loopTime = 0;
        while (true)
        {
            int idx = UnityEngine.Random.Range(0, m_FairyItems.Length);
            while (preIdx == idx || VipLogic.Instance.OldFairy == m_FairyItems[idx].VipFairyType)
            {
                idx = UnityEngine.Random.Range(0, m_FairyItems.Length);
            }
            preIdx = idx;

            m_FairyItems[idx].GetComponent<Toggle>().isOn = true;
            OnClickFairyBtn(m_FairyItems[idx]);

            for (int i = 0; i < m_FairyItems.Length; i++)
            {
                m_FairyItems[i].Light(m_FairyItems[idx].VipFairyType);
            }

            loopTime++;
            if (VipLogic.Instance.VipFairyDic.ContainsKey(m_FairyItems[idx].VipFairyType) && loopTime >= 6)
            {
                TweenScale.Tween(m_FairyItems[idx].gameObject, new Vector3(1.4f, 1.4f), EaseType.Linear, LoopType.None, 0.25f);
                yield return new WaitForSeconds(0.3f);

                TweenScale.Tween(m_FairyItems[idx].gameObject, Vector3.one, EaseType.Linear, LoopType.None, 0.2f);
                yield return new WaitForSeconds(0.25f);

                break;
            }

            if (loopTime > 50)
            {
                break;
            }

            yield return new WaitForSeconds(0.2f);
        }

        // Refreshing resets each item's scale and colours after the highlight and tween.
        for (int i = 0; i < m_FairyItems.Length; i++)
        {
            m_FairyItems[i].RefreshUI();
        }

        m_RandomBtn.interactable = true;

        // After the draw, an owned Secretary with discount uses left shows a tip with the discount
        // value and the remaining count.
        if (VipLogic.Instance.VipFairyDic.ContainsKey(EVipSpecialFairy.Secretary) && VipLogic.Instance.m_left_add_discount_times > 0)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("VIP_SecretaryAppear", VipLogic.Instance.m_discount_value.ToString(),VipLogic.Instance.m_left_add_discount_times.ToString())), null);
        }
        // If the panel was opened to show FuluStar and the player now has it, the requested type
        // is cleared and a yes/no box offers to close this panel and the VIP view.
        if(VipLogic.Instance.ShowFairyType == EVipSpecialFairy.FuluStar && VipLogic.Instance.VipFairyDic.ContainsKey(EVipSpecialFairy.FuluStar))
        {
            VipLogic.Instance.ShowFairyType = EVipSpecialFairy.Max;
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                new TipsBoxContent(SystemTips.GetTipsContent("AlreadyGotFuluStar")), 
                () => {
                    OnClose();
                    m_VipControl.SetViewVisible(false);
                }
                , null);
        }
    }

    public void OnClickTipOkBtn()
    {
        SendPlayerFreshenVipFairyReq();
    }

    /// <summary>
    /// Money type 1 is compared with CurrencyG and any other type with CurrencyM. When the cost is
    /// more than the balance, a yes/no box offers the recharge window and nothing is sent.
    /// Otherwise the button is disabled and the 5s fallback is started before the request.
    /// </summary>
    void SendPlayerFreshenVipFairyReq()
    {
        string tipsStr = string.Empty;
        var isNotEnough = false;
        if (ServerSetting.VipItemSetting.freshen_fairy_cost_money_type == 1)
        {
            if (ServerSetting.VipItemSetting.freshen_fairy_cost_money_num > GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG)
            {
                tipsStr = "NotEnoughCoupon";
                isNotEnough = true;
            }
        }
        else
        {
            if (ServerSetting.VipItemSetting.freshen_fairy_cost_money_num > GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM)
            {
                tipsStr = "NotEnoughCurrencyM";
                isNotEnough = true;
            }
        }

        if (isNotEnough)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(tipsStr)), OpenRechargeUI, null);
            return;
        }


        if (m_Timer != null)
        {
            StopCoroutine(m_Timer);
            m_Timer = null;
        }
        m_Timer = StartCoroutine(Timer());
        m_RandomBtn.interactable = false;
        CloseTipBox();
        VipLogic.Instance.SendPlayerFreshenVipFairyReq();
    }

    /// <summary>
    /// Fallback for a lost response: after 5 seconds the random button is enabled again if it is
    /// still off.
    /// </summary>
    IEnumerator Timer()
    {
        yield return new WaitForSeconds(5f);
        if (!m_RandomBtn.interactable)
        {
            m_RandomBtn.interactable=true;
        }
        m_Timer = null;
    }

    void OpenRechargeUI()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void OnClickTipCancelBtn()
    {
        CloseTipBox();
    }

    /// <summary>
    /// A checked toggle tells the server to stop showing the confirm tip; then the box is hidden.
    /// </summary>
    public void CloseTipBox()
    {
        if (m_TipToggle.isOn)
        {
            PlayerCloseFreshenFairyTipsReq req = new PlayerCloseFreshenFairyTipsReq();
            ClientNet.SendMessage(req);
        }

        m_TipBox.gameObject.SetActive(false); 
    }

    /// <summary>
    /// Stops the animation and clears the freshen flag on VipLogic before hiding.
    /// </summary>
    public void OnClose()
    {
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }
        VipLogic.Instance.isFreshenVipFairy = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Pressing B stops the animation coroutine if one is running.
        if (Input.GetKeyDown(KeyCode.B))
        {
            if (m_Routine != null)
            {
                StopCoroutine(m_Routine);
                m_Routine = null;
            }
        }
    }
}
