using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using System;
using DataCenter;
using ASpeedGame.Data.AchievementConfig;
using Module.Log;

/// <summary>
/// This bundles a unit with a callback that takes an int.
/// </summary>
public class AchievementRewardItemInitData
{
	public Action<int> action;
	public AchievementUnit unit;
}
