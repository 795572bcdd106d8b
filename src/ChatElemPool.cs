/*
 * Hands out chat line objects by line type. A hidden line from that type's stack is reused before
 * the prefab is cloned, and handed-out lines are tracked in a per-type list. Recovery reads the
 * type stored on the line's ChatElemBase, moves the line from the active list to the stack and
 * parks it under UnActiveRoot. Both paths read ChatElemBase, so the prefab must carry one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the chat line objects by line type: recovered lines are hidden under UnActiveRoot and
/// handed out again before a new one is cloned from the prefab.
/// </summary>
public class ChatElemPool
{
    /// <summary>
    /// Parent of every recovered line. CreateChatElemByType does not reparent a line it hands out,
    /// so the caller places it.
    /// </summary>
    public Transform UnActiveRoot;

    private Dictionary<EChatElemType, List<GameObject>> m_ActiveElems = new Dictionary<EChatElemType, List<GameObject>>();
    private Dictionary<EChatElemType, Stack<GameObject>> m_UnActiveElems = new Dictionary<EChatElemType, Stack<GameObject>>();

    public ChatElemBase CreateChatElemByType(EChatElemType type, GameObject prefab)
    {
        Stack<GameObject> unActives;
        GameObject go;
        // A type's stack is created only on recovery, so every request clones the prefab until a
        // line of that type has been recovered.
        if (m_UnActiveElems.TryGetValue(type, out unActives) && unActives.Count > 0)
        {
            go = unActives.Pop();
        }
        else
        {
            go = Object.Instantiate(prefab);
        }
        go.SetActive(true);
        GetActiveElemsByType(type).Add(go);
        ChatElemBase elem = go.GetComponent<ChatElemBase>();
        // The type is stamped on the line here, so RecoverChatItem can send it back to the right
        // stack without being told.
        elem.ChatElemType = type;
        return elem;
    }

    public List<GameObject> GetActiveElemsByType(EChatElemType type)
    {
        List<GameObject> actives;
        if (!m_ActiveElems.TryGetValue(type, out actives))
        {
            actives = new List<GameObject>();
            m_ActiveElems.Add(type, actives);
        }
        return actives;
    }

    public void RecoverChatItem(ChatInfo info, GameObject go)
    {
        // The chat info is not read; this overload forwards to the one that takes only the object.
        RecoverChatItem(go);
    }

    public void RecoverChatItem(GameObject go)
    {
        EChatElemType type = go.GetComponent<ChatElemBase>().ChatElemType;
        GetActiveElemsByType(type).Remove(go);
        Stack<GameObject> unActives;
        if (!m_UnActiveElems.TryGetValue(type, out unActives))
        {
            unActives = new Stack<GameObject>();
            m_UnActiveElems.Add(type, unActives);
        }
        go.transform.SetParent(UnActiveRoot);
        go.SetActive(false);
        unActives.Push(go);
    }

    public void ClearAllItems()
    {
        // Each list is emptied from its end, since RecoverChatItem removes the line from that same
        // list. The loop ends once every active line is parked.
        foreach (List<GameObject> actives in new List<List<GameObject>>(m_ActiveElems.Values))
        {
            while (actives.Count > 0)
                RecoverChatItem(actives[actives.Count - 1]);
        }
    }
}
