/*
 * Drives four mutually exclusive filter tabs at the top of the cloth manager. Each click handler
 * makes its own button non-interactable, re-enables the other three and shows only its own
 * selection marker. It then passes the matching EClothManagerTopBtnType to the controller stored
 * by RefreshView. RefreshView therefore has to run before any click, since every handler calls
 * through that stored controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class ClothManagerTopButtons : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_ActionNewIcon;
    [SerializeField]
    private GameObject m_EffectNewIcon;
    [SerializeField]
    private GameObject m_IconNewIcon;
    [SerializeField]
    private GameObject m_SceneNewIcon;

    [SerializeField]
    private Button m_ActionBtn;
    [SerializeField]
    private Button m_EffectBtn;
    [SerializeField]
    private Button m_IconBtn;
    [SerializeField]
    private Button m_SceneBtn;

    [SerializeField]
    private GameObject m_ActionSelected;
    [SerializeField]
    private GameObject m_EffectSelected;
    [SerializeField]
    private GameObject m_IconSelected;
    [SerializeField]
    private GameObject m_SceneSelected;

    /// <summary>
    /// Set only by RefreshView; each click handler dereferences it.
    /// </summary>
    private ClothManagerControl m_ClothManagerCtrl;

    /// <summary>
    /// Only stores the controller; no visible state changes here.
    /// </summary>
    public void RefreshView(ClothManagerControl clothManagerCtrl)
    {
        m_ClothManagerCtrl = clothManagerCtrl;
    }

    /// <summary>
    /// The selected tab's own button is disabled, so a Unity button that is not interactable cannot
    /// be clicked again; the other three handlers repeat this pattern for their own tab.
    /// </summary>
    public void OnActionBtnClick()
    {
        m_ActionBtn.interactable = false;
        m_EffectBtn.interactable = true;
        m_IconBtn.interactable = true;
        m_SceneBtn.interactable = true;
        m_ActionSelected.SetActive(true);
        m_EffectSelected.SetActive(false);
        m_IconSelected.SetActive(false);
        m_SceneSelected.SetActive(false);

        // UI state is updated before the controller is notified, so the tab already shows as
        // selected while the filter runs.
        m_ClothManagerCtrl.OnClickFilterType(EClothManagerTopBtnType.ActionBtn);
    }

    public void OnEffectBtnClick()
    {
        m_ActionBtn.interactable = true;
        m_EffectBtn.interactable = false;
        m_IconBtn.interactable = true;
        m_SceneBtn.interactable = true;
        m_ActionSelected.SetActive(false);
        m_EffectSelected.SetActive(true);
        m_IconSelected.SetActive(false);
        m_SceneSelected.SetActive(false);

        m_ClothManagerCtrl.OnClickFilterType(EClothManagerTopBtnType.EffectBtn);
    }

    public void OnIconBtnClick()
    {
        m_ActionBtn.interactable = true;
        m_EffectBtn.interactable = true;
        m_IconBtn.interactable = false;
        m_SceneBtn.interactable = true;
        m_ActionSelected.SetActive(false);
        m_EffectSelected.SetActive(false);
        m_IconSelected.SetActive(true);
        m_SceneSelected.SetActive(false);

        m_ClothManagerCtrl.OnClickFilterType(EClothManagerTopBtnType.IconBtn);
    }

    public void OnSceneBtnClick()
    {
        m_ActionBtn.interactable = true;
        m_EffectBtn.interactable = true;
        m_IconBtn.interactable = true;
        m_SceneBtn.interactable = false;
        m_ActionSelected.SetActive(false);
        m_EffectSelected.SetActive(false);
        m_IconSelected.SetActive(false);
        m_SceneSelected.SetActive(true);

        m_ClothManagerCtrl.OnClickFilterType(EClothManagerTopBtnType.SceneBtn);
    }
}
