/// <summary>
/// Collects small enums shared across UI and gameplay code, covering relationship states, audition
/// and beat-up inputs, music, filters and card kinds. Most count from zero in declaration order; a
/// few start at one, and several end in a Max entry that marks the count of real values.
/// </summary>
public enum BuidTagType
{
	HalosProduce = 1,
	NeckLaceProduce,
	RingProduce,
}

public enum CoupleMsgType
{
	Normal = 0,
	StartLove,
	BreakUp,
	Festival,
	GetCoupleCloth,
	BreakUpMarry,
	FinishWish,
}

public enum CoupleState
{
	None = 0,
	InLove,
	BrokeUp,
	Married,
	Divorcing,
	Divorced,
	OneDayLove,
}

public enum EAchievementPanelType
{
	Medal = 0,
	Archievement,
}

public enum EAniEvent
{
	OnPlayAniLoop = 0,
	OnPlayerAniRandom,
	OnPlayAniOnce,
	OnStopAni,
	OnStartAni,
	OnActiveTrue,
	OnActiveFalse,
}

public enum EAnnounceType
{
	Normal = 0,
	Emergency,
	WaitRoomHasten,
}

public enum EAuditionBallType
{
	Left = 0,
	Right,
	Up,
	Down,
	/// <summary>
	/// Max is four, the number of directions listed before it.
	/// </summary>
	Max,
}

public enum EAuditionInputType
{
	None = 0,
	Up,
	Down,
	Left,
	Right,
	Space,
}

public enum EAuditionType
{
	Normal = 0,
	Inverse,
}

public enum EAutoEmoji
{
	None = 0,
	Tear,
	Surprised,
	Naughty,
	Cool,
}

public enum EAutoLayoutElemType
{
	Image = 0,
	Text,
	InputField,
	GridLayout,
}

public enum EBagFilterType
{
	Clothes = 0,
	Accessory,
	Jewelry,
	Props,
}

public enum EBeatupElemType
{
	Click = 0,
	Press,
	/// <summary>
	/// Max is two, the number of element kinds listed before it.
	/// </summary>
	Max,
}

public enum EBeatupInputType
{
	None = 0,
	LT,
	LB,
	RT,
	RB,
}

public enum EBeatupOperator
{
	/// <summary>
	/// Each operator pairs one of the four EBeatupInputType buttons with a click or press, giving
	/// eight values between None and Max.
	/// </summary>
	None = 0,
	LTClick,
	LBClick,
	RTClick,
	RBClick,
	LTPress,
	LBPress,
	RTPress,
	RBPress,
	Max,
}

public enum EBgMusicType
{
	None = 0,
	World,
	Wedding,
	Match,
	Audition,
	BeforeNoviceTeach,
}

public enum EBloodType
{
	None = 0,
	A,
	B,
	AB,
	O,
}

public enum EBossInfoType
{
	Map = 0,
	ReportView,
}

public enum ECampColor
{
	Blue = 0,
	Red,
}

public enum ECaptureType
{
	None = 0,
	Camera,
	Photo,
}

public enum ECardType
{
	/// <summary>
	/// Numbering starts at one, so zero names no card type.
	/// </summary>
	Month = 1,
	Week,
	Season,
	Year,
	BigMonth,
}

public enum EChangeOrderType
{
	oneByOne = 0,
	random,
}

public enum EChangeSceneType
{
	dance = 0,
	scene,
}

public enum EClothDetailType
{
	ClothDetail = 0,
	ClothModifyDetail,
	EggDetail,
}

public enum EClothManagerFilterType
{
	None = 0,
	Action,
	Effect,
	Icon,
	Scene,
}

public enum EClothManagerTopBtnType
{
	ActionBtn = 0,
	EffectBtn,
	IconBtn,
	SceneBtn,
}

public enum EConditionType
{
	None = 0,
	MaxCombNum,
	PerfectNum,
	MaxPerfectContinueNum,
	Score,
}
