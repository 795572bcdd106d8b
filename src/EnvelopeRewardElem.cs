/*
 * Shows one opener's row in a red envelope result list: name, amount and head portrait, with the
 * background lit only when the opener is the local player. Refresh hides the best tag each time,
 * so ShowBesg must come after Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
public class EnvelopeRewardElem : MonoBehaviour
{
    [SerializeField]
    Text m_ReceiverName = null;
    [SerializeField]
    Text m_Quantity = null;
    [SerializeField]
    GameObject m_BestTag = null;
    [SerializeField]
    Image m_Bg = null;
    [SerializeField]
    FaceItem m_Head = null;
    public void Refresh(RedEnvelopeState info)
    {
        m_ReceiverName.text = info.openerName;
        m_Quantity.text = info.amount.ToString();
        m_BestTag.SetActive(false);
        // Compares the local player's role id with the opener id to mark the player's own row.
        if(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == info.openerId)
        {
            m_Bg.enabled = true;
        }
        else
        {
            m_Bg.enabled = false;
        }
        // The raw sex value is cast to ESex here.
        m_Head.InitImageItem(info.openerId,(ESex)info.sex, info.openerHeadIcon, info.openerHeadFrameID);
    }
    public void ShowBesg()
    {
        m_BestTag.SetActive(true);
    }
    public void SetVisible(bool isVisible)
    {
        this.gameObject.SetActive(isVisible);
    }
}
