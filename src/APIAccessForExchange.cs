/*
 * Builds the requests for the exchange shop, the workshop, the special gacha exchange and the item
 * menu, and stores their responses in masterDataManager. The reward and workshop execution
 * builders share one pattern. They send the reward id and count and request user info and items.
 * They then scan the expected prize list and add dungeon/event, daily event and monster asset
 * bundle refreshes only when needed. Top-list handlers merge received entries by id into the
 * stored ExchangeData, and an empty list resets it. Reward handlers overwrite the stored asset
 * list and extra reward, then merge the extra reward into userTemporary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class APIAccessForExchange {
	public APIAccessForExchange(){
	}

	/// <summary>
	/// Asset bundle info is requested before the null check, so param may be null here. In that
	/// case only the bundle info and the top id are sent.
	/// </summary>
	public static void setRequestOnline_EXCHANGE_TOP(APIRequest request, APIAccessParameter param){
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Exchange);

		if( param!=null ){
			int iExchangeType = UIUtil.GetData<int>(param.m_parameterDictionary, "exchangeType", 0);
			// Type and exchange id are sent only when above 0, so a missing key, which reads as 0,
			// omits the filter.
			if (iExchangeType > 0){
				request.AddRequestParam("type", iExchangeType);
			}
			int iExchangeId = UIUtil.GetData<int>(param.m_parameterDictionary, "exchangeId", 0);
			if (iExchangeId > 0){
				request.AddRequestParam("assetExchangeId", iExchangeId);
			}
		}
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_TOP, false);
	}

    public static void setRequestOnline_EXCHANGE_REWARD(APIRequest request, APIAccessParameter param) {

        // param is dereferenced directly here, so unlike the top request it must not be null.
        request.AddRequestParam("rewardId", param.m_nShopAssetIdForExchange);
        request.AddRequestParam("exchangeCnt", param.m_nPurchaseNum);
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_REWARD, false);
        APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);

		bool updateMaterial = false;
		bool updateItem = false;
		List<AssetData> prizeAssetGroup = UIUtil.GetData<List<AssetData>>(param.m_parameterDictionary, "prizeAssetGroup", null);
		if(prizeAssetGroup != null){
			foreach(AssetData assetData in prizeAssetGroup){
				// Any MATERIAL prize sets the material refresh. Because of the else-if, an asset
				// is tested as ITEM with AssetValue 5 only when it is not a material. Example:
				// prizes [MATERIAL, ITEM with value 5] turn on both refreshes, and an empty or
				// missing list turns on neither.
				if(assetData.AssetCategoryId == AssetData.CATEGORY.MATERIAL){
					updateMaterial = true;
				}
				else if(assetData.AssetCategoryId == AssetData.CATEGORY.ITEM && assetData.AssetValue == 5){
					updateItem = true;
				}
			}
		}

		// マテリアルが増えている場合のみマテリアル情報を取得しなおす
		if(updateMaterial == true){
			// 周回情報更新
			APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request,-1,-1);
			// フィールドダンジョン情報取得
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
		}

		//　スタミナ回復アイテムを受け取っている場合のみデイリーイベント情報を更新する
		if(updateItem == true){
			APIAccessForWorld.setRequestOnline_WORLD_GET_DAILY_EVENT_INFO(request, param);
		}

		// The monster asset bundle request is added only when a non-empty consume id array is set;
		// null or length 0 skips it.
		if (param.m_naMonsterIdsForConsume != null && param.m_naMonsterIdsForConsume.Length > 0)
		{
			APIAccessForMonster.setRequestOnline_ASSETBUNDLE(request, param);
		}
	}

	public static void setRequestOnline_EXCHANGE_WORKSHOP_TOP(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_WORKSHOP_TOP, false);
	}

	/// <summary>
	/// Same request shape as EXCHANGE_REWARD under the workshop execution id. Its response is
	/// handled by updateOnline_EXCHANGE_WORKSHOP_EXEC into workshopData.
	/// </summary>
	public static void setRequestOnline_EXCHANGE_WORKSHOP_EXEC(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("rewardId", param.m_nShopAssetIdForExchange);
		request.AddRequestParam("exchangeCnt", param.m_nPurchaseNum);
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_WORKSHOP_EXEC, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);

		bool updateMaterial = false;
		bool updateItem = false;
		List<AssetData> prizeAssetGroup = UIUtil.GetData<List<AssetData>>(param.m_parameterDictionary, "prizeAssetGroup", null);
		if (prizeAssetGroup != null)
		{
			foreach (AssetData assetData in prizeAssetGroup)
			{
				if (assetData.AssetCategoryId == AssetData.CATEGORY.MATERIAL)
				{
					updateMaterial = true;
				}
				else if (assetData.AssetCategoryId == AssetData.CATEGORY.ITEM && assetData.AssetValue == 5)
				{
					updateItem = true;
				}
			}
		}

		// マテリアルが増えている場合のみマテリアル情報を取得しなおす
		if (updateMaterial == true)
		{
			// 周回情報更新
			APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, -1, -1);
			// フィールドダンジョン情報取得
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
		}

		//　スタミナ回復アイテムを受け取っている場合のみデイリーイベント情報を更新する
		if (updateItem == true)
		{
			APIAccessForWorld.setRequestOnline_WORLD_GET_DAILY_EVENT_INFO(request, param);
		}

		if (param.m_naMonsterIdsForConsume != null && param.m_naMonsterIdsForConsume.Length > 0)
		{
			APIAccessForMonster.setRequestOnline_ASSETBUNDLE(request, param);
		}
	}

	// アイテム獲得メニュー情報取得API
	public static void setRequestOnline_ITEM_MENU_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.ITEM_MENU_INFO, false);
	}

	// スペシャル限定ガシャにユーザー指定ガシャのマナ情報取得API
	public static void setRequestOnline_EXCHANGE_GACHA_SP_TOP(APIRequest request, APIAccessParameter param){
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Exchange);

		if( param!=null ){
			// The theme id is sent only when param is present, like the type filters of the
			// exchange top request.
			request.AddRequestParam("gachaThemeId", param.m_gachaThemeId);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_TOP, false);
	}

	// スペシャル限定ガシャ交換報酬取得API
	public static void setRequestOnline_EXCHANGE_GACHA_SP_REWARD(APIRequest request, APIAccessParameter param) {
		request.AddRequestParam("rewardId", param.m_nShopAssetIdForExchange);
		// rewardIdType defaults to ASSET_EXCHANGE_REWARD when the key is absent and is sent as its
		// int value.
		request.AddRequestParam("rewardIdType", (int)UIUtil.GetData<ExchangeRewardData.REWARD_ID_TYPE>(param.m_parameterDictionary, "rewardIdType", ExchangeRewardData.REWARD_ID_TYPE.ASSET_EXCHANGE_REWARD));
		request.AddRequestParam("exchangeCnt", param.m_nPurchaseNum);
		request.AddRequestParam("gachaThemeId", param.m_gachaThemeId);
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_REWARD, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);

		bool updateMaterial = false;
		bool updateItem = false;
		List<AssetData> prizeAssetGroup = UIUtil.GetData<List<AssetData>>(param.m_parameterDictionary, "prizeAssetGroup", null);
		if (prizeAssetGroup != null){
			foreach (AssetData assetData in prizeAssetGroup){
				if (assetData.AssetCategoryId == AssetData.CATEGORY.MATERIAL){
					updateMaterial = true;
				}else if (assetData.AssetCategoryId == AssetData.CATEGORY.ITEM && assetData.AssetValue == 5){
					updateItem = true;
				}
			}
		}

		// マテリアルが増えている場合のみマテリアル情報を取得しなおす
		if (updateMaterial == true){
			// 周回情報更新
			APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request,-1,-1);
			// フィールドダンジョン情報取得
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
		}

		//　スタミナ回復アイテムを受け取っている場合のみデイリーイベント情報を更新する
		if (updateItem == true){
			APIAccessForWorld.setRequestOnline_WORLD_GET_DAILY_EVENT_INFO(request, param);
		}

		if (param.m_naMonsterIdsForConsume != null && param.m_naMonsterIdsForConsume.Length > 0){
			APIAccessForMonster.setRequestOnline_ASSETBUNDLE(request, param);
		}
	}

	// スペシャル限定ガシャにユーザー指定ガシャのマナ情報取得API(GetUserInfo)
	public static void setRequestOnline_EXCHANGE_FORCE_GACHA_SP(APIRequest request, APIAccessParameter param){
		request.SetRequestId(APIRequest.REQUEST_ID.EXCHANGE_FORCE_GACHA_SP, false);
		// Only the INFO part of the common user requests is added, not ALL as in the reward
		// requests.
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	public static void updateOnline_EXCHANGE_TOP( APIRequestResult result ){
		JSONObject	json	= result.GetActivityResponse( APIRequest.REQUEST_ID.EXCHANGE_TOP );
		if ( json == null ){ return; }

		//AssetBundle
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);

        response_EXCHANGE_TOP	response	= new response_EXCHANGE_TOP(json);

		// Since the list is empty, all lists will be zero.
		if(response.exchangeList != null && response.exchangeList.Count == 0){
			masterDataManager.Instance.exchangeData = new ExchangeData();
			return;
		}

		ExchangeData exchangeData = masterDataManager.Instance.exchangeData;
		// Merge by id: stored {1,2} and received {2,3} give {1, 2 replaced, 3}. Ids absent from
		// the response keep their old entries.
		foreach(int id in response.exchangeList.Keys){
			if(exchangeData.exchangeList.ContainsKey(id)){	// Replace
				exchangeData.exchangeList[id] = response.exchangeList[id];
			}else{	// Add
				exchangeData.exchangeList.Add(id, response.exchangeList[id]);
			}
		}
    }

    public static void updateOnline_EXCHANGE_REWARD(APIRequestResult result) {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EXCHANGE_REWARD);
        if (json == null) { return; }

        response_EXCHANGE_REWARD response = new response_EXCHANGE_REWARD(json);

        ExchangeData exchangeData = masterDataManager.Instance.exchangeData;
        // The asset list and extra reward are overwritten, not merged with earlier values.
        exchangeData.exchangeAssetList = response.assetList;
		exchangeData.extraRewardOverall = response.extraRewardOverall;

		// Received as a monster
		APIAccessForMonster.updateOnline_ASSETBUNDLE(json);

		// Merge with the temporarily stored asset bundle
		ExtraRewardOverall.MergeAssetBundleInfo(response.extraRewardOverall, masterDataManager.Instance.userTemporary);
    }

	public static void updateOnline_EXCHANGE_WORKSHOP_TOP(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EXCHANGE_WORKSHOP_TOP);
		if (json == null) { return; }

		//AssetBundle
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);

		// Same merge rules as updateOnline_EXCHANGE_TOP, applied to workshopData instead of
		// exchangeData.
		response_EXCHANGE_TOP response = new response_EXCHANGE_TOP(json);

		// Since the list is empty, all lists will be zero.
		if (response.exchangeList != null && response.exchangeList.Count == 0){
			// The empty-list case resets workshopData.
			masterDataManager.Instance.workshopData = new ExchangeData();
			return;
		}

		ExchangeData exchangeData = masterDataManager.Instance.workshopData;
		foreach (int id in response.exchangeList.Keys){
			if (exchangeData.exchangeList.ContainsKey(id)){	// Replace
				exchangeData.exchangeList[id] = response.exchangeList[id];
			}else{	// Add
				exchangeData.exchangeList.Add(id, response.exchangeList[id]);
			}
		}
	}

	public static void updateOnline_EXCHANGE_WORKSHOP_EXEC(APIRequestResult result){
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EXCHANGE_WORKSHOP_EXEC);
		if (json == null) { return; }

		response_EXCHANGE_REWARD response = new response_EXCHANGE_REWARD(json);

		ExchangeData exchangeData = masterDataManager.Instance.workshopData;
		exchangeData.exchangeAssetList = response.assetList;
		exchangeData.extraRewardOverall = response.extraRewardOverall;
		// workshopResult is stored only by the workshop path; the plain exchange reward handler
		// does not set it.
		exchangeData.workshopResult = response.workshopResult;

		// Received as a monster
		APIAccessForMonster.updateOnline_ASSETBUNDLE(json);

		// Merge with the temporarily stored asset bundle
		ExtraRewardOverall.MergeAssetBundleInfo(response.extraRewardOverall, masterDataManager.Instance.userTemporary);
	}

	public static void updateOnline_ITEM_MENU_INFO(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.ITEM_MENU_INFO);
		if (json == null) { return; }

		response_ITEM_MENU_INFO response = new response_ITEM_MENU_INFO(json);

		// The whole dictionary is replaced by the parsed one.
		masterDataManager.Instance.itemMenuDataDic = response.ItemMenuDataDic;
	}
	public static void updateOnline_EXCHANGE_GACHA_SP_TOP(APIRequestResult result){
		JSONObject	json	= result.GetActivityResponse( APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_TOP );
		if ( json == null ){ return; }

		//AssetBundle
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);

		response_EXCHANGE_TOP_ITEM	response	= new response_EXCHANGE_TOP_ITEM(json);
		if(response == null){
			masterDataManager.Instance.spExchangeData = new ExchangeListData();
			return;
		}
		// spExchangeData is replaced as a whole, not merged by id like the other top lists.
		masterDataManager.Instance.spExchangeData = response.CreateExchangeListData();
	}

	public static void updateOnline_EXCHANGE_GACHA_SP_REWARD(APIRequestResult result) {
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_REWARD);
		JSONObject reqJson = result.GetActivityRequest(APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_REWARD);
		// The request JSON is needed as well, because the theme id is read from what was sent
		// rather than from the response.
		if (json == null || reqJson == null) { return; }

		response_EXCHANGE_REWARD response = new response_EXCHANGE_REWARD(json);

		// The special gacha reward results are written into the shared exchangeData, the same
		// object used by the plain exchange reward.
		ExchangeData exchangeData = masterDataManager.Instance.exchangeData;
		exchangeData.exchangeAssetList = response.assetList;
		exchangeData.extraRewardOverall = response.extraRewardOverall;

		int gachaThemeId = reqJson.GetInt("gachaThemeId", -1);
		int summonPoint = json.GetInt("summonPoint", -1);
		// The summon point is updated only when the sent theme exists in gachaLists and the
		// response carries a value of 0 or more. A missing theme (-1) or missing summonPoint (-1)
		// leaves it unchanged.
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(gachaThemeId) && summonPoint >= 0){
			masterDataManager.Instance.gachaData.gachaLists[gachaThemeId].SummonPoint = summonPoint;
		}

		// Received as a monster
		APIAccessForMonster.updateOnline_ASSETBUNDLE(json);

		// Merge with the temporarily stored asset bundle
		ExtraRewardOverall.MergeAssetBundleInfo(response.extraRewardOverall, masterDataManager.Instance.userTemporary);
	}

	public static void updateOnline_EXCHANGE_FORCE_GACHA_SP(APIRequestResult result){
		// User info is applied before the null check, so it is updated even when this request's
		// own response is missing.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_INFO(result);

		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.EXCHANGE_FORCE_GACHA_SP);
		if(json == null) { return; }

		// num goes to ForceExchangeSpMana and summonPoint to ForceExchangeSpNum, each 0 when the
		// field is absent.
		masterDataManager.Instance.gachaData.ForceExchangeSpMana = json.GetInt("num",0);
		masterDataManager.Instance.gachaData.ForceExchangeSpNum = json.GetInt("summonPoint",0);
	}
}
