/*
 * One selectable turn in the involved-players list. InitItem binds the entry, the turn and the
 * shared toggle group, and turns on the toggle for the current turn. Selecting a turn beyond the
 * entry's current one asks the view to show its empty state; any other turn sends a result query
 * and waits for the matching response. Update reports through IsShow whether the topmost UI hit at
 * the toggle graphic is an object named "Text".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IndianaTurnItem : MonoBehaviour, IScrollItem
{
	[SerializeField]
	public Toggle m_toggle;
	[SerializeField]
	private Text m_TurnTxt;
	[SerializeField]
	private LayoutElement m_LayoutElement;

	private int m_EntryId;
	private int m_Turn;
	private Vector3 m_ScreenPosition;
	private bool m_IsShow;

	private InvolvedPlayersView m_View;

    private List<RaycastResult> results = new List<RaycastResult>();

	public void InitItem(InvolvedPlayerTurnInfo info)
    {
        // The row stays inactive during setup so OnClickToggle's activeSelf check ignores the isOn
        // change below, and no query is sent.
        this.gameObject.SetActive(false);
		m_View = info.View;
		m_EntryId = info.Id;
        m_Turn = info.Turn;
		m_TurnTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TurnTxt, m_Turn.ToString());
        m_toggle.group = info.ToggleGroup;
        if (m_Turn == info.m_CurTurn)
        {
            m_toggle.isOn = true;
        }
        else
        {
            m_toggle.isOn = false;
        }
        this.gameObject.SetActive(true);
    }

    public void OnClickToggle(Toggle toggle)
    {
        if (toggle.isOn && this.gameObject.activeSelf)
        {
			Protocols.IndianaItem item = ActivityLogic.Instance.GetIndianaItemByEntryId(m_EntryId);
			if(item != null)
			{
                // A turn after item.turn has no result to query, so the empty state is shown with
                // both turn numbers.
                if (item.turn < m_Turn)
				{
					m_View.OnShowEmpty(m_Turn, item.turn);
				}
				else
				{
                    Protocols.PlayerIndianaResultQueryReq req = new Protocols.PlayerIndianaResultQueryReq();
                    req.entryId = m_EntryId;
                    req.turn = m_Turn;
                    ClientNet.SendMessage(req);
                    // Starts the shared network wait, keyed to the result-query response id.
                    CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_RSP);
				}
			}
        }
    }

    public bool IsShow
    {
        get{ return m_IsShow; }
    }

    void Update()
    {
        m_ScreenPosition = UIManager.GetUICamera().WorldToScreenPoint(m_toggle.graphic.transform.position);
        PointerEventData m_PointerEventData = new PointerEventData(EventSystem.current);
        m_PointerEventData.position = m_ScreenPosition;
        results.Clear();
        EventSystem.current.RaycastAll(m_PointerEventData, results);
        if (results.Count > 0)
        {
			// The match is made by object name, not by reference.
			if(results[0].gameObject.name == "Text")
			{
				m_IsShow = true;
				return;
			}
        }
		m_IsShow = false;
    }

	public void RefreshUI(object uiData)
	{
		if(uiData != null && uiData is InvolvedPlayerTurnInfo)
		{
			InvolvedPlayerTurnInfo info = uiData as InvolvedPlayerTurnInfo;
			InitItem(info);
		}
	}

	public float GetPreferredLength()
    {
        return m_LayoutElement.preferredHeight;
    }

	public void Release()
	{
		// Cleared before hiding so a reused row starts unselected.
		m_toggle.isOn = false;
		this.gameObject.SetActive(false);
	}
}
