/*
 * Shows one quest item's name and progress as rich text, with the current count in red and the
 * total in black.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyBeachQuestItem : MonoBehaviour
{
    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private Text m_Quantity;

    /// <summary>
    /// Kept so that RefreshQuantity can redraw the total without being passed it again.
    /// </summary>
    private int m_TotalCount;

    private int m_Id;

    public int Id
    {
        get
        {
            return m_Id;
        }
    }

    public void Init(int curQuantity, int totalCount, string name,int id)
    {
        m_Id = id;
        m_TotalCount = totalCount;
        m_ItemName.text = name;
        // For 3 of 10 this gives "<color=red>3</color>/<color=black>10</color>".
        m_Quantity.text = "<color=red>" + curQuantity + "</color>" + "/" + "<color=black>" + totalCount + "</color>";
    }

    public void RefreshQuantity(int curQuantity)
    {
        m_Quantity.text = "<color=red>" + curQuantity+ "</color>"+ "/" +"<color=black>" + m_TotalCount + "</color>";
    }
}
