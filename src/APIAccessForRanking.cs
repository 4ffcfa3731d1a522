/*
 * Builds ranking requests and stores their responses in masterDataManager and RankingManager. Each
 * set method fills request parameters and tags the request with a request id, and the matching
 * update method reads the response by that id. Event ranking responses are routed by the option
 * and viewType echoed in the original request. Overall and monthly championship results go to
 * slots indexed by viewType, while other results replace masterDataManager.rankingInfo.
 * Border-list responses are filed into one of five RankingManager tables by their own viewType and
 * groupId.
 */
using UnityEngine;

public class APIAccessForRanking
{
	/// <summary>
	/// -----------------
	/// <   START NGUI  >
	/// -----------------
	/// </summary>

	/// <summary>
	/// イベントランキング取得API
	/// </summary>
	public static void setRequestOnline_GET_EVENT_RANKING(APIRequest request, APIAccessParameter param)
	{
		// All eight fields of m_RankingRequestData are sent as they are, so param and its ranking
		// data must be non-null here; the guild variant checks this and this one does not.
		// RankingType goes out under the key rankingTypeList.
		request.AddRequestParam("eventId", param.m_RankingRequestData.EventId);
		request.AddRequestParam("eventType", param.m_RankingRequestData.EventType);
		request.AddRequestParam("rankingTypeList", param.m_RankingRequestData.RankingType);
		request.AddRequestParam("viewType", param.m_RankingRequestData.ViewType);
		request.AddRequestParam("limit", param.m_RankingRequestData.Limit);
		request.AddRequestParam("offset", param.m_RankingRequestData.Offset);
		request.AddRequestParam("upper", param.m_RankingRequestData.Upper);
		request.AddRequestParam("lower", param.m_RankingRequestData.Lower);

		// option
		if (param.m_RankingRequestData.Option != null)
		{
			// option is sent as a string only when set. updateOnline_GET_EVENT_RANKING compares
			// the echoed string with the CHAMPIONSHIP_OVERALL_RANKING_TYPE names to pick where the
			// result is stored.
			request.AddRequestParam("option", param.m_RankingRequestData.Option.ToString());
		}
		// After the id is set, rankingInfo is reset to an empty RankingInfo, so readers find no
		// previous ranking until the response arrives.
		request.SetRequestId(APIRequest.REQUEST_ID.EVENT_RANKING_LIST, false);

		// ランキング情報初期化
		masterDataManager.Instance.rankingInfo = new RankingInfo();
	}

	/// <summary>
	/// イベントランキングレートリスト取得API
	/// </summary>
	public static void setRequestOnline_GET_EVENT_RANKING_RATE(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent; the response replaces masterDataManager.rankingHierarchyInfo.
		request.SetRequestId(APIRequest.REQUEST_ID.EVENT_RANKING_RATE_LIST, false);
	}

	/// <summary>
	/// イベントランキング一覧取得API
	/// </summary>
	public static void setRequestOnline_GET_EVENT_RANKING_BORDER_LIST(APIRequest request, APIAccessParameter param)
	{
		// These defaults apply when a key is absent or holds another type: empty option, eventType
		// and viewType 0, offset 1, limit 10. Each key passes an is-test first, so a long stored
		// under "offset", for example, is ignored and 1 is sent.
		int eventType               = 0;
		int viewType                = 0;
		string option               = string.Empty;
		int offset                  = 1;
		int limit                   = 10;		// とりあえずは１０固定
		// The dictionary's "GroupId" string is sent under the parameter name option.
		if (param.m_parameterDictionary.ContainsKey("GroupId") && param.m_parameterDictionary["GroupId"] is string)
		{
			option                  = (string)param.m_parameterDictionary["GroupId"];
		}
		if (param.m_parameterDictionary.ContainsKey("EventType") && param.m_parameterDictionary["EventType"] is int)
		{
			eventType               = (int)param.m_parameterDictionary["EventType"];
		}
		if (param.m_parameterDictionary.ContainsKey("ViewType") && param.m_parameterDictionary["ViewType"] is int)
		{
			viewType                = (int)param.m_parameterDictionary["ViewType"];
		}
		if(param.m_parameterDictionary.ContainsKey("offset") && param.m_parameterDictionary["offset"] is int)
		{
			offset = (int)param.m_parameterDictionary["offset"];
		}
		if(param.m_parameterDictionary.ContainsKey("limit") && param.m_parameterDictionary["limit"] is int)
		{
			limit = (int)param.m_parameterDictionary["limit"];
		}

		request.AddRequestParam("option", option);
		request.AddRequestParam("eventType", eventType);
		request.AddRequestParam("viewType", viewType);
		request.AddRequestParam("offset", offset);
		request.AddRequestParam("limit", limit);
		request.SetRequestId(APIRequest.REQUEST_ID.EVENT_RANKING_BORDER_LIST, false);
	}

	/// <summary>
	/// イベントランキング取得API
	/// </summary>
	public static void setRequestOnline_GET_GUILD_EVENT_RANKING(APIRequest request, APIAccessParameter param)
	{
		// 引数情報が取得出来ない場合は、エラー表示
		if (param == null || param.m_RankingRequestData == null)
		{
			// With no ranking data, no parameter and no request id are set, and rankingInfo keeps
			// its previous value.
			Debug.LogError("No ranking parameters set");
			return;
		}

		// ランキング情報初期化
		masterDataManager.Instance.rankingInfo = new RankingInfo();

		request.AddRequestParam("eventType", param.m_RankingRequestData.EventType);
		// The ranking type is fixed to a one-element array holding 5. No eventId, upper or lower
		// values are sent, unlike the general event ranking request.
		request.AddRequestParam("rankingType", new int[]{ 5 });	// ギルドイベントランキング
		request.AddRequestParam("viewType", param.m_RankingRequestData.ViewType);
		request.AddRequestParam("limit", param.m_RankingRequestData.Limit);
		request.AddRequestParam("offset", param.m_RankingRequestData.Offset);

		// option
		if (param.m_RankingRequestData.Option != null) {
			request.AddRequestParam("option", param.m_RankingRequestData.Option.ToString());
		}
		request.SetRequestId(APIRequest.REQUEST_ID.EVENT_RANKING_GUILD_EVENT, false);
	}

	/// <summary>
	/// -----------------
	/// <    END NGUI   >
	/// -----------------
	/// </summary>

	/// <summary>
	/// ギルドイベントランキング取得API応答
	/// </summary>
	public static void updateOnline_GET_GUILD_EVENT_RANKING(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EVENT_RANKING_GUILD_EVENT);
		if (json == null)
		{
			return;
		}
		// The same parsed object is stored in both RankingManager and
		// masterDataManager.rankingInfo, so both places see one instance.
		GuildRankingInfo _info = new GuildRankingInfo(json);
		// コントローラークラスにも格納
		RankingManager.Instance.AddGuildRankingInfo (_info);
		// マスターデータにも格納
		masterDataManager.Instance.rankingInfo = _info;
	}

	/// <summary>
	/// イベントランキング取得API応答
	/// </summary>
	public static void updateOnline_GET_EVENT_RANKING(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EVENT_RANKING_LIST);
		if(json == null)
		{
			return;
		}

		Debug.Log("<color=red>" + json.ToString() + "</color>");		// ranking debug

		// 応答がリクエストと同時並行で行われた場合応答情報がわからなくなる
		// そのためリクエst情報自体をバンドルしておいて応答結果コールバックが呼ばれるならば
		// そのリクエストコールバック情報を確認する
		JSONObject _json = result.GetActivityRequest (APIRequest.REQUEST_ID.EVENT_RANKING_LIST);	// get request param info.
		// チャンピオンシップランキング一覧要求かどうか
		if( IsChampionshipRankingRequestAll(_json) || IsChampionshipRankingRequestMonthly(_json) )
		{
			// The request parameters echoed in the result pick the slot. For example, a request
			// whose option equals the ALL name and whose viewType is 2 is stored at
			// championshipOverallRankindData_All[2]. A request matching neither name takes the
			// normal branch and also refreshes the stage ranking cache.
			RankingInfo _info = new RankingInfo(json);
			if( IsChampionshipRankingRequestAll(_json) )
			{
				// 通算結果
				RankingManager.Instance.championshipOverallRankindData_All[ GetRequestViewType(_json) ] = _info;
			} else if( IsChampionshipRankingRequestMonthly(_json) )
			{
				// 今月結果
				RankingManager.Instance.championshipOverallRankindData_Monthly[ GetRequestViewType(_json) ] = _info;
			}
		} else
		{
			// 通常ランキング
			masterDataManager.Instance.rankingInfo = new RankingInfo(json);

			// ステージランキング結果情報キャッシュ
			RankingManager.CacheRankingResultsForStage ();
		}
	}

	/// <summary>
	/// イベント累計レートリスト取得API応答
	/// </summary>
	public static void updateOnline_GET_EVENT_RANKING_RATE(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EVENT_RANKING_RATE_LIST);
		if (json == null)
		{
			return;
		}

		masterDataManager.Instance.rankingHierarchyInfo = new RankingHierarchyInfo(json);
	}

	/// <summary>
	/// イベントランキング一覧取得API応答
	/// </summary>
	public static void updateOnline_GET_EVENT_RANKING_BORDER_LIST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EVENT_RANKING_BORDER_LIST);
		if(json == null)
		{
			return;
		}

		ChampionshipRankingInfo _rankingInfo = new ChampionshipRankingInfo(json);
		if(_rankingInfo != null)
		{
			// viewType 1 to 5 picks the self-rank, top, border, break-border or cut-off-border
			// table, and any other value is dropped. Within a table the result is written at its
			// groupId, replacing an earlier result for that group.
			if(_rankingInfo.viewType == 1)
			{
				RankingManager.Instance.championshipRankindData_SelfRank[_rankingInfo.groupId] = _rankingInfo;
			}
			else if(_rankingInfo.viewType == 2)
			{
				RankingManager.Instance.championshipRankindData_Top[_rankingInfo.groupId] = _rankingInfo;
			}
			else if(_rankingInfo.viewType == 3)
			{
				RankingManager.Instance.championshipRankindData_Border[_rankingInfo.groupId] = _rankingInfo;
			}
			else if(_rankingInfo.viewType == 4)
			{
				RankingManager.Instance.championshipRankindData_BreakBorder[_rankingInfo.groupId] = _rankingInfo;
			}
			else if(_rankingInfo.viewType == 5)
			{
				RankingManager.Instance.championshipRankindData_CutOffBorder[_rankingInfo.groupId] = _rankingInfo;
			}
		}
	}

	/// <summary>
	/// リクエスト情報がチャンピオンシップランキング通算(全体)かどうか
	/// </summary>
	/// <returns><c>true</c>, if championship ranking request all was ised, <c>false</c> otherwise.</returns>
	/// <param name="_request">Request.</param>
	static bool IsChampionshipRankingRequestAll( JSONObject _request )
	{
		// Without echoed request parameters the response is handled as a normal ranking.
		if(_request == null){
			return false;
		}
		// A missing option gives an empty string, which matches no enum name, so the result is not
		// treated as ALL.
		string _option = _request.GetString ("option", string.Empty);
		if( string.Equals(_option, RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.ALL.ToString()) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// リクエスト情報がチャンピオンシップランキング月別(全体)かどうか
	/// </summary>
	/// <returns><c>true</c>, if championship ranking request monthly was ised, <c>false</c> otherwise.</returns>
	/// <param name="_request">Request.</param>
	static bool IsChampionshipRankingRequestMonthly( JSONObject _request )
	{
		if(_request == null){
			return false;
		}
		string _option = _request.GetString ("option", string.Empty);
		if( string.Equals(_option, RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.Monthly.ToString()) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// リクエスト情報から取得したビュー系統を取得する
	/// </summary>
	/// <returns>The request view type.</returns>
	/// <param name="_request">Request.</param>
	static int GetRequestViewType( JSONObject _request ){
		if(_request == null){
			return 0;
		}
		// A missing request or viewType gives 0, so such championship results land in slot 0.
		int _view_type = _request.GetInt ("viewType", (0));
		return _view_type;
	}

} // end class APIAccessForRanking
