/*
 * Drives the floating icon over one party-scene facility. Init binds it to a facility entry and
 * instance id, and SetFacilityValue reads the activity value and full flag from PartyLogic. The
 * CurAirValue setter updates the progress bar, the effect bar and the full-bubble prompt. Each
 * frame the icon faces the scene camera and toggles its clickable tag by distance to the main
 * player. A click walks the player to the facility and, after optional prompts, sends a Seat
 * interaction request for the first free seat.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPartyObj : MonoBehaviour,IPointerClickHandler {
	/// <summary>
	/// 设施图片
	/// </summary>
	[SerializeField]
	private Image m_Icon;

	/// <summary>
	/// 设施类型图片
	/// </summary>
	[SerializeField]
	private Sprite[] m_Sprites;

	/// <summary>
	/// 设施可加入时图片
	/// </summary>
	[SerializeField]
	private Sprite m_CanJoinSprite;

	/// <summary>
	/// 设施已满时图片
	/// </summary>
	[SerializeField]
	private Sprite m_FullStateSprite;

	/// <summary>
	/// 士气值进度条
	/// </summary>
	[SerializeField]
	private Image m_AirValueIgm;

	/// <summary>
	/// 可点击时的头顶标识
	/// </summary>
	[SerializeField]
	private GameObject m_CanClickTag;

	/// <summary>
	/// 士气值已满时的提示
	/// </summary>
	[SerializeField]
	private GameObject m_FullAirAffect;

	/// <summary>
	/// 有人互动后的士气值进度条
	/// </summary>
	[SerializeField]
	private GameObject m_ActivityEffect;

	/// <summary>
	/// 数据配置
	/// </summary>
	private SceneFacilityEntry m_Obj;
	/// <summary>
	/// 设施状态改变时转发的事件
	/// </summary>
	private Action m_EventAct;

	/// <summary>
	/// m_IconIndex stays -1 until Init finds a sprite whose name equals IconName, and falls back to
	/// 0 on no match. m_CanClick lets the very first click through without the time check.
	/// </summary>
	private int m_IconIndex = -1;
	private bool m_CanClick = true;


	/// <summary>
	/// 是否在可操作范围内
	/// </summary>
	private bool m_IsEffectiveDistance;

	/// <summary>
	/// 当前士气值
	/// </summary>
	private int m_CurAirValue;

	/// <summary>
	/// 目标符点坐标
	/// </summary>
	private int targetPosId;

	/// <summary>
	/// 活动馆实例ID
	/// </summary>
	private int m_InstanceId;

	/// <summary>
	/// 设施是否已满
	/// </summary>
	private bool m_IsFull;

	/// <summary>
	/// 按钮点击的缓冲时间
	/// </summary>
	private float m_PreClickTime;


	/// <summary>
	/// 设施数据
	/// </summary>
	public SceneFacilityEntry FacilityEntry
	{
		get { return m_Obj; }
	}

	/// <summary>
	/// 进度条值
	/// </summary>
	public int CurAirValue
	{
		get { return m_CurAirValue; }

		set
		{
			// The setter only does anything when the value changes. Init stores -1, so the first
			// assignment after Init always runs, even when it assigns 0.
			if(m_CurAirValue != value)
			{
				ScenePartyObj sceneObj = PartyScene.Current.GetSceneObjById(m_InstanceId);
				if(sceneObj != null)
				{
					sceneObj.SetFullActivity(value >= m_Obj.MaxActivityValue);
				}

				//互动-1
				if(value <= 0)
				{
					m_CurAirValue = 0;
					if(m_AirValueIgm.gameObject.activeSelf)
						m_AirValueIgm.fillAmount =  0;
					m_FullAirAffect.SetActive(false);
					SetActivityEffect(0);
				}
				else	//互动和定时加值
				{
					// The value is clamped to the maximum, but the full checks use the raw value.
					// Example: with MaxActivityValue 100, assigning 130 stores 100, fills the bar
					// to 1.0, and still marks the scene object full and shows the full bubble.
					m_CurAirValue = Math.Min(value, m_Obj.MaxActivityValue);
					if(m_AirValueIgm.gameObject.activeSelf)
						m_AirValueIgm.fillAmount = m_CurAirValue / (float)m_Obj.MaxActivityValue;
					SetActivityEffect(m_CurAirValue / (float)m_Obj.MaxActivityValue);

					if(value >= m_Obj.MaxActivityValue)
					{
						//满气泡
						m_FullAirAffect.SetActive(true);

						// The full prompt is shown only while the main player is inside this
						// facility according to PartyLogic. Its callback invokes the action passed
						// to Init, if there is one.
						if(PartyLogic.partyLogic.IsInFacility(m_InstanceId))
						{
							//弹提示
							CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Party_FacilityFullTip"), String.Empty, null, true), () =>
								{
									if(m_EventAct != null)
									{
										m_EventAct();
									}
								},null);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 获取气泡填满还要多长时间
	/// </summary>
	/// <returns></returns>
	public int GetReachFullTime()
	{
		// Returns whole seconds, with any remainder dropped. Example: max 100, current 40, 3
		// players and 5 per second gives 60 / 15 = 4. It returns 0 when nobody is in the facility
		// or the rate is not positive.
		int leftvalue = m_Obj.MaxActivityValue - m_CurAirValue;
		int playercount = PartyLogic.partyLogic.GetFacilityPlayerCount(m_InstanceId);
		if(playercount > 0 && m_Obj.ActivityValueAddPerSec > 0)
		{
			return leftvalue / (playercount * m_Obj.ActivityValueAddPerSec);
		}

		return 0;
	}

	/// <summary>
	/// 气泡是否涨
	/// </summary>
	/// <returns></returns>
	public bool CanAddActivity()
	{
		return PartyLogic.partyLogic.GetFacilityPlayerCount(m_InstanceId) >= m_Obj.EffectMinPlayerNum;
	}

	/// <summary>
	/// 气泡是否满
	/// </summary>
	public bool IsFullActivity()
	{
		return m_CurAirValue >= m_Obj.MaxActivityValue;
	}


	/// <summary>
	/// 设置气泡进度条
	/// </summary>
	/// <param name="percent"></param>
	private void SetActivityEffect(float percent)
	{
		// A percent at or below zero hides the effect. Otherwise the x scale becomes 0.48 ×
		// percent, so a full bar gives x = 0.48.
		if(percent.CompareTo(0f) <= 0)
		{
			m_ActivityEffect.SetActive(false);
		}
		else
		{
			if(!m_ActivityEffect.activeSelf)
			{
				m_ActivityEffect.SetActive(true);
			}

			Vector3 pos = m_ActivityEffect.transform.localScale;
			pos.x = 0.48f * percent;
			m_ActivityEffect.transform.localScale = pos;


		}
	}

	/// <summary>
	/// 处理可点击状态
	/// </summary>
	public void SetClickTagState()
	{
		PartyPlayerInfor mainPlayer = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
		// All four conditions must hold: within range (updated each frame), the facility not full,
		// the main player known to PartyLogic, and that player's interactive object id at 0 or
		// below.
		if(m_IsEffectiveDistance && CanUse() && mainPlayer != null && mainPlayer.m_InteractiveObjId <= 0)
		{
			m_CanClickTag.SetActive(true);
		}
		else
		{
			m_CanClickTag.SetActive(false);
		}
	}

	/// <summary>
	/// 点击蓝色问号时显示详细信息
	/// </summary>
	public void OnClickTip()
	{
		CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Party_InteractiveTip", new string[]{ m_Obj.Name, m_Obj.EffectMinPlayerNum.ToString(), m_Obj.FacilityActivityAdd.ToString()}), string.Empty, null, false), null);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Debounce: the first click passes immediately. m_CanClick is never set back to true here,
		// so every later click needs more than 2 seconds of real time since the last accepted
		// click.
		bool canOpe = false;
		if(m_CanClick)
		{
			m_CanClick = false;
			canOpe = true;
		}
		else
		{
			float preTime = Time.realtimeSinceStartup;
			float time = preTime - m_PreClickTime;
			if(time > 2f)
			{
				canOpe = true;
			}
		}

		if(!canOpe)
		{
			return;
		}

		m_PreClickTime = Time.realtimeSinceStartup;

		PartyPlayerInfor playerObj = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);

		//在观众席时不能点击
		if(playerObj == null || playerObj.m_PlayerStatus == EPartyScenePlayerStatus.Audiance)
		{
			return;
		}
			

		ScenePartyObj obj = PartyScene.Current.GetSceneObjById(m_InstanceId);

		PlayerMovementMotor motor = GamePlayer.MainPlayer.GetComponent<PlayerMovementMotor>();
		if(motor != null)
		{
			motor.StopAutoMove();

			// Any current auto move is stopped first. The interaction check runs only in the
			// callback passed to StartAutoMove.
			motor.StartAutoMove(transform.position, 2, () =>
				{

					// A fill amount of 1 or more means the bar is full. A warning dialog is shown,
					// and the check then runs only from that dialog's callback.
					if(m_AirValueIgm.fillAmount >= 1f)
					{
						CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Party_StateIsFull"), string.Empty, null, false), null, () =>
							{
								CheckAndSendInteractMes();
							}, false);
					}
					else
					{
						CheckAndSendInteractMes();
					}
				});
		}

	}

	private void CheckAndSendInteractMes()
	{
		string tiptext = string.Empty;
		ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_Obj.CostItemId);
		if(itemData == null)
		{
			GlobalFunc.LogError("ItemStaticData is not exist id = " + m_Obj.CostItemId);
			return;
		}

		// A facility with more than one seat and no players yet gets the longer tip, which names
		// the minimum player count and the activity bonus. Every other case gets the basic cost
		// tip.
		if(m_Obj.MaxUsePlayerNum > 1 && PartyLogic.partyLogic.GetFacilityPlayerCount(m_InstanceId) == 0)
		{
			tiptext = SystemTips.GetTipsContent("Party_InteractActivityCondition",
				new string[]{m_Obj.EffectMinPlayerNum.ToString(),
					m_Obj.FacilityActivityAdd.ToString(),
					itemData.Name, 
					ServerSetting.PartySetting.sandData.CreateCostItemCount.ToString()});
		}
		else
		{
			tiptext = SystemTips.GetTipsContent("Party_InteractCondition", new string[]{itemData.Name, ServerSetting.PartySetting.sandData.CreateCostItemCount.ToString()});
		}


		// The dialog is skipped when the stored time falls on today's calendar date and the stored
		// role id matches the main player. A missing or unparsable time leaves MinValue, which
		// never matches today.
		string tipTime = PlayerSetting.GetString("Party", "InteractTipTime", string.Empty);
		DateTime lastTime = DateTime.MinValue;
		if (!String.IsNullOrEmpty(tipTime))
		{
			DateTime.TryParse(tipTime, out lastTime);
		}

		string roleId = PlayerSetting.GetString("Party", "RoleId", string.Empty);

		DateTime nowTime = System.DateTime.Now;

		if (lastTime.Year == nowTime.Year && lastTime.Month == nowTime.Month && lastTime.Day == nowTime.Day)
		{
			if (roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId.ToString())
			{
				SendInteractMes();
				return;
			}
		}

		// The content callback stores the current time and role id regardless of its bool
		// argument. That stored pair is what lets the same-day check above skip the dialog later.
		CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tiptext, delegate(bool selected)
			{
				PlayerSetting.SetString("Party", "InteractTipTime", nowTime.ToString());

				PlayerSetting.SetString("Party", "RoleId", GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId.ToString());

			}, SystemTips.GetTipsContent("Party_CancelTipToday")), () =>
			{
				SendInteractMes();
			}, null);
	}

	/// <summary>
	/// 发送互动请求
	/// </summary>
	public void SendInteractMes()
	{

		// Seat ids start at 1, so 0 means every seat is taken. The request sends the instance id
		// as target, iArg 1 and the seat id in iArg2.
		targetPosId = GetTargetPosjId();
		if(targetPosId == 0)
		{
			CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Party_TheFacilityHasNotPos"), string.Empty, null, false), null);
			return;
		}

		PlayerInteractionReq req = new PlayerInteractionReq();
		req.targetId = (ulong)m_InstanceId;
		req.iArg = 1;
		req.iArg2 = targetPosId;
		req.cmd = EInteractionCmd.Seat;
		ClientNet.SendMessage(req);
	}

	/// <summary>
	/// 初始化设施对象数据
	/// </summary>
	/// <param name="obj"></param>
	public void Init(int instanceId, SceneFacilityEntry obj, Action eventAct = null)
	{
		//标识未获得到服务器数据
		m_CurAirValue = -1;
		m_InstanceId = instanceId;

		for(int i = 0; i < m_Sprites.Length; i++)
		{
			if(m_Sprites[i].name == obj.IconName)
			{
				m_IconIndex = i;
				break;
			}
		}

		if(m_IconIndex < 0)
		{
			GlobalFunc.LogError("iconname is not exist" + obj.IconName);
			m_IconIndex = 0;
		}

		m_Obj = obj;

		m_EventAct = eventAct;
		SetIconState();

		//满气泡
		m_FullAirAffect.SetActive(false);
		//互动气泡
		m_AirValueIgm.transform.parent.gameObject.SetActive(obj.IsActiveFacility == 1);
	}

	/// <summary>
	/// 还原设施数据
	/// </summary>
	public void SetFacilityValue()
	{
		// A facility missing from PartyLogic's dictionary is treated as value 0 and not full.
		if(PartyLogic.partyLogic.FacilitiesDict.ContainsKey(m_InstanceId))
		{
			CurAirValue = PartyLogic.partyLogic.FacilitiesDict[m_InstanceId].activityVal;
			m_IsFull = PartyLogic.partyLogic.FacilitiesDict[m_InstanceId].isFull;
		}
		else
		{
			CurAirValue = 0;
			m_IsFull = false;
		}
	}

	/// <summary>
	/// 可见性（这个值可能会在进入场景前就确定是可见状态）
	/// </summary>
	/// <param name="visible"></param>
	public void Active(bool visible)
	{
		// Becoming visible always reloads the values from PartyLogic before the object is
		// activated.
		if(visible)
		{
			SetFacilityValue();
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 查询目标符点到设施中心的位置
	/// </summary>
	public int GetTargetPosjId()
	{
		// Returns the lowest seat number from 1 to MaxUsePlayerNum that is not occupied. Example:
		// occupied {1, 3} with 4 seats returns 2. If all seats are taken it returns 0.
		List<int> occupiedpos = PartyLogic.partyLogic.HasPlayerPosList(m_InstanceId);

		for(int i = 0; i < m_Obj.MaxUsePlayerNum; i++)
		{
			if(!occupiedpos.Contains(i + 1))
			{
				return i + 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// 设置设施状态表现
	/// </summary>
	public void SetIconState()
	{
		// When not full, the type sprite shows while the facility is empty and the join sprite
		// once players are in it. When full, the full sprite shows. Only the not-full branch
		// activates the icon object.
		if(CanUse())
		{
			m_Icon.gameObject.SetActive(true);

			//把空的位数算进去
			if(PartyLogic.partyLogic.GetFacilityPlayerCount(m_InstanceId) == 0)
			{
				m_Icon.sprite = m_Sprites[m_IconIndex];
			}
			else	//已被玩家使用,换图片可加入提示
			{
				m_Icon.sprite = m_CanJoinSprite;
			}
		}
		else	//完全使用,换图片不能使用
		{
			m_Icon.sprite = m_FullStateSprite;
		}
	}
		
	/// <summary>
	/// 设施状态，是否能被使用
	/// </summary>
	/// <returns></returns>
	public bool CanUse()
	{
		return !m_IsFull;
	}

	private void Awake()
	{
		m_CanClickTag.SetActive(false);
		m_FullAirAffect.SetActive(false);
	}

	void Update ()
	{
		//ui朝向
		if (MSceneBehaviour.Current != null && MSceneBehaviour.Current.CurSceneCamera != null)
			transform.LookAt(MSceneBehaviour.Current.CurSceneCamera.transform);

		//判断距离然后处理状态
		Vector3 mainPlayerPos = GamePlayer.MainPlayer.transform.position;
		Vector3 iconPos = transform.position;
		Vector3 dir = mainPlayerPos - iconPos;
		float distance = dir.magnitude;
		if(distance <= 5f)
		{
			m_IsEffectiveDistance = true;
		}
		else
		{
			m_IsEffectiveDistance = false;
		}

		SetClickTagState();
	}
}
