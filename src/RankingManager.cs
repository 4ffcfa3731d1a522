/*
 * Holds the state behind the ranking screens: the request conditions and paging of the ranking
 * list popup, a per-stage cache filled by fetching several ranking types one after another, and
 * lookup tables for guild event and championship rankings. List paging reads the latest reply from
 * masterDataManager.Instance.rankingInfo and sends a new request to the open popup. Stage fetching
 * shares RequestData with the list, because each of its steps calls SetupRequestData. Stage fetch
 * state and party update state live in fields, so a new call replaces the callbacks of the
 * previous one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ランキングの管理：ランキング一覧（PopupRankingList）の条件とページ送り、ステージごとのランキングのキャッシュ、
// ギルドイベント・チャンピオンシップのランキング情報。
public class RankingManager : MonoBehaviour
{
	// 表示の範囲（サーバーの viewType。1 と 2 はチャンピオンシップの表と同じ番号）
	public enum ViewType
	{
		SELFRANK = 1,			// 自分の周り
		TOPRANK = 2,			// 上位
		GUILD_WAR_DAILY = 6,	// ギルド戦の日別
		/// <summary>
		/// These follow 6, so EVENT_WEEK_TOP is 7 and TOPRANK_PLUS_SELF is 8.
		/// </summary>
		EVENT_WEEK_TOP,			// イベントの週の上位
		TOPRANK_PLUS_SELF,		// 上位と自分
	}

	// ランキングの種類（サーバーの rankingType。1 は個人、5 はギルドイベント）
	public enum RankingType
	{
		DEFAULT = 1,		// 個人
		GUILD = 2,			// ギルド内
		CLOSE_RANK = 3,		// 近い順位
		GUILD_EVENT = 5,	// ギルドイベント
	}

	// ランキングの区分
	public enum CATEGORY
	{
		ALL,
	}

	// チャンピオンシップの全体ランキングの期間（名前をそのまま option で送ります）
	public enum CHAMPIONSHIP_OVERALL_RANKING_TYPE
	{
		ALL,
		Monthly,
	}

	// チャンピオンシップの月別ランキングの見出しの対象月
	public class RankingHeadingTargetData
	{
		public string month = string.Empty;
		public string nextTargetDateId = string.Empty;
		public string preTargetDateId = string.Empty;
	}

	// チャンピオンシップのシード対象者のブロック
	public class SeedUserRankingBlockData
	{
		public int seedGroupId;
		public int seedGroupCnt;
		public int totalPageCnt;
		public string forceMsg = string.Empty;
	}

	/// <summary>
	/// The championship group id is appended to this key, and the result is stored in PlayerPrefs;
	/// group "12" gives ChampionshipLastRank_12.
	/// </summary>
	const string LAST_RANK_KEY = "ChampionshipLastRank_";		// 前回の順位を覚えるキー

	static RankingManager instance;
	public static RankingManager Instance
	{
		get
		{
			// When no manager exists, one is created on a new object that survives scene loads.
			// AddComponent runs Awake at once, which also registers the new component.
			if (instance == null)
			{
				GameObject go = new GameObject("SINGLETON::RankingManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<RankingManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		// A manager placed in a scene becomes the instance only if none exists yet; a later one
		// stays unregistered.
		if (instance == null) instance = this;
	}

	// ランキング一覧の条件
	public RankingRequestData RequestData { get; private set; } = new RankingRequestData();

	// ギルドイベントの自分の順位
	public RankingData PersonalEventRankingData { get; private set; }

	public List<ChampionshipRankingHeadingListData> championshipRankingHeadingDataList = new List<ChampionshipRankingHeadingListData>();
	public RankingHeadingTargetData championshipRankingHeadingTargetData = new RankingHeadingTargetData();
	public List<ChampionshipSeedUserRankingData> championshipSeedUserRankingDataList = new List<ChampionshipSeedUserRankingData>();
	public SeedUserRankingBlockData championshipSeedUserRankingBlockData = new SeedUserRankingBlockData();

	// チャンピオンシップのブロックのランキング（viewType 1～5 の表。キーはグループID）
	public Dictionary<string, ChampionshipRankingInfo> championshipRankindData_SelfRank = new Dictionary<string, ChampionshipRankingInfo>();
	public Dictionary<string, ChampionshipRankingInfo> championshipRankindData_Top = new Dictionary<string, ChampionshipRankingInfo>();
	public Dictionary<string, ChampionshipRankingInfo> championshipRankindData_Border = new Dictionary<string, ChampionshipRankingInfo>();
	public Dictionary<string, ChampionshipRankingInfo> championshipRankindData_BreakBorder = new Dictionary<string, ChampionshipRankingInfo>();
	public Dictionary<string, ChampionshipRankingInfo> championshipRankindData_CutOffBorder = new Dictionary<string, ChampionshipRankingInfo>();

	// チャンピオンシップの全体ランキング（キーは viewType）
	public Dictionary<int, RankingInfo> championshipOverallRankindData_All = new Dictionary<int, RankingInfo>();
	public Dictionary<int, RankingInfo> championshipOverallRankindData_Monthly = new Dictionary<int, RankingInfo>();

	// ギルドイベントのランキング（option と viewType ごと）
	readonly Dictionary<int, Dictionary<RankingManager.ViewType, GuildRankingInfo>> m_guildRankingInfo = new Dictionary<int, Dictionary<ViewType, GuildRankingInfo>>();

	// ステージごとのランキング
	readonly Dictionary<int, RankingDataCache> m_stageCache = new Dictionary<int, RankingDataCache>();

	// 取得中のステージランキング
	int m_stageId;
	/// <summary>
	/// Holds the ranking types still to fetch for m_stageId. m_stageType is the type whose request
	/// is in flight, and CacheRankingResultsForStage stores the reply under it.
	/// </summary>
	readonly Queue<RankingType> m_stageTypes = new Queue<RankingType>();
	RankingType m_stageType;
	ViewType m_stageView;
	Action m_stageSuccess;
	Action m_stageFail;

	// パーティの読み込み
	Action m_partySuccess;
	Action m_partyFail;
	/// <summary>
	/// Kept only to check whether the caller was destroyed before the reply came. Unity's null
	/// check is true for a destroyed Component, and that suppresses the callback.
	/// </summary>
	Component m_partyCaller;
	int m_partyIndex;

	//------------------------------------------------------------------
	// ランキング一覧
	//------------------------------------------------------------------

	// ランキング一覧の条件を決めます
	public void SetupRequestData(int eventId, int eventType, int[] rankingTypes = null, int viewType = (int)ViewType.SELFRANK,
		int limit = 10, int offset = 1, int upper = 5, int lower = 5, object option = null)
	{
		// Replaces the whole object rather than editing it, so anything still holding the old
		// RequestData keeps the old values. Without rankingTypes, the request asks for DEFAULT (1)
		// only.
		RequestData = new RankingRequestData();
		RequestData.EventId = eventId;
		RequestData.EventType = eventType;
		RequestData.RankingType = rankingTypes ?? new int[] { (int)RankingType.DEFAULT };
		RequestData.ViewType = viewType;
		RequestData.Limit = limit;
		RequestData.Offset = offset;
		RequestData.Upper = upper;
		RequestData.Lower = lower;
		RequestData.Option = option;
	}

	public void ResetRequestData()
	{
		RequestData = new RankingRequestData();
	}

	// 表示の範囲だけを変えます
	public void SetupViewType(int viewType)
	{
		RequestData.ViewType = viewType;
	}

	// ランキング一覧を開きます
	public static void OpenRankingList(EventData.EVENT_TYPE eventType, string title, bool isEvent, Action<Dictionary<string, object>> callback = null,
		bool showMissionListButton = true, bool isTimeAttackRanking = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Title", title);
		data.Add("EventType", eventType);
		data.Add("IsEvent", isEvent);
		data.Add("ShowMissionListButton", showMissionListButton);
		data.Add("IsTimeAttackRanking", isTimeAttackRanking);
		UIManager.ShowModal("PopupRankingList", data, callback);
	}

	// ページ送りできるランキングか
	public bool Pagable
	{
		get
		{
			RankingInfo info = masterDataManager.Instance.rankingInfo;
			// Paging is offered only when there are more records than one page holds: 25 records
			// with Limit 10 gives true, and Limit 0 always gives false.
			return info != null && RequestData.Limit > 0 && info.totalRecord > RequestData.Limit;
		}
	}

	public bool HasNextPage
	{
		get
		{
			RankingInfo info = masterDataManager.Instance.rankingInfo;
			return info != null && info.HasNextPageData(RequestData.Limit);
		}
	}

	public bool HasPreviousPage
	{
		get
		{
			RankingInfo info = masterDataManager.Instance.rankingInfo;
			return info != null && info.HasPreviousPageData(RequestData.Limit);
		}
	}

	public void NextPage()
	{
		RankingInfo info = masterDataManager.Instance.rankingInfo;
		// Starts from the offset of the reply being shown, falling back to the requested offset;
		// offset 11 with Limit 10 asks for 21.
		RequestPage((info != null ? info.GetOffset(RequestData.Limit) : RequestData.Offset) + RequestData.Limit);
	}

	public void PreviousPage()
	{
		RankingInfo info = masterDataManager.Instance.rankingInfo;
		// Clamped so offsets stay 1-based: offset 5 with Limit 10 gives 1 instead of -5.
		RequestPage(Mathf.Max(1, (info != null ? info.GetOffset(RequestData.Limit) : RequestData.Offset) - RequestData.Limit));
	}

	// 開いているランキング一覧に、offset からのページを取り直させます
	void RequestPage(int offset)
	{
		RequestData.Offset = offset;
		// Pages always count from the top, so paging turns a view centred on the player into the
		// top view.
		RequestData.ViewType = (int)ViewType.TOPRANK;
		UIBase popup = UIManager.GetWindowLike("PopupRankingList");
		// Without the popup, the offset and view are still changed, but nothing is requested.
		if (popup == null) return;
		APIAccessParameter param = new APIAccessParameter();
		param.m_RankingRequestData = RequestData;
		// The reply goes to the popup's GetRankingSuccess or GetRankingFail, which are called by
		// name.
		APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_LIST, popup, "GetRankingSuccess", "GetRankingFail", param);
	}

	// ランキングの種類の題名
	public static string GetRankingTitle(RankingType type)
	{
		switch (type)
		{
		case RankingType.GUILD:
			return UIManager.LocalizeKey("RANKING_TITLE_GUILD", "ギルド内ランキング");
		case RankingType.CLOSE_RANK:
			return UIManager.LocalizeKey("RANKING_TITLE_CLOSE_RANK", "近い順位のランキング");
		case RankingType.GUILD_EVENT:
			return UIManager.LocalizeKey("RANKING_TITLE_GUILD_EVENT", "ギルドランキング");
		}
		// DEFAULT and any value not listed above fall through to the general title.
		return UIManager.LocalizeKey("RANKING_TITLE_DEFAULT", "ランキング");
	}

	//------------------------------------------------------------------
	// ステージのランキング
	//------------------------------------------------------------------

	public RankingDataCache GetRankingCache(int stageId)
	{
		RankingDataCache cache;
		// Creates and stores an empty cache on first use, so this never returns null.
		if (!m_stageCache.TryGetValue(stageId, out cache))
		{
			cache = new RankingDataCache();
			m_stageCache[stageId] = cache;
		}
		return cache;
	}

	// ステージのランキングを種類ごとに順に取り、キャッシュします
	public void RequestStageRanking(int stageId, ViewType viewType, RankingType[] types, Action success, Action fail)
	{
		// Overwrites any fetch still running; its queue and callbacks are dropped.
		m_stageId = stageId;
		m_stageView = viewType;
		m_stageTypes.Clear();
		foreach (RankingType type in types) m_stageTypes.Enqueue(type);
		m_stageSuccess = success;
		m_stageFail = fail;
		RequestNextStageRanking();
	}

	void RequestNextStageRanking()
	{
		// An empty queue means the fetch is over, so m_stageId goes back to 0 and
		// CacheRankingResultsForStage stops storing replies. The callback is copied and the fields
		// are cleared before it runs, so it can start another fetch without that fetch's callbacks
		// being wiped. An empty types array ends here at once and calls success.
		if (m_stageTypes.Count == 0)
		{
			m_stageId = 0;
			Action cb = m_stageSuccess;
			m_stageSuccess = null;
			m_stageFail = null;
			if (cb != null) cb();
			return;
		}
		m_stageType = m_stageTypes.Dequeue();
		// The stage id is sent as the event id, with ORDEAL_EVENT as the event type. This also
		// replaces the list's RequestData.
		SetupRequestData(m_stageId, (int)EventData.EVENT_TYPE.ORDEAL_EVENT, new int[] { (int)m_stageType }, (int)m_stageView);
		APIAccessParameter param = new APIAccessParameter();
		param.m_RankingRequestData = RequestData;
		// Replies arrive at StageRankingSuccess or StageRankingFail by name; each success moves on
		// to the next type.
		APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_LIST, this, "StageRankingSuccess", "StageRankingFail", param, false);
	}

	void StageRankingSuccess()
	{
		RequestNextStageRanking();
	}

	void StageRankingFail()
	{
		// The remaining types are skipped and fail is called; types already fetched stay in the
		// cache.
		m_stageId = 0;
		m_stageTypes.Clear();
		Action cb = m_stageFail;
		m_stageSuccess = null;
		m_stageFail = null;
		if (cb != null) cb();
	}

	// ランキングの返事を、取得中のステージのキャッシュに入れます（APIAccessForRanking が返事ごとに呼びます）
	public static void CacheRankingResultsForStage()
	{
		RankingManager manager = Instance;
		RankingInfo info = masterDataManager.Instance.rankingInfo;
		// Only a reply that arrives while a stage fetch is running is cached; list replies, which
		// come while m_stageId is 0, are ignored.
		if (manager.m_stageId <= 0 || info == null) return;
		manager.GetRankingCache(manager.m_stageId).SetRankingInfo(manager.m_stageType, info);
	}

	// ステージでの自分のランキング（前に使ったパーティを含みます）
	public RankingData getSelfRankingData(int stageId, bool isCheckLimit)
	{
		RankingDataCache cache;
		// Unlike GetRankingCache, this does not create a cache, and it reads only the DEFAULT
		// ranking.
		if (!m_stageCache.TryGetValue(stageId, out cache)) return null;
		List<RankingData> list = cache.GetRankingData(RankingType.DEFAULT, isCheckLimit);
		if (list == null) return null;
		return list.Find(x => x != null && x.self);
	}

	// ステージで前に使ったパーティを読み込めるか
	public bool CanLoadParty(int stageId)
	{
		// Ignores the age limit, so a party can still be loaded from a reply older than CACHE_SEC.
		RankingData self = getSelfRankingData(stageId, false);
		return self != null && self.HasDeck();
	}

	// ランキングに載っている自分のパーティを、今のパーティにします
	public void RequestRankingPartyUpdate(RankingData data, Action success, Action fail, Component caller)
	{
		if (data == null || !data.HasDeck())
		{
			if (fail != null) fail();
			return;
		}
		MonsterManager mm = Singleton<MonsterManager>.Instance;
		UserMonster um = masterDataManager.Instance.userMonster;
		int partyCount = mm.monsterPartyList.Count;
		// Keeps the index inside the party list: LastUsedParty 7 with 5 parties gives 4, and with
		// no parties it gives 0.
		m_partyIndex = Mathf.Clamp(DataAgent.Instance.LastUsedParty, 0, Mathf.Max(0, partyCount - 1));

		// Every party is sent. Party numbers are 1-based, so index 0 is party 1.
		int[] partyNos = new int[partyCount];
		int[][] partys = new int[partyCount][];
		for (int p = 0; p < partyCount; p++)
		{
			partyNos[p] = p + 1;
			partys[p] = new int[MonsterManager.MonsterPartyMemberMax];
			for (int i = 0; i < MonsterManager.MonsterPartyMemberMax; i++)
			{
				if (p == m_partyIndex)
				{
					// Empty slots, and slots past the end of the deck, become 0.
					int monsterId = i < data.deckMonsterIds.Length ? data.deckMonsterIds[i] : 0;
					monsterMasterData mmd = monsterId > 0 ? masterDataManager.Instance.getMonsterMasterData(monsterId) : null;
					// The ranking stores master monster ids, so the slot gets the user's own
					// monster of the same category, or 0 when the user has none.
					userMonsterData owned = mmd != null ? um.getMonsterByCategory(mmd.MonsterCategoryId) : null;
					partys[p][i] = owned != null ? owned.UserMonsterId : 0;
				}
				else
				{
					UIMonsterParty party = mm.monsterPartyList[p];
					// Other parties are sent again as they are, with empty slots as 0.
					partys[p][i] = party.monsterData != null && party.monsterData[i] != null ? party.monsterData[i].data.UserMonsterId : 0;
				}
			}
		}

		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add("m_naMonsterPartyNos", partyNos);
		param.m_parameterDictionary.Add("m_naaMonsterIdsForPartys", partys);
		param.m_parameterDictionary.Add("m_nMonsterPartyDefaultNo", m_partyIndex + 1);
		m_partySuccess = success;
		m_partyFail = fail;
		m_partyCaller = caller;
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_PARTY_ALL, this, "PartyUpdateSuccess", "PartyUpdateFail", param, false);
	}

	void PartyUpdateSuccess()
	{
		// The party index is saved only after the server has accepted the parties.
		DataAgent.Instance.LastUsedParty = m_partyIndex;
		Action cb = m_partySuccess;
		bool alive = m_partyCaller != null;
		m_partySuccess = null;
		m_partyFail = null;
		m_partyCaller = null;
		// The callback is skipped when the caller was destroyed while waiting; the fields are
		// cleared first in either case.
		if (alive && cb != null) cb();
	}

	void PartyUpdateFail()
	{
		Action cb = m_partyFail;
		bool alive = m_partyCaller != null;
		m_partySuccess = null;
		m_partyFail = null;
		m_partyCaller = null;
		if (alive && cb != null) cb();
	}

	//------------------------------------------------------------------
	// ギルドイベント
	//------------------------------------------------------------------

	public void AddGuildRankingInfo(GuildRankingInfo info)
	{
		if (info == null) return;
		Dictionary<ViewType, GuildRankingInfo> byView;
		// Grouped by option, then by view type; a later info for the same pair replaces the
		// earlier one.
		if (!m_guildRankingInfo.TryGetValue(info.option, out byView))
		{
			byView = new Dictionary<ViewType, GuildRankingInfo>();
			m_guildRankingInfo[info.option] = byView;
		}
		byView[info.viewType] = info;
	}

	public GuildRankingInfo GetGuildRankinginfo(int option, ViewType viewType)
	{
		Dictionary<ViewType, GuildRankingInfo> byView;
		GuildRankingInfo info;
		if (m_guildRankingInfo.TryGetValue(option, out byView) && byView.TryGetValue(viewType, out info)) return info;
		return null;
	}

	public void UpdatePersonalEventData(RankingData data)
	{
		PersonalEventRankingData = data;
	}

	//------------------------------------------------------------------
	// チャンピオンシップ
	//------------------------------------------------------------------

	// groupId のブロックの viewType（1:自分の周り 2:上位 3:ボーダー 4:昇格ボーダー 5:降格ボーダー）の表
	public ChampionshipRankingInfo GetChampionShipRankinginfo(string groupId, int viewType)
	{
		Dictionary<string, ChampionshipRankingInfo> table;
		switch (viewType)
		{
		case 1: table = championshipRankindData_SelfRank; break;
		case 2: table = championshipRankindData_Top; break;
		case 3: table = championshipRankindData_Border; break;
		case 4: table = championshipRankindData_BreakBorder; break;
		case 5: table = championshipRankindData_CutOffBorder; break;
		default: return null;
		}
		ChampionshipRankingInfo info;
		// Returns null for a null groupId, an unknown group, or a viewType outside 1 to 5.
		return groupId != null && table.TryGetValue(groupId, out info) ? info : null;
	}

	// 全体ランキング（viewTab は CHAMPIONSHIP_OVERALL_RANKING_TYPE の番号）
	public RankingInfo GetChampionShipOverallRankinginfo(int viewTab, int viewType)
	{
		// Only ALL (0) selects the all-time table; every other tab number reads the monthly one.
		Dictionary<int, RankingInfo> table = viewTab == (int)CHAMPIONSHIP_OVERALL_RANKING_TYPE.ALL ? championshipOverallRankindData_All : championshipOverallRankindData_Monthly;
		RankingInfo info;
		return table.TryGetValue(viewType, out info) ? info : null;
	}

	// 前に見たブロックでの順位（無ければ 0）
	public int GetSelfLastRank(string groupId)
	{
		return PlayerPrefs.GetInt(LAST_RANK_KEY + groupId, 0);
	}

	public void SetSelfLastRank(int rank, string groupId)
	{
		PlayerPrefs.SetInt(LAST_RANK_KEY + groupId, rank);
		// Written to disk at once, rather than when the game quits.
		PlayerPrefs.Save();
	}
}
