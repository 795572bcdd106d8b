/// <summary>
/// Lists activity categories numbered from one and activity group kinds numbered from zero.
/// </summary>
public enum EActivityCategory
{
	New = 1, //最新
	Hot, //活动
	Newbie, //新手
	Forum, //讨论
	Couple, //情侣
	Guild, //公会
	Exclusive,//独家
}

public enum ActivityGroupType
{
	Limit = 0,
	Daily,
	News,
	MallRecommend,
}
