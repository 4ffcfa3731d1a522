/*
 * Builds and applies the mission server calls. setRequestOnline_ methods add parameters and
 * request ids to an APIRequest batch, and updateOnline_ methods read their section from the
 * APIRequestResult and write it into MissionManager. Prize receipt is the largest path: it turns
 * cleared missions into request items and collects the prize categories they contain. From those
 * categories it picks which user data refreshes ride in the same batch, and it takes a separate
 * path when a VIP prize flag is present. Several calls also request the mission list, and their
 * updaters run updateOnline_MISSION_LIST first. The NEW notice and read calls consume lists queued
 * in MissionManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class APIAccessForMission
{
    /// <summary>
    /// The "optionBf" parameter of the mission requests.
    /// </summary>
    public enum BF_OPTION_TYPE
    {
        /// <summary>
        /// As the first member with no explicit value, ARENA is 0.
        /// </summary>
        ARENA,
    }

    /// <summary>
    /// The "resType" parameter of the mission requests (quest type 1 is the normal tab).
    /// </summary>
    public enum TabType
    {
        NORMAL = 1,
    }

    public static void
	setRequestOnline_MISSION_LIST(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("globalAnnounceFlg", 1);   // お知らせ情報補足読み込み
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST);
    }

    /// <summary>
    /// ミッション受け取り
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
           setRequestOnline_MISSION_PRIZE_RECEIVE(APIRequest request, APIAccessParameter param)
    {
        // A vipGetPrize key switches to the VIP path, and the method returns whether or not that
        // path runs. The value is compared with the string "0" through object Equals, so only the
        // string "0" blocks the path; a boxed number 0 would not.
        if (param.m_parameterDictionary.ContainsKey("vipGetPrize"))
        {
            if (!(param.m_parameterDictionary["vipGetPrize"]).Equals("0"))
            {
                TW_setRequestOnline_Vip_PRIZE_RECEIVE(request, param);
            }
            return;
        }

        var missionInfoList = UIUtil.GetData(param.m_parameterDictionary, "ClearedMissionData", (List<Mission>)null);
        // With no ClearedMissionData list, the error is logged and this call sets no request id.
        if (missionInfoList == null)
        {
            Debug.LogError("setRequestOnline_MISSION_PRIZE_RECEIVE is invalid param");
            return;
        }

        // Used as a set of prize categories: a category found in any number of prizes is stored
        // once, so the switch below handles it once and adds the category 23 profile request at
        // most once.
        var categoryDictionary = new Dictionary<int, bool>();
        var eventTypeArray = new APIRequestItem_MISSION_INFO_LIST[missionInfoList.Count];
        // Each cleared mission becomes one request item with its event type, mission id and
        // segment id, in list order.
        for (int i = 0; i < missionInfoList.Count; i++)
        {
            eventTypeArray[i] = new APIRequestItem_MISSION_INFO_LIST();
            eventTypeArray[i].eventType = (int)missionInfoList[i].EventType;
            eventTypeArray[i].missionId = missionInfoList[i].MissionId;
            eventTypeArray[i].segmentId = missionInfoList[i].SegmentId;

            foreach (var missionPrize in missionInfoList[i].PrizeList)
            {
                categoryDictionary[missionPrize.PrizeCategory] = true;
            }
        }

        request.AddRequestParam("missionInfoList", eventTypeArray);
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_PRIZE_RECEIVE);

        // These are the starting flags for the user data refresh; the switch adds more per prize
        // category before the flags go to setRequestOnline_GET_USER_INFO_AND_ITEMS.
        var commonGetReq = APIAccessForSystem.COMMON_REQS.INFO | // initializeRequestに含まれているはずだが個別にも必要
                            APIAccessForSystem.COMMON_REQS.FRIEND_SUMMARY | // initializeRequestに含まれていない
                            APIAccessForSystem.COMMON_REQS.ITEM; // initializeRequestに含まれていない

        foreach (var keyValue in categoryDictionary)
        {
            // 1：モンスター
            // 7：モンスターチップ
            // 6：モンスター獲得
            // 12：イベント限定素材獲得
            // 13：素材（がちゃメダル）
            // 14：魂の種獲得
            // 20：魂の実獲得
            // 23：フレンド獲得
            // 24：神器獲得
            switch (keyValue.Key)
            {
                // 1	モンスター獲得
                case 1:     // モンスター獲得
                    // Categories 1 and 6 both add the MONSTER flag.
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.MONSTER) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.MONSTER;
                    }
                    break;
                case 7:     // モンスターチップ獲得
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.MONSTER_CHUNK) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.MONSTER_CHUNK;
                    }
                    break;
                case 12:	// アイテム獲得(汎用素材) 公式or限定Dに移動
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.MATERIAL) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.MATERIAL;
                    }
                    // Besides the MATERIAL flag, category 12 adds a world dungeon info request
                    // with both ids -1 and the event info id to the batch.
                    APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(
                            request, -1, -1);
                    request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO);
                    break;
                case 13:	// アイテム獲得（素材） 「がちゃメダルから変更」 素材を表示する場所が無いと思われる
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.MATERIAL_STONES) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.MATERIAL_STONES;
                    }
                    break;
                case 14:	// 魂の種獲得
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.SOUL_SEEDS) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.SOUL_SEEDS;
                    }
                    break;
                case 20:	// 魂の実獲得
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.SOUL_BERRYS) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.SOUL_BERRYS;
                    }
                    break;
                case 6:     // モンスター獲得
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.MONSTER) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.MONSTER;
                    }
                    break;
                case 23:	// フレンド獲得
                    // Category 23 adds a profile request with its own parameter object holding
                    // only compactFlg 1, so the caller's parameters are left untouched;
                    // updateOnline_MISSION_PRIZE_RECEIVE applies its result.
                    var dic = new Dictionary<string, object>();
                    dic["compactFlg"] = 1;
                    var param1 = new APIAccessParameter();
                    param1.m_parameterDictionary = dic;
                    APIAccessForSystem.setRequestOnline_GET_USER_PROFILE_INFO(
                            request, param1);
                    break;
                case 24:	// アイテム獲得（神器） 「がちゃメダルから変更」
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.ARTIFACTS) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.ARTIFACTS;
                    }
                    break;
                case 27:    // 武器
                    if ((commonGetReq & APIAccessForSystem.COMMON_REQS.WEAPONS) == 0)
                    {
                        commonGetReq |= APIAccessForSystem.COMMON_REQS.WEAPONS;
                    }
                    break;
                // Categories not listed here add nothing to the batch.
                default:
                    break;
            }
        }

        // Called once with all gathered flags, so each refresh is requested once however many
        // missions share a category.
        APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, commonGetReq);

        // Unless the caller sets IsArena to true, the mission list is fetched in the same batch
        // for updateOnline_MISSION_PRIZE_RECEIVE to rebuild. The key defaults to false.
        if (!UIUtil.GetData(param.m_parameterDictionary, "IsArena", false))
        {
            request.AddRequestParam("globalAnnounceFlg", 1);   // お知らせ情報補足読み込み
            request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST);
        }
    }

    public static void TW_setRequestOnline_Vip_PRIZE_RECEIVE(APIRequest request, APIAccessParameter param)
    {
        // Repeats the caller's checks, so a direct call does nothing unless vipGetPrize is present
        // and not the string "0".
        if (!param.m_parameterDictionary.ContainsKey("vipGetPrize"))
        {
            return;
        }

        if ((param.m_parameterDictionary["vipGetPrize"]).Equals("0"))
        {
            // True以外
            return;
        }

        // The whole parameter dictionary, vipGetPrize key included, is sent as missionInfoList
        // instead of per-mission items.
        request.AddRequestParam("missionInfoList", param.m_parameterDictionary);

        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_PRIZE_RECEIVE);

        // User info, material and item refreshes are added by request id directly rather than
        // through the flag-based helper.
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO);
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL);
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_ITEM);
    }

    /// <summary>
    /// ミッション「NEW」通知済み登録
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
           setRequestOnline_MISSION_NEW_RESERVED(APIRequest request, APIAccessParameter param)
    {
        var missionNewReserved = new List<APIRequestItem_MISSION_NEW_RESERVED>();

        // Each mission queued in NewNoticeFinishList becomes one item with its event type and
        // mission id; an empty queue sends an empty array.
        foreach (var mission in MissionManager.NewNoticeFinishList)
        {
            var missionInfoList = new APIRequestItem_MISSION_NEW_RESERVED();
            missionInfoList.eventType = (int)mission.EventType;
            missionInfoList.missionId = mission.MissionId;
            missionNewReserved.Add(missionInfoList);
        }

        // The queue is emptied when the request is built, not when the response arrives, so
        // missions queued after this point go in the next call.
        MissionManager.NewNoticeFinishList.Clear();

        request.AddRequestParam("missionNewReserved", missionNewReserved.ToArray());
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_NEW_RESERVED);
    }

    /// <summary>
    /// ミッション「NEW」抑止
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
           setRequestOnline_MISSION_LIST_WINDOW_NEW_READ(APIRequest request, APIAccessParameter param)
    {
        var missionNewRead = new List<APIRequestItem_MISSION_LIST_WINDOW_NEW_READ>();

        foreach (var mission in MissionManager.ReadMissionList)
        {
            var missionInfoList = new APIRequestItem_MISSION_LIST_WINDOW_NEW_READ();
            missionInfoList.eventType = (int)mission.EventType;
            missionInfoList.missionId = mission.MissionId;
            missionNewRead.Add(missionInfoList);
        }

        // Emptied when the request is built, as NewNoticeFinishList is in
        // setRequestOnline_MISSION_NEW_RESERVED.
        MissionManager.ReadMissionList.Clear();

        request.AddRequestParam("missionNewRead", missionNewRead.ToArray());
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST_WINDOW_NEW_READ);
    }

    /// <summary>
    /// ミッションの結果受取申請
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
        setRequestOnline_MISSION_CLEAR(APIRequest request, APIAccessParameter param)
    {
        // m_nInformationId carries the mission id for this call.
        request.AddRequestParam("missionId", param.m_nInformationId);
        request.AddRequestParam("globalAnnounceFlg", 1);   // お知らせ情報補足読み込み
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_CLEAR);

        // The mission list rides in the same batch so updateOnline_MISSION_CLEAR can refresh it
        // before reading the clear status.
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST);
    }

    /// <summary>
    /// ミッション報酬選択可能リスト
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
	setRequestOnline_MISSION_REWARD_SELECT_LIST(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("missionId", param.m_nInformationId);
        // m_nPresentRecieveType supplies the event type here and in the submit call below.
        request.AddRequestParam("eventType", param.m_nPresentRecieveType);
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_REWARD_SELECT_LIST);
    }
    public static void
        updateOnline_MISSION_REWARD_SELECT_LIST(APIRequestResult result)
    {
        JSONObject rewardSelectList = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_REWARD_SELECT_LIST);
        // Only a null section leaves the list untouched. Otherwise the list is cleared and rebuilt
        // with one key per array entry, made from monsterId and rewardUniqueId, each defaulting to
        // 0 when absent.
        if (rewardSelectList != null)
        {
            MissionManager.RewardSelectList.Clear();

            for (var i = 0; i < rewardSelectList.Count; i++)
            {
                MissionManager.RewardSelectList.Add(MissionRewardSelectData.GetKey(rewardSelectList[i].GetInt("monsterId", 0), rewardSelectList[i].GetInt("rewardUniqueId", 0)));
            }
        }
    }

    /// <summary>
    /// ミッション報酬送信
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
	setRequestOnline_MISSION_REWARD_SELECT_SUBMIT(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("missionId", param.m_nInformationId);
        request.AddRequestParam("eventType", param.m_nPresentRecieveType);
        // The chosen reward's unique id travels in m_nProfileTargetUserMonsterId.
        request.AddRequestParam("rewardUniqueId", param.m_nProfileTargetUserMonsterId);
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_REWARD_SELECT_SUBMIT);
    }

    /// <summary>
    /// チュートリアルミッション未クリアチェック
    /// </summary>
    /// <param name="request"></param>
    /// <param name="param"></param>
    public static void
	setRequestOnline_MISSION_TUTORIAL_CHECK(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_TUTORIAL_CHECK);
    }

	public static void
		updateOnline_MISSION_LIST(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_LIST);
		// Only null is rejected here; an empty section still goes to MissionManager.Setup.
		if (response == null)
			return;

		MissionManager.Setup(response);
		// Flags the world map mission badge after each list setup.
		ScreenWorldMap.MissionBadgeDirtyFlg = true;
	}

    public static void
	setRequestOnline_MISSION_LIST_AND_RESULT(APIRequest request, APIAccessParameter param)
    {
        // Sends the same request as setRequestOnline_MISSION_LIST, and its updater likewise only
        // applies the list.
        request.AddRequestParam("globalAnnounceFlg", 1);   // お知らせ情報補足読み込み
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST);
    }

    // レスポンス受信
    public static void
	updateOnline_MISSION_PRIZE_RECEIVE(APIRequestResult result)
	{
		// The list is rebuilt first, then the received rewards, then the profile from the category
		// 23 request when that request was in the batch.
		APIAccessForMission.updateOnline_MISSION_LIST(result);

		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_PRIZE_RECEIVE);

		// The prize section is passed on as read, with no null check here.
		MissionManager.SetupReceiveReward(response);

		APIAccessForSystem.updateOnline_GET_USER_PROFILE_INFO(result);
	}

    public static void
	updateOnline_MISSION_CLEAR(APIRequestResult result)
    {
        APIAccessForMission.updateOnline_MISSION_LIST(result);

        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_CLEAR);
        if (response != null)
        {
            // The status int is cast straight to MissionRegistStatus, so a present section with no
            // status gives the enum's 0 value, while a missing section sets Fail.
            MissionManager.RegistStatus = (MissionRegistStatus)response.GetInt("status", 0);
        }
        else
        {
            MissionManager.RegistStatus = MissionRegistStatus.Fail;
        }
    }

    /// <summary>
    /// Nothing is read from the submit response.
    /// </summary>
    public static void
	updateOnline_MISSION_REWARD_SELECT_SUBMIT(APIRequestResult result)
    {
    }

    public static void
	updateOnline_MISSION_TUTORIAL_CHECK(APIRequestResult result)
    {
    }

    /// <summary>
    /// The NEW notice and read updaters also apply nothing, because their queues were already
    /// cleared when the requests were built.
    /// </summary>
    public static void
	updateOnline_MISSION_NEW_RESERVED(APIRequestResult result)
    {
    }

    public static void
    updateOnline_MISSION_LIST_WINDOW_NEW_READ(APIRequestResult result)
    {
    }

    public static void
	updateOnline_MISSION_LIST_AND_RESULT(APIRequestResult result)
    {
        APIAccessForMission.updateOnline_MISSION_LIST(result);
    }

    /// <summary>
    /// 未受領報酬のカウントを取得
    /// </summary>
    public static void
    setRequestOnline_MISSION_NOT_RECEIVE_LIST_COUNT(APIRequest request, APIAccessParameter param)
    {
        // The count is always requested for arena missions with targetEventId 0.
        request.AddRequestParam("eventType", (int)MissionEventType.ARENA);
        request.AddRequestParam("targetEventId", 0);
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_NOT_RECEIVE_LIST_COUNT);
    }

    public static void
    updateOnline_MISSION_NOT_RECEIVE_LIST_COUNT(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.MISSION_NOT_RECEIVE_LIST_COUNT);
        if (response == null || response.IsEmpty)
            return;

        // A null or empty section leaves the previous count in place, and a missing notReceiveCnt
        // gives 0.
        MissionManager.ArenaMissionRewardCount = response.GetInt("notReceiveCnt", 0);
    }
}
