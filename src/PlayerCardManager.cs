/*
 * Slides a panel of audience name cards in and out of view. The room type set in the inspector
 * chooses whether the audience comes from the wait room or the party room. Opening the panel
 * rebuilds the cards and tweens the panel to the right anchor. Closing empties the card list and
 * snaps the panel back to the left anchor. InitUI must run first, because closing uses the
 * RectTransform cached there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// 玩家名片管理器
/// </summary>
public class PlayerCardManager : MonoBehaviour
{
    [SerializeField]
    RectTransform m_PlayerCardParent = null;
    [SerializeField]
    BusinessCardItem m_PreCommonRewardItem = null;
    [SerializeField]
    Transform m_LeftPos;
    [SerializeField]
    Transform m_RightPos;
    [SerializeField]
    Transform m_DirectImage;
    [SerializeField]
    RoomType m_RoomType;

    bool m_IsOpen = false;

    List<BusinessCardItem> m_BusinessCardList = new List<BusinessCardItem>();

    RectTransform m_TransformSelf = null;

    public bool IsOpen
    {
        get { return m_IsOpen; }
    }

    public void InitUI()
    {
        m_TransformSelf = GetComponent<RectTransform>();
        m_IsOpen = false;
        ShowCards(m_IsOpen);
    }

    public void RefreshPlayerList()
    {
        List<BusinessCardInfo> infoList = new List<BusinessCardInfo>();

        if (m_RoomType == RoomType.WaitRoom)
        {
            // Only players whose status is Audiance get a card.
            List<WaitRoomPlayerInfo> audienList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Audiance);
            for (int i = 0; i < audienList.Count; i++)
            {
                infoList.Add(audienList[i].ConverToBusinessCardInfo());
            }
        }
        else if (m_RoomType == RoomType.PartyRoom)
        {
            List<PartyPlayerInfor> audienList = PartyLogic.partyLogic.GetAudianceList();
            for (int i = 0; i < audienList.Count; i++)
            {
                infoList.Add(audienList[i].ConverToBusinessCardInfo());
            }
        }
        // The card list is a pool. If it holds more cards than there are audience members, the
        // extra cards are hidden. Otherwise, existing cards are reused and new copies of the
        // template are created until the counts match.
        if (m_BusinessCardList.Count > infoList.Count)
        {
            //将多余的隐藏
            for (int i = 0; i < m_BusinessCardList.Count; i++)
            {
                m_BusinessCardList[i].gameObject.SetActive(i < infoList.Count);
            }
        }
        else
        {
            int srcObjCnt = m_BusinessCardList.Count;
            //动态增加新的
            for (int i = 0; i < infoList.Count; i++)
            {
                if (i < srcObjCnt)
                {
                    m_BusinessCardList[i].gameObject.SetActive(true);
                    continue;
                }
                GameObject go_wardItem = UnityEngine.Object.Instantiate(m_PreCommonRewardItem.gameObject);
                BusinessCardItem businessCard = go_wardItem.GetComponent<BusinessCardItem>();

                businessCard.InitTemplate(m_PlayerCardParent);

                m_BusinessCardList.Add(businessCard);
            }
        }

        // The active cards always fill the first infoList.Count slots, so index i points to the
        // matching audience entry.
        for (int i = 0; i < m_BusinessCardList.Count; i++)
        {
            if (!m_BusinessCardList[i].gameObject.activeSelf)
                continue;
            BusinessCardItem cardItem = m_BusinessCardList[i];
            cardItem.RefreshUI(infoList[i]);
        }

        // With no audience left, the panel closes itself. This also happens when the call comes
        // from opening the panel.
        if (infoList.Count == 0)
        {
            m_IsOpen = false;
            ShowCards(IsOpen);
        }
    }

    public void ClearPlayerList()
    {
        // Removes entries from the front until the list is empty and calls ClearData on each one
        // that is not null. The next opening then starts with an empty pool.
        while (m_BusinessCardList.Count > 0)
        {
            BusinessCardItem item = m_BusinessCardList[0];
            m_BusinessCardList.RemoveAt(0);
            if (item != null)
            {
                item.ClearData();
            }
        }
    }

    public void OnClickShowCards()
    {
        // Only opening is blocked when there is no audience: a tip is shown and the state stays
        // closed. Closing is always allowed. The else branch covers every room type other than
        // WaitRoom.
        if (m_IsOpen == false)
        {
            if (m_RoomType == RoomType.WaitRoom)
            {
                List<WaitRoomPlayerInfo> audienList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Audiance);

                if (audienList.Count <= 0)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Match_NoAudience"), false);
                    return;
                }
            }
            else
            {
                List<PartyPlayerInfor> audienList = PartyLogic.partyLogic.GetAudiances();
                if (audienList == null || audienList.Count <= 0)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Match_NoAudience"), false);
                    return;
                }
            }
        }

        m_IsOpen = !m_IsOpen;
        ShowCards(m_IsOpen);
    }

    void ShowCards(bool toShow)
    {
        if (toShow)
        {
            RefreshPlayerList();
            // The arrow is flipped 180 degrees only after the slide-in tween finishes.
            TweenPosition.Tween(gameObject, m_RightPos.localPosition, true, EaseType.Spring, LoopType.None, 0.5f, () =>
            {
                m_DirectImage.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            });
        }
        else
        {
            ClearPlayerList();
            // Stops any running tween before the position snaps back, so a slide-in cannot
            // overwrite the closed position.
            TweenPosition.Deactive(gameObject);
            m_TransformSelf.localPosition = m_LeftPos.localPosition;
            m_DirectImage.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
