using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renames a cloth: shows the old nickname, takes the new one and hands it to the detail view,
/// which sends it; an empty or unchanged name just closes the box.
/// </summary>
public class ChangeClothNickName : MonoBehaviour
{
    [SerializeField]
    private Text m_OldName;
    [SerializeField]
    private InputField m_NewName;

    private ClothDetailView m_Parent;
    private string m_OldNickName;

    public void ShowView(ClothDetailView parent, string oldNickName)
    {
        m_Parent = parent;
        m_OldNickName = oldNickName;
        m_OldName.text = oldNickName;
        m_NewName.text = string.Empty;
        gameObject.SetActive(true);
    }

    public void OnClickConfirm()
    {
        string nickName = m_NewName.text.Trim();
        if (nickName.Length > 0 && nickName != m_OldNickName)
            m_Parent.OnChangeNickName(nickName);
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
