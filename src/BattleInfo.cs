/*
 * Carries the settings for one battle stage. These include ids and name, turn limits, attack
 * coefficients, four BGM sets, background and puzzle board strings, stage attribute values, and
 * references to optional sub-objects such as stage save, encounter, guild raid and break data. The
 * parameterless constructor zeroes or empties most fields and leaves the sub-objects null. Callers
 * then fill every value through setters. Two getters turn '_'-separated strings into int arrays on
 * each read.
 */
using System;
using System.Collections.Generic;

public class BattleInfo
{
	private int dungeon_id;
	private int arena_battle_id;
	private string stage_name;
	private int clear_border_turn;
	private int floorMax;
	private int randomSeed;
	/// <summary>
	/// turnLimit, battleLimitTurn and m_stageLimitTurn are separate values. Nothing in this class
	/// derives one from another or keeps them in step.
	/// </summary>
	private int turnLimit;
	private int pieceCoefficient;
	private int comboCoefficient;
	/// <summary>
	/// The normal, bad and good attack coefficients are three separate ints, all 0 after
	/// construction; this class applies none of them itself.
	/// </summary>
	private int attackCoefficientNormal;
	private int attackCoefficientBad;
	private int attackCoefficientGood;
	private int turnChangeType;
	/// <summary>
	/// The three first-refresh fields, battleLimitTurn and the three reversal fields are not set in
	/// the constructor. They hold the int default 0 until they are assigned.
	/// </summary>
	private int firstRefresh;
	private int firstRefreshBoarderNum;
	private int firstRefreshNum;
	private int battleLimitTurn;
	private int reversal;
	private int reversalValue1;
	private int reversalValue2;
	/// <summary>
	/// Each BGM set pairs an int id with float start and loop values. The constructor zeroes the
	/// normal, boss and boss-last sets. bossLastBgmBorder and the episode boss set keep the
	/// language defaults 0 and 0f.
	/// </summary>
	private int bgmId;
	private float bgmStart;
	private float bgmLoop;
	private int bossBgmId;
	private float bossBgmStart;
	private float bossBgmLoop;
	private int bossLastBgmId;
	private float bossLastBgmStart;
	private float bossLastBgmLoop;
	private int bossLastBgmBorder;
	private int episodeBossBgmId;
	private float episodeBossBgmStart;
	private float episodeBossBgmLoop;
	/// <summary>
	/// animationType, continuous, treasure, expView and sendLog are not set in the constructor, so
	/// they start at 0 or false.
	/// </summary>
	private int animationType;
	private int continuous;
	private bool treasure;
	private int expView;
	private bool sendLog;
	/// <summary>
	/// Holds '_'-separated ints that Background_param_Array reads. It is separate from
	/// background_id, which nothing here derives from it.
	/// </summary>
	private string background;
	private int background_id;
	private string puzzle_board_form;
	private int callFire;
	private int callWater;
	private int callGlass;
	private int callLight;
	private int callDark;
	private int stageAttribute;
	private int stageAttributeValue;
	private int continueDropRatio;
	private int eventItemUse;
	private int abilityHpCoefficient;
	private int brotherAbility;
	private string brotherAbilityName;
	/// <summary>
	/// Null after construction, unlike brotherAbilityName, which starts empty, so readers of
	/// BrotherAbilityIdList must allow for null.
	/// </summary>
	private int[] brotherAbilityIdList;
	private string gameOverHint;
	private int weatherType;
	private int bossWeatherType;
	/// <summary>
	/// Never created by this class. It stays null until DungeonEnemySkill is assigned, and the
	/// getter hands back the same dictionary, so changes made through it change this BattleInfo.
	/// </summary>
	private Dictionary<int, List<int>> dungeonEnemySkill;
	private int m_stageLimitTurn;
	private int m_stageLimitAlertTurn;
	private int m_stageSave;
	/// <summary>
	/// m_stageSaveInfo and the other sub-object references below (encounter, guild raid, killer
	/// monster list, break and collabo score info) start null. Callers must assign them before
	/// reading through them, and must assign the list before adding to it.
	/// </summary>
	private BattleStageSaveInfo m_stageSaveInfo;
	private int m_ctrlQuestSettingBf;
	private int m_ctrlStageSettingBf;
	private int m_ctrlBossSettingBf;
	private int m_extraEpisodeMonsterCategoryId;
	private BattleEncounterInfo m_encounterInfo;
	private BattleGuildRaidInfo m_guildRaidInfo;
	private List<BattlePossessionKillerMonsterInfo> m_possessionKillerMonsterList;
	private BattleBreakInfo m_battleBreakInfo;
	private int m_guildWarBattleEndUxTime;
	private BattleCollaboScoreStageInfo m_collaboScoreStageInfo;

	public int DungeonId
	{
		get
		{
			return this.dungeon_id;
		}
		set
		{
			this.dungeon_id = value;
		}
	}

	public int arenaBattleId
	{
		get
		{
			return this.arena_battle_id;
		}
		set
		{
			this.arena_battle_id = value;
		}
	}

	public string StageName
	{
		get
		{
			return this.stage_name;
		}
		set
		{
			this.stage_name = value;
		}
	}

	public int ClearBorderTurn
	{
		get
		{
			return this.clear_border_turn;
		}
		set
		{
			this.clear_border_turn = value;
		}
	}

	public int FloorMax
	{
		get
		{
			return this.floorMax;
		}
		set
		{
			this.floorMax = value;
		}
	}

	/// <summary>
	/// Starts at 0. This class only stores the seed and never creates a random generator from it.
	/// </summary>
	public int RandomSeed
	{
		get
		{
			return this.randomSeed;
		}
		set
		{
			this.randomSeed = value;
		}
	}

	public int TurnLimit
	{
		get
		{
			return this.turnLimit;
		}
		set
		{
			this.turnLimit = value;
		}
	}

	public int PieceCoefficient
	{
		get
		{
			return this.pieceCoefficient;
		}
		set
		{
			this.pieceCoefficient = value;
		}
	}

	public int ComboCoefficient
	{
		get
		{
			return this.comboCoefficient;
		}
		set
		{
			this.comboCoefficient = value;
		}
	}

	public int AttackCoefficientNormal
	{
		get
		{
			return this.attackCoefficientNormal;
		}
		set
		{
			this.attackCoefficientNormal = value;
		}
	}

	public int AttackCoefficientBad
	{
		get
		{
			return this.attackCoefficientBad;
		}
		set
		{
			this.attackCoefficientBad = value;
		}
	}

	public int AttackCoefficientGood
	{
		get
		{
			return this.attackCoefficientGood;
		}
		set
		{
			this.attackCoefficientGood = value;
		}
	}

	public int TurnChangeType
	{
		get
		{
			return this.turnChangeType;
		}
		set
		{
			this.turnChangeType = value;
		}
	}

	public int FirstRefresh
	{
		get
		{
			return this.firstRefresh;
		}
		set
		{
			this.firstRefresh = value;
		}
	}

	public int FirstRefreshBoarderNum
	{
		get
		{
			return this.firstRefreshBoarderNum;
		}
		set
		{
			this.firstRefreshBoarderNum = value;
		}
	}

	public int FirstRefreshNum
	{
		get
		{
			return this.firstRefreshNum;
		}
		set
		{
			this.firstRefreshNum = value;
		}
	}

	public int BattleLimitTurn
	{
		get
		{
			return this.battleLimitTurn;
		}
		set
		{
			this.battleLimitTurn = value;
		}
	}

	public int Reversal
	{
		get
		{
			return this.reversal;
		}
		set
		{
			this.reversal = value;
		}
	}

	public int ReversalValue1
	{
		get
		{
			return this.reversalValue1;
		}
		set
		{
			this.reversalValue1 = value;
		}
	}

	public int ReversalValue2
	{
		get
		{
			return this.reversalValue2;
		}
		set
		{
			this.reversalValue2 = value;
		}
	}

	public int BgmId
	{
		get
		{
			return this.bgmId;
		}
		set
		{
			this.bgmId = value;
		}
	}

	public float BgmStart
	{
		get
		{
			return this.bgmStart;
		}
		set
		{
			this.bgmStart = value;
		}
	}

	public float BgmLoop
	{
		get
		{
			return this.bgmLoop;
		}
		set
		{
			this.bgmLoop = value;
		}
	}

	public int BossBgmId
	{
		get
		{
			return this.bossBgmId;
		}
		set
		{
			this.bossBgmId = value;
		}
	}

	public float BossBgmStart
	{
		get
		{
			return this.bossBgmStart;
		}
		set
		{
			this.bossBgmStart = value;
		}
	}

	public float BossBgmLoop
	{
		get
		{
			return this.bossBgmLoop;
		}
		set
		{
			this.bossBgmLoop = value;
		}
	}

	public int BossLastBgmId
	{
		get
		{
			return this.bossLastBgmId;
		}
		set
		{
			this.bossLastBgmId = value;
		}
	}

	public float BossLastBgmStart
	{
		get
		{
			return this.bossLastBgmStart;
		}
		set
		{
			this.bossLastBgmStart = value;
		}
	}

	public float BossLastBgmLoop
	{
		get
		{
			return this.bossLastBgmLoop;
		}
		set
		{
			this.bossLastBgmLoop = value;
		}
	}

	public int BossLastBgmBorder
	{
		get
		{
			return this.bossLastBgmBorder;
		}
		set
		{
			this.bossLastBgmBorder = value;
		}
	}

	public int EpisodeBossBgmId
	{
		get
		{
			return this.episodeBossBgmId;
		}
		set
		{
			this.episodeBossBgmId = value;
		}
	}

	public float EpisodeBossBgmStart
	{
		get
		{
			return this.episodeBossBgmStart;
		}
		set
		{
			this.episodeBossBgmStart = value;
		}
	}

	public float EpisodeBossBgmLoop
	{
		get
		{
			return this.episodeBossBgmLoop;
		}
		set
		{
			this.episodeBossBgmLoop = value;
		}
	}

	public int AnimationType
	{
		get
		{
			return this.animationType;
		}
		set
		{
			this.animationType = value;
		}
	}

	public int Continuous
	{
		get
		{
			return this.continuous;
		}
		set
		{
			this.continuous = value;
		}
	}

	public bool Treasure
	{
		get
		{
			return this.treasure;
		}
		set
		{
			this.treasure = value;
		}
	}

	public int ExpView
	{
		get
		{
			return this.expView;
		}
		set
		{
			this.expView = value;
		}
	}

	public bool SendLog
	{
		get
		{
			return this.sendLog;
		}
		set
		{
			this.sendLog = value;
		}
	}

	public string Background
	{
		get
		{
			return this.background;
		}
		set
		{
			this.background = value;
		}
	}

	/// <summary>
	/// Splits background on '_' and parses each part, storing 0 for any part that is not an int, so
	/// "10_b_3" gives [10, 0, 3]. A null background returns null, while the constructor's empty
	/// string gives [0]. Each read builds a fresh array, so editing the result leaves background
	/// unchanged.
	/// </summary>
	public int[] Background_param_Array
	{
		get
		{
			if (this.background == null)
			{
				return null;
			}
			char[] c = new char[1];
			c[0] = '_';
			string[] array = this.background.Split(c);
			int[] array2 = new int[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				int num;
				if (int.TryParse(array[i], out num))
				{
					array2[i] = num;
				}
				else
				{
					array2[i] = 0;
				}
			}
			return array2;
		}
	}

	public int BackgroundId
	{
		get
		{
			return this.background_id;
		}
		set
		{
			this.background_id = value;
		}
	}

	public string Puzzle_board_form
	{
		get
		{
			return this.puzzle_board_form;
		}
		set
		{
			this.puzzle_board_form = value;
		}
	}

	/// <summary>
	/// Uses the same parsing as Background_param_Array but has no null check, so puzzle_board_form
	/// must not be null. Empty parts are kept, so "1__2" gives [1, 0, 2], and the default "0" gives
	/// [0].
	/// </summary>
	public int[] Puzzle_board_form_Array
	{
		get
		{
			char[] c = new char[1];
			c[0] = '_';
			string[] array = this.puzzle_board_form.Split(c);
			int[] array2 = new int[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				int num;
				if (int.TryParse(array[i], out num))
				{
					array2[i] = num;
				}
				else
				{
					array2[i] = 0;
				}
			}
			return array2;
		}
	}

	public int CallFire
	{
		get
		{
			return this.callFire;
		}
		set
		{
			this.callFire = value;
		}
	}

	public int CallWater
	{
		get
		{
			return this.callWater;
		}
		set
		{
			this.callWater = value;
		}
	}

	public int CallGlass
	{
		get
		{
			return this.callGlass;
		}
		set
		{
			this.callGlass = value;
		}
	}

	public int CallLight
	{
		get
		{
			return this.callLight;
		}
		set
		{
			this.callLight = value;
		}
	}

	public int CallDark
	{
		get
		{
			return this.callDark;
		}
		set
		{
			this.callDark = value;
		}
	}

	public int StageAttribute
	{
		get
		{
			return this.stageAttribute;
		}
		set
		{
			this.stageAttribute = value;
		}
	}

	public int StageAttributeValue
	{
		get
		{
			return this.stageAttributeValue;
		}
		set
		{
			this.stageAttributeValue = value;
		}
	}

	public int ContinueDropRatio
	{
		get
		{
			return this.continueDropRatio;
		}
		set
		{
			this.continueDropRatio = value;
		}
	}

	public int EventItemUse
	{
		get
		{
			return this.eventItemUse;
		}
		set
		{
			this.eventItemUse = value;
		}
	}

	public int AbilityHpCoefficient
	{
		get
		{
			return this.abilityHpCoefficient;
		}
		set
		{
			this.abilityHpCoefficient = value;
		}
	}

	public int BrotherAbility
	{
		get
		{
			return this.brotherAbility;
		}
		set
		{
			this.brotherAbility = value;
		}
	}

	public string BrotherAbilityName
	{
		get
		{
			return this.brotherAbilityName;
		}
		set
		{
			this.brotherAbilityName = value;
		}
	}

	/// <summary>
	/// Returns the stored array itself, so element changes made by a caller show up in this object.
	/// </summary>
	public int[] BrotherAbilityIdList
	{
		get
		{
			return this.brotherAbilityIdList;
		}
		set
		{
			this.brotherAbilityIdList = value;
		}
	}

	public string GameOverHint
	{
		get
		{
			return this.gameOverHint;
		}
		set
		{
			this.gameOverHint = value;
		}
	}

	public int WeatherType
	{
		get
		{
			return this.weatherType;
		}
		set
		{
			this.weatherType = value;
		}
	}

	public int BossWeatherType
	{
		get
		{
			return this.bossWeatherType;
		}
		set
		{
			this.bossWeatherType = value;
		}
	}

	public Dictionary<int, List<int>> DungeonEnemySkill
	{
		get
		{
			return this.dungeonEnemySkill;
		}
		set
		{
			this.dungeonEnemySkill = value;
		}
	}

	public int StageLimitTurn
	{
		get
		{
			return this.m_stageLimitTurn;
		}
		set
		{
			this.m_stageLimitTurn = value;
		}
	}

	/// <summary>
	/// Stored on its own, with no check that ties it to StageLimitTurn.
	/// </summary>
	public int StageLimitAlertTurn
	{
		get
		{
			return this.m_stageLimitAlertTurn;
		}
		set
		{
			this.m_stageLimitAlertTurn = value;
		}
	}

	public int StageSave
	{
		get
		{
			return this.m_stageSave;
		}
		set
		{
			this.m_stageSave = value;
		}
	}

	public BattleStageSaveInfo StageSaveInfo
	{
		get
		{
			return this.m_stageSaveInfo;
		}
		set
		{
			this.m_stageSaveInfo = value;
		}
	}

	public int CtrlQuestSettingBf
	{
		get
		{
			return this.m_ctrlQuestSettingBf;
		}
		set
		{
			this.m_ctrlQuestSettingBf = value;
		}
	}

	public int CtrlStageSettingBf
	{
		get
		{
			return this.m_ctrlStageSettingBf;
		}
		set
		{
			this.m_ctrlStageSettingBf = value;
		}
	}

	public int CtrlBossSettingBf
	{
		get
		{
			return this.m_ctrlBossSettingBf;
		}
		set
		{
			this.m_ctrlBossSettingBf = value;
		}
	}

	public int ExtraEpisodeMonsterCategoryId
	{
		get
		{
			return this.m_extraEpisodeMonsterCategoryId;
		}
		set
		{
			this.m_extraEpisodeMonsterCategoryId = value;
		}
	}

	public BattleEncounterInfo EncounterInfo
	{
		get
		{
			return this.m_encounterInfo;
		}
		set
		{
			this.m_encounterInfo = value;
		}
	}

	public BattleGuildRaidInfo GuildRaidInfo
	{
		get
		{
			return this.m_guildRaidInfo;
		}
		set
		{
			this.m_guildRaidInfo = value;
		}
	}

	/// <summary>
	/// Returns the list reference as stored, which is null until it is assigned.
	/// </summary>
	public List<BattlePossessionKillerMonsterInfo> PossessionKillerMonsterList
	{
		get
		{
			return this.m_possessionKillerMonsterList;
		}
		set
		{
			this.m_possessionKillerMonsterList = value;
		}
	}

	public BattleBreakInfo BattleBreakInfo
	{
		get
		{
			return this.m_battleBreakInfo;
		}
		set
		{
			this.m_battleBreakInfo = value;
		}
	}

	public int GuildWarBattleEndUxTime
	{
		get
		{
			return this.m_guildWarBattleEndUxTime;
		}
		set
		{
			this.m_guildWarBattleEndUxTime = value;
		}
	}

	public BattleCollaboScoreStageInfo CollaboScoreStageInfo
	{
		get
		{
			return this.m_collaboScoreStageInfo;
		}
		set
		{
			this.m_collaboScoreStageInfo = value;
		}
	}

	/// <summary>
	/// Gives the strings empty values and the puzzle board "0", so both array getters work at once.
	/// Fields it skips keep the language defaults.
	/// </summary>
	public BattleInfo()
	{
		this.dungeon_id = 0;
		this.arena_battle_id = 0;
		this.stage_name = string.Empty;
		this.clear_border_turn = 0;
		this.floorMax = 0;
		this.randomSeed = 0;
		this.turnLimit = 0;
		this.pieceCoefficient = 0;
		this.comboCoefficient = 0;
		this.attackCoefficientNormal = 0;
		this.attackCoefficientBad = 0;
		this.attackCoefficientGood = 0;
		this.turnChangeType = 0;
		this.bgmId = 0;
		this.bgmStart = 0f;
		this.bgmLoop = 0f;
		this.bossBgmId = 0;
		this.bossBgmStart = 0f;
		this.bossBgmLoop = 0f;
		this.bossLastBgmId = 0;
		this.bossLastBgmStart = 0f;
		this.bossLastBgmLoop = 0f;
		// Empty rather than null, so Background_param_Array returns [0] here. Only an explicit
		// null assignment makes it return null.
		this.background = string.Empty;
		this.background_id = 0;
		// The default "0" keeps Puzzle_board_form_Array from calling Split on null before a real
		// board form is set.
		this.puzzle_board_form = "0";
		this.callFire = 0;
		this.callWater = 0;
		this.callGlass = 0;
		this.callLight = 0;
		this.callDark = 0;
		this.stageAttribute = 0;
		this.stageAttributeValue = 0;
		this.continueDropRatio = 0;
		this.eventItemUse = 0;
		this.abilityHpCoefficient = 0;
		this.brotherAbility = 0;
		this.brotherAbilityName = string.Empty;
		this.brotherAbilityIdList = null;
		this.gameOverHint = string.Empty;
		this.weatherType = 0;
		this.bossWeatherType = 0;
		this.m_stageLimitTurn = 0;
		this.m_stageLimitAlertTurn = 0;
		this.m_stageSave = 0;
		this.m_stageSaveInfo = null;
		this.m_ctrlQuestSettingBf = 0;
		this.m_ctrlStageSettingBf = 0;
		this.m_ctrlBossSettingBf = 0;
		this.m_extraEpisodeMonsterCategoryId = 0;
		this.m_encounterInfo = null;
		this.m_guildRaidInfo = null;
		this.m_possessionKillerMonsterList = null;
		this.m_battleBreakInfo = null;
		this.m_guildWarBattleEndUxTime = 0;
		this.m_collaboScoreStageInfo = null;
	}

	public void FixData()
	{
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(this.dungeon_id);
		if (worldStageMasterData != null)
		{
		}
	}

	public void DumpLog()
	{
	}
}
