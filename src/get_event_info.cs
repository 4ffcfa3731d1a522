/*
 * Turns server JSON for world dungeons, world events and a tower event into client objects. The
 * dungeon parser fills per-event drop tables, or flat material and monster tables for responses
 * without singleEventDropList, plus treasure drop flags and required items. The event parser's
 * constructor keeps its own lists and also writes into shared singletons: masterDataManager's
 * worldQuestData and recommendMM, and the PvP arena coin count. Constructing it therefore replaces
 * that shared state. Its Create methods are called afterwards to build WorldEventInfo, treasure,
 * tower and asset-bundle views. The tower views are delegated to response_WORLD_TOWER_EVENT_DATA,
 * which copies its parsed fields into a WorldTowerEventInfo and starts its banner downloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;




/// <summary>
/// response_WORLD_GET_DUNGEON_INFO_ITEM
/// </summary>
public class response_WORLD_GET_DUNGEON_INFO_ITEM : responseBase
{
	public int dungeonId;
	/// <summary>
	/// Flat table filled only when singleEventDropList is absent; when that field is present it
	/// stays empty and materialList is filled instead.
	/// </summary>
	public Dictionary<int, int> material;
	/// <summary>
	/// Outer key is the event id parsed from singleEventDropList; inner key is the item key, mapped
	/// to its integer value.
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> materialList;
	public Dictionary<int, int> monster;
	public Dictionary<int, Dictionary<int, int>> monsterList;
	/// <summary>
	/// Same event-id layout as materialList, but each value is true only when the server value
	/// reads as 0.
	/// </summary>
	public Dictionary<int, Dictionary<int, bool>> chunkList;
	public Dictionary<int, bool> treasuredrop;	// シンギュラリティ期間後のトレジャーイベントドロップ有効フラグ
	/// <summary>
	/// Filled only when treasuredrop has at least one entry; each item carries just a
	/// treasureEventId, with both other constructor arguments 0.
	/// </summary>
	public List<TreasureItemInfo> treasureinfo;
	public List<UserItemData> needItemInfo;

	/// <summary>
	/// Every collection is created first, so no field is null even when its part of the JSON is
	/// missing. int.Parse throws on a non-numeric key, and Dictionary.Add throws on a repeated one,
	/// such as keys "1" and "01" both parsing to 1. Either case aborts the whole parse.
	/// </summary>
	public response_WORLD_GET_DUNGEON_INFO_ITEM(int id, JSONObject json)
	{
		this.material = new Dictionary<int, int>();
		this.materialList = new Dictionary<int, Dictionary<int, int>>();
		this.monster = new Dictionary<int, int>();
		this.monsterList = new Dictionary<int, Dictionary<int, int>>();
		this.chunkList = new Dictionary<int, Dictionary<int, bool>>();
		this.treasuredrop = new Dictionary<int, bool>();
		this.treasureinfo = new List<TreasureItemInfo>();
		this.needItemInfo = new List<UserItemData>();

		this.dungeonId = id;

		// マルチドロップ対応
		if(json.HasField("singleEventDropList"))
		{
			JSONObject listObj = json.GetJSONObject("singleEventDropList");
			if(listObj!=null && !listObj.IsNull && listObj.keys!=null){
				foreach(string evId in listObj.keys){
					JSONObject evObj = listObj.GetJSONObject(evId);
					// A missing or JSON-null event object adds nothing to any of the three lists.
					// Otherwise all three get an entry under that event id, possibly an empty
					// table.
					if(evObj!=null && !evObj.IsNull){

						Dictionary<int, int> material_one = new Dictionary<int, int>();
						JSONObject materialObj = evObj.GetJSONObject("material");
						if(materialObj!=null && !materialObj.IsNull && materialObj.keys!=null){
							foreach(string key in materialObj.keys){
								material_one.Add(int.Parse(key), materialObj.GetInt(key, 0));
							}
						}
						this.materialList.Add(int.Parse(evId), material_one);

						Dictionary<int, int> monster_one = new Dictionary<int, int>();
						JSONObject monsterObj = evObj.GetJSONObject("monster");
						if(monsterObj!=null && !monsterObj.IsNull && monsterObj.keys!=null){
							foreach(string key in monsterObj.keys){
								monster_one.Add(int.Parse(key), monsterObj.GetInt(key, 0));
							}
						}
						this.monsterList.Add(int.Parse(evId), monster_one);

						Dictionary<int, bool> chunk_one = new Dictionary<int, bool>();
						JSONObject chunkObj = evObj.GetJSONObject("chunk");
						if(chunkObj!=null && !chunkObj.IsNull && chunkObj.keys!=null){
							foreach(string key in chunkObj.keys){
								// Inverted mapping: a server value of 0 stores true, and any other
								// value, e.g. 1, stores false.
								chunk_one.Add(int.Parse(key), (chunkObj.GetInt(key, 0) == 0));
							}
						}
						this.chunkList.Add(int.Parse(evId), chunk_one);

					}
				}
			}
		}
		else
		{
			// 後方互換のために、従来のレスポンスも保持する
			JSONObject materialObj = json.GetJSONObject("material");
			// Legacy shape: material and monster sit at the top level, and materialList,
			// monsterList and chunkList stay empty.
			if(materialObj!=null && !materialObj.IsNull && materialObj.keys!=null){
				foreach(string key in materialObj.keys){
					this.material.Add(int.Parse(key), materialObj.GetInt(key, 0));
				}
			}
			
			JSONObject monsterObj = json.GetJSONObject("monster");
			if(monsterObj!=null && !monsterObj.IsNull && monsterObj.keys!=null){
				foreach(string key in monsterObj.keys){
					this.monster.Add(int.Parse(key), monsterObj.GetInt(key, 0));
				}
			}
		}

		JSONObject userItemObj = json.GetJSONObject("needItemInfo");
		// Only a null check here; a present array is read by index up to Count, one UserItemData
		// per element.
		if(userItemObj != null)
		{
			for(int i = 0; i < userItemObj.Count; i++)
			{
				this.needItemInfo.Add(new UserItemData(userItemObj[i]));
			}
		}
		// シンギュラリティ期間後のトレジャーイベントドロップ有効フラグ
		JSONObject dungeonTreasureObj = json.GetJSONObject("treasure");
		if(dungeonTreasureObj != null && !dungeonTreasureObj.IsNull && dungeonTreasureObj.keys != null)
		{
			foreach(string treasureEventId in dungeonTreasureObj.keys)
			{
				// Same inversion as the chunk flags: 0 gives true, and 1 gives false.
				this.treasuredrop.Add(int.Parse(treasureEventId), dungeonTreasureObj.GetInt(treasureEventId, 0) == 0);
			}
		}

		// トレジャーイベントドロップ情報（現在開催中のトレジャーイベントID）
		if(this.treasuredrop.Count > 0)
		{
			// Reached only when the treasure object yielded at least one flag; otherwise
			// treasureInfo is ignored and treasureinfo stays empty. The array is read only when
			// IsProperArray accepts it for treasureEventId.
			JSONObject dungeonTreasureInfoObj = json.GetJSONObject("treasureInfo");
			if(dungeonTreasureInfoObj != null && dungeonTreasureInfoObj.IsProperArray("treasureEventId"))
			{
				for(int i = 0; i < dungeonTreasureInfoObj.Count; i++)
				{
					this.treasureinfo.Add(new TreasureItemInfo(dungeonTreasureInfoObj[i].GetInt("treasureEventId", 0), 0, 0));
				}
			}
		}
	}
}



/// <summary>
/// response_WORLD_GET_EVENT_INFO
/// </summary>
public class response_WORLD_GET_EVENT_INFO : responseBase
{
	/// <summary>
	/// ワールド勧誘用バナーイベントリスト.(opne済み)
	/// </summary>
	private List<response_WORLD_GET_EVENTN_DATA> worldEventList;
	/// <summary>
	/// トレジャーミニゲームリスト
	/// </summary>
	private List<TreasureEventInfo> treasureEventList;

	/// <summary>深淵の宴ページで使います。降臨Openの判定として。</summary>
	public bool IsDescentEventOpened;

	/// <summary>
	/// ワールド降臨:取得アイテム説明URL取得
	/// </summary>
	public bool m_soulgateWebViewFlg;

	/// <summary>
	/// Null when the response has no towerEventInfo; CreateWorldTowerEventInfo then returns null.
	/// </summary>
	private response_WORLD_TOWER_EVENT_DATA towerEventData;

	/// <summary>
	/// This same list instance is handed to worldQuestData when scoreEventInfo is present, so
	/// changes through either reference are seen by both.
	/// </summary>
	private List<SoloTowerInfo> soloTowerInfoList = new List<SoloTowerInfo>();

	/// <summary>
	/// Appended to from prizeExchangeInfo and passed by reference to worldQuestData.tradeEventInfo.
	/// </summary>
	private List<TradeEventInfo> tradeEventList = new List<TradeEventInfo>();

	/// <summary>
	/// Besides filling this object's fields, the constructor rewrites shared state on
	/// masterDataManager.Instance and PvPSystem.Instance, so a second instance replaces what the
	/// first wrote. Steps guarded by a worldQuestData null check are skipped when that data is not
	/// loaded. The recommendMM and ArenaCoin updates have no such guard.
	/// </summary>
	public response_WORLD_GET_EVENT_INFO(JSONObject json)
	{
		worldEventList = new List<response_WORLD_GET_EVENTN_DATA>();
		JSONObject worldEventInfoObj = json.GetJSONObject("worldEventInfo");
		if(worldEventInfoObj!=null && worldEventInfoObj.IsProperArray("worldEventId")) {
			for (int i = 0; i < worldEventInfoObj.Count; i++) {
				worldEventList.Add(new response_WORLD_GET_EVENTN_DATA(worldEventInfoObj[i]));
			}
		}

		// ソロタワー用に宣言しておこう
		if(masterDataManager.Instance.worldQuestData != null)
		{
			// Reset before parsing, so a response without scoreEventInfo leaves worldQuestData
			// with an empty list rather than the previous one.
			masterDataManager.Instance.worldQuestData.soloTowerInfoList = new List<SoloTowerInfo>();
		}
		JSONObject scoreEventInfoObj = json.GetJSONObject("scoreEventInfo");
		if(scoreEventInfoObj != null && scoreEventInfoObj.IsProperArray("worldStageId"))
		{
			for(int i = 0; i < scoreEventInfoObj.Count; i++)
			{
				SoloTowerInfo soloTowerInfo = new SoloTowerInfo(scoreEventInfoObj[i]);
				soloTowerInfoList.Add(soloTowerInfo);
			}

			if(masterDataManager.Instance.worldQuestData != null)
			{
				masterDataManager.Instance.worldQuestData.soloTowerInfoList = this.soloTowerInfoList;
			}
		}

		// ワールド降臨欠片ドロップイベント情報
		JSONObject dailyDungeonInfoObj = json.GetJSONObject("dailyDungeonInfo");
		// Created unconditionally, so WorldSeedEventList is empty rather than null when
		// dailyDungeonInfo is missing.
		this.WorldSeedEventList = new Dictionary<int, WorldSeedEventInfo>();
		if(dailyDungeonInfoObj != null)
		{
			JSONObject dungeonListObj = dailyDungeonInfoObj.GetJSONObject("dungeonList");
			if(dungeonListObj != null && dungeonListObj.IsProperArray("worldDailyDungeonId"))
			{
				for(int i = 0; i < dungeonListObj.Count; i++)
				{
					WorldSeedEventInfo seedEvInfo = new WorldSeedEventInfo(dungeonListObj[i]);
					// The first entry wins on a repeated WorldSeedEventId. For example, ids 4, 7,
					// 4 give two entries, and the second 4 is only logged.
					if(this.WorldSeedEventList.ContainsKey(seedEvInfo.WorldSeedEventId) == false)
					{
						this.WorldSeedEventList.Add(seedEvInfo.WorldSeedEventId, seedEvInfo);
					}
					else
					{
						Debug.LogWarning("try add same key!! WorldSeedEventId === "+seedEvInfo.WorldSeedEventId);
					}
				}
			}

			// ワールド降臨URL取得フラグ
			dungeonListObj = dailyDungeonInfoObj.GetJSONObject("dungeonData");
			// m_soulgateWebViewFlg stays false on this new instance when dailyDungeonInfo or
			// dungeonData is absent. Any webviewFlg above 0, e.g. 2, counts as true.
			if(dungeonListObj != null)
			{
				this.m_soulgateWebViewFlg = (dungeonListObj.GetInt("webviewFlg", 0) > 0);
			}
		}

		// トレジャーミニゲーム欠片イベント情報
		JSONObject treasureInfoObj = json.GetJSONObject("treasureEventInfo");
		treasureEventList = new List<TreasureEventInfo>();
		if(treasureInfoObj!=null && treasureInfoObj.IsProperArray("informationId")) {
			for (int i = 0; i < treasureInfoObj.Count; i++) {
				treasureEventList.Add(new TreasureEventInfo(treasureInfoObj[i]));
			}
		}

		// タワーキャンペーン
		JSONObject towerEventInfo = json.GetJSONObject("towerEventInfo");
		if(towerEventInfo != null)
		{
			towerEventData = new response_WORLD_TOWER_EVENT_DATA(towerEventInfo);
		}
		else
		{
			towerEventData = null;
		}
		// ロボ限定リボン情報
		this.borgRibbonFlg = (json.GetInt("borgRibbonFlg", 0) > 0);

		// ワールドアプリにおけるバナーの表示順リスト
		int[] bannerOrderList = json.GetIntArray("eventBannerViewPriorityList");
		// The order list is cleared whenever worldQuestData exists, so a missing or empty
		// eventBannerViewPriorityList leaves no order at all. Otherwise the ids are appended in
		// the server's order.
		if(masterDataManager.Instance.worldQuestData != null)
			masterDataManager.Instance.worldQuestData.m_worldBannerOrder.Clear();
		if(masterDataManager.Instance.worldQuestData != null && bannerOrderList != null && bannerOrderList.Length > 0)
		{
			foreach(int worldBannerId in bannerOrderList)
				masterDataManager.Instance.worldQuestData.m_worldBannerOrder.Add(worldBannerId);
		}

		// Copies the user's count of item id 3 into the PvP player data on every construction.
		PvPSystem.Instance.PvPPlayerData.ArenaCoin = masterDataManager.Instance.userDataInfo.GetItemCount(3);

		JSONObject championshipInfo = json.GetJSONObject("championshipInfo");
		// Each of the three championship parts is rebuilt or set to null on its own. If
		// championshipInfo is missing or empty, all three are cleared, so nothing from an earlier
		// response survives.
		if(masterDataManager.Instance.worldQuestData != null && championshipInfo != null && !championshipInfo.IsEmpty)
		{
			JSONObject bannerData = championshipInfo.GetJSONObject("bannerData");
			if(bannerData != null && !bannerData.IsEmpty)
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo
					= new WorldChampionshipEventInfo(bannerData);
			}
			else
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo = null;
			}

			JSONObject userData = championshipInfo.GetJSONObject("userData");
			if(userData != null && !userData.IsEmpty)
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipUserData
					= new WorldChampionshipUserData(userData);
			}
			else
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipUserData = null;
			}

			JSONObject scheduleData = championshipInfo.GetJSONObject("scheduleData");
			if(scheduleData != null && !scheduleData.IsEmpty)
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData
					= new WorldChampionshipScheduleData(scheduleData);
			}
			else
			{
				masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData = null;
			}
		}
		else if(masterDataManager.Instance.worldQuestData != null)
		{
			masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo = null;
			masterDataManager.Instance.worldQuestData.worldChampionshipUserData = null;
			masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData = null;
		}

		JSONObject prizeExchangeInfo = json.GetJSONObject("prizeExchangeInfo");
		// Unlike soloTowerInfoList, tradeEventInfo on worldQuestData is replaced only when
		// prizeExchangeInfo is present; without it the earlier value is left as it was.
		if(prizeExchangeInfo != null)
		{
			for(int i = 0; i < prizeExchangeInfo.Count; i++)
			{
				TradeEventInfo tradeEventInfo = new TradeEventInfo(prizeExchangeInfo[i]);
				tradeEventList.Add(tradeEventInfo);
			}

			if(masterDataManager.Instance.worldQuestData != null)
			{
				masterDataManager.Instance.worldQuestData.tradeEventInfo = this.tradeEventList;
			}
		}

		this.setRecommendMMData(json);
	}
	
	/// <summary>
	/// True when borgRibbonFlg in the response is above 0; assigned only in the constructor.
	/// </summary>
	public bool borgRibbonFlg  { get; private set; }

	public Dictionary<int, WorldSeedEventInfo> WorldSeedEventList { get; private set; }

	/// <summary>
	/// Clears the shared recommendMM list before reading, so a response without
	/// recommendMaterialMonsterInfo empties it. Otherwise one RecommendMM per array element is
	/// appended.
	/// </summary>
	private void setRecommendMMData(JSONObject json){
		JSONObject recommendMMObj = json.GetJSONObject("recommendMaterialMonsterInfo");
		masterDataManager.Instance.recommendMM.Clear();
		if(recommendMMObj != null && !recommendMMObj.IsNull && recommendMMObj.IsProperArray("userMonsterId")) {
			for(int i = 0; i < recommendMMObj.Count; i++)
			{
				RecommendMM recommendMM = new RecommendMM(recommendMMObj[i]);
				masterDataManager.Instance.recommendMM.Add(recommendMM);
			}
		}
	}
	
	/// <summary>ワールドイベント情報を作成する</summary>
	public Dictionary<int, WorldEventInfo> CreateWorldEventInfo()
	{
		// Builds one WorldEventInfo per parsed event, keyed by WorldPositionId. It then attaches
		// rows from MonsterRebirthRelationTable to every event whose drop monster categories
		// include the row's NeedMonsterCategoryId.
		Dictionary<int, WorldEventInfo> worldEventDict = new Dictionary<int, WorldEventInfo>();
		Dictionary<int, List<WorldEventInfo>> monsterCategoryToRebirthData = new Dictionary<int, List<WorldEventInfo>>();

		foreach (response_WORLD_GET_EVENTN_DATA eventInfo in worldEventList){
			// Each event takes the next shirenBannerLastIndex as its id and advances the shared
			// counter, so calling this method again gives the events new ids. For example, a
			// counter at 10 with three events hands out 10, 11 and 12 and leaves 13.
			int id = masterDataManager.Instance.shirenBannerLastIndex;
			masterDataManager.Instance.shirenBannerLastIndex++;

			WorldEventInfo worldEventInfo = eventInfo.CreateWorldEventData(id);
			if(worldEventInfo.EventThemeType == MasterDataTable.WorldEventTitle.EventThemeType.DESCENT)
			{
				// Only ever set to true here; nothing in this method resets it to false.
				this.IsDescentEventOpened = true;
			}
			// ポジションIDごとに分類する
			worldEventDict[worldEventInfo.WorldPositionId] = worldEventInfo;
			// Events sharing a WorldPositionId overwrite each other in the returned dictionary,
			// keeping the last. Each still enters the category index below and receives rebirth
			// rows. Rebirth data is cleared before those rows are added.
			worldEventInfo.ClearRebirthData();

			// ドロップeventリストからモンスターカテゴリが引き当てられるので、
			// それを使って引き当ててくるから
			List<int> monsterCategories = worldEventInfo.GetDropMonsterCategories();
			// Builds a reverse index from category to events. For example, event A with categories
			// 5 and 7 and event B with 7 give 5 -> [A] and 7 -> [A, B].
			for(int i = 0; i < monsterCategories.Count; i++)
			{
				if(monsterCategoryToRebirthData.ContainsKey(monsterCategories[i]) == false)
				{
					List<WorldEventInfo> createList = new List<WorldEventInfo>();
					createList.Add(worldEventInfo);
					monsterCategoryToRebirthData[monsterCategories[i]] = createList;
				}
				else
				{
					monsterCategoryToRebirthData[monsterCategories[i]].Add(worldEventInfo);
				}
			}
		}

		// 降臨後がらみを拾ってくる
		MonsterRebirthRelationTable rebirthTable =
			DataAssetManager.Instance.GetTable("MonsterRebirthRelationTable") as MonsterRebirthRelationTable;
		// The table must be loaded: the as cast yields null otherwise, and this line then throws.
		MonsterRebirthRelationTable.MonsterRebirthRelationData[] allRebirthData = rebirthTable.GetAllData;
		for(int i = 0; i < allRebirthData.Length; i++)
		{
			// Each table row is matched once against the index. In the example above, a row
			// needing category 7 is added to both A and B, and one needing 5 only to A.
			if(monsterCategoryToRebirthData.ContainsKey(allRebirthData[i].NeedMonsterCategoryId))
			{
				List<WorldEventInfo> worldEventInfoList = monsterCategoryToRebirthData[allRebirthData[i].NeedMonsterCategoryId];
				for(int j = 0; j < worldEventInfoList.Count; j++)
				{

					worldEventInfoList[j].AddRebirthData(allRebirthData[i]);
				}
			}
		}

		return worldEventDict;
	}
	
	/// <summary>次元の狭間バナー情報を作成する</summary>
	public List<TreasureEventInfo> CreateWorldTreasureEventInfo()
	{
		// Returns the list field itself, not a copy, so changes made by the caller show up in this
		// object.
		return treasureEventList;
	}

	/// <summary>
	/// タワーバナー情報を返す
	/// </summary>
	/// <returns></returns>
	public WorldTowerEventInfo CreateWorldTowerEventInfo()
	{
		// Each call builds a new WorldTowerEventInfo and starts its banner downloads again.
		if(this.towerEventData != null)
			return this.towerEventData.CreateWorldTowerEventData();
		return null;
	}

	/// <summary>
	/// アセットバンドルのバージョン情報のディクショナリを作成する
	/// (ダウンロードするだけなので、イベントIDは不要)
	/// </summary>
	/// <returns>The asset bundle version info dictionary.</returns>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		// Keyed by FileName; events without assetBundleInfo are skipped, and on a repeated
		// FileName the first event's version info is kept.
		var result = new Dictionary<string, AssetBundleVersionInfo>();

		foreach(var worldEventInfo in this.worldEventList)
		{
			if(worldEventInfo.assetBundleInfo == null)
				continue;
			
			var versionInfo = worldEventInfo.assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!result.ContainsKey(versionInfo.FileName))
			{
				result.Add(versionInfo.FileName, versionInfo);
			}
		}
		return result;
	}
}




/// <summary>
/// 降臨者バナー
/// </summary>
public class response_WORLD_TOWER_EVENT_DATA
{
	public int eventId;
	public int eventType;
	public string eventTitle;
	public int worldPositionId;
	public int openTime;
	public string closeTime;
	public int remainingSecond;
	public string posiHintMsgKey;
	/// <summary>
	/// Read from informationIds and handed over as the same array to
	/// WorldTowerEventInfo.InformationIds.
	/// </summary>
	private int[] informationIds;

	/// <summary>
	/// The outer banner fields come from assetbundleBanner and the inner_ ones from
	/// assetbundleBannerInner. Each set keeps its default values when its object is missing or JSON
	/// null.
	/// </summary>
	private int slotIndex;
	private string assetbundlePath;
	private string accessPath;
	private int inner_slotIndex;
	private string inner_assetbundlePath;
	private string inner_accessPath;

	public int actionFlg;
	public int pushRecivedFlg;
	public int pushId;
	public int pushBaseSecond;
	public string pushMessage;
	public int red;
	public int green;
	public int blue;

	public int feverStartTime;
	public int feverEndTime;
	public int specialItemId;
	public int specialItemUseCount;
	public bool useAvatarBonusFlag;
	public int feverCount;

	public bool useEventBalloon;
	public int eventBalloonMonsterId;
	public int eventTribe;
	public int requiredRank;

	public string backgroundTheme;

	/// <summary>
	/// Each bundle info stays null when its JSON object is missing or JSON null;
	/// CreateAssetBundleVersionInfoDict skips the null ones.
	/// </summary>
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfoImage;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfoData;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfoBgm;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfoBoss;

	public bool isRanking;

	public int exchangeType;
	public int exchangeId;

	/// <summary>
	/// A null json leaves every field at its default, e.g. requiredRank 0 rather than the -1 used
	/// when playableUserLevel is merely absent.
	/// </summary>
	public response_WORLD_TOWER_EVENT_DATA(JSONObject json)
	{
		if (json != null)
		{
			this.eventId = json.GetInt("eventId", 0);
			this.eventType = json.GetInt("eventType", 0);
			this.eventTitle = json.GetString("eventTitle", string.Empty);
			this.worldPositionId = json.GetInt("worldPositionId", 0);
			this.openTime = json.GetInt("openTime", 0);
			this.closeTime = json.GetString("closeTime", string.Empty);
			this.remainingSecond = json.GetInt("remainingSecond", 0);
			this.posiHintMsgKey = json.GetString("posiHintMsgKey", string.Empty);
			this.informationIds = json.GetIntArray("informationIds");
			this.actionFlg = json.GetInt("actionFlg", 0);
			this.pushRecivedFlg = json.GetInt("pushRecivedFlg", 0);
			this.pushId = json.GetInt("pushId", 0);
			this.pushBaseSecond = json.GetInt("basePushSecond", 0);
			this.red = json.GetInt("effectColorR", 0);
			this.green = json.GetInt("effectColorG", 0);
			this.blue = json.GetInt("effectColorB", 0);
			this.backgroundTheme = json.GetString("backgroundTheme", string.Empty);


			// rankingFlg counts as true for any value above 0, while useEventBalloon below is true
			// only for exactly 1. A value of 2 therefore sets isRanking but not useEventBalloon.
			this.isRanking = (json.GetInt("rankingFlg", 0) > 0);
			this.pushMessage = json.GetString("pushMessage", string.Empty);

			this.useEventBalloon = (json.GetInt("useEventBalloon", 0) == 1);
			this.eventBalloonMonsterId = json.GetInt("eventBalloonMonsterId", 0);
			this.eventTribe = json.GetInt("eventTribe", 0);
			this.requiredRank = json.GetInt("playableUserLevel", -1);

			JSONObject assetbundleBanner = json.GetJSONObject("assetbundleBanner");
			if (assetbundleBanner != null && !assetbundleBanner.IsNull)
			{
				this.assetbundlePath = assetbundleBanner.GetString("assetbundlePath", string.Empty);
				this.accessPath = assetbundleBanner.GetString("accessPath", string.Empty);
				this.slotIndex = assetbundleBanner.GetInt("slotIndex", 0);
			}

			JSONObject assetbundleBannerInner = json.GetJSONObject("assetbundleBannerInner");
			if (assetbundleBannerInner != null && !assetbundleBannerInner.IsNull)
			{
				this.inner_assetbundlePath = assetbundleBannerInner.GetString("assetbundlePath", string.Empty);
				this.inner_accessPath = assetbundleBannerInner.GetString("accessPath", string.Empty);
				this.inner_slotIndex = assetbundleBannerInner.GetInt("slotIndex", 0);
			}

			JSONObject jsonAssetbundleImage = json.GetJSONObject("assetbundleImage");
			if (jsonAssetbundleImage != null && !jsonAssetbundleImage.IsNull)
			{
				this.assetBundleInfoImage = new response_GET_ASSET_BUNDLE_INFO_ITEM(jsonAssetbundleImage, false, 0);
			}

			JSONObject jsonAssetbundleData = json.GetJSONObject("assetbundleData");
			if (jsonAssetbundleData != null && !jsonAssetbundleData.IsNull)
			{
				this.assetBundleInfoData = new response_GET_ASSET_BUNDLE_INFO_ITEM(jsonAssetbundleData, false, 0);
			}

			JSONObject assetbundleBgm = json.GetJSONObject("assetbundleBgm");
			if(assetbundleBgm != null && !assetbundleBgm.IsNull)
			{
				// The BGM bundle sits one level deeper, under assetbundleBgm.assetbundle; if
				// either level is missing, assetBundleInfoBgm stays null.
				JSONObject jsonAssetbundleBgm = assetbundleBgm.GetJSONObject("assetbundle");
				if(jsonAssetbundleBgm != null && !jsonAssetbundleBgm.IsNull)
				{
					this.assetBundleInfoBgm = new response_GET_ASSET_BUNDLE_INFO_ITEM(jsonAssetbundleBgm, false, 0);
				}
			}

			JSONObject jsonAssetbundleBoss = json.GetJSONObject("assetbundleBoss");
			if (jsonAssetbundleBoss != null && !jsonAssetbundleBoss.IsNull)
			{
				this.assetBundleInfoBoss = new response_GET_ASSET_BUNDLE_INFO_ITEM(jsonAssetbundleBoss, false, 0);
			}

			JSONObject jsonExchange = json.GetJSONObject("exchange");
			if (jsonExchange != null && !jsonExchange.IsNull)
			{
				// exchangeType and exchangeId stay 0 when there is no exchange object.
				this.exchangeType = jsonExchange.GetInt("type", 0);
				this.exchangeId = jsonExchange.GetInt("id", 0);
			}
		}
	}

	/// <summary>
	/// Copies the parsed fields into a new WorldTowerEventInfo and turns actionFlg and
	/// pushRecivedFlg into booleans that are true only for 1. It starts both banner downloads
	/// before returning.
	/// </summary>
	public WorldTowerEventInfo CreateWorldTowerEventData()
	{
		WorldTowerEventInfo eventInfo = new WorldTowerEventInfo();

		eventInfo.WorldTowerEventId = this.eventId;
		eventInfo.WorldTowerEventType = this.eventType;
		eventInfo.WorldTowerEventTitle = this.eventTitle;
		eventInfo.WorldPositionId = this.worldPositionId;
		eventInfo.OpenTime = this.openTime;
		eventInfo.CloseTime = this.closeTime;
		eventInfo.RemainingSecond = this.remainingSecond;
		eventInfo.PositionHintMsgKey = this.posiHintMsgKey;
		eventInfo.BackgroundTheme = this.backgroundTheme;

		eventInfo.SlotIndex = this.slotIndex;
		eventInfo.BannerImagePath = this.assetbundlePath;
		eventInfo.AccessURL = this.accessPath;
		eventInfo.IsRanking = this.isRanking;

		eventInfo.MapEffectColorR = this.red;
		eventInfo.MapEffectColorG = this.green;
		eventInfo.MapEffectColorB = this.blue;
		eventInfo.UseEventBalloon = this.useEventBalloon;
		eventInfo.EventBalloonMonsterId = this.eventBalloonMonsterId;
		eventInfo.EventTribe = this.eventTribe;
		eventInfo.RequiredRank = this.requiredRank;

		eventInfo.FeverStartTime = this.feverStartTime;
		eventInfo.FeverEndTime = this.feverEndTime;
		eventInfo.SpecialItemId = this.specialItemId;
		eventInfo.SpecialItemUseCount = this.specialItemUseCount;
		eventInfo.UseAvatarBonusFlag = this.useAvatarBonusFlag;
		eventInfo.FeverCount = this.feverCount;


		eventInfo.InnerSlotIndex = this.inner_slotIndex;
		eventInfo.InnerBannerImagePath = this.inner_assetbundlePath;
		eventInfo.InnerAccessURL = this.inner_accessPath;

		eventInfo.InformationIds = this.informationIds;
		
		eventInfo.PushId = this.pushId;
		eventInfo.PushBaseSecond = this.pushBaseSecond;
		eventInfo.PushMessage = this.pushMessage;

		eventInfo.ActionFlag = (this.actionFlg == 1);
		eventInfo.PushRecivedFlg = (this.pushRecivedFlg == 1);

		eventInfo.ExchangeType = this.exchangeType;
		eventInfo.ExchangeId = this.exchangeId;

		if(eventInfo.ActionFlag)
		{
			// When the action flag is set, the TowerForceHowTo preference is stored as 1 and saved
			// at once; nothing here sets it back.
			PlayerPrefs.SetInt("TowerForceHowTo", 1);
			PlayerPrefs.Save();
		}

		// 降臨者のバナーをここでダウンロード
		eventInfo.DownLoadBannerImage();
		eventInfo.DownLoadBannerInnerImage();

		return eventInfo;
	}

	/// <summary>
	/// アセットバンドルのバージョン情報のディクショナリを作成する
	/// (ダウンロードするだけなので、イベントIDは不要)
	/// </summary>
	/// <returns>The asset bundle version info dictionary.</returns>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		// Adds the image, data, BGM and boss bundles in that order, skipping null ones. If two
		// share a FileName, the earlier one in this order is kept.
		var result = new Dictionary<string, AssetBundleVersionInfo>();

		if(this.assetBundleInfoImage != null) {
			Debug.LogWarning("assetbundleImage CreateAssetBundleVersionInfoDict");
			var versionInfo = this.assetBundleInfoImage.CreateAssetBundleVersionInfo();
			if(!result.ContainsKey(versionInfo.FileName))
			{
				result.Add(versionInfo.FileName, versionInfo);
			}
		}

		if(this.assetBundleInfoData != null)
		{
			var versionInfo = this.assetBundleInfoData.CreateAssetBundleVersionInfo();
			if(!result.ContainsKey(versionInfo.FileName))
			{
				result.Add(versionInfo.FileName, versionInfo);
			}
		}

		if(this.assetBundleInfoBgm != null)
		{
			var versionInfo = this.assetBundleInfoBgm.CreateAssetBundleVersionInfo();
			if(!result.ContainsKey(versionInfo.FileName))
			{
				result.Add(versionInfo.FileName, versionInfo);
			}
		}

		if(this.assetBundleInfoBoss != null)
		{
			var versionInfo = this.assetBundleInfoBoss.CreateAssetBundleVersionInfo();
			if(!result.ContainsKey(versionInfo.FileName))
			{
				result.Add(versionInfo.FileName, versionInfo);
			}
		}

		return result;
	}

	/// <summary>
	/// Conditional means calls to this method are removed at compile time unless the
	/// DEBUG_WORLD_TOWER_EVENT_DATA symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_WORLD_TOWER_EVENT_DATA")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=orange>WORLD_TOWER_EVENT_DATA[" + message + "]</color>");
	}
}
