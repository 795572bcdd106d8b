/*
 * Places wedding participants on scene stand points and sets up their animation clips.
 * PlayerEnterScene uses StandPlayerPosition[0]: it trims the player list to the guest limit, puts
 * the groom, bride, groomsman and bridesmaid on fixed slots, fills empty attendant slots with
 * guests, then seats the remaining guests, and starts the CG animation. OnPlayPose uses
 * StandPlayerPosition[1] with the same slot layout and plays looping pose clips chosen with a room
 * seed. Both paths reparent each player under its slot transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeddingInScene : MonoBehaviour 
{
    public void PlayerEnterScene()
    {
        // Without a current scene behaviour and its dispatcher, nothing happens, including CG
        // playback.
        if (MSceneBehaviour.Current != null && MSceneBehaviour.Current.AniEventDisPatcher != null)
        {
            bool hasBridesmaids = false;
            bool hasGroomsmen = false;
            // A mask sex other than None selects the girl_marry clip variants and the groom slot
            // offset below.
            EMaskSex sex = WeddingRoomLogic.Instance.m_MaskSex;

            Transform[] posArray = MSceneBehaviour.Current.StandPlayerPosition[0].m_PlayerPosition;
            Transform trans = null;
            // Slot layout: 0 groom, 1 bride, 2 groomsman, 3 bridesmaid, and guests from 5 upward
            // (4 is skipped). With fewer than 9 slots nobody is placed, but the CG still plays.
            if (posArray.Length >= 9)
            {
                List<WeddingRoomPlayer> playerList = WeddingRoomLogic.Instance.GetPlayerListWithoutAudiance();
                // Runs until at most m_MaxGuestCount + 2 players remain; for example, a limit of 6
                // trims the list to 8. Each pass takes the first player: a guest with a game
                // player who is not the main player is stripped of animations and destroyed. The
                // main player and non-guests are moved to the back. A guest without a game player
                // is dropped from the list.
                while(playerList.Count > WeddingRoomLogic.Instance.m_MaxGuestCount + 2)
                {
                    WeddingRoomPlayer wpPlayer = playerList[0];
                    playerList.Remove(wpPlayer);

                    if (wpPlayer.m_PlayerStatus == Protocols.EWeddingScenePlayerStatus.Guest)
                    {
                        if (wpPlayer.m_GamePlayer != null)
                        {
                            wpPlayer.m_GamePlayer.RoleAni.RemoveAllAnimation();
                            wpPlayer.m_GamePlayer.RoleAni.RemoveMoveingScript();

							if(!wpPlayer.m_IsMainPlayer)
                            	GamePlayer.DestoryPlayer(wpPlayer.m_GamePlayer);
						    else
								playerList.Add(wpPlayer);
                        }
                    }
                    else
                    {
                        playerList.Add(wpPlayer);
					}
					GlobalFunc.LogError("guest count is larger than WeddingRoomLogic.Instance.m_MaxGuestCount:" + WeddingRoomLogic.Instance.m_MaxGuestCount + 2);
				}

				// Role players take their fixed slot, become the dispatcher's target for it and
				// receive role-specific clips.
				for (int index = 0; index < playerList.Count; ++index)
				{
					WeddingRoomPlayer wpPlayer = playerList[index];
					GamePlayer p = wpPlayer.m_GamePlayer;
					switch (wpPlayer.m_PlayerStatus)
					{
						case Protocols.EWeddingScenePlayerStatus.Bride:
							{
								trans = posArray[1];
								SetAniEventTarget(trans, p);

								//添加新建剪辑
								p.RoleAni.AddAniClip("w_bride_jinmen", "W_bride_jinmen");
								p.RoleAni.AddAniClip("w_bride_walk_loop", "W_bride_walk_loop");

								// For a masked couple (mask sex not None), the girl_marry clips are
								// registered under the same W_bride names, so playback by those
								// names picks up the variant.
								if (sex != EMaskSex.None)
								{
									p.RoleAni.AddAniClip("girl_marry_qianshou_girl", "W_bride_qianshou");
									p.RoleAni.AddAniClip("girl_marry_duishi_girl", "W_bride_duishi");
									p.RoleAni.AddAniClip("girl_marry_jiewenxunhuan_girl", "W_bride_jiewen_loop");
									p.RoleAni.AddAniClip("girl_marry_jiewenfenkai_girl", "W_bride_jiewenfenkai");
									p.RoleAni.AddAniClip("girl_marry_huishou_girl", "W_bride_huishou");
								}
								else
								{
									p.RoleAni.AddAniClip("w_bride_qianshou", "W_bride_qianshou");
									p.RoleAni.AddAniClip("w_bride_duishi", "W_bride_duishi");
									p.RoleAni.AddAniClip("w_bride_jiewen_loop", "W_bride_jiewen_loop");
									p.RoleAni.AddAniClip("w_bride_jiewenfenkai", "W_bride_jiewenfenkai");
									p.RoleAni.AddAniClip("w_bride_huishou", "W_bride_huishou");
								}
								break;
							}
						case Protocols.EWeddingScenePlayerStatus.Bridesmaid:
							{
								trans = posArray[3];
								SetAniEventTarget(trans, p);

								AddGuestAni(p);
								hasBridesmaids = true;
								break;
							}
						case Protocols.EWeddingScenePlayerStatus.Groom:
							{
								trans = posArray[0];
								SetAniEventTarget(trans, p);

								//添加新建剪辑
								p.RoleAni.AddAniClip("w_groom_wait", "W_groom_wait");

								if (sex != EMaskSex.None)
								{
									// Moves the groom slot itself, so the offset persists on that
									// transform after this call.
									trans.localPosition = new Vector3(0, 0.175f, 0.081f);

									p.RoleAni.AddAniClip("girl_marry_qianshou_boy", "W_groom_qianshou");
									p.RoleAni.AddAniClip("girl_marry_duishi_boy", "W_groom_duishi");
									p.RoleAni.AddAniClip("girl_marry_jiewenxunhuan_boy", "W_groom_jiewen_loop");
									p.RoleAni.AddAniClip("girl_marry_jiewenfenkai_boy", "W_groom_jiewenfenkai");
									p.RoleAni.AddAniClip("girl_marry_huishou_boy", "W_groom_huishou");
								}
								else
								{
									p.RoleAni.AddAniClip("w_groom_qianshou", "W_groom_qianshou");
									p.RoleAni.AddAniClip("w_groom_duishi", "W_groom_duishi");
									p.RoleAni.AddAniClip("w_groom_jiewen_loop", "W_groom_jiewen_loop");
									p.RoleAni.AddAniClip("w_groom_jiewenfenkai", "W_groom_jiewenfenkai");
									p.RoleAni.AddAniClip("w_groom_huishou", "W_groom_huishou");
								}
								break;
							}
						case Protocols.EWeddingScenePlayerStatus.Groomsman:
							{
								trans = posArray[2];
								SetAniEventTarget(trans, p);

								AddGuestAni(p);
								hasGroomsmen = true;
								break;
							}
						default:
							break;
					}
				}

				// Guests first fill a missing bridesmaid slot (3), then a missing groomsman slot
				// (2), then slots 5, 6 and so on. With both attendants present, the first guest
				// goes to 5 and the second to 6.
				int guestNum = 0;
				for (int index = 0; index < playerList.Count; ++index)
				{
					WeddingRoomPlayer wpPlayer = playerList[index];
					if (wpPlayer.m_PlayerStatus == Protocols.EWeddingScenePlayerStatus.Guest)
					{
						GamePlayer p = wpPlayer.m_GamePlayer;
						if (!hasBridesmaids)
						{
							trans = posArray[3];
							hasBridesmaids = true;
						}
						else if (!hasGroomsmen)
						{
							trans = posArray[2];
							hasGroomsmen = true;
						}
						else
						{
							++guestNum;
							trans = posArray[4 + guestNum];
						}
						SetAniEventTarget(trans, p);

						AddGuestAni(p);
					}
				}

				//挂点动画
				Transform bridePosTrans = posArray.Length > 9 ? posArray[9] : null;
				string path = "Church_effect/playersPostion/W_bride_zoulu/W_bride/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 R Finger2/Bip01 R Finger21";
				GameObject go = GameObject.Find(path);
				if (go != null && bridePosTrans != null)
				{
					bridePosTrans.SetParent(go.transform);
				}
			}
            // Started whether or not enough slots existed to place players.
            MSceneBehaviour.Current.AniEventDisPatcher.Instance.PlayCGAnimation();
        }
    }

    private void AddGuestAni(GamePlayer gamePlayer)
    {
        // Non-boys get w_wait01 and boys w_wait02, both registered as "stand"; guests and
        // attendants share these clip names.
        gamePlayer.RoleAni.AddAniClip(!gamePlayer.PlayerAttr.AttrData.IsBoy() ? "w_wait01" : "w_wait02", "stand");
        gamePlayer.RoleAni.AddAniClip("w_sahua", "sahua");
        gamePlayer.RoleAni.AddAniClip("w_lapao", "lapao");
        gamePlayer.RoleAni.AddAniClip("w_guzhang", "guzhang");
        gamePlayer.RoleAni.AddAniClip("w_huishou02", "huishou");
    }

	private void SetAniEventTarget(Transform playerTrans, GamePlayer gamePlayer)
    {
        AniEventDispatcher aniEventDisPatcher = MSceneBehaviour.Current.AniEventDisPatcher;
        // The dispatcher's target for the slot object becomes the player's body node. The player
        // is then parented under the slot, the body node takes the slot's name and gets an
        // AniEventReceiver, and each call adds another receiver.
        aniEventDisPatcher.Instance.ReplaceTargetGameObject(playerTrans.gameObject, gamePlayer.RoleBody.BodyNode.gameObject);

        SetPlayerTransParent(gamePlayer.transform, playerTrans);
        gamePlayer.RoleBody.BodyNode.name = playerTrans.name;
        gamePlayer.RoleBody.BodyNode.gameObject.AddComponent<AniEventReceiver>();
    }

    void OnEndWedding()
    {
        // Shows the quit button through a broadcast and hides the fireworks window.
        Messenger.Broadcast("U2U_Wedding_ShowQuitBtn");
        UIManager.HideUI(EWndID.UI_FireWorks);
    }

    void OnPlayPose()
    {
        bool hasBridesmaids = false;
        bool hasGroomsmen = false;

        if (MSceneBehaviour.Current != null)
        {
            Transform[] posArray = MSceneBehaviour.Current.StandPlayerPosition[1].m_PlayerPosition;
            Transform trans = null;
            if (posArray.Length >= 9)
            {
                // Seeds Unity's global random generator with the room seed; Range(1, 4) yields 1
                // to 3, so 2 selects "w_bride_pose02". GetRandPoseAniName then draws from this
                // same seeded sequence.
                Random.seed = WeddingRoomLogic.Instance.GetSeed();
                int posePrefIndex = Random.Range(1, 4);

                // Iterates m_GuestList, clearing each player's animations before assigning a pose;
                // slots follow the same layout as PlayerEnterScene.
                for (int index = 0; index < WeddingRoomLogic.Instance.m_GuestList.Count; ++index)
                {
                    WeddingRoomPlayer wpPlayer = WeddingRoomLogic.Instance.m_GuestList[index];
                    GamePlayer p = wpPlayer.m_GamePlayer;
                    p.RoleAni.RemoveAllAnimation();

                    EMaskSex sex = WeddingRoomLogic.Instance.m_MaskSex;

                    switch (wpPlayer.m_PlayerStatus)
                    {
                        case Protocols.EWeddingScenePlayerStatus.Bride:
                            {
                                trans = posArray[1];
                                SetPlayerTransParent(p.transform, trans);
                                string aniName = string.Empty;
                                if (sex != EMaskSex.None)
                                {
                                    aniName = "girl_w_bride_pose0" + posePrefIndex;
                                }
                                else
                                {
                                    aniName = "w_bride_pose0" + posePrefIndex;
                                }
                                AddAniAndPlay(p, aniName, "w_bride_pose");
                                
                                

                                break;
                            }
                        case Protocols.EWeddingScenePlayerStatus.Bridesmaid:
                            {
                                trans = posArray[3];
                                SetPlayerTransParent(p.transform, trans);
                                AddAniAndPlay(p, GetRandPoseAniName(p.PlayerAttr.AttrData.IsBoy()), "w_pose");
                                hasBridesmaids = true;
                                break;
                            }
                        case Protocols.EWeddingScenePlayerStatus.Groom:
                            {
                                trans = posArray[0];
                                SetPlayerTransParent(p.transform, trans);
                                string aniName = string.Empty;

                                if (sex != EMaskSex.None)
                                {
                                    aniName = "girl_w_groom_pose0" + posePrefIndex;
                                }
                                else
                                {
                                    aniName = "w_groom_pose0" + posePrefIndex;
                                }

                                AddAniAndPlay(p, aniName, "w_groom_pose");
                                break;
                            }
                        case Protocols.EWeddingScenePlayerStatus.Groomsman:
                            {
                                trans = posArray[2];
                                SetPlayerTransParent(p.transform, trans);
                                AddAniAndPlay(p, GetRandPoseAniName(p.PlayerAttr.AttrData.IsBoy()), "w_pose");
                                hasGroomsmen = true;
                                break;
                            }
                        default:
                            break;
                    }
                }

                // Guests fill a missing bridesmaid slot, then a missing groomsman slot, then slots
                // 5 and upward, exactly as at entry.
                int guestNum = 0;
                for (int index = 0; index < WeddingRoomLogic.Instance.m_GuestList.Count; ++index)
                {
                    WeddingRoomPlayer wpPlayer = WeddingRoomLogic.Instance.m_GuestList[index];
                    if (wpPlayer.m_PlayerStatus == Protocols.EWeddingScenePlayerStatus.Guest)
                    {
                        GamePlayer p = wpPlayer.m_GamePlayer;
                        p.RoleAni.RemoveAllAnimation();
                        if (!hasBridesmaids)
                        {
                            trans = posArray[3];
                            hasBridesmaids = true;
                        }
                        else if (!hasGroomsmen)
                        {
                            trans = posArray[2];
                            hasGroomsmen = true;
                        }
                        else
                        {
                            ++guestNum;
                            trans = posArray[4 + guestNum];
                        }
                        SetPlayerTransParent(p.transform, trans);
                        AddAniAndPlay(p, GetRandPoseAniName(p.PlayerAttr.AttrData.IsBoy()), "w_pose");
                    }
                }
            }
        }
    }

    private void SetPlayerTransParent(Transform gamePlayer, Transform parentTrans)
    {
        // Zeroed local rotation, position and unit scale make the player sit exactly on the slot.
        gamePlayer.SetParent(parentTrans);
        gamePlayer.localRotation = Quaternion.identity;
        gamePlayer.localPosition = Vector3.zero;
        gamePlayer.localScale = Vector3.one;
    }

    private void AddAniAndPlay(GamePlayer gamePlayer, string aniName, string newName)
    {
        Animation ownerAni = gamePlayer.RoleAni.OwnerAni;
        // The clip is registered under newName, set to loop and played at once.
        gamePlayer.RoleAni.AddAniClip(aniName, newName);
        ownerAni[newName].wrapMode = WrapMode.Loop;
        ownerAni.Play(newName);
    }

    private string GetRandPoseAniName(bool isMan)
    {
        string ret = string.Empty;
        List<string> aniNameList = new List<string>();
        // Boys pick from eight names (four boy and four girl poses); everyone else picks from the
        // four girl poses, since Range's integer upper bound is exclusive.
        if (isMan)
        {
            aniNameList.Add("w_boy_pose01");
            aniNameList.Add("w_boy_pose02");
            aniNameList.Add("w_boy_pose03");
            aniNameList.Add("w_boy_pose04");
        }

        aniNameList.Add("w_girl_pose01");
        aniNameList.Add("w_girl_pose02");
        aniNameList.Add("w_girl_pose03");
        aniNameList.Add("w_girl_pose04");
        ret = aniNameList[Random.Range(0, aniNameList.Count)];
        return ret;
    }
}
