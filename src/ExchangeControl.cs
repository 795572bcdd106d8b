/*
 * Window where the player enters a gift code and sends it to the server. While it is shown, it
 * attaches the shared item detail view to itself and bans the Exchange type of greeting tips;
 * AlreadyHide frees both. OnClickExchange checks the input's length, then sends a reward request
 * and waits on the reply id.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class ExchangeControl : UIWindow
{
    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private InputField ExchangeNum;

    protected override void OnDoAwake()
    {
        // The input field starts empty when the window wakes.
        ExchangeNum.text = string.Empty;
    }

    protected override void ReadyToShow(object uiData)
    {
        m_Content.SetActive(true);
        CommonUI.Instance.ItemDetailView.AttachTo(this.transform, false);
        CommonUI.Instance.LoveTipsControl.AddBan(EGreetingBanType.Exchange);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.LoveTipsControl.RemoveBan(EGreetingBanType.Exchange);
    }


    public void OnCloseBtn()
    {
        m_Content.SetActive(false);
        UIManager.HideUI(EWndID.UI_Exchange);
    }

    public void OnClickExchange()
    {
        string text = string.Empty;
        if (ExchangeNum.text != string.Empty)
        {
            // Only codes of exactly 10 characters are sent. For any other length the tip reports
            // the length, or, when the text is not all digits, the tip for that case replaces it.
            if (ExchangeNum.text.Length != 10)
            {
                text = SystemTips.GetTipsContent("Gift_CodeLengthIsInval");
                if (!GlobalFunc.IsNumStr(ExchangeNum.text))
                {
                    text = SystemTips.GetTipsContent("Gift_CodeFuncError");
                }
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(text, string.Empty, null, false), null, false);
            }
            else
            {
                Protocols.PlayerGiftRewardReq code = new Protocols.PlayerGiftRewardReq();
                code.giftCode = ExchangeNum.text;
                ClientNet.SendMessage(code);
                // Puts up the network wait until the gift reward reply id arrives.
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_GIFT_REWARD_RSP);
            }
        }

        // The field is cleared in every case, including an empty input or a rejected code.
        ExchangeNum.text = string.Empty;
    }
}
