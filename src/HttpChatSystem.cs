/*
 * Polls an HTTP chat server for one room's log. Update checks each frame and, when no request is
 * pending and polling is due, calls UpdateLog. UpdateLog asks for unread logs when LastMsgId is 0
 * and otherwise for logs after LastMsgId. Every request goes through APIAgent with success and
 * failure callback names; each of those callbacks clears m_accessWait, which gates polling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ソーシャル/コミュニケーション/コラボ(フレ募集/スレ)(NGワードフィルタなし)

public class HttpChatSystem : MonoBehaviour
{
	/// <summary>
	/// The values are sent as the int "getType", so order fixes them: GET_NEW is 1 and GET_KEY_NEW
	/// is 3.
	/// </summary>
	private enum GET_LOG_TYPE{
		GET_ID,				// 最初のログ（＝最新）ID取得
		GET_NEW,	 		// 未読ログ取得
		GET_KEY_OLD,		// 指定ログIDより前のログ取得

		// スレフレ
		GET_KEY_NEW,		// 指定ログIDから現在までのログ取得
	}

	private int m_updateTime = 0;
	/// <summary>
	/// Set before every server request; while it is true, Update starts no poll.
	/// </summary>
	private bool m_accessWait = false;

	public Queue<ChatLogData> ChatLog {get; private set;}

	public long LastMsgId {get; set;}

	/// <summary>
	/// The elapsed time must exceed this. With 5, a poll starts once the gap reaches 6.
	/// </summary>
	private int PolingSec = 5;

	public int ActiveRoomId {get; set;} //現在表示中のルームIDを保持

	public bool PollingFlg {get; set;}

	public Dictionary<int, string> WorldRoomList;

	public enum RES_STATUS {
		SUCCESS           = 10,	// チャットアクセス成功
		MAINTENANCE       = 21,	// チャットメンテ中
	}

	void Awake()
	{
		ChatLog = new Queue<ChatLogData>();
		WorldRoomList = new Dictionary<int, string> ();
		// Starting the clock here makes the first poll wait a full interval.
		m_updateTime = UIUtil.UtcNowTime;
		PollingFlg = true;
	}

	public void SetPollingSec(int sec){
		PolingSec = sec;
	}

	public void GetRoomList()
	{
		m_accessWait = true;
		// Callbacks are passed by name, so the strings must match methods on this component.
		APIAgent.Instance.AccessChatServer(
			APIAccessId.ID.CHAT_ROOM_LIST,
			this, 
			"SuccessRoomList",
			"FaildRoomList");
	}

	private void SuccessRoomList()
	{
		m_accessWait = false;
		GetNewLog ();
	}

	void FaildRoomList()
	{
		m_accessWait = false;
	}

	public void GetNewLog()
	{
		// Setting LastMsgId to 0 makes later polls repeat this full fetch.
		ChatLog.Clear ();
		LastMsgId = 0;
		APIAccessParameter parameter = new APIAccessParameter ();
		parameter.m_parameterDictionary = new Dictionary<string, object> ();
		parameter.m_parameterDictionary.Add ("getType", (int)GET_LOG_TYPE.GET_NEW);
		parameter.m_parameterDictionary.Add ("ch", ActiveRoomId);
		GetLogList (parameter);
	}

	private void UpdateLog()
	{
		m_updateTime = UIUtil.UtcNowTime;
		if (LastMsgId == 0) {
			GetNewLog ();
			return;
		}
		APIAccessParameter parameter = new APIAccessParameter ();
		parameter.m_parameterDictionary = new Dictionary<string, object> ();
		parameter.m_parameterDictionary.Add ("getType", (int)GET_LOG_TYPE.GET_KEY_NEW);
		parameter.m_parameterDictionary.Add ("ch", ActiveRoomId);
		parameter.m_parameterDictionary.Add ("id", LastMsgId);
		GetLogList (parameter);
	}

	public void GetLogList(APIAccessParameter param)
	{
		m_accessWait = true;

		APIAgent.Instance.AccessChatServer(
			APIAccessId.ID.CHAT_GET_LIST,
			this, 
			"SuccessLogList",
			"FaildLogList",
			param);
	}

	void SuccessLogList()
	{
		m_accessWait = false;
		// Only success restarts the clock. After a failure, the next poll times from UpdateLog.
		m_updateTime = UIUtil.UtcNowTime;
	}

	void FaildLogList()
	{
		m_accessWait = false;
	}

	public void SendMessage(int roomId, ChatLogData data)
	{
		if(null == data){
			return;
		}

		// 有効なメッセージが入っていなければ処理しない
		if (!data.HasValidMessage()) {
			return;
		}

		ActiveRoomId = roomId;
		APIAccessParameter parameter = new APIAccessParameter ();
		parameter.m_parameterDictionary = new Dictionary<string, object> ();
		parameter.m_parameterDictionary.Add ("nickname", data.Name);
		parameter.m_parameterDictionary.Add ("leaderMonsterId", data.LeaderMonster);
		parameter.m_parameterDictionary.Add ("skinId", data.LeaderSkin);
		// The indexer is used so the emotion branch can overwrite this key, where Add would throw.
		parameter.m_parameterDictionary["message"] = data.Msg;

		// 通常メッセージ
		if (data.EmotionId == 0) {
			parameter.m_parameterDictionary.Add ("type", 1);
		} else {
			//エモメッセージ
			parameter.m_parameterDictionary.Add ("type", 2);
			parameter.m_parameterDictionary["message"] = data.EmotionId.ToString();
		}

		parameter.m_parameterDictionary.Add ("id", LastMsgId);
		parameter.m_parameterDictionary.Add ("ch", roomId);
		m_accessWait = true;
		APIAgent.Instance.AccessChatServer (
			APIAccessId.ID.CHAT_SEND_MESSAGE,
			this,
			"SuccessPost",
			"FaildPost",
			parameter
		);
	}

	private void SuccessPost()
	{
		m_accessWait = false;
	}

	private void FaildPost()
	{
		m_accessWait = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Polling waits for login and for any outstanding request to return.
		if (NpOAuthController.isInitialized () && !m_accessWait) {
			if (PollingFlg && (UIUtil.UtcNowTime - m_updateTime > PolingSec)) {
				UpdateLog ();
			}
		}
	}
}
