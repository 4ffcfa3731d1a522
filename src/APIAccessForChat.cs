/*
 * Builds the chat API requests and applies their responses to the ChatManager singleton. Each
 * setRequestOnline_ method copies only the keys present in param.m_parameterDictionary into the
 * request, then registers its request id. The matching updateOnline_ method reads the response for
 * that same id and returns quietly when it is absent. The log list and send message responses both
 * pass through UpdateLog. UpdateLog queues only entries whose id is above
 * ChatManager.HttpLastLogId and then advances that id, so already queued entries are skipped on
 * later polls.
 */
using System;
using System.Collections.Generic;

public class APIAccessForChat
{
	// POST DATA (保存時要全角小文字半角大文字注意)
	public const string KEY_TYPE	= "getType";
	/// <summary>
	/// "ch" is also the field name read back from the room list response, both for the active room
	/// in userInfo and for each channel entry.
	/// </summary>
	public const string KEY_ROOM	= "ch";
	public const string KEY_MSG		= "message";
	public const string KEY_MSG_TYPE= "type";
	public const string KEY_SKIN	= "skinId";
	public const string KEY_LEADER	= "leaderMonsterId";
	public const string KEY_NAME	= "nickname";
	public const string KEY_MESSAGE_ID = "id";

	/// <summary>
	/// Status assumed when a response has no status field, so only an explicit maintenance status
	/// changes anything.
	/// </summary>
	private const int POST_SUCCESS = 10;

	/// <summary>ログ</summary>
	public static void setRequestOnline_GET_LOG_LIST( APIRequest request, APIAccessParameter param )
	{
		if( param.m_parameterDictionary.ContainsKey(KEY_TYPE) ){
			request.AddRequestParam( KEY_TYPE, (int)param.m_parameterDictionary[KEY_TYPE]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_ROOM) ){
			request.AddRequestParam( KEY_ROOM, (int)param.m_parameterDictionary[KEY_ROOM]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_MESSAGE_ID) ){
			// Values are unboxed with exact casts, so the message id must be stored as a long. A
			// boxed int here throws InvalidCastException, and the same holds for the int keys.
			request.AddRequestParam( KEY_MESSAGE_ID, (long)param.m_parameterDictionary[KEY_MESSAGE_ID] );
		}
		request.SetRequestId(APIRequest.REQUEST_ID.CHAT_LOG_LIST, false);
	}

	/// <summary>ログ</summary>
	public static void updateOnline_GET_LOG_LIST( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAT_LOG_LIST );
		if ( json == null ){ return; }

		UpdateLog( json );
	}

	/// <summary>発言</summary>
	public static void setRequestOnline_SEND_MESSAGE( APIRequest request, APIAccessParameter param )
	{
		if( param.m_parameterDictionary.ContainsKey(KEY_NAME) )
		{
			request.AddRequestParam( KEY_NAME, (string)param.m_parameterDictionary[KEY_NAME]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_LEADER) )
		{
			request.AddRequestParam( KEY_LEADER, (int)param.m_parameterDictionary[KEY_LEADER]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_SKIN) )
		{
			request.AddRequestParam( KEY_SKIN, (int)param.m_parameterDictionary[KEY_SKIN]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_MSG_TYPE) )
		{
			// A key that is absent is simply not sent, so the server sees no field for it at all.
			request.AddRequestParam( KEY_MSG_TYPE, (int)param.m_parameterDictionary[KEY_MSG_TYPE]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_MSG) )
		{
			request.AddRequestParam( KEY_MSG, (string)param.m_parameterDictionary[KEY_MSG]);
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_MESSAGE_ID) ){
			request.AddRequestParam( KEY_MESSAGE_ID, (long)param.m_parameterDictionary[KEY_MESSAGE_ID] );
		}
		if( param.m_parameterDictionary.ContainsKey(KEY_ROOM) ){
			request.AddRequestParam( KEY_ROOM, (int)param.m_parameterDictionary[KEY_ROOM]);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.CHAT_SEND_MESAGE, false);
	}

	/// <summary>ルーム</summary>
	public static void setRequestOnline_ROOM_LIST( APIRequest request, APIAccessParameter param )
	{
		request.SetRequestId( APIRequest.REQUEST_ID.CHAT_ROOM_LIST, false );
	}
	/// <summary>ルーム</summary>
	public static void updateOnline_ROOM_LIST( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAT_ROOM_LIST );
		if ( json == null ){ return; }

		JSONObject userInfoObj = json.GetJSONObject("userInfo");
		if (userInfoObj != null)
		{
			// サーバー側の現在のactiveRoomをセット
			Singleton<ChatManager>.Instance.WorldActiveRoomId = userInfoObj.GetInt(KEY_ROOM, 1);
		}

		JSONObject roomObj = json.GetJSONObject("channelList");
		if (roomObj == null)
		{
			return;
		}

		// Names are written by room id without clearing first, so rooms missing from this response
		// keep their old names. A repeated id keeps the later name, and an entry without ch lands
		// on id 0.
		for (int idx = 0; idx < roomObj.Count; ++idx)
		{
			int roomId = roomObj[idx].GetInt( KEY_ROOM, 0 );
			Singleton<ChatManager>.Instance.WorldRoomList[roomId] = roomObj[idx].GetString("name", string.Empty);
		}
	}
	/// <summary>発言</summary>
	public static void updateOnline_SEND_MESSAGE( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAT_SEND_MESAGE );
		if ( json == null ){ return; }

		string errMsg = json.GetString("errMsg", null);
		if (string.IsNullOrEmpty(errMsg) == false)
		{
			ChatLogData logData = new ChatLogData(errMsg, ChatLogData.LogType.SYSTEM);
			Singleton<ChatManager>.Instance.AddHttpLogQueue(logData);
		}

		UpdateLog(json);
	}

	/// <summary>
	/// ログ情報へキューイングする.
	/// </summary>
	/// <param name="json">チャット情報JSON</param>
	private static void UpdateLog(JSONObject json)
	{
		if ( json == null ){ return; }

		JSONObject chatList = json.GetJSONObject("chatList");
		if (chatList != null)
		{
			List<ChatLogData> localLogList = new List<ChatLogData>();
			// The first pass walks backward and keeps entries whose id exceeds HttpLastLogId as it
			// stood before this call. A missing id becomes 0 and is skipped, and a non-numeric id
			// throws FormatException.
			for ( int idx=chatList.Count-1; idx>=0; idx-- )
			{
				long id = Convert.ToInt64(chatList[idx].GetString(KEY_MESSAGE_ID, "0"));
				if (Singleton<ChatManager>.Instance.HttpLastLogId >= id)
				{
					continue;
				}
				ChatLogData chatLogData=new ChatLogData( chatList[idx]);
				localLogList.Add(chatLogData);
			}

			// The second pass walks the kept list backward, which restores chatList order, and
			// sets HttpLastLogId after each entry. Example: last id 5 and ids [4,6,7] give kept
			// [7,6]. Then 6 and 7 are queued in that order, and the last id ends at the Id of the
			// 7 entry.
			for ( int idx=(localLogList.Count-1); idx>=0; idx-- )
			{
				Singleton<ChatManager>.Instance.AddHttpLogQueue( localLogList[idx] );
				Singleton<ChatManager>.Instance.HttpLastLogId = localLogList[idx].Id;
			}
		}

		// メンテの場合はメンテモードをセットする
		HttpChatSystem.RES_STATUS status = (HttpChatSystem.RES_STATUS)json.GetInt("status", POST_SUCCESS);
		if (status == HttpChatSystem.RES_STATUS.MAINTENANCE)
		{
			Singleton<ChatManager>.Instance.SetMaintenanceMode();
		}
	}
}
