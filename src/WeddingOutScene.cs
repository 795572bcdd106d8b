/*
 * Arranges players in the wedding scene using the first set of stand points. PlayerEnter places a
 * player and gives them movement animation. StartQiuhun hides the UI, enables the scene effect,
 * removes the spring camera control and stages the proposal. The couple goes to point 0 with the
 * proposal animation, the other guests go to point 2, and the scene camera is fixed at point 4.
 */
using Protocols;
using System;
using UnityEngine;

public class WeddingOutScene : MonoBehaviour
{
    /// <summary>
    /// 设置婚礼现场
    /// </summary>
    public void PlayerEnter(WeddingRoomPlayer player, bool isNewPlayerEnter)
    {
        // Point 3 is read, so at least four stand points are needed. With fewer, the player is
        // neither moved nor animated.
        Transform[] realPos = MSceneBehaviour.Current.StandPlayerPosition[0].m_PlayerPosition;
        if (realPos.Length >= 4)
        {
            // Newcomers and the main role always start at point 3. Anyone else is restored to
            // their server position.
            if (isNewPlayerEnter || player.m_GamePlayer.IsMainRole)
            {
                Transform newposition = realPos[3];
                player.m_GamePlayer.gameObject.transform.position = newposition.position;
                player.m_GamePlayer.gameObject.transform.rotation = newposition.rotation;
            }
            else
            {
                player.m_GamePlayer.gameObject.transform.position = new Vector3(player.fPosX, player.fPosY, player.fPosZ);
                // fOrient is applied as a rotation about the Y axis only.
                player.m_GamePlayer.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, player.fOrient, 0));
            }

            if (player.m_GamePlayer.RoleAni != null)
            {
                player.m_GamePlayer.RoleAni.AddMovingScript(true);
                player.m_GamePlayer.RoleAni.AddMoveAni();
            }
            else
            {
                GlobalFunc.LogError("NewPlayerEnter  the player's roleAni is not exist");
            }
        }
    }

    //请新人开始求婚
    public void StartQiuhun()
    {
        EventManager.BroadcastU2UEvent("U2U_Scene_HideUIShowSceneUI", MessengerMode.DONT_REQUIRE_LISTENER);
        EventManager.BroadcastU2UEvent("U2U_WeddingScene_HideSceneUI", MessengerMode.DONT_REQUIRE_LISTENER);
        CommonUI.Instance.AnnounceTips.ChangeRenderModeToOverlay();
        Transform[] realPos = MSceneBehaviour.Current.StandPlayerPosition[0].m_PlayerPosition;
        MSceneBehaviour.Current.Effect.SetActive(true);

        // The UI hiding, the effect and the camera control removal all happen even when the stand
        // point check below fails.
        if (MSceneBehaviour.Current.SpringCameraControl != null)
            UnityEngine.Object.Destroy(MSceneBehaviour.Current.SpringCameraControl);

        // The camera below reads index 4, so the scene needs at least five stand points.
        if (realPos.Length >= 5)
        {
            for (int i = 0; i < WeddingRoomLogic.Instance.m_GuestList.Count; i++)
            {
                WeddingRoomPlayer wrp = WeddingRoomLogic.Instance.m_GuestList[i];
                // Guests without a game player or role animation are skipped and keep their
                // current place.
                if (wrp != null && wrp.m_GamePlayer != null && wrp.m_GamePlayer.RoleAni != null)
                {
                    wrp.m_GamePlayer.RoleAni.RemoveMoveingScript();
                    wrp.m_GamePlayer.RoleAni.RemoveAllAnimation();

                    // The groom and the bride both go to point 0 and both play the proposal
                    // animation.
                    if (wrp.m_RoleId == WeddingRoomLogic.Instance.m_GroomId || wrp.m_RoleId == WeddingRoomLogic.Instance.m_BrideId)
                    {
                        wrp.m_GamePlayer.RoleAni.AddWeddingOutCoupleAni(WeddingRoomLogic.Instance.m_MaskSex);
                        wrp.m_GamePlayer.RoleAni.PlayQiuHun();
                        wrp.m_GamePlayer.gameObject.transform.position = realPos[0].position;
                        wrp.m_GamePlayer.gameObject.transform.rotation = realPos[0].rotation;
                    }
                    else
                    {
                        wrp.m_GamePlayer.gameObject.transform.position = realPos[2].position;
                        wrp.m_GamePlayer.gameObject.transform.rotation = realPos[2].rotation;
                    }
                }
            }

            Camera sceneCam = MSceneBehaviour.Current.CurSceneCamera;
            if (sceneCam != null)
            {
                sceneCam.transform.position = realPos[4].position;
                sceneCam.transform.rotation = realPos[4].rotation;
                // The camera culling mask for the player title layer is changed only when a scene
                // camera exists.
                MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_Title }, false);
            }
            else
            {
                GlobalFunc.LogError("sceneCam is not exist");
            }
        }
    }
}
