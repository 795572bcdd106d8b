/*
 * A single selectable entry in the auction list. It keeps its config and owning group, shows a
 * 1-based number, and passes its config to the group when its toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuctionGoods : MonoBehaviour
{
    [SerializeField]
    GBArtTextGroup m_TextGroup;
    [SerializeField]
    Toggle m_CurToggle;
    int m_Number;
    StaticData.AuctionConf m_Config;
    AuctionGoodsGroup m_Parent;

    public int Number
    {
        set
        {
            m_Number = value;
            m_TextGroup.Init(value);
        }
        get
        {
            return m_Number;
        }
    }

    public int ActivityId
    {
        get
        {
            if( m_Config != null)
            {
                return m_Config.ActivityId;
            }
            return -1;
        }
    }
    public void OnClick(Toggle toggle)
    {
        // Toggle-off events are ignored, so only the newly chosen entry reports.
        if (toggle.isOn)
        {
            m_Parent.SelectGoods(m_Config);
        }
    }

    public void Init(int number, StaticData.AuctionConf conf,  AuctionGoodsGroup parent)
    {
        m_Config = conf;
        m_Parent = parent;

        // An index of 0 is shown as 1.
        Number = number + 1;
    }

    public void SetViewVisble(bool visible)
    {
        gameObject.SetActive(visible);
        if( !visible)
        {
            // Clears the selection so a pooled entry is not reused already switched on.
            m_CurToggle.isOn = false;
        }
    }
}
