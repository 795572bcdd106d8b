/*
 * A drop-down of text choices. Setting Data relabels the buttons, hides the extra ones and clamps
 * the current index again, and setting CurIdx writes the chosen text. Awake wires each button to
 * its own index, so button order is data order. The unfolded state is just the active flag of the
 * list root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drop-down of text choices: the current choice in m_CurText; clicking it unfolds the list of
/// select buttons, and a button picks its index and folds the list.
/// </summary>
public class CustomComboBox : MonoBehaviour
{
    public Text m_CurText;
    public Button[] m_SelectBtns;

    [SerializeField]
    private GameObject m_ListRoot;

    public Action<int> OnClickChannelAction;
    public Action OnClickCurTextAction;

    private List<string> m_Data = new List<string>();
    private int m_CurIdx;

    public List<string> Data
    {
        get { return m_Data; }
        set
        {
            // Null is taken as an empty list.
            m_Data = value ?? new List<string>();
            for (int i = 0; i < m_SelectBtns.Length; ++i)
            {
                bool show = i < m_Data.Count;
                m_SelectBtns[i].gameObject.SetActive(show);
                if (show)
                    m_SelectBtns[i].GetComponentInChildren<Text>().text = m_Data[i];
            }
            // Example: with index 4 and new data of 3 items, the index becomes 2. With empty data
            // it becomes 0 and the text is cleared.
            CurIdx = Mathf.Clamp(m_CurIdx, 0, Mathf.Max(0, m_Data.Count - 1));
        }
    }

    public int CurIdx
    {
        get { return m_CurIdx; }
        set
        {
            m_CurIdx = value;
            m_CurText.text = value < m_Data.Count ? m_Data[value] : string.Empty;
        }
    }

    public bool IsUnfloded
    {
        get { return m_ListRoot.activeSelf; }
        set { m_ListRoot.SetActive(value); }
    }

    private void Awake()
    {
        for (int i = 0; i < m_SelectBtns.Length; ++i)
        {
            // Copied into a local so each listener keeps its own index instead of the loop's last
            // value.
            int index = i;
            m_SelectBtns[i].onClick.AddListener(() => OnClickSelect(index));
        }
    }

    public void OnClickCurText()
    {
        IsUnfloded = !IsUnfloded;
        if (OnClickCurTextAction != null)
            OnClickCurTextAction();
    }

    private void OnClickSelect(int index)
    {
        CurIdx = index;
        // The list is folded before the callback runs, so a callback that reads IsUnfloded sees it
        // closed.
        IsUnfloded = false;
        if (OnClickChannelAction != null)
            OnClickChannelAction(index);
    }
}
