/*
 * Shows one of three detail panels under a given parent, chosen by a detail type, and hands it the
 * data object. ShowUI moves the control under the parent and resets its layout. It then hides all
 * panels, stores the type and activates the matching panel. OnCloseBtnClick uses the stored type
 * to hide that same panel and then deactivates the control.
 */
using UnityEngine;

/// <summary>
/// 点击服装（原装）详情界面入口（所有点击服装详情的入口都调用该类）
/// </summary>
public class ClothDetailControl : MonoBehaviour
{
    [SerializeField] private ClothDetailView m_ClothDetailView;                  //展示服装信息界面
    [SerializeField] private ClothModifyDetailView m_ClothModifyDetailView;      //服装改妆详情界面
    [SerializeField] private EggDetailView m_EggDetailView;                      //扭蛋机详情界面
    /// <summary>
    /// Written by ShowUI and read by OnCloseBtnClick; before any ShowUI it holds the enum's default
    /// value.
    /// </summary>
    private EClothDetailType m_CurClothDetailType;
    public void ShowUI(Transform parent, EClothDetailType clothDetailType,object Data)
    {
        gameObject.transform.SetParent(parent);
        (this.transform as RectTransform).anchoredPosition3D = Vector3.zero;
        (this.transform as RectTransform).sizeDelta = Vector2.zero;
        this.transform.localScale = Vector3.one;
        // Hiding every panel first stops one left active by an earlier call with another type from
        // staying visible.
        m_ClothDetailView.gameObject.SetActive(false);
        m_ClothModifyDetailView.gameObject.SetActive(false);
        m_EggDetailView.gameObject.SetActive(false);
        m_CurClothDetailType = clothDetailType;
        switch(clothDetailType)
        {
            case EClothDetailType.ClothDetail:
                m_ClothDetailView.gameObject.SetActive(true);
                m_ClothDetailView.ShowUI(Data);
                break;
            case EClothDetailType.ClothModifyDetail:
                m_ClothModifyDetailView.gameObject.SetActive(true);
                // The as casts yield null for data of another type, and the view then receives
                // null.
                m_ClothModifyDetailView.ShowUI(Data as ClothEffectItem);
                break;
            case EClothDetailType.EggDetail:
                m_EggDetailView.gameObject.SetActive(true);
                m_EggDetailView.ShowUI(Data as StaticData.ItemStaticData);
                break;
            // An unlisted type still activates the control, but with no panel shown.
            default:
                break;
        }
        this.gameObject.SetActive(true);
    }

    //点击关闭按钮，调用关闭界面
    public void OnCloseBtnClick()
    {
        switch(m_CurClothDetailType)
        {
            case EClothDetailType.ClothDetail:
                m_ClothDetailView.HideUI();
                break;
            case EClothDetailType.ClothModifyDetail:
                m_ClothModifyDetailView.HideUI();
                break;
            case EClothDetailType.EggDetail:
                m_EggDetailView.HideUI();
                break;
        }
        this.gameObject.SetActive(false);
    }
}
