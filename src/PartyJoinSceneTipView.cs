/*
 * Confirm panel for joining a room by index, either as spectator or guest, showing the party cost
 * item and its count. Choosing guest checks the bag first and, when short, sends the player
 * through the shopping cart flow before retrying the join. The room index is stored by ShowView
 * and used by both enter buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyJoinSceneTipView : MonoBehaviour
{
    [SerializeField]
    private CommonItemBase m_PartyCostIcon;

    [SerializeField]
    private Text m_PartyCostQuantity;

    [SerializeField]
    private PartyHallUIControl m_PartyHall;

    [SerializeField]
    private Text m_TipTex;

    private int m_RoomIndex;

    public void ShowView(int roomIndex, string tip)
    {
        this.m_RoomIndex = roomIndex;
        this.m_TipTex.text = tip;
        // Shows the cost icon here, and OnDisable hides it again each time the panel closes.
        this.m_PartyCostIcon.InitItem(ServerSetting.PartySetting.sandData.CreateCostItemId, true, true);
        this.m_PartyCostIcon.SetViewVisible(true);
        m_PartyCostQuantity.text = "X" + ServerSetting.PartySetting.sandData.CreateCostItemCount;
        this.gameObject.SetActive(true);
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnAudienceEnter()
    {
        m_PartyHall.TryJoinPartyRoomByIndex(m_RoomIndex, (int)Protocols.PartySceneStatus.Spectator);
        gameObject.SetActive(false);
    }

    public void OnGuestEnter()
    {
        // The bag check runs only for a positive cost item id. When the player has fewer items
        // than the required count, the join runs only from the shopping cart callback, and the
        // panel stays open until then.
        if (ServerSetting.PartySetting.sandData.CreateCostItemId > 0 && ItemBagLogic.Instance.GetItemCount(ServerSetting.PartySetting.sandData.CreateCostItemId) < ServerSetting.PartySetting.sandData.CreateCostItemCount)
        {
            ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.PartySetting.sandData.CreateCostItemId, delegate() {
               m_PartyHall.TryJoinPartyRoomByIndex(this.m_RoomIndex, (int)Protocols.PartySceneStatus.Guest);
               this.gameObject.SetActive(false);
            });
        }
        else
        {
            m_PartyHall.TryJoinPartyRoomByIndex(m_RoomIndex, (int)Protocols.PartySceneStatus.Guest);
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        this.m_PartyCostIcon.SetViewVisible(false);
    }
}
