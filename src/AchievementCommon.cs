/// <summary>
/// Enumerates achievement catalogs and achievement types, each bounded by a Max sentinel value.
/// </summary>
public enum AchievementCatalog
{
	None = 0,	// 空

	Person = 1,	// 个人

	Guild = 2,	// 公会

	Couple = 3,	// 情侣

	Party = 4,	// 派对

	Max = 5,	// 最大值
}

public enum AchievementType
{
	None = 0,

	Count = 1,	// 统计

	Score = 2,	// 站内值

	Normal = 3,	// 普通

	Completed = 4,	// 已完成

	Max = 5,	// 最大值
}
