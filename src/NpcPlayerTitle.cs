/*
 * Shows an NPC name and cycles through its info lines, advancing one line every changeInfotime
 * seconds and wrapping to the first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NpcPlayerTitle : MonoBehaviour
{
    [SerializeField]
    private Text m_NpcName;
    [SerializeField]
    private Text m_Info;

    List<string> m_InfoList = new List<string>();
    float m_ChangeInfoTime;
    float m_Times;
    int m_InfoIndex;

    public void InitNpcInfo(string name, List<string> info, float changeInfotime)
    {
        m_InfoList.Clear();
        if (info != null)
        {
            m_InfoList.AddRange(info);
        }
        m_InfoIndex = 0;
        m_Times = 0;

        m_NpcName.text = name;
        m_ChangeInfoTime = changeInfotime;

        if (m_InfoList.Count > 0)
        {
            m_Info.text = m_InfoList[0];
        }
    }

	void Update() {
        m_Times += Time.deltaTime;

        // Subtracting the interval keeps the overshoot. With an interval of 2 and three lines, the
        // lines go 0 → 1 → 2 → 0 every 2 s. With an empty list, the text never changes.
        if (m_Times.CompareTo(m_ChangeInfoTime) > 0)
        {
            m_Times -= m_ChangeInfoTime;
            m_InfoIndex++;
            if (m_InfoIndex > m_InfoList.Count - 1)
            {
                m_InfoIndex = 0;
            }
            if (m_InfoList.Count > 0)
            {
                m_Info.text = m_InfoList[m_InfoIndex];
            }
        }
    }
}
