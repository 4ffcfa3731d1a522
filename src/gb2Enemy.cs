/*
 * Holds the battle state of one enemy and decides which of its configured AI patterns it may use
 * next. That state covers HP, drops, status changes, AI bookkeeping and display objects.
 * setAiPatternLotList clears lotAiDataList and fills it in three stages: patterns with a follow-up
 * action, then a counter-priority pattern after damage, then a scan of aiData.Patterns that checks
 * each Type against HP rate and the counts in aiPatternInfo. The caller draws a number below
 * getAttackLotRange and passes it to getAttackLot, which stores the pick in attackLotAiData.
 * Patterns marked ActionUsed are skipped by every stage, and the priority counters and old* keys
 * carry the rotation from one call to the next.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class gb2Enemy
{
	// ダメージ量表示のフェードアウトフレーム数
	private const int _ENEMY_DAMAGE_FADE_COUNT = 80;

	// 怒りゲージのバフ種類
	private enum AI_BUFF_TYPE
	{
		ATK_UP,
		DEF_UP,
		DAMAGE_CUT,
	}

	// 基本情報
	public int id;							//	モンスターID
	public int positionId;					//	配置位置
	public _ENEMY_STATE state;				//	状態
	public monsterMasterData.MONSTER_ATTRIBUTE attribute;		//	属性
	public monsterMasterData.MONSTER_ATTRIBUTE subAttribute;	//	副属性
	public monsterMasterData.MONSTER_TRIBE tribe;				//	部族
	public bool bossFlag;					//	ボス
	public Vector3 basePosition;			//	配置座標
	public BattleEnemyList battleEnemyList;	//	敵情報
	/// <summary>
	/// Current HP. It is multiplied by 100, divided by maxHp and truncated to give the whole-number
	/// percentage that every HP-range AI pattern type compares against.
	/// </summary>
	public int hp;							//	HP
	/// <summary>
	/// setEnemyData sets this equal to the master Hp. As the divisor of each HP-rate check, it
	/// needs to be positive for those checks to give a usable percentage.
	/// </summary>
	public int maxHp;						//	最大HP
	/// <summary>
	/// setEnemyData starts this at full HP, together with hp, maxHp and hpGauge.
	/// </summary>
	public int bossStartHp;					//	ボス戦開始時HP
	public int hpGauge;						//	ゲージ表示用HP
	/// <summary>
	/// A value of 1.0 is a full gauge, which is what setEnemyData sets.
	/// </summary>
	public float hpPresentValue;			//	ゲージの表示割合
	public float hpGuageSpeed;				//	ゲージの速度
	public float totalDamage;				//	受けたダメージ合計
	public float totalDamageCountUp;		//	ダメージ表示カウントアップ値
	public float totalDamageCountUpTarget;	//	ダメージ表示カウントアップ目標値
	public int fadeOutDamageCnt;			//	ダメージ表示フェードアウトカウント
	public float simulateDamage;			//	ダメージ予測
	public bool simulateDead;				//	死亡予測
	public int dropMonster;					//	ドロップモンスター
	public int dropMana;					//	ドロップマナ
	public int dropExp;						//	ドロップ経験値
	public bool viewBossFlag;				//	ボス表示
	public bool reviveFlag;					//	復活
	public bool callFlag;					//	呼び出し
	public bool escapeFlag;					//	逃走
	/// <summary>
	/// Copied from the master Escape_trun by setEnemyData. escapeFlag is set from whether the
	/// master Escape value is above zero.
	/// </summary>
	public int escapeTurn;					//	逃走までのターン数
	public bool deadEscapeFlag;				//	死亡時逃走
	public bool guardFlag;					//	ガード
	public bool counterFlag;				//	カウンター
	public bool turnNotAttackFlag;			//	ターン中攻撃しない
	public bool turnTransformFlag;			//	ターン中変身
	public bool turnTransformActionFlag;	//	ターン中変身行動
	public bool turnCancel;					//	ターンキャンセル

	// 攻撃
	public int attackTurn;					//	攻撃までのターン数
	public int attackTurnDelayCount;		//	攻撃ターン遅延回数
	public bool attackTarget;				//	攻撃対象
	public int attackUnitIndex;				//	攻撃対象ユニット
	public bool actionTurnFlag;				//	行動済み
	public bool attackTurnFlashFlag;		//	攻撃ターン点滅
	public bool attackTurnFlashChange;
	public int attackTurnFlashCount;
	public int coreAttackNum;				//	攻撃コア数
	public int coreBarrierNum;				//	バリアコア数
	public int coreHealNum;					//	回復コア数
	public int coreBarrierPoint;			//	バリアコアのダメージ軽減率
	public int abilityBattleStartDamagePercent;	//	バトル開始時ダメージ(%)
	public int pieceBrainwashingNum;		//	洗脳コマ数

	// AI
	public DungeonFloorMonsterAI aiData;	//	AI設定
	/// <summary>
	/// Rebuilt from empty on each setAiPatternLotList call. getAttackLotRange sums the Rate of its
	/// entries and getAttackLot walks it in order, so the order of entries decides which pattern
	/// each lot value lands on.
	/// </summary>
	public List<DungeonFloorMonsterAIPattern> lotAiDataList = new List<DungeonFloorMonsterAIPattern>();	//	今回の抽選対象
	/// <summary>
	/// Indices into aiData.Patterns of patterns consumed by a FirstFlg match. loadActionUsedData
	/// refills it from saved data and skips an index that is already present.
	/// </summary>
	public List<int> aiActionUsedList = new List<int>();	//	使用済みのAI番号
	/// <summary>
	/// Maps a pattern index to the index that ends its priority run. When a picked pattern's entry
	/// equals its own key, the rotation wraps back to the first priority instead of moving to
	/// Priority + 1.
	/// </summary>
	public Dictionary<int, int> aiPriorityEndIndexDic = new Dictionary<int, int>();	//	優先順位の終了番号
	/// <summary>
	/// Battle counts that the pattern checks read: party and enemy numbers, and per-id counts kept
	/// in dictionaries. setAiPatternLotList reads it but never writes it, so it has to be filled
	/// before that call.
	/// </summary>
	public ENEMY_AI_PATTERN_INFO aiPatternInfo;	//	AI判定情報
	/// <summary>
	/// The priority number the rotation pattern types accept next. Each rotation pattern that fires
	/// sets it to its own Priority + 1, or to aiFirstPriority at a run end. A change in the
	/// pattern's key against the matching old* field first resets it to 1.
	/// </summary>
	public int aiTurnPriority;				//	ターン優先順位
	/// <summary>
	/// Priority read by setPriorityAiPatternLotList. That stage runs only while this is above zero,
	/// and it advances the same way aiTurnPriority does.
	/// </summary>
	public int aiCounterPriority;			//	カウンター優先順位
	/// <summary>
	/// Wrap-around target for aiTurnPriority. It is recorded whenever a rotation pattern with
	/// FirstFlg == 1 is picked.
	/// </summary>
	public int aiFirstPriority;				//	最初の優先順位
	/// <summary>
	/// Wrap-around target for aiCounterPriority when the counter rotation reaches a run end.
	/// </summary>
	public int aiFirstCounterPriority;		//	最初のカウンター優先順位
	public bool aiFirstAttackCheck;			//	先制攻撃判定
	/// <summary>
	/// When true, the next setAiPatternLotList call offers only patterns that carry follow-up
	/// actions. setContinueAiPatternLotList clears it as it reads it, so it affects one call only.
	/// </summary>
	public bool aiContinue;					//	連続行動
	public bool aiFinalAction;				//	最終行動
	/// <summary>
	/// Must be above zero, together with aiCounterPriority, for the counter stage of
	/// setAiPatternLotList to run.
	/// </summary>
	public int aiBeforeTurnDamage;			//	前のターンのダメージ
	/// <summary>
	/// Written by getAttackLot. It stays null when lotAiDataList is empty.
	/// </summary>
	public DungeonFloorMonsterAIPattern attackLotAiData;	//	今回の行動
	/// <summary>
	/// Keys of the last picked rotation pattern. Each rotation type compares its own keys with
	/// these and restarts at priority 1 on any difference. oldMaxRange is both compared with and
	/// stored from MinHpRange, and oldMinRange pairs with MaxHpRange the same way, so each check
	/// matches what was stored.
	/// </summary>
	public int oldMaxRange;					//	前回の判定情報
	public int oldMinRange;
	public int oldOptionType;
	public int oldOptionNum;
	public int oldPartyNum;
	public int oldEnemyNum;
	/// <summary>
	/// These four ids are tracked separately for types 34, 49, 39 and 41. A change in any of them
	/// still resets the shared aiTurnPriority.
	/// </summary>
	public int oldTargetMonsterId;
	public int oldTargetMonsterCategoryId;
	public int oldTargetWorldEnemyId;
	public int oldNotTargetWorldEnemyId;

	// 怒りゲージ
	public bool aiDangerGauge;				//	怒りゲージ有り
	/// <summary>
	/// While true, paramUpIconUpdate shows the anger icon.
	/// </summary>
	public bool aiDangerMode;				//	怒り状態
	public bool aiDangerModeWait;
	public bool aiDangerModeEndWait;
	public int aiDangerModeAnimeStep;
	public int aiDangerModeIndex;
	public int aiDangerGaugeIndex;
	public float aiDangerTime;
	public float aiDangerWaitTime;
	public float aiDangerEndWaitTime;
	public int aiDangerAtkUp;
	public int aiDangerDefUp;
	public int aiDangerDamageCut;
	public int aiDangerGaugeDangerPercent;
	public int aiDangerGaugeSurfacePercent;
	public float aiDangerGaugeDangerAnimePercent;
	public float aiDangerGaugeDangerAnimeTargetPercent;
	public Vector3 aiDangerGaugeDangerBaseVec;
	public Vector3 aiDangerGaugeSurfaceBaseVec;

	// ステータス変化
	public List<ENEMY_PARAMUP> attackUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> defenseUp = new List<ENEMY_PARAMUP>();
	/// <summary>
	/// getTurnDefense sums the point of the active entries in this list.
	/// </summary>
	public List<ENEMY_PARAMUP> defenseFixingUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> damageUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> attackDown = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> defenseDown = new List<ENEMY_PARAMUP>();
	/// <summary>
	/// Count-based defense raises. skillNumSubstraction lowers every entry's turn by one per call
	/// and removes entries that reach zero.
	/// </summary>
	public List<ENEMY_PARAMUP> countDefenseUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> countAttributeDefenseUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> countTribeDefenseUp = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> guardCombo = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> comboBarrier = new List<ENEMY_PARAMUP>();
	public List<ENEMY_PARAMUP> pieceCall = new List<ENEMY_PARAMUP>();
	/// <summary>
	/// Single entries that are checked by turn &gt; 0 when deciding the attack-raise and
	/// attack-down icons.
	/// </summary>
	public ENEMY_PARAMUP attackUpNum;
	public ENEMY_PARAMUP attackDownNum;
	public ENEMY_PARAMUP attackDownTurn;
	public ENEMY_CHANGE_TRIBE changeTribeTurn;
	public List<CONTINUE_DAMAGE> continueDamage = new List<CONTINUE_DAMAGE>();
	/// <summary>
	/// Any entry at all, whatever its values, shows the poison icon. poisonPermanentState above
	/// zero shows it as well.
	/// </summary>
	public List<CONTINUE_DAMAGE> poisonState = new List<CONTINUE_DAMAGE>();
	/// <summary>
	/// A non-empty list shows the trap icon.
	/// </summary>
	public List<CONTINUE_DAMAGE> trapState = new List<CONTINUE_DAMAGE>();
	public int poisonPermanentState;
	/// <summary>
	/// Turn counters. Each one shows its icon while it is above zero.
	/// </summary>
	public int healProtectStateTurn;
	public int burnDamageStateTurn;
	public int turnEndFixationDamage;
	public int attackWeakeningTurn;
	public int counterTurn;
	public int counterNum;
	public int delayGuardTurn;
	public int attackGuardTurn;
	public bool actionSKillSinEngraved;
	public bool actionSKillAndySinEngraved;
	/// <summary>
	/// updateExtraDebuff clears this flag once both down values are zero or below. That method
	/// never sets it back to true.
	/// </summary>
	public bool m_extraDebuffFlag;
	public int m_extraDebuffAtkDownValue;
	public int m_extraDebuffDefDownValue;
	/// <summary>
	/// These three flags are shown directly as icons where a matching icon object exists.
	/// </summary>
	public bool m_resistDeath;
	public bool m_resistRatioDamage;
	public bool m_immortality;
	public int m_counterAttackTurn;
	public List<int> killerAbilityIdList = new List<int>();
	public List<int> guardAbilityIdList = new List<int>();

	// ブレイク
	public BREAK_INFO m_breakInfo;
	public float m_breakGaugePercent;
	public float m_breakGaugeTargetPercent;
	public float m_breakGaugeStartFillAmount;
	public int m_breakGaugeDamage;
	public List<int> m_breakWeakSkillFormPieceIndexList = new List<int>();

	// オブジェクト
	public GameObject enemyPrefab;
	/// <summary>
	/// setEnemyObject assigns the same object to both enemyPrefab and enemyObj.
	/// </summary>
	public GameObject enemyObj;
	/// <summary>
	/// The child named EnemyTexture under the enemy object.
	/// </summary>
	public GameObject enemyThumTex;
	public Material startMaterial;
	public Animation animation;
	public GameObject enemyShadow;
	public GameObject hpGaugeObj;
	public GameObject enemyHpBarObj;
	public UISprite enemyHpBarSprite;
	/// <summary>
	/// Starts unscaled at 1, 1, 1.
	/// </summary>
	public Vector3 enemyHpBarVec = new Vector3(1.0f, 1.0f, 1.0f);
	public GameObject enemyHpFrameObj;
	public GameObject enemyHpFrameFrontObj;
	public GameObject enemyHpFrameBgObj;
	public GameObject enemyAttackTurnLabel;
	public GameObject enemyAttributeIconObj;
	public GameObject enemySubAttributeIconObj;
	public GameObject enemyAttributeIconFrameObj;
	public UISprite enemyAttributeIconSprite;
	public UISprite enemySubAttributeIconSprite;
	public GameObject totalDamageObj;
	public GameObject attackTargetObj;
	public GameObject aiDangerHpBarDangerObject;
	public GameObject aiDangerHpBarSurfaceObject;
	public GameObject aiDangerFrame1Object;
	public GameObject aiDangerFrame2Object;
	public GameObject aiDangerTargetObject;
	public GameObject aiDangerEffect;
	public GameObject aiDangerClearEffect;
	public GameObject enemyAtkUpEffectObject;
	public GameObject enemyCoreAttackEffectObject;
	public GameObject enemyCoreDefenseEffectObject;
	public GameObject enemyCoreHealEffectObject;
	public GameObject poisonStateEffectObj;
	public GameObject unitToastObj;
	public gb2PlayerUnitToast unitToast;
	/// <summary>
	/// Status icon objects toggled by paramUpIconUpdate. A null reference is skipped, so an icon
	/// that does not exist causes no error.
	/// </summary>
	public GameObject atkUpIconObject;
	public GameObject defUpIconObject;
	public GameObject atkDownIconObject;
	public GameObject defDownIconObject;
	public GameObject damageIconObject;
	public GameObject angerIconObject;
	public GameObject countDefUpIconObject;
	public UISprite countDefUpIconSprite;
	public UILabel countDefUpIconLabel;
	public GameObject countAttributeDefUpIconObject;
	public UISprite countAttributeDefUpIconSprite;
	public UILabel countAttributeDefUpIconLabel;
	public GameObject countTribeDefUpIconObject;
	public UISprite countTribeDefUpIconSprite;
	public UILabel countTribeDefUpIconLabel;
	public GameObject comboGuardIconObject;
	public UISprite comboGuardIconSprite;
	public UILabel comboGuardIconLabel;
	public GameObject comboBarrierIconObject;
	public UISprite comboBarrierIconSprite;
	public UILabel comboBarrierIconLabel;
	public GameObject actionSkillSinMarkIconObject;
	public GameObject actionSkillAndyMarkIconObject;
	public GameObject delayGuardIconObject;
	public GameObject attackGuardIconObject;
	public GameObject m_extraDebuffIconObject;
	public GameObject resistDeathIconObject;
	public GameObject resistRatioDamageIconObject;
	public GameObject counterAttackIconObject;
	public GameObject trapDamageIconObject;
	public GameObject healProtectIconObject;
	public GameObject burnDamageIconObject;
	public GameObject poisonDamageIconObject;
	public GameObject m_breakObj;
	public Animation m_breakGaugeAnimation;
	public GameObject m_breakWrapObj;
	public GameObject m_breakGaugeObj;
	public UISprite m_breakGaugeSprite;
	public GameObject m_breakGaugeCoverObj;
	public GameObject m_breakGaugeBgObj;
	public GameObject m_breakGaugeTextObj;
	public GameObject m_breakGaugeTextDefaultObj;
	public GameObject m_breakGaugeTextBreakObj;
	public GameObject m_breakGaugeTextBreakChanceObj;
	public GameObject m_breakSkillIconObj;
	public GameObject m_breakStatusEffectObject;

	// 表示順
	public int depthMonster;
	public int depthShadow;
	public int depthHpBar;
	public int depthHpBarDanger;
	public int depthHpBarSurface;
	public int depthHpFrame;
	public int depthHpFrameFront;
	public int depthHpFrameBg;
	public int depthHpTurnNum;
	public int depthHpAttribute;
	public int depthHpSubAttribute;
	public int depthHpAttributeFrame;
	public int depthDamageLabel;
	public int depthTarget;
	public int depthAngerFrame1;
	public int depthAngerFrame2;
	public int m_breakGaugeDepth;
	public int m_breakGaugeCoverDepth;
	public int m_breakGaugeBgDepth;
	public int m_breakSkillIconDepth;
	public int m_brealGaugeTextDefaultDepth;
	public int m_brealGaugeTextBreakDepth;
	public int m_brealGaugeTextBreakChanceDepth;

	/// <summary>
	/// Fills lotAiDataList with the patterns this enemy may act with now. A FirstFlg match on a
	/// plain condition type becomes the only candidate, is marked used for good, and ends the call.
	/// A rotation type adds at most one pattern per call and stops the scan there. Patterns matched
	/// earlier in the scan stay in the list when the scan stops.
	/// </summary>
	public void setAiPatternLotList()
	{
        // 初期化
        bool priorityAdded = false;
        // Earlier candidates must not carry over. The two helper stages below only add to the
        // list, so it is emptied first.
        this.lotAiDataList.Clear();

        // A pending follow-up action takes precedence over everything else.
        if (this.setContinueAiPatternLotList())
        {
        	return;
        }

        // After taking damage, a counter-priority pattern replaces the normal scan.
        if (this.setPriorityAiPatternLotList() == true)
        {
        	return;
        }

        // AI設定の数だけループ
        for (int index = 0; index < this.aiData.Patterns.Length; index++)
        {
            // ログ出力（判定情報）
            Debug.Log(string.Concat(new object[]
            {
                "setAiPatternLotList[",
                index,
                "] type = ",
                this.aiData.Patterns[index].Type,
                "P",
                this.aiData.Patterns[index].Priority,
                "p",
                this.aiTurnPriority
            }));
            
            // 使用済みは対象外
            if (this.aiData.Patterns[index].ActionUsed == 1)
            {
            	// Consumed one-time patterns never come back, even when their condition holds
            	// again.
            	continue;
            }
            
            // ユニットHP一致条件
            if (this.aiData.Patterns[index].Type == 46)
            {
                // Example: hp 1234, maxHp 5000 gives 24.68, which truncates to 24, so a pattern
                // with MinHpRange 0 and MaxHpRange 25 matches. Both bounds are inclusive.
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                // Both the HP range and a positive event count for TargetMonsterId are required.
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.checkAiPatternUnitMonsterEventArousal(this.aiData.Patterns[index].TargetMonsterId))
                {
                    // FirstFlg on a plain type drops every candidate gathered so far, keeps only
                    // this one, and marks it used so that later calls skip it.
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    // Without FirstFlg the pattern joins the draw, and the scan goes on to collect
                    // more.
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }

            // 現在対象時
            if (this.aiData.Patterns[index].Type == 38 && this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 現在対象時（優先）
            if (this.aiData.Patterns[index].Type == 39 && this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	// A different target from the last pick restarts this rotation at priority 1.
            	if (this.oldTargetWorldEnemyId != this.aiData.Patterns[index].TargetMonsterId)
            	{
            		this.aiTurnPriority = 1;
            	}
            	// Only the pattern whose Priority equals the current turn priority is taken.
            	// Others of the same type wait for their turn.
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			// FirstFlg here does not consume the pattern. It only marks this priority
            			// as the point the rotation wraps back to.
            			this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		// At the end of a run the rotation returns to aiFirstPriority. Otherwise it
            		// moves to the next number. Example: with priorities 1, 2 and 3 and the third
            		// pattern's index mapped to itself, successive calls pick 1, then 2, then 3,
            		// and then aiFirstPriority again.
            		if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            		{
            			this.aiTurnPriority = this.aiFirstPriority;
            		}
            		else
            		{
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            		}
            		// Remembered so the next call can tell whether the target changed.
            		this.oldTargetWorldEnemyId = this.aiData.Patterns[index].TargetMonsterId;
            		// Ends the scan. Only one rotation pattern is picked per call, and patterns
            		// later in the array are not examined at all.
            		break;
            	}
            }

            // 現在対象以外
            if (this.aiData.Patterns[index].Type == 40 && !this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	// This type fires when the target is absent from the world counts, the opposite of
            	// type 38.
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 現在対象以外（優先）
            if (this.aiData.Patterns[index].Type == 41 && !this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	// Tracked with its own old id, separate from type 39, but it resets the same
            	// shared turn priority.
            	if (this.oldNotTargetWorldEnemyId != this.aiData.Patterns[index].TargetMonsterId)
            	{
            		this.aiTurnPriority = 1;
            	}
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            		{
            			this.aiTurnPriority = this.aiFirstPriority;
            		}
            		else
            		{
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            		}
            		this.oldNotTargetWorldEnemyId = this.aiData.Patterns[index].TargetMonsterId;
            		break;
            	}
            }

            // HP一致
            if (this.aiData.Patterns[index].Type == 3)
            {
                // Same truncated percentage as the other HP checks, worked out anew for each
                // pattern of this type.
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }

            // HP一致（優先）
            if (this.aiData.Patterns[index].Type == 6)
            {
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange)
                {
                    // Any change of HP band from the last pick restarts the rotation at priority
                    // 1.
                    if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange)
                    {
                        this.aiTurnPriority = 1;
                    }
                    if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                    {
                        if (this.aiData.Patterns[index].FirstFlg == 1)
                        {
                            this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                        }
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                        {
                            this.aiTurnPriority = this.aiFirstPriority;
                        }
                        else
                        {
                            this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                        }
                        // Stored crosswise (old max from min, old min from max), matching the
                        // crosswise comparison above.
                        this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
                        this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
                        break;
                    }
                }
            }

            // This rotation type has no key check and never resets to 1. It only needs its
            // Priority to equal the current turn priority.
            if (this.aiData.Patterns[index].Type == 1)
            {
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			// A FirstFlg match here both consumes the pattern and advances the turn
            			// priority before returning.
            			priorityAdded = true;
            			return;
            		}
            		// priorityAdded allows one pattern of this type per call. The scan then
            		// continues, and because aiTurnPriority has already moved on, a later rotation
            		// pattern with the next priority can still be picked in the same call.
            		if (!priorityAdded)
            		{
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			priorityAdded = true;
            		}
            	}
            }
            
            // No condition at all: a pattern of this type joins the draw on every call until it is
            // consumed.
            if (this.aiData.Patterns[index].Type == 2)
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }

            // ターン数優先
            if (this.aiData.Patterns[index].Type == 5 && this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            {
                // The turn-priority type has no key, so nothing resets it to 1. It simply cycles
                // through priorities, wrapping at run ends.
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
                if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                {
                    this.aiTurnPriority = this.aiFirstPriority;
                }
                else
                {
                    this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                }
                // Stops the scan just as the other rotation types do.
                break;
            }

            // 敵の数と一致
            if (this.aiData.Patterns[index].Type == 7 && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                // Requires the exact enemy count in aiPatternInfo, not a minimum.
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }

            // 敵の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 8 && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                // A different enemy count from the last pick restarts the rotation.
                if (this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
                    break;
                }
            }
            
            // HP割合一致＋敵リスト一致
            if (this.aiData.Patterns[index].Type == 9)
            {
            	// HP band and exact enemy count must both hold.
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 10)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		// Any of the three keys changing restarts the rotation.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			break;
            		}
            	}
            }

            // 味方の数と一致
            if (this.aiData.Patterns[index].Type == 12 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            {
            	// Requires the exact party count.
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 味方の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 13 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            {
                // A different party count from the last pick restarts the rotation.
                if (this.oldPartyNum != this.aiData.Patterns[index].PartyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
                    break;
                }
            }
            
            // HP割合一致＋味方リスト一致
            if (this.aiData.Patterns[index].Type == 14)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	// HP band and exact party count must both hold.
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋味方リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 15)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            	{
            		// A change in HP band or party count restarts the rotation.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldPartyNum != this.aiData.Patterns[index].PartyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
            			break;
            		}
            	}
            }
            
            // 味方と敵の数と一致
            if (this.aiData.Patterns[index].Type == 16 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
            	// Party and enemy counts must both match exactly.
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 味方と敵の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 17 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                // A change in either count restarts the rotation.
                if (this.oldPartyNum != this.aiData.Patterns[index].PartyNum || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
                    this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
                    break;
                }
            }
            
            // HP割合一致＋味方リスト一致＋敵リスト一致
            if (this.aiData.Patterns[index].Type == 18)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	// HP band, party count and enemy count must all hold.
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋味方リスト一致＋敵リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 19)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		// Any of the four keys changing restarts the rotation.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldPartyNum != this.aiData.Patterns[index].PartyNum || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			break;
            		}
            	}
            }
            
            // 味方が指定リベレーション数以上
            if (this.aiData.Patterns[index].Type == 24)
            {
                // A piece type absent from aiPatternInfo counts as 0. Such a pattern passes this
                // at-least check only when OptionNum is 0 or below.
                int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
                if (pieceNum >= this.aiData.Patterns[index].OptionNum)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }
            
            // 味方が指定リベレーション数以上（優先）
            if (this.aiData.Patterns[index].Type == 25)
            {
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	// Same at-least test as the plain type, with rotation on top.
            	if (pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		// A change of piece type or required count restarts the rotation.
            		if (this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }
            
            // 味方が指定リベレーション数以下
            if (this.aiData.Patterns[index].Type == 26)
            {
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	// At-most check. A piece type that is absent counts as 0, so it passes whenever
            	// OptionNum is 0 or more.
            	if (pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // 味方が指定リベレーション数以下（優先）
            if (this.aiData.Patterns[index].Type == 27)
            {
                int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
                if (pieceNum <= this.aiData.Patterns[index].OptionNum)
                {
                    // A change of piece type or limit restarts the rotation.
                    if (this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
                    {
                        this.aiTurnPriority = 1;
                    }
                    if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                    {
                        if (this.aiData.Patterns[index].FirstFlg == 1)
                        {
                            this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                        }
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                        {
                            this.aiTurnPriority = this.aiFirstPriority;
                        }
                        else
                        {
                            this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                        }
                        this.oldOptionType = this.aiData.Patterns[index].OptionType;
                        this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
                        break;
                    }
                }
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以上
            if (this.aiData.Patterns[index].Type == 28)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	// The piece count is fetched even when the HP check would already fail. The call
            	// only reads a dictionary and has no side effects.
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	// HP band, exact enemy count and a minimum piece count must all hold.
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以上（優先）
            if (this.aiData.Patterns[index].Type == 29)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		// Any of the five keys changing restarts the rotation.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum || this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以下
            if (this.aiData.Patterns[index].Type == 30)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	// Same as type 28, but the piece count is an upper limit.
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以下（優先）
            if (this.aiData.Patterns[index].Type == 31)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		// Any of the five keys changing restarts the rotation.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum || this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }

            // 対象の固有モンスター一致
            if (this.aiData.Patterns[index].Type == 33 && this.checkAiPatternUnitMonsterId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // Fires when the opposing party holds at least one monster with TargetMonsterId.
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 対象の固有モンスター一致（優先）
            if (this.aiData.Patterns[index].Type == 34 && this.checkAiPatternUnitMonsterId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // A different target id from the last pick restarts the rotation.
                if (this.oldTargetMonsterId != this.aiData.Patterns[index].TargetMonsterId)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldTargetMonsterId = this.aiData.Patterns[index].TargetMonsterId;
                    break;
                }
            }

            // 対象のモンスター種族一致
            if (this.aiData.Patterns[index].Type == 48 && this.checkAiPatternUnitMonsterCategoryId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // TargetMonsterId is looked up in the category counts here, not in the monster id
                // counts.
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 対象のモンスター種族一致（優先）
            if (this.aiData.Patterns[index].Type == 49 && this.checkAiPatternUnitMonsterCategoryId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // Tracked apart from type 34 through oldTargetMonsterCategoryId.
                if (this.oldTargetMonsterCategoryId != this.aiData.Patterns[index].TargetMonsterId)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldTargetMonsterCategoryId = this.aiData.Patterns[index].TargetMonsterId;
                    break;
                }
            }
        }
    }

	/// <summary>
	/// True only when the party holds exactly _num members of the attribute. A null dictionary or a
	/// missing key gives false.
	/// </summary>
	private bool checkAiPatternUnitAttributeNum(int _attribute, int _num)
	{
        if (this.aiPatternInfo.partyAttributeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyAttributeNum.ContainsKey(_attribute) && this.aiPatternInfo.partyAttributeNum[_attribute] == _num)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// True when at least one party member has the attribute.
	/// </summary>
	private bool checkAiPatternUnitAttribute(int _attribute)
	{
        if (this.aiPatternInfo.partyAttributeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyAttributeNum.ContainsKey(_attribute) && this.aiPatternInfo.partyAttributeNum[_attribute] > 0)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// Exact-count test for a tribe, following the same rules as the attribute version.
	/// </summary>
	private bool checkAiPatternUnitTribeNum(int _tribe, int _num)
	{
        if (this.aiPatternInfo.partyTribeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyTribeNum.ContainsKey(_tribe) && this.aiPatternInfo.partyTribeNum[_tribe] == _num)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// True when at least one party member has the tribe.
	/// </summary>
	private bool checkAiPatternUnitTribe(int _tribe)
	{
        if (this.aiPatternInfo.partyTribeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyTribeNum.ContainsKey(_tribe) && this.aiPatternInfo.partyTribeNum[_tribe] > 0)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// A gender of 0 never matches. Otherwise a positive count under the requested key, or under
	/// key 3, gives true.
	/// </summary>
	private bool checkAiPatternUnitGender(int _gender)
	{
        if (_gender == 0)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyGenderNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyGenderNum.ContainsKey(_gender) && this.aiPatternInfo.partyGenderNum[_gender] > 0)
        {
        	return true;
        }
        // Checked only after the requested gender has no members.
        int genderKey = 3;
        if (this.aiPatternInfo.partyGenderNum.ContainsKey(genderKey) && this.aiPatternInfo.partyGenderNum[genderKey] > 0)
        {
        	return true;
        }
        return false;
	}
	/// <summary>
	/// 状態アイコンを今の状態に合わせる
	/// </summary>
	public void paramUpIconUpdate()
	{
		// Attack-raise shows for an active list entry or an active single attackUpNum.
		setIconActive(atkUpIconObject, checkParamTurn(attackUp) || attackUpNum.turn > 0);
		setIconActive(defUpIconObject, checkParamTurn(defenseUp) || checkParamTurn(defenseFixingUp));
		// Any of four sources keeps the attack-down icon on: the list, two single entries, or the
		// weakening turn counter.
		setIconActive(atkDownIconObject, checkParamTurn(attackDown) || attackDownNum.turn > 0 || attackDownTurn.turn > 0 || attackWeakeningTurn > 0);
		setIconActive(defDownIconObject, checkParamTurn(defenseDown));
		setIconActive(damageIconObject, checkParamTurn(damageUp));
		setIconActive(countDefUpIconObject, checkParamTurn(countDefenseUp));
		setIconActive(countAttributeDefUpIconObject, checkParamTurn(countAttributeDefenseUp));
		setIconActive(countTribeDefUpIconObject, checkParamTurn(countTribeDefenseUp));
		setIconActive(comboGuardIconObject, checkParamTurn(guardCombo));
		setIconActive(comboBarrierIconObject, checkParamTurn(comboBarrier));
		// Poison shows when the list has any entry or the permanent poison counter is above zero.
		setIconActive(poisonDamageIconObject, poisonState.Count > 0 || poisonPermanentState > 0);
		setIconActive(trapDamageIconObject, trapState.Count > 0);
		setIconActive(healProtectIconObject, healProtectStateTurn > 0);
		setIconActive(burnDamageIconObject, burnDamageStateTurn > 0);
		setIconActive(delayGuardIconObject, delayGuardTurn > 0);
		setIconActive(attackGuardIconObject, attackGuardTurn > 0);
		setIconActive(counterAttackIconObject, m_counterAttackTurn > 0);
		setIconActive(resistDeathIconObject, m_resistDeath);
		setIconActive(resistRatioDamageIconObject, m_resistRatioDamage);
		setIconActive(actionSkillSinMarkIconObject, actionSKillSinEngraved);
		setIconActive(actionSkillAndyMarkIconObject, actionSKillAndySinEngraved);
		setIconActive(m_extraDebuffIconObject, m_extraDebuffFlag);
		// Anger uses the danger-mode flag, not a turn count.
		setIconActive(angerIconObject, aiDangerMode);
	}

	/// <summary>
	/// An empty list gives false. One active entry is enough for true.
	/// </summary>
	private static bool checkParamTurn(List<ENEMY_PARAMUP> _list)
	{
		for (int i = 0; i < _list.Count; i++)
		{
			if (_list[i].turn > 0)
			{
				return true;
			}
		}
		return false;
	}

	private static void setIconActive(GameObject _obj, bool _active)
	{
		// Skips null objects, and calls SetActive only when the state actually changes.
		if (_obj != null && _obj.activeSelf != _active)
		{
			_obj.SetActive(_active);
		}
	}

	/// <summary>
	/// 盤面にある指定種類のコマの数(AI判定用)
	/// </summary>
	public int getAiPatternPieceTypeNum(int _type)
	{
		// Returns 0 when the piece dictionary is null or the type is missing.
		return getAiPatternNum(aiPatternInfo.pieceTypeNum, _type);
	}

	/// <summary>
	/// 対象のワールド内モンスターが出ているか
	/// </summary>
	public bool checkAiPatternWorldEnemyId(int _id)
	{
		// True only for a positive count. A missing id or a null dictionary counts as absent.
		return getAiPatternNum(aiPatternInfo.worldEnemyIdNum, _id) > 0;
	}

	/// <summary>
	/// 相手パーティに指定のモンスターがいるか
	/// </summary>
	public bool checkAiPatternUnitMonsterId(int _id)
	{
		// Same lookup applied to the opposing party's monster ids.
		return getAiPatternNum(aiPatternInfo.enemyMonsterIdNum, _id) > 0;
	}

	/// <summary>
	/// 相手パーティに指定のカテゴリのモンスターがいるか
	/// </summary>
	public bool checkAiPatternUnitMonsterCategoryId(int _id)
	{
		// Same lookup applied to monster categories.
		return getAiPatternNum(aiPatternInfo.enemyMonsterCategoryIdNum, _id) > 0;
	}

	/// <summary>
	/// 指定モンスターのワールドイベントが起きているか
	/// </summary>
	public bool checkAiPatternUnitMonsterEventArousal(int _id)
	{
		// Same lookup applied to event counts, which type 46 requires alongside its HP band.
		return getAiPatternNum(aiPatternInfo.enemyMonsterEventArousalNum, _id) > 0;
	}

	/// <summary>
	/// Shared lookup behind the count checks. A null dictionary or a missing key returns 0 rather
	/// than throwing.
	/// </summary>
	private static int getAiPatternNum(Dictionary<int, int> _dic, int _key)
	{
		if (_dic == null || !_dic.ContainsKey(_key))
		{
			return 0;
		}
		return _dic[_key];
	}

	/// <summary>
	/// 連続行動中なら、続きの行動を持つパターンだけを候補にする
	/// </summary>
	private bool setContinueAiPatternLotList()
	{
		// This stage is skipped unless a follow-up action was flagged.
		if (!this.aiContinue)
		{
			return false;
		}
		// Cleared before the scan, so the flag lasts one call even when no pattern qualifies.
		this.aiContinue = false;
		for (int index = 0; index < this.aiData.Patterns.Length; index++)
		{
			DungeonFloorMonsterAIPattern pattern = this.aiData.Patterns[index];
			if (pattern.ActionUsed == 1)
			{
				continue;
			}
			// Only patterns that name at least one follow-up skill id qualify.
			if (pattern.ContinueActAiSkillId1 != 0 || pattern.ContinueActAiSkillId2 != 0)
			{
				this.lotAiDataList.Add(pattern);
			}
		}
		// With no qualifying patterns the list is still empty, and the normal stages run next.
		return this.lotAiDataList.Count > 0;
	}

	/// <summary>
	/// 被ダメージへの反撃(カウンター優先順位)のパターンがあればそれだけを候補にする
	/// </summary>
	private bool setPriorityAiPatternLotList()
	{
		// Needs both damage taken last turn and an active counter priority.
		if (this.aiBeforeTurnDamage <= 0 || this.aiCounterPriority <= 0)
		{
			return false;
		}
		for (int index = 0; index < this.aiData.Patterns.Length; index++)
		{
			DungeonFloorMonsterAIPattern pattern = this.aiData.Patterns[index];
			// Type is not checked here. Any unused pattern whose Priority equals the counter
			// priority is accepted.
			if (pattern.ActionUsed == 1 || pattern.Priority != this.aiCounterPriority)
			{
				continue;
			}
			this.lotAiDataList.Add(pattern);
			// 次のカウンターは次の順位から、最後まで行けば最初の順位に戻る
			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
			{
				// Same run-end rule as aiTurnPriority, but wrapping to aiFirstCounterPriority.
				this.aiCounterPriority = this.aiFirstCounterPriority;
			}
			else
			{
				this.aiCounterPriority = pattern.Priority + 1;
			}
			// The first matching pattern is the sole candidate.
			return true;
		}
		return false;
	}
	/// <summary>
	/// 部族(ターン中の部族変化を含む)
	/// </summary>
	public monsterMasterData.MONSTER_TRIBE getMonsterTribe()
	{
		// A tribe change active this turn overrides the base tribe. TRIBE_NONE means no change is
		// in effect.
		monsterMasterData.MONSTER_TRIBE change = getChangeTribeTurn();
		if (change != monsterMasterData.MONSTER_TRIBE.TRIBE_NONE)
		{
			return change;
		}
		return tribe;
	}

	/// <summary>
	/// 行動の抽選範囲(候補の確率の合計)
	/// </summary>
	public int getAttackLotRange()
	{
		// Example: rates 30, 50 and 20 give 100, so a valid lot lies from 0 to 99. An empty list
		// gives 0.
		int range = 0;
		for (int i = 0; i < lotAiDataList.Count; i++)
		{
			range += lotAiDataList[i].Rate;
		}
		return range;
	}

	/// <summary>
	/// 抽選値から今回の行動を決める
	/// </summary>
	public void getAttackLot(int _lot)
	{
		// Cleared first, so an empty list leaves no pick.
		attackLotAiData = null;
		int total = 0;
		for (int i = 0; i < lotAiDataList.Count; i++)
		{
			total += lotAiDataList[i].Rate;
			// Each pattern owns the range from the previous total up to its own total. With rates
			// 30, 50 and 20, a lot of 45 fails against 30 and succeeds against 80, so the second
			// pattern is chosen.
			if (_lot < total)
			{
				attackLotAiData = lotAiDataList[i];
				return;
			}
		}
		// A lot at or above the total falls back to the last candidate.
		if (lotAiDataList.Count > 0)
		{
			attackLotAiData = lotAiDataList[lotAiDataList.Count - 1];
		}
	}

	/// <summary>
	/// 中断データから使用済みのAIを戻す
	/// </summary>
	public void loadActionUsedData(int _index)
	{
		// Ignored when no AI is set or the index is out of range.
		if (aiData == null || _index < 0 || _index >= aiData.Patterns.Length)
		{
			return;
		}
		aiData.Patterns[_index].ActionUsed = 1;
		// Skips an index already listed, so loading twice adds no duplicate.
		if (!aiActionUsedList.Contains(_index))
		{
			aiActionUsedList.Add(_index);
		}
	}

	/// <summary>
	/// ターン中の固定防御(ダメージから引く値)
	/// </summary>
	public int getTurnDefense()
	{
		// Only entries whose turn is still above zero add their point. Example: points 10 and 5,
		// with the second at turn 0, give 10.
		int point = 0;
		for (int i = 0; i < defenseFixingUp.Count; i++)
		{
			if (defenseFixingUp[i].turn > 0)
			{
				point += defenseFixingUp[i].point;
			}
		}
		return point;
	}

	/// <summary>
	/// スキルを受けた回数で減る防御アップを1回分減らす
	/// </summary>
	public void skillNumSubstraction()
	{
		// Each count-based list loses one turn, and each list's label shows the remaining count.
		subtractionCount(countDefenseUp, countDefUpIconLabel);
		subtractionCount(countAttributeDefenseUp, countAttributeDefUpIconLabel);
		subtractionCount(countTribeDefenseUp, countTribeDefUpIconLabel);
		// Refreshes the icons so that lists emptied above switch their icons off.
		paramUpIconUpdate();
	}

	private static void subtractionCount(List<ENEMY_PARAMUP> _list, UILabel _label)
	{
		// Walks backward so RemoveAt does not shift entries that have not been visited yet.
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			ENEMY_PARAMUP item = _list[i];
			item.turn--;
			// The decremented item is written back so the list keeps the lower count.
			_list[i] = item;
			if (_label != null)
			{
				// The label ends with the count of index 0, the last entry processed, even when
				// that entry has just reached zero and been removed.
				_label.text = item.turn.ToString();
			}
			if (item.turn <= 0)
			{
				_list.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// エクストラデバフ(攻撃・防御ダウン)の表示を状態に合わせる
	/// </summary>
	public void updateExtraDebuff()
	{
		// The flag is cleared only when both values are zero or below.
		if (m_extraDebuffAtkDownValue <= 0 && m_extraDebuffDefDownValue <= 0)
		{
			m_extraDebuffFlag = false;
		}
		paramUpIconUpdate();
	}
	/// <summary>
	/// 敵の情報を設定する(マスターデータから)
	/// </summary>
	public void setEnemyData(BattleEnemyList _info, int _id, int _positionId)
	{
		// Copies one enemy's master data into battle state. HP, max HP, boss start HP and gauge HP
		// all start at the master Hp.
		battleEnemyList = _info;
		id = _id;
		positionId = _positionId;
		aiData = _info.AiData;
		hp = _info.Hp;
		maxHp = _info.Hp;
		bossStartHp = _info.Hp;
		hpGauge = _info.Hp;
		hpPresentValue = 1.0f;
		// A positive first-attack turn count is used for the opening countdown. Otherwise the
		// regular attack interval is used.
		attackTurn = _info.FirstAttackTern > 0 ? _info.FirstAttackTern : _info.AttackTern;
		escapeTurn = _info.Escape_trun;
		escapeFlag = _info.Escape > 0;
		attribute = (monsterMasterData.MONSTER_ATTRIBUTE)_info.Attribute;
		subAttribute = (monsterMasterData.MONSTER_ATTRIBUTE)_info.SubAttribute;
		tribe = (monsterMasterData.MONSTER_TRIBE)_info.Tribe;
		bossFlag = _info.Boss;
		viewBossFlag = _info.Boss;
		dropMonster = _info.DropMonsterId;
		dropMana = _info.DropMana;
		dropExp = _info.DropExp;
		// Resets the break info index to -1.
		m_breakInfo.index = -1;
		// State is set to normal last, after all the data fields are filled.
		state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
	}

	/// <summary>
	/// 敵の表示オブジェクトを設定する(HPゲージ・影・攻撃対象マーク・トースト・ダメージ表示)
	/// </summary>
	public void setEnemyObject(GameObject _obj)
	{
		// Stores the object in both fields.
		enemyPrefab = _obj;
		enemyObj = _obj;
		// The object must have a child named EnemyTexture. Otherwise the gameObject access throws.
		enemyThumTex = _obj.transform.FindChild("EnemyTexture").gameObject;
		animation = _obj.GetComponent<Animation>();
		// Builds the HP gauge, shadow, target mark, toast and damage display in that order, after
		// the object references above are stored.
		setHpGauge();
		setEnemyShadow();
		setEnemyTarget();
		setEnemyUnitToast();
		setTotalDamage();
	}
}
