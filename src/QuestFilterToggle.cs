using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A quest category tab: turning it on shows that category; its red point shows while the
/// category has finished quests to submit.
/// </summary>
public class QuestFilterToggle : MonoBehaviour
{
    public EQuestFIlterType m_QuestFilterType;

    [SerializeField]
    private QuestUIControl m_QuestUIControl;
    [SerializeField]
    private GameObject m_RedPoint;

    private void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(bool isOn)
    {
        if (isOn)
            m_QuestUIControl.OnHandleFilter(m_QuestFilterType);
    }

    public void RefreshStatus()
    {
        m_RedPoint.SetActive(QuestLogic.Instance.GetFinishedQuestCount(m_QuestFilterType) > 0);
    }
}
