/*
 * Shows the ornaments that ExhibitionData returns for one sex, exhibition level and group, as
 * ExhibitionItem objects that are created on demand and reused on later calls. ShowView fills the
 * first items in list order, hides any extra items and resets highlighting.
 * UpdateGoodsHightLightState passes one target id to every item, and Remove drops an ornament from
 * the held list.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// The exhibition shelf: the ornaments of a sex, level and group, one ExhibitionItem each (pooled);
/// one item at a time is highlighted, and items off their shelf time leave the list.
/// </summary>
public class ExhibitionView : MonoBehaviour
{
    [SerializeField]
    private ExhibitionItem m_ItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;
    [SerializeField]
    private ExhibitionHallControl m_Control;

    private List<ExhibitionItem> m_Items = new List<ExhibitionItem>();
    private List<CostumeOrnament> m_Ornaments = new List<CostumeOrnament>();

    public void ShowView(ESex sex, EExhibitionLevel level, EExhibitonGroupType groupType)
    {
        m_Ornaments = ExhibitionData.Instance.GetCtmOrmtList(sex, level, groupType);
        gameObject.SetActive(true);
        for (int i = 0; i < m_Ornaments.Count; ++i)
        {
            // An item is created only when the list is longer than any list shown before. Each new
            // item is tied to the control and this view once here, because reused items skip this
            // block.
            if (i >= m_Items.Count)
            {
                GameObject go = Instantiate(m_ItemPrefab.gameObject);
                go.transform.SetParent(m_ItemParent);
                go.transform.localScale = Vector3.one;
                ExhibitionItem item = go.GetComponent<ExhibitionItem>();
                item.SetParentAndControl(m_Control, this);
                m_Items.Add(item);
            }
            m_Items[i].gameObject.SetActive(true);
            m_Items[i].Init(m_Ornaments[i], i, level);
        }
        for (int i = m_Ornaments.Count; i < m_Items.Count; ++i)
            m_Items[i].gameObject.SetActive(false);
        // This runs after every Init, so fresh content starts from the same highlight call. The
        // value -1 goes to every pooled item, including hidden ones.
        UpdateGoodsHightLightState(-1);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    public void UpdateGoodsHightLightState(int targetId)
    {
        for (int i = 0; i < m_Items.Count; ++i)
            m_Items[i].ChangeHightLightState(targetId);
    }

    public void Remove(CostumeOrnament ornament)
    {
        // Only the held list changes here. The items on screen keep their content until the next
        // ShowView.
        m_Ornaments.Remove(ornament);
    }
}
