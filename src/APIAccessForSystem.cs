/*
 * Builds and parses the system-level server calls of the client. Each setRequestOnline_ method
 * appends request ids and their parameters to a shared APIRequest, and the matching updateOnline_
 * method reads that id's response, and sometimes its echoed request, from an APIRequestResult into
 * masterDataManager, ClientDataMgr, PlayerPrefs or other singletons. A parameter is added before
 * the SetRequestId it belongs to, which is how parsers read values such as compactFlg, assetName
 * or outOfDivinePalaceFlg back through GetActivityRequest. Builders nest: the start, login and
 * information-list builders pull in many others, and GET_USER_INFO_AND_ITEMS turns a COMMON_REQS
 * bit mask into the common user-data requests. The parsers mirror that nesting, so the
 * information-list parse runs the login parse, which runs the system-conf parse first, and many
 * parsers return early when their response is absent.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Has only static members, a constant and a nested enum, and keeps no state of its own. Every
/// builder and parser therefore works through the APIRequest or APIRequestResult it is given and
/// through shared singletons, so the order in which callers run them is what decides the final
/// state.
/// </summary>
public class APIAccessForSystem
{
    /// <summary>
    /// Dictionary key read by setRequestOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT.
    /// setRequestOnline_LOGIN stores true under it on its start path, so that announcement request
    /// carries allFlg=1; callers that pass null or leave the key out get the plain announcement
    /// request with no allFlg.
    /// </summary>
    public const string PKEY_GET_GLOBAL_ANNOUNCE_ALL = "GGA_ALL";

    /// <summary>
    /// 個人情報及び所有アイテム取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_INFO_AND_ITEMS(
            APIRequest request, APIAccessParameter param, COMMON_REQS creqs)
    {
        // ユーザー基本情報取得
        if ((creqs & COMMON_REQS.INFO) != 0)
        {
            // Each COMMON_REQS bit is tested on its own, so any combination adds just the matching
            // requests. For example MONSTER | ITEM (2 | 128 = 130) adds the monster, skin and item
            // requests and nothing else, while ALL (0xFFFFFF) passes all eleven tests from INFO to
            // TITLES. Bits above TITLES, such as PARTY or BUNDLE, are not tested here and add
            // nothing. param is not read by this method.
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO, true);
        }
        // 所持モンスター取得
        if ((creqs & COMMON_REQS.MONSTER) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER, true);
            // Parameters are read back by parsers from the request id that follows them, so this
            // refreshFlg sits between the monster id and the skin id; moving it changes which
            // request carries it.
            request.AddRequestParam("refreshFlg", 1);
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_SKINS, true);
        }
        // 部分変換結晶取得
        if ((creqs & COMMON_REQS.MONSTER_CHUNK) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_CHUNK, true);
        }
        // 交換素材取得
        if ((creqs & COMMON_REQS.MATERIAL) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL, true);
        }
        // アームズフィルター石取得
        if ((creqs & COMMON_REQS.MATERIAL_STONES) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL_STONES, true);
        }
        // 魂シード取得
        if ((creqs & COMMON_REQS.SOUL_SEEDS) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_SEEDS, true);
        }
        // 魂玉取得
        if ((creqs & COMMON_REQS.SOUL_BERRYS) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_BERRYS, true);
        }
        // 消費アイテム取得
        if ((creqs & COMMON_REQS.ITEM) != 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_ITEM, true);
        }
        // アーマメント取得
        if ((creqs & COMMON_REQS.ARTIFACTS) != 0)
        {
            // The artifact and weapon builders set their own request ids. Here they get a null
            // param and false, while setRequestOnline_START passes true for the same two calls.
            APIAccessForArtifact.setRequestOnline_COMMON_GET_USER_ARTIFACTS(request, null, false);
        }

        // 武器種類一覧取得
        if ((creqs & COMMON_REQS.WEAPONS) != 0)
        {
            APIAccessForWeapon.setRequestOnline_COMMON_GET_USER_WEAPONS(request, null, false);
        }

        // 称号取得
        if ((creqs & COMMON_REQS.TITLES) != 0)
        {
            // Unlike the other bits, TITLES adds an id outside the COMMON_GET_USER family; its
            // response is read by updateOnline_COMMON_GET_USER_TITLES and, for the user's own
            // profile, by updateOnline_GET_USER_PROFILE_INFO.
            request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_TITLES, true);
        }
    }

    /// <summary>
    /// スタトアクセスリクエスト
    /// </summary>
    public static void setRequestOnline_START(APIRequest request, APIAccessParameter param)
    {
        // ユーザー基本情報取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO, false);
        // Builds the full start batch with no mask: every common user-data request is added with
        // false as the second SetRequestId argument, where the mask builder passes true, and
        // world, mission, event, seasonal monster, tower, social and chat requests follow. This
        // refreshFlg precedes the monster id, just as the next one precedes the skin id.
        request.AddRequestParam("refreshFlg", 1);
        // 所持モンスター取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER, false);
        // The second refreshFlg of this batch; with the ordering rule above it goes with the skin
        // request, matching what setRequestOnline_GET_USER_INFO_AND_ITEMS does for MONSTER.
        request.AddRequestParam("refreshFlg", 1);
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_SKINS, false);
        // 交換素材取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL, false);
        // 部分変換結晶取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_CHUNK, false);
        // 魂シード取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_SEEDS, false);
        // 魂玉取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_BERRYS, false);
        // アーマメント取得
        APIAccessForArtifact.setRequestOnline_COMMON_GET_USER_ARTIFACTS(request, null, true);
        // 武器種類一覧取得
        APIAccessForWeapon.setRequestOnline_COMMON_GET_USER_WEAPONS(request, null, true);
        // アームズフィルター石取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL_STONES, false);
        // パーティ情報取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, false);
        // 消費アイテム取得
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_ITEM, false);
        // ワールドマップ情報取得
        APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(request, param);

        // 運営からのお知らせ
        request.AddRequestParam("globalAnnounceFlg", 1);

        // ミッション一覧
        request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST, false);
        // The mission list id is set directly, then the mission builder adds the not-received
        // count request; updateOnline_START parses both through APIAccessForMission in the same
        // order.
        APIAccessForMission.setRequestOnline_MISSION_NOT_RECEIVE_LIST_COUNT(request, param);

        // イベント一覧取得
        request.SetRequestId(APIRequest.REQUEST_ID.GET_EVENT_LIST, false);

        // 期間モンスター一覧取得
        APIAccessForMonster.setRequestOnline_SEASONAL_MONSTER_LIST(request, param);

        // 討伐モンスター一覧取得
        APIAccessForMonster.setRequestOnline_SEASONAL_SLAYER_MONSTER_LIST(request, param);

        // 八方塔情報取得
        APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, 1, -1);

        // Line/Facebook認証はタイトルへ移行
        // lobi認証
        APIAccessForSocial.setRequestOnline_LOBI_LOGIN_GET(request, param);

        // コミュニティチャット情報取得
        APIAccessForSocial.setRequestOnline_COMMUNITY_INFO(request, param);

        // Monster watch counts are sent only when the feature is enabled and one of three triggers
        // holds: the pending dictionary has reached monsterWatchCountInsertAmount entries
        // (monWatchCnt in system conf, 10 when absent), or the server asked for an insert, or for
        // a delete. With the default of 10, nine pending entries and both server flags off send
        // nothing. updateOnline_START later calls SendMonsterWatchCountSuccess whether or not
        // counts were sent.
        if (masterDataManager.Instance.enableMonsterWatchCount &&
            (Singleton<MonsterManager>.Instance.GetMonsterWatchCountDictionary().Count >=
              masterDataManager.Instance.monsterWatchCountInsertAmount ||
             masterDataManager.Instance.needMonsterWatchCountInsert ||
             masterDataManager.Instance.needMonsterWatchCountDelete))
        {
            Singleton<MonsterManager>.Instance.SendMonsterWatchCount(request, param);
        }
    }

    /// <summary>
    /// GET_USER_COMPLETION_DATAリクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_COMPLETION_DATA(APIRequest request, APIAccessParameter param)
    {
        // Builds the completion batch: the completion request with its stage group list and palace
        // flag, the completion reward data, and a minimal monster and item refresh. Parameters
        // attach to the next request id set, so on the else path below openStageGroupIdList
        // precedes the asset bundle index id rather than GET_USER_COMPLETION.
        request.AddRequestParam("openStageGroupIdList", masterDataManager.Instance.userCompletionData.GetCurrentEventMonsterList());
        int flg = 0;
        // Only the presence of outOfDivinePalaceFlg in the caller's dictionary matters; its stored
        // value is never read, so even false yields flg = 1. With the key present no asset bundle
        // index is requested; without it, an on-demand DivinePalace index request is added
        // instead.
        if (param != null &&
            param.m_parameterDictionary != null &&
            param.m_parameterDictionary.ContainsKey("outOfDivinePalaceFlg"))
        {
            if (param.m_parameterDictionary.ContainsKey("outOfDivinePalaceFlg"))
            {
                flg = 1;
            }
        }
        else
        {
            GetAssetbundleInfo(request,
                               param,
                               AssetManager.DownloadType.OnDemand,
                               AssetManager.DownloadSubType.DivinePalace);
        }
        // The flag is added just before GET_USER_COMPLETION so
        // updateOnline_GET_USER_COMPLETION_DATA can read it from that id's echoed request.
        request.AddRequestParam("outOfDivinePalaceFlg", flg);
        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_COMPLETION, false);
        // Reward data for the completion event joins the same request, so
        // updateOnline_GET_USER_COMPLETION_DATA can parse profile and rewards from one response.
        setRequestOnline_GET_USER_COMPLETION_REWARD_DATA(request, param);

        setRequestOnline_GET_USER_INFO_AND_ITEMS(request,
                                                 param,
                                                 COMMON_REQS.MONSTER | COMMON_REQS.ITEM);    // 最低限必要な
    }

    /// <summary>
    /// GET_USER_COMPLETION_DATAリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_COMPLETION_DATA(APIRequestResult result)
    {
        // Asset bundle info is applied before the completion profile. When the builder skipped the
        // index request its response is absent and updateOnline_GET_ASSET_BUNDLE_INFO returns at
        // once, before its gacha and item-menu parses.
        updateOnline_GET_ASSET_BUNDLE_INFO(result);
        JSONObject req   = result.GetActivityRequest(APIRequest.REQUEST_ID.GET_USER_COMPLETION);
        JSONObject json  = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_COMPLETION);
        if (json != null)
        {
            masterDataManager.Instance.userCompletionData.ParseProfileJson(json);
        }
        // The flag is rebuilt on every parse from the echoed request: 1 sets true, and an absent
        // request or any other value sets false, so an earlier true does not carry over into a
        // later parse.
        if (req != null &&
            req.GetInt("outOfDivinePalaceFlg", 0) == 1)
        {
            masterDataManager.Instance.userCompletionData.outOfDivinePalaceFlg = true;
        }
        else
        {
            masterDataManager.Instance.userCompletionData.outOfDivinePalaceFlg = false;
        }
        updateOnline_GET_USER_COMPLETION_REWARD_DATA (result);
    }

    /// <summary>
    /// GET_USER_COMPLETION_MONSTERリクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_COMPLETION_MONSTER(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null; its m_nMonsterId field is what is sent as stageGroupId.
        request.AddRequestParam("stageGroupId", param.m_nMonsterId);
        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_COMPLETION_MONSTER , false);
    }

    /// <summary>
    /// GET_USER_COMPLETION_MONSTERリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_COMPLETION_MONSTER(APIRequestResult result)
    {
        JSONObject json  = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_COMPLETION_MONSTER);
        if (json != null)
        {
            masterDataManager.Instance.userCompletionData.ParseMonsterDataJson(json);
        }
    }

    /// <summary>
    /// GET_USER_COMPLETION_REWARD_DATAリクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_COMPLETION_REWARD_DATA(APIRequest request, APIAccessParameter param)
    {
        // eventId 1 and eventType 13 are fixed, so this always asks for the same reward data
        // whatever the caller passes; param is not read.
        request.AddRequestParam("eventId", 1);
        request.AddRequestParam("eventType", 13);
        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_COMPLETION_REWARD_DATA , false);
    }

    /// <summary>
    /// GET_USER_COMPLETION_REWARD_DATAリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_COMPLETION_REWARD_DATA(APIRequestResult result)
    {
        JSONObject json  = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_COMPLETION_REWARD_DATA);
        if (json != null)
        {
            masterDataManager.Instance.userCompletionData.ParseRewardJson(json);
        }
    }

    /// <summary>
    /// GET_USER_COMPLETION_REWARDリクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_COMPLETION_REWARD(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null; its received-id array is sent as rewardIdList, and every common
        // user-data request is added so holdings refresh in the same round trip as the claim.
        request.AddRequestParam("rewardIdList", param.m_naPresentRecieveIds);
        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_COMPLETION_REWARD , false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.ALL);
    }

    /// <summary>
    /// GET_USER_COMPLETION_REWARDリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_COMPLETION_REWARD(APIRequestResult result)
    {
        JSONObject json  = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_COMPLETION_REWARD);
        if (json != null)
        {
            masterDataManager.Instance.userCompPresentInfoData.ParsePresentReceiveJson(json);
        }
    }

    /// <summary>
    /// GET_USER_COMPLETION_SERIES_REWARDリクエスト
    /// </summary>
    public static void setRequestOnline_GET_USER_COMPLETION_SERIES_REWARD(APIRequest request, APIAccessParameter param)
    {
        // Same shape as the completion reward claim above: the id array from param, the series
        // claim id, then all common user-data requests.
        request.AddRequestParam("rewardIdList", param.m_naPresentRecieveIds);
        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_COMPLETION_SERIES_REWARD , false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.ALL);
    }

    /// <summary>
    /// GET_USER_COMPLETION_SERIES_REWARDリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_COMPLETION_SERIES_REWARD(APIRequestResult result)
    {
        JSONObject json  = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_COMPLETION_SERIES_REWARD);
        if (json != null)
        {
        }
    }

    /// <summary>
    /// 報酬受取リクエスト
    /// </summary>
    public static void setRequestOnline_PRESENT_INFO_ITEM_RECEIVE(APIRequest request, APIAccessParameter param)
    {
        // A null param skips every parameter here but the request ids below are still added.
        // presentInfoId falls back to 0, while assetCategoryId and assetValue are sent only when
        // positive, so a missing key (default -1) or 0 leaves them out. For example
        // assetCategoryId 3 with no assetValue sends presentInfoId and assetCategoryId only.
        if (param != null)
        {
            request.AddRequestParam("presentInfoId", UIUtil.GetData<int>(param.m_parameterDictionary, "presentInfoId", 0));

            int assetCategoryId = UIUtil.GetData<int>(param.m_parameterDictionary, "assetCategoryId", -1);
            if (assetCategoryId > 0)
            {
                request.AddRequestParam("assetCategoryId", assetCategoryId);
            }
            int assetValue = UIUtil.GetData<int>(param.m_parameterDictionary, "assetValue", -1);
            if (assetValue > 0)
            {
                request.AddRequestParam("assetValue", assetValue);
            }
        }

        // Order is receipt, then every common user-data request, then the present list, so one
        // response carries the claim, the refreshed holdings and the new list;
        // updateOnline_PRESENT_INFO_ITEM_RECEIVE parses the receipt before the list.
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_INFO_RECEIVE, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.ALL);
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_INFO_LIST, false);


        if (param != null)
        {
            // refreshInformation defaults to false. The parser always calls
            // updateOnline_GET_INFORMATION_LIST, which without this response still runs its login,
            // mission, gacha, merchant and guild parses and then stops at the information-list
            // check.
            bool refreshInfo = UIUtil.GetData<bool>(param.m_parameterDictionary, "refreshInformation", false);
            if (refreshInfo) //新システム情報を更新しないとダメな奴
            {
                request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_LIST, false);
            }
        }
    }

    /// <summary>
    /// 報酬受取リクエストのパース
    /// </summary>
    public static void updateOnline_PRESENT_INFO_ITEM_RECEIVE(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.PRESENT_INFO_RECEIVE);
        if (json != null)
        {
            masterDataManager.Instance.presentInfoList.ParsePresentReceiveJson(json);
        }

        // The present list either creates presentInfoList from this response or reparses into the
        // existing instance, so code holding that instance keeps the same object.
        json = result.GetActivityResponse(APIRequest.REQUEST_ID.PRESENT_INFO_LIST);
        if (json != null)
        {
            if (masterDataManager.Instance.presentInfoList == null)
            {
                masterDataManager.Instance.presentInfoList = new PresentInfoList(json);
            }
            else
            {
                masterDataManager.Instance.presentInfoList.ParseJson(json);
            }
        }

        //お知らせフラグを見たことにする処理で受けに来たらupdate
        updateOnline_GET_INFORMATION_LIST(result);
    }

    /// <summary>
    /// 所持しているアイテム情報の取得を行う
    /// </summary>
    public static void setRequestOnline_USER_ITEM_DATA(APIRequest request, APIAccessParameter param)
    {
        // INFO | ITEM is 1 | 128 = 129, which adds only the user info and item requests.
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO | COMMON_REQS.ITEM);
    }

    /// <summary>
    /// プロフィール情報の取得を行う
    /// </summary>
    public static void setRequestOnline_GET_USER_PROFILE_INFO(APIRequest request, APIAccessParameter param)
    {
        // Both values start at 0 but become -1 when param exists without those keys, and each is
        // sent only when positive. With a null param, as from setRequestOnline_SET_USER_PROFILE,
        // or with no targetUserId, the profile is the caller's own and the title list is added as
        // well. The information-list batch passes only compactFlg 1, so targetUserId stays -1,
        // compactFlg=1 is sent and titles are requested.
        int target_user_id = 0;
        int compactFlg = 0;

        if (param != null)
        {
            target_user_id = UIUtil.GetData<int>(param.m_parameterDictionary, "targetUserId", -1);
            compactFlg = UIUtil.GetData<int>(param.m_parameterDictionary, "compactFlg", -1);
        }

        if (target_user_id > 0)
        {
            request.AddRequestParam("targetUserId", target_user_id);
        }

        if (0 < compactFlg)
        {
            request.AddRequestParam("compactFlg", compactFlg);
        }

        // NeedUpdateTrophy is consumed when the request is built, not when the response arrives,
        // so one build sends forceTrophy=1 and clears the flag even if that response never comes
        // back.
        if (masterDataManager.Instance.userDataInfo.NeedUpdateTrophy)
        {
            request.AddRequestParam("forceTrophy", 1);
            masterDataManager.Instance.userDataInfo.NeedUpdateTrophy = false;
        }

        request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_PROFILE_INFO, false);

        // 自身の称号リスト取得
        if (target_user_id <= 0)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.GET_USER_TITLES, false);
        }
    }

    /// <summary>
    /// 所有しているモンスターデータの取得を行う
    /// </summary>
    public static void setRequestOnline_GET_MONSTER_INFO(APIRequest request, APIAccessParameter param)
    {
        // MONSTER alone adds the monster and skin requests with refreshFlg; the party request is
        // added directly because the mask builder has no test for the PARTY bit.
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.MONSTER);
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY, true);
    }
    /// <summary>
    /// オプション変更を行う
    /// </summary>
    public static void setRequestOnline_SET_OPTION(APIRequest request, APIAccessParameter param)
    {
        // The option list object is created with its parameterless constructor and nothing from
        // param is copied into it. updateOnline_SET_OPTION then saves client data and re-registers
        // local push notifications.
        APIRequestItem_ITEM_FOR_SET_OPTION reqOption = new APIRequestItem_ITEM_FOR_SET_OPTION();
        request.AddRequestParam("optionList", reqOption);
        request.SetRequestId(APIRequest.REQUEST_ID.SET_OPTION, false);
    }

    /// <summary>
    /// Pcユーザーとの連携チェックを行う
    /// </summary>
    public static void setRequestOnline_SYSTEM_CHECK_PC_USER(APIRequest request, APIAccessParameter param)
    {
        // The latest-device save request goes first in the same batch, and that builder ignores
        // param. This method reads param's dictionary without a check, so param must be non-null;
        // type defaults to 4, chkUserId to 0 and IdToken to an empty string.
        setRequestOnline_SAVE_LATEST_USER_DEVICE(request, param);
        request.AddRequestParam("type", UIUtil.GetData<int>(param.m_parameterDictionary, "type", 4));
        request.AddRequestParam("chkUserId", UIUtil.GetData<int>(param.m_parameterDictionary, "chkUserId", 0));
        request.AddRequestParam("IdToken", UIUtil.GetData<string>(param.m_parameterDictionary, "IdToken", string.Empty));
        request.SetRequestId(APIRequest.REQUEST_ID.SYSTEM_CHECK_PC_USER, false);
    }

    /// <summary>
    /// Pcユーザーとの連携更新を行う
    /// </summary>
    public static void setRequestOnline_SYSTEM_UPDATE_PC_USER(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null. Defaults are type 4, ctrlType 1 and empty strings for IdToken
        // and dataKey, and every value is sent even at its default.
        request.AddRequestParam("type", UIUtil.GetData<int>(param.m_parameterDictionary, "type", 4));
        request.AddRequestParam("ctrlType", UIUtil.GetData<int>(param.m_parameterDictionary, "ctrlType", 1));
        request.AddRequestParam("IdToken", UIUtil.GetData<string>(param.m_parameterDictionary, "IdToken", string.Empty));
        request.AddRequestParam("dataKey", UIUtil.GetData<string>(param.m_parameterDictionary, "dataKey", string.Empty));
        request.SetRequestId(APIRequest.REQUEST_ID.SYSTEM_UPDATE_PC_USER, false);
    }

    /// <summary>
    /// 他端末から引き継ぎを行う
    /// </summary>
    public static void setRequestOnline_SYSTEM_PC_TRANSFER(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null; all five values are sent even when missing, with type 4, empty
        // strings and overRideFlg 0 as the fallbacks.
        request.AddRequestParam("type", UIUtil.GetData<int>(param.m_parameterDictionary, "type", 4));
        request.AddRequestParam("userCode", UIUtil.GetData<string>(param.m_parameterDictionary, "userCode", string.Empty));
        request.AddRequestParam("relationCode", UIUtil.GetData<string>(param.m_parameterDictionary, "relationCode", string.Empty));
        request.AddRequestParam("IdToken", UIUtil.GetData<string>(param.m_parameterDictionary, "IdToken", string.Empty));
        request.AddRequestParam("overRideFlg", UIUtil.GetData<int>(param.m_parameterDictionary, "overRideFlg", 0));
        request.SetRequestId(APIRequest.REQUEST_ID.SYSTEM_PC_TRANSFER, false);
    }

    /// <summary>
    /// ユーザ名を変更する
    /// </summary>
    public static void setRequestOnline_SET_USER_NAME(APIRequest request, APIAccessParameter param)
    {
        // The new nickname travels in m_oStrNewPlayerName, and INFO is added so the refreshed user
        // info returns with the rename.
        request.AddRequestParam("nickname", param.m_oStrNewPlayerName);
        request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_NAME, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO);
    }

    /// <summary>
    /// コメントを変更する
    /// </summary>
    public static void setRequestOnline_SET_USER_COMMENT(APIRequest request, APIAccessParameter param)
    {
        // パラメータ解析
        string userComment = UIUtil.GetData<string>(param.m_parameterDictionary, "userComment", string.Empty);

        // A missing userComment sends an empty comment rather than skipping the request.
        request.AddRequestParam("comment", userComment);
        request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_COMMENT, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO);
    }

    /// <summary>
    /// リーダーモンスターを変更する
    /// </summary>
    public static void setRequestOnline_SET_USER_LEADER(APIRequest request, APIAccessParameter param)
    {
        // パラメータ解析
        int monsterId = UIUtil.GetData<int>(param.m_parameterDictionary, "monsterId", 0);

        // monsterId is sent even at its fallback of 0; only setRequestOnline_SET_USER_PROFILE
        // treats a non-positive id as absent.
        request.AddRequestParam("monsterId", monsterId);
        request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_LEADER, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO);
    }

    /// <summary>
    /// プロフィールを変更する
    /// </summary>
    public static void setRequestOnline_SET_USER_PROFILE(APIRequest request, APIAccessParameter param)
    {
        // パラメータ解析
        int monsterId = UIUtil.GetData<int>(param.m_parameterDictionary, "monsterId", -1);
        // Each field is optional. monsterId must be positive and then also sends skinId (0 when
        // missing), nickname must be non-empty, and titleId is sent when 0 or greater, so 0 is a
        // real choice while the -1 fallback means absent.
        string nickname = UIUtil.GetData<string>(param.m_parameterDictionary, "nickname", null);
        int titleId = UIUtil.GetData<int>(param.m_parameterDictionary, "titleId", -1);

        if (monsterId > 0)
        {
            request.AddRequestParam("monsterId", monsterId);
            request.AddRequestParam("skinId", UIUtil.GetData<int>(param.m_parameterDictionary, "skinId", 0));
        }
        if (!string.IsNullOrEmpty(nickname))
        {
            request.AddRequestParam("nickname", nickname);
        }
        // The title check is >= 0 while monsterId needs > 0, so with titleId 0 and monsterId 0
        // only titleId=0 is sent.
        if (0 <= titleId)
        {
            request.AddRequestParam("titleId", titleId);
        }

        // Order is the profile update, then user info, then the own-profile and title requests
        // through a null param, so the refreshed user info and profile come back in the same
        // response as the change.
        request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_PROFILE, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO);

        // プロフィールリクエストも飛ばす
        setRequestOnline_GET_USER_PROFILE_INFO(request, null);
    }

    // fastest設定取得
    public static void setRequestOnline_GET_FASTEST_CONF(APIRequest request, APIAccessParameter param)
    {
        // Adds only the request id. updateOnline_GET_FASTEST_CONF sets fastConfAPISucceed after a
        // non-null response, and from then on setRequestOnline_LOGIN stops adding this request.
        request.SetRequestId(APIRequest.REQUEST_ID.GET_FASTEST_CONF, false);
    }

    /// <summary>
    /// ログインAPIをアクセスする
    /// </summary>
    public static void setRequestOnline_LOGIN(APIRequest request, APIAccessParameter param)
    {
        // A null param marks the start login: isStart and firstLoadingFlg are added,
        // isInitialLoading is set, and the start-only requests are appended. Any non-null param,
        // such as the empty one from setRequestOnline_GET_INFORMATION_LIST, takes the short path
        // with only the plain global announcement. Both paths end with the gacha list and
        // item-menu requests.
        int osType = DeviceBridge.OSType;
        string osVersion = NpDeviceInfoController.GetOSVersion();
        string modelName = NpDeviceInfoController.GetPlatform();
        string deviceName = NpDeviceInfoController.GetDeviceModel();
        string appVersion = NpDeviceInfoController.GetAppVersion();
        string carrierName = NpDeviceInfoController.GetCarrierName();
        // reviewStatus is the locally stored REVIEW_REQUESTED value, 0 when unset;
        // updateOnline_GET_SYSTEM_CONF resets it to 0 when the server raises reviewWriteFlgVer.
        int reviewStatus = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.REVIEW_REQUESTED, 0);

        request.AddRequestParam("osType", osType);
        request.AddRequestParam("osVersion", osVersion);
        request.AddRequestParam("modelName", modelName);
        request.AddRequestParam("deviceName", deviceName);
        request.AddRequestParam("appVersion", appVersion);
        request.AddRequestParam("carrierName", carrierName);
        request.AddRequestParam("reviewStatus", reviewStatus);

        // isStart is added before the LOGIN id and firstLoadingFlg before GET_LOADING_INFO; each
        // must stay ahead of its id because parameters go with the id that follows them.
        if (param == null)
        {
            request.AddRequestParam("isStart", 1);
        }
        // login
        request.SetRequestId(APIRequest.REQUEST_ID.LOGIN, false);

        if (param == null)
        {
            request.AddRequestParam("firstLoadingFlg", 1);
            // isInitialLoading is set when the request is built, before any response, and only on
            // the start path.
            masterDataManager.Instance.isInitialLoading = true;
        }
        // get loading info
        request.SetRequestId(APIRequest.REQUEST_ID.GET_LOADING_INFO, false);

        // タイトル及びstart時専用のリクエスト
        if (param == null)
        {
            // fastest情報取得
            if (!masterDataManager.Instance.fastConfAPISucceed)
            {
                // Skipped once any earlier parse set fastConfAPISucceed; updateOnline_LOGIN makes
                // the same check before parsing this response.
                setRequestOnline_GET_FASTEST_CONF(request, param);
            }

            // ソケットアドレス情報取得
            setRequestOnline_GET_SOKET_SERVER_URL(request, param);

            // DL資源情報取得、同期的なので優先的に取りに行く
            setRequestOnline_GET_ASSET_BUNDLE_INFO_FOR_TUTORIAL(request, param);

            // URLスキーム情報
            APIAccessForSocial.setRequestOnline_LINE_URLSCHEME_INFO(request, param);

            // system/conf取得
            request.SetRequestId(APIRequest.REQUEST_ID.GET_SYSTEM_CONF, false);

            //運営からのお知らせ取得
            APIAccessParameter requestParam = new APIAccessParameter();
            // A fresh parameter holding true under PKEY_GET_GLOBAL_ANNOUNCE_ALL makes the
            // announcement builder add allFlg=1; the short path below passes null and sends no
            // allFlg.
            requestParam.m_parameterDictionary = new Dictionary<string, object>();
            requestParam.m_parameterDictionary.Add(PKEY_GET_GLOBAL_ANNOUNCE_ALL, true);
            setRequestOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(request, requestParam);

            // Shop系 ==============================================
            // Shop一覧
            request.AddRequestParam("deviceType", osType);
            // deviceType carries the same OS type value already sent as osType, placed just before
            // the shop list id.
            request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_LIST, false);
            APIAccessForShop.setRequestOnline_GET_LIST(request, param);

            // ガチャ情報取得
            request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_GACHA_LIST, false);
            APIAccessForShop.setRequestOnline_GET_GACHA_LIST(request, param);
        }
        else
        {
            // Non-start logins, including the one inside the information-list batch, still refresh
            // announcements but without allFlg.
            setRequestOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(request, null);
        }

        // ガチャ情報取得
        APIAccessForGacha.setRequestOnline_GET_LIST(request, param);

        // どうぐ所有数取得
        APIAccessForExchange.setRequestOnline_ITEM_MENU_INFO(request, param);
    }

    /// <summary>
    /// for ServerAlert 
    /// お知らせリストをアクセスする
    /// </summary>
    public static void setRequestOnline_GET_INFORMATION_LIST(APIRequest request, APIAccessParameter param)
    {
        // skipLoginRequestOnce is a one-shot switch: when set, this build clears it and leaves out
        // the login batch, globalAnnounceFlg and the mission list, and the next build includes
        // them again. Everything after this if/else is added either way.
        if (masterDataManager.Instance.skipLoginRequestOnce)
        {
            // RequestIdCache対策、リクエスト1回のみはログインもしない
            masterDataManager.Instance.skipLoginRequestOnce = false;
        }
        else
        {
            // The new, empty parameter is non-null, so setRequestOnline_LOGIN takes its short path
            // instead of the start path.
            APIAccessParameter loginParam = new APIAccessParameter();
            setRequestOnline_LOGIN(request, loginParam);
            // ミッションリスト
            request.AddRequestParam("globalAnnounceFlg", 1);
            request.SetRequestId(APIRequest.REQUEST_ID.MISSION_LIST, false);
        }

        // GlobalAnnounceFlg有り、ダウンロードバーがあからさまに出る場合は許容する
        request.SetUseDownloadBarAtCount(2);

        // お知らせ情報取得
        request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_LIST, false);

        // イベントリスト取得
        request.SetRequestId(APIRequest.REQUEST_ID.GET_EVENT_LIST, false);

        // キャンペーンリスト取得
        request.SetRequestId(APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST, false);

        // イベント情報を取得する
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);

        // ギルドリクルート(費用関係フラグの為)
        APIAccessParameter guildrecruit = new APIAccessParameter();
        // addCReq=true is passed to the guild recruit builder through a dictionary created just
        // for this call.
        guildrecruit.m_parameterDictionary = new Dictionary<string, object>();
        guildrecruit.m_parameterDictionary.Add("addCReq", true);
        APIAccessForGuild.setRequestOnline_GUILD_USER_RECRUIT(request, guildrecruit);

        // プレゼントキャンペーン一覧
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_CAMPAIGN_LIST, false);

        // 一時的なプレゼント一覧
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_INFO_LIST, false);

        // 特別な藤原の商人の人
        APIAccessForGacha.setRequestOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(request, param);

        // VIP商人の情報
        if (masterDataManager.Instance.vipTicketCampaignFlg)
        {
            // Added only while vipTicketCampaignFlg, set from system conf, is true. The stage id
            // stays 0 unless vipCardMerchantInfoViewStage is positive; a stored 12 is passed on as
            // 12, while 0 or -1 leave 0.
            APIAccessParameter shopVipCardParam = new APIAccessParameter();
            shopVipCardParam.m_nShopVipCardMerchantInfoStageId = 0;

            if (masterDataManager.Instance.vipCardMerchantInfoViewStage > 0)
            {
                shopVipCardParam.m_nShopVipCardMerchantInfoStageId = masterDataManager.Instance.vipCardMerchantInfoViewStage;
            }

            APIAccessForShop.setRequestOnline_VIPCARD_MERCHANT_INFO(request, shopVipCardParam);
        }

        // プロフィール情報(簡易版)取得
        APIAccessParameter profileParam = new APIAccessParameter();
        // compactFlg=1 with no targetUserId requests the caller's own compact profile plus the
        // title list; the parser then skips effect maps because compactFlg is not 0.
        profileParam.m_parameterDictionary = new Dictionary<string, object>();
        profileParam.m_parameterDictionary["compactFlg"] = 1;
        setRequestOnline_GET_USER_PROFILE_INFO(request, profileParam);
    }

    /// <summary>
    /// プレゼントキャンペーンログ受け渡ししリクエスト
    /// </summary>
    public static void setRequestOnline_PRESENT_CAMPAIGN_LOG(APIRequest request, APIAccessParameter param)
    {
        // The campaign code string from m_oStrCampaignCode is sent under prizeCampaignId; param
        // must be non-null.
        request.AddRequestParam("prizeCampaignId", param.m_oStrCampaignCode);
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_CAMPAIGN_LOG, false);
    }

    /// <summary>
    /// プレゼントキャンペーン報酬受け取りリクエスト
    /// </summary>
    public static void setRequestOnline_PRESENT_CAMPAIGN_RECEIVE(
            APIRequest request, APIAccessParameter param)
    {
        // The present list id follows the claim so updateOnline_PRESENT_CAMPAIGN_RECEIVE, which
        // hands the result on to updateOnline_PRESENT_INFO_ITEM_RECEIVE, finds a fresh list in the
        // same response.
        request.AddRequestParam("prizeCampaignId", param.m_oStrCampaignCode);
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_CAMPAIGN_RECEIVE, false);
        request.SetRequestId(APIRequest.REQUEST_ID.PRESENT_INFO_LIST, false);
    }

    /// <summary>
    /// マスターデータ更新設定情報取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_MASTER_DATA_INFO(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.GET_MASTER_DATA_INFO, false);
    }

    /// <summary>
    /// アセットバンドル更新情報取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_ASSET_BUNDLE_INFO(APIRequest request, APIAccessParameter param)
    {
        // assetName is sent only when the caller's dictionary has that key.
        // updateOnline_GET_ASSET_BUNDLE_INFO reads it back from the echoed request and, when
        // non-empty, keeps only the entry whose path contains that name.
        if (param != null)
        {
            if (param.m_parameterDictionary != null && param.m_parameterDictionary.ContainsKey("assetName"))
            {
                request.AddRequestParam("assetName", UIUtil.GetData<string>(param.m_parameterDictionary, "assetName", string.Empty));
            }
        }

        request.SetRequestId (APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO , false);
    }

    /// <summary>
    /// indexファイルのリクエストを作る
    /// </summary>
    /// <param name="request">Request.</param>
    /// <param name="param">Parameter.</param>
    /// <param name="dlType">リクエストしたいインデックスがどっち?</param>
    static public void GetAssetbundleInfo (APIRequest request, APIAccessParameter param,
                                           AssetManager.DownloadType dlType,
                                           AssetManager.DownloadSubType dlSubType)
    {
        // Both enum values are sent as their integer values and param is not read. No assetName is
        // added, so the parser does a full, unfiltered parse of this index.
        request.AddRequestParam("downloadType", (int)dlType);
        request.AddRequestParam("dlSubType", (int)dlSubType);
        request.SetRequestId (APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO , false);
    }

    /// <summary>
    /// アセットバンドル更新情報取得リクエスト TUTORIAL 専用
    /// </summary>
    public static void setRequestOnline_GET_ASSET_BUNDLE_INFO_FOR_TUTORIAL(APIRequest request, APIAccessParameter param)
    {
        // Until the SYSTEM_AGREEMENT client flag is set, the Tutorial download index is requested;
        // once it is set, the CommonUI index is requested instead.
        if (!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT))
        {
            request.AddRequestParam("downloadType", (int)AssetManager.DownloadType.Tutorial);
        }
        else
        {
            request.AddRequestParam("downloadType", (int)AssetManager.DownloadType.CommonUI);
        }

        request.SetRequestId (APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO , false);
    }

    /// <summary>
    /// スタミナ即時全回復リクエスト
    /// </summary>
    public static void setRequestOnline_RECOVER_STAMINA_ALL(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null; type and itemId fall back to 0 and are sent either way, and INFO
        // refreshes user info with the recovery.
        request.AddRequestParam("type", UIUtil.GetData<int>(param.m_parameterDictionary, "type", 0));
        request.AddRequestParam("itemId", UIUtil.GetData<int>(param.m_parameterDictionary, "itemId", 0));
        request.SetRequestId(APIRequest.REQUEST_ID.RECOVER_STAMINA_ALL, false);
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO);
    }

    /// <summary>
    /// 引き継ぎコード取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_TRANSFER_CODE(APIRequest request, APIAccessParameter param)
    {
        // Monster watch counts are sent whenever the feature is enabled, without the size and
        // server-flag triggers that setRequestOnline_START applies; updateOnline_GET_TRANSFER_CODE
        // marks the send successful.
        request.AddRequestParam("uuid", NpOAuthController.getUuid());
        request.SetRequestId(APIRequest.REQUEST_ID.GET_TRANSFER_CODE, false);

        if (masterDataManager.Instance.enableMonsterWatchCount)
        {
            Singleton<MonsterManager>.Instance.SendMonsterWatchCount(request, param);
        }
    }

    /// <summary>
    /// PC引き継ぎコード取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_PC_TRANSFER_CODE(APIRequest request, APIAccessParameter param)
    {
        // param must be non-null; type falls back to 4 and dataKey to an empty string, and both
        // are always sent.
        request.AddRequestParam("type", UIUtil.GetData<int>(param.m_parameterDictionary, "type", 4));
        request.AddRequestParam("dataKey", UIUtil.GetData<string>(param.m_parameterDictionary, "dataKey", string.Empty));
        request.SetRequestId(APIRequest.REQUEST_ID.GET_PC_TRANSFER_CODE, false);
    }

    /// <summary>
    /// 引き継ぎコード送信リクエスト
    /// </summary>
    public static void setRequestOnline_SEND_TRANSFER_CODE(APIRequest request, APIAccessParameter param)
    {
        // INTに変換
        long nTransferUserCode = CalcUser.ConvUserCodeStringToLong(param.m_oStrTransferUserCode);

        // The user code string from param is turned into a long by CalcUser and sent back as its
        // decimal string under transferUserId. The same device and review fields as
        // setRequestOnline_LOGIN follow, read fresh here.
        request.AddRequestParam("uuid", NpOAuthController.getUuid());
        request.AddRequestParam("transferUserId", nTransferUserCode.ToString());
        request.AddRequestParam("transferCode", param.m_oStrTransferCode);

        int osType = DeviceBridge.OSType;
        string osVersion = NpDeviceInfoController.GetOSVersion();
        string modelName = NpDeviceInfoController.GetPlatform();
        string deviceName = NpDeviceInfoController.GetDeviceModel();
        string appVersion = NpDeviceInfoController.GetAppVersion();
        string carrierName = NpDeviceInfoController.GetCarrierName();
        int reviewStatus = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.REVIEW_REQUESTED, 0);

        request.AddRequestParam("osType", osType);
        request.AddRequestParam("osVersion", osVersion);
        request.AddRequestParam("modelName", modelName);
        request.AddRequestParam("deviceName", deviceName);
        request.AddRequestParam("appVersion", appVersion);
        request.AddRequestParam("carrierName", carrierName);
        request.AddRequestParam("reviewStatus", reviewStatus);
        request.SetRequestId(APIRequest.REQUEST_ID.SEND_TRANSFER_CODE, false);
    }

    /// <summary>
    /// メールアドレス反映リクエスト
    /// </summary>
    public static void setRequestOnline_SAVE_USER_MAIL_ADDRESS(APIRequest request, APIAccessParameter param)
    {
        // The address is carried in m_oStrNewPlayerName and the force flag in m_nBoostFlg, fields
        // shared with other requests; param must be non-null.
        request.AddRequestParam("toAddr", param.m_oStrNewPlayerName);
        request.AddRequestParam("forceFlg", param.m_nBoostFlg);
        request.SetRequestId(APIRequest.REQUEST_ID.SAVE_USER_MAIL_ADDRESS, false);
    }

    /// <summary>
    /// メール引き継ぎコード送信リクエスト
    /// </summary>
    public static void setRequestOnline_SEND_ADDRESS_TRANSFER_CODE(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("toAddr", param.m_oStrNewPlayerName);
        request.SetRequestId(APIRequest.REQUEST_ID.SEND_ADDRESS_TRANSFER_CODE, false);
    }

    /// <summary>
    /// dummy ok
    /// </summary>
    public static void setRequestOnline_GET_ANY_USERINFO(APIRequest request, APIAccessParameter param)
    {
        // Both values come from what CloudDataManager has already loaded, so that load must happen
        // before this request is built; param is not read.
        request.AddRequestParam("uuId", Singleton<CloudDataManager>.Instance.GetLoadedUuid());
        request.AddRequestParam("userCode", Singleton<CloudDataManager>.Instance.GetLoadedUserCode());
        request.SetRequestId(APIRequest.REQUEST_ID.GET_ANY_USERINFO, false);
    }

    /// <summary>
    /// dummy ok
    /// </summary>
    public static void setRequestOnline_SAVE_LATEST_USER_DEVICE(APIRequest request, APIAccessParameter param)
    {
        // param is not read; the current platform string is sent as newModelName together with
        // CloudDataManager's oldUserId.
        string platform = NpDeviceInfoController.GetPlatform();
        request.AddRequestParam("oldUserId", Singleton<CloudDataManager>.Instance.oldUserId);
        request.AddRequestParam("newModelName", platform);
        request.SetRequestId(APIRequest.REQUEST_ID.SAVE_LATEST_USER_DEVICE, false);
    }

    /// <summary>
    /// ２年秘宝関連データ
    /// </summary>
    public static void setRequestOnline_GET_STAR_PIECE_INFO(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.GET_STAR_PIECE_INFO, false);
    }

    /// <summary>
    /// コンパス関連 よくある質問Url取得
    /// </summary>
    public static void setRequestOnline_GET_COMPASS_SUPPORT_URL(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.GET_COMPASS_SUPPORT_URL, false);
    }

    /// <summary>
    /// ToTop2系 設定系 機種変説明のURL取得に使う
    /// </summary>
    public static void setRequestOnline_GET_TRANSFER_DESCRIPTION_URL(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.GET_TRANSFER_DESCRIPTION_URL, false);
    }

    /// <summary>
    /// ソケットアドレス取得リクエスト
    /// </summary>
    public static void setRequestOnline_GET_SOKET_SERVER_URL(APIRequest request, APIAccessParameter param)
    {
        // Only the request id; updateOnline_GET_SOKET_SERVER_URL keeps the previous socket URL
        // when the returned one is empty.
        request.SetRequestId(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL, false);
    }

    #region ----INFORMATION_GET_PRESENT
    /// <summary>
    ///報酬受け取り対象リストのリクエスト
    /// </summary>
    public static void setRequestOnline_INFORMATION_GET_PRESENT(APIRequest request, APIAccessParameter param)
    {
        // Type 2 sends the given information id first, then every other opened item. For example,
        // with given id 5 and opened items 3, 5 and 9, the list is [5, 3, 9]; 5 appears once
        // because the loop skips it.
        if (param.m_nPresentRecieveType == 2)
        {
            List<int> idList = new List<int>();
            idList.Add(param.m_nInformationId);
            informationListItem[] infoList = masterDataManager.Instance.userEtcData.informationListItems;
            if (infoList != null)
            {
                for (int i = 0; i < infoList.Length; i++)
                {
                    if (infoList[i] != null && infoList[i].WasOpened && infoList[i].InformationId != param.m_nInformationId)
                    {
                        idList.Add(infoList[i].InformationId);
                    }
                }
            }
            // This branch sends userInfoIds even when the item array is null, because the given id
            // is always in the list.
            request.AddRequestParam("userInfoIds", idList.ToArray());
        }
        else if (param.m_nPresentRecieveType == 3)
        {
            informationListItem[] infoList = masterDataManager.Instance.userEtcData.informationListItems;
            if (infoList != null)
            {
                List<int> idList = new List<int>();
                for (int i = 0; i < infoList.Length; i++)
                {
                    if (infoList[i] != null && infoList[i].WasOpened)
                    {
                        idList.Add(infoList[i].InformationId);
                    }
                }
                // Type 3 sends every opened item's id and leaves userInfoIds out entirely when
                // none are opened or the item array is null.
                if (idList.Count > 0)
                {
                    request.AddRequestParam("userInfoIds", idList.ToArray());
                }
            }
        }
        else
        {
            // Any other type uses the caller's infoIds list; a missing list sends no userInfoIds
            // while the request id is still added.
            List<int> idList = UIUtil.GetData<List<int>>(param.m_parameterDictionary, "infoIds", null);
            if (idList != null)
            {
                request.AddRequestParam("userInfoIds", idList.ToArray());
            }
        }
        request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_PRESENT_LIST, false);

        // Type 3 skips both the common user-data refresh and the information list, so its response
        // carries only the present list and the dungeon or gacha extras below.
        if (param.m_nPresentRecieveType != 3)
        {
            setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.ALL);
        }

        // For the DIVINE_DUNGEON prize category, dungeon info is refreshed with -1, -1 (the start
        // batch uses 1, -1) and world event info is added too.
        if (param.m_prizeCategory > 0 && param.m_prizeCategory == (int)AssetData.CATEGORY.DIVINE_DUNGEON)
        {
            APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, -1, -1);
            request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_INFO, false);
        }

        if (param.m_nPresentRecieveType != 3)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_LIST, false);
        }

        // ガチャチケット受け取りの場合はガチャからも取り直す
        if (param.m_nItemId > 0 && param.m_nItemId == 7)
        {
            request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_LIST, false);
        }
    }
    #endregion

    #region ----SYSTEM_GET_RECORD_INFO
    /// <summary>
    /// Batches four history-style requests: gacha history, present record, star piece info and
    /// artifact history. updateOnline_SYSTEM_GET_RECORD_INFO parses them in the same order.
    /// </summary>
    public static void setRequestOnline_SYSTEM_GET_RECORD_INFO(APIRequest request, APIAccessParameter param)
    {
        APIAccessForGacha.setRequestOnline_GET_HISTORY_LIST(request, param);
        setRequestOnline_SYSTEM_GET_PRESENT_RECORD(request, param);
        setRequestOnline_GET_STAR_PIECE_INFO(request, param);
        APIAccessForArtifact.setRequestOnline_GET_HISTORY_LIST(request, param);
    }

    public static void setRequestOnline_SYSTEM_GET_PRESENT_RECORD(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.RECIEVE_PRESENT_RECORD, false);
    }
    #endregion

    /// <summary>
    /// 汎用ログ送信リクエスト
    /// </summary>
    public static void setRequestOnline_REPORT_GENERAL_LOG(APIRequest request, APIAccessParameter param)
    {
        // Log type and content come from static UIUtil properties, not from param, so they must be
        // set before this request is built.
        string logType = UIUtil.GeneralLogType;
        string log     = UIUtil.GeneralLogData;

        request.AddRequestParam("logType", logType);            // 汎用ログ種別
        request.AddRequestParam("log"    , log);                // 汎用ログ内容
        request.SetRequestId(APIRequest.REQUEST_ID.REPORT_GENERAL_LOG, false);
    }

    /// <summary>
    /// システム情報リクエスト
    /// </summary>
    public static void setRequestOnline_REPORT_SYSTEM_INFO(APIRequest request, APIAccessParameter param)
    {
        // amm and wlm are read from static UIUtil counters. With the rewrite below, an available
        // memory of 0 is sent as 1, 512 stays 512, and negative values pass through unchanged.
        int amm = UIUtil.AvailableMemoryMB;
        int wlm = UIUtil.WarnedLowMemoryCnt;

        if (amm == 0)
        {
            amm = 1;    // 0だとx-fw-emmが発行されないので嘘だけど1にしておく
        }

        request.AddRequestParam("availableMemory", amm); // 空きメモリ(MB)
        request.AddRequestParam("warnedLowMemory", wlm); // メモリ不足警告回数

        request.SetRequestId(APIRequest.REQUEST_ID.REPORT_SYSTEM_INFO, false);
    }

    /// <summary>
    /// URLスキーム起動情報送信
    /// </summary>
    public static void setRequestOnline_SCHEME_REFERER(APIRequest request, APIAccessParameter param)
    {
        // With no referer data or an empty Param, the method logs whether the data object existed
        // and returns before any request id is set, so this call adds nothing to the batch.
        RefererSchemeData rsData = (Singleton<FirstExecManager>.Instance).refererSchemeData;
        if (rsData == null || string.IsNullOrEmpty(rsData.Param)) 
        {
            UnityEngine.Debug.LogError("# INVALID PARAM:setRequestOnline_SCHEME_REFERER rsData=" + (rsData != null));
            return;
        }
        request.AddRequestParam("eref", rsData.Param);
        request.SetRequestId(APIRequest.REQUEST_ID.SCHEME_REFERER, false);
    }

    /// <summary>
    /// スタートAPIの結果反映処理  
    /// </summary>
    public static void updateOnline_START(APIRequestResult result)
    {
        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        JSONObject jsonEveList = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_EVENT_LIST);
        if (jsonEveList != null)
        {
            // The event list is replaced wholesale and banner change flags are updated; an absent
            // event response leaves the previous list.
            response_GET_EVENT_LIST responeData = new response_GET_EVENT_LIST(jsonEveList);
            playerEtc.eventList = responeData.GetEventList();

            responeData.SetBnrChangeFlg();

        }

        // ミッションリスト
        APIAccessForMission.updateOnline_MISSION_LIST(result);
        // 未受取ミッション件数
        APIAccessForMission.updateOnline_MISSION_NOT_RECEIVE_LIST_COUNT(result);

        // ログインまで行ったらユーザー情報は有効
        masterDataManager.Instance.IsUserDataValid = true;

        //既にCMガチャを引いて、トライラック軌跡ガチャフラグがtrue（ツイッターカウントの枠確保失敗した）のユーザーはチュートリアル強制終了する
        if (!masterDataManager.Instance.isTwitterRetryGachaAvailable()
            && masterDataManager.Instance.tutorialData.IsTutorial
            && (masterDataManager.Instance.userDataInfo.RealGamemoney < 30000)
           )
        {
            // Runs only when all three hold: the retry gacha is no longer available, the user is
            // still in the tutorial, and RealGamemoney is below 30000. It reserves a TUTORIAL_END
            // access, sets RETRY_GACHA_FIXED (updateOnline_LOGIN also sets it once the tutorial is
            // over), saves client data and switches to the download title screen.
            Debug.Log("<color=aqua>ALREADY GACHAED so FORCE TUTORIAL END</color>");
            // チュートリアル終了リクエスト
            APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_END, null, null, null, null);
            ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
            ClientDataMgr.SaveAll();
            UIManager.ChangeScreen("ScreenDownloadTitle", null, "null", true);
        }

        // lobi認証情報更新
        APIAccessForSocial.updateOnline_LOBI_LOGIN_GET(result);

        // コミュニティチャットのPort番号を取得する
        APIAccessForSocial.updateOnline_COMMUNITY_INFO(result);

        //IMC-3598 モンスター図鑑の見たというログサマリ送ったレスポンスが正常
        Singleton<MonsterManager>.Instance.SendMonsterWatchCountSuccess();

        // 期間モンスター一覧/討伐モンスター一覧
        APIAccessForMonster.updateOnline_SEASONAL_MONSTER_LIST(result);
        APIAccessForMonster.updateOnline_SEASONAL_SLAYER_MONSTER_LIST(result);
    }

    /// <summary>
    /// 所有しているモンスターデータの更新結果反映処理
    /// </summary>
    public static void updateOnline_GET_MONSTER_INFO(APIRequestResult result)
    {
    }
    /// <summary>
    /// オプション変更の更新結果反映処理
    /// </summary>
    public static void updateOnline_SET_OPTION(APIRequestResult result)
    {
        // ローカルセーブ
        ClientDataMgr.SaveAll();

        // プッシュ通知
        masterDataManager.Instance.userDataInfo.SetLocalPush();
    }

    /// <summary>
    /// ユーザ名を変更する
    /// </summary>
    public static void updateOnline_SET_USER_NAME(APIRequestResult result)
    {
    }

    /// <summary>
    /// コメントを変更する
    /// </summary>
    public static void updateOnline_SET_USER_COMMENT(APIRequestResult result)
    {

    }

    /// <summary>
    /// リーダーモンスターを変更する
    /// </summary>
    public static void updateOnline_SET_USER_LEADER(APIRequestResult result)
    {
    }

    /// <summary>
    /// fastest設定取得
    /// </summary>
    public static void updateOnline_GET_FASTEST_CONF(APIRequestResult result)
    {
        // An absent response returns before fastConfAPISucceed is set, so the next start login
        // asks again. Each bitfield read below uses its current value as the default, so a missing
        // key keeps what was there, and the two report switches are derived after sbReportBf is
        // stored, so they follow this response.
        JSONObject responsejson = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_FASTEST_CONF);
        if (responsejson == null)
        {
            return;
        }

        // cloudBackupBf緊急調査用追加
        masterDataManager.Instance.fastConfCloudBackupBf = responsejson.GetInt("cloudBackupBf", masterDataManager.Instance.fastConfCloudBackupBf);

        // sbReportBf緊急調査用追加(ネット速度テスト関係)
        masterDataManager.Instance.fastConfSbReportForFastConfBf = responsejson.GetInt("sbReportBf", masterDataManager.Instance.fastConfSbReportForFastConfBf);

        // schemeRefererの調査用追加(引き継ぎ、ブラックリスト関係)
        masterDataManager.Instance.fastConfSchemeRefererBf = responsejson.GetInt("schemeRefererBf", masterDataManager.Instance.fastConfSchemeRefererBf);

        // フレキシブル機能係数の追加
        masterDataManager.Instance.fastConfFlexibleBf = responsejson.GetInt("flexibleBf", masterDataManager.Instance.fastConfFlexibleBf);

        // ホストエントリー呼出しの不安定現象改善方法の追加
        HTTP.Request.IsReportHostEntryException = masterDataManager.Instance.isEnableFastConfReport(masterDataManager.FC_SB_REPORT_BF.HOST_ENTRY_ERROR);

        // ネット速度測定方法の追加
        UIUtil.IsReportNetSpd = masterDataManager.Instance.isEnableFastConfReport(masterDataManager.FC_SB_REPORT_BF.NETWORK_SPEED_INFO);

        // ネットワーク道
        int nsBorder = responsejson.GetInt("nsBorderKbps", 0);
        // Only a positive border replaces the stored one; 0 or a missing key keeps the earlier
        // value.
        if (nsBorder > 0) {
            masterDataManager.Instance.fastConfNetSpdBorderKbps = nsBorder;
        }

        // クラウド送信タイミング解禁
        int cloudWord = responsejson.GetInt("cloudSignOutTime", 0);
        // Times arrive in milliseconds and are stored as seconds; cloudSignOutTime 2500 becomes
        // 2.5f. Zero, negative or missing values keep the earlier setting, and the auto-save
        // interval below follows the same rule.
        if (cloudWord > 0) {
            masterDataManager.Instance.fastConfCloudSignOutDelaySec = cloudWord / 1000.0f; // msec→sec
        }
        cloudWord = responsejson.GetInt("cloudAutoSaveTime", 0);
        if (cloudWord > 0) {
            masterDataManager.Instance.fastConfCloudAutoSaveIntervalSec = cloudWord / 1000.0f; // msec→sec
        }

        // プロセス隔離スリープ起床時の致命的なエランド回避モード
        int tcIso = responsejson.GetInt("isTryCatchIsolated", -1);
        // -1 marks the key as missing and keeps the earlier setting; 0 turns the switch off and
        // any positive value turns it on. The bundle-release switch below works the same way.
        if (0 <= tcIso) {
            masterDataManager.Instance.fastConfIsTryCatchIsolated = (0 < tcIso);
        }

        // プロセス隔離タイトルバンドル強制アンロード3マン↓
        int unloadsV00 = responsejson.GetInt("isReleaseBundlesAtTitle", -1);
        if (0 <= unloadsV00) {
            masterDataManager.Instance.fastConfIsReleaseBundlesAtTitle = (0 < unloadsV00);
        }

        // Set last and only after a non-null response; it stops both setRequestOnline_LOGIN and
        // updateOnline_LOGIN from requesting and parsing fast conf again.
        masterDataManager.Instance.fastConfAPISucceed = true;
    }

    /// <summary>
    /// ログインAPIの結果反映処理
    /// </summary>
    public static void updateOnline_LOGIN(APIRequestResult result)
    {
        // System conf is applied first and even when the login response is absent; the early
        // return below then skips every other parse in this method, including fast conf, socket
        // URL, asset bundle, loading tips, shop and gacha lists.
        updateOnline_GET_SYSTEM_CONF(result); //必須

        JSONObject responsejson = result.GetActivityResponse(APIRequest.REQUEST_ID.LOGIN);
        if (responsejson == null)
        {
            return;
        }
        response_LOGIN responsedata = new response_LOGIN(responsejson, false);

        //ログイン時の時間
        masterDataManager.Instance.ServerUnixTime = responsedata.ServerUnixTime;
        // Server time from the response and the device's UTC time at parse time are stored
        // together, so both describe the same moment.
        masterDataManager.Instance.DeviceUnixTime = UIUtil.DeviceUtcNowTimeDouble;

        //ログインボーナス回収可能日数
        if (0 == masterDataManager.Instance.loginBonus) {
            // loginBonus is copied only while the stored value is 0, so a nonzero value from an
            // earlier login is kept until something else resets it.
            masterDataManager.Instance.loginBonus = responsedata.loginBonus;
        }

        //スタンプラリー(毎日スタンプは別にとりに行って欲しい)
        if (responsedata.stampBonus != null) {
            // A null stampBonus keeps the previous one, so a login response without stamp data
            // does not clear it.
            masterDataManager.Instance.stampBonus= responsedata.stampBonus;
        }

        // 復口パズル再開時間設定
        GameManager.instance.Resume = responsedata.resume;

        // 絆achivementReward設定値
        Singleton<BrotherManager>.Instance.isNeedShowHint = responsedata.isShowBrotherHint;

        // モンスター受け渡しのキャンセラー設定値
        masterDataManager.Instance.isNewBargainCanceler = responsedata.isNewBargainCanceler;

        // 新規追加商品有無
        masterDataManager.Instance.newShopItemFlg = responsedata.newShopItemFlg;
        masterDataManager.Instance.newShopItemList = responsedata.newShopItemList;

        // 常設石売り場の再見せ秒
        if (masterDataManager.Instance.secretCrystalMerchantMonthlyInfo != null) {
            masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.RemainingSecond = responsedata.remainingSecond;
        }

        // 残高ハンド
        masterDataManager.Instance.RepaymentStatus = responsedata.repaymentStatus;
        masterDataManager.Instance.BonusMonsterInfoFlg = responsedata.bonusMonsterInfoFlg;
        
        int once = responsedata.onceStatusBf;
        // A negative onceStatusBf means the response carried none, and the requester keeps its
        // earlier bits.
        if (0 <= once) {
            OnceStatusRequester.Instance.OnceRequestStatusBf = once;
        }

        // 変換スキルチュートリアル関連
        masterDataManager.Instance.transSkillTutorialStageId = responsedata.transTutoStage;
        
        // TUTORIAL
        TutorialData tutodata = masterDataManager.Instance.tutorialData;
        // Tutorial status, step and gacha theme are overwritten on every login parse, not only the
        // first.
        tutodata.Status = responsedata.GetTutorialStatus();
        tutodata.Step = responsedata.GetTutorialStep();
        tutodata.GachaThemeId = responsedata.GetTutorialGachaThemeId();

        // Each sub-tutorial flag is true only when the server value is positive, so 0 or negative
        // give false; the flags are then pushed on through DataAgent.SyncSubTutorialFlag.
        tutodata.nickname = responsedata.nickname > 0;					//TH1008	プロフィール
        tutodata.multiplay = responsedata.multiplay > 0;				//TH1009	マルチプレイ
        tutodata.evolution = responsedata.evolution > 0;				//TH1010	HE&EvoteぷかUFEん
        tutodata.unlockability = responsedata.unlockability > 0;		//TH1011	魂の解放&能力決定演出
        tutodata.fusion = responsedata.fusion > 0;						//TH1012	ごうせい
        tutodata.party = responsedata.party > 0;						//TH1013	パーティ編成
        tutodata.soul = responsedata.soul > 0;							//TH1014	魂の力説明
        tutodata.fountain = responsedata.fountain > 0;					//TH1015	マナウェル
        tutodata.evolutionPiece = responsedata.evolutionPiece > 0;		//TH1016	進化素材のつかみ方
        tutodata.soulPiece = responsedata.soulPiece > 0;				//TH1017	ょぅせっびの材料
        tutodata.dailyEvent = responsedata.dailyEvent > 0;				//TH1018	ドキドキ緊急のおしらせー☆
        tutodata.myMonsterMission = responsedata.myMonsterMission > 0;	//TH1019	マイモンスター冒険の書（粗購入）
        tutodata.myMonsterMission2 = responsedata.myMonsterMission2 > 0;//TH1020	マイモンスター冒険の書（議購入）
        tutodata.PVPTutoWebView = responsedata.PVPTutoWebView > 0;      //TH1021	「PVPTutoWebView」
        tutodata.secondGacha = responsedata.SecondGacha > 0;            //TH1022	セカンドガチャ
        DataAgent.Instance.SyncSubTutorialFlag();
        // 追加チュートリアル（アリーナなど）の済みフラグ: the server's bits, with those this install saved added
        if (0 <= responsedata.additionalTutorialStatus) {
            AdditionalTutorialManager.Instance.LoadAdditionalTutorialStepFromServer(responsedata.additionalTutorialStatus);
        }
        
        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        playerEtc.friendReferalUrl = responsedata.friendInviteUrl;

        // 新フォーマットサーバーフラグ同一フォーマット確定
        if(responsedata.IsFlag1Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_UPDATE,                responsedata.GetFlag1()); }
        // Like the line above, each push or collection client flag is overwritten only when the
        // response marks it valid, so a flag the server omits keeps its locally saved value.
        if(responsedata.IsFlag2Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_EVENT,                 responsedata.GetFlag2()); }
        if(responsedata.IsFlag3Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_RECIEVE_FRIEND_REQUEST,responsedata.GetFlag3()); }
        if(responsedata.IsFlag4Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_RECIEVE_PROFILE_COMMENT,responsedata.GetFlag4()); }
        if(responsedata.IsFlag5Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_VIEW_COLLECTION,          responsedata.GetFlag5()); }
        if(responsedata.IsFlag6Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_LIFE,                   responsedata.GetFlag6()); }
        if(responsedata.IsFlag7Valid()) { ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.PUSH_MANA_WELL,              responsedata.GetFlag7()); }

        // Once the tutorial is over RETRY_GACHA_FIXED is set, and nothing in this file clears it
        // again.
        if (tutodata.IsTutorial == false && ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED) == false) {
            ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
        }

        // 反映
        ClientDataMgr.SaveAll();

        playerEtc.LoadTransferInfo();

        // コンパス関連のよくある質問URL
        updateOnline_GET_COMPASS_SUPPORT_URL(result);

        // ソケット関連
        if (!masterDataManager.Instance.fastConfAPISucceed)
        {
            // Fast conf is parsed here only until one parse has succeeded, matching the builder's
            // check; the socket URL is parsed every time.
            updateOnline_GET_FASTEST_CONF(result);
        }
        updateOnline_GET_SOKET_SERVER_URL(result);

        // DL資源情報更新
        updateOnline_GET_ASSET_BUNDLE_INFO(result);
        updateOnline_GET_LOADING_INFO(result);

        // LINE URLスキーム
        APIAccessForSocial.updateOnline_LINE_URLSCHEME_INFO(result);

        // Shop and shop gacha lists are requested only on the start path; their parsers get the
        // same result on every login parse.
        APIAccessForShop.updateOnline_GET_LIST(result);

        APIAccessForShop.updateOnline_GET_GACHA_LIST(result);
    }

    /// <summary>
    /// ロード中TIPS取得
    /// </summary>
    /// <param name="result"></param>
    public static void updateOnline_GET_LOADING_INFO(APIRequestResult result)
    {
        // Loading tips are replaced with a new LoadingInfo whenever the response is present; an
        // absent response keeps the old tips.
        JSONObject responsejson = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_LOADING_INFO);
        if (responsejson == null)
        {
            return;
        }

        LoadingInfo loadingInfo = new LoadingInfo(responsejson);
        masterDataManager.Instance.loadingInfo = loadingInfo;
    }

    /// <summary>
    /// system/conf更新の結果反映処理
    /// </summary>
    public static void updateOnline_GET_SYSTEM_CONF(APIRequestResult result)
    {
        // Reads the system conf into settings. Defaults follow three patterns: the current value,
        // so a missing key keeps it; a fixed value, so a missing key resets it (useLuaFlg becomes
        // true, deckLimitNum 0); or a -1 or HasField check that skips the assignment. A new key
        // should follow whichever pattern suits it, since a fixed default overwrites earlier
        // state.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_SYSTEM_CONF);
        if (json == null)
        {
            return;
        }

        // new client timeout
        masterDataManager.Instance.useNewWebRequest = json.GetInt("useNewWebRequest", masterDataManager.Instance.useNewWebRequest);
        // The three timeouts and useNewWebRequest keep their current values when their keys are
        // missing.
        masterDataManager.Instance.connectTimeout = json.GetInt("connectTimeout", masterDataManager.Instance.connectTimeout);
        masterDataManager.Instance.sendTimeout = json.GetInt("sendTimeout", masterDataManager.Instance.sendTimeout);
        masterDataManager.Instance.receiveTimeout = json.GetInt("receiveTimeout", masterDataManager.Instance.receiveTimeout);

        //おさとバナー
        masterDataManager.Instance.inviteBannerImageUrl = json.GetString("inviteBannerImgPath", string.Empty);

        //街のマテリアル表示
        masterDataManager.Instance.useMapMaterialMarkers = (json.GetInt("useMapMaterialMarkers", masterDataManager.Instance.useMapMaterialMarkers ? 1 : 0) == 0) ? false:true;

        //各システムサーバから情報取得の間隔
        masterDataManager.Instance.backgroundRefreshTimeout = json.GetInt("backgroundRefreshTimeout", masterDataManager.Instance.backgroundRefreshTimeout);

        //lua切替
        masterDataManager.Instance.useLuaFlg = (json.GetInt("useLuaFlg", 1) == 0)? false: true;

        //モンスター一覧取得上限
        masterDataManager.Instance.myMonsterCacheLimit = json.GetInt("monsterCache", masterDataManager.Instance.myMonsterCacheLimit);
        masterDataManager.Instance.eventMonsterCacheLimit = json.GetInt("eventMonsterCache", masterDataManager.Instance.eventMonsterCacheLimit);

        //モンスター一覧取得を分離して行う
        masterDataManager.Instance.useSeparateMonsterCache = (json.GetInt("useSeparateMonsterCache", masterDataManager.Instance.useSeparateMonsterCache ? 1 : 0) == 0) ? false : true;

        // ガチャCMで画像切り替えを導入する
        masterDataManager.Instance.useCampaignDownloadImage = json.GetInt("useCampaignDownloadImage", 0) == 0 ? false : true;

        //ダウンロードのリトライ回数
        DownloadManager.CONSECUTIVE_DOWNLOADS = json.GetInt("consecutiveDownloads", DownloadManager.CONSECUTIVE_DOWNLOADS);
        DownloadManager.CONSECUTIVE_EXTRACTIONS = json.GetInt("consecutiveExtractions", DownloadManager.CONSECUTIVE_EXTRACTIONS);

        //メモリ警告
        int warningValue = json.GetInt("alertMemory", 0);
        // alertMemory uses a fixed default, so a response without it sets 0.
        masterDataManager.Instance.alertMemory = warningValue;

        //PUSHバナー
        string domain = json.GetString("bannerImgDomain", string.Empty);
        // The banner manager is initialised on every parse, with an empty domain when
        // bannerImgDomain is missing.
        Singleton<BannerManager>.Instance.Init(domain);

        //AppStore レビュー
        int jsonValue = json.GetInt("reviewWriteFlg", 0);
        masterDataManager.Instance.reviewRequest = jsonValue;

        //サーバから0にする指示があった場合、windowを開く条件を解除する
        int valueReviewWriteFlgVer = json.GetInt("reviewWriteFlgVer", 0);
        // reviewWriteFlgVer acts as a counter: when the server number exceeds the one saved in
        // PlayerPrefs, the local REVIEW_REQUESTED record is reset to 0. Saved 2 and server 3 reset
        // it; saved 3 and server 3 do nothing. The server number is then saved unconditionally, so
        // a lower number replaces a higher one.
        int valueReviewWriteFlgVerSaved = PlayerPrefs.GetInt("reviewWriteFlgVer", 0);
        if (valueReviewWriteFlgVer > valueReviewWriteFlgVerSaved)
        {
            ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.REVIEW_REQUESTED, 0);
            ClientDataMgr.SaveAll();
        }

        //PCでも同じデータを使う為に保存
        PlayerPrefs.SetInt("reviewWriteFlgVer", valueReviewWriteFlgVer);
        PlayerPrefs.Save();

        // ローディング背景
        int loadingScreen = json.GetInt("startLoadingScreen", 0);
        masterDataManager.Instance.startLoadingScreen = loadingScreen;

        // ソケットを閉じるまでの秒数
        int socketCloserSec = json.GetInt("socketCloserSec", 0);
        // The same value is pushed into HTTP.SimpleWWW at the very end of this method.
        masterDataManager.Instance.socketCloserSec = socketCloserSec;

        //Adventwiki
        int adventWiki = json.GetInt("adventwiki", 0);
        masterDataManager.Instance.adventWiki = adventWiki;

        // Keys are parsed as ints and values default to 0. The dictionary is replaced only when
        // forcebanner is present, so a missing forcebanner keeps the previous map.
        JSONObject forcebanner = json.GetJSONObject("forcebanner");
        if (forcebanner != null && forcebanner.keys != null && !forcebanner.IsNull)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            for (int i = 0; i < forcebanner.keys.Count; i++)
            {
                string keyStr = forcebanner.keys[i];
                dict.Add(int.Parse(keyStr), forcebanner.GetInt(keyStr, 0));
            }
            masterDataManager.Instance.bannerForceArea = dict;
        }

        string wikiurl = json.GetString("wikiurl", string.Empty);
        masterDataManager.Instance.wikiURL = wikiurl;

        // 端末情報取得通知フラグ
        masterDataManager.Instance.reportSystemInfo = json.GetInt("reportSystemInfo", 0);
        // A nonzero reportNetErrorBf runs the device check in UIUtil; 0 skips it.
        masterDataManager.Instance.reportNetErrorBf = json.GetInt("reportNetErrorBf", 0);

        // ギルド管理等ある場合、リジェクトしたい危ない機種チェック
        if (0 != masterDataManager.Instance.reportNetErrorBf) {
            UIUtil.judgeDisableReportErrorDevices();
        }

        // マイデッキリミット
        masterDataManager.Instance.deckLimitNum = json.GetInt("deckLimitNum", 0);

        // セーフモードフラグ
        masterDataManager.Instance.safeModeFlg = json.GetInt("safeModeFlg", 0);

        // ローカルプッシュ登録機能
        masterDataManager.Instance.eventSchedulePushFlg = 0 < json.GetInt("eventSchedulePushFlg", 0) ? true : false;

        // Line/Facebook機能(引継ぎシステム) 禁止フラグ
        masterDataManager.Instance.lobiUseFlg = 0 < json.GetInt("lobiUseFlg", 0) ? true : false;
        masterDataManager.Instance.lobiRecUseFlg = 0 < json.GetInt("lobiRecUseFlg", 0) ? true : false;
        masterDataManager.Instance.mailBkupFlg = 0 < json.GetInt("mailBkupFlg", 0) ? true : false;

        // SNS共有機能 禁止フラグ
        int snsShareType = json.GetInt("snsShareType", 0);
        // The integer is cast straight to SNS_SHARE_TYPE, so the server value maps by number.
        masterDataManager.Instance.snsShareType = (masterDataManager.SNS_SHARE_TYPE)snsShareType;

        // mixi招待URL
        masterDataManager.Instance.inviteURL = json.GetString("inviteUrl", string.Empty);

        // 試練バナー情報
        JSONObject descentJson = json.GetJSONObject("descentBanner");
        // Both descent banner paths are set only when descentBanner is present; otherwise both
        // keep their earlier values.
        if (descentJson != null)
        {
            masterDataManager.Instance.shirenBannerFilePath = descentJson.GetString("assetbundlePath", string.Empty);
            masterDataManager.Instance.shirenBannerAccessPath = descentJson.GetString("accessPath", string.Empty);
        }
            
        // Lineマルチシステム 禁止フラグ
        masterDataManager.Instance.useLineMultiSystemFlg = 0 < json.GetInt("lineMultiFlg", 0) ? true : false;

        masterDataManager.Instance.assetVersionDirName = json.GetString("assetVerPath", string.Empty);

        // キャンペーンコード
        masterDataManager.Instance.useCampaignCodeFlg = 0 < json.GetInt("useCampaignCodeFlg", 0) ? true : false;

        // モンムゲット！紹介カード利用フラグ
        masterDataManager.Instance.useCreditFlg = 0 < json.GetInt("useCreditFlg", 0) ? true : false;

        // モンスター詳細アセットパス
        masterDataManager.Instance.monsterAssetBasePath = json.GetString("monsterAssetBasePath", string.Empty);

        // IsCompactAssetInfo is a static switch on response_GET_USER_MONSTER: true only when
        // monsterAssetBasePath is non-empty and the COMPACT_USER_MONSTER_ASSET_INFO flexible bit
        // is on, false otherwise, so later monster-list parses follow this conf.
        if (string.IsNullOrEmpty(masterDataManager.Instance.monsterAssetBasePath)
            || !masterDataManager.Instance.isEnableFlexibleBf(
                masterDataManager.FC_FLEXIBLE_BF.COMPACT_USER_MONSTER_ASSET_INFO)) {
            response_GET_USER_MONSTER.IsCompactAssetInfo = false;
        }
        else {
            response_GET_USER_MONSTER.IsCompactAssetInfo = true;
        }

        // 武器一覧ページアセットパス
        masterDataManager.Instance.weaponAssetBasePath = json.GetString("weaponAssetBasePath", string.Empty);

        masterDataManager.Instance.brotherMovieUrl = json.GetString("brotherMovieUrl", string.Empty);
        masterDataManager.Instance.breakBattleMovieUrl = json.GetString("breakBattleMovieUrl", string.Empty);

        // 無限サイトURL
        masterDataManager.Instance.invitedSiteUrl = json.GetString("invitedSite", string.Empty);
        masterDataManager.Instance.campaignSiteUrl = json.GetString("campaignSite", string.Empty);
        masterDataManager.Instance.icloudDescSiteUrl = json.GetString("icloudDescSite", string.Empty);
        masterDataManager.Instance.transferDescSiteUrl = json.GetString("transferDescSite", string.Empty);
        masterDataManager.Instance.gpsDescSiteUrl = json.GetString("gpsDescSite", string.Empty);

        // AWSプッシュ通知機能フラグ
        masterDataManager.Instance.awsPushFlg = json.GetInt("awsPushFlg", 0) > 0 ? true : false;
        masterDataManager.Instance.awsPushRegistLimit = json.GetInt("awsPushRegistLimit", 0);
        masterDataManager.Instance.awsPushRegistArenaLimit = json.GetInt("awsPushRegistArenaLimit", 0);

        // ToTop3===========
        // 冒険の書
        masterDataManager.Instance.missionWebviewPath = json.GetString("missionWebviewPath", string.Empty);
        // This block uses fixed 0 defaults, so a response missing any of these keys resets it.
        masterDataManager.Instance.missionCmBalloonStageId = json.GetInt("missionCmBalloonStageId", 0);
        masterDataManager.Instance.remainingCmGachaCnt = json.GetInt("remainingCmGachaCnt", 0);
        masterDataManager.Instance.tutorialGiantGachaId = json.GetInt("tutorialGiantGachaId", 0);
        masterDataManager.Instance.comebackGiantGachaId = json.GetInt("comebackGiantGachaId", 0);
        masterDataManager.Instance.ctrlSmartBeatBf = json.GetInt("ctrlSmartBeatBf", 0);
        masterDataManager.Instance.giantGacha = 0 < json.GetInt("giantGacha", 0) ? true : false;
        masterDataManager.Instance.tutorialImageWaitTime = json.GetInt("tutorialImageWaitTime", 0);

        // Line/Facebookブラックリスト機能
        masterDataManager.Instance.useMultiBlackListSystem = json.GetInt("useMultiBlackListSystem", 0) > 0 ? true : false;

        // [AS107] ヴィル
        masterDataManager.Instance.vipTicketCampaignFlg = json.GetInt("vipTicketCampaignFlg", 0) > 0 ? true : false;
        
        // 冒険ページのお知らせ大判ページ画像キャッシュパフォーマンス対応
        masterDataManager.Instance.missionWebImageLocalPath = json.GetString("missionWebImageLocalPath", string.Empty);

        // ガチャブローアウェイエフェクトがself切替できる
        masterDataManager.Instance.gachaEffect = json.GetInt("gachaEffect", 0) > 0 ? true : false;
        masterDataManager.Instance.singleEventFirstFreeFlg = json.GetInt("singleEventFirstFreeFlg", 0) > 0 ;

        masterDataManager.Instance.refundStaminaFlg = json.GetInt("refundStaminaFlg", 0) > 0;

        Singleton<GuildManager>.Instance.SetWebViewBaseURL(json.GetString("brotherWebviewPath", string.Empty));

        masterDataManager.Instance.synergyMonsterWhereToFindFlg = json.GetInt("synergyMonsterWhereToFindFlg", 0) > 0 ? true : false;
        masterDataManager.Instance.monsterTopPartyHintButtonFlg = json.GetInt("monsterTopPartyHintButtonFlg", 0) > 0;
        masterDataManager.Instance.useManawellLocalPushFlg = json.GetInt("useManawellLocalPushFlg", 0) > 0;
        masterDataManager.Instance.IsUseTopaz = (0 < json.GetInt("isUseTopazFlg", 0));
        // shopRecVip and shopUnderTab default to 1, so these two switches are on when their keys
        // are missing, unlike the 0-default flags around them.
        masterDataManager.Instance.vipCardIntoRecommendTab = 0 < json.GetInt("shopRecVip", 1);
        // しもへPOP表示タブ
        masterDataManager.Instance.enableShopUnderTab = 0 < json.GetInt("shopUnderTab", 1);

        // [IMC-3598]モンスター図鑑 遡及フラグ
        masterDataManager.Instance.enableMonsterWatchCount = 0 < json.GetInt("monWatch", 1);
        // monWatch defaults on, the insert and delete requests default off, and monWatchCnt
        // defaults to 10; setRequestOnline_START compares the pending watch dictionary against
        // that count.
        masterDataManager.Instance.needMonsterWatchCountInsert = 0 < json.GetInt("monWatchInsert", 0);
        masterDataManager.Instance.needMonsterWatchCountDelete = 0 < json.GetInt("monWatchDelete", 0);
        //[IMC-3598]遡及件数
        masterDataManager.Instance.monsterWatchCountInsertAmount = json.GetInt("monWatchCnt", 10);

        //アリーナ階層数
        masterDataManager.Instance.ArenaMaxClassId = json.GetInt("maxArenaClassId", 3);

        // ---AS-IS---
        int cfVal = json.GetInt("ctrlBrotherBf", -1);
        // Each ctrl bitfield uses -1 as "missing", so only a value of 0 or more replaces the
        // stored bits.
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlBrotherBf = cfVal;
        }
        cfVal = json.GetInt("ctrlMultiPlayBf", -1);
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlMultiPlayBf = cfVal;
        }
        cfVal = json.GetInt("ctrlAnnounceBf", -1);
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlAnnounceBf = cfVal;
        }
        cfVal = json.GetInt("ctrlArtifactBf", -1);
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlArtifactBf = cfVal;
        }

        cfVal = json.GetInt("ctrlWeaponBf", -1);
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlWeaponBf = cfVal;
        }

        cfVal = json.GetInt("ctrlGuildBf", -1);
        if (0 <= cfVal) {
            masterDataManager.Instance.ctrlGuildBf = cfVal;
        }

        // 最後に招待を送った相手
        Singleton<GuildManager>.Instance.SetLastCalledUserCode(
                json.GetString("lastBrotherCallUserCode", string.Empty));
        // ↑↑↑---AS-IS---

        // 復帰バトルMAPごと亜種
        JSONObject forceStageInfo = json.GetJSONObject("forceStageInfo");
        // A new ForceStageInfo is stored on every parse, so a missing forceStageInfo leaves it
        // empty. Outer and inner keys are parsed as ints and the value is taken by the inner index
        // j; for example {"5": {"12": x}} adds (5, 12, element 0). Outer entries that are null or
        // have no keys are skipped.
        masterDataManager.Instance.forceStageInfo = new ForceStageInfo();
        masterDataManager.Instance.forceStageInfo.Clear();
        if (forceStageInfo != null && forceStageInfo.keys != null) {
            for (int i = 0; i < forceStageInfo.keys.Count; i++) {
                string ikey = forceStageInfo.keys[i];
                JSONObject iElement = forceStageInfo.GetJSONObject(ikey);                
                if(iElement == null || iElement.keys == null){
                    continue;
                }
                for (int j = 0; j < iElement.keys.Count; j++) {
                    string jkey = iElement.keys[j];
                    masterDataManager.Instance.forceStageInfo.Add(int.Parse(ikey), int.Parse(jkey), iElement[j]);
                }
            }
        }

        // task 2226418 「END画面」バトルscreenShot機能
        masterDataManager.Instance.UseScreenShot = json.GetInt("useScreenShotFlg", 0) > 0 ? true : false;
        
        // CMガチャを返事モードで出る
        masterDataManager.Instance.miniGachaInformationId = json.GetInt("miniGachaInformationId", 0);

        // 7Xガチャを返事モードで出る
        masterDataManager.Instance.cm70GachaInfoId = json.GetInt("specialGachaInformationId", 0);

        //[AS113]vip券のポップアップ期限
        JSONObject vipTicketPopupExpireJson = json.GetJSONObject("vipTicketPopupExpire");
        // The popup expiry list is replaced only when the field is present and not null.
        if (vipTicketPopupExpireJson != null && !vipTicketPopupExpireJson.IsNull)
        {
            masterDataManager.Instance.vipTicketPopupExpireList = json.GetIntArray("vipTicketPopupExpire");
        }

        // 実績システム有効フラグ
        int updated = json.GetInt("isAchievement", -1);
        if (0 <= updated) {
            masterDataManager.Instance.useAchievementFlg = (0 < updated);
        }

        // 強化素材バリデーション
        int isEnhanceValidate = json.GetInt("isEnhanceValidate", -1);
        if (0 <= isEnhanceValidate) {
            masterDataManager.Instance.isEnhanceValidate = (0 < isEnhanceValidate);
        }
        //MAP上ソロタワーアイコンの位置補正を可能にする
        int isTryFixSoloTowerIconPos = json.GetInt("isTryFixSoloTowerIconPos", -1);
        if (0 <= isTryFixSoloTowerIconPos) {
            masterDataManager.Instance.isTryFixSoloTowerIconPos = (0 < isTryFixSoloTowerIconPos);
        }

        // アビリティ取得演出に先行ロードのガード処理設定
        int isPreloadSoulAbiPopGuard = json.GetInt("isPreloadSoulAbiPopGuard", -1);
        if (0 <= isPreloadSoulAbiPopGuard) {
            masterDataManager.Instance.isPreloadSoulAbiPopGuard = (0 < isPreloadSoulAbiPopGuard);
        }

        // コアのLv表示フラグ
        masterDataManager.Instance.coreLvDispFlg = json.GetInt("coreLvDispFlg", 0) > 0;

        // ミッションの新着印の受け取り特例（考古学様用）
        int[] igMsn = json.GetIntArray("ignoreMissionNewNotify");
        // Entries are read as pairs and added only when both are positive, and only if the
        // dictionary already exists. For example [10, 2, 0, 5, 7] adds (10, 2), skips (0, 5)
        // because 0 is not positive, and ignores the trailing 7.
        if (masterDataManager.Instance.ignoresMissionNewNotify != null) {
            masterDataManager.Instance.ignoresMissionNewNotify.Clear();
            if (igMsn != null && 0 < igMsn.Length) {
                for (int cnt = igMsn.Length, i = 0; i < cnt; i += 2) {
                    // Stops when a final value has no partner, so an odd-length array drops its
                    // last entry.
                    if (cnt <= i + 1) { break; }
                    if (0 < igMsn[i] && 0 < igMsn[i + 1]) {
                        masterDataManager.Instance.ignoresMissionNewNotify.Add(igMsn[i], igMsn[i + 1]);
                    }
                }
            }
        }

        // AS-IS: IMCTH1008:【TH1008】不具合お知らせとユメさん告知
        // to-be: 任意お知らせ変更関連
        masterDataManager.Instance.troubleInformationId =
            json.GetInt("bugInfoId", masterDataManager.Instance.troubleInformationId);
        // Both information ids use their current values as defaults, so missing keys keep them.
        masterDataManager.Instance.dreamInformationId =
            json.GetInt("dreamInfoId", masterDataManager.Instance.dreamInformationId);

        // 更新情報
        masterDataManager.Instance.SetUpdateInfo(
            json.GetInt("updateInfoId",-1),
            json.GetString("updateInfoUrl",string.Empty),
            json.GetInt("updateInfoOpenUxTime",0),
            json.GetInt("updateInfoCloseUxTime",0)
        );

        //IMCTH1113
        StageWebViewManager.Instance.SetBasePath (json.GetString("stageWebViewBasePath", string.Empty));
        StageWebViewManager.Instance.ParseWebViewList (json.GetJSONObject("stageWebViewList"));

        // 伊吹ガチャ挿入設定
        masterDataManager.Instance.forceStageDescentType        = json.GetInt("forceStageDescentType", 0);
        masterDataManager.Instance.forceStageSoulGateNewFlg     = json.GetInt("forceStageSoulGateNewFlg", 0) > 0;

        // コアイベント選択フィルタ魂下限
        masterDataManager.Instance.eventFilterSoulThreshold = json.GetInt("eventFilterSoulThreshold", 30);

        // 試練ダウンロードチェック星数
        masterDataManager.Instance.maxDescentRare = json.GetInt("maxDescentRare", 5);

        // 期間限定ガチャORってページ
        masterDataManager.Instance.specialGachaOpenFlg = 0 < json.GetInt("specialGachaOpenFlg", 0) ? true : false;
        masterDataManager.Instance.specialGachaInformationUrl = json.GetString("specialGachaInformationUrl", string.Empty);
		masterDataManager.Instance.specialGachaTransCancelFlg = 0 < json.GetInt("specialGachaTransCancelFlg", 0);

        // 期間限定映像ガチャORってページ
        masterDataManager.Instance.specialMovieGachaInformationUrl = 
            json.GetString("specialMovieGachaInformationUrl", string.Empty);
        masterDataManager.Instance.specialMovieGachaOpenFlg = 
            0 < json.GetInt("specialMovieGachaOpenFlg", 0);

        // ワールド画面のお知らせのポップアップを出すかどうか
        masterDataManager.Instance.needWorldPopInformation = json.GetInt("needWorldPopInformation", 0) > 0 ? true : false;
        // デッキチェンジ画面を出るときにポップアップを出す
        masterDataManager.Instance.forcePopTransDeckExchange = json.GetInt("forcePopTransDeckExchange", 0) > 0 ? true : false;
        // 絆がかかった場合友情パワーを持つキャンセラーを出る
        masterDataManager.Instance.forceTransStageCancel =
            json.GetInt("forceTransStageCancel", 0) > 0 ? true : false;

        // 進化ナビゲーションアイコンを有効する一体変換
        masterDataManager.Instance.isUseEvoNaviIcon = json.GetInt("isUseEvoNaviIcon", 0) > 0 ? true : false;

        //モンスター再生成の一覧ボタンを有効する一体変換
        masterDataManager.Instance.isUseRebirthListBtn = json.GetInt("isUseRebirthListBtn", 0) > 0 ? true : false;

        // モンスター詳細画面の上限値
        masterDataManager.Instance.monsterHpMax = json.GetInt("monsterHpMax", 1);
        // Both maximums default to 1 when missing.
        masterDataManager.Instance.monsterAttackMax = json.GetInt("monsterAttackMax", 1);

        //ガチャを閉じる時、SEの再生待ち時間
        masterDataManager.Instance.gachaCloseDelaySec = json.GetFloat("gachaDelaySec", 1.0f);
        
        //IMC66-01:お知らせを閉じる時、追加演出のための待ち時間
        masterDataManager.Instance.infoCloseDelaySec = json.GetFloat("infoDelaySec", 1.0f);
        
        // もう一度見せるボタンを押されるとようやくプレイ可能
        masterDataManager.Instance.gachaMovieReplaySec = json.GetFloat("gachaMovieReplaySec", 10.0f);

        //星4降臨アバン有効フラグ
        masterDataManager.Instance.astralOpenFlg = json.GetInt("astralOpenFlg", 0) > 0;

        //123位クラス順位リワード
        int[] ZoneJson = json.GetIntArray("userRankZoneList");
        // The rank zone list is replaced only by a non-empty array; an absent or empty array keeps
        // the earlier list.
        if (ZoneJson != null && 0 < ZoneJson.Length)
        {
            masterDataManager.Instance.userRankZoneList = ZoneJson;
        }

        //----------------------------------------------------------------------
        // アリーナHP補正係数
        JSONObject rateJson = json.GetJSONObject("arenaHpMagnification");

        // A new dictionary is stored on every parse, so an absent or empty object leaves it empty.
        // Rarities 1 to ViewSettingMaxMonsterRare are filled from the keys of those numbers
        // divided by 100; "4": 150 gives 1.5 and a missing key gives 1.0. The bound is the value
        // in place before maxMonsterRare below is applied.
        Dictionary<int, float> targetDic = new Dictionary<int, float>();
        if (rateJson != null && !rateJson.IsEmpty)
        {
            for (int i = 1; i <= masterDataManager.Instance.ViewSettingMaxMonsterRare; i++)
            {
                float magVal = rateJson.GetFloat(i.ToString(), 100f) / 100.0f;
                targetDic.Add(i, magVal);
            }
        }
        masterDataManager.Instance.arenaHpMagnificationDic = targetDic;
        // The ratio is also sent in hundredths: the default 800 becomes 8.0.
        masterDataManager.Instance.arenaHpAbilityRatio = json.GetFloat("arenaHpAbilityRatio", 800.0f) / 100.0f;

        // ガチャを返事モードで出る
        masterDataManager.Instance.IsShowPayMana = (json.GetInt("displayPayManaFlg", 0) > 0);

        // モンスター種レアレベル
        int maxRare = json.GetInt("maxMonsterRare", 7);
        // maxMonsterRare outside 1 to 7 falls back to 7; 0 or 9 become 7, while 5 stays 5.
        if (maxRare <= 0 || maxRare > 7)
        {
            maxRare = 7;
        }
        masterDataManager.Instance.ViewSettingMaxMonsterRare = maxRare;

        int[] idList = json.GetIntArray("forceNoEffectInfoIdList");
        if (idList != null && 0 < idList.Length)
        {
            masterDataManager.Instance.ForceNoEffectInfoIdList = idList;
        }

        JSONObject dispTypes = json.GetJSONObject("grepAbiDispTypes");
        // Keys "1" and "2" feed the ADDFIX and PERCENT display types; both are read only when the
        // object is present and non-empty.
        if (dispTypes != null && !dispTypes.IsEmpty)
        {
            int[] dispTypeDef = dispTypes.GetIntArray(1.ToString()); // 1式固定
            MonsterManager.SetGrepAbiDispTypes(MonsterManager.GREP_ABI_DISP_TYPE.ADDFIX, dispTypeDef);
            dispTypeDef = dispTypes.GetIntArray(2.ToString()); // 2式固定
            MonsterManager.SetGrepAbiDispTypes(MonsterManager.GREP_ABI_DISP_TYPE.PERCENT, dispTypeDef);
        }

        // Each chat section is optional and handled only when present. Within a section, every
        // field except active defaults to its current setting, so omitted fields keep earlier
        // values while a missing active turns that chat off.
        JSONObject chatInfo = json.GetJSONObject("chatInfo");
        if (null != chatInfo) {
            JSONObject forChat = null;
            ChatSettings cinf = Singleton<ChatManager>.Instance.Settings;  
            if (chatInfo.HasField("global")) {
                forChat = chatInfo.GetJSONObject("global");
                if (null != forChat) {
                    cinf.WorldChatOn = (0 < forChat.GetInt("active", 0));
                    cinf.WorldLogLimit = forChat.GetInt("viewNum", cinf.WorldLogLimit);
                    cinf.LogRotationLimit = forChat.GetInt("rotationLimit", cinf.LogRotationLimit);
                    cinf.WorldMsgLength = forChat.GetInt("maxLength", cinf.WorldMsgLength);
                    cinf.WorldPenaltySec = forChat.GetInt("penaltyTime", cinf.WorldPenaltySec);
                    cinf.WorldPollingSec = forChat.GetInt("pollingTime", cinf.WorldPollingSec);
                    cinf.WorldBgPollingSec = forChat.GetInt("pollingTimeClose", cinf.WorldPollingSec);
                    cinf.WorldUnlockLv = forChat.GetInt("unLockLv", cinf.WorldUnlockLv);
                    if (forChat.HasField("emotionIds")) {
                        cinf.NormalChatEmotionIcons = forChat.GetIntArray("emotionIds");
                    }
                }
            }
            if (chatInfo.HasField("guild")) {
                forChat = chatInfo.GetJSONObject("guild");
                if (null != forChat) {
                    cinf.GuildChatOn = (0 < forChat.GetInt("active", 0));
                    cinf.GuildLogLimit = forChat.GetInt("viewNum", cinf.GuildLogLimit);
                    cinf.GuildMsgLength = forChat.GetInt("maxLength", cinf.GuildMsgLength);
                    cinf.GuildChatPort = forChat.GetInt("port", cinf.GuildChatPort);
                    cinf.TCP_RECONNECT_SEC = forChat.GetInt("wait", cinf.TCP_RECONNECT_SEC);
                }
            }
            if (chatInfo.HasField("event")) {
                forChat = chatInfo.GetJSONObject("event");
                if (null != forChat) {
                    cinf.EventChatOn = (0 < forChat.GetInt("active", 0));
                    cinf.EventLogLimit = forChat.GetInt("viewNum", cinf.EventLogLimit);
                    cinf.EventChatPort = forChat.GetInt("port", cinf.EventChatPort);
                }
            }
            if (chatInfo.HasField("multi")) {
                forChat = chatInfo.GetJSONObject("multi");
                if (null != forChat) {
                    cinf.MultiChatOn = (0 < forChat.GetInt("active", 0));
                    cinf.MultiLogLimit = forChat.GetInt("viewNum", cinf.MultiLogLimit);
                    cinf.MultiMsgLength = forChat.GetInt("maxLength", cinf.MultiMsgLength);
                    cinf.MultiShortMsgLength = forChat.GetInt("maxShortLength", cinf.MultiShortMsgLength);
                    cinf.MultiChatPort = forChat.GetInt("port", cinf.MultiChatPort);
                    if (forChat.HasField("emotionIds")) {
                        cinf.BattleChatEmotionIcons = forChat.GetIntArray("emotionIds");
                    }
                }
            }

        }

        // menuViewBf and pcFuncBf replace their stored values only when positive; 0 keeps the
        // earlier bits.
        if (0 < json.GetInt("menuViewBf", 0)) {
            masterDataManager.Instance.MenuViewBf = json.GetInt("menuViewBf", 0);
        }

        if (0 < json.GetInt("pcFuncBf", 0)) {
            masterDataManager.Instance.PcFuncBf = json.GetInt("pcFuncBf", 0);
        }

        if (json.HasField("ManaMaxVal")) {
            masterDataManager.Instance.ManaMaxViewValue = json.GetFloat("ManaMaxVal", 30000f);
        }

        // When chkTimeDiff exists, its val defaults to 60 and its message has line replacement
        // applied before storing.
        if (json.HasField("chkTimeDiff")) {
            JSONObject objVsT = json.GetJSONObject("chkTimeDiff");
            masterDataManager.Instance.DiffTimeValue = objVsT.GetInt("val", 60);
            masterDataManager.Instance.DiffAlert = UIUtil.ReplaceLine(objVsT.GetString("msg", string.Empty));
        }

        if (json.HasField("lobiTeldevoUrl")) {
            masterDataManager.Instance.LobiMovieUrl = json.GetString("lobiTeldevoUrl", string.Empty);
        }

        // macroPop is stored only when it has exactly two values.
        if (json.HasField("macroPop")) {
            int[] vals = json.GetIntArray("macroPop");
            if (vals.Length == 2) {
                masterDataManager.Instance.MacroPopVals = vals;
            }
        }

        // Uses the socketCloserSec read earlier in this method, 0 when that key was missing.
        HTTP.SimpleWWW.secTillClose = socketCloserSec;
    }

    /// <summary>
    /// お知らせリストAPIの結果反映処理
    /// </summary>
    public static void updateOnline_GET_INFORMATION_LIST(APIRequestResult result)
    {
        // GET_INFORMATION_LISTはログインAPIを含む(お知らせ画面下でDLバーを出さないようにするため)
        updateOnline_LOGIN(result);

        //ミッションリスト  
        APIAccessForMission.updateOnline_MISSION_LIST(result);

        // ガチャ情報取得
        APIAccessForGacha.updateOnline_GET_LIST(result);

        // These parses, like the login, mission and gacha parses before them, run ahead of the
        // format check below, so they are applied even when the information list is absent.
        APIAccessForGacha.updateOnline_GACHA_FUJIWARA_MERCHANT_SECOND_CHECK(result);
        APIAccessForShop.updateOnline_GET_SHOP_VIPCARD_MERCHANT(result);

        //ギルドリクルート情報
        APIAccessForGuild.updateOnline_GUILD_USER_RECRUIT(result);

        // GetCampaignListを軽く呼ぶ
        bool IsUsableResult = updateOnline_GET_CAMPAIGN_LIST_Simple(result);
        // An absent GET_INFORMATION_LIST response ends the parse here, skipping the event list,
        // campaigns, present campaign, present list and profile.
        if (!IsUsableResult) {
            return; // 当たり外れ以前にフォーマットエラーで解析外し
        }

        JSONObject jsonEveList = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_EVENT_LIST);
        if (jsonEveList != null)
        {
            response_GET_EVENT_LIST responeData = new response_GET_EVENT_LIST(jsonEveList);
            UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
            playerEtc.eventList = responeData.GetEventList();
            responeData.SetBnrChangeFlg();
           
        }
        // GetCampaignListを詳細
        updateOnline_GET_CAMPAIGN_LIST(result);

        // プレゼントキャンペーン一覧
        JSONObject presentCampaignJson = result.GetActivityResponse(APIRequest.REQUEST_ID.PRESENT_CAMPAIGN_LIST);
        if (presentCampaignJson != null)
        {
            // The present campaign is replaced with a new object each time its response is
            // present.
            masterDataManager.Instance.presentCampaign = new PresentCampaign(presentCampaignJson);
        }

        // 一時的なプレゼント一覧
        JSONObject protPresentInfoJson = result.GetActivityResponse(APIRequest.REQUEST_ID.PRESENT_INFO_LIST);
        // Same create-or-reparse rule as updateOnline_PRESENT_INFO_ITEM_RECEIVE, keeping an
        // existing instance when there is one.
        if (protPresentInfoJson != null)
        {
            if (masterDataManager.Instance.presentInfoList == null)
            {
                masterDataManager.Instance.presentInfoList = new PresentInfoList(protPresentInfoJson);
            }
            else
            {
                masterDataManager.Instance.presentInfoList.ParseJson(protPresentInfoJson);
            }
        }

        updateOnline_GET_USER_PROFILE_INFO(result);
    }
    /// <summary>
    /// キャンペーンリストAPIの結果反映処理(新らしいお知らせ画面が実装したら時)
    /// </summary>
    public static bool updateOnline_GET_CAMPAIGN_LIST_Simple ( APIRequestResult result )
    {
        // Returns false only when the information-list response is absent; otherwise it replaces
        // informationListItems, resets the unconfirmed count, sets the two force flags from
        // positive values and returns true.
        JSONObject jsonCampaign = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_INFORMATION_LIST);
        if (jsonCampaign == null) {
            return false;
        }

        // 中にcampaignListが無く汎用のActivityResponseに吸い上げ詳細判断を抑制してから解析する
        response_GET_INFORMATION_LIST respInfoList = new response_GET_INFORMATION_LIST (jsonCampaign);

        UserEtcData etc = masterDataManager.Instance.userEtcData;
        etc.informationListItems = respInfoList.infoList.ToArray();

        // for InformationComponent 実験データSTORE
        etc.ResetUnConfirmCnt();
        etc.IsForceInfoList = 0 < jsonCampaign.GetInt("forceListFlg", 0);
        etc.IsDailyForce = 0 < jsonCampaign.GetInt("dailyForceFlg", 0);
        JSONObject jsonInfoList = jsonCampaign.GetJSONObject("infoList");
        // The id-to-index map is rebuilt only when infoList passes IsProperArray for userInfoId;
        // otherwise the previous map stays. For a repeated id the first index wins: ids [4, 7, 4]
        // give {4: 0, 7: 1}.
        if (jsonInfoList != null && !jsonInfoList.IsNull && jsonInfoList.IsProperArray("userInfoId")) {
            // キャンペンーンを新規開放する場合diffを含むひたすら舐めて確認するしか無い
            // (お知らせ以外に関わるのは考えたくないので数値を直下に保持しない)
            etc.InformationIndexList.Clear();
            for (int i = 0; i < jsonInfoList.Count; ++i) {
                informationListItem someItem = new informationListItem(jsonInfoList[i]);
                if (etc.InformationIndexList.ContainsKey(someItem.InformationId)) {
                    continue; // 概念エラー
                }
                etc.InformationIndexList.Add(someItem.InformationId, i);
            }
        }                        

        return true;
    }

    /// <summary>
    /// キャンペーンリストAPIの結果反映処理
    /// </summary>
    public static void updateOnline_GET_CAMPAIGN_LIST(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_CAMPAIGN_LIST);
        if (json == null || json.IsNull) {
            return;
        }

        JSONObject campaignListJson = json.GetJSONObject("campaignList");
        if (campaignListJson == null || campaignListJson.IsNull || campaignListJson.keys == null) {
            return;
        }
        
        Dictionary<int, CampaignListItem> campaignList = new Dictionary<int, CampaignListItem>();
        
        // Keys are parsed with int.Parse; empty keys and null entries are skipped, and the indexer
        // lets a later key with the same number replace an earlier one.
        foreach (string key in campaignListJson.keys)
        {
            if (string.IsNullOrEmpty(key) || campaignListJson[key] == null)
            {
                continue;
            }
            
            campaignList[int.Parse(key)] = new CampaignListItem(campaignListJson[key]);
        }
        UserEtcData etc = masterDataManager.Instance.userEtcData;
        etc.campaignList = campaignList;

        // The fetch time is the local DateTime.Now. The mana well bonus event is set from the
        // FOUNTAIN_BONUS_CAMPAIGN entry with that time, or cleared when the list has none.
        etc.campaignDataGetTime = System.DateTime.Now;
        CampaignListItem target = etc.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.FOUNTAIN_BONUS_CAMPAIGN);
        if(target != null) {
            masterDataManager.Instance.manaWellBonusEvent.SetManawellEventData(etc.campaignDataGetTime, target);
        }
        else {
            masterDataManager.Instance.manaWellBonusEvent.ClearManaWellBonusEvent();
        }
    }

    /// <summary>
    /// プレゼントキャンペーン報酬受け取りリクエストのパース
    /// </summary>
    public static void updateOnline_PRESENT_CAMPAIGN_RECEIVE(APIRequestResult result)
    {
        // ReceiveItemReward runs only when a campaign was loaded before. The same result then goes
        // to updateOnline_PRESENT_INFO_ITEM_RECEIVE, which reads the receipt and present list and
        // runs the information-list chain.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.PRESENT_CAMPAIGN_RECEIVE);
        if (json == null)
        {
            return;
        }

        if (masterDataManager.Instance.presentCampaign != null)
        {
            masterDataManager.Instance.presentCampaign.ReceiveItemReward(json);
        }

        // 報酬受取はレスポンスがinfoList::PRESENT_INFO_RECEIVEと同義
        updateOnline_PRESENT_INFO_ITEM_RECEIVE(result);
    }

    /// <summary>
    /// マスターデータ更新設定情報取得リクエストの結果反映処理
    /// </summary>
    public static void updateOnline_GET_MASTER_DATA_INFO(APIRequestResult result)
    {
        // The master data version and its per-file dictionary replace the previous ones in
        // userTemporary.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_MASTER_DATA_INFO);
        response_GET_MASTER_DATA_INFO data = new response_GET_MASTER_DATA_INFO(json);

        //バージョン情報の更新
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        userTemporary.m_nMasterDataVersion = data.version.version;
        userTemporary.m_oDictMasterDataInfo = data.CreateMasterDataVersionInfoDict();
    }

    /// <summary>
    /// アセットバンドル更新情報取得リクエストの結果反映処理
    /// </summary>
    public static void updateOnline_GET_ASSET_BUNDLE_INFO(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO);

        if (json == null)
        {
            return;
        }

        response_GET_ASSET_BUNDLE_INFO data = null;

        bool isFilterEnable = false;

        // The echoed request picks the mode: a non-empty assetName filters through PickUpDownload,
        // while no echoed request or an empty name does a full parse with
        // response_GET_ASSET_BUNDLE_INFO(json, true).
        JSONObject req = result.GetActivityRequest(APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO);
        if (req != null)
        {
            string name = req.GetString("assetName", string.Empty);
            if (0 < name.Length)
            {
                isFilterEnable = true;
                data = PickUpDownload(name, json);
            }
        }

        if (!isFilterEnable)
        {
            data = new response_GET_ASSET_BUNDLE_INFO(json, true);
        }

        // The version dictionary is replaced, not merged, unlike the monster and present parsers,
        // which only add keys they lack.
        if (data != null)
        {
            //バージョン情報の更新
            UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
            userTemporary.m_nAssetBundleVersion = data.version.version;
            userTemporary.m_oDictAssetBundleInfo = data.CreateAssetBundleVersionInfoDict();
            userTemporary.DownloadBarCount = data.DownloadBarCount;
        }

        //IMC:メニューからガチャ画面の遷移のレスポンスのバクを直すため、ダウンロード処理後、此処でshop一覧とガチャ一覧を再取得
        APIAccessForGacha.updateOnline_GET_LIST(result);
        // These two parses run after either mode and read only their own responses from the
        // result.
        APIAccessForExchange.updateOnline_ITEM_MENU_INFO(result);
    }

    /// <summary>
    /// indexファイル込みの応答から特定のIDを選んで後貨する
    /// </summary>
    /// <returns>The download.</returns>
    /// <param name="assetName">Asset name.</param>
    /// <param name="response">Response.</param>
    private static response_GET_ASSET_BUNDLE_INFO PickUpDownload (string assetName, JSONObject json)
    {
        // Starts from an empty result built from null. For an array of objects with
        // assetbundlePath, every entry whose path contains assetName is tried and the last match
        // wins, so at most one item is kept; no match leaves the list null. Otherwise an empty
        // array is stored. With name "ui_a", paths "x/ui_a" and "y/ui_a2" both match and only
        // "y/ui_a2" is kept.
        response_GET_ASSET_BUNDLE_INFO returnObj = new response_GET_ASSET_BUNDLE_INFO (null, true);
        response_GET_ASSET_BUNDLE_INFO_ITEM[] obj = null;

        JSONObject jsonObj = new JSONObject ();
        int baCount = json.GetInt ("barCount", 1);

        jsonObj = json.GetJSONObject("assetBundleVersionList");
        if (jsonObj.IsProperArray ("assetbundlePath")) {
            for (int i = 0; i < jsonObj.Count; ++i) {
                if ((jsonObj [i].GetString ("assetbundlePath", string.Empty)).IndexOf (assetName) >= 0) {
                    obj = new response_GET_ASSET_BUNDLE_INFO_ITEM[1];
                    obj [0] = new response_GET_ASSET_BUNDLE_INFO_ITEM (jsonObj [i], false, 0);
                }
            }
        }
        else {
            // Dictionary<string, AssetBundleVersionInfo> にチェックを通す段階で全部のやり直しになるので最初は空を登録して何もしない
            obj = new response_GET_ASSET_BUNDLE_INFO_ITEM[0];
        }
        
        response_VERSION_INFO data = new response_VERSION_INFO (json.GetJSONObject ("versionManagerAsset"));
        returnObj.version = data;
        returnObj.assetBundleVersionList = obj;
        // The bar count is 1 for a single kept entry and 0 for none or for the empty array.
        returnObj.DownloadBarCount = (obj != null) ? obj.Length : 0;
        
        return returnObj;
    }

    /// <summary>
    /// スタミナ即時全回復リクエストのパース
    /// </summary>
    public static void updateOnline_RECOVER_STAMINA_ALL(APIRequestResult result)
    {
    }
    /// <summary>
    /// 引き継ぎコードの発行リクエストのパース
    /// </summary>
    public static void updateOnline_GET_TRANSFER_CODE(APIRequestResult result)
    {
        // Transfer data is rebuilt from the response, the watch count send is marked successful to
        // match the builder, and the code and expiry are stored through
        // ClientDataMgr.SaveTransferInfo.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_TRANSFER_CODE);
        response_GET_TRANSFER_CODE data = new response_GET_TRANSFER_CODE(json);

        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        playerEtc.transferData = data.CreateTransferData();

        //IMC-3598 モンスター図鑑の見たというログサマリ送ったレスポンスが正常
        Singleton<MonsterManager>.Instance.SendMonsterWatchCountSuccess();


        // SESSIONに保存
        ClientDataMgr.SaveTransferInfo(playerEtc.transferData.TransferCode, playerEtc.transferData.ExpireTime);
    }

    /// <summary>
    /// PC引き継ぎコードの発行リクエストのパース
    /// </summary>
    public static void updateOnline_GET_PC_TRANSFER_CODE(APIRequestResult result)
    {
        // Writes into the existing transferData object, so GET_TRANSFER_CODE must have created it
        // first; ExpireTime is shared with the normal transfer code.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_PC_TRANSFER_CODE);
        if (json == null)
        {
            return;
        }

        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        playerEtc.transferData.PCTransCode = json.GetString("userRelationCode", string.Empty);
        playerEtc.transferData.ExpireTime = json.GetString("expire", string.Empty);
    }

    /// <summary>
    /// 引き継ぎコード送信リクエストのパース
    /// </summary>
    public static void updateOnline_SEND_TRANSFER_CODE(APIRequestResult result)
    {
        // 同期的にログイン情報が更新される(travelerを送らない場合のみ)
        DataAgent.Instance.SyncSubTutorial = true;
        
        // task 18059
        string logData = "uuid:" + NpOAuthController.getUuid() + " userid:" + NpOAuthController.getUserId() + " guid:" + NpOAuthController.getGuid();
        // The log line joins the uuid, user id and guid, and is sent as a TYPE_USER_TRANSFER_SENT
        // general log; the notify file is then deleted.
        UIUtil.reportGeneralLog(logData, UIUtil.GENERAL_LOG_TYPE.TYPE_USER_TRANSFER_SENT, null, null);

        // 汎用ログ送信後にファイルがまだあったら次回スリープ起床送信を殺して回る。
        UIUtil.deleteGeneralNotifyFile();
    }

    /// <summary>
    /// メールアドレスの反映リクエストのパース
    /// </summary>
    public static void updateOnline_SAVE_USER_MAIL_ADDRESS(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SAVE_USER_MAIL_ADDRESS);
        if (json == null)
        {
            return;
        }

        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        // result defaults to 0 when the key is missing.
        userTemporary.m_saveMailAddressResult = json.GetInt("result", 0);
    }

    /// <summary>
    /// メール引き継ぎコード送信リクエストのパース
    /// </summary>
    public static void updateOnline_SEND_ADDRESS_TRANSFER_CODE(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SEND_ADDRESS_TRANSFER_CODE);
        if (json == null)
        {
            return;
        }
    }

    /// <summary>
    /// dummy ok
    /// </summary>
    public static void updateOnline_GET_ANY_USERINFO(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_ANY_USERINFO);
        if (json == null)
        {
            return;
        }
        int    status           = json.GetInt   ("status"       , 0); // 未使用
        string nickName         = json.GetString("nickname"     , string.Empty);
        string arenaClassName   = json.GetString("arenaClassName", string.Empty);
        int    level            = json.GetInt   ("level"        , 0);

        // The backup info is filled only when CloudDataManager already created it; otherwise an
        // error is logged and the values are dropped.
        if (Singleton<CloudDataManager>.Instance.bkupUserInfo != null)
        {
            Singleton<CloudDataManager>.Instance.bkupUserInfo.Init(status, nickName, arenaClassName, level);
        }
        else
        {
            Debug.LogError("bkupUserInfo is null");
        }
    }

    /// <summary>
    /// dummy ok
    /// </summary>
    public static void updateOnline_SAVE_LATEST_USER_DEVICE(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SAVE_LATEST_USER_DEVICE);
        // The result is reset to 0 before the null check, so an absent response reads as 0 instead
        // of leaving an earlier status.
        Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice = 0; // failed
        if (json == null)
        {
            return;
        }
        Singleton<CloudDataManager>.Instance.resultUpdateLatestDevice = json.GetInt   ("updateStatus", 0);
    }


    /// <summary>
    /// 二年貴宝リスト関連
    /// </summary>
    public static void updateOnline_GET_STAR_PIECE_INFO(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_STAR_PIECE_INFO);
        
        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        // PurchaseAssetInfo is replaced with a new object on every call, built from whatever the
        // response lookup returned.
        playerEtc.PurchaseAssetInfo = new PurchaseAssetInfo(json);
    }

    /// <summary>
    /// コンパス関連 よくある質問Url取得
    /// </summary>
    public static void updateOnline_GET_COMPASS_SUPPORT_URL(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_COMPASS_SUPPORT_URL);
        if (json == null)
        {
            return;
        }

        response_GET_COMPASS_SUPPORT_URL data = new response_GET_COMPASS_SUPPORT_URL(json);
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        userTemporary.m_oStrCompassSupoortUrl = data.compassUrl;
    }

    /// <summary>
    /// ToTop2 設定系 機種変説明のURL取得に使う
    /// </summary>
    public static void updateOnline_GET_TRANSFER_DESCRIPTION_URL(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_TRANSFER_DESCRIPTION_URL);
        if (json == null)
        {
            return;
        }

        // Writes the same field that system conf fills from transferDescSite, so whichever parse
        // runs later sets the value.
        masterDataManager.Instance.transferDescSiteUrl = json.GetString("transferDescSite", string.Empty);
    }

    /// <summary>
    /// ソケットアドレス取得リクエストのパース
    /// </summary>
    public static void updateOnline_GET_SOKET_SERVER_URL(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL);
        if (json == null)
        {
            return;
        }

        // An empty SocketUrl keeps the previous one, while the interval data is replaced every
        // time.
        response_GET_SOKET_SERVER_URL data = new response_GET_SOKET_SERVER_URL(json);
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;

        // ソケットURL
        if (!string.IsNullOrEmpty(data.SocketUrl))
        {
            userTemporary.m_sSocketUrl = data.SocketUrl;
        }

        // 間隔時間
        userTemporary.m_SocketTimeData = data.CreateTimeData();

        // GPS情報が有る場合更新する
        // ただしゲーム継続中のみ
        if (!masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.SKIP_UPDATE_LOCATION_AT_LOGIN) &&
            MultiplayerSystem.Instance.HasGPSCache())
        {
            // Location is pushed again only when the SKIP_UPDATE_LOCATION_AT_LOGIN flexible bit is
            // off and a GPS cache exists.
            MultiplayerSystem.Instance.UpdateLocation();
        }
    }

    /// <summary>
    /// 報酬受け取り対象リストのリクエスト
    /// </summary>
    public static void updateOnline_INFORMATION_GET_PRESENT(APIRequestResult result)
    {
        // The whole information-list chain, which includes the login parse, and the gacha list
        // parse run before the present list is read.
        updateOnline_GET_INFORMATION_LIST(result);
        APIAccessForGacha.updateOnline_GET_LIST(result);

        // 報酬受け取り対象リスト
        JSONObject resobj = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_INFORMATION_PRESENT_LIST);
        response_GET_INFORMATION_PRESENT_LIST res = new response_GET_INFORMATION_PRESENT_LIST(resobj);

        UserEtcData playerEtc = masterDataManager.Instance.userEtcData;
        playerEtc.informationDetailListItems = res.CreateInformationDetailItems();
        playerEtc.prizeMonster = res.CreatePrizeMonster();
        playerEtc.infoPrizeExtraOverallList = res.CreateExtraRewardOverallList();

        // dl済アセットIDを登録
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        // When a non-empty asset dictionary exists, only keys it lacks are added, so the stored
        // entry wins for a key both have; otherwise the response's dictionary object itself
        // becomes the stored one.
        if (userTemporary.m_oDictAssetBundleInfo != null
                && 0 < userTemporary.m_oDictAssetBundleInfo.Count)
        {
            foreach (string key in res.assetInfo.Keys)
            {
                if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(key))
                {
                    userTemporary.m_oDictAssetBundleInfo.Add(key, res.assetInfo[key]);
                }
            }
        }
        else
        {
            userTemporary.m_oDictAssetBundleInfo = res.assetInfo;
        }
    }

    /// <summary>
    /// プレゼント履歴取得リクエストのパース
    /// </summary>
    public static void updateOnline_SYSTEM_GET_RECORD_INFO(APIRequestResult result)
    {
        // Parses the four responses batched by setRequestOnline_SYSTEM_GET_RECORD_INFO, in the
        // same order.
        APIAccessForGacha.updateOnline_GET_HISTORY_LIST(result);
        updateOnline_SYSTEM_GET_PRESENT_RECORD(result);
        updateOnline_GET_STAR_PIECE_INFO(result);
        APIAccessForArtifact.updateOnline_GET_HISTORY_LIST(result);
    }

    /// <summary>
    /// プレゼント履歴取得リクエストのパース
    /// </summary>
    public static void updateOnline_SYSTEM_GET_PRESENT_RECORD(APIRequestResult result)
    {
        JSONObject resobj = result.GetActivityResponse(APIRequest.REQUEST_ID.RECIEVE_PRESENT_RECORD);
        response_GET_PRESENT_LIST res = new response_GET_PRESENT_LIST(resobj);
        PlayerPresentData presentData = masterDataManager.Instance.userPresent;
        presentData.presentListItems = res.CreatePresentListItems();
    }

    /// <summary>
    /// 所持ユーザ情報取得リクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_INFO(APIRequestResult result)
    {
        // An absent response leaves user data untouched. Otherwise the old user data goes to
        // StageResultManager first, extras are copied from it into the new object, and only then
        // is the new object stored; doing these steps in another order would lose the old values.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO);

        if (json == null)
        {
            return;
        }

        userData data = new userData(json);
        masterDataManager mdm = masterDataManager.Instance;

        // 前回MonsterCacheInfo::SetInfo相当の値保持
        Singleton<StageResultManager>.Instance.setPreUserData(mdm.userDataInfo);

        // Extras are copied from the old object before the swap, since after the assignment below
        // the old object is no longer reachable through mdm.
        data.CopyExtrasFromOther(mdm.userDataInfo);
        mdm.userDataInfo = data;
        
        Singleton<GuildManager>.Instance.SetMyGuildPartial (mdm.userDataInfo.GuildId, mdm.userDataInfo.GuildName, 
                                                            mdm.userDataInfo.GuildRole, mdm.userDataInfo.GuildLeaderMonster);

        CoreWrapper.SetAccountName(masterDataManager.Instance.userDataInfo.Name);

        // When cardData is present, the bonus list is cleared and rebuilt. userCardData entries
        // then update existing bonus items matched by category and value; entries with no match
        // are skipped. Because the rebuild comes first, userCardData can update items from the
        // same response.
        JSONObject jsonPrivateInfo = json.GetJSONObject("playerPrivateInfo");
        if (jsonPrivateInfo != null)
        {
            // ボーナスアイテムの取得日時
            if (jsonPrivateInfo.GetJSONObject("cardData") != null)
            {
                //最新情報になるように一旦全クリア
                masterDataManager.Instance.userEtcData.GetBonusItemList().Clear();
                JSONObject jsonCardData = jsonPrivateInfo.GetJSONObject("cardData");
                if (jsonCardData != null && !jsonCardData.IsNull)
                {
                    for (int i = 0; i < jsonCardData.Count; i++)
                    {
                        UserBonusItem cardData = new UserBonusItem(jsonCardData[i]);
                        masterDataManager.Instance.userEtcData.AddUserBonusItemList(cardData);
                    }
                }
            }

            // [AS567]『ユーザ告知掲示板』での広告配信
            // ユーザ情報取得
            if (jsonPrivateInfo.GetJSONObject("userCardData") != null)
            {
                JSONObject jsonUserCardData = jsonPrivateInfo.GetJSONObject("userCardData");
                if (jsonUserCardData != null && !jsonUserCardData.IsNull)
                {
                    for (int i = 0; i < jsonUserCardData.Count; i++)
                    {
                        int cat = jsonUserCardData[i].GetInt("category", 0);
                        int val = jsonUserCardData[i].GetInt("value", 0);
                        // A category or value missing from the entry looks up 0, and a lookup that
                        // finds nothing is skipped.
                        UserBonusItem userInfoData = masterDataManager.Instance.userEtcData.GetBonusItem(cat, val);
                        if(userInfoData != null)
                        {
                            userInfoData.SetUserCardInfo(jsonUserCardData[i]);
                        }
                    }
                }
            }
        }

        // 組覧ー情報
        JSONObject jsonPrivateVipInfo = json.GetJSONObject("playerVipInfo");
        // VIP data is set on every parse from playerVipInfo, with null as the second argument.
        masterDataManager.Instance.TW_userVipData.SetVipData(jsonPrivateVipInfo, null);        //人型VIP情報を登録する
    }

    /// <summary>
    /// プロフィールリクエストのパース
    /// </summary>
    public static void updateOnline_GET_USER_PROFILE_INFO(APIRequestResult result)
    {
        // Needs both the response and its echoed request. A profile whose UserId differs from the
        // current user becomes otherUserDataInfo; the user's own profile is merged into
        // userDataInfo, followed by titles and a header and footer frame refresh, both skipped
        // when the titles response is absent.
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_PROFILE_INFO);

        if (json == null)
        {
            return;
        }

        // 以前の情報を参照
        JSONObject req = result.GetActivityRequest(APIRequest.REQUEST_ID.GET_USER_PROFILE_INFO);
        if (req == null)
        {
            return;
        }
        // compactFlg is read from the echoed request: 0 or absent appends effect maps, while 1, as
        // sent by the information-list batch, leaves them out.
        bool appendEffectMaps = (0 == req.GetInt("compactFlg", 0));

        userData data = new userData(json);

        // 仇へに触るとユーザ名取得が使えないので調整
        if (data.UserId != masterDataManager.Instance.userDataInfo.UserId)
        {
            masterDataManager.Instance.otherUserDataInfo = data;
            masterDataManager.Instance.otherUserDataInfo.AddExtraInfo(json, appendEffectMaps);          // appendEffectMaps 全取得判定
        }
        else
        {
            masterDataManager.Instance.userDataInfo.AddExtraInfo(json, appendEffectMaps);

            // 称号リスト追加
            JSONObject jsonTitles = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_TITLES);
            if (jsonTitles == null)
            {
                return;
            }
            masterDataManager.Instance.userDataInfo.AddTitleInfo(jsonTitles);

            // ここでindicatorのヘッダのフレームを画像を全更新
            // 可能ならウインドウの方々もUpdate由来の正規ルートでやって欲しい)
            UIBase indicator = UIManager.GetWindowLike("WindowIndicator");
            // The exact type comparison means only a WindowIndicator itself, not a subclass, gets
            // its frames refreshed.
            if (indicator != null && indicator.GetType() == typeof(WindowIndicator)) {
                WindowIndicator uiInd = (WindowIndicator)indicator;
                uiInd.header.UpdateFrame();
                uiInd.footer.UpdateFrame();
            }
        }
    }

    /// <summary>
    /// 所有モンスターリストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_MONSTER(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER);

        if (json == null)
        {
            return;
        }

        // The previous monster list goes to StageResultManager before the new list replaces it, so
        // results screens can compare the two.
        response_GET_USER_MONSTER data = new response_GET_USER_MONSTER(json);

        UserMonster um = masterDataManager.Instance.userMonster;

        // 前回MonsterCacheInfo::SetInfo相当の値保持
        Singleton<StageResultManager>.Instance.setPreMonsterDataList(um.GetUserMonsterDataList());

        um.SetMonsterList(data.CreateUserMonsterDataList());

        // dl済アセットIDを登録
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        // Asset entries merge like the present parser: existing keys win, and an empty or null
        // dictionary is replaced by the response's dictionary.
        if (userTemporary.m_oDictAssetBundleInfo != null
                && 0 < userTemporary.m_oDictAssetBundleInfo.Count)
        {
            Dictionary<string, AssetBundleVersionInfo> dictAvinfo = data.CreateAssetBundleVersionInfoDict();
            foreach (string key in dictAvinfo.Keys)
            {
                if (!userTemporary.m_oDictAssetBundleInfo.ContainsKey(key))
                {
                    userTemporary.m_oDictAssetBundleInfo.Add(key, dictAvinfo[key]);
                }
            }
        }
        else
        {
            userTemporary.m_oDictAssetBundleInfo = data.CreateAssetBundleVersionInfoDict();
        }

        masterDataManager.Instance.userMonster.UpdateEvolvableUserMonster();
    }

    /// <summary>
    /// 進化素材リストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_MATERIAL(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL);

        if (json == null)
        {
            return;
        }

        UserMonster um = masterDataManager.Instance.userMonster;
        // Evolvable monsters are recomputed after both the monster list and the material list
        // parses.
        um.SetUserMaterialDataList(UserMonster.ParseMaterialDataList(json));
        masterDataManager.Instance.userMonster.UpdateEvolvableUserMonster();
    }

    /// <summary>
    /// 魂の種リストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_SOUL_SEEDS(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_SEEDS);

        if (json == null)
        {
            return;
        }

        UserMonster um = masterDataManager.Instance.userMonster;
        // Seed data is replaced wholesale when the response is present; berries, stones and chunks
        // below follow the same rule.
        um.SetSeedDataList(UserMonster.ParseSeedDataList(json));
    }

    /// <summary>
    /// 魂の実リストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_SOUL_BERRYS(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_SOUL_BERRYS);

        if (json == null)
        {
            return;
        }

        UserMonster um = masterDataManager.Instance.userMonster;
        um.SetBerryDataList(UserMonster.ParseBerryDataList(json));
    }

    /// <summary>
    /// アームズフィルター石のリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_MATERIAL_STONES(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_MATERIAL_STONES);

        if (json == null)
        {
            return;
        }

        UserMonster um = masterDataManager.Instance.userMonster;
        um.stoneDataList = UserMonster.ParseStoneDataList(json);
    }


    /// <summary>
    /// 所有部分変更クリスタルリストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_MONSTER_CHUNK(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_CHUNK);

        if (json == null)
        {
            return;
        }

        UserMonster um = masterDataManager.Instance.userMonster;
        // As with the monster list, the previous chunk list goes to StageResultManager before it
        // is replaced.
        Singleton<StageResultManager>.Instance.setPreMonsterChunkDataList(um.monsterChunkDataList);
        um.monsterChunkDataList = UserMonster.ParseChunkDataList(json);
    }
    /// <summary>
    /// 称号リストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_TITLES(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_USER_TITLES);

        if (json == null)
        {
            return;
        }

        // Titles are added into the current userDataInfo, so a later user info parse that swaps
        // the object relies on CopyExtrasFromOther to keep them.
        masterDataManager.Instance.userDataInfo.AddTitleInfo(json);
    }

    /// <summary>
    /// マイデッキリストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_PARTY(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_PARTY);
        if (json == null)
        {
            return;
        }
        response_GET_USER_PARTY res = new response_GET_USER_PARTY(json);

        UserMonster um = masterDataManager.Instance.userMonster;
        // The selected deck number, party list, group icons and artifact decks all come from this
        // one response.
        um.monsterPartyDefaultNo = res.selectDeckNum;
        um.SetPartyData(res.CreateUserMonsterPartyDataList());
        um.partyGrpIconIds = res.deckGrpIcons;

        // ユーザーデッキに所有しているアーマメント情報をセット
        Singleton<ArtifactManager>.Instance.SetUserArtifactDeckDataList(res.uaddList);

        // Fills gaps so decks 1 to DeckNumMax all exist. With DeckNumMax 5 and decks 1, 2 and 4
        // returned, empty decks 3 and 5 are created with their ids set.
        for (int i = 0; i < masterDataManager.Instance.userDataInfo.DeckNumMax; i++)
        {
            userMonsterPartyData partyData = um.getMonsterPartyData(i + 1);
            if (partyData == null)
            {
                partyData = new userMonsterPartyData();
                partyData.DeckId = i + 1;
                um.addMonsterPartyData(partyData);
            }
        }
    }

    /// <summary>
    /// 所持アイテムリストのリクエストのパース
    /// </summary>
    public static void updateOnline_COMMON_GET_USER_ITME(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_ITEM);

        if (json == null || json.keys == null)
        {
            return;
        }

        // The item list is cleared, then only positive counts are stored. "12": 3 sets
        // ItemList[12] = 3, while "5": 0 leaves item 5 out.
        userData data = masterDataManager.Instance.userDataInfo;
        data.ItemList.Clear();
        foreach (string key in json.keys)
        {
            int value = json.GetInt(key, 0);
            if (value > 0)
            {
                data.ItemList[int.Parse(key)] = value;
            }
        }
    }
    /// <summary>
    /// URLスキーム起動情報送信応答
    /// </summary>
    public static void updateOnline_SCHEME_REFERER(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SCHEME_REFERER);
        if (json != null)
        {
            int status = json.GetInt("status", 0);
            string title = json.GetString("title", string.Empty);
            string message = json.GetString("message", string.Empty);
            // Status, title and message are handed over only while the referer data still exists.
            if ((Singleton<FirstExecManager>.Instance).refererSchemeData != null)
            {
                (Singleton<FirstExecManager>.Instance).refererSchemeData.setResponseData(status, title, message);
            }
        }
    }

    /// <summary>
    /// 汎用お知らせ
    /// </summary>
    public static void updateOnline_GENERAL_PURPOSE_DIALOG(APIRequestResult result)
    {
        Dictionary<string, System.Object> argObject = new Dictionary<string, System.Object>();
        argObject.Add("url", "https://www.google.co.jp/");
        argObject.Add("title", "test");

    }

    /// <summary>
    /// allFlg=1 is sent only when param's dictionary holds true under PKEY_GET_GLOBAL_ANNOUNCE_ALL;
    /// a null param or a false value sends no allFlg.
    /// </summary>
    public static void setRequestOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(APIRequest request, APIAccessParameter param)
    {
        if (param != null && UIUtil.GetData<bool>(param.m_parameterDictionary, PKEY_GET_GLOBAL_ANNOUNCE_ALL, false))
        {
            request.AddRequestParam("allFlg", 1);
        }
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_GLOBAL_ANNOUNCEMENT, false);
    }

    /// <summary>
    /// A missing or key-less response returns before anything happens. Otherwise the announcements
    /// are processed, an accept access is sent at once, and the next announcement poll is scheduled
    /// with the configured interval.
    /// </summary>
    public static void updateOnline_COMMON_GET_GLOBAL_ANNOUNCEMENT(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_GLOBAL_ANNOUNCEMENT);
        if (json == null || json.keys == null)
        {
            return;
        }
        UIGlobalAnnouncement.ProcessJson(json);
        APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT, null, null, null, null, false);
        Singleton<PollingManager>.Instance.SetPolling(PollingManager.POLLING_ID.REQ_GLOBAL_ANNOUNCE, Singleton<PollingManager>.Instance.GetConstNumber(PollingManager.CONST_ID.GANNOUNCE_REQ_INTERVAL_SEC), false);
    }

    public static void setRequestOnline_ACCEPT_GLOBAL_ANNOUNCEMENT(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.ACCEPT_GLOBAL_ANNOUNCEMENT, false);
    }

    /// <summary>
    /// 横断リクエスト
    /// </summary>
    /// <param name="request">Request.</param>
    /// <param name="param">Parameter.</param>
    public static void setRequestOnline_RESERVE_USER_REPAYMENT(APIRequest request, APIAccessParameter param)
    {
        // INFO | ITEM (129) refreshes user info and items together with the repayment reservation.
        request.SetRequestId(APIRequest.REQUEST_ID.RESERVE_USER_REPAYMENT, false);

        // ユーザー基本情報取得
        setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, COMMON_REQS.INFO | COMMON_REQS.ITEM);
    }

    /// <summary>
    /// A null param logs an error and returns before any request id is set. category defaults to -1
    /// and statusId to 0, and both are sent even at those defaults.
    /// </summary>
    public static void setRequestOnline_SAVE_ONCE_STATUS(APIRequest request, APIAccessParameter param)
    {
        if (param == null)
        {
            Debug.LogError("param is null");
            return;
        }
        int category = UIUtil.GetData<int>(param.m_parameterDictionary, "category", -1);
        int statusId = UIUtil.GetData<int>(param.m_parameterDictionary, "statusId", 0);//そもそもint意味でDefine対象としていない

        request.AddRequestParam("category", category);
        request.AddRequestParam("statusId", statusId);
        request.SetRequestId(APIRequest.REQUEST_ID.SAVE_ONCE_STATUS, false);
    }

    /// <summary>
    /// Same shape as the once-status builder: null param logs and returns, type falls back to -1
    /// and pattern to 0, and both are always sent.
    /// </summary>
    public static void setRequestOnline_SAVE_ACTION_STATUS(APIRequest request, APIAccessParameter param)
    {
        if (param == null)
        {
            Debug.LogError("param is null");
            return;
        }
        int type = UIUtil.GetData<int>(param.m_parameterDictionary, "type", -1);
        int pattern = UIUtil.GetData<int>(param.m_parameterDictionary, "pattern", 0);//DefineCategoryOnceStatus//int受けの理由わからない

        request.AddRequestParam("type", type);
        request.AddRequestParam("pattern", pattern);
        request.SetRequestId(APIRequest.REQUEST_ID.SAVE_ACTION_STATUS, false);
    }

    public static void updateOnline_SAVE_ONCE_STATUS(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SAVE_ONCE_STATUS);
        if (json == null)
        {
            return;
        }
    }

    public static void updateOnline_SAVE_ACTION_STATUS(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SAVE_ACTION_STATUS);
        if (json == null)
        {
            return;
        }
    }

    /// <summary>
    /// 継続ボーナスのパーサ
    /// </summary>
    public static void updateOnline_RESERVE_USER_REPAYMENT(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.RESERVE_USER_REPAYMENT);

        if (json == null) { return; }

        // リジェクトせず確定まで飛ばす
        masterDataManager mdm = masterDataManager.Instance;
        // The list is cleared first, so a response without paymentList leaves it empty. Each
        // entry's categoryId is cast straight to AssetData.CATEGORY and its message gets line
        // replacement before becoming the description.
        mdm.RepaymentAssetList.Clear();

        JSONObject jsonPaymentList = json.GetJSONObject("paymentList");

        if (jsonPaymentList != null && !jsonPaymentList.IsNull) {
            for (int i = 0; i < jsonPaymentList.Count; i++) {
                int cgId = jsonPaymentList[i].GetInt("categoryId", 0);
                int val = jsonPaymentList[i].GetInt("value", 0);
                int num = jsonPaymentList[i].GetInt("num", 0);
                string message = jsonPaymentList[i].GetString("msg", string.Empty);
        
                AssetData data = new AssetData((AssetData.CATEGORY)cgId, val, num);
                data.Description = UIUtil.ReplaceLine(message);
                mdm.RepaymentAssetList.Add(data);
            }
        }
    }

    /// <summary>
    /// Get event list item（マイタワー等特殊イベント）
    /// </summary>
    public static void setRequestOnline_GET_EVENT_LIST_ITEM(APIRequest request, APIAccessParameter param)
    {
        // Nothing is added without a parameter dictionary or when eventType is missing or not
        // positive; typeCnt defaults to 1 and is sent only together with eventType.
        if (param == null || param.m_parameterDictionary == null)
        {
            return;
        }

        int eventType = UIUtil.GetData<int>(param.m_parameterDictionary, "eventType", -1);
        int typeCnt = UIUtil.GetData<int>(param.m_parameterDictionary, "typeCnt", 1);
        if (eventType > 0)
        {
            request.AddRequestParam("eventType", eventType);
            request.AddRequestParam("typeCnt", typeCnt);
            request.SetRequestId(APIRequest.REQUEST_ID.GET_EVENT_LIST_ITEM, false);
        }
    }

    /// <summary>
    /// 端末リストア前チェックリクエスト
    /// </summary>
    public static void setRequestOnline_GUID_CHECK(APIRequest request, APIAccessParameter param)
    {
        request.SetRequestId(APIRequest.REQUEST_ID.GUID_RESTORE_CHECK, false);
    }

    /// <summary>
    /// 引き継ぎリクエスト
    /// </summary>
    public static void setRequestOnline_GUID_RESTORE(APIRequest request, APIAccessParameter param)
    {
        // A null param, missing dictionary or empty userCode returns before the request id is set,
        // so no restore request is sent.
        if (param == null || param.m_parameterDictionary == null) return;
        string userCode = UIUtil.GetData<string>(param.m_parameterDictionary, "userCode", null);
        if (string.IsNullOrEmpty(userCode)) return;

        request.AddRequestParam("transferUserCode", userCode);
        request.SetRequestId(APIRequest.REQUEST_ID.GUID_RESTORE, false);
    }

    /// <summary>
    /// 引き継ぎ機能パーサ
    /// </summary>
    public static void updateOnline_GUID_RESTORE(APIRequestResult result)
    {
    }

    /// <summary>
    /// 引き継ぎ機能パーサ
    /// </summary>
    public static void updateOnline_GUID_CHECK(APIRequestResult result)
    {
        // "checkParam":
        //    {
        //        "hasData":1,
        //        "playInfo":"TutorialClear lv12",
        //        "timeAgo":3759
        //    }
        //    "playInfo", 'timeAgo'...拡張枠として空けておく
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GUID_RESTORE_CHECK);
        if (json == null){
            return;
        }
        // RestoreUserData is replaced only when the check response is present; otherwise the
        // earlier value stays.
        Singleton<CloudDataManager>.Instance.RestoreUserData = new RestoreUserData(json);
    }
    
    /// <summary>
    /// Get event list item（マイタワー等特殊イベント）のパーサ
    /// </summary>
    public static void updateOnline_GET_EVENT_LIST_ITEM(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.GET_EVENT_LIST_ITEM);
        if (json == null)
        {
            return;
        }

        response_GET_EVENT_LIST_ITEM eventItemRes = new response_GET_EVENT_LIST_ITEM(json);

        EventListItem item = eventItemRes.CreateEventListItem();
        // Only an item with a positive eventId is added to the additional event list.
        if (item != null && item.eventId > 0)
        {
            masterDataManager.Instance.userEtcData.AddAdditionalEventItem(item);
        }
    }

    /// <summary>
    /// Pcユーザーとの連携チェックのパーサ
    /// </summary>
    public static void updateOnline_SYSTEM_CHECK_PC_USER(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SYSTEM_CHECK_PC_USER);
        if (json == null)
        {
            return;
        }

        // status is cast straight to REF_STATUS. For INIT, the local user id, uuid and a newly
        // created key are stored before linking; a userData object then overwrites them with the
        // linked values.
        int refStatus = json.GetInt("status", 0);

        AndAppManager.AndAppInfo.PcRef = (AndAppManager.AndAppData.REF_STATUS)refStatus;

        DebugEx.LogLime("refStatus:" + refStatus);
        if (AndAppManager.AndAppInfo.PcRef == AndAppManager.AndAppData.REF_STATUS.INIT)
        {
            // 連携前にモンスターファームの情報を登録する
            AndAppManager.AndAppInfo.UserId = NpOAuthController.getUserId().ToString();
            AndAppManager.AndAppInfo.UuId = NpOAuthController.getUuid();
            AndAppManager.AndAppInfo.PuKey = NpLocalDbController.createKey();
        }

        // 連携済みになる
        if (json.GetJSONObject("userData") != null)
        {
            // The user id is stored first, then uuid and dataKey are Base64-decoded as UTF-8. A
            // FormatException is logged and ends the block at the failing step, so fields set
            // before it keep their new values while later ones keep their earlier values.
            try
            {
                JSONObject jsonData = json.GetJSONObject("userData");
                AndAppManager.AndAppInfo.UserId = jsonData.GetInt("userId", 0).ToString();
                string uuid = jsonData.GetString("uuid", string.Empty);
                byte[] targetData0 = System.Convert.FromBase64String(uuid);
                string returnUuid = System.Text.Encoding.UTF8.GetString(targetData0);
                AndAppManager.AndAppInfo.UuId = returnUuid;
                string dataKey = jsonData.GetString("dataKey", string.Empty);
                byte[] targetData1 = System.Convert.FromBase64String(dataKey);
                string returnPuKey = System.Text.Encoding.UTF8.GetString(targetData1);
                AndAppManager.AndAppInfo.PuKey = returnPuKey;
            }
            catch (System.FormatException fe)
            {
                UnityEngine.Debug.LogError(fe.Message);
            }
        }
    }

    /// <summary>
    /// Pcユーザーとの連携更新のパーサ
    /// </summary>
    public static void updateOnline_SYSTEM_UPDATE_PC_USER(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SYSTEM_UPDATE_PC_USER);
        if (json == null)
        {
            return;
        }
        DebugEx.LogLime("SYSTEM_UPDATE_PC_USER:" + json.ToString());
    }

    /// <summary>
    /// Pcデータを引き継ぎ更新のパーサ
    /// </summary>
    public static void updateOnline_SYSTEM_PC_TRANSFER(APIRequestResult result)
    {
        JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SYSTEM_PC_TRANSFER);
        if (json == null)
        {
            return;
        }

        // UserId is always overwritten, with "0" when the key is missing; uuId is Base64-decoded
        // only when non-empty.
        AndAppManager.AndAppInfo.UserId = json.GetInt("userId", 0).ToString();
        if (!string.IsNullOrEmpty(json.GetString("uuId", string.Empty)))
        {
            string uuid = json.GetString("uuId", string.Empty);
            byte[] targetData0 = System.Convert.FromBase64String(uuid);
            string returnUuid = System.Text.Encoding.UTF8.GetString(targetData0);
            AndAppManager.AndAppInfo.UuId = returnUuid;
        }
        // dataKey is stored as received, without the Base64 decoding that
        // updateOnline_SYSTEM_CHECK_PC_USER applies to it.
        if (!string.IsNullOrEmpty(json.GetString("dataKey", string.Empty)))
        {
            AndAppManager.AndAppInfo.PuKey = json.GetString("dataKey", string.Empty);
        }
    }

    /// <summary>
    /// COMMON_GET*_USER_* に対してフラグ管理を行う。
    /// </summary>
    public enum COMMON_REQS {
        /// <summary>
        /// Single-bit flags meant to be combined with |. setRequestOnline_GET_USER_INFO_AND_ITEMS
        /// tests only INFO through TITLES, bits 0 to 10.
        /// </summary>
        INFO                = (1)     <<  0, // 1
        MONSTER             = (1)     <<  1, // 2
        MONSTER_CHUNK       = (1)     <<  2, // 4
        MATERIAL            = (1)     <<  3, // 8
        MATERIAL_STONES     = (1)     <<  4, // 16
        SOUL_SEEDS          = (1)     <<  5, // 32
        SOUL_BERRYS         = (1)     <<  6, // 64
        ITEM                = (1)     <<  7, // 128
        ARTIFACTS           = (1)     <<  8, // 256
        WEAPONS             = (1)     <<  9, // 512
        TITLES              = (1)     << 10, // 1024

        /// <summary>
        /// 0xFFFFFF sets bits 0 to 23, so ALL also includes every single-bit value declared below
        /// it, up to BUNDLE at bit 23.
        /// </summary>
        ALL                 = 0xFFFFFF, // 16777215
        MENU_ALL_WITH_EXP_BAR= (1)     << 11, // 2048
        PRESENT_INFO        = (1)     << 12, // 4096
        ITEM_UPDATE         = (1)     << 13, // 8192
        USER_DATA_UPDATE    = (1)     << 14, // 16384
        USER_INFO           = INFO,
        USER_ITEM           = ITEM,
        ADV_INFO            = (1)     << 15, // 32768
        QUEST_INFO          = (1)     << 16, // 65536
        FRIEND_SUMMARY      = (1)     << 17, // 131072
        /// <summary>
        /// MATERIALS is 8 | 16 | 32 | 64 = 120, which the mask builder turns into the material,
        /// stone, seed and berry requests.
        /// </summary>
        MATERIALS           = MATERIAL | MATERIAL_STONES | SOUL_SEEDS | SOUL_BERRYS,
        ARTIFACT_BORDER_CLASS= (1)     << 18, // 262144
        HOME                = (1)     << 19, // 524288
        FRIEND              = (1)     << 20, // 1048576
        GACHA               = (1)     << 21, // 2097152
        USERINFO            = INFO,
        PARTY               = (1)     << 22, // 4194304
        BUNDLE              = (1)     << 23, // 8388608
    };
}
