/*
 * Purchase popup for manual experience. The player picks one of two preset counts read from
 * config, or types a positive count. The price is count times the unit price, and the manual level
 * reached after buying is previewed from the level thresholds. RefreshTimes must run first because
 * it loads the presets, prices and current experience that the other handlers read. Buying hands
 * the chosen count to a lazily created confirmation box, which sends the request.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System.Collections.Generic;
using System.Linq;
using StaticData;

public class ManualBuyExpBox : MonoBehaviour
{
    [SerializeField]
    private InputField m_BuyNum;
    [SerializeField]
    private Text m_MoneyTxt;
    [SerializeField]
    private CommonItemBase m_MoneyType;
    [SerializeField]
    private Text m_LevelTxt;
    [SerializeField]
    private Text m_NextLevel;
    [SerializeField]
    private GameObject m_BuyTipsPreb;
    [SerializeField]
    private Toggle[] m_Toggles;
    [SerializeField]
    private Text[] m_PointCount;
    [SerializeField]
    private Text[] m_MyMoneyCount;
    [SerializeField]
    private Text m_CurExpTxt;
    [SerializeField]
    private GameObject m_Tips;

    private int m_PayNum;
    /// <summary>
    /// Experience gained per purchase unit; the preview adds m_Time times this value to m_TotalExp.
    /// </summary>
    private int m_AddNum;
    private float m_TotalExp;
    private ManualBuyConfirmBox m_ManualBuyConfirmBox;
    private int m_ToggleIndex;

    /// <summary>
    /// Number of purchase units currently chosen, taken from the input field or a preset; the price
    /// is m_Time * m_PayNum.
    /// </summary>
    private int m_Time=1;

    private List<int> m_CountList = new List<int>();

    //业务道具点输入框的值改变
    public void OnValueChange()
    {
        // A positive typed number wins; empty, non-numeric or non-positive input falls back to the
        // selected preset.
        int num;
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
        ShowLevel();
    }

    private void GetCountListValue()
    {
        // Presets come from manual config id 1 as comma-separated integers, for example "10,50";
        // int.Parse throws on any non-numeric entry.
        string[] countstr = ManualLogic.Instance.m_DicManulConf[1].BuyExpTipNums.Split(',');
        if (countstr != null)
        {
            for (int i = 0; i < countstr.Length; i++)
            {
                m_CountList.Add(int.Parse(countstr[i]));
            }
        }
    }

    public ManualBuyConfirmBox ManualBuyConfirmBox
    {
        get
        {
            if (m_ManualBuyConfirmBox == null)
            {
                // Created once as a sibling of this box, reset to the parent's origin at unit
                // scale, and reused afterwards.
                GameObject game = GameObject.Instantiate(m_BuyTipsPreb.gameObject);
                game.transform.SetParent(transform.parent);
                game.transform.localPosition = Vector3.zero;
                game.transform.localScale = Vector3.one;
                RectTransform rt = game.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                m_ManualBuyConfirmBox = game.GetComponent<ManualBuyConfirmBox>();
            }
            return m_ManualBuyConfirmBox;
        }
    }

    public void OnClickToggle(int index)
    {
        m_BuyNum.text = string.Empty;
        m_ToggleIndex = index;
        // Selecting a preset clears the typed value so the preset count applies; for example,
        // preset 10 at unit price 20 shows 200.
        m_Time = m_CountList[index];
        m_MoneyTxt.text = (m_Time * m_PayNum).ToString();
        ShowLevel();
    }

    public void RefreshTimes(float totalexp)
    {
        StaticData.ManulConf manulconf = ManualLogic.Instance.m_DicManulConf[1];
        GetCountListValue();
        m_TotalExp = totalexp;
        m_Time = m_CountList[0];
        m_CurExpTxt.text = "X" + manulconf.BuyManualExpNum;
        m_PayNum = manulconf.BuyManualExpPayNum;
        m_AddNum = manulconf.BuyManualExpNum;
        m_MoneyTxt.text = (m_Time * m_PayNum).ToString();
        int moneyType = ManualLogic.Instance.GetMoneyType(manulconf.BuyManualExpPayType);
        m_MoneyType.InitItem(moneyType);
        // Resets the toggles to the first preset. OnClickToggle(0) then clears any leftover input,
        // and both preset labels require at least two parsed entries.
        m_Toggles[0].isOn = true;
        m_Toggles[1].isOn = false;
        OnClickToggle(0);
        if (m_CountList != null && m_CountList.Count!=0)
        {
            m_PointCount[0].text = m_CountList[0] + SystemTips.GetTipsContent("All_One");
            m_PointCount[1].text = m_CountList[1] + SystemTips.GetTipsContent("All_One");
        }
        m_MyMoneyCount[0].text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(CurrencyType.CT_COIN).ToString(); ;
        m_MyMoneyCount[1].text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(CurrencyType.CT_DIAMOND).ToString();
        ShowLevel();
        gameObject.SetActive(true);
    }

    public void OnClickBuy()
    {
        // Passing m_Time as both addNum and time puts the confirm box in experience mode for a
        // positive count, with the request num equal to m_Time.
        ManualBuyConfirmBox.RefreshTimes(ManualLogic.Instance.m_DicManulConf[1].BuyManualExpPayType, m_Time * m_PayNum, m_Time,m_Time);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the level reached by the projected total m_Time * m_AddNum + m_TotalExp. Keys must be
    /// consecutive integers because Key+1 and Key-1 are looked up, and each match overwrites the
    /// text. With thresholds 1:0, 2:100 and 3:300, a total of 150 shows 2; a total of 400 shows 3
    /// and turns on m_Tips because it passes the last threshold.
    /// </summary>
    private void ShowLevel()
    {
        m_LevelTxt.text = ManualLogic.Instance.m_ManualLevel.ToString();
        float totalexp = m_Time * m_AddNum + m_TotalExp;
        foreach (var item in ManualLogic.Instance.m_DicManualLevelConf)
        {
            if (item.Key != ManualLogic.Instance.m_DicManualLevelConf.Last().Key)
            {
                if (item.Value.TotalExp < totalexp)
                {
                    if (ManualLogic.Instance.m_DicManualLevelConf[item.Key + 1].TotalExp > totalexp)
                    {
                        m_NextLevel.text = ManualLogic.Instance.m_DicManualLevelConf[item.Key].ManualLevel.ToString();
                    }
                    else
                    {
                        m_NextLevel.text = ManualLogic.Instance.m_DicManualLevelConf[item.Key + 1].ManualLevel.ToString();
                    }
                }
                m_Tips.SetActive(false);
            }
            else
            {
                // On the last key, a total at or below its threshold but above the previous one
                // shows the previous level; a total above it shows the top level together with the
                // tip.
                if (item.Value.TotalExp >= totalexp && ManualLogic.Instance.m_DicManualLevelConf[item.Key - 1].TotalExp < totalexp)
                {
                    m_NextLevel.text = ManualLogic.Instance.m_DicManualLevelConf[item.Key - 1].ManualLevel.ToString();
                }
                else
                {
                    if (item.Value.TotalExp < totalexp)
                    {
                        m_NextLevel.text = ManualLogic.Instance.m_DicManualLevelConf[item.Key].ManualLevel.ToString();
                        m_Tips.SetActive(true);
                    }
                }
            }
        }
    }

    public void OnClickCancel()
    {
        m_BuyNum.text = string.Empty;
        gameObject.SetActive(false);
    }
}
