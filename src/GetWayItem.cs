/*
 * One row showing a way to obtain an item. Init sets the data through the Data setter, which
 * derives the way type, the label and which button is shown. OnClickGoBtn forwards this row to the
 * owning ItemGetWayView.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GetWayItem : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text m_NameText;

    [SerializeField]
    private GameObject m_GoObj;

    [SerializeField]
    private GameObject m_BuyObj;

    /// <summary>
    /// 跳转类型
    /// </summary>
    public EGetWayType m_GetWayType;

    private ItemGetWayView m_ItemGetWayView;

    private StaticData.JewelDropConf m_Data;

    public void Init(ItemGetWayView view, StaticData.JewelDropConf data)
    {
        // The Data setter reads fields of the config, so data must be non-null here.
        Data = data;
        m_ItemGetWayView = view;
    }

    public void OnClickGoBtn()
    {
        m_ItemGetWayView.OnClickGoBtn(this);
    }

    public StaticData.JewelDropConf Data
    {
        get
        {
            return m_Data;
        }
        set
        {
            m_Data = value;
            // The config's numeric Type is cast directly to EGetWayType.
            m_GetWayType = (EGetWayType)m_Data.Type;
            // With no TypeName the label is the name alone. Otherwise it is the colored TypeName,
            // a dash and the name, cyan for drama and yellow for every other type.
            if (string.IsNullOrEmpty(m_Data.TypeName))
            {
                m_NameText.text = m_Data.Name.ToString();
            }
            else
            {
                if (m_GetWayType == EGetWayType.drama)
                {
                    m_NameText.text = "<color=#0CE4F8>" + m_Data.TypeName + "</color>-" + m_Data.Name.ToString();
                }
                else
                {
                    m_NameText.text = "<color=yellow>" + m_Data.TypeName + "</color>-" + m_Data.Name.ToString();
                }
            }
            // A mall way shows only the buy object. Every other type shows only the go object.
            m_BuyObj.SetActive(m_GetWayType == EGetWayType.mall);
            m_GoObj.SetActive(m_GetWayType != EGetWayType.mall);
        }
    }
}
