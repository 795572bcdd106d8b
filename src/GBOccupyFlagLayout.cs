/*
 * Shows as many occupation flags as Refresh is given, reusing one pool of flag objects. The
 * template m_FlagObj itself is the first pooled flag. Further clones are created under
 * m_FlagParent only when the count exceeds the pool. The pool never shrinks, and flags past the
 * count are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocols;

public class GBOccupyFlagLayout : MonoBehaviour
{
    [SerializeField]
    GameObject m_FlagObj;

    [SerializeField]
    Transform m_FlagParent;

    List<GameObject> m_FlagList = new List<GameObject>();

    void Start()
    {
        // The scene template counts as pool slot 0.
        m_FlagList.Add(m_FlagObj);
    }
    public void Refresh(int count)
    {
        for (int index = 0; index < count; index++)
        {
            GameObject go = null;
            if (index < m_FlagList.Count)
            {
                go = m_FlagList[index];
            }
            else
            {
                go = Instantiate(m_FlagObj);
                if (go != null)
                {
                    go.transform.SetParent(m_FlagParent);
                }
                RectTransform rt = go.GetComponent<RectTransform>();
                if (rt != null)
                {
                    GlobalFunc.InitialRectTransform(rt);
                }
                else
                {
                    GlobalFunc.LogError("GBOccupyFlagLayout.m_FlagObj has not RectTransform");
                }
                m_FlagList.Add(go);
            }
            go.SetActive(true);
        }
        // A count of 0 hides every flag, the template included.
        if (count < m_FlagList.Count)
        {
            for (int index = count; index < m_FlagList.Count; index++)
            {
                m_FlagList[index].SetActive(false);
            }
        }
    }
}
