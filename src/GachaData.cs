/*
 * Holds the client's gacha state: the running gachas keyed by gacha id, the top-monster lists, the
 * latest draw results and many display settings. The lookup methods scan gachaLists and return the
 * first key whose entry matches a theme, a category, a free-play rule or the force-gacha setting.
 * Other methods decode a packed decimal DisplayType into the widget background, size and balloon
 * values. SortGachaTopMonster rebuilds gcachaTopMonsterList from gcachaTopMonsterListOrigin, and
 * the top-monster readers then use it. A local history of up to GACHA_LOCAL_HISTORY_MAX gacha ids
 * lives in a ring of preference slots, mirrored by a memory cache that GetRunGachaLocalHistory
 * loads on first use and SaveRunGachaLocalHistory updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ガチャ関連のデータを保持するクラス
/// </summary>
public class GachaData
{
	/// <summary>開催中のガチャリスト<br />key:gachaId</summary>
	public Dictionary<int,GachaList> gachaLists;

	/// <summary>ガチャイベントで使用するバナーの情報<br />key:gachaId</summary>
	public Dictionary<int,GachaEventData> gachaEventData;

	/// <summary>開催中の交換所リスト<br />key:ExchangeTypeId</summary>
	public GachaExchangeData m_exchangeData = new GachaExchangeData();

	/// <summary>ガチャヘッダーデータ<br />key:gachaHeaderId</summary>
	public Dictionary<int, GachaHeader> gachaHeader;

	/// <summary>Loading時のTipsに使用するガチャのID一覧</summary>
	public int[] loadingGachaThemeList;

	/// <summary>使用するガチャのID</summary>
	public int gachaPlayThemeId;

	/// <summary>ロードしたガチャ排出モンスター基本情報取得時間</summary>
	public float gachaDataGetTime { get; private set; }

	/// <summary>ガチャのキャンペーン情報をまとめたリストを取得する</summary>
	public GachaHistoryListItem[] gachaHistoryListItemsForRare;

	/// <summary>ガチャの排出モンスター基本情報</summary>
	public Dictionary<int, List<GachaMonster>> gachaMonsterList;

	public bool isDataReload;

	/// <summary>
	/// Starts the collections and result arrays empty rather than null, so readers can iterate at
	/// once. gachaHeader, loadingGachaThemeList and the gold and silver theme lists stay null.
	/// m_gachaHistoryCache also stays null, so the first history lookup loads it from preferences.
	/// </summary>
	public GachaData()
	{
		gachaLists = new Dictionary<int, GachaList>();
		gachaEventData = new Dictionary<int, GachaEventData>();
		gachaHistoryListItemsForRare = new GachaHistoryListItem[0];
		gachaPlayThemeId = 0;
		gachaMonsterList = new Dictionary<int, List<GachaMonster>>();
		gachaResults = new GachaResultData[0];
		gachaLimitBreak = new GachaLimiteBreakData[0];
		gachaMana = new GachaMonster[0];
		gachaSouls = new GachaLimiteBreakData[0];
		m_effect = 0;
		ExchangeData = new ExchangeData();
	}

	//
	// 注意！
	// WebViewUtilクラスと同じ値に調整すること!
	//

	/// <summary>ガチャ3,000(1回限定)</summary>
	public static int GACHA_THEMA_ID_3000MANA = 1;
	/// <summary>チュートリアルガチャ</summary>
	public static int GACHA_THEMA_ID_TUTORIAL = 3;
	/// <summary>フリーガチャ</summary>
	public static int GACHA_THEMA_ID_FREE = 17;

	/// <summary>ガチャウィジェットの条件指定用 基数</summary>
	public static int GACHA_WIDGET_DISPLAY_FILTER_RADIX = 10;

	/// <summary>
	/// This is the slot count of the local history ring, and the write index wraps back to 0 when
	/// it reaches it. The widget filter constants below work out to divisors of 1, 10 and 100 and
	/// moduli of 10, 100 and 1000. So DisplayType carries the background in its ones digit, the
	/// size in its tens digit and the balloon icon in its hundreds digit.
	/// </summary>
	public static int GACHA_LOCAL_HISTORY_MAX = 10;

	/// <summary>ガチャウィジェットの条件指定：背景色を判定するための値</summary>
	public static int GACHA_WIDGET_BG_FILTER = 1;
	/// <summary>ガチャウィジェットの条件指定用：背景色 最大値</summary>
	public static int GACHA_WIDGET_BG_FILTER_MAX = GACHA_WIDGET_BG_FILTER * GACHA_WIDGET_DISPLAY_FILTER_RADIX;
	/// <summary>ガチャウィジェットの条件指定：サイズを判定するための値</summary>
	public static int GACHA_WIDGET_SIZE_FILTER = GACHA_WIDGET_BG_FILTER_MAX;
	/// <summary>ガチャウィジェットの条件指定用：サイズ 最大値</summary>
	public static int GACHA_WIDGET_SIZE_FILTER_MAX = GACHA_WIDGET_SIZE_FILTER * GACHA_WIDGET_DISPLAY_FILTER_RADIX;
	/// <summary>ガチャウィジェットの条件指定：吹き出しアイコンを判定するための値</summary>
	public static int GACHA_WIDGET_BALLOON_ICON_FILTER = GACHA_WIDGET_SIZE_FILTER_MAX;
	/// <summary>ガチャウィジェットの条件指定用：吹き出しアイコン 最大値</summary>
	public static int GACHA_WIDGET_BALLOON_ICON_FILTER_MAX = GACHA_WIDGET_BALLOON_ICON_FILTER * GACHA_WIDGET_DISPLAY_FILTER_RADIX;

	public enum GachaCategory
	{
		None = 0,

		Rare = 1,
		/// <summary>イベントガチャ</summary>
		Event = 2,
		/// <summary>クリスタルフェスガチャ</summary>
		CrystalFestival = 3,
		/// <summary>レアフェスガチャ</summary>
		RareFestival = 4,
		/// <summary>コラボガチャ</summary>
		Collaboration = 5,
		/// <summary>ノーマルガチャ</summary>
		Nomal = 6,
		/// <summary>トーナメント</summary>
		Ordeal = 7,
		/// <summary>厳選レアガチャ</summary>
		PickupNomal = 8,
		/// <summary>交換ガチャ</summary>
		Ticket = 9,
		/// <summary>アニバーサリーガチャ</summary>
		Anniversary = 10,
		/// <summary>無料アニバーサリーガチャ</summary>
		AnniversaryFree = 11,
		/// <summary>ROZガチャ&タイマーガチャ</summary>
		NormalFree = 12,
		/// <summary>MINIガチャ</summary>
		MiniFree = 13,
		/// <summary>Newbieガチャ</summary>
		NewbieTicket = 14,
		/// <summary>限定リサイクルガチャ</summary>
		Movie = 15,
		/// <summary>ステップアップガチャ</summary>
		StepUp = 16,

		/// <summary>
		/// The members after TW_Darts count up from 101, so fmgacha is 102 and so on up to
		/// PickUpFriendly at 106. Inserting a member here shifts the numbers of every member after
		/// it.
		/// </summary>
		TW_Darts = 101,
		fmgacha,
		limited,
		present,
		fixGacha,
		PickUpFriendly,
		/// <summary>
		/// pickup is another name for value 8, so it compares equal to PickupNomal, and ToString on
		/// that value may give either name.
		/// </summary>
		pickup = PickupNomal,
	}

	/// <summary>
	/// ガチャ価格区分
	/// </summary>
	public enum GachaPrice
	{
		/// <summary>クリスタル</summary>
		Crystal = 1,

		/// <summary>rozマナ</summary>
		Mana = 2,

		/// <summary>無料</summary>
		Free = 3,

		/// <summary>ガチャ交換チケット</summary>
		Ticket = 9
	};

	/// <summary>
	/// ガチャ結果区分
	/// </summary>
	public enum ResultType
	{
		/// <summary>
		/// 新規追加
		/// </summary>
		New = 1,

		/// <summary>
		/// 魂
		/// </summary>
		Soul = 2,

		/// <summary>
		/// ROZマナ
		/// </summary>
		Mana = 3,

		/// <summary>
		/// 魂(最大)
		/// </summary>
		SoulMax = 4,

		/// <summary>
		/// ガチャ交換チケットなどのアイテム
		/// </summary>
		Item = 5
	};

	/// <summary>
	/// ガチャ結果
	/// </summary>
	public GachaResultData[] gachaResults { get; private set; }

	/// <summary>
	/// ガチャ結果リスト
	/// </summary>
	public List<GachaResult> m_gachaResultList = new List<GachaResult>();

	/// <summary>
	/// リミットブレーク結果一覧
	/// </summary>
	public GachaLimiteBreakData[] gachaLimitBreak { 
		get; 
		private set; 
	}

	/// <summary>
	/// マナ結果情報
	/// </summary>
	public GachaMonster[] gachaMana { 
		get; 
		private set; 
	}

	/// <summary>
	/// 魂結果一覧
	/// </summary>
	public GachaLimiteBreakData[] gachaSouls {
		get;
		private set;
	}

	/// <summary>
	/// ガチャボーナスリスト
	/// </summary>
	public List<GachaBonus> m_gachaBonusList = new List<GachaBonus>();

	/// <summary>
	/// ガチャ結果を登録する
	/// </summary>
	public void SetGachaResult(GachaResultData[]     _gachaResults,
	                           GachaLimiteBreakData[] _gachaLimitBreak,
	                           GachaMonster[]         _gachaMana,
	                           GachaLimiteBreakData[] _gachaSouls)
	{
		// Replaces all four result arrays with the given references. A null argument is stored as
		// null and replaces the empty array set by the constructor.
		gachaResults = _gachaResults;
		gachaLimitBreak = _gachaLimitBreak;
		gachaMana = _gachaMana;
		gachaSouls = _gachaSouls;
	}

	/// <summary>
	/// ガチャ結果読み込みを明示的に開始する
	/// </summary>
	public void SetGachaDataGetTime()
	{
		// Records Unity's Time.time, the seconds since the game started, as the moment result
		// loading began. The value stays until the next call.
		gachaDataGetTime = UnityEngine.Time.time;
	}

	/// <summary>
	/// 交換所開催情報<br />key:ExchangeTypeId
	/// </summary>
	public ExchangeData ExchangeData{ get; set; }

	/// <summary>使用するモンスターガチャの開催告知ヘッダID（ガチャ画面で使用する）</summary>
	public int ConfirmHeaderId { get; set; }

	/// <summary>TOPガチャ対象モンスター一覧（ガチャ分類-TOP):key ガチャ分類ID　値（TOPガチャ対象モンスター一覧）</summary>
	public Dictionary<int, List<GachaTopMonster>> gcachaTopMonsterList = new Dictionary<int, List<GachaTopMonster>>();

	/// <summary>ソートしていないTOPガチャ対象モンスター一覧（ガチャ分類-TOP):key ガチャ分類ID　値（TOPガチャ対象モンスター一覧）</summary>
	public Dictionary<int, List<GachaTopMonster>> gcachaTopMonsterListOrigin = new Dictionary<int, List<GachaTopMonster>>();

	/// <summary>
	/// TOPガチャモンスタ検索
	/// </summary>複数体いる場合は最初のをかえす
	/// <returns>
	/// </returns>
	/// <param name='gachaIndex'>
	/// Gacha index.
	/// </param>
	/// <param name='monsterId'>
	/// Monster identifier.
	/// </param>
	/// <param name='category'>
	/// Category.
	/// </param>
	public GachaTopMonster GetGachaTopMonster(int gachaIndex, int monsterId, AssetData.CATEGORY category)
	{
		// Looks up the sorted dictionary, so when several entries share the monster id and
		// category, the first one in display order is returned. A missing key is logged and gives
		// null; a null list or no match also gives null.
		if (!gcachaTopMonsterList.ContainsKey(gachaIndex)) {
			DebugEx.LogLime ("gcachaTopMonsterListにgachaType" + gachaIndex + "が無い");

			return null;
		}

		List<GachaTopMonster> temp = gcachaTopMonsterList[gachaIndex];
		if(temp != null){
			foreach(GachaTopMonster top in temp){
				if(monsterId == top.monsterId && category == top.assetCategory){
					return top;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// TOPガチャ対象のモンスター・装備品情報
	/// </summary>
	public Dictionary<int, List<GachaTopMonster>> GetGachaTopMonsterAll()
	{
		// Builds a new dictionary with every key of gcachaTopMonsterList, keeping only monster and
		// weapon entries in their existing order. A key whose entries are all of other categories
		// still appears, with an empty list. The entries are the same objects, not copies.
		Dictionary<int, List<GachaTopMonster>> topMonsterList = new Dictionary<int, List<GachaTopMonster>>();

		foreach( KeyValuePair<int, List<GachaTopMonster>> pair in gcachaTopMonsterList )
		{
			List<GachaTopMonster> addMonsterList = new List<GachaTopMonster>();
			foreach( GachaTopMonster topMonsterData in pair.Value )
			{
				switch( topMonsterData.assetCategory )
				{
				case AssetData.CATEGORY.MONSTER:
				case AssetData.CATEGORY.WEAPON:
					break;
				default:
					// Other categories skip the Add below; the two accepted cases break out of the
					// switch to reach it.
					continue;
				}

				addMonsterList.Add( topMonsterData );
			}
			topMonsterList.Add( pair.Key, addMonsterList );
		}

		return topMonsterList;
	}

	/// <summary>
	/// メダル不足しているモンスター・装備品情報
	/// </summary>
	public Dictionary<int, List<GachaTopMonster>> GetGachaTopMonsterNotHave()
	{
		// A monster counts as not held when the user has no monster of its MonsterCategoryId; a
		// weapon counts as not held when there is no user weapon with that master id. Monsters
		// absent from master data, and entries of any other category, are left out without
		// logging. Every key is kept, even when its list ends up empty.
		Dictionary<int, List<GachaTopMonster>> notHaveMonsterList = new Dictionary<int, List<GachaTopMonster>>();

		foreach( KeyValuePair<int, List<GachaTopMonster>> pair in gcachaTopMonsterList )
		{
			List<GachaTopMonster> addMonsterList = new List<GachaTopMonster>();
			foreach( GachaTopMonster topMonsterData in pair.Value )
			{
				switch( topMonsterData.assetCategory )
				{
				case AssetData.CATEGORY.MONSTER:
					monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( topMonsterData.monsterId );
					if( monsterData != null )
					{
						if(masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId) == null)
						{
							addMonsterList.Add( topMonsterData );
						}
					}
					break;
				case AssetData.CATEGORY.WEAPON:
					if( Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId( topMonsterData.monsterId ) == null )
					{
						addMonsterList.Add( topMonsterData );
					}
					break;
				}
			}
			notHaveMonsterList.Add( pair.Key, addMonsterList );
		}

		return notHaveMonsterList;
	}

	/// <summary>
	/// TOPガチャネクスト用の表示順でソート　メダル不足->もっているのモンスター・装備品）
	/// </summary>
	public void SortGachaTopMonster()
	{
		// Gives every entry an integer key, where a larger key means earlier, then lists the
		// entries by descending key. Unheld entries come first, taking keys from a counter that
		// starts at count times MONSTER_SORT_BASE_WEIGHT and drops by that weight per placed
		// entry; held entries continue the same countdown in a second pass. Example: A is an
		// unheld monster watched twice, B a held weapon, C an unheld weapon. The counter starts at
		// 30, A gets 30+22=52, C gets 20 and B gets 10, giving A, C, B.
		Dictionary<int, List<GachaTopMonster>> sortList = new Dictionary<int, List<GachaTopMonster>>();
		foreach( KeyValuePair<int, List<GachaTopMonster>> pair in gcachaTopMonsterListOrigin )
		{
			// Rebuilt for each gacha key. Entries never placed here, such as those of other
			// categories, drop out of the sorted result.
			Dictionary<int, GachaTopMonster> getList = new Dictionary<int, GachaTopMonster>();

			// 優先順位用の変数　値が大きい方が優先順位が高い
			int priority = pair.Value.Count * MONSTER_SORT_BASE_WEIGHT;
			// メーダ不足しているキャラを優先的に表示する
			foreach( GachaTopMonster topMonsterData in pair.Value )
			{
				switch( topMonsterData.assetCategory )
				{
				case AssetData.CATEGORY.MONSTER:

					monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( topMonsterData.monsterId );
					if( monsterData == null )
					{
						UnityEngine.Debug.LogError("monsterId:" + topMonsterData.monsterId + "がマスターに無い");
						// Monsters missing from master data are logged and left out. The second
						// pass checks them again and logs them a second time.
						continue;
					}

					if(masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId) == null)
					{
						int priorityKey = priority;
						// Unheld monsters gain MONSTER_SORT_WATCH_WEIGHT per watch on their own
						// key. One watch adds 11 while the base steps by 10, so a later unheld
						// monster with one more watch sorts ahead of an earlier one: base 20 with
						// one watch is 31, against 30 with none.
						priorityKey += Singleton<MonsterManager>.Instance.GetMonsterWatchCount(monsterData.MonsterCategoryId) * MONSTER_SORT_WATCH_WEIGHT;
						// Dictionary keys must be unique and Add throws on a duplicate, so a
						// clashing key moves up by one until it is free.
						while (getList.ContainsKey(priorityKey)){
							priorityKey++;
						}

						getList.Add( priorityKey, topMonsterData );
						// Only the base counter steps down; the watch bonus stays on this entry's
						// key alone.
						priority -= MONSTER_SORT_BASE_WEIGHT;
					}

					break;
				case AssetData.CATEGORY.WEAPON:
					if( Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId( topMonsterData.monsterId ) == null )
					{
						// Unlike the monster case, the counter itself is bumped here, so a clash
						// raises the keys of every later entry by the same amount.
						while (getList.ContainsKey(priority)){
							priority++;
						}

						getList.Add( priority, topMonsterData );
						priority -= MONSTER_SORT_BASE_WEIGHT;
					}
					break;
				}
			}

			// メーダ不足しているキャラを優先的に表示した際の表示順
			foreach( GachaTopMonster topMonsterData in pair.Value )
			{
				switch( topMonsterData.assetCategory )
				{
				case AssetData.CATEGORY.MONSTER:

					monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( topMonsterData.monsterId );
					if( monsterData == null )
					{
						UnityEngine.Debug.LogError("monsterId:" + topMonsterData.monsterId + "がマスターに無い");
						continue;
					}

					// メダル持っているかどうか
					if(masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId) != null)
					{
						// Held entries pick up the countdown where the unheld ones stopped, which
						// is below every unheld key, so they sort after all unheld entries in
						// their original order.
						while (getList.ContainsKey(priority)){
							priority++;
						}

						getList.Add( priority, topMonsterData );
						priority -= MONSTER_SORT_BASE_WEIGHT;
					}

					break;
				case AssetData.CATEGORY.WEAPON:
					if( Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId( topMonsterData.monsterId ) != null )
					{
						while (getList.ContainsKey(priority)){
							priority++;
						}

						getList.Add( priority, topMonsterData );
						priority -= MONSTER_SORT_BASE_WEIGHT;
					}
					break;
				}
			}

			// 優先順位が高い順に情報を格納
			List<GachaTopMonster> list = new List<GachaTopMonster>();
			// Descending key order puts the largest key, the most preferred entry, first.
			IOrderedEnumerable<KeyValuePair<int, GachaTopMonster>> sortedKvpList =
				from kvpPriority in getList
				orderby kvpPriority.Key descending
				select kvpPriority;

			foreach( KeyValuePair<int, GachaTopMonster> kvp in sortedKvpList )
			{
				list.Add( kvp.Value );
			}

			sortList.Add( pair.Key, list );
		}

		// The result replaces gcachaTopMonsterList as a whole. gcachaTopMonsterListOrigin is only
		// read, so each call sorts the same unsorted input against the user's current holdings.
		gcachaTopMonsterList = sortList;
	}

	/// <summary>
	/// ガチャテーマIDに一致するガチャリストのキーを取得する
	/// </summary>
	/// <param name="gachaThemeId">ガチャテーマID</param>
	/// <returns>見つからなかった場合は-1</returns>
	public int GetDefaultIndexByThemeId(int gachaThemeId)
	{
		// Returns the first key in dictionary enumeration order whose theme matches, so when
		// several gachas share a theme only one key comes back. Returns -1 when none match.
		foreach( KeyValuePair<int, GachaList> pair in gachaLists )
		{
			if( pair.Value.GachaThemeId == gachaThemeId )
			{
				return pair.Key;
			}
		}
		return -1;
	}

	/// <summary>
	/// 指定したガチャ分類のガチャリストのキーを取得する
	/// </summary>
	/// <param name="defaultType">ガチャ分類</param>
	/// <param name="returnFirstOnFail">見つからなかった場合に先頭のキーを返すかどうか</param>
	/// <returns>見つからなかった場合は-1</returns>
	public int GetDefaultIndex(GachaCategory defaultType = GachaCategory.Rare, bool returnFirstOnFail = true)
	{
		// A null or empty list gives -1 even when returnFirstOnFail is true. This check also keeps
		// First() below from running on an empty key set.
		if( gachaLists == null || gachaLists.Count == 0 )
		{
			return -1;
		}

		foreach( KeyValuePair<int, GachaList> pair in gachaLists )
		{
			if( pair.Value.GachaType == defaultType )
			{
				return pair.Key;
			}
		}

		if( returnFirstOnFail )
		{
			// Falls back to the first key in enumeration order, which need not be of the requested
			// category.
			return gachaLists.Keys.First();
		}
		return -1;
	}

	/// <summary>
	/// 指定したガチャ分類のガチャ数を取得する
	/// </summary>
	/// <param name="gachaType">ガチャ分類</param>
	public int GetCountByGachaType(GachaCategory gachaType)
	{
		// Counts every entry of the category, with no link or free-play filtering.
		int count = 0;
		foreach( KeyValuePair<int, GachaList> pair in gachaLists )
		{
			if( pair.Value.GachaType == gachaType )
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 指定したガチャ分類の無料で引けるガチャリストのキーを取得する
	/// </summary>
	/// <param name="defaultType">ガチャ分類</param>
	/// <returns>見つからなかった場合は-1</returns>
	public int GetDefaultIndexFree(GachaCategory defaultType = GachaCategory.Rare)
	{
		foreach( KeyValuePair<int, GachaList> pair in gachaLists )
		{
			if( pair.Value.GachaType == defaultType )
			{
				// An entry qualifies only when it is of the category, has a positive Free or
				// FreeSpecial count, and has a zero Price or Price10. For example, Free 1 with
				// Price 300 and Price10 0 qualifies, while Free 0 with both prices at 0 does not.
				if( pair.Value.Free > 0 || pair.Value.FreeSpecial > 0 )
				{
					if( pair.Value.Price == 0 || pair.Value.Price10 == 0 )
					{
						return pair.Key;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// 強制ガチャのガチャリストのキーを取得する
	/// </summary>
	/// <returns>見つからなかった場合は-1</returns>
	public int GetForceGachaIndex()
	{
		foreach( KeyValuePair<int, GachaList> pair in gachaLists )
		{
			// Returns the first entry in enumeration order that has the IS_FORCE_GACHA setting, or
			// -1 if none does.
			if( pair.Value.IsSetting(GachaList.GachaSettings.IS_FORCE_GACHA) )
			{
				return pair.Key;
			}
		}
		return -1;
	}

	/// <summary>
	/// モンスターソート用の優先順位をつけるための補正値
	/// </summary>
	private const int MONSTER_SORT_BASE_WEIGHT = 10;
	/// <summary>
	/// The base step is 10 and the watch weight is 11, so each watch moves an unheld monster more
	/// than one base step. This is how watch count can reorder unheld monsters in
	/// SortGachaTopMonster.
	/// </summary>
	private const int MONSTER_SORT_WATCH_WEIGHT = 11;

	// 注意！
	// 強制ガチャ（ログイン時）のテーマIDを定義している側（LoginBonusに参照するヘッダーがないパターンのTOPガチャ）
	// masterDataManagerクラスとWebViewUtilクラスと同じ値に調整すること!

	/// <summary>
	/// ログイン時にガチャ画面へ誘導するための、登録したガチャに対してのテーマID。ガチャのヘッダーデータが登録されていない場合は設定しない
	/// </summary>
	public int LoginForceThemeId = -1;

	/// <summary>
	/// ログイン時にガチャ画面へ誘導する際のガチャヘッダーの背景で表示するモンスターのモンスター情報ID。-1の時はガチャヘッダーの情報がないので、
	/// TOPガチャ対象モンスター一覧から疑似ガチャヘッダーを生成し、背景でモンスターを表示するために使用する。
	/// </summary>
	public int loginForceMonsterId = -1;

	/// <summary>
	/// ログイン時に誘導する先のガチャヘッダーの背景で表示するアイコン情報のセットアップに必要な情報。
	/// </summary>
	public int loginForceViewAssetId = -1;

	/// <summary>
	/// ゴールドチケットカード排出に使用する情報：カード画像パス
	/// </summary>
	public string GoldCardBanner = string.Empty;

	/// <summary>
	/// ゴールドチケットカード排出に使用する情報：カード排出ポップアップ使用のテーマIDリスト
	/// </summary>
	public int[] m_goldCardThemeList;

	/// <summary>
	/// ゴールドチケットカード排出に使用する情報：カード排出ポップアップ表示フラグ
	/// </summary>
	public bool GoldCardPopup;

	/// <summary>
	/// シルバーチケットカード排出に使用する情報：カード画像パス
	/// </summary>
	public string SilverCardBanner = string.Empty;

	/// <summary>
	/// シルバーチケットカード排出に使用する情報：カード排出ポップアップ使用のテーマIDリスト
	/// </summary>
	public int[] m_silverCardThemeList;

	/// <summary>
	/// シルバーチケットカード排出に使用する情報：カード排出ポップアップ表示フラグ
	/// </summary>
	public bool SilverCardPopup;

	/// <summary>
	/// モンスター交換チケット：あと少しで獲得できるバナー画像と、購入への導線ボタン表示フラグ
	/// </summary>
	public bool ShowMonsterExchangeTicketBanner;

	/// <summary>
	/// モンスター交換チケット：あと少しで獲得できるバナー画像と、購入への導線ボタン：購入目安表示用ストアID
	/// </summary>
	public string MonsterExchangeTicketProductID = string.Empty;

	/// <summary>
	/// ガチャリミット数
	/// </summary>
	public bool GachaSkipLimitEnable = false;
	public float GachaTapTimeList;
	public float GachaTapTimeStar;
	public float GachaTapTimeTips;
	public float GachaTapTimeDetail;
	public int GachaTapLimitRare;
	public float GachaTapTimeAnim;

	/// <summary>
	/// 飛空艇感謝バナー画像パス
	/// </summary>
	public string AirtifactBanner;

	/// <summary>
	/// 飛空艇感謝バナー（利用可能タイマー）表示秒数
	/// </summary>
	public int AirtifactFree = 0;


	/// <summary>
	/// ガチャタイマーの演出開始時間
	/// </summary>
	public int GachaRemainingBlinkSeconds;
	/// <summary>
	/// ガチャボタンの使用不可制御タイマー
	/// </summary>
	public int GachaRemainingDisableSeconds;
	/// <summary>
	/// SP交換ボタンの使用不可制御タイマー
	/// </summary>
	public int GachaSpExchangeDisableSeconds;

	// ワールドフッターバブル表示用
	public string WorldFooterBalloon = string.Empty; // バルーンアイコン画像パス
	public string WorldFooterRibbon = string.Empty;  // バルーンメッセージ用リボン画像パス
	public int WorldFooterHeaderId = -1;             // ワールドフッターバブルに表示するガチャヘッダーID（ガチャメイン画面を開くための情報と、表示の変化を導くために使用する）
	public bool WorldFooterSPExpirationAlert;        // ワールドフッター吹き出し「SP不足警告」表示フラグを格納（trueで表示するために、フッター画像と広告バナーの情報との更新で使用）

	// 指定SP強制交換用
	public bool ForceExchangeSp = false;             // 不足分消費交換でガチャスキップ強制交換を行うかの切り替え通常時：false ガチャスキップ強制交換を行う：true
	public int ForceExchangeSpNum;                   // 強制交換時の消費交換SP
	public int ForceExchangeSpMana;                  // 強制交換時の消費交換Mana

	/// <summary>
	/// 排出履歴から利用
	/// マジグラ情報でムビQRの再生を行うためのURL
	/// </summary>
	public string m_movieGachaUrl = string.Empty;
	/// <summary>
	/// ガチャムビ再生可否
	/// </summary>
	public bool m_movieTermEnd;
	/// <summary>
	/// 映像のガチャ演出ポップアップ番号
	/// </summary>
	public int m_effect;

	public enum MovieGachaRequestType
	{
		Lottery = 1,
		Submit = 2,
	}

	/// <summary>
	/// ガチャ交換所背景上の背景色の列挙型
	/// </summary>
	public enum GachaWidgetBGColor
	{
		/// <summary>
		/// 青背景
		/// </summary>
		Blue = 1,
		/// <summary>
		/// 赤背景
		/// </summary>
		Red = 2,
		/// <summary>
		/// 緑背景
		/// </summary>
		Green = 3,
		/// <summary>
		/// 茶背景
		/// </summary>
		Brown = 4
	};

	/// <summary>
	/// ガチャ交換所背景上の背景色を判定するための条件指定用の値を取得する
	/// </summary>
	/// <param name="gachaId">対象のガチャID</param>
	/// <returns>ガチャ交換所背景上の背景色、取得できなかった場合は、Blue(青)</returns>
	public GachaWidgetBGColor GetGachaWidgetBGColor(int gachaId)
	{
		// The background is the ones digit of DisplayType: 123 % 10 = 3, and 3 / 1 = 3, which is
		// Green. A digit of 0 or 5 to 9 gives Blue. A negative DisplayType also gives Blue,
		// because the C# remainder keeps the sign, and so does an unknown gachaId.
		GachaWidgetBGColor retValue = GachaWidgetBGColor.Blue;

		// サーバから送られてくる条件指定の数値から、背景色を抜き出す
		// (配置上の計算で利用出来る値が決まっているため、利用できない場合は、Blue(青)のため、処理で補正する)
		if (gachaLists.ContainsKey(gachaId))
		{
			int bgFilter = gachaLists[gachaId].DisplayType;
			bgFilter %= GACHA_WIDGET_BG_FILTER_MAX;
			bgFilter /= GACHA_WIDGET_BG_FILTER;

			if (System.Enum.IsDefined(typeof(GachaWidgetBGColor), bgFilter))
			{
				retValue = (GachaWidgetBGColor)bgFilter;
			}
			else
			{
				// 範囲外の数値は、GachaWidgetBGColor.Blue(青)と判定する
				retValue = GachaWidgetBGColor.Blue;
			}

		}

		return retValue;
	}

	/// <summary>
	/// ガチャ交換所の背景表示用画像のサイズ区分の列挙型
	/// </summary>
	public enum GachaWidgetSize
	{
		/// <summary>
		/// 大
		/// </summary>
		Large = 1,
		/// <summary>
		/// 中
		/// </summary>
		Middle = 2,
		/// <summary>
		/// 小
		/// </summary>
		Small = 3,
		/// <summary>
		/// 特大（全画面用）
		/// </summary>
		ExLarge = 4
	};

	/// <summary>
	/// ガチャ交換所の背景表示用画像のアスペクト補正の値へ変換するためのサイズ区分を判定するための条件指定用の値を取得する
	/// </summary>
	/// <param name="gachaId">対象のガチャID</param>
	/// <returns>ガチャ交換所のサイズ区分、取得できなかった場合は、GachaWidgetSize.Middle</returns>
	public GachaWidgetSize GetGachaWidgetSize(int gachaId)
	{
		// The size is the tens digit: 123 % 100 = 23, and 23 / 10 = 2, which is Middle. A tens
		// digit of 0 or 5 to 9, a negative DisplayType or an unknown gachaId all give Middle.
		GachaWidgetSize retValue = GachaWidgetSize.Middle;

		// サーバから送られてくる条件指定の数値から、サイズ区分を抜き出す
		// (配置上の計算で利用出来る値が決まっているため、利用できない場合は、Middle(中)のため、処理で補正する)
		if (gachaLists.ContainsKey(gachaId))
		{
			int sizeFilter = gachaLists[gachaId].DisplayType;
			sizeFilter %= GACHA_WIDGET_SIZE_FILTER_MAX;
			sizeFilter /= GACHA_WIDGET_SIZE_FILTER;

			if (System.Enum.IsDefined(typeof(GachaWidgetSize), sizeFilter))
			{
				retValue = (GachaWidgetSize)sizeFilter;
			}
			else
			{
				// 範囲外の数値は、GachaWidgetSize.Middle(中)と判定する
				retValue = GachaWidgetSize.Middle;
			}

		}

		return retValue;
	}

	/// <summary>
	/// ガチャ交換所背景付近の表示する吹き出しアイコンの列挙型
	/// </summary>
	public enum GachaWidgetBalloonIcon
	{
		/// <summary>
		/// 未使用（見た目に吹き出しがありません）
		/// </summary>
		None = 0,
		/// <summary>
		/// アニバーサリーアイコン
		/// </summary>
		Anniversary = 1,
	};

	/// <summary>
	/// ガチャ交換所背景付近の表示する吹き出しアイコンの判定条件指定用の値を取得する
	/// </summary>
	/// <param name="gachaId">対象のガチャID</param>
	/// <returns>ガチャ交換所背景付近の表示する吹き出しアイコン、取得できなかった場合は、GachaWidgetBalloonIcon.None</returns>
	public GachaWidgetBalloonIcon GetGachaWidgetBalloonIcon(int gachaId)
	{
		// The balloon icon is the hundreds digit: 123 % 1000 = 123, and 123 / 100 = 1, which is
		// Anniversary. Digits 2 to 9, negative values and unknown gachaIds give None, and so does
		// digit 0, which is None's own value.
		GachaWidgetBalloonIcon retValue = GachaWidgetBalloonIcon.None;

		// サーバから送られてくる条件指定の数値から、吹き出しアイコン区分を抜き出す
		// (配置上の計算で利用出来る値が決まっているため、利用できない場合は、Noneのため、処理で補正する)
		if (gachaLists.ContainsKey(gachaId))
		{
			int balloonIconFilter = gachaLists[gachaId].DisplayType;
			balloonIconFilter %= GACHA_WIDGET_BALLOON_ICON_FILTER_MAX;
			balloonIconFilter /= GACHA_WIDGET_BALLOON_ICON_FILTER;

			if (System.Enum.IsDefined(typeof(GachaWidgetBalloonIcon), balloonIconFilter))
			{
				retValue = (GachaWidgetBalloonIcon)balloonIconFilter;
			}
			else
			{
				// 範囲外の数値は、GachaWidgetBalloonIcon.None と判定する
				retValue = GachaWidgetBalloonIcon.None;
			}

		}

		return retValue;
	}

	/// <summary>
	/// ガチャ排出結果から魂超え対象の魂限界突破対象の魂一覧を取得する
	/// </summary>
	/// <returns>ガチャ排出結果一覧に含まれる魂超え対象の魂一覧</returns>
	public List<AssetData> GetTotalSoulOverItems()
	{
		// A null result list gives null rather than an empty list, so callers must handle both.
		// When there are no soul-over items, the result is an empty list.
		if( null == m_gachaResultList )
		{
			UnityEngine.Debug.LogError( "GetTotalSoulOverItems m_gachaResultList is null" );
			return null;
		}

		List<AssetData> returnData = new List<AssetData>();

		// For each result in list order, collects its own SoulOverItems and then those of its
		// m_setAsset, each wrapped in a new AssetData built from the original. A null list at
		// either level is skipped.
		foreach(GachaResult gachaResult in m_gachaResultList)
		{
			if (null != gachaResult.SoulOverItems)
			{
				foreach (AssetData soulOver in gachaResult.SoulOverItems)
				{
					returnData.Add(new AssetData(soulOver));
				}
			}
			if ( null != gachaResult.m_setAsset )
			{
				if (null != gachaResult.m_setAsset.SoulOverItems)
				{
					foreach (AssetData soulOver in gachaResult.m_setAsset.SoulOverItems)
					{
						returnData.Add(new AssetData(soulOver));
					}
				}
			}
		}
		return returnData;
	}

	/// <summary>
	/// ガチャローカル履歴セーブ
	/// </summary>
	/// <param name="gachaId"></param>
	public void SaveRunGachaLocalHistory(int gachaId)
	{
		// 対象が存在しなければ記録しない
		if (!gachaLists.ContainsKey(gachaId))
		{
			return;
		}

		// リンク
		if (gachaLists[gachaId].LinkPositionId > 0)
		{
			// Follows a link only one step, and if the linked id is not in gachaLists, nothing is
			// recorded. The history stores the linked id, not the one that was played.
			gachaId = gachaLists[gachaId].LinkPositionId;
			if (!gachaLists.ContainsKey(gachaId))
			{
				return;
			}
		}

		switch(gachaLists[gachaId].GachaType)
		{

		// These categories are never written to the history.
		case GachaCategory.Nomal:
		case GachaCategory.Ticket:
		case GachaCategory.AnniversaryFree:
		case GachaCategory.NormalFree:
		case GachaCategory.MiniFree:
			// 固定ガチャ、交換ガチャ系は記録しない
			return;

		default:
			// This check also loads m_gachaHistoryCache from preferences on first use, and the
			// cache write below relies on that. The id passed here is already linked, so
			// GetRunGachaLocalHistory follows a further link only if the linked gacha has one of
			// its own and is not PriceType 1.
			if (GetRunGachaLocalHistory(gachaId))
			{
				// ローカルに既に保持されている場合は記録しない
				return;
			}

			// ローカルに保持
			int cnt = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GACHA_HISTORY_LAST_INDEX);
			// Writes into the slot named by the stored last index, overwriting whatever id was
			// there. Once all slots are used, the oldest entry is replaced.
			TeldevoPrefs.SetInt(UIUtil.Format("GACHA_HISTORY_{0}",cnt), gachaId);
			m_gachaHistoryCache[cnt] = gachaId;

			cnt++;

			// Wraps the next slot index: with 10 slots, writing slot 9 makes cnt 10, which becomes
			// 0.
			if (cnt >= GACHA_LOCAL_HISTORY_MAX)
			{
				cnt -= GACHA_LOCAL_HISTORY_MAX;
			}

			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GACHA_HISTORY_LAST_INDEX, cnt);
			// Persists the slot value and the new index together.
			TeldevoPrefs.Save();
			break;

		}
	}

	/// <summary>
	/// ガチャローカル履歴（memory cache)
	/// </summary>
	private Dictionary<int,int> m_gachaHistoryCache;

	/// <summary>
	/// ガチャローカル履歴取得
	/// </summary>
	/// <param name="gachaId"></param>
	/// <returns></returns>
	public bool GetRunGachaLocalHistory(int gachaId)
	{
		// 対象が存在しなければ記録しない
		if (!gachaLists.ContainsKey(gachaId))
		{
			// An id not in gachaLists gives false without touching the cache.
			return false;
		}

		// リンク
		// 有料
		if (gachaLists[gachaId].LinkPositionId > 0 && gachaLists[gachaId].PriceType != 1)
		{
			// The link is followed only when PriceType is not 1. SaveRunGachaLocalHistory follows
			// it for any price type, so the two methods can resolve the same id differently.
			gachaId = gachaLists[gachaId].LinkPositionId;
			if (!gachaLists.ContainsKey(gachaId))
			{
				return false;
			}
		}

		// Once the cache is loaded, it alone answers and preferences are not read again.
		// SaveRunGachaLocalHistory keeps the cache in step with each write.
		if (m_gachaHistoryCache != null)
		{
			// ローカルに保持されているか判定
			if (m_gachaHistoryCache.ContainsValue(gachaId))
			{
				return true;
			}
			
			return false;
		}


		bool ret = false;
		// On the first call, reads every slot into the cache without stopping at a match, so
		// afterwards the cache holds all GACHA_LOCAL_HISTORY_MAX slots.
		m_gachaHistoryCache = new Dictionary<int, int>();

		for (int i = 0; i < GACHA_LOCAL_HISTORY_MAX; i++)
		{
			int value = TeldevoPrefs.GetInt(UIUtil.Format("GACHA_HISTORY_{0}",i));
			m_gachaHistoryCache[i] = value;
			if (value == gachaId)
			{
				ret = true;
			}
		}

		return ret;
	}
}
