/*
 * Builds the gacha server requests and applies their responses to shared client state. Each
 * setRequestOnline_ method adds parameters and activity ids to an APIRequest. The matching
 * updateOnline_ method later reads each activity's response from the APIRequestResult by the same
 * id and writes it into masterDataManager singletons, chiefly gachaData and userTemporary. A play
 * request bundles the list, merchant, exchange, user-info and sometimes tutorial-end activities,
 * so updateOnline_PLAY can refresh all of them from one result. The theme id also passes between
 * the two sides through gachaData.gachaPlayThemeId, which is set when the play request is built
 * and saved with the play result.
 */
using System.Collections.Generic;

/// <summary>
/// ガチャAPIアクセス.
/// </summary>
public class APIAccessForGacha
{
	/// <summary>
	/// Values for APIAccessParameter.m_nBindType. A play request sends the "type" parameter only
	/// when the value is above zero, so NONE sends nothing. GIANT_GACHA takes 2 implicitly.
	/// </summary>
	public enum BIND_TYPE
	{
		NONE = 0,
		SECRET_GACHA = 1,
		GIANT_GACHA,
	}

	public APIAccessForGacha()
	{
	}

	/// <summary>
	/// Requests the gacha list. When the tutorial is active it marks the request with isTutorial,
	/// and it can also attach the queued monster watch counts.
	/// </summary>
	public static void setRequestOnline_GET_LIST(APIRequest request, APIAccessParameter param)
	{
		UIBase currentUI = UIManager.CurrentScreen();
		bool isTutorial = false;

		// On the download title screen the tutorial manager is not consulted. The tutorial counts
		// as active while the SYSTEM_AGREEMENT client flag is not yet set.
		if (currentUI != null && currentUI.GetType() == typeof(ScreenDownloadTitle))
		{
			isTutorial = !ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT);
		}
		else
		{
			isTutorial = TutorialManager.Instance.IsTutorial;
		}

		if (isTutorial)
		{
			request.AddRequestParam("isTutorial", 1);
		}

		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_LIST);

		// Watch counts are attached only when the feature is enabled and the queued entries reach
		// the master-data threshold. For example, with a threshold of 10, nine entries are held
		// back and ten are sent.
		if (masterDataManager.Instance.enableMonsterWatchCount && Singleton<MonsterManager>.Instance.GetMonsterWatchCountDictionary().Count >= masterDataManager.Instance.monsterWatchCountInsertAmount)
		{
			Singleton<MonsterManager>.Instance.SendMonsterWatchCount(request, param);
		}
	}

	/// <summary>
	/// Builds a gacha play or replay request. A null param returns before any id or parameter is
	/// added, so the request then carries no activity at all.
	/// </summary>
	public static void setRequestOnline_PLAY(APIRequest request, APIAccessParameter param, bool replay = false)
	{
		if (param == null)
		{
			return;
		}
		// チュートリアル かつ ガチャプレイ の場合は ガチャIDは固定値
		TutorialData tutorialData = masterDataManager.Instance.tutorialData;
		// During the tutorial, the caller's theme id is overwritten with the fixed tutorial theme
		// before anything is sent.
		if (tutorialData.IsTutorial)
		{
			param.m_nGachaId = GachaData.GACHA_THEMA_ID_TUTORIAL;

			// チュートリアルのツイートガチャの場合
			if (masterDataManager.Instance.isTutoRetryGacha())
			{
				request.AddRequestParam("retryTuto", 1);
			}
		}

		GachaData gachaData;
		gachaData = masterDataManager.Instance.gachaData;
		// Stored here so that updateOnline_PLAY can save this theme id next to the play result.
		gachaData.gachaPlayThemeId = param.m_nGachaId;
		request.AddRequestParam("gachaThemeId", param.m_nGachaId);

		// A termId entry selects the movie-term form of the request. It sends movieTerm and any
		// optional movieType, idx and monsterId values, each defaulting to 0. The playCount, cost
		// and other normal play parameters are then skipped.
		if (param.m_parameterDictionary != null && param.m_parameterDictionary.ContainsKey("termId"))
		{
			request.AddRequestParam("movieTerm", UIUtil.GetData<int>(param.m_parameterDictionary, "termId", 0));
			if (param.m_parameterDictionary.ContainsKey("movieType"))
			{
				request.AddRequestParam("movieType", UIUtil.GetData<int>(param.m_parameterDictionary, "movieType", 0));
			}

			if (param.m_parameterDictionary.ContainsKey("idx"))
			{
				request.AddRequestParam("idx", UIUtil.GetData<int>(param.m_parameterDictionary, "idx", 0));
			}

			if (param.m_parameterDictionary.ContainsKey("monsterId"))
			{
				request.AddRequestParam("monsterId", UIUtil.GetData<int>(param.m_parameterDictionary, "monsterId", 0));
			}

		}
		else
		{
			request.AddRequestParam("playCount", param.m_nGachaPlayNum);
			request.AddRequestParam("cost", param.m_cost);

			if (param.m_bResume)
			{
				request.AddRequestParam("resume", 1);
			}
			// Only bind types above NONE are sent.
			if (param.m_nBindType > 0)
			{
				request.AddRequestParam("type", param.m_nBindType);
			}
			// A null or empty campaign list is left out of the request.
			if (param.m_naCampaignList != null && param.m_naCampaignList.Length > 0)
			{
				request.AddRequestParam("campaignList", param.m_naCampaignList);
			}
		}
		if (replay)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.GACHA_REPLAY);
		}
		else
		{
			request.SetRequestId(APIRequest.REQUEST_ID.GACHA_PLAY);
		}
		if (TutorialManager.Instance.IsTutorial)
		{
			request.AddRequestParam("isTutorial", 1);
		}

		// Added so that updateOnline_PLAY, which first runs updateOnline_GET_LIST, finds a fresh
		// list response in the same result.
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_LIST);
		// The secret gacha merchant activity and the crystal merchant activity are both added for
		// every bind type except 1 (SECRET_GACHA).
		if (param.m_nBindType != 1)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.GACHA_REQUEST_FOR_SECRET_GACHA_MERCHANT);
		}
		if (param.m_nBindType != 1)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.GACHA_FUJIWARA_MERCHANT);
		}
		if (masterDataManager.Instance.enableMonsterWatchCount && Singleton<MonsterManager>.Instance.GetMonsterWatchCountDictionary().Count >= masterDataManager.Instance.monsterWatchCountInsertAmount)
		{
			Singleton<MonsterManager>.Instance.SendMonsterWatchCount(request, param);
		}
		// A step-up gacha also requests the exchange top, which updateOnline_PLAY hands to
		// APIAccessForExchange.
		if (param.m_parameterDictionary != null && UIUtil.GetData<bool>(param.m_parameterDictionary, "isStepupGacha", false))
		{
			request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_TOP);
		}

		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.USER_INFO | APIAccessForSystem.COMMON_REQS.USER_ITEM | APIAccessForSystem.COMMON_REQS.ADV_INFO | APIAccessForSystem.COMMON_REQS.QUEST_INFO);

		//チュートリアルのみでツイートガチャを使用しなかった場合、
		//チュートリアル終了を通知し、ガチャ最低保証を無効とする
		if (!masterDataManager.Instance.isTwitterRetryGachaAvailable() && masterDataManager.Instance.tutorialData.IsTutorial)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.TUTORIAL_END);
			ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
		}
	}

	public static void setRequestOnline_GACHA_FUJIWARA_MERCHANT(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_FUJIWARA_MERCHANT);
	}

	public static void setRequestOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_FUJIWARA_MERCHANT_SECOND_CHECK);
	}

	public static void setRequestOnline_GET_HISTORY_LIST(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_HISTORY_LIST);
	}

	public static void setRequestOnline_GET_MONSTER_LIST(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("gachaThemeId", param.m_nGachaThemeId);
		request.AddRequestParam("gachaCategory", UIUtil.GetData<int>(param.m_parameterDictionary, "GachaCategory", -1));
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_MONSTER_LIST);
	}


	/// <summary>
	/// Always requests the user info. When an item id is given, it also requests user items and the
	/// gacha list.
	/// </summary>
	public static void setRequestOnline_USER_GACHA_DATA(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO);

		if (param.m_nItemId > 0)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_ITEM);
			request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_LIST);
		}
	}

	/// <summary>
	/// Passes the information id and gacha theme id. The matching
	/// updateOnline_GACHA_FORCE_INFO_OPEN reads nothing from the response.
	/// </summary>
	public static void setRequestOnline_GACHA_FORCE_INFO_OPEN(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("forcePopInfoId", param.m_nInformationId);
		request.AddRequestParam("gachaThemeId", param.m_nGachaThemeId);
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_FORCE_INFO_OPEN);
	}


	public static void setRequestOnline_GACHA_REQUEST_HEADER_COMFIRM(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("gachaHeaderId", param.m_gachaHeaderId);
		request.AddRequestParam("gachaThemeId", param.m_gachaThemeId);
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_REQUEST_HEADER_COMFIRM);
	}


	/// <summary>
	/// Replaces the cached gacha lists with the server's. Entries flagged IS_NO_CLEAR keep their
	/// previous list and top-monster data. It also starts the banner downloads and merges the asset
	/// bundle versions. It first applies any monster-list response in the same result.
	/// </summary>
	public static void updateOnline_GET_LIST(APIRequestResult result)
	{
		updateOnline_GET_MONSTER_LIST(result);
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_GET_LIST);
		if (jsonObj == null)
		{
			return;
		}
		response_GACHA_GET_LIST response = new response_GACHA_GET_LIST(jsonObj);
		masterDataManager.Instance.GachaDataGetTime = UIUtil.LocalNowDateTime;

		GachaData gachaData = masterDataManager.Instance.gachaData;

		// IS_NO_CLEAR entries are collected before the lists are replaced, because the replacement
		// discards the old dictionary.
		List<GachaList> noClearList = new List<GachaList>();
		Dictionary<int, List<GachaTopMonster>> newRankTopMonsterList = new Dictionary<int, List<GachaTopMonster>>();
		Dictionary<int, List<GachaTopMonster>> originRankTopMonsterList = new Dictionary<int, List<GachaTopMonster>>();

		foreach (KeyValuePair<int, GachaList> kv in gachaData.gachaLists)
		{
			GachaList data = kv.Value;

			if (data.IsSetting(GachaList.GachaSettings.IS_NO_CLEAR))
			{
				noClearList.Add(data);
			}
		}

		foreach (GachaList data in noClearList)
		{
			if (gachaData.gcachaTopMonsterList.ContainsKey(data.GachaThemeId))
			{
				// ガチャ終了（プレイ不可状態）のものはリストからのクリアを無視する
				// 次のコードで取得済みのTopMonsterリストで上書きして残す
				newRankTopMonsterList[data.GachaThemeId] = gachaData.gcachaTopMonsterList[data.GachaThemeId];
			}

			if (gachaData.gcachaTopMonsterListOrigin.ContainsKey(data.GachaThemeId))
			{
				originRankTopMonsterList[data.GachaThemeId] = gachaData.gcachaTopMonsterListOrigin[data.GachaThemeId];
			}
		}


		// After this point the old entries exist only in the lists collected above. Example: if
		// theme 5 was IS_NO_CLEAR with cached top monsters, the loops below write its old
		// GachaList and both top-monster lists back over whatever the response gave for 5.
		gachaData.gachaLists = response.CreateGachaLists();
		gachaData.gcachaTopMonsterList = response.gcachaTopMonsterList;
		// This copy holds the same lists but its own keys. Restoring or replacing keys in
		// gcachaTopMonsterList afterwards does not change the origin dictionary.
		gachaData.gcachaTopMonsterListOrigin = new Dictionary<int, List<GachaTopMonster>>(response.gcachaTopMonsterList);

		foreach (GachaList data in noClearList)
		{
			gachaData.gachaLists[data.GachaThemeId] = data;
		}

		foreach (KeyValuePair<int, List<GachaTopMonster>> kv in newRankTopMonsterList)
		{
			gachaData.gcachaTopMonsterList[kv.Key] = kv.Value;
		}

		foreach (KeyValuePair<int, List<GachaTopMonster>> kv in originRankTopMonsterList)
		{
			gachaData.gcachaTopMonsterListOrigin[kv.Key] = kv.Value;
		}

		gachaData.gachaHeader = response.CreateGachaHeaderData();
		gachaData.gachaEventData = response.CreateGachaEventData();
		// リソース管理から用意した読み込みガチャ一覧をデータにします
		gachaData.loadingGachaThemeList = response.loadingGachaThemeList;

		gachaData.SetGachaDataGetTime();

		gachaData.m_exchangeData = response.m_exchangeData;
		gachaData.ShowMonsterExchangeTicketBanner = response.ShowMonsterExchangeTicketBanner;
		gachaData.MonsterExchangeTicketProductID = response.MonsterExchangeProductID;
		gachaData.GachaTapTimeList = response.GachaTapTimeList;
		gachaData.GachaTapTimeStar = response.GachaTapTimeStar;
		gachaData.GachaTapTimeTips = response.GachaTapTimeTips;
		gachaData.GachaTapTimeDetail = response.GachaTapTimeDetail;
		gachaData.GachaTapLimitRare = response.GachaTapLimitRare;
		gachaData.GachaTapTimeAnim = response.GachaTapTimeAnim;
		// Skipping is limited only when the rare limit is zero or more. A value of -1 turns the
		// limit off.
		gachaData.GachaSkipLimitEnable = (response.GachaTapLimitRare >= 0);
		gachaData.LoginForceThemeId = response.LoginForceThemeId;
		gachaData.GoldCardPopup = response.GoldCardPopup;
		gachaData.SilverCardPopup = response.SilverCardPopup;
		gachaData.loginForceMonsterId = response.loginForceMonsterId;
		gachaData.loginForceViewAssetId = response.loginForceViewAssetId;
		gachaData.GoldCardBanner = response.GoldCardBanner;
		gachaData.SilverCardBanner = response.SilverCardBanner;
		gachaData.AirtifactBanner = response.AirtifactBanner;
		gachaData.AirtifactFree = response.AirtifactFree;
		gachaData.GachaRemainingBlinkSeconds = response.GachaRemainingBlinkSeconds;
		gachaData.GachaRemainingDisableSeconds = response.GachaRemainingDisableSeconds;
		gachaData.GachaSpExchangeDisableSeconds = response.GachaSpExchangeDisableSeconds;
		gachaData.WorldFooterBalloon = response.WorldFooterBalloon;
		gachaData.WorldFooterRibbon = response.WorldFooterRibbon;
		gachaData.WorldFooterHeaderId = response.WorldFooterHeaderId;
		gachaData.WorldFooterSPExpirationAlert = response.WorldFooterSPExpirationAlert;
		gachaData.ForceExchangeSp = response.ForceExchangeSp;


		//アセットバンドル更新
		UserTemporary userTemporaryObj = masterDataManager.Instance.userTemporary;
		// When bundle versions are already cached, existing keys keep their cached value and only
		// new keys are added. A null or empty cache is replaced by the response dictionary as a
		// whole.
		if (userTemporaryObj.m_oDictAssetBundleInfo != null && userTemporaryObj.m_oDictAssetBundleInfo.Count > 0)
		{
			Dictionary<string, AssetBundleVersionInfo> dic = response.CreateAssetBundleVersionInfoDict();
			foreach (string key in dic.Keys)
			{
				if (!userTemporaryObj.m_oDictAssetBundleInfo.ContainsKey(key))
				{
					userTemporaryObj.m_oDictAssetBundleInfo.Add(key, dic[key]);
				}
			}
		}
		else
		{
			userTemporaryObj.m_oDictAssetBundleInfo = response.CreateAssetBundleVersionInfoDict();
		}

		// Banners with an empty path are not downloaded. Each download key is the file name
		// without extension followed by the slot index, so "banner_01.png" in slot 3 gives
		// "banner_013".
		foreach (int key in gachaData.gachaLists.Keys)
		{
			if (gachaData.gachaLists[key].BannerPath != string.Empty)
			{
				DownloadManager.Instance.StartDownloadRawImage(gachaData.gachaLists[key].BannerPath, gachaData.gachaLists[key].BannerUrlPath, System.IO.Path.GetFileNameWithoutExtension(gachaData.gachaLists[key].BannerPath) + gachaData.gachaLists[key].SlotIndex);
			}
		}

		foreach (int eventThemeId in gachaData.gachaEventData.Keys)
		{
			if (gachaData.gachaEventData[eventThemeId].bannerPath != string.Empty)
			{
				DownloadManager.Instance.StartDownloadRawImage(gachaData.gachaEventData[eventThemeId].bannerPath, gachaData.gachaEventData[eventThemeId].bannerUrlPath, System.IO.Path.GetFileNameWithoutExtension(gachaData.gachaEventData[eventThemeId].bannerPath) + gachaData.gachaEventData[eventThemeId].slotIndex);
			}
		}

		if (gachaData.m_exchangeData.m_assetbundlePath != string.Empty)
		{
			DownloadManager.Instance.StartDownloadRawImage(gachaData.m_exchangeData.m_assetbundlePath, gachaData.m_exchangeData.m_accessPath, System.IO.Path.GetFileNameWithoutExtension(gachaData.m_exchangeData.m_assetbundlePath) + gachaData.m_exchangeData.m_slotIndex);
		}

		foreach (int key in gachaData.gachaHeader.Keys)
		{
			if (gachaData.gachaHeader[key].BannerPath != string.Empty)
			{
				DownloadManager.Instance.StartDownloadRawImage(gachaData.gachaHeader[key].BannerPath, gachaData.gachaHeader[key].BannerUrlPath, System.IO.Path.GetFileNameWithoutExtension(gachaData.gachaHeader[key].BannerPath) + gachaData.gachaHeader[key].SlotIndex);
			}
		}


		// The campaign theme lists are read from the raw JSON, not from the parsed response. A
		// missing gold or silver ticket leaves the list already stored.
		JSONObject campaignDataJson = jsonObj.GetJSONObject("campaignData");
		if (campaignDataJson != null)
		{
			JSONObject goldTicketJson = campaignDataJson.GetJSONObject("goldTicket");
			if (goldTicketJson != null)
			{
				gachaData.m_goldCardThemeList = goldTicketJson.GetIntArray("themeList");
			}
			goldTicketJson = campaignDataJson.GetJSONObject("silverTicket");
			if (goldTicketJson != null)
			{
				gachaData.m_silverCardThemeList = goldTicketJson.GetIntArray("themeList");
			}
		}
	}


	/// <summary>
	/// Applies a play or replay result. It must receive a result built by setRequestOnline_PLAY,
	/// because the list refresh, merchant updates and exchange update all read activities that the
	/// request added.
	/// </summary>
	public static void updateOnline_PLAY(APIRequestResult result, bool replay = false)
	{
		// ガチャ情報を再取得
		updateOnline_GET_LIST(result);

		// ガチャプレイ
		JSONObject json;
		if (replay)
		{
			json = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_REPLAY);
		}
		else
		{
			json = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_PLAY);
		}

		// The response is built even when json is null. In that case an empty string is saved as
		// the raw result.
		response_GACHA_PLAY response = new response_GACHA_PLAY(json);
		string jsonString = (json != null) ? json.ToString() : string.Empty;

		GachaData gachaData = masterDataManager.Instance.gachaData;
		gachaData.SetGachaResult(response.CreateGachaResultData()
		, response.CreateGachaLimiteBreakData()
		, response.CreateGachaManaData()
		, response.CreateGachaLimiteBreakSoulsData()
		);
		gachaData.m_effect = response.effect;
		gachaData.m_movieGachaUrl = response.movieGachaUrl;
		gachaData.m_movieTermEnd = response.movieTermEnd;
		gachaData.ExchangeData = response.ExchangeData;
		// The raw result JSON and the theme id set at request time are stored together and then
		// written to the file in one save.
		LocalQuestMgr.Add_OtherSaveData("GachaResult", jsonString, true);
		LocalQuestMgr.Add_OtherSaveData("GachaThemeId", gachaData.gachaPlayThemeId, false);
		LocalQuestMgr.Save_OhterFileData();
		gachaData.m_gachaResultList = response.m_gachaResultList;

		//アセットバンドル更新
		UserTemporary userTemporaryObj = masterDataManager.Instance.userTemporary;
		// Merges bundle versions the same way as the list update: cached keys win and new keys are
		// added.
		if (userTemporaryObj.m_oDictAssetBundleInfo != null && userTemporaryObj.m_oDictAssetBundleInfo.Count > 0)
		{
			Dictionary<string, AssetBundleVersionInfo> dic = response.assetInfo;
			foreach (string key in dic.Keys)
			{
				if (!userTemporaryObj.m_oDictAssetBundleInfo.ContainsKey(key))
				{
					userTemporaryObj.m_oDictAssetBundleInfo.Add(key, dic[key]);
				}
			}
		}
		else
		{
			userTemporaryObj.m_oDictAssetBundleInfo = response.assetInfo;
		}
		gachaData.m_gachaBonusList = response.m_gachaBonusList;

		//チュートリアルのみでツイートガチャを使用しなかった場合、
		//チュートリアル終了を通知し、ガチャ最低保証を無効とする
		if (!masterDataManager.Instance.isTwitterRetryGachaAvailable() && masterDataManager.Instance.tutorialData.IsTutorial)
		{
			APIAccessForTutorial.updateOnline_END(result);
			ClientDataMgr.SaveAll();
		}

		// Set after every processed play, whether or not the tutorial is active.
		TutorialManager.isFirstGachaPlayedAtBoot = true;

		updateOnline_GET_GACHA_REQUEST_SECRET_GACHA_MERCHANT(result);
		updateOnline_GACHA_FUJIWARA_MERCHANT(result);
		APIAccessForExchange.updateOnline_EXCHANGE_TOP(result);
	}


	/// <summary>
	/// The stored crystal merchant info is cleared before the null check. A missing response
	/// therefore leaves nothing stored, and a shop status of 0 does the same.
	/// </summary>
	public static void updateOnline_GACHA_FUJIWARA_MERCHANT(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_FUJIWARA_MERCHANT);

		masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantInfo();

		if (jsonObj == null)
		{
			return;
		}

		SecretCrystalMerchantInfo secretCrystalMerchantInfo = new SecretCrystalMerchantInfo(jsonObj);
		if (secretCrystalMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo = secretCrystalMerchantInfo;
		}
	}


	/// <summary>
	/// Unlike the method above, a missing response returns before clearing, so the earlier resume
	/// info stays. Only a present response clears it, and the new info is stored only when its shop
	/// status is nonzero.
	/// </summary>
	public static void updateOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_FUJIWARA_MERCHANT_SECOND_CHECK);
		if (jsonObj == null)
		{
			return;
		}

		masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantResumeInfo();
		SecretCrystalMerchantInfo secretCrystalMerchantInfo = new SecretCrystalMerchantInfo(jsonObj);
		if (secretCrystalMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo = secretCrystalMerchantInfo;
		}
	}


	/// <summary>
	/// A nonzero shop status stores the merchant and merges its asset bundle versions. Existing
	/// keys keep their cached values, and a null or empty cache is replaced.
	/// </summary>
	public static void updateOnline_GET_GACHA_REQUEST_SECRET_GACHA_MERCHANT(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_REQUEST_FOR_SECRET_GACHA_MERCHANT);

		// 応答が無い場合に前回のデータが残らないよう先にクリアする
		masterDataManager.Instance.secretGachaMerchantInfo = null;

		if (jsonObj == null)
		{
			return;
		}

		SecretGachaMerchantInfo secretGachaMerchantInfo = new SecretGachaMerchantInfo(jsonObj);
		if (secretGachaMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretGachaMerchantInfo = secretGachaMerchantInfo;
			// アセットバンドル更新
			UserTemporary userTemporaryObj = masterDataManager.Instance.userTemporary;
			if (userTemporaryObj.m_oDictAssetBundleInfo != null && userTemporaryObj.m_oDictAssetBundleInfo.Count > 0)
			{
				Dictionary<string, AssetBundleVersionInfo> dic = secretGachaMerchantInfo.CreateAssetBundleVersionInfoDict();
				foreach (string key in dic.Keys)
				{
					if (!userTemporaryObj.m_oDictAssetBundleInfo.ContainsKey(key))
					{
						userTemporaryObj.m_oDictAssetBundleInfo.Add(key, dic[key]);
					}
				}
			}
			else
			{
				userTemporaryObj.m_oDictAssetBundleInfo = secretGachaMerchantInfo.CreateAssetBundleVersionInfoDict();
			}
		}
	}





	public static void updateOnline_GET_HISTORY_LIST(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_GET_HISTORY_LIST);
		response_GACHA_GET_HISTORY_LIST response = new response_GACHA_GET_HISTORY_LIST(jsonObj);

		GachaData gachaData = masterDataManager.Instance.gachaData;
		gachaData.gachaHistoryListItemsForRare = response.CreateGachaHistoryListItemForRare();
	}


	/// <summary>
	/// A missing response clears the cached monster list. A present one overwrites only the themes
	/// it contains and keeps all others.
	/// </summary>
	public static void updateOnline_GET_MONSTER_LIST(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_GET_MONSTER_LIST);

		if (jsonObj == null)
		{
			if (masterDataManager.Instance.gachaData != null && masterDataManager.Instance.gachaData.gachaMonsterList != null)
			{
				masterDataManager.Instance.gachaData.gachaMonsterList.Clear();
			}
			return;
		}

		respones_GACHA_GET_MONSTER_LIST response = new respones_GACHA_GET_MONSTER_LIST(jsonObj);
		GachaData gachaData = masterDataManager.Instance.gachaData;
		foreach (int key in response.gachaMonsterList.Keys)
		{
			gachaData.gachaMonsterList[key] = response.gachaMonsterList[key];
		}
	}


	public static void updateOnline_GACHA_FORCE_INFO_OPEN(APIRequestResult result)
	{

	}


	/// <summary>
	/// The stored header id changes only when userGachaHeader reports result 1. A missing
	/// gachaHeaderId is then stored as 0.
	/// </summary>
	public static void updateOnline_GACHA_REQUEST_HEADER_COMFIRM(APIRequestResult result)
	{
		JSONObject jsonObj = result.GetActivityResponse(APIRequest.REQUEST_ID.GACHA_REQUEST_HEADER_COMFIRM);

		UnityEngine.Debug.Log("#=#=# updateOnline_GACHA_REQUEST_HEADER_COMFIRM json " + jsonObj);
		if (jsonObj == null)
		{
			return;
		}

		JSONObject userInfoJson = jsonObj.GetJSONObject("userGachaHeader");
		if (userInfoJson != null)
		{
			//			保存成功したらローカルのレコードを更新
			bool result_ = userInfoJson.GetInt("result", 0) == 1 ? true : false;

			if (result_)
			{

				GachaData gachaData = masterDataManager.Instance.gachaData;
				gachaData.ConfirmHeaderId = userInfoJson.GetInt("gachaHeaderId", 0);
			}
		}
	}
}
