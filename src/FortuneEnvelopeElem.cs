/*
 * Fills one row of a red envelope list from a RedEnvelopeInfo and reports clicks on that row.
 * ReFresh picks the state badge, shortens long wishes, and fills in the sender face, name, send
 * time and reward item. It also keeps the envelope id, which OnClick broadcasts later so another
 * view can open that envelope.
 */
using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class FortuneEnvelopeElem : MonoBehaviour
{
    [SerializeField]
    Text m_Wishes = null;

    [SerializeField]
    Image m_StateImage = null;

    [SerializeField]
    Sprite[] m_StateSprites = null;

    [SerializeField]
    FaceItem m_Head  = null;

    [SerializeField]
    Text m_RoleName = null;

    [SerializeField]
    Text m_SendTime = null;

    [SerializeField]
    CommonItemBase m_RewardItem = null;

    [SerializeField]
    Text m_RewardItemQuantity = null;

    int m_EnvelopeId = 0;

    /// <summary>
    /// Expired envelopes take sprite 2 without asking the envelope data. Otherwise NotFinish takes
    /// sprite 0, and Received and Complete share sprite 1. Any other state hides the badge, so
    /// m_StateSprites needs at least three entries.
    /// </summary>
    public void ReFresh(RedEnvelopeInfo infor)
    {
        m_StateImage.gameObject.SetActive(true);

        if(infor.expired)
        {
            m_StateImage.sprite = m_StateSprites[2];
        }
        else
        {
            EnvelopeState state = MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.GetEnvelopeState(infor);
            if (state == EnvelopeState.NotFinish)
            {
                m_StateImage.sprite = m_StateSprites[0];
            }
            else if (state == EnvelopeState.Received)
            {
                m_StateImage.sprite = m_StateSprites[1];
            }
            else if (state == EnvelopeState.Complete)
            {
                m_StateImage.sprite = m_StateSprites[1];
            }
            else
            {
                m_StateImage.gameObject.SetActive(false);
            }
        }

        m_EnvelopeId = infor.redEnvelopeId;

        // A 25-character message shows its first 18 characters plus "...", 21 in all. A message of
        // exactly 18 characters is shown unchanged.
        if (infor.message.Length <= 18)
        {
            m_Wishes.text = infor.message;
        }
        else
        {
            string longString = infor.message.Substring(0, 18);
            m_Wishes.text = longString + "...";
        }
        m_Head.InitImageItem(infor.senderId, (ESex)infor.senderSex, infor.baseInfo.headIcon, infor.baseInfo.headFrameID);
        m_RoleName.text = infor.senderName;
        // For example, 9:05 on 3 March 2024 shows as "2024/03/03 09:05".
        m_SendTime.text = infor.sendTime.ToString("yyyy/MM/dd HH:mm");
        m_RewardItem.InitItem(infor.rewardItem.itemId, true, true);
        m_RewardItem.SetViewVisible(true);
        ItemStaticData data = GlobalFunc.GetStaticDataById<ItemStaticData>(infor.rewardItem.itemId);
        // The "X" count shows only when the item has static data. An unknown id hides the count
        // but still shows the item icon.
        if (data != null)
        {
            m_RewardItemQuantity.gameObject.SetActive(true);
            m_RewardItemQuantity.text = "X" + infor.rewardItem.itemCount.ToString();
        }
        else
        {
            m_RewardItemQuantity.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        // Sends the id saved by the last ReFresh, which is 0 if ReFresh has not run yet.
        EventManager.BroadcastU2UEvent("U2U_Guild_OnShowEnveopeView", true, m_EnvelopeId, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
