/*
 * Runs the shared state and helpers of a match-three battle on a 6 by 5 board. Thirty piece
 * objects in pzl sit on squares through index tables in pzlMas, and matched runs are marked in
 * flag grids, deleted, credited to units of the same color and refilled by dropping pieces down
 * each column. Damage, healing, abilities and cores act either on monsters in enemyList or, in
 * player-against-player modes, on the opposing party, as checkEnemyPlayerBattle decides. Turn
 * phases are step machines that advance one step per call and return true at END, most pausing on
 * the shared m_seqEffectWait. Game-affecting draws use a seeded generator and visual jitter uses
 * an unseeded one.
 */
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
    /// <summary>
    /// The board is addressed as pzlMas[x][y]. x runs from 0 to 5 across this count and y from 0 to
    /// 4 across _PUZZLE_MAS_COLUMN, which gives the 30 squares of _PUZZLE_MAX.
    /// </summary>
    private const int _PUZZLE_MAS_LINE = 6;             // 盤面の列数
    private const int _PUZZLE_MAS_COLUMN = 5;           // 盤面の行数
    /// <summary>
    /// setComboChargeEffect tweens its particle to the unit over this time. It then destroys the
    /// particle after this time plus TIME_EFFECT_PARTICLE_DELAY, which is 0.5 seconds in all.
    /// </summary>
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
        _RESULT_STATE_CLEAR,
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
        _SEQ_ACTION_SKILL_CHANGE_COLOR_EFFECT,
        _SEQ_ACTION_SKILL_CHANGE_COLOR_END,
    }

    private enum _SEQ_ACTION_SKILL_CHECK
    {
        _SEQ_ACTION_SKILL_CHECK_INIT,
        _SEQ_ACTION_SKILL_CHECK_NEXT,
        _SEQ_ACTION_SKILL_CHECK_EFFECT,
        _SEQ_ACTION_SKILL_CHECK_END,
    }

    private enum _SEQ_BREAK_MODE_PUZZLE_START
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_BREAK_MODE_PUZZLE_SKILL
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_FIELD_SNOW
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_FLOOR_BOARD_GIMMICK
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_LIMIT_TURN_START
    {
        INIT,
        EFFECT,
        END,
    }

    private enum _SEQ_MAX_COMBO_START
    {
        INIT,
        EFFECT,
        END,
    }

    private enum SEQ_WEAPON
    {
        INIT,
        EFFECT,
        END,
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
        public int damage;  // このダメージ以上で発動
        public int point;   // 軽減率(%)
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
    /// <summary>
    /// Where a Main method below drives one of these fields, it advances the field one step per
    /// call. It returns true once the field reaches END and keeps returning true until the field is
    /// set back to INIT.
    /// </summary>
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
    /// <summary>
    /// Raised when a piece is grabbed in puzzleSelectMain. Lowered when the piece is released or
    /// when a new selection starts.
    /// </summary>
    private bool m_bSelectTimeStart;    // コマ選択時間計測開始

    // パズル
    private gb2Puzzle[] pzl = newPuzzle();
    /// <summary>
    /// Each square stores an index into pzl, or -1 when it holds no piece. Nearly every board scan
    /// skips -1 before it touches pzl.
    /// </summary>
    private PUZZLE_MAS[][] pzlMas = newPuzzleMas();
    /// <summary>
    /// All four flag grids share the [6][5] shape of pzlMas. deletePzlCheckHor and
    /// deletePzlCheckVar write the run marks, while checkConnectPzlDelete and
    /// deleteCheckPuzzleDelete read and extend the delete marks.
    /// </summary>
    private bool[][] checkPzlHor = newPuzzleMasFlag();
    private bool[][] checkPzlVar = newPuzzleMasFlag();
    private bool[][] checkPzlDeleteHor = newPuzzleMasFlag();
    private bool[][] checkPzlDeleteVar = newPuzzleMasFlag();
    /// <summary>
    /// Length of the run counted by the last deletePzlCheckHor call. It is reset to 0 whenever that
    /// call is made with _start.
    /// </summary>
    private int pzlDelCountHor;
    private int pzlDelCountVar;
    /// <summary>
    /// Holds one slot per droppable piece type, sized by _PZL_TYPE_DROP_MAX.
    /// </summary>
    private int[] puzzleChargeForecastNum = new int[(int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX];
    /// <summary>
    /// Board-space point that deleted pieces fly to, passed to setDeleteAnimeWait. The world-space
    /// pair below places the combo-plus effect.
    /// </summary>
    private float pieceGatherX;
    private float pieceGatherY;
    private float pieceGatherWorldX;
    private float pieceGatherWorldY;
    private bool m_bfDropFlg;
    /// <summary>
    /// Holds one entry per combo, in the order addMatchCout counted them. setComboDeleteAnime looks
    /// entries up by that combo number.
    /// </summary>
    private List<COMBO_INFO> comboInfoList = new List<COMBO_INFO>();
    /// <summary>
    /// Starts with no slots, so addMatchCout hands out index -1 (no display object) until a longer
    /// array is assigned.
    /// </summary>
    private COMBO_OBJECT_DATA[] comboObjectData = new COMBO_OBJECT_DATA[0];
    private List<int> corePieceList = new List<int>();
    private List<int> destinationList = new List<int>();
    private List<int> skillPieceTargetList = new List<int>();
    private Dictionary<int, int> m_abilityPieceReserveInfo = new Dictionary<int, int>();

    // プレイヤー
    private battlePlayerData battlePlayer;
    /// <summary>
    /// BattlePlayer and BattleEnemyPlayer return the turn copies below. getBattleEnemyPlayer
    /// searches these two instead.
    /// </summary>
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
    /// <summary>
    /// -1 means no enemy is changing. setEnemyTransformAction stores the index of the enemy it
    /// chose.
    /// </summary>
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
    /// <summary>
    /// Raised once per finished selection in puzzleSelectMain. The tutorial's first move is the one
    /// made while this is still 0.
    /// </summary>
    private int turnCount;
    /// <summary>
    /// Raised by useActionSkill for each action skill fired.
    /// </summary>
    private int skillTurnCount;
    /// <summary>
    /// Raised by updateUnitDead, by one for each unit flagged justDead at the time of the call.
    /// </summary>
    private int deadCount;
    /// <summary>
    /// maxDamage and battleTotalDamage are kept by setSingleDamageLabel from every damage number it
    /// is given.
    /// </summary>
    private int maxDamage;
    private int battleTotalDamage;
    /// <summary>
    /// Highest running combo, kept by addMatchCout.
    /// </summary>
    private int maxCombo;
    /// <summary>
    /// Raised once per automatic selection in puzzleSelectMain.
    /// </summary>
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
    /// <summary>
    /// refreshPieceCount and allRefreshPieceCount each rise by one per pvpBoardRefresh call, not by
    /// one per piece changed.
    /// </summary>
    private int refreshPieceCount;
    private int allRefreshPieceCount;
    private bool setBossLastBgmFlag;

    // スコア
    public int[] m_ScoreBreakCoreCount = new int[(int)SCORE_CORE_TYPE.MAX];
    public int[] m_ScorePieceStatusGuard = new int[(int)SCORE_PIECE_STATUS_TYPE.MAX];
    public int[] m_ScorePieceStatusRefresh = new int[(int)SCORE_PIECE_STATUS_TYPE.MAX];
    /// <summary>
    /// -1 means no unit is set.
    /// </summary>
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
    /// <summary>
    /// Raised each time limitTurnStartMain starts, then compared with the stage's turn limit.
    /// </summary>
    private int m_gimmickTurnLimitCount;
    private int m_stageSaveStartBossHp;
    /// <summary>
    /// Raised each time floorBoardGimmickMain starts. The gimmick fires when this count is a
    /// multiple of the gimmick's Turn.
    /// </summary>
    private int m_floorBoardGimmickTurn;
    /// <summary>
    /// Cleared whenever playerTurnStartAbilityMain reaches END.
    /// </summary>
    private bool m_floorMoveFirstTurn;
    private int m_playExtraEpisodeMonsterCategoryId;

    // 武器
    private WEAPON_FIELD_EFFECT m_weaponFieldEffectPieceStatusGuard;
    private int m_weaponFieldEffectAttribute;
    /// <summary>
    /// Set once playerPieceDarknessMain has reapplied darkness to the board.
    /// </summary>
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
    /// <summary>
    /// Weak attribute of the last enemy broken in breakModePuzzleSkillMain. setCreateEggColorLot
    /// then makes pieces of this attribute more likely.
    /// </summary>
    private int m_breakChancePieceCallAttribute;
    private List<BREAK_CHANCE_BEFORE_BOARD_INFO> m_breakChanceBeforeBoardInfoList = new List<BREAK_CHANCE_BEFORE_BOARD_INFO>();

    // コラボイベント
    private int m_maxComboNum;
    private int[] m_collaboScoreNum = new int[1];      // [0]:敵に与えたダメージのスコア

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
    [SerializeField] private GameObject eggPanel;
    [SerializeField] private GameObject centerPanel;
    [SerializeField] private GameObject puzzleDeleteEffectRoot;
    [SerializeField] private GameObject unitSkillEffectParent;
    [SerializeField] private GameObject pieceNotSelectObject;
    [SerializeField] private GameObject manaWindowObject;
    [SerializeField] private GameObject manaWindowObjectBasePosition;
    private float manaWindowBasePositionY;
    [SerializeField] private GameObject manaIconObject;
    [SerializeField] private UILabel manaNumLabel;
    [SerializeField] private GameObject expWindowObject;
    [SerializeField] private GameObject expWindowObjectBasePosition;
    private float expWindowBasePositionY;
    [SerializeField] private GameObject expIconObject;
    [SerializeField] private UILabel expNumLabel;
    [SerializeField] private Transform progressIconTransform;
    private GameObject[] multiPlayerInfoName = new GameObject[0];
    [SerializeField] private GameObject tutorialBattleCautionObject;
    [SerializeField] private GameObject tutorialBattleNextObject;
    [SerializeField] private GameObject tutorialCursorObject;
    [SerializeField] private GameObject tutorialPieceBallonObject;
    [SerializeField] private GameObject tutorialPieceCoverObject;
    private UISprite[] tutorialPieceCoverSprite = new UISprite[0];
    [SerializeField] private GameObject tutorialSkillDescriptionObject;
    [SerializeField] private GameObject tutorialSkillIconEffect;
    private GameObject bossEffectObject;
    private GameObject m_weaponSkillEffectObject;
    private GameObject m_pieceDarknessEffectObject;
    private GameObject m_floorBoardGimmickUnitCurseOnEffectObject;

    // プレハブ
    [SerializeField] private GameObject puzzlePrefab;
    [SerializeField] private GameObject pieceMagicSquarePrefab;
    [SerializeField] private GameObject puzzleSkillMatchEffectPrefab;
    [SerializeField] private GameObject manaEffectPrefab;
    [SerializeField] private GameObject getExpPrefab;
    [SerializeField] private GameObject getExpLargePrefab;
    [SerializeField] private GameObject bossEffectPrefab;
    [SerializeField] private GameObject reviveEffectPrefab;
    [SerializeField] private GameObject guardEffectParticlePrefab;
    [SerializeField] private GameObject damageUpEffectPrefab;
    [SerializeField] private GameObject deathDamageEffectPrefab;
    [SerializeField] private GameObject unitTargetEffectPrefab;
    [SerializeField] private GameObject skillKyojinNoChikaraPrefab;
    [SerializeField] private GameObject pieceRefreshEffectParticlePrefab;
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
    [SerializeField] private GameObject damageEffectData;
    [SerializeField] private GameObject pieceChangeColorEffectData;
    [SerializeField] private GameObject comboChargeEffectData;

    // コマを作る
    private static gb2Puzzle[] newPuzzle()
    {
        // Fills all 30 slots up front, so pzl never holds null. Pieces are reused rather than
        // replaced, as dropColumn shows when it turns deleted pieces into new ones.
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
        // The outer index is the column x (6 arrays) and the inner index is the row y (5 squares),
        // matching every [x][y] loop in this class.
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
        // Same [x][y] shape as newPuzzleMas, with every flag starting false.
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
        // Exposes the live array itself, so a caller that changes an element changes the board.
        get { return pzl; }
    }

    public PUZZLE_MAS[][] PzlMas
    {
        get { return pzlMas; }
    }

    /// 全状態
    public battlePlayerData BattlePlayer
    {
        // Returns the turn copy rather than battlePlayer, so every helper that reads BattlePlayer
        // sees turnBattlePlayer.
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
        // Returns the first stored player whose user id differs from _playerId, checking
        // battlePlayer before battleEnemyPlayer. For example, with ids 10 and 20, asking for 10
        // returns the id-20 player. If both ids differ, battlePlayer wins. null comes back when
        // neither player exists or both match.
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
        // Needs turnBattlePlayer to be set, because BattlePlayer is dereferenced without a check.
        get { return BattlePlayer.unitData; }
    }

    /// 敵リスト
    public List<gb2Enemy> EnemyList
    {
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
        // Keeps the device screen from dimming for the whole battle and frees assets that nothing
        // references any more.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Resources.UnloadUnusedAssets();
    }
    /**************************************************************
	 * 共通
	 **************************************************************/

    // 演出用の乱数(シード値の流れを変えない)
    private System.Random notSeedRandomGenerator = new System.Random();

    // シード値からの乱数の流れ。バトルの乱数だけが引き、演出やほかのスクリプトの UnityEngine.Random では進まない
    // (対人戦・マルチは両方が同じ種と同じ操作から同じ結果を出す)
    private System.Random seedRandomGenerator = new System.Random();

    // シード値を決める(オートセーブが保存する Random.seed も同じ値にする)
    private void setRandomSeed(int _seed)
    {
        // Seeds both UnityEngine.Random and the private generator with the same value, so a saved
        // Random.seed can rebuild the battle's number stream.
        Random.seed = _seed;
        seedRandomGenerator = new System.Random(_seed);
    }

    // 乱数(シード値で再現される。中断からの再開は保存したシード値、つまり戦闘の最初のシード値から引き直すので、
    // 中断しなかった戦闘と同じ結果にはならない)
    public int random(int _min, int _max)
    {
        // The upper bound is exclusive: random(0, 100) returns 0 to 99, so the test random(0, 100)
        // < 30 passes 30 times in 100. When _max is not above _min, _min is returned without
        // drawing, and the seeded stream does not advance.
        return _max <= _min ? _min : seedRandomGenerator.Next(_min, _max);
    }

    // 演出用の乱数
    public float notSeedRandom(float _min, float _max)
    {
        // Uniform in [_min, _max) from the unseeded generator, so jittering an effect never shifts
        // the seeded stream.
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
        // Multiplies in long before dividing so large values cannot overflow int, then truncates
        // toward zero. For example, 1234 at 15 percent gives 18510 / 100 = 185.
        return (int)((long)_base * _percent / 100);
    }

    // モンスター属性に対応するコマの種類
    public gb2Puzzle._PZL_TYPE getMonsterAttributeEggType(monsterMasterData.MONSTER_ATTRIBUTE _attribute)
    {
        // Only the five colored attributes map to a piece type. Anything else, including
        // ATTRIBUTE_NONE, gives _PZL_TYPE_NONE.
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
        // The NONE check stops an attribute without a piece color from matching a piece whose type
        // is NONE.
        return _type != gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE && getMonsterAttributeEggType(_attribute) == _type;
    }

    // 盤面にある指定の種類のコマの数
    public int getPieceTypeNum(gb2Puzzle._PZL_TYPE _type)
    {
        // Counts occupied squares only, so pieces not placed on the board are never counted.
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
        // Returns the first square found while scanning x then y. When the piece is not on the
        // board, both indices come back as -1.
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
        // Compares against the number of occupied squares, so an empty board counts as all pieces
        // being in the state.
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

    /// <summary>
    /// Counts the squares that hold a piece, the total that allCheckPzlState compares against.
    /// </summary>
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
        // Indexes pzl directly, so _piece must be 0 to 29 and never -1.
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
        // Types from ENEMY_CORE_ATTACK through ENEMY_CORE_ROCK count as enemy cores, except
        // SP_BROKEN. Player cores from PLAYER_CORE_ATTACK through PLAYER_CORE_COLOR_SEALED count
        // only when _playerCore is set. Both ranges rely on the declaration order of _PZL_TYPE.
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
        // In player battles, _index is a unit of the opposing party and counts as alive until
        // checkDead. Against monsters, _index points into enemyList and any state other than NONE,
        // DEAD or ESCAPE counts as alive. Out-of-range indexes, including -1, return false.
        if (checkEnemyPlayerBattle())
        {
            return _index >= 0 && _index < BattleEnemyPlayer.unitData.Length && !BattleEnemyPlayer.unitData[_index].checkDead();
        }
        return _index >= 0 && _index < enemyList.Count &&
               enemyList[_index].state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_NONE &&
               enemyList[_index].state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_DEAD &&
               enemyList[_index].state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_ESCAPE;
    }

    // エフェクトを出す(_time秒後に消す。_destroyでなければ隠すだけ)
    public GameObject loadEffectDataParticle(GameObject _prefab, float _x, float _y, float _time, bool _destroy = true)
    {
        // With _destroy, the object is destroyed after _time seconds. Otherwise it stays in the
        // scene and hideEffect only deactivates it, so the returned reference can show it again.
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

    /// <summary>
    /// Shared instancing step for the particle helpers and the combo charge effect.
    /// </summary>
    private GameObject createEffect(GameObject _prefab, float _x, float _y)
    {
        // A null prefab yields null, and both loadEffectDataParticle routines pass that null
        // straight back.
        if (_prefab == null)
        {
            return null;
        }
        GameObject obj = (GameObject)Instantiate(_prefab);
        if (puzzleDeleteEffectRoot != null)
        {
            // Effects are parented under puzzleDeleteEffectRoot when it exists. The position is
            // then set in world space, keeping the prefab's own z so its draw depth is unchanged.
            obj.transform.parent = puzzleDeleteEffectRoot.transform;
        }
        obj.transform.position = new Vector3(_x, _y, obj.transform.position.z);
        obj.SetActive(true);
        return obj;
    }

    private IEnumerator hideEffect(GameObject _obj, float _time, List<string> _exclude)
    {
        yield return new WaitForSeconds(_time);
        // The object may have been destroyed while waiting, which Unity reports as equal to null.
        if (_obj == null)
        {
            yield break;
        }
        // Without an exclude list the whole object is hidden. With one, only direct children whose
        // names are not listed are hidden, and the root stays active.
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
        // The true argument includes inactive children, so emitters under hidden objects are
        // switched as well.
        foreach (ParticleSystem ps in _obj.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.enableEmission = _enable;
        }
    }
    /**************************************************************
	 * ダメージ
	 **************************************************************/

    // 属性の相性(有利2倍、不利0.5倍)。火は水に、水は木に、木は火に弱く、光と闇は互いに弱い。属性なしは相性なし
    private float getAttributeRate(monsterMasterData.MONSTER_ATTRIBUTE _attack, monsterMasterData.MONSTER_ATTRIBUTE _target)
    {
        // Red against green gives 2.0, because green is weak to red. Red against blue gives 0.5,
        // because red is weak to blue. Yellow and purple each get 2.0 against the other and never
        // 0.5, since the disadvantage branch excludes them.
        if (_attack == monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE || _target == monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE)
        {
            return 1.0f;
        }
        if (getWeakAttribute(_target) == _attack)
        {
            return 2.0f;
        }
        if (getWeakAttribute(_attack) == _target &&
            _attack != monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW &&
            _attack != monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE)
        {
            return 0.5f;
        }
        return 1.0f;
    }

    /// <summary>
    /// Returns the attribute that beats _attribute. The loops are red, blue, green and back to red,
    /// plus yellow and purple beating each other.
    /// </summary>
    private monsterMasterData.MONSTER_ATTRIBUTE getWeakAttribute(monsterMasterData.MONSTER_ATTRIBUTE _attribute)
    {
        switch (_attribute)
        {
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED: return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE: return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN: return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW: return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE;
            case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE: return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW;
        }
        return monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE;
    }

    // スキルダメージ(属性の相性と上乗せ%を掛ける。_target 1 は味方への攻撃)
    private int getUnitSkillDamage(int _unit, int _enemy, int _damage, int _addPercent = 0, int _target = 0)
    {
        monsterMasterData.MONSTER_ATTRIBUTE target;
        // _target 1 or a player battle takes the defender from the opposing party. Otherwise the
        // defender comes from enemyList.
        if (_target == 1 || checkEnemyPlayerBattle())
        {
            target = BattleEnemyPlayer.unitData[_enemy].attribute;
        }
        else
        {
            target = enemyList[_enemy].attribute;
        }
        // The attribute rate is applied first and truncated, then _addPercent is added on top of
        // that. For example, 1000 at 2.0 is 2000, and +20 percent adds getSkillParam(2000, 20) =
        // 400, for 2400.
        int damage = (int)(_damage * getAttributeRate(BattlePlayer.unitData[_unit].attribute, target));
        if (_addPercent > 0)
        {
            damage += getSkillParam(damage, _addPercent);
        }
        return damage;
    }

    // ダメージを受けない相手か(部族無効アビリティ・死亡済み)
    private bool checkDamageInvalid(int _unit, int _enemy, int _target = 0)
    {
        // Against a party, the hit is void if the defender is dead, or if it has a tribe no-damage
        // ability whose Tribe equals the attacker's tribe. Against monsters, the hit is void only
        // when the enemy is not alive.
        if (_target == 1 || checkEnemyPlayerBattle())
        {
            gb2PlayerUnit unit = BattleEnemyPlayer.unitData[_enemy];
            if (unit.checkDead())
            {
                return true;
            }
            for (int i = 0; i < unit.skillData.abilityList.Count; i++)
            {
                if (unit.skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGET_TRIBE_NO_DAMAGE) &&
                    unit.skillData.abilityList[i].autoSkillData.Tribe == (int)BattlePlayer.unitData[_unit].getMonsterTribe())
                {
                    return true;
                }
            }
            return false;
        }
        return !checkEnemyLive(_enemy);
    }

    // 敵(または味方)にダメージを与え、与えたダメージを返す
    private int setEnemyDamage(int _unit, int _enemy, int _damage, int _powerUp, bool _normalAttack = true, int _target = 0)
    {
        // _powerUp multiplies before any defense, so defenses are taken off the boosted amount.
        int damage = _damage * _powerUp;
        GameBattle2Constant._ATK_EVALUATION evaluation = _normalAttack ? GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NORMAL : GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NONE;
        if (_target == 1 || checkEnemyPlayerBattle())
        {
            gb2PlayerUnit unit = BattleEnemyPlayer.unitData[_enemy];
            if (unit.checkDead())
            {
                return 0;
            }
            // Party branch order: damage-up rate, percentage defense, flat guard, clamp at 0. The
            // fixed barrier then absorbs from the final amount before HP is reduced.
            damage = (int)(damage * unit.skillData.getDamageUp(true));
            int defense = unit.skillData.getActionSkillTurnDefenseUp();
            if (defense > 0)
            {
                damage -= getSkillParam(damage, defense);
            }
            damage -= unit.skillData.getActionSkillFixingGuard();
            if (damage < 0)
            {
                damage = 0;
            }
            unit.skillData.subTractionActionSkillFixingBarrier(damage);
            // The defending unit's HP is reduced directly, and a death updates deadCount.
            if (unit.hpDamage(damage, false) == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD)
            {
                updateUnitDead();
            }
            // The hit effect is jittered by up to 0.075 on each axis using the unseeded generator.
            setEffectDataParticle(damageEffectData, unit.getWorldPos().x + notSeedRandom(-0.075f, 0.075f), unit.getWorldPos().y + notSeedRandom(-0.075f, 0.075f), 1f);
            setSingleDamageLabel(unit.getLocalPos().x, unit.getLocalPos().y - 110f, damage, evaluation, _DMG_VIEW_TYPE._NORMAL);
        }
        else
        {
            // Monster branch order: damage-up rate, barrier-core percentage while any barrier core
            // remains, flat turn defense, then a floor of 1. For example, 1000 at rate 1.0 with a
            // 30 percent barrier and 50 defense gives 1000 - 300 - 50 = 650.
            gb2Enemy enemy = enemyList[_enemy];
            damage = (int)(damage * enemy.getDamageUp(true));
            if (enemy.coreBarrierNum > 0)
            {
                damage -= getSkillParam(damage, enemy.coreBarrierPoint);
            }
            damage -= enemy.getTurnDefense();
            if (damage <= 0)
            {
                damage = 1;
            }
            // The monster is charged through totalDamage instead of a falling hp, so its remaining
            // life is hp minus totalDamage, as changeBossLastBgm computes it.
            setDamageInfo(damage);
            enemy.totalDamage += damage;
            // 反撃の相手として攻撃したユニットを覚える(反撃はフェーズの後)
            enemy.setCounterDamage(damage, _unit);
            setEnemyCollaboScore(damage, enemy.getLocalPos().x, enemy.getLocalPos().y);
            enemy.skillNumSubstraction();
            setEffectDataParticle(damageEffectData, enemy.getWorldPos().x + notSeedRandom(-0.075f, 0.075f), enemy.getWorldPos().y + notSeedRandom(-0.075f, 0.075f), 1f);
            enemy.setHpGaugeDamage(damage, false, false, 0);
            // Runs after totalDamage grows, so the boss music check sees the new remaining HP.
            changeBossLastBgm(_enemy);
            setSingleDamageLabel(enemy.getLocalPos().x, enemy.getLocalPos().y - 110f, damage, evaluation, _DMG_VIEW_TYPE._NORMAL);
        }
        // Both branches report the final amount to the score, and the same amount is returned.
        addScoreEnemyDamage(damage);
        return damage;
    }

    // 攻撃が当たった音
    private void setAttackHitSe(int _unit)
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ATTACK, false, false, 3);
    }

    // 吸収アビリティ(与えたダメージの割合を回復する)。回復したらtrue
    private bool abilityAttackDrain(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        // Heals every living party member that is not at full HP, not only the attacker, each by
        // the same amount. For example, 2000 damage at 10 percent gives each member 200, capped at
        // its max HP.
        int percent = _battlePlayer.unitData[_unit].skillData.getWeaponSkillGrantHpDrainPoint();
        if (percent <= 0 || _damage <= 0)
        {
            return false;
        }
        int recover = getSkillParam(_damage, percent);
        bool recovered = false;
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnit unit = _battlePlayer.unitData[i];
            if (unit.checkDead() || unit.checkHpMax())
            {
                continue;
            }
            unit.unitHp += recover;
            if (unit.unitHp > unit.unitMaxHp)
            {
                unit.unitHp = unit.unitMaxHp;
            }
            unit.updateHpGaugeScale();
            recovered = true;
        }
        return recovered;
    }

    // 死亡したユニットを数える
    public void updateUnitDead()
    {
        // Adds one to deadCount for each unit flagged justDead at the moment of the call.
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (BattlePlayer.unitData[i].justDead)
            {
                deadCount++;
            }
        }
    }

    // 1つのダメージ表示
    public void setSingleDamageLabel(float _x, float _y, int _damage, GameBattle2Constant._ATK_EVALUATION _evaluation, _DMG_VIEW_TYPE _viewType)
    {
        // Only records statistics: the largest single number goes to maxDamage and the running sum
        // to battleTotalDamage.
        if (maxDamage < _damage)
        {
            maxDamage = _damage;
        }
        battleTotalDamage += _damage;
    }

    // スコアイベント: ダメージ
    private void addScoreEventDataDamagePoint(int _damage)
    {
        // Adds to the newest score event entry. With no entries, the damage is dropped.
        if (scoreEventDataList.Count <= 0)
        {
            return;
        }
        scoreEventDataList[scoreEventDataList.Count - 1].damagePoint += _damage;
    }

    // スコアイベント: オーバーキル
    private void setScoreEventDataOverKillPoint(int _overDamage, int _enemyHp)
    {
        if (scoreEventDataList.Count <= 0)
        {
            return;
        }
        // Overkill amounts and the HP of overkilled enemies both accumulate on the newest entry.
        SCORE_EVENT_DATA data = scoreEventDataList[scoreEventDataList.Count - 1];
        data.overKillPoint += _overDamage;
        data.overKillEnemyHp += _enemyHp;
    }

    // 固定ダメージ
    private void setUnitFixedDamageUnit(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        // Dead units return before the score is updated, so fixed damage aimed at them counts
        // nowhere.
        gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
        if (unit.checkDead())
        {
            return;
        }
        addScoreUnitTotalDamage(_damage);
        if (unit.hpDamage(_damage, false) == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD)
        {
            updateUnitDead();
        }
        setSingleDamageLabel(unit.getLocalPos().x, unit.getLocalPos().y - 110f, _damage, GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NONE, _DMG_VIEW_TYPE._NORMAL);
    }

    // スキルの発動を取り消す(詠唱を止める)
    private void unitSkillCancel(ref battlePlayerData _battlePlayer, int _unit)
    {
        // Clears the charge, blocks triggering and sets the selection to -1, a value that
        // checkAvailableSkill rejects as out of range.
        _battlePlayer.unitData[_unit].skillData.clearSkillCharge();
        _battlePlayer.unitData[_unit].actionSkillTriggeringPossible = false;
        _battlePlayer.unitData[_unit].skillData.actionSkillSelect = -1;
    }

    // 属性・部族がスキルの対象か(0は全て)
    private bool checkSkillTarget(int _attribute, int _tribe, int _targetAttribute, int _targetTribe)
    {
        // 0 in either target field matches anything. For example, target attribute 0 with tribe 3
        // accepts every unit of tribe 3.
        if (_targetAttribute != 0 && _targetAttribute != _attribute)
        {
            return false;
        }
        if (_targetTribe != 0 && _targetTribe != _tribe)
        {
            return false;
        }
        return true;
    }

    // 味方ユニットがスキルの対象か
    private bool checkSkillTargetUnit(int _unit, int _targetType, int _attribute, int _tribe)
    {
        gb2PlayerUnit unit = BattlePlayer.unitData[_unit];
        return checkSkillTarget((int)unit.attribute, (int)unit.getMonsterTribe(), _attribute, _tribe);
    }

    // 指定属性のコマを消した数(パーティで一番多いもの)
    private int getDeletePieceTargetAttributeNum(ref battlePlayerData _battlePlayer, int _attribute)
    {
        // Takes the highest single unit's totalAttackPiece among units of the attribute, not the
        // party total. For example, red units with 4 and 7 give 7.
        int num = 0;
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if ((int)_battlePlayer.unitData[i].attribute == _attribute && num < _battlePlayer.unitData[i].totalAttackPiece)
            {
                num = _battlePlayer.unitData[i].totalAttackPiece;
            }
        }
        return num;
    }

    // 状態異常ガードの抽選(ガード効果の確率)
    private bool lotAbilityStateGuard(ref battlePlayerData _battlePlayer, int _unit, ABILITY_STATE_GUARD _type)
    {
        // rate is a percentage: 25 passes when the seeded draw of 0 to 99 is below 25. A rate of 0
        // or less never passes and draws nothing.
        int rate = _battlePlayer.unitData[_unit].skillData.getActionSkillTargetAttributeGuardTurn((int)_type);
        return rate > 0 && random(0, 100) < rate;
    }

    // ワールドオブプロスペリティの効果量(残りターンがある間)
    private int getSkillWorldOfProsperityTurn()
    {
        // The effect counts only while num is above 0.
        if (skillWorldOfProsperityTurn.num <= 0)
        {
            return 0;
        }
        return skillWorldOfProsperityTurn.point;
    }

    // ユニットのタッチ判定を切り替える
    private void changeActiveUnitTouchObject(bool _active, bool _player, bool _enemy)
    {
        // Each side is switched only when asked for and present. Every unit's touch object on that
        // side gets the same active state.
        if (_player && BattlePlayer != null)
        {
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                UIUtil.SetActive(BattlePlayer.unitData[i].unitTouchObject, _active);
            }
        }
        if (_enemy && BattleEnemyPlayer != null)
        {
            for (int i = 0; i < BattleEnemyPlayer.unitData.Length; i++)
            {
                UIUtil.SetActive(BattleEnemyPlayer.unitData[i].unitTouchObject, _active);
            }
        }
    }

    /**************************************************************
	 * コマ変化
	 **************************************************************/

    // コマの種類ごとの盤面のコマ(色変えの対象)
    private List<int>[] pieceAttributeList = new List<int>[(int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX];

    /// <summary>
    /// Rebuilds the per-type buckets from the current board, leaving out frozen, whirlwind and
    /// cursed pieces. replacePiece removes each piece it changes, so this must run again before a
    /// new batch of changes.
    /// </summary>
    private void setPieceAttributeList()
    {
        for (int i = 0; i < pieceAttributeList.Length; i++)
        {
            pieceAttributeList[i] = new List<int>();
        }
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1 || checkNotTargetPieceCondition(p))
                {
                    continue;
                }
                int type = (int)pzl[p].type;
                if (type >= 0 && type < pieceAttributeList.Length)
                {
                    pieceAttributeList[type].Add(p);
                }
            }
        }
    }

    // 指定属性のコマを1つ別の属性に変える(_effectなら色変えエフェクトを出す)。変えたらtrue
    private bool replacePiece(int _attribute, int _resultAttribute, bool _effect = false)
    {
        // Draws one piece at random from the source bucket and removes it, so repeated calls never
        // pick the same piece twice. An empty or unbuilt bucket returns false without drawing.
        int type = (int)getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_attribute);
        if (type < 0 || type >= pieceAttributeList.Length || pieceAttributeList[type] == null || pieceAttributeList[type].Count <= 0)
        {
            return false;
        }
        int index = random(0, pieceAttributeList[type].Count);
        int p = pieceAttributeList[type][index];
        pieceAttributeList[type].RemoveAt(index);
        skillChangePuzzle(p, getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_resultAttribute), true);
        if (_effect)
        {
            setEffectDataParticle(pieceChangeColorEffectData, pzl[p].getWorldPos().x, pzl[p].getWorldPos().y, 2);
        }
        return true;
    }

    // スキルの対象になるコマ(_targetType 0は全て、それ以外はその属性)
    private void setSkillPieceTargetList(int _targetType)
    {
        // Rebuilt from scratch on each call. Broken squares, gimmick pieces and every core, player
        // or enemy, are never targets.
        skillPieceTargetList.Clear();
        gb2Puzzle._PZL_TYPE type = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_targetType);
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1 || checkBrokenSpace(p) || checkGimmickPiece(p) || checkEnemyCore(pzl[p].type, true))
                {
                    continue;
                }
                if (_targetType == 0 || pzl[p].type == type)
                {
                    skillPieceTargetList.Add(p);
                }
            }
        }
    }

    // コマの種類を変える(_animeなら色変え演出)
    private void skillChangePuzzle(int _piece, gb2Puzzle._PZL_TYPE _type, bool _anime = false)
    {
        // _PZL_TYPE_NONE, which getMonsterAttributeEggType gives for an attribute without a color,
        // leaves the piece as it is.
        if (_type == gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE)
        {
            return;
        }
        if (_anime)
        {
            pzl[_piece].setColorChangeAnime(_type);
        }
        else
        {
            pzl[_piece].setColorChange(_type);
        }
    }

    // コマに付いたエフェクトを消す
    private void deletePieceObject(int _piece)
    {
        pzl[_piece].setCoreLevelIconClear();
        pzl[_piece].refreshDarkness();
    }
    /**************************************************************
	 * ステージ・BGM
	 **************************************************************/

    // コラボのスコアステージか
    private bool checkCollaboScoreStage()
    {
        // Missing battle info or missing collaboration info both count as false.
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        return info != null && info.CollaboScoreStageInfo != null && info.CollaboScoreStageInfo.CollaboScoreStageFlag;
    }

    // エピソードの特別なボス戦か(リンクパーティが発動した最終階層)
    private bool checkExtraBossBattle(int _stage)
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // The last floor is FloorMax - 1, so _stage counts from 0. The category id must be set and
        // must equal the one recorded for this play.
        return _stage == info.FloorMax - 1 &&
               info.ExtraEpisodeMonsterCategoryId > 0 &&
               m_playExtraEpisodeMonsterCategoryId == info.ExtraEpisodeMonsterCategoryId;
    }

    // ボス最終BGMを流す
    private void playBossLastBgm()
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        GameSoundManager.Instance.queueBGM(
            GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS,
            info.BossLastBgmId,
            info.BossLastBgmLoop,
            info.BossLastBgmStart,
            false
        );
    }

    // ボスのHPが境界(%)を下回ったらボス最終BGMに変える
    private void changeBossLastBgm(int _enemy)
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // Switches at most once per battle, because the flag blocks later calls. It never applies
        // off boss floors, without a configured track, or in player battles.
        if (setBossLastBgmFlag || !bossFloor || info.BossLastBgmId <= 0 || checkEnemyPlayerBattle())
        {
            return;
        }
        gb2Enemy enemy = enemyList[_enemy];
        if (!enemy.bossFlag || enemy.maxHp <= 0)
        {
            return;
        }
        // Remaining HP is hp minus totalDamage. For example, hp 5000 with 4000 taken gives 20
        // percent, which switches the music when BossLastBgmBorder is 25.
        int percent = (int)((enemy.hp - enemy.totalDamage) * 100f / enemy.maxHp);
        if (percent <= info.BossLastBgmBorder)
        {
            setBossLastBgmFlag = true;
            playBossLastBgm();
        }
    }

    // 盤面の形(列x行、6列)の値
    private int getFloorBoardForm(int[] _form, int _x, int _y)
    {
        // The form array is row-major with six values per row, so x 2, y 3 reads index 20. Null
        // arrays and out-of-range indexes read as 0.
        int index = _y * _PUZZLE_MAS_LINE + _x;
        if (_form == null || index < 0 || index >= _form.Length)
        {
            return 0;
        }
        return _form[index];
    }

    // 階層の盤面で穴のマスか(盤面の形はコマの種類の番号で持つ)
    private bool checkFloorBrokenBoard(int _stage, int _x, int _y)
    {
        int[] form = getBattleFloor(_stage).Puzzle_board_form_Array;
        return getFloorBoardForm(form, _x, _y) == (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN;
    }

    // 階層のギミックの種類
    private int getFloorBoardGimmickType(int _stage)
    {
        BattleFloorGimmick gimmick = getBattleFloor(_stage).BattleFloorGimmickInfo;
        // 0 means the floor has no gimmick.
        return gimmick == null ? 0 : gimmick.Type;
    }

    // 階層の盤面で火山ギミックのマスか
    private bool checkFloorBoardGimmickVolcano(int _stage, int _x, int _y)
    {
        BattleFloorGimmick gimmick = getBattleFloor(_stage).BattleFloorGimmickInfo;
        if (gimmick == null)
        {
            return false;
        }
        return getFloorBoardForm(gimmick.BoardFormArray, _x, _y) == (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO;
    }

    // コマの表示を切り替える
    private void changeDispPieceBoard(bool _disp)
    {
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            if (pzl[i].puzzleObj != null)
            {
                pzl[i].puzzleObj.SetActive(_disp);
            }
        }
    }

    /**************************************************************
	 * 回復・遅延
	 **************************************************************/

    // HPを回復する(最大HPまで)
    private void recoverUnitHp(gb2PlayerUnit _unit, int _recover)
    {
        // Dead units and non-positive amounts are ignored, so this never revives anyone. HP is
        // capped at unitMaxHp before the gauge is redrawn.
        if (_unit.checkDead() || _recover <= 0)
        {
            return;
        }
        _unit.unitHp += _recover;
        if (_unit.unitHp > _unit.unitMaxHp)
        {
            _unit.unitHp = _unit.unitMaxHp;
        }
        _unit.updateHpGaugeScale();
    }

    // スキルによる回復(1体)
    private void unitActionSkillRecover(ref battlePlayerData _battlePlayer, int _unit, int _recover, bool _voice)
    {
        recoverUnitHp(_battlePlayer.unitData[_unit], _recover);
        loadEffectDataParticle(reviveEffectPrefab, _battlePlayer.unitData[_unit].getWorldPos().x, _battlePlayer.unitData[_unit].getWorldPos().y, 2.0f);
        // Counted once per unit healed, so a party-wide heal of four living units adds 4.
        recoverSkillCount++;
        if (_voice)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER, false, false, 3);
        }
    }

    // 割合(最大HPの%)による回復(_target 0はそのユニット、それ以外はパーティ全体)
    private void unitActionSkillRatioRecover(ref battlePlayerData _battlePlayer, int _unit, int _percent, bool _effectLarge, int _target = 0)
    {
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnit unit = _battlePlayer.unitData[i];
            // _target 0 heals only _unit, and any other value heals every living member. Each
            // member gets a share of its own max HP; for example, 12000 at 25 percent restores
            // 3000.
            if ((_target == 0 && i != _unit) || unit.checkDead())
            {
                continue;
            }
            recoverUnitHp(unit, getSkillParam(unit.unitMaxHp, _percent));
            loadEffectDataParticle(reviveEffectPrefab, unit.getWorldPos().x, unit.getWorldPos().y, _effectLarge ? 3.0f : 2.0f);
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER, false, false, 3);
    }

    // 回復量の倍率(ブーストアビリティ)
    private float getAbilityRecoverBoost(ref battlePlayerData _battlePlayer, int _unit)
    {
        gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
        // abilityBoostUp is given a base of 100, so a returned 130 becomes a 1.3 multiplier.
        return abilityBoostUp(ref _battlePlayer, (int)unit.attribute, (int)unit.getMonsterTribe(), 100) / 100f;
    }

    // 敵の攻撃を遅らせる(_countなら遅延回数を数える)
    private void unitActionSKillEnemyDelay(int _enemy, int _turn, bool _count, bool _effect)
    {
        // Invalid indexes, dead enemies and enemies with delay guard are left unchanged. Otherwise
        // the delay is added straight to attackTurn.
        if (_enemy < 0 || _enemy >= enemyList.Count || !checkEnemyLive(_enemy))
        {
            return;
        }
        gb2Enemy enemy = enemyList[_enemy];
        if (enemy.checkDelayGuard())
        {
            return;
        }
        enemy.attackTurn += _turn;
        if (_count)
        {
            enemy.attackTurnDelayCount++;
        }
        if (_effect)
        {
            loadEffectDataParticle(damageUpEffectPrefab, enemy.getWorldPos().x, enemy.getWorldPos().y, 2.0f);
        }
    }

    // 遅延の成功率(遅延した回数だけ下がる)
    private int getActionSkillEnemyDelayRate(int _rate, int _delayCount)
    {
        // Each earlier delay divides the chance further, using integer division. For example, 60
        // percent with 2 delays becomes 60 / 3 = 20.
        return _rate / (_delayCount + 1);
    }

    // 死亡しているユニットを1体選ぶ(いなければ-1)
    private int getDeadUnitIndex()
    {
        // The pick uses the seeded generator, so a replay chooses the same unit.
        List<int> dead = new List<int>();
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (BattlePlayer.unitData[i].checkDead())
            {
                dead.Add(i);
            }
        }
        if (dead.Count <= 0)
        {
            return -1;
        }
        return dead[random(0, dead.Count)];
    }

    // アクションスキルを使えるか
    private bool checkAvailableSkill(ref battlePlayerData _battlePlayer, int _unit, int _skill)
    {
        gb2PlayerUnitSkillData skill = _battlePlayer.unitData[_unit].skillData;
        // Rejects an out-of-range selection (such as the -1 left by unitSkillCancel), a sealed
        // skill set, and a limited skill with no uses left. Only then does the special-type check
        // run.
        if (_skill < 0 || _skill >= skill.actionSkillList.Count)
        {
            return false;
        }
        if (skill.checkSkillSealed())
        {
            return false;
        }
        if (!skill.actionSkillList[_skill].actionSkillLimitless && skill.actionSkillList[_skill].actionSkillRestNum <= 0)
        {
            return false;
        }
        return skill.checkAvailableForSkillSpecialType(_skill);
    }

    // アクションスキルで追加されるコマ数を今のターンの値にする
    private void updateSkillAddPieceNum(ref battlePlayerData _battlePlayer, int _unit)
    {
        gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
        // Sets the value from this turn's matched pieces plus the ability bonus.
        // useActionSkillEffect reads it to choose the damage multiplier.
        unit.skillData.actionSkillAddPieceNum = unit.totalAttackPiece + unit.skillData.actionSkillAddPieceNumAbilityUp;
    }

    // 長押しで開いたユニット情報を閉じる
    [SerializeField] private GameObject unitSkillInfoObject;
    private void closeUintSkillInfo()
    {
        UIUtil.SetActive(unitSkillInfoObject, false);
        tutorialController.unitTapInfoCloseFlag = true;
        tutorialController.unitInfoTime = 0f;
    }

    /**************************************************************
	 * コラボスコア
	 **************************************************************/

    [SerializeField] private UILabel collaboScoreLabel;

    // 敵に与えたダメージをコラボスコアに加える
    private void setEnemyCollaboScore(int _damage, float _x, float _y)
    {
        if (!checkCollaboScoreStage())
        {
            return;
        }
        // Adds only on collaboration score stages, and refreshes the label straight away.
        m_collaboScoreNum[0] += _damage;
        updateCollaboStageScore(false);
    }

    // コラボスコアの表示を更新する
    private void updateCollaboStageScore(bool _load)
    {
        if (!checkCollaboScoreStage() || collaboScoreLabel == null)
        {
            return;
        }
        // The n0 format groups thousands using the current culture, for example 1,234,567.
        collaboScoreLabel.text = string.Format("{0:n0}", m_collaboScoreNum[0]);
    }
    /**************************************************************
	 * アビリティ
	 **************************************************************/

    // パーティのダンス効果の合計(_useなら使い切る)
    public int getActionSkillDancePointPartyAll(ref battlePlayerData _battlePlayer, gb2PlayerUnitSkillData._DANCE_TYPE _type, bool _use)
    {
        // Adds dance points from living units whose dance type matches. With _use, each
        // contributing dance is cleared, so its points are spent once.
        int point = 0;
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnitSkillData skill = _battlePlayer.unitData[i].skillData;
            if (_battlePlayer.unitData[i].checkDead() || !skill.checkSkillDance() || skill.actionSkillDanceData.danceType != (int)_type)
            {
                continue;
            }
            point += skill.actionSkillDanceData.dancePoint;
            if (_use)
            {
                skill.clearSkillDance();
            }
        }
        return point;
    }

    // ワールドオブプロテクトの軽減率(一番大きいもの)
    public int getAbilityWorldOfProtect(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        int point = 0;
        // Picks the largest reduction among entries whose threshold the damage reaches. For
        // example, entries (1000, 20) and (3000, 50) give 20 for 2000 damage and 50 for 3000.
        for (int i = 0; i < _battlePlayer.abilityWorldOfProtectList.Count; i++)
        {
            WORLD_OF_PROTECT protect = _battlePlayer.abilityWorldOfProtectList[i];
            if (_damage >= protect.damage && point < protect.point)
            {
                point = protect.point;
            }
        }
        return point;
    }

    // がんばり(致死ダメージをHP1で耐える)。耐えたらtrue
    public bool getAbilityPatience(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
        // Only lethal hits, meaning damage at or above current HP, use up a patience charge.
        if (_damage < unit.unitHp)
        {
            return false;
        }
        if (unit.skillData.checkActionSkillPatience())
        {
            unit.skillData.substractionActionSkillPatience();
            return true;
        }
        return false;
    }

    // HPが一定(%)以上なら致死ダメージを受けない
    public bool checkAbilityHpRangeDamageDisable(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
        int border = unit.skillData.abilityDamageProtection;
        // Only a lethal hit is blocked, and only when HP percent, truncated, is at least the
        // border. For example, 800 of 1000 HP is 80, which a border of 50 allows.
        if (border <= 0 || unit.unitMaxHp <= 0 || _damage < unit.unitHp)
        {
            return false;
        }
        return unit.unitHp * 100 / unit.unitMaxHp >= border;
    }

    // 受け流し(ターン中の受け流し量以下のダメージは受けない)
    public bool checkAbilityTargetUnderDamageDisable(ref battlePlayerData _battlePlayer, int _unit, int _damage)
    {
        gb2PlayerUnitSkillData skill = _battlePlayer.unitData[_unit].skillData;
        // A stored single parry is used up first and blocks any positive hit. Otherwise, hits no
        // larger than the turn parry are blocked, so parry 500 stops 400 but not 600.
        if (_damage <= 0)
        {
            return false;
        }
        if (skill.checkSingleAttackParryNum())
        {
            skill.subtractionSingleAttackParryNum();
            return true;
        }
        int parry = skill.getSkillTurnParry();
        return parry > 0 && _damage <= parry;
    }

    // コマガードの抽選(ターン終了ごと)
    private void lotAbilityPieceGuard()
    {
        // The opposing party gets its own draw only in player battles.
        lotAbilityPieceGuard(turnBattlePlayer);
        if (checkEnemyPlayerBattle())
        {
            lotAbilityPieceGuard(turnBattleEnemyPlayer);
        }
    }

    /// <summary>
    /// A null party is skipped.
    /// </summary>
    private void lotAbilityPieceGuard(battlePlayerData _battlePlayer)
    {
        if (_battlePlayer == null)
        {
            return;
        }
        // Each slot is drawn separately from the seeded stream. Slots with rate 0 are set false
        // without a draw.
        for (int i = 0; i < _battlePlayer.abilityPieceGuardJudge.Length; i++)
        {
            int rate = _battlePlayer.abilityPieceGuardEnhance[i];
            _battlePlayer.abilityPieceGuardJudge[i] = rate > 0 && random(0, 100) < rate;
        }
    }

    // 先制攻撃アビリティ(バトル開始時ダメージ)を相手に設定する
    private void checkAbilityBattleStart(ref battlePlayerData _battlePlayer)
    {
        // Against monsters, the percentage is set on the enemies. In player battles, each party's
        // ability is set on the other party, decided by comparing against turnBattlePlayer.
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnitSkillData skill = _battlePlayer.unitData[i].skillData;
            for (int j = 0; j < skill.abilityList.Count; j++)
            {
                if (!skill.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SURPRISE_ATTACK))
                {
                    continue;
                }
                int attribute = skill.abilityList[j].autoSkillData.Attribute;
                int point = skill.getAbilityEffectValue(j);
                if (!checkEnemyPlayerBattle())
                {
                    setEnemyAbilityBattleStartDamagePercent(attribute, point);
                }
                else if (_battlePlayer == turnBattlePlayer)
                {
                    setPlayerAbilityBattleStartDamagePercent(ref turnBattleEnemyPlayer, attribute, point);
                }
                else
                {
                    setPlayerAbilityBattleStartDamagePercent(ref turnBattlePlayer, attribute, point);
                }
            }
        }
    }

    // バトル開始時ダメージを与える。与えたらtrue(演出を待つ)
    private bool checkAbilityBattleStartDamage()
    {
        // |= still calls both sides even after the first one returns true.
        bool damage = false;
        if (checkEnemyPlayerBattle())
        {
            damage |= setBattleStartDamage(turnBattlePlayer);
            damage |= setBattleStartDamage(turnBattleEnemyPlayer);
        }
        else
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                gb2Enemy enemy = enemyList[i];
                if (enemy.abilityBattleStartDamagePercent <= 0)
                {
                    continue;
                }
                // The percentage is of max HP and goes into totalDamage. Zeroing it afterwards
                // makes the hit happen only once.
                int point = getSkillParam(enemy.maxHp, enemy.abilityBattleStartDamagePercent);
                enemy.abilityBattleStartDamagePercent = 0;
                enemy.totalDamage += point;
                enemy.setHpGaugeDamage(point, false, false, 0);
                loadEffectDataParticle(damageUpEffectPrefab, enemy.getWorldPos().x, enemy.getWorldPos().y, 1.0f);
                damage = true;
            }
        }
        return damage;
    }

    /// <summary>
    /// Applies each living unit's stored percentage of its own max HP as damage, clearing the
    /// percentage first so the hit happens once. Returns whether any unit was hit.
    /// </summary>
    private bool setBattleStartDamage(battlePlayerData _battlePlayer)
    {
        bool damage = false;
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnit unit = _battlePlayer.unitData[i];
            int percent = unit.skillData.abilityBattleStartDamagePercent;
            if (percent <= 0 || unit.checkDead())
            {
                continue;
            }
            unit.skillData.abilityBattleStartDamagePercent = 0;
            unit.hpDamage(getSkillParam(unit.unitMaxHp, percent), true);
            loadEffectDataParticle(damageUpEffectPrefab, unit.getWorldPos().x, unit.getWorldPos().y, 1.0f);
            damage = true;
        }
        return damage;
    }

    /**************************************************************
	 * コア
	 **************************************************************/

    // 盤面にある敵のコアの数を敵に反映する(沈黙コアは味方のスキルを封じる)
    private void updateEnemyCoreNum(int _enemy)
    {
        // Counts restart at 0 on each call and are rebuilt from the board's cores tagged with this
        // enemy's id. With several barrier cores, the point of the last one scanned is kept.
        gb2Enemy enemy = enemyList[_enemy];
        enemy.coreAttackNum = 0;
        enemy.coreBarrierNum = 0;
        enemy.coreHealNum = 0;
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1 || pzl[p].coreEnemyId != _enemy)
                {
                    continue;
                }
                switch (pzl[p].type)
                {
                    case gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ATTACK:
                        enemy.coreAttackNum++;
                        break;
                    case gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER:
                        enemy.coreBarrierNum++;
                        enemy.coreBarrierPoint = pzl[p].corePoint;
                        break;
                    case gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL:
                        enemy.coreHealNum++;
                        break;
                    case gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE:
                        // Silence cores act on BattlePlayer's units at once instead of being
                        // counted.
                        setCoreSilence(pzl[p].coreAttribute);
                        break;
                }
            }
        }
    }

    // 沈黙コアの属性の味方のスキルを封じる(0は全員)
    private void setCoreSilence(int _attribute)
    {
        // Only sets the silence flag; unitSilenceMain is what acts on it.
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (_attribute == 0 || (int)BattlePlayer.unitData[i].attribute == _attribute)
            {
                BattlePlayer.unitData[i].skillData.actionSkillSilenceState = true;
            }
        }
    }

    // 盤面にあるプレイヤーのコアの数を数える(種類ごと: 攻撃・バリア・回復・封印)
    private void updatePlayerCore(ref battlePlayerData _battlePlayer)
    {
        for (int i = 0; i < _battlePlayer.boardCoreNum.Length; i++)
        {
            _battlePlayer.boardCoreNum[i] = 0;
        }
        for (int x = 0; x < pzlMas.Length; x++)
        {
            for (int y = 0; y < pzlMas[x].Length; y++)
            {
                int p = pzlMas[x][y].pzl;
                // Keeps only player cores owned by this party's playerFlag. A player core lies
                // inside the wider core range but outside the enemy-core range.
                if (p == -1 || !checkEnemyCore(pzl[p].type, true) || checkEnemyCore(pzl[p].type) || pzl[p].corePlayerFlag != _battlePlayer.playerFlag)
                {
                    continue;
                }
                // Core types are counted by their offset from PLAYER_CORE_ATTACK, so boardCoreNum
                // follows the enum order.
                int index = (int)pzl[p].type - (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK;
                if (index >= 0 && index < _battlePlayer.boardCoreNum.Length)
                {
                    _battlePlayer.boardCoreNum[index]++;
                }
            }
        }
    }
    /**************************************************************
	 * 盤面(消去・落下)
	 **************************************************************/

    // 消せる(落ちてくる色の)コマか
    private bool checkMatchPiece(int _x, int _y)
    {
        // Only pieces whose type lies strictly between NONE and DROP_MAX, and whose state is LIVE,
        // can take part in a match.
        int p = pzlMas[_x][_y].pzl;
        if (p == -1)
        {
            return false;
        }
        gb2Puzzle._PZL_TYPE type = pzl[p].type;
        return type > gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE && type < gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX &&
               pzl[p].state == gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
    }

    // このマスから消去判定を始めないならtrue(消せないコマ・縦横とも消去済み)
    private bool pzlDeleteDirection(int _x, int _y)
    {
        if (!checkMatchPiece(_x, _y))
        {
            return true;
        }
        return checkPzlDeleteHor[_x][_y] && checkPzlDeleteVar[_x][_y];
    }

    // 横に同じ色が並ぶ数を数えて印を付ける
    private void deletePzlCheckHor(int _x, int _y, bool _start)
    {
        // Walks right from (_x, _y) while the type stays the same, marking checkPzlHor and
        // counting into pzlDelCountHor. For a row of red, red, red, blue started at x 0, the count
        // is 3 and x 0 to 2 are marked.
        if (_start)
        {
            pzlDelCountHor = 0;
        }
        if (!checkMatchPiece(_x, _y))
        {
            return;
        }
        gb2Puzzle._PZL_TYPE type = pzl[pzlMas[_x][_y].pzl].type;
        for (int x = _x; x < _PUZZLE_MAS_LINE; x++)
        {
            if (!checkMatchPiece(x, _y) || pzl[pzlMas[x][_y].pzl].type != type)
            {
                break;
            }
            checkPzlHor[x][_y] = true;
            pzlDelCountHor++;
        }
    }

    // 縦に同じ色が並ぶ数を数えて印を付ける
    private void deletePzlCheckVar(int _x, int _y, bool _start)
    {
        // Same walk as the horizontal check, but downward through y into checkPzlVar and
        // pzlDelCountVar.
        if (_start)
        {
            pzlDelCountVar = 0;
        }
        if (!checkMatchPiece(_x, _y))
        {
            return;
        }
        gb2Puzzle._PZL_TYPE type = pzl[pzlMas[_x][_y].pzl].type;
        for (int y = _y; y < _PUZZLE_MAS_COLUMN; y++)
        {
            if (!checkMatchPiece(_x, y) || pzl[pzlMas[_x][y].pzl].type != type)
            {
                break;
            }
            checkPzlVar[_x][y] = true;
            pzlDelCountVar++;
        }
    }

    // 消去の印が付いたコマにつながる同じ色の消去の印を1つのかたまりにする
    private void checkConnectPzlDelete()
    {
        // Repeats full passes until nothing changes, so a mark spreads through a chain of any
        // length. A square marked in only one direction is promoted to both directions when a
        // same-typed neighbor carries any delete mark. Squares already marked both ways are left
        // alone.
        bool changed = true;
        while (changed)
        {
            changed = false;
            for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
            {
                for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
                {
                    if (!(checkPzlDeleteHor[x][y] || checkPzlDeleteVar[x][y]) || (checkPzlDeleteHor[x][y] && checkPzlDeleteVar[x][y]))
                    {
                        continue;
                    }
                    if (connectDeleteMark(x - 1, y, x, y) || connectDeleteMark(x + 1, y, x, y) ||
                        connectDeleteMark(x, y - 1, x, y) || connectDeleteMark(x, y + 1, x, y))
                    {
                        checkPzlDeleteHor[x][y] = true;
                        checkPzlDeleteVar[x][y] = true;
                        changed = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the neighbor is on the board, carries a delete mark and has the same type as the
    /// base square.
    /// </summary>
    private bool connectDeleteMark(int _x, int _y, int _baseX, int _baseY)
    {
        if (_x < 0 || _x >= _PUZZLE_MAS_LINE || _y < 0 || _y >= _PUZZLE_MAS_COLUMN)
        {
            return false;
        }
        if (!(checkPzlDeleteHor[_x][_y] || checkPzlDeleteVar[_x][_y]))
        {
            return false;
        }
        // Marked squares are expected to hold pieces, because both types are read straight from
        // pzl.
        return pzl[pzlMas[_x][_y].pzl].type == pzl[pzlMas[_baseX][_baseY].pzl].type;
    }

    // 消去の印が付いたコマを消し、その色のユニットの攻撃コマ数に加える
    private void deleteCheckPuzzleDelete()
    {
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                if (!(checkPzlDeleteHor[x][y] || checkPzlDeleteVar[x][y]))
                {
                    continue;
                }
                int p = pzlMas[x][y].pzl;
                if (p == -1)
                {
                    continue;
                }
                gb2Puzzle._PZL_TYPE type = pzl[p].type;
                bool charge = false;
                if (type >= 0 && (int)type < BattlePlayer.pieceDeleteNum.Length)
                {
                    BattlePlayer.pieceDeleteNum[(int)type]++;
                }
                // Every living unit whose color matches gets the piece, so two red units each gain
                // one per red piece deleted. charge records whether any unit took it, for the
                // delete animation.
                for (int i = 0; i < BattlePlayer.unitData.Length; i++)
                {
                    gb2PlayerUnit unit = BattlePlayer.unitData[i];
                    if (unit.checkDead() || getMonsterAttributeEggType(unit.attribute) != type)
                    {
                        continue;
                    }
                    unit.attackPzl++;
                    unit.totalAttackPiece++;
                    charge = true;
                }
                pzl[p].setDeleteAnimeWait(pieceGatherX, pieceGatherY, charge);
            }
        }
    }

    // コンボを数える(_dropなら落下後の連鎖)
    private void addMatchCout(int _add, bool _drop)
    {
        // pzlMatch is this turn's combo count. maxCombo and m_maxComboNum keep the best seen so
        // far.
        BattlePlayer.pzlMatch += _add;
        totalCombo += _add;
        if (maxCombo < BattlePlayer.pzlMatch)
        {
            maxCombo = BattlePlayer.pzlMatch;
        }
        if (m_maxComboNum < BattlePlayer.pzlMatch)
        {
            m_maxComboNum = BattlePlayer.pzlMatch;
        }
        COMBO_INFO info = new COMBO_INFO();
        // The combo numbered k, counting from 0, gets display slot k while slots remain; after
        // that it gets -1.
        info.index = comboInfoList.Count < comboObjectData.Length ? comboInfoList.Count : -1;
        comboInfoList.Add(info);
        // Combos from cascades after a drop do not raise the floor mission record.
        if (!_drop && m_floorMissionComboNumMax < BattlePlayer.pzlMatch)
        {
            m_floorMissionComboNumMax = BattlePlayer.pzlMatch;
        }
    }

    // コンボ情報を消す
    private void clearComboInfoList()
    {
        comboInfoList.Clear();
    }

    // 空いたマスがあるか(補充が必要か)
    private bool checkBlankPanel()
    {
        // A piece in state NONE on a square was deleted and still waits to be dropped back in.
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p != -1 && pzl[p].state == gb2Puzzle._PZL_STATE._PZL_STATE_NONE)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // コマを落とす: 消えたマスの上のコマを下に詰め、空いた上のマスに新しいコマを落とす
    private bool puzzleDropMain()
    {
        bool isEnd = false;
        // INIT and FALL_INIT each take one call, and dropColumn runs for all six columns at once.
        // FALL then waits until every board piece is LIVE before the touch areas are refreshed.
        switch (mSeqPuzzleDrop)
        {
            case _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_INIT:
                mSeqPuzzleDrop = _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_FALL_INIT;
                break;
            case _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_FALL_INIT:
                for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
                {
                    dropColumn(x);
                }
                mSeqPuzzleDrop = _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_FALL;
                break;
            case _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_FALL:
                if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    setTouchPosition();
                    mSeqPuzzleDrop = _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_END;
                }
                break;
            case _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_END:
                isEnd = true;
                break;
        }
        return isEnd;
    }

    /// <summary>
    /// Packs one column. FALL_INIT runs it for every column.
    /// </summary>
    private void dropColumn(int _x)
    {
        // 下(行の番号の大きい方)から詰める
        List<int> live = new List<int>();
        // live holds pieces still present and empty holds deleted ones, both in bottom-to-top
        // order.
        List<int> empty = new List<int>();
        for (int y = _PUZZLE_MAS_COLUMN - 1; y >= 0; y--)
        {
            int p = pzlMas[_x][y].pzl;
            if (p == -1)
            {
                continue;
            }
            if (pzl[p].state == gb2Puzzle._PZL_STATE._PZL_STATE_NONE)
            {
                empty.Add(p);
            }
            else
            {
                live.Add(p);
            }
        }
        int index = 0;
        // Fills squares bottom-up: first the live pieces in order, then the deleted pieces reborn
        // as new ones. For a column of A, deleted B, C, deleted D, E from the bottom, the squares
        // become A, C, E, new B, new D. Squares with no piece or a broken-space piece are skipped.
        for (int y = _PUZZLE_MAS_COLUMN - 1; y >= 0; y--)
        {
            if (pzlMas[_x][y].pzl == -1 || checkBrokenSpace(pzlMas[_x][y].pzl))
            {
                continue;
            }
            PUZZLE_MAS mas = pzlMas[_x][y];
            if (index < live.Count)
            {
                int p = live[index];
                if (pzlMas[_x][y].pzl != p)
                {
                    // Only pieces that change square get a move animation.
                    pzl[p].setDropMove(mas.x, mas.y, mas.scale, 5, gb2Puzzle._PZL_STATE._PZL_STATE_MOVE, true);
                }
                mas.pzl = p;
            }
            else
            {
                int p = empty[index - live.Count];
                // The new color is drawn from the seeded stream, from 0 up to but not including
                // _PZL_TYPE_DROP_MAX.
                pzl[p].setPuzzleDrop((gb2Puzzle._PZL_TYPE)random(0, (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX), mas.x, mas.y, mas.scale, 0);
                mas.pzl = p;
            }
            index++;
        }
    }

    // コマの選択移動の印を消す
    private void clearBoardPieceSelectMoveFlag()
    {
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            pzl[i].m_selectMoveFlag = false;
        }
    }

    // 2つのマスのコマを入れ替える(盤面の情報のみ)
    private void changePositionPiece(int _x1, int _y1, int _x2, int _y2)
    {
        // Swaps only the square indices. The pieces keep their screen positions until something
        // moves them.
        int p = pzlMas[_x1][_y1].pzl;
        pzlMas[_x1][_y1].pzl = pzlMas[_x2][_y2].pzl;
        pzlMas[_x2][_y2].pzl = p;
    }

    // 2つのマスのコマを入れ替えて動かす
    private void changeMovePiece(int _x1, int _y1, int _x2, int _y2)
    {
        // The swap happens first, so each square's new piece is animated to that square's own
        // position and scale.
        changePositionPiece(_x1, _y1, _x2, _y2);
        PUZZLE_MAS mas1 = pzlMas[_x1][_y1];
        PUZZLE_MAS mas2 = pzlMas[_x2][_y2];
        if (mas1.pzl != -1)
        {
            pzl[mas1.pzl].setChangeMove(mas1.x, mas1.y, mas1.scale);
        }
        if (mas2.pzl != -1)
        {
            pzl[mas2.pzl].setChangeMove(mas2.x, mas2.y, mas2.scale);
        }
    }

    // 動かせないコマの状態か(_checkFreezeOnlyなら氷結だけを見る)
    private bool checkUmMovablePieceCondition(int _piece, bool _checkFreezeOnly)
    {
        // Frozen pieces never move. Without _checkFreezeOnly, whirlwind and paralysis pieces are
        // locked too.
        gb2Puzzle._PIECE_CONDITION condition = pzl[_piece].conditionType;
        if (condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE)
        {
            return true;
        }
        if (_checkFreezeOnly)
        {
            return false;
        }
        return condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_WHIRLWIND ||
               condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_PARALYSIS;
    }

    // 動かせないマスか
    private bool checkUnmovable(SELECT_MAS_INDEX _mas)
    {
        // Empty squares, broken spaces, gimmick pieces, all cores and locked conditions can be
        // neither grabbed nor moved into.
        int p = pzlMas[_mas.indexX][_mas.indexY].pzl;
        if (p == -1)
        {
            return true;
        }
        if (checkBrokenSpace(p) || checkGimmickPiece(p) || checkEnemyCore(pzl[p].type, true))
        {
            return true;
        }
        return checkUmMovablePieceCondition(p, false);
    }

    // コマのアニメを止める(中断からの再開時)
    private void pieceStartStop()
    {
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            if (pzl[i].state != gb2Puzzle._PZL_STATE._PZL_STATE_NONE)
            {
                pzl[i].pauseAnimation();
            }
        }
    }

    // コマの状態異常エフェクトの表示を切り替える
    private void dispOutPieceConditionEffectAll(bool _disp)
    {
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            if (pzl[i].conditionEffectObj != null)
            {
                // Pieces back in normal condition keep their effect object hidden even when _disp
                // is true.
                pzl[i].conditionEffectObj.SetActive(_disp && pzl[i].conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL);
            }
        }
    }
    /**************************************************************
	 * 報酬・ミッション・ギルドレイド
	 **************************************************************/

    private List<int> dropMonsterList = new List<int>();    // ドロップしたモンスター

    // マナを得る
    private void getMana(int _mana)
    {
        dropMana += _mana;
    }

    // モンスターを得る
    private void getMonster(int _monsterId)
    {
        dropMonsterList.Add(_monsterId);
    }

    // モンスター経験値を得る
    private void getMonsterExp(int _exp)
    {
        dropMonsterExp += _exp;
    }

    // ギルドレイドか
    private bool checkGuildRaid()
    {
        BattleGuildRaidInfo info = masterDataManager.Instance.battleData.battleInfo.GuildRaidInfo;
        // A raid needs raid info with a non-empty boss id.
        return info != null && !string.IsNullOrEmpty(info.BossUniqueId);
    }

    // ギルドレイドのボスに与えたダメージ(合計)
    private void setGuildRaidPlayerDamage(int _damage)
    {
        // Replaces the stored value instead of adding to it, so _damage must already be the total.
        m_guildRaidDamage = _damage;
    }

    // フロアミッション: 最大ダメージ
    private void checkFloorMissionMaxDamage(int _damage)
    {
        if (m_floorMissionMaxDamage < _damage)
        {
            m_floorMissionMaxDamage = _damage;
        }
    }

    /**************************************************************
	 * 表示
	 **************************************************************/

    private const float ENEMY_POSITION_INTERVAL = 180.0f;   // 敵の横の間隔
    private const float ENEMY_POSITION_Y = 160.0f;          // 敵の高さ
    private const float ENEMY_POSITION_BOSS_Y = 200.0f;     // ボスの高さ

    // 敵の表示位置(配置位置を敵の数で中央揃えにする)
    private Vector2 getEnemyPosition(int _positionId, int _enemyNum, bool _boss)
    {
        // Centers the row on x 0. With 3 enemies, positions 0, 1 and 2 land at -180, 0 and 180;
        // with 2 enemies they land at -90 and 90.
        float x = (_positionId - (_enemyNum - 1) / 2.0f) * ENEMY_POSITION_INTERVAL;
        return new Vector2(x, _boss ? ENEMY_POSITION_BOSS_Y : ENEMY_POSITION_Y);
    }

    // 床ギミックのマスの背景スプライト名
    private string getFloorGimmickSpriteName(int _gimmickType)
    {
        return "pazzle_floor_" + _gimmickType;
    }

    // 攻撃力アップの表示
    private void setAttackUpLabel(int _unit, bool _disp)
    {
        gb2PlayerUnit unit = BattlePlayer.unitData[_unit];
        GameObject label = unit.attackLabel.UnitAttackLabel;
        if (label == null)
        {
            return;
        }
        // The label shows the sum of attack-up and combo attack-up, and is hidden when that sum is
        // 0.
        int percent = unit.attackUpPercent + unit.comboAttackUpPercent;
        label.SetActive(_disp && percent > 0);
        UILabel text = label.GetComponent<UILabel>();
        if (text != null)
        {
            text.text = "+" + percent + "%";
        }
    }

    [SerializeField] private UISprite autoButtonSprite;

    // オートボタンの表示を今の状態にする
    private void setAutoButton()
    {
        if (autoButtonSprite != null)
        {
            autoButtonSprite.spriteName = GameManager.instance.AutoButtonFlag ? "btn_auto_on" : "btn_auto_off";
        }
    }

    [SerializeField] private GameObject skipButtonObject;

    // マルチのスキップボタン(まだスキップしていなければ出す)
    private void SetSkipButton()
    {
        // Shown only during a multiplayer game whose local player has not skipped yet.
        UIUtil.SetActive(skipButtonObject, MultiplayerSystem.Game != null && !MultiplayerSystem.Game.IsAlreadySkipSelf);
    }

    [SerializeField] private GameObject maxComboObject;

    // 最大コンボ表示を隠す
    private void hideMaxCombo()
    {
        UIUtil.SetActive(maxComboObject, false);
    }

    [SerializeField] private UISprite weatherIconSprite;

    // 天候を変える
    private void changeWeather(int _weather)
    {
        // A new weather always starts at level 1. updateWeatherParam then drops the level to 0 for
        // WEATHER.NONE before the icon is redrawn.
        m_stageWeather = (masterDataManager.WEATHER)_weather;
        m_stageWeatherLv = 1;
        updateWeatherParam();
        setWeatherIcon();
    }

    // 天候の値を整える(天候が無ければレベルも無し)
    private void updateWeatherParam()
    {
        if (m_stageWeather == masterDataManager.WEATHER.NONE)
        {
            m_stageWeatherLv = 0;
        }
    }

    // 天候アイコン
    private void setWeatherIcon()
    {
        if (weatherIconSprite == null)
        {
            return;
        }
        weatherIconSprite.gameObject.SetActive(m_stageWeather != masterDataManager.WEATHER.NONE);
        // The sprite name is built from the weather's number and level, even while the icon is
        // hidden.
        weatherIconSprite.spriteName = "icon_weather_" + (int)m_stageWeather + "_" + m_stageWeatherLv;
    }

    /**************************************************************
	 * 武器
	 **************************************************************/

    private List<GameObject> weaponSlashEffectList = new List<GameObject>();

    private void clearWeaponSlashEffectList()
    {
        for (int i = 0; i < weaponSlashEffectList.Count; i++)
        {
            if (weaponSlashEffectList[i] != null)
            {
                Destroy(weaponSlashEffectList[i]);
            }
        }
        weaponSlashEffectList.Clear();
    }

    // 武器のコマ状態ガードの属性(効果中でなければ無し)
    private int getWeaponFieldEffectPieceStatusGuardAttribute()
    {
        // Once the turn count runs out, the guard reports ATTRIBUTE_NONE even if an attribute is
        // still stored.
        if (m_weaponFieldEffectPieceStatusGuard.turn <= 0)
        {
            return (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE;
        }
        return m_weaponFieldEffectPieceStatusGuard.attribute;
    }

    /**************************************************************
	 * マルチ・対人戦
	 **************************************************************/

    private Dictionary<int, int> pvpPlayerCombo = new Dictionary<int, int>();   // ユーザーごとのこのターンのコンボ数

    private void setPvpPlayerCombo(int _userId, int _combo)
    {
        // Overwrites the user's count for the turn.
        pvpPlayerCombo[_userId] = _combo;
    }

    // 操作履歴を他の参加者に送る
    // 手番の操作を送る: ホストは全員へ(SetHistory の turnID 0)、ゲストはホストへ
    private void multiActiveUserSetHistory()
    {
        if (MultiplayerSystem.Game != null)
        {
            if (battleMultiData.multiHost)
            {
                MultiplayerSystem.Game.SetHistory(battleMultiData.multiSelectHistoryList, 0);
            }
            else
            {
                MultiplayerSystem.Game.SetHistory(battleMultiData.multiSelectHistoryList);
            }
        }
    }

    private void pvpActiveUserSetHistory()
    {
        if (PvPSystem.PvPGame != null)
        {
            PvPSystem.PvPGame.SetHistory(battleMultiData.multiSelectHistoryList);
        }
    }

    /**************************************************************
	 * スキル演出
	 **************************************************************/

    // スキル発動エフェクト(大きさ違い)
    private IEnumerator setUnitSkillEffect(float _delay, int _unit)
    {
        // The three variants differ only in scale: 1.0, 1.5 and 2.0.
        return showUnitSkillEffect(_delay, _unit, 1.0f);
    }

    private IEnumerator setUnitSkillEffectLarge(float _delay, int _unit)
    {
        return showUnitSkillEffect(_delay, _unit, 1.5f);
    }

    private IEnumerator setUnitSkillEffectLarge2(float _delay, int _unit)
    {
        return showUnitSkillEffect(_delay, _unit, 2.0f);
    }

    /// <summary>
    /// Reuses the unit's own effect object, scaling it and switching it and its emitters on.
    /// Nothing happens if the unit has no effect object.
    /// </summary>
    private IEnumerator showUnitSkillEffect(float _delay, int _unit, float _scale)
    {
        if (_delay > 0f)
        {
            yield return new WaitForSeconds(_delay);
        }
        GameObject effect = BattlePlayer.unitData[_unit].unitSkillEffect;
        if (effect == null)
        {
            yield break;
        }
        effect.transform.localScale = new Vector3(_scale, _scale, 1.0f);
        effect.SetActive(true);
        changeEnableEmission(effect, true);
    }
    /**************************************************************
	 * エフェクトの読み込み
	 **************************************************************/

    private const string EFFECT_PATH = "Quest/effect/";     // バトルエフェクトの場所

    private GameObject pieceFloorBoardGimmickEffectPrefab;
    private GameObject pieceFloorBoardGimmickMirrorPrefab;
    private GameObject pieceFloorBoardGimmickVolcanoPrefab;
    private GameObject pieceFloorBoardGimmickMushroomPrefab;
    private GameObject floorBoardGimmickUnitCursePrefab;

    // まだ読み込んでいなければエフェクトを読み込む
    private GameObject loadEffectPrefab(GameObject _prefab, string _name)
    {
        // Returns an already loaded prefab unchanged, so each field is loaded from Resources once.
        // Resources.Load returns null when nothing exists at the path.
        if (_prefab != null)
        {
            return _prefab;
        }
        return Resources.Load(EFFECT_PATH + _name) as GameObject;
    }

    /// <summary>
    /// These loaders fill prefab fields on first need. Until the matching loader has run, the field
    /// is null and effects created from it come back null.
    /// </summary>
    private void loadHealBoardObject()
    {
        pieceHealBoardPrefab = loadEffectPrefab(pieceHealBoardPrefab, "PieceHealBoard");
        pieceHealBoardEnemyPrefab = loadEffectPrefab(pieceHealBoardEnemyPrefab, "PieceHealBoardEnemy");
        pieceHealBoardEffectPrefab = loadEffectPrefab(pieceHealBoardEffectPrefab, "PieceHealBoardEffect");
    }

    private void loadPieceDoubleBoardObject()
    {
        pieceDoubleBoardPrefab = loadEffectPrefab(pieceDoubleBoardPrefab, "PieceDoubleBoard");
        pieceDoubleBoardEffectPrefab = loadEffectPrefab(pieceDoubleBoardEffectPrefab, "PieceDoubleBoardEffect");
    }

    private void loadRefreshBoardObject()
    {
        pieceRefreshBoardPrefab = loadEffectPrefab(pieceRefreshBoardPrefab, "PieceRefreshBoard");
    }

    private void loadWeaponFreezeObject()
    {
        pieceFreezeEffectPrefab = loadEffectPrefab(pieceFreezeEffectPrefab, "PieceFreeze");
        pieceFreezingEffectPrefab = loadEffectPrefab(pieceFreezingEffectPrefab, "PieceFreezing");
        pieceFreezeEndEffectPrefab = loadEffectPrefab(pieceFreezeEndEffectPrefab, "PieceFreezeEnd");
    }

    private void loadWeaponWhirlWindObject()
    {
        pieceWhirlWindEffectPrefab = loadEffectPrefab(pieceWhirlWindEffectPrefab, "PieceWhirlWind");
        pieceWhirlWindEnemyEffectPrefab = loadEffectPrefab(pieceWhirlWindEnemyEffectPrefab, "PieceWhirlWindEnemy");
    }

    private void loadFloorBoardGimmickEffect(int _type)
    {
        // A type of 0 or less means no floor gimmick, so nothing is loaded.
        if (_type <= 0)
        {
            return;
        }
        pieceFloorBoardGimmickEffectPrefab = loadEffectPrefab(pieceFloorBoardGimmickEffectPrefab, "FloorBoardGimmick" + _type);
    }

    private void loadFloorBoardGimmickMirrorEffect()
    {
        pieceFloorBoardGimmickMirrorPrefab = loadEffectPrefab(pieceFloorBoardGimmickMirrorPrefab, "FloorBoardGimmickMirror");
    }

    private void loadFloorBoardGimmickVolcanoEffect()
    {
        pieceFloorBoardGimmickVolcanoPrefab = loadEffectPrefab(pieceFloorBoardGimmickVolcanoPrefab, "FloorBoardGimmickVolcano");
    }

    private void loadFloorBoardGimmickMushroomEffect()
    {
        pieceFloorBoardGimmickMushroomPrefab = loadEffectPrefab(pieceFloorBoardGimmickMushroomPrefab, "FloorBoardGimmickMushroom");
    }

    private void loadFloorBoardGimmickUnitCurseEffect()
    {
        floorBoardGimmickUnitCursePrefab = loadEffectPrefab(floorBoardGimmickUnitCursePrefab, "FloorBoardGimmickUnitCurse");
        m_floorBoardGimmickUnitCurseOnEffectObject = loadEffectPrefab(m_floorBoardGimmickUnitCurseOnEffectObject, "FloorBoardGimmickUnitCurseOn");
    }

    /**************************************************************
	 * コマの状態
	 **************************************************************/

    // コマに状態エフェクトを付ける(前のものは消す)
    private void setPieceConditionEffect(int _piece, GameObject _prefab)
    {
        // Any earlier effect is destroyed first, so a piece carries at most one condition effect.
        // A null prefab just removes the effect.
        if (pzl[_piece].conditionEffectObj != null)
        {
            Destroy(pzl[_piece].conditionEffectObj);
            pzl[_piece].conditionEffectObj = null;
        }
        if (_prefab == null)
        {
            return;
        }
        GameObject obj = (GameObject)Instantiate(_prefab);
        if (puzzleDeleteEffectRoot != null)
        {
            obj.transform.parent = puzzleDeleteEffectRoot.transform;
        }
        obj.transform.position = new Vector3(pzl[_piece].getWorldPos().x, pzl[_piece].getWorldPos().y, obj.transform.position.z);
        obj.SetActive(true);
        pzl[_piece].conditionEffectObj = obj;
    }

    // 状態異常(毒・麻痺・洗脳)
    private void setPieceCondition(int _piece, gb2Puzzle._PIECE_CONDITION _condition, int _point, int _turn)
    {
        pzl[_piece].conditionType = _condition;
        pzl[_piece].conditionPoint = _point;
        pzl[_piece].conditionTurn = _turn;
        pzl[_piece].changeDefaultSprite();
    }

    // 氷結(_effectなら凍るエフェクト)
    private void setPieceFreezeCondition(int _piece, int _attribute, int _userId, bool _effect)
    {
        // Records who froze the piece and with what attribute, so playerPieceFreezeTransMain can
        // later turn the piece into that color.
        pzl[_piece].conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE;
        pzl[_piece].m_freezeAttribute = _attribute;
        pzl[_piece].m_freezeUserId = _userId;
        setPieceConditionEffect(_piece, pieceFreezingEffectPrefab);
        if (_effect)
        {
            loadEffectDataParticle(pieceFreezeEffectPrefab, pzl[_piece].getWorldPos().x, pzl[_piece].getWorldPos().y, 1.0f);
        }
        pzl[_piece].changeDefaultSprite();
    }

    // 竜巻(置いた側と相手側でエフェクトが違う)
    private void setPieceWhirlWindCondition(int _piece, int _point, int _attribute, int _userId, bool _player)
    {
        pzl[_piece].conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_WHIRLWIND;
        pzl[_piece].conditionPoint = _point;
        pzl[_piece].m_freezeAttribute = _attribute;
        pzl[_piece].m_freezeUserId = _userId;
        // The player-side effect is used when "the local player owns the piece" agrees with
        // _player. The enemy-side effect is used otherwise.
        bool own = _userId == BattlePlayer.playerUserId;
        setPieceConditionEffect(_piece, own == _player ? pieceWhirlWindEffectPrefab : pieceWhirlWindEnemyEffectPrefab);
        pzl[_piece].changeDefaultSprite();
    }

    // 呪縛(床ギミック)
    private void setPieceCurseCondition(int _piece, int _value, int _subValue)
    {
        pzl[_piece].conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_CURSE;
        pzl[_piece].m_floorBoardGimmickInfo.val = _value;
        pzl[_piece].m_floorBoardGimmickInfo.subVal = _subValue;
        setPieceConditionEffect(_piece, floorBoardGimmickUnitCursePrefab);
        pzl[_piece].changeDefaultSprite();
    }

    // 火山の噴火までの予告エフェクト
    private void setPieceFloorBoardGimmickVolcanoSignEffect(int _piece, int _turn)
    {
        pzl[_piece].m_floorBoardGimmickInfo.turn = _turn;
        // The warning effect appears only on the last turn before eruption, at turn 1 or below.
        if (_turn <= 1)
        {
            setPieceConditionEffect(_piece, pieceFloorBoardGimmickVolcanoPrefab);
        }
    }

    // ギミックのコマ(毒など)を盤面に作る
    private void setGimmickPieceCondition(BattleGimmickList.GIMMICK_TYPE _type, int _turn, int _number, int _point, GIMMICK_TARGE_PIECE _target, GIMMICK_OPTION_ERASED _erased)
    {
        gb2Puzzle._PIECE_CONDITION condition;
        switch (_type)
        {
            case BattleGimmickList.GIMMICK_TYPE.POISON: condition = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_POISON; break;
            case BattleGimmickList.GIMMICK_TYPE.PARALYSIS: condition = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_PARALYSIS; break;
            case BattleGimmickList.GIMMICK_TYPE.CONFUSION: condition = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_BRAINWASHING; break;
            default: return;
        }
        // Picks random eligible pieces. A picked piece that already has a condition is skipped but
        // still uses up one of the _number tries, so fewer pieces may be affected.
        setSkillPieceTargetList(0);
        for (int i = 0; i < _number && skillPieceTargetList.Count > 0; i++)
        {
            int index = random(0, skillPieceTargetList.Count);
            int p = skillPieceTargetList[index];
            skillPieceTargetList.RemoveAt(index);
            if (pzl[p].conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL)
            {
                continue;
            }
            setPieceCondition(p, condition, _point, _turn);
        }
    }

    /**************************************************************
	 * ボード
	 **************************************************************/

    // マスにボードを置く(種類: 1回復 2二倍 3リフレッシュ)
    private void setBoard(int _x, int _y, int _type, int _turn, int _point, int _userId, GameObject _prefab)
    {
        // A square keeps one boardType, set by the latest call, while each call appends its own
        // turn and point to boardParam.
        PUZZLE_MAS mas = pzlMas[_x][_y];
        mas.boardType = _type;
        mas.boardUserId = _userId;
        PUZZLE_MAS.BOARD_PARAM param;
        param.turn = _turn;
        param.point = _point;
        mas.boardParam.Add(param);
        if (_prefab != null && mas.pzl != -1)
        {
            // The effect is kept rather than destroyed, and is hidden after _turn seconds.
            loadEffectDataParticle(_prefab, pzl[mas.pzl].getWorldPos().x, pzl[mas.pzl].getWorldPos().y, _turn, false);
        }
    }

    private void setHealBoard(int _x, int _y, int _turn, int _point, int _userId, bool _player)
    {
        setBoard(_x, _y, 1, _turn, _point, _userId, _player ? pieceHealBoardPrefab : pieceHealBoardEnemyPrefab);
    }

    private void setPieceDoubleBoard(int _x, int _y, int _turn, int _userId)
    {
        setBoard(_x, _y, 2, _turn, 0, _userId, pieceDoubleBoardPrefab);
    }

    private void setRefreshBoard(int _x, int _y, int _turn, int _userId)
    {
        setBoard(_x, _y, 3, _turn, 0, _userId, pieceRefreshBoardPrefab);
    }

    // 鏡の床ギミックのマスか(床のギミックで種類を持つ)
    private bool checkFloorBoardGimmickMirrorFloor(int _x, int _y)
    {
        // A mirror square needs both a gimmick type and a value above 0.
        return pzlMas[_x][_y].gimmickType > 0 && pzlMas[_x][_y].gimmickValue > 0;
    }

    // 割れた鏡の床を表示する(値が0になったもの)
    private void setBreakFloorBoardGimmickMirrorFloor(int _x, int _y)
    {
        PUZZLE_MAS mas = pzlMas[_x][_y];
        if (mas.gimmickType <= 0 || mas.bgObjSprite == null)
        {
            return;
        }
        // Once the value has fallen to 0, the sprite becomes the gimmick's floor sprite name plus
        // _break.
        if (mas.gimmickValue <= 0)
        {
            mas.bgObjSprite.spriteName = getFloorGimmickSpriteName(mas.gimmickType) + "_break";
        }
    }
    /**************************************************************
	 * ターン開始・終了の演出
	 **************************************************************/

    private const float SEQ_EFFECT_WAIT = 1.0f;     // 演出を見せる時間
    private float m_seqEffectWait;

    // 演出の待ち時間を数える。終わったらtrue
    private bool waitSeqEffect()
    {
        // Callers set m_seqEffectWait first. Because there is one shared timer, only one routine
        // may be waiting at a time.
        m_seqEffectWait -= Time.deltaTime;
        return m_seqEffectWait <= 0.0f;
    }

    // ターン開始時のアビリティ
    private bool playerTurnStartAbilityMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqPlayerTurnStartAbility)
        {
            case _SEQ_PLAYER_TURN_START_ABILITY.INIT:
                // Enters the one-second wait only when some ability fired.
                if (setAbilityTurnStart(ref _battlePlayer))
                {
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqPlayerTurnStartAbility = _SEQ_PLAYER_TURN_START_ABILITY.EFFECT;
                }
                else
                {
                    m_seqPlayerTurnStartAbility = _SEQ_PLAYER_TURN_START_ABILITY.END;
                }
                break;
            case _SEQ_PLAYER_TURN_START_ABILITY.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqPlayerTurnStartAbility = _SEQ_PLAYER_TURN_START_ABILITY.END;
                }
                break;
            case _SEQ_PLAYER_TURN_START_ABILITY.END:
                // m_floorMoveFirstTurn is cleared every time END is reached.
                m_floorMoveFirstTurn = false;
                return true;
        }
        return false;
    }

    // 回復ボードの回復(ターン経過でボードが消える)
    private bool playerHealBoardRecoverMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqPlayerHealBoardRecover)
        {
            case _SEQ_PLAYER_HEAL_BOARD_RECOVER.INIT:
                // Every heal board contributes the points of all its entries, and each entry loses
                // one turn. Entries at 0 are removed, and an empty square loses its board type.
                // BOARD_PARAM is a struct, so the changed copy must be written back into the list.
                int recover = 0;
                for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
                {
                    for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
                    {
                        PUZZLE_MAS mas = pzlMas[x][y];
                        if (mas.boardType != 1)
                        {
                            continue;
                        }
                        for (int i = mas.boardParam.Count - 1; i >= 0; i--)
                        {
                            PUZZLE_MAS.BOARD_PARAM param = mas.boardParam[i];
                            recover += param.point;
                            param.turn--;
                            mas.boardParam[i] = param;
                            if (param.turn <= 0)
                            {
                                mas.boardParam.RemoveAt(i);
                            }
                        }
                        if (mas.boardParam.Count <= 0)
                        {
                            mas.boardType = 0;
                        }
                    }
                }
                if (recover > 0)
                {
                    // Each unit receives the whole sum, so boards of 200 and 300 heal every living
                    // unit by 500.
                    for (int i = 0; i < _battlePlayer.unitData.Length; i++)
                    {
                        recoverUnitHp(_battlePlayer.unitData[i], recover);
                    }
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqPlayerHealBoardRecover = _SEQ_PLAYER_HEAL_BOARD_RECOVER.WAIT;
                }
                else
                {
                    m_seqPlayerHealBoardRecover = _SEQ_PLAYER_HEAL_BOARD_RECOVER.END;
                }
                break;
            case _SEQ_PLAYER_HEAL_BOARD_RECOVER.WAIT:
                if (waitSeqEffect())
                {
                    m_seqPlayerHealBoardRecover = _SEQ_PLAYER_HEAL_BOARD_RECOVER.END;
                }
                break;
            case _SEQ_PLAYER_HEAL_BOARD_RECOVER.END:
                return true;
        }
        return false;
    }

    // 沈黙(スキルを封じられた味方の演出)
    private bool unitSilenceMain()
    {
        switch (mSeqUnitSilence)
        {
            case _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_INIT:
                // Defaults to END, and moves to the effect only if some living unit is silenced.
                mSeqUnitSilence = _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_END;
                for (int i = 0; i < BattlePlayer.unitData.Length; i++)
                {
                    if (!BattlePlayer.unitData[i].checkDead() && BattlePlayer.unitData[i].skillData.actionSkillSilenceState)
                    {
                        mSeqUnitSilence = _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_EFFECT_INIT;
                        break;
                    }
                }
                break;
            case _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_EFFECT_INIT:
                for (int i = 0; i < BattlePlayer.unitData.Length; i++)
                {
                    gb2PlayerUnit unit = BattlePlayer.unitData[i];
                    if (!unit.checkDead() && unit.skillData.actionSkillSilenceState)
                    {
                        // Silenced units lose their charged skill for the turn.
                        unitSkillCancel(ref turnBattlePlayer, i);
                        loadEffectDataParticle(pieceBlindnessEffectPrefab, unit.getWorldPos().x, unit.getWorldPos().y, SEQ_EFFECT_WAIT);
                    }
                }
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                mSeqUnitSilence = _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_EFFECT;
                break;
            case _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_EFFECT:
                if (waitSeqEffect())
                {
                    mSeqUnitSilence = _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_END;
                }
                break;
            case _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_END:
                return true;
        }
        return false;
    }

    // 最大コンボの表示(コラボのスコアステージ)
    private bool maxComboStartMain()
    {
        switch (m_seqMaxComboStart)
        {
            case _SEQ_MAX_COMBO_START.INIT:
                // addMatchCout keeps m_maxComboNum at least as large as pzlMatch, so this holds
                // only when the current combo equals the best so far.
                if (BattlePlayer.pzlMatch >= m_maxComboNum && BattlePlayer.pzlMatch > 0)
                {
                    UIUtil.SetActive(maxComboObject, true);
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqMaxComboStart = _SEQ_MAX_COMBO_START.EFFECT;
                }
                else
                {
                    m_seqMaxComboStart = _SEQ_MAX_COMBO_START.END;
                }
                break;
            case _SEQ_MAX_COMBO_START.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqMaxComboStart = _SEQ_MAX_COMBO_START.END;
                }
                break;
            case _SEQ_MAX_COMBO_START.END:
                return true;
        }
        return false;
    }

    [SerializeField] private GameObject limitTurnAlertObject;

    // ターン制限ギミック: ターンを数え、残りが少なければ警告を出す
    private bool limitTurnStartMain()
    {
        switch (m_seqLimitTurnStart)
        {
            case _SEQ_LIMIT_TURN_START.INIT:
                // Counts this turn first. With StageLimitTurn 20 and StageLimitAlertTurn 3, the
                // alert shows for counts 17 to 20, when 3 down to 0 turns remain.
                m_gimmickTurnLimitCount++;
                BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
                int rest = info.StageLimitTurn - m_gimmickTurnLimitCount;
                if (rest >= 0 && rest <= info.StageLimitAlertTurn)
                {
                    UIUtil.SetActive(limitTurnAlertObject, true);
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqLimitTurnStart = _SEQ_LIMIT_TURN_START.EFFECT;
                }
                else
                {
                    m_seqLimitTurnStart = _SEQ_LIMIT_TURN_START.END;
                }
                break;
            case _SEQ_LIMIT_TURN_START.EFFECT:
                if (waitSeqEffect())
                {
                    UIUtil.SetActive(limitTurnAlertObject, false);
                    m_seqLimitTurnStart = _SEQ_LIMIT_TURN_START.END;
                }
                break;
            case _SEQ_LIMIT_TURN_START.END:
                return true;
        }
        return false;
    }

    [SerializeField] private GameObject breakChanceBgEffectObject;

    // ブレイクチャンスの背景
    private void setBreakChanceBgEffect()
    {
        UIUtil.SetActive(breakChanceBgEffectObject, m_breakChanceMode);
    }

    // ブレイクチャンス中は呼び出す属性のコマが出やすくなる
    private void setCreateEggColorLot()
    {
        // Adds BREAK_CHANCE_CALL_LOT weight for the break chance attribute to BattlePlayer's piece
        // lottery.
        BattlePlayer.setAbilityPartyTribeCallLot(m_breakChancePieceCallAttribute, BREAK_CHANCE_CALL_LOT);
    }

    private const int BREAK_CHANCE_CALL_LOT = 10;   // ブレイクチャンスで加えるコマ呼び数

    // ブレイクチャンス開始
    private bool breakModePuzzleStartMain()
    {
        switch (m_seqBreakModePuzzleStart)
        {
            case _SEQ_BREAK_MODE_PUZZLE_START.INIT:
                // While break chance is active, reapplies the lottery weight and the background at
                // each turn start.
                if (m_breakChanceMode)
                {
                    setCreateEggColorLot();
                    setBreakChanceBgEffect();
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqBreakModePuzzleStart = _SEQ_BREAK_MODE_PUZZLE_START.EFFECT;
                }
                else
                {
                    m_seqBreakModePuzzleStart = _SEQ_BREAK_MODE_PUZZLE_START.END;
                }
                break;
            case _SEQ_BREAK_MODE_PUZZLE_START.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqBreakModePuzzleStart = _SEQ_BREAK_MODE_PUZZLE_START.END;
                }
                break;
            case _SEQ_BREAK_MODE_PUZZLE_START.END:
                return true;
        }
        return false;
    }

    // 詠唱が終わったスキルがあるか
    private bool checkSkillReady(ref battlePlayerData _battlePlayer)
    {
        // True as soon as one living unit has a finished charge.
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if (!_battlePlayer.unitData[i].checkDead() && _battlePlayer.unitData[i].skillData.checkSkillChargeTrigger())
            {
                return true;
            }
        }
        return false;
    }

    /**************************************************************
	 * コンボの演出
	 **************************************************************/

    // コマを離した時、コンボ表示を出す
    private void setComboSelectEndAnimation()
    {
        // Only combos that got a display slot are shown.
        for (int i = 0; i < comboInfoList.Count; i++)
        {
            int index = comboInfoList[i].index;
            if (index >= 0 && comboObjectData[index].effectObj != null)
            {
                comboObjectData[index].effectObj.SetActive(true);
            }
        }
    }

    // コンボ表示を消す
    private void setComboDeleteAnime(int _combo)
    {
        // _combo must be a valid index into comboInfoList.
        int index = comboInfoList[_combo].index;
        if (index >= 0 && comboObjectData[index].effectObj != null)
        {
            comboObjectData[index].effectObj.SetActive(false);
        }
    }

    // コンボの位置からユニットへ向かうチャージエフェクト
    private IEnumerator setComboChargeEffect(float _delay, GameObject _effectData, float _x, float _y, int _unit, gb2Puzzle._PZL_TYPE _type)
    {
        if (_delay > 0f)
        {
            yield return new WaitForSeconds(_delay);
        }
        GameObject obj = createEffect(_effectData, _x, _y);
        if (obj == null)
        {
            yield break;
        }
        // The effect flies in a straight line to the unit's thumbnail and is destroyed once it
        // arrives, after the extra delay.
        Vector3 target = BattlePlayer.unitData[_unit].getWorldPosThumTex();
        iTween.MoveTo(obj, iTween.Hash("x", target.x, "y", target.y, "time", TIME_EFFECT_PARTICLE_REACH, "easetype", iTween.EaseType.linear));
        Destroy(obj, TIME_EFFECT_PARTICLE_REACH + TIME_EFFECT_PARTICLE_DELAY);
    }

    // コンボ加算アビリティの演出
    private void abilityComboPlusAnimation(int _add)
    {
        if (_add <= 0)
        {
            return;
        }
        loadEffectDataParticle(damageUpEffectPrefab, pieceGatherWorldX, pieceGatherWorldY, 1.0f);
    }

    /**************************************************************
	 * 敵のAI
	 **************************************************************/

    // 敵のAIの判定に使う情報(味方パーティ・盤面・出ている敵)
    private void setEnemyAiPatterInfo(int _enemy)
    {
        // Built fresh on each call and handed to the enemy as aiPatternInfo. The counts cover the
        // living party, living enemies and every board piece.
        gb2Enemy.ENEMY_AI_PATTERN_INFO info = new gb2Enemy.ENEMY_AI_PATTERN_INFO();
        info.partyAttributeNum = new Dictionary<int, int>();
        info.partyTribeNum = new Dictionary<int, int>();
        info.partyGenderNum = new Dictionary<int, int>();
        info.pieceTypeNum = new Dictionary<int, int>();
        info.pieceConditionTypeNum = new Dictionary<int, int>();
        info.pieceOpenBookGimmickAttributeNum = new Dictionary<int, int>();
        info.enemyMonsterIdNum = new Dictionary<int, int>();
        info.enemyMonsterCategoryIdNum = new Dictionary<int, int>();
        info.enemyMonsterEventArousalNum = new Dictionary<int, int>();
        info.worldEnemyIdNum = new Dictionary<int, int>();

        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnit unit = BattlePlayer.unitData[i];
            if (unit.checkDead())
            {
                continue;
            }
            info.partyNum++;
            addAiNum(info.partyAttributeNum, (int)unit.attribute);
            addAiNum(info.partyTribeNum, (int)unit.getMonsterTribe());
            addAiNum(info.partyGenderNum, (int)unit.gender);
            // The enemyMonster maps are filled from the player party's units.
            addAiNum(info.enemyMonsterIdNum, unit.monsterID);
            addAiNum(info.enemyMonsterCategoryIdNum, unit.monsterCategoryID);
            if (unit.skillData.arousalAbilityEventSuccess)
            {
                addAiNum(info.enemyMonsterEventArousalNum, unit.monsterID);
            }
        }
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (checkEnemyLive(i))
            {
                info.enemyNum++;
                addAiNum(info.worldEnemyIdNum, enemyList[i].id);
            }
        }
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1)
                {
                    continue;
                }
                addAiNum(info.pieceTypeNum, (int)pzl[p].type);
                addAiNum(info.pieceConditionTypeNum, (int)pzl[p].conditionType);
                // Open books count under the attribute they would produce.
                if (pzl[p].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK && !pzl[p].checkGimmickBookClose())
                {
                    addAiNum(info.pieceOpenBookGimmickAttributeNum, pzl[p].m_floorBoardGimmickInfo.resultAttribute);
                }
            }
        }
        enemyList[_enemy].aiPatternInfo = info;
    }

    private static void addAiNum(Dictionary<int, int> _dic, int _key)
    {
        // TryGetValue leaves num at 0 for a missing key, so the first add stores 1.
        int num;
        _dic.TryGetValue(_key, out num);
        _dic[_key] = num + 1;
    }
    /**************************************************************
	 * メニュー
	 **************************************************************/

    // 戻るボタン: オプション(リタイア確認)を開く。リタイアを選んだら結果をリタイアにする
    public void onBackMenuButton()
    {
        // パズル選択中ならメニューへ(MENU_INIT がここに戻ってオプションを開く)
        if (mSeq == _SEQ_PUZZLE._SEQ_PUZZLE_MAIN)
        {
            // A first press during the main puzzle step only records the step and switches to
            // MENU_INIT. The options modal opens on a call made while MENU_INIT is current.
            m_seqBeforeMenu = mSeq;
            mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MENU_INIT;
            return;
        }
        if (mSeq != _SEQ_PUZZLE._SEQ_PUZZLE_MENU_INIT)
        {
            return;
        }
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // mode tells the modal the game type: 1 by default, 2 multiplayer, 3 player battle, 4
        // guild war.
        int mode = 1;
        if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
        {
            mode = 2;
        }
        else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_PVP)
        {
            mode = 3;
        }
        else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR)
        {
            mode = 4;
        }
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "mode", mode },
            { "stageid", info.DungeonId },
            { "areaName", string.Empty },
            { "guildWarName", string.Empty },
            { "stageName", info.StageName ?? string.Empty },
            { "wave", stageNo },
            { "mana", dropMana },
            { "exp", dropMonsterExp },
        };
        // m_modalOpen stays true until the modal's callback runs.
        m_modalOpen = true;
        UIManager.ShowModal("ModalGameOption", data, (result) =>
        {
            m_modalOpen = false;
            // Button index 0 marks the battle as retired. Other buttons change nothing.
            if (result != null && result.ContainsKey("ButtonIndex") && (int)result["ButtonIndex"] == 0)
            {
                resultState = _RESULT_STATE._RESULT_STATE_RETIRE;
            }
        });
    }
    /**************************************************************
	 * 盤面の入れ替え
	 **************************************************************/

    // 入れ替えてよい(普通の色の)コマか
    private bool checkRefreshTargetPiece(int _piece)
    {
        // Excludes broken spaces, gimmicks, all cores, and frozen, whirlwind or cursed pieces.
        return !checkBrokenSpace(_piece) && !checkGimmickPiece(_piece) && !checkEnemyCore(pzl[_piece].type, true) &&
               !checkNotTargetPieceCondition(_piece);
    }

    // 盤面のコマの色を全て引き直す(_effectなら演出付き)
    private void pvpBoardRefresh(bool _effect)
    {
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1 || !checkRefreshTargetPiece(p))
                {
                    continue;
                }
                // Each eligible piece gets its own seeded draw, so the number of draws equals the
                // number of eligible pieces.
                gb2Puzzle._PZL_TYPE type = (gb2Puzzle._PZL_TYPE)random(0, (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX);
                if (_effect)
                {
                    pzl[p].setRefresh(type);
                }
                else
                {
                    pzl[p].setRefreshNoEffect(type);
                }
            }
        }
        // Counted once per refresh.
        refreshPieceCount++;
        allRefreshPieceCount++;
    }

    // リフレッシュ後、指定属性のコマを指定数だけ置く
    private void pvpRefreshSettingPiece(int _userId, monsterMasterData.MONSTER_ATTRIBUTE _attribute, int _num, bool _effect)
    {
        gb2Puzzle._PZL_TYPE type = getMonsterAttributeEggType(_attribute);
        if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE)
        {
            return;
        }
        // Candidates exclude pieces already of the wanted color, so each change adds one piece of
        // that color. Fewer than _num pieces change when candidates run out.
        List<int> target = new List<int>();
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p != -1 && checkRefreshTargetPiece(p) && pzl[p].type != type)
                {
                    target.Add(p);
                }
            }
        }
        for (int i = 0; i < _num && target.Count > 0; i++)
        {
            int index = random(0, target.Count);
            skillChangePuzzle(target[index], type, _effect);
            target.RemoveAt(index);
        }
    }

    // 盤面のコマの色を引き直す(動かせる手が無い時)
    private void setBoardRelocation()
    {
        pvpBoardRefresh(true);
    }

    // やり直しの階層で岩のコアがあるか(岩をコマに戻す)
    private bool checkStageAgainRockReplace()
    {
        // True only after a continue, and only if a rock core is on the board.
        return continueCount > 0 && getPieceTypeNum(gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK) > 0;
    }

    // 岩のコアを色のコマに戻す
    private void setStageAgainBoardRockReplace()
    {
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p != -1 && pzl[p].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK)
                {
                    pzl[p].setRefresh((gb2Puzzle._PZL_TYPE)random(0, (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX));
                }
            }
        }
    }

    /**************************************************************
	 * スキルによるコマの操作
	 **************************************************************/

    // 攻撃演出を変える
    private void actionSkillAttackEffectChange(ref battlePlayerData _battlePlayer, int _unit, int _animationId)
    {
        _battlePlayer.unitData[_unit].skillData.attackAnimationId = _animationId;
    }

    // 指定属性(0は全て)のコマを指定数消す。消したらtrue
    private bool actionSkillPieceErase(int _attribute, int _targetType, int _option, int _num, bool _effect)
    {
        // Targets come from setSkillPieceTargetList, so 0 means every normal piece. Each erased
        // piece is drawn without repeats.
        setSkillPieceTargetList(_attribute);
        bool erased = false;
        for (int i = 0; i < _num && skillPieceTargetList.Count > 0; i++)
        {
            int index = random(0, skillPieceTargetList.Count);
            int p = skillPieceTargetList[index];
            skillPieceTargetList.RemoveAt(index);
            deletePieceObject(p);
            pzl[p].setDelete();
            if (_effect)
            {
                loadEffectDataParticle(pieceRefreshEffectParticlePrefab, pzl[p].getWorldPos().x, pzl[p].getWorldPos().y, 1.0f);
            }
            erased = true;
        }
        return erased;
    }

    // 状態異常のコマ(_condition、0以下は全ての状態異常)を指定数治す。治したらtrue
    private bool actionSkillPieceRefresh(int _unit, int _condition, int _num)
    {
        // A _condition of 0 or less accepts any non-normal condition.
        List<int> target = new List<int>();
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                int p = pzlMas[x][y].pzl;
                if (p == -1 || pzl[p].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL)
                {
                    continue;
                }
                if (_condition <= 0 || (int)pzl[p].conditionType == _condition)
                {
                    target.Add(p);
                }
            }
        }
        bool refreshed = false;
        for (int i = 0; i < _num && target.Count > 0; i++)
        {
            int index = random(0, target.Count);
            int p = target[index];
            target.RemoveAt(index);
            deletePieceObject(p);
            pzl[p].statusRefresh();
            loadEffectDataParticle(pieceRefreshEffectParticlePrefab, pzl[p].getWorldPos().x, pzl[p].getWorldPos().y, 1, false);
            addScoreActionSkillPieceRefreshCount(_unit);
            refreshed = true;
        }
        return refreshed;
    }

    // プレイヤーが固定したコマを、固定した属性の色に変えて固定を解く
    private bool playerPieceFreezeTransMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqPlayerPieceFreezeTrans)
        {
            case _SEQ_PLAYER_PIECE_FREEZE_TRANS.INIT:
                bool trans = false;
                for (int i = 0; i < _PUZZLE_MAX; i++)
                {
                    // Only freezes placed by this party's user are converted.
                    if (pzl[i].conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE || pzl[i].m_freezeUserId != _battlePlayer.playerUserId)
                    {
                        continue;
                    }
                    // The piece takes the color of the stored attribute. ATTRIBUTE_NONE gives
                    // _PZL_TYPE_NONE, which leaves the color as it is.
                    gb2Puzzle._PZL_TYPE type = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)pzl[i].m_freezeAttribute);
                    setPieceConditionEffect(i, null);
                    pzl[i].statusRefresh();
                    skillChangePuzzle(i, type, true);
                    loadEffectDataParticle(pieceFreezeEndEffectPrefab, pzl[i].getWorldPos().x, pzl[i].getWorldPos().y, 1.0f);
                    trans = true;
                }
                m_seqPlayerPieceFreezeTrans = trans ? _SEQ_PLAYER_PIECE_FREEZE_TRANS.TRANS : _SEQ_PLAYER_PIECE_FREEZE_TRANS.END;
                break;
            case _SEQ_PLAYER_PIECE_FREEZE_TRANS.TRANS:
                // Waits for the color-change animations to finish.
                if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    m_seqPlayerPieceFreezeTrans = _SEQ_PLAYER_PIECE_FREEZE_TRANS.END;
                }
                break;
            case _SEQ_PLAYER_PIECE_FREEZE_TRANS.END:
                return true;
        }
        return false;
    }

    // 闇のコマ: 前のターンの闇を晴らし、演出の後に闇を付け直す(闇のコマが無ければ何もしない)
    private bool playerPieceDarknessMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqPlayerPieceDarkness)
        {
            case _SEQ_PLAYER_PIECE_DARKNESS.INIT:
                // Pieces that are dark now are recorded, so the same set is darkened again later.
                m_darknessPieceList.Clear();
                for (int i = 0; i < _PUZZLE_MAX; i++)
                {
                    if (pzl[i].stateDarkness)
                    {
                        m_darknessPieceList.Add(i);
                    }
                }
                m_seqPlayerPieceDarkness = m_darknessPieceList.Count > 0 ? _SEQ_PLAYER_PIECE_DARKNESS.EFFECT_LOAD_INIT : _SEQ_PLAYER_PIECE_DARKNESS.END;
                break;
            case _SEQ_PLAYER_PIECE_DARKNESS.EFFECT_LOAD_INIT:
                // Loading and creating take separate steps. The effect object is created once and
                // reused on later turns.
                pieceBlindnessEffectPrefab = loadEffectPrefab(pieceBlindnessEffectPrefab, "PieceBlindness");
                m_seqPlayerPieceDarkness = _SEQ_PLAYER_PIECE_DARKNESS.EFFECT_LOAD;
                break;
            case _SEQ_PLAYER_PIECE_DARKNESS.EFFECT_LOAD:
                if (m_pieceDarknessEffectObject == null && pieceBlindnessEffectPrefab != null)
                {
                    // Placed at centerPanel's position, or at the origin when there is no panel.
                    m_pieceDarknessEffectObject = createEffect(pieceBlindnessEffectPrefab, centerPanel != null ? centerPanel.transform.position.x : 0f, centerPanel != null ? centerPanel.transform.position.y : 0f);
                }
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                m_seqPlayerPieceDarkness = _SEQ_PLAYER_PIECE_DARKNESS.EFFECT;
                break;
            case _SEQ_PLAYER_PIECE_DARKNESS.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqPlayerPieceDarkness = _SEQ_PLAYER_PIECE_DARKNESS.CHANGE_DARKNESS;
                }
                break;
            case _SEQ_PLAYER_PIECE_DARKNESS.CHANGE_DARKNESS:
                for (int i = 0; i < m_darknessPieceList.Count; i++)
                {
                    // Clears and then sets darkness again on the recorded pieces.
                    pzl[m_darknessPieceList[i]].refreshDarkness();
                    pzl[m_darknessPieceList[i]].setDarkness();
                }
                UIUtil.SetActive(m_pieceDarknessEffectObject, false);
                m_weaponDarknessPieceUsed = true;
                m_seqPlayerPieceDarkness = _SEQ_PLAYER_PIECE_DARKNESS.END;
                break;
            case _SEQ_PLAYER_PIECE_DARKNESS.END:
                return true;
        }
        return false;
    }

    private List<int> m_darknessPieceList = new List<int>();

    // 変身する敵がいれば、この敵の行動の代わりに変身させる
    private bool setEnemyTransformAction()
    {
        // Handles one enemy per call. The first living enemy flagged to transform that has not yet
        // acted is marked and stored in changeEnemyIndex.
        for (int i = 0; i < enemyList.Count; i++)
        {
            gb2Enemy enemy = enemyList[i];
            if (!checkEnemyLive(i) || !enemy.turnTransformFlag || enemy.turnTransformActionFlag)
            {
                continue;
            }
            enemy.turnTransformActionFlag = true;
            changeEnemyIndex = i;
            return true;
        }
        return false;
    }
    /**************************************************************
	 * ターン中の盤面ギミック・色変え
	 **************************************************************/

    // 色変えのアクションスキル(他のスキルより先に盤面を変える)
    private bool actionSkillChangeColorMain()
    {
        switch (mSeqActionSkillChangeColor)
        {
            case _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_INIT:
                bool change = false;
                for (int i = 0; i < BattlePlayer.unitData.Length; i++)
                {
                    gb2PlayerUnit unit = BattlePlayer.unitData[i];
                    int select = unit.skillData.actionSkillSelect;
                    // Only units ready to trigger whose selected skill is a color-change type act
                    // here.
                    if (unit.checkDead() || !unit.actionSkillTriggeringPossible || !unit.skillData.checkSkillTypeChangeColor(select, true))
                    {
                        continue;
                    }
                    actionSkillMasterData skill = unit.skillData.actionSkillList[select].actionSkillData;
                    actionSkillPieceRefreshChangeColor(skill.Target_attribute, skill.Result_attribute, skill.Point, false);
                    change = true;
                }
                if (change)
                {
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    mSeqActionSkillChangeColor = _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_EFFECT;
                }
                else
                {
                    mSeqActionSkillChangeColor = _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_END;
                }
                break;
            case _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_EFFECT:
                // Waits for both the timer and all pieces to be LIVE.
                if (waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    mSeqActionSkillChangeColor = _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_END;
                }
                break;
            case _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_END:
                return true;
        }
        return false;
    }

    // 階層の盤面ギミック: ギミックのターンごとに、対象属性(0は全て)のコマを確率で結果の属性に変える
    private bool floorBoardGimmickMain(int _stage)
    {
        switch (m_seqFloorBoardGimmick)
        {
            case _SEQ_FLOOR_BOARD_GIMMICK.INIT:
                // Every call counts a turn; with gimmick Turn 3 the gimmick fires on counts 3, 6
                // and 9. Rate is a percent chance per eligible piece, drawn from the seeded
                // stream.
                m_floorBoardGimmickTurn++;
                BattleFloorGimmick gimmick = getBattleFloor(_stage).BattleFloorGimmickInfo;
                bool change = false;
                if (gimmick != null && gimmick.Turn > 0 && m_floorBoardGimmickTurn % gimmick.Turn == 0)
                {
                    gb2Puzzle._PZL_TYPE target = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)gimmick.TargetAttribute);
                    gb2Puzzle._PZL_TYPE result = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)gimmick.ResultAttribute);
                    // A result attribute without a color ends the scan at once.
                    for (int x = 0; x < _PUZZLE_MAS_LINE && result != gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE; x++)
                    {
                        for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
                        {
                            int p = pzlMas[x][y].pzl;
                            if (p == -1 || !checkRefreshTargetPiece(p) || pzl[p].type == result)
                            {
                                continue;
                            }
                            // A TargetAttribute of 0 accepts every color except the result.
                            if (gimmick.TargetAttribute != 0 && pzl[p].type != target)
                            {
                                continue;
                            }
                            if (random(0, 100) < gimmick.Rate)
                            {
                                skillChangePuzzle(p, result, true);
                                change = true;
                            }
                        }
                    }
                }
                if (change)
                {
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqFloorBoardGimmick = _SEQ_FLOOR_BOARD_GIMMICK.EFFECT;
                }
                else
                {
                    m_seqFloorBoardGimmick = _SEQ_FLOOR_BOARD_GIMMICK.END;
                }
                break;
            case _SEQ_FLOOR_BOARD_GIMMICK.EFFECT:
                if (waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    m_seqFloorBoardGimmick = _SEQ_FLOOR_BOARD_GIMMICK.END;
                }
                break;
            case _SEQ_FLOOR_BOARD_GIMMICK.END:
                return true;
        }
        return false;
    }

    // 竜巻: 竜巻のコマの回数を減らし、0になったものを元に戻す
    private bool floorBoardGimmickWindStormMain(int _stage)
    {
        switch (m_seqFloorBoardGimmickWindStorm)
        {
            case _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.INIT:
                bool end = false;
                for (int i = 0; i < _PUZZLE_MAX; i++)
                {
                    if (pzl[i].conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_WHIRLWIND)
                    {
                        continue;
                    }
                    // Each whirlwind counts down by one per call. At 0 it is cleared and its
                    // effect removed.
                    pzl[i].conditionPoint--;
                    if (pzl[i].conditionPoint <= 0)
                    {
                        setPieceConditionEffect(i, null);
                        pzl[i].statusRefresh();
                        end = true;
                    }
                }
                if (end)
                {
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqFloorBoardGimmickWindStorm = _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.EFFECT;
                }
                else
                {
                    m_seqFloorBoardGimmickWindStorm = _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.END;
                }
                break;
            case _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqFloorBoardGimmickWindStorm = _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.END;
                }
                break;
            case _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.END:
                return true;
        }
        return false;
    }

    /**************************************************************
	 * マルチ
	 **************************************************************/

    [SerializeField] private UILabel brotherAbilityLabel;

    // ブラザーアビリティの表示(オフラインになったら消す)
    private void setBrotherAbilityInfo(bool _enable)
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        bool disp = _enable && info.BrotherAbility > 0;
        if (brotherAbilityLabel != null)
        {
            brotherAbilityLabel.gameObject.SetActive(disp);
            brotherAbilityLabel.text = disp ? info.BrotherAbilityName : string.Empty;
        }
    }

    /**************************************************************
	 * 敵の配置
	 **************************************************************/

    private const string ENEMY_PREFAB_PATH = "Quest/enemy/Enemy";   // 敵の表示オブジェクト
    private GameObject enemyPrefab;

    // 敵を配置して、敵のリストの番号を返す
    private int setEnemy(int _id, int _positionId, float _x, float _y, float _scaleX, float _scaleY, BattleEnemyList _info, int _enemyMax)
    {
        // Loaded on first need. If loading fails, an empty GameObject is created instead, so the
        // enemy still has a transform.
        if (enemyPrefab == null)
        {
            enemyPrefab = Resources.Load(ENEMY_PREFAB_PATH) as GameObject;
        }
        gb2Enemy enemy = new gb2Enemy();
        enemy.setEnemyData(_info, _id, _positionId);
        GameObject obj = enemyPrefab != null ? (GameObject)Instantiate(enemyPrefab) : new GameObject("Enemy" + _positionId);
        if (centerPanel != null)
        {
            obj.transform.parent = centerPanel.transform;
        }
        obj.transform.localPosition = new Vector3(_x, _y, 0.0f);
        obj.transform.localScale = new Vector3(_scaleX, _scaleY, 1.0f);
        enemy.basePosition = new Vector3(_x, _y, 0.0f);
        enemy.setEnemyObject(obj);
        // 攻撃アップ・コアの効果のエフェクト(効果がある間だけ表示する)
        GameObject effectRoot = centerPanel != null ? centerPanel : obj;
        // loadEffectPrefab is given null here, so each call loads from Resources again.
        enemy.setEnemyAttackUpEffect((GameObject)Instantiate(loadEffectPrefab(null, "EnemyAttackUp")), effectRoot);
        enemy.setEnemyCoreAttackEffect((GameObject)Instantiate(loadEffectPrefab(null, "EnemyCoreAttack")), effectRoot);
        enemy.setEnemyCoreDefenseEffect((GameObject)Instantiate(loadEffectPrefab(null, "EnemyCoreDefense")), effectRoot);
        enemy.setEnemyCoreHealEffect((GameObject)Instantiate(loadEffectPrefab(null, "EnemyCoreHeal")), effectRoot);
        enemy.setEnemyStatePoisonEffect((GameObject)Instantiate(loadEffectPrefab(null, "EnemyStatePoison")), effectRoot);
        enemyList.Add(enemy);
        // The return value is the new enemy's index in enemyList.
        return enemyList.Count - 1;
    }

    /**************************************************************
	 * バトル開始時のアビリティ
	 **************************************************************/

    // スキル効果量アップのアビリティを反映する
    private void setAbilityStart(ref battlePlayerData _battlePlayer)
    {
        // All units are cleared in a first pass, so no clearing runs after any ability has been
        // applied to the party.
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnitSkillData skill = _battlePlayer.unitData[i].skillData;
            skill.clearAbilitySkillEffectValueUp();
        }
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            gb2PlayerUnitSkillData skill = _battlePlayer.unitData[i].skillData;
            for (int j = 0; j < skill.abilityList.Count; j++)
            {
                if (skill.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP))
                {
                    setAbilitySkillEffectValueUp(ref _battlePlayer, i, j);
                }
                else if (skill.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_ALL))
                {
                    setAbilitySkillEffectValueUpAll(ref _battlePlayer, i, j);
                }
                else if (skill.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_GROUP))
                {
                    setAbilitySkillEffectValueUpGroup(ref _battlePlayer, i, j);
                }
            }
        }
    }
    /**************************************************************
	 * コマの操作
	 **************************************************************/

    private const float PIECE_MOVE_TIME_MAX = 5.0f;     // コマを動かせる時間
    private SELECT_MAS_INDEX m_selectMas;               // 持っているコマのマス
    private float m_pieceMoveTime;                      // コマを動かしている時間

    // タッチしている位置(ワールド座標)
    private Vector3 getTouchWorldPos()
    {
        // Without a UI camera, the raw screen position is returned.
        Camera camera = UIManager.Camera;
        if (camera == null)
        {
            return Input.mousePosition;
        }
        return camera.ScreenToWorldPoint(Input.mousePosition);
    }

    // タッチしている位置のマス(無ければ-1)
    private SELECT_MAS_INDEX getTouchMas()
    {
        Vector3 pos = getTouchWorldPos();
        SELECT_MAS_INDEX index;
        index.indexX = -1;
        index.indexY = -1;
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                PUZZLE_MAS mas = pzlMas[x][y];
                // Touch rectangles are half-open, so a point on a shared edge belongs to only one
                // square. Empty squares are never hit.
                if (mas.pzl != -1 && pos.x >= mas.touchX && pos.x < mas.touchX + mas.touchWidth &&
                    pos.y >= mas.touchY && pos.y < mas.touchY + mas.touchHeight)
                {
                    index.indexX = x;
                    index.indexY = y;
                    return index;
                }
            }
        }
        return index;
    }

    // 持っているコマを隣のマスに動かす(隣のコマは持っていたマスへ)
    private void moveSelectPiece(SELECT_MAS_INDEX _to)
    {
        // select is the held piece. After the index swap, the starting square holds the displaced
        // piece, which is animated there. The held piece only has its save data updated, because
        // it follows the finger.
        int select = pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl;
        changePositionPiece(m_selectMas.indexX, m_selectMas.indexY, _to.indexX, _to.indexY);
        PUZZLE_MAS from = pzlMas[m_selectMas.indexX][m_selectMas.indexY];
        PUZZLE_MAS to = pzlMas[_to.indexX][_to.indexY];
        pzl[from.pzl].setChangeMove(from.x, from.y, from.scale);
        pzl[from.pzl].m_selectMoveFlag = true;
        pzl[select].updatePuzzleAutoSaveData(to.x, to.y, to.scale);
        m_selectMas = _to;
        playSePieceSelect();
    }

    // コマを選んで動かす(オートなら自動で動かす)
    private bool puzzleSelectMain()
    {
        switch (mSeqPuzzleSelect)
        {
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_INIT:
                // ユニットのこのターンの攻撃コマ・行動済み・被弾・カウンター使用を戻す
                pieceSelectStartPlayerUnitWeapon(ref turnBattlePlayer);
                setTouchPosition();
                m_selectMas.indexX = -1;
                m_selectMas.indexY = -1;
                m_bSelectTimeStart = false;
                // チュートリアルの最初の一手: 決まったコマだけを選べ、カーソルがそのコマから決まったマスへ導く
                if (tutorialController.tutorialFlag && turnCount == 0)
                {
                    tutorialController.setSelectPieceList1();
                    Vector2 from = pzl[pzlMas[tutorialController.selectPieceList[0].selectPieceX][tutorialController.selectPieceList[0].selectPieceY].pzl].getLocalPos();
                    Vector2 to = pzl[pzlMas[tutorialController.selectPieceList[0].targetPieceX][tutorialController.selectPieceList[0].targetPieceY].pzl].getLocalPos();
                    tutorialController.setTutorialCursorAnime(from.x, from.y - 90, to.x, to.y - 90, 0f, fpsController.m_puzzleTutorialPieceMoveFrame, fpsController.m_puzzleTutorialPieceMoveStartFrame, fpsController.m_puzzleTutorialPieceMoveEndFrame, false, string.Empty);
                    // pieceSelectLimitFlag stays on until the first release, when the cursor
                    // animation ends.
                    tutorialController.pieceSelectLimitFlag = true;
                }
                // 相手の手番はその操作を受け取って再生する
                mSeqPuzzleSelect = checkReplayTurn() ? _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_MULTI_STAND_BY : GameManager.instance.AutoButtonFlag ? _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_AUTO : _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT;
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_MULTI_STAND_BY:
                if (replaySelectHistory())
                {
                    mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END_WAIT;
                }
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_PVP_STAND_BY:
                if (checkPvpSelectHistoryReceived())
                {
                    mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END;
                }
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT:
                // A grab needs a movable square that the tutorial allows.
                if (Input.GetMouseButtonDown(0))
                {
                    SELECT_MAS_INDEX mas = getTouchMas();
                    if (mas.indexX != -1 && !checkUnmovable(mas) && tutorialController.checkTutorialSelectPiece(mas.indexX, mas.indexY))
                    {
                        m_selectMas = mas;
                        m_pieceMoveTime = 0.0f;
                        m_bSelectTimeStart = true;
                        pzl[pzlMas[mas.indexX][mas.indexY].pzl].dragPosition();
                        playSePieceSelect();
                        addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT, mas.indexX, mas.indexY, false);
                        mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT_TARGET;
                    }
                }
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT_TARGET:
                {
                    // The held piece follows the finger every frame.
                    m_pieceMoveTime += Time.deltaTime;
                    int select = pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl;
                    Vector3 pos = getTouchWorldPos();
                    pzl[select].dragMove(pos.x, pos.y);
                    SELECT_MAS_INDEX over = getTouchMas();
                    // Any of the eight neighbors, diagonals included, can be swapped into, one
                    // square per frame.
                    if (over.indexX != -1 && (over.indexX != m_selectMas.indexX || over.indexY != m_selectMas.indexY) &&
                        System.Math.Abs(over.indexX - m_selectMas.indexX) <= 1 && System.Math.Abs(over.indexY - m_selectMas.indexY) <= 1 &&
                        !checkUnmovable(over))
                    {
                        moveSelectPiece(over);
                        addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT, over.indexX, over.indexY, false);
                    }
                    else
                    {
                        // When no move happens, the current square is still recorded, flagged
                        // true.
                        addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT, m_selectMas.indexX, m_selectMas.indexY, true);
                    }
                    // Releasing, or holding for PIECE_MOVE_TIME_MAX (5 seconds), ends the move.
                    if (!Input.GetMouseButton(0) || m_pieceMoveTime >= PIECE_MOVE_TIME_MAX)
                    {
                        pzl[pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl].dragRelease();
                        if (tutorialController.pieceSelectLimitFlag)
                        {
                            tutorialController.endTutorialCursorAnime();
                            tutorialController.pieceSelectLimitFlag = false;
                        }
                        m_bSelectTimeStart = false;
                        sendSelectHistoryEnd();
                        // After a manual move, the turn waits in PVP_STAND_BY until
                        // checkPvpSelectHistoryReceived reports true.
                        mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_PVP_STAND_BY;
                    }
                }
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_AUTO:
                // Automatic play makes one swap, or none when no swap forms a line.
                autoCount++;
                autoSelectPiece();
                sendSelectHistoryEnd();
                mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END_WAIT;
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END_WAIT:
                if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    // 手番のプレイヤーは相手が操作を受け取るのを待つ
                    mSeqPuzzleSelect = checkReplayTurn() ? _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END : _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_PVP_STAND_BY;
                }
                break;
            case _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_END:
                setTouchPosition();
                // turnCount rises once per completed selection, whichever path led here.
                turnCount++;
                return true;
        }
        return false;
    }

    // オート: 入れ替えると並ぶ隣り合ったコマを探して入れ替える(無ければ何もしない)
    private void autoSelectPiece()
    {
        // Scans x then y, trying the right neighbor and then the one below. The first swap that
        // forms a run of three is made.
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                if (tryAutoSwap(x, y, x + 1, y) || tryAutoSwap(x, y, x, y + 1))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Out-of-board partners and unmovable squares fail at once.
    /// </summary>
    private bool tryAutoSwap(int _x1, int _y1, int _x2, int _y2)
    {
        if (_x2 >= _PUZZLE_MAS_LINE || _y2 >= _PUZZLE_MAS_COLUMN)
        {
            return false;
        }
        SELECT_MAS_INDEX a; a.indexX = _x1; a.indexY = _y1;
        SELECT_MAS_INDEX b; b.indexX = _x2; b.indexY = _y2;
        if (checkUnmovable(a) || checkUnmovable(b))
        {
            return false;
        }
        // The trial swap touches only indices and is undone before any animation, so a failed
        // trial leaves the board as it was.
        changePositionPiece(_x1, _y1, _x2, _y2);
        bool match = checkMatchAt(_x1, _y1) || checkMatchAt(_x2, _y2);
        changePositionPiece(_x1, _y1, _x2, _y2);
        if (match)
        {
            changeMovePiece(_x1, _y1, _x2, _y2);
            addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT, _x1, _y1, false);
            addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT, _x2, _y2, false);
        }
        return match;
    }

    // このマスのコマが縦か横に3つ以上並んでいるか
    private bool checkMatchAt(int _x, int _y)
    {
        if (!checkMatchPiece(_x, _y))
        {
            return false;
        }
        gb2Puzzle._PZL_TYPE type = pzl[pzlMas[_x][_y].pzl].type;
        // Counts the piece plus same-type neighbors on each side. For example, blue at x 2 with
        // blue at x 1 and x 3 gives hor 3, which is a match.
        int hor = 1;
        for (int x = _x - 1; x >= 0 && checkMatchPiece(x, _y) && pzl[pzlMas[x][_y].pzl].type == type; x--) hor++;
        for (int x = _x + 1; x < _PUZZLE_MAS_LINE && checkMatchPiece(x, _y) && pzl[pzlMas[x][_y].pzl].type == type; x++) hor++;
        int ver = 1;
        for (int y = _y - 1; y >= 0 && checkMatchPiece(_x, y) && pzl[pzlMas[_x][y].pzl].type == type; y--) ver++;
        for (int y = _y + 1; y < _PUZZLE_MAS_COLUMN && checkMatchPiece(_x, y) && pzl[pzlMas[_x][y].pzl].type == type; y++) ver++;
        return hor >= 3 || ver >= 3;
    }

    /**************************************************************
	 * ブレイク・武器
	 **************************************************************/

    // ブレイクできる敵をブレイクさせ、弱点属性のブレイクチャンスにする
    private bool breakModePuzzleSkillMain()
    {
        switch (m_seqBreakModePuzzleSkill)
        {
            case _SEQ_BREAK_MODE_PUZZLE_SKILL.INIT:
                bool breakEnemy = false;
                // Every breakable living enemy is broken. With several, the last one's weak
                // attribute becomes the call attribute.
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (!checkEnemyLive(i) || !enemyList[i].checkBreakState(gb2Enemy.BREAK_STATE.BREAK_POSSIBLE))
                    {
                        continue;
                    }
                    enemyList[i].setBreakStatus();
                    m_breakChanceMode = true;
                    m_breakChancePieceCallAttribute = enemyList[i].getBreakWeakAttribute();
                    breakEnemy = true;
                }
                if (breakEnemy)
                {
                    setCreateEggColorLot();
                    setBreakChanceBgEffect();
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqBreakModePuzzleSkill = _SEQ_BREAK_MODE_PUZZLE_SKILL.EFFECT;
                }
                else
                {
                    m_seqBreakModePuzzleSkill = _SEQ_BREAK_MODE_PUZZLE_SKILL.END;
                }
                break;
            case _SEQ_BREAK_MODE_PUZZLE_SKILL.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqBreakModePuzzleSkill = _SEQ_BREAK_MODE_PUZZLE_SKILL.END;
                }
                break;
            case _SEQ_BREAK_MODE_PUZZLE_SKILL.END:
                return true;
        }
        return false;
    }

    // 武器の斬撃: 斬撃が発動したユニットが、生きている敵にランダムに斬撃回数分の攻撃をする
    private bool weaponMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqWeapon)
        {
            case SEQ_WEAPON.INIT:
                bool slash = false;
                // Each triggered weapon strikes getSlashNum times, picking a new random living
                // enemy for each strike and stopping early when none is left. The trigger is
                // cleared afterwards.
                for (int i = 0; i < _battlePlayer.unitData.Length; i++)
                {
                    gb2PlayerUnit unit = _battlePlayer.unitData[i];
                    if (unit.checkDead() || unit.equipWeaponData == null || !unit.equipWeaponData.checkSlashTrigger())
                    {
                        continue;
                    }
                    int num = unit.equipWeaponData.getSlashNum();
                    for (int k = 0; k < num; k++)
                    {
                        int target = getRandomLiveEnemy();
                        if (target == -1)
                        {
                            break;
                        }
                        // A strike's base is getEquipSkillValue percent of attack, then the
                        // attribute rate is applied. Void targets get 0, and powerUp is 1.
                        int damage = getUnitSkillDamage(i, target, getSkillParam(unit.getAttackPower(), unit.equipWeaponData.getEquipSkillValue()));
                        if (checkDamageInvalid(i, target))
                        {
                            damage = 0;
                        }
                        setEnemyDamage(i, target, damage, 1, false);
                        setAttackHitSe(i);
                    }
                    unit.equipWeaponData.clearSlashTrigger();
                    slash = true;
                }
                if (slash)
                {
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    m_seqWeapon = SEQ_WEAPON.EFFECT;
                }
                else
                {
                    m_seqWeapon = SEQ_WEAPON.END;
                }
                break;
            case SEQ_WEAPON.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqWeapon = SEQ_WEAPON.END;
                }
                break;
            case SEQ_WEAPON.END:
                return true;
        }
        return false;
    }

    // 生きている敵を1体選ぶ(いなければ-1)
    private int getRandomLiveEnemy()
    {
        // Counts opposing units in player battles and enemyList otherwise. The choice is a seeded
        // draw.
        int count = checkEnemyPlayerBattle() ? BattleEnemyPlayer.unitData.Length : enemyList.Count;
        List<int> live = new List<int>();
        for (int i = 0; i < count; i++)
        {
            if (checkEnemyLive(i))
            {
                live.Add(i);
            }
        }
        return live.Count > 0 ? live[random(0, live.Count)] : -1;
    }
    /**************************************************************
	 * アクションスキルの発動
	 **************************************************************/

    private int m_actionSkillUnit = -1;     // 発動を調べているユニット

    // 発動できるアクションスキルを順に使う(回復とダメージのスキルを解決する)
    private bool actionSkillCheckMain()
    {
        switch (mSeqActionSkillCheck)
        {
            case _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_INIT:
                // -1 makes the first search start at unit 0.
                m_actionSkillUnit = -1;
                mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_NEXT;
                break;
            case _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_NEXT:
                mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_END;
                // Resumes after the last unit handled, so units fire in index order, one per pass,
                // with a one-second wait between them.
                for (int i = m_actionSkillUnit + 1; i < BattlePlayer.unitData.Length; i++)
                {
                    gb2PlayerUnit unit = BattlePlayer.unitData[i];
                    if (unit.checkDead() || !unit.actionSkillTriggeringPossible || !checkAvailableSkill(ref turnBattlePlayer, i, unit.skillData.actionSkillSelect))
                    {
                        continue;
                    }
                    m_actionSkillUnit = i;
                    useActionSkill(i);
                    m_seqEffectWait = SEQ_EFFECT_WAIT;
                    mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_EFFECT;
                    break;
                }
                break;
            case _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_EFFECT:
                if (waitSeqEffect())
                {
                    mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_NEXT;
                }
                break;
            case _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_END:
                return true;
        }
        return false;
    }

    // アクションスキルを使う: 回復のスキルは味方を回復し、色変え以外で効果量のあるスキルは敵にダメージを与える
    private void useActionSkill(int _unit)
    {
        gb2PlayerUnit unit = BattlePlayer.unitData[_unit];
        int select = unit.skillData.actionSkillSelect;
        actionSkillMasterData data = unit.skillData.actionSkillList[select].actionSkillData;
        // Triggering is blocked and use counts and limits are updated before the effect. Score
        // info is set before the effect and totaled after it.
        unit.actionSkillTriggeringPossible = false;
        unit.actionSkillUseNum++;
        skillTurnCount++;
        unit.skillData.addActionSkillActivatedCount(select);
        unit.skillData.subtractSkillUseLimit(select);
        setScoreUnitAttackInfo(_unit, data.SkillID);
        useActionSkillEffect(_unit, select, -1);
        updateScoreUnitAttack();
        unit.skillData.clearActionSkillAttackUp();
        unit.setActionEnd();
    }

    // アクションスキルの効果: 回復のスキルは味方を回復し、色変え以外で効果量のあるスキルは敵にダメージを与える(_enemy -1は生きている敵からランダム)
    private void useActionSkillEffect(int _unit, int _select, int _enemy)
    {
        gb2PlayerUnit unit = BattlePlayer.unitData[_unit];
        actionSkillMasterData data = unit.skillData.actionSkillList[_select].actionSkillData;
        // The effect value is the skill's Point plus the ability bonus, used as a percent of
        // attack.
        int point = data.Point + unit.skillData.actionSkillList[_select].actionSkillEffectValueUp;
        if (unit.skillData.checkSkillTypeRecoverOnly(_select))
        {
            // Healing is the same amount for every living unit. Only the caster's heal plays the
            // sound.
            int recover = getSkillParam(unit.getAttackPower(), point);
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                if (!BattlePlayer.unitData[i].checkDead())
                {
                    unitActionSkillRecover(ref turnBattlePlayer, i, recover, i == _unit);
                }
            }
        }
        else if (!unit.skillData.checkSkillTypeChangeColor(_select, true) && point > 0)
        {
            // Example: attack 1000 and point 150 give 1500, and 4 added pieces make powerUp 2. A
            // target weak to the attacker's attribute then takes 3000 after the rate and 6000
            // after powerUp, before defenses.
            int damage = getSkillParam(unit.getAttackPower(), point);
            // 6 or more added pieces triple the hit, 1 to 5 double it, and 0 leaves it as it is.
            int powerUp = unit.skillData.actionSkillAddPieceNum >= 6 ? 3 : (unit.skillData.actionSkillAddPieceNum >= 1 ? 2 : 1);
            // 対象が5なら敵全体、それ以外は生きている敵1体
            List<int> target = new List<int>();
            if (data.Target_type == 5)
            {
                int count = checkEnemyPlayerBattle() ? BattleEnemyPlayer.unitData.Length : enemyList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (checkEnemyLive(i))
                    {
                        target.Add(i);
                    }
                }
            }
            else
            {
                // A live _enemy is kept. Otherwise, including -1, a random living enemy is drawn.
                int enemy = checkEnemyLive(_enemy) ? _enemy : getRandomLiveEnemy();
                if (enemy != -1)
                {
                    target.Add(enemy);
                }
            }
            for (int i = 0; i < target.Count; i++)
            {
                int hit = checkDamageInvalid(_unit, target[i]) ? 0 : getUnitSkillDamage(_unit, target[i], damage);
                setEnemyDamage(_unit, target[i], hit, powerUp, false);
                setAttackHitSe(_unit);
            }
        }
    }
    // 雪の天候: 操作の後、天候レベルの数だけランダムなコマを凍らせる
    private bool fieldSnowtMain(ref battlePlayerData _battlePlayer)
    {
        switch (m_seqFieldSnow)
        {
            case _SEQ_FIELD_SNOW.INIT:
                // Runs only in snow with a level above 0.
                if (m_stageWeather != masterDataManager.WEATHER.SNOW || m_stageWeatherLv <= 0)
                {
                    m_seqFieldSnow = _SEQ_FIELD_SNOW.END;
                    break;
                }
                loadWeaponFreezeObject();
                setSkillPieceTargetList(0);
                // Freezes as many random targets as the weather level, each with ATTRIBUTE_NONE
                // and user id 0.
                for (int i = 0; i < m_stageWeatherLv && skillPieceTargetList.Count > 0; i++)
                {
                    int index = random(0, skillPieceTargetList.Count);
                    int p = skillPieceTargetList[index];
                    skillPieceTargetList.RemoveAt(index);
                    setPieceFreezeCondition(p, (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE, 0, true);
                }
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                m_seqFieldSnow = _SEQ_FIELD_SNOW.EFFECT;
                break;
            case _SEQ_FIELD_SNOW.EFFECT:
                if (waitSeqEffect())
                {
                    m_seqFieldSnow = _SEQ_FIELD_SNOW.END;
                }
                break;
            case _SEQ_FIELD_SNOW.END:
                return true;
        }
        return false;
    }
}
