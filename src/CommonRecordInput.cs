/*
 * Forwards pointer down and up to the shared CommonRecord, so the object it is on acts as a
 * press-to-talk button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CommonRecordInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        CommonUI.Instance.CommonRecord.OnPointerDown(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        CommonUI.Instance.CommonRecord.OnPointerUp(data);
    }
}
