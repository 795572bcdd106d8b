/*
 * Forwards a UI pointer click on this object to a method on the target, looked up by
 * m_FunctionName through Unity's SendMessage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject m_TargetGameObject;

    [SerializeField]
    private string m_FunctionName;

    public void OnPointerClick(PointerEventData eventData)
    {
        m_TargetGameObject.SendMessage(m_FunctionName);
    }
}
