/*
 * Progress button for the room's next party milestone. While enabled, RefreshState polls once a
 * second. It picks the fireworks or barbecue-convention stage from the flow chart type and fills a
 * bar with current over target. A negative target or a later flow stage hides the content.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyMyActivityBtn : MonoBehaviour
{
    [SerializeField]
    private Image m_ProgressIcon;

    [SerializeField]
    private Text m_ProgressText;

    [SerializeField]
    private Sprite[] m_Sprites;

    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private PartyFlowChartView m_FlowChartView;

    private TweenScale m_TweenScale;

    private int m_TotalValue;

    private float m_Percent;

    /// <summary>
    /// State 0 means hidden, 1 means fireworks progress and 2 means convention progress.
    /// </summary>
    private int m_State;

    public int CurState
    {
        // Acts only when the state changes. It swaps the icon (state 1 uses sprite 0, state 2 uses
        // sprite 1) and makes sure the content is shown, so the sprite is not reassigned on every
        // tick.
        set {
            if (m_State != value)
            {
                m_State = value;
                if (m_State == 1)
                {
                    m_Icon.sprite = m_Sprites[0];
                }
                else if (m_State == 2)
                {
                    m_Icon.sprite = m_Sprites[1];
                }
                if(!m_Content.activeSelf)
                {
                    m_Content.SetActive(true);
                }
            }
        }
    }
    public void RefreshState()
    {
        if(PartyLogic.partyLogic.NextFireworksOpen< 0 || PartyLogic.partyLogic.BarbecueConventionNextOpen < 0)
        {
            // Sets the field directly, not CurState, so the next valid state still counts as a
            // change and reshows the content.
            m_State = 0;
            if(m_Content.activeSelf)
            {
                m_Content.SetActive(false);
            }
            return;
        }
        
        // Relies on enum order: stages up to Fireworlk count toward fireworks, later ones up to
        // BBQ toward the convention, and anything after hides the button.
        if (m_FlowChartView.FlowChartType <= PartyFlowChartType.Fireworlk)
        {
            CurState = 1;
        }
        else if (m_FlowChartView.FlowChartType <= PartyFlowChartType.BBQ)
        {
            CurState = 2;
        }
        else if(m_Content.activeSelf)
        {
            m_State = 0;
            m_Content.SetActive(false);
        }

        // Progress is computed only while the content is actually visible.
        if (m_Content.activeInHierarchy)
        {
            int currentValue = 0;
            int totalValue = 1;
            if (m_State == 1)
            {
                // The current value is capped at the target. For example, activity 150 with a
                // target of 100 shows 100/100 with a full bar.
                currentValue = Mathf.Min(PartyLogic.partyLogic.RoomActivityValue, PartyLogic.partyLogic.NextFireworksOpen);            
                totalValue = PartyLogic.partyLogic.NextFireworksOpen;
            }
            else if (m_State == 2)
            {
                currentValue = Mathf.Min(PartyLogic.partyLogic.TotalCurrencyCost, PartyLogic.partyLogic.BarbecueConventionNextOpen);
                totalValue = PartyLogic.partyLogic.BarbecueConventionNextOpen;
            }

            // A zero target is caught here and never used as a divisor; a zero current value gives
            // an empty bar.
            if (currentValue == 0 || totalValue == 0)
            {
                m_Percent = 0f;
            }
            else
            {
                m_Percent = currentValue / (float)totalValue;
            }
            m_ProgressIcon.fillAmount = m_Percent;
            m_ProgressText.text = currentValue + "/" + totalValue;
        }
    }

    private void OnEnable()
    {
        // Starts at once and repeats every second. OnDisable cancels it, so each enable starts a
        // single repeat.
        this.InvokeRepeating("RefreshState", 0f, 1f);
    }
    private void OnDisable()
    {
        this.CancelInvoke("RefreshState");
    }
}
