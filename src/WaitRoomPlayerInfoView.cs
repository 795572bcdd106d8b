/*
 * Shows or hides a panel that holds one business card; ShowView activates the card and refreshes
 * it with the given info before showing the panel, and every hide path clears the card's data.
 */
using UnityEngine;
using Protocols;

public class WaitRoomPlayerInfoView : MonoBehaviour
{
    [SerializeField]
    private BusinessCardItem m_CardItem;

    public void ShowView(BusinessCardInfo cardInfo)
    {
        this.m_CardItem.gameObject.SetActive(true);
        this.m_CardItem.RefreshUI(cardInfo);
        this.SetViewVisible(true);
    }

    public void OnCloseView()
    {
        this.SetViewVisible(false);
    }

    public void HideView()
    {
        this.SetViewVisible(false);
    }

    void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if(!visible)
            this.m_CardItem.ClearData();
    }

    public bool IsViewVisible()
    {
        // activeInHierarchy reports false while any parent is inactive, even if the panel itself
        // is active.
        return this.gameObject.activeInHierarchy;
    }
}
