/// <summary>
/// Builds multiplayer API requests and routes them through APIAgent.Instance.Access. Each request
/// is a dictionary mapping a six-digit request id to a JSON field fragment without braces, and
/// results come back by method name to MultiplayerSystem.Instance or to a caller-supplied
/// component. The Update_ methods take parsed JSON responses and write them into masterDataManager
/// state. The lobby-list request reads the lobby settings and then resets their event type, so
/// those settings must be set before each call.
/// </summary>
public class MultiplayerBridgeCode {
	public static int GetUserIDFromGame() {
		return masterDataManager.Instance.userDataInfo.UserId;
	}

	public static string RequestID2String(APIRequest.REQUEST_ID _id) {
		// Zero-pads the enum value to six digits, so 42 becomes "000042" and 120101 stays
		// "120101".
		return ((int)_id).ToString("D6");
	}

	//----------------------------------
	// WORLD_DUNGEON_MULTI_LOBBY
	public static void RequestLobbyList(
		string successFunctionStr, string failureFunctionStr
	) {
		var requestDict = new System.Collections.Generic.Dictionary<string, string>();
		// The brother-only fragment ends in a comma so that it can prefix whichever fields follow.
		string lobbyInfo = string.Empty;
		if (MultiplayerSystem.Lobby.IsBrotherOnly) { lobbyInfo = "\"brotherOnlyFlg\":1,"; }
		// SNS rooms send the room type and leader code with no location; every other room type
		// sends latitude and longitude.
		if (MultiplayerSystem.Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS) {
			requestDict.Add(
				(120101).ToString(), lobbyInfo + "\"" + "roomType" + "\":\"" + ((int)MultiplayerSystem.Lobby.RoomType) +
				"\",\"" + "leaderUserCode" + "\":\"" + MultiplayerSystem.Lobby.HostUserCode + "\""
			);
		} else {
			string latitude = MultiplayerSystem.Instance.GetLatitude().ToString();
			string longitude = MultiplayerSystem.Instance.GetLongitude().ToString();
			// The stage id is added only when the lobby asks for rooms on the same stage.
			if (MultiplayerSystem.Lobby.GetLobbyListSameStage) {
				lobbyInfo += "\"" + "lat" + "\":\"" + latitude + "\",\"" + "lng" + "\":\"" + longitude + "\",\"" + "stageId" + "\":\"" + MultiplayerSystem.Lobby.GetListStageID() + "\"";
			} else {
				lobbyInfo += "\"" + "lat" + "\":\"" + latitude + "\",\"" + "lng" + "\":\"" + longitude + "\"";
			}
			// The event type is appended unquoted, and only when it is above NONE.
			if (MultiplayerSystem.Lobby.LobbyListEventType > EventData.EVENT_TYPE.NONE) {
				lobbyInfo += ",\"" + "eventType" + "\":" + ((int)MultiplayerSystem.Lobby.LobbyListEventType);
			}
			requestDict.Add(
				(120101).ToString(), lobbyInfo
			);
		}
		// リクエストが終わったらリクエスト情報をクリアしておく
		MultiplayerSystem.Lobby.LobbyListEventType = EventData.EVENT_TYPE.NONE;

		var param = new APIAccessParameter();
		param.m_oDictRequest = requestDict;
		// With no agent, this only logs, and neither callback is called.
		if (APIAgent.Instance != null) {
			APIAgent.Instance.Access(
				APIAccessId.ID.API_SEND_MULTI_PLAY,
				MultiplayerSystem.Instance,
				successFunctionStr,
				failureFunctionStr,
				param,
				false				// インジケーターを表示しない
			);
		} else {
			UnityEngine.Debug.Log("APIAgent.Instance is null");
		}
	}

	// パスコードを使ってロビー情報を取得する
	public static void RequestLobbyListByPassCode(
		UnityEngine.Component client, string successFunctionStr, string failureFunctionStr, string passcode
	) {
		// SendMessage needs a receiver, so a null client logs an error and returns without calling
		// either callback.
		if (client == null) {
			UnityEngine.Debug.LogError("RequestLobbyListByPassCode null client");
			return;
		}

		// An empty passcode fails at once through the failure callback, and no request is sent.
		if (string.IsNullOrEmpty(passcode)) {
			if ( !string.IsNullOrEmpty( failureFunctionStr) ) {
				client.SendMessage(failureFunctionStr);	// 失敗処理を転送
			}
			return;
		}

		var param = MakePassCodeRequestParam(passcode);

		if (APIAgent.Instance != null) {
			APIAgent.Instance.Access(
				APIAccessId.ID.API_PASS_MULTI_ROOM,
				client,
				successFunctionStr,
				failureFunctionStr,
				param,
				false				// インジケーターを表示しない
			);
		}
		else if ( !string.IsNullOrEmpty(failureFunctionStr) ) {
			client.SendMessage(failureFunctionStr);	// 失敗処理を転送
		}
	}

	// パスコードロビー取得用のリクエストパラメータを作る
	private static APIAccessParameter MakePassCodeRequestParam(string passcode) {
		APIAccessParameter parameter = new APIAccessParameter();

		string latitude = MultiplayerSystem.Instance.GetLatitude().ToString();
		string longitude = MultiplayerSystem.Instance.GetLongitude().ToString();
		// The passcode is inserted as is, between quotes, after the location fields.
		string dataStr = "\"lat\":\"" + latitude + "\",\"lng\":\"" + longitude + "\",\"pass\":\"" + passcode + "\"";

		System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
		dict.Add(RequestID2String(APIRequest.REQUEST_ID.MULTI_PASS_ROOM), dataStr);

		parameter.m_oDictRequest = dict;

		return parameter;
	}

	// WORLD_DUNGEON_MULTI_RESULT
	public static void RequestMultiResult( APIAccessParameter param ) {
		// Sets the world-dungeon multiplayer flag on the caller's parameter before sending; the
		// result callbacks run on MultiplayerSystem.Instance.
		param.m_bWorldDungeonMultiFlg = true;
		APIAgent.Instance.Access(
			APIAccessId.ID.WORLD_DUNGEON_RESULT,
			MultiplayerSystem.Instance,
			"UpdateMonsterData",
			"RetrySendResult",
			param,
			false			// インジケータを表示しない
		);
	}

	// WORLD_DUNGEON_FILLING
	public static void QuestStartError() {
		// Sends no request parameters.
		APIAgent.Instance.Access(
			APIAccessId.ID.WORLD_FILLING,
			MultiplayerSystem.Instance,
			"FillSuccess",
			"FillError",
			null,
			false			// インジケータを表示しない
		);
	}


	//-------------------------
	// MULTI_SOCKET_INDEX
	public static void RequestSocketIndex(UnityEngine.Component _component, SOCKET_INDEX_TYPE _type, int _DeckNum = -1, int _rentalDeckId = 0) {
		var requestDict = new System.Collections.Generic.Dictionary<string, string>();

		string data = "\"type\":" + ((int)_type).ToString();		// id計算方法判別データ
		// Only the PVP and championship types add deck data.
		if( _type == SOCKET_INDEX_TYPE.FOR_PVP || _type == SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP ) {
			// A rental deck takes priority. For example, rental 5 with deck 2 sends only
			// rentalDeckId 5, and a deck number is sent only when it is 0 or more, since -1 means
			// none.
			if( _rentalDeckId > 0 ) {
				data += ",\"rentalDeckId\":" + _rentalDeckId;			// PVP Support
			}
			else if( _DeckNum > -1 ) {
				data += ",\"deckNum\":" + _DeckNum;			// PVP
		}
		}
		requestDict.Add(
			(RequestID2String(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL_INDEX)),
			data
		);

		//----------------------------------------
		// 闘技場適正ランク用にIndexを取りに行った場合、サーバーURLも一緒に取りに行く
		if (_type == SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP) {
			// The championship type puts the server-URL request in the same dictionary, so one
			// access fetches both the index and the URL.
			string dataUrl = "\"type\":" + ((int)_type).ToString();     // サーバ取得用データ
			requestDict.Add(
				(RequestID2String(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL)),
				dataUrl
			);
		}

		var param = new APIAccessParameter();
		param.m_oDictRequest = requestDict;

		// The callbacks named here are invoked on the component passed in, so that component must
		// have them.
		APIAgent.Instance.Access(
			APIAccessId.ID.API_MULTI_SOCKET_INDEX,
			_component,
			"GetSocketIndexSuccess",
			"GetSocketIndexFailure",
			param,
			false			// インジケーターを表示しない
		);
	}
	//-------------------------
	// WORLD_DUNGEON_CONTINUE
	public static void RequestContinue() {
		APIAgent.Instance.Access(
			APIAccessId.ID.WORLD_DUNGEON_CONTINUE,
			MultiplayerSystem.Instance,
			"ContinueSuccess",
			"ConitnueFail",
			null,
			false
		);
	}
	//-------------------------
	// 各種データ更新
	//-------------------------


	// WORLD_STORY_INFO
	public static void Update_WORLD_STORY_INFO(JSONObject json) {
		UnityEngine.Debug.Log("called Update_WORLD_STORY_INFO!!!");
		if (json == null) {
			return;
		}
		//WORLD_STORY_INFO
		response_WORLD_STORY_INFO responseStoryInfo = new response_WORLD_STORY_INFO(json);

		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;		// メモリ上に保持しているワールドクエスト情報に追記
		worldQuestData.worldStoryInfo = responseStoryInfo.GetWorldStoryInfo();
		worldQuestData.worldStoryFlg = responseStoryInfo.worldStoryFlg;

		// 会話パートで使用するASセット情報を更新
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		System.Collections.Generic.Dictionary<string, AssetBundleVersionInfo> dictNewAsetBundleInfos = responseStoryInfo.GetAssetBundleVersionInfoDict();
		// When a stored dictionary already has entries, only keys it lacks are added and existing
		// entries are kept; when it is null or empty, the new dictionary replaces it.
		if(userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0) {
			foreach( string currentKey in dictNewAsetBundleInfos.Keys ) {
				if( !userTemporary.m_oDictAssetBundleInfo.ContainsKey( currentKey ) ) {
					userTemporary.m_oDictAssetBundleInfo.Add( currentKey, dictNewAsetBundleInfos[currentKey] );				// 未登録のアセットバンドルモデル情報のみ転記
				}
			}
		}
		else {
			userTemporary.m_oDictAssetBundleInfo = dictNewAsetBundleInfos;
		}
	}
	

	// GET_USER_INFO
	public static void Update_GET_USER_INFO(JSONObject json){
		if (json == null) {
			return;
		}
		//----------
		// ユーザー情報更新
		// (残りスタミナの値はこの後更新処理を行うとずれるのでクエスト開始時のフィリング処理時に改めて反映させる)
		var userInfo = masterDataManager.Instance;
		// The previous user data is handed to the result manager before the next line replaces it;
		// reversing the two would pass the new data.
		Singleton<StageResultManager>.Instance.setPreUserData( userInfo.userDataInfo );
		masterDataManager.Instance.userDataInfo = new userData(json);
		// userInfo is the manager itself, so these reads see the user data built just above.
		int guildId = userInfo.userDataInfo.GuildId;
		Singleton<GuildManager>.Instance.SetMyGuildPartial(
			guildId,
			userInfo.userDataInfo.GuildName,
			userInfo.userDataInfo.GuildRole
		);
	}
	
	
	// GET_USER_COMPLETION_MONSTER
	public static void Update_GET_USER_COMPLETION_MONSTER(JSONObject json){
		// A null response leaves the completion data unchanged.
		if (json != null) {
			masterDataManager.Instance.userCompletionData.ParseMonsterDataJson(json);
		}
	}
}
