/*
 * One button in the status popup. InitTemplate parents it under the layout, resets its transform
 * and hides it; RefreshData sets its status and label and shows it. A click passes that status to
 * GuestStatusControl.SelectStatus.
 */
using UnityEngine;
using Protocols;

public class GuestStatusItem : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text m_TxtStatus;

    private EWeddingScenePlayerStatus m_GuestStatus;
    private GuestStatusControl m_GuestStatusControl;

    public void InitTemplate(Transform pTrans, GuestStatusControl gsControl)
    {
        gameObject.SetActive(false);

        RectTransform recTran = this.GetComponent<RectTransform>();
        recTran.SetParent(pTrans);
        recTran.localPosition = Vector3.zero;
        recTran.localRotation = Quaternion.identity;
        recTran.localScale = Vector3.one;

        m_GuestStatusControl = gsControl;
    }

    public void RefreshData(EWeddingScenePlayerStatus status)
    {
        this.m_GuestStatus = status;
        // The label key is "Wedding_" followed by the enum name, so each status value needs a
        // matching tips entry.
        this.m_TxtStatus.text = SystemTips.GetTipsContent("Wedding_" + status.ToString());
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
