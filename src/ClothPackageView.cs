/*
 * Previews an outfit on a temporary model of the main player's sex. ShowView activates the view
 * and starts CreateRole. CreateRole dresses a fresh player in the default clothes, then in the
 * outfit's equip items, and builds the body over several frames. It then renders the body through
 * a UI camera into m_ModeImg. OnClickClose destroys the model and clears the image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using StaticData;

/// <summary>
/// 套装预览界面
/// </summary>
public class ClothPackageView : MonoBehaviour
{
    [SerializeField]
    private RawImage m_ModeImg;

    [SerializeField]
    private FittingZoom m_FittingZoom;

    [SerializeField]
    private Transform m_TopLeft;
    [SerializeField]
    private Transform m_RightBottem;

    /// <summary>
    /// The preview model owned by this view. CreateRole replaces it and Clear destroys it.
    /// </summary>
    GamePlayer m_Player;

    public void ShowView(List<int> equips)
    {
        gameObject.SetActive(true);
        StartCoroutine(CreateRole(equips));
    }

    public void OnClickClose()
    {
        Clear();
        this.gameObject.SetActive(false);
    }

    private void Clear()
    {
        if (m_Player != null)
        {
            GamePlayer.DestoryPlayer(m_Player);
        }

        m_ModeImg.texture = null;
        m_ModeImg.gameObject.SetActive(false);
    }

    IEnumerator CreateRole(List<int> equips)
    {
        // The image stays hidden until the body is built, so a half-made model is never shown.
        m_ModeImg.gameObject.SetActive(false);
        PlayerAttrData data = new PlayerAttrData();
        data.Sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
        m_Player = GamePlayer.CreatePlayer(data, false);
        //穿上默认的装备

        Dictionary<EItemType, int> defaultColthDict = ItemBagLogic.Instance.GetAllDefaultClothEquips(data.Sex);
        // Default clothes go on first, then the outfit items are tried on after them.
        List<EItemType> keys = new List<EItemType>(defaultColthDict.Keys);
        for(var i=0;i<keys.Count;i++)
        {
            var itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(defaultColthDict[keys[i]]);
            if (itemData != null)
            {
                m_Player.RoleFitting.TryOnClothLogic(itemData);
            }
        }

        //穿上套装的装备
        for(var i=0;i<equips.Count;i++)
        {
            var staticItem = GlobalFunc.GetStaticDataById<ItemStaticData>(equips[i]);
            if (staticItem != null && staticItem.IsEquip())
            {
                // Only equips for the player's sex, or with Sex 0, are tried on. Items not found
                // in the table or not equips are skipped.
                if (staticItem.Sex == (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex || staticItem.Sex == 0)
                {
                    m_Player.RoleFitting.TryOnClothLogic(staticItem);
                }
            }
        }

        // Steps CreateBody once per frame until it finishes, instead of building the body in one
        // frame.
        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        Vector2 sizeDelta = m_ModeImg.transform.GetComponent<RectTransform>().rect.size;
        // The camera is framed between the two corner transforms and sized to the raw image's
        // rect.
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeft.position, m_RightBottem.position, sizeDelta);
        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModeImg.texture = roleCamera.targetTexture;
        m_ModeImg.gameObject.SetActive(true);
    }
}
