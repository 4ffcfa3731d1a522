/*
 * Builds the request parameters for friend-list ("brother") activities and copies their responses
 * into the BrotherManager singleton. Each setRequestOnline_ method reads its inputs from
 * BrotherManager fields or an APIAccessParameter dictionary, adds them, and then calls
 * SetRequestId. The matching updateOnline_ method fetches that activity's response and returns
 * early when it is null. Some updaters also read back the request that was sent, so they use the
 * parameters actually sent rather than the current manager state.
 */
using UnityEngine;

public class APIAccessForBrother {
	// request用
	public const string PKEY_BROLIST_NEED_CALLABLE     = "a";
	/// <summary>
	/// Dictionary keys that callers put in APIAccessParameter.m_parameterDictionary for
	/// setRequestOnline_BROTHER_LIST.
	/// </summary>
	public const string PKEY_BROLIST_CALL_STAGE_ID     = "b";

	public static void setRequestOnline_BROTHER_LIST(APIRequest request, APIAccessParameter param )
	{
		// viewType is always sent because updateOnline_BROTHER_LIST reads it back from the echoed
		// request to decide which list to fill.
		request.AddRequestParam( "viewType", (int)BrotherManager.Instance.requestListViewType );

		if ( param != null ) {
			// The flag defaults to false, so "addCallable" is sent only when the caller set the
			// key to true.
			bool flag = UIUtil.GetData( param.m_parameterDictionary, PKEY_BROLIST_NEED_CALLABLE, false );
			if( flag ) request.AddRequestParam("addCallable", 1);
			// Only a positive stage id is sent, so 0 (the default) or a negative value leaves
			// "callStageId" out of the request.
			int callStageId = UIUtil.GetData( param.m_parameterDictionary, PKEY_BROLIST_CALL_STAGE_ID, 0 );
			if( callStageId > 0 ) request.AddRequestParam("callStageId", callStageId);
		}

		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_LIST );
	}


	public static void updateOnline_BROTHER_LIST( APIRequestResult result )
	{
		// Both the response and the echoed request are needed, and a missing one leaves the
		// manager's lists unchanged.
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_LIST );
		if( response == null ) {
			return;
		}
		JSONObject request = result.GetActivityRequest( APIRequest.REQUEST_ID.BROTHER_LIST );
		if( request == null ) {
			return;
		}

		// viewType comes from the request that was sent, not from
		// BrotherManager.requestListViewType. A later change to the manager field therefore cannot
		// route this response into the wrong list.
		int viewType = request.GetInt("viewType",0);

		BrotherManager bmng = BrotherManager.Instance;
		// Only the list for this viewType is cleared before it is refilled, so the other lists
		// keep their entries.
		bmng.ClearList( (BrotherManager.ListViewType)viewType );
		for( int i=0; i< response.Count; ++i ) {
			JSONObject brother = response[i];
			if( brother == null || brother.IsNull ) continue;
			// viewType 3 builds BrotherData with false and sends each entry to the
			// waiting-approval list. For example, two non-null entries with viewType 3 end up in
			// AddWaitingApproveList, and none in the brother list.
			BrotherData bd = new BrotherData(brother, (3 == viewType)? false : true);
			if( bd != null ) {
				if( viewType == 3 ) {
					bmng.AddWaitingApproveList(bd);
				} else {
					bmng.AddBrotherList(bd, (bd.FollowType == BrotherData.FOLLOW_TYPE.FOLLOW));
				}
			}
		}
		// Called after the loop, once the list has been fully rebuilt; null or JSON-null entries
		// are skipped and not counted.
		bmng.CountBrother();
	}


	public static void setRequestOnline_BROTHER_APPLY(APIRequest request, APIAccessParameter param, string fromUserCode = "")
	{
		// requestTargetUserId must be set on BrotherManager before this request is built; approve,
		// deny and deviate read the same field.
		int targetUserId = BrotherManager.Instance.requestTargetUserId;
		request.AddRequestParam("targetUserId", targetUserId );
		// fromUserCode is optional and sent only when it is non-empty.
		if( ! string.IsNullOrEmpty(fromUserCode) ) {
			request.AddRequestParam( "fromUserCode", fromUserCode );
		}
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_APPLY );
	}

	public static void updateOnline_BROTHER_APPLY( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_APPLY );
		if( response == null ) {
			return;
		}
	}

	public static void setRequestOnline_BROTHER_APPROVE(APIRequest request, APIAccessParameter param)
	{
		int targetUserId = BrotherManager.Instance.requestTargetUserId;
		request.AddRequestParam("targetUserId", targetUserId );	
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_APPROVE );
	}

	public static void updateOnline_BROTHER_APPROVE( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_APPROVE );
		if( response == null ) {
			return;
		}
	}


	public static void setRequestOnline_BROTHER_DENY(APIRequest request, APIAccessParameter param)
	{
		int targetUserId = BrotherManager.Instance.requestTargetUserId;
		request.AddRequestParam("targetUserId", targetUserId );	
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_DENY );
	}

	public static void updateOnline_BROTHER_DENY( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_DENY );
		if( response == null ) {
			return;
		}
	}


	public static void setRequestOnline_BROTHER_DEVIATE(APIRequest request, APIAccessParameter param)
	{
		int targetUserId = BrotherManager.Instance.requestTargetUserId;
		request.AddRequestParam("targetUserId", targetUserId );
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_DEVIATE );
	}

	public static void updateOnline_BROTHER_DEVIATE( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_DEVIATE );
		if( response == null ) {
			return;
		}
	}


	public static void setRequestOnline_BROTHER_SEARCH(APIRequest request, APIAccessParameter param)
	{
		// Reads the search code from BrotherManager.requestUserCode, which the caller sets
		// beforehand.
		string userCode = BrotherManager.Instance.requestUserCode;
		request.AddRequestParam("userCode", userCode );
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_SEARCH );
	}

	public static void updateOnline_BROTHER_SEARCH( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_SEARCH );
		if( response == null ) {
			return;
		}
		// The whole response is one user, so the previous search result is cleared and this single
		// entry is added.
		BrotherData bd = new BrotherData(response, false);
		if( bd != null ) {
			BrotherManager.Instance.ClearSearchResult();
			BrotherManager.Instance.AddSearchResultList(bd);
		}
	}

	public static void setRequestOnline_BROTHER_UPDATE_MARK(APIRequest request, APIAccessParameter param)
	{
		// Sends the same viewType field as the list request.
		request.AddRequestParam("viewType", (int)BrotherManager.Instance.requestListViewType );
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_UPDATE_MARK );
	}

	public static void updateOnline_BROTHER_UPDATE_MARK( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_UPDATE_MARK );
		if( response == null ) {
			return;
		}
	}


	public static void setRequestOnline_BROTHER_GET_NEW(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_GET_NEW );
	}

	// NEW表示数: 新しいブラザーと申請の数 (ブラザートップのバッジ)
	public static void updateOnline_BROTHER_GET_NEW( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_GET_NEW );
		if( response == null ) {
			return;
		}
		// Missing keys default to 0, which resets the counts rather than leaving the old values.
		BrotherManager.Instance.NewBrotherCnt = response.GetInt("newBrotherCnt", 0);
		BrotherManager.Instance.NewApplyCnt = response.GetInt("newApplyCnt", 0);
	}


	public static void setRequestOnline_BROTHER_PUSH_MULTI_CALL(APIRequest request, APIAccessParameter param)
	{
		// The user-id array is taken from BrotherManager at build time and echoed back in the
		// request.
		int[] uIds = BrotherManager.Instance.GetReqUserIdListForAPI();
		request.AddRequestParam("uList", uIds );
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_PUSH_MULTI_CALL );
	}

	public static void updateOnline_BROTHER_PUSH_MULTI_CALL( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_PUSH_MULTI_CALL );
		if( response == null ) {
			return;
		}
		JSONObject request = result.GetActivityRequest( APIRequest.REQUEST_ID.BROTHER_PUSH_MULTI_CALL );
		if( request == null ) {
			return;
		}

		// The ids are read from the echoed request, so DonePushMultiCall receives exactly the ids
		// that were sent.
		int[] ids = request.GetIntArray("uList");
		BrotherManager.Instance.DonePushMultiCall(ids);
	}



	public static void setRequestOnline_BROTHER_GET_MULTI_CALLER(APIRequest request, APIAccessParameter param)
	{
		string userCode = BrotherManager.Instance.requestUserCode;
		request.AddRequestParam("uCode", userCode );
		request.SetRequestId( APIRequest.REQUEST_ID.BROTHER_GET_MULTI_CALLER );
	}

	public static void updateOnline_BROTHER_GET_MULTI_CALLER( APIRequestResult result )
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.BROTHER_GET_MULTI_CALLER );
		if( response == null ) {
			return;
		}
		JSONObject request = result.GetActivityRequest( APIRequest.REQUEST_ID.BROTHER_GET_MULTI_CALLER );
		if( request == null ) {
			return;
		}

		// The code sent as "uCode" is read back (empty string when absent) and stored alongside
		// the caller data.
		string code = request.GetString("uCode",string.Empty);

		BrotherCallerData bcd = new BrotherCallerData( response,  code);
		if( bcd != null ) {
			BrotherManager.Instance.SetCallerData( bcd );
		}
	}

}
