/*
 * Purchase popup for task points, paid per point with a configured currency. RefreshTimes loads
 * the presets, unit price and currency icon from manual config id 1. It shows the remaining
 * purchasable points and the player's balances, then opens the box. The count comes from a preset
 * toggle or a positive typed number, and buying sends that count and waits for the server reply.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;

public class ManualBuyPointBox : MonoBehaviour
{
    [SerializeField]
    private InputField m_BuyNum;
    [SerializeField]
    private Text m_MoneyTxt;
    [SerializeField]
    private CommonItemBase m_MoneyType;
    [SerializeField]
    private Toggle[] m_Toggles;
    [SerializeField]
    private Text[] m_PointCount;
    [SerializeField]
    private Text[] m_MyMoneyCount;
    [SerializeField]
    private Text m_LeftPoints;

    private int m_PayNum;
    private int m_AddNum;
    private int m_ToggleIndex;

    /// <summary>
    /// Number of points to buy; the price shown is m_Time * m_PayNum.
    /// </summary>
    private int m_Time=1;

    private List<int> m_CountList = new List<int>();

    //任务积分输入框的值改变
    public void OnValueChange()
    {
        int num;
        // A positive typed number overrides the preset; otherwise the selected preset applies
        // again.
        if (m_BuyNum.text != string.Empty && int.TryParse(m_BuyNum.text, out num) && num>0)
        {
                m_Time = num;
                m_BuyNum.text = m_Time.ToString();
        }
        else
        {
            m_Time = m_CountList[m_ToggleIndex];
        }
        m_MoneyTxt.text = (m_Time * m_PayNum).ToString();
    }

    public void RefreshTimes()
    {
        // Remaining allowance clamped at zero: with a maximum of 100, 30 bought leaves 70 and 120
        // bought leaves 0.
        int leftPoints = ManualLogic.Instance.m_DicManulConf[1].MaxBuyPointsNum < ManualLogic.Instance.m_AlreadyBuyPoints ? 0:(ManualLogic.Instance.m_DicManulConf[1].MaxBuyPointsNum - ManualLogic.Instance.m_AlreadyBuyPoints);
        m_LeftPoints.text = SystemTips.GetTipsContent("Manual_CanBuyPoints") + leftPoints;
        GetCountListValue();
        m_Time = m_CountList[0];
        m_PayNum = ManualLogic.Instance.m_DicManulConf[1].BuyManualPointsPayNum;
        m_MoneyTxt.text = (m_Time * m_PayNum).ToString();
        int moneyType = ManualLogic.Instance.GetMoneyType(ManualLogic.Instance.m_DicManulConf[1].BuyManualPointsPayType);
        m_MoneyType.InitItem(moneyType);
        m_Toggles[0].isOn = true;
        m_Toggles[1].isOn = false;
        if (m_CountList != null && m_CountList.Count != 0)
        {
            m_PointCount[0].text = m_CountList[0] + SystemTips.GetTipsContent("All_One");
            m_PointCount[1].text = m_CountList[1] + SystemTips.GetTipsContent("All_One");
        }
        m_MyMoneyCount[0].text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(CurrencyType.CT_COIN).ToString(); ;
        m_MyMoneyCount[1].text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(CurrencyType.CT_DIAMOND).ToString(); ;
        // Three balances are filled, so m_MyMoneyCount needs at least three Text entries.
        m_MyMoneyCount[2].text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(CurrencyType.CT_QUESTPOINT).ToString(); ;
        gameObject.SetActive(true);
    }

    public void OnClickToggle(int index)
    {
        m_BuyNum.text = string.Empty;
        m_ToggleIndex = index;
        m_Time = m_CountList[index];
        m_MoneyTxt.text = (m_Time * m_PayNum).ToString();
    }

    private void GetCountListValue()
    {
        // Same comma-separated integer format as the experience presets, read from
        // BuyPointsTipNums; int.Parse throws on any bad entry.
        string[] countstr = ManualLogic.Instance.m_DicManulConf[1].BuyPointsTipNums.Split(',');
        if (countstr!=null)
        {
            for (int i = 0; i < countstr.Length; i++)
            {
                m_CountList.Add(int.Parse(countstr[i]));
            }
        }
    }

    public void OnClickBuy()
    {
        BuyManualPointsReq req = new BuyManualPointsReq();
        req.num = m_Time;
        ClientNet.SendMessage(req);
        // Blocks input until CMD_BUY_MANUAL_POINTS_RSP arrives, then clears the input and hides
        // the box.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_BUY_MANUAL_POINTS_RSP);
        OnClickCancel();
    }

    public void OnClickCancel()
    {
        m_BuyNum.text = string.Empty;
        gameObject.SetActive(false);
    }
}
