/*
 * One option in the status popup. It shows the localized name of its status, keyed "Party_" plus
 * the enum name. On click it hands that status to the PartyGuestStatusControl given in
 * InitTemplate, which sends the change and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class PartyGuestStatusItem : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtStatus;
    private EPartyScenePlayerStatus m_GuestStatus;
    private PartyGuestStatusControl m_GuestStatusControl;

    /// <summary>
    /// Starts hidden with a reset transform under the layout; RefreshData makes it visible.
    /// </summary>
    public void InitTemplate(Transform pTrans,PartyGuestStatusControl gsControl)
    {
        this.gameObject.SetActive(false);
        RectTransform rect = this.GetComponent<RectTransform>();
        rect.SetParent(pTrans);
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;

        m_GuestStatusControl = gsControl;
    }

    public void RefreshData(EPartyScenePlayerStatus status)
    {
        m_GuestStatus = status;
        m_TxtStatus.text = SystemTips.GetTipsContent("Party_"+status);
        this.gameObject.SetActive(true);
    }

    public void HideSelf()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickChangeStatus()
    {
        m_GuestStatusControl.SelectStatus(m_GuestStatus);
    }
}
