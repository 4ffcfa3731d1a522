/*
 * Collects the settings a battle needs at its start as plain public fields, grouped into common,
 * dungeon, PvP and guild war sections. A reply fills only the fields it knows, and the rest keep
 * their defaults. The only logic is GetDiscoveryMonsterIds, which walks Floors in order and
 * collects the distinct monster ids met up to a floor count.
 */
using System.Collections.Generic;

/// <summary>
/// Everything a battle needs at its start, put together from a dungeon start reply
/// (response_WORLD_START_DUNGEON) or a PvP / guild war start reply (response_PVP_GAME_START), and
/// read by BattleData.
/// </summary>
public class DungeonStartData
{
	// 共通
	public int RandomSeed;
	public int eventId;
	public int backgroundId;
	public string backgroundTexture = string.Empty;
	public DungeonBgmData bgm;
	public DungeonBgmData bossBgm;
	public DungeonBgmData bossLastBgm;
	public DungeonBgmData episodeBossBgm;
	public int WeatherType;
	public int BossWeatherType;
	public int CallFire;
	public int CallWater;
	public int CallGlass;
	public int CallLight;
	public int CallDark;

	// 迷宮
	public int ClearBorderTurn;
	public int Continuous;
	public bool treasureBox;
	public int ExpView;
	public bool sendLog;
	public int ContinueDropRatio;
	public int BossLastBgmBorder;
	public int EventItemUse;
	public DungeonDeckMonster[] DeckMonsters;
	public BattleArtifactData[] DeckArtifacts;
	public DungeonFloor[] Floors;
	public Dictionary<int, int> dungeonProgress;
	/// <summary>
	/// This is the only collection created up front, so it is non-null even when no reply sets it;
	/// the other arrays, lists and dictionaries here stay null until assigned.
	/// </summary>
	public Dictionary<int, DungeonUnlockAbilityData> unlockAbilityList = new Dictionary<int, DungeonUnlockAbilityData>();
	public List<EventSkillPatternData> eventSkillPatternList;
	public EventSettingInfoData eventSettingInfoData;
	public int BrotherAbility;
	public string BrotherAbilityName;
	public int[] BrotherAbilityIdList;
	public string GameOverHint;
	public Dictionary<int, List<int>> DungeonEnemySkill;
	public int StageLimitTurn;
	public int StageLimitAlertTurn;
	public int StageSave;
	public BattleStageSaveInfo StageSaveInfo;
	public int CtrlQuestSettingBf;
	public int CtrlStageSettingBf;
	public int CtrlBossSettingBf;
	public int ExtraEpisodeMonsterCategoryId;
	public BattleEncounterInfo EncounterInfo;
	public BattleGuildRaidInfo GuildRaidInfo;
	public List<BattlePossessionKillerMonsterInfo> PossessionKillerMonsterList;
	public BattleBreakInfo BattleBreakInfo;
	public BattleCollaboScoreStageInfo CollaboScoreStageInfo;

	// PvP
	public int ArenaBattleId;
	public DungeonDeckMonster[] EnemyDeckMonsters;
	public BattleArtifactData[] EnemyDeckArtifacts;
	public string stageName;
	public int TurnLimit;
	public int PieceCoefficient;
	public int ComboCoefficient;
	public int AttackCoefficientNormal;
	public int AttackCoefficientBad;
	public int AttackCoefficientGood;
	public int TurnChangeType;
	public int FirstRefresh;
	public int FirstRefreshBoarderNum;
	public int FirstRefreshNum;
	public int BattleLimitTurn;
	public int Reversal;
	public int ReversalValue1;
	public int ReversalValue2;
	public string puzzleBoardForm;
	public int AbilityHpCoefficient;
	public int StageAttribute;
	public int StageAttributeValue;
	public DungeonGimmickData[] GimmickData;

	// ギルド戦
	public int GuildWarBattleEndUxTime;
	public BattlePlayerInfo PlayerInfo;
	public BattlePlayerInfo[] GuildWarEnemyPlayerInfo;
	public DungeonDeckMonster[][] GuildWarEnemyDeckMonsters;
	public BattleArtifactData[][] GuildWarEnemyDeckArtifacts;

	/// <summary>
	/// The monsters met on the floors reached (the first floorReached floors), each id once, in
	/// the order met.
	/// </summary>
	public int[] GetDiscoveryMonsterIds(int floorReached)
	{
		// Filled in first-seen order; a null Floors still yields an empty array, never null.
		List<int> ids = new List<int>();
		if (Floors == null)
		{
			return ids.ToArray();
		}
		// Both bounds stop the walk. A floorReached of 0 or less reads nothing, and a floorReached
		// past Floors.Length is cut to the floors present; with 5 floors and floorReached 3, only
		// floors 0, 1 and 2 are read.
		for (int i = 0; i < Floors.Length && i < floorReached; i++)
		{
			// A missing floor or a floor with no monster array is skipped rather than ending the
			// walk, so later floors still count.
			if (Floors[i] == null || Floors[i].Monsters == null)
			{
				continue;
			}
			foreach (DungeonFloorMonster monster in Floors[i].Monsters)
			{
				// Ids of 0 or less and repeats are dropped. If floor 0 holds 12, 12, 7 and floor 1
				// holds 7, 0, 30, the result is 12, 7, 30.
				if (monster != null && monster.MonsterId > 0 && !ids.Contains(monster.MonsterId))
				{
					ids.Add(monster.MonsterId);
				}
			}
		}
		return ids.ToArray();
	}
}
