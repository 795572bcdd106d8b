/*
 * Drives the red-envelope panel, which has a create view for hosts and a grab view for guests.
 * ShowView picks the mode: for a host it fills the envelope rows from WeddingRoomLogic and shows
 * the create view, and for anyone else it either sends a grab request or shows a tip and stays
 * hidden. The count field, the step and max buttons and the tab toggles share envelopeCount and
 * m_CurTab. OnClickBuyBtn asks for confirmation, and OnClickOk then sends those two values as a
 * create request, while a grab reply passed to GrabRedEnvelopeRsp switches to the grab view and
 * shows the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class RedEnvelopeControl : MonoBehaviour
{
    #region Editor properity
    [SerializeField]
    private GameObject m_CreateEnvelopeContent;

    [SerializeField]
    private GameObject m_GrabEnvelopeContent;

    [SerializeField]
    private RedEnvelopeElement[] m_Elems;

    [SerializeField]
    private Toggle[] m_Toggles;

    [SerializeField]
    private InputField m_CountInputField;

    [SerializeField]
    private Text m_MyMoneyText;

    [SerializeField]
    private CommonItemBase m_MoneyTypeImage;

    [SerializeField]
    private Text m_RedEnvelopeMoneyCountText;

    [SerializeField]
    private Text m_GrabContenText;

    [SerializeField]
    private Text m_GrabRewardTipText;
    #endregion

    #region fields
    /// <summary>
    /// Replaced in ShowView by the table from WeddingRoomLogic and read with keys from 1 upward,
    /// one key per element row.
    /// </summary>
    private Dictionary<int, StaticData.WeddingRedEnvelopeStaticData> m_RedEnvelopeInfos = new Dictionary<int, StaticData.WeddingRedEnvelopeStaticData>();

    private int envelopeCount = 0;

    /// <summary>
    /// Index of the selected toggle; OnClickOk sends it plus one as the envelope type.
    /// </summary>
    private int m_CurTab = 0;
    #endregion

    #region public
    /// <summary>
    /// Resets the count to 1, selects the first tab and leaves the panel hidden until ShowView is
    /// called.
    /// </summary>
    public void InitView()
    {
        envelopeCount = 1;
        m_CurTab = 0;
        m_Toggles[m_CurTab].isOn = true;
        m_CountInputField.text = envelopeCount.ToString();
        gameObject.SetActive(false);
    }

    private void InitEnvelopeCount()
    {
        envelopeCount = 1;
        m_CountInputField.text = "1";
        // A limit of two characters keeps typed counts at or below 99, the same cap used by the
        // increase and max buttons.
        m_CountInputField.characterLimit = 2;
    }

    public void ShowView(bool ishost)
    {
        InitEnvelopeCount();

        if (ishost)
        {
            // Once the wedding start window is open, hosts cannot create envelopes, so a tip is
            // shown and the panel stays hidden.
            if (UIManager.uimanager.IsUIShowing(EWndID.UI_WeddingStart))
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wedding_CantCreateEnvelopeAfterWeddingStarting")), null);
                this.gameObject.SetActive(false);
                return;
            }
            m_CreateEnvelopeContent.SetActive(true);
            m_GrabEnvelopeContent.SetActive(false);        
            m_RedEnvelopeInfos = WeddingRoomLogic.Instance.m_EnvelopeInfos;
            if (m_RedEnvelopeInfos != null)
            {
                // Row i shows the entry with key i + 1, so the keys must run from 1 to Count and
                // m_Elems must hold at least Count rows.
                for (int i = 0; i < m_RedEnvelopeInfos.Count; i++)
                {
                    m_Elems[i].InitUI(m_RedEnvelopeInfos[i+1]);
                }
            }
            m_MyMoneyText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        }
        else
        {
            // Guests never see the create view. If envelopes are left and the guest still has
            // grabs, a request goes out and the panel stays hidden until GrabRedEnvelopeRsp shows
            // it; otherwise a tip names the limit that stopped them.
            if (WeddingRoomLogic.Instance.m_leftEnvelope > 0)
            {
                if (WeddingRoomLogic.Instance.m_MyGrabNum > 0)
                {
                    WeddingGrabRedEnvelopeReq req = new Protocols.WeddingGrabRedEnvelopeReq();
                    ClientNet.SendMessage(req);
                    this.gameObject.SetActive(false);
                    return;
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wedding_NoTimesToGrabEnvelope")), null);
                    this.gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wedding_NoRedEnvelope")), null);
                this.gameObject.SetActive(false);
                return;
            }
        }
        // Only the host path gets this far; making the panel the last sibling draws it above the
        // other UI under the same parent.
        this.transform.SetAsLastSibling();
        this.gameObject.SetActive(true);
    }

    public void GrabRedEnvelopeRsp(Protocols.WeddingGrabRedEnvelopeRsp rsp)
    {
        // Fills the grab view from the reply: the currency icon, the message looked up as a tips
        // key, the amount, and a note that the reward is sent by mail.
        m_MoneyTypeImage.InitItem(rsp.currency_type, true);
        m_GrabContenText.text = SystemTips.GetTipsContent(rsp.message);
        m_GrabRewardTipText.text = SystemTips.GetTipsContent("WeddingRoom_RewardSendingByMail");
        m_RedEnvelopeMoneyCountText.text = rsp.count.ToString();
        m_MoneyTypeImage.SetViewVisible(true);
        m_GrabEnvelopeContent.SetActive(true);
        m_CreateEnvelopeContent.SetActive(false);
        gameObject.SetActive(true);

    }
    #endregion

    #region others
    /// <summary>
    /// 减少红包数量
    /// </summary>
    public void OnClickDecreaseBtn()
    {
        if (envelopeCount > 1)
        {
            envelopeCount--;
            m_CountInputField.text = envelopeCount.ToString();
        }
    }

    /// <summary>
    /// 增加红包数量
    /// </summary>
    public void OnClickIncreaseBtn()
    {
        if (envelopeCount < 99)
        {
            envelopeCount++;
            m_CountInputField.text = envelopeCount.ToString();
        }
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    public void OnClickBuyBtn()
    {
        if (m_CountInputField.text == string.Empty)
        {
            m_CountInputField.text = "1";
        }

        // Values outside 1 to 99 are written back clamped, so "-5" sets both the field and the
        // count to 1. The create request is sent only if the player confirms the dialog that
        // follows.
        int result = int.Parse(m_CountInputField.text);
        if (result >= 1 && result <= 99)
        {
            envelopeCount = result;
        }
        else if (result < 1)
        {
            m_CountInputField.text = "1";
            envelopeCount = 1;
        }
        else if (result > 99)
        {
            m_CountInputField.text = "99";
            envelopeCount = 99;
        }
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("WeddingRoom_DoYouWantToBuyRedEnvelope")), OnClickOk, null);
    }

    public void OnValueChange()
    {
        // Keeps the field from holding zero or nothing while the player types, then copies the
        // field into envelopeCount.
        if (m_CountInputField.text == "0" || m_CountInputField.text == string.Empty)
        {
            m_CountInputField.text = "1";
        }
        envelopeCount = int.Parse(m_CountInputField.text);
    }

    /// <summary>
    /// 选中红包类型
    /// </summary>
    /// <param name="toggle"></param>
    public void OnClickTab(Toggle toggle)
    {
        // Only the toggle being switched on has any effect: it becomes m_CurTab and every other
        // toggle is switched off, so exactly one tab stays selected.
        if (toggle.isOn)
        {
            for (int i = 0; i < m_Toggles.Length; i++)
            {
                if (toggle == m_Toggles[i])
                {
                    m_Toggles[i].isOn = true;
                    m_CurTab = i;
                }
                else
                {
                    m_Toggles[i].isOn = false;
                }
            }
        }
    }

    /// <summary>
    /// 最多发99个红包
    /// </summary>
    public void OnClickMaxBtn()
    {
        m_CountInputField.text = "99";
        envelopeCount = 99;
    }

    /// <summary>
    /// 点击隐藏模块
    /// </summary>
    public void OnClickHideView()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    void OnClickOk()
    {
        Protocols.WeddingCreateRedEnvelopeReq req = new WeddingCreateRedEnvelopeReq();
        // The cast applies to m_CurTab before the add, so tab 0 sends envelope type 1 and tab 2
        // sends type 3.
        req.envelopeType = (WedingEnvelopeType)m_CurTab + 1;
        req.count = envelopeCount;
        ClientNet.SendMessage(req);
        this.gameObject.SetActive(false);
    }

    #endregion
}
