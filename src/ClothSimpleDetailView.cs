/*
 * Shows a compact detail panel for one cloth item: name, type, quality, a logo flag, an item
 * brief, up to four modifier slots and a try-on model. ShowUI looks up the cloth's trade equipment
 * data by item id, and that lookup decides whether the logo and the modifier section appear at
 * all. Each modifier slot resolves its config from one of Modify1Type to Modify4Type, then sets
 * icon, localized type name, quality colour and quality frame. HideUI clears the brief, every
 * modifier image and the model before deactivating; ShowUI does not activate the object, so
 * callers activate it first.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class ClothSimpleDetailView : MonoBehaviour
{
    [SerializeField]
    private Text m_ClothName;
    [SerializeField]
    private Text m_Type;
    [SerializeField]
    private Text m_Quality;
    [SerializeField]
    private Image m_Logo;
    [SerializeField]
    private ModelShower m_ModelShower;
    [SerializeField]
    private CommonItemBrief m_CommonItemBrief;
    [SerializeField]
    private ImageShower[] m_ModifyImageShower;
    [SerializeField]
    private Text[] m_ModifyName;
    [SerializeField]
    private GameObject m_ModifyObj;


    private ItemStaticData m_ItemStaticData;
    private TradEquipExStaticData m_StaticData;
    //包含4个词条
    private TradEquipModifyConf[] modifys = new TradEquipModifyConf[4] ;

    public void ShowUI(ItemStaticData itemStaticData, PackageItemPreivewInfo info)
    {
        m_ItemStaticData = itemStaticData;
        // May return null; every later use of m_StaticData is guarded.
        m_StaticData = ClothManagerLogic.Instance.GetTradEquipByClothId(m_ItemStaticData.Id);

        m_ClothName.text = m_ItemStaticData.Name;
        m_Type.text = GlobalFunc.GetClothTypeStringByType(m_ItemStaticData);
        m_Quality.text = GlobalFunc.GetItemQualityStringByQuality(m_ItemStaticData.Quality);

        if (m_StaticData != null)
            m_Logo.gameObject.SetActive(m_StaticData.LogoType == 1);
        else
        {
            m_Logo.gameObject.SetActive(false);
        }        
        // Count and time come from the preview entry, not from the player's bag.
        m_CommonItemBrief.InitItem(new CommonItemInfo { ItemId = info.id, Count = info.count, LeftTime = info.time }, false, true);
        
        int itemIndex;
        if (m_StaticData == null)
        {
            m_ModifyObj.SetActive(false);
        }
        else
        {
            m_ModifyObj.SetActive(true);
            itemIndex = 0;
            // A null config leaves this slot's icon, name and frame as the previous ShowUI left
            // them; the same holds for slots 1 to 3.
            modifys[itemIndex] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(m_StaticData.Modify1Type, m_ItemStaticData.Id, null);
            if (modifys[itemIndex] != null)
            {
                m_ModifyImageShower[itemIndex].SetViewVisible(modifys[itemIndex].IconPath, modifys[itemIndex].Icon, true, false);
                // The modifier type number is cast to ETradEquipModifyType, and its enum name is
                // used as the tips key.
                m_ModifyName[itemIndex].text = SystemTips.GetTipsContent(((ETradEquipModifyType)m_StaticData.Modify1Type).ToString());
                m_ModifyName[itemIndex].color = CommonUI.Instance.GetQualityColor(modifys[itemIndex].Quality);
                // The quality frame goes on the Image component of the slot's ImageShower object
                // itself.
                m_ModifyImageShower[itemIndex].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[itemIndex].Quality, false);
            }

            itemIndex = 1;
            modifys[itemIndex] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(m_StaticData.Modify2Type, m_ItemStaticData.Id, null);
            if (modifys[itemIndex] != null)
            {
                m_ModifyImageShower[itemIndex].SetViewVisible(modifys[itemIndex].IconPath, modifys[itemIndex].Icon, true, false);
                m_ModifyName[itemIndex].text = SystemTips.GetTipsContent(((ETradEquipModifyType)m_StaticData.Modify2Type).ToString());
                m_ModifyName[itemIndex].color = CommonUI.Instance.GetQualityColor(modifys[itemIndex].Quality);
                m_ModifyImageShower[itemIndex].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[itemIndex].Quality, false);

            }

            itemIndex = 2;
            modifys[itemIndex] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(m_StaticData.Modify3Type, m_ItemStaticData.Id, null);
            if (modifys[itemIndex] != null)
            {
                m_ModifyImageShower[itemIndex].SetViewVisible(modifys[itemIndex].IconPath, modifys[itemIndex].Icon, true, false);
                m_ModifyName[itemIndex].text = SystemTips.GetTipsContent(((ETradEquipModifyType)m_StaticData.Modify3Type).ToString());
                m_ModifyName[itemIndex].color = CommonUI.Instance.GetQualityColor(modifys[itemIndex].Quality);
                m_ModifyImageShower[itemIndex].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[itemIndex].Quality, false);
            }

            itemIndex = 3;
            modifys[itemIndex] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(m_StaticData.Modify4Type, m_ItemStaticData.Id, null);
            if (modifys[itemIndex] != null)
            {
                m_ModifyImageShower[itemIndex].SetViewVisible(modifys[itemIndex].IconPath, modifys[itemIndex].Icon, true, false);
                m_ModifyName[itemIndex].text = SystemTips.GetTipsContent(((ETradEquipModifyType)m_StaticData.Modify4Type).ToString());
                m_ModifyName[itemIndex].color = CommonUI.Instance.GetQualityColor(modifys[itemIndex].Quality);
                m_ModifyImageShower[itemIndex].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[itemIndex].Quality, false);
            }
        }
        
        // Only equipment items are tried on the model.
        if (m_ItemStaticData.IsEquip())
            m_ModelShower.OnTryOnCloth(new ClothData(m_ItemStaticData));
    }

    public void HideUI()
    {
        m_CommonItemBrief.SetViewVisible(false);
        // Loops over the whole array, so any slots beyond the four filled ones are cleared too.
        for (int i = 0; i < m_ModifyImageShower.Length; i++)
        {
            m_ModifyImageShower[i].SetViewVisible(string.Empty, string.Empty, false, false);
        }

        m_ModelShower.HideUI();

        gameObject.SetActive(false);
    }

    public void OnCloseBtnClick()
    {
        HideUI();
    }
}
