/*
 * Builds batched requests for the championship screens and stores their parsed responses in the
 * ChampionshipDataManager and RankingManager singletons, keyed by ManagementKey. Within a request
 * builder, each block adds its parameters and then calls SetRequestId, so one request carries
 * several activities. The top-screen builder bundles asset, schedule, user, match, ranking,
 * reward, coin, calendar, event, mission and rental-deck activities. Its updater calls each
 * matching updater and then stores the top info. Match status is parsed from whichever activity
 * returned it (top, entry, round confirm or battle result). Calendar and history objects are
 * cached and updated in place on later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIAccessForChampionship {

	/// <summary>
	/// ChampionshipDataManagerのKey
	/// </summary>
	public enum ManagementKey
	{
		/// <summary>TOPの情報</summary>
		TOP = 0,
		/// <summary>スケジュール情報</summary>
		SCHEDULE,
		/// <summary>マッチの状態</summary>
		MATCH_STATUS,
		/// <summary>マッチが進んだ時</summary>
		MATCH_CONFIRM,
		/// <summary>戦績履歴</summary>
		HISTORY,
		/// <summary>通常x固有報酬情報</summary>
		DROPINFO,
		/// <summary>アドバイス</summary>
		ADVICE,
		/// <summary>通知状態</summary>
		SCHEDULE_PUSH_INFO,
		/// <summary>申し込んだやつら</summary>
		REGIST_COUNT,
		/// <summary> スタンプ情報</summary>
		CALENDAR_INFO,
		/// <summary> Fメダルの情報 </summary>
		COIN_LIST,
	}

	/// <summary>
	/// スケジュールで取得する情報
	/// </summary>
	public enum ScheduleGetType
	{
		/// <summary>
		/// Numbering starts at 1, so the values sent as "getType" are RANGE 1 through CALENDAR 6.
		/// </summary>
		RANGE = 1,	// 範囲
		WEEK,		// １週間
		MONTH,		// １ヶ月
		SEMI_FINAL,	// 準決勝日
		FINAL,		// 決勝
		CALENDAR,	// スタンプ用
	}

	/// <summary>
	/// 画面構成に必要な情報一式
	/// </summary>
	public static void setRequestOnline_CHAMPIONSHIP_TOP(APIRequest request, APIAccessParameter param)
	{
		// AssetBundle情報
		APIAccessForSystem.GetAssetbundleInfo( request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Arena);
		// The top-screen activity is registered after the asset-bundle info and carries no
		// parameters of its own.
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_TOP );

		// スケジュール
		ChampionshipScheduleInfo scheduleInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
		// 配信日時
		System.DateTime nowTime = UIUtil.LocalNowDateTime;
		// 昨日
		System.DateTime yesterday = nowTime.AddDays( -1 );
		// The top screen asks for a RANGE schedule with range 2, with extra set to yesterday's
		// local date in yyyy-MM-dd form. setRequestOnline_CHAMPIONSHIP_SCHEDULE defaults to range
		// 1 with no date.
		request.AddRequestParam("getType", (int)ScheduleGetType.RANGE);
		request.AddRequestParam("range", 2);
		request.AddRequestParam("extra", yesterday.ToString("yyyy-MM-dd"));
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_SCHEDULE );

		// ユーザー情報によるベースメニューを出すのに必要な情報
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS( request, param, APIAccessForSystem.COMMON_REQS.INFO );

		// マッチの状態
		// 毎回一緒に取得
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS );

		// ランキングボーダーを取得
		request.AddRequestParam("eventType", (int)EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );
		// viewType 1 with the championship event type is the same ranking-border pair that
		// setRequestOnline_CHAMPIONSHIP_MATCH_ENTRY sends.
		request.AddRequestParam("viewType", 1 );// ランク
		request.SetRequestId( APIRequest.REQUEST_ID.EVENT_RANKING_BORDER_LIST );

		// 通常x固有報酬
		setRequestOnline_CHAMPIONSHIP_DROP_INFO( request, param );

		// メダル情報
		setRequestOnline_CHAMPIONSHIP_COIN_LIST( request, param );

		// スタンプ情報が未取得なら取得
		ChampionshipCalendarInfo calendarInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCalendarInfo>(APIAccessForChampionship.ManagementKey.CALENDAR_INFO);
		// The calendar is requested only while none is cached. Once
		// updateOnline_CHAMPIONSHIP_CALENDAR_INFO stores one, later top requests skip it.
		if (calendarInfo == null) {
			setRequestOnline_CHAMPIONSHIP_CALENDAR_INFO(request, param);
		}

		// 期間付きイベント情報の取得
		EventListItem item = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);
		// The event list item is requested only when the championship has a base event item but no
		// additional item for its current typeCnt.
		if (item != null) {
			EventListItem addItem = masterDataManager.Instance.userEtcData.GetAdditionalEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP, item.typeCnt);
			if (addItem == null) {
				// A null param is replaced only locally, so the caller's reference stays null. A
				// non-null param is changed in place, and the mission request below sees the added
				// keys.
				if (param == null) {
					param = new APIAccessParameter ();
				}
				if (param.m_parameterDictionary == null) {
					param.m_parameterDictionary = new Dictionary<string, object> ();
				}
				// Dictionary.Add throws if "eventType" or "typeCnt" is already present, so a param
				// that already went through this path cannot be passed again unchanged.
				param.m_parameterDictionary.Add ("eventType", item.type);
				param.m_parameterDictionary.Add ("typeCnt", item.typeCnt);
				APIAccessForSystem.setRequestOnline_GET_EVENT_LIST_ITEM(request, param);
			}
		}

		// スタンプ用チェック
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_CHECK);

		// 未受領報酬件数を取得する
		APIAccessForMission.setRequestOnline_MISSION_NOT_RECEIVE_LIST_COUNT(request, param);

        // レンタルデッキのリストを取得する
        request.AddRequestParam("eventType", (int)EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);
        // "eventType" is added a second time here because each activity gets its own copy before
        // its SetRequestId call.
        request.SetRequestId( APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST );
    }

	public static void updateOnline_CHAMPIONSHIP_TOP( APIRequestResult result )
	{
		// Sub-activity updaters run first, and calendar info is applied before the calendar check
		// so the check has a cached calendar to update.
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO( result );

		// スケジュール
		updateOnline_CHAMPIONSHIP_MATCH_STATUS(result, APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS);
		updateOnline_CHAMPIONSHIP_SCHEDULE(result);

		// ランキングボーダー
		APIAccessForRanking.updateOnline_GET_EVENT_RANKING_BORDER_LIST ( result );

		// 通常x固有報酬
		updateOnline_CHAMPIONSHIP_DROP_INFO( result );

		// メダル情報
		updateOnline_CHAMPIONSHIP_COIN_LIST( result );

		// 期間付きイベント情報
		APIAccessForSystem.updateOnline_GET_EVENT_LIST_ITEM(result);
	
		// 未受領報酬件数の更新
		APIAccessForMission.updateOnline_MISSION_NOT_RECEIVE_LIST_COUNT(result);

		// スタンプ情報
		updateOnline_CHAMPIONSHIP_CALENDAR_INFO(result);

		// スタンプ用チェック
		updateOnline_CHAMPIONSHIP_CALENDAR_CHECK(result);

		// The updaters above run even when the top response is missing or empty; only the top-info
		// store below is skipped.
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_TOP );
		if( record == null||record.IsEmpty ) {
			return;
		}

		// 基本情報部
		ChampionshipTopInfo topInfo = new ChampionshipTopInfo(record);
		// After the top info is stored, any cached MATCH_CONFIRM entry is removed.
		// updateOnline_CHAMPIONSHIP_ROUND_CONFIRM relies on this running before it stores a new
		// one.
		if (topInfo != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipTopInfo>(ManagementKey.TOP, topInfo);
		}

		// もしマッチ画面を表示していた場合は消す
		Singleton<ChampionshipDataManager>.Instance.RemoveData(ManagementKey.MATCH_CONFIRM);

        // レンタルデッキのリスト更新
        APIAccessForWorld.updateOnline_WORLD_GET_RENTAL_DECK_LIST(result);
    }

	/// <summary>
	/// バトル完了
	/// </summary>
	public static void setRequestOnline_CHAMPIONSHIP_BATTLE_RESULT(APIRequest request, APIAccessParameter param)
	{
		// With a null param nothing is added, not even the request id.
		if (param == null) return;

		// バトルに必要なリクエスト
		request.AddRequestParam("battleId", param.m_nPvpBattleId);
		// The battle fields come straight from the PvP members of APIAccessParameter, and the
		// reason type is sent as its int value.
		request.AddRequestParam("roomId", param.m_nPvpRoomId);
		request.AddRequestParam("result", param.m_nPvpBattleResult);
		request.AddRequestParam("reasonType", (int)param.m_nPvpReasonType);
		request.AddRequestParam("clearTurn", param.m_nPvpBattleClearTurn);
		request.AddRequestParam("maxDamage", param.m_nPvpBattleMaxDamage);
		request.AddRequestParam("totalDamage", param.m_nPvpBattleTotalDamage);
		request.AddRequestParam("clearUserList", param.m_naPvpBattleClearUserList);
		request.AddRequestParam("skillCount", param.m_nPvpBattleSkillCount);
		request.AddRequestParam("lastHpList", param.m_nPvpBattleLastHpList);
		request.AddRequestParam("lastAtkList", param.m_nPvpBattleLastAtkList);
		request.AddRequestParam("crushMonsterIds", param.m_nPvpBattleCrushMonsterIds);
		// request_id の設定
        request.SetRequestId(APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_RESULT);

		// Result 1 fetches every common section. Any other result (loss or draw) fetches only INFO
		// combined with ITEM.
		if(param.m_nPvpBattleResult == 1) {// 勝ち
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS( request, param, (APIAccessForSystem.COMMON_REQS.ALL) );
		} else {// 負け引き分け
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS( request, param, (APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.ITEM) );
		}
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO( request, param );

        // TOP情報（TOPと同じ仕様）
        request.SetRequestId(APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS);
		// This eventType is added after the match-status id is set, so it goes with the
		// rental-deck list activity registered next.
		request.AddRequestParam("eventType", (int)EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP );
        
        // レンタルデッキのリストを取得する
        request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST);

		APIAccessForMonster.setRequestOnline_MONSTER_SEARCH_GACHA(request, param);
	}

	public static void updateOnline_CHAMPIONSHIP_BATTLE_RESULT( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_RESULT );

		// バトル結果情報
		WorldQuestData worldData = masterDataManager.Instance.worldQuestData;
		// The battle outcome is written into the shared worldQuestData, in the same fields the
		// world dungeon end uses.
		worldData.dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON( record );
		worldData.guildScoreData = GuildRaidBattleResultData.CreateInstance( record );

		APIAgent.Instance.DownloadAssetBundleList(record);

		// TOP情報（TOPと同じ仕様）
		updateOnline_CHAMPIONSHIP_MATCH_STATUS(result, APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS);

        // レンタルデッキのリスト更新
        APIAccessForWorld.updateOnline_WORLD_GET_RENTAL_DECK_LIST(result);

		APIAccessForMonster.updateOnline_MONSTER_SEARCH_GACHA(result);
	}

	public static void setRequestOnline_CHAMPIONSHIP_SCHEDULE( APIRequest request, APIAccessParameter param)
	{
		if (param != null) {
			// With a param, getType defaults to RANGE (1) and range defaults to 1, and extra is
			// sent only when non-empty. The push-info and event-item activities are added as well.
			// Without a param, only the bare schedule activity is sent.
			request.AddRequestParam("getType", UIUtil.GetData<int>(param.m_parameterDictionary, "getType", (int)ScheduleGetType.RANGE) );
			string extra = UIUtil.GetData<string>(param.m_parameterDictionary, "extra");
			if (!string.IsNullOrEmpty(extra)) {
				request.AddRequestParam("extra", extra);
			}
			request.AddRequestParam("range", UIUtil.GetData<int>(param.m_parameterDictionary, "range", 1) );
			request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_SCHEDULE );

			// 通知情報
			request.AddRequestParam("reservationType", 2);// チャンピオンシップで固定の値
			request.SetRequestId( APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO );

			// 期間付きイベント情報（通知先で使われる然るべき場合がある
			APIAccessForSystem.setRequestOnline_GET_EVENT_LIST_ITEM(request, param);
		} else {
			request.AddRequestParam("getType", (int)ScheduleGetType.RANGE);
			request.AddRequestParam("range", 1);
			request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_SCHEDULE );
		}
	}

	public static void updateOnline_CHAMPIONSHIP_SCHEDULE( APIRequestResult result )
	{
		// 期間付きイベント情報
		APIAccessForSystem.updateOnline_GET_EVENT_LIST_ITEM(result);

		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_SCHEDULE );
		if( record == null||record.IsEmpty ) {
			return;
		}

		ChampionshipScheduleInfo championshipsScheduleInfo = new ChampionshipScheduleInfo(record);
		if (championshipsScheduleInfo != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipScheduleInfo>(ManagementKey.SCHEDULE, championshipsScheduleInfo);
		}
	}

	public static void updateOnline_CHAMPIONSHIP_ADVICE( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_ADVICE );
		if( record == null||record.IsEmpty ) {
			return;
		}

		// This file has no matching request builder; the ADVICE activity is only consumed here.
		ChampionshipAdvice advice = new ChampionshipAdvice(record);
		if(advice != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipAdvice>(ManagementKey.ADVICE, advice);
		}
	}

	public static void setRequestOnline_CHAMPIONSHIP_MATCH_ENTRY( APIRequest request, APIAccessParameter param)
	{
		// Entry is sent together with a ranking-border refresh.
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_ENTRY );

		int eventType = (int)EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP;
		int viewType = 1; // ランク
		request.AddRequestParam("eventType", eventType);
		request.AddRequestParam("viewType", viewType);
		request.SetRequestId( APIRequest.REQUEST_ID.EVENT_RANKING_BORDER_LIST );
	}

	public static void updateOnline_CHAMPIONSHIP_MATCH_ENTRY( APIRequestResult result )
	{
		// The entry response is parsed as a ChampionshipMatchStatus and stored under MATCH_STATUS.
		updateOnline_CHAMPIONSHIP_MATCH_STATUS(result, APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_ENTRY);

		// ランキングボーダー
		APIAccessForRanking.updateOnline_GET_EVENT_RANKING_BORDER_LIST( result );
	}

	public static void setRequestOnline_CHAMPIONSHIP_MATCH_STATUS( APIRequest request, APIAccessParameter param)
	{
        request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS );
	}

	public static void updateOnline_CHAMPIONSHIP_MATCH_STATUS( APIRequestResult result )
	{
		updateOnline_CHAMPIONSHIP_MATCH_STATUS(result, APIRequest.REQUEST_ID.CHAMPIONSHIP_MATCH_STATUS);
	}

	/// <summary>
	/// Shared by every activity whose response has the match-status shape; the id chooses which
	/// response to parse.
	/// </summary>
	public static void updateOnline_CHAMPIONSHIP_MATCH_STATUS( APIRequestResult result, APIRequest.REQUEST_ID requestId )
	{
		JSONObject record = result.GetActivityResponse(requestId);
		if (record == null||record.IsEmpty ) {
			return;
		}

		ChampionshipMatchStatus championshipMatchStatus = new ChampionshipMatchStatus(record);	
		if (championshipMatchStatus != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipMatchStatus>(ManagementKey.MATCH_STATUS, championshipMatchStatus);
		}
	}

	/// <summary>
	/// 順番確定
	/// </summary>
	public static void setRequestOnline_CHAMPIONSHIP_ROUND_CONFIRM( APIRequest request, APIAccessParameter param)
	{
		// param and its dictionary are dereferenced without a check, so param must be non-null.
		// The dictionary key "EntryId" is sent as "entryId".
		request.AddRequestParam("entryId", UIUtil.GetData<string>(param.m_parameterDictionary, "EntryId"));
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_ROUND_CONFIRM );

		// The top activity is added with no parameters, so its updater can refresh the top info in
		// the same round trip.
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_TOP );

		// スケジュール情報
		if (UIUtil.GetData<bool>(param.m_parameterDictionary, "getSchedule", false)) setRequestOnline_CHAMPIONSHIP_SCHEDULE( request, param );

		// カレンダー情報
		if (UIUtil.GetData<bool>(param.m_parameterDictionary, "getCalReward", false)) setRequestOnline_CHAMPIONSHIP_CALENDAR_INFO(request, param);

		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS( request, param, (APIAccessForSystem.COMMON_REQS.ALL) );

		// プロフィール情報			
		if (param.m_parameterDictionary == null) {
			param.m_parameterDictionary = new Dictionary<string, object>();
		}
		// Dictionary.Add throws on a duplicate key, so reusing the same param for a second round
		// confirm fails here. The flag also stays in the caller's dictionary.
		param.m_parameterDictionary.Add ("compactFlg", 1);// (ユーザー名、guildId、guild名、フレンドのみ欲しい)
		APIAccessForSystem.setRequestOnline_GET_USER_PROFILE_INFO(request, param);

	}

	public static void updateOnline_CHAMPIONSHIP_ROUND_CONFIRM( APIRequestResult result )
	{
		// This order is required because the top update removes MATCH_CONFIRM; the confirm stored
		// below would be wiped if it ran afterwards.
		updateOnline_CHAMPIONSHIP_TOP(result);
		updateOnline_CHAMPIONSHIP_MATCH_STATUS(result, APIRequest.REQUEST_ID.CHAMPIONSHIP_ROUND_CONFIRM);

		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_ROUND_CONFIRM );
		if (record == null||record.IsEmpty ) {
			return;
		}

		// シーズン情報
		ChampionshipMatchConfirm championshipConfirm = new ChampionshipMatchConfirm(record);
		if (championshipConfirm != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipMatchConfirm>(ManagementKey.MATCH_CONFIRM, championshipConfirm);
		}
	}

	public static void setRequestOnline_CHAMPIONSHIP_BATTLE_HISTORY(APIRequest request, APIAccessParameter param)
	{
		// -1 marks an absent value for both keys, so 0 and above are sent and negatives are left
		// out. For example, typeCnt 0 is sent, while a missing key (giving -1) is not.
		int cnt = UIUtil.GetData<int>(param.m_parameterDictionary, "typeCnt", -1);
		if (cnt > -1) request.AddRequestParam("typeCnt", cnt);
		int type = UIUtil.GetData<int>(param.m_parameterDictionary, "getType", -1);
		if (type > -1) request.AddRequestParam("getType", type);
		string segmentId = UIUtil.GetData<string>(param.m_parameterDictionary, "segmentId", string.Empty);
		if (!string.IsNullOrEmpty(segmentId)) request.AddRequestParam("segmentId", segmentId);

		// 分散取得となったのでreqIdは共通で
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_HISTORY );
	}

	/// <summary>
	/// 戦績履歴更新
	/// jsonは地続きなので分散させる
	/// </summary>
	public static void updateOnline_CHAMPIONSHIP_BATTLE_HISTORY( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_HISTORY );
		if (record == null||record.IsEmpty ) {
			return;
		}
		// The echoed request parameters are passed to UpdateData so it knows which segment the
		// response belongs to.
		JSONObject p = result.GetActivityRequest( APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_HISTORY );
		if( p == null ) {
			return;
		}

		// リストデータ
		ChampionshipHistoryInfo championshipHistory = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipHistoryInfo>(ManagementKey.HISTORY);
		// The first response creates and caches the history. Later responses update the same
		// instance, so it builds up until the HISTORY key is replaced or removed.
		if (championshipHistory == null) {
			championshipHistory = new ChampionshipHistoryInfo();
			championshipHistory.UpdateData(record, p);
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipHistoryInfo>(ManagementKey.HISTORY, championshipHistory);
		} else {
			championshipHistory.UpdateData(record, p);
		}
	}

	public static void setRequestOnline_CHAMPIONSHIP_DROP_INFO( APIRequest request, APIAccessParameter param)
	{
		// The drop info is fetched under the PRIZE_INFO activity id.
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_PRIZE_INFO );
	}

	/// <summary>
	/// 通常x固有報酬情報更新
	/// </summary>
	public static void updateOnline_CHAMPIONSHIP_DROP_INFO( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_PRIZE_INFO );
		if( record == null||record.IsEmpty ) {
			return;
		}

		ChampionshipDropInfo championshipPrize = new ChampionshipDropInfo(record);
		Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipDropInfo>(ManagementKey.DROPINFO, championshipPrize);
	}

	public static void setRequestOnline_CHAMPIONSHIP_HEADING( APIRequest request, APIAccessParameter param)
	{
		// The id is sent only when GetData returns non-null; an empty string would still be sent.
		string targetId = UIUtil.GetData<string>( param.m_parameterDictionary, "targetDateId" );
		if( targetId != null ) {
			request.AddRequestParam("targetDateId", targetId );
		}
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_RANKING_HEADING );
	}

	public static void updateOnline_CHAMPIONSHIP_HEADING( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_RANKING_HEADING );
		if( record == null||record.IsEmpty ) {
			return;
		}
		// Old heading entries are cleared before the response is parsed, and the constructed
		// object itself is not kept here.
		RankingManager.Instance.championshipRankingHeadingDataList.Clear();
		new ChampionshipRankingHeadingListData(record);
	}

	/// <summary>
	/// チャンピオンシップ指定シード対象者一覧
	/// </summary>
	public static void setRequestOnline_CHAMPIONSHIP_SEED_USER_LIST( APIRequest request, APIAccessParameter param)
	{
		// segmentId is always sent, as an empty string if missing. The other three keys use -1 to
		// mean "omit".
		request.AddRequestParam("segmentId", UIUtil.GetData<string>( param.m_parameterDictionary, "segmentId", string.Empty ));
		int seedGroupId = UIUtil.GetData<int>( param.m_parameterDictionary, "seedGroupId", -1 );
		if( seedGroupId != -1 ) {
			request.AddRequestParam("seedGroupId", seedGroupId);
		}

		int pageNo = UIUtil.GetData<int>( param.m_parameterDictionary, "pageNo", -1 );
		if( pageNo != -1 ) {
			request.AddRequestParam("pageNo", pageNo);
		}

		int leagueLvType = UIUtil.GetData<int>( param.m_parameterDictionary, "leagueLvType", -1 );
		if( leagueLvType != -1 ) {
			request.AddRequestParam("leagueLvType", leagueLvType);
		}

		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_SEED_USER_LIST );
	}

	public static void updateOnline_CHAMPIONSHIP_SEED_USER_LIST( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_SEED_USER_LIST );
		if( record == null||record.IsEmpty ) {
			return;
		}
		RankingManager.Instance.championshipSeedUserRankingDataList.Clear();
		new ChampionshipSeedUserRankingData(record);
	}

	/// <summary>
	/// スタンプカレンダーの情報取得
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_CHAMPIONSHIP_CALENDAR_INFO(APIRequest request, APIAccessParameter param)
	{
		if (param != null) {

			// 引数でextraを渡す場合は判定して付与
			string extra = UIUtil.GetData<string>(param.m_parameterDictionary, "extra");
			if (!string.IsNullOrEmpty(extra)) {
				// The dictionary's "extra" value is sent under the name "typeCnt".
				request.AddRequestParam("typeCnt", extra );
			}
		}
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_REWARD );
	}

	public static void updateOnline_CHAMPIONSHIP_CALENDAR_INFO( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_REWARD );
		if( record == null ) {
			return;
		}

		JSONObject rep = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_REWARD );
		if( rep == null || rep.IsEmpty ) {
			return;
		}
		// Once stored, this cached calendar stops setRequestOnline_CHAMPIONSHIP_TOP from
		// requesting it again.
		ChampionshipCalendarInfo calendarInfo = new ChampionshipCalendarInfo(rep, record);
		if (calendarInfo != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipCalendarInfo>(ManagementKey.CALENDAR_INFO, calendarInfo);
		}
	}

	/// <summary>
	/// スタンプカレンダーのスタンプ状態チェック
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_CHAMPIONSHIP_CALENDAR_CHECK( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_CHECK );
		if( record == null||record.IsEmpty ) {
			return;
		}

		ChampionshipCalendarInfo calendarInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCalendarInfo>(APIAccessForChampionship.ManagementKey.CALENDAR_INFO);
		// The check only updates an already cached calendar. When none is cached, the check
		// response is dropped.
		if (calendarInfo != null) {
			calendarInfo.UpdateAnimationState(record);
		}
	}

	/// <summary>
	/// カレンダースタンプの押下
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_CHAMPIONSHIP_CALENDAR_STAMP_UPDATE(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_UPDATE );
		// The stamp update is sent with a calendar check in the same batch. The matching updater
		// handles only the check response.
		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_CHECK );
	}

	/// <summary>
	/// カレンダースタンプの押下
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_CHAMPIONSHIP_CALENDAR_STAMP_UPDATE( APIRequestResult result )
	{
		updateOnline_CHAMPIONSHIP_CALENDAR_CHECK(result);
	}

	/// <summary>
	/// コイン一覧画面表示
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_CHAMPIONSHIP_COIN_LIST( APIRequest request, APIAccessParameter param)
	{
		if (param != null) {
			// 通常x固有判定用
			request.AddRequestParam("type", UIUtil.GetData<int>( param.m_parameterDictionary, "type", 1 ));
		}

		request.SetRequestId( APIRequest.REQUEST_ID.CHAMPIONSHIP_COIN_LIST );
	}

	/// <summary>
	/// コイン情報更新
	/// </summary>
	public static void updateOnline_CHAMPIONSHIP_COIN_LIST( APIRequestResult result )
	{
		JSONObject record = result.GetActivityResponse( APIRequest.REQUEST_ID.CHAMPIONSHIP_COIN_LIST );
		if( record == null||record.IsEmpty ) {
			return;
		}

		ChampionshipCoinInfo coinInfo = new ChampionshipCoinInfo(record);
		if (coinInfo != null) {
			Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipCoinInfo>(ManagementKey.COIN_LIST, coinInfo);
		}
	}
}
