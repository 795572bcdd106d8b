/*
 * Pairs an achievement unit with a callback that takes one int argument.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AchievementRewardItemInitData
{
	public Action<int> action;
	public AchievementUnit unit;
}
