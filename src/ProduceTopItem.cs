using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A resource type tab of the build window; turning it on shows that type's goods.
/// </summary>
public class ProduceTopItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;

    private int m_ResType;
    private BuildUIControl m_Control;

    public void Init(int resType, BuildUIControl control)
    {
        m_ResType = resType;
        m_Control = control;
        m_NameText.text = SystemTips.GetTipsContent("Produce_ResType_" + resType);
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.RemoveListener(OnValueChanged);
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(bool isOn)
    {
        if (isOn)
            m_Control.OnClickToggle(m_ResType);
    }
}
