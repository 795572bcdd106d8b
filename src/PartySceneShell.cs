/*
 * A pickup that reacts only to its first trigger contact after Init, even from a non-player
 * collider. It sends PlayerPickItemReq with its entity id when that collider's rigidbody is the
 * main player's.
 */
using Protocols;
using UnityEngine;

/// <summary>
/// 拉燷场景剑包陪E
/// </summary>
public class PartySceneShell : PartySceneItem
{
    private float m_TriggerTime;

    private bool m_HasTrigger;

    protected override void DoInit()
    {
        m_HasTrigger = false;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (m_HasTrigger)
        {
            return;
        }
        m_HasTrigger = true;
        if (collider.rigidbody == GamePlayer.MainPlayer.rigidbody)
        {
            PlayerPickItemReq msg = new PlayerPickItemReq();
            msg.entityId = EntityId;
            ClientNet.SendMessage(msg);
        }
    }
}
