using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One job of the appoint-job list; a click picks it in the box.
/// </summary>
public class JobButtonElem : MonoBehaviour
{
    public EDGJob m_DGJob;

    [SerializeField]
    private Text m_JobName;
    [SerializeField]
    private AppointJobBox m_Parent;

    public void SetDGJobButton(EDGJob job)
    {
        m_DGJob = job;
        m_JobName.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(job);
        gameObject.SetActive(true);
    }

    public void OnClickJob()
    {
        m_Parent.OnSelectJobButton(this);
    }
}
