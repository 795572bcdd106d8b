using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a level opens: the level and one UpgradeStageElem per description; an element's go button
/// calls the action set by InitAction with its type.
/// </summary>
public class UpgradeStageBox : MonoBehaviour
{
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private UpgradeStageElem[] m_Elems;

    private Action<EUpgradeDescType> m_Action;

    public void InitAction(Action<EUpgradeDescType> action)
    {
        m_Action = action;
    }

    public void Refresh(string level, List<UpgradeLevelDescInfo> infos)
    {
        m_LevelText.text = level;
        for (int i = 0; i < m_Elems.Length; ++i)
        {
            bool show = i < infos.Count;
            m_Elems[i].SetVisible(show);
            if (show)
                m_Elems[i].Refresh(infos[i], m_Action);
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
