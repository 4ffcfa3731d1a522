/*
 * Builds the world and quest server requests and applies their responses to client state. Each
 * setRequestOnline_ method adds named parameters to a shared APIRequest and registers one or more
 * request ids with SetRequestId, often chaining other builders (user info, map saves, rankings)
 * into the same batch. The matching updateOnline_ method reads each id's response with
 * GetActivityResponse, and sometimes the echoed request with GetActivityRequest, then writes into
 * singletons such as masterDataManager.Instance.worldQuestData and userTemporary. Some builders
 * also change the passed APIAccessParameter or client singletons. The dungeon start and result
 * pair relies on state the start handler leaves behind, such as dungeonStartData and the default
 * party number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All members are static and no instance state is kept, so all shared state lives in the
/// singletons the methods read and write.
/// </summary>
public class APIAccessForWorld
{
	/// <summary>
	/// The "eventType" parameter of the world requests.
	/// </summary>
	public enum EventTypeEnum
	{
		/// <summary>
		/// PVP has no initialiser and so takes the value 0; ASTRAL reuses
		/// WorldQuestData.ASTRAL_WORLD_ID, so the eventType sent for it equals that world id.
		/// </summary>
		PVP,
		ASTRAL = WorldQuestData.ASTRAL_WORLD_ID,
	}

	/// <summary>
	/// Builds the dungeon-start batch: WORLD_START_DUNGEON with its parameters, then a map-progress
	/// save, an info/party/bundle refresh, story info for the same dungeon, a recording setting
	/// and, for boss stages, the boss's completion data. updateOnline_DUNGEON_START handles the
	/// response and reads the party number this method leaves in userTemporary.
	/// </summary>
	public static void setRequestOnline_DUNGEON_START(APIRequest request, APIAccessParameter param)
	{
		// deckNum is sent zero-based while the parameter holds a one-based deck number, so deck 1
		// is sent as 0; the one-based value is stored in userTemporary further down.
		int value = param.m_nWorldDeckNoForStart - 1;
		int nWorldDungeonIdForStart = param.m_nWorldDungeonIdForStart;
		request.AddRequestParam("dungeonId", nWorldDungeonIdForStart);
		request.AddRequestParam("deckNum", value);
		// A value of -1 or below means no stamina override and overwriteStamina is left out; 0 or
		// more is sent as is.
		if (param.m_nWorldOverrideNeedLife > -1)
		{
			request.AddRequestParam("overwriteStamina", param.m_nWorldOverrideNeedLife);
		}
		request.AddRequestParam("worldId", param.m_nWorldId);
		request.AddRequestParam("tutorialFlg", param.m_nTutorialStep);
		// Both lists are turned into arrays and always sent, even when empty, unlike the
		// dictionary entries below, which are sent only when present and non-empty.
		request.AddRequestParam("useItemList", param.m_nWorldUseItemList.ToArray());
		request.AddRequestParam("shopExchangeList", param.m_nWorldUseShopExchangeList.ToArray());
		// useCampaignList, deckMonsterIds and bossUniqueId come from the loose parameter
		// dictionary, and each is omitted when missing, null or empty.
		List<int> list = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "useCampaignList", null);
		if (list != null && list.Count > 0)
		{
			request.AddRequestParam("useCampaignList", list.ToArray());
		}
		List<int> list2 = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "deckMonsterIds", null);
		if (list2 != null && list2.Count > 0)
		{
			request.AddRequestParam("deckMonsterIds", list2.ToArray());
		}
		string data = UIUtil.GetData<string>(param.m_parameterDictionary, "bossUniqueId", null);
		if (!string.IsNullOrEmpty(data))
		{
			request.AddRequestParam("bossUniqueId", data);
		}
		// The asset manager's safe-mode state is reported on every start as 1 or 0.
		if (AssetManager.IsSafeMode())
		{
			request.AddRequestParam("safeMode", 1);
		}
		else
		{
			request.AddRequestParam("safeMode", 0);
		}
		// Parameters are added before the SetRequestId call they go with. Handlers later read them
		// back per id through GetActivityRequest, as updateOnline_DUNGEON_RESULT does with clear
		// and stageId.
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_START_DUNGEON, false);
		// Map data is saved locally first. Only then does the save-request builder check
		// WorldMapDataManager for updated path and action data to attach to this batch.
		WorldMapDataManager.Instance.SaveData(true, false);
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(request, param);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.BUNDLE);
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		// Stores the one-based deck number, before the minus one above. updateOnline_DUNGEON_START
		// copies it into userMonster.monsterPartyDefaultNo once the server answers.
		userTemporary.m_nMonsterPartyDefaultNo = param.m_nWorldDeckNoForStart;
		APIAccessForWorld.setRequestOnline_WORLD_STORY_INFO(request, param);
		// Clears the recover value that updateOnline_DUNGEON_FILLING sets from the server, so each
		// start begins from 0.
		masterDataManager.Instance.worldQuestData.recover = 0;
		APIAccessForSocial.setRequestOnline_LOBI_SET_RECORDING(request, param);
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(nWorldDungeonIdForStart);
		// Only stages of Type 2 with a positive bossMonsterID add the completion-monster request.
		// The boss id is written into param.m_nMonsterId, which changes the caller's parameter
		// object.
		if (worldStageMasterData != null && worldStageMasterData.Type == 2 && worldStageMasterData.bossMonsterID > 0)
		{
			param.m_nMonsterId = worldStageMasterData.bossMonsterID;
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_MONSTER(request, param);
		}
	}

	/// <summary>
	/// Builds the dungeon-end batch from the battle statistics in param and sends it under
	/// MULTI_DUNGEON_RESULT or WORLD_END_DUNGEON. It also attaches the three secret merchant
	/// queries, a map save and reload, a user refresh, optional rankings, completion data, event
	/// part info and the campaign list. updateOnline_DUNGEON_RESULT consumes the combined result.
	/// </summary>
	public static void setRequestOnline_DUNGEON_RESULT(APIRequest request, APIAccessParameter param)
	{
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;

		// For guild raids the turn-damage request is built into the same batch first. That builder
		// reads bossUniqueId, lastViewId, dmgData and mcd from param.m_parameterDictionary, so the
		// dictionary must then be non-null.
		if (param.m_bWorldDungeonGuildRaidFlg)
        {
			APIAccessForWorld.setRequestOnline_WORLD_GUILD_RAID_TURN_DAMAGE(request, param);
		}

		// isSingle is sent only when the guest single mode is exactly 1; any other value leaves
		// the key out.
		if (param.m_nWorldDungeonGuestSingleMode == 1)
        {
			request.AddRequestParam("isSingle", param.m_nWorldDungeonGuestSingleMode);
		}

		int nWorldDungeonBattleMaxDamage = param.m_nWorldDungeonBattleMaxDamage;
		request.AddRequestParam("waveNum", param.m_nWorldDungeonBattleFloorReached);
		request.AddRequestParam("clear", param.m_nWorldDungeonBattleResult);
		request.AddRequestParam("damage", nWorldDungeonBattleMaxDamage);
		request.AddRequestParam("stageId", param.m_nWorldDungeonIdForResult);
		request.AddRequestParam("clearBorderTurnFlg", param.m_nWorldDungeonClearBorderTurnFlg);
		request.AddRequestParam("noContinueFlg", param.m_nWorldDungeonNoContinueFlg);
		request.AddRequestParam("unhurtFlg", param.m_nWorldDungeonUnhurtFlg);
		request.AddRequestParam("poisonNum", param.m_nWorldDungeonPoisonPieceNum);
		request.AddRequestParam("paralysisNum", param.m_nWorldDungeonParalysisPieceNum);
		request.AddRequestParam("confusionNum", param.m_nWorldDungeonConfusionPieceNum);
		request.AddRequestParam("finalWaveTurn", param.m_nWorldDungeonFinalWaveTurnCount);
		request.AddRequestParam("playerTotalDamage", param.m_nWorldDungeonUnitTotalDamage);
		request.AddRequestParam("recoverSkillCount", param.m_nWorldDungeonRecoverSkillCount);
		request.AddRequestParam("allCoreBreakPieceCount", param.m_nWorldDungeonAllCoreBreakPieceCount);
		request.AddRequestParam("allRefreshPieceCount", param.m_nWorldDungeonAllRefreshPieceCount);
		// When per-skill counts exist, skillCount carries one total per outer key and
		// skillCountDetail carries the nested map unchanged. Example: {3: {10: 2, 11: 5}, 4: {}}
		// gives {3: 7, 4: 0}, so an outer key with an empty inner map still appears with 0. A null
		// map omits both keys.
		if (param.m_nWorldDungeonSkillCount != null)
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			using (Dictionary<int, Dictionary<int, int>>.Enumerator enumerator = param.m_nWorldDungeonSkillCount.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, Dictionary<int, int>> current = enumerator.Current;
					// Each outer key is seeded with 0 before its inner values are added, so the +=
					// below always finds the key; outer keys are unique, so Add cannot meet a
					// duplicate.
					dictionary.Add(current.Key, 0);
					using (Dictionary<int, int>.Enumerator enumerator2 = current.Value.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							KeyValuePair<int, int> current2 = enumerator2.Current;
							int key = current.Key;
							dictionary[key] += current2.Value;
						}
					}
				}
			}
			request.AddRequestParam<int, int>("skillCount", dictionary);
			request.AddRequestParam<int, int, int>("skillCountDetail", param.m_nWorldDungeonSkillCount);
		}
		request.AddRequestParam<int, int>("weaponSkillCount", param.m_nWorldDungeonWeaponSkillCount);
		request.AddRequestParam<int, int>("unlockSecretAbility", param.m_nWorldDungeonUnlockSecretAbility);
		request.AddRequestParam<int, int>("unlockSecretAbilityStepLog", param.m_nWorldDungeonUnlockSecretAbilityStepLog);
		request.AddRequestParam<int, int>("unitHpList", param.m_nWorldDungeonUnitHp);
		request.AddRequestParam<int, int>("unitMaxHpList", param.m_nWorldDungeonUnitMaxHp);
		request.AddRequestParam<int, string, int>("skillEventBonusPointDetail", param.m_nWorldDungeonSkillEventBonusPointDetail);
		// Party, enemy, stone-move, clear-turn and random-seed data are sent only when the current
		// battle info has SendLog set. The two info maps are also skipped when null.
		if (masterDataManager.Instance.battleData.battleInfo.SendLog)
		{
			if (param.m_nWorldDungeonPartyInfo != null)
			{
				request.AddRequestParam<int, string, int>("partyInfo", param.m_nWorldDungeonPartyInfo);
			}
			if (param.m_nWorldDungeonEnemyInfo != null)
			{
				request.AddRequestParam<int, string, int>("enemyInfo", param.m_nWorldDungeonEnemyInfo);
			}
			request.AddRequestParam("stoneMove", param.m_nWorldDungeonStoneMoveFlg);
			request.AddRequestParam("clearTurn", param.m_nWorldDungeonClearTurnNum);
			request.AddRequestParam("randSeed", param.m_nWorldDungeonSeed);
		}
		request.AddRequestParam<int, int>("continueList", param.m_nWorldDungeonContinueList);
		request.AddRequestParam("autoFlg", param.m_nWorldDungeonAutoFlg);
		request.AddRequestParam("resumeCnt", param.m_nWorldDungeonLoadCount);
		request.AddRequestParam("maxCombo", param.m_nWorldDungeonBattleMaxCombo);
		// Reads the dungeonStartData that updateOnline_DUNGEON_START stored, asking for the
		// monsters discovered up to the floor reached.
		int[] discoveryMonsterIds = masterDataManager.Instance.worldQuestData.dungeonStartData.GetDiscoveryMonsterIds(param.m_nWorldDungeonBattleFloorReached);
		request.AddRequestParam("collectionMonsterList", discoveryMonsterIds);
		request.AddRequestParam("nervous", param.m_naWorldDungeonNervous);
		// The presence of bigDamageMonster in the dictionary turns on the nested bossScore object.
		// Any other field the caller did not set falls back to 0 for numbers or null for the
		// lists.
		if (param.m_parameterDictionary != null && param.m_parameterDictionary.ContainsKey("bigDamageMonster"))
		{
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("bigDamageMonster", UIUtil.GetData<int>(param.m_parameterDictionary, "bigDamageMonster", 0));
			dictionary2.Add("bigDamageSkillId", UIUtil.GetData<int>(param.m_parameterDictionary, "bigDamageSkillId", 0));
			dictionary2.Add("bigDamageValue", UIUtil.GetData<int>(param.m_parameterDictionary, "bigDamageValue", 0));
			dictionary2.Add("bossReceivedDamage", UIUtil.GetData<int>(param.m_parameterDictionary, "bossReceivedDamage", 0));
			dictionary2.Add("bossTurns", UIUtil.GetData<int>(param.m_parameterDictionary, "bossTurns", 0));
			dictionary2.Add("hpList", UIUtil.GetData<Dictionary<string, object>>(param.m_parameterDictionary, "hpList", null));
			dictionary2.Add("coreBreakList", UIUtil.GetData<Dictionary<string, object>>(param.m_parameterDictionary, "coreBreakList", null));
			dictionary2.Add("coreBreakMonsterList", UIUtil.GetData<Dictionary<string, object>>(param.m_parameterDictionary, "coreBreakMonsterList", null));
			dictionary2.Add("statusBlockList", UIUtil.GetData<Dictionary<string, object>>(param.m_parameterDictionary, "statusBlockList", null));
			dictionary2.Add("statusBlockMonsterList", UIUtil.GetData<Dictionary<string, object>>(param.m_parameterDictionary, "statusBlockMonsterList", null));
			dictionary2.Add("friendCount", UIUtil.GetData<int>(param.m_parameterDictionary, "friendCount", 0));
			request.AddRequestParam("bossScore", dictionary2);
		}
		// Each score entry becomes its own top-level parameter named by its key, not a nested
		// object.
		if (param.m_nWorldScoreData != null)
		{
			using (Dictionary<string, int>.Enumerator enumerator3 = param.m_nWorldScoreData.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					KeyValuePair<string, int> current3 = enumerator3.Current;
					request.AddRequestParam(current3.Key, current3.Value);
				}
			}
		}
		// Solo tower results are sent per cleared floor, counting 1 through ClearFloorNum
		// inclusive, and keyed in floorData by each score's own FloorNumber as a string. With
		// ClearFloorNum 0 the loop adds nothing, but sumDeckHp and an empty floorData are still
		// sent.
		if (masterDataManager.Instance.worldQuestData.soloTowerScoreData != null)
		{
			Dictionary<string, Dictionary<string, int>> dictionary3 = new Dictionary<string, Dictionary<string, int>>();
			SoloTowerScoreData soloTowerScoreData = masterDataManager.Instance.worldQuestData.soloTowerScoreData;
			for (int i = 1; i <= soloTowerScoreData.ClearFloorNum(); i++)
			{
				BattleScoreData battleScore = soloTowerScoreData.getBattleScore(i);
				Dictionary<string, int> dictionary4 = new Dictionary<string, int>();
				dictionary4.Add("turn", battleScore.TurnNum);
				dictionary4.Add("damage", battleScore.DamagePoint);
				dictionary4.Add("combo", battleScore.ComboNum);
				dictionary4.Add("overKill", battleScore.OverKillPoint);
				dictionary4.Add("bossMaxHp", battleScore.OverKillEnemyHp);
				// Operation time is scaled by ten and truncated toward zero by the int cast, so
				// 3.47 seconds is sent as 34.
				int value2 = (int)(battleScore.PieceOperationTime * 10f);
				dictionary4.Add("moveTime", value2);
				dictionary4.Add("moveNum", battleScore.PieceMoveCount);
				dictionary3.Add(battleScore.FloorNumber.ToString(), dictionary4);
			}
			request.AddRequestParam("sumDeckHp", soloTowerScoreData.PartyHPSUM);
			request.AddRequestParam<string, string, int>("floorData", dictionary3);
		}
		// When the stage-save flag is on, stageSaveData is always present: a null save info is
		// replaced by an empty dictionary, and bossHp is sent in both cases.
		if (param.m_nWorldDungeonStageSaveSend)
		{
			if (param.m_nWorldDungeonStageSaveInfo != null)
			{
				request.AddRequestParam("stageSaveData", param.m_nWorldDungeonStageSaveInfo);
			}
			else
			{
				request.AddRequestParam("stageSaveData", new Dictionary<string, object>());
			}
			request.AddRequestParam("bossHp", param.m_nWorldDungeonStageSaveBossHp);
		}
		request.AddRequestParam("playExtraEpisodeMonsterCategoryId", param.m_nWorldDungeonPlayExtraEpisodeMonsterCategoryId);
		if (param.m_nWorldDungeonFloorMissionResult != null)
		{
			request.AddRequestParam<int, int, int>("floorMissionResult", param.m_nWorldDungeonFloorMissionResult);
		}
		// The collabo score array and its max combo are nested together under
		// collaboScoreStageResult, and only when the array is non-null.
		if (param.m_naWorldDungeonCollaboScore != null)
		{
			Dictionary<string, object> dictionary5 = new Dictionary<string, object>();
			dictionary5.Add("scoreNum", param.m_naWorldDungeonCollaboScore);
			dictionary5.Add("maxComboNum", param.m_nWorldDungeonCollaboScoreMaxCombo);
			request.AddRequestParam("collaboScoreStageResult", dictionary5);
		}
		// The multi flag picks which end-of-dungeon id the parameters above go with; roomId and
		// clearUserList are added only for multi. updateOnline_DUNGEON_RESULT tries
		// WORLD_END_DUNGEON first and falls back to MULTI_DUNGEON_RESULT.
		if (param.m_bWorldDungeonMultiFlg)
		{
			request.AddRequestParam("roomId", param.m_nWorldDungeonRoomID);
			request.AddRequestParam("clearUserList", param.m_naWorldDungeonClearUserList);
			request.SetRequestId(APIRequest.REQUEST_ID.MULTI_DUNGEON_RESULT, false);
		}
		else
		{
			request.SetRequestId(APIRequest.REQUEST_ID.WORLD_END_DUNGEON, false);
		}
		// stageId is added again before each of the three secret merchant ids, so each of those
		// requests carries the stage. Their responses are read by the
		// updateOnline_GET_WORLD_REQUEST_SECRET_ handlers that updateOnline_DUNGEON_RESULT calls.
		request.AddRequestParam("stageId", param.m_nWorldDungeonIdForResult);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_MERCHANT, false);
		request.AddRequestParam("stageId", param.m_nWorldDungeonIdForResult);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_GACHA_MERCHANT, false);
		request.AddRequestParam("stageId", param.m_nWorldDungeonIdForResult);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_CRYSTAL_MERCHANT, false);
		userTemporary.m_nWorldDungeonBattleFloorReached = param.m_nWorldDungeonBattleFloorReached;
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(request, param);
		// A clear (result 1), multi play, the solo flag or a guild raid refreshes every common
		// user section with COMMON_REQS.ALL. Any other outcome refreshes only info, party and
		// bundle.
		if (param.m_nWorldDungeonBattleResult == 1 || param.m_bWorldDungeonMultiFlg || param.m_nWorldDungeonSoloFlag || param.m_bWorldDungeonGuildRaidFlg)
		{
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);
		}
		else
		{
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.BUNDLE);
		}
		int stageId = param.m_nWorldDungeonIdForResult;
		// Passing -1 for the world makes the builder fall back to the current world, while the
		// result stage id limits the dungeon info to that stage.
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, -1, stageId);
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(request, param);
		// Event ranking is requested only when the caller supplied ranking request data;
		// updateOnline_DUNGEON_RESULT applies it.
		if (param.m_RankingRequestData != null)
		{
			APIAccessForRanking.setRequestOnline_GET_EVENT_RANKING(request, param);
		}
		// Completion data is reset and the trophy-update flag raised while the request is built,
		// before any response arrives.
		masterDataManager.Instance.userCompletionData.Reset();
		masterDataManager.Instance.userDataInfo.NeedUpdateTrophy = true;
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(param.m_nWorldDungeonIdForResult);
		if (worldStageMasterData != null && worldStageMasterData.Type == 2 && worldStageMasterData.bossMonsterID > 0)
		{
			param.m_nMonsterId = worldStageMasterData.bossMonsterID;
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_MONSTER(request, param);
		}
		// The defeated boss is written to client data and saved only when a boss stage is cleared
		// (result 1). A loss still fetches completion data above but records nothing.
		if (worldStageMasterData != null && worldStageMasterData.Type == 2 && worldStageMasterData.bossMonsterID > 0 && param.m_nWorldDungeonBattleResult == 1)
		{
			ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.PREVIOUS_DEFEATED_BOSS, worldStageMasterData.bossMonsterID);
			ClientDataMgr.SaveAll();
		}
		// Type 6 stages ask for event part info by area. Other stages ask by event id only when
		// they belong to a known world event, and otherwise add no event part request.
		if (worldStageMasterData != null)
		{
			if (worldStageMasterData.Type == 6)
			{
				request.AddRequestParam("areaId", worldStageMasterData.WorldAreaID);
				request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_PART_INFO, false);
			}
			else
			{
				WorldEventInfo worldEventInfo = masterDataManager.Instance.getWorldEventInfo(param.m_nWorldDungeonIdForResult, false);
				if (worldEventInfo != null)
				{
					request.AddRequestParam("eventId", worldEventInfo.WorldEventId);
					request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_PART_INFO, false);
				}
			}
		}
		// The campaign list is registered for every result, whatever the branches above chose.
		request.SetRequestId(APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST, false);
	}

	/// <summary>
	/// A retire is sent as clear value 3 under WORLD_END_DUNGEON with only basic user info.
	/// updateOnline_DUNGEON_RESULT_RETIRE then reads the refunded stamina.
	/// </summary>
	public static void setRequestOnline_DUNGEON_RESULT_RETIRE(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("clear", 3);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_END_DUNGEON, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	/// <summary>
	/// Registers schedule info and schedule push info with no parameters. Their responses go to
	/// updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_INFO and
	/// updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO.
	/// </summary>
	public static void setRequestOnline_WORLD_GET_SUCHEDULE_EVENT_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_INFO, false);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO, false);
	}

	/// <summary>
	/// The hint request's stageId comes from m_nWorldDeckNoForHint, so callers must put the stage
	/// id in that field.
	/// </summary>
	public static void setRequestOnline_GET_WORLD_STAGE_HINT(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("stageId", param.m_nWorldDeckNoForHint);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_STAGE_HINT, false);
	}

	/// <summary>
	/// prizeId, prizeType and stageId are sent; updateOnline_WORLD_DROP_ITEM_PRIZE_INFO reads the
	/// same three names back from the response.
	/// </summary>
	public static void setRequestOnline_WORLD_DROP_ITEM_PRIZE_INFO(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("prizeId", param.m_prizeId);
		request.AddRequestParam("prizeType", param.m_prizeCategory);
		request.AddRequestParam("stageId", param.m_stageId);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_DROP_ITEM_PRIZE_INFO, false);
	}

	public static void setRequestOnline_WORLD_ACTIVITY_LOG(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("category", param.m_nActivityLogCategory);
		request.AddRequestParam("type", param.m_nActivityLogType);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_ACTIVITY_LOG, false);
	}

	public static void setRequestOnline_WORLD_SOLO_TOWER_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_SOLO_TOWER_INFO, false);
	}

	/// <summary>
	/// Sends the purchase by shop exchange id, then refreshes party, info and item.
	/// COMMON_GET_USER_PARTY is registered once more, with true as the second argument, after the
	/// common builder has run.
	/// </summary>
	public static void setRequestOnline_WORLD_SECRET_SHOP_PURCHASE(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("shopExchangeId", param.m_nItemId);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_SECRET_SHOP_PURCHASE, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.ITEM);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true);
	}

	/// <summary>
	/// Unlocks a solo event by id, then asks for basic info and the full event info, so
	/// updateOnline_COMMON_WORLD_GET_EVENT_INFO can refresh the event lists in the same batch.
	/// </summary>
	public static void setRequestOnline_WORLD_UNLOCK_SOLO_EVENT(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("worldSingleEventId", param.m_nWorldEventId);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_UNLOCK_SOLO_EVENT, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
	}

	public static void setRequestOnline_UNDERGROUND_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
	}

	public static void updateOnline_UNDERGROUND_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO);
		if (activityResponse == null)
		{
			return;
		}
	}

	/// <summary>
	/// Builds a gate unlock. A positive monsterId is sent as a one-element monsterIds array with
	/// MONSTER_ASSETBUNDLE, which the EVENT branch of updateOnline_WORLD_UNLOCK_GATE processes.
	/// Missing keys fall back to -1 for areaId, subId and useAssetNum and to 2 for
	/// useAssetCategoryId. worldStageId is sent only when its key exists. A null dictionary sends
	/// the ids alone.
	/// </summary>
	public static void setRequestOnline_WORLD_UNLOCK_GATE(APIRequest request, APIAccessParameter param)
	{
		if (param.m_parameterDictionary != null)
		{
			int data = UIUtil.GetData<int>(param.m_parameterDictionary, "monsterId", 0);
			if (data > 0)
			{
				int[] array = new int[1];
				array[0] = data;
				request.AddRequestParam("monsterIds", array);
				request.SetRequestId(APIRequest.REQUEST_ID.MONSTER_ASSETBUNDLE, false);
			}
			request.AddRequestParam("areaId", UIUtil.GetData<int>(param.m_parameterDictionary, "areaId", -1));
			if (param.m_parameterDictionary.ContainsKey("worldStageId"))
			{
				request.AddRequestParam("worldStageId", UIUtil.GetData<int>(param.m_parameterDictionary, "worldStageId", -1));
			}
			request.AddRequestParam("subId", UIUtil.GetData<int>(param.m_parameterDictionary, "subId", -1));
			request.AddRequestParam("useAssetCategoryId", UIUtil.GetData<int>(param.m_parameterDictionary, "useAssetCategoryId", 2));
			request.AddRequestParam("useAssetNum", UIUtil.GetData<int>(param.m_parameterDictionary, "useAssetNum", -1));
		}
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_UNLOCK_GATE, false);
		request.SetRequestId(APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.BUNDLE);
	}

	/// <summary>
	/// Daily event info is fetched together with the schedule and schedule-push info, each handled
	/// by its own updateOnline_ method.
	/// </summary>
	public static void setRequestOnline_WORLD_GET_DAILY_EVENT_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GET_DAILY_EVENT_INFO, false);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_INFO, false);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO, false);
	}

	/// <summary>
	/// Registers the filling request with basic user info; updateOnline_DUNGEON_FILLING stores the
	/// recover value it returns.
	/// </summary>
	public static void setRequestOnline_DUNGEON_FILLING(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_FILLING, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	/// <summary>
	/// Registers the continue request with basic user info. updateOnline_DUNGEON_CONTINUE applies
	/// nothing, so only the info refresh changes client state.
	/// </summary>
	public static void setRequestOnline_DUNGEON_CONTINUE(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_CONTINUE_DUNGEON, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
	}

	/// <summary>
	/// Story info is keyed by the dungeon being started, m_nWorldDungeonIdForStart; the start
	/// builder calls it so the story arrives in the same batch.
	/// </summary>
	public static void setRequestOnline_WORLD_STORY_INFO(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("stageId", param.m_nWorldDungeonIdForStart);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_STORY_INFO, false);
	}

	public static void setRequestOnline_WORLD_RESUME_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_RESUME_INFO, false);
	}

	/// <summary>
	/// Asks for the gacha merchant of m_nWorldDungeonId;
	/// updateOnline_GET_WORLD_REQUEST_SECRET_GACHA_MERCHANT applies it.
	/// </summary>
	public static void setRequestOnline_WORLD_GET_GACHA_MERCHANT_INFO(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("stageId", param.m_nWorldDungeonId);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_GACHA_MERCHANT, false);
	}

	/// <summary>
	/// A worldId of 0 or below falls back to worldQuestData.GetCurrentWorld, and a stageId of 0 or
	/// below leaves stageId out to ask for the whole world. Example: (request, -1, 120) sends the
	/// current world with stageId 120, while (request, 2, -1) sends world 2 alone.
	/// </summary>
	public static void setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(APIRequest request, int worldId = -1, int stageId = -1)
	{
		if (worldId > 0)
		{
			request.AddRequestParam("worldId", worldId);
		}
		else
		{
			worldId = masterDataManager.Instance.worldQuestData.GetCurrentWorld();
			request.AddRequestParam("worldId", worldId);
		}
		if (stageId > 0)
		{
			request.AddRequestParam("stageId", stageId);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_DUNGEON_INFO, false);
	}

	/// <summary>
	/// Builds the tower-map entry batch for world 2: dungeon info, map action info, login, mission
	/// list, information list, gacha list, event list, campaign list, an optional guild recruit and
	/// a compact profile. updateOnline_WORLD_GET_TOWER_MAP_INFO applies the parts it handles.
	/// </summary>
	public static void setRequestOnline_WORLD_GET_TOWER_MAP_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetUseDownloadBarAtCount(0);
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, 2, -1);
		// A null param or dictionary is replaced with new objects. worldId 2 is added only when
		// the caller gave none, so the map action builder sends world 2 by default. A caller's
		// existing dictionary is changed in place.
		if (param == null)
		{
			param = new APIAccessParameter();
		}
		if (param.m_parameterDictionary == null)
		{
			param.m_parameterDictionary = new Dictionary<string, object>();
		}
		if (!param.m_parameterDictionary.ContainsKey("worldId"))
		{
			param.m_parameterDictionary.Add("worldId", 2);
		}
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(request, param);
		APIAccessParameter param2 = new APIAccessParameter();
		// Login uses a new empty parameter object, not the caller's.
		APIAccessForSystem.setRequestOnline_LOGIN(request, param2);
		// globalAnnounceFlg is added after the login builder and before MISSION_LIST is
		// registered.
		request.AddRequestParam("globalAnnounceFlg", 1);
		request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST, false);
		request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_LIST, false);
		APIAccessForGacha.setRequestOnline_GET_LIST(request, param);
		request.SetRequestId(APIRequest.REQUEST_ID.GET_EVENT_LIST, false);
		request.SetRequestId(APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST, false);
		// Guild recruitment is added only when needGuild is true in the dictionary, and it gets
		// its own parameter object carrying addCReq.
		if (param != null && UIUtil.GetData<bool>(param.m_parameterDictionary, "needGuild", false))
		{
			APIAccessParameter param3 = new APIAccessParameter
			{
				m_parameterDictionary = new Dictionary<string, object>
				{
					{
						"addCReq",
						true
					}
				}
			};
			APIAccessForGuild.setRequestOnline_GUILD_USER_RECRUIT(request, param3);
		}
		// The profile request gets its own parameter object with compactFlg set to 1, apart from
		// the caller's dictionary.
		APIAccessParameter param4 = new APIAccessParameter
		{
			m_parameterDictionary = new Dictionary<string, object>
			{
				{
					"compactFlg",
					1
				}
			}
		};
		APIAccessForSystem.setRequestOnline_GET_USER_PROFILE_INFO(request, param4);
	}

	/// <summary>
	/// Multi-guest stamina payment uses the same override rule (-1 or below omits it) and
	/// campaign-list rule (only when non-empty) as the start request.
	/// </summary>
	public static void setRequestOnline_DUNGEON_GUEST_FILL_LIFE(APIRequest request, APIAccessParameter param)
	{
		if (param.m_nWorldOverrideNeedLife > -1)
		{
			request.AddRequestParam("overwriteStamina", param.m_nWorldOverrideNeedLife);
		}
		List<int> list = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "useCampaignList", null);
		if (list != null && list.Count > 0)
		{
			request.AddRequestParam("useCampaignList", list.ToArray());
		}
		request.SetRequestId(APIRequest.REQUEST_ID.MULTI_GEUST_PAY_LIFE, false);
	}

	/// <summary>
	/// Chooses which map manager's pending changes to attach from worldId in the dictionary, which
	/// is 1 when param, its dictionary or the key is absent. World 1 reads WorldMapDataManager,
	/// world 3 reads AstralMapDataManager, and other values read neither. The save id is registered
	/// only when path or action data changed, so an unchanged map adds nothing.
	/// </summary>
	public static void setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(APIRequest request, APIAccessParameter param)
	{
		int num = 1;
		if (param != null && param.m_parameterDictionary != null)
		{
			num = UIUtil.GetData<int>(param.m_parameterDictionary, "worldId", 1);
		}
		switch (num)
		{
		case 1:
		{
			bool flag = false;
			if (WorldMapDataManager.Instance.HasUpdatedPathData())
			{
				request.AddRequestParam<int, int>("MapData", WorldMapDataManager.Instance.SavePathData);
				flag = true;
			}
			if (WorldMapDataManager.Instance.HasUpdatedActionData())
			{
				request.AddRequestParam<int, string, int>("ActionData", WorldMapDataManager.Instance.SaveActionData);
				flag = true;
			}
			if (flag)
			{
				request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE, false);
			}
			break;
		}
		case 3:
		{
			bool flag2 = false;
			if (AstralMapDataManager.Instance.HasUpdatedPathData())
			{
				request.AddRequestParam<int, int>("MapData", AstralMapDataManager.Instance.SavePathData);
				flag2 = true;
			}
			if (AstralMapDataManager.Instance.HasUpdatedActionData())
			{
				request.AddRequestParam<int, string, int>("ActionData", AstralMapDataManager.Instance.ActionData);
				flag2 = true;
			}
			if (flag2)
			{
				// In the world-3 branch worldId is present, since a missing key would have given
				// 1; areaId is optional. Both values are cast straight to int, so they must be
				// stored as boxed ints.
				if (param != null && param.m_parameterDictionary != null && param.m_parameterDictionary.ContainsKey("areaId"))
				{
					request.AddRequestParam("worldId", (int)param.m_parameterDictionary["worldId"]);
					request.AddRequestParam("worldAreaId", (int)param.m_parameterDictionary["areaId"]);
				}
				request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE, false);
			}
			break;
		}
		}
		// Tower path data is checked after the world switch for every worldId and, when changed,
		// goes out under TOWER_MAP_ACTION_RESULT.
		bool flag3 = false;
		if (TowerMapDataManager.Instance.HasUpdatedPathData())
		{
			request.AddRequestParam<int, int>("MapData", TowerMapDataManager.Instance.SavePathData);
			flag3 = true;
		}
		if (flag3)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.TOWER_MAP_ACTION_RESULT, false);
		}
	}

	/// <summary>
	/// ExData must hold a List&lt;Dictionary&lt;string, long&gt;&gt;, or the cast throws. With
	/// reservationType present it is sent and the schedule-info refresh is skipped; without it
	/// schedule info is fetched as well. Push info is fetched either way, and its handler reads
	/// reservationType back, where 2 selects the championship branch.
	/// </summary>
	public static void setRequestOnline_WORLD_EVENT_SCHEDULE_PUSH_RESERVATION(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam<string, long>("awsPushReservationList", (List<Dictionary<string, long>>)param.m_parameterDictionary["ExData"]);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION, false);
		if (param.m_parameterDictionary.ContainsKey("reservationType"))
		{
			request.AddRequestParam("reservationType", UIUtil.GetData<int>(param.m_parameterDictionary, "reservationType", 1));
		}
		else
		{
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_INFO, false);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO, false);
	}

	/// <summary>
	/// Event, layer and stage ids are sent only when m_stageId is positive.
	/// updateOnline_WORLD_UNDERGROUND_STAGE_INFO reads eventId and layerId back and uses 0 when
	/// they were not sent.
	/// </summary>
	public static void setRequestOnline_WORLD_UNDERGROUND_STAGE_INFO(APIRequest request, APIAccessParameter param)
	{
		if (param.m_stageId > 0)
		{
			request.AddRequestParam("eventId", param.m_nWorldEventId);
			request.AddRequestParam("layerId", param.m_layerId);
			request.AddRequestParam("stageId", param.m_stageId);
		}
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_UNDERGROUND_STAGE_INFO, false);
	}

	/// <summary>
	/// With a non-null dictionary a stageIdList must be present, since it is converted to an array
	/// directly. A null dictionary sends the request without stageIds.
	/// </summary>
	public static void setRequestOnline_WORLD_STAGE_INFO(APIRequest request, APIAccessParameter param)
	{
		if (param.m_parameterDictionary != null)
		{
			List<int> data = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "stageIdList", null);
			request.AddRequestParam("stageIds", data.ToArray());
		}
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_STAGE_INFO, false);
	}

	/// <summary>
	/// Applies the start response. It stores the raw JSON through LocalQuestMgr, the same call
	/// updateOnline_WORLD_RESUME_INFO uses, and builds the dungeonStartData the result builder
	/// later reads. It then commits the party number saved by the start builder, merges asset
	/// bundles and applies the story and completion parts of the same batch.
	/// </summary>
	public static void updateOnline_DUNGEON_START(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_START_DUNGEON);
		LocalQuestMgr.Save_WORLD_START_DUNGEON(activityResponse);
		response_WORLD_START_DUNGEON response_WORLD_START_DUNGEON = new response_WORLD_START_DUNGEON(activityResponse);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.dungeonStartData = response_WORLD_START_DUNGEON.CreateDungeonStartData();
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		UserMonster userMonster = masterDataManager.Instance.userMonster;
		userMonster.monsterPartyDefaultNo = userTemporary.m_nMonsterPartyDefaultNo;
		Dictionary<string, AssetBundleVersionInfo> dictionary = response_WORLD_START_DUNGEON.CreateAssetBundleVersionInfoDict();
		// Merge rule used across this class: when userTemporary already holds entries, only new
		// names are added and existing versions are kept; when its dictionary is null or empty it
		// is replaced outright. Example: holding {a} and receiving {a', b} gives {a, b}.
		if (userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0)
		{
			foreach (string current in dictionary.Keys)
			{
				if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(current))
				{
					userTemporary.m_oDictAssetBundleInfo.Add(current, dictionary[current]);
				}
			}
		}
		else
		{
			userTemporary.m_oDictAssetBundleInfo = dictionary;
		}
		APIAccessForWorld.updateOnline_WORLD_STORY_INFO(result);
		APIAccessForSystem.updateOnline_GET_USER_COMPLETION_MONSTER(result);
	}

	/// <summary>
	/// Handles the result batch. num is 1 for a single-play response and 2 for a multi response; if
	/// neither id answered, nothing is applied.
	/// </summary>
	public static void updateOnline_DUNGEON_RESULT(APIRequestResult result)
	{
		int num = 1;
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_END_DUNGEON);
		JSONObject jSONObject2;
		if (activityResponse == null)
		{
			activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_DUNGEON_RESULT);
			num = 2;
			if (activityResponse == null)
			{
				return;
			}
			// The echoed request is taken from the same id that answered, so clear and stageId
			// below match what was sent for that mode.
			jSONObject2 = result.GetActivityRequest(APIRequest.REQUEST_ID.MULTI_DUNGEON_RESULT);
		}
		else
		{
			jSONObject2 = result.GetActivityRequest(APIRequest.REQUEST_ID.WORLD_END_DUNGEON);
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		// Dungeon result, event ranking score, guild raid score and collabo score are all parsed
		// from the same response and replace the previous values.
		worldQuestData.dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON(activityResponse);
		worldQuestData.eventRankingScore = EventRankingScore.response_WORLD_END_DUNGEON(activityResponse);
		worldQuestData.guildScoreData = GuildRaidBattleResultData.CreateInstance(activityResponse);
		worldQuestData.CollaboSpScore = CollaboSpResultData.CreateInstance(activityResponse);
		// Bit 1 of nextActionBf turns on the exp quest tutorial: 5 (binary 101) sets it, 4 (binary
		// 100) does not.
		if ((worldQuestData.dungeonResultData.nextActionBf & 1) > 0)
		{
			TutorialManager.isDispExpQuestTuto = true;
		}
		APIAgent.Instance.DownloadAssetBundleList(activityResponse);
		masterDataManager.Instance.worldQuestData.FixForAreaClearScreen();
		// The QuestResult analytics value joins the selected dungeon id and num, so dungeon 1203
		// played single gives "1203_1".
		AnalyzeQueue.GetInstance().Write("QuestResult", GameManager.instance.SelectDungeonId + "_" + num);
		APIAccessForWorld.updateOnline_GET_WORLD_REQUEST_SECRET_MERCHANT(result);
		APIAccessForWorld.updateOnline_GET_WORLD_REQUEST_SECRET_GACHA_MERCHANT(result);
		APIAccessForWorld.updateOnline_GET_WORLD_REQUEST_SECRET_CRYSTAL_MERCHANT(result);
		APIAccessForRanking.updateOnline_GET_EVENT_RANKING(result);
		// A stage clear is reported to the achievement manager only when achievements are in use
		// and the sent clear value was 1. Retire (3) and other values report nothing.
		if (jSONObject2 != null && masterDataManager.Instance.useAchievementFlg)
		{
			int clearResult = jSONObject2.GetInt("clear", 0);
			if (clearResult == 1)
			{
				int stageId = jSONObject2.GetInt("stageId", 0);
				AchievementManager.Instance.StageClear(stageId);
			}
		}
		APIAccessForSystem.updateOnline_GET_USER_COMPLETION_MONSTER(result);
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_EVENT_PART_INFO(result);
		APIAccessForSystem.updateOnline_GET_CAMPAIGN_LIST(result);
	}

	/// <summary>
	/// Reads the retire response under either id and keeps only refundStamina, placing it in
	/// QuestManager.StaminaRefundNum.
	/// </summary>
	public static void updateOnline_DUNGEON_RESULT_RETIRE(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_END_DUNGEON);
		if (activityResponse == null)
		{
			activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_DUNGEON_RESULT);
			if (activityResponse == null)
			{
				return;
			}
		}
		DungeonResultData dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON(activityResponse);
		QuestManager.Instance.StaminaRefundNum = dungeonResultData.refundStamina;
	}

	/// <summary>
	/// A status of 0 leaves the stored merchant unchanged. The gacha and crystal handlers below
	/// clear their stored info before parsing, so they end with nothing when the response is absent
	/// or closed.
	/// </summary>
	public static void updateOnline_GET_WORLD_REQUEST_SECRET_MERCHANT(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_MERCHANT);
		if (activityResponse == null)
		{
			return;
		}
		SecretMerchantInfo secretMerchantInfo = new SecretMerchantInfo(activityResponse);
		if (secretMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretMerchantInfo = secretMerchantInfo;
		}
	}

	public static void updateOnline_GET_WORLD_REQUEST_SECRET_GACHA_MERCHANT(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_GACHA_MERCHANT);
		// Cleared before the null check, so a missing response or a status of 0 leaves
		// secretGachaMerchantInfo null.
		masterDataManager.Instance.secretGachaMerchantInfo = null;
		if (activityResponse == null)
		{
			return;
		}
		SecretGachaMerchantInfo secretGachaMerchantInfo = new SecretGachaMerchantInfo(activityResponse);
		if (secretGachaMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretGachaMerchantInfo = secretGachaMerchantInfo;
			UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
			if (userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0)
			{
				// The gacha merchant's asset bundles are merged into userTemporary with the same
				// keep-existing rule as the other handlers.
				Dictionary<string, AssetBundleVersionInfo> dictionary = secretGachaMerchantInfo.CreateAssetBundleVersionInfoDict();
				foreach (string current in dictionary.Keys)
				{
					if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(current))
					{
						userTemporary.m_oDictAssetBundleInfo.Add(current, dictionary[current]);
					}
				}
			}
			else
			{
				userTemporary.m_oDictAssetBundleInfo = secretGachaMerchantInfo.CreateAssetBundleVersionInfoDict();
			}
		}
	}

	/// <summary>
	/// Tower map handler: the map action response goes to WorldMapManager with worldId defaulting
	/// to 2 and no area (-1), followed by the login, information, profile and campaign parts. A
	/// present event list replaces userEtcData.eventList and updates the banner-change flag.
	/// </summary>
	public static void updateOnline_WORLD_GET_TOWER_MAP_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO);
		if (activityResponse != null)
		{
			WorldMapManager.LoadMapResponse(activityResponse.GetInt("worldId", 2), activityResponse, -1);
		}
		APIAccessForSystem.updateOnline_LOGIN(result);
		APIAccessForSystem.updateOnline_GET_INFORMATION_LIST(result);
		APIAccessForSystem.updateOnline_GET_USER_PROFILE_INFO(result);
		APIAccessForSystem.updateOnline_GET_CAMPAIGN_LIST(result);
		JSONObject activityResponse2 = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_EVENT_LIST);
		if (activityResponse2 != null)
		{
			response_GET_EVENT_LIST response_GET_EVENT_LIST = new response_GET_EVENT_LIST(activityResponse2);
			UserEtcData userEtcData = masterDataManager.Instance.userEtcData;
			userEtcData.eventList = response_GET_EVENT_LIST.GetEventList();
			response_GET_EVENT_LIST.SetBnrChangeFlg();
		}
	}

	public static void updateOnline_GET_WORLD_REQUEST_SECRET_CRYSTAL_MERCHANT(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_REQUEST_FOR_SECRET_CRYSTAL_MERCHANT);
		// Crystal merchant info is cleared first, so only an answered, open merchant remains
		// stored afterwards.
		masterDataManager.Instance.clearSecretCrystalInfo();
		if (activityResponse == null)
		{
			return;
		}
		SecretCrystalMerchantInfo secretCrystalMerchantInfo = new SecretCrystalMerchantInfo(activityResponse);
		if (secretCrystalMerchantInfo.MerchantShopStatus != 0)
		{
			masterDataManager.Instance.secretCrystalMerchantInfo = secretCrystalMerchantInfo;
		}
	}

	/// <summary>
	/// Stage hint handler: clears the stored hint data, sets the advice, then fills party lists
	/// from deckList. Nothing changes when the response is missing.
	/// </summary>
	public static void updateOnline_GET_WORLD_STAGE_HINT(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_STAGE_HINT);
		if (activityResponse == null)
		{
			return;
		}
		AdventHintData adventhintdata = masterDataManager.Instance.adventhintdata;
		masterDataManager.Instance.adventhintdata.hintDataClear();
		JSONObject jSONObject = activityResponse.GetJSONObject("advice");
		masterDataManager.Instance.adventhintdata.AdventhintSetAdvice(jSONObject);
		JSONObject jSONObject2 = activityResponse.GetJSONObject("deckList");
		if (jSONObject2 != null && !jSONObject2.IsEmpty)
		{

			// Numeric keys become HintGroup values, so key "2" fills the list for (HintGroup)2.
			// Non-numeric keys such as single and multi fail the parse and log a warning, and are
			// then handled by name below.
			foreach (string current in jSONObject2.keys)
			{
				JSONObject jSONObject3 = jSONObject2[current];
				int num = -1;
				if (int.TryParse(current, out num))
				{
					if (jSONObject3 != null && !jSONObject3.IsEmpty)
					{

						foreach (JSONObject current2 in jSONObject3.list)
						{
							adventhintdata.GetPartyList((AdventHintData.HintGroup)num).Add(adventhintdata.setMonsterData(current2));
						}
					}
				}
				else
				{
					Debug.LogWarning("Failed int parse for key: " + current);
				}
			}
			JSONObject jSONObject4 = jSONObject2.GetJSONObject("single");
			if (jSONObject4 != null)
			{
				for (int i = 0; i < jSONObject4.Count; i++)
				{
					adventhintdata.singlePartyList.Add(adventhintdata.setMonsterData(jSONObject4[i]));
				}
			}
			JSONObject jSONObject5 = jSONObject2.GetJSONObject("multi");
			if (jSONObject5 != null)
			{
				for (int j = 0; j < jSONObject5.Count; j++)
				{
					adventhintdata.multiPartyList.Add(adventhintdata.setMonsterData(jSONObject5[j]));
				}
			}
		}
	}

	/// <summary>
	/// Activity log handler. With messageText and a new worldActivityMessageId, both id and text
	/// are stored. The same id shows tipsText, or empty text when tipsText is absent. messageText
	/// without an id leaves the message unchanged, and no messageText clears it.
	/// </summary>
	public static void updateOnline_WORLD_ACTIVITY_LOG(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_ACTIVITY_LOG);
		if (activityResponse == null)
		{
			return;
		}
		if (activityResponse.HasField("messageText"))
		{
			if (activityResponse.HasField("worldActivityMessageId"))
			{
				int messageId = activityResponse.GetInt("worldActivityMessageId", 0);
				if (masterDataManager.Instance.worldQuestData.activityLogMessageId != messageId)
				{
					masterDataManager.Instance.worldQuestData.activityLogMessageId = messageId;
					masterDataManager.Instance.worldQuestData.activityLogMessage = activityResponse.GetString("messageText", string.Empty);
				}
				else if (activityResponse.HasField("tipsText"))
				{
					masterDataManager.Instance.worldQuestData.activityLogMessage = activityResponse.GetString("tipsText", string.Empty);
				}
				else
				{
					masterDataManager.Instance.worldQuestData.activityLogMessage = string.Empty;
				}
			}
		}
		else
		{
			masterDataManager.Instance.worldQuestData.activityLogMessage = string.Empty;
		}
	}

	/// <summary>
	/// Merges scoreEventDetail into the stored solo tower list by worldScoreEventId: every matching
	/// entry is updated, and an entry with no match is appended. When soloTowerInfoList is null the
	/// response is ignored.
	/// </summary>
	public static void updateOnline_WORLD_SOLO_TOWER_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_SOLO_TOWER_INFO);
		if (activityResponse == null)
		{
			return;
		}
		JSONObject jSONObject = activityResponse.GetJSONObject("scoreEventDetail");
		if (masterDataManager.Instance.worldQuestData.soloTowerInfoList != null)
		{
			List<SoloTowerInfo> soloTowerInfoList = masterDataManager.Instance.worldQuestData.soloTowerInfoList;
			for (int i = 0; i < jSONObject.Count; i++)
			{
				bool flag = false;
				for (int j = 0; j < soloTowerInfoList.Count; j++)
				{
					if (soloTowerInfoList[j].worldScoreEventId == jSONObject[i].GetInt("worldScoreEventId", 0))
					{
						soloTowerInfoList[j].UpdateData(jSONObject[i]);
						flag = true;
					}
				}
				if (!flag)
				{
					SoloTowerInfo item = new SoloTowerInfo(jSONObject[i]);
					soloTowerInfoList.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// Passes the prize fields to QuestManager.setPrizeInfo; missing numbers become 0 and a missing
	/// message becomes empty text.
	/// </summary>
	public static void updateOnline_WORLD_DROP_ITEM_PRIZE_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_DROP_ITEM_PRIZE_INFO);
		if (activityResponse == null)
		{
			return;
		}
		string message = activityResponse.GetString("message", string.Empty);
		int prizeType = activityResponse.GetInt("prizeType", 0);
		int prizeId = activityResponse.GetInt("prizeId", 0);
		int stageId = activityResponse.GetInt("stageId", 0);
		int[] intArray = activityResponse.GetIntArray("monsterList");
		QuestManager.Instance.setPrizeInfo(prizeId, prizeType, stageId, message, intArray);
	}

	/// <summary>
	/// Stores the recover value, which the start builder resets to 0 before each run.
	/// </summary>
	public static void updateOnline_DUNGEON_FILLING(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_FILLING);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.recover = activityResponse.GetInt("recover", 0);
	}

	public static void updateOnline_DUNGEON_CONTINUE(APIRequestResult result)
	{
	}

	/// <summary>
	/// Dungeon info handler for one world, worldId defaulting to 1. It stores per-stage requirement
	/// lists, the seasonal item table and the user stage data with its status arrays for that
	/// world.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_GET_DUNGEON_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_DUNGEON_INFO);
		if (activityResponse == null)
		{
			return;
		}
		int worldId = activityResponse.GetInt("worldId", 1);
		JSONObject jSONObject = activityResponse.GetJSONObject("stageList");
		if (jSONObject != null && jSONObject.Count > 0)
		{
			Dictionary<int, List<WorldStageRequirementItem>> dictionary = new Dictionary<int, List<WorldStageRequirementItem>>();
			using (List<string>.Enumerator enumerator = jSONObject.keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					int num = 0;
					// Only numeric stage keys whose object has requirementList enter the
					// dictionary; non-numeric keys log an error. SetWorldStageReItemList is called
					// only when stageList is non-empty.
					if (int.TryParse(current, out num))
					{
						JSONObject jSONObject2 = jSONObject.GetJSONObject(current);
						if (jSONObject2 != null && jSONObject2.HasField("requirementList"))
						{
							List<WorldStageRequirementItem> value = WorldStageRequirementItem.ConvertJSONtoReItemList(jSONObject2);
							dictionary.Add(num, value);
						}
					}
					else
					{
						Debug.LogError("Error parsing stage drop data for stage id : " + current);
					}
				}
			}
			masterDataManager.Instance.worldQuestData.SetWorldStageReItemList(worldId, dictionary);
		}
		JSONObject jSONObject3 = activityResponse.GetJSONObject("seasonalList");
		if (jSONObject3 != null && !jSONObject3.IsEmpty)
		{
			// SeasonalItemDic is cleared only when a non-empty seasonalList arrives, so an absent
			// list keeps the old entries. On a non-numeric key int.TryParse sets key to 0 despite
			// the -1 initialiser, so such an entry is stored under 0.
			Dictionary<int, int[][]> seasonalItemDic = masterDataManager.Instance.worldQuestData.SeasonalItemDic;
			seasonalItemDic.Clear();
			using (List<string>.Enumerator enumerator2 = jSONObject3.keys.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					string current2 = enumerator2.Current;
					int key = -1;
					int.TryParse(current2, out key);
					seasonalItemDic[key] = jSONObject3.GetIntArray2D(current2);
				}
			}
		}
		// User stage data and status arrays are inserted for the same worldId the response named.
		response_WORLD_GET_DUNGEON_INFO response_WORLD_GET_DUNGEON_INFO = new response_WORLD_GET_DUNGEON_INFO(activityResponse);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		Dictionary<int, UserStageData> stageData = response_WORLD_GET_DUNGEON_INFO.CreateUserDungeonDataDictionary();
		Dictionary<int, int[]> stageStatesData = response_WORLD_GET_DUNGEON_INFO.CreateUserDungeonStatusDataDictionary();
		worldQuestData.InsertUserStageData(worldId, stageData, stageStatesData);
	}

	/// <summary>
	/// Sets story info and its flag, then merges bundles. The return inside the using block ends
	/// the method after a merge, so the final assignment runs only when userTemporary held no
	/// entries.
	/// </summary>
	public static void updateOnline_WORLD_STORY_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_STORY_INFO);
		response_WORLD_STORY_INFO response_WORLD_STORY_INFO = new response_WORLD_STORY_INFO(activityResponse);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.worldStoryInfo = response_WORLD_STORY_INFO.GetWorldStoryInfo();
		worldQuestData.worldStoryFlg = response_WORLD_STORY_INFO.worldStoryFlg;
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		Dictionary<string, AssetBundleVersionInfo> dictionary = response_WORLD_STORY_INFO.GetAssetBundleVersionInfoDict();
		if (userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0)
		{
			using (Dictionary<string, AssetBundleVersionInfo>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(current))
					{
						userTemporary.m_oDictAssetBundleInfo.Add(current, dictionary[current]);
					}
				}
				return;
			}
		}
		userTemporary.m_oDictAssetBundleInfo = dictionary;
	}

	/// <summary>
	/// Saves a resume response through the same LocalQuestMgr call the start handler uses, and only
	/// when one arrived.
	/// </summary>
	public static void updateOnline_WORLD_RESUME_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_RESUME_INFO);
		if (activityResponse != null)
		{
			LocalQuestMgr.Save_WORLD_START_DUNGEON(activityResponse);
		}
	}

	/// <summary>
	/// Map action info handler. It works out which world and area the response belongs to before
	/// loading it.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_MAP_ACTION_INFO(APIRequestResult result)
	{
		JSONObject worldResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO);
		if (worldResponse == null)
		{
			return;
		}
		int num = 1;
		int num2 = -1;
		// The key is formatted with six-digit zero padding, giving "090501". When that entry is in
		// the request dictionary, its worldId and worldAreaId become the defaults, and a worldId
		// in the response overrides the request's.
		string key = string.Format("{0:D6}", 90501);
		if (result.m_oDictRequest.ContainsKey(key))
		{
			JSONObject jSONObject = result.m_oDictRequest[key];
			num = jSONObject.GetInt("worldId", 1);
			num2 = jSONObject.GetInt("worldAreaId", -1);
		}
		num = worldResponse.GetInt("worldId", num);
		// World 1 is handled by constructing response_WORLD_MAP_ACTION_INFO. Other worlds go to
		// WorldMapManager.LoadMapResponse with the area id, which is -1 when the request did not
		// name one.
		if (num == 1)
		{
			new response_WORLD_MAP_ACTION_INFO(worldResponse);
		}
		else
		{
			WorldMapManager.LoadMapResponse(num, worldResponse, num2);
		}
	}

	/// <summary>
	/// Save handler: worldId defaults to -1 and is asserted to be present. World 1 replaces
	/// mapActionInfo and mapDataInfo in worldQuestData; other worlds load through WorldMapManager
	/// with no area.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE);
		if (activityResponse == null)
		{
			return;
		}
		int num = 1;
		num = activityResponse.GetInt("worldId", -1);
		DebugEx.Assert(num >= 0, "worldIdが無い:" + activityResponse.ToString());
		if (num == 1)
		{
			response_WORLD_MAP_ACTION_INFO response_WORLD_MAP_ACTION_INFO = new response_WORLD_MAP_ACTION_INFO(activityResponse);
			WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
			worldQuestData.mapActionInfo = response_WORLD_MAP_ACTION_INFO.worldActionDataList;
			worldQuestData.mapDataInfo = response_WORLD_MAP_ACTION_INFO.worldMapDataList;
		}
		else
		{
			WorldMapManager.LoadMapResponse(num, activityResponse, -1);
		}
	}

	/// <summary>
	/// Replaces the single-event schedule wholesale, whereas the event info handler merges through
	/// UpdateWorldSingleEventInfo. It then sets the event, treasure, seed and tower schedules and
	/// the seed web-view flag. SetScheduleBaseTime runs last, after every schedule field is set.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_INFO);
		if (activityResponse == null)
		{
			return;
		}
		Dictionary<int, WorldSingleEventInfo> worldSingleEventInfo = APIAccessForWorld.GetWorldSingleEventInfo(activityResponse);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.worldSingleEventScheduleInfo = worldSingleEventInfo;
		response_WORLD_GET_SCHEDULE_INFO response_WORLD_GET_SCHEDULE_INFO = new response_WORLD_GET_SCHEDULE_INFO(activityResponse);
		worldQuestData.worldEventScheduleInfo = response_WORLD_GET_SCHEDULE_INFO.CreateWorldEventScheduleInfo();
		worldQuestData.treasureScheduleEventInfo = response_WORLD_GET_SCHEDULE_INFO.CreateWorldTreasureEventInfo();
		worldQuestData.worldSeedScheduleEventInfo = response_WORLD_GET_SCHEDULE_INFO.CreateWorldSeedEventInfo();
		worldQuestData.m_worldSeedScheduleHeader.WebviewFlg = response_WORLD_GET_SCHEDULE_INFO.m_soulgateWebViewFlg;
		worldQuestData.towerScheduleEventInfo = response_WORLD_GET_SCHEDULE_INFO.CreateWorldTowerEventInfo();
		worldQuestData.SetScheduleBaseTime();
	}

	/// <summary>
	/// The reservationType sent with this request decides where results go. With 2, a championship
	/// list is always stored, empty without registList, together with the PvP count. Otherwise the
	/// world count is stored and the world push list is replaced, or cleared when registList is
	/// absent. An absent request or key counts as 1.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO);
		if (activityResponse == null)
		{
			return;
		}
		JSONObject activityRequest = result.GetActivityRequest(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO);
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		JSONObject jSONObject = activityResponse.GetJSONObject("registList");
		if (activityRequest != null && activityRequest.GetInt("reservationType", 1) == 2)
		{
			List<EventScheulePushInfo> list = new List<EventScheulePushInfo>();
			if (jSONObject != null)
			{
				for (int i = 0; i < jSONObject.Count; i++)
				{
					list.Add(new EventScheulePushInfo(jSONObject[i]));
				}
			}
			Singleton<ChampionshipDataManager>.Instance.SetData<List<EventScheulePushInfo>>(APIAccessForChampionship.ManagementKey.SCHEDULE_PUSH_INFO, list);
			worldQuestData.EventScheulePushRegistPvPNum = activityResponse.GetInt("registCount", 0);
		}
		else
		{
			worldQuestData.EventScheulePushRegistNum = activityResponse.GetInt("registCount", 0);
			if (jSONObject != null)
			{
				List<EventScheulePushInfo> list2 = new List<EventScheulePushInfo>();
				for (int j = 0; j < jSONObject.Count; j++)
				{
					list2.Add(new EventScheulePushInfo(jSONObject[j]));
				}
				worldQuestData.worldEventSchedulePushInfo = list2;
			}
			else
			{
				worldQuestData.worldEventSchedulePushInfo.Clear();
			}
		}
	}

	/// <summary>
	/// Event info handler. It refreshes the single-event header and list, world, treasure, tower
	/// and seed events, bundles, descent and exp-stage info, divine palace and mini-gacha info,
	/// underground and collabo structures and guild events.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_GET_EVENT_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		JSONObject jSONObject = activityResponse.GetJSONObject("singleEventCommonInfo");
		// The header is replaced only when the object carries an assetbundle field; otherwise the
		// previous header is kept.
		if (jSONObject != null && !jSONObject.IsNull && jSONObject.HasField("assetbundle"))
		{
			WorldSingleEventInfoHeader worldSingleEventInfoHeader = new WorldSingleEventInfoHeader(jSONObject);
			worldQuestData.worldSingleEventInfoHeader = worldSingleEventInfoHeader;
		}
		Dictionary<int, WorldSingleEventInfo> worldSingleEventInfo = APIAccessForWorld.GetWorldSingleEventInfo(activityResponse);
		worldQuestData.UpdateWorldSingleEventInfo(worldSingleEventInfo);
		response_WORLD_GET_EVENT_INFO response_WORLD_GET_EVENT_INFO = new response_WORLD_GET_EVENT_INFO(activityResponse);
		worldQuestData.worldEventInfo = response_WORLD_GET_EVENT_INFO.CreateWorldEventInfo();
		worldQuestData.IsDescentEventOpened = response_WORLD_GET_EVENT_INFO.IsDescentEventOpened;
		// The encounter top info is read from the current treasure event before treasureEventInfo
		// is replaced, then attached to the new encounter event. Details from
		// updateOnline_WORLD_ENCOUNTER_INFO therefore survive a refresh; when no encounter event
		// existed before, null is attached.
		TreasureEventInfo treasureEventInfo = null;
		EncounterInfo encounterInfo = null;
		if (worldQuestData != null)
		{
			treasureEventInfo = worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
			if (treasureEventInfo != null)
			{
				encounterInfo = treasureEventInfo.GetTopInfo<EncounterInfo>();
			}
		}
		worldQuestData.treasureEventInfo = response_WORLD_GET_EVENT_INFO.CreateWorldTreasureEventInfo();
		treasureEventInfo = worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
		if (treasureEventInfo != null)
		{
			treasureEventInfo.SetTopInfo<EncounterInfo>(encounterInfo);
		}
		worldQuestData.towerEventInfo = response_WORLD_GET_EVENT_INFO.CreateWorldTowerEventInfo();
		worldQuestData.m_worldSeedInfoHeader.WebviewFlg = response_WORLD_GET_EVENT_INFO.m_soulgateWebViewFlg;
		worldQuestData.worldSeedEventInfo = response_WORLD_GET_EVENT_INFO.WorldSeedEventList;
		worldQuestData.borgRibbonFlg = response_WORLD_GET_EVENT_INFO.borgRibbonFlg;
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		// The event response's asset bundles are merged into userTemporary with the same
		// keep-existing rule.
		if (userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0)
		{
			Dictionary<string, AssetBundleVersionInfo> dictionary = response_WORLD_GET_EVENT_INFO.CreateAssetBundleVersionInfoDict();
			foreach (string current in dictionary.Keys)
			{
				if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(current))
				{
					userTemporary.m_oDictAssetBundleInfo.Add(current, dictionary[current]);
				}
			}
		}
		else
		{
			userTemporary.m_oDictAssetBundleInfo = response_WORLD_GET_EVENT_INFO.CreateAssetBundleVersionInfoDict();
		}
		worldQuestData.RemarkEventMonster();
		// A descentEventInfo object adds descent info and sets IsDescentEventOpened to true,
		// overriding the value taken from the parser above.
		JSONObject jSONObject2 = activityResponse.GetJSONObject("descentEventInfo");
		if (jSONObject2 != null && !jSONObject2.IsNull)
		{
			WorldDesentEventInfo descentInfo = new WorldDesentEventInfo(jSONObject2);
			worldQuestData.AddDesentEventInfo(descentInfo);
			worldQuestData.IsDescentEventOpened = true;
		}
		jSONObject2 = null;
		// expStageInfo, when present, is rebuilt into a new WorldEventInfo stored as
		// m_borgIslandInfo, with its difficulties and image asset details.
		jSONObject2 = activityResponse.GetJSONObject("expStageInfo");
		if (jSONObject2 != null && !jSONObject2.IsNull)
		{
			WorldEventInfo worldEventInfo = new WorldEventInfo();
			worldEventInfo.WorldStageId = jSONObject2.GetInt("stageId", -1);
			worldEventInfo.Message = jSONObject2.GetString("message", string.Empty);
			worldEventInfo.RemainingSecond = jSONObject2.GetInt("remainingSecond", 0);
			JSONObject jSONObject3 = jSONObject2.GetJSONObject("stageList");
			if (jSONObject3 != null && jSONObject3.IsProperArray("difficulty"))
			{
				for (int i = 0; i < jSONObject3.Count; i++)
				{
					WorldEventDifficultyInfo worldEventDifficultyInfo = new WorldEventDifficultyInfo();
					worldEventDifficultyInfo.WorldStageId = jSONObject3[i].GetInt("stageId", 0);
					// When the top-level stageId is missing or 0 or below, it is taken from the
					// difficulty entries and overwritten while it stays 0 or below, so it ends at
					// the first positive one. Example: top -1 with entries 0, 501, 502 gives 501.
					if (worldEventInfo.WorldStageId <= 0)
					{
						worldEventInfo.WorldStageId = worldEventDifficultyInfo.WorldStageId;
					}
					worldEventDifficultyInfo.Difficulty = jSONObject3[i].GetInt("difficulty", 0);
					worldEventDifficultyInfo.NeedStamina = jSONObject3[i].GetInt("needItemNum", 0);
					worldEventDifficultyInfo.Message = jSONObject3[i].GetString("message", string.Empty);
					worldEventInfo.AddDifficultyInfo(worldEventDifficultyInfo);
				}
			}
			JSONObject jSONObject4 = jSONObject2.GetJSONObject("assetbundle");
			if (jSONObject4 != null && !jSONObject4.IsNull)
			{
				worldEventInfo.FilePath = jSONObject4.GetString("assetbundlePath", string.Empty);
				worldEventInfo.ImageDownLoadUrl = jSONObject4.GetString("accessPath", string.Empty);
				// ImageSaveId joins the asset path and slot index with an underscore: path "x"
				// with slot 3 gives "x_3", and a missing slotIndex gives "x_0".
				worldEventInfo.ImageSaveId = worldEventInfo.FilePath + "_" + jSONObject4.GetInt("slotIndex", 0);
			}
			worldQuestData.m_borgIslandInfo = worldEventInfo;
		}
		// Divine palace info is given the whole response, not the sub-object that was checked.
		JSONObject jSONObject5 = activityResponse.GetJSONObject("divinePalaceEventInfo");
		if (jSONObject5 != null)
		{
			masterDataManager.Instance.userCompletionData.SetDivinePalaceInfo(activityResponse);
		}
		JSONObject jSONObject6 = activityResponse.GetJSONObject("miniGachaStageIdList");
		if (jSONObject6 != null)
		{
			masterDataManager.Instance.worldminigachaInfo = new WorldMinigachaInfo(activityResponse);
		}
		// Underground (ugInfo) and collabo (ugSpInfo) structures are built by the same generic
		// helper with different constructors; a missing or empty object clears the three
		// dictionaries.
		APIAccessForWorld.SetAdditionalWorldInfo<UndergroundGateInfo, UndergroundLayerInfo, UndergroundStageInfo>(activityResponse.GetJSONObject("ugInfo"), worldQuestData.UndergroundGateDic, worldQuestData.UndergroundLayerDic, worldQuestData.UndergroundStageDic, (JSONObject x) => new UndergroundGateInfo(x), (JSONObject x, int y) => new UndergroundLayerInfo(x, y), (JSONObject x, int y) => new UndergroundStageInfo(x, y));
		APIAccessForWorld.SetAdditionalWorldInfo<CollaboGateInfo, CollaboLayerInfo, CollaboStageInfo>(activityResponse.GetJSONObject("ugSpInfo"), worldQuestData.CollaboGateDic, worldQuestData.CollaboLayerDic, worldQuestData.CollaboStageDic, (JSONObject x) => new CollaboGateInfo(x), (JSONObject x, int y) => new CollaboLayerInfo(x, y), (JSONObject x, int y) => new CollaboStageInfo(x, y));
		APIAccessForWorld.SetGuildEvents(activityResponse.GetJSONObject("guildEvents"));
	}

	/// <summary>
	/// Event part handler: replaces only events whose key is already in worldEventInfo, so new
	/// event ids are ignored. The seed event list is replaced only when the response has a
	/// non-empty one.
	/// </summary>
	public static void updateOnline_COMMON_WORLD_GET_EVENT_PART_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_PART_INFO);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		response_WORLD_GET_EVENT_INFO response_WORLD_GET_EVENT_INFO = new response_WORLD_GET_EVENT_INFO(activityResponse);
		Dictionary<int, WorldEventInfo> dictionary = response_WORLD_GET_EVENT_INFO.CreateWorldEventInfo();
		if (dictionary != null)
		{
			using (Dictionary<int, WorldEventInfo>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, WorldEventInfo> current = enumerator.Current;
					if (worldQuestData.worldEventInfo != null && worldQuestData.worldEventInfo.ContainsKey(current.Key))
					{
						worldQuestData.worldEventInfo[current.Key] = current.Value;
					}
				}
			}
		}
		if (response_WORLD_GET_EVENT_INFO.WorldSeedEventList != null && response_WORLD_GET_EVENT_INFO.WorldSeedEventList.Count > 0)
		{
			worldQuestData.worldSeedEventInfo = response_WORLD_GET_EVENT_INFO.WorldSeedEventList;
		}
	}

	/// <summary>
	/// Always clears GuildEvents first, even for a missing object. Numeric keys are cast to
	/// EVENT_TYPE: GUILD_RAID is stored, GUILD_WAR goes to GuildWarManager without being stored,
	/// and other types and non-numeric keys are dropped.
	/// </summary>
	private static void SetGuildEvents(JSONObject guildEvents)
	{
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.GuildEvents.Clear();
		if (guildEvents == null || guildEvents.IsEmpty)
		{
			return;
		}
		using (List<string>.Enumerator enumerator = guildEvents.keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				int num;
				if (int.TryParse(current, out num))
				{
					JSONObject jSONObject = guildEvents[current];
					EventData.EVENT_TYPE event_TYPE = (EventData.EVENT_TYPE)num;
					if (event_TYPE != EventData.EVENT_TYPE.GUILD_RAID)
					{
						if (event_TYPE == EventData.EVENT_TYPE.GUILD_WAR)
						{
							GuildWarManager.SetupEventInfo(jSONObject);
						}
					}
					else
					{
						Debug.LogWarning("Building Raid: " + jSONObject.ToString());
						worldQuestData.GuildEvents[event_TYPE] = new GuildEventInfo(event_TYPE, jSONObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the raid info batch: user info, on-demand guild event bundle info, the raid info id
	/// and, unless a usable cached ranking exists, a guild event ranking request.
	/// </summary>
	public static void setRequestOnline_WORLD_GUILD_RAID_INFO(APIRequest request, APIAccessParameter param)
	{
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO | APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.BUNDLE);
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.GuildEvents);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_INFO, false);
		GuildEventInfo_Raid guildEventInfo_Raid = null;
		if (masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
		{
			guildEventInfo_Raid = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].GetTopInfo<GuildEventInfo_Raid>();
		}
		// The cached raid skips the ranking request only when an open raid exists, its daily data
		// is not valid, and a valid top-rank guild ranking is held for that raid's day. Every
		// other case nulls it, which adds the ranking request below.
		if (guildEventInfo_Raid != null)
		{
			RaidDailyInfo openRaid = guildEventInfo_Raid.OpenRaid;
			if (openRaid == null || (openRaid != null && guildEventInfo_Raid.DailyIsValid))
			{
				guildEventInfo_Raid = null;
			}
			else
			{
				RankingInfo guildRankinginfo = RankingManager.Instance.GetGuildRankinginfo(openRaid.Day, RankingManager.ViewType.TOPRANK);
				if (guildRankinginfo == null || (guildRankinginfo != null && !guildRankinginfo.IsValid()))
				{
					guildEventInfo_Raid = null;
				}
			}
		}
		if (guildEventInfo_Raid == null)
		{
			// Ranking request data is reset before setup and again after the ranking request is
			// built. A null param is replaced so the ranking data has somewhere to go.
			RankingManager.Instance.ResetRequestData();
			int[] array = new int[]
			{
				5
			};
			RankingManager.Instance.SetupRequestData(23, 23, array, 2, 10, 1, 5, 5, -1);
			if (param == null)
			{
				param = new APIAccessParameter();
			}
			param.m_RankingRequestData = RankingManager.Instance.RequestData;
			APIAccessForRanking.setRequestOnline_GET_GUILD_EVENT_RANKING(request, param);
			RankingManager.Instance.ResetRequestData();
		}
	}

	/// <summary>
	/// Applies the bundle and ranking parts first. The raid response becomes the top info only when
	/// SetGuildEvents stored a GUILD_RAID event; otherwise a log line is written.
	/// </summary>
	public static void updateOnline_WORLD_GUILD_RAID_INFO(APIRequestResult result)
	{
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);
		APIAccessForRanking.updateOnline_GET_GUILD_EVENT_RANKING(result);
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_INFO);
		if (activityResponse == null)
		{
			return;
		}
		if (masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
		{
			GuildEventInfo guildEventInfo = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
			GuildEventInfo_Raid info = new GuildEventInfo_Raid(activityResponse);
			guildEventInfo.SetTopInfo<GuildEventInfo_Raid>(info);
		}
		else
		{
			DebugEx.LogLime("no raid event exists");
		}
	}

	/// <summary>
	/// Sends the same WORLD_GUILD_RAID_INFO id with a day, -1 when absent; this needs a non-null
	/// parameter dictionary.
	/// </summary>
	public static void setRequestOnline_WORLD_GUILD_RAID_MINI_INFO(APIRequest request, APIAccessParameter param)
	{
		int data = UIUtil.GetData<int>(param.m_parameterDictionary, "day", -1);
		request.AddRequestParam("day", data);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_INFO, false);
	}

	/// <summary>
	/// Unlike the full raid handler, updates the daily info on the existing top info instead of
	/// replacing it, and does nothing without top info.
	/// </summary>
	public static void updateOnline_WORLD_GUILD_RAID_MINI_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_INFO);
		if (activityResponse == null)
		{
			return;
		}
		if (masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
		{
			GuildEventInfo guildEventInfo = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
			GuildEventInfo_Raid topInfo = guildEventInfo.GetTopInfo<GuildEventInfo_Raid>();
			if (topInfo != null)
			{
				topInfo.UpdateDailyInfo(activityResponse);
			}
		}
	}

	/// <summary>
	/// Registers encounter info with party, item and on-demand bundle info. The event ranking
	/// request is added only when an encounter treasure event exists, with ranking data reset
	/// before and after.
	/// </summary>
	public static void setRequestOnline_WORLD_ENCOUNTER_INFO(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_ENCOUNTER_INFO, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.PARTY | APIAccessForSystem.COMMON_REQS.ITEM);
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Encounter);
		RankingManager.Instance.ResetRequestData();
		int[] array = new int[]
		{
			1
		};
		TreasureEventInfo treasureEventByType = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
		if (treasureEventByType != null)
		{
			RankingManager.Instance.SetupRequestData(treasureEventByType.eventId, 22, array, 1, 10, 1, 5, 5, -1);
			if (param == null)
			{
				param = new APIAccessParameter();
			}
			param.m_RankingRequestData = RankingManager.Instance.RequestData;
			APIAccessForRanking.setRequestOnline_GET_EVENT_RANKING(request, param);
			RankingManager.Instance.ResetRequestData();
		}
	}

	/// <summary>
	/// After the bundle and ranking parts, a new EncounterInfo becomes the encounter event's top
	/// info and is given that event back through SetEventInfo.
	/// </summary>
	public static void updateOnline_WORLD_ENCOUNTER_INFO(APIRequestResult result)
	{
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);
		APIAccessForRanking.updateOnline_GET_EVENT_RANKING(result);
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_ENCOUNTER_INFO);
		if (activityResponse == null)
		{
			return;
		}
		TreasureEventInfo treasureEventByType = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
		if (treasureEventByType != null)
		{
			EncounterInfo encounterInfo = new EncounterInfo(activityResponse);
			treasureEventByType.SetTopInfo<EncounterInfo>(encounterInfo);
			encounterInfo.SetEventInfo(treasureEventByType);
		}
	}

	/// <summary>
	/// Sends chest, category, item and use count, each 0 when absent, then chains the full
	/// encounter info and a refresh of every common user section.
	/// </summary>
	public static void setRequestOnline_WORLD_ENCOUNTER_UNLOCK_CHEST(APIRequest request, APIAccessParameter param)
	{
		int data = UIUtil.GetData<int>(param.m_parameterDictionary, "chestId", 0);
		int data2 = UIUtil.GetData<int>(param.m_parameterDictionary, "category", 0);
		int data3 = UIUtil.GetData<int>(param.m_parameterDictionary, "itemId", 0);
		int data4 = UIUtil.GetData<int>(param.m_parameterDictionary, "useNum", 0);
		request.AddRequestParam("chestId", data);
		request.AddRequestParam("category", data2);
		request.AddRequestParam("itemId", data3);
		request.AddRequestParam("useNum", data4);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_ENCOUNTER_UNLOCK_CHEST, false);
		APIAccessForWorld.setRequestOnline_WORLD_ENCOUNTER_INFO(request, param);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);
	}

	/// <summary>
	/// The encounter refresh runs first, so the top info read below is the EncounterInfo just built
	/// from this batch. GetItem is rebuilt each time, and entries whose category is NONE are
	/// dropped.
	/// </summary>
	public static void updateOnline_WORLD_ENCOUNTER_UNLOCK_CHEST(APIRequestResult result)
	{
		APIAccessForWorld.updateOnline_WORLD_ENCOUNTER_INFO(result);
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_ENCOUNTER_UNLOCK_CHEST);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		if (worldQuestData == null)
		{
			return;
		}
		TreasureEventInfo treasureEventByType = worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
		EncounterInfo topInfo = treasureEventByType.GetTopInfo<EncounterInfo>();
		if (topInfo != null)
		{
			topInfo.ChestOpenStatus = activityResponse.GetInt("resultType", 0);
			topInfo.GetItem = new List<AssetData>();
			JSONObject jSONObject = activityResponse.GetJSONObject("prizeReceiveList");
			if (jSONObject != null && jSONObject.Count > 0)
			{
				for (int i = 0; i < jSONObject.Count; i++)
				{
					AssetData assetData = new AssetData((AssetData.CATEGORY)jSONObject[i].GetInt("assetCategoryId", 0), jSONObject[i].GetInt("assetId", 0), jSONObject[i].GetInt("assetNum", 0));
					if (assetData.AssetCategoryId != AssetData.CATEGORY.NONE)
					{
						topInfo.GetItem.Add(assetData);
					}
				}
			}
		}
	}

	/// <summary>
	/// eventType is sent as an int and is NONE when the dictionary lacks it; the same applies to
	/// the ranking reward and rental deck builders.
	/// </summary>
	public static void setRequestOnline_WORLD_EVENT_REWARD_LIST(APIRequest request, APIAccessParameter param)
	{
		EventData.EVENT_TYPE data = UIUtil.GetData<EventData.EVENT_TYPE>(param.m_parameterDictionary, "eventType", EventData.EVENT_TYPE.NONE);
		request.AddRequestParam("eventType", (int)data);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_EVENT_REWARD_LIST, false);
	}

	/// <summary>
	/// The reward list for the response's event type is replaced outright, and items are numbered
	/// from 1 by position in rList.
	/// </summary>
	public static void updateOnline_WORLD_EVENT_REWARD_LIST(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_EVENT_REWARD_LIST);
		if (activityResponse == null)
		{
			return;
		}
		EventData.EVENT_TYPE key = (EventData.EVENT_TYPE)activityResponse.GetInt("eventType", 0);
		JSONObject jSONObject = activityResponse.GetJSONObject("rList");
		masterDataManager.Instance.worldQuestData.EventRewardLists[key] = new List<IRewardItem>();
		if (jSONObject != null && !jSONObject.IsEmpty)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				IRewardItem rewardItem = null;
				if (key != EventData.EVENT_TYPE.GUILD_RAID)
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				else
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				if (rewardItem != null)
				{
					masterDataManager.Instance.worldQuestData.EventRewardLists[key].Add(rewardItem);
				}
			}
		}
	}

	public static void setRequestOnline_WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST(APIRequest request, APIAccessParameter param)
	{
		EventData.EVENT_TYPE data = UIUtil.GetData<EventData.EVENT_TYPE>(param.m_parameterDictionary, "eventType", EventData.EVENT_TYPE.NONE);
		request.AddRequestParam("eventType", (int)data);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST, false);
	}

	/// <summary>
	/// Personal ranking rewards are replaced per event type and grouped by each item's ExValue, in
	/// order. Example: ExValues 1, 1, 2 give {1: [first, second], 2: [third]}.
	/// </summary>
	public static void updateOnline_WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST);
		if (activityResponse == null)
		{
			return;
		}
		EventData.EVENT_TYPE key = (EventData.EVENT_TYPE)activityResponse.GetInt("eventType", 0);
		JSONObject jSONObject = activityResponse.GetJSONObject("rList");
		masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists[key] = new Dictionary<int, List<IRewardItem>>();
		if (jSONObject != null && !jSONObject.IsEmpty)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				IRewardItem rewardItem = null;
				if (key != EventData.EVENT_TYPE.GUILD_RAID)
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				else
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				if (rewardItem != null)
				{
					if (!masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists[key].ContainsKey(rewardItem.ExValue))
					{
						masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists[key][rewardItem.ExValue] = new List<IRewardItem>();
					}
					masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists[key][rewardItem.ExValue].Add(rewardItem);
				}
			}
		}
	}

	public static void setRequestOnline_WORLD_EVENT_GUILD_RANKING_REWARD_LIST(APIRequest request, APIAccessParameter param)
	{
		EventData.EVENT_TYPE data = UIUtil.GetData<EventData.EVENT_TYPE>(param.m_parameterDictionary, "eventType", EventData.EVENT_TYPE.NONE);
		request.AddRequestParam("eventType", (int)data);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_EVENT_GUILD_RANKING_REWARD_LIST, false);
	}

	/// <summary>
	/// Guild ranking rewards follow the same rule: replaced per event type and grouped by ExValue.
	/// </summary>
	public static void updateOnline_WORLD_EVENT_GUILD_RANKING_REWARD_LIST(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_EVENT_GUILD_RANKING_REWARD_LIST);
		if (activityResponse == null)
		{
			return;
		}
		EventData.EVENT_TYPE key = (EventData.EVENT_TYPE)activityResponse.GetInt("eventType", 0);
		JSONObject jSONObject = activityResponse.GetJSONObject("rList");
		masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists[key] = new Dictionary<int, List<IRewardItem>>();
		if (jSONObject != null && !jSONObject.IsEmpty)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				IRewardItem rewardItem = null;
				if (key != EventData.EVENT_TYPE.GUILD_RAID)
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				else
				{
					rewardItem = new EventCompletionRewardItem(i + 1, jSONObject[i], null);
				}
				if (rewardItem != null)
				{
					if (!masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists[key].ContainsKey(rewardItem.ExValue))
					{
						masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists[key][rewardItem.ExValue] = new List<IRewardItem>();
					}
					masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists[key][rewardItem.ExValue].Add(rewardItem);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds gate, layer and stage dictionaries from one JSON block, merges its asset bundles
	/// into userTemporary, and registers every stage in worldQuestData.StageDic. The factory
	/// functions create each entry; layers and stages also receive their inner key or position.
	/// </summary>
	private static void SetAdditionalWorldInfo<G, L, S>(JSONObject json, Dictionary<int, G> gDic, Dictionary<int, Dictionary<int, L>> lDic, Dictionary<int, Dictionary<int, List<S>>> sDic, Func<JSONObject, G> createG, Func<JSONObject, int, L> createL, Func<JSONObject, int, S> createS) where G : AdditionalWorldGateInfo where L : AdditionalWorldLayerInfo where S : AdditionalWorldStageInfo
	{
		if (json == null || json.IsEmpty)
		{
			gDic.Clear();
			lDic.Clear();
			sDic.Clear();
			return;
		}
		Dictionary<string, AssetBundleVersionInfo> dictionary = new Dictionary<string, AssetBundleVersionInfo>();
		JSONObject jSONObject = json.GetJSONObject("assetList");
		if (jSONObject != null && !jSONObject.IsEmpty)
		{
			// Only numeric keys of assetList are read. Bundles are collected by file name, and the
			// first entry with a given name wins.
			for (int i = 0; i < jSONObject.keys.Count; i++)
			{
				string key = jSONObject.keys[i];
				int num = 0;
				if (int.TryParse(key, out num))
				{
					JSONObject jSONObject2 = jSONObject.GetJSONObject(key);
					if (jSONObject2 != null)
					{
						response_GET_ASSET_BUNDLE_INFO_ITEM response_GET_ASSET_BUNDLE_INFO_ITEM = new response_GET_ASSET_BUNDLE_INFO_ITEM(jSONObject[i], true, num);
						AssetBundleVersionInfo assetBundleVersionInfo = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateAssetBundleVersionInfo();
						if (!dictionary.ContainsKey(assetBundleVersionInfo.FileName))
						{
							dictionary.Add(assetBundleVersionInfo.FileName, assetBundleVersionInfo);
						}
					}
				}
			}
		}
		// The background music bundle, when present, joins the same collection under the same
		// first-wins rule.
		JSONObject jSONObject3 = json.GetJSONObject("assetbundleBgm");
		if (jSONObject3 != null && !jSONObject3.IsNull)
		{
			response_GET_ASSET_BUNDLE_INFO_ITEM response_GET_ASSET_BUNDLE_INFO_ITEM2 = new response_GET_ASSET_BUNDLE_INFO_ITEM(jSONObject3, false, 0);
			AssetBundleVersionInfo assetBundleVersionInfo2 = response_GET_ASSET_BUNDLE_INFO_ITEM2.CreateAssetBundleVersionInfo();
			if (!dictionary.ContainsKey(assetBundleVersionInfo2.FileName))
			{
				dictionary.Add(assetBundleVersionInfo2.FileName, assetBundleVersionInfo2);
			}
		}
		if (dictionary.Count > 0)
		{
			UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
			if (userTemporary.m_oDictAssetBundleInfo != null && userTemporary.m_oDictAssetBundleInfo.Count > 0)
			{
				foreach (string current in dictionary.Keys)
				{
					if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(current))
					{
						userTemporary.m_oDictAssetBundleInfo.Add(current, dictionary[current]);
					}
				}
			}
			else
			{
				userTemporary.m_oDictAssetBundleInfo = dictionary;
			}
		}
		// Each dictionary is cleared just before its own section is read, so a missing list
		// empties it. Non-numeric keys and empty objects are skipped.
		gDic.Clear();
		JSONObject jSONObject4 = json.GetJSONObject("gateList");
		if (jSONObject4 != null && !jSONObject4.IsEmpty)
		{
			foreach (string current2 in jSONObject4.keys)
			{
				int num2 = 0;
				if (!int.TryParse(current2, out num2))
				{
					continue;
				}
				JSONObject jSONObject5 = jSONObject4.GetJSONObject(current2);
				if (jSONObject5 == null || jSONObject5.IsEmpty)
				{
					continue;
				}
				G value = (createG != null) ? createG(jSONObject5) : default(G);
				gDic.Add(num2, value);
			}
		}
		lDic.Clear();
		JSONObject jSONObject6 = json.GetJSONObject("layerList");
		if (jSONObject6 != null && !jSONObject6.IsEmpty)
		{
			foreach (string current3 in jSONObject6.keys)
			{
				int num3 = 0;
				if (!int.TryParse(current3, out num3))
				{
					continue;
				}
				JSONObject jSONObject7 = jSONObject6.GetJSONObject(current3);
				if (jSONObject7 == null || jSONObject7.IsEmpty)
				{
					continue;
				}
				// Layers are nested: the outer key of layerList indexes lDic, and each inner key
				// both indexes the inner dictionary and is passed to createL.
				Dictionary<int, L> dictionary2 = new Dictionary<int, L>();
				foreach (string current4 in jSONObject7.keys)
				{
					int num4 = 0;
					if (!int.TryParse(current4, out num4))
					{
						continue;
					}
					JSONObject jSONObject8 = jSONObject7.GetJSONObject(current4);
					if (jSONObject8 == null || jSONObject8.IsEmpty)
					{
						continue;
					}
					L value2 = (createL != null) ? createL(jSONObject8, num4) : default(L);
					dictionary2.Add(num4, value2);
				}
				lDic.Add(num3, dictionary2);
			}
		}
		sDic.Clear();
		JSONObject jSONObject9 = json.GetJSONObject("stageList");
		if (jSONObject9 != null && !jSONObject9.IsEmpty)
		{
			foreach (string current5 in jSONObject9.keys)
			{
				int num5 = 0;
				if (!int.TryParse(current5, out num5))
				{
					continue;
				}
				JSONObject jSONObject10 = jSONObject9.GetJSONObject(current5);
				if (jSONObject10 == null || jSONObject10.IsEmpty)
				{
					continue;
				}
				// Each stage key pair must have a matching layer entry, because the
				// lDic[num5][num6] indexer throws KeyNotFoundException otherwise. Stage lists are
				// skipped only when null, so an empty list is stored as an empty List.
				Dictionary<int, List<S>> dictionary3 = new Dictionary<int, List<S>>();
				foreach (string current6 in jSONObject10.keys)
				{
					int num6 = 0;
					if (!int.TryParse(current6, out num6))
					{
						continue;
					}
					JSONObject jSONObject11 = jSONObject10.GetJSONObject(current6);
					if (jSONObject11 == null || jSONObject11.IsNull)
					{
						continue;
					}
					List<S> list = new List<S>();
					// Stages are numbered from 1 in list order and that number is passed to
					// createS.
					int num7 = 1;
					L l = lDic[num5][num6];
					foreach (JSONObject current7 in jSONObject11.list)
					{
						S s = (createS != null) ? createS(current7, num7) : default(S);
						list.Add(s);
						num7++;
						// A stage that matches its layer's current stage takes the layer's current
						// boss, but only when that boss id is positive.
						if (l != null && l.NowStageId == s.StageId && l.NowBossMonsterId > 0)
						{
							s.BossMonsterId = l.NowBossMonsterId;
						}
						// StageDic is shared with updateOnline_WORLD_STAGE_INFO; entries are
						// overwritten by StageId, so a later block replaces an earlier stage with
						// the same id.
						masterDataManager.Instance.worldQuestData.StageDic[s.StageId] = (IStageInfo)s;
					}
					dictionary3.Add(num6, list);
				}
				sDic.Add(num5, dictionary3);
			}
		}
	}

	/// <summary>
	/// Uses the echoed areaId to choose how the unlock response is applied; both request and
	/// response must be present. Areas other than EVENT and SOUL_GATE only refresh the campaign
	/// list.
	/// </summary>
	public static void updateOnline_WORLD_UNLOCK_GATE(APIRequestResult result)
	{
		JSONObject activityRequest = result.GetActivityRequest(APIRequest.REQUEST_ID.WORLD_UNLOCK_GATE);
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_UNLOCK_GATE);
		if (activityRequest == null || activityResponse == null)
		{
			return;
		}
		WorldQuestData.WORLD_AREA worldArea = (WorldQuestData.WORLD_AREA)activityRequest.GetInt("areaId", 0);
		switch (worldArea)
		{
		case WorldQuestData.WORLD_AREA.EVENT:
		{
			APIAccessForMonster.updateOnline_ASSETBUNDLE(result);
			response_WORLD_GET_EVENTN_DATA response_WORLD_GET_EVENTN_DATA = new response_WORLD_GET_EVENTN_DATA(activityResponse[0]);
			int shirenBannerLastIndex = masterDataManager.Instance.shirenBannerLastIndex;
			// The old index goes to the new event and the stored counter is then incremented: a
			// value of 4 builds the event with 4 and leaves 5.
			masterDataManager.Instance.shirenBannerLastIndex++;
			WorldEventInfo worldEventInfo = response_WORLD_GET_EVENTN_DATA.CreateWorldEventData(shirenBannerLastIndex);
			if (worldEventInfo != null)
			{
				// The event is inserted or replaced by its WorldPositionId.
				if (masterDataManager.Instance.worldQuestData.worldEventInfo.ContainsKey(worldEventInfo.WorldPositionId))
				{
					masterDataManager.Instance.worldQuestData.worldEventInfo[worldEventInfo.WorldPositionId] = worldEventInfo;
				}
				else
				{
					masterDataManager.Instance.worldQuestData.worldEventInfo.Add(worldEventInfo.WorldPositionId, worldEventInfo);
				}
			}
			break;
		}
		case WorldQuestData.WORLD_AREA.SOUL_GATE:
		{
			JSONObject jSONObject = activityResponse.GetJSONObject("dungeonList");
			WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
			Dictionary<int, WorldSeedEventInfo> dictionary = worldQuestData.worldSeedEventInfo;
			if (jSONObject != null && jSONObject.IsProperArray("worldDailyDungeonId"))
			{
				// With subId 2, entries whose SubId is 2 are removed first, their keys collected
				// before removal because the dictionary cannot change while it is enumerated. New
				// entries are then stored by WorldSeedEventId; other subIds only add or overwrite.
				if (activityRequest.GetInt("subId", 0) == 2)
				{
					List<int> list = new List<int>();
					foreach (KeyValuePair<int, WorldSeedEventInfo> current in dictionary)
					{
						if (current.Value.SubId == 2)
						{
							list.Add(current.Key);
						}
					}
					foreach (int current2 in list)
					{
						dictionary.Remove(current2);
					}
				}
				for (int i = 0; i < jSONObject.Count; i++)
				{
					WorldSeedEventInfo worldSeedEventInfo = new WorldSeedEventInfo(jSONObject[i]);
					dictionary[worldSeedEventInfo.WorldSeedEventId] = worldSeedEventInfo;
				}
			}
			worldQuestData.worldSeedEventInfo = dictionary;
			// The force-open flag is set for every soul gate response, whether or not a dungeon
			// list arrived.
			masterDataManager.Instance.worldQuestData.m_isForceOpenGateFlg = true;
			JSONObject jSONObject2 = activityResponse.GetJSONObject("dungeonData");
			if (jSONObject2 != null)
			{
				// Any webviewFlg above 0 counts as true; a missing flag reads as 0 and becomes
				// false.
				worldQuestData.m_worldSeedInfoHeader.WebviewFlg = (jSONObject2.GetInt("webviewFlg", 0) > 0);
			}
			break;
		}
		}
		APIAccessForSystem.updateOnline_GET_CAMPAIGN_LIST(result);
	}

	public static void updateOnline_WORLD_GET_DAILY_EVENT_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_GET_DAILY_EVENT_INFO);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.m_worldDailyEventInfo = new WorldDailyEventInfo(activityResponse);
	}

	/// <summary>
	/// Replaces the stored push reservation results with a new list, empty when the decision list
	/// is missing or empty.
	/// </summary>
	public static void updateOnline_WORLD_EVENT_SCHEDULE_PUSH_RESERVATION(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		JSONObject jSONObject = activityResponse.GetJSONObject("awsPushReservationDecisionList");
		List<EventSchedulePushResult> list = new List<EventSchedulePushResult>();
		if (jSONObject != null && jSONObject.Count > 0)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				list.Add(new EventSchedulePushResult(jSONObject[i]));
			}
		}
		worldQuestData.worldEventSchedulePushResult = list;
	}

	/// <summary>
	/// Entries lacking worldSingleEventId are skipped, and a repeated id makes Dictionary.Add
	/// throw. An empty dictionary is returned when singleEventInfo is missing or fails the array
	/// check.
	/// </summary>
	private static Dictionary<int, WorldSingleEventInfo> GetWorldSingleEventInfo(JSONObject json)
	{
		Dictionary<int, WorldSingleEventInfo> dictionary = new Dictionary<int, WorldSingleEventInfo>();
		JSONObject jSONObject = json.GetJSONObject("singleEventInfo");
		if (jSONObject != null && jSONObject.IsProperArray("worldStageId"))
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				if (jSONObject[i] != null && jSONObject[i].HasField("worldSingleEventId"))
				{
					WorldSingleEventInfo worldSingleEventInfo = new WorldSingleEventInfo(jSONObject[i]);
					dictionary.Add(worldSingleEventInfo.WorldSingleEventId, worldSingleEventInfo);
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Event and stage ids default to 0 when the dictionary lacks them.
	/// </summary>
	public static void setRequestOnline_WORLD_EVENT_SINGLE_DETAIL(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("worldSingleEventId", UIUtil.GetData<int>(param.m_parameterDictionary, "singleEventId", 0));
		request.AddRequestParam("worldStageId", UIUtil.GetData<int>(param.m_parameterDictionary, "worldStageId", 0));
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SINGLE_DETAIL, false);
	}

	/// <summary>
	/// With a non-null param, worldId (default 1) is always sent and worldAreaId only when
	/// positive. A null param registers the id with no parameters.
	/// </summary>
	public static void setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(APIRequest request, APIAccessParameter param)
	{
		if (param != null)
		{
			int data = UIUtil.GetData<int>(param.m_parameterDictionary, "areaId", 0);
			int num = UIUtil.GetData<int>(param.m_parameterDictionary, "worldId", 1);
			if (data > 0)
			{
				request.AddRequestParam("worldAreaId", data);
			}
			request.AddRequestParam("worldId", num);
			DebugEx.LogLime(string.Format("param worldId:{0} areaId:{1}", num, data));
		}
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO, false);
	}

	/// <summary>
	/// Stores each single-event detail, then gathers monster asset bundles by file name, first
	/// wins.
	/// </summary>
	public static void updateOnline_WORLD_EVENT_SINGLE_DETAIL(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SINGLE_DETAIL);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		Dictionary<string, AssetBundleVersionInfo> dictionary = new Dictionary<string, AssetBundleVersionInfo>();
		JSONObject jSONObject = activityResponse.GetJSONObject("singleEventDetail");
		if (jSONObject != null && jSONObject.IsProperArray("worldStageId"))
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				if (jSONObject[i] != null)
				{
					worldQuestData.UpdateWorldSingleEventDetail(new WorldSingleEventInfoDetail(jSONObject[i]));
					JSONObject jSONObject2 = jSONObject[i].GetJSONObject("monsterList");
					if (jSONObject2 != null && !jSONObject2.IsNull && jSONObject2.keys != null)
					{
						foreach (string current in jSONObject2.keys)
						{
							JSONObject json = jSONObject2.GetJSONObject(current);
							response_GET_ASSET_BUNDLE_INFO_ITEM response_GET_ASSET_BUNDLE_INFO_ITEM = new response_GET_ASSET_BUNDLE_INFO_ITEM(json.GetJSONObject("assetbundle"), false, 0);
							AssetBundleVersionInfo assetBundleVersionInfo = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateAssetBundleVersionInfo();
							if (!dictionary.ContainsKey(assetBundleVersionInfo.FileName))
							{
								dictionary.Add(assetBundleVersionInfo.FileName, assetBundleVersionInfo);
							}
						}
					}
				}
			}
		}
		// The gathered bundles are handed over even when none were found.
		masterDataManager.Instance.UpdateAssetBundleInfo(dictionary);
		Dictionary<int, WorldSingleEventInfoDetail> worldSingleEventDetailAll = worldQuestData.GetWorldSingleEventDetailAll();
		// Walks every stored detail, not only those in this response. Each stage with master data
		// gets a UserStageData carrying its drop list, inserted into its own world one stage at a
		// time with an empty status map.
		using (Dictionary<int, WorldSingleEventInfoDetail>.KeyCollection.Enumerator enumerator3 = worldSingleEventDetailAll.Keys.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				int current2 = enumerator3.Current;
				int worldStageId = worldSingleEventDetailAll[current2].WorldStageId;
				WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(worldStageId);
				if (worldStageMasterData != null)
				{
					UserStageData userStageData = new UserStageData(worldStageMasterData);
					userStageData.m_dropItemList = worldSingleEventDetailAll[current2].SingleEventDropItemList;
					Dictionary<int, UserStageData> dictionary2 = new Dictionary<int, UserStageData>();
					dictionary2.Add(worldStageId, userStageData);
					int worldId = WorldMapManager.GetWorldId(worldStageId);
					masterDataManager.Instance.worldQuestData.InsertUserStageData(worldId, dictionary2, new Dictionary<int, int[]>());
				}
			}
		}
	}

	/// <summary>
	/// Adds stage details to the underground and collabo stage lists named by the echoed eventId
	/// and layerId, matching each stage by its id as a string key.
	/// </summary>
	public static void updateOnline_WORLD_UNDERGROUND_STAGE_INFO(APIRequestResult result)
	{
		JSONObject activityRequest = result.GetActivityRequest(APIRequest.REQUEST_ID.WORLD_UNDERGROUND_STAGE_INFO);
		if (activityRequest == null)
		{
			DebugEx.LogLime("request is null");
			return;
		}
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_UNDERGROUND_STAGE_INFO);
		if (activityResponse == null)
		{
			DebugEx.LogLime("WORLD_UNDERGROUND_STAGE_INFO is null");
			return;
		}
		int eventId = activityRequest.GetInt("eventId", 0);
		int layerId = activityRequest.GetInt("layerId", 0);
		JSONObject jSONObject = activityResponse.GetJSONObject("undergroundDetail");
		if (jSONObject == null)
		{
			DebugEx.LogLime("WORLD_UNDERGROUND_STAGE_INFO is null");
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		if (worldQuestData.UndergroundStageDic.ContainsKey(eventId))
		{
			// When the event is known, the layerId must exist under it, because the indexer throws
			// otherwise.
			List<UndergroundStageInfo> list = worldQuestData.UndergroundStageDic[eventId][layerId];
			if (list != null)
			{
				using (List<UndergroundStageInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						UndergroundStageInfo current = enumerator.Current;
						JSONObject jSONObject2 = jSONObject.GetJSONObject(current.StageId.ToString());
						if (jSONObject2 != null)
						{
							current.AddStageInfo(jSONObject2);
						}
					}
				}
			}
		}
		if (worldQuestData.CollaboStageDic.ContainsKey(eventId))
		{
			List<CollaboStageInfo> list2 = worldQuestData.CollaboStageDic[eventId][layerId];
			if (list2 != null)
			{
				using (List<CollaboStageInfo>.Enumerator enumerator2 = list2.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						CollaboStageInfo current2 = enumerator2.Current;
						JSONObject jSONObject3 = jSONObject.GetJSONObject(current2.StageId.ToString());
						if (jSONObject3 != null)
						{
							current2.AddStageInfo(jSONObject3);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends bossUniqueId (empty when absent) and lastViewId (0 when absent); dmgData and mcd are
	/// sent only when their keys exist. The dictionary must be non-null.
	/// </summary>
	public static void setRequestOnline_WORLD_GUILD_RAID_TURN_DAMAGE(APIRequest request, APIAccessParameter param)
	{
		string data = UIUtil.GetData<string>(param.m_parameterDictionary, "bossUniqueId", string.Empty);
		int data2 = UIUtil.GetData<int>(param.m_parameterDictionary, "lastViewId", 0);
		request.AddRequestParam("bossUniqueId", data);
		request.AddRequestParam("lastViewId", data2);
		if (param.m_parameterDictionary.ContainsKey("dmgData"))
		{
			request.AddRequestParam("dmgData", UIUtil.GetData<int[][]>(param.m_parameterDictionary, "dmgData", null));
		}
		if (param.m_parameterDictionary.ContainsKey("mcd"))
		{
			request.AddRequestParam("mcd", UIUtil.GetData<int[][]>(param.m_parameterDictionary, "mcd", null));
		}
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_TURN_DAMAGE, false);
	}

	/// <summary>
	/// The turn-damage response replaces GuildRaidDamageData; the result builder chains this
	/// request for guild raids.
	/// </summary>
	public static void updateOnline_WORLD_GUILD_RAID_TURN_DAMAGE(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_GUILD_RAID_TURN_DAMAGE);
		if (activityResponse == null)
		{
			return;
		}
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		worldQuestData.GuildRaidDamageData = new GuildRaidBattleDamageData(activityResponse);
	}

	/// <summary>
	/// Asks for the rebirth status of m_nWorldDungeonId; the handler below replaces
	/// RebirthStageStatus with the parsed response.
	/// </summary>
	public static void setRequestOnline_WORLD_REBIRTH_STAGE_STATUS(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("stageId", param.m_nWorldDungeonId);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_REBIRTH_STAGE_STATUS, false);
	}

	public static void updateOnline_WORLD_REBIRTH_STAGE_STATUS(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_REBIRTH_STAGE_STATUS);
		if (activityResponse == null)
		{
			return;
		}
		masterDataManager.Instance.worldQuestData.RebirthStageStatus = new RebirthStageStatus(activityResponse);
	}

	public static void setRequestOnline_WORLD_GET_RENTAL_DECK_LIST(APIRequest request, APIAccessParameter param)
	{
		EventData.EVENT_TYPE data = UIUtil.GetData<EventData.EVENT_TYPE>(param.m_parameterDictionary, "eventType", EventData.EVENT_TYPE.NONE);
		request.AddRequestParam("eventType", (int)data);
		request.SetRequestId(APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST, false);
	}

	public static void updateOnline_WORLD_GET_RENTAL_DECK_LIST(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_GET_RENTAL_DECK_LIST);
		if (activityResponse == null)
		{
			return;
		}
		masterDataManager.Instance.RentalPartyList.UpdateData(activityResponse);
	}

	/// <summary>
	/// Walks the response's keys, skipping empty objects and non-numeric keys, creates a StageInfo
	/// for ids not yet in StageDic, and adds the confirm info. StageDic is shared with
	/// SetAdditionalWorldInfo, so stages registered there receive the info too.
	/// </summary>
	public static void updateOnline_WORLD_STAGE_INFO(APIRequestResult result)
	{
		JSONObject activityResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WORLD_STAGE_INFO);
		if (activityResponse == null)
		{
			return;
		}
		Dictionary<int, IStageInfo> stageDic = masterDataManager.Instance.worldQuestData.StageDic;
		foreach (string current in activityResponse.keys)
		{
			if (activityResponse[current] == null || activityResponse[current].IsEmpty)
			{
				continue;
			}
			int num = 0;
			if (!int.TryParse(current, out num))
			{
				continue;
			}
			if (!stageDic.ContainsKey(num))
			{
				stageDic[num] = new StageInfo(num);
			}
			stageDic[num].AddConfirmInfo(activityResponse[current]);
		}
	}
}
