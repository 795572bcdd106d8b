/*
 * Shows a showcase panel with three rows of item cards (suits, rare parts and colour ornaments),
 * each filled from one of a BoutiqueGroup's id lists. ShowView sets the title sprites for the
 * level, hides every card, then refreshes each row. Each row's card pool only grows, so cards made
 * once are reused and spare ones stay hidden. The level is stored before the rows are refreshed
 * because RefreshBoutique passes it to every card's Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Id lists for one showcase. ShowView treats a null group as empty, and RefreshBoutique logs an
/// error for any null list in it.
/// </summary>
public class BoutiqueGroup
{
    public List<int> SuitList;
    public List<int> RarePartList;
    public List<int> ColorOrmtList;
}


public class BoutiqueView : MonoBehaviour
{

    [SerializeField]
    private Transform m_DreamParent;
    [SerializeField]
    private Transform m_RarePartParent;
    [SerializeField]
    private Transform m_ColorOrmtParent;
    [SerializeField]
    private GameObject m_ItemPreb;
    [SerializeField]
    private Button m_PreBtn;
    [SerializeField]
    private Button m_NextBtn;

    [SerializeField]
    private Image[] m_TitleImgs;
    [SerializeField]
    private Sprite[] m_TitleImgSprites;

    /// <summary>
    /// Level of the current showing, read by RefreshBoutique for every card it fills.
    /// </summary>
    private EExhibitionLevel m_EExhibitionLevel;
    /// <summary>
    /// Card pools, one per row. Card i of a pool shows id i of the matching list.
    /// </summary>
    private List<BoutiqueItem> m_DreamSuitList = new List<BoutiqueItem>();
    private List<BoutiqueItem> m_RarePartList = new List<BoutiqueItem>();
    private List<BoutiqueItem> m_ColorOrmtList = new List<BoutiqueItem>();

    public void ShowView(BoutiqueGroup goup, EExhibitionLevel level)
    {
        m_EExhibitionLevel = level;

        for (int i = 0; i < m_TitleImgs.Length; i++)
        {
            if (m_EExhibitionLevel == EExhibitionLevel.Legend)
            {
                m_TitleImgs[i].sprite = m_TitleImgSprites[0];
            }
            else if (m_EExhibitionLevel == EExhibitionLevel.Epic)
            {
                m_TitleImgs[i].sprite = m_TitleImgSprites[1];
            }
            else
            {
                GlobalFunc.LogError("EExhibitionLevel is error");
            }
        }
        // Hiding first means that when the new lists are shorter than before, the leftover cards
        // stay hidden, since RefreshBoutique only turns on the cards it fills.
        HideAllItem();
        if (goup != null)
        {
            RefreshBoutique(goup.SuitList, m_DreamSuitList, m_DreamParent);
            RefreshBoutique(goup.RarePartList, m_RarePartList, m_RarePartParent);
            RefreshBoutique(goup.ColorOrmtList, m_ColorOrmtList, m_ColorOrmtParent);
        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the cards but keeps them in their pools for the next ShowView.
    /// </summary>
    public void HideView()
    {
        HideAllItem();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets whether both paging buttons can be clicked.
    /// </summary>
    public void SetSuitBtnState(bool enable)
    {
        m_PreBtn.interactable = enable;
        m_NextBtn.interactable = enable;
    }

    private void RefreshBoutique(List<int> itemIdList, List<BoutiqueItem> itemBaseList, Transform parent)
    {
        if (itemIdList == null || itemBaseList == null || parent == null)
        {
            GlobalFunc.LogError("param has error");
            return;
        }

        for (int i = 0; i < itemIdList.Count; i++)
        {
            BoutiqueItem item;
            // When the pool is too short, a card is made from the prefab under the row's parent
            // and kept. For example, 5 ids on an empty pool make 5 cards, and a later showing with
            // 3 ids reuses the first 3.
            if (i >= itemBaseList.Count)
            {
                GameObject clone = Instantiate(m_ItemPreb);
                clone.transform.SetParent(parent);
                // The layout reset runs only when the clone has a RectTransform.
                if (clone.GetComponent<RectTransform>() != null)
                {
                    GlobalFunc.InitialRectTransform(clone.GetComponent<RectTransform>());
                }
                item = clone.GetComponent<BoutiqueItem>();
                itemBaseList.Add(item);
            }
            else
            {
                item = itemBaseList[i];
            }

            // Init runs before the card is shown, so it never appears with the previous id or
            // level.
            item.Init(itemIdList[i], m_EExhibitionLevel);

            item.SetViewVisible(true);
        }
    }

    /// <summary>
    /// Hides the cards in all three pools without removing any.
    /// </summary>
    private void HideAllItem()
    {
        for (int i = 0; i < m_DreamSuitList.Count; i++)
        {
            m_DreamSuitList[i].SetViewVisible(false);
        }
        for (int i = 0; i < m_RarePartList.Count; i++)
        {
            m_RarePartList[i].SetViewVisible(false);
        }
        for (int i = 0; i < m_ColorOrmtList.Count; i++)
        {
            m_ColorOrmtList[i].SetViewVisible(false);
        }
    }
}
