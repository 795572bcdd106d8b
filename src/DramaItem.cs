using System.Collections.Generic;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One drama of the drama list: its name, its state (locked until the player has any of its
/// camps, completed once every camp has a record and no current stage) and the selected mark; a
/// click selects it.
/// </summary>
public class DramaItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private GameObject m_SelectedMark;
    [SerializeField]
    private GameObject m_LockMark;
    [SerializeField]
    private GameObject m_CompletedMark;

    private DramaEntry m_Entry;
    private DramaControl m_Control;

    public void IntiDramaItem(DramaEntry entry, DramaControl control, Transform parent)
    {
        m_Entry = entry;
        m_Control = control;
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        m_NameText.text = entry.Name;
        RefreshDramaStatus();
    }

    public void RefreshDramaStatus()
    {
        int owned = 0;
        int finished = 0;
        List<int> camps = DramaLogic.Instance.GetCampListByDramaId(m_Entry.Id);
        foreach (int campId in camps)
        {
            Protocols.CampData data = DramaLogic.Instance.GetCampStatusByCampId(campId);
            if (data == null)
                continue;
            owned++;
            if (data.CurrentStageId <= 0)
                finished++;
        }
        EDramaCompleteStatus status = owned == 0 ? EDramaCompleteStatus.Locked : (finished == camps.Count ? EDramaCompleteStatus.Completed : EDramaCompleteStatus.InProgress);
        m_LockMark.SetActive(status == EDramaCompleteStatus.Locked);
        m_CompletedMark.SetActive(status == EDramaCompleteStatus.Completed);
    }

    public void ChangeDramaItemStatus(bool selected)
    {
        m_SelectedMark.SetActive(selected);
    }

    public void OnSelectDrama(bool selectCamp)
    {
        m_Control.SelectDrama(m_Entry.Id, selectCamp);
    }
}
