/*
 * Declares plain structs bundling data for a friend application, a scene invitation, and an item
 * with count and time left.
 */
using Protocols;

public struct BeApplyFriendModel
{
	public int Call;
	public FriendInfo FriendInfo;
}

public struct BeInvitedViewModel
{
	public PlayerBaseInfo InvitorInfo;
	public int SceneId;
	public string SceneName;
	public int SceneNo;
	public float SecondsLeft;
	public ESceneTypeDef SceneType;
	public EDanceMode DanceMode;
}

public struct CommonItemInfo
{
	public int ItemId;
	public int Count;
	public int LeftTime;
}
