/*
 * Dispatches each APIAccessId.ID to the request builder and the result handler of the matching
 * APIAccessFor* class, in two passes around one exchange: SetAccessRequest fills an APIRequest
 * before sending, and UpdateResult applies the APIRequestResult afterwards. A dictionary prebuilt
 * by the caller in param.m_oDictRequest bypasses all builders. UpdateResult first runs
 * UpdateCommon, which passes the result to every handler of data that may accompany any response.
 * Only then does it call the id's own handler, so that handler sees user, monster and item state
 * already refreshed. The two switches are independent of each other. An id with a builder but no
 * handler gets only the common pass, and an id with a handler but no builder must arrive prebuilt.
 */
using UnityEngine;

// 通信 ID ごとのリクエストの組み立てと結果の反映を、各 APIAccessFor* に振り分けます。
public class APIAccessOnline
{
	// 結果に含まれる共通情報（ユーザー情報・所持品など）を自分で反映する ID
	static readonly APIAccessId.ID[] s_selfCommonIds =
	{
		APIAccessId.ID.GET_PURCHASE_CARD_INFO,
		APIAccessId.ID.EXCHANGE_FORCE_GACHA_SP,
	};

	/// <summary>
	/// id の通信のリクエスト情報を request に積みます
	/// </summary>
	public static void SetAccessRequest(APIRequest request, APIAccessId.ID id, APIAccessParameter param)
	{
		// 呼び出し側がリクエストを作ってある通信（マルチ・チャンピオンシップの助言・AU 課金など）はそのまま使います
		if (param != null && param.m_oDictRequest != null)
		{
			// The whole request is taken as the caller built it, and the switch is skipped, so id
			// is never consulted and no builder adds request ids. When param is null the switch
			// runs and each builder receives that null. Of the builders shown, only
			// setRequestOnline_GUILD_USER_RECRUIT checks for it.
			request.SetDictRequest(param.m_oDictRequest);
			return;
		}

		// Each case hands request and param to one builder, which decides which REQUEST_ID entries
		// and parameters go on the request. Some ids share a builder that takes a REQUEST_ID or a
		// flag as an extra argument. A few cases set the request id directly without any builder.
		switch (id)
		{
		// System ids go to APIAccessForSystem. Most have a handler in UpdateResult.
		// SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT, SYSTEM_PRESENT_CAMPAIGN_LOG, GET_USER_ITEM_DATA,
		// GET_USER_DATA_ALL and the two SYSTEM_REPORT ids have none, so only UpdateCommon reads
		// their replies.
		case APIAccessId.ID.SYSTEM_START:
			APIAccessForSystem.setRequestOnline_START(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_PROFILE_INFO:
			APIAccessForSystem.setRequestOnline_GET_USER_PROFILE_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_MONSTER_INFO:
			APIAccessForSystem.setRequestOnline_GET_MONSTER_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SET_OPTION:
			APIAccessForSystem.setRequestOnline_SET_OPTION(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_NAME:
			APIAccessForSystem.setRequestOnline_SET_USER_NAME(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_COMMENT:
			APIAccessForSystem.setRequestOnline_SET_USER_COMMENT(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_LEADER:
			APIAccessForSystem.setRequestOnline_SET_USER_LEADER(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_PROFILE:
			APIAccessForSystem.setRequestOnline_SET_USER_PROFILE(request, param);
			break;
		case APIAccessId.ID.SYSTEM_LOGIN:
			APIAccessForSystem.setRequestOnline_LOGIN(request, param);
			break;
		// The builder and its handler carry a COMMON_ prefix, but this id is dispatched like any
		// other. Its handler runs in UpdateResult after UpdateCommon and is not one of the common
		// handlers.
		case APIAccessId.ID.SYSTEM_GET_GLOBAL_ANNOUNCEMENT:
			APIAccessForSystem.setRequestOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(request, param);
			break;
		// There is no UpdateResult case for this id, so beyond the common blocks its reply changes
		// nothing on the client.
		case APIAccessId.ID.SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT:
			APIAccessForSystem.setRequestOnline_ACCEPT_GLOBAL_ANNOUNCEMENT(request, param);
			break;
		case APIAccessId.ID.SYSTEM_RESERVE_USER_REPAYMENT:
			APIAccessForSystem.setRequestOnline_RESERVE_USER_REPAYMENT(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST:
			APIAccessForSystem.setRequestOnline_GET_INFORMATION_LIST(request, param);
			break;
		case APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_RECEIVE:
			APIAccessForSystem.setRequestOnline_PRESENT_CAMPAIGN_RECEIVE(request, param);
			break;
		// The campaign log has a builder but no UpdateResult case, unlike
		// SYSTEM_PRESENT_CAMPAIGN_RECEIVE just above.
		case APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_LOG:
			APIAccessForSystem.setRequestOnline_PRESENT_CAMPAIGN_LOG(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_MASTER_DATA_INFO:
			APIAccessForSystem.setRequestOnline_GET_MASTER_DATA_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_ASSET_BUNDLE_INFO:
			APIAccessForSystem.setRequestOnline_GET_ASSET_BUNDLE_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_RECOVER_STAMINA_ALL:
			APIAccessForSystem.setRequestOnline_RECOVER_STAMINA_ALL(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_TRANSFER_CODE:
			APIAccessForSystem.setRequestOnline_GET_TRANSFER_CODE(request, param);
			break;
		case APIAccessId.ID.SYSTEM_SEND_TRANSFER_CODE:
			APIAccessForSystem.setRequestOnline_SEND_TRANSFER_CODE(request, param);
			break;
		case APIAccessId.ID.SAVE_USER_MAIL_ADDRESS:
			APIAccessForSystem.setRequestOnline_SAVE_USER_MAIL_ADDRESS(request, param);
			break;
		case APIAccessId.ID.SEND_ADDRESS_TRANSFER_CODE:
			APIAccessForSystem.setRequestOnline_SEND_ADDRESS_TRANSFER_CODE(request, param);
			break;
		case APIAccessId.ID.GET_ANY_USERINFO:
			APIAccessForSystem.setRequestOnline_GET_ANY_USERINFO(request, param);
			break;
		// GET_USER_ITEM_DATA has no UpdateResult case, so only the common handlers in UpdateCommon
		// can apply what it returns.
		case APIAccessId.ID.GET_USER_ITEM_DATA:
			APIAccessForSystem.setRequestOnline_USER_ITEM_DATA(request, param);
			break;
		// This reuses the shared user-info-and-items builder with COMMON_REQS.ALL instead of a
		// builder of its own. With no UpdateResult case, what it fetches is applied only through
		// UpdateCommon.
		case APIAccessId.ID.GET_USER_DATA_ALL:
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);
			break;
		case APIAccessId.ID.SAVE_LATEST_USER_DEVICE:
			APIAccessForSystem.setRequestOnline_SAVE_LATEST_USER_DEVICE(request, param);
			break;
		case APIAccessId.ID.SAVE_ONCE_STATUS:
			APIAccessForSystem.setRequestOnline_SAVE_ONCE_STATUS(request, param);
			break;
		case APIAccessId.ID.SAVE_ACTION_STATUS:
			APIAccessForSystem.setRequestOnline_SAVE_ACTION_STATUS(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_STAR_PIECE_INFO:
			APIAccessForSystem.setRequestOnline_GET_STAR_PIECE_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_COMPASS_SUPPORT_URL:
			APIAccessForSystem.setRequestOnline_GET_COMPASS_SUPPORT_URL(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_TRANSFER_DESCRIPTION_URL:
			APIAccessForSystem.setRequestOnline_GET_TRANSFER_DESCRIPTION_URL(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_SOKET_SERVER_URL:
			APIAccessForSystem.setRequestOnline_GET_SOKET_SERVER_URL(request, param);
			break;
		case APIAccessId.ID.INFORMATION_GET_PRESENT:
			APIAccessForSystem.setRequestOnline_INFORMATION_GET_PRESENT(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_RECORD_INFO:
			APIAccessForSystem.setRequestOnline_SYSTEM_GET_RECORD_INFO(request, param);
			break;
		// Both report ids only send. Neither has an UpdateResult case, so their replies reach
		// nothing but UpdateCommon.
		case APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG:
			APIAccessForSystem.setRequestOnline_REPORT_GENERAL_LOG(request, param);
			break;
		case APIAccessId.ID.SYSTEM_REPORT_SYSTEM_INFO:
			APIAccessForSystem.setRequestOnline_REPORT_SYSTEM_INFO(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_FASTEST_CONF:
			APIAccessForSystem.setRequestOnline_GET_FASTEST_CONF(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_EVENT_LIST_ITEM:
			APIAccessForSystem.setRequestOnline_GET_EVENT_LIST_ITEM(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_DATA:
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_DATA(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD_DATA:
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_REWARD_DATA(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_MONSTER:
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_MONSTER(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD:
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_REWARD(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_SERIES_REWARD:
			APIAccessForSystem.setRequestOnline_GET_USER_COMPLETION_SERIES_REWARD(request, param);
			break;
		case APIAccessId.ID.SYSTEM_PRESENT_INFO_ITEM_RECEIVE:
			APIAccessForSystem.setRequestOnline_PRESENT_INFO_ITEM_RECEIVE(request, param);
			break;
		// Monster ids go to APIAccessForMonster, and every one up to SEASONAL_EVENT_LIST has a
		// matching UpdateResult case. Some builder names drop the MONSTER_ prefix, for example
		// POWER_UP, EVOLUTION, SEARCH_MATERIAL and SET_PARTY_ALL, so a search by id name will miss
		// them.
		case APIAccessId.ID.MONSTER_POWER_UP:
			APIAccessForMonster.setRequestOnline_POWER_UP(request, param);
			break;
		case APIAccessId.ID.MONSTER_EVOLUTION:
			APIAccessForMonster.setRequestOnline_EVOLUTION(request, param);
			break;
		case APIAccessId.ID.MONSTER_EVOLUTION_SOUL:
			APIAccessForMonster.setRequestOnline_MONSTER_EVOLUTION_SOUL(request, param);
			break;
		case APIAccessId.ID.MONSTER_STONE_EXCHANGE:
			APIAccessForMonster.setRequestOnline_MONSTER_STONE_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.MONSTER_SEED_EXCHANGE:
			APIAccessForMonster.setRequestOnline_MONSTER_SEED_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.MONSTER_BERRY_EXCHANGE:
			APIAccessForMonster.setRequestOnline_MONSTER_BERRY_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.MONSTER_SOUL_BURST:
			APIAccessForMonster.setRequestOnline_MONSTER_SOUL_BURST(request, param);
			break;
		case APIAccessId.ID.MONSTER_ABILITY_UNLOC:
			APIAccessForMonster.setRequestOnline_MONSTER_ABILITY_UNLOC(request, param);
			break;
		case APIAccessId.ID.MONSTER_ABILITY_UNLOC_NEED_POINT:
			APIAccessForMonster.setRequestOnline_MONSTER_ABILITY_UNLOC_NEED_POINT(request, param);
			break;
		case APIAccessId.ID.MONSTER_SEARCH_MATERIAL:
			APIAccessForMonster.setRequestOnline_SEARCH_MATERIAL(request, param);
			break;
		case APIAccessId.ID.MONSTER_SEARCH_GACHA:
			APIAccessForMonster.setRequestOnline_MONSTER_SEARCH_GACHA(request, param);
			break;
		case APIAccessId.ID.MONSTER_SET_PARTY_ALL:
			APIAccessForMonster.setRequestOnline_SET_PARTY_ALL(request, param);
			break;
		case APIAccessId.ID.MONSTER_SET_DECK_EXTEND:
			APIAccessForMonster.setRequestOnline_SET_DECK_EXTEND(request, param);
			break;
		case APIAccessId.ID.MONSTER_ASSETBUNDLE:
			APIAccessForMonster.setRequestOnline_ASSETBUNDLE(request, param);
			break;
		case APIAccessId.ID.MONSTER_SYNERGY_MONSTER_PARTY_LIST:
			APIAccessForMonster.setRequestOnline_SYNERGY_MONSTER_PARTY_LIST(request, param);
			break;
		case APIAccessId.ID.MONSTER_SET_DECK_GROUP:
			APIAccessForMonster.setRequestOnline_SET_DECK_GROUP(request, param);
			break;
		case APIAccessId.ID.MONSTER_SEND_WATCH_COUNT:
			APIAccessForMonster.setRequestOnline_SEND_WATCH_COUNT(request, param);
			break;
		// The seasonal ids are handled by the monster class even though their names carry no
		// MONSTER_ prefix.
		case APIAccessId.ID.SEASONAL_MONSTER_LIST_EX:
			APIAccessForMonster.setRequestOnline_SEASONAL_MONSTER_LIST_EX(request, param);
			break;
		case APIAccessId.ID.SEASONAL_EVENT_LIST:
			APIAccessForMonster.setRequestOnline_SEASONAL_EVENT_LIST(request, param);
			break;
		case APIAccessId.ID.MONSTER_SKIN_CHANGE:
			// Skin change lives in APIAccessForMonsterSkin. That class also provides the common
			// owned-skins handler, which UpdateResult runs in UpdateCommon before this id's
			// handler.
			APIAccessForMonsterSkin.setRequestOnline_MONSTER_SKIN_CHANGE(request, param);
			break;
		// World ids go to APIAccessForWorld. The dungeon-flow ids use DUNGEON_* builders, and
		// WORLD_FILLING maps to setRequestOnline_DUNGEON_FILLING.
		case APIAccessId.ID.WORLD_DUNGEON_START:
			APIAccessForWorld.setRequestOnline_DUNGEON_START(request, param);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_RESULT:
			APIAccessForWorld.setRequestOnline_DUNGEON_RESULT(request, param);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_RESULT_RETIRE:
			APIAccessForWorld.setRequestOnline_DUNGEON_RESULT_RETIRE(request, param);
			break;
		case APIAccessId.ID.WORLD_FILLING:
			APIAccessForWorld.setRequestOnline_DUNGEON_FILLING(request, param);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_CONTINUE:
			APIAccessForWorld.setRequestOnline_DUNGEON_CONTINUE(request, param);
			break;
		// This id has its own builder and handler. They are separate from
		// updateOnline_COMMON_WORLD_MAP_ACTION_INFO, which UpdateCommon runs for every response.
		case APIAccessId.ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE:
			APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(request, param);
			break;
		// This schedule id has no UpdateResult case. Only the common schedule handlers in
		// UpdateCommon can apply what it returns.
		case APIAccessId.ID.WORLD_GET_SUCHEDULE_EVENT_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_GET_SUCHEDULE_EVENT_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_STAGE_HINT:
			APIAccessForWorld.setRequestOnline_GET_WORLD_STAGE_HINT(request, param);
			break;
		// WORLD_UNLOCK_SOLO_EVENT and WORLD_SECRET_SHOP_PURCHASE have no UpdateResult cases
		// either, so only UpdateCommon applies their replies.
		case APIAccessId.ID.WORLD_UNLOCK_SOLO_EVENT:
			APIAccessForWorld.setRequestOnline_WORLD_UNLOCK_SOLO_EVENT(request, param);
			break;
		case APIAccessId.ID.WORLD_SECRET_SHOP_PURCHASE:
			APIAccessForWorld.setRequestOnline_WORLD_SECRET_SHOP_PURCHASE(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_RESUME_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_RESUME_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO:
			// UpdateResult applies this id with
			// updateOnline_GET_WORLD_REQUEST_SECRET_GACHA_MERCHANT, whose name differs from this
			// builder's.
			APIAccessForWorld.setRequestOnline_WORLD_GET_GACHA_MERCHANT_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_TOWER_MAP_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_GET_TOWER_MAP_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_UNLOCK_GATE:
			APIAccessForWorld.setRequestOnline_WORLD_UNLOCK_GATE(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_GET_DAILY_EVENT_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_DROP_ITEM_PRIZE_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_DROP_ITEM_PRIZE_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_STAGE_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_STAGE_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_ACTIVITY_LOG:
			APIAccessForWorld.setRequestOnline_WORLD_ACTIVITY_LOG(request, param);
			break;
		case APIAccessId.ID.WORLD_SOLO_TOWER_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_SOLO_TOWER_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION:
			APIAccessForWorld.setRequestOnline_WORLD_EVENT_SCHEDULE_PUSH_RESERVATION(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_EVENT_SINGLE_DETAIL:
			APIAccessForWorld.setRequestOnline_WORLD_EVENT_SINGLE_DETAIL(request, param);
			break;
		case APIAccessId.ID.WORLD_UNDERGROUND_STAGE_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_UNDERGROUND_STAGE_INFO(request, param);
			break;
		// The three guild raid ids are built and applied by APIAccessForWorld, not by
		// APIAccessForGuild or APIAccessForGuildWar.
		case APIAccessId.ID.WORLD_GUILD_RAID_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_GUILD_RAID_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_GUILD_RAID_MINI_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_GUILD_RAID_MINI_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_GUILD_RAID_TURN_DAMAGE:
			APIAccessForWorld.setRequestOnline_WORLD_GUILD_RAID_TURN_DAMAGE(request, param);
			break;
		// The event reward list ids, personal and guild ranking included, each pair with a
		// same-named handler in UpdateResult.
		case APIAccessId.ID.WORLD_EVENT_REWARD_LIST:
			APIAccessForWorld.setRequestOnline_WORLD_EVENT_REWARD_LIST(request, param);
			break;
		case APIAccessId.ID.WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST:
			APIAccessForWorld.setRequestOnline_WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST(request, param);
			break;
		case APIAccessId.ID.WORLD_EVENT_GUILD_RANKING_REWARD_LIST:
			APIAccessForWorld.setRequestOnline_WORLD_EVENT_GUILD_RANKING_REWARD_LIST(request, param);
			break;
		case APIAccessId.ID.WORLD_ENCOUNTER_INFO:
			APIAccessForWorld.setRequestOnline_WORLD_ENCOUNTER_INFO(request, param);
			break;
		case APIAccessId.ID.WORLD_ENCOUNTER_UNLOCK_CHEST:
			APIAccessForWorld.setRequestOnline_WORLD_ENCOUNTER_UNLOCK_CHEST(request, param);
			break;
		case APIAccessId.ID.WORLD_REBIRTH_STAGE_STATUS:
			APIAccessForWorld.setRequestOnline_WORLD_REBIRTH_STAGE_STATUS(request, param);
			break;
		case APIAccessId.ID.WORLD_GET_RENTAL_DECK_LIST:
			APIAccessForWorld.setRequestOnline_WORLD_GET_RENTAL_DECK_LIST(request, param);
			break;
		// Gacha ids go to APIAccessForGacha.
		case APIAccessId.ID.GACHA_GET_LIST:
			APIAccessForGacha.setRequestOnline_GET_LIST(request, param);
			break;
		case APIAccessId.ID.GACHA_PLAY:
			APIAccessForGacha.setRequestOnline_PLAY(request, param);
			break;
		case APIAccessId.ID.GACHA_REPLAY:
			// GACHA_REPLAY shares the GACHA_PLAY builder and passes true. UpdateResult mirrors
			// this by calling updateOnline_PLAY with true, so changing what the flag means needs
			// both sides changed together.
			APIAccessForGacha.setRequestOnline_PLAY(request, param, true);
			break;
		case APIAccessId.ID.GACHA_GET_HISTORY_LIST:
			APIAccessForGacha.setRequestOnline_GET_HISTORY_LIST(request, param);
			break;
		case APIAccessId.ID.GACHA_GET_MONSTER_LIST:
			APIAccessForGacha.setRequestOnline_GET_MONSTER_LIST(request, param);
			break;
		case APIAccessId.ID.GACHA_FUJIWARA_MERCHANT:
			APIAccessForGacha.setRequestOnline_GACHA_FUJIWARA_MERCHANT(request, param);
			break;
		case APIAccessId.ID.GACHA_FUJIWARA_MERCHANT_SECOND_CHECK:
			APIAccessForGacha.setRequestOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(request, param);
			break;
		// The AFGACHA ids go to APIAccessForArtifact, which has builders named GET_LIST and PLAY
		// just like APIAccessForGacha. Only the class name tells the two apart.
		case APIAccessId.ID.AFGACHA_GET_LIST:
			APIAccessForArtifact.setRequestOnline_GET_LIST(request, param);
			break;
		case APIAccessId.ID.AFGACHA_PLAY:
			APIAccessForArtifact.setRequestOnline_PLAY(request, param);
			break;
		case APIAccessId.ID.AFGACHA_GET_HISTORY_LIST:
			APIAccessForArtifact.setRequestOnline_GET_HISTORY_LIST(request, param);
			break;
		case APIAccessId.ID.AFGACHA_GET_ARTIFACT_LIST:
			APIAccessForArtifact.setRequestOnline_GET_ARTIFACT_LIST(request, param);
			break;
		// These two return to APIAccessForGacha after the artifact block, and each has a handler
		// of the same name.
		case APIAccessId.ID.GACHA_FORCE_INFO_OPEN:
			APIAccessForGacha.setRequestOnline_GACHA_FORCE_INFO_OPEN(request, param);
			break;
		case APIAccessId.ID.GACHA_REQUEST_HEADER_COMFIRM:
			APIAccessForGacha.setRequestOnline_GACHA_REQUEST_HEADER_COMFIRM(request, param);
			break;
		// Shop ids go to APIAccessForShop. SHOP_VIPCARD_MERCHANT and SHOP_MERCHANT_POPUP_VIEW are
		// applied by handlers whose names insert GET_ and differ from these builders' names.
		case APIAccessId.ID.SHOP_GET_LIST:
			APIAccessForShop.setRequestOnline_GET_LIST(request, param);
			break;
		case APIAccessId.ID.SHOP_DUMMY_PURCHASE:
			APIAccessForShop.setRequestOnline_DUMMY_PURCHASE(request, param);
			break;
		case APIAccessId.ID.SHOP_EXCHANGE:
			APIAccessForShop.setRequestOnline_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.SHOP_FORCING_EXCHANGE:
			APIAccessForShop.setRequestOnline_FORCING_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.SHOP_GACHA_EXCHANGE:
			APIAccessForShop.setRequestOnline_GACHA_EXCHANGE(request, param);
			break;
		case APIAccessId.ID.SHOP_GET_BONUS_CRYSTAL:
			APIAccessForShop.setRequestOnline_GET_BONUS_CRYSTAL(request, param);
			break;
		case APIAccessId.ID.SHOP_RESERVE_ITEM:
			APIAccessForShop.setRequestOnline_RESERVE_ITEM(request, param);
			break;
		case APIAccessId.ID.SHOP_VIPCARD_MERCHANT:
			APIAccessForShop.setRequestOnline_VIPCARD_MERCHANT_INFO(request, param);
			break;
		case APIAccessId.ID.SHOP_MERCHANT_POPUP_VIEW:
			APIAccessForShop.setRequestOnline_SET_MERCHANT_POPUP_VIEW(request, param);
			break;
		case APIAccessId.ID.SHOP_RECOMMEND_NOTICE:
			APIAccessForShop.setRequestOnline_SHOP_RECOMMEND_NOTICE(request, param);
			break;
		case APIAccessId.ID.SHOP_PURCHASE_CHECK:
			APIAccessForShop.setRequestOnline_SHOP_PURCHASE_CHECK(request, param);
			break;
		// There is no SHOP_PURCHASE_AU case in this switch. That id is only sent with a dictionary
		// prebuilt in param.m_oDictRequest, and would otherwise reach the default warning.
		// UpdateResult still has its handler.
		case APIAccessId.ID.SHOP_PURCHASE_ANDAPP:
			APIAccessForShop.setRequestOnline_SHOP_PURCHASE_ANDAPP(request, param);
			break;
		case APIAccessId.ID.SHOP_GET_GACHA_LIST:
			APIAccessForShop.setRequestOnline_GET_GACHA_LIST(request, param);
			break;
		case APIAccessId.ID.GET_PURCHASE_CARD_INFO:
			// GET_PURCHASE_CARD_INFO is in s_selfCommonIds, so its result skips UpdateCommon and
			// is applied by updateOnline_GET_PURCHASE_CARD_INFO alone.
			APIAccessForShop.setRequestOnline_GET_PURCHASE_CARD_INFO(request, param);
			break;
		case APIAccessId.ID.SHOP_CHECK_AGE:
			APIAccessForShop.setRequestOnline_CHECK_AGE(request, param);
			break;
		case APIAccessId.ID.SHOP_STAGE_INFO:
			APIAccessForShop.setRequestOnline_SHOP_STAGE_INFO(request, param);
			break;
		case APIAccessId.ID.USER_GACHA_DATA:
			// USER_GACHA_DATA is built by APIAccessForGacha but applied by
			// APIAccessForShop.updateOnline_UPDATE_USER_GACHA_DATA. Changes to its parameters and
			// to its response parsing therefore land in two classes.
			APIAccessForGacha.setRequestOnline_USER_GACHA_DATA(request, param);
			break;
		// Mission ids go to APIAccessForMission, each with a same-named handler in UpdateResult.
		case APIAccessId.ID.MISSION_LIST:
			APIAccessForMission.setRequestOnline_MISSION_LIST(request, param);
			break;
		case APIAccessId.ID.MISSION_PRIZE_RECEIVE:
			APIAccessForMission.setRequestOnline_MISSION_PRIZE_RECEIVE(request, param);
			break;
		case APIAccessId.ID.MISSION_NEW_RESERVED:
			APIAccessForMission.setRequestOnline_MISSION_NEW_RESERVED(request, param);
			break;
		case APIAccessId.ID.MISSION_LIST_WINDOW_NEW_READ:
			APIAccessForMission.setRequestOnline_MISSION_LIST_WINDOW_NEW_READ(request, param);
			break;
		case APIAccessId.ID.MISSION_CLEAR:
			APIAccessForMission.setRequestOnline_MISSION_CLEAR(request, param);
			break;
		case APIAccessId.ID.MISSION_TUTORIAL_CHECK:
			APIAccessForMission.setRequestOnline_MISSION_TUTORIAL_CHECK(request, param);
			break;
		case APIAccessId.ID.MISSION_REWARD_SELECT_LIST:
			APIAccessForMission.setRequestOnline_MISSION_REWARD_SELECT_LIST(request, param);
			break;
		case APIAccessId.ID.MISSION_REWARD_SELECT_SUBMIT:
			APIAccessForMission.setRequestOnline_MISSION_REWARD_SELECT_SUBMIT(request, param);
			break;
		case APIAccessId.ID.MISSION_LIST_AND_RESULT:
			APIAccessForMission.setRequestOnline_MISSION_LIST_AND_RESULT(request, param);
			break;
		// Exchange ids go to APIAccessForExchange, which also owns ITEM_MENU_INFO.
		case APIAccessId.ID.EXCHANGE_TOP:
			APIAccessForExchange.setRequestOnline_EXCHANGE_TOP(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_REWARD:
			APIAccessForExchange.setRequestOnline_EXCHANGE_REWARD(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_WORKSHOP_TOP:
			APIAccessForExchange.setRequestOnline_EXCHANGE_WORKSHOP_TOP(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_WORKSHOP_EXEC:
			APIAccessForExchange.setRequestOnline_EXCHANGE_WORKSHOP_EXEC(request, param);
			break;
		case APIAccessId.ID.ITEM_MENU_INFO:
			APIAccessForExchange.setRequestOnline_ITEM_MENU_INFO(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_GACHA_SP_TOP:
			APIAccessForExchange.setRequestOnline_EXCHANGE_GACHA_SP_TOP(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_GACHA_SP_REWARD:
			APIAccessForExchange.setRequestOnline_EXCHANGE_GACHA_SP_REWARD(request, param);
			break;
		case APIAccessId.ID.EXCHANGE_FORCE_GACHA_SP:
			// EXCHANGE_FORCE_GACHA_SP is the other id in s_selfCommonIds, so its result skips
			// UpdateCommon and only its own handler applies it.
			APIAccessForExchange.setRequestOnline_EXCHANGE_FORCE_GACHA_SP(request, param);
			break;
		// Social ids go to APIAccessForSocial, including the two TWEET_LIFE_RECOVERY ids, and each
		// has a handler in UpdateResult.
		case APIAccessId.ID.SOCIAL_FACEBOOK_FRIEND_LIST:
			APIAccessForSocial.setRequestOnline_FACEBOOK_FRIEND_LIST(request, param);
			break;
		case APIAccessId.ID.SOCIAL_FACEBOOK_FRIEND_FETCH:
			APIAccessForSocial.setRequestOnline_FACEBOOK_FRIEND_FETCH(request, param);
			break;
		case APIAccessId.ID.SOCIAL_INVITE_REGIST:
			APIAccessForSocial.setRequestOnline_INVITE_REGIST(request, param);
			break;
		case APIAccessId.ID.SOCIAL_INVITE_COMPLETE:
			APIAccessForSocial.setRequestOnline_INVITE_COMPLETE(request, param);
			break;
		case APIAccessId.ID.SOCIAL_FRIEND_INVITE:
			APIAccessForSocial.setRequestOnline_FRIEND_INVITE(request, param);
			break;
		case APIAccessId.ID.SOCIAL_FRIEND_INVITE_TOP:
			APIAccessForSocial.setRequestOnline_FRIEND_INVITE_TOP(request, param);
			break;
		case APIAccessId.ID.SOCIAL_SEND_CAMPAIGN_CODE:
			APIAccessForSocial.setRequestOnline_SEND_CAMPAIGN_CODE(request, param);
			break;
		case APIAccessId.ID.SOCIAL_INVITED_LIST:
			APIAccessForSocial.setRequestOnline_SOCIAL_INVITED_LIST(request, param);
			break;
		case APIAccessId.ID.SOCIAL_REWARD_CODE_REGIST:
			APIAccessForSocial.setRequestOnline_REWARD_CODE_REGIST(request, param);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_LOGIN_GET:
			APIAccessForSocial.setRequestOnline_LOBI_LOGIN_GET(request, param);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_SET_RECORDING:
			APIAccessForSocial.setRequestOnline_LOBI_SET_RECORDING(request, param);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_SET_SHARE:
			APIAccessForSocial.setRequestOnline_LOBI_SET_SHARE(request, param);
			break;
		case APIAccessId.ID.SOCIAL_LINE_URLSCHEME_INFO:
			APIAccessForSocial.setRequestOnline_LINE_URLSCHEME_INFO(request, param);
			break;
		case APIAccessId.ID.SOCIAL_COMMUNITY_INFO:
			APIAccessForSocial.setRequestOnline_COMMUNITY_INFO(request, param);
			break;
		case APIAccessId.ID.TWEET_LIFE_RECOVERY_INFO:
			APIAccessForSocial.setRequestOnline_TWEET_LIFE_RECOVERY_INFO(request, param);
			break;
		case APIAccessId.ID.TWEET_LIFE_RECOVERY:
			APIAccessForSocial.setRequestOnline_TWEET_LIFE_RECOVERY(request, param);
			break;
		// Tutorial ids go to APIAccessForTutorial, and all four have handlers in UpdateResult.
		case APIAccessId.ID.TUTORIAL_SET_STEP:
			APIAccessForTutorial.setRequestOnline_SET_STEP(request, param);
			break;
		case APIAccessId.ID.ADDITIONAL_TUTORIAL_SET_STEP:
			APIAccessForTutorial.setRequestOnline_ADDITIONA_TUTORIAL_SET_STEP(request, param);
			break;
		case APIAccessId.ID.TUTORIAL_END:
			APIAccessForTutorial.setRequestOnline_END(request, param);
			break;
		case APIAccessId.ID.TUTORIAL_CHECK_ACTION:
			APIAccessForTutorial.setRequestOnline_TUTORIAL_CHECK_ACTION(request, param);
			break;
		case APIAccessId.ID.GUEST_PAY_LIFE:
			// GUEST_PAY_LIFE is built by a world builder and has no UpdateResult case, so only
			// UpdateCommon applies what it returns.
			APIAccessForWorld.setRequestOnline_DUNGEON_GUEST_FILL_LIFE(request, param);
			break;
		// Brother ids go to APIAccessForBrother, each with a same-named handler in UpdateResult.
		case APIAccessId.ID.BROTHER_LIST:
			APIAccessForBrother.setRequestOnline_BROTHER_LIST(request, param);
			break;
		case APIAccessId.ID.BROTHER_APPLY:
			APIAccessForBrother.setRequestOnline_BROTHER_APPLY(request, param);
			break;
		case APIAccessId.ID.BROTHER_APPROVE:
			APIAccessForBrother.setRequestOnline_BROTHER_APPROVE(request, param);
			break;
		case APIAccessId.ID.BROTHER_DENY:
			APIAccessForBrother.setRequestOnline_BROTHER_DENY(request, param);
			break;
		case APIAccessId.ID.BROTHER_DEVIATE:
			APIAccessForBrother.setRequestOnline_BROTHER_DEVIATE(request, param);
			break;
		case APIAccessId.ID.BROTHER_SEARCH:
			APIAccessForBrother.setRequestOnline_BROTHER_SEARCH(request, param);
			break;
		case APIAccessId.ID.BROTHER_UPDATE_MARK:
			APIAccessForBrother.setRequestOnline_BROTHER_UPDATE_MARK(request, param);
			break;
		case APIAccessId.ID.BROTHER_GET_NEW:
			APIAccessForBrother.setRequestOnline_BROTHER_GET_NEW(request, param);
			break;
		case APIAccessId.ID.BROTHER_PUSH_MULTI_CALL:
			APIAccessForBrother.setRequestOnline_BROTHER_PUSH_MULTI_CALL(request, param);
			break;
		case APIAccessId.ID.BROTHER_GET_MULTI_CALLER:
			APIAccessForBrother.setRequestOnline_BROTHER_GET_MULTI_CALLER(request, param);
			break;
		// Debug ids go to APIAccessForDebug. DEBUG_API_MAX_STAT_MONSTER is the only one without an
		// UpdateResult case, so its result reaches the client through UpdateCommon alone.
		case APIAccessId.ID.DEBUG_API_LIFE:
			APIAccessForDebug.setRequestOnline_DEBUG_LIFE_RECOVER(request, param);
			break;
		case APIAccessId.ID.DEBUG_API_MONSTER:
			APIAccessForDebug.setRequestOnline_DEBUG_MONSTER_AQUIRE(request, param);
			break;
		case APIAccessId.ID.DEBUG_API_WORLD:
			APIAccessForDebug.setRequestOnline_DEBUG_WORLD_CLEAR(request, param);
			break;
		case APIAccessId.ID.DEBUG_API_SOUL:
			APIAccessForDebug.setRequestOnline_DEBUG_SOUL_AQUIRE(request, param);
			break;
		case APIAccessId.ID.DEBUG_API_MAX_STAT_MONSTER:
			APIAccessForDebug.setRequestOnline_DEBUG_MAX_STAT_MONSTER_ACQUIRE(request, param);
			break;
		// Ranking ids go to APIAccessForRanking with GET_* builder names. Each has a handler of
		// the same name.
		case APIAccessId.ID.API_RANKING_LIST:
			APIAccessForRanking.setRequestOnline_GET_EVENT_RANKING(request, param);
			break;
		case APIAccessId.ID.API_RANKING_RATE_LIST:
			APIAccessForRanking.setRequestOnline_GET_EVENT_RANKING_RATE(request, param);
			break;
		case APIAccessId.ID.API_RANKING_BORDER_LIST:
			APIAccessForRanking.setRequestOnline_GET_EVENT_RANKING_BORDER_LIST(request, param);
			break;
		case APIAccessId.ID.API_RANKING_GUILD_EVENT:
			APIAccessForRanking.setRequestOnline_GET_GUILD_EVENT_RANKING(request, param);
			break;
		// Arena ids go to APIAccessForArena. Some ids are mixed-case, such as API_ArenaTop, while
		// their builders use upper-case names.
		case APIAccessId.ID.API_ArenaUserInfo:
			APIAccessForArena.setRequestOnline_ARENA_USER_INFO(request, param);
			break;
		case APIAccessId.ID.API_ArenaTop:
			APIAccessForArena.setRequestOnline_ARENA_TOP(request, param);
			break;
		case APIAccessId.ID.ARENA_USER_BATTLE_HISTORY:
			APIAccessForArena.setRequestOnline_ARENA_USER_BattleHistory(request, param);
			break;
		case APIAccessId.ID.ARENA_BATTLE_DETAIL_HISTORY:
			APIAccessForArena.setRequestOnline_ARENA_BATTLE_DETAIL_HISTORY(request, param);
			break;
		case APIAccessId.ID.API_ArenaFriendRoomInfo:
			APIAccessForArena.setRequestOnline_ARENA_FRIEND_ROOM_INFO(request, param);
			break;
		case APIAccessId.ID.ARENA_BATTLE_RESULT:
			APIAccessForArena.setRequestOnline_ARENA_BATTLE_RESULT(request, param);
			break;
		case APIAccessId.ID.ANARIZE_FRIEND_INVITE:
			// ANARIZE_FRIEND_INVITE has no UpdateResult case, so only UpdateCommon reads its
			// reply.
			APIAccessForAnarize.setRequestOnline_FRIEND_INVITE(request, param);
			break;
		case APIAccessId.ID.SCHEME_REFERER:
			// SCHEME_REFERER is grouped here but built and applied by APIAccessForSystem.
			APIAccessForSystem.setRequestOnline_SCHEME_REFERER(request, param);
			break;
		// Championship ids go to APIAccessForChampionship. CHAMPIONSHIP_ADVICE has no case here,
		// yet UpdateResult applies it, so it too is only sent prebuilt.
		case APIAccessId.ID.CHAMPIONSHIP_TOP:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_TOP(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_MATCH_ENTRY:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_MATCH_ENTRY(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_MATCH_STATUS:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_MATCH_STATUS(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_ROUND_CONFIRM:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_ROUND_CONFIRM(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_BATTLE_RESULT:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_BATTLE_RESULT(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_BATTLE_HISTORY(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_SCHEDULE:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_SCHEDULE(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_SEED_USER:
			// CHAMPIONSHIP_SEED_USER maps to the SEED_USER_LIST builder, and its handler uses the
			// same longer name.
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_SEED_USER_LIST(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_HEADING:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_HEADING(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_CALENDAR_INFO:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_CALENDAR_INFO(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_CALENDAR_STAMP_UPDATE:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_CALENDAR_STAMP_UPDATE(request, param);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_COIN_LIST:
			APIAccessForChampionship.setRequestOnline_CHAMPIONSHIP_COIN_LIST(request, param);
			break;
		case APIAccessId.ID.ARTIFACT_DECK_EDIT:
			APIAccessForArtifact.setRequestOnline_ARTIFACT_DECK_EDIT(request, param);
			break;
		case APIAccessId.ID.UNDERGROUND_INFO:
			// UNDERGROUND_INFO is separate from WORLD_UNDERGROUND_STAGE_INFO above, and each has
			// its own builder and handler in APIAccessForWorld.
			APIAccessForWorld.setRequestOnline_UNDERGROUND_INFO(request, param);
			break;
		case APIAccessId.ID.WEAPON_EQUIP:
			// Weapon ids go to APIAccessForWeapon, whose common owned-weapons handler also runs in
			// UpdateCommon before these handlers.
			APIAccessForWeapon.setRequestOnline_WEAPON_EQUIP(request, param);
			break;
		case APIAccessId.ID.WEAPON_ASSETBUNDLE:
			APIAccessForWeapon.setRequestOnline_WEAPON_ASSETBUNDLE(request, param);
			break;
		// Chat ids go to APIAccessForChat. CHAT_GET_LIST maps to the GET_LOG_LIST builder and
		// handler.
		case APIAccessId.ID.CHAT_GET_LIST:
			APIAccessForChat.setRequestOnline_GET_LOG_LIST(request, param);
			break;
		case APIAccessId.ID.CHAT_SEND_MESSAGE:
			APIAccessForChat.setRequestOnline_SEND_MESSAGE(request, param);
			break;
		case APIAccessId.ID.CHAT_ROOM_LIST:
			APIAccessForChat.setRequestOnline_ROOM_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_USER_RECRUIT:
			// Guild ids go to APIAccessForGuild. Here the recruit builder gets the caller's param,
			// so addCReq is honoured. setRequestOnline_GUILD_JOIN calls the same builder with a
			// null param, which forces it off.
			APIAccessForGuild.setRequestOnline_GUILD_USER_RECRUIT(request, param);
			break;
		case APIAccessId.ID.GUILD_USER_INVITE_LIST:
			APIAccessForGuild.setRequestOnline_GUILD_USER_INVITE_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_INFO:
			// A single GUILD_INFO id may put up to three request ids on the request (info, member
			// list and activity log), depending on the addMLReq and addALReq flags in param.
			APIAccessForGuild.setRequestOnline_GUILD_INFO(request, param);
			break;
		case APIAccessId.ID.GUILD_MEMBER_LIST:
			APIAccessForGuild.setRequestOnline_GUILD_MEMBER_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_LIST:
			APIAccessForGuild.setRequestOnline_GUILD_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_RECRUIT_LIST:
			APIAccessForGuild.setRequestOnline_GUILD_RECRUIT_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_SEARCH_MEMBER_CANDIDATE:
			APIAccessForGuild.setRequestOnline_GUILD_SEARCH_MEMBER_CANDIDATE(request, param);
			break;
		case APIAccessId.ID.GUILD_CREATE:
			APIAccessForGuild.setRequestOnline_GUILD_CREATE(request, param);
			break;
		case APIAccessId.ID.GUILD_UPDATE_INFO:
			APIAccessForGuild.setRequestOnline_GUILD_UPDATE_INFO(request, param);
			break;
		case APIAccessId.ID.GUILD_JOIN_REPLY:
			// Five ids share setRequestOnline_GUILD_TARGET_USER and differ only in the REQUEST_ID
			// passed through. Only GUILD_INVITE_REQUEST has a handler in UpdateResult.
			// GUILD_JOIN_REPLY, GUILD_EXPEL, GUILD_INVITE_CANCEL and GUILD_UPDATE_MEMBER_ROLE get
			// the common pass only.
			APIAccessForGuild.setRequestOnline_GUILD_TARGET_USER(request, param, APIRequest.REQUEST_ID.GUILD_JOIN_REPLY);
			break;
		case APIAccessId.ID.GUILD_EXPEL:
			APIAccessForGuild.setRequestOnline_GUILD_TARGET_USER(request, param, APIRequest.REQUEST_ID.GUILD_EXPEL);
			break;
		case APIAccessId.ID.GUILD_INVITE_CANCEL:
			APIAccessForGuild.setRequestOnline_GUILD_TARGET_USER(request, param, APIRequest.REQUEST_ID.GUILD_INVITE_CANCEL);
			break;
		case APIAccessId.ID.GUILD_UPDATE_MEMBER_ROLE:
			APIAccessForGuild.setRequestOnline_GUILD_TARGET_USER(request, param, APIRequest.REQUEST_ID.GUILD_UPDATE_MEMBER_ROLE);
			break;
		case APIAccessId.ID.GUILD_INVITE_REQUEST:
			APIAccessForGuild.setRequestOnline_GUILD_TARGET_USER(request, param, APIRequest.REQUEST_ID.GUILD_INVITE_REQUEST);
			break;
		case APIAccessId.ID.GUILD_JOIN_REQUEST:
			// GUILD_JOIN_REQUEST, GUILD_JOIN_CANCEL and GUILD_INVITE_REPLY share
			// setRequestOnline_GUILD_JOIN. It stacks the active-profile and recruit ids behind the
			// given one, and all three share updateOnline_GUILD_JOIN.
			APIAccessForGuild.setRequestOnline_GUILD_JOIN(request, param, APIRequest.REQUEST_ID.GUILD_JOIN_REQUEST);
			break;
		case APIAccessId.ID.GUILD_LEAVE:
			// GUILD_LEAVE and GUILD_BREAK_UP send only gdId under their own REQUEST_ID. They share
			// a handler that resets the client's guild state without reading the reply.
			APIAccessForGuild.setRequestOnline_GUILD_LEAVE(request, param, APIRequest.REQUEST_ID.GUILD_LEAVE);
			break;
		case APIAccessId.ID.GUILD_BREAK_UP:
			APIAccessForGuild.setRequestOnline_GUILD_LEAVE(request, param, APIRequest.REQUEST_ID.GUILD_BREAK_UP);
			break;
		case APIAccessId.ID.GUILD_JOIN_CANCEL:
			APIAccessForGuild.setRequestOnline_GUILD_JOIN(request, param, APIRequest.REQUEST_ID.GUILD_JOIN_CANCEL);
			break;
		case APIAccessId.ID.GUILD_INVITE_REPLY:
			APIAccessForGuild.setRequestOnline_GUILD_JOIN(request, param, APIRequest.REQUEST_ID.GUILD_INVITE_REPLY);
			break;
		case APIAccessId.ID.OLDBROTHER_LIST:
			// The OLDBROTHER id has its own class, separate from APIAccessForBrother.
			APIAccessForOldBrother.setRequestOnline_OLDBROTHER_LIST(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_TOP:
			// Guild war ids go to APIAccessForGuildWar, each with a same-named handler in
			// UpdateResult.
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_TOP(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_STAGE_INFO:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_STAGE_INFO(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_PARTY:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_PARTY(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_SET_PARTY:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_SET_PARTY(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_SET_DEFENSE_DECK:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_SET_DEFENSE_DECK(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_BATTLE_START:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_BATTLE_START(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_BATTLE_RESULT:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_BATTLE_RESULT(request, param);
			break;
		case APIAccessId.ID.GUILD_WAR_DAILY_RANKING:
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_DAILY_RANKING(request, param);
			break;
		case APIAccessId.ID.SYSTEM_GET_PC_TRANSFER_CODE:
			// The PC transfer and PC user ids are built and applied by APIAccessForSystem,
			// although they are listed after the guild war block.
			APIAccessForSystem.setRequestOnline_GET_PC_TRANSFER_CODE(request, param);
			break;
		case APIAccessId.ID.SYSTEM_PC_TRANSFER:
			APIAccessForSystem.setRequestOnline_SYSTEM_PC_TRANSFER(request, param);
			break;
		case APIAccessId.ID.SYSTEM_CHECK_PC_USER:
			APIAccessForSystem.setRequestOnline_SYSTEM_CHECK_PC_USER(request, param);
			break;
		case APIAccessId.ID.SYSTEM_UPDATE_PC_USER:
			APIAccessForSystem.setRequestOnline_SYSTEM_UPDATE_PC_USER(request, param);
			break;
		case APIAccessId.ID.ASTRAL_TOP:
			// ASTRAL_TOP has its own class and a matching handler.
			APIAccessForAstral.setRequestOnline_ASTRAL_TOP(request, param);
			break;
		case APIAccessId.ID.GUID_CHECK:
			// GUID_CHECK and GUID_RESTORE go to APIAccessForSystem and have handlers in
			// UpdateResult.
			APIAccessForSystem.setRequestOnline_GUID_CHECK(request, param);
			break;
		case APIAccessId.ID.GUID_RESTORE:
			APIAccessForSystem.setRequestOnline_GUID_RESTORE(request, param);
			break;
		case APIAccessId.ID.GET_SYSTEM_CONF:
			// GET_SYSTEM_CONF needs no parameters, so its id is set directly. false is the same
			// flag value setRequestOnline_GUILD_USER_RECRUIT passes when addCReq is off. Its reply
			// is still applied by a case in UpdateResult.
			request.SetRequestId(APIRequest.REQUEST_ID.GET_SYSTEM_CONF, false);
			break;
		case APIAccessId.ID.WORLD_GET_EVENT_INFO:
			// イベント情報は共通情報として返り、UpdateResult の共通処理で反映されます
			request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
			break;
		default:
			// An unknown id only logs a warning. The method adds nothing to the request, raises
			// nothing, and leaves the caller to send whatever the request already holds.
			Debug.LogWarning("APIAccessOnline: no request for " + id);
			break;
		}
	}

	/// <summary>
	/// id の通信の結果を反映します（共通情報を先に、次に id ごとの情報）
	/// </summary>
	public static void UpdateResult(APIAccessId.ID id, APIRequestResult result)
	{
		// Array.IndexOf returns -1 for an id that is not in the array. For example, SHOP_GET_LIST
		// gives -1, so UpdateCommon runs. GET_PURCHASE_CARD_INFO gives 0 and
		// EXCHANGE_FORCE_GACHA_SP gives 1, so both skip it.
		if (System.Array.IndexOf(s_selfCommonIds, id) < 0)
		{
			UpdateCommon(result);
		}

		// There is no default case. An id without a case here, such as GET_USER_DATA_ALL or four
		// of the guild target-user ids, is applied only by UpdateCommon above. The two ids in
		// s_selfCommonIds would be applied by nothing without their cases.
		switch (id)
		{
		// System handlers come from APIAccessForSystem and run after UpdateCommon has refreshed
		// user data.
		case APIAccessId.ID.SYSTEM_START:
			APIAccessForSystem.updateOnline_START(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_PROFILE_INFO:
			APIAccessForSystem.updateOnline_GET_USER_PROFILE_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_MONSTER_INFO:
			APIAccessForSystem.updateOnline_GET_MONSTER_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_SET_OPTION:
			APIAccessForSystem.updateOnline_SET_OPTION(result);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_NAME:
			APIAccessForSystem.updateOnline_SET_USER_NAME(result);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_COMMENT:
			APIAccessForSystem.updateOnline_SET_USER_COMMENT(result);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_LEADER:
			APIAccessForSystem.updateOnline_SET_USER_LEADER(result);
			break;
		case APIAccessId.ID.SYSTEM_SET_USER_PROFILE:
			// setRequestOnline_SET_USER_PROFILE がプロフィール取得(GET_USER_PROFILE_INFO)も積むので、その応答を反映します
			APIAccessForSystem.updateOnline_GET_USER_PROFILE_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_LOGIN:
			APIAccessForSystem.updateOnline_LOGIN(result);
			break;
		// GET_SYSTEM_CONF has no builder, yet its reply is applied here. WORLD_GET_EVENT_INFO,
		// which is set the same way, has no case and relies on UpdateCommon's event handler
		// instead.
		case APIAccessId.ID.GET_SYSTEM_CONF:
			APIAccessForSystem.updateOnline_GET_SYSTEM_CONF(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_GLOBAL_ANNOUNCEMENT:
			// Despite its COMMON_ prefix, the announcement handler runs only for this id and is
			// not called from UpdateCommon.
			APIAccessForSystem.updateOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(result);
			break;
		case APIAccessId.ID.SYSTEM_RESERVE_USER_REPAYMENT:
			APIAccessForSystem.updateOnline_RESERVE_USER_REPAYMENT(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST:
			APIAccessForSystem.updateOnline_GET_INFORMATION_LIST(result);
			break;
		case APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_RECEIVE:
			APIAccessForSystem.updateOnline_PRESENT_CAMPAIGN_RECEIVE(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_MASTER_DATA_INFO:
			APIAccessForSystem.updateOnline_GET_MASTER_DATA_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_ASSET_BUNDLE_INFO:
			APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_RECOVER_STAMINA_ALL:
			APIAccessForSystem.updateOnline_RECOVER_STAMINA_ALL(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_TRANSFER_CODE:
			APIAccessForSystem.updateOnline_GET_TRANSFER_CODE(result);
			break;
		case APIAccessId.ID.SYSTEM_SEND_TRANSFER_CODE:
			APIAccessForSystem.updateOnline_SEND_TRANSFER_CODE(result);
			break;
		case APIAccessId.ID.SAVE_USER_MAIL_ADDRESS:
			APIAccessForSystem.updateOnline_SAVE_USER_MAIL_ADDRESS(result);
			break;
		case APIAccessId.ID.SEND_ADDRESS_TRANSFER_CODE:
			APIAccessForSystem.updateOnline_SEND_ADDRESS_TRANSFER_CODE(result);
			break;
		case APIAccessId.ID.GET_ANY_USERINFO:
			APIAccessForSystem.updateOnline_GET_ANY_USERINFO(result);
			break;
		case APIAccessId.ID.SAVE_LATEST_USER_DEVICE:
			APIAccessForSystem.updateOnline_SAVE_LATEST_USER_DEVICE(result);
			break;
		case APIAccessId.ID.SAVE_ONCE_STATUS:
			APIAccessForSystem.updateOnline_SAVE_ONCE_STATUS(result);
			break;
		case APIAccessId.ID.SAVE_ACTION_STATUS:
			APIAccessForSystem.updateOnline_SAVE_ACTION_STATUS(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_STAR_PIECE_INFO:
			APIAccessForSystem.updateOnline_GET_STAR_PIECE_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_COMPASS_SUPPORT_URL:
			APIAccessForSystem.updateOnline_GET_COMPASS_SUPPORT_URL(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_TRANSFER_DESCRIPTION_URL:
			APIAccessForSystem.updateOnline_GET_TRANSFER_DESCRIPTION_URL(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_SOKET_SERVER_URL:
			APIAccessForSystem.updateOnline_GET_SOKET_SERVER_URL(result);
			break;
		case APIAccessId.ID.INFORMATION_GET_PRESENT:
			APIAccessForSystem.updateOnline_INFORMATION_GET_PRESENT(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_RECORD_INFO:
			APIAccessForSystem.updateOnline_SYSTEM_GET_RECORD_INFO(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_FASTEST_CONF:
			APIAccessForSystem.updateOnline_GET_FASTEST_CONF(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_EVENT_LIST_ITEM:
			APIAccessForSystem.updateOnline_GET_EVENT_LIST_ITEM(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_DATA:
			APIAccessForSystem.updateOnline_GET_USER_COMPLETION_DATA(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD_DATA:
			APIAccessForSystem.updateOnline_GET_USER_COMPLETION_REWARD_DATA(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_MONSTER:
			APIAccessForSystem.updateOnline_GET_USER_COMPLETION_MONSTER(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD:
			APIAccessForSystem.updateOnline_GET_USER_COMPLETION_REWARD(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_SERIES_REWARD:
			APIAccessForSystem.updateOnline_GET_USER_COMPLETION_SERIES_REWARD(result);
			break;
		case APIAccessId.ID.SYSTEM_PRESENT_INFO_ITEM_RECEIVE:
			APIAccessForSystem.updateOnline_PRESENT_INFO_ITEM_RECEIVE(result);
			break;
		// Monster handlers run after UpdateCommon has applied any owned-monster, material, stone,
		// seed and berry blocks in the same result.
		case APIAccessId.ID.MONSTER_POWER_UP:
			APIAccessForMonster.updateOnline_POWER_UP(result);
			break;
		case APIAccessId.ID.MONSTER_EVOLUTION:
			APIAccessForMonster.updateOnline_EVOLUTION(result);
			break;
		case APIAccessId.ID.MONSTER_EVOLUTION_SOUL:
			APIAccessForMonster.updateOnline_MONSTER_EVOLUTION_SOUL(result);
			break;
		case APIAccessId.ID.MONSTER_STONE_EXCHANGE:
			APIAccessForMonster.updateOnline_MONSTER_STONE_EXCHANGE(result);
			break;
		case APIAccessId.ID.MONSTER_SEED_EXCHANGE:
			APIAccessForMonster.updateOnline_MONSTER_SEED_EXCHANGE(result);
			break;
		case APIAccessId.ID.MONSTER_BERRY_EXCHANGE:
			APIAccessForMonster.updateOnline_MONSTER_BERRY_EXCHANGE(result);
			break;
		case APIAccessId.ID.MONSTER_SOUL_BURST:
			APIAccessForMonster.updateOnline_MONSTER_SOUL_BURST(result);
			break;
		case APIAccessId.ID.MONSTER_ABILITY_UNLOC:
			APIAccessForMonster.updateOnline_MONSTER_ABILITY_UNLOC(result);
			break;
		case APIAccessId.ID.MONSTER_ABILITY_UNLOC_NEED_POINT:
			APIAccessForMonster.updateOnline_MONSTER_ABILITY_UNLOC_NEED_POINT(result);
			break;
		case APIAccessId.ID.MONSTER_SEARCH_MATERIAL:
			APIAccessForMonster.updateOnline_SEARCH_MATERIAL(result);
			break;
		case APIAccessId.ID.MONSTER_SEARCH_GACHA:
			APIAccessForMonster.updateOnline_MONSTER_SEARCH_GACHA(result);
			break;
		case APIAccessId.ID.MONSTER_SET_PARTY_ALL:
			APIAccessForMonster.updateOnline_SET_PARTY_ALL(result);
			break;
		case APIAccessId.ID.MONSTER_SET_DECK_EXTEND:
			APIAccessForMonster.updateOnline_SET_DECK_EXTEND(result);
			break;
		case APIAccessId.ID.MONSTER_ASSETBUNDLE:
			APIAccessForMonster.updateOnline_ASSETBUNDLE(result);
			break;
		case APIAccessId.ID.MONSTER_SYNERGY_MONSTER_PARTY_LIST:
			APIAccessForMonster.updateOnline_SYNERGY_MONSTER_PARTY_LIST(result);
			break;
		case APIAccessId.ID.MONSTER_SET_DECK_GROUP:
			APIAccessForMonster.updateOnline_SET_DECK_GROUP(result);
			break;
		case APIAccessId.ID.MONSTER_SEND_WATCH_COUNT:
			APIAccessForMonster.updateOnline_SEND_WATCH_COUNT(result);
			break;
		case APIAccessId.ID.SEASONAL_MONSTER_LIST_EX:
			APIAccessForMonster.updateOnline_SEASONAL_MONSTER_LIST_EX(result);
			break;
		case APIAccessId.ID.SEASONAL_EVENT_LIST:
			APIAccessForMonster.updateOnline_SEASONAL_EVENT_LIST(result);
			break;
		case APIAccessId.ID.MONSTER_SKIN_CHANGE:
			// By the time this runs, updateOnline_COMMON_GET_USER_MONSTER_SKINS in UpdateCommon
			// has already applied any skin list that came with the response.
			APIAccessForMonsterSkin.updateOnline_MONSTER_SKIN_CHANGE(result);
			break;
		// World handlers run after the common world handlers at the end of UpdateCommon.
		case APIAccessId.ID.WORLD_DUNGEON_START:
			APIAccessForWorld.updateOnline_DUNGEON_START(result);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_RESULT:
			APIAccessForWorld.updateOnline_DUNGEON_RESULT(result);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_RESULT_RETIRE:
			APIAccessForWorld.updateOnline_DUNGEON_RESULT_RETIRE(result);
			break;
		case APIAccessId.ID.WORLD_FILLING:
			APIAccessForWorld.updateOnline_DUNGEON_FILLING(result);
			break;
		case APIAccessId.ID.WORLD_DUNGEON_CONTINUE:
			APIAccessForWorld.updateOnline_DUNGEON_CONTINUE(result);
			break;
		case APIAccessId.ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE:
			// This is the save id's own handler. UpdateCommon has already run
			// updateOnline_COMMON_WORLD_MAP_ACTION_INFO on the same result before it reaches this
			// point.
			APIAccessForWorld.updateOnline_COMMON_WORLD_MAP_ACTION_INFO_SAVE(result);
			break;
		case APIAccessId.ID.WORLD_GET_STAGE_HINT:
			APIAccessForWorld.updateOnline_GET_WORLD_STAGE_HINT(result);
			break;
		case APIAccessId.ID.WORLD_GET_RESUME_INFO:
			APIAccessForWorld.updateOnline_WORLD_RESUME_INFO(result);
			break;
		case APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO:
			// The builder for this id is setRequestOnline_WORLD_GET_GACHA_MERCHANT_INFO. The
			// handler name differs, so look for both names when changing either one.
			APIAccessForWorld.updateOnline_GET_WORLD_REQUEST_SECRET_GACHA_MERCHANT(result);
			break;
		case APIAccessId.ID.WORLD_GET_TOWER_MAP_INFO:
			APIAccessForWorld.updateOnline_WORLD_GET_TOWER_MAP_INFO(result);
			break;
		case APIAccessId.ID.WORLD_UNLOCK_GATE:
			APIAccessForWorld.updateOnline_WORLD_UNLOCK_GATE(result);
			break;
		case APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO:
			APIAccessForWorld.updateOnline_WORLD_GET_DAILY_EVENT_INFO(result);
			break;
		case APIAccessId.ID.WORLD_DROP_ITEM_PRIZE_INFO:
			APIAccessForWorld.updateOnline_WORLD_DROP_ITEM_PRIZE_INFO(result);
			break;
		case APIAccessId.ID.WORLD_STAGE_INFO:
			APIAccessForWorld.updateOnline_WORLD_STAGE_INFO(result);
			break;
		case APIAccessId.ID.WORLD_ACTIVITY_LOG:
			APIAccessForWorld.updateOnline_WORLD_ACTIVITY_LOG(result);
			break;
		case APIAccessId.ID.WORLD_SOLO_TOWER_INFO:
			APIAccessForWorld.updateOnline_WORLD_SOLO_TOWER_INFO(result);
			break;
		case APIAccessId.ID.WORLD_EVENT_SCHEDULE_PUSH_RESERVATION:
			APIAccessForWorld.updateOnline_WORLD_EVENT_SCHEDULE_PUSH_RESERVATION(result);
			break;
		case APIAccessId.ID.WORLD_GET_EVENT_SINGLE_DETAIL:
			APIAccessForWorld.updateOnline_WORLD_EVENT_SINGLE_DETAIL(result);
			break;
		case APIAccessId.ID.WORLD_UNDERGROUND_STAGE_INFO:
			APIAccessForWorld.updateOnline_WORLD_UNDERGROUND_STAGE_INFO(result);
			break;
		case APIAccessId.ID.WORLD_GUILD_RAID_INFO:
			APIAccessForWorld.updateOnline_WORLD_GUILD_RAID_INFO(result);
			break;
		case APIAccessId.ID.WORLD_GUILD_RAID_MINI_INFO:
			APIAccessForWorld.updateOnline_WORLD_GUILD_RAID_MINI_INFO(result);
			break;
		case APIAccessId.ID.WORLD_GUILD_RAID_TURN_DAMAGE:
			APIAccessForWorld.updateOnline_WORLD_GUILD_RAID_TURN_DAMAGE(result);
			break;
		case APIAccessId.ID.WORLD_EVENT_REWARD_LIST:
			APIAccessForWorld.updateOnline_WORLD_EVENT_REWARD_LIST(result);
			break;
		case APIAccessId.ID.WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST:
			APIAccessForWorld.updateOnline_WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST(result);
			break;
		case APIAccessId.ID.WORLD_EVENT_GUILD_RANKING_REWARD_LIST:
			APIAccessForWorld.updateOnline_WORLD_EVENT_GUILD_RANKING_REWARD_LIST(result);
			break;
		case APIAccessId.ID.WORLD_ENCOUNTER_INFO:
			APIAccessForWorld.updateOnline_WORLD_ENCOUNTER_INFO(result);
			break;
		case APIAccessId.ID.WORLD_ENCOUNTER_UNLOCK_CHEST:
			APIAccessForWorld.updateOnline_WORLD_ENCOUNTER_UNLOCK_CHEST(result);
			break;
		case APIAccessId.ID.WORLD_REBIRTH_STAGE_STATUS:
			APIAccessForWorld.updateOnline_WORLD_REBIRTH_STAGE_STATUS(result);
			break;
		case APIAccessId.ID.WORLD_GET_RENTAL_DECK_LIST:
			APIAccessForWorld.updateOnline_WORLD_GET_RENTAL_DECK_LIST(result);
			break;
		// Gacha handlers come from APIAccessForGacha, with the artifact gacha handlers from
		// APIAccessForArtifact just below.
		case APIAccessId.ID.GACHA_GET_LIST:
			APIAccessForGacha.updateOnline_GET_LIST(result);
			break;
		case APIAccessId.ID.GACHA_PLAY:
			APIAccessForGacha.updateOnline_PLAY(result);
			break;
		case APIAccessId.ID.GACHA_REPLAY:
			// The true flag must match the one the builder passes for GACHA_REPLAY.
			APIAccessForGacha.updateOnline_PLAY(result, true);
			break;
		case APIAccessId.ID.GACHA_GET_HISTORY_LIST:
			APIAccessForGacha.updateOnline_GET_HISTORY_LIST(result);
			break;
		case APIAccessId.ID.GACHA_GET_MONSTER_LIST:
			APIAccessForGacha.updateOnline_GET_MONSTER_LIST(result);
			break;
		case APIAccessId.ID.GACHA_FUJIWARA_MERCHANT:
			APIAccessForGacha.updateOnline_GACHA_FUJIWARA_MERCHANT(result);
			break;
		case APIAccessId.ID.GACHA_FUJIWARA_MERCHANT_SECOND_CHECK:
			APIAccessForGacha.updateOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(result);
			break;
		case APIAccessId.ID.AFGACHA_GET_LIST:
			APIAccessForArtifact.updateOnline_GET_LIST(result);
			break;
		case APIAccessId.ID.AFGACHA_PLAY:
			APIAccessForArtifact.updateOnline_PLAY(result);
			break;
		case APIAccessId.ID.AFGACHA_GET_HISTORY_LIST:
			APIAccessForArtifact.updateOnline_GET_HISTORY_LIST(result);
			break;
		case APIAccessId.ID.AFGACHA_GET_ARTIFACT_LIST:
			APIAccessForArtifact.updateOnline_GET_ARTIFACT_LIST(result);
			break;
		case APIAccessId.ID.GACHA_FORCE_INFO_OPEN:
			APIAccessForGacha.updateOnline_GACHA_FORCE_INFO_OPEN(result);
			break;
		case APIAccessId.ID.GACHA_REQUEST_HEADER_COMFIRM:
			APIAccessForGacha.updateOnline_GACHA_REQUEST_HEADER_COMFIRM(result);
			break;
		// Shop handlers come from APIAccessForShop, and two of them carry GET_ names that their
		// builders lack.
		case APIAccessId.ID.SHOP_GET_LIST:
			APIAccessForShop.updateOnline_GET_LIST(result);
			break;
		case APIAccessId.ID.SHOP_DUMMY_PURCHASE:
			APIAccessForShop.updateOnline_DUMMY_PURCHASE(result);
			break;
		case APIAccessId.ID.SHOP_EXCHANGE:
			APIAccessForShop.updateOnline_EXCHANGE(result);
			break;
		case APIAccessId.ID.SHOP_FORCING_EXCHANGE:
			APIAccessForShop.updateOnline_FORCING_EXCHANGE(result);
			break;
		case APIAccessId.ID.SHOP_GACHA_EXCHANGE:
			APIAccessForShop.updateOnline_GACHA_EXCHANGE(result);
			break;
		case APIAccessId.ID.SHOP_GET_BONUS_CRYSTAL:
			APIAccessForShop.updateOnline_GET_BONUS_CRYSTAL(result);
			break;
		case APIAccessId.ID.SHOP_RESERVE_ITEM:
			APIAccessForShop.updateOnline_RESERVE_ITEM(result);
			break;
		case APIAccessId.ID.SHOP_VIPCARD_MERCHANT:
			APIAccessForShop.updateOnline_GET_SHOP_VIPCARD_MERCHANT(result);
			break;
		case APIAccessId.ID.SHOP_MERCHANT_POPUP_VIEW:
			APIAccessForShop.updateOnline_GET_MERCHANT_POPUP_VIEW(result);
			break;
		case APIAccessId.ID.SHOP_PURCHASE_AU:
			// SHOP_PURCHASE_AU is handled here but has no builder in SetAccessRequest. Only the
			// caller's prebuilt dictionary puts it on the request.
			APIAccessForShop.updateOnline_GET_SHOP_PURCHASE_AU(result);
			break;
		case APIAccessId.ID.USER_GACHA_DATA:
			// This handler sits in APIAccessForShop, while the request for the same id is built in
			// APIAccessForGacha.
			APIAccessForShop.updateOnline_UPDATE_USER_GACHA_DATA(result);
			break;
		case APIAccessId.ID.SHOP_RECOMMEND_NOTICE:
			APIAccessForShop.updateOnline_SHOP_RECOMMEND_NOTICE(result);
			break;
		case APIAccessId.ID.SHOP_PURCHASE_CHECK:
			APIAccessForShop.updateOnline_SHOP_PURCHASE_CHECK(result);
			break;
		case APIAccessId.ID.SHOP_PURCHASE_ANDAPP:
			APIAccessForShop.updateOnline_SHOP_PURCHASE_ANDAPP(result);
			break;
		case APIAccessId.ID.SHOP_GET_GACHA_LIST:
			APIAccessForShop.updateOnline_GET_GACHA_LIST(result);
			break;
		case APIAccessId.ID.GET_PURCHASE_CARD_INFO:
			// UpdateCommon was skipped for this id, so this handler is the only code that applies
			// anything from its result.
			APIAccessForShop.updateOnline_GET_PURCHASE_CARD_INFO(result);
			break;
		case APIAccessId.ID.SHOP_CHECK_AGE:
			APIAccessForShop.updateOnline_CHECK_AGE(result);
			break;
		case APIAccessId.ID.SHOP_STAGE_INFO:
			APIAccessForShop.updateOnline_SHOP_STAGE_INFO(result);
			break;
		// Mission handlers come from APIAccessForMission.
		case APIAccessId.ID.MISSION_LIST:
			APIAccessForMission.updateOnline_MISSION_LIST(result);
			break;
		case APIAccessId.ID.MISSION_PRIZE_RECEIVE:
			APIAccessForMission.updateOnline_MISSION_PRIZE_RECEIVE(result);
			break;
		case APIAccessId.ID.MISSION_NEW_RESERVED:
			APIAccessForMission.updateOnline_MISSION_NEW_RESERVED(result);
			break;
		case APIAccessId.ID.MISSION_LIST_WINDOW_NEW_READ:
			APIAccessForMission.updateOnline_MISSION_LIST_WINDOW_NEW_READ(result);
			break;
		case APIAccessId.ID.MISSION_CLEAR:
			APIAccessForMission.updateOnline_MISSION_CLEAR(result);
			break;
		case APIAccessId.ID.MISSION_TUTORIAL_CHECK:
			APIAccessForMission.updateOnline_MISSION_TUTORIAL_CHECK(result);
			break;
		case APIAccessId.ID.MISSION_REWARD_SELECT_LIST:
			APIAccessForMission.updateOnline_MISSION_REWARD_SELECT_LIST(result);
			break;
		case APIAccessId.ID.MISSION_REWARD_SELECT_SUBMIT:
			APIAccessForMission.updateOnline_MISSION_REWARD_SELECT_SUBMIT(result);
			break;
		case APIAccessId.ID.MISSION_LIST_AND_RESULT:
			APIAccessForMission.updateOnline_MISSION_LIST_AND_RESULT(result);
			break;
		case APIAccessId.ID.EXCHANGE_TOP:
			APIAccessForExchange.updateOnline_EXCHANGE_TOP(result);
			break;
		case APIAccessId.ID.EXCHANGE_REWARD:
			APIAccessForExchange.updateOnline_EXCHANGE_REWARD(result);
			break;
		case APIAccessId.ID.EXCHANGE_WORKSHOP_TOP:
			APIAccessForExchange.updateOnline_EXCHANGE_WORKSHOP_TOP(result);
			break;
		case APIAccessId.ID.EXCHANGE_WORKSHOP_EXEC:
			APIAccessForExchange.updateOnline_EXCHANGE_WORKSHOP_EXEC(result);
			break;
		case APIAccessId.ID.ITEM_MENU_INFO:
			APIAccessForExchange.updateOnline_ITEM_MENU_INFO(result);
			break;
		case APIAccessId.ID.EXCHANGE_GACHA_SP_TOP:
			APIAccessForExchange.updateOnline_EXCHANGE_GACHA_SP_TOP(result);
			break;
		case APIAccessId.ID.EXCHANGE_GACHA_SP_REWARD:
			APIAccessForExchange.updateOnline_EXCHANGE_GACHA_SP_REWARD(result);
			break;
		case APIAccessId.ID.EXCHANGE_FORCE_GACHA_SP:
			// As with GET_PURCHASE_CARD_INFO, UpdateCommon was skipped, and only this handler
			// reads the result.
			APIAccessForExchange.updateOnline_EXCHANGE_FORCE_GACHA_SP(result);
			break;
		// Social handlers come from APIAccessForSocial.
		case APIAccessId.ID.SOCIAL_FACEBOOK_FRIEND_LIST:
			APIAccessForSocial.updateOnline_FACEBOOK_FRIEND_LIST(result);
			break;
		case APIAccessId.ID.SOCIAL_FACEBOOK_FRIEND_FETCH:
			APIAccessForSocial.updateOnline_FACEBOOK_FRIEND_FETCH(result);
			break;
		case APIAccessId.ID.SOCIAL_INVITE_REGIST:
			APIAccessForSocial.updateOnline_INVITE_REGIST(result);
			break;
		case APIAccessId.ID.SOCIAL_INVITE_COMPLETE:
			APIAccessForSocial.updateOnline_INVITE_COMPLETE(result);
			break;
		case APIAccessId.ID.SOCIAL_FRIEND_INVITE:
			APIAccessForSocial.updateOnline_FRIEND_INVITE(result);
			break;
		case APIAccessId.ID.SOCIAL_FRIEND_INVITE_TOP:
			APIAccessForSocial.updateOnline_FRIEND_INVITE_TOP(result);
			break;
		case APIAccessId.ID.SOCIAL_SEND_CAMPAIGN_CODE:
			APIAccessForSocial.updateOnline_SEND_CAMPAIGN_CODE(result);
			break;
		case APIAccessId.ID.SOCIAL_INVITED_LIST:
			APIAccessForSocial.updateOnline_SOCIAL_INVITED_LIST(result);
			break;
		case APIAccessId.ID.SOCIAL_REWARD_CODE_REGIST:
			APIAccessForSocial.updateOnline_REWARD_CODE_REGIST(result);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_LOGIN_GET:
			APIAccessForSocial.updateOnline_LOBI_LOGIN_GET(result);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_SET_RECORDING:
			APIAccessForSocial.updateOnline_LOBI_SET_RECORDING(result);
			break;
		case APIAccessId.ID.SOCIAL_LOBI_SET_SHARE:
			APIAccessForSocial.updateOnline_LOBI_SET_SHARE(result);
			break;
		case APIAccessId.ID.SOCIAL_LINE_URLSCHEME_INFO:
			APIAccessForSocial.updateOnline_LINE_URLSCHEME_INFO(result);
			break;
		case APIAccessId.ID.SOCIAL_COMMUNITY_INFO:
			APIAccessForSocial.updateOnline_COMMUNITY_INFO(result);
			break;
		case APIAccessId.ID.TWEET_LIFE_RECOVERY_INFO:
			APIAccessForSocial.updateOnline_TWEET_LIFE_RECOVERY_INFO(result);
			break;
		case APIAccessId.ID.TWEET_LIFE_RECOVERY:
			APIAccessForSocial.updateOnline_TWEET_LIFE_RECOVERY(result);
			break;
		case APIAccessId.ID.TUTORIAL_SET_STEP:
			APIAccessForTutorial.updateOnline_SET_STEP(result);
			break;
		case APIAccessId.ID.ADDITIONAL_TUTORIAL_SET_STEP:
			APIAccessForTutorial.updateOnline_ADDITIONAL_TUTORIAL_SET_STEP(result);
			break;
		case APIAccessId.ID.TUTORIAL_END:
			APIAccessForTutorial.updateOnline_END(result);
			break;
		case APIAccessId.ID.TUTORIAL_CHECK_ACTION:
			APIAccessForTutorial.updateOnline_TUTORIAL_CHECK_ACTION(result);
			break;
		// Brother handlers come from APIAccessForBrother.
		case APIAccessId.ID.BROTHER_LIST:
			APIAccessForBrother.updateOnline_BROTHER_LIST(result);
			break;
		case APIAccessId.ID.BROTHER_APPLY:
			APIAccessForBrother.updateOnline_BROTHER_APPLY(result);
			break;
		case APIAccessId.ID.BROTHER_APPROVE:
			APIAccessForBrother.updateOnline_BROTHER_APPROVE(result);
			break;
		case APIAccessId.ID.BROTHER_DENY:
			APIAccessForBrother.updateOnline_BROTHER_DENY(result);
			break;
		case APIAccessId.ID.BROTHER_DEVIATE:
			APIAccessForBrother.updateOnline_BROTHER_DEVIATE(result);
			break;
		case APIAccessId.ID.BROTHER_SEARCH:
			APIAccessForBrother.updateOnline_BROTHER_SEARCH(result);
			break;
		case APIAccessId.ID.BROTHER_UPDATE_MARK:
			APIAccessForBrother.updateOnline_BROTHER_UPDATE_MARK(result);
			break;
		case APIAccessId.ID.BROTHER_GET_NEW:
			APIAccessForBrother.updateOnline_BROTHER_GET_NEW(result);
			break;
		case APIAccessId.ID.BROTHER_PUSH_MULTI_CALL:
			APIAccessForBrother.updateOnline_BROTHER_PUSH_MULTI_CALL(result);
			break;
		case APIAccessId.ID.BROTHER_GET_MULTI_CALLER:
			APIAccessForBrother.updateOnline_BROTHER_GET_MULTI_CALLER(result);
			break;
		case APIAccessId.ID.DEBUG_API_LIFE:
			// Debug handlers cover four of the five debug ids. The max-stat monster id has no case
			// here.
			APIAccessForDebug.updateOnline_DEBUG_LIFE_RECOVER(result);
			break;
		case APIAccessId.ID.DEBUG_API_MONSTER:
			APIAccessForDebug.updateOnline_DEBUG_MONSTER_AQUIRE(result);
			break;
		case APIAccessId.ID.DEBUG_API_WORLD:
			APIAccessForDebug.updateOnline_DEBUG_WORLD_CLEAR(result);
			break;
		case APIAccessId.ID.DEBUG_API_SOUL:
			APIAccessForDebug.updateOnline_DEBUG_SOUL_AQUIRE(result);
			break;
		// Ranking handlers come from APIAccessForRanking.
		case APIAccessId.ID.API_RANKING_LIST:
			APIAccessForRanking.updateOnline_GET_EVENT_RANKING(result);
			break;
		case APIAccessId.ID.API_RANKING_RATE_LIST:
			APIAccessForRanking.updateOnline_GET_EVENT_RANKING_RATE(result);
			break;
		case APIAccessId.ID.API_RANKING_BORDER_LIST:
			APIAccessForRanking.updateOnline_GET_EVENT_RANKING_BORDER_LIST(result);
			break;
		case APIAccessId.ID.API_RANKING_GUILD_EVENT:
			APIAccessForRanking.updateOnline_GET_GUILD_EVENT_RANKING(result);
			break;
		// Arena handlers come from APIAccessForArena.
		case APIAccessId.ID.API_ArenaUserInfo:
			APIAccessForArena.updateOnline_ARENA_USER_INFO(result);
			break;
		case APIAccessId.ID.API_ArenaTop:
			APIAccessForArena.updateOnline_ARENA_TOP(result);
			break;
		case APIAccessId.ID.ARENA_USER_BATTLE_HISTORY:
			APIAccessForArena.updateOnline_ARENA_USER_BattleHistory(result);
			break;
		case APIAccessId.ID.ARENA_BATTLE_DETAIL_HISTORY:
			APIAccessForArena.updateOnline_ARENA_BATTLE_DETAIL_HISTORY(result);
			break;
		case APIAccessId.ID.API_ArenaFriendRoomInfo:
			APIAccessForArena.updateOnline_ARENA_FRIEND_ROOM_INFO(result);
			break;
		case APIAccessId.ID.ARENA_BATTLE_RESULT:
			APIAccessForArena.updateOnline_ARENA_BATTLE_RESULT(result);
			break;
		case APIAccessId.ID.SCHEME_REFERER:
			APIAccessForSystem.updateOnline_SCHEME_REFERER(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_TOP:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_TOP(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_MATCH_ENTRY:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_MATCH_ENTRY(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_MATCH_STATUS:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_MATCH_STATUS(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_ROUND_CONFIRM:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_ROUND_CONFIRM(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_BATTLE_RESULT:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_BATTLE_RESULT(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_BATTLE_HISTORY(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_SCHEDULE:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_SCHEDULE(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_ADVICE:
			// CHAMPIONSHIP_ADVICE has a handler but no builder case. Its request arrives prebuilt
			// through param.m_oDictRequest.
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_ADVICE(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_SEED_USER:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_SEED_USER_LIST(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_HEADING:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_HEADING(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_CALENDAR_INFO:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_CALENDAR_INFO(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_CALENDAR_STAMP_UPDATE:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_CALENDAR_STAMP_UPDATE(result);
			break;
		case APIAccessId.ID.CHAMPIONSHIP_COIN_LIST:
			APIAccessForChampionship.updateOnline_CHAMPIONSHIP_COIN_LIST(result);
			break;
		case APIAccessId.ID.ARTIFACT_DECK_EDIT:
			// This runs after updateOnline_COMMON_GET_USER_ARTIFACTS has applied any
			// owned-artifact block in the same result.
			APIAccessForArtifact.updateOnline_ARTIFACT_DECK_EDIT(result);
			break;
		case APIAccessId.ID.UNDERGROUND_INFO:
			APIAccessForWorld.updateOnline_UNDERGROUND_INFO(result);
			break;
		case APIAccessId.ID.WEAPON_EQUIP:
			// Weapon handlers run after updateOnline_COMMON_GET_USER_WEAPONS in UpdateCommon.
			APIAccessForWeapon.updateOnline_WEAPON_EQUIP(result);
			break;
		case APIAccessId.ID.WEAPON_ASSETBUNDLE:
			APIAccessForWeapon.updateOnline_WEAPON_ASSETBUNDLE(result);
			break;
		case APIAccessId.ID.CHAT_GET_LIST:
			// Chat handlers come from APIAccessForChat.
			APIAccessForChat.updateOnline_GET_LOG_LIST(result);
			break;
		case APIAccessId.ID.CHAT_SEND_MESSAGE:
			APIAccessForChat.updateOnline_SEND_MESSAGE(result);
			break;
		case APIAccessId.ID.CHAT_ROOM_LIST:
			APIAccessForChat.updateOnline_ROOM_LIST(result);
			break;
		case APIAccessId.ID.GUILD_USER_RECRUIT:
			// This handler is also called from updateOnline_GUILD_JOIN, because the join-family
			// builders stack this request id.
			APIAccessForGuild.updateOnline_GUILD_USER_RECRUIT(result);
			break;
		case APIAccessId.ID.GUILD_USER_INVITE_LIST:
			APIAccessForGuild.updateOnline_GUILD_USER_INVITE_LIST(result);
			break;
		case APIAccessId.ID.GUILD_INFO:
			// Besides the guild info, this handler also applies the member list and activity logs
			// when they were stacked on the request.
			APIAccessForGuild.updateOnline_GUILD_INFO(result);
			break;
		case APIAccessId.ID.GUILD_MEMBER_LIST:
			APIAccessForGuild.updateOnline_GUILD_MEMBER_LIST(result);
			break;
		case APIAccessId.ID.GUILD_LIST:
			APIAccessForGuild.updateOnline_GUILD_LIST(result);
			break;
		case APIAccessId.ID.GUILD_RECRUIT_LIST:
			APIAccessForGuild.updateOnline_GUILD_RECRUIT_LIST(result);
			break;
		case APIAccessId.ID.GUILD_SEARCH_MEMBER_CANDIDATE:
			APIAccessForGuild.updateOnline_GUILD_SEARCH_MEMBER_CANDIDATE(result);
			break;
		case APIAccessId.ID.GUILD_CREATE:
			// GUILD_CREATE and GUILD_UPDATE_INFO share one handler, which is told which response
			// to read by the REQUEST_ID.
			APIAccessForGuild.updateOnline_GUILD_EDIT(result, APIRequest.REQUEST_ID.GUILD_CREATE);
			break;
		case APIAccessId.ID.GUILD_UPDATE_INFO:
			APIAccessForGuild.updateOnline_GUILD_EDIT(result, APIRequest.REQUEST_ID.GUILD_UPDATE_INFO);
			break;
		case APIAccessId.ID.GUILD_INVITE_REQUEST:
			APIAccessForGuild.updateOnline_GUILD_INVITE_REQUEST(result);
			break;
		case APIAccessId.ID.GUILD_LEAVE:
		// Both ids fall through to the same reset handler.
		case APIAccessId.ID.GUILD_BREAK_UP:
			APIAccessForGuild.updateOnline_GUILD_LEAVE(result);
			break;
		case APIAccessId.ID.GUILD_JOIN_REQUEST:
		case APIAccessId.ID.GUILD_JOIN_CANCEL:
		case APIAccessId.ID.GUILD_INVITE_REPLY:
			// All three ids fall through to one handler. It reads the GUILD_JOIN_REQUEST response
			// for its result, then the active profile and the recruit list.
			APIAccessForGuild.updateOnline_GUILD_JOIN(result);
			break;
		case APIAccessId.ID.OLDBROTHER_LIST:
			APIAccessForOldBrother.updateOnline_OLDBROTHER_LIST(result);
			break;
		case APIAccessId.ID.GUILD_WAR_TOP:
			// Guild war handlers come from APIAccessForGuildWar.
			APIAccessForGuildWar.updateOnline_GUILD_WAR_TOP(result);
			break;
		case APIAccessId.ID.GUILD_WAR_STAGE_INFO:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_STAGE_INFO(result);
			break;
		case APIAccessId.ID.GUILD_WAR_PARTY:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_PARTY(result);
			break;
		case APIAccessId.ID.GUILD_WAR_SET_PARTY:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_SET_PARTY(result);
			break;
		case APIAccessId.ID.GUILD_WAR_SET_DEFENSE_DECK:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_SET_DEFENSE_DECK(result);
			break;
		case APIAccessId.ID.GUILD_WAR_BATTLE_START:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_BATTLE_START(result);
			break;
		case APIAccessId.ID.GUILD_WAR_BATTLE_RESULT:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_BATTLE_RESULT(result);
			break;
		case APIAccessId.ID.GUILD_WAR_DAILY_RANKING:
			APIAccessForGuildWar.updateOnline_GUILD_WAR_DAILY_RANKING(result);
			break;
		case APIAccessId.ID.SYSTEM_GET_PC_TRANSFER_CODE:
			// The PC transfer handlers come from APIAccessForSystem.
			APIAccessForSystem.updateOnline_GET_PC_TRANSFER_CODE(result);
			break;
		case APIAccessId.ID.SYSTEM_PC_TRANSFER:
			APIAccessForSystem.updateOnline_SYSTEM_PC_TRANSFER(result);
			break;
		case APIAccessId.ID.SYSTEM_CHECK_PC_USER:
			APIAccessForSystem.updateOnline_SYSTEM_CHECK_PC_USER(result);
			break;
		case APIAccessId.ID.SYSTEM_UPDATE_PC_USER:
			APIAccessForSystem.updateOnline_SYSTEM_UPDATE_PC_USER(result);
			break;
		case APIAccessId.ID.ASTRAL_TOP:
			// ASTRAL_TOP and the GUID ids close the switch, and each has its own handler.
			APIAccessForAstral.updateOnline_ASTRAL_TOP(result);
			break;
		case APIAccessId.ID.GUID_CHECK:
			APIAccessForSystem.updateOnline_GUID_CHECK(result);
			break;
		case APIAccessId.ID.GUID_RESTORE:
			APIAccessForSystem.updateOnline_GUID_RESTORE(result);
			break;
		}
	}

	// どの通信にも付いてくることのある共通情報（含まれていないものは各処理が読み飛ばします）
	static void UpdateCommon(APIRequestResult result)
	{
		// UpdateResult calls this for every id outside s_selfCommonIds, before the id handler.
		// User info is applied first, ahead of any owned monsters and items.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_INFO(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_MONSTER(result);
		// Skins are applied between the monster list and the monster chunk, by
		// APIAccessForMonsterSkin rather than APIAccessForSystem.
		APIAccessForMonsterSkin.updateOnline_COMMON_GET_USER_MONSTER_SKINS(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_MONSTER_CHUNK(result);
		// Materials, stones, soul seeds and berries follow the monster data, each in its own
		// handler.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_MATERIAL(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_MATERIAL_STONES(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_SOUL_SEEDS(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_SOUL_BERRYS(result);
		// Items, artifacts, weapons and titles come next. Artifacts and weapons are handled by
		// their own classes.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_ITME(result);
		APIAccessForArtifact.updateOnline_COMMON_GET_USER_ARTIFACTS(result);
		APIAccessForWeapon.updateOnline_COMMON_GET_USER_WEAPONS(result);
		APIAccessForSystem.updateOnline_COMMON_GET_USER_TITLES(result);
		// Party data is applied after all the owned-monster handlers above have run.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_PARTY(result);
		// The world handlers run last, starting with dungeon info and map action info.
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_DUNGEON_INFO(result);
		APIAccessForWorld.updateOnline_COMMON_WORLD_MAP_ACTION_INFO(result);
		// WORLD_GET_EVENT_INFO has no case in UpdateResult and depends on this call to apply its
		// reply.
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_EVENT_INFO(result);
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_EVENT_PART_INFO(result);
		// The schedule and schedule-push blocks are applied separately, after event info and event
		// part info.
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_INFO(result);
		APIAccessForWorld.updateOnline_COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO(result);
	}
}
