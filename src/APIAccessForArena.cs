/*
 * Builds and reads arena (PvP) API batches. Each setRequestOnline method adds parameters and
 * registers one or more request IDs on a shared APIRequest. The matching updateOnline method reads
 * each ID's response from APIRequestResult and writes it into PvPSystem, masterDataManager or
 * other managers. ARENA_TOP bundles asset info, the arena user info, missions, championship data,
 * user status and rental decks in one batch, and its update method reads them back in about the
 * same order.
 */
using UnityEngine;

public class APIAccessForArena  {

	//--------------------------------------
	// リクエスト
	//--------------------------------------
	public static void setRequestOnline_ARENA_TOP(APIRequest request,APIAccessParameter param)
	{
		// Requests asset bundle info for the arena's on-demand downloads before the arena ID
		// itself.
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Arena);

		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ARENA_TOP,false);
		
		//パラメータのセット
		setRequestOnline_ARENA_USER_INFO(request, param);
		
		// Mission list parameters: the PvP event type, target event 0, the arena BF filter and the
		// normal tab.
		request.AddRequestParam("eventType", (int)APIAccessForWorld.EventTypeEnum.PVP);
		request.AddRequestParam("targetEventId", 0);
		request.AddRequestParam("optionBf", (int)APIAccessForMission.BF_OPTION_TYPE.ARENA); //ミッション BFのみ
		request.AddRequestParam("resType", (int)APIAccessForMission.TabType.NORMAL); //ミッションquesttype(1)
		request.SetRequestId( APIRequest.REQUEST_ID.MISSION_LIST, false );	// ミッションリスト取得

		//DB内容のチェック
		request.SetRequestId(APIRequest.REQUEST_ID.CHAMPIONSHIP_TOP, false);

		//ユーザステータス再取得
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);

		// 現在開催中のスケジュール情報がない場合は通信を行う
		var scheduleInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
		// The schedule is fetched only if the cache is missing or does not cover yesterday through
		// tomorrow. If it covers that window, no schedule request is added.
		var now = UIUtil.LocalNowDateTime;
		var startDate = now.AddDays(-1);
		var endDate = now.AddDays(1);
		if (scheduleInfo == null || !scheduleInfo.HasSchedule(startDate, endDate))
		{
			// 開催情報取得.
			request.AddRequestParam("getType", 1);
			request.AddRequestParam("range", 2); // 前後1日間ずつのとってくる
			// The window's start day goes in as yyyy-MM-dd text, the start of the two-day range.
			request.AddRequestParam("extra", startDate.ToString("yyyy-MM-dd"));
			request.SetRequestId(APIRequest.REQUEST_ID.CHAMPIONSHIP_SCHEDULE, false);
		}

		// 決勝トーナメント状況取得
		request.SetRequestId(APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS, false);

		//PVPイベントリストの取得
		request.AddRequestParam("eventType", (int)APIAccessForWorld.EventTypeEnum.PVP);
		// The PvP rental deck list comes last; updateOnline_ARENA_TOP reads it last as well.
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST,false);

	}

	//--------------------------------------
	// レスポンス
	//--------------------------------------
	public static void updateOnline_ARENA_TOP(APIRequestResult result)
	{
		//APIの取得
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);

		// Asset bundle info is handled first, so it is applied even when the ARENA_TOP response is
		// missing.
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ARENA_TOP);
		if (response == null)
		{
			// Without ARENA_TOP nothing else in the batch is applied, including the missions,
			// championship data and rental decks.
			return;
		}

		// The user class update comes first and the stage, mode and event updates follow from the
		// same parsed object.
		response_PVP_TOP_DATA json = new response_PVP_TOP_DATA(response);

		// UserClassが変わるのは、ここが初期データ取得なので、これでいい
		json.UpdateUserClassStatus();
		
		//ステージデータの更新
		json.UpdatePvPStageData();
		
		//PVPモードの更新（初期化データ）
		json.UpdatePvPMode();

		//PVPイベントの日程を更新
		json.UpdatePvPEventData();
		
		//ランキング取得
		APIAccessForRanking.updateOnline_GET_EVENT_RANKING(result);
		
		//ユーザ情報取得
		updateOnline_ARENA_USER_INFO(result);

		updateOnline_ARENA_MISSION_LIST(result);
		
		//チャンピオン情報取得.
		APIAccessForChampionship.updateOnline_CHAMPIONSHIP_TOP(result);

		//PVPイベントリストの取得
		APIAccessForWorld.updateOnline_WORLD_GET_RENTAL_DECK_LIST(result);
	}
	
	private static void updateOnline_ARENA_MISSION_LIST(APIRequestResult result)
	{
		// A missing or empty mission response keeps the current lists. Otherwise both lists are
		// cleared and rebuilt.
		var missionRes = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_LIST);
		if(missionRes == null || missionRes.IsEmpty)
		{
			return;
		}

		PvPSystem.Instance.MissionList.Clear();
		PvPSystem.Instance.IRewardList.Clear();
		
		var normalj = missionRes.GetJSONObject("normal");
		if (normalj != null && !normalj.IsEmpty)
		{
			for (int i = 0; i < normalj.Count; i++)
			{
				// Each mission goes into both lists in the same order, normal missions first and
				// then limited ones.
				PvPSystem.ArenaMissionData data = new PvPSystem.ArenaMissionData(normalj[i], MissionTabType.Normal);
				PvPSystem.Instance.MissionList.Add(data);
				PvPSystem.Instance.IRewardList.Add(data);
			}
		}

		var limitj = missionRes.GetJSONObject("limit");
		if (limitj != null && !limitj.IsEmpty)
		{
			for (int i = 0; i < limitj.Count; i++)
			{
				PvPSystem.ArenaMissionData data = new PvPSystem.ArenaMissionData(limitj[i], MissionTabType.Limit);
				PvPSystem.Instance.MissionList.Add(data);
				PvPSystem.Instance.IRewardList.Add(data);
			}
		}
		
		// Only the reward list is reversed. For normal [n0, n1] and limit [l0], MissionList is n0,
		// n1, l0 and IRewardList is l0, n1, n0.
		PvPSystem.Instance.IRewardList.Reverse();
	}
	
	
	//--------------------------------------
	// リクエスト
	//--------------------------------------
	public static void setRequestOnline_ARENA_USER_INFO(APIRequest request,APIAccessParameter param)
	{
		// The pvp type and target user come from the shared parameter object.
		request.AddRequestParam("type",param.m_nPvpType);
		request.AddRequestParam("userId",param.m_nPvpUserId);

		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ARENA_USER_INFO,false);
	}
	
	//--------------------------------------
	// UserInfo
	//--------------------------------------	
	public static void updateOnline_ARENA_USER_INFO(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ARENA_USER_INFO);
		if (response == null)
		{
			return;
		}

		response_PVP_USER_INFO json = new response_PVP_USER_INFO(response);
		
		//PVPモードの更新（初期化データ）
		json.UpdatePVPUserInfo();
		//PVPモードの更新以外は今回は情報を利用しない(しかし、need情報はエラーができないようにしている)
	}

	//--------------------------------------
	// UserBattleHistory
	//--------------------------------------	
	public static void setRequestOnline_ARENA_USER_BattleHistory(APIRequest request,APIAccessParameter param)
	{
		request.AddRequestParam("type",param.m_nPvpType);
		
		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ARENA_BATTLE_HISTORY,false);
	}
		
	//--------------------------------------
	// Set FriendRoomInfo API
	//--------------------------------------	
	public static void setRequestOnline_ARENA_FRIEND_ROOM_INFO(APIRequest request,APIAccessParameter param)
	{
		request.AddRequestParam("pass",param.m_nPvpPassword);
		
		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ArenaFriendRoomInfo,false);
	}
	

	public static void updateOnline_ARENA_USER_BattleHistory(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ARENA_BATTLE_HISTORY);
		// There is no null check here; the response goes straight to the history parser.
		response_PVP_HISTORY_DATA json = new response_PVP_HISTORY_DATA(response);
		PvPSystem.Instance.PvPHistoryList = json.CreatePvPHistoryList();	
		
	}

	//--------------------------------------
	// FriendRoomInfo
	//--------------------------------------	
	public static void updateOnline_ARENA_FRIEND_ROOM_INFO(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ArenaFriendRoomInfo);
		// The friend room list is replaced as a whole by the parsed result.
		response_PVP_FRIEND_ROOM_INFO json = new response_PVP_FRIEND_ROOM_INFO(response);
		PvPSystem.Instance.PvPFriendLobbyInfoList = json.CreatePvPFriendRoomInfoList();	
		
	}
	
	//--------------------------------------
	// ARENA_BATTLE_DETAIL_HISTORY
	//--------------------------------------	
	public static void setRequestOnline_ARENA_BATTLE_DETAIL_HISTORY(APIRequest request,APIAccessParameter param)
	{
		request.AddRequestParam("type",param.m_nPvpType);
		// The history ID is read from the m_nPvpUserId field.
		request.AddRequestParam("historyId",param.m_nPvpUserId);
		
		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ARENA_BATTLE_DETAIL_HISTORY,false);
	}

	public static void updateOnline_ARENA_BATTLE_DETAIL_HISTORY(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ARENA_BATTLE_DETAIL_HISTORY);
		response_PVP_DETAIL_HISTORY_DATA json = new response_PVP_DETAIL_HISTORY_DATA(response);
		PvPSystem.Instance.PvPHistoryDeck = json.m_deck;
		PvPSystem.Instance.PvPHistoryStatus = json.m_statusData;
	}

	//--------------------------------------
	// ARENA_RESULT
	//--------------------------------------
	public static void setRequestOnline_ARENA_BATTLE_RESULT(APIRequest request,APIAccessParameter param)
	{
		// Sends the battle outcome and statistics. A WIN refreshes user info and items with ALL; a
		// loss or a draw uses MENU_ALL_WITH_EXP_BAR. World map action info and the PvP rental deck
		// list are then added to the same batch.
		request.AddRequestParam("battleId", param.m_nPvpBattleId);
		request.AddRequestParam("roomId", param.m_nPvpRoomId);
		request.AddRequestParam("result", param.m_nPvpBattleResult);

		request.AddRequestParam("reasonType", (int)param.m_nPvpReasonType);
		request.AddRequestParam("clearTurn", param.m_nPvpBattleClearTurn);
		request.AddRequestParam("maxDamage", param.m_nPvpBattleMaxDamage);
		request.AddRequestParam("totalDamage", param.m_nPvpBattleTotalDamage);

		// The per-user statistics are sent as int-to-int dictionaries, and the clear user list as
		// a plain value.
		request.AddRequestParam("clearUserList", param.m_naPvpBattleClearUserList); //requestは0で良いらしい
		request.AddRequestParam< int , int >("skillCount", param.m_nPvpBattleSkillCount);
		request.AddRequestParam< int , int >("lastHpList", param.m_nPvpBattleLastHpList);
		request.AddRequestParam< int , int >("lastAtkList", param.m_nPvpBattleLastAtkList);
			
		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ARENA_BATTLE_RESULT,false);

		//結果によって発動するAPIを変更
		if (param.m_nPvpBattleResult == (int)PvPDefine.MatchResultType.WIN)
		{
			//win


			//ユーザステータス再取得と後処理系のAPI系
			//reward
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);

		}
		else
		{
			//lose
			//引き分け
			//ユーザステータス再取得と後処理系のAPI系
			//reward
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.MENU_ALL_WITH_EXP_BAR);

		}

		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(request, param);

		request.AddRequestParam("eventType", (int)APIAccessForWorld.EventTypeEnum.PVP);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST,false);

	}
		
	public static void updateOnline_ARENA_BATTLE_RESULT(APIRequestResult result)
	{
		// フィーバーの値を結果表示部分へ渡すためにここだけ特別処理
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ARENA_BATTLE_RESULT);
		// The same ARENA_BATTLE_RESULT response feeds the dungeon result, event ranking score and
		// guild score that are stored on worldQuestData.
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON(response);
		worldQuestData.eventRankingScore = EventRankingScore.response_WORLD_END_DUNGEON(response);
		worldQuestData.guildScoreData = GuildRaidBattleResultData.CreateInstance(response);
		// The solo tower score is not parsed; it is set to a new empty instance.
		masterDataManager.Instance.worldQuestData.soloTowerScoreData = new SoloTowerScoreData();

		APIAccessForWorld.updateOnline_WORLD_GET_RENTAL_DECK_LIST(result);
		
		// Starts the asset bundle downloads listed in the battle result response.
		APIAgent.Instance.DownloadAssetBundleList(response);
	}
}
