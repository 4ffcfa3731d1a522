/*
 * Builds the tutorial API calls (step update, additional step update, tutorial end, action check)
 * onto a shared APIRequest and applies their responses to local tutorial state. Each builder adds
 * its parameters and request id, and some also add common fetch ids so user, monster or party data
 * come back in the same round trip. Each parser looks up its own activity response by request id.
 * The action-check parser also reads the echoed request to learn which action the response belongs
 * to.
 */
using System.Diagnostics;


/// <summary>
/// チュートリアル関連APIのクラス
/// </summary>
public class APIAccessForTutorial
{
	#region オンライン版リクエスト作成

	/// <summary>
	/// チュートリアルステップ設定のリクエストを作成
	/// </summary>
	public static void setRequestOnline_SET_STEP(APIRequest request, APIAccessParameter param)
	{
		// 自キャラを取り急ぎ更新
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		// The local step changes before the request is sent, and updateOnline_SET_STEP reads
		// nothing back, so the local value is not reconciled with the server's reply.
		userTemporary.m_nTutorialStep = param.m_nTutorialStep;

		// リクエスト詰め直し
		request.AddRequestParam("statusId", param.m_nTutorialStep);
		request.SetRequestId(APIRequest.REQUEST_ID.TUTORIAL_SET_STEP);
	}


	/// <summary>
	/// チュートリアルステップ設定のリクエストを作成
	/// </summary>
	public static void setRequestOnline_ADDITIONA_TUTORIAL_SET_STEP(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("statusId", (long)param.m_nAdditionalTutorialStep);
		request.SetRequestId(APIRequest.REQUEST_ID.ADDITIONA_TUTORIAL_SET_STEP);
	}


	/// <summary>
	/// チュートリアル終了のリクエストを作成
	/// </summary>
	public static void setRequestOnline_END(APIRequest request, APIAccessParameter param)
	{
		// チュートリアルを終わらせる
		request.SetRequestId(APIRequest.REQUEST_ID.TUTORIAL_END);

		// チュートリアル終了後は再度ユーザー情報を取得し、最新の情報に更新する
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL
																				   & ~APIAccessForSystem.COMMON_REQS.USERINFO);

		// 更新したのでパーティー情報を取得（種も）
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true);
	}


	/// <summary>
	/// チュートリアル行動のクリア条件のリクエストを作成
	/// </summary>
	public static void setRequestOnline_TUTORIAL_CHECK_ACTION( APIRequest request, APIAccessParameter param )
	{
		// A missing actionId is sent as 0, which updateOnline_TUTORIAL_CHECK_ACTION later rejects
		// with a warning when it reads tActionId back from the request.
		int nActionId = UIUtil.GetData<int>(param.m_parameterDictionary, "actionId", 0);

		request.AddRequestParam( "tActionId", nActionId );
		request.SetRequestId( APIRequest.REQUEST_ID.TUTORIAL_CHECK_ACTION );

		// モンスターとユーザー情報を更新したいので、送っちゃう
		request.AddRequestParam( "refreshFlg", 1 );
		// The monster and user-info ids ride on the same request, so one call returns fresh data;
		// refreshFlg is set to 1 alongside them.
		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER );
		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_INFO );
	}

	#endregion


	#region オンライン版レスポンス解析

	/// <summary>
	/// チュートリアルステップ設定のレスポンスを解析
	/// </summary>
	public static void updateOnline_SET_STEP(APIRequestResult result)
	{

	}


	/// <summary>
	/// 追加チュートリアルステップ設定のレスポンスを解析
	/// </summary>
	public static void updateOnline_ADDITIONAL_TUTORIAL_SET_STEP(APIRequestResult result)
	{
	}


	/// <summary>
	/// チュートリアル終了
	/// </summary>
	public static void updateOnline_END(APIRequestResult result)
	{
		// Nothing changes unless tutorialData still reports the tutorial as active.
		if (!masterDataManager.Instance.tutorialData.IsTutorial)
			return;

		TutorialData tutorialData = masterDataManager.Instance.tutorialData;
		// Status is set to FINISH before the world quest data is fixed up.
		tutorialData.Status = TutorialData.STATUS.FINISH;

		// 緊急ミッションの導入に伴い、次ステージ解放やstageFloorIdの再チェックに対応
		// データ面を最新にしておく
		masterDataManager.Instance.worldQuestData.FixForTutorialClearScreen();
	}


	/// <summary>
	/// チュートリアル行動のクリア条件のリクエストを解析
	/// </summary>
	public static void updateOnline_TUTORIAL_CHECK_ACTION( APIRequestResult result )
	{
		// With no response for this request id there is nothing to apply.
		JSONObject jsonResponse = result.GetActivityResponse( APIRequest.REQUEST_ID.TUTORIAL_CHECK_ACTION );
		if( jsonResponse == null ) return;

		int nActionId = 0;
		// リクエスト側の内容をもらう
		JSONObject jsonRequest = result.GetActivityRequest( APIRequest.REQUEST_ID.TUTORIAL_CHECK_ACTION );
		if( jsonRequest != null )
		{
			nActionId = jsonRequest.GetInt( "tActionId", 0 );
		}
		// Both a missing echoed request and an absent tActionId leave nActionId at 0, so the
		// warning is logged and TutorialAction is left unchanged.
		if( nActionId <= 0 )
		{
			UnityEngine.Debug.LogWarning( "TUTORIAL_CHECK_ACTION requestAction:" + nActionId );
			return;
		}

		int tutorialStatus = jsonResponse.GetInt( "tutorialStatus", 0 );
		// The status is stored under the requested action id. For example, tActionId 3 with
		// tutorialStatus 1 sets TutorialAction[3] = 1, and a response without tutorialStatus
		// stores 0.
		TutorialManager.Instance.TutorialAction[ nActionId ] = tutorialStatus;
	}

	#endregion
}
