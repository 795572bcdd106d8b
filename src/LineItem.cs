/*
 * Shows one game line (server channel) as a row in the line list owned by LinesCtrl. LinesCtrl
 * calls InitTemplate once after instantiating a row, then RefreshData each time the row is shown
 * and JudgeSelect to mark the player's current line. A click is passed on to LinesCtrl through
 * OnChangeLine, and HideSelf hides the row when it goes back into the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineItem : MonoBehaviour {

    [SerializeField]
    private Image m_SelectSpr;

    [SerializeField]
    private Text m_TxtLineName;

    [SerializeField]
    private Sprite[] m_StateSprs;

    [SerializeField]
    private Image m_ImageState;

    [SerializeField]
    private Text m_StateText;

    private LinesCtrl m_LineCtrl;

    private Protocols.GameLineInfo m_LineInfo;

    /// <summary>
    /// Parents the row under the list and resets its transform; it stays hidden until RefreshData.
    /// </summary>
    public void InitTemplate(Transform m_ParentTrans,LinesCtrl linectrl) {
        gameObject.SetActive(false);

        RectTransform thisRecTrans = GetComponent<RectTransform>();
        thisRecTrans.SetParent(m_ParentTrans);
        thisRecTrans.localScale = Vector3.one;
        thisRecTrans.localRotation = Quaternion.identity;
        thisRecTrans.anchoredPosition3D = Vector3.zero;

        m_LineCtrl = linectrl;
    }

    public void RefreshData(Protocols.GameLineInfo lineInfo) {
        m_LineInfo = lineInfo;
        m_TxtLineName.text = lineInfo.Name;
        
        // Sprite slots are 0 Idle, 1 Normal, 2 Full; any other state keeps the row's previous
        // sprite and text.
        switch (lineInfo.State) {
            case Protocols.EGameLineState.Full:
                m_ImageState.sprite = m_StateSprs[2];
                m_StateText.text = SystemTips.GetTipsContent("Line_Busy");
                break;
            case Protocols.EGameLineState.Normal:
                m_ImageState.sprite = m_StateSprs[1];
                m_StateText.text = SystemTips.GetTipsContent("Line_Normal");
                break;
            case Protocols.EGameLineState.Idle:
                m_ImageState.sprite = m_StateSprs[0];
                m_StateText.text = SystemTips.GetTipsContent("Line_Idle");
                break;
        }
        gameObject.SetActive(true);
    }

    public void OnChangeLine() {
        m_LineCtrl.SlelectLine(m_LineInfo.Id);
    }

    public void JudgeSelect() {
        int lineId = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurLineId;
        // Shows the highlight only on the row whose id matches the main player's current line.
        m_SelectSpr.gameObject.SetActive(lineId == m_LineInfo.Id);
    }

    /// <summary>
    /// Clears the line data; RefreshData must run before the row is used again.
    /// </summary>
    public void HideSelf() {
        m_LineInfo = null;
        gameObject.SetActive(false);
    }
}
