/*
 * Shows one envelope row from static data: its title, its amount and an icon for its currency
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedEnvelopeElement : MonoBehaviour 
{
    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private CommonItemBase m_MoneyType;

    [SerializeField]
    private Text m_MoneyCount;

    public void InitUI(StaticData.WeddingRedEnvelopeStaticData data)
    {
        m_ItemName.text = data.Title;
        m_MoneyCount.text = data.Count.ToString();
        m_MoneyType.InitItem(data.CurrencyType, true);
        m_MoneyType.SetViewVisible(true);
    }
}
