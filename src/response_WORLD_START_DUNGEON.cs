/*
 * Parses the server's dungeon start JSON into fields in the constructor, and later turns them into
 * a DungeonStartData for the battle through CreateDungeonStartData. While parsing, the constructor
 * also writes two pieces of global state: the campaign bonus on GameManager.instance and a fresh
 * solo tower score table on masterDataManager. Each nested part that carries asset bundles appends
 * them to assetBundleVersionList. Those parts are deck monsters, floors, background, the four BGM
 * slots, killer monsters, battle assets and the collabo result BGM.
 * CreateAssetBundleVersionInfoDict later reduces that list to one entry per file name. Many
 * optional sections fall back to zero-length arrays, default BGM objects or objects built from
 * null, so the conversion step can call into them directly.
 */
using System.Collections.Generic;
using MasterDataTable;

public class response_WORLD_START_DUNGEON : responseBase
{
	public int clearBorderTurn;
	public int continuous;
	private int backgroundId;
	private string backgroundTexture = string.Empty;
	public bool treasureBox;
	public int expView;
	public int randomSeed;
	public bool sendLog;
	public int continueDropRatio;
	public int bossLastBgmBorder;
	public int eventItemUse;
	/// <summary>
	/// Keyed by the integer parsed from each JSON key of unlockAbilityMonster. A key that does not
	/// parse as an int makes int.Parse throw, and a repeated key makes Dictionary.Add throw, so
	/// either aborts the whole constructor.
	/// </summary>
	public Dictionary<int, response_WORLD_START_DUNGEON_UNLOCK_ABILITY> unlockAbilityMonster = new Dictionary<int, response_WORLD_START_DUNGEON_UNLOCK_ABILITY>();
	/// <summary>
	/// Holds asset bundle entries in the order the constructor meets them, duplicates included.
	/// Deduplication happens only later, by file name, in CreateAssetBundleVersionInfoDict.
	/// </summary>
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundleVersionList = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();
	/// <summary>
	/// After construction this is a real array, possibly of length zero, so CreateDungeonStartData
	/// reads its Length without a null check.
	/// </summary>
	public response_WORLD_START_DUNGEON_DECK_MONSTER[] deck;
	public response_WORLD_START_DUNGEON_FLOOR[] dungeonFloor;
	/// <summary>
	/// Maps each integer key of dungeonProgress to its int value. The same dictionary instance is
	/// later handed to DungeonStartData.
	/// </summary>
	private Dictionary<int, int> dungeonProgress = new Dictionary<int, int>();
	/// <summary>
	/// The four BGM slots start as default objects, so CreateDungeonStartData can call
	/// CreateDungeonBgmData on each even when the response left a slot out.
	/// </summary>
	private response_WORLD_START_DUNGEON_BGM bgm = new response_WORLD_START_DUNGEON_BGM();
	private response_WORLD_START_DUNGEON_BGM bossBgm = new response_WORLD_START_DUNGEON_BGM();
	private response_WORLD_START_DUNGEON_BGM bossLastBgm = new response_WORLD_START_DUNGEON_BGM();
	private response_WORLD_START_DUNGEON_BGM episodeBossBgm = new response_WORLD_START_DUNGEON_BGM();
	private List<EventSkillPatternData> eventSkillPatternList = new List<EventSkillPatternData>();
	private EventSettingInfoData eventSettingInfoData;
	private int eventId;
	/// <summary>
	/// Raw pieceCall array. Only its first five positions are copied into callFire through
	/// callDark.
	/// </summary>
	private int[] callList;
	private int callFire;
	private int callWater;
	private int callGlass;
	private int callLight;
	private int callDark;
	public response_WORLD_START_DUNGEON_STAGE_GIMMICK[] gimmickData;
	private int brotherAbility;
	private string brotherAbilityName;
	private int[] brotherAbilityIdList;
	private string gameOverHint;
	private int weatherType;
	private int bossWeatherType;
	private BattleArtifactData[] m_battleArtifactDatas;
	/// <summary>
	/// Holds only entries whose key is above zero and whose skill list is non-empty.
	/// </summary>
	private Dictionary<int, List<int>> dungeonEnemySkill;
	private int m_battleStageLimitTurn;
	private int m_battleStageLimitAlertTurn;
	/// <summary>
	/// Only the value 1 causes m_battleStageSaveInfo to be parsed; any other value leaves that
	/// field null.
	/// </summary>
	private int m_battleStageSave;
	private BattleStageSaveInfo m_battleStageSaveInfo;
	private int m_ctrlQuestSettingBf;
	private int m_ctrlStageSettingBf;
	private int m_ctrlBossSettingBf;
	private int m_extraEpisodeMonsterCategoryId;
	private BattleEncounterInfo m_encounterInfo;
	private BattleGuildRaidInfo m_guildRaidInfo;
	private List<BattlePossessionKillerMonsterInfo> m_possessionKillerMonsterList = new List<BattlePossessionKillerMonsterInfo>();
	private BattleBreakInfo m_battleBreakInfo;
	private BattleCollaboScoreStageInfo m_collaboScoreStageInfo;
	
	/// <summary>
	/// Reads every field in one pass. The order of the steps matters for assetBundleVersionList:
	/// first deck, then floors, background, the BGM slots, killer monsters, battle assets and
	/// collabo result BGM. The earliest entry for a file name is the one kept later.
	/// </summary>
	public response_WORLD_START_DUNGEON(JSONObject json)
	{
		this.clearBorderTurn = json.GetInt("clearBorderTurn", 0);
		this.continuous = json.GetInt("continuous", 0);
		// treasureBox and sendLog arrive as ints. Any value above zero becomes true, while 0, a
		// negative value or a missing key (default 0) gives false.
		this.treasureBox = (json.GetInt("treasureBox", 0) > 0);
		this.expView = json.GetInt("expView", 0);
		// The seed is read from the key seedId.
		this.randomSeed = json.GetInt("seedId", 0);
		this.sendLog = (json.GetInt("sendLog", 0) > 0);
		this.continueDropRatio = json.GetInt("continueDropRatio", 0);
		this.bossLastBgmBorder = json.GetInt("bossLastBgmBorder", 0);
		this.eventItemUse = json.GetInt("eventItemUse", 0);
		// Unlike the other integers this defaults to 1 when the key is missing. It is written
		// straight into GameManager.instance, so merely constructing this response changes global
		// state.
		int campaignBonus = json.GetInt("borgCampaignBonus", 1);
		GameManager.instance.BorgCampaignBonus = campaignBonus;
		JSONObject unlockAbilityJson = json.GetJSONObject("unlockAbilityMonster");
		// Each key is a number in string form that becomes the dictionary key. Its object is
		// parsed by the unlock ability type.
		if (unlockAbilityJson.keys != null)
		{
			List<string>.Enumerator unlockEnumerator = unlockAbilityJson.keys.GetEnumerator();
			while (unlockEnumerator.MoveNext())
			{
				string monsterKey = unlockEnumerator.Current;
				response_WORLD_START_DUNGEON_UNLOCK_ABILITY unlockAbility = new response_WORLD_START_DUNGEON_UNLOCK_ABILITY(unlockAbilityJson.GetJSONObject(monsterKey));
				this.unlockAbilityMonster.Add(int.Parse(monsterKey), unlockAbility);
			}
		}
		JSONObject deckJson = json.GetJSONObject("deck");
		// Both a zero-length array and a value that is not an array take the else branch, which
		// stores an empty array rather than null.
		if (deckJson.IsArray && deckJson.Count > 0)
		{
			this.deck = new response_WORLD_START_DUNGEON_DECK_MONSTER[deckJson.Count];
			for (int i = 0; i < deckJson.Count; i++)
			{
				this.deck[i] = new response_WORLD_START_DUNGEON_DECK_MONSTER(deckJson[i]);
				// Each deck monster's own asset list, which includes its weapon bundle when it has
				// one, is copied into the shared list right after that monster is parsed.
				foreach (response_GET_ASSET_BUNDLE_INFO_ITEM deckAsset in this.deck[i].assetBundle)
				{
					this.assetBundleVersionList.Add(deckAsset);
				}
			}
		}
		else
		{
			this.deck = new response_WORLD_START_DUNGEON_DECK_MONSTER[0];
		}
		// BattleArtifactData reads its data from the top-level response object rather than from a
		// nested section. The list is stored as an array for DungeonStartData.DeckArtifacts.
		List<BattleArtifactData> artifactList = BattleArtifactData.CreateListByJson(json, false);
		this.m_battleArtifactDatas = artifactList.ToArray();
		JSONObject floorJson = json.GetJSONObject("dungeonFloor");
		// Anything failing the IsProperArray check with floorNum yields an empty floor array, not
		// null.
		if (floorJson.IsProperArray("floorNum"))
		{
			this.dungeonFloor = new response_WORLD_START_DUNGEON_FLOOR[floorJson.Count];
			for (int j = 0; j < floorJson.Count; j++)
			{
				this.dungeonFloor[j] = new response_WORLD_START_DUNGEON_FLOOR(floorJson[j]);
				foreach (response_GET_ASSET_BUNDLE_INFO_ITEM floorAsset in this.dungeonFloor[j].assetBundle)
				{
					this.assetBundleVersionList.Add(floorAsset);
				}
			}
		}
		else
		{
			this.dungeonFloor = new response_WORLD_START_DUNGEON_FLOOR[0];
		}
		JSONObject progressJson = json.GetJSONObject("dungeonProgress");
		// A missing section leaves the dictionary empty. Each key must parse as an int and appear
		// once, or the constructor throws.
		if (progressJson != null && progressJson.keys != null)
		{
			List<string>.Enumerator progressEnumerator = progressJson.keys.GetEnumerator();
			while (progressEnumerator.MoveNext())
			{
				string progressKey = progressEnumerator.Current;
				this.dungeonProgress.Add(int.Parse(progressKey), progressJson.GetInt(progressKey, 0));
			}
		}
		// The background supplies its id and texture name. When present, it also supplies a single
		// asset bundle, read from the lowercase key assetbundle.
		JSONObject backgroundJson = json.GetJSONObject("background");
		if (backgroundJson != null)
		{
			this.backgroundId = backgroundJson.GetInt("backgroundId", 0);
			this.backgroundTexture = backgroundJson.GetString("backgroundTexture", string.Empty);
			JSONObject backgroundAssetJson = backgroundJson.GetJSONObject("assetbundle");
			if (backgroundAssetJson != null)
			{
				this.assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(backgroundAssetJson, false, 0));
			}
		}
		JSONObject bgmJson = json.GetJSONObject("bgm");
		// A value whose string form is "null" counts as absent, so the default BGM object from the
		// field initializer is kept.
		if (bgmJson != null && bgmJson.ToString() != "null")
		{
			this.bgm = new response_WORLD_START_DUNGEON_BGM(bgmJson);
			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM bgmAsset in this.bgm.assetBundle)
			{
				this.assetBundleVersionList.Add(bgmAsset);
			}
		}
		JSONObject bossBgmJson = json.GetJSONObject("bossBgm");
		if (bossBgmJson != null && bossBgmJson.ToString() != "null")
		{
			this.bossBgm = new response_WORLD_START_DUNGEON_BGM(bossBgmJson);
			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM bossBgmAsset in this.bossBgm.assetBundle)
			{
				this.assetBundleVersionList.Add(bossBgmAsset);
			}
		}
		JSONObject bossLastBgmJson = json.GetJSONObject("bossLastBgm");
		if (bossLastBgmJson != null && bossLastBgmJson.ToString() != "null")
		{
			this.bossLastBgm = new response_WORLD_START_DUNGEON_BGM(bossLastBgmJson);
			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM bossLastBgmAsset in this.bossLastBgm.assetBundle)
			{
				this.assetBundleVersionList.Add(bossLastBgmAsset);
			}
		}
		JSONObject episodeBossBgmJson = json.GetJSONObject("episodeBossBgm");
		// This slot additionally skips an empty object, which the three checks above would accept
		// and parse.
		if (episodeBossBgmJson != null && episodeBossBgmJson.ToString() != "null" && !episodeBossBgmJson.IsEmpty)
		{
			this.episodeBossBgm = new response_WORLD_START_DUNGEON_BGM(episodeBossBgmJson);
			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM episodeBossBgmAsset in this.episodeBossBgm.assetBundle)
			{
				this.assetBundleVersionList.Add(episodeBossBgmAsset);
			}
		}
		JSONObject eventSkillJson = json.GetJSONObject("eventSkillPointInfo");
		// Patterns are added only when the section passes IsProperArray with puzzleParam;
		// otherwise the list stays empty.
		if (eventSkillJson != null && eventSkillJson.IsProperArray("puzzleParam"))
		{
			for (int k = 0; k < eventSkillJson.Count; k++)
			{
				this.eventSkillPatternList.Add(new EventSkillPatternData(eventSkillJson[k]));
			}
		}
		if (json.HasField("eventSettingInfo"))
		{
			// EventSettingInfoData is built from the whole response, not from the eventSettingInfo
			// value itself. Without that key the field stays null.
			this.eventSettingInfoData = new EventSettingInfoData(json);
		}
		this.eventId = json.GetInt("eventId", 0);
		// The solo tower score table is replaced on every dungeon start. Scores from an earlier
		// response are therefore dropped even when this response has no bestScore section.
		masterDataManager.Instance.worldQuestData.soloTowerScoreData = new SoloTowerScoreData();
		if (json.HasField("bestScore"))
		{
			JSONObject bestScoreJson = json.GetJSONObject("bestScore");
			if (bestScoreJson != null && bestScoreJson.keys != null)
			{
				List<string>.Enumerator bestScoreEnumerator = bestScoreJson.keys.GetEnumerator();
				while (bestScoreEnumerator.MoveNext())
				{
					string scoreKey = bestScoreEnumerator.Current;
					int bestScore = bestScoreJson.GetInt(scoreKey, 0);
					// Example: a bestScore entry "3": 1200 becomes AddBestScore(3, 1200).
					masterDataManager.Instance.worldQuestData.soloTowerScoreData.AddBestScore(int.Parse(scoreKey), bestScore);
				}
			}
		}
		// pieceCall is positional: index 0 fire, 1 water, 2 glass, 3 light, 4 dark. A shorter
		// array leaves the remaining counts at 0, and entries past index 4 are ignored. For
		// example, [2, 0, 1] sets fire 2, water 0 and glass 1, with light and dark staying 0.
		this.callList = json.GetIntArray("pieceCall");
		for (int l = 0; l < this.callList.Length; l++)
		{
			if (l == 0)
			{
				this.callFire = this.callList[l];
			}
			else if (l == 1)
			{
				this.callWater = this.callList[l];
			}
			else if (l == 2)
			{
				this.callGlass = this.callList[l];
			}
			else if (l == 3)
			{
				this.callLight = this.callList[l];
			}
			else if (l == 4)
			{
				this.callDark = this.callList[l];
			}
		}
		this.brotherAbility = json.GetInt("brotherAbility", 0);
		this.brotherAbilityName = json.GetString("brotherAbilityName", string.Empty);
		this.brotherAbilityIdList = json.GetIntArray("brotherAbilityIdList");
		this.gameOverHint = json.GetString("hint", string.Empty);
		this.weatherType = json.GetInt("weatherType", 0);
		this.bossWeatherType = json.GetInt("bossWeatherType", 0);
		// Created fresh here, so DungeonStartData receives an empty dictionary rather than null
		// when the section is absent.
		this.dungeonEnemySkill = new Dictionary<int, List<int>>();
		JSONObject enemySkillJson = json.GetJSONObject("dungeonEnemySkill");
		if (enemySkillJson != null && enemySkillJson.keys != null)
		{
			using (List<string>.Enumerator enemySkillEnumerator = enemySkillJson.keys.GetEnumerator())
			{
				while (enemySkillEnumerator.MoveNext())
				{
					string skillstr = enemySkillEnumerator.Current;
					int[] skillIds = enemySkillJson.GetIntArray(skillstr);
					// A key whose array is empty is skipped before int.Parse runs on it.
					if (skillIds.Length > 0)
					{
						List<int> skillList = new List<int>();
						for (int m = 0; m < skillIds.Length; m++)
						{
							skillList.Add(skillIds[m]);
						}
						int key = int.Parse(skillstr);
						// Zero and negative keys are dropped. For example, "0": [5] is skipped,
						// while "12": [5, 7] is stored as 12 -> [5, 7]. A repeated positive key
						// makes Add throw.
						if (skillList.Count > 0 && key > 0)
						{
							this.dungeonEnemySkill.Add(key, skillList);
						}
					}
				}
			}
		}
		this.m_battleStageLimitTurn = json.GetInt("stageLimitTurn", 0);
		this.m_battleStageLimitAlertTurn = json.GetInt("stageLimitAlertTurn", 0);
		this.m_battleStageSave = json.GetInt("stageSave", 0);
		// Save data is read only for the value 1. Any other value, such as 0 or 2, leaves
		// m_battleStageSaveInfo null, and that null is passed on to DungeonStartData.
		if (this.m_battleStageSave == 1)
		{
			this.m_battleStageSaveInfo = new BattleStageSaveInfo(json.GetJSONObject("stageSaveData"));
		}
		this.m_ctrlQuestSettingBf = json.GetInt("ctrlQuestSettingBf", 0);
		this.m_ctrlStageSettingBf = json.GetInt("ctrlStageSettingBf", 0);
		this.m_ctrlBossSettingBf = json.GetInt("ctrlBossBattleSettingBf", 0);
		this.m_extraEpisodeMonsterCategoryId = json.GetInt("extraEpisodeMonsterCategoryId", 0);
		JSONObject encounterJson = json.GetJSONObject("encounterInfo");
		// Encounter, guild raid, break and collabo info are never left null. A missing, "null" or
		// empty section builds the object from null instead.
		if (encounterJson != null && encounterJson.ToString() != "null" && !encounterJson.IsEmpty)
		{
			this.m_encounterInfo = new BattleEncounterInfo(encounterJson);
		}
		else
		{
			this.m_encounterInfo = new BattleEncounterInfo(null);
		}
		JSONObject guildRaidJson = json.GetJSONObject("guildRaidInfo");
		if (guildRaidJson != null && guildRaidJson.ToString() != "null" && !guildRaidJson.IsEmpty)
		{
			this.m_guildRaidInfo = new BattleGuildRaidInfo(guildRaidJson);
		}
		else
		{
			this.m_guildRaidInfo = new BattleGuildRaidInfo(null);
		}
		this.m_possessionKillerMonsterList.Clear();
		JSONObject killerMonsterJson = json.GetJSONObject("possessionKillerMonsterList");
		// Each killer monster is added, and then its assetList entries are appended to the shared
		// list. A section that is not an array adds neither.
		if (killerMonsterJson != null && killerMonsterJson.ToString() != "null" && killerMonsterJson.IsArray)
		{
			for (int killerIndex = 0; killerIndex < killerMonsterJson.Count; killerIndex++)
			{
				this.m_possessionKillerMonsterList.Add(new BattlePossessionKillerMonsterInfo(killerMonsterJson[killerIndex]));
				JSONObject killerAssetJson = killerMonsterJson[killerIndex].GetJSONObject("assetList");
				if (killerAssetJson != null && killerAssetJson.ToString() != "null" && killerAssetJson.IsArray)
				{
					for (int n = 0; n < killerAssetJson.Count; n++)
					{
						this.assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(killerAssetJson[n], false, 0));
					}
				}
			}
		}
		JSONObject breakInfoJson = json.GetJSONObject("breakInfo");
		if (breakInfoJson != null && breakInfoJson.ToString() != "null" && !breakInfoJson.IsEmpty)
		{
			this.m_battleBreakInfo = new BattleBreakInfo(breakInfoJson);
		}
		else
		{
			this.m_battleBreakInfo = new BattleBreakInfo(null);
		}
		JSONObject battleAssetJson = json.GetJSONObject("battleAssetBundleList");
		// Battle-wide asset bundles are appended after all per-monster and per-floor entries, so
		// they lose to an earlier entry with the same file name.
		if (battleAssetJson != null && battleAssetJson.ToString() != "null" && battleAssetJson.IsArray)
		{
			for (int assetIndex = 0; assetIndex < battleAssetJson.Count; assetIndex++)
			{
				this.assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(battleAssetJson[assetIndex], false, 0));
			}
		}
		JSONObject collaboJson = json.GetJSONObject("collaboScoreStageInfo");
		if (collaboJson != null && collaboJson.ToString() != "null" && !collaboJson.IsEmpty)
		{
			this.m_collaboScoreStageInfo = new BattleCollaboScoreStageInfo(collaboJson);
			// The collabo stage contributes asset bundles only through its result BGM, and only
			// when ResultBgmInfo exists.
			if (this.m_collaboScoreStageInfo.ResultBgmInfo != null)
			{
				foreach (response_GET_ASSET_BUNDLE_INFO_ITEM resultBgmAsset in this.m_collaboScoreStageInfo.ResultBgmInfo.assetBundle)
				{
					this.assetBundleVersionList.Add(resultBgmAsset);
				}
			}
		}
		else
		{
			this.m_collaboScoreStageInfo = new BattleCollaboScoreStageInfo(null);
		}
	}

	/// <summary>
	/// Builds a new DungeonStartData on each call. Deck monsters, floors, BGM slots and unlock
	/// abilities are converted into new runtime objects. The dictionaries, lists, arrays and info
	/// objects are assigned by reference, so DungeonStartData shares them with this response.
	/// </summary>
	public DungeonStartData CreateDungeonStartData()
	{
		DungeonStartData dungeonStartData = new DungeonStartData();
		dungeonStartData.ClearBorderTurn = this.clearBorderTurn;
		dungeonStartData.Continuous = this.continuous;
		dungeonStartData.backgroundId = this.backgroundId;
		dungeonStartData.backgroundTexture = this.backgroundTexture;
		dungeonStartData.treasureBox = this.treasureBox;
		dungeonStartData.ExpView = this.expView;
		dungeonStartData.RandomSeed = this.randomSeed;
		dungeonStartData.eventId = this.eventId;
		dungeonStartData.sendLog = this.sendLog;
		dungeonStartData.ContinueDropRatio = this.continueDropRatio;
		dungeonStartData.BossLastBgmBorder = this.bossLastBgmBorder;
		dungeonStartData.EventItemUse = this.eventItemUse;
		dungeonStartData.DeckArtifacts = this.m_battleArtifactDatas;
		// deck and dungeonFloor are always arrays after construction, so their lengths are read
		// directly.
		DungeonDeckMonster[] deckMonsters = new DungeonDeckMonster[this.deck.Length];
		for (int i = 0; i < this.deck.Length; i++)
		{
			deckMonsters[i] = this.deck[i].CreateDungeonDeckMonster();
		}
		dungeonStartData.DeckMonsters = deckMonsters;
		DungeonFloor[] floors = new DungeonFloor[this.dungeonFloor.Length];
		for (int j = 0; j < this.dungeonFloor.Length; j++)
		{
			floors[j] = this.dungeonFloor[j].CreateDungeonFloor();
		}
		dungeonStartData.Floors = floors;
		dungeonStartData.bgm = this.bgm.CreateDungeonBgmData();
		dungeonStartData.bossBgm = this.bossBgm.CreateDungeonBgmData();
		dungeonStartData.bossLastBgm = this.bossLastBgm.CreateDungeonBgmData();
		dungeonStartData.episodeBossBgm = this.episodeBossBgm.CreateDungeonBgmData();
		dungeonStartData.dungeonProgress = this.dungeonProgress;
		// A new dictionary with the same keys. Each value is converted by its own
		// CreateDungeonUnlockAbilityData.
		Dictionary<int, DungeonUnlockAbilityData> unlockAbilityList = new Dictionary<int, DungeonUnlockAbilityData>();
		using (Dictionary<int, response_WORLD_START_DUNGEON_UNLOCK_ABILITY>.KeyCollection.Enumerator enumerator = this.unlockAbilityMonster.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int key = enumerator.Current;
				unlockAbilityList.Add(key, this.unlockAbilityMonster[key].CreateDungeonUnlockAbilityData());
			}
		}
		dungeonStartData.unlockAbilityList = unlockAbilityList;
		dungeonStartData.eventSkillPatternList = this.eventSkillPatternList;
		dungeonStartData.eventSettingInfoData = this.eventSettingInfoData;
		dungeonStartData.CallFire = this.callFire;
		dungeonStartData.CallWater = this.callWater;
		dungeonStartData.CallGlass = this.callGlass;
		dungeonStartData.CallLight = this.callLight;
		dungeonStartData.CallDark = this.callDark;
		dungeonStartData.BrotherAbility = this.brotherAbility;
		dungeonStartData.BrotherAbilityName = this.brotherAbilityName;
		dungeonStartData.BrotherAbilityIdList = this.brotherAbilityIdList;
		dungeonStartData.GameOverHint = this.gameOverHint;
		dungeonStartData.WeatherType = this.weatherType;
		dungeonStartData.BossWeatherType = this.bossWeatherType;
		dungeonStartData.DungeonEnemySkill = this.dungeonEnemySkill;
		dungeonStartData.StageLimitTurn = this.m_battleStageLimitTurn;
		dungeonStartData.StageLimitAlertTurn = this.m_battleStageLimitAlertTurn;
		dungeonStartData.StageSave = this.m_battleStageSave;
		dungeonStartData.StageSaveInfo = this.m_battleStageSaveInfo;
		dungeonStartData.CtrlQuestSettingBf = this.m_ctrlQuestSettingBf;
		dungeonStartData.CtrlStageSettingBf = this.m_ctrlStageSettingBf;
		dungeonStartData.CtrlBossSettingBf = this.m_ctrlBossSettingBf;
		dungeonStartData.ExtraEpisodeMonsterCategoryId = this.m_extraEpisodeMonsterCategoryId;
		dungeonStartData.EncounterInfo = this.m_encounterInfo;
		dungeonStartData.GuildRaidInfo = this.m_guildRaidInfo;
		dungeonStartData.PossessionKillerMonsterList = this.m_possessionKillerMonsterList;
		dungeonStartData.BattleBreakInfo = this.m_battleBreakInfo;
		dungeonStartData.CollaboScoreStageInfo = m_collaboScoreStageInfo;
		return dungeonStartData;
	}

	/// <summary>
	/// Reduces assetBundleVersionList to one entry per FileName, skipping null entries. The first
	/// occurrence wins. For example, if a deck monster and a floor both list the same file, the
	/// deck's entry is kept because it was added first.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		Dictionary<string, AssetBundleVersionInfo> versionInfoDict = new Dictionary<string, AssetBundleVersionInfo>();
		for (int i = 0; i < this.assetBundleVersionList.Count; i++)
		{
			if (this.assetBundleVersionList[i] != null)
			{
				AssetBundleVersionInfo assetBundleVersionInfo = this.assetBundleVersionList[i].CreateAssetBundleVersionInfo();
				if (!versionInfoDict.ContainsKey(assetBundleVersionInfo.FileName))
				{
					versionInfoDict.Add(assetBundleVersionInfo.FileName, assetBundleVersionInfo);
				}
			}
		}
		return versionInfoDict;
	}
}
