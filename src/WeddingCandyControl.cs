/*
 * Runs the candy draw board: a countdown panel with 30 face-down candy cards. ShowView resets the
 * board, sets the time and lays out the cards. Each card's click sends its own index, and the
 * reply for that position is routed back to the same card. Update counts the time down and hides
 * the panel at zero, which also frees the atlas held by each card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WeddingCandyControl : MonoBehaviour 
{
    #region Editor property
    [SerializeField]
    private WeddingCandyElement m_WeddingCandyElement;

    [SerializeField]
    private RectTransform m_ItemContainer;

    [SerializeField]
    private Text m_ShowTimeText;
    #endregion

    #region fields
    private float m_ShowTime = 0f;

    private bool m_IsShow = false;

    private float m_CurTime = 0f;
    #endregion

    #region properity

    private List<WeddingCandyElement> m_Elems = new List<WeddingCandyElement> ();

    #endregion

    #region public
    public void ShowView(int time)
    {
        // Hiding first clears the old timer and flag, so the new time must be set after this call.
        SetViewVisible(false);

        m_IsShow = true;
        m_ShowTime = time;

        InitUI();
        this.transform.SetAsLastSibling();
        SetViewVisible(true);
    }

    public void ReceiveRsp(WeddingCandiesDrawRsp rsp)
    {
        // rsp.position is the index given to the card in PrepareToShow and sent by its click.
        m_Elems[rsp.position].InitUI(rsp);
    }

    #endregion

    #region others

    void InitUI()
    {
        m_ShowTimeText.text = ((int)m_ShowTime).ToString() + SystemTips.GetTipsContent("All_Second");
        if (m_Elems.Count == 0)
        {
            // The cards are created once and reused by every later show.
            for (int i = 0; i < 30; i++)
            {
                GameObject obj = Instantiate(m_WeddingCandyElement.gameObject);
                m_Elems.Add(obj.GetComponent<WeddingCandyElement>());
            }
        }

        for (int i = 0; i < m_Elems.Count; i++)
        {
            m_Elems[i].PrepareToShow(i);
            Transform trans = m_Elems[i].transform;
            trans.SetParent(m_ItemContainer);
            trans.localPosition = new Vector3();
            trans.localScale = Vector3.one;
            trans.SetAsLastSibling();
        }
    }


    void Update()
    {
        if (m_IsShow)
        {
            if (m_ShowTime > 0)
            {
                m_ShowTime -= Time.deltaTime;
                // The time shown is truncated, so 4.7 seconds displays as 4.
                m_ShowTimeText.text = ((int)m_ShowTime).ToString() + SystemTips.GetTipsContent("All_Second");
            }
            else
            {
                SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// 设置界面显示隐藏
    /// </summary>
    /// <param name="flag"></param>
    void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        m_IsShow = visible;
        if (!visible)
        {
            m_ShowTime = 0f;
            for (int i = 0; i < m_Elems.Count; i++)
            {
                m_Elems[i].ReleaseAtlas();
            }
        }
    }
    #endregion
}
