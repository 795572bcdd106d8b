/*
 * Progress chart for a party's stages, refreshed once a second from Awake until the object is
 * destroyed. Refresh maps the current party state id and its countdown to a PartyFlowChartType.
 * That type's setter lets the chart only move forward and rebuilds the list of stage icons to
 * light. SetStageState then grays every other icon, picks a progress mode from the type, and fills
 * the bar and text from PartyLogic counters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PartyFlowChartView : MonoBehaviour
{
    [SerializeField]
    private Image[] m_StageIcons;
    [SerializeField]
    private Transform[] m_ProgressPos;
    [SerializeField]
    private Image m_Progress;
    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private Text m_ProgressText;

    private PartyFlowChartType m_Type;
    private int m_State;//saveOrOpen
    private float m_Percent;
    public int CurState
    {
        set
        {
            // The content is switched on only when the state changes; SetStageState resets the
            // state to 0 when it hides the content, so the next state shows it again.
            if (m_State != value)
            {
                m_State = value;
                if (m_Content.activeSelf != true)
                {
                    m_Content.SetActive(true);
                }
            }
        }
    }
    private List<int> m_LightIndexList = new List<int>();

    public PartyFlowChartType FlowChartType
    {
        get { return m_Type; }
        // A new value is kept only if it is numerically above the current type, or if the current
        // type is StarBeach and the new one is not None and below 4. For example, going from 2 to
        // 3 is kept, but going from 3 to 2 is dropped. The light list is then rebuilt from m_Type,
        // so a dropped value relights the same icons.
        set
        {
            if (m_Type != value)
            {
                if ((m_Type == PartyFlowChartType.StarBeach && value != PartyFlowChartType.None && (int)value < 4)
                    || (int)value > (int)m_Type)
                {
                    m_Type = value;
                }
                m_LightIndexList.Clear();

                // Menu and PickShell each light two icons by index; every other type lights the
                // single icon at its value minus one.
                if(m_Type == PartyFlowChartType.Menu)
                {
                    m_LightIndexList.Add(2);
                    m_LightIndexList.Add(1);
                }
                else if(m_Type == PartyFlowChartType.PickShell)
                {
                    m_LightIndexList.Add(3);
                    m_LightIndexList.Add(4);
                }
                else
                {
                    m_LightIndexList.Add((int)m_Type - 1);
                }
            }
        }
    }

    public void Refresh()
    {
        // Without party settings the chart is left untouched, including the icon materials.
        if (ServerSetting.PartySetting == null || ServerSetting.PartySetting.sandData == null)
        {
            return;
        }
        // For each of the three stages, one type is shown while its countdown is above zero and
        // another once it reaches zero. A state id matching none of the three stages leaves the
        // type as it was.
        if (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.FireworksStateId)
        {
            if (PartyLogic.partyLogic.FireworlCountDownTime > 0)
            {
                FlowChartType = PartyFlowChartType.Menu;
            }
            else
            {
                FlowChartType = PartyFlowChartType.Interactive;
            }
        }
        else if (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.BarbecueConventionStateId)
        {
            if (PartyLogic.partyLogic.BBQCountDownTime > 0)
            {
                FlowChartType = PartyFlowChartType.PickShell;
            }
            else
            {
                FlowChartType = PartyFlowChartType.Menu;
            }
        }
        else if (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.StarBeachStateId)
        {
            if (PartyLogic.partyLogic.StartBeatchCountDownTime > 0)
            {
                FlowChartType = PartyFlowChartType.StarBeach;
            }
            else
            {
                FlowChartType = PartyFlowChartType.PickShell;
            }
        }

        SetStageState();
    }

    private void SetStageState()
    {
        // Walks types from Interactive up to value 6, using value minus one as the icon index, so
        // m_StageIcons must cover all those indexes. Lit icons get no material; the rest get the
        // shared gray one.
        for (PartyFlowChartType type = PartyFlowChartType.Interactive; (int)type <= 6; type++)
        {
            int index = (int)type - 1;
            if (m_LightIndexList.Contains(index))
            {
                if (m_StageIcons[index].material != null)
                {
                    m_StageIcons[index].material = null;
                }
            }
            else
            {
                if (m_StageIcons[index].material != CommonUI.Instance.UIGrayMat)
                {
                    m_StageIcons[index].material = CommonUI.Instance.UIGrayMat;
                }
            }
        }

        // A negative threshold for either fireworks or barbecue hides the chart and resets m_State
        // to 0, so the CurState setter will show it again later.
        if (PartyLogic.partyLogic.NextFireworksOpen < 0 || PartyLogic.partyLogic.BarbecueConventionNextOpen < 0)
        {
            if (m_Content.activeSelf == true)
            {
                m_State = 0;
                m_Content.SetActive(false);
            }
            return;
        }

        // Types up to 2 track activity toward fireworks (state 1), and types up to 4 track
        // currency spent toward the barbecue (state 2). Higher types hide the chart.
        if ((int)FlowChartType <= 2)
        {
            CurState = 1;
        }
        else if ((int)FlowChartType <= 4)
        {
            CurState = 2;
        }
        else
        {
            if (m_Content.activeSelf == true)
            {
                m_State = 0;
                m_Content.SetActive(false);
            }
        }

        if (m_Content.activeInHierarchy)
        {
            int cur = 0;
            int total = 1;
            if (m_State == 1)//open
            {
                // The current value is capped at the threshold: activity 150 with threshold 100
                // shows 100/100 and a full bar.
                cur = Mathf.Min(PartyLogic.partyLogic.RoomActivityValue, PartyLogic.partyLogic.NextFireworksOpen);
                total = PartyLogic.partyLogic.NextFireworksOpen;
            }
            else if (m_State == 2)//save
            {
                cur = Mathf.Min(PartyLogic.partyLogic.TotalCurrencyCost, PartyLogic.partyLogic.BarbecueConventionNextOpen);
                total = PartyLogic.partyLogic.BarbecueConventionNextOpen;
            }
            // A zero on either side gives an empty bar instead of dividing by zero. With no mode
            // set, the text reads 0/1.
            if (cur == 0 || total == 0)
            {
                m_Percent = 0;
            }
            else
            {
                m_Percent = cur / (float)total;
            }
            m_Progress.fillAmount = m_Percent;
            m_ProgressText.text = cur + "/" + total;
        }
    }

    void Awake()
    {
        m_Type = PartyFlowChartType.None;
        InvokeRepeating("Refresh", 0, 1);
    }
    void OnDestroy()
    {
        CancelInvoke("Refresh");

    }
}
