/*
 * Drives a player's body animation through two Unity systems: the legacy Animation component,
 * whose named clips all sit on layer 1 at weight 1, and an Animator, whose controller is loaded or
 * swapped by name and whose layers 0, 1 and 2 are faded against each other for normal dancing,
 * miss and show-time playback. AttachTo must run first, because nearly every method reads the
 * owner player. Clips registered through m_AllAni or m_NoviceTeachAnis are later stripped by
 * PlayerJustStand, RemoveAllAnimation or RemoveNoviceTeachAni. RemoveAnimatorCtrl resets the
 * Animator, releases the controller and equipment clips, and also runs on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Protocols;

public class PlayerAni : MonoBehaviour
{
    public static float s_StandActionPeriod = 30f;
    public static float s_AniBpm = 120f;

    /// <summary>
    /// Releasing here frees the controller and equipment clips loaded for this player when the
    /// object goes away.
    /// </summary>
    void OnDestroy()
	{
		RemoveAnimatorCtrl();
	}

	public bool InShowTime
	{
		get { return m_InShowTime; }
		set { m_InShowTime = value; }
	}

	string Stand { get { return "Stand"; } }
	string SitDown { get { return "SitDown"; } }
	string SitWait { get { return "SitWait"; } }
	string StandUp { get { return "StandUp"; } }

	/// <summary>
	/// Only ChangePlayerAnimation(PlayerMoveType) and AddMovingScript write this value inside this
	/// class.
	/// </summary>
	public PlayerMoveType CurMoveType {
		get { return m_CurMoveType; }
		set { m_CurMoveType = value; }
	}

	/// <summary>
	/// If the body has no Animation component, this getter adds one on first access, so callers
	/// always get a component.
	/// </summary>
	public Animation OwnerAni
	{
		get {
            if (m_OwnerAni == null)
            {
                m_OwnerAni = m_OwnerPlayer.RoleBody.BodyNode.gameObject.AddComponent<Animation>();
            }
			return m_OwnerAni;
		}
	}

	/// <summary>
	/// Unlike OwnerAni, this getter only looks the Animator up and caches it; it never adds one.
	/// </summary>
	public Animator OwnerAnimator
	{
		get {
			if (m_OwnerAnimator == null) {
				m_OwnerAnimator = m_OwnerPlayer.RoleBody.BodyNode.gameObject.GetComponent <Animator> ();
			}
			return m_OwnerAnimator;
		}
	}

	private CapsuleCollider playerCollider;
	private Rigidbody playerRigidbody;
	private PlayerMoveType m_CurMoveType = PlayerMoveType.Stand;
	private GamePlayer m_OwnerPlayer;
	private Animation m_OwnerAni;
	private Animator m_OwnerAnimator;
    /// <summary>
    /// Names of clips added through the Add/Prepare methods, so PlayerJustStand and
    /// RemoveAllAnimation can strip them again; the base Stand clip is never added here, so it
    /// survives those removals.
    /// </summary>
    private List<string> m_AllAni = new List<string>();
    /// <summary>
    /// Only the two dance-win clips of the non-teacher branch of PrepareNoviceTeachAni are recorded
    /// here.
    /// </summary>
    private List<string> m_NoviceTeachAnis = new List<string>();
	/// <summary>
	/// True while the dance is in the miss state; it selects which layer StopShowTimeAni restores
	/// and blocks non-love show time.
	/// </summary>
	private bool m_isMissing = false;
	private Coroutine m_Layer0Cor;
	private Coroutine m_Layer1Cor;
    private bool m_IsBoyAni = false;
	/// <summary>
	/// Name of the controller currently assigned, used to skip reloading the same one and to
	/// release it by name later.
	/// </summary>
	private string m_AnimatorCtrlName = string.Empty;
	private int m_CurLayer = 0;
	/// <summary>
	/// While true, UpdateDanceAni ignores miss updates; PlayShowTimeAni sets it, PlayDanceAni and
	/// the public setter clear it.
	/// </summary>
	private bool m_InShowTime = false;
    /// <summary>
    /// Equipment-related clip names loaded by LoadETradEquipModifyAni and released together in
    /// RemoveAnimatorCtrl.
    /// </summary>
    private List<string> m_ETradEquipModifyAniList = new List<string>();
	private bool m_SingleAni = true;


	/// <summary>
	/// The body node's existing Animation is reused when present; otherwise one is added before the
	/// stand clip is installed.
	/// </summary>
	public void AttachTo(GamePlayer ownerPlayer)
	{
		m_OwnerPlayer = ownerPlayer;
        m_OwnerAni = m_OwnerPlayer.RoleBody.BodyNode.animation; 
        if (m_OwnerAni == null)
        {
            m_OwnerAni = m_OwnerPlayer.RoleBody.BodyNode.gameObject.AddComponent<Animation>();
        }
		_AddAniClip();
	}

	//add the stand ani first
	void _AddAniClip()
	{
		// The stand clip is chosen by the player's sex and registered under the fixed name Stand,
		// so every later cross-fade back to Stand finds it regardless of which asset was used.
		string aniname = AnimationLoader.GetStandAni(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy());
		AnimationClip clip = AnimationLoader.GetAnimation(aniname);
		if (clip)
		{
			OwnerAni.AddClip(clip, Stand); 
			OwnerAni[Stand].wrapMode = WrapMode.Loop;
			OwnerAni[Stand].layer = 1;
			OwnerAni[Stand].weight = 1;
			// With a string argument this calls the overload that cross-fades to Stand and then
			// queues Stand again.
			ChangePlayerAnimation(Stand);
		}
		else
		{
            GlobalFunc.LogError("没有加载到这个资源：" + aniname);
		}
	}

	public bool IsPlaying(string name)
	{
		return OwnerAni.IsPlaying(name);
	}

	public void Stop(string name)
	{
		OwnerAni.Stop(name);
	}

	public void Stop()
	{
		OwnerAni.Stop();
	}

	/// <summary>
	/// Coroutine: when the name differs from the current one, the old controller is released first
	/// and the new one is downloaded before being assigned; when the name matches, the download is
	/// skipped and only speed and controller are reapplied.
	/// </summary>
	public IEnumerator LoadAnimatorCtrl(string controllerName, float speed = 1f)
	{
		if (m_AnimatorCtrlName != controllerName)
		{
			if (!string.IsNullOrEmpty(m_AnimatorCtrlName))
			{
				RemoveAnimatorCtrl();
			}
			m_AnimatorCtrlName = controllerName;
			var itor = ControllerLoader.DownloadController(controllerName);
			// Driving the loader's enumerator by hand and yielding one frame per step keeps the
			// download spread across frames inside this coroutine.
			while(itor.MoveNext())
				yield return null;
		}
		OwnerAnimator.speed = speed;
        OwnerAnimator.runtimeAnimatorController = ControllerLoader.GetRuntimeControllerByName(controllerName);
	}

	/// <summary>
	/// Same bookkeeping as LoadAnimatorCtrl but with no download, so the controller must already be
	/// available from ControllerLoader.
	/// </summary>
	public void AddAnimatorCtrl(string controllerName, float speed)
	{
		if (m_AnimatorCtrlName != controllerName)
		{
			if (!string.IsNullOrEmpty(m_AnimatorCtrlName))
			{
				RemoveAnimatorCtrl();
			}
			m_AnimatorCtrlName = controllerName;
		}
		OwnerAnimator.speed = speed;
        OwnerAnimator.runtimeAnimatorController = ControllerLoader.GetRuntimeControllerByName(controllerName);

	}

	/// <summary>
	/// Wraps the current controller in an override controller in which each key is a clip name from
	/// the original and each value an asset name loaded via AnimationLoader; it does nothing when
	/// no controller is assigned or the map is null or empty.
	/// </summary>
	public void ReplaceAni(Dictionary<string, string> dicAni)
	{
		if (OwnerAnimator.runtimeAnimatorController != null && dicAni != null && dicAni.Count > 0)
		{
            AnimatorOverrideController newController = new AnimatorOverrideController();
			newController.runtimeAnimatorController = OwnerAnimator.runtimeAnimatorController;
			foreach(var v in dicAni)
			{
				newController[v.Key] = AnimationLoader.GetAnimation(v.Value);
			}
			OwnerAnimator.runtimeAnimatorController = newController;
		}
	}

    /// <summary>
    /// Registers any loaded clip under a caller-chosen name; each call appends that name to
    /// m_AllAni, even when it is already listed.
    /// </summary>
    public void AddAniClip(string aniName, string newName)
    {
        AnimationClip clip = AnimationLoader.GetAnimation(aniName);
        if (clip)
        {
            OwnerAni.AddClip(clip, newName);
            OwnerAni[newName].layer = 1;
            OwnerAni[newName].weight = 1;
            m_AllAni.Add(newName);
        }
        else
        {
            GlobalFunc.LogError("没有加载到这个资源：" + aniName);
        }
    }

	/// <summary>
	/// Exhibition clips exist only for ids 1 to 4 and are named by id, e.g. id 3 gives
	/// ExhibitonAnimation3; an existing state with that name makes the call return at once.
	/// </summary>
	public void AddExhibitonAnimation(bool isMan, int id)
	{
		string name = "ExhibitonAnimation" + id;
		if (OwnerAni[name] != null)
		{
			return;
		}

		AnimationClip clip = null;
		string aniName = string.Empty;
		if (id <= 4 && id >=1)
		{
			clip = AnimationLoader.GetAnimation(AnimationLoader.GetExhibitionAnimation(id, isMan));
			aniName = AnimationLoader.GetExhibitionAnimation(id, isMan);
		}
		else
		{
			return;
		}
		if (clip != null)
		{
			OwnerAni.AddClip(clip, name);
            // Once lets the clip play a single time and stop.
            OwnerAni[name].wrapMode = WrapMode.Once;
			OwnerAni[name].layer = 1;
			OwnerAni[name].weight = 1;
		}
		else
		{
            GlobalFunc.LogError("没有加载到这个资源：" + aniName);
		}
	}

    /// <summary>
    /// The walk clip is registered under PlayerMoveType.Walk.ToString(), so
    /// ChangePlayerAnimation(PlayerMoveType.Walk) can cross-fade to it by that name.
    /// </summary>
    public void AddMoveAni()
    {
		//add walk ani
		AnimationClip clip = AnimationLoader.GetAnimation(AnimationLoader.GetWalkAni(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy()));
		if (clip)
		{	
			OwnerAni.AddClip(clip, PlayerMoveType.Walk.ToString());
			OwnerAni[PlayerMoveType.Walk.ToString()].wrapMode = WrapMode.Loop;
			OwnerAni[PlayerMoveType.Walk.ToString()].layer = 1;
			OwnerAni[PlayerMoveType.Walk.ToString()].weight = 1;
            m_AllAni.Add(PlayerMoveType.Walk.ToString());
		}
		else
		{
            GlobalFunc.LogError("没有加载到这个资源：" + AnimationLoader.GetWalkAni(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy()));
		}
    }

	/// <summary>
	/// Installs a one-shot clip named qiuhun and a looping clip named qiuhunwait; PlayQiuHun plays
	/// them in that order.
	/// </summary>
	public void AddWeddingOutCoupleAni(EMaskSex maskSex)
	{
		bool isBoy = m_OwnerPlayer.PlayerAttr.AttrData.IsBoy();
		// The variant depends on whether this player's own MaskSex is set, while maskSex from the
		// caller is passed on separately.
		bool isHoodJean = (m_OwnerPlayer.PlayerAttr.AttrData.MaskSex == EMaskSex.None ? false : true);
		string aniName = AnimationLoader.GetCoupeQiuHun(isBoy, maskSex, isHoodJean);
		AnimationClip clip = AnimationLoader.GetAnimation(aniName);
		if (clip)
		{	
			OwnerAni.AddClip(clip, "qiuhun");
			OwnerAni["qiuhun"].wrapMode = WrapMode.Once;
			OwnerAni["qiuhun"].layer = 1;
			OwnerAni["qiuhun"].weight = 1;
			m_AllAni.Add("qiuhun");
		}
		else
		{
			GlobalFunc.LogError("没有加载到这个资源：" + aniName);
		}

		string aniWaitName = AnimationLoader.GetCoupeQiuHunWait(isBoy, maskSex, isHoodJean);
		clip = AnimationLoader.GetAnimation(aniWaitName);
		if (clip)
		{	
			OwnerAni.AddClip(clip, "qiuhunwait");
			OwnerAni["qiuhunwait"].wrapMode = WrapMode.Loop;
			OwnerAni["qiuhunwait"].layer = 1;
			OwnerAni["qiuhunwait"].weight = 1;
			m_AllAni.Add("qiuhunwait");
		}
		else
		{
			GlobalFunc.LogError("没有加载到这个资源：" + aniWaitName);
		}
	}

	/// <summary>
	/// Sets up physics and movement components on the player root, reusing any that already exist;
	/// RemoveMoveingScript destroys them again.
	/// </summary>
	public void AddMovingScript(bool AddMoveAniScript = true)
	{
        CurMoveType = PlayerMoveType.Stand;
		GameObject bodyRoot = m_OwnerPlayer.gameObject;
        playerCollider = bodyRoot.GetComponent<CapsuleCollider>();
        if (playerCollider == null)
        {
            playerCollider = bodyRoot.AddComponent<CapsuleCollider>();
        }
        // A vertical capsule (direction 1 is the Y axis) 1.8 high and 0.2 in radius, centred at
        // 0.87, so it spans roughly from ground level to head height.
        playerCollider.center = new Vector3(0, 0.87f, 0);
        playerCollider.radius = 0.2f;
        playerCollider.height = 1.8f;
        playerCollider.direction = 1;

		//用于空中下落的刚体组建
        playerRigidbody = bodyRoot.GetComponent<Rigidbody>();
        if (playerRigidbody == null)
        {
            playerRigidbody = bodyRoot.AddComponent<Rigidbody>();
        }
        else
        {
            GlobalFunc.Log("double addcommponent rigidbody");
        }
        playerRigidbody.useGravity = true;
        // Freezing X and Z rotation lets gravity and collisions move the body without tipping it
        // over; only turning around Y is left free.
        playerRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        m_OwnerPlayer.MovementMotor = bodyRoot.GetComponent<PlayerMovementMotor>();
        if (m_OwnerPlayer.MovementMotor == null)
        {
            m_OwnerPlayer.MovementMotor = bodyRoot.AddComponent <PlayerMovementMotor>();
        }
        // The flag picks either the Animation-based or the Animator-based move controller for the
        // root.
        if (AddMoveAniScript)
        {
			if (bodyRoot.GetComponent<AnimationMoveController>() == null)
			{
				bodyRoot.AddComponent <AnimationMoveController>();
			}
        }
        else
        {
			if (bodyRoot.GetComponent<AnimatorMoveController>() == null)
			{
				bodyRoot.AddComponent <AnimatorMoveController>();
			}
        }
        // Only the main role receives PlayerMoveController.
        if (m_OwnerPlayer.IsMainRole)
        {
			if (bodyRoot.GetComponent<PlayerMoveController>() == null)
			{
				bodyRoot.AddComponent<PlayerMoveController>();
			}
        }
    }

	//这个主要用于删除玩家身上的不需要的脚本
    public void RemoveMoveingScript()
    {
        GameObject bodyRoot = m_OwnerPlayer.gameObject;
        if (bodyRoot != null)
        {
            AnimationMoveController moveController = bodyRoot.GetComponent<AnimationMoveController>();
            if (moveController != null)
            {
                GameObject.Destroy(moveController);
            }

			AnimatorMoveController moveController2 = bodyRoot.GetComponent<AnimatorMoveController>();
			if (moveController2 != null)
			{
				GameObject.Destroy(moveController2);
			}

            PlayerMovementMotor movementMotor = bodyRoot.GetComponent<PlayerMovementMotor>();
            if (movementMotor != null)
            {
                GameObject.Destroy(movementMotor);
            }
            // The rigidbody and collider are destroyed through the references cached by
            // AddMovingScript rather than looked up again.
            if (playerRigidbody != null)
            {
                GameObject.Destroy(playerRigidbody);
            }
            if (playerCollider != null)
            {
                GameObject.Destroy(playerCollider);
            }

            if (m_OwnerPlayer.IsMainRole)
            {
                PlayerMoveController playerController = bodyRoot.GetComponent<PlayerMoveController>();
                if (playerController != null)
                {
                    GameObject.Destroy(playerController);
                }
            }
        }
    }

	//更换玩家动作
	public void ChangePlayerAnimation(PlayerMoveType moveType)
	{
		// The enum's ToString must match a registered clip name, for example Stand or Walk as
		// added by _AddAniClip and AddMoveAni.
		m_CurMoveType = moveType;
        OwnerAni.CrossFade(moveType.ToString());
	}

	/// <summary>
	/// A teacher gets a different looping Stand clip plus good and social one-shot clips; a learner
	/// gets the two dance-win clips.
	/// </summary>
	public void PrepareNoviceTeachAni(bool isTeacher)
	{
		if (isTeacher)
		{
			AnimationClip clip = OwnerAni.GetClip(AnimationLoader.GetStandAni(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy()));
			if (clip != null)
			{
				OwnerAni.RemoveClip(clip);
			}
			AnimationClip stand = AnimationLoader.GetAnimation(AnimationLoader.GetGuideWaitAni());
			// Re-adding under the name Stand replaces the stand clip, so later returns to Stand
			// use the guide-wait animation.
			OwnerAni.AddClip(stand, Stand); 
			OwnerAni[Stand].wrapMode = WrapMode.Loop;
			OwnerAni[Stand].layer = 1;
			OwnerAni[Stand].weight = 1;
			OwnerAni.CrossFade(Stand);


			// The good and social clips are registered under their asset names and are not
			// recorded in m_NoviceTeachAnis, so RemoveNoviceTeachAni leaves them in place.
			string goodName = AnimationLoader.GetGuideGoodAni();
			AnimationClip good = AnimationLoader.GetAnimation(goodName);
			OwnerAni.AddClip(good, goodName);
			OwnerAni[goodName].wrapMode = WrapMode.Once;
			OwnerAni[goodName].layer = 1;
			OwnerAni[goodName].weight = 1;	

			string socialName = AnimationLoader.GetGuideSocialAni();
			AnimationClip social = AnimationLoader.GetAnimation(socialName);
			OwnerAni.AddClip(social, socialName);
			OwnerAni[socialName].wrapMode = WrapMode.Once;
			OwnerAni[socialName].layer = 1;
			OwnerAni[socialName].weight = 1;
		}
		else
		{
			string winanimation = AnimationLoader.GetDanceWinAni_Round1(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy());
			AnimationClip clip = AnimationLoader.GetAnimation(winanimation);
			OwnerAni.AddClip(clip, winanimation); 
			OwnerAni[winanimation].wrapMode = WrapMode.Once;
			OwnerAni[winanimation].layer = 1;
			OwnerAni[winanimation].weight = 1;
            m_NoviceTeachAnis.Add(winanimation);

			winanimation = AnimationLoader.GetDanceWinAni_Round2(m_OwnerPlayer.PlayerAttr.AttrData.IsBoy());
			clip = AnimationLoader.GetAnimation(winanimation);
			OwnerAni.AddClip(clip, winanimation); 
			OwnerAni[winanimation].wrapMode = WrapMode.Once;
			OwnerAni[winanimation].layer = 1;
			OwnerAni[winanimation].weight = 1;
            m_NoviceTeachAnis.Add(winanimation);
        }
    }

    public void PrepareWaitRoomAni()
    {
		// Sex is read from the Sex field here, while other methods call IsBoy().
		bool isBoy = m_OwnerPlayer.PlayerAttr.AttrData.Sex == Protocols.ESex.Male ? true : false;
        string sitdownandi = AnimationLoader.GetSitDownAni(isBoy);
        string sitwandani = AnimationLoader.GetSitWaitAni(isBoy);	
        string standupandi = AnimationLoader.GetStandUpAni(isBoy);	
       
        // Each clip is added under a fixed state name (SitDown, SitWait, StandUp) and recorded in
        // m_AllAni, so PlayerJustStand removes them again.
        if (OwnerAni.GetClip(sitdownandi) == null)
        {
            AnimationClip clip = AnimationLoader.GetAnimation(sitdownandi);
            OwnerAni.AddClip(clip, SitDown);
            OwnerAni[SitDown].wrapMode = WrapMode.Once;
            OwnerAni[SitDown].layer = 1;
            OwnerAni[SitDown].weight = 1;
            m_AllAni.Add(SitDown);
        }
        if (OwnerAni.GetClip(sitwandani) == null)
        {
            AnimationClip clip = AnimationLoader.GetAnimation(sitwandani);
            OwnerAni.AddClip(clip, SitWait);
            OwnerAni[SitWait].wrapMode = WrapMode.Loop;
            OwnerAni[SitWait].layer = 1;
            OwnerAni[SitWait].weight = 1;
            m_AllAni.Add(SitWait);
        }
        if (OwnerAni.GetClip(standupandi) == null)
        {
            AnimationClip clip = AnimationLoader.GetAnimation(standupandi);
            OwnerAni.AddClip(clip, StandUp);
            OwnerAni[StandUp].wrapMode = WrapMode.Once;
            OwnerAni[StandUp].layer = 1;
            OwnerAni[StandUp].weight = 1;
            m_AllAni.Add(StandUp);
        }
    }

    public void PlayerSitDown()
    {
        OwnerAni.CrossFade(SitDown);
        // The queued SitWait starts only after SitDown finishes, with no extra fade, and then
        // loops.
        OwnerAni.CrossFadeQueued(SitWait, 0f, QueueMode.CompleteOthers);
    }

    public void PlayerStandUp()
    {
        // StandUp is played only from the seated loop; in any other state the player fades
        // straight to Stand.
        if (OwnerAni.IsPlaying(SitWait))
        {
            OwnerAni.CrossFade(StandUp);
            OwnerAni.CrossFadeQueued(Stand, 0f, QueueMode.CompleteOthers);
        }
        else
        {
            OwnerAni.CrossFade(Stand);
        }
    }

	/// <summary>
	/// Requires AddWeddingOutCoupleAni to have added both clips first.
	/// </summary>
	public void PlayQiuHun()
	{
		OwnerAni.CrossFade("qiuhun");
		OwnerAni.CrossFadeQueued("qiuhunwait", 0f, QueueMode.CompleteOthers);
	}

    /// <summary>
    /// Plays any one-shot clip and queues Stand to start once it completes, so the player returns
    /// to standing.
    /// </summary>
    public void ChangePlayerAnimation(string ani)
    {
        OwnerAni.CrossFade(ani);
        OwnerAni.CrossFadeQueued(Stand, 0f, QueueMode.CompleteOthers);
    }

	//展示服装的动作
	public IEnumerator PlayExhibitionAnimation(int id)
	{
		// Coroutine: the exhibition clip is loaded for the player's sex before the state is added
		// and played.
		IEnumerator itor = AnimationLoader.LoadExhibitionAni(id, m_OwnerPlayer.PlayerAttr.AttrData.Sex == Protocols.ESex.Male ? true : false);
		while(itor.MoveNext())
			yield return null;

		AddExhibitonAnimation(m_OwnerPlayer.PlayerAttr.AttrData.Sex == Protocols.ESex.Male ? true : false, id);
		// The out-of-range id is reported only after the load has run, since AddExhibitonAnimation
		// already ignores it.
		if (id < 1 || id > 4)
		{
            GlobalFunc.LogError("there is no ExhibitionAnimation:" + id);
		}
		else
		{
			string animationName = "ExhibitonAnimation" + id;
			AnimationState state = OwnerAni[animationName];
			if (state == null)
			{
				GlobalFunc.LogError("there is no Animation name :" + animationName);
			}
			else
			{
				// Stopping first restarts a clip that is already playing from its beginning.
				if (IsPlaying(animationName))
				{
					Stop(animationName);
				}
				OwnerAni.Play(animationName);
			}
		}
	}

	//加载装备相关动作
	public IEnumerator LoadETradEquipModifyAni(List<string> aniList)
	{
		// Coroutine that loads the listed clips one after another; empty names and names already
		// recorded are skipped.
		for (int i = 0; i < aniList.Count; ++i)
		{
			string aniName = aniList[i];
			// The name is recorded before its load finishes, so a second request for it while
			// loading will not start another load.
			if (!string.IsNullOrEmpty(aniName) && !m_ETradEquipModifyAniList.Contains(aniName))
			{
				m_ETradEquipModifyAniList.Add(aniName);
				AnimationLoader aniLoader = AnimationLoader.LoadAnimation(aniName);
				while(aniLoader != null && !aniLoader.AssetReady)
				{
					yield return null;
				}
			}
		}
	}

	//播放动作后需要先回到准备状态
    public void PlayerJustStand()
    {
        // StopAll halts every other clip during the 0.1 second fade to Stand, and only then are
        // the tracked clips removed.
        OwnerAni.CrossFade(Stand, 0.1f, PlayMode.StopAll);
        for(int i = 0; i < m_AllAni.Count; ++i)
        {
            string aniName = m_AllAni[i];
            AnimationClip clip = OwnerAni.GetClip(aniName);
            if (clip != null)
            {
                OwnerAni.RemoveClip(clip);
                // Remove shifts the later entries left, so the index steps back to check the entry
                // that moved into this slot; entries whose clip is already gone stay in the list.
                m_AllAni.Remove(aniName);
                --i;
            }
        }
    }

    /// <summary>
    /// Once the Start parameter is true, repeated calls do nothing; the first call resets the miss
    /// and show-time flags and stores boy and single so StopShowTimeAni can restore them.
    /// </summary>
    public void PlayDanceAni(bool isSingle, bool isBoy)
    {
		if (!OwnerAnimator.GetBool ("Start")) {
			m_isMissing = false;
            m_IsBoyAni = isBoy;
			m_SingleAni = isSingle;
			OwnerAnimator.SetBool ("Single", isSingle);
            OwnerAnimator.SetBool("Boy", isBoy);
            OwnerAnimator.SetBool("Start", true);
			m_InShowTime = false;
		}
    }

    public void PlayerUIDisplayAni(bool isSingle, bool isBoy, bool isMask)
    {
        // Rebind resets the Animator to its default state before new lower-case parameters are
        // set, so each call starts the display from the beginning; PlayerMallTryOnAni and
        // ModelShowerDanceAni work the same way.
        OwnerAnimator.Rebind();
        OwnerAnimator.SetBool("boy", isBoy);
        OwnerAnimator.SetBool("single", isSingle);
        OwnerAnimator.SetBool("mask", isMask);
        OwnerAnimator.SetTrigger("start");
    }

	public void PlayerMallTryOnAni(bool isBoy, int aniNum)
	{
		OwnerAnimator.Rebind();
		OwnerAnimator.SetBool("boy", isBoy);
		OwnerAnimator.SetInteger("aninum", aniNum);
		OwnerAnimator.SetTrigger("start");
	}

	public void ModelShowerDanceAni(bool isBoy, bool isSingle, bool showtime)
	{
		OwnerAnimator.Rebind();
		OwnerAnimator.SetBool("boy", isBoy);
		OwnerAnimator.SetBool("single", isSingle);
		OwnerAnimator.SetBool("showtime", showtime);
		OwnerAnimator.SetTrigger("start");
	}

    /// <summary>
    /// Cross-fades to Stand, strips the clips tracked in m_AllAni, then releases the Animator
    /// controller and equipment clips.
    /// </summary>
    public void RemoveAllAnimation()
    {
        OwnerAni.CrossFade(Stand);
        for (int i = 0; i < m_AllAni.Count; ++i)
        {
            string aniName = m_AllAni[i];
            AnimationClip clip = OwnerAni.GetClip(aniName);
            if (clip != null)
            {
                OwnerAni.RemoveClip(clip);
                m_AllAni.Remove(aniName);
                --i;
            }
        }

		RemoveAnimatorCtrl();
    }

	//当舞台中止播放，会走这里，应该只出现在场景切换后
	public void RemoveAnimatorCtrl()
	{
		// Stops the show-time polling first, so UpdateCheckEnd cannot run against a cleared
		// controller.
		if (IsInvoking("UpdateCheckEnd")) 
		{
			CancelInvoke("UpdateCheckEnd");
		}
		OwnerAnimator.speed = 1;
		OwnerAnimator.runtimeAnimatorController = null;
        // The release is made by the stored name, which is then cleared, so a later load of the
        // same controller is treated as new.
        ControllerLoader.ReleaseControllerByName(m_AnimatorCtrlName);
		m_AnimatorCtrlName = string.Empty;
        // Equipment clips loaded by LoadETradEquipModifyAni are released here together with the
        // controller.
        AnimationLoader.ReleaseAniList(m_ETradEquipModifyAniList);
        m_ETradEquipModifyAniList.Clear();
	}

    public void RemoveNoviceTeachAni()
    {
        OwnerAni.CrossFade(Stand);
        // Same backward-step removal as in PlayerJustStand, applied to m_NoviceTeachAnis.
        for (int i = 0; i < m_NoviceTeachAnis.Count; ++i)
        {
            string aniName = m_NoviceTeachAnis[i];
            AnimationClip clip = OwnerAni.GetClip(aniName);
            if (clip != null)
            {
                OwnerAni.RemoveClip(clip);
                m_NoviceTeachAnis.Remove(aniName);
                --i;
            }
        }

		RemoveAnimatorCtrl();
    }
		
	//当播放这里的时候，说明大约已经在【最后序列】（round2）
	public void PlayShowTimeAni(bool isLoveShowTime, bool isSuccess = false, int index = 1, bool isBoy = false)
	{
		// The flag is set before the miss check, so it stays true even when a non-love show time
		// returns early while missing.
		m_InShowTime = true;
		// Love show time is a paired animation: Single is forced false, and SuccessNum is set to 1
		// only on success.
		if (isLoveShowTime)
		{
			if (isSuccess)
			{
				OwnerAnimator.SetInteger ("SuccessNum", 1);
			}
			OwnerAnimator.SetBool ("Single", false);
			OwnerAnimator.SetBool("Success", isSuccess);
            OwnerAnimator.SetBool("Boy", isBoy);
		}
		else
		{
			if (m_isMissing)
			{
				return;
			}
			OwnerAnimator.SetBool ("Single", true);
		}
		// Layer 0 holds normal dancing, layer 1 the miss animation and layer 2 show time; the
		// current weights are where each fade starts.
		float srcWeight0 = OwnerAnimator.GetLayerWeight (0);
		float srcWeight1 = OwnerAnimator.GetLayerWeight (1);
		float srcWeight2 = OwnerAnimator.GetLayerWeight (2);

		//这里主要是用来播放剪头以及miss插播动作，因而就强行改变layer=1（miss动作）的权重 
		//用于动作插播
		StartCoroutine (FadeTo (1, srcWeight1, 0f, 0.3f));
		// All three 0.3 second fades run at once: layers 0 and 1 fall to 0 while layer 2 rises to
		// 1.
		StartCoroutine (FadeTo (0, srcWeight0, 0f, 0.3f));
		StartCoroutine (FadeTo (2, srcWeight2, 1f, 0.3f));
        
		// The polling starts after 1 second and then checks every 0.1 seconds until layer 2
		// reaches a state tagged End.
		OwnerAnimator.SetTrigger ("ShowTime");
		InvokeRepeating("UpdateCheckEnd", 1, 0.1f);
	}

	/// <summary>
	/// Runs repeatedly through InvokeRepeating; it does nothing until layer 2's current state
	/// carries the End tag.
	/// </summary>
	void UpdateCheckEnd()
	{
		//这里相当于是见到了了cominuty动画中被使用的空白动作
		//当播放出来以后就迅速截断还原 相当于是动作数据存储作用
		if (OwnerAnimator.GetCurrentAnimatorStateInfo(2).IsTag("End"))
		{
			StopShowTimeAni();
			return;
		}
	}

	void StopShowTimeAni()
	{
		// Cancelling first ensures that the fades below are started only once.
		CancelInvoke("UpdateCheckEnd");

        float srcWeight0 = OwnerAnimator.GetLayerWeight(0);
        float srcWeight1 = OwnerAnimator.GetLayerWeight(1);
        float srcWeight2 = OwnerAnimator.GetLayerWeight(2);

		// The layer weights return to whichever state was active before the show time: the miss
		// loop on layer 1 or normal dancing on layer 0.
		if (m_isMissing)
		{
			//这里表示停止插播以后立即恢复到miss循环动作
			StartCoroutine(FadeTo(0, srcWeight0, 0f, 0.3f));
			StartCoroutine(FadeTo(1, srcWeight1, 1f, 0.3f));
			StartCoroutine(FadeTo(2, srcWeight2, 0f, 0.3f));
		}
		else
		{
			//这里表示停止插播以后立即恢复到正常形态
			StartCoroutine(FadeTo(0, srcWeight0, 1f, 0.3f));
			StartCoroutine(FadeTo(1, srcWeight1, 0f, 0.3f));
			StartCoroutine(FadeTo(2, srcWeight2, 0f, 0.3f));
		}
        
        // Boy and Single are restored from PlayDanceAni's values, because a love show time
        // overwrote them. m_InShowTime is not cleared here.
        OwnerAnimator.SetBool("Boy", m_IsBoyAni);
        OwnerAnimator.SetBool("Single", m_SingleAni);
	}
		
	//这儿应该是这个代码的核心
	//当miss以及还原的时候一定会调用过这里
	public void UpdateDanceAni(bool isMiss)
	{
		// The show-time layer is faded out whenever it has weight. A change from missing to not
		// missing fades layer 0 in and layer 1 out. The opposite change fades them the other way
		// and fires Miss. A repeated miss re-applies those fades and fires Miss again.
		float srcWeight0 = OwnerAnimator.GetLayerWeight(0);
		float srcWeight1 = OwnerAnimator.GetLayerWeight(1);
		float srcWeight2 = OwnerAnimator.GetLayerWeight(2);
			
		// During show time, miss updates are ignored so they cannot fight the layer-2 fade started
		// by PlayShowTimeAni.
		if (m_InShowTime) {
			return;
		}
		if (srcWeight2 > 0) 
		{
			StartCoroutine(FadeTo(2, srcWeight2, 0f, 0.3f));
		}
		//这里是判断miss这个布尔值进行播放和解除miss动作的两个过程
		//isMiss 是布尔值 服务器是 1 或者 0
		//这里是还原
		if (m_isMissing && !isMiss)
		{
			// The weights are compared before fading, so a layer that is already at its target
			// does not get a redundant coroutine.
			m_isMissing = isMiss;
			if (srcWeight0 < 1f)
			{
				StartCoroutine(FadeTo(0, srcWeight0, 1f, 0.3f));
			}
			if (srcWeight1 > 0)
			{
				StartCoroutine(FadeTo(1, srcWeight1, 0f, 0.3f));
			}
		}
		//这里是播放播放miss开始的for
		else if (!m_isMissing && isMiss)
		{
			// The flag changes before the trigger fires, so a following call with the same value
			// falls into the repeat branch.
			m_isMissing = isMiss;
			if (srcWeight0 > 0)
			{
				StartCoroutine(FadeTo(0, srcWeight0, 0f, 0.3f));
			}
			if (srcWeight1 < 1)
			{
				StartCoroutine(FadeTo(1, srcWeight1, 1f, 0.3f));
			}
			//动画的跳转以及交错 和 权重转换
			OwnerAnimator.SetTrigger("Miss");
		}
		else if (m_isMissing)
		{
			// At this point the player is already missing and isMiss is necessarily true, so the
			// miss fades and trigger are re-applied.
			if (isMiss)
			{
				m_isMissing = isMiss;
				if (srcWeight0 > 0)
				{
					StartCoroutine(FadeTo(0, srcWeight0, 0f, 0.3f));
				}
				if (srcWeight1 < 1)
				{
					StartCoroutine(FadeTo(1, srcWeight1, 1f, 0.3f));
				}
				OwnerAnimator.SetTrigger("Miss");
			}
		}
	}

	/// <summary>
	/// Fades one Animator layer's weight over a set duration in seconds; a fade already running on
	/// the same layer is not cancelled, and both write the weight each frame until they end.
	/// </summary>
	IEnumerator FadeTo(int layer, float from, float to, float during)
	{
		float fBegin = Time.time;
		float fEnd = fBegin + during;
		float fNow = fBegin;
		while (fNow < fEnd) 
		{
			// The rate is 0 on the first frame and approaches 1 as Time.time nears the end time.
			float fRate = (fNow - fBegin) / (fEnd - fBegin);
			float fValue = 0;
			// A falling fade scales from down toward 0, and a rising fade scales from 0 up toward
			// to, regardless of from. For example, halfway through a fade from 1 to 0 the weight
			// is 0.5, and halfway through a fade from 0.4 to 1 it is also 0.5.
			if (from > to) {
				fValue = from * (1 - fRate);
			}  else {
				fValue = to * fRate;
			}
			// A layer index at or beyond layerCount is logged each frame with both role ids, and
			// the weight is left unchanged.
			if (layer < OwnerAnimator.layerCount) {
				OwnerAnimator.SetLayerWeight (layer, fValue);
			}
			else
			{
				GlobalFunc.LogError("animator is not include this layer " + layer);
				GlobalFunc.LogError("cur player id = " + m_OwnerPlayer.PlayerAttr.AttrData.RoleId);
				GlobalFunc.LogError("my id = " + GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
			}
			fNow = Time.time;
			yield return null;
		}
		// The final assignment snaps to the exact target, since the loop stops on the last frame
		// before the end time; a duration of 0 skips the loop and lands here at once.
		if (layer < OwnerAnimator.layerCount) {
			OwnerAnimator.SetLayerWeight (layer, to);
		} else {
			GlobalFunc.LogError("animator is not include this layer " + layer);
		}
	}
}
