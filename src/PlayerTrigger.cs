/*
 * Makes a player clickable. EnableTrigger adds a child trigger capsule once and stores a callback.
 * A pointer click then passes the player's attribute data to that callback. DisableTrigger clears
 * the callback and deactivates the capsule.
 */
using System;
using StaticData;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerTrigger : MonoBehaviour, IPointerClickHandler
{
    private GamePlayer m_OwnerPlayer;
    private Action<PlayerAttrData> m_TriggerAction;
    private GameObject m_RoleCollider;

    void Awake()
    {
        // The GamePlayer on the same object, whose attribute data each click reports.
        m_OwnerPlayer = gameObject.GetComponent<GamePlayer>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_TriggerAction != null)
        {
            m_TriggerAction(m_OwnerPlayer.PlayerAttr.AttrData);
        }
    }

    /// <summary>
    /// The capsule is built only on the first call and reused afterwards; later calls only replace
    /// the callback. Direction 1 is the Y axis, so the capsule is 2 units tall and centred at
    /// height 1, spanning local heights 0 to 2 with a 0.28 radius.
    /// </summary>
    public void EnableTrigger(Action<PlayerAttrData> triggerAction)
    {
        if (m_RoleCollider == null)
        {
            m_RoleCollider = new GameObject("Collider");
            m_RoleCollider.transform.SetParent(transform);
            m_RoleCollider.transform.localPosition = Vector3.zero;
            m_RoleCollider.transform.localRotation = Quaternion.identity;
            m_RoleCollider.transform.localScale = Vector3.one;
            //默认添加到同级第一
            m_RoleCollider.transform.SetAsFirstSibling();
            GlobalFunc.SetLayer(m_RoleCollider, EGameLayer.Player_SceneBody, false);
            var collider = m_RoleCollider.AddComponent<CapsuleCollider>();
            collider.isTrigger = true;
            collider.center = new Vector3(0.0f, 1.0f, 0.0f);
            collider.radius = 0.28f;
            collider.height = 2.0f;
            collider.direction = 1;
        }

        m_TriggerAction = triggerAction;
        m_RoleCollider.SetActive(true);
    }

    public void DisableTrigger()
    {
        if (m_TriggerAction != null)
        {
            m_TriggerAction = null;
        }

        if (m_RoleCollider != null)
        {
            m_RoleCollider.SetActive(false);
        }
    }
}
