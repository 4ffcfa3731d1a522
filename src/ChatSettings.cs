/*
 * Holds chat configuration: per-channel on/off flags, log and message length limits, penalty,
 * polling and TCP timing values, and allowed emotion icons. Only the battle message display time
 * is read from master data, on every access.
 */
using UnityEngine;

public class ChatSettings
{
	public const int DECK_POST_WAIT_TIME = 10;
	/// <summary>
	/// The {0} placeholder is meant to be filled with an id through string formatting.
	/// </summary>
	static public readonly string TCP_PORT_API = "http://chat.game.example/socket/ShardingOn?id={0}";
	/// <summary>
	/// The {0} placeholder takes a base address, and the project query parameter follows it.
	/// </summary>
	static public readonly string TCP_URL_PRM  = "{0}/?projectid=PROJECT_ID";
	
	public bool WorldChatOn  = false;
	public bool GuildChatOn  = false;
	public bool EventChatOn  = false;
	public bool MultiChatOn  = false;

	public int WorldLogLimit   = 30;
	public int LogRotationLimit = 50;

	//World共通//
	public int WorldUnlockLv   = 10; //これより小さい数字に設定することはないだろう
	//Guild共通//
	public int GuildLogLimit   = 30;
	//Event共通//
	public int EventLogLimit   = 30;
	//Multi共通//
	public int MultiLogLimit   = 30;

	public int WorldMsgLength  = 30;
	public int GuildMsgLength  = 30;
	public int MultiMsgLength  = 30;
	public int MultiShortMsgLength  = 20;
	
	public float BattleMsgDisplayTime
	{
		get
		{ 
			ConstantNumberTable.ConstantNumberData dat = MasterDataAssets.GetConstantNumber("BATTLE_MSG_DISPLAY_TIME");
			
			// 指定データがある場合はデータから取得 //
			if (dat != null)
			{
				// The stored value is divided by 100, so a Value of 400 yields 4f, the same as the
				// fallback below.
				return ((float)dat.Value) / 100f;
			}
			
			// ない場合は4で初期化 //
			return 4f;
		}
		
	}
	
	// ペナルティの時間
	public int WorldPenaltySec = 60;
	/// <summary>
	/// Foreground and background polling share the same default of 5 seconds.
	/// </summary>
	public int WorldPollingSec   = 5;   // ポーリング間隔
	public int WorldBgPollingSec = 5;   // バックグラウンド時のポーリング間隔
	
	public int GuildChatPort   = 18024; // TCP接続用ポート
	public int EventChatPort   = 18024; // TCP接続用ポート
	public int MultiChatPort   = 18024; // TCP接続用ポート
	public int TCP_RECONNECT_SEC = 2;     // TCP再接続秒数
	public int TCP_PINGPONG      = 3;     // ハートビート(PING-PONG)秒数

	// チャットで使用できる表情
	public int[] NormalChatEmotionIcons = {1,2,5,13,14,15,16,17,18,19,20,21};
	/// <summary>
	/// This holds the same ids as the normal set, but it is a separate array, so editing one leaves
	/// the other unchanged.
	/// </summary>
	public int[] BattleChatEmotionIcons = {1,2,5,13,14,15,16,17,18,19,20,21};


}
