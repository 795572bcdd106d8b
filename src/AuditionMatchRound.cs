/*
 * AuditionMatchRound
 * 
 * 这个类处理舞蹈模式中的一轮的逻辑
 * 
 */

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one round's ball sequence. InitRound fills m_RoundBallElems from an operator, HandleInput
/// moves through it one matched input at a time, and FinishRound parks every ball under
/// m_AuBallCache and empties the list. InitRound adds to the list without clearing it, so the
/// previous round has to be finished first.
/// </summary>
public class AuditionMatchRound : MonoBehaviour
{
	[SerializeField]
	private Transform			m_AuBallRoot;
	[SerializeField]
	private Transform			m_AuBallCache;
	[SerializeField]
	private Transform			m_AuBallIdle;
	[SerializeField]
	private GameObject []		m_AuBallPrefab;
	[SerializeField]
	private AuditionMatchSound	m_AuMatchSound;
	[SerializeField]
	private AuditionMatchControl m_AuMatchControl;
	[SerializeField]
	private ParticleSystem		m_WillShowTimeSfx;
	[SerializeField]
	private float				m_WillShowTimeNoStretchWidth;

	private bool				m_bValidRound = false;
	private int					m_nRoundStep = 0;
	private List<AuditionBallElem>	m_RoundBallElems = new List<AuditionBallElem>();
	/// <summary>
	/// There is one idle queue per ball type, indexed by the type's integer value. Awake creates
	/// all four, so only a type whose value is 0 to 3 can be pooled here.
	/// </summary>
	private Queue<AuditionBallElem>[]	m_IdleBallElems = new Queue<AuditionBallElem>[4];

	// 轮回收完成的属性
	public bool RoundFinish { get { return RoundStep < m_RoundBallElems.Count ? false : true; } }
	// 取得球的数量
	public int BallCount { get { return m_RoundBallElems.Count; } }
	// 轮步骤的属性用要和特殊模式关卡的识别掩码运算
	public int RoundStep { 
		// The field stores the step XORed with GameMain.maingame.m_MaskNum, and a second XOR
		// recovers it. For example, with mask 5, step 2 is stored as 7, and 7 ^ 5 reads back as 2.
		// RoundStep++ and RoundStep-- therefore read, change and re-mask the value.
		get { return  m_nRoundStep ^ GameMain.maingame.m_MaskNum; }
		set { m_nRoundStep = value ^ GameMain.maingame.m_MaskNum; }
	}


	private void Awake()
	{
		// 初始化队列
		for (int i = 0; i < m_IdleBallElems.Length; ++i)
		{
			m_IdleBallElems[i] = new Queue<AuditionBallElem>();
		}
	}

	/// <summary>
	/// 用剧情脚本中的一条输入按键定义来初始化本轮数据
	/// </summary>
	/// <param name="auOperator">Au operator.</param>
	public void InitRound(AuditionMatchOperator auOperator)
	{
		if (auOperator.OperatorBalls.Count > 0)
		{
			m_bValidRound = true;
			// Zeroing the raw field and then assigning 0 through the setter leaves the raw field
			// equal to the mask, so RoundStep reads 0.
			m_nRoundStep = 0;
			RoundStep = 0;

			// 创建球
			int ballCnt = auOperator.OperatorBalls.Count;
			for (int i = 0; i < ballCnt; ++i)
			{
				EAuditionType eAuType = EAuditionType.Normal;
				// Only an Inverse operator marks balls, and only at the indexes listed in
				// SpecialBalls. Every other ball is created as Normal.
				if (auOperator.AuditionType == EAuditionType.Inverse && auOperator.SpecialBalls.Contains(i))
					eAuType = auOperator.AuditionType;
				
				AuditionBallElem auBallElem = CreateRoundBall(auOperator.OperatorBalls[i], eAuType);
				m_RoundBallElems.Add(auBallElem);
			}

			// 摆放球
			for (int i = 0; i < m_RoundBallElems.Count; ++i)
			{
				// 每个球元素都得放在本轮的根节点下
				AuditionBallElem roundBallElem = m_RoundBallElems[i];
				// Balls are settled only after all of them exist, so each one goes under the root
				// in round order.
				SettleRoundBalls(roundBallElem);
			}
		}
	}

	/// <summary>
	/// 处理一轮结束
	/// </summary>
	/// <param name="eBeatRank">Rank beat.</param>
	public void FinishRound(EMatchBeatRank eBeatRank)
	{
		m_bValidRound = false;
		m_nRoundStep = 0;
		RoundStep = 0;

		// 收好所有球
		for (int i = 0; i < m_RoundBallElems.Count; ++i)
		{
			// Each ball is moved under the cache root before CloseBall. The list is cleared
			// afterwards, which leaves RoundFinish true with 0 balls.
			AuditionBallElem auBallElem = m_RoundBallElems[i];
			auBallElem.transform.SetParent(m_AuBallCache);
			auBallElem.CloseBall();
		}
		m_RoundBallElems.Clear();
	}

	/// <summary>
	/// 响应点击手势
	/// </summary>
	/// <param name="eInputType">手势类型</param>
	public void HandleInput(EAuditionInputType eInputType)
	{
		// Input is ignored before InitRound and after the last ball is matched. The check also
		// keeps RoundStep inside the list bounds for the indexing below.
		if (m_bValidRound && !RoundFinish)
		{
			AuditionBallElem roundBallElem = m_RoundBallElems[RoundStep];
			// On a match, the current ball is reset with the present show-time state and the step
			// advances by one.
			if (roundBallElem.MatchInput(eInputType))
			{
				// 打对的声音
				m_AuMatchSound.StepFinishSound(true);

				// 警告状态置空
				roundBallElem.ResetState(true, m_AuMatchControl != null ? m_AuMatchControl.IsGoingToShowTime() : false);

				// 移动到下一个球
				RoundStep++;
			}
			else
			{
				// 打错的声音
				m_AuMatchSound.StepFinishSound(false);

				// 当前球置空并退回之前一个球
				while (RoundStep > 0)
				{
					// A miss rewinds the whole sequence, not just one ball. Each earlier ball is
					// reset in turn until the step is 0. For example, a miss at step 3 resets
					// balls 2, 1 and 0, and the missed ball itself is left alone.
					AuditionBallElem prevBallElem = m_RoundBallElems[RoundStep - 1];
					prevBallElem.ResetState(false, false);
					RoundStep--;
				}
			}
		}
	}

	/// <summary>
	/// 回收一轮球元素
	/// </summary>
	/// <param name="auBallElem"></param>
	public void RecycleRoundBall(AuditionBallElem auBallElem)
	{
		// The ball is parked under the idle root with a zeroed local position and rotation. It is
		// then queued by its AuBallType, so CreateRoundBall can reuse it for the same type.
		auBallElem.transform.SetParent(m_AuBallIdle);
		auBallElem.transform.localPosition = Vector3.zero;
		auBallElem.transform.localRotation = Quaternion.identity;

		Queue<AuditionBallElem> auBallQueue = m_IdleBallElems[(int)auBallElem.AuBallType];
		auBallQueue.Enqueue(auBallElem);
	}

	/// <summary>
	/// 调整SFX的长度
	/// </summary>
	public void SetWillShowTimeSfx(bool isGoingToShowTime)
	{
		// The first child of the effect is stretched by this round's width over the unstretched
		// width. For example, a width of 600 over 300 gives an x scale of 2.
		float scale = GetComponent<RectTransform>().rect.width / m_WillShowTimeNoStretchWidth;
		m_WillShowTimeSfx.transform.GetChild(0).localScale = new Vector3(scale, 1f, 1f);

		// Activating the object comes before Play, and Stop comes after deactivating, so the
		// effect only runs while it is shown.
		if(isGoingToShowTime)
		{
			m_WillShowTimeSfx.gameObject.SetActive (true);
			m_WillShowTimeSfx.Play();
		}else
		{
			m_WillShowTimeSfx.gameObject.SetActive (false);
			m_WillShowTimeSfx.Stop();
		}
	}



	// 创建一个小球元素
	private AuditionBallElem CreateRoundBall(EAuditionBallType eAuBallType, EAuditionType auditonType)
	{
		// This stays null for a type that is not below Max, and is returned that way.
		AuditionBallElem ballElem = null;

		// 如果是四种方向则处理球的创建
		if (eAuBallType < EAuditionBallType.Max)
		{
			// 有现成的
			Queue<AuditionBallElem> auBallQueue = m_IdleBallElems[(int)eAuBallType];
			// A pooled ball of the same type is used first, in FIFO order; otherwise the prefab at
			// the type's index is instantiated. Either way ReinitAuElem runs with the current
			// show-time state and audition type.
			if (auBallQueue.Count > 0)
			{
				ballElem = auBallQueue.Dequeue();
			}
			else // 要创建
			{
				GameObject auBallGo = GameObject.Instantiate(m_AuBallPrefab[(int)eAuBallType]);
				ballElem = auBallGo.GetComponent<AuditionBallElem>();
			}

			// 初始化球上的星的属性
			ballElem.ReinitAuElem(this, m_AuMatchControl != null ? m_AuMatchControl.IsGoingToShowTime() : false, auditonType);
		}

		return ballElem;
	}

	// 将球放置在舞蹈父节点下的相应位置
	private void SettleRoundBalls(AuditionBallElem auBallElem)
	{
		// 同一层级下的化坐标值就有效，而球元素是挂在本轮下
		auBallElem.transform.SetParent(m_AuBallRoot);
		// Each ball in turn becomes the last child of the root, so sibling order follows round
		// order.
		auBallElem.transform.SetAsLastSibling();
		auBallElem.transform.localPosition = Vector3.zero;
		auBallElem.transform.localScale = Vector3.one;
		auBallElem.transform.localRotation = Quaternion.identity;
		// 激活这个元素
		auBallElem.gameObject.SetActive(true);
	}
}
