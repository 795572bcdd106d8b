/*
 * AuditionMatchStage
 * 
 * 处理舞蹈模式的关卡数据
 * 
 */


using System.IO;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Turns a line-based stage script into section begin and end indexes, show-time ranges and one
/// operator per numbered row. Tempo values go into the base class fields.
/// </summary>
public class AuditionMatchStage : MatchStageBase
{
	// 剧情区块段的起止索引
	private List<int> m_AuSectionBeginList = new List<int>();
	private List<int> m_AuSectionEndList = new List<int>();
	// 剧情回合Show Time的起止索引
	private List<int> m_AuShowTimeBeginList = new List<int>();
	private List<int> m_AuShowTimeEndList = new List<int>();
	// 剧情的每个段的数据
	private List<AuditionMatchOperator> m_AuOperatorList = new List<AuditionMatchOperator>();


	public List<int> AuSectionBegin { get { return m_AuSectionBeginList; } }
	public List<int> AuSectionEnd { get { return m_AuSectionEndList; } }
	public List<int> AuShowTimeBegin { get { return m_AuShowTimeBeginList; } }
	public List<int> AuShowTimeEnd { get { return m_AuShowTimeEndList; } }
	public List<AuditionMatchOperator> AuOperator { get { return m_AuOperatorList; } }


	/// <summary>
	/// 初步对比赛关卡数据解析
	/// </summary>
	/// <param name="szStageData">Sz stage data.</param>
	public override void ParseStageData(byte[] szStageData)
	{
		// 清理数据，准备数据存储
		ClearAuStageData();

		// 用内存流存储
		using (MemoryStream ms = new MemoryStream(szStageData))
		using (StreamReader sr = new StreamReader(ms, GlobalDefine.DefaultEncoding))
		{
			char[] trimSpaceTab = new char[] { ' ', '\t' };
			// Trailing spaces, tabs, CR and LF are removed, and then only leading spaces and tabs,
			// so indented rows are still recognised.
			char[] trimAll = new char[] { ' ', '\r', '\n', '\t' };
			char[] trimColon = new char[] { ':' };
			// string数据
			string lineStr;
			// 当前段的结束序号
			int nEndIndex = 0;

			// 逐行处理文件数据
			while ((lineStr = sr.ReadLine()) != null)
			{
				// 去掉空行和行首空格，去掉结尾符，因为UtfText文件中没有文件结尾符号
				lineStr = lineStr.TrimEnd (trimAll);
				lineStr = lineStr.TrimStart (trimSpaceTab);

				// 如果以数字打头则说明是剧情数据
				if (IsNumStarts(lineStr))
				{
					string[] splitData = lineStr.Split(trimColon);
					// A numbered row has the form "index:gestures". The text before the first
					// colon is parsed as the round index, and the text after it becomes the
					// gesture string.
					int nCurIndex = int.Parse(splitData[0]);
					// 解析每个行的数据
					AuditionMatchOperator auOperator = BuildAuOperator(nCurIndex, splitData[1]);
					m_AuOperatorList.Add(auOperator);

	                // An nEndIndex of 0 means no row has been seen yet in the current section, so
	                // the first row records a section begin. A row numbered 0 leaves nEndIndex at
	                // 0, so the next row records a begin as well.
	                if ( nEndIndex == 0 )
	                {
	                    // 将第一个开始的数据存储
	                    m_AuSectionBeginList.Add(nCurIndex);
	                }
	                    
					// 保存最末一个结尾的数据
					nEndIndex = nCurIndex;
				}
				// 处理段落点
				else if (lineStr.StartsWith("#"))
				{
					string[] splitData = lineStr.Split(trimColon);
	                
					// 根据段落族加标记
					if (splitData[0] == "#Section")
					{
						// A #Section closes the previous section only if rows followed it. For
						// example, "#Section", "1:48", "2:26", "#Section", "3:4", "#End" gives
						// begins [1, 3] and ends [2, 3].
						if (nEndIndex > 0)
						{
							// 存储上一段的结束序号
							m_AuSectionEndList.Add(nEndIndex);
	                        
							// 重置现在的要处理的段的结束序号为0
							nEndIndex = 0;
						}
					}
					else if (splitData[0] == "#End")
					{
						// 结尾也要写结尾
						m_AuSectionEndList.Add(nEndIndex);	
					}
					else if (splitData[0] == "#BPM")
					{
						// 变换当前关卡的BPM
						m_fBPM = float.Parse(splitData[1], CultureInfo.InvariantCulture);
					}
					else if (splitData[0] == "#Beat")
					{
						// 取得当前关卡矩阵的数据
						string[] beatStr = splitData[1].Split(new char[] { '/' });
						// Only the denominator is kept, so "#Beat:3/4" sets m_nBeatD to 4.
						m_nBeatD = int.Parse(beatStr[1]);
					}
					else if (splitData[0] == "#Offset")
					{
						// 变换当前关卡的偏移数据
						m_fOffset = float.Parse(splitData[1], CultureInfo.InvariantCulture);
					}
					else if (splitData[0] == "#DanceTime")
					{
						// 设置当前关卡的舞台音乐时间点
						m_fDance = float.Parse(splitData[1], CultureInfo.InvariantCulture);
					}
					else if (splitData[0] == "#ShowTime")
					{
						// 取得当前关卡的Show Time段落
						string[] showTime = splitData[1].Split(new char[] { ',' });
						// "#ShowTime:a,b" appends a to the begin list and b to the end list, so
						// matching positions in the two lists form one range.
						m_AuShowTimeBeginList.Add(int.Parse(showTime[0]));
						m_AuShowTimeEndList.Add(int.Parse(showTime[1]));
					}
				}
			}

			sr.Close();
		}
	}


	// 用剧情的一行数据构建一个剧情段
	private AuditionMatchOperator BuildAuOperator(int nRoundIndex, string strOperatorData)
	{
		// 小球类型列表
		List<EAuditionBallType> eBallTypes = new List<EAuditionBallType>();
		// 解析剧情数据
		for (int i = 0; i < strOperatorData.Length; ++i)
		{
			// Each character is mapped on its own, and characters with no direction are dropped.
			// For example, "4 6x8" yields Left, Right, Up.
			char gesture = strOperatorData[i];
			EAuditionBallType eBallType = GetAuBallType(gesture);
			if (eBallType != EAuditionBallType.Max)
				eBallTypes.Add(eBallType);
		}

		// 决定本轮是否要反向处理
		EAuditionType eAuditionType = DanceMode == 5 ? EAuditionType.Inverse : EAuditionType.Normal;
		// 当反向处理时候从当前数据里面随机选择需要反向的按键
		List<int> specialIndex = new List<int>();
		// Balls are marked for inversion only when DanceMode is 5.
		if(eAuditionType == EAuditionType.Inverse)
		{
			// 取得反向的数量
			int reverseCount = SpecialModeData.Instance.GetInverseCount(eBallTypes.Count);
			// 取得了反向的索引
			int count = 1;
			while (count <= reverseCount)
			{
				// Range(int, int) excludes its upper bound, so the picks come from 1 to Count - 1,
				// and the first ball is never inverted. The loop keeps drawing until reverseCount
				// distinct indexes are chosen; for example, 5 balls with a count of 2 gives two
				// different indexes from 1 to 4.
				int nIndex = UnityEngine.Random.Range(1, eBallTypes.Count);
				if(!specialIndex.Contains(nIndex))
				{
					// 添加这个随机数
					specialIndex.Add(nIndex);

					count++;
				}
			}
		}

		AuditionMatchOperator auOperator = new AuditionMatchOperator(nRoundIndex, eBallTypes, eAuditionType, specialIndex);

		return auOperator;
	}


	/// <summary>
	/// 取得欲出现小球类型
	/// </summary>
	/// <returns>The au ball type.</returns>
	/// <param name="chOperator">Ch operator.</param>
	private EAuditionBallType GetAuBallType(char chOperator)
	{
		// Max is the result for any character that is not one of the four direction digits.
		EAuditionBallType eBallType = EAuditionBallType.Max;

		switch (chOperator)
		{
		case '4': // 向左的箭头
			eBallType = EAuditionBallType.Left;
			break;
		case '6': // 向右的箭头
			eBallType = EAuditionBallType.Right;
			break;
		case '8': // 向上的箭头
			eBallType = EAuditionBallType.Up;
			break;
		case '2': // 向下下的箭头
			eBallType = EAuditionBallType.Down;
			break;
		}

		return eBallType;
	}


	// 清除数据，为下一首词重新准备存储空间
	private void ClearAuStageData()
	{
		// 清理基本关卡配置数据
		ClearBaseStageData();

		// The base data is cleared first and then this class's lists, so a new parse never appends
		// to the previous stage.
		m_AuSectionBeginList.Clear();
		m_AuSectionEndList.Clear();
		m_AuShowTimeBeginList.Clear();
		m_AuShowTimeEndList.Clear();
		m_AuOperatorList.Clear();
	}
}
