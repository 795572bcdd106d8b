/*
 * BeatupElemClick
 * 
 * 这个类处理殴打模式中一般的点击目标点
 * 
 */


using UnityEngine;


/// <summary>
/// A tap target. It is judged once on press-down and becomes a Miss when the check point enters its
/// invalid range, while release is ignored.
/// </summary>
public class BeatupElemClick : BeatupMatchElement
{
	protected override Vector3 FinishWorldPos { get { return transform.position; } }


	public override void ReinitBeatupElem()
	{
		// Clearing m_bHasDone lets the element be judged again, and the arrow returns to its
		// normal skin.
		m_bHasDone = false;
		ChangeArrowState(true);
	}

	public override EMatchBeatRank PressDownAct(Vector3 examWorldPos)
	{
		// Max means nothing was judged on this call. A hit rank is computed from the press's
		// negated local x. CloseClickElem then sets m_bHasDone, so later calls return Max, and it
		// reports the rank with an end rank of Perfect and 0 tail steps.
		EMatchBeatRank eBeatRank = EMatchBeatRank.Max;

		// 如果没有执行过则执行逻辑判断，要不然不处理
		if (!m_bHasDone)
		{
			// 检查按下的点是不是正确点击，坐标转换到局部坐标空间
			Vector3 examLocalPos = transform.InverseTransformPoint(examWorldPos);
			// 判断在不在点击元素的有效区域
			if (InElemExamRange(examLocalPos))
			{
				// 判断击打范围在有效区域的有效程度是如何
				eBeatRank = CalculateActRank(- examLocalPos.x);

				// 处理点击完成后的方法
				CloseClickElem(eBeatRank);
			}
		}

		return eBeatRank;
	}

	public override EMatchBeatRank PressUpAct(Vector3 examWorldPos)
	{
		// A tap never judges the release.
		return EMatchBeatRank.Max;
	}

	public override EMatchBeatRank ExamPointCheck(Vector3 examWorldPos)
	{
		// With no press before the check point enters the invalid range, this is judged a Miss.
		// The arrow is dimmed instead of hidden.
		EMatchBeatRank eBeatRank = EMatchBeatRank.Max;

		// 如果没有执行过则执行逻辑判断，要不然不处理
		if (!m_bHasDone)
		{
			// 检查按下的点是不是正确点击，坐标转换到局部坐标空间
			Vector3 examLocalPos = transform.InverseTransformPoint(examWorldPos);
			// 判断在不在点击元素的无效区域
			if (InElemInvalidRange(examLocalPos))
			{
				// 判断为错过无效节拍
				eBeatRank = EMatchBeatRank.Miss;

				// 处理点击完成后的方法
				CloseClickElem(eBeatRank);
			}
		}

		return eBeatRank;
	}


	// 处理点击方式的目标元素点击完成后的处理
	private void CloseClickElem(EMatchBeatRank eBeatRank)
	{
		// 设置元素为完成
		m_bHasDone = true;

		// 如果是Miss，只改变箭头的颜色
		if (eBeatRank == EMatchBeatRank.Miss)
			ChangeArrowState(false); // 将红色箭头的颜色变淡
		else // 只取消箭头
			HideElemArrow();

		// 属性仿照父级处理，剩下的交给上级处理，底层不负责级联处理
		ElemBeatFinish(eBeatRank, EMatchBeatRank.Perfect, 0);
	}
}
