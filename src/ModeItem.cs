/*
 * An entry in the mode drop-down: InitUI binds a mode and its DanceRoomFilter and shows the mode's
 * tip text, and a click passes that mode to OnSelectDanceMode.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class ModeItem : MonoBehaviour
{
    [SerializeField] Text m_TxtName;
    EDanceMode m_EDanceMode;
    DanceRoomFilter m_DanceRoomFilter;

    public void OnClick()
    {
        m_DanceRoomFilter.OnSelectDanceMode(m_EDanceMode);
    }

    public void InitUI(EDanceMode danceMode, DanceRoomFilter roomFilter)
    {        
        m_DanceRoomFilter = roomFilter;
        m_EDanceMode = danceMode;
        m_TxtName.text = SystemTips.GetTipsContent("DanceMode_" + danceMode.ToString());
        gameObject.SetActive(true);
    }
}
