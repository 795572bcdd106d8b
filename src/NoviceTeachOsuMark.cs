/*
 * Scores the tutorial rhythm game. Each judged note becomes a BubbleModeRoundInfo, and its ranks
 * are fed to the base collectors. HandleOsuRound later reduces the notes gathered since the
 * previous round to one rank and clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class NoviceTeachOsuMark : MatchMarkBase
{
	private List<BubbleModeRoundInfo> m_OsuRoundBeats = new List<BubbleModeRoundInfo>();

	/// <summary>
	/// The beat rank is always collected. Slides and long presses also collect their end rank, and
	/// long presses additionally collect their middle ticks.
	/// </summary>
	public void HandleOsuBeat(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank,
						EMatchBeatRank eEndRank, int nMidCount)
	{
		BubbleModeRoundInfo osuRoundInfo =
					CalculateOsuBeat(eOsuBall, eBeatRank, eEndRank, nMidCount);
		CollectBeatRank(eBeatRank);
		if (eOsuBall == EOsuOperator.LineSlide || eOsuBall == EOsuOperator.LongPress)
		{
			if (eOsuBall == EOsuOperator.LongPress)
				CollectMidRank(eBeatRank, nMidCount);
			CollectBeatRank(eEndRank);
		}

		m_OsuRoundBeats.Add(osuRoundInfo);
	}

	/// <summary>
	/// With no gathered notes, the cast of ERoundRank.Max is returned. Each loop pass overwrites
	/// eOsuRank, so the returned rank comes from the last note in the list.
	/// </summary>
	public EMatchBeatRank HandleOsuRound()
	{
        ERoundRank eOsuRank = ERoundRank.Max;
		if (m_OsuRoundBeats.Count > 0)
		{
			// Counts only rounds that contained notes.
			m_nCheckIndex++;
			for (int i = 0; i < m_OsuRoundBeats.Count; ++i)
			{
				BubbleModeRoundInfo osuRoundInfo = m_OsuRoundBeats[i];
				eOsuRank = GetWorstRank(osuRoundInfo);
			}
			m_OsuRoundBeats.Clear();
		}

        return (EMatchBeatRank)eOsuRank;
	}

	#region INNER_METHOD

	private BubbleModeRoundInfo CalculateOsuBeat(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank,
								EMatchBeatRank eEndRank, int nMidCount)
	{
		BubbleModeRoundInfo osuRoundInfo = new BubbleModeRoundInfo();
		// Ranks are converted between the two enums by numeric value, so EMatchBeatRank and
		// ERoundRank must share their numbering.
		osuRoundInfo.rank = (ERoundRank)eBeatRank;
		osuRoundInfo.opera = TransOsuOpera(eOsuBall);
		osuRoundInfo.midRankCount = nMidCount;
		osuRoundInfo.endRank = (ERoundRank)eEndRank;

		return osuRoundInfo;
	}

    private ERoundRank GetWorstRank(BubbleModeRoundInfo osuRoundInfo)
	{
		ERoundRank roundRank = ERoundRank.Miss;
		// Single-action operations use their start rank. Other operations use whichever of start
		// and end has the lower numeric value, so start 1 and end 3 give 1.
		if (osuRoundInfo.opera == EBubbleOpera.SingleHit
			|| osuRoundInfo.opera == EBubbleOpera.MultiHit
			|| osuRoundInfo.opera == EBubbleOpera.ShortSlip)
		{
			roundRank = osuRoundInfo.rank;
		}
		else
		{
			roundRank = (int)osuRoundInfo.rank <= (int)osuRoundInfo.endRank 
							? osuRoundInfo.rank : osuRoundInfo.endRank; 
		}
		return roundRank;
	}

	protected EBubbleOpera TransOsuOpera(EOsuOperator eOsuBall)
	{
		EBubbleOpera eOsuOperator = EBubbleOpera.None;
		// Unlisted operators map to None, which GetWorstRank handles like a long operation.
		switch (eOsuBall)
		{
			case EOsuOperator.OneClick: eOsuOperator = EBubbleOpera.SingleHit; break;
			case EOsuOperator.MultiClick: eOsuOperator = EBubbleOpera.MultiHit; break;
			case EOsuOperator.OneSlide: eOsuOperator = EBubbleOpera.ShortSlip; break;
			case EOsuOperator.LineSlide: eOsuOperator = EBubbleOpera.LongSlip; break;
			case EOsuOperator.LongPress: eOsuOperator = EBubbleOpera.LongClickDown; break;
			default: break;
		}
		return eOsuOperator;
	}

	#endregion
}
