/*
 * One multiplayer lobby's listing: the lobby, host and stage ids, socket index, user count, room
 * mood, preference and messages, display names, frame and title ids, beginner and new-room flags,
 * priority, chat room, host status and beginner reward.
 */
using UnityEngine;

public struct LobbyData
{
	/// <summary>
	/// ロビーID
	/// </summary>
	public int LobbyID;
	/// <summary>
	/// オーナーID
	/// </summary>
	public int HostID;
	/// <summary>
	/// ステージID
	/// </summary>
	public int StageID;

	/// <summary>
	/// WebSocket通信用Index
	/// </summary>
	public int wsNo;

	/// <summary>
	/// ロビーのユーザー数
	/// </summary>
	public int LobbyUserNum;

	public int mood;
	public int preference;
	public string roomMessage;

	public int MainAttribute;

	public string StageName;
	public string HostName;
	public int frameId;
	public int titleId;

	public string Message;
	public bool IsBeginner;

	public bool IsNewRoom;

	public WorldStageMasterData StageData;

	public int PriorityPoint;

	public string ChatRoomId;

	public int HostStatusFlg;

	public int BeginnerRewardCategory;
	public int BeginnerRewardValue;
}
