/*
 * Lists the wedding-room guests from WeddingRoomLogic.GetAllPlayer, reusing WeddingGuestItem
 * instances. ShowGuests returns every shown item to a pool, then fills one item per player from
 * the pool or from the prefab, and finally activates the panel. IsShow follows whether the panel
 * is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class GuestControl : MonoBehaviour
{
    [SerializeField]
    private Transform m_ParentTrans;

    [SerializeField]
    private GameObject m_WeddingGustPre;

    [SerializeField]
    private GuestStatusControl m_GuestStatusControl;

    private bool m_IsShow;
    public bool IsShow
    {
        get
        {
            return m_IsShow;
        }
        set
        {
            m_IsShow = value;
        }
    }

    private List<WeddingGuestItem> m_WeddingGuestPool = new List<WeddingGuestItem>();
    private List<WeddingGuestItem> m_WeddingGuestList = new List<WeddingGuestItem>();
    public void ShowGuests()
    {
        // Hides the status popup before rebuilding, so it does not stay open for a guest item that
        // is about to be reused.
        m_GuestStatusControl.gameObject.SetActive(false);
        List<WeddingRoomPlayer> playerList = WeddingRoomLogic.Instance.GetAllPlayer();
        while (m_WeddingGuestList.Count > 0)
        {
            WeddingGuestItem item = m_WeddingGuestList[0];
            m_WeddingGuestList.RemoveAt(0);
            item.HideSelf();
            // Recycled items move to the end of the sibling order in pool order. Reused items
            // therefore appear in player order, and hidden leftovers sit after them.
            item.transform.SetAsLastSibling();
            m_WeddingGuestPool.Add(item);
        }
 
        for (int i = 0; i < playerList.Count; ++i)
        {
            WeddingGuestItem item = null;
            if (m_WeddingGuestPool.Count > 0)
            {
                item = m_WeddingGuestPool[0];
                m_WeddingGuestPool.RemoveAt(0);
            }
            else
            {
                GameObject go = Object.Instantiate(m_WeddingGustPre);
                item = go.GetComponent<WeddingGuestItem>();
                item.InitTemplate(m_ParentTrans, m_GuestStatusControl, this);
            }
            item.RefreshData(playerList[i]);
            m_WeddingGuestList.Add(item);
        }
        gameObject.SetActive(true);
    }

    public void OnCloseGusetList()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// These two callbacks keep IsShow in step with the enabled state; the setter can still
    /// override it.
    /// </summary>
    void OnEnable()
    {
        m_IsShow = true;
    }

    void OnDisable()
    {
        m_IsShow = false;
    }
}
