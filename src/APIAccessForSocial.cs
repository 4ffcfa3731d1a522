/*
 * Builds the outgoing requests for social features and copies their responses into shared game
 * state. Each setRequestOnline_ method adds named parameters to an APIRequest and registers one or
 * more request IDs. The matching updateOnline_ method later takes the JSON section for that ID out
 * of the APIRequestResult and stores the parsed data on masterDataManager.Instance.socialData or
 * FirstExecManager.Instance.rewardCodeSchemeData. Some builders register extra IDs so that one
 * response feeds several updaters: friend invite top also registers friend invite, and tweet life
 * recovery also asks for user info and items.
 */
using UnityEngine;

/// <summary>
/// フェイスブック、Twitter、Line、AppCampaignCode などの各種 Social 通信
/// </summary>
public class APIAccessForSocial
{
	/// <summary>
	/// FacebookFriendList通信:リクエスト
	/// </summary>
	public static void setRequestOnline_FACEBOOK_FRIEND_LIST(APIRequest request, APIAccessParameter param) { }

	/// <summary>
	/// FacebookFriendFetch通信:リクエスト
	/// </summary>
	public static void setRequestOnline_FACEBOOK_FRIEND_FETCH(APIRequest request, APIAccessParameter param) { }


	/// <summary>
	/// FriendInvite通信:リクエスト
	/// </summary>
	public static void setRequestOnline_FRIEND_INVITE(APIRequest request, APIAccessParameter param)
	{
		// チュートリアル時は個別のAPIを指定
		if (masterDataManager.Instance.tutorialData.IsTutorial)
		{
			// Outside the tutorial, messageType is left out of the request entirely.
			request.AddRequestParam("messageType", 2);
		}

		// updateOnline_FRIEND_INVITE reads the response back under this same ID.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_FRIEND_INVITE, false);
	}

	/// <summary>
	/// InviteRegist通信:リクエスト
	/// </summary>
	public static void setRequestOnline_INVITE_REGIST(APIRequest request, APIAccessParameter param)
	{
		// The invite code is read from m_oStrTransferCode, the field that holds the code typed in
		// for this call.
		request.AddRequestParam("friendInviteCode", param.m_oStrTransferCode);

		// The status is reset to 0 after the ID is registered. If the response has no
		// SOCIAL_INVITE_REGIST section, updateOnline_INVITE_REGIST leaves it at 0 instead of a
		// value left over from an earlier registration.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_INVITE_REGIST, false);

		// 初期化
		masterDataManager.Instance.socialData.SetInviteRegistStatus(0);
	}

	/// <summary>
	/// InviteComplete通信:リクエスト
	/// </summary>
	public static void setRequestOnline_INVITE_COMPLETE(APIRequest request, APIAccessParameter param)
	{
	}

	/// <summary>
	/// FriendInviteTop通信:リクエスト
	/// </summary>
	public static void setRequestOnline_FRIEND_INVITE_TOP(APIRequest request, APIAccessParameter param)
	{
		// A null param is accepted. In that case type and bgType are not sent, and only the two
		// request IDs are registered.
		if (param != null)
		{
			// 招待ポップアップ画面の種別(1:通常, 2:特別)
			request.AddRequestParam("type", param.m_inviteType);
			// 招待特別ポップアップ画面背景の種別(1:ピンク, 2:ブルー)
			request.AddRequestParam("bgType", param.m_inviteDialogBgId);
		}

		// Both IDs are registered because updateOnline_FRIEND_INVITE_TOP parses the friend invite
		// section first and then the top section. Without the second ID, that first parse would
		// have no section to read.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_FRIEND_INVITE_TOP, false);

		// そのほか今やっていることもチェックするため、仮againの対処
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_FRIEND_INVITE, false);
	}

	/// <summary>
	/// SendCampaignCode通信:リクエスト
	/// </summary>
	public static void setRequestOnline_SEND_CAMPAIGN_CODE(APIRequest request, APIAccessParameter param)
	{
		if (param != null && param.m_oStrCampaignCode == null)
		{
			// データが空なのにリクエストするわけにはいかないため、クラッシュさせる
			// ※addRequestParamの内部でクラッシュするので、エラー無視でOK
		}

		request.AddRequestParam("campaignCode", param.m_oStrCampaignCode);

		// This ID is read by updateOnline_SEND_CAMPAIGN_CODE, and also by
		// updateOnline_REWARD_CODE_REGIST as its first lookup.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_CAMPAIGN_CODE, false);
	}

	/// <summary>
	/// 友達招待経過画面用リクエスト
	/// </summary>
	public static void setRequestOnline_SOCIAL_INVITED_LIST(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent. updateOnline_SOCIAL_INVITED_LIST stores the reply in
		// socialData.invitedListData.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_INVITED_LIST, false);
	}
 

	/// <summary>
	/// RewardCodeRegist通信:リクエスト
	/// </summary>
	public static void setRequestOnline_REWARD_CODE_REGIST(APIRequest request, APIAccessParameter param)
	{
		// The code and its type come from the stored scheme data, not from param. param is only
		// passed on in the brother-apply branch.
		RewardCodeSchemeData data = FirstExecManager.Instance.rewardCodeSchemeData;
		// This check only logs an error; it does not return, so the branches below still run.
		if (data == null || string.IsNullOrEmpty(data.Code) || data.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.NONE)
		{
			// なにか設定に異常がある　ゲームがクラッシュするけど
			Debug.LogError("# INVALID PARAM:REWARD_CODE_REGIST rcsData=" + (data != null));
		}

		// 登録スキーム
		request.AddRequestParam("scheme", 1);	// 共通

		// 登録種別
		if (data.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.FRIEND_INVITED)
		{
			// FriendInvitedScheme
			request.AddRequestParam("friendInviteCode", data.Code);
			// This uses the same ID as the plain invite registration. The reply is found by the
			// second lookup in updateOnline_REWARD_CODE_REGIST.
			request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_INVITE_REGIST, false);
		}
		else if (data.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.CAMPAIGN) {
			// CampaignScheme
			request.AddRequestParam("campaignCode", data.Code);
			// The reply is found by the first lookup in updateOnline_REWARD_CODE_REGIST.
			request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_CAMPAIGN_CODE, false);
		}
		else if (data.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.BROTHER_APPLY) {
			// 申請ボタン用(経由をブラザーコードに上書き)
			Singleton<BrotherManager>.Instance.requestTargetUserId = NpOAuthController.getUserId() ;
			// The target user is set to the player's own ID before the brother-apply builder runs
			// with the scheme code. A type outside these three branches adds only the scheme
			// parameter and registers no ID.
			APIAccessForBrother.setRequestOnline_BROTHER_APPLY( request, param,data.Code ) ;
		}
	}

	/// <summary>
	/// LobiLoginGet通信:リクエスト
	/// </summary>
	public static void setRequestOnline_LOBI_LOGIN_GET(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent, and this is the only ID registered.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_LOBI_LOGIN_GET, false);
	}

	/// <summary>
	/// LobiSetRecording通信:リクエスト
	/// </summary>
	public static void setRequestOnline_LOBI_SET_RECORDING(APIRequest request, APIAccessParameter param)
	{
		// With a status of 0 or less, no parameter is added and no ID is registered, so the call
		// adds nothing to the request. For example, m_nLobiRecStatus = 0 gives no recording
		// request at all.
		if (param.m_nLobiRecStatus > 0 )
		{
			// 遊んでいるフィールド判別用
			request.AddRequestParam("playType", param.m_nPlayType);
			// The stage sent is the world dungeon ID that was recorded at start.
			request.AddRequestParam("worldStageId", param.m_nWorldDungeonIdForStart);
			// 動画記録サンプリング値
			request.AddRequestParam("lobiRecStatus", param.m_nLobiRecStatus);

			request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_LOBI_SET_RECORDING, false);
		}
	}

	/// <summary>
	/// LobiSetShare通信:リクエスト
	/// </summary>
	public static void setRequestOnline_LOBI_SET_SHARE(APIRequest request, APIAccessParameter param)
	{
		// 遊んでいるフィールド判別用
		request.AddRequestParam("playType", param.m_nPlayType);
		// Unlike the recording request, this one is always sent, whatever lobiRecStatus holds.
		request.AddRequestParam("worldStageId", param.m_nWorldDungeonIdForStart);
		// 動画記録サンプリング値
		request.AddRequestParam("lobiRecStatus", param.m_nLobiRecStatus);
		// メッセージ
		request.AddRequestParam("message", param.m_oStrLobiMessage);

		// updateOnline_LOBI_SET_SHARE returns without reading this section.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_LOBI_SET_SHARE, false);
	}

	/// <summary>
	/// LINEurlSchemeInfo通信:リクエスト
	/// </summary>
	public static void setRequestOnline_LINE_URLSCHEME_INFO(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent. The reply becomes socialData.lineUrlschemeInfo.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_LINE_URLSCHEME_INFO, false);
	}

	/// <summary>
	/// COMMUNITY_INFO通信:リクエスト
	/// </summary>
	public static void setRequestOnline_COMMUNITY_INFO(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent. The reply rebuilds the community list in
		// updateOnline_COMMUNITY_INFO.
		request.SetRequestId(APIRequest.REQUEST_ID.SOCIAL_COMMUNITY_INFO, false);
	}

	/// <summary>
	/// TweetLifeRecoveryInfo通信リクエスト
	/// </summary>
	/// <param name="request"></param>
	/// <param name="param"></param>
	public static void setRequestOnline_TWEET_LIFE_RECOVERY_INFO(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent. The reply becomes socialData.tweetLifeRecoveryInfo.
		request.SetRequestId(APIRequest.REQUEST_ID.TWEET_LIFE_RECOVERY_INFO, false);
	}

	/// <summary>
	/// TweetLifeRecovery通信リクエスト
	/// </summary>
	/// <param name="request"></param>
	/// <param name="param"></param>
	public static void setRequestOnline_TWEET_LIFE_RECOVERY(APIRequest request, APIAccessParameter param)
	{
		// The common user-info request with COMMON_REQS.INFO is added, so the same round trip also
		// carries user info and item data.
		request.SetRequestId(APIRequest.REQUEST_ID.TWEET_LIFE_RECOVERY, false);

		// ライフ回復通信なので、その他アイテム情報も取らせる
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	/**********************************************
	 * update
	 **********************************************/

	/// <summary>
	/// FacebookFriendList通信:レスポンス
	/// </summary>
	public static void updateOnline_FACEBOOK_FRIEND_LIST(APIRequestResult result) { }

	/// <summary>
	/// FacebookFriendFetch通信:レスポンス
	/// </summary>
	public static void updateOnline_FACEBOOK_FRIEND_FETCH(APIRequestResult result) { }

	/// <summary>
	/// FriendInvite通信:レスポンス
	/// </summary>
	public static void updateOnline_FRIEND_INVITE(APIRequestResult result)
	{
		// Nothing checks for null here; the response object is built from whatever section comes
		// back.
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_FRIEND_INVITE);
		response_SOCIAL_FRIEND_INVITE res = new response_SOCIAL_FRIEND_INVITE(responseJson);

		SocialData data = masterDataManager.Instance.socialData;
		// The previous friendInviteData is replaced as a whole.
		data.friendInviteData = res.CreateSocialFacebookFriendFetch();
	}

	/// <summary>
	/// InviteRegist通信:レスポンス
	/// </summary>
	public static void updateOnline_INVITE_REGIST(APIRequestResult result)
	{
		SocialData data = masterDataManager.Instance.socialData;

		JSONObject resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_INVITE_REGIST);
		if (resJson != null)
		{
			// 登録ステータス取得
			int status = resJson.GetInt("status", 0);
			// A missing "status" key gives 0, the same value the request builder set beforehand.
			data.SetInviteRegistStatus(status);
		}
	}

	/// <summary>
	/// InviteComplete通信:レスポンス
	/// </summary>
	public static void updateOnline_INVITE_COMPLETE(APIRequestResult result)
	{
	}

	/// <summary>
	/// FriendInviteTop通信:レスポンス
	/// </summary>
	public static void updateOnline_FRIEND_INVITE_TOP(APIRequestResult result)
	{
		// FriendInvite通信も使用する（トップ画面の現在のステータスも取得する）
		updateOnline_FRIEND_INVITE(result);

		// This runs after updateOnline_FRIEND_INVITE, so both sections are parsed from the one
		// result.
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_FRIEND_INVITE_TOP);
		response_SOCIAL_FRIEND_INVITE_TOP res = new response_SOCIAL_FRIEND_INVITE_TOP(responseJson);

		SocialData data = masterDataManager.Instance.socialData;
		data.friendInviteTopData = res.CreateSocialFriendInviteTopData();
	}

	/// <summary>
	/// SendCampaignCode通信:レスポンス
	/// </summary>
	public static void updateOnline_SEND_CAMPAIGN_CODE(APIRequestResult result)
	{
		JSONObject resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_CAMPAIGN_CODE);
		SocialData data = masterDataManager.Instance.socialData;
		// Defaults are written first. If the section is missing, status 0 and the message key
		// "CAMPAIGN_FREQUENT" stay. If it is present, a missing message becomes an empty string
		// and replaces that key.
		data.SocialCampaignCodeData.campaignStatus = 0;
		data.SocialCampaignCodeData.campaignMessage = "CAMPAIGN_FREQUENT";
		if (resJson != null)
		{
			int status = resJson.GetInt("status", 0);
			string message = resJson.GetString("message", string.Empty);
			data.SocialCampaignCodeData.campaignStatus = status;
			data.SocialCampaignCodeData.campaignMessage = message;
		}
	}

	/// <summary>
	/// 友達招待経過画面用リクエスト
	/// </summary>
	public static void updateOnline_SOCIAL_INVITED_LIST(APIRequestResult result)
	{
		JSONObject resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_INVITED_LIST);
		if (resJson == null)
		{
			// The earlier invitedListData is kept when the section is absent.
			return;
		}

		masterDataManager.Instance.socialData.invitedListData = new response_SOCIAL_INVITED_LIST(resJson);
	}


	/// <summary>
	/// RewardCodeRegist通信:レスポンス
	/// </summary>
	public static void updateOnline_REWARD_CODE_REGIST(APIRequestResult result)
	{
		// The lookup order is campaign, then invite registration, then brother apply, matching the
		// three request branches; the first section found is used. The request registers only one
		// of the three IDs.
		JSONObject resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_CAMPAIGN_CODE);
		if (resJson == null)
		{
			resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_INVITE_REGIST);
		}
		if (resJson == null)
		{
			resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.BROTHER_APPLY );
		}

		if (resJson != null)
		{
			// Missing keys fall back to 0 and empty strings.
			int status = resJson.GetInt("status", 0);
			string title = resJson.GetString("title", string.Empty);
			string message = resJson.GetString("message", string.Empty);

			// スキーム登録していなければ、そもそもマスターデータ存在しない
			if (FirstExecManager.Instance.rewardCodeSchemeData != null)
			{
				// The result is written back onto the same scheme data object that the request
				// builder read its code from.
				FirstExecManager.Instance.rewardCodeSchemeData.setResponseData(status, title, message);
			}

		}
	}

	/// <summary>
	/// LobiLoginGet通信:レスポンス
	/// </summary>
	public static void updateOnline_LOBI_LOGIN_GET(APIRequestResult result)
	{
		JSONObject resJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_LOBI_LOGIN_GET);

		if (resJson == null)
		{
			return;
		}

		string iv = resJson.GetString("iv", string.Empty);
		string encryptedExternalId = resJson.GetString("encryptedExternalId", string.Empty);
		// Both values must be non-empty before the external ID is prepared. Either way, the banner
		// fields below are still updated.
		if ( iv != string.Empty && encryptedExternalId != string.Empty)
		{
			// Lobiで被りが無いように「クライアントが持つユーザー名 + 送られてくる復号化 key」とする
			CoreWrapper.PrepareExternalId(encryptedExternalId, iv, masterDataManager.Instance.userDataInfo.Name);

		}
		
		// These are set every time the section is present, to empty strings when the keys are
		// missing.
		masterDataManager.Instance.socialData.SetLobiBannerUrl(resJson.GetString("bannerUrl", string.Empty));
		masterDataManager.Instance.socialData.SetLobiBannerPass(resJson.GetString("filePass", string.Empty));
	}

	/// <summary>
	/// LobiSetRecording通信:レスポンス
	/// </summary>
	public static void updateOnline_LOBI_SET_RECORDING(APIRequestResult result)
	{
		// Nothing is read from the result.
		return ;
	}

	/// <summary>
	/// LobiSetShare通信:レスポンス
	/// </summary>
	public static void updateOnline_LOBI_SET_SHARE(APIRequestResult result)
	{
		// Nothing is read from the result.
		return ;
	}


	/// <summary>
	/// LINEurlSchemeInfo通信:レスポンス
	/// </summary>
	public static void updateOnline_LINE_URLSCHEME_INFO(APIRequestResult result)
	{
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_LINE_URLSCHEME_INFO);
		if (responseJson == null)
		{
			return;
		}

		// Replaces any earlier LINE URL scheme info.
		masterDataManager.Instance.socialData.lineUrlschemeInfo = new response_SOCIAL_LINE_URLSCHEME_INFO(responseJson);
	}

	/// <summary>
	/// COMMUNITY_INFO通信:レスポンス
	/// </summary>
	public static void updateOnline_COMMUNITY_INFO(APIRequestResult result)
	{
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.SOCIAL_COMMUNITY_INFO);
		if (responseJson == null)
		{
			return;
		}

		JSONObject communityJsOns = responseJson.GetJSONObject("communityList");

		// A missing list, or one that fails IsProperArray("url"), leaves the existing community
		// list as it was.
		if (communityJsOns == null || !communityJsOns.IsProperArray("url"))
		{
			return;
		}
		else
		{
			//既存リストをクリア
			masterDataManager.Instance.socialData.ClearCommunityList();

			// Each array element becomes a new CommunityData, added in the order the response
			// gives.
			for (int i = 0; i < communityJsOns.Count; i++)
			{
				response_SOCIAL_COMMUNITY_INFO res = new response_SOCIAL_COMMUNITY_INFO(communityJsOns[i]);		

				CommunityData data = new CommunityData();
				data.LinkUrl = res.GetLinkUrl();
				// GetBammerUrl supplies the banner image URL for the entry.
				data.BannerUrl = res.GetBammerUrl();
				data.FilePath = res.GetFilePath();
				data.SetExtraType( res.GetExtraType() );

				masterDataManager.Instance.socialData.AddCommunityList(data);
			}
		}
	}

	/// <summary>
	/// TweetLifeRecoveryInfo通信:レスポンス
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_TWEET_LIFE_RECOVERY_INFO(APIRequestResult result)
	{
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.TWEET_LIFE_RECOVERY_INFO);
		if (responseJson == null)
		{
			return;
		}

		// Replaces the earlier info object. A missing section keeps the old one.
		masterDataManager.Instance.socialData.tweetLifeRecoveryInfo = new response_TWEET_LIFE_RECOVERY_INFO(responseJson);
	}

	/// <summary>
	/// TweetLifeRecovery通信:レスポンス
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_TWEET_LIFE_RECOVERY(APIRequestResult result)
	{
		JSONObject responseJson = result.GetActivityResponse(APIRequest.REQUEST_ID.TWEET_LIFE_RECOVERY);
		if (responseJson == null)
		{
			return;
		}

		// Replaces the earlier recovery result. A missing section keeps the old one.
		masterDataManager.Instance.socialData.tweetLifeRecovery = new response_TWEET_LIFE_RECOVERY(responseJson);
	}

}
