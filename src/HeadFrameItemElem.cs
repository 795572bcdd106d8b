/*
 * One head frame entry in a selectable list: it shows the frame icon for the player's sex, marks
 * the frame currently worn, and shows a detail button while selected. Item clicks and detail
 * clicks go to callbacks supplied by InitUI, and hiding the entry releases its textures.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;
using System;

public class HeadFrameItemElem : MonoBehaviour
{
    [SerializeField]
    private ImageShower m_ImageShower;
    [SerializeField]
    private RawImage m_RawImage;
    [SerializeField]
    private Image m_SprImage;
    [SerializeField]
    private GameObject m_Detail;
    [SerializeField]
    private GameObject m_Used;

    public HeadFrameRecord Data;
    public HeadFrameStaticData StaticData;

    public Action<HeadFrameItemElem> m_ItemClickAction;
    public Action<HeadFrameItemElem> m_DetailClickAction;

    private bool m_IsSelected;
    private bool m_IsUsed;

    public bool IsSelected
    {
        get
        {
            return m_IsSelected;
        }
        set
        {
            m_IsSelected = value;
            // The detail object doubles as the selection marker.
            m_Detail.SetActive(value);
        }
    }

    public bool IsUsed
    {
        get
        {
            return m_IsUsed;
        }
        set
        {
            m_IsUsed = value;
            m_Used.SetActive(value);
        }
    }

    public void InitUI(HeadFrameRecord data, Action<HeadFrameItemElem> itemClickAction, Action<HeadFrameItemElem> detailClickAction)
    {
        Data = data;
        StaticData = HeadFrameLogic.Instance.GetHeadFrameStaticDataById(data.headFrameID);
        
        ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
        // Any sex other than Female uses the male icon.
        string icon = sex != ESex.Female ? this.StaticData.MaleIcon : this.StaticData.FemaleIcon;

        m_ImageShower.SetViewVisible(this.StaticData.IconPath, icon, true, false);
        
        // Used is recomputed from the player's current head frame on each InitUI.
        IsUsed = (data.headFrameID == GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID);

        m_ItemClickAction = itemClickAction;
        m_DetailClickAction = detailClickAction;

        // Sets the object directly rather than through IsSelected, so m_IsSelected keeps its
        // previous value; OnDetailBtnClick does the same.
        m_Detail.SetActive(false);
    }

    public void SetRawImage(Texture tex)
    {
        // A null texture hides the raw image; SetSpriteImage follows the same rule for sprites.
        if (tex == null)
        {
            m_RawImage.gameObject.SetActive(false);
        }
        else
        {
            m_RawImage.gameObject.SetActive(true);
            m_RawImage.texture = tex;
        }
    }

    public void SetSpriteImage(Sprite sprite)
    {
        if (sprite == null)
        {
            m_SprImage.gameObject.SetActive(false);
        }
        else
        {
            m_SprImage.gameObject.SetActive(true);
            m_SprImage.sprite = sprite;
        }
    }

    public void OnItemBtnClick()
    {
        if (m_ItemClickAction != null)
            m_ItemClickAction(this);
    }

    public void OnDetailBtnClick()
    {
        if (m_DetailClickAction != null)
            m_DetailClickAction(this);

        // The detail object is hidden after the callback runs, so it stays hidden even if the
        // callback selected this entry again.
        m_Detail.SetActive(false);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        // Only hiding clears the texture and icon; showing again needs a fresh InitUI or
        // SetRawImage to restore them.
        if (!visible)
        {
            m_RawImage.texture = null;
            m_ImageShower.SetViewVisible(string.Empty, string.Empty, false, false);
        }
    }
}
