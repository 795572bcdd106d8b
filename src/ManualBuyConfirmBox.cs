/*
 * Confirmation popup shared by three paid actions: buying manual experience, activating the
 * manual, and publishing a task. RefreshTimes stores a mode in m_Time, sets the price and currency
 * icon, picks a text layout, and shows the box. OnClickBuy then sends the request that matches
 * that mode and hides the box.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class ManualBuyConfirmBox : MonoBehaviour
{
    [SerializeField]
    private Text m_NumTxt;
    [SerializeField]
    private Text m_MoneyTxt;
    [SerializeField]
    private CommonItemBase m_MoneyType;
    [SerializeField]
    private GameObject m_BuyTxt;
    /// <summary>
    /// Chooses the request in OnClickBuy: 0 activates the manual, -1 publishes a task, and any
    /// other value is sent as the number of experience purchases.
    /// </summary>
    private int m_Time;

    public void RefreshTimes(int payType,int payNum,int addNum =0,int time=0)
    {
        m_Time = time;
        m_MoneyTxt.text = payNum.ToString();
        // Zero leaves the previous text and layout unchanged; -1 selects the wider, left-shifted
        // layout and hides the buy label.
        if (addNum >0)
        {
            m_NumTxt.text = SystemTips.GetTipsContent(ETipsCode.Manual_ExpTipsTxt, addNum.ToString());
            m_NumTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(160f, 30f);
            m_NumTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f); ;
            m_BuyTxt.SetActive(true);
        }
        else if(addNum == -1)
        {
            m_NumTxt.text = SystemTips.GetTipsContent(ETipsCode.Manual_AgentTipsTxt);
            m_NumTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 30f);
            m_NumTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(-90f, 0f); ;
            m_BuyTxt.SetActive(false);
        }
        // payType is mapped to a currency item id before the icon is initialised.
        int moneyType = ManualLogic.Instance.GetMoneyType(payType);
        m_MoneyType.InitItem(moneyType);
        gameObject.SetActive(true);
    }

    public void OnClickBuy()
    {
        if (m_Time == 0)
        {
            ActivatedManualByMoneyReq req = new ActivatedManualByMoneyReq();
            ClientNet.SendMessage(req);
        }
        else if (m_Time == -1)
        {
            // Publishes the current quest chain and blocks input until CMD_PUBLISH_TASK_RSP
            // arrives; the other two requests start no wait.
            PublishTaskReq req = new PublishTaskReq();
            req.questID = ManualLogic.Instance.m_CurQuestChainId;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PUBLISH_TASK_RSP);
        }
        else
        {
            // For example, the experience box passes 10 as both addNum and time, which gives the
            // experience layout here and a request with num 10.
            AddManualExpByMoneyReq req = new AddManualExpByMoneyReq();
            req.num = m_Time;
            ClientNet.SendMessage(req);
        }
        gameObject.SetActive(false);
    }

    public void OnClickCancle()
    {
        gameObject.SetActive(false);
    }
}
