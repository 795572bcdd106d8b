/*
 * Popup for opening one red envelope. ShowView fills in the sender's job and name, the wishes, a
 * size label and the face, then starts a looping scale pulse on the get button. OnClickGetBtn
 * sends the open request for the stored envelope id and spins the button. When the spin ends it
 * hides the view. IsRotateFinish is false only from the click until that spin ends.
 */
using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class GetEnvelopeView : MonoBehaviour
{
    [SerializeField]
    Text m_RoleName = null;

    [SerializeField]
    Text m_Wishes = null;

    [SerializeField]
    Text m_LevelText = null;

    [SerializeField]
    FaceItem m_Head = null;

    [SerializeField]
    Transform m_GetButton = null;

    int m_EnvelopeId = 0;
    public bool IsRotateFinish
    {
        get;
        set;
    }

    TweenScale m_GetBtnTween = null;

    public void ShowView(RedEnvelopeInfo info)
    {
        if(info == null)
        {
            return;
        }
        IsRotateFinish = true;
        m_EnvelopeId = info.redEnvelopeId;
        m_RoleName.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(info.senderjob) + "-" + info.senderName;
        m_Wishes.text = info.message;
        // Important maps to the big label and Normal to the middle label. Every other type falls
        // through to the small label.
        if(info.envelopeType == EnvelopeType.Important)
        {
            m_LevelText.text = SystemTips.GetTipsContent("Guild_SendEnvelopeBig");
        }
        else if(info.envelopeType == EnvelopeType.Normal)
        {
            m_LevelText.text = SystemTips.GetTipsContent("Guild_SendEnvelopeMiddle");
        }
        else
        {
            m_LevelText.text = SystemTips.GetTipsContent("Guild_SendEnvelopeSmall");
        }

        // Any earlier tween is re-enabled, and then a new ping-pong scale tween between the
        // button's scale and 0.95 every 0.2 seconds replaces the stored reference.
        if(m_GetBtnTween != null)
        {
            m_GetBtnTween.enabled = true;
        }
        m_GetBtnTween = TweenScale.Tween(m_GetButton.gameObject, new Vector3(0.95f, 0.95f, 1), EaseType.Linear, LoopType.Pingpong, 0.2f);

        m_Head.InitImageItem(info.senderId, (ESex)info.senderSex, info.baseInfo.headIcon, info.baseInfo.headFrameID);

        gameObject.SetActive(true);
    }

    public void HideView()
    {
        // The scale is reset to 1 so the next ShowView starts its pulse from full size. This only
        // happens once a tween has been made.
        if(m_GetBtnTween != null)
        {
            TweenScale.Deactive(m_GetButton.gameObject);
            m_GetButton.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        gameObject.SetActive(false);
        IsRotateFinish = true;
    }

    public void OnClickGetBtn()
    {
        // The request is sent before the half-second spin. The view closes from the tween
        // callback, not from any server reply.
        IsRotateFinish = false;
        DanceGroupOpenRedEnvelopeReq req = new DanceGroupOpenRedEnvelopeReq();
        req.redEnvelopeId = m_EnvelopeId;
        ClientNet.SendMessage(req);
        TweenRotation.Tween(m_GetButton.gameObject, new Vector3(0, 360, 0), true, EaseType.Linear, LoopType.None, 0.5f, delegate()
        {
            IsRotateFinish = true;
            HideView();
        });
    }

    public void OnClickClose()
    {
        HideView();
    }
}
