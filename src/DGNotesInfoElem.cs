using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the dance group's record list.
/// </summary>
public class DGNotesInfoElem : MonoBehaviour
{
    [SerializeField]
    private Text m_NoteText;

    public void InitDGNotesInfo(string info)
    {
        m_NoteText.text = info;
    }
}
