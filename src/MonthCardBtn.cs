/*
 * Keeps the month card entry button in step with the combined status of both cards, and opens the
 * month card window when clicked. While enabled it listens for the small and big card state
 * notifications and redraws from the MonthCardData shared through ActivityLogic. RefreshIcon hides
 * both tips first and then runs the same redraw. A click opens the window only once both card
 * notifications have been stored.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MonthCardBtn : MonoBehaviour
{
    [SerializeField]
    private Image m_CardImg;
    [SerializeField]
    private Sprite[] m_CardSprites;

    [SerializeField]
    Text m_StateText;

    [SerializeField]
    GameObject m_Tip;

    [SerializeField]
    GameObject m_HaveGotTip;

    public void OnClickBtn()
    {
        MonthCardData curData = ActivityLogic.Instance.GetActivityData().MonthCardData;
        // IsInited needs both the small and the big notification; if either is missing, the window
        // stays closed and an error is logged.
        if (curData.IsInited)
        {
            UIManager.ShowUISync(EWndID.UI_MonthCard, null, EWndID.UI_World);
        }
        else
        {
            GlobalFunc.LogError("MonthCardData is not inited");
        }
    }

    protected void OnEnable()
    {
        // Both notifications share one handler because the icon shows the status derived from both
        // cards together.
        EventManager.AddL2UEventListener("L2U_PlayerActivityMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
        EventManager.AddL2UEventListener("L2U_PlyaerActivityBigMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
    }

    protected void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
        EventManager.RemoveL2UEventListener("L2U_PlyaerActivityBigMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
    }

    public void RefreshIcon()
    {
        m_Tip.SetActive(false);
        m_HaveGotTip.SetActive(false);
        OnHandlePlayerActivityMonthCardStateNtf();
    }

    private void OnHandlePlayerActivityMonthCardStateNtf()
    {
        MonthCardData curData = ActivityLogic.Instance.GetActivityData().MonthCardData;
        if (curData != null)
        {
            m_CardImg.gameObject.SetActive(true);
            // CardStatus is NOTCOMPLETED only when both cards are; until both are stored it is
            // UNOPENED, which also takes this branch and shows m_Tip.
            if (curData.CardStatus != ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED)
            {
                m_Tip.SetActive(curData.CardStatus == ACTIVITY_TARGET_STATUS_TYPE.CLAIMED ? false : true);
                m_HaveGotTip.SetActive(curData.CardStatus == ACTIVITY_TARGET_STATUS_TYPE.CLAIMED ? true : false);

                m_CardImg.sprite = m_CardSprites[0];
                m_StateText.gameObject.SetActive(false);
            }
            else
            {
                // This branch leaves m_HaveGotTip and the visibility of m_StateText as earlier
                // calls set them.
                m_CardImg.sprite = m_CardSprites[1];
                m_StateText.text = SystemTips.GetTipsContent("Activity_MonthCardNotOpen");
                m_Tip.SetActive(false);
            }
        }
    }
}
