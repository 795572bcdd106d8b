/*
 * Shows the guild red-envelope sending panel. ShowView fills the cost and count labels from the
 * group's envelope data, a toggle picks the envelope type, and confirming asks a yes/no question
 * before sending. The cost picked in OnClickConfirm is kept in a field that OnYesBtn reads later,
 * so the confirm step must run first. If the player's CurrencyM is below that cost, the panel
 * offers recharge instead of sending a create request.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Protocols;

public class SendEnvelopeView : MonoBehaviour
{
    [SerializeField]
    private List<Toggle> m_Toggles;

    [SerializeField]
    private InputField m_Input;

    [SerializeField]
    private Text m_AdvancedMb;

    [SerializeField]
    private Text m_AdvancedCount;

    [SerializeField]
    private Text m_NormalMb;

    [SerializeField]
    private Text m_NormalCount;

    [SerializeField]
    private Text m_SmallMb;

    [SerializeField]
    private Text m_SmallCount;

    EnvelopeType m_EnvelopeType;

    public void ShowView()
    {
        GuildFortuneEnvelopeData data=MyDanceGroupData.s_MyDanceGroupData.EnvelopeData;

        m_AdvancedMb.text=data.AdvancedMb.ToString();
        m_AdvancedCount.text="X"+data.AdvancedCount.ToString();

        m_NormalMb.text=data.NormalMb.ToString();
        m_NormalCount.text="X"+data.NormalCount.ToString();

        m_SmallMb.text=data.SmallMb.ToString();
        m_SmallCount.text="X"+data.SmallCount.ToString();

        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void OnClickEnvelope(Toggle toggle)
    {
        if(toggle.isOn)
        {
            // The toggle's position in m_Toggles is cast straight to EnvelopeType, so the list
            // order must match the enum's values; the toggle at index 0 gives the type whose value
            // is 0.
            m_EnvelopeType=(EnvelopeType)m_Toggles.IndexOf(toggle);
        }
    }

    int m_CurMbNeed;
    public void OnClickConfirm()
    {
        if(m_EnvelopeType == EnvelopeType.Advanced)
        {
            m_CurMbNeed=MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.AdvancedMb;
        }
        else if(m_EnvelopeType==EnvelopeType.Normal)
        {
            m_CurMbNeed=MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.NormalMb;
        }
        else
        {
            // Any type other than Advanced or Normal is charged the small-envelope cost.
            m_CurMbNeed=MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.SmallMb;
        }

        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Guild_ConfirmSendEnvelope",new string[]{"<color=#2CFBFD>"+m_CurMbNeed.ToString()+"</color>",SystemTips.GetTipsContent("Guild_"+m_EnvelopeType.ToString())}),string.Empty,null,false),OnYesBtn,null,false);
    }

    void OnYesBtn()
    {
        if(GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM<m_CurMbNeed)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"),string.Empty,null,false),OpenRechargeUI,null,false);
        }
        else
        {
            string strMessage=m_Input.text;
            // Trim(' ') removes only spaces, so a message made only of tabs is sent as typed.
            // Empty or space-only text falls back to the default wishes.
            if(string.IsNullOrEmpty(strMessage)||strMessage.Trim(' ').Length<=0)
            {
                strMessage=SystemTips.GetTipsContent("Guild_RedEnvelopeDefaultWishes");
            }
            DanceGroupCreateRedEnvelopeReq req=new DanceGroupCreateRedEnvelopeReq();
            req.envelopeType=m_EnvelopeType;
            req.message=strMessage;
            ClientNet.SendMessage(req);
            gameObject.SetActive(false);
        }
    }

    void OpenRechargeUI()
    {
        gameObject.SetActive(false);
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }


    void Start() {
        // The first toggle starts selected. Until OnClickEnvelope runs, m_EnvelopeType keeps its
        // default value.
        m_Toggles[0].isOn=true;
    }

}
