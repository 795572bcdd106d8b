/*
 * A recommended mall item cell. Refresh stores the controller and item id, fills the item brief,
 * and shows at most one of two flags chosen by the item's flag value. A click on a prop passes
 * through to the brief. Any other item toggles try-on through the controller and updates the
 * on-flag. Release frees the brief's atlas.
 */
using UnityEngine;
using StaticData;


public class MallRecommendItem : MonoBehaviour 
{
     [SerializeField]
     private CommonItemBrief m_CommonItemBrief;
     [SerializeField]
     private GameObject m_OnFlag;
     [SerializeField]
     private GameObject m_MjFlag;
     [SerializeField]
     private GameObject m_ZpFlag;

     private ActivityCenterMallRecommend   m_Control;

     public int m_ItemId;


     public void Refresh(CustomMallRecommendItem item, ActivityCenterMallRecommend control)
     {
          m_Control = control;
          m_ItemId = item.itemInfo.ItemId;
          m_CommonItemBrief.InitItem(item.itemInfo, true, true);
          // Both flags are hidden first so a reused cell drops its old flag. Flag 1 shows
          // m_MjFlag, flag 2 shows m_ZpFlag, and any other value shows neither.
          m_MjFlag.SetActive(false);
          m_ZpFlag.SetActive(false);

          if (item.flag == 1)
          {
               m_MjFlag.SetActive(true);
          }
          else if (item.flag == 2)
          {
               m_ZpFlag.SetActive(true);
          }
     }

     public void RefreshButton(bool isOn)
     {
          // Only the on-flag changes, and the try-on state itself is kept by the controller.
          m_OnFlag.SetActive(isOn);
          
     }

     public void OnClickTryOnBtn()
     {
          // Builds the cloth data from the static data of the stored item id, which Refresh must
          // have set.
          ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);

          m_Control.OnTryOnCloth(new ClothData(itemData));
     }


     public void OnClickTryOffBtn()
     {
          ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
          m_Control.OnTryOffCloth(new ClothData(itemData));
     }
     
     public void OnClickItem()
     {
          ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
          // Props skip try-on entirely and open the brief's own click handling.
          if (itemData.IsProps())
          {
               m_CommonItemBrief.OnItemClick();
               return;
          }
          
          // The controller reports whether this cell is currently worn: worn leads to take off and
          // flag off, otherwise put on and flag on.
          if (m_Control.IsItemTryOn(this))
          {
               OnClickTryOffBtn();
               RefreshButton(false);
          }
          else
          {
               OnClickTryOnBtn();
               RefreshButton(true);
          }
     }


     public void Release()
     {
          // Frees the brief's atlas, and the cell keeps no other loaded resources of its own.
          m_CommonItemBrief.ReleaseAtlas();
     }
}
