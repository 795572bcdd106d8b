/*
 * Fills the game-line panel from WorldLogic's line list and reuses row objects through a pool.
 * PrepareShowLineList hides and pools every shown row, then takes rows from the pool,
 * instantiating only when the pool is empty. Each row is refreshed and checked for selection
 * before the panel opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class LinesCtrl : MonoBehaviour {

    [SerializeField]
    private Transform m_LineItemParent;

    [SerializeField]
    private GameObject m_PreLineItem;

    private List<LineItem> m_LineList = new List<LineItem>();

    private List<LineItem> m_LinePool = new List<LineItem>();

    public void PrepareShowLineList() {
        List<Protocols.GameLineInfo> lineList = WorldLogic.worldLogic.GameLineList;
        // Hides every shown row and moves it to the pool before the list is rebuilt.
        while (m_LineList.Count > 0) {
            LineItem item = m_LineList[0];
            m_LineList.RemoveAt(0);
            item.HideSelf();
            m_LinePool.Add(item);
        }

        for (int i = 0; i < lineList.Count; i++) {
            Protocols.GameLineInfo lineInfo = lineList[i];
            LineItem item = null;
            if (m_LinePool.Count > 0) {
                item = m_LinePool[0];
                m_LinePool.RemoveAt(0);
            } else {
                item = Instantiate(m_PreLineItem).GetComponent<LineItem>();
                item.InitTemplate(m_LineItemParent, this);
            }
            item.RefreshData(lineInfo);
            m_LineList.Add(item);
            item.JudgeSelect();
        }
        gameObject.SetActive(true);
    }

    public void OnCloseLines() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks the server to switch only when a different line is picked, and waits for the switch
    /// reply; the panel closes in both cases.
    /// </summary>
    public void SlelectLine(int lineId) {
        
        if(lineId != GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId) {
            Protocols.PlayerSwitchLineReq sendObj = new Protocols.PlayerSwitchLineReq();
            sendObj.lineId = lineId;
            ClientNet.SendMessage(sendObj);
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_SCENE_PLAYER_SWITCH_LINE_RSP);
            gameObject.SetActive(false);
        } else {
            gameObject.SetActive(false);
        }

    }

}
