/*
 * Builds outgoing API requests for monster operations and applies their responses to shared client
 * state. Each operation is a pair. A setRequestOnline_ method copies values from
 * APIAccessParameter into an APIRequest and registers request ids. Those values come from fields
 * or from m_parameterDictionary through UIUtil.GetData with defaults, and the method often bundles
 * common requests through APIAccessForSystem. The matching updateOnline_ method later pulls that
 * id's response from APIRequestResult and writes it into masterDataManager singletons or
 * MonsterManager. State shared across the pair lives in masterDataManager.Instance.userTemporary,
 * notably the party arrays stashed before sending and the asset bundle version dictionary that
 * several responses merge into. Saving parties depends on call order, because
 * updateOnline_SET_PARTY_ALL reads what setRequestOnline_SET_PARTY_ALL stored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モンスターAPIアクセスクラス
/// </summary>
public class APIAccessForMonster
{
	/// <summary>
	/// Keys into APIAccessParameter.m_parameterDictionary. The two request flags are booleans read
	/// by setRequestOnline_SET_PARTY_ALL to append artifact-deck and weapon-equip requests. The
	/// group index and icon id feed setRequestOnline_SET_DECK_GROUP, and the last two feed
	/// setRequestOnline_SET_DECK_EXTEND.
	/// </summary>
	public const string PKEY_AF_DECK_WITH_REQ = "afDeckReq";
	public const string PKEY_WEAPON_WITH_REQ = "weaponReq";
	public const string PKEY_DECK_GROUP_INDEX = "deckGrpIdx";
	public const string PKEY_DECK_GROUP_ICON_ID = "deckGrpIconId";
	public const string PKEY_EXTEND_DECK_GROUP_IDX = "extendDeckIdx";
	public const string PKEY_EXTEND_DECK_CONSUME_CRYSTAL = "extendDeckCrystal";

	#region APIRequestからAPIResultへの通信受け口

	public static void setRequestOnline_POWER_UP( APIRequest request, APIAccessParameter param )
	{
		// A null param adds nothing, not even the request id.
		if(param == null)
		{
			return;
		}
		
		// 強化画面はパラメータの項目と ScreenMonsterManage.enhanceDiff で渡す
		request.AddRequestParam("baseMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "baseMonster", param.m_nMonsterTargetId));
		// Each value prefers a dictionary entry and falls back to the matching param field or
		// enhanceDiff value, so a caller can override single values without supplying the rest.
		request.AddRequestParam("addExp", UIUtil.GetData<int>(param.m_parameterDictionary, "addExp", param.m_nKyoukaAddMonsterExp));
		
		// The before and after level, exp and mana values are sent only when enhance validation is
		// switched on in master data; otherwise the request carries just the base monster and
		// added exp.
		if( masterDataManager.Instance.isEnhanceValidate ) {
			ScreenMonsterManage.EnhanceDiff diff = ScreenMonsterManage.enhanceDiff;
			request.AddRequestParam("befLv", UIUtil.GetData<int>(param.m_parameterDictionary, "befLv", diff.beforeLv));
			request.AddRequestParam("befExp", UIUtil.GetData<int>(param.m_parameterDictionary, "befExp", diff.beforeExp));
			request.AddRequestParam("befMana", UIUtil.GetData<int>(param.m_parameterDictionary, "befMana", diff.beforeMana));
			request.AddRequestParam("aftLv", UIUtil.GetData<int>(param.m_parameterDictionary, "aftLv", diff.afterLv));
			request.AddRequestParam("aftExp", UIUtil.GetData<int>(param.m_parameterDictionary, "aftExp", diff.afterExp));
			request.AddRequestParam("aftMana", UIUtil.GetData<int>(param.m_parameterDictionary, "aftMana", diff.afterMana));
		}

		// The power-up id is registered first, then the user info and materials common requests
		// are appended to the same request object.
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_POWER_UP );
		
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, 
																	param,
																	APIAccessForSystem.COMMON_REQS.INFO |
																	APIAccessForSystem.COMMON_REQS.MATERIALS);
	}
	
	/// <summary>
	/// Stores the parsed response in userTemporary.m_nPowerUpResult; when the result has no
	/// power-up response, the previous stored result stays in place.
	/// </summary>
	public static void updateOnline_POWER_UP( APIRequestResult result )
	{
		JSONObject	up_json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_POWER_UP);
		if(up_json == null)
		{
			return;
		}

		response_MONSTER_POWER_UP parse = new response_MONSTER_POWER_UP(up_json);
		UserTemporary temporary = masterDataManager.Instance.userTemporary;
        temporary.m_nPowerUpResult = parse;
	}
	
	/// <summary>
	/// モンスター進化API
	/// </summary>
	public static void setRequestOnline_EVOLUTION( APIRequest request, APIAccessParameter param )
	{
		if(param == null)
		{
			return;
		}

		// The target, the fusion partner (sent as soul) and m_nMonsterId all come from param
		// fields rather than the dictionary.
		request.AddRequestParam( "baseMonster", param.m_nMonsterTargetId );
		request.AddRequestParam( "soul", param.m_nMonsterIdForFusionPartner );
		request.AddRequestParam( "monsterId", param.m_nMonsterId ); 

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_EVOLUTION );
		
		// DoRebirth defaults to false. When set, weapons are requested too, so a rebirth evolution
		// refreshes six common sets instead of five.
		bool bDoRebirth = UIUtil.GetData<bool>( param.m_parameterDictionary, "DoRebirth", false );
		
		APIAccessForSystem.COMMON_REQS comReqs = APIAccessForSystem.COMMON_REQS.INFO |
												 APIAccessForSystem.COMMON_REQS.MATERIALS |
												 APIAccessForSystem.COMMON_REQS.MONSTER |
												 APIAccessForSystem.COMMON_REQS.ARTIFACTS |
												 APIAccessForSystem.COMMON_REQS.ARTIFACT_BORDER_CLASS ;
		if( bDoRebirth ) {
			comReqs |= APIAccessForSystem.COMMON_REQS.WEAPONS ;
		}
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																comReqs);

		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true); // ユーザパーティ情報を取得する
		// さらに情報を最新の物にするためのAPIリクエスト
		if( param.m_reloadInfo ) {
			// The information and gacha lists are added only on request; updateOnline_EVOLUTION
			// then applies the campaign and gacha data from the same result.
			request.SetRequestId( APIRequest.REQUEST_ID.GET_INFORMATION_LIST );
		}
		if( param.m_reloadGacha ) {
			request.SetRequestId( APIRequest.REQUEST_ID.GACHA_GET_LIST );
		}
	}
	
	/// <summary>
	/// APIのResultから、データを取り出す。
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_EVOLUTION( APIRequestResult result )
	{
		// Asset info from the evolution response is merged into userTemporary's asset bundle
		// dictionary. When the response carries no asset data, the method returns before the
		// campaign and gacha updates, so those are applied only together with asset data.
		JSONObject completeJson = result.GetActivityResponse( APIRequest.REQUEST_ID.MONSTER_EVOLUTION );
		
		response_MONSTER_EVOLUTION parse = new response_MONSTER_EVOLUTION(completeJson);
		if( parse.asset == null ) {
			return ;
		}
		
		Dictionary<string, AssetBundleVersionInfo> oDict = parse.asset.CreateAssetBundleVersionInfoDict();

		UserTemporary temporary = masterDataManager.Instance.userTemporary;
		
		// 今どこかに貯めていたらそこに登録する。
		foreach( string fileName in oDict.Keys ) {
			// First entry wins: a file name that is already registered keeps its earlier version
			// info.
			if( !temporary.m_oDictAssetBundleInfo.ContainsKey(fileName) ) {
				temporary.m_oDictAssetBundleInfo.Add(fileName, oDict[fileName]);
			}
		}

		APIAccessForSystem.updateOnline_GET_CAMPAIGN_LIST_Simple(result);
		APIAccessForGacha.updateOnline_GET_LIST(result);
	}
	
	/// <summary>
	/// モンスター融合素材進化API
	/// </summary>
	public static void setRequestOnline_MONSTER_EVOLUTION_SOUL( APIRequest request, APIAccessParameter param )
	{
		// Only the base monster is sent and no common requests are bundled.
		request.AddRequestParam( "baseMonster", param.m_nMonsterTargetId );

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_EVOLUTION_SOUL );
	}
	
	/// <summary>
	/// APIのResultから、データを取り出す。
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_MONSTER_EVOLUTION_SOUL( APIRequestResult result )
	{
		// Rebuilds the soul list from scratch and replaces userMonster.m_monsterEvolutionSoulList;
		// a response without monsterEvolutionSoulList leaves an empty dictionary there.
		JSONObject	soul_json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_EVOLUTION_SOUL);
		if(soul_json == null)
		{
			return;
		}
		
		Dictionary<int, AssetData> monsterEvolutionSoulList = new Dictionary<int, AssetData>();
		JSONObject eosList = soul_json.GetJSONObject("monsterEvolutionSoulList");
		if(eosList != null)
		{
			for(int i = 0; i < eosList.Count; ++i)
			{
				// Entries lacking assetCategoryId are skipped. The key is the entry's soul value,
				// or 0 when absent, and Dictionary.Add throws if two kept entries share a soul
				// value.
				if( eosList[i].HasField("assetCategoryId") )
				{
					response_ASSET_DATA response = new response_ASSET_DATA(eosList[i]);
					monsterEvolutionSoulList.Add(eosList[i].GetInt("soul", 0), response.CreateAssetData());
				}
			}
		}

		UserMonster userMonster = masterDataManager.Instance.userMonster;
		userMonster.m_monsterEvolutionSoulList = monsterEvolutionSoulList;
	}
	
	/// <summary>
	/// モンスター覚醒API
	/// </summary>
	public static void setRequestOnline_MONSTER_ABILITY_UNLOC( APIRequest request, APIAccessParameter param )
	{
		// All three values come from the dictionary and default to 0 when missing.
		request.AddRequestParam("baseMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "baseMonster", 0));
		request.AddRequestParam("num", UIUtil.GetData<int>(param.m_parameterDictionary, "num", 0));
		int type = UIUtil.GetData<int>(param.m_parameterDictionary, "type", 0);
		request.AddRequestParam("type", type);

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_ABILITY_UNLOC );
		
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																APIAccessForSystem.COMMON_REQS.INFO |
																APIAccessForSystem.COMMON_REQS.MATERIALS |
																APIAccessForSystem.COMMON_REQS.HOME);

		// Type 2 also requests the campaign list; updateOnline_MONSTER_ABILITY_UNLOC only forwards
		// the result to the campaign-list handler.
		if(type == 2)
		{
			request.SetRequestId( APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST ); // キャンペーン情報を取得する
		}
	}
	
	/// <summary>
	/// 覚醒ポイント率に必要なデータを取得
	/// </summary>
	public static void setRequestOnline_MONSTER_ABILITY_UNLOC_NEED_POINT( APIRequest request, APIAccessParameter param )
	{
		// Sends only the base monster, defaulting to 0, with no bundled common requests.
		request.AddRequestParam("baseMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "baseMonster", 0));
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_ABILITY_UNLOC_NEED_POINT );
	}

	/// <summary>
	/// APIのResultから、データを取り出す。
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_MONSTER_ABILITY_UNLOC( APIRequestResult result )
	{
		// The unlock's own response is not parsed here; only the campaign list handling runs.
		APIAccessForSystem.updateOnline_GET_CAMPAIGN_LIST( result );
	}
	
	/// <summary>
	/// 必要情報の取得
	/// </summary>
	/// <param name="result"></param>
	public static void updateOnline_MONSTER_ABILITY_UNLOC_NEED_POINT( APIRequestResult result )
	{
		// Each call replaces userMonster.ArousalNeedData with a new object built from this
		// response.
		JSONObject	json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_ABILITY_UNLOC_NEED_POINT);
		UserMonster userMonster = masterDataManager.Instance.userMonster;
		userMonster.ArousalNeedData = new MonsterArousalNeedData(json);
	}
	
	/// <summary>
	/// モンスター交換API
	/// </summary>
	public static void setRequestOnline_MONSTER_STONE_EXCHANGE( APIRequest request, APIAccessParameter param )
	{
		if(param == null)
		{
			return;
		}
		
		// Base monster and crystal count come from param fields rather than the dictionary.
		request.AddRequestParam("baseMonster", param.m_nMonsterTargetId);
		request.AddRequestParam("useCrystals", param.m_nUseCrystals);

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_STONE_EXCHANGE );
		
		//通貨、アイテム系の確保をしていたら、他のAPIでパワーアップと同時にリクエストされて「１主」固有のAPIキャッシュのためにBAD_REQUESTが出てしまう
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																APIAccessForSystem.COMMON_REQS.INFO |
																APIAccessForSystem.COMMON_REQS.MONSTER |
																APIAccessForSystem.COMMON_REQS.MATERIALS |
																APIAccessForSystem.COMMON_REQS.ARTIFACTS |
																APIAccessForSystem.COMMON_REQS.ARTIFACT_BORDER_CLASS);
		
		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true ); // ユーザパーティ情報を取得する
		// The dungeon info request is appended last, after the party request.
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, -1, -1);//ダンジョン情報を取得する。
	}
	
	/// <summary>
	/// モンスター石(紫)交換API
	/// </summary>
	public static void setRequestOnline_MONSTER_SEED_EXCHANGE( APIRequest request, APIAccessParameter param )
	{
		if(param == null)
		{
			return;
		}
		
		// soulNum is a param field, while monsterSoul is read from the dictionary and defaults to
		// 0.
		request.AddRequestParam("baseMonster", param.m_nMonsterTargetId);
		request.AddRequestParam("soulNum", param.m_nSoulNum);
		request.AddRequestParam("monsterSoul", UIUtil.GetData<int>(param.m_parameterDictionary, "monsterSoul", 0));

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SEED_EXCHANGE );
		
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																APIAccessForSystem.COMMON_REQS.INFO |
																APIAccessForSystem.COMMON_REQS.MONSTER |
																APIAccessForSystem.COMMON_REQS.MATERIALS |
																APIAccessForSystem.COMMON_REQS.ARTIFACTS |
																APIAccessForSystem.COMMON_REQS.ARTIFACT_BORDER_CLASS);

		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true ); // ユーザパーティ情報を取得する
	}
	
	/// <summary>
	/// モンスター石(青)交換API
	/// </summary>
	public static void setRequestOnline_MONSTER_BERRY_EXCHANGE( APIRequest request, APIAccessParameter param )
	{
		if(param == null)
		{
			return;
		}
		
		// Every value comes from the dictionary with 0 as default. The common set includes FRIEND
		// where the seed exchange uses ARTIFACT_BORDER_CLASS.
		request.AddRequestParam("baseMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "baseMonster", 0));
		request.AddRequestParam("monsterSoulBerryId", UIUtil.GetData<int>(param.m_parameterDictionary, "monsterSoulBerryId", 0));
		request.AddRequestParam("useNum", UIUtil.GetData<int>(param.m_parameterDictionary, "useNum", 0));
		request.AddRequestParam("monsterSoul", UIUtil.GetData<int>(param.m_parameterDictionary, "monsterSoul", 0));

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_BERRY_EXCHANGE );
		
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																APIAccessForSystem.COMMON_REQS.INFO |
																APIAccessForSystem.COMMON_REQS.MONSTER |
																APIAccessForSystem.COMMON_REQS.MATERIALS |
																APIAccessForSystem.COMMON_REQS.ARTIFACTS |
																APIAccessForSystem.COMMON_REQS.FRIEND);

		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true ); // ユーザパーティ情報を取得する
	}
	
	/// <summary>
	/// モンスターソウルバーストAPI
	/// </summary>
	public static void setRequestOnline_MONSTER_SOUL_BURST( APIRequest request, APIAccessParameter param )
	{
		if(param == null)
		{
			return;
		}
		
		request.AddRequestParam("baseMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "baseMonster", 0));
		// The dictionary key is num, but the value goes to the server as useNum.
		request.AddRequestParam("useNum", UIUtil.GetData<int>(param.m_parameterDictionary, "num", 0));

		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SOUL_BURST );
		
		// Same common set as the berry exchange, plus HOME.
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, 
																APIAccessForSystem.COMMON_REQS.INFO |
																APIAccessForSystem.COMMON_REQS.MONSTER |
																APIAccessForSystem.COMMON_REQS.MATERIALS |
																APIAccessForSystem.COMMON_REQS.ARTIFACTS |
																APIAccessForSystem.COMMON_REQS.FRIEND |
		                                                        APIAccessForSystem.COMMON_REQS.HOME);

		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true ); // ユーザパーティ情報を取得する
	}
	
	/// <summary>
	/// モンスター石(紫)交換API
	/// </summary>
	public static void updateOnline_MONSTER_STONE_EXCHANGE( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_STONE_EXCHANGE);
	}
	
	/// <summary>
	/// モンスター石(紫)交換API
	/// </summary>
	public static void updateOnline_MONSTER_SEED_EXCHANGE( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_SEED_EXCHANGE);
	}
	
	/// <summary>
	/// モンスター石(青)交換API
	/// </summary>
	public static void updateOnline_MONSTER_BERRY_EXCHANGE( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_BERRY_EXCHANGE);
	}

	/// <summary>
	/// モンスターソウルバーストAPI
	/// </summary>
	public static void updateOnline_MONSTER_SOUL_BURST( APIRequestResult result )
	{
		JSONObject	json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_SOUL_BURST);
	}
	
	/// <summary>
	/// モンスターパーティ全体配置API
	/// </summary>
	public static void setRequestOnline_SET_PARTY_ALL( APIRequest request, APIAccessParameter param )
	{
		// A null param is logged and nothing is added.
		if(param == null)
		{
			Debug.LogError("# INVALID PARAM:MONSTER_SET_PARTY_ALL");
			return;
		}

		UserTemporary temporary = masterDataManager.Instance.userTemporary;
		// The party numbers, per-party monster ids and the 0-based default number are stashed in
		// userTemporary before validation, so updateOnline_SET_PARTY_ALL can apply them after the
		// server answers. They are overwritten even when this call then gives up.
		temporary.m_naMonsterPartyNos = UIUtil.GetData<int[]>(param.m_parameterDictionary, "m_naMonsterPartyNos", null);
		temporary.m_naaMonsterPartys = UIUtil.GetData<int[][]>(param.m_parameterDictionary, "m_naaMonsterIdsForPartys", null);
		temporary.m_nMonsterPartyDefaultNo = UIUtil.GetData<int>(param.m_parameterDictionary, "m_nMonsterPartyDefaultNo", 0) - 1;

		bool contitionFollow = false;
		if(param == null || temporary.m_naMonsterPartyNos == null || temporary.m_naaMonsterPartys == null)
		{
			contitionFollow = true;
		}

		//デフォルト表示
		int selectDefaultNo = UIUtil.GetData<int>(param.m_parameterDictionary, "m_nMonsterPartyDefaultNo", 0) - 1;

		int[] wPartyNo = UIUtil.GetData<int[]>(param.m_parameterDictionary, "m_naMonsterPartyNos", null);
		int[][] wMosnterIds = UIUtil.GetData<int[][]>(param.m_parameterDictionary, "m_naaMonsterIdsForPartys", null);

		if(wPartyNo == null || wMosnterIds == null)
		{
			contitionFollow = true;
		}

		// Either array missing logs the error and returns before SET_USER_PARTY is registered.
		if( contitionFollow )
		{
			Debug.LogError("# INVALID PARAM:MONSTER_SET_PARTY_ALL");
			return;
		}

		// Orders the monster id lists by party number: each 1-based number picks its slot, so
		// numbers {2,1} with ids {A,B} give deckData [B,A]. Numbers must lie in 1..N for N
		// parties. A repeated number overwrites a slot and leaves another null, and an
		// out-of-range number throws.
		int[][] wPartyList = new int[wPartyNo.Length][];
		for(int ii=0; ii<wPartyNo.Length; ii++ )
		{
			int pNo = wPartyNo[ii] -1;
			wPartyList[pNo] = wMosnterIds[ii];
		}

		request.AddRequestParam("deckData", wPartyList);
		request.AddRequestParam("selectDeckNum", selectDefaultNo);
		request.SetRequestId( APIRequest.REQUEST_ID.SET_USER_PARTY );

		// デッキメニューから遷移してきていて、デッキ更新して必要なものを登録する
		bool needsReq = UIUtil.GetData<bool>(param.m_parameterDictionary, PKEY_AF_DECK_WITH_REQ, false);
		// Both flags default to false; when a flag is set, its extra request is added to this same
		// request object.
		if(needsReq) {
			APIAccessForArtifact.setRequestOnline_ARTIFACT_DECK_EDIT(request, param);
		}
		// デッキメニューから遷移してきていて、デッキ更新して必要なものを登録する
		bool weaponEquip = UIUtil.GetData<bool>(param.m_parameterDictionary, PKEY_WEAPON_WITH_REQ, false);
		if(weaponEquip) {
			APIAccessForWeapon.setRequestOnline_WEAPON_EQUIP(request, param);
		}
	}
	
	/// <summary>
	/// モンスターパーティ全体配置APIの解析
	/// </summary>
	public static void updateOnline_SET_PARTY_ALL( APIRequestResult result )
	{
		// Applies the arrays stashed by setRequestOnline_SET_PARTY_ALL in the order they were
		// sent, passing each 1-based party number unchanged, then stores the 0-based default
		// number.
		UserTemporary temporary = masterDataManager.Instance.userTemporary;
		UserMonster parties = masterDataManager.Instance.userMonster;
		
		int[] naPartyNo = temporary.m_naMonsterPartyNos;
		int[][] naaMonsterIdsForPartys = temporary.m_naaMonsterPartys;

		//MonsterPartyユーザーデータの更新
		for(int ii=0; ii<naPartyNo.Length; ii++ ) {
			parties.updateMonsterPartyData(naPartyNo[ii], naaMonsterIdsForPartys[ii]);
		}
		parties.monsterPartyDefaultNo = temporary.m_nMonsterPartyDefaultNo;

		// Artifact deck changes are applied only when the result holds a SET_USER_ARTIFACT_DECK
		// response.
		JSONObject set_artifact_deck_json = result.GetActivityResponse(APIRequest.REQUEST_ID.SET_USER_ARTIFACT_DECK);
		if(set_artifact_deck_json != null) {
			APIAccessForArtifact.updateOnline_ARTIFACT_DECK_EDIT(result);
		}
	}

	// デッキ拡張を行うAPIリクエストを作成する
	public static void setRequestOnline_SET_DECK_EXTEND(APIRequest request, APIAccessParameter param)
	{
		if(param == null){
			return;
		}
		// The group index and crystal cost default to 0; only the user info common request is
		// bundled.
		int extendDeck = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_EXTEND_DECK_GROUP_IDX, 0);
		int crystal = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_EXTEND_DECK_CONSUME_CRYSTAL, 0);

		request.AddRequestParam("deckGroup", extendDeck);
		request.AddRequestParam("crystal", crystal);
		request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_DECK_EXTEND);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	public static void updateOnline_SET_DECK_EXTEND(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse( APIRequest.REQUEST_ID.SET_USER_DECK_EXTEND );
		response_SET_USER_DECK_EXTEND parse = new response_SET_USER_DECK_EXTEND( response );

		// Only an extended value of exactly 1 counts as success; any other value is recorded as an
		// error.
		if(parse.extended == 1){
			// deck extend public success
			MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_SUCCESS;
		} else {
			MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_ERROR;
		}
		// The deck count update runs after either outcome.
		ArtifactManager.Instance.ExtendedDeckNum();
	}

	/// <summary>
	/// モンスターアセットバンドルアップデートAPI
	/// </summary>
	public static void setRequestOnline_ASSETBUNDLE( APIRequest request, APIAccessParameter param )
	{
		// Sends m_naMonsterIdsForConsume as the monster id list.
		request.AddRequestParam("monsterIds", param.m_naMonsterIdsForConsume);
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_ASSETBUNDLE );
	}
	
	/// <summary>
	/// Takes a response object that has already been extracted. The APIRequestResult overload below
	/// parses the same way after looking up MONSTER_ASSETBUNDLE.
	/// </summary>
	public static void updateOnline_ASSETBUNDLE( JSONObject json )
	{
		if(json == null)
		{
			return;
		}
		UserTemporary temp = masterDataManager.Instance.userTemporary;
		// Creates the shared asset bundle dictionary on first use.
		if( temp.m_oDictAssetBundleInfo == null ) {
			temp.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
		}
		
		JSONObject bundles = json.GetJSONObject("monsterAssetbundle");
		// The loop runs only when the IsProperArray check passes. Entries are written through the
		// indexer by file name, so newer version info replaces older, unlike the evolution merge,
		// which keeps the first.
		if( bundles != null && bundles.IsProperArray("assetbundle") )
		{
			for(int i=0; i<bundles.Count; i++) 
			{
				JSONObject assetbundle = bundles[i].GetJSONObject("assetbundle");
				response_GET_ASSET_BUNDLE_INFO_ITEM response = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle);
				AssetBundleVersionInfo assetGet = response.CreateAssetBundleVersionInfo();
				
				temp.m_oDictAssetBundleInfo[assetGet.FileName] = assetGet;
			}
		}
	}
	
	public static void updateOnline_ASSETBUNDLE( APIRequestResult result )
	{
		// Same parsing as the JSONObject overload; a missing MONSTER_ASSETBUNDLE response changes
		// nothing.
		JSONObject bundle_json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_ASSETBUNDLE);
		if(bundle_json == null)
		{
			return;
		}
		UserTemporary temp = masterDataManager.Instance.userTemporary;
		if( temp.m_oDictAssetBundleInfo == null ) {
			temp.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
		}
		
		JSONObject bundles = bundle_json.GetJSONObject("monsterAssetbundle");
		if( bundles != null && bundles.IsProperArray("assetbundle") )
		{
			for(int i=0; i<bundles.Count; i++) 
			{
				JSONObject assetbundle = bundles[i].GetJSONObject("assetbundle");
				response_GET_ASSET_BUNDLE_INFO_ITEM response = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle);
				AssetBundleVersionInfo assetGet = response.CreateAssetBundleVersionInfo();
				
				temp.m_oDictAssetBundleInfo[assetGet.FileName] = assetGet;
			}
		}
	}

	/// <summary>
	/// //相性モンスターリスト取得API
	/// </summary>
	public static void setRequestOnline_SYNERGY_MONSTER_PARTY_LIST( APIRequest request, APIAccessParameter param )
	{
		// Sends m_naMonsterIdsForSynergyMonster as the id list.
		request.AddRequestParam("monsterIds", param.m_naMonsterIdsForSynergyMonster);
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SYNERGY_MONSTER_PARTY_LIST );
	}
	
	/// <summary>
	/// //相性モンスターリスト取得APIの解析
	/// </summary>
	public static void updateOnline_SYNERGY_MONSTER_PARTY_LIST( APIRequestResult result )
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_SYNERGY_MONSTER_PARTY_LIST);
		if(json == null)
		{
			return;
		}
		var parse = new response_SYNERGY_MONSTER_PARTY_LIST(json);
	}
		
	/// <summary>
	/// //モンスター素材ドロップ情報確認API
	/// </summary>
	public static void setRequestOnline_SEARCH_MATERIAL( APIRequest request, APIAccessParameter param )
	{
		int materialId =0;
		// A missing param or dictionary sends materialId 0.
		if( param != null && param.m_parameterDictionary != null ) {
			materialId =UIUtil.GetData<int>(param.m_parameterDictionary, "materialID" ,0);
		}
		request.AddRequestParam("materialId", materialId);
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SEARCH_MATERIAL );

		// シナリオイベント出現BGMセット
		bool isChangedEventBgm = param != null && UIUtil.GetData<bool>(param.m_parameterDictionary, "isSchedule", false);
		//scheduleGetから一定時間が空いているかの判定取得
		isChangedEventBgm &= (600<masterDataManager.Instance.worldQuestData.GetPastTimeFromSchedueGet());
		// The schedule event info request is appended only when the caller sets isSchedule and
		// GetPastTimeFromSchedueGet reports more than 600; both conditions must hold.
		if (isChangedEventBgm) {
			APIAccessForWorld.setRequestOnline_WORLD_GET_SUCHEDULE_EVENT_INFO(request, param);
		}
	}
	
	
	/// <summary>
	/// //モンスター素材ドロップ情報確認API
	/// </summary>
	public static void updateOnline_SEARCH_MATERIAL( APIRequestResult result )
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_SEARCH_MATERIAL);
		// A missing or empty response, or a missing echoed request, leaves the drop info
		// unchanged; the request body is passed along so MaterialDropInfo receives both.
		if(json == null || json.IsEmpty) {
			return;
		}
		
		JSONObject request = result.GetActivityRequest(APIRequest.REQUEST_ID.MONSTER_SEARCH_MATERIAL);
		if(request == null) {
			return;
		}
		MaterialDropInfo material = masterDataManager.Instance.materialDropInfo;
		
		// The first search creates the shared MaterialDropInfo; later searches update that same
		// object.
		if(material == null ) {
			material = new MaterialDropInfo(json, request);
			masterDataManager.Instance.materialDropInfo = material;
		} else {
			material.UpdateMaterialDropInfo(json, request);
		}
	}

	// デッキグループの変更を行うリクエストデータを作成する
	public static void setRequestOnline_SET_DECK_GROUP(APIRequest request, APIAccessParameter param)
	{
		// Group index and icon id default to 0; no common requests are bundled.
		int groupidx = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_DECK_GROUP_INDEX, 0);
		int iconId = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_DECK_GROUP_ICON_ID, 0);
		request.AddRequestParam("deckGroup", groupidx);
		request.AddRequestParam("icon", iconId);
		request.SetRequestId( APIRequest.REQUEST_ID.SET_USER_DECK_GROUP );
	}

	public static void updateOnline_SET_DECK_GROUP( APIRequestResult result )
	{
	}
	
	// モンスターウォッチ関係

	public static void setRequestOnline_SEND_WATCH_COUNT(APIRequest request, APIAccessParameter param)
	{
		Dictionary<int, int> data = MonsterManager.Instance.GetMonsterWatchCountDictionary();
		// The request id is registered only when there are watch counts, so a null or empty
		// dictionary sends nothing for this API.
		if(data != null && data.Count > 0)
		{
			request.AddRequestParam<int, int>("monWatch", data);
			request.SetRequestId(APIRequest.REQUEST_ID.SEND_MONSTER_WATCH_COUNT);
		}
	}

	public static void updateOnline_SEND_WATCH_COUNT(APIRequestResult result)
	{
	}

	// 季節モンスターリスト

	public static void setRequestOnline_SEASONAL_MONSTER_LIST(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST);
	}

	public static void updateOnline_SEASONAL_MONSTER_LIST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST);
		// The response goes straight to MonsterManager without a null check here.
		MonsterManager.Instance.SetSeasonalMonsterList(json);
	}

	public static void setRequestOnline_SEASONAL_MONSTER_LIST_EX(APIRequest request, APIAccessParameter param)
	{
		// Both groupId and stageId keys must be present, otherwise no request id is registered;
		// groupId goes to the server as gId.
		if(param == null || param.m_parameterDictionary == null) return;
		if(!param.m_parameterDictionary.ContainsKey("groupId")) return;
		if(!param.m_parameterDictionary.ContainsKey("stageId")) return;


		request.AddRequestParam("gId", UIUtil.GetData<int>(param.m_parameterDictionary, "groupId", 0));
		request.AddRequestParam("stageId", UIUtil.GetData<int>(param.m_parameterDictionary, "stageId", 0));
		request.SetRequestId(APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST_EX);

	}

	public static void updateOnline_SEASONAL_MONSTER_LIST_EX(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST_EX);
		JSONObject request = result.GetActivityRequest(APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST_EX);

		// MonsterManager receives the echoed request together with the response.
		MonsterManager.Instance.SetSeasonalExInfo(request, response);
	}

	public static void setRequestOnline_SEASONAL_EVENT_LIST(APIRequest request, APIAccessParameter param)
	{
		if(param ==null || param.m_parameterDictionary == null) return;
		// mCId is required. The presence of getTrophy, whatever its value, appends the completion
		// data request.
		if(!param.m_parameterDictionary.ContainsKey("mCId")) return;

		request.AddRequestParam("mCId", UIUtil.GetData<int>(param.m_parameterDictionary, "mCId", 0));


		request.SetRequestId(APIRequest.REQUEST_ID.SEASONAL_EVENT_LIST);

		if(param.m_parameterDictionary.ContainsKey("getTrophy"))
		{
			// 賞品取得用のリクエスト
			///player/setCompletionData に必要な情報をもたせる

			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_DATA(request, param);

		}
	}


	
	public static void updateOnline_SEASONAL_EVENT_LIST(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.SEASONAL_EVENT_LIST);
		JSONObject request = result.GetActivityRequest(APIRequest.REQUEST_ID.SEASONAL_EVENT_LIST);

		// Applies the seasonal event data first, then the completion data from the same result,
		// whether or not getTrophy added that request.
		MonsterManager.Instance.SetSeasonalExEvent(request, response);

		APIAccessForSystem.updateOnline_GET_USER_COMPLETION_DATA(result);
    }

	// 季節モンスターバスター情報(lv300以上のモンスターリスト)API

	public static void setRequestOnline_SEASONAL_SLAYER_MONSTER_LIST(APIRequest request, APIAccessParameter param)
	{
		// No parameters are sent; the id alone selects the list.
		request.SetRequestId(APIRequest.REQUEST_ID.SEASONAL_SLAYER_MONSTER_LIST);

	
	}

	public static void updateOnline_SEASONAL_SLAYER_MONSTER_LIST(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.SEASONAL_SLAYER_MONSTER_LIST);
		MonsterManager.Instance.SetSeasonalSlayerMonsterList(response);
	}

	/// <summary>
	/// モンスター外形をIDを指定して取得する
	/// </summary>
	/// <param name="request">送信用リクエストデータ</param>
	/// <param name="param">旧引数</param>
	public static void setRequestOnline_MONSTER_SEARCH_GACHA(APIRequest request, APIAccessParameter param)
	{
		// Defaults to an empty list, so a missing param or dictionary sends an empty id array.
		List<int> monsterIds = new List<int>();
		if( param != null && param.m_parameterDictionary != null )
		{
			monsterIds = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "monsterIds", null);
		}
		request.AddRequestParam("monsterIds", monsterIds.ToArray());
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SEARCH_GACHA );
	}

	/// <summary>
	/// 指定IDのモンスター外形を取得する
	///  MonsterSearchPicupの拡張版
	/// </summary>
	/// <param name="result">APIからのレスポンスデータ</param>
	public static void updateOnline_MONSTER_SEARCH_GACHA(APIRequestResult result)
	{
		JSONObject data = result.GetActivityResponse(APIRequest.REQUEST_ID.MONSTER_SEARCH_GACHA);
		if( data == null )
		{
			return;
		}
		
		// Adds the returned monster info to the shared monsterDropInfo; a missing response adds
		// nothing.
		masterDataManager.Instance.monsterDropInfo.AddInfo(data);
	}

#endregion
}
