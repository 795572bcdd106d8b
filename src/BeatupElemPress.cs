/*
 * BeatupElemPress
 * 
 * 这个类处理按压元素的击打逻辑
 * 
 */

using UnityEngine;

/// <summary>
/// A hold target. Press-down is judged like a tap; the hold then runs along a tail to m_TailEnd,
/// counted in m_nTailPulse steps. It ends on release, or when the check point reaches the tail end.
/// </summary>
public class BeatupElemPress : BeatupMatchElement
{
	// 结尾物体
	[SerializeField]
	private Transform	m_TailEnd;
	// Tail的遮罩
	[SerializeField]
	private RectTransform m_TailMask;
	// 这个区域是可以判断的击打区域
	[SerializeField]
	private RectTransform m_TailArea;
	// 划条外观皮肤
	[SerializeField]
	private GameObject	m_NormalTail;
	[SerializeField]
	private GameObject	m_InvalidTail;
	// 头皮肤
	[SerializeField]
	private GameObject  m_NormalEnd;
	[SerializeField]
	private GameObject	m_InvalidEnd;


	// 在按下状态
	private bool		m_bInPress = false;
	// 按下的效果
	private EMatchBeatRank m_eDownRank = EMatchBeatRank.Miss;
	// 划条的步数
	private int			m_nTailPulse = 0;
	// 划条的步骤
	private int			m_nTailStep = 0;
	// 划条的局部位置
	private float		m_fTailLocalX = 0;


	// 完成状态坐标
	protected override Vector3 FinishWorldPos { get { return m_TailEnd.position; } }


	/// <summary>
	/// 设置按压元素的划条
	/// </summary>
	public void SettleElemTail(int nTailPulse, Vector3 tailWorldPos)
	{
		// The pulse count is stored first because ResetTailExam, called at the end, divides the
		// tail length by it. Only the tail end's world x moves; its y and z are kept.
		m_nTailPulse = nTailPulse;
		// 先设置结尾点的世界坐标
		Vector3 tailWPos = m_TailEnd.position;
		tailWPos.x = tailWorldPos.x;
		m_TailEnd.position = tailWPos;

		// 修改划条的大小到尾端
        Vector3 temPos = m_TailMask.localPosition;
        Vector3 tailEndPos = m_TailEnd.localPosition;

        temPos.x = tailEndPos.x;
		m_TailMask.localPosition = temPos;
        float TailMaskData = 0;
        // The mask width is the tail end's local x, negated when IsNegativeX is false. For
        // example, a tail end at local x -200 gives a width of 200 in that case.
        if (IsNegativeX)
        {
            TailMaskData = m_TailEnd.localPosition.x;
        }
        else
        {
            TailMaskData = -m_TailEnd.localPosition.x;
        }
		Vector2 maskSize = m_TailMask.sizeDelta;
       
		maskSize.x = TailMaskData;
		m_TailMask.sizeDelta = maskSize;

        // The check area gets the same width as the mask, so both span the full tail.
        float TailArea = 0;
        if (IsNegativeX)
        {
            TailArea = m_TailEnd.localPosition.x;
        }
        else
        {
            TailArea = -m_TailEnd.localPosition.x;
        }
        Vector2 areaSize = m_TailArea.sizeDelta;
        
		areaSize.x = TailArea;
		m_TailArea.sizeDelta = areaSize;

		// 重置划条的局部判断坐标
		ResetTailExam();
	}


	/// <summary>
	/// All press and tail progress returns to its start values, and the arrow and tail go back to
	/// their normal skins.
	/// </summary>
	public override void ReinitBeatupElem()
	{
		m_bHasDone = false;
		m_bInPress = false;
        m_eDownRank = EMatchBeatRank.Miss;
        m_nTailPulse = 0;
        m_nTailStep = 0;
        m_fTailLocalX = 0.0f ;
		ChangeArrowState(true);
		ChangeTailState(true);
	}

	public override EMatchBeatRank PressDownAct(Vector3 examWorldPos)
	{
		EMatchBeatRank eBeatRank = EMatchBeatRank.Max;

		// 如果没有执行过并且没有开始按下则执行逻辑判断，要不然不处理
		if (!m_bHasDone && !m_bInPress)
		{
			// 先做默认按下的击打逻辑，检查按下的点是不是正确点击，坐标转换到局部坐标空间
			Vector3 examLocalPos = transform.InverseTransformPoint(examWorldPos);
			// 判断在不在点击元素的有效区域
			if (InElemExamRange(examLocalPos))
			{
				// 判断击打范围在有效区域的有效程度是如何
				eBeatRank = CalculateActRank(- examLocalPos.x);

				// 当完全错过节拍的时候直接判定错误
				if (eBeatRank == EMatchBeatRank.Miss)
				{
					// A Miss on press-down closes the element at once through ClosePressElem1.
					// That switches both the arrow and the tail to their invalid skins and reports
					// an end rank of Miss with 0 steps.
					ClosePressElem1(eBeatRank);
				}
				else // 只有在划条开始的判断正确的前提下可以继续划条
				{
					// Otherwise the hold begins. The press-down rank is kept because it is
					// reported as the first rank when the hold closes.
					m_bInPress = true;
					m_eDownRank = eBeatRank;
					HideElemArrow();
				}
			}
		}

		return eBeatRank;
	}

	public override EMatchBeatRank PressUpAct(Vector3 examWorldPos)
	{
		// An early release outside the tail check range reports Miss through ClosePressElem2. That
		// credits only the m_nTailStep steps passed and greys the tail.
		EMatchBeatRank eBeatRank = EMatchBeatRank.Max;

		// 如果没有执行过并且按下后没有抬起则执行逻辑判断，要不然不处理
		if (!m_bHasDone && m_bInPress)
		{
			// 先做抬起的结果判断，检查抬起的点是不是正确点击
			Vector3 examLocalPos = transform.InverseTransformPoint(examWorldPos);
			// 判断抬起点在不在划条的击打有效范围内
			if (InTailCheckRange(examLocalPos))
			{
				// 如果是正确点击划条，判断击打范围是Perfect的比率
				if (InTailPerfectRange(examLocalPos))
				{
					eBeatRank = EMatchBeatRank.Perfect;
				}
				else // 判断最后抬起出的击打效果
				{
					// This is the release's distance to the tail end. For example, a tail end at
					// -300 and a release at -280 give an offset of -20.
					float examOffset = m_TailEnd.localPosition.x - examLocalPos.x;
					eBeatRank = CalculateActRank(examOffset);
				}

                // A completed hold credits all m_nTailPulse steps, and both the arrow and the tail
                // are hidden.
                ClosePressElem3(m_eDownRank, eBeatRank, m_nTailPulse);
			}
			else // 没打完就松开了
			{
				// 不在判定击打范围，这个是空击打，相对于Miss
				eBeatRank = EMatchBeatRank.Miss;

				// 退出这个节拍判断
				ClosePressElem2(m_eDownRank, eBeatRank, m_nTailStep);
			}
		}

		return eBeatRank;
	}

	public override EMatchBeatRank ExamPointCheck(Vector3 examWorldPos)
	{
		EMatchBeatRank eBeatRank = EMatchBeatRank.Max;

		// 如果没有执行过则执行逻辑判断，要不然不处理
		if (!m_bHasDone)
		{
			// 检查按下的点是不是正确点击，坐标转换到局部坐标空间
			Vector3 examLocalPos = transform.InverseTransformPoint(examWorldPos);
			// 如果开始划条则检查划条是否有效
			if (m_bInPress)
			{
				// 先判断落点能不能判断为Perfect
				if (InTailPerfectRange(examLocalPos))
				{
					// 因为是在持有并且还没走完头，所以在可以打的时间，划条属于Perfect毫无疑问
					eBeatRank = EMatchBeatRank.Perfect;

					// 只有在划条开始的判断正确的前提下可以结束划条
					ClosePressElem3(m_eDownRank, eBeatRank, m_nTailPulse);
				}
				else
				{
					// 走一个单位的划条空间就发送一次进度条的消息
					Vector2 sizeDelta = m_TailMask.sizeDelta;
					// The mask width becomes the distance still left to the tail end, so it
					// shrinks as the check point moves. For example, a check point at -100 with
					// the tail end at -300 gives 200 when IsNegativeX is false.
					if (IsNegativeX)
						sizeDelta.x = m_TailEnd.localPosition.x - examLocalPos.x;
					else
						sizeDelta.x = examLocalPos.x - m_TailEnd.localPosition.x;
					m_TailMask.sizeDelta = sizeDelta;

					// 判断在不在一个单位空间格子
					if (InStepCheckRange(examLocalPos))
					{
						// At most one step is counted per call. Crossing the threshold returns
						// Perfect, advances the step and moves the threshold.
						eBeatRank = EMatchBeatRank.Perfect;

						// 需要进入下一段划条
						++m_nTailStep;
						// The next threshold is (step + 1) × tail length / pulse. For example, a
						// length of -300 with 3 pulses gives thresholds of -100, -200 and -300.
						ResetTailExam();
					}
				}
			}
			else
			{
				// 先判断落点是不是还在有效范围内
				if (InElemInvalidRange(examLocalPos))
				{
					// When the target was never pressed and the check point passes into the
					// invalid range, the element closes as a Miss.
					eBeatRank = EMatchBeatRank.Miss;

					// 错过按下节拍，直接结束划条
					ClosePressElem1(eBeatRank);
				}
			}
		}

		return eBeatRank;
	}


	// 在单位步骤区域
	private bool InStepCheckRange(Vector3 examLocalPos)
	{
		// A step is reached once x is at or beyond m_fTailLocalX in the direction of travel: at or
		// above it when IsNegativeX is true, and at or below it otherwise.
		if (IsNegativeX)
		{
			if (examLocalPos.x >= m_fTailLocalX)
				return true;
			else
				return false;
		}
		else
		{
			if (examLocalPos.x <= m_fTailLocalX)
				return true;
			else
				return false;
		}
	}

	// 在划条有效判断区域
	private bool InTailCheckRange(Vector3 examLocalPos)
	{
		// 判断抬起点在不在划条的击打有效范围内
		if (IsNegativeX)
		{
			// A release counts if it is within m_fBeatupBad of the tail end. For example, with the
			// tail end at -300, a bad range of 30 and IsNegativeX false, any x at or below -270
			// counts.
			if (examLocalPos.x >= m_TailEnd.localPosition.x - m_fBeatupBad)
				return true;
			else
				return false;
		}
		else
		{
			if (examLocalPos.x <= m_TailEnd.localPosition.x + m_fBeatupBad)
				return true;
			else
				return false;
		}
	}

	// 在划条完美判断区域
	private bool InTailPerfectRange(Vector3 examLocalPos)
	{
		if (IsNegativeX)
		{
			// Perfect once x is at or past the tail end itself.
			if (examLocalPos.x >= m_TailEnd.localPosition.x)
				return true;
			else
				return false;
		}
		else
		{
			if (examLocalPos.x <= m_TailEnd.localPosition.x)
				return true;
			else
				return false;
		}
	}


	/// <summary>
	/// 重置单位划条的判断
	/// </summary>
	private void ResetTailExam()
	{
		// 取得划条的全长从头到尾的距离
		float fTailLength = m_TailEnd.localPosition.x;
		// 判断每个单位空间的位置值
		m_fTailLocalX = ((m_nTailStep + 1) * fTailLength) / m_nTailPulse;
	}


	// 修改划条皮肤状态
	private void ChangeTailState(bool bNormal)
	{
		// The normal and invalid skins are switched opposite to each other for both the tail and
		// its end.
		m_NormalTail.SetActive(bNormal);
		m_InvalidTail.SetActive(!bNormal);
		m_NormalEnd.SetActive(bNormal);
		m_InvalidEnd.SetActive(!bNormal);
	}

	// 将划条皮肤隐藏掉
	private void HideElemTail()
	{
		// All four skins are hidden, which is used when a hold completes.
		m_NormalTail.SetActive(false);
		m_InvalidTail.SetActive(false);
		m_NormalEnd.SetActive(false);
		m_InvalidEnd.SetActive(false);
	}


	/// <summary>
	/// 直接还是不是按下状态情况下错过按下节拍有效范围
	/// </summary>
	private void ClosePressElem1(EMatchBeatRank eBeatRank)
	{
		// 设置划条完成
		m_bHasDone = true;

		// 箭头切换为无效状态
		ChangeArrowState(false);

		// 既然是错过节拍，那么直接太丝带变灰就行
		ChangeTailState(false);

		// 划条的表现和点击方式相同
		ElemBeatFinish(eBeatRank, EMatchBeatRank.Miss, 0);
	}

	/// <summary>
	/// 划条时候错过完成节拍
	/// </summary>
	private void ClosePressElem2(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
	{
		// 设置划条完成
		m_bHasDone = true; 

		// 只需要将后面的细节换掉即可
		ChangeTailState(false);

		// 月牙还在
		ElemBeatFinish(eBeatRank, eEndRank, nMidPerfect);
	}

	/// <summary>
	/// 划条时候完成节拍
	/// </summary>
	private void ClosePressElem3(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
	{
		// 设置划条完成
		m_bHasDone = true;

		// 无论是什么级别的击打，箭头线一定要隐藏掉
		HideElemArrow();

		// 直接隐藏掉划条
		HideElemTail();

		// 月牙才消失
		ElemBeatFinish(eBeatRank, eEndRank, nMidPerfect);
	}
}
