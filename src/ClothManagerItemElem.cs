/*
 * Shows one grid cell: either an item's name, icon and quality frame, or, when the item has no
 * config, a default entry for its modify type. The IsSelected and IsEquiped flags switch the
 * selection frame, detail button and equipped icon. During init the cell replays a click through
 * the window's handler when it should start equipped, so equip state is restored each time the
 * grid is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Protocols;
using StaticData;

public class ClothManagerItemElem : MonoBehaviour
{
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private GameObject m_EquipedIcon;
    [SerializeField]
    private GameObject m_SelectedFrame;
    [SerializeField]
    private GameObject m_RedPoint;
    [SerializeField]
    private GameObject m_DetailObj;
    [SerializeField]
    private ImageShower m_ImageShower;
    [SerializeField]
    private Image m_QualityImage;

    [SerializeField]
    private Sprite m_DefaultSprite;

    private Action<ClothManagerItemElem> _itemClickAction;
    private bool _isSelected;
    private bool m_IsEquiped;

    public ClothEffectItem Data { get; private set; }
    /// <summary>
    /// Set on every init: true when the item has no config.
    /// </summary>
    public bool isDefault = true;

    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            // The detail button appears only on selected non-default cells.
            m_SelectedFrame.gameObject.SetActive(value);
            if (!isDefault)
            {
                m_DetailObj.SetActive(value);
            }
            else
            {
                m_DetailObj.SetActive(false);
            }

            _isSelected = value;
        }
    }

    public bool IsEquiped
    {
        get { return m_IsEquiped; }
        set
        {
            m_EquipedIcon.SetActive(value);
            m_IsEquiped = value;
        }
    }

    /// <summary>
    /// IsEquiped is set to false before the replayed click, so the handler's flip turns it to true.
    /// A default cell replays the click when the player's attribute for its type is 0. A real item
    /// replays it when ClothManagerLogic has the item selected.
    /// </summary>
    public void IntiItemElem(ClothEffectItem item, Action<ClothManagerItemElem> itemClickAction)
    {
        Data = item;
        _itemClickAction = itemClickAction;
        if (item.conf == null)
        {
            isDefault = true;
            _nameText.text = SystemTips.GetTipsContent("ClothManager_Default_" + Data.modifyType.ToString());
            m_DetailObj.SetActive(false);
            int attrId = ClothManagerLogic.Instance.GetPlayerAttrByModifyType(Data.modifyType);
            m_ImageShower.SetSprite(m_DefaultSprite, false);


            IsEquiped = false;

            if (attrId == 0)
            {
                OnItemClick();
            }
        }
        else
        {
            isDefault = false;
            _nameText.text = item.conf.Name;
            m_ImageShower.SetViewVisible(item.conf.IconPath, item.conf.Icon);
            Sprite qualitySprite = CommonUI.Instance.GetQualitySprite(item.conf.Quality);
            if (qualitySprite != null)
            {
                m_QualityImage.sprite = qualitySprite;
            }

            IsEquiped = false;

            if (ClothManagerLogic.Instance.IsSelected(Data.conf.Id))
            {
                OnItemClick();
            }
        }

        // The replayed click marks the cell selected, so selection and the detail button are reset
        // here; the cell is drawn unselected but keeps its equip state.
        IsSelected = false;
        m_DetailObj.SetActive(false);
    }

    public void OnItemClick()
    {
        if (_itemClickAction != null)
        {
            _itemClickAction(this);
        }
    }

    public void OnDetailBtnClick()
    {
        CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.ClothModifyDetail, Data);
    }

    /// <summary>
    /// Walks up from the parent and returns the nearest ancestor with a Canvas, or null when there
    /// is none.
    /// </summary>
    private Transform GetUiCanvas()
    {
        Transform tf = transform.parent;
        while (tf != null)
        {
            if (tf.GetComponent<Canvas>() != null)
            {
                return tf;
            }
            else
            {
                tf = tf.parent;
            }
        }
        return tf;
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        // A hidden cell also clears its image shower.
        if (!visible)
        {
            m_ImageShower.SetViewVisible(string.Empty, string.Empty, false);
        }
    }

}
