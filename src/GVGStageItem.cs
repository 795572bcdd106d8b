/*
 * Clicking this stage item sends the server a request to open the info panel for its inspector-set
 * stage id, with opCode 1.
 */
using Protocols;
using UnityEngine;
using UnityEngine.EventSystems;

public class GVGStageItem : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
    [SerializeField]
    private int m_Id;

    public void OnPointerClick(PointerEventData eventData)
    {
        DanceGroupWarOpenStageInfoUIReq danceGroupWarOpenStageInfoUIReq = new DanceGroupWarOpenStageInfoUIReq();
        danceGroupWarOpenStageInfoUIReq.opCode = 1;
        danceGroupWarOpenStageInfoUIReq.stageId = m_Id;
        ClientNet.SendMessage(danceGroupWarOpenStageInfoUIReq);
    }
}
