using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level toggles of the halo build view: toggle i stands for goods level i + 1; the one of the
/// chosen item's level is on.
/// </summary>
public class HalosLevelGroup : MonoBehaviour
{
    [SerializeField]
    private Toggle[] m_LevelToggles;

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        for (int i = 0; i < m_LevelToggles.Length; ++i)
            m_LevelToggles[i].isOn = false;
    }

    /// <summary>
    /// A null conf turns every level off.
    /// </summary>
    public void SetLevelToggle(ProduceItemConf conf)
    {
        for (int i = 0; i < m_LevelToggles.Length; ++i)
            m_LevelToggles[i].isOn = conf != null && conf.GoodsLevel == i + 1;
    }
}
