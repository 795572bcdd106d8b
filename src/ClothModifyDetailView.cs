/*
 * Fills a detail panel for one cloth effect entry with its icon, quality frame, type line, source
 * line and description; the close button hands off to the shared detail control.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class ClothModifyDetailView : MonoBehaviour
{
    [SerializeField]
    private ImageShower m_ImageShower;
    [SerializeField]
    private Text m_Text1;
    [SerializeField]
    private Text m_Text2;
    [SerializeField]
    private Text m_Text3;
    [SerializeField]
    private Image m_QualityImage;

    public void ShowUI(ClothEffectItem item)
    {
        m_ImageShower.SetViewVisible(item.conf.IconPath, item.conf.Icon, true, false);
        Sprite iconSprite = CommonUI.Instance.GetQualitySprite(item.conf.Quality, false);
        // With no sprite for the quality, the previous frame sprite stays.
        if (iconSprite != null)
        {
            m_QualityImage.sprite = iconSprite;
        }
        m_Text1.text = SystemTips.GetTipsContent("Cloth_TypeTip") + SystemTips.GetTipsContent(item.modifyType.ToString());

        BasicItem basicItem = ItemBagLogic.Instance.GetItem(item.staticData.Id);
        // The source line is written only when the item is in the bag; otherwise text from an
        // earlier call remains.
        if(basicItem  !=null)
            m_Text2.text = SystemTips.GetTipsContent("Cloth_SourceTip") + basicItem.ItemInfo.Name;

        m_Text3.text = item.conf.Desc;
    }

    public void HideUI()
    {
        m_ImageShower.SetViewVisible(string.Empty, string.Empty, false, false);

    }

    public void OnCloseBtnClick()
    {
        CommonUI.Instance.ClothDetailControl.OnCloseBtnClick();
    }
}
