using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A goods tag of the halo view; turning it on shows the goods of that tag.
/// </summary>
public class ProduceTagItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;

    private int m_TagType;
    private TryOnHaloView m_View;

    public void Init(int tagType, TryOnHaloView view)
    {
        m_TagType = tagType;
        m_View = view;
        m_NameText.text = SystemTips.GetTipsContent("Produce_TagType_" + tagType);
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.RemoveListener(OnValueChanged);
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(bool isOn)
    {
        if (isOn)
            m_View.ChangeTag(m_TagType);
    }
}
