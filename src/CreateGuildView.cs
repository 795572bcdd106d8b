/*
 * Guild creation dialog. ShowView resets the badge choice to the first button and clears the name,
 * and badge clicks mark one badge as chosen. The create button validates the name before sending
 * PlayerCreateDanceGroupReq. The create response is heard only while the dialog is enabled, and it
 * either closes the dialog on success or offers to buy the required item.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateGuildView : MonoBehaviour
{
    [SerializeField]
    private InputField m_GuildNameInput;
    [SerializeField]
    private Button[] m_BadgeBtns;
    [SerializeField]
    private GameObject[] m_BadgeSelectedImgs;   

    private int m_BadgeIndex;

    public void ShowView()
    {
        OnBadgeClick(0);
        m_GuildNameInput.text = string.Empty;
        SetViewVisible(true);
    }

    /// <summary>
    /// The chosen button is made non-interactable and only its selected image is shown.
    /// m_BadgeSelectedImgs must be at least as long as m_BadgeBtns.
    /// </summary>
    public void OnBadgeClick(int index)
    {
        m_BadgeIndex = index;
        for (int i = 0; i < m_BadgeBtns.Length; i++)
        {
            m_BadgeBtns[i].interactable = (i != index);
            m_BadgeSelectedImgs[i].gameObject.SetActive(i == index);
        }
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    public void OnCreateBtnClick()
    {
        // Length is checked before emptiness, so an 18-character name gets the limit tip and an
        // empty one gets the name-missing tip. Only names of 1 to 17 characters are sent.
        if (m_GuildNameInput.text.Length > 17)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_CharacterLimit"), string.Empty, null, false));
        }
        else if(!string.IsNullOrEmpty(m_GuildNameInput.text))
        {
            Protocols.PlayerCreateDanceGroupReq req = new Protocols.PlayerCreateDanceGroupReq();
            // Badge numbers are one-based: button index 0 sends badge 1.
            req.badge = (byte)(m_BadgeIndex + 1);
            req.name = m_GuildNameInput.text;
            ClientNet.SendMessage(req);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_CreatingGroupNameNull"), string.Empty, null, false));
        }
    }

    /// <summary>
    /// Any error other than the two handled here leaves the dialog open with no message.
    /// </summary>
    private void OnHandleCreateGuildRsp(Protocols.Error.ErrorID error)
    {
        if(error == Protocols.Error.ErrorID.DG_CreatingGroupNotEnoughItem)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_LackOfCertificate"), string.Empty, null, false), OnBuy);
        }
        else if(error == Protocols.Error.ErrorID.Succ)
        {
            SetViewVisible(false);
        }
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    private void OnBuy()
    {
        Protocols.MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(MyDanceGroupData.s_MyDanceGroupData.RequiredItemId);
        // Buying goes ahead only when the good exists and is not flagged IsNoSell. Otherwise the
        // item id is logged as an error and the dialog stays open.
        if (good != null && !good.IsNoSell)
        {
            ShoppingCartData.Instance.AddCartGood(good.Id);
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
        }
        else
        {
            GlobalFunc.LogError("mall have not the good:" + MyDanceGroupData.s_MyDanceGroupData.RequiredItemId);
        }
    }

    private void OnEnable()
    {
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp,OnHandleCreateGuildRsp);
    }
    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp, OnHandleCreateGuildRsp);
    }
}
