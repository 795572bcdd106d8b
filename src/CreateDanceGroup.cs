/*
 * Panel for founding a dance group. Its badge buttons store badge number 1, 2 or 3, and the create
 * button sends PlayerCreateDanceGroupReq with that badge and the typed name unless the name is
 * over 17 characters. While enabled, it listens for the create response. When the server reports
 * that the required item is missing, it asks whether to buy it, and on yes it closes the panel and
 * opens the quick shopping cart.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class CreateDanceGroup : MonoBehaviour
{
    [SerializeField]
    InputField m_DG_Name;

    /// <summary>
    /// Badge 1 until one of the badge buttons is pressed.
    /// </summary>
    int m_DG_Badge = 1;

    public void OnDGBadge_1()
    {
        m_DG_Badge = 1;
    }

    public void OnDGBadge_2()
    {
        m_DG_Badge = 2;
    }

    public void OnDGBadge_3()
    {
        m_DG_Badge = 3;
    }

    public void OnCloseCreateDG()
    {
        gameObject.SetActive(false);
    }
    public void OnClickCreateDG()
    {
        // Only the length is checked here: 17 characters are sent, while 18 show the limit tip and
        // send nothing.
        if (m_DG_Name.text.Length > 17)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_CharacterLimit"), string.Empty, null, false));
        }
        else
        {
            PlayerCreateDanceGroupReq danceReq = new PlayerCreateDanceGroupReq();
            danceReq.badge = (byte)m_DG_Badge;
            danceReq.name = m_DG_Name.text;

            ClientNet.SendMessage(danceReq);
        }
        
    }

    void    OnPlayerCreateDanceGroupRsp(Protocols.Error.ErrorID error)
    {
        // Other error codes, including success, leave the panel as it is.
        if (error == Protocols.Error.ErrorID.DG_CreatingGroupNotEnoughItem)
        {
            string tip = SystemTips.GetTipsContent("DG_LackOfCertificate");
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tip, string.Empty, null, false), OnBuy);
        }
    }

    private void OnBuy()
    {
        gameObject.SetActive(false);
        // Looks up the mall good for the item that group creation needs. If the mall has no such
        // good, only an error is logged.
        MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(MyDanceGroupData.s_MyDanceGroupData.RequiredItemId);
        if (good != null)
        {
            ShoppingCartData.Instance.AddCartGood(good.Id);
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
        }
        else
        {
            GlobalFunc.LogError("mall have not the good:" + MyDanceGroupData.s_MyDanceGroupData.RequiredItemId);
        }
    }

    void OnEnable()
    {
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp, OnPlayerCreateDanceGroupRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>(EventManager.EventName.L2U_DanceGroup_PlayerCreateDanceGroupRsp, OnPlayerCreateDanceGroupRsp);
    }
}

public class CreateDGTestData
{
    public int m_Rank;
    public string m_Name;
    public int m_BadgeId;
}
