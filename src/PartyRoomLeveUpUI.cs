/*
 * Level-up popup. Show sets the level graphic and activates the object, and Update hides it once
 * it has been active for more than 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyRoomLeveUpUI : MonoBehaviour
{
    [SerializeField]
    private GBArtTextGroup m_LevelObj;

    [SerializeField]
    private Text m_AddExp;

    [SerializeField]
    private Text m_AddSocialExp;

    private bool m_IsShow = false;
    private float m_Time = 0;

    public void Show(int level)
    {
        // Resetting the timer means a second Show during display restarts the full 3 seconds.
        this.m_Time = 0;
        m_LevelObj.Init(level);
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // The timer advances only while the popup is active in the hierarchy.
            m_Time += Time.deltaTime;
            if (m_Time > 3)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
