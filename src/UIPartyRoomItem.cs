/*
 * Shows one room card in the party hall list, built from a PartySceneInfoNtf. The card shows the
 * room number digits, name, level, audience count, a background chosen by scene type, a sex icon
 * for each player slot and a lock state. Update counts the timer down and redraws its label each
 * frame. Clicking the card asks the hall control to show the join prompt for the stored room
 * index.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class UIPartyRoomItem : MonoBehaviour
{
	/// <summary>
	/// 背景图
	/// </summary>
	[SerializeField]
	private Image m_Bg;
	/// <summary>
	/// 背景图配置
	/// </summary>
	[SerializeField]
	private Sprite[] m_BgSprites;
	/// <summary>
	/// 房间内玩家性别图
	/// </summary>
	[SerializeField]
	private Image[] m_RoomPlayerImg;
	/// <summary>
	/// 玩家性别配置
	/// </summary>
	[SerializeField]
	private Sprite[] m_PlayerImgSprites;
	/// <summary>
	/// 房间等级
	/// </summary>
	[SerializeField]
	private Text m_RoomLevel;
	/// <summary>
	/// 房间名
	/// </summary>
	[SerializeField]
	private Text m_RoomName;
	/// <summary>
	/// 活动结束倒计时
	/// </summary>
	[SerializeField]
	private Text m_CutdownTime;

	/// <summary>
	/// 观众数量
	/// </summary>
	[SerializeField]
	private Text m_ObPlayerCount;
	/// <summary>
	/// 锁图片显示信息
	/// </summary>
	[SerializeField]
	private GameObject m_LockObj;
	/// <summary>
	/// 设施显示图
	/// </summary>
	[SerializeField]
	private MyProgress[] m_Progress;

	/// <summary>
	/// 数字配置
	/// </summary>
	[SerializeField]
	private Sprite[] m_NumSprs;
	/// <summary>
	/// 房间编号
	/// </summary>
	[SerializeField]
	private Image[] m_NumImgs;


	/// <summary>
	/// 控制对象
	/// </summary>
	PartyHallUIControl m_PartyHallUIControl;
	/// <summary>
	/// 对应的现实数据
	/// </summary>
	private PartySceneInfoNtf m_SceneInfo;

	/// <summary>
	/// 倒计时时间
	/// </summary>
	private float m_CountDownTime;


	/// <summary>
	/// Write-only. Each assignment also redraws the label, truncating the seconds to an int.
	/// </summary>
	private float CountDownTime
	{
		set
		{
			m_CountDownTime = value;
			m_CutdownTime.text = GlobalFunc.GetCountDownTime((int)m_CountDownTime);
		}
	}

	/// <summary>
	/// 控制对象
	/// </summary>
	public void InitTemplate(Transform pTrans, PartyHallUIControl control)
	{
		gameObject.SetActive(false);
		RectTransform rtrans = GetComponent<RectTransform>();
		rtrans.SetParent(pTrans);

		Vector3 pos = rtrans.anchoredPosition3D;
		pos.z = 0;
		rtrans.anchoredPosition3D = pos;

		rtrans.localRotation = Quaternion.identity;
		rtrans.localScale = Vector3.one;

		m_PartyHallUIControl = control;
	}

	/// <summary>
	/// 房间数据
	/// </summary>
	/// <param name="ntf"></param>
	public void RefreshData(PartySceneInfoNtf ntf)
	{
		// A null notification or an unknown scene entry leaves the card unchanged and does not
		// activate it.
		if(ntf == null)
		{
			return;
		}
			
		//基础信息
		StaticData.PartySceneEntry entry = PartyLogic.partyLogic.PartyData.GetSceneDataById(ntf.sceneEntryId);
		if(entry == null)
		{
			GlobalFunc.LogError("error partyscene id" + ntf.sceneEntryId);
			return;
		}

		CountDownTime = ntf.countDownSeconds;

		m_SceneInfo = ntf;

		//房间编号
		SetRoomNum(ntf.sceneIndex);
		//房间名
		m_RoomName.text = ntf.sceneName;
		//房间等级
		m_RoomLevel.text = ntf.level.ToString();
		//观众数量
		m_ObPlayerCount.text = ntf.audienceCount.ToString();


		//背景绑定数据
		int index = Mathf.Clamp(entry.Type - 1, 0, m_BgSprites.Length - 1);
		// Type starts at 1. Clamping maps type 1 to the first sprite and any out-of-range type to
		// the nearest end of the array.
		m_Bg.sprite = m_BgSprites[index];


		//玩家
		int playerCount = 0;
		// Slots are filled for each player up to the image count: Female uses sprite 0, Male uses
		// sprite 1, and any other value uses sprite 2. Slots beyond the player count are reset to
		// sprite 2.
		if(ntf.playerSexList != null)
		{
			playerCount = ntf.playerSexList.Count;
			for (int i = 0; i < playerCount; i++)
			{
				if (i < m_RoomPlayerImg.Length)
				{
					if (ntf.playerSexList[i] == ESex.Female)
					{
						m_RoomPlayerImg[i].sprite = m_PlayerImgSprites[0];
					}
					else if(ntf.playerSexList[i] == ESex.Male)
					{
						m_RoomPlayerImg[i].sprite = m_PlayerImgSprites[1];
					}
					else
					{
						m_RoomPlayerImg[i].sprite = m_PlayerImgSprites[2];
					}
				}
			}
		}

		if(playerCount < m_RoomPlayerImg.Length)
		{
			for (int i = playerCount; i < m_RoomPlayerImg.Length; i++)
			{
				m_RoomPlayerImg[i].sprite = m_PlayerImgSprites[2];
			}
		}

		#region 锁状态
		CanvasRenderer canvasRenderer = m_Bg.gameObject.GetComponent<CanvasRenderer>();
		if(ntf.hasPassword)
		{
			m_LockObj.SetActive(true);
			// A password room shows the lock and dims the background to half alpha. Otherwise
			// alpha is set back to 1, so a refreshed card does not stay dimmed.
			canvasRenderer.SetAlpha(0.5f);
		}
		else
		{
			m_LockObj.SetActive(false);
			canvasRenderer.SetAlpha(1f);
		}
		#endregion

		gameObject.SetActive(true);
	}

	/// <summary>
	/// 点击进入房间
	/// </summary>
	public void OnClickEnterRoom()
	{
		// Reads m_SceneInfo, so it relies on RefreshData having run since the last ClearData.
		m_PartyHallUIControl.ShowJoinSceneTipView(m_SceneInfo.sceneIndex, SystemTips.GetTipsContent("Party_JoinSceneTip"));
	}

	/// <summary>
	/// 清除房间信息
	/// </summary>
	public void ClearData()
	{
		m_SceneInfo = null;
	}

	/// <summary>
	/// 设置房间编号
	/// </summary>
	/// <param name="roomIndex"></param>
	private void SetRoomNum(int roomIndex)
	{
		// Writes four digits, with image 3 as thousands and image 0 as ones; 1234 shows as 1, 2,
		// 3, 4. Above 9999 only the last thousands digit is kept, so 12345 shows as 2345.
		int thousands = roomIndex / 1000;
		if(thousands > 9)
		{
			GlobalFunc.LogError("roomindex is too large:" + roomIndex);
			thousands = thousands % 10;
		}

		m_NumImgs[3].sprite = m_NumSprs[thousands];

		int hundreds = roomIndex / 100 % 10;
		m_NumImgs[2].sprite = m_NumSprs[hundreds];

		int tens = (roomIndex / 10) % 10;
		m_NumImgs[1].sprite = m_NumSprs[tens];

		int ones = roomIndex % 10;
		m_NumImgs[0].sprite = m_NumSprs[ones];
	}

	void Update()
	{
		// The timer drops by scaled frame time and is clamped at 0. Once it reaches 0, neither the
		// field nor the label is updated again.
		if (m_CountDownTime > 0)
		{
			m_CountDownTime -= Time.deltaTime;
			m_CountDownTime = Mathf.Max(m_CountDownTime, 0);
			CountDownTime = m_CountDownTime;
		}
	}

	private void Awake()
	{
		// Every facility progress display starts hidden.
		for (int i = 0; i < m_Progress.Length; i++)
		{
			m_Progress[i].gameObject.SetActive(false);
		}	
	}
}
