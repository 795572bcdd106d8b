using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small VIP icon that shows the VIP or non-VIP state, warns once about expiry, and opens the VIP
/// panel when clicked.
/// </summary>
public class VipEntry : MonoBehaviour,IStaticAttachedCommonUI
{
    [SerializeField]
    RectTransform m_Vip;
    [SerializeField]
    RectTransform m_NoVip;
    [SerializeField]
    Text m_VipDueDateText;
    [SerializeField]
    Image m_VipImg;
    [SerializeField]
    Image m_NoVipImg;

    /// <summary>
    /// Time of the last refresh; Update compares against it so the icon refresh runs about once per
    /// second instead of every frame.
    /// </summary>
    float m_CurTime = 0f;

    /// <summary>
    /// Each flag makes its expiry notice appear at most once for this component's lifetime; nothing
    /// shown here clears them.
    /// </summary>
    private bool m_HasOutDateTip = false;
    private bool m_HasShortDateTip = false;
    private bool m_HasLongDateTip = false;
    private void Start()
    {
        // The entry survives scene loads and stays hidden until ShowUI turns it on.
        DontDestroyOnLoad(this);

        gameObject.SetActive(false);
    }
    void Update()
    {
        // Throttle example: with m_CurTime at 0, a frame at 1.2 seconds refreshes and stores 1.2,
        // so the next refresh waits until after 2.2 seconds.
        if(Time.time - m_CurTime>1)
        {
            m_CurTime = Time.time;
            RefreshIcon();
            if (m_VipImg.gameObject.activeSelf)
            {
                // Passes true when the Vip system switch is off, so each visible image's material
                // follows the switch state on every refresh.
                GlobalFunc.SetImgMaterial(m_VipImg, !SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip));
            }
            if(m_NoVipImg.gameObject.activeSelf)
            {
                GlobalFunc.SetImgMaterial(m_NoVipImg,!SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip));
            }
        }
    }

    /// <summary>
    /// 打开对应的UI面板
    /// </summary>
    public void OnClick(BaseEventData data)
    {
        // When the switch is off, the click only shows the not-available tip.
        if (!SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }

        //在主城才能进入
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            // Outside the WORLD location the click does nothing.
            CommonUI.Instance.VipControl.ShowUI(parentTran: transform.parent, top: false);
        }
    }


    private void RefreshIcon()
    {
        PlayerAttrData mainPlayerAttr = GamePlayer.MainPlayer.PlayerAttr.AttrData;

        if (mainPlayerAttr.IsVip)
        {
            m_Vip.gameObject.SetActive(true);
            m_NoVip.gameObject.SetActive(false);
            m_VipDueDateText.gameObject.SetActive(false);

            // Remaining VIP time is measured against server time rather than the local clock.
            TimeSpan tempSpan = mainPlayerAttr.VipDueDate - ServerTime.Instance.CurServerTime;

            // A zero or negative span skips both warnings, leaving the due-date text hidden by the
            // line above.
            if (tempSpan.Ticks > 0)
            {
                // Days counts whole days only. For example, 2 days 23 hours gives 2 and uses the
                // soon-due branch, while 5 hours gives 0 and uses the less-than-one-day branch.
                if (tempSpan.Days < 1)
                {
                    m_VipDueDateText.text = SystemTips.GetTipsContent("Vip_LessThanOneDay");
                    m_VipDueDateText.gameObject.SetActive(true);
                    if (!m_HasShortDateTip)
                    {
                        m_HasShortDateTip = true;
                        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Vip_LessThanOneDayDesc"));
                        ShowMsgBox(SystemTips.GetTipsContent("Vip_LessThanOneDayDesc"));
                    }
                }
                else if (tempSpan.Days < 3)
                {
                    m_VipDueDateText.text = SystemTips.GetTipsContent("Vip_SoonDue");
                    m_VipDueDateText.gameObject.SetActive(true);
                    if (!m_HasLongDateTip)
                    {
                        m_HasLongDateTip = true;
                        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Vip_SoonDueDesc"));
                        ShowMsgBox(SystemTips.GetTipsContent("Vip_SoonDueDesc"));
                    }
                }
                else
                {
                    m_VipDueDateText.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            m_Vip.gameObject.SetActive(false);
            m_NoVip.gameObject.SetActive(true);
            m_VipDueDateText.text = SystemTips.GetTipsContent("Vip_UnOpen");
            m_VipDueDateText.gameObject.SetActive(true);

            // The expired dialog appears only when the player is not VIP and VipLogic reports
            // OverDue. Its OK callback calls OnClick(null), which checks the switch and location
            // again before opening the panel.
            if (!m_HasOutDateTip && VipLogic.Instance.VipDueTimeState == Protocols.EVipDueTimeState.OverDue)
            {
                m_HasOutDateTip = true;
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Vip_DueDesc"),
                    string.Empty, null, false),
                    new TipsBoxControl.CallBKNoData(delegate()
                    {
                        this.OnClick(null);
                    }),
                    false);
            }
        }
    }

    /// <summary>
    /// Queues a notification in the message box, stamped with the current server time and with no
    /// check or ignore actions.
    /// </summary>
    private void ShowMsgBox(string tip)
    {

        MsgBoxControl msgBoxComponent = CommonUI.Instance.MsgBox;
        MsgBoxItemModel item = new MsgBoxItemModel();

        item.IconType = EMsgBoxItemIconType.Default;
        item.MsgText = tip;
        item.MsgType = EMsgBoxItemMsgType.Notification;
        item.OnCheckAction = null;
        item.OnIgnoreAction = null;
        item.ReceivedTime = ServerTime.Instance.CurServerTime;
        msgBoxComponent.Push(item);
    }

    /// <summary>
    /// Reparents the entry and resets its local position and scale. It then sets anchoredPosition
    /// to a fixed (100, -70) offset from its anchors. When top is true, it is moved last so it
    /// draws above its siblings.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {

        transform.SetParent(parentTran);

        if (top)
        {
            transform.SetAsLastSibling();
        }

        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(100, -70);
    }

    /// <summary>
    /// Without a parent only the sibling order can change. Visibility always follows the Vip
    /// switch, so the entry stays hidden while the switch is off.
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {

        if (parentTran != null)
        {

            AttachTo(parentTran, top);
        }
        else
        {
            if (top)
            {
                transform.SetAsLastSibling();
            }
        }

        gameObject.SetActive(SystemOnOffData.IsOn(Protocols.SystemOnOffType.Vip));
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void Free()
    {
        // Moves the entry back under the CommonUI root before hiding it, so it no longer belongs
        // to the panel that held it.
        Transform commonUITranform = CommonUI.Instance.GetTransform();
        if (this.transform.parent != commonUITranform)
        {
            this.transform.SetParent(commonUITranform);
        }
        this.gameObject.SetActive(false);
    }
}
