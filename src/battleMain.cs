using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class battleMain : MonoBehaviour
{
    // 文字表示速度の初期値
    private static readonly int[] TweenTiming = {600,300,240,180,120,60};

    // ステータス
    private static int m_statusWin = 1;	// 勝ちステータス
    private static int m_statusLose = 2;	// 負けステータス

    // パズル
    private const int _PUZZLE_MAX = 30;                 // コマ数(6x5)
    private const int _PUZZLE_MAS_LINE = 6;             // 盤面の列数
    private const int _PUZZLE_MAS_COLUMN = 5;           // 盤面の行数
    private const float TIME_EFFECT_PARTICLE_REACH = 0.3f;  // エフェクト到達時間(コマのタッチ幅)
    private const float TIME_EFFECT_PARTICLE_DELAY = 0.2f;  // エフェクト遅延時間
    private const float progressDistanceMax = 400.0f;   // 階層プログレスアイコンの移動距離

    public class GAMECOMMON
    {
        public enum _PZL_PZL_NUM
        {
            _MAX_X = _PUZZLE_MAS_COLUMN,
            _MAX_Y = _PUZZLE_MAS_LINE,
        }

        public enum _PZL_TYPE
        {
            _PZL_TYPE_KIND_NONE = (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE,
        }
    }

    // バトル結果
    private enum _RESULT_STATE
    {
        _RESULT_STATE_RETIRE,
    }

    // マルチ勝利時エモーション
    private enum _EMOTION_STATE
    {
        _NORMAL,
        _WIN,
    }

    // ダメージ表示種類
    public enum _DMG_VIEW_TYPE
    {
        _NORMAL,
    }

    // アビリティ発動条件(0は条件無し)
    private enum _ABILITY_TRIGGER_TYPE
    {
        _ABILITY_TRIGGER_TYPE_MONSTERTYPE = 1,
        _ABILITY_TRIGGER_TYPE_WEAPON,
        _ABILITY_TRIGGER_TYPE_WEAPON_NOT,
        _ABILITY_TRIGGER_TYPE_WEAPON_GROWTH,
    }

    // 状態異常ガード
    private enum ABILITY_STATE_GUARD
    {
        ABILITY_STATE_GUARD_BIND,
    }

    // ギミック対象コマ
    private enum GIMMICK_TARGE_PIECE
    {
        NONE,
    }

    // ギミック消去時オプション
    private enum GIMMICK_OPTION_ERASED
    {
        NONE,
    }

    // トラッキングイベント(TWFoxtrack.sendEvent の番号。チュートリアルの 30505..30509 に続く)
    private static class FOX_TRACKING_EVENT
    {
        public const int TUTO_GUIDE_END = 30510;
    }

    private enum _SEQ_ACTION_SKILL_CHANGE_COLOR
    {
        _SEQ_ACTION_SKILL_CHANGE_COLOR_INIT,
    }

    private enum _SEQ_ACTION_SKILL_CHECK
    {
        _SEQ_ACTION_SKILL_CHECK_INIT,
    }

    private enum _SEQ_BREAK_MODE_PUZZLE_START
    {
        INIT,
    }

    private enum _SEQ_BREAK_MODE_PUZZLE_SKILL
    {
        INIT,
    }

    private enum _SEQ_FIELD_SNOW
    {
        INIT,
    }

    private enum _SEQ_FLOOR_BOARD_GIMMICK
    {
        INIT,
    }

    private enum _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM
    {
        INIT,
    }

    private enum _SEQ_LIMIT_TURN_START
    {
        INIT,
    }

    private enum _SEQ_MAX_COMBO_START
    {
        INIT,
    }

    private enum SEQ_WEAPON
    {
        INIT,
    }

    // スコアイベント情報
    public class SCORE_EVENT_DATA
    {
        public int overKillPoint;       // オーバーキルポイント
        public int overKillEnemyHp;     // オーバーキルした敵の最大HP
        public int turnNum;             // ターン数
        public int damagePoint;         // ダメージポイント
        public int comboNum;            // コンボ数
        public int pieceMoveCount;      // コマ移動数
        public float pieceOperationTime;    // コマ操作時間
    }

    // 武器フィールド効果
    public struct WEAPON_FIELD_EFFECT
    {
        public int attribute;
        public int turn;
    }

    // アビリティ 魔法の手情報
    public struct MAGIC_HAND_DATA
    {
    }

    // アビリティ ワールドオブプロテクト情報
    public struct WORLD_OF_PROTECT
    {
    }

    // スキル ワールドオブプロスペリティ情報
    public struct WORLD_OF_PROSPERITY_TURN
    {
        public int point;
        public int num;
    }

    // コンボ情報
    private struct COMBO_INFO
    {
        public int index;   // コンボ表示オブジェクトの番号(-1:無し)
    }

    // コンボ表示オブジェクト
    private struct COMBO_OBJECT_DATA
    {
        public GameObject effectObj;
    }

    // オートセーブ
    private battleAutoSaveController autoSaveController = new battleAutoSaveController();

    // シーケンス
    private _SEQ_PUZZLE mSeq;
    private _SUB_SEQ_GAME_END mSubSeq;
    private _SUB_SEQ_PLAY_PUZZLE mSeqPlay;
    private _SUB_SEQ_PUZZLE_SELECT mSeqPuzzleSelect;
    private _SUB_SEQ_PUZZLE_DROP mSeqPuzzleDrop;
    private _SUB_SEQ_BOARD_RELOCATION mSeqBoardRelocation;
    private _SEQ_UNIT_SILENCE mSeqUnitSilence;
    private _SEQ_ACTION_SKILL_CHANGE_COLOR mSeqActionSkillChangeColor;
    private _SEQ_ACTION_SKILL_CHECK mSeqActionSkillCheck;
    private _SEQ_BREAK_MODE_PUZZLE_START m_seqBreakModePuzzleStart;
    private _SEQ_BREAK_MODE_PUZZLE_SKILL m_seqBreakModePuzzleSkill;
    private _SEQ_FIELD_SNOW m_seqFieldSnow;
    private _SEQ_FLOOR_BOARD_GIMMICK m_seqFloorBoardGimmick;
    private _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM m_seqFloorBoardGimmickWindStorm;
    private _SEQ_LIMIT_TURN_START m_seqLimitTurnStart;
    private _SEQ_MAX_COMBO_START m_seqMaxComboStart;
    private _SEQ_PLAYER_BATTLE_START_ABILITY m_seqPlayerBattleStartAbility;
    private _SEQ_PLAYER_HEAL_BOARD_RECOVER m_seqPlayerHealBoardRecover;
    private _SEQ_PLAYER_PIECE_DARKNESS m_seqPlayerPieceDarkness;
    private _SEQ_PLAYER_PIECE_FREEZE_TRANS m_seqPlayerPieceFreezeTrans;
    private _SEQ_PLAYER_TURN_START_ABILITY m_seqPlayerTurnStartAbility;
    private _SUB_SEQ_PUZZLE_TUTORIAL1 m_seqPuzzleTutorial1;
    private _SUB_SEQ_PUZZLE_TUTORIAL2 m_seqPuzzleTutorial2;
    private _SUB_SEQ_PUZZLE_TUTORIAL3 m_seqPuzzleTutorial3;
    private _SUB_SEQ_PUZZLE_TUTORIAL4 m_seqPuzzleTutorial4;
    private _SUB_SEQ_PUZZLE_TUTORIAL5 m_seqPuzzleTutorial5;
    private _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF m_seqPuzzleTutorialAutoOff;
    private _SUB_SEQ_PUZZLE_TUTORIAL_COMBO m_seqPuzzleTutorialCombo;
    private _SUB_SEQ_PUZZLE_TUTORIAL_SKILL m_seqPuzzleTutorialSkill;
    private _SUB_SEQ_TUTORIAL_TRANS_START m_seqTutorialTransStart;
    private _SUB_SEQ_TUTORIAL_TRANS_SKILL m_seqTutorialTransSkill;
    private _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END m_seqTutorialTransFloor1End;
    private _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START m_seqTutorialTransFloor2Start;
    private _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END m_seqTutorialTransFloor2End;
    private SEQ_WEAPON m_seqWeapon;
    private _SEQ_WEAPON_START m_seqWeaponStart;
    private _SEQ_WEAPON_PUZZLE_START m_seqWeaponPuzzleStart;
    private _SEQ_WEAPON_FIELD_EFFECT m_seqWeaponFieldEffect;
    private _SEQ_WEAPON_BOARD_REFRESH m_seqWeaponBoardRefresh;
    private float pzlSeqWaitTime;       // パズルシーケンス待ち時間
    private float resultWaitTime;       // リザルト待ち時間
    private float attackBreathInterval = 0.5f;  // 攻撃の間隔
    private float m_playerBattleStartAbilityWait;
    private float m_tutorialTransSkillTime;
    private _RESULT_STATE resultState;
    private bool gameOverFlag;
    private bool m_bSelectTimeStart;    // コマ選択時間計測開始

    // パズル
    private gb2Puzzle[] pzl = newPuzzle();
    private PUZZLE_MAS[][] pzlMas = newPuzzleMas();
    private bool[][] checkPzlHor = newPuzzleMasFlag();
    private bool[][] checkPzlVar = newPuzzleMasFlag();
    private bool[][] checkPzlDeleteHor = newPuzzleMasFlag();
    private bool[][] checkPzlDeleteVar = newPuzzleMasFlag();
    private int pzlDelCountHor;
    private int pzlDelCountVar;
    private int[] puzzleChargeForecastNum = new int[(int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX];
    private float pieceGatherX;
    private float pieceGatherY;
    private float pieceGatherWorldX;
    private float pieceGatherWorldY;
    private bool m_bfDropFlg;
    private List<COMBO_INFO> comboInfoList = new List<COMBO_INFO>();
    private COMBO_OBJECT_DATA[] comboObjectData = new COMBO_OBJECT_DATA[0];
    private List<int> corePieceList = new List<int>();
    private List<int> destinationList = new List<int>();
    private List<int> skillPieceTargetList = new List<int>();
    private Dictionary<int, int> m_abilityPieceReserveInfo = new Dictionary<int, int>();

    // プレイヤー
    private battlePlayerData battlePlayer;
    private battlePlayerData battleEnemyPlayer;
    private battlePlayerData turnBattlePlayer;
    private battlePlayerData turnBattleEnemyPlayer;
    private battlePlayerData backUpPlayer;
    private battleMultiData battleMultiData = new battleMultiData();
    private List<battleSkillData> battleSkillDataList = new List<battleSkillData>();

    // 敵
    private List<gb2Enemy> enemyList = new List<gb2Enemy>();
    private List<int> enemyEscapeList = new List<int>();
    private List<DEAD_ENEMY> deadEnemyList = new List<DEAD_ENEMY>();
    private List<int> floorEnemyList = new List<int>();
    private int floorEnemyMax;
    private int actEnemy;
    private int changeEnemyIndex = -1;
    private bool bossFloor;
    private bool episodeBossFloor;
    private int playerSkillEnemyAddDepth = -10;     // スキル演出中の敵の表示順

    // ステージ情報
    private int stageNo;
    private int dropUserExp;
    private int dropMana;
    private int dropMonsterExp;
    private List<gb2EnemyDropData> itemDropList = new List<gb2EnemyDropData>();
    private int manaNum;
    private int expNum;
    private int expBigBattlePoint = 1000;   // 大きい経験値アイコンにする経験値量
    private bool expViewFlag;

    // データ収集用
    private int continueCount;
    private int turnCount;
    private int skillTurnCount;
    private int deadCount;
    private int maxDamage;
    private int battleTotalDamage;
    private int maxCombo;
    private int autoCount;
    private int[] floorContinueNum = new int[0];
    private int loadCount;
    private int totalCombo;
    private bool unitSkillAllFlag;
    private int unitSkillMaxPieceCount;
    private int coreBreakMaxPieceCount;
    private int coreBreakPieceCount;
    private bool pieceAllDeleteFlag;
    private int poisonDeletePieceCount;
    private int paralysisNumDeletePieceCount;
    private int brainwashingNumDeletePieceCount;
    private int finalWaveTurnCount;
    private int waveTurnCount;
    private int recoverSkillCount;
    private int allCoreBreakPieceCount;
    private int refreshMaxPieceCount;
    private int refreshPieceCount;
    private int allRefreshPieceCount;
    private bool setBossLastBgmFlag;

    // スコア
    public int[] m_ScoreBreakCoreCount = new int[(int)SCORE_CORE_TYPE.MAX];
    public int[] m_ScorePieceStatusGuard = new int[(int)SCORE_PIECE_STATUS_TYPE.MAX];
    public int[] m_ScorePieceStatusRefresh = new int[(int)SCORE_PIECE_STATUS_TYPE.MAX];
    private int m_ScoreAttackUnitIndex = -1;
    private int m_ScoreAttackUnitSkillId;
    private int m_ScoreUnitTotalDamage;
    private int m_ScoreEnemyDamage;
    private bool m_ScoreInfoSetFlag;
    private int scoreEventUnitTotalHp;
    public List<SCORE_EVENT_DATA> scoreEventDataList = new List<SCORE_EVENT_DATA>();
    private int coreLvParamMaxHp;
    private int coreLvParamMaxAtk;

    // 天候
    private masterDataManager.WEATHER m_stageWeather;
    private int m_stageWeatherLv;
    private int m_weatherPoisonDamageRatio = 10;    // 自パーティと敵パーティのユニット番号を分ける値
    private bool abilitySkillEndChangeWeather;

    // ギミック
    private bool m_gimmickTurnLimit;
    private int m_gimmickTurnLimitCount;
    private int m_stageSaveStartBossHp;
    private int m_floorBoardGimmickTurn;
    private bool m_floorMoveFirstTurn;
    private int m_playExtraEpisodeMonsterCategoryId;

    // 武器
    private WEAPON_FIELD_EFFECT m_weaponFieldEffectPieceStatusGuard;
    private int m_weaponFieldEffectAttribute;
    private bool m_weaponDarknessPieceUsed;

    // ギルドレイド
    private int m_guildRaidTurn;
    private int m_guildRaidDamage;
    private int m_guildRaidServerHistoryId;
    private int m_guildRaidSendHistoryNum;
    private int m_guildRaidJoinNum;
    public List<GUILD_RAID_HISTORY> m_guildRaidHistoryList = new List<GUILD_RAID_HISTORY>();

    // ステージミッション
    private int m_floorMissionComboNumMax;
    private int m_floorMissionNoDropComboNumMax;
    private int m_floorMissionTurnNum;
    private int m_floorMissionMaxDamage;
    private int[] m_floorMissionBreakCoreCount = new int[(int)SCORE_CORE_TYPE.MAX];
    private int m_floorMissionPoint;
    private List<FLOOR_MISSION_SUCCESS_INFO> m_floorMissionSuccessInfoList = new List<FLOOR_MISSION_SUCCESS_INFO>();

    // ブレイクチャンス
    private bool m_breakChanceMode;
    private int m_breakChancePieceCallAttribute;
    private List<BREAK_CHANCE_BEFORE_BOARD_INFO> m_breakChanceBeforeBoardInfoList = new List<BREAK_CHANCE_BEFORE_BOARD_INFO>();

    // コラボイベント
    private int m_maxComboNum;
    private int[] m_collaboScoreNum = new int[0];

    // イベントバトル
    public List<int> eventSkillPatternSkillIdList = new List<int>();
    public int skillEventBonusPoint;
    private WORLD_OF_PROSPERITY_TURN skillWorldOfProsperityTurn;
    private int abilityWorldOfProsperity;
    private bool playSkillAuraSe;

    // マルチ
    private _EMOTION_STATE multiWinEmotionMode;
    private bool m_puzzleAutoFlag;
    private bool m_canViewMonsterInfoFlg;

    // 階層プログレス
    private int progressValue;
    private int progressValueTarget;
    private int progressValueMax = 100;
    private int progressValueAdd = 1;
    private float progressAddWait;
    private float progressIconBasePostionX;

    // コントローラー
    private battleTutorialController tutorialController = new battleTutorialController();
    private battleFpsController fpsController = new battleFpsController();
    private battleMapController mapController;

    // オブジェクト
    private GameObject eggPanel;
    private GameObject centerPanel;
    private GameObject puzzleDeleteEffectRoot;
    private GameObject pieceNotSelectObject;
    private GameObject manaWindowObject;
    private GameObject manaWindowObjectBasePosition;
    private float manaWindowBasePositionY;
    private GameObject manaIconObject;
    private UILabel manaNumLabel;
    private GameObject expWindowObject;
    private GameObject expWindowObjectBasePosition;
    private float expWindowBasePositionY;
    private GameObject expIconObject;
    private UILabel expNumLabel;
    private Transform progressIconTransform;
    private GameObject[] multiPlayerInfoName = new GameObject[0];
    private GameObject tutorialBattleCautionObject;
    private GameObject tutorialBattleNextObject;
    private GameObject tutorialPieceBallonObject;
    private GameObject tutorialPieceCoverObject;
    private UISprite[] tutorialPieceCoverSprite = new UISprite[0];
    private GameObject tutorialSkillDescriptionObject;
    private GameObject tutorialSkillIconEffect;
    private GameObject bossEffectObject;
    private GameObject m_weaponSkillEffectObject;
    private GameObject m_pieceDarknessEffectObject;
    private GameObject m_floorBoardGimmickUnitCurseOnEffectObject;

    // プレハブ
    private GameObject puzzlePrefab;
    private GameObject pieceMagicSquarePrefab;
    private GameObject puzzleSkillMatchEffectPrefab;
    private GameObject manaEffectPrefab;
    private GameObject getExpPrefab;
    private GameObject getExpLargePrefab;
    private GameObject bossEffectPrefab;
    private GameObject reviveEffectPrefab;
    private GameObject guardEffectParticlePrefab;
    private GameObject damageUpEffectPrefab;
    private GameObject deathDamageEffectPrefab;
    private GameObject unitTargetEffectPrefab;
    private GameObject skillKyojinNoChikaraPrefab;
    private GameObject pieceRefreshEffectParticlePrefab;
    private GameObject pieceFireEffectPrefab;
    private GameObject pieceFreezeEffectPrefab;
    private GameObject pieceFreezingEffectPrefab;
    private GameObject pieceFreezeEndEffectPrefab;
    private GameObject unitQuickBuffEffectPrefab;
    private GameObject pieceHealBoardPrefab;
    private GameObject pieceHealBoardEnemyPrefab;
    private GameObject pieceHealBoardEffectPrefab;
    private GameObject pieceBlindnessEffectPrefab;
    private GameObject pieceWhirlWindEffectPrefab;
    private GameObject pieceWhirlWindEnemyEffectPrefab;
    private GameObject pieceDoubleBoardPrefab;
    private GameObject pieceDoubleBoardEffectPrefab;
    private GameObject pieceRefreshBoardPrefab;
    private GameObject damageEffectData;
    private GameObject pieceChangeColorEffectData;
    private GameObject comboChargeEffectData;

    // コマを作る
    private static gb2Puzzle[] newPuzzle()
    {
        gb2Puzzle[] puzzle = new gb2Puzzle[_PUZZLE_MAX];
        for (int i = 0; i < puzzle.Length; i++)
        {
            puzzle[i] = new gb2Puzzle();
        }
        return puzzle;
    }

    // 盤面(列x行)を作る
    private static PUZZLE_MAS[][] newPuzzleMas()
    {
        PUZZLE_MAS[][] mas = new PUZZLE_MAS[_PUZZLE_MAS_LINE][];
        for (int i = 0; i < mas.Length; i++)
        {
            mas[i] = new PUZZLE_MAS[_PUZZLE_MAS_COLUMN];
            for (int j = 0; j < mas[i].Length; j++)
            {
                mas[i][j] = new PUZZLE_MAS();
            }
        }
        return mas;
    }

    private static bool[][] newPuzzleMasFlag()
    {
        bool[][] flag = new bool[_PUZZLE_MAS_LINE][];
        for (int i = 0; i < flag.Length; i++)
        {
            flag[i] = new bool[_PUZZLE_MAS_COLUMN];
        }
        return flag;
    }

    // オートセーブ用
    public battleMultiData BattleMultiData
    {
        get { return battleMultiData; }
    }

    public bool SetBossLastBgmFlag
    {
        get { return setBossLastBgmFlag; }
    }

    public int ScoreEventUnitTotalHp
    {
        get { return scoreEventUnitTotalHp; }
    }

    public int CoreLvParamMaxHp
    {
        get { return coreLvParamMaxHp; }
    }

    public int CoreLvParamMaxAtk
    {
        get { return coreLvParamMaxAtk; }
    }

    public masterDataManager.WEATHER StageWeather
    {
        get { return m_stageWeather; }
    }

    public int StageWeatherLv
    {
        get { return m_stageWeatherLv; }
    }

    public int GimmickTurnLimitCount
    {
        get { return m_gimmickTurnLimitCount; }
    }

    public int StageSaveStartBossHp
    {
        get { return m_stageSaveStartBossHp; }
    }

    public int PlayExtraEpisodeMonsterCategoryId
    {
        get { return m_playExtraEpisodeMonsterCategoryId; }
    }

    public int GuildRaidTurn
    {
        get { return m_guildRaidTurn; }
    }

    public int GuildRaidDamage
    {
        get { return m_guildRaidDamage; }
    }

    public int GuildRaidServerHistoryId
    {
        get { return m_guildRaidServerHistoryId; }
    }

    public int GuildRaidSendHistoryNum
    {
        get { return m_guildRaidSendHistoryNum; }
    }

    public int GuildRaidJoinNum
    {
        get { return m_guildRaidJoinNum; }
    }

    public int FloorMissionComboNumMax
    {
        get { return m_floorMissionComboNumMax; }
    }

    public int FloorMissionNoDropComboNumMax
    {
        get { return m_floorMissionNoDropComboNumMax; }
    }

    public int FloorMissionTurnNum
    {
        get { return m_floorMissionTurnNum; }
    }

    public int FloorMissionMaxDamage
    {
        get { return m_floorMissionMaxDamage; }
    }

    public int[] FloorMissionBreakCoreCount
    {
        get { return m_floorMissionBreakCoreCount; }
    }

    public int FloorMissionPoint
    {
        get { return m_floorMissionPoint; }
    }

    public List<FLOOR_MISSION_SUCCESS_INFO> FloorMissionSuccessInfoList
    {
        get { return m_floorMissionSuccessInfoList; }
    }

    public bool BreakChanceMode
    {
        get { return m_breakChanceMode; }
    }

    public int BreakChancePieceCallAttribute
    {
        get { return m_breakChancePieceCallAttribute; }
    }

    public List<BREAK_CHANCE_BEFORE_BOARD_INFO> BreakChanceBeforeBoardInfoList
    {
        get { return m_breakChanceBeforeBoardInfoList; }
    }

    public int FloorBoardGimmickTurn
    {
        get { return m_floorBoardGimmickTurn; }
    }

    public int MaxComboNum
    {
        get { return m_maxComboNum; }
    }

    public int[] CollaboScoreNum
    {
        get { return m_collaboScoreNum; }
    }

    public WORLD_OF_PROSPERITY_TURN SkillWorldOfProsperityTurn
    {
        get { return skillWorldOfProsperityTurn; }
    }

    /// パズル配置状態
    public gb2Puzzle[] Pzl
    {
        get { return pzl; }
    }

    public PUZZLE_MAS[][] PzlMas
    {
        get { return pzlMas; }
    }

    /// 全状態
    public battlePlayerData BattlePlayer
    {
        // This returns the turn-side copy (turnBattlePlayer), not battlePlayer, which
        // getBattleEnemyPlayer searches. The two may refer to different objects.
        get { return turnBattlePlayer; }
    }

    /// 全状態
    public battlePlayerData BattleEnemyPlayer
    {
        get { return turnBattleEnemyPlayer; }
    }

    /// プレイヤーidから対戦者検索する
    public battlePlayerData getBattleEnemyPlayer(int _playerId)
    {
        // The check goes by id mismatch only, so if neither player has the given id, battlePlayer
        // is returned. If both are null, or both carry that id, the result is null.
        if (battlePlayer != null &&
            battlePlayer.playerUserId != _playerId)
        {
            return battlePlayer;
        }
        else if (battleEnemyPlayer != null &&
                 battleEnemyPlayer.playerUserId != _playerId)
        {
            return battleEnemyPlayer;
        }

        return null;
    }

    /// ユニット状態
    public gb2PlayerUnit[] UnitData
    {
        // This reads through BattlePlayer, so it throws if turnBattlePlayer is null.
        get { return BattlePlayer.unitData; }
    }

    /// 敵リスト
    public List<gb2Enemy> EnemyList
    {
        // The live list is handed out, so callers that add or remove entries change battle state
        // directly.
        get { return enemyList; }
    }

    /// 逃走した敵リスト
    public List<int> EnemyEscapeList
    {
        get { return enemyEscapeList; }
    }

    /// ステージNo
    public int StageNo
    {
        get { return stageNo; }
        // The setter only stores the number and reloads nothing for the new stage.
        set { stageNo = value; }
    }

    /// ステージ報酬情報
    public int DropUserExp
    {
        get { return dropUserExp; }
    }

    public int DropMana
    {
        get { return dropMana; }
    }

    public int DropMonsterExp
    {
        get { return dropMonsterExp; }
    }

    /// データ収集用
    public int ContinueCount
    {
        get { return continueCount; }
    }

    public int TurnCount
    {
        get { return turnCount; }
    }

    public int SkillTurnCount
    {
        get { return skillTurnCount; }
    }

    public int DeadCount
    {
        get { return deadCount; }
    }

    public int MaxDamage
    {
        get { return maxDamage; }
    }

    public int BattleTotalDamage
    {
        get { return battleTotalDamage; }
    }

    public int MaxCombo
    {
        get { return maxCombo; }
    }

    public int AutoCount
    {
        get { return autoCount; }
    }

    public int[] FloorContinueNum
    {
        // The array itself is returned, so writes by callers change the stored per-floor counts.
        get { return floorContinueNum; }
    }

    public int LoadCount
    {
        get { return loadCount; }
    }

    public int TotalCombo
    {
        get { return totalCombo; }
    }

    public bool UnitSkillAllFlag
    {
        get { return unitSkillAllFlag; }
    }

    public int UnitSkillMaxPieceCount
    {
        get { return unitSkillMaxPieceCount; }
    }

    public int CoreBreakMaxPieceCount
    {
        get { return coreBreakMaxPieceCount; }
    }

    public int CoreBreakPieceCount
    {
        get { return coreBreakPieceCount; }
    }

    public bool PieceAllDeleteFlag
    {
        get { return pieceAllDeleteFlag; }
    }

    public int PoisonDeletePieceCount
    {
        get { return poisonDeletePieceCount; }
    }

    public int ParalysisNumDeletePieceCount
    {
        get { return paralysisNumDeletePieceCount; }
    }

    public int BrainwashingNumDeletePieceCount
    {
        get { return brainwashingNumDeletePieceCount; }
    }

    public int FinalWaveTurnCount
    {
        get { return finalWaveTurnCount; }
    }

    public int WaveTurnCount
    {
        get { return waveTurnCount; }
    }

    public int RecoverSkillCount
    {
        get { return recoverSkillCount; }
    }

    public int AllCoreBreakPieceCount
    {
        get { return allCoreBreakPieceCount; }
    }

    public int RefreshMaxPieceCount
    {
        get { return refreshMaxPieceCount; }
    }

    public int RefreshPieceCount
    {
        get { return refreshPieceCount; }
    }

    public int AllRefreshPieceCount
    {
        get { return allRefreshPieceCount; }
    }

    // 死亡ユニット
    public List<DEAD_ENEMY> DeadEnemyList
    {
        get { return deadEnemyList; }
    }

    void Awake()
    {
        // Puzzle play can go without touches for long periods, so the screen timeout is switched
        // off for the battle.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // This frees assets left from the previous scene. The unload runs asynchronously and is
        // not awaited here.
        Resources.UnloadUnusedAssets();
    }
    /**************************************************************
	 * 共通
	 **************************************************************/

    // 演出用の乱数(シード値の流れを変えない)
    private System.Random notSeedRandomGenerator = new System.Random();

    // 乱数(シード値で再現される。中断からの再開でも同じ結果になる)
    public int random(int _min, int _max)
    {
        return Random.Range(_min, _max);
    }

    // 演出用の乱数
    public float notSeedRandom(float _min, float _max)
    {
        return _min + (float)notSeedRandomGenerator.NextDouble() * (_max - _min);
    }

    // 相手がプレイヤーのパーティか(対人戦・ギルド戦)
    public bool checkEnemyPlayerBattle()
    {
        return GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_PVP ||
               GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR;
    }

    // 割合(%)で値を求める
    public int getSkillParam(int _base, int _percent)
    {
        return (int)((long)_base * _percent / 100);
    }

    // モンスター属性に対応するコマの種類
    public gb2Puzzle._PZL_TYPE getMonsterAttributeEggType(monsterMasterData.MONSTER_ATTRIBUTE _attribute)
    {
        switch (_attribute)
        {
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED: return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE: return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN: return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW: return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE: return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
        }
        return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
    }

    // コマの種類が属性と同じか
    public bool equalAttribute(gb2Puzzle._PZL_TYPE _type, monsterMasterData.MONSTER_ATTRIBUTE _attribute)
    {
        return _type != gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE && getMonsterAttributeEggType(_attribute) == _type;
    }

    // 盤面にある指定の種類のコマの数
    public int getPieceTypeNum(gb2Puzzle._PZL_TYPE _type)
    {
        int num = 0;
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p != -1 && pzl[p].type == _type)
                {
                    num++;
                }
            }
        }
        return num;
    }

    // コマの置かれたマスを探す(無ければ-1)
    private SELECT_MAS_INDEX searchPuzzleMas(int _piece)
    {
        SELECT_MAS_INDEX index;
        index.indexX = -1;
        index.indexY = -1;
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                if (pzlMas[x][y].pzl == _piece)
                {
                    index.indexX = x;
                    index.indexY = y;
                    return index;
                }
            }
        }
        return index;
    }

    // 盤面のコマが全て指定の状態か
    private bool allCheckPzlState(gb2Puzzle._PZL_STATE _state)
    {
        return allCheckPzlStateNum(_state) == countBoardPiece();
    }

    // 盤面のコマのうち指定の状態のものの数
    private int allCheckPzlStateNum(gb2Puzzle._PZL_STATE _state)
    {
        int num = 0;
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p != -1 && pzl[p].state == _state)
                {
                    num++;
                }
            }
        }
        return num;
    }

    private int countBoardPiece()
    {
        int num = 0;
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                if (pzlMas[x][y].pzl != -1)
                {
                    num++;
                }
            }
        }
        return num;
    }

    // 壊れたマス(穴)のコマか
    public bool checkBrokenSpace(int _piece)
    {
        return pzl[_piece].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN;
    }

    // ギミックのコマ(火山・キノコ・本)か
    public bool checkGimmickPiece(int _piece)
    {
        gb2Puzzle._PZL_TYPE type = pzl[_piece].type;
        return type == gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO ||
               type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM ||
               type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK;
    }

    // 敵のコアか(_playerCoreならプレイヤーのコアも含む)
    public bool checkEnemyCore(gb2Puzzle._PZL_TYPE _type, bool _playerCore = false)
    {
        if (_type >= gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ATTACK && _type <= gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK)
        {
            return _type != gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN;
        }
        if (_playerCore && _type >= gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK && _type <= gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED)
        {
            return true;
        }
        return false;
    }

    // スキルの対象にできない状態のコマか(氷結・竜巻・呪縛)
    private bool checkNotTargetPieceCondition(int _piece)
    {
        gb2Puzzle._PIECE_CONDITION condition = pzl[_piece].conditionType;
        return condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE ||
               condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_WHIRLWIND ||
               condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_CURSE;
    }

    // 敵が生きているか
    private bool checkEnemyLive(int _index)
    {
        if (checkEnemyPlayerBattle())
        {
            return _index >= 0 && _index < BattleEnemyPlayer.unitData.Length && !BattleEnemyPlayer.unitData[_index].checkDead();
        }
        return _index >= 0 && _index < enemyList.Count &&
               enemyList[_index].state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_DEAD &&
               enemyList[_index].state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_ESCAPE;
    }

    // エフェクトを出す(_time秒後に消す。_destroyでなければ隠すだけ)
    public GameObject loadEffectDataParticle(GameObject _prefab, float _x, float _y, float _time, bool _destroy = true)
    {
        GameObject obj = createEffect(_prefab, _x, _y);
        if (obj == null)
        {
            return null;
        }
        if (_destroy)
        {
            Destroy(obj, _time);
        }
        else
        {
            StartCoroutine(hideEffect(obj, _time, null));
        }
        return obj;
    }

    // エフェクトを出し、_time秒後に名前が_excludeにある子以外を隠す(_destroyなら消す)
    private GameObject loadEffectDataParticleOffObject(GameObject _prefab, float _x, float _y, float _time, bool _destroy, List<string> _exclude)
    {
        GameObject obj = createEffect(_prefab, _x, _y);
        if (obj == null)
        {
            return null;
        }
        if (_destroy)
        {
            Destroy(obj, _time);
        }
        else
        {
            StartCoroutine(hideEffect(obj, _time, _exclude));
        }
        return obj;
    }

    private GameObject createEffect(GameObject _prefab, float _x, float _y)
    {
        if (_prefab == null)
        {
            return null;
        }
        GameObject obj = (GameObject)Instantiate(_prefab);
        if (puzzleDeleteEffectRoot != null)
        {
            obj.transform.parent = puzzleDeleteEffectRoot.transform;
        }
        obj.transform.position = new Vector3(_x, _y, obj.transform.position.z);
        obj.SetActive(true);
        return obj;
    }

    private IEnumerator hideEffect(GameObject _obj, float _time, List<string> _exclude)
    {
        yield return new WaitForSeconds(_time);
        if (_obj == null)
        {
            yield break;
        }
        if (_exclude == null)
        {
            _obj.SetActive(false);
            yield break;
        }
        for (int i = 0; i < _obj.transform.childCount; i++)
        {
            Transform child = _obj.transform.GetChild(i);
            if (!_exclude.Contains(child.name))
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    // 用意したエフェクトを出す
    public void setEffectDataParticle(GameObject _effectData, float _x, float _y, float _time)
    {
        loadEffectDataParticle(_effectData, _x, _y, _time);
    }

    // パーティクルの放出を切り替える(子を含む)
    private void changeEnableEmission(GameObject _obj, bool _enable)
    {
        if (_obj == null)
        {
            return;
        }
        foreach (ParticleSystem ps in _obj.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.enableEmission = _enable;
        }
    }
}
