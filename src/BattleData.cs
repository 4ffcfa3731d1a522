/*
 * Builds the battle setup for one run from the dungeon start data held in masterDataManager's
 * worldQuestData, with one public update method per mode: quest, multi quest, PvP and guild war.
 * Each update first copies the event fields through UpdateForEvent, then fills the shared
 * battleInfo and rebuilds this object's arrays. Deck monsters pass through
 * CreateBattlePlayerMonsterListFromDungeonDeckMonster, floor monsters through
 * CreateBattleEnemyListFromDungeonFloorMonster, and gimmicks through CreateBattleGimmick, and the
 * first two call FixData on each new object before returning it. The battleInfo and
 * battleEventInfo objects are reused across calls, so a field that a mode does not assign keeps
 * the value from the previous update.
 */
using UnityEngine;

/**
 * バトルで利用するデータ
 */
public class BattleData {
	/**
	 * バトルの情報
	 */
	public BattleInfo			battleInfo;

	/**
	 * マイプレイヤー情報
	 */
	public BattlePlayerInfo		battlePlayerInfo;

	/**
	 * ギルドバトル挑戦プレイヤーのプレイヤー情報
	 */
	public BattlePlayerInfo[]	battleGuildWarEnemyPlayerInfoLists;

	/**
	 * フレンドモンスターリスト
	 */
	public BattlePlayerMonsterList[]	battlePlayerMonsterLists;
	
	/**
	 * バトル挑戦プレイヤーのモンスターリスト
	 */
	public BattlePlayerMonsterList[]	battleEnemyPlayerMonsterLists;
	
	/**
	 * ギルドバトル挑戦プレイヤーのモンスターリスト
	 */
	public BattlePlayerMonsterList[][]	battleGuildWarEnemyPlayerMonsterLists;
	

	/**
	 * フロアー情報
	 */
	public BattleFloorList[]	battleFloorLists;

	/**
	 * エネミー情報
	 */
	public BattleEnemyList[]	battleEnemyLists;

	/**
	 * スコア情報
	 */
	public BattleScoreInfo		battleScoreInfo;

	/**
	 * 仕掛かるBattleEventInfo
	 */
	public BattleEventInfo		battleEventInfo;
	
	/**
	 *ギミックデータ 
	 */
	public BattleGimmickList[] 	battleGimmickLists;
	
	/**
	 * アーティファクトデータ
	 */
	public BattleArtifactData[]	battlePlayerArtifactDatas;
	/// <summary>
	/// Enemy-side artifacts for PvP. UpdateForPvP assigns this straight from EnemyDeckArtifacts,
	/// and no other method here writes it.
	/// </summary>
	public BattleArtifactData[]	battleEnemyArtifactDatas;
	/// <summary>
	/// Guild war artifacts, one inner array per enemy entry. UpdateForGuildWar assigns this as-is
	/// from GuildWarEnemyDeckArtifacts.
	/// </summary>
	public BattleArtifactData[][] battleGuildWarEnemyArtifactDatas;
	

	/**
	 * コンストラクタ
	 */
	public BattleData() {
		// Only these five fields get starting values. The player info, the enemy player monster
		// lists, the gimmick lists and the artifact arrays stay null until the matching update
		// method assigns them.
		battleInfo				= new BattleInfo();
		battleEventInfo			= new BattleEventInfo();
		battlePlayerMonsterLists	= new BattlePlayerMonsterList[0];
		battleFloorLists		= new BattleFloorList[0];
		battleEnemyLists			= new BattleEnemyList[0];
		battleScoreInfo			= new BattleScoreInfo();
	}

	/// <summary>
	/// Copies the event skill patterns, event id and event settings from the start data into the
	/// shared battleEventInfo. All four public update methods call this first. The List and
	/// settings object are reference types, so battleEventInfo ends up sharing them with the start
	/// data.
	/// </summary>
	private void UpdateForEvent() {
		DungeonStartData	data = masterDataManager.Instance.worldQuestData.dungeonStartData;

		battleEventInfo.EventSkillPatternList = data.eventSkillPatternList;
		battleEventInfo.EventId = data.eventId;
		battleEventInfo.EventSettingData = data.eventSettingInfoData;
	}
	
	/**
	 * データを更新
	 */
	public void UpdateForQuest() {
		DungeonStartData	dungeonStartData;
		int					animationType;

		dungeonStartData = masterDataManager.Instance.worldQuestData.dungeonStartData;
		// worldStoryFlg from the world quest data becomes battleInfo.AnimationType below.
		animationType    = masterDataManager.Instance.worldQuestData.worldStoryFlg;

		UpdateForEvent();

		// The dungeon id comes from the game manager's current selection, not from the start data.
		battleInfo.DungeonId				= GameManager.instance.SelectDungeonId;
		battleInfo.ClearBorderTurn			= dungeonStartData.ClearBorderTurn;
		battleInfo.Continuous				= dungeonStartData.Continuous;
		battleInfo.Treasure					= dungeonStartData.treasureBox;
		battleInfo.ExpView					= dungeonStartData.ExpView;
		battleInfo.SendLog					= dungeonStartData.sendLog;
		battleInfo.RandomSeed				= dungeonStartData.RandomSeed;
		// FloorMax is the number of floors, which matches the length of battleFloorLists built
		// below.
		battleInfo.FloorMax					= dungeonStartData.Floors.Length;
		battleInfo.BackgroundId				= dungeonStartData.backgroundId;
		battleInfo.Background				= dungeonStartData.backgroundTexture;
		battleInfo.BgmId					= dungeonStartData.bgm.bgmId;
		battleInfo.BgmStart					= dungeonStartData.bgm.start;
		battleInfo.BgmLoop					= dungeonStartData.bgm.loop;
		battleInfo.BossBgmId				= dungeonStartData.bossBgm.bgmId;
		battleInfo.BossBgmStart				= dungeonStartData.bossBgm.start;
		battleInfo.BossBgmLoop				= dungeonStartData.bossBgm.loop;
		battleInfo.BossLastBgmId			= dungeonStartData.bossLastBgm.bgmId;
		battleInfo.BossLastBgmStart			= dungeonStartData.bossLastBgm.start;
		battleInfo.BossLastBgmLoop			= dungeonStartData.bossLastBgm.loop;
		battleInfo.BossLastBgmBorder		= dungeonStartData.BossLastBgmBorder;
		battleInfo.EpisodeBossBgmId			= dungeonStartData.episodeBossBgm.bgmId;
		battleInfo.EpisodeBossBgmStart		= dungeonStartData.episodeBossBgm.start;
		battleInfo.EpisodeBossBgmLoop		= dungeonStartData.episodeBossBgm.loop;
		battleInfo.AnimationType			= animationType;
		battleInfo.ContinueDropRatio		= dungeonStartData.ContinueDropRatio;
		battleInfo.EventItemUse				= dungeonStartData.EventItemUse;
		battleInfo.WeatherType				= dungeonStartData.WeatherType;
		battleInfo.BossWeatherType			= dungeonStartData.BossWeatherType;
		battleInfo.DungeonEnemySkill		= dungeonStartData.DungeonEnemySkill;
		battleInfo.StageLimitTurn			= dungeonStartData.StageLimitTurn;
		battleInfo.StageLimitAlertTurn		= dungeonStartData.StageLimitAlertTurn;
		battleInfo.StageSave				= dungeonStartData.StageSave;
		battleInfo.StageSaveInfo			= dungeonStartData.StageSaveInfo;
		battleInfo.CtrlQuestSettingBf		= dungeonStartData.CtrlQuestSettingBf;
		battleInfo.CtrlStageSettingBf		= dungeonStartData.CtrlStageSettingBf;
		battleInfo.CtrlBossSettingBf		= dungeonStartData.CtrlBossSettingBf;
		battleInfo.ExtraEpisodeMonsterCategoryId = dungeonStartData.ExtraEpisodeMonsterCategoryId;
		battleInfo.EncounterInfo = dungeonStartData.EncounterInfo;
		battleInfo.GuildRaidInfo = dungeonStartData.GuildRaidInfo;
		battleInfo.PossessionKillerMonsterList = dungeonStartData.PossessionKillerMonsterList;
		battleInfo.BattleBreakInfo			= dungeonStartData.BattleBreakInfo;
		battleInfo.CollaboScoreStageInfo	= dungeonStartData.CollaboScoreStageInfo;

		// FixData runs on battleInfo after the fields above are set. The Call* element fields,
		// BrotherAbility and GameOverHint are only assigned near the end of this method, after
		// this call.
		battleInfo.FixData();

		// モンスター情報
		DungeonDeckMonster[] dungeonDeckMonsters;
		dungeonDeckMonsters = dungeonStartData.DeckMonsters;
		// Builds one entry per deck monster, in deck order. The loop index is passed as the id
		// argument.
		battlePlayerMonsterLists = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
		for (int ii = 0; ii < dungeonDeckMonsters.Length; ii++) {
			battlePlayerMonsterLists[ii] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[ii], ii);
		}

		// Second pass over the new entries. It looks up each monster's UserMonsterId in
		// unlockAbilityList and, on a hit, sets its arousal skill id and rate. The helper set both
		// to 0, so monsters without an entry keep 0. Only this quest path runs this pass.
		for (int ii = 0; ii < battlePlayerMonsterLists.Length; ii++) {
			if (dungeonStartData.unlockAbilityList.ContainsKey(battlePlayerMonsterLists[ii].UserMonsterId)) {
				battlePlayerMonsterLists[ii].ArousalSkillId   = dungeonStartData.unlockAbilityList[battlePlayerMonsterLists[ii].UserMonsterId].abilityId;
				battlePlayerMonsterLists[ii].ArousalSkillLot  = dungeonStartData.unlockAbilityList[battlePlayerMonsterLists[ii].UserMonsterId].rate;
			}
		}


		// 敵数
		int	floorMonsterMax = 0;
		// First pass: counts the monsters on every floor so battleEnemyLists can be sized once.
		// For example, floors holding 3, 2 and 1 monsters give an array of 6.
		DungeonFloor[] dungeonFloors = dungeonStartData.Floors;
		for (int ii = 0; ii < dungeonFloors.Length; ii++) {
			floorMonsterMax += dungeonFloors[ii].Monsters.Length;
		}

		// フロアー情報
		battleFloorLists = new BattleFloorList[dungeonFloors.Length];
		// エネミー情報
		battleEnemyLists = new BattleEnemyList[floorMonsterMax];

		// フロアー情報
		floorMonsterMax = 0;
		// floorMonsterMax was reset to 0 just above and now serves as the running write index into
		// the flat enemy array. With floors of 3, 2 and 1 monsters, floor 0 fills slots 0–2, floor
		// 1 fills 3–4 and floor 2 fills 5.
		for (int ii = 0; ii < dungeonFloors.Length; ii++) {
			battleFloorLists[ii]			= new BattleFloorList();
			battleFloorLists[ii].FloorId	= dungeonFloors[ii].FloorId;
			battleFloorLists[ii].FloorType	= (int)dungeonFloors[ii].FloorType;
			battleFloorLists[ii].FloorExp	= dungeonFloors[ii].Exp;
			// Progress defaults to 0 and is replaced only when dungeonProgress has a key for this
			// floor. The key is the floor's FloorNo, not its position ii in the array.
			battleFloorLists[ii].FloorProgress = 0;
			if (dungeonStartData.dungeonProgress.ContainsKey(dungeonFloors[ii].FloorNo)) {
				battleFloorLists[ii].FloorProgress = dungeonStartData.dungeonProgress[dungeonFloors[ii].FloorNo];
				Debug.Log("battleFloorLists[" + ii + "].FloorProgress===" + battleFloorLists[ii].FloorProgress);
			}
			battleFloorLists[ii].Puzzle_board_form = dungeonFloors[ii].Puzzle_board_form;
			battleFloorLists[ii].BattleFloorMissionList = dungeonFloors[ii].BattleFloorMissionList;
			battleFloorLists[ii].BattleFloorGimmickInfo = dungeonFloors[ii].BattleFloorGimmickInfo;
			battleFloorLists[ii].StartMessageIds = dungeonFloors[ii].StartMessageIds;
			battleFloorLists[ii].EndMessageIds   = dungeonFloors[ii].EndMessageIds;
			
			battleFloorLists[ii].StartName         = dungeonFloors[ii].StartName;
			battleFloorLists[ii].StartMessage      = dungeonFloors[ii].StartMessage;
			battleFloorLists[ii].EndName           = dungeonFloors[ii].EndName;
			battleFloorLists[ii].EndMessage        = dungeonFloors[ii].EndMessage;
			
			// FixData runs after all of this floor's fields are copied.
			battleFloorLists[ii].FixData();

			for (int jj = 0; jj < dungeonFloors[ii].Monsters.Length; jj++) {
				// The running flat index, not jj, is passed as the id, so ids are unique across
				// all floors.
				battleEnemyLists[floorMonsterMax] = CreateBattleEnemyListFromDungeonFloorMonster(dungeonFloors[ii].Monsters[jj], floorMonsterMax);
				floorMonsterMax++;
			}
		}

		battleInfo.CallFire					= dungeonStartData.CallFire;
		battleInfo.CallWater				= dungeonStartData.CallWater;
		battleInfo.CallGlass				= dungeonStartData.CallGlass;
		battleInfo.CallLight				= dungeonStartData.CallLight;
		battleInfo.CallDark					= dungeonStartData.CallDark;
		// Single-player quests force BrotherAbility to 0. UpdateForMultiQuest instead copies it
		// along with its name and id list.
		battleInfo.BrotherAbility			= 0;
		battleInfo.GameOverHint				= dungeonStartData.GameOverHint;
		
		// The artifact array is assigned by reference, not copied.
		battlePlayerArtifactDatas			= dungeonStartData.DeckArtifacts;
	}


	/**
	 * データを更新
	 */
	public void UpdateForMultiQuest() {
		// Follows the same steps as UpdateForQuest with some differences. battleInfo.DungeonId is
		// not assigned here. The stage limit, stage save, extra episode and collabo score fields
		// are cleared instead of copied. There is no arousal-skill pass over the deck. The brother
		// ability fields are copied from the start data.
		DungeonStartData	dungeonStartData;
		int					animationType;

		dungeonStartData = masterDataManager.Instance.worldQuestData.dungeonStartData;
		animationType    = masterDataManager.Instance.worldQuestData.worldStoryFlg;

		UpdateForEvent();

		battleInfo.ClearBorderTurn			= dungeonStartData.ClearBorderTurn;
		battleInfo.Continuous				= dungeonStartData.Continuous;
		battleInfo.Treasure					= dungeonStartData.treasureBox;
		battleInfo.ExpView					= dungeonStartData.ExpView;
		battleInfo.SendLog					= dungeonStartData.sendLog;
		battleInfo.RandomSeed				= dungeonStartData.RandomSeed;
		battleInfo.FloorMax					= dungeonStartData.Floors.Length;
		battleInfo.BackgroundId				= dungeonStartData.backgroundId;
		battleInfo.Background				= dungeonStartData.backgroundTexture;
		battleInfo.BgmId					= dungeonStartData.bgm.bgmId;
		battleInfo.BgmStart					= dungeonStartData.bgm.start;
		battleInfo.BgmLoop					= dungeonStartData.bgm.loop;
		battleInfo.BossBgmId				= dungeonStartData.bossBgm.bgmId;
		battleInfo.BossBgmStart				= dungeonStartData.bossBgm.start;
		battleInfo.BossBgmLoop				= dungeonStartData.bossBgm.loop;
		battleInfo.BossLastBgmId			= dungeonStartData.bossLastBgm.bgmId;
		battleInfo.BossLastBgmStart			= dungeonStartData.bossLastBgm.start;
		battleInfo.BossLastBgmLoop			= dungeonStartData.bossLastBgm.loop;
		battleInfo.BossLastBgmBorder		= dungeonStartData.BossLastBgmBorder;
		battleInfo.EpisodeBossBgmId			= dungeonStartData.episodeBossBgm.bgmId;
		battleInfo.EpisodeBossBgmStart		= dungeonStartData.episodeBossBgm.start;
		battleInfo.EpisodeBossBgmLoop		= dungeonStartData.episodeBossBgm.loop;
		battleInfo.AnimationType			= animationType;
		battleInfo.ContinueDropRatio		= dungeonStartData.ContinueDropRatio;
		battleInfo.EventItemUse				= dungeonStartData.EventItemUse;
		battleInfo.WeatherType				= dungeonStartData.WeatherType;
		battleInfo.BossWeatherType			= dungeonStartData.BossWeatherType;
		battleInfo.DungeonEnemySkill		= dungeonStartData.DungeonEnemySkill;
		// These quest-only values are zeroed or nulled so that nothing left on the reused
		// battleInfo by an earlier quest update carries over.
		battleInfo.StageLimitTurn			= 0;
		battleInfo.StageLimitAlertTurn		= 0;
		battleInfo.StageSave				= 0;
		battleInfo.StageSaveInfo			= null;
		battleInfo.CtrlQuestSettingBf		= dungeonStartData.CtrlQuestSettingBf;
		battleInfo.CtrlStageSettingBf		= dungeonStartData.CtrlStageSettingBf;
		battleInfo.CtrlBossSettingBf		= dungeonStartData.CtrlBossSettingBf;
		battleInfo.ExtraEpisodeMonsterCategoryId = 0;
		battleInfo.EncounterInfo 			= dungeonStartData.EncounterInfo;
		battleInfo.GuildRaidInfo 			= dungeonStartData.GuildRaidInfo;
		battleInfo.PossessionKillerMonsterList = dungeonStartData.PossessionKillerMonsterList;
		battleInfo.BattleBreakInfo			= dungeonStartData.BattleBreakInfo;
		battleInfo.CollaboScoreStageInfo	= null;
		// As in the quest path, FixData runs before the Call* and brother ability fields further
		// down are set.
		battleInfo.FixData();

		// モンスター情報
		DungeonDeckMonster[] dungeonDeckMonsters;
		dungeonDeckMonsters = dungeonStartData.DeckMonsters;
		battlePlayerMonsterLists = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
		for (int ii = 0; ii < dungeonDeckMonsters.Length; ii++) {
			battlePlayerMonsterLists[ii] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[ii], ii);
		}

		// 敵数
		int	floorMonsterMax = 0;
		DungeonFloor[] dungeonFloors = dungeonStartData.Floors;
		for (int ii = 0; ii < dungeonFloors.Length; ii++) {
			floorMonsterMax += dungeonFloors[ii].Monsters.Length;
		}

		// フロアー情報
		battleFloorLists = new BattleFloorList[dungeonFloors.Length];
		// エネミー情報
		battleEnemyLists = new BattleEnemyList[floorMonsterMax];

		// フロアー情報
		floorMonsterMax = 0;
		for (int ii = 0; ii < dungeonFloors.Length; ii++) {
			battleFloorLists[ii]			= new BattleFloorList();
			battleFloorLists[ii].FloorId	= dungeonFloors[ii].FloorId;
			battleFloorLists[ii].FloorType	= (int)dungeonFloors[ii].FloorType;
			battleFloorLists[ii].FloorExp	= dungeonFloors[ii].Exp;
			battleFloorLists[ii].FloorProgress = 0;
			if (dungeonStartData.dungeonProgress.ContainsKey(dungeonFloors[ii].FloorNo)) {
				battleFloorLists[ii].FloorProgress = dungeonStartData.dungeonProgress[dungeonFloors[ii].FloorNo];
				Debug.Log("battleFloorLists[" + ii + "].FloorProgress===" + battleFloorLists[ii].FloorProgress);
			}
			battleFloorLists[ii].Puzzle_board_form = dungeonFloors[ii].Puzzle_board_form;
			battleFloorLists[ii].BattleFloorMissionList = dungeonFloors[ii].BattleFloorMissionList;
			battleFloorLists[ii].BattleFloorGimmickInfo = dungeonFloors[ii].BattleFloorGimmickInfo;
			battleFloorLists[ii].StartMessageIds = dungeonFloors[ii].StartMessageIds;
			battleFloorLists[ii].EndMessageIds   = dungeonFloors[ii].EndMessageIds;

			battleFloorLists[ii].StartName         = dungeonFloors[ii].StartName;
			battleFloorLists[ii].StartMessage      = dungeonFloors[ii].StartMessage;
			battleFloorLists[ii].EndName           = dungeonFloors[ii].EndName;
			battleFloorLists[ii].EndMessage        = dungeonFloors[ii].EndMessage;

			battleFloorLists[ii].FixData();

			for (int jj = 0; jj < dungeonFloors[ii].Monsters.Length; jj++) {
				battleEnemyLists[floorMonsterMax] = CreateBattleEnemyListFromDungeonFloorMonster(dungeonFloors[ii].Monsters[jj], floorMonsterMax);
				floorMonsterMax++;
			}
		}

		// The enemy list build below follows the same two-pass layout as UpdateForQuest, with the
		// same flat indexing across floors.
		battleInfo.CallFire					= dungeonStartData.CallFire;
		battleInfo.CallWater				= dungeonStartData.CallWater;
		battleInfo.CallGlass				= dungeonStartData.CallGlass;
		battleInfo.CallLight				= dungeonStartData.CallLight;
		battleInfo.CallDark					= dungeonStartData.CallDark;
		// Unlike the single-player quest path, the brother ability, its name and its id list all
		// come from the start data.
		battleInfo.BrotherAbility			= dungeonStartData.BrotherAbility;
		battleInfo.BrotherAbilityName		= dungeonStartData.BrotherAbilityName;
		battleInfo.BrotherAbilityIdList		= dungeonStartData.BrotherAbilityIdList;
		battleInfo.GameOverHint				= dungeonStartData.GameOverHint;
		
		battlePlayerArtifactDatas			= dungeonStartData.DeckArtifacts;
	}


	/**
	 * データを更新
	 */
	public void UpdateForPvP() {
		// Sets up a one-against-one battle. There are no floors: the opponent's deck is converted
		// into battleEnemyPlayerMonsterLists, and the board, coefficient and turn settings go into
		// battleInfo. battleFloorLists and battleEnemyLists are not touched, and
		// battleInfo.FixData is not called here.
		DungeonStartData	dungeonStartData;

		dungeonStartData = masterDataManager.Instance.worldQuestData.dungeonStartData;

		UpdateForEvent();

		battleInfo.DungeonId				= GameManager.instance.SelectDungeonId;
		battleInfo.arenaBattleId			= dungeonStartData.ArenaBattleId;
		battleInfo.RandomSeed				= dungeonStartData.RandomSeed;
		battleInfo.StageName				= dungeonStartData.stageName;
		battleInfo.TurnLimit				= dungeonStartData.TurnLimit;
		battleInfo.PieceCoefficient			= dungeonStartData.PieceCoefficient;
		battleInfo.ComboCoefficient			= dungeonStartData.ComboCoefficient;
		battleInfo.AttackCoefficientNormal	= dungeonStartData.AttackCoefficientNormal;
		battleInfo.AttackCoefficientBad		= dungeonStartData.AttackCoefficientBad;
		battleInfo.AttackCoefficientGood	= dungeonStartData.AttackCoefficientGood;
		battleInfo.TurnChangeType			= dungeonStartData.TurnChangeType;
		battleInfo.FirstRefresh				= dungeonStartData.FirstRefresh;
		battleInfo.FirstRefreshBoarderNum	= dungeonStartData.FirstRefreshBoarderNum;
		battleInfo.FirstRefreshNum			= dungeonStartData.FirstRefreshNum;
		battleInfo.BattleLimitTurn			= dungeonStartData.BattleLimitTurn;
		battleInfo.Reversal					= dungeonStartData.Reversal;
		battleInfo.ReversalValue1			= dungeonStartData.ReversalValue1;
		battleInfo.ReversalValue2			= dungeonStartData.ReversalValue2;
		battleInfo.Puzzle_board_form		= dungeonStartData.puzzleBoardForm;
		battleInfo.AbilityHpCoefficient		= dungeonStartData.AbilityHpCoefficient;
		battleInfo.BackgroundId				= dungeonStartData.backgroundId;
		battleInfo.Background				= dungeonStartData.backgroundTexture;
		battleInfo.BgmId					= dungeonStartData.bgm.bgmId;
		battleInfo.BgmStart					= dungeonStartData.bgm.start;
		battleInfo.BgmLoop					= dungeonStartData.bgm.loop;
		battleInfo.WeatherType				= dungeonStartData.WeatherType;
		// Quest-only fields are zeroed so that values from an earlier quest update on the same
		// battleInfo do not carry over.
		battleInfo.StageLimitTurn			= 0;
		battleInfo.StageLimitAlertTurn		= 0;
		battleInfo.StageSave				= 0;
		battleInfo.StageSaveInfo			= null;
		battleInfo.CtrlQuestSettingBf		= 0;
		battleInfo.CtrlStageSettingBf		= 0;
		battleInfo.CtrlBossSettingBf		= 0;
		battleInfo.ExtraEpisodeMonsterCategoryId = 0;

		// モンスター情報
		DungeonDeckMonster[] dungeonDeckMonsters;
		dungeonDeckMonsters = dungeonStartData.DeckMonsters;
		battlePlayerMonsterLists = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
		for (int ii = 0; ii < dungeonDeckMonsters.Length; ii++) {
			battlePlayerMonsterLists[ii] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[ii], ii);
		}

		// 敵情報
		dungeonDeckMonsters = dungeonStartData.EnemyDeckMonsters;
		// The opponent's deck goes through the same helper as the player's deck, so its ids also
		// start at 0.
		battleEnemyPlayerMonsterLists = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
		for (int ii = 0; ii < dungeonDeckMonsters.Length; ii++) {
			battleEnemyPlayerMonsterLists[ii] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[ii], ii);
		}

		battleInfo.CallFire					= dungeonStartData.CallFire;
		battleInfo.CallWater				= dungeonStartData.CallWater;
		battleInfo.CallGlass				= dungeonStartData.CallGlass;
		battleInfo.CallLight				= dungeonStartData.CallLight;
		battleInfo.CallDark					= dungeonStartData.CallDark;

		battleInfo.StageAttribute			= dungeonStartData.StageAttribute;
		battleInfo.StageAttributeValue		= dungeonStartData.StageAttributeValue;
		battleInfo.BrotherAbility			= 0;
		
		DungeonGimmickData[] dungeonGimmickData;
		dungeonGimmickData = dungeonStartData.GimmickData;
		// One gimmick entry per element of the start data's GimmickData, in the same order.
		battleGimmickLists = new BattleGimmickList[dungeonGimmickData.Length];
		for (int ii=0;ii<dungeonGimmickData.Length;ii++) {
			battleGimmickLists[ii] = CreateBattleGimmick(dungeonGimmickData[ii]);
		}
		
		battlePlayerArtifactDatas			= dungeonStartData.DeckArtifacts;
		battleEnemyArtifactDatas			= dungeonStartData.EnemyDeckArtifacts;
	}


	/**
	 * データを更新
	 */
	public void UpdateForGuildWar() {
		// Matches UpdateForPvP, with several additions. It also stores the player info objects and
		// the battle end time. It builds one monster list per enemy player and one artifact array
		// per enemy entry.
		DungeonStartData	dungeonStartData;

		dungeonStartData = masterDataManager.Instance.worldQuestData.dungeonStartData;

		UpdateForEvent();

		battleInfo.DungeonId				= GameManager.instance.SelectDungeonId;
		battleInfo.arenaBattleId			= dungeonStartData.ArenaBattleId;
		battleInfo.RandomSeed				= dungeonStartData.RandomSeed;
		battleInfo.StageName				= dungeonStartData.stageName;
		battleInfo.TurnLimit				= dungeonStartData.TurnLimit;
		battleInfo.PieceCoefficient			= dungeonStartData.PieceCoefficient;
		battleInfo.ComboCoefficient			= dungeonStartData.ComboCoefficient;
		battleInfo.AttackCoefficientNormal	= dungeonStartData.AttackCoefficientNormal;
		battleInfo.AttackCoefficientBad		= dungeonStartData.AttackCoefficientBad;
		battleInfo.AttackCoefficientGood	= dungeonStartData.AttackCoefficientGood;
		battleInfo.TurnChangeType			= dungeonStartData.TurnChangeType;
		battleInfo.FirstRefresh				= dungeonStartData.FirstRefresh;
		battleInfo.FirstRefreshBoarderNum	= dungeonStartData.FirstRefreshBoarderNum;
		battleInfo.FirstRefreshNum			= dungeonStartData.FirstRefreshNum;
		battleInfo.BattleLimitTurn			= dungeonStartData.BattleLimitTurn;
		battleInfo.Reversal					= dungeonStartData.Reversal;
		battleInfo.ReversalValue1			= dungeonStartData.ReversalValue1;
		battleInfo.ReversalValue2			= dungeonStartData.ReversalValue2;
		battleInfo.Puzzle_board_form		= dungeonStartData.puzzleBoardForm;
		battleInfo.AbilityHpCoefficient		= dungeonStartData.AbilityHpCoefficient;
		battleInfo.BackgroundId				= dungeonStartData.backgroundId;
		battleInfo.Background				= dungeonStartData.backgroundTexture;
		battleInfo.BgmId					= dungeonStartData.bgm.bgmId;
		battleInfo.BgmStart					= dungeonStartData.bgm.start;
		battleInfo.BgmLoop					= dungeonStartData.bgm.loop;
		battleInfo.WeatherType				= dungeonStartData.WeatherType;
		battleInfo.StageLimitTurn			= 0;
		battleInfo.StageLimitAlertTurn		= 0;
		battleInfo.StageSave				= 0;
		battleInfo.StageSaveInfo			= null;
		battleInfo.CtrlQuestSettingBf		= 0;
		battleInfo.CtrlStageSettingBf		= 0;
		battleInfo.CtrlBossSettingBf		= 0;
		battleInfo.ExtraEpisodeMonsterCategoryId = 0;
		// The end time is copied as given. Nothing in this file reads it.
		battleInfo.GuildWarBattleEndUxTime	= dungeonStartData.GuildWarBattleEndUxTime;

		// プレイヤー情報
		battlePlayerInfo = dungeonStartData.PlayerInfo;
		// Both player info values are assigned by reference from the start data.
		battleGuildWarEnemyPlayerInfoLists = dungeonStartData.GuildWarEnemyPlayerInfo;

		// モンスター情報
		DungeonDeckMonster[] dungeonDeckMonsters;
		dungeonDeckMonsters = dungeonStartData.DeckMonsters;
		battlePlayerMonsterLists = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
		for (int ii = 0; ii < dungeonDeckMonsters.Length; ii++) {
			battlePlayerMonsterLists[ii] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[ii], ii);
		}

		// 敵モンスター情報
		battleGuildWarEnemyPlayerMonsterLists = new BattlePlayerMonsterList[dungeonStartData.GuildWarEnemyDeckMonsters.Length][];
		// The result is a jagged array with one inner array per enemy deck, and jj restarts at 0
		// for each deck. For example, enemy decks of 3 and 4 monsters give entries [0][0..2] and
		// [1][0..3].
		for (int ii = 0; ii < dungeonStartData.GuildWarEnemyDeckMonsters.Length; ii++) {
			dungeonDeckMonsters = dungeonStartData.GuildWarEnemyDeckMonsters[ii];
			battleGuildWarEnemyPlayerMonsterLists[ii] = new BattlePlayerMonsterList[dungeonDeckMonsters.Length];
			for (int jj = 0; jj < dungeonDeckMonsters.Length; jj++) {
				battleGuildWarEnemyPlayerMonsterLists[ii][jj] = CreateBattlePlayerMonsterListFromDungeonDeckMonster(dungeonDeckMonsters[jj], jj);
			}
		}

		battleInfo.CallFire					= dungeonStartData.CallFire;
		battleInfo.CallWater				= dungeonStartData.CallWater;
		battleInfo.CallGlass				= dungeonStartData.CallGlass;
		battleInfo.CallLight				= dungeonStartData.CallLight;
		battleInfo.CallDark					= dungeonStartData.CallDark;

		battleInfo.StageAttribute			= dungeonStartData.StageAttribute;
		battleInfo.StageAttributeValue		= dungeonStartData.StageAttributeValue;
		battleInfo.BrotherAbility			= 0;
		
		DungeonGimmickData[] dungeonGimmickData;
		dungeonGimmickData = dungeonStartData.GimmickData;
		battleGimmickLists = new BattleGimmickList[dungeonGimmickData.Length];
		for (int ii=0;ii<dungeonGimmickData.Length;ii++) {
			battleGimmickLists[ii] = CreateBattleGimmick(dungeonGimmickData[ii]);
		}
		
		battlePlayerArtifactDatas			= dungeonStartData.DeckArtifacts;
		battleGuildWarEnemyArtifactDatas	= dungeonStartData.GuildWarEnemyDeckArtifacts;
	}

	
	/**
	 * 作成
	 */
	private BattlePlayerMonsterList CreateBattlePlayerMonsterListFromDungeonDeckMonster(DungeonDeckMonster data, int id) {
		// Copies the deck monster's fields into a new battle monster and calls FixData before
		// returning it. The arousal skill id and rate start at 0 and are only set afterwards, by
		// the unlock pass in UpdateForQuest.
		BattlePlayerMonsterList	battlePlayerMonsterList = new BattlePlayerMonsterList();
	
		battlePlayerMonsterList.OwnerUserId		= data.OwnerUserId;
		battlePlayerMonsterList.UserMonsterId	= data.UserMonsterId;
		battlePlayerMonsterList.MonsterId		= data.MonsterId;
		battlePlayerMonsterList.SkinId			= data.SkinId;
		battlePlayerMonsterList.Soul			= data.Soul;
		battlePlayerMonsterList.Level			= data.Level;
		battlePlayerMonsterList.Brother			= data.Brother;
		battlePlayerMonsterList.Beginner		= data.Beginner;
		battlePlayerMonsterList.Hp				= data.Hp;
		battlePlayerMonsterList.Attack			= data.Attack;
		battlePlayerMonsterList.AbilitySkillId	= data.AbilityId;
		battlePlayerMonsterList.BattleSkillIdList	= data.ActionSkillIdList;
		battlePlayerMonsterList.ArousalSkillId		= 0;
		battlePlayerMonsterList.ArousalSkillLot		= 0;
		battlePlayerMonsterList.ParameterUp				= data.ParameterUp;
		battlePlayerMonsterList.WeaponData				= data.WeaponData;
		battlePlayerMonsterList.FixData();
		return battlePlayerMonsterList;
	}

	/// <summary>
	/// Copies one floor monster's stats, AI and boss flag, folds its drop list into three summary
	/// fields, then calls FixData.
	/// </summary>
	private BattleEnemyList CreateBattleEnemyListFromDungeonFloorMonster(DungeonFloorMonster data, int id) {
		BattleEnemyList		battleEnemyList = new BattleEnemyList();

		battleEnemyList.WolrdEnemyId		= data.WorldEnemyId;
		battleEnemyList.MonsterId			= data.MonsterId;
		battleEnemyList.MonsterType			= data.MonsterType;
		battleEnemyList.Floor				= data.FloorNo;
		battleEnemyList.Hp					= data.Hp;
		battleEnemyList.Attack				= data.Attack;
		battleEnemyList.Deffence			= data.Defense;
		battleEnemyList.AttackTargetType	= data.AttackTargetType;
		battleEnemyList.FirstAttackTern		= data.InitAttackInterval;
		battleEnemyList.AttackTern			= data.AttackInterval;
		battleEnemyList.Scale				= data.Size;
		battleEnemyList.Escape_trun			= data.Escape_trun;
		battleEnemyList.Escape				= data.Escape;
		// The drop fields are reset before the loop because mana and exp are added to with +=.
		battleEnemyList.DropMonsterId		= 0;
		battleEnemyList.DropMana			= 0;
		battleEnemyList.DropExp				= 0;
		battleEnemyList.Boss				= data.isBoss;
		// Only drops with a positive AssetNum count, and other categories are ignored. A monster
		// drop stores AssetValue, so a later monster drop overwrites an earlier one, while money
		// and exp add up their AssetNum. For example, a monster drop with value 101 plus money
		// drops of 50 and 30 gives DropMonsterId 101 and DropMana 80.
		for (int ii = 0; ii < data.Drops.Length; ii++) {
			if (data.Drops[ii].AssetNum > 0) {
				if (data.Drops[ii].AssetCategoryId == AssetData.CATEGORY.MONSTER) {
					battleEnemyList.DropMonsterId = data.Drops[ii].AssetValue;
				}
				else if (data.Drops[ii].AssetCategoryId == AssetData.CATEGORY.GAME_MONEY) {
					battleEnemyList.DropMana += data.Drops[ii].AssetNum;
				}
				else if (data.Drops[ii].AssetCategoryId == AssetData.CATEGORY.MONSTER_EXP) {
					battleEnemyList.DropExp += data.Drops[ii].AssetNum;
				}
			}
		}
		// Replaces the default AI object that the BattleEnemyList constructor created.
		battleEnemyList.AiData				= data.AI;
		// FixData looks up the monster master data by MonsterId, so it has to run after MonsterId
		// is set above.
		battleEnemyList.FixData();
		return battleEnemyList;
	}

	
	/**
	 * 作成
	 */
	private BattleGimmickList CreateBattleGimmick(DungeonGimmickData data) {
		BattleGimmickList	battleGimmickList = new BattleGimmickList();
		// A plain field copy. No FixData step follows for gimmicks.
		battleGimmickList.Type	= data.Type;
		battleGimmickList.Num   = data.Num;
		battleGimmickList.Point = data.Point;
		battleGimmickList.Turn  = data.Turn;
		return battleGimmickList;
	}
}
