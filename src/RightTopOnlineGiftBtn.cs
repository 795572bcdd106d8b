using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online gift button of the world's top right: the countdown to the next gift, or a red point
/// when a gift can be received; hidden once every gift is taken.
/// </summary>
public class RightTopOnlineGiftBtn : MonoBehaviour
{
    [SerializeField]
    private Text m_CountdownText;
    [SerializeField]
    private GameObject m_RedPoint;

    public void ResetOnlineGiftBtnStatus()
    {
        TotalOnlineGiftData data = ActivityLogic.Instance.GetActivityData().TotalOnlineGiftData;
        if (data.IsAllFinish())
        {
            gameObject.SetActive(false);
            return;
        }
        bool canReceive = data.CanReceive();
        m_RedPoint.SetActive(canReceive);
        m_CountdownText.gameObject.SetActive(!canReceive);
    }

    private void Update()
    {
        if (m_CountdownText.gameObject.activeSelf)
        {
            TotalOnlineGiftData data = ActivityLogic.Instance.GetActivityData().TotalOnlineGiftData;
            m_CountdownText.text = GlobalFunc.GetCountDownTime(Mathf.CeilToInt(data.CurTotalOnlineGiftSeconds));
        }
    }
}
