/*
 * Builds and applies the guild war server calls. Each setRequestOnline_ method adds parameters and
 * one or more request ids to a shared APIRequest. The matching updateOnline_ method reads its own
 * section from the APIRequestResult by request id and writes it into GuildWarManager,
 * masterDataManager or other managers. Several setters chain into others so that one batch carries
 * several ids (top to party to weapons, defense deck to stage info), and the updaters follow the
 * same chain. GuildWarManager.IsHoldTcp is raised by the top and stage info setters and lowered by
 * their updaters, and each ranking request depends on the term count saved by the previous ranking
 * response.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * ギルドウォー関連のAPIアクセス情報を保持するクラス
 */
public class APIAccessForGuildWar
{
    /// <summary> ギルドウォー画面用 </summary>
    public static void
		setRequestOnline_GUILD_WAR_TOP(APIRequest request, APIAccessParameter param)
    {
        // The battle close id and the isFull flag go into the same batch ahead of the top id;
        // updateOnline_GUILD_WAR_TOP reads no battle close section.
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_BATTLE_CLOSE);
        request.AddRequestParam("isFull", 1);
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_TOP);
        // Chaining here also adds the party and weapons ids, so the top batch carries the deck and
        // weapon data that updateOnline_GUILD_WAR_PARTY applies.
        setRequestOnline_GUILD_WAR_PARTY(request, param);
        APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.GuildWar);
        // Raised here and cleared at the end of updateOnline_GUILD_WAR_TOP.
        GuildWarManager.IsHoldTcp = true;
    }
	public static void
		updateOnline_GUILD_WAR_TOP(APIRequestResult result)
	{
		// Asset bundle info is applied first, whatever the top section holds.
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);

		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_TOP);
		if (response != null && !response.IsEmpty)
			GuildWarManager.SetupTopInfo(response);

        // Runs even when the top section is null or empty, because the party updater does its own
        // emptiness check; this means the flag reset below is reached in both cases.
        updateOnline_GUILD_WAR_PARTY(result);
        GuildWarManager.IsHoldTcp = false;
    }

    /// <summary> ギルドウォー戦力情報表示用 </summary>
    public static void
        setRequestOnline_GUILD_WAR_STAGE_INFO(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("isFull", 1);
        // The stage id comes from the parameter dictionary and falls back to 0 when the key is
        // absent.
        request.AddRequestParam("guildWarStageId", UIUtil.GetData(param.m_parameterDictionary, "guildWarStageId", 0));
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_STAGE_INFO);
        GuildWarManager.IsHoldTcp = true;
    }
    public static void
        updateOnline_GUILD_WAR_STAGE_INFO(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_STAGE_INFO);
        if (response == null || response.IsEmpty)
            return;

        GuildWarManager.SetupStageInfo(response);
        // IsHoldTcp is reset only after a non-empty stage response has been applied; the early
        // return above leaves it as the request set it.
        GuildWarManager.IsHoldTcp = false;
    }

    /// <summary> ギルドウォーデッキ編成確認画面用 </summary>
	public static void
		setRequestOnline_GUILD_WAR_PARTY(APIRequest request, APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_PARTY);
		// Party requests always bring the weapons id along, which matches
		// updateOnline_GUILD_WAR_PARTY applying the weapon section right after the deck.
		setRequestOnline_GUILD_WAR_WEAPONS(request, param);
	}
	public static void
		updateOnline_GUILD_WAR_PARTY(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_PARTY);
		if (response == null || response.IsEmpty)
			return;

		// The party section is parsed with the user party response type before it is handed to the
		// guild war deck.
		GuildWarManager.Deck.UpdateFromApi(new response_GET_USER_PARTY(response));

        // 武器情報追加
        updateOnline_GUILD_WAR_WEAPONS(result);
    }

    /// <summary> ギルドウォー武器情報 </summary>
    public static void
        setRequestOnline_GUILD_WAR_WEAPONS(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("refreshFlg", 1);	// ギルドウォー開催中は強制で最新データを取得する
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_WEAPONS);
    }
    public static void
        updateOnline_GUILD_WAR_WEAPONS(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_WEAPONS);
        if (response == null || response.IsEmpty)
            return;

        // WEAPONS情報はGUILD_WAR_TOP以外ではマスタにキャッシュされないので
        // GuildWarManager内のデッキ情報に適用

        var weaponRelations = new List<EventDeckHolder.WeaponRelation>();
        if (response != null)
        {
            var obj = response.GetJSONObject("guildWarWeaponList");
            if (obj != null)
            {
                // The two arrays are parallel: entry i pairs weapon wIds[i] with monster mIds[i],
                // so wIds [5, 8] and mIds [101, 102] give relations (5, 101) and (8, 102). If
                // either array is missing or the lengths differ, no pair is built.
                int[] wIds = obj.GetIntArray("userWeaponIds");
                int[] mIds = obj.GetIntArray("userMonsterIds");
                if (wIds != null && mIds != null && wIds.Length == mIds.Length)
                {
                    for (int i = 0; i < wIds.Length; i++)
                    {
                        weaponRelations.Add(new EventDeckHolder.WeaponRelation(wIds[i], mIds[i]));
                    }
                }
            }
        }

        // Called even when the list is empty, for example when guildWarWeaponList is absent, so in
        // that case the deck receives an empty weapon list.
        GuildWarManager.Deck.UpdateWeaponFromApi(weaponRelations);
    }

    /// <summary> ギルドウォーデッキ編成設定 </summary>
    public static void
        setRequestOnline_GUILD_WAR_SET_PARTY(APIRequest request, APIAccessParameter param)
    {
        // deckData is built from the deck's current monster edit, and selectDeckNum tells the
        // server which deck is active.
        request.AddRequestParam("deckData", GuildWarManager.Deck.CreateApiRequestParam_MonsterDeck());
        request.AddRequestParam("selectDeckNum", GuildWarManager.Deck.SelectedDeckNo);
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_SET_PARTY);

        // 神器編成変更された場合は、対象データを送る
        if(GuildWarManager.Deck.IsDirtyArtifactData == true)
        {
            // The batch carries the artifact deck and the SET_ARTIFACTS id only when the artifact
            // edit is marked dirty.
            request.AddRequestParam("artifactDeckData", GuildWarManager.Deck.CreateApiRequestParam_ArtifactDeck());
            request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_SET_ARTIFACTS);
        }
    }
    public static void
		updateOnline_GUILD_WAR_SET_PARTY(APIRequestResult result)
	{
		// Webへの送信が成功した場合のみ、編集中神器デッキデータを最新の状態で再同期する
		Singleton<ArtifactManager>.Instance.SyncEditableUserArtifactDeckData();
	}

    /// <summary> ギルドウォーステージ戦力情報（防衛機能） </summary>
	public static void
		setRequestOnline_GUILD_WAR_SET_DEFENSE_DECK(APIRequest request, APIAccessParameter param)
	{
        // deckNum falls back to 0 when missing, like the stage id.
        request.AddRequestParam("guildWarStageId", UIUtil.GetData(param.m_parameterDictionary, "guildWarStageId", 0));
        request.AddRequestParam("deckNum", UIUtil.GetData(param.m_parameterDictionary, "deckNum", 0));
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_SET_DEFENSE_DECK);
        // Chaining the stage info request makes the same batch return fresh stage data for
        // updateOnline_GUILD_WAR_SET_DEFENSE_DECK, and it also raises IsHoldTcp.
        setRequestOnline_GUILD_WAR_STAGE_INFO(request, param);
    }

    public static void
        updateOnline_GUILD_WAR_SET_DEFENSE_DECK(APIRequestResult result)
    {
        // Reads the stage info section rather than a defense deck section, then delegates to the
        // stage info updater, which also clears IsHoldTcp.
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_STAGE_INFO);
        if (response == null || response.IsEmpty)
            return;

        int resultType = response.GetInt("resultType", 0);

        updateOnline_GUILD_WAR_STAGE_INFO(result);
    }

    /// <summary> ギルドウォー戦闘開始 </summary>

    public static void
        setRequestOnline_GUILD_WAR_BATTLE_START(APIRequest request, APIAccessParameter param)
    {
        request.AddRequestParam("guildWarStageId", UIUtil.GetData(param.m_parameterDictionary, "guildWarStageId", 0));
        request.AddRequestParam("deckNum", UIUtil.GetData(param.m_parameterDictionary, "deckNum", 0));
        // deckMonsterIds is sent only when the list exists and holds at least one id; otherwise
        // the parameter is left out.
        List<int> costList = UIUtil.GetData(param.m_parameterDictionary, "deckMonsterIds", (List<int>)null);
        if (costList != null && costList.Count > 0)
            request.AddRequestParam("deckMonsterIds", costList.ToArray());

        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_BATTLE_START);

        // ついでに情報更新
        APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.INFO);
    }

    public static void
    updateOnline_GUILD_WAR_BATTLE_START(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_BATTLE_START);
        if (response == null || response.IsEmpty)
            return;

        // The start response is parsed as a player-versus-player start of guild war type and
        // converted into the dungeon start data held in worldQuestData.
        response_PVP_GAME_START data = new response_PVP_GAME_START(response, response_PVP_GAME_START.BATTLE_TYPE.GUILD_WAR);
        WorldQuestData worldData = masterDataManager.Instance.worldQuestData;
        worldData.dungeonStartData = data.CreateDungeonStartData(response_PVP_GAME_START.BATTLE_TYPE.GUILD_WAR);

        // 元の結果から取得した辞書をマージしてそのまま反映
        UserTemporary temporaryData = masterDataManager.Instance.userTemporary;
        Dictionary<string, AssetBundleVersionInfo> dictTempData = data.CreateAssetBundleVersionInfoDict();

        // When asset bundle info is already held, only keys not yet present are added, so held
        // values win: held {A: v1} and new {A: v2, B: v3} give {A: v1, B: v3}. Otherwise the new
        // dictionary replaces the field.
        if (temporaryData.m_oDictAssetBundleInfo != null && temporaryData.m_oDictAssetBundleInfo.Count > 0)
        {
            // 途中取得済みのアセバン情報があるのはおかしいので（無いのが正解）
            // この処理は、取得済みが優先とする仕様でマージする代表例として記載しておく。
            foreach (string tyketsu in dictTempData.Keys)
            {
                if (!temporaryData.m_oDictAssetBundleInfo.ContainsKey(tyketsu))
                {
                    temporaryData.m_oDictAssetBundleInfo.Add(tyketsu, dictTempData[tyketsu]);
                }
            }
        }
        else
        {
            temporaryData.m_oDictAssetBundleInfo = dictTempData;
        }
    }

    /// <summary> ギルドウォー戦闘結果 </summary>
    public static void
        setRequestOnline_GUILD_WAR_BATTLE_RESULT(APIRequest request, APIAccessParameter param)
    {
        // All battle figures are copied from the parameter object, and reasonType is sent as its
        // int value.
        request.AddRequestParam("result", param.m_nPvpBattleResult);
        request.AddRequestParam("reasonType", (int)param.m_nPvpReasonType);
        request.AddRequestParam("winUserIdList", param.m_nPvpBattleWinUserIdList);
        request.AddRequestParam("clearTurn", param.m_nPvpBattleClearTurn);
        request.AddRequestParam("maxDamage", param.m_nPvpBattleMaxDamage);
        request.AddRequestParam("totalDamage", param.m_nPvpBattleTotalDamage);
        request.AddRequestParam("skillCount", param.m_nPvpBattleSkillCount);
        request.AddRequestParam("lastHpList", param.m_nPvpBattleLastHpList);
        request.AddRequestParam("lastAtkList", param.m_nPvpBattleLastAtkList);

        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_BATTLE_RESULT);
    }
    public static void
        updateOnline_GUILD_WAR_BATTLE_RESULT(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_BATTLE_RESULT);
        if (response == null || response.IsEmpty)
            return;

        WorldQuestData worldData = masterDataManager.Instance.worldQuestData;
        // The result goes into dungeonResultData, and soloTowerScoreData is replaced with a fresh
        // object so no earlier tower score stays with this result.
        worldData.dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON(response);
        masterDataManager.Instance.worldQuestData.soloTowerScoreData = new SoloTowerScoreData();

        // The whole result response is passed on for the asset bundle download.
        APIAgent.Instance.DownloadAssetBundleList(response);
    }

    /// <summary>ギルドウォー日次ランキング</summary>
    public static void
        setRequestOnline_GUILD_WAR_DAILY_RANKING(APIRequest request, APIAccessParameter param)
    {
        int termId = 0;
        // termId 0 is sent for the first page, or when fewer than two terms are known. Otherwise
        // each page back goes one term earlier: with MaxRankingTerm 5, Offset 2 gives termId 4 and
        // Offset 3 gives termId 3.
        if (param.m_RankingRequestData.Offset > 1 && GuildWarManager.MaxRankingTerm > 1)
        {
            termId = GuildWarManager.MaxRankingTerm - (param.m_RankingRequestData.Offset - 1);
        }

        request.AddRequestParam("termId", termId);
        request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_DAILY_RANKING);
    }

    public static void
        updateOnline_GUILD_WAR_DAILY_RANKING(APIRequestResult result)
    {
        JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.GUILD_WAR_DAILY_RANKING);
        if (response == null || response.IsEmpty)
            return;

        GuildRankingInfo guildRankingInfo = new GuildRankingInfo(response);
        RankingManager.Instance.AddGuildRankingInfo(guildRankingInfo);
        // The same info object is added to RankingManager and also set as masterDataManager's
        // current rankingInfo.
        masterDataManager.Instance.rankingInfo = guildRankingInfo;

        // ランキング期間を記録しておく
        if (guildRankingInfo != null)
        {
            // totalRecord becomes the term count that the next
            // setRequestOnline_GUILD_WAR_DAILY_RANKING uses to work out termId.
            GuildWarManager.SetMaxRankingTerm(guildRankingInfo.totalRecord);
        }
    }
}
