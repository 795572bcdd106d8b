/*
 * Draws one dancer seat of the wait room and turns clicks on it into seat requests. RefreshHole
 * reads the seat's state and its occupant from WaitRoomLogic for m_PositionId. It caches the
 * state, the occupant's host flag and the WaitRoomControl. OnClickSeatHole then acts on those
 * cached values, so it reflects the last refresh.
 */
using UnityEngine;
using Protocols;
using UnityEngine.UI;

public class WaitRoomSeatItem : MonoBehaviour
{
    //头像
    [SerializeField]
    private Image m_HeadImg;
    //头像挂载载体
    [SerializeField]
    private Image m_HeadTex;
    //关闭
    [SerializeField]
    private Image m_CloseIcon;
    //房主标签
    [SerializeField]
    private Image m_HostIcon;
    //位置，对应服务器协议的位置
    [SerializeField]
    private int m_PositionId;
    //头像载体
    [SerializeField]
    private GameObject m_HeadParent;

    /// <summary>
    /// Cached seat state; Enem is handled as an empty seat, Closed as a closed one, and any other
    /// value as occupied.
    /// </summary>
    private EPositionState mPosState = Protocols.EPositionState.Enem;

    /// <summary>
    /// True when the dancer sitting in this seat is the host, not whether the local player is.
    /// </summary>
    private bool m_IsHost = false;

    private WaitRoomControl m_WaitRoomControl;


    public void RefreshHole(WaitRoomControl waitRoomControl)
    {
        m_WaitRoomControl = waitRoomControl;
        mPosState = WaitRoomLogic.waitRoomlogic.GetPosStateByPosIndex(m_PositionId);
        WaitRoomPlayerInfo player = WaitRoomLogic.waitRoomlogic.GetPlayerByPosition(EDanceScenePlayerStatus.Dancer, m_PositionId);
        if (player != null)
        {
            m_IsHost = player.PlayerInfo.bHost;
            m_HostIcon.gameObject.SetActive(m_IsHost);
        }
        else
        {
            m_IsHost = false;
            m_HostIcon.gameObject.SetActive(false);
        }
        //格子里是关闭状态
        if(mPosState == EPositionState.Closed)
        {
            m_CloseIcon.gameObject.SetActive(true);
            m_HeadParent.SetActive(false);
        }
        //格子里为没人状态
        else if(mPosState == EPositionState.Enem)
        {
            m_CloseIcon.gameObject.SetActive(false);
            m_HeadParent.SetActive(false);
        }
        //格子里有人的状态
        else
        {
            m_CloseIcon.gameObject.SetActive(false);
            m_HeadParent.SetActive(true);
            m_HeadImg.gameObject.SetActive(true);
            m_HeadTex.gameObject.SetActive(false);
            // Occupied seats show a generic head picked from the state: Male maps to the male head
            // and every other occupied state to the female one.
            m_HeadImg.sprite = CommonUI.Instance.GetHeadSprite(mPosState == EPositionState.Male ? ESex.Male : ESex.Female);
        }
        
    }

    /// <summary>
    /// A seat held by the host ignores clicks; otherwise an empty seat is asked to close, a closed
    /// one to open, and an occupied one is passed to WaitRoomControl with its position.
    /// </summary>
    public void OnClickSeatHole()
    {
        //不是房主可以操作头像
        if(!m_IsHost)
        {
            //如果是空状态，关闭格子
            if (mPosState == EPositionState.Enem)
            {
                CloseDancePositionReq req = new CloseDancePositionReq();
                req.pos = m_PositionId;
                ClientNet.SendMessage(req);
            }
            else if (mPosState == EPositionState.Closed)
            {
                OpenDancePositionReq req = new OpenDancePositionReq();
                req.pos = m_PositionId;
                ClientNet.SendMessage(req);
            }
            else
            {
                //操作状态播放界面
                m_WaitRoomControl.OnHandleKickPlayerAndCloseHole(m_PositionId);
            }
        }
    }
}
