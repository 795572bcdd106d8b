/*
 * Dropdown entry that holds an item id and shows the item name in its text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipSelectItem : MonoBehaviour
{
    public Text NameTxt
    {
        get
        {
            return m_NameTxt;
        }
        set
        {
            m_NameTxt = value;
        }
    }

    [SerializeField]Text m_NameTxt=null;

    public int id
    {
        get
        {
            return m_Id;
        }
        set
        {
            m_Id = value;
        }
    }

    int m_Id;

    public void SetText(string name)
    {
        m_NameTxt.text = name;
    }
}
