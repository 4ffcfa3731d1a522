/*
 * Holds one player's battle state: profile, deck, board counts, ability and weapon effects,
 * artifacts and NPC settings. Four five-slot tables (abilityCallLot, m_weaponCallLot,
 * m_pieceSealedLot, m_abilityPartyTribeCallLot) share a colour index of 0-4, and getCallLot
 * combines them into a net call count per colour. Weapon calls keep the highest value per colour,
 * while tribe calls and sealed counts accumulate until their own clear methods run. The weapon
 * board refresh counts down through subtractionWeaponBoardRefresh, and skill ids used in a turn
 * collect until turnEnd. The constructor allocates every array, and the index-based methods rely
 * on the sizes it chooses.
 */
using UnityEngine;
using System.Collections.Generic;

//============================================================================================================================================================//
public class battlePlayerData {

	public enum npcAiType {
		skillNone = 0,
		skillLevel1,
		skillLevel2,
		skillLevel3,
	};

	/// <summary>
	/// getAttackCalcComboNum caps pzlMatch at this value, so a combo of 42 is treated as 30 in
	/// attack calculation.
	/// </summary>
	public	const	int COMBO_COUNT_UPPER_LIMIT = 30;

	public enum npcAiLevel{
		none = 0,
		level1,
		level2,
	};

	//-----------------------------------------------
	// 武器呼び情報.
	//-----------------------------------------------
	// 武器コア 盤面リフレッシュ情報.
	public struct WEAPON_BOARD_REFRESH{
		public int		attribute;
		public int		borderNum;
		public int		reserveNum;
		public int		turn;
	};

	/// <summary>
	/// This is a struct held by value, so the property returns a copy and edits to that copy change
	/// nothing here. Changes go through setWeaponBoardRefresh and subtractionWeaponBoardRefresh.
	/// </summary>
	private WEAPON_BOARD_REFRESH		m_weaponBoardRefreshInfo = new WEAPON_BOARD_REFRESH();
	// 武器コア 盤面リフレッシュ情報.
	public WEAPON_BOARD_REFRESH WeaponBoardRefreshInfo{
		get{ return this.m_weaponBoardRefreshInfo; }
	}
	//--------------------------------------
	// 派生スキル用ユニットモンスター種別ID保管用リスト.
	private List<int>	m_unitMonsterCategoryIdList = new List<int>();

	// ユニットモンスター種別ID 登録.
	public void setUnitMonsterCategoryIdList(int _id) {
		// Ids of zero or less are rejected and duplicates are skipped, so the list holds distinct
		// positive ids. No method here removes entries.
		if (_id <= 0) {
			return;
		}
		if (this.m_unitMonsterCategoryIdList.Contains (_id) == false) {
			this.m_unitMonsterCategoryIdList.Add (_id);
		}
	}
	// ユニットモンスター種別ID 登録済みかチェック.
	public bool checkUnitMonsterCategoryIdList(int _id) {
		if (this.m_unitMonsterCategoryIdList == null) {
			return false;
		}
		// An empty list returns false without searching, the same result Contains would give.
		if (this.m_unitMonsterCategoryIdList.Count <= 0) {
			return false;
		}
		return this.m_unitMonsterCategoryIdList.Contains (_id);
	}

	//-----------------------------------------------
	// 部族呼び情報.
	//-----------------------------------------------
	// アビリティ効果 部族呼び情報.
	public	int[]	m_abilityPartyTribeCallLot;
	// アビリティ効果 部族呼びと属性呼びを加えたコマ呼び数.
	public int getCallLot(int _color) {
		// Net calls for colour index 0-4 are ability calls plus weapon calls plus tribe calls
		// minus sealed pieces. For example, 1 + 2 - 1 + 3 gives 5. The result can be negative when
		// sealing outweighs the calls, and an index outside 0-4 throws.
		int _callCount = this.abilityCallLot[ _color ] + this.m_weaponCallLot[ _color ] - this.m_pieceSealedLot[ _color ] + this.m_abilityPartyTribeCallLot[ _color ];
		return _callCount;
	}
	//--------------------------------------
	// アビリティ効果 部族呼び情報 クリア.
	public void clearAbilityPartyTribeCallLot() {
		// Zeros the counts in place and keeps the five-slot array.
		for (int i = 0; i < this.m_abilityPartyTribeCallLot.Length; i++) {
			this.m_abilityPartyTribeCallLot [i] = 0;
		}
	}
	// アビリティ効果 部族呼び情報 設定.
	public void setAbilityPartyTribeCallLot(int _callAttribute, int _callValue) {
		// Attributes that do not map to a colour (-1) are dropped. Valid calls add to the slot and
		// build up until clearAbilityPartyTribeCallLot.
		int _colorId = this.getPieceColorForTargetAttribute (_callAttribute);
		if (_colorId != -1) {
			this.m_abilityPartyTribeCallLot [_colorId] += _callValue;
		}
	}
	// 対象属性からコマの配色を取得.
	public int getPieceColorForTargetAttribute(int _targetAttribute) {
		// Attributes 1 to 5 map to colours 0 to 4, which is the attribute minus one. Anything else
		// gives -1, which the callers here check before indexing.
		int _color = -1;
		if (_targetAttribute == 1) {
			_color = 0;
		} else if (_targetAttribute == 2) {
			_color = 1;
		} else if (_targetAttribute == 3) {
			_color = 2;
		} else if (_targetAttribute == 4) {
			_color = 3;
		} else if (_targetAttribute == 5) {
			_color = 4;
		}
		return _color;
	}

	//--------------------------------------
	// 武器側のコマ呼び テーブル(配列).
	public int[] m_weaponCallLot;
	// 武器呼び情報 設定.
	public void setWeaponCall(int _callAttribute, int _callValue) {
		int _color = this.getPieceColorForTargetAttribute(_callAttribute);
		// Each colour keeps the highest value seen rather than a sum, so calls of 3 and then 2
		// leave 3. Nothing here resets this table after the constructor.
		if (_color != -1 && this.m_weaponCallLot[_color] < _callValue) {
			// 保存されている値が小さい場合だけ置き換える.
			this.m_weaponCallLot[_color] = _callValue;
		}
	}

	//-----------------------------------------------
	// ダークネスコマ.
	//-----------------------------------------------
	// ダークネスコマ数.
	public	int		m_weaponStockPieceDarkness;
	// ダークネスコマ数を取得.
	public int getStockPieceDarkness() {
		int _num = this.m_weaponStockPieceDarkness;
		return _num;
	}
	// ダークネスコマ数をクリア.
	public void clearStockPieceDarkness() {
		this.m_weaponStockPieceDarkness = 0;
	}
	// ダークネスコマ数を加算.
	public void addPieceDarkness(int _num) {
		// No clamping is applied, so a negative _num lowers the stock and can take it below zero.
		this.m_weaponStockPieceDarkness += _num;
	}


	//-----------------------------------------------
	// 回復ボードP.
	//-----------------------------------------------
	public	int		m_weaponHealBoardPoint;
	public	bool	m_weaponHealEffectFlag;

	//--------------------------------------
	// 武器コア 回復ボードの割合増加 情報 設定.
	public void addHealBoardPoint(int _point) {
		// Every call sets the flag, even with a point of 0. clearHealBoardPoint resets the points
		// and the flag together.
		this.m_weaponHealBoardPoint += _point;
		this.m_weaponHealEffectFlag = true;
	}
	// 現在の回復ボードポイント取得.
	public int getHealBoardPoint() {
		return this.m_weaponHealBoardPoint;
	}

	// 現在の回復ボードポイントクリア.
	public void clearHealBoardPoint() {
		this.m_weaponHealBoardPoint = 0;
		this.m_weaponHealEffectFlag = false;
	}


	//-----------------------------------------------
	// 封印したコマ配色.
	//-----------------------------------------------
	// 封印コマ数.
	public	int[]		m_pieceSealedLot;

	//--------------------------------------
	// 封印したコマ配色.
	public void setPieceSealedLot(gb2Puzzle._PZL_TYPE _sealedPieceType, int _sealedValue) {
		// Maps puzzle types to colour indices 0-4, with _PZL_TYPE_RED taking index 0. Other types
		// are ignored, and sealed counts accumulate until clearPieceSealedLot.
		int _color = -1;
		if( _sealedPieceType == gb2Puzzle._PZL_TYPE._PZL_TYPE_RED ){
			_color = 0;
		}else if( _sealedPieceType == gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE ){
			_color = 1;
		}else if( _sealedPieceType == gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN ){
			_color = 2;
		}else if( _sealedPieceType == gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW ){
			_color = 3;
		}else if( _sealedPieceType == gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE ){
			_color = 4;
		}
		if( _color != -1 ){
			this.m_pieceSealedLot[_color] += _sealedValue;
		}
	}
	// 封印したコマ配色 クリア.
	public void clearPieceSealedLot() {
		for (int i = 0; i < this.m_pieceSealedLot.Length; i++) {
			this.m_pieceSealedLot [i] = 0;
		}
	}


	/// <summary>
	/// The array sizes set here fix the valid index ranges: 5 for colour tables, 7 for core counts
	/// and core breaker points, and 3 for piece status and guard arrays. The loops write zeros into
	/// arrays that new int[] has already zeroed.
	/// </summary>
	public battlePlayerData() {
		this.pvpReversal = false;
		this.pvpInvocationReversal = false;
		this.abilityParalysPieceMove = false;
		this.playerNoSelectCount = 0;
		this.abilityAllAttackDefense = 0;
		this.pieceDeleteNum = new int[ 5 ];
		this.boardPieceNum = new int[ 5 ];
		this.boardCoreNum = new int[ 7 ];
		this.boardPieceStatusNum = new int[ 3 ];
		this.abilityCallLot = new int[ 5 ];
		for (int i = 0; i < this.abilityCallLot.Length; i++) {
			this.abilityCallLot [i] = 0;
		}
		this.m_abilityPartyTribeCallLot = new int[ 5 ];
		for (int i = 0; i < this.m_abilityPartyTribeCallLot.Length; i++) {
			this.m_abilityPartyTribeCallLot [i] = 0;
		}
		this.magicHandDataList = new List<battleMain.MAGIC_HAND_DATA>();
		this.abilityCoreBreakerPoint = new int[ 7 ];
		this.abilityPieceGuardLot = new int[ 3 ];
		this.abilityPieceGuardEnhance = new int[ 3 ];
		this.abilityPieceGuardJudge = new bool[ 3 ];
		this.turnUseSkillIdList = new List<int>();
		this.turnUseSkillIdList.Clear ();
		this.artifactData = new battlePlayerArtifactData();
		this.m_isNpc = false;
		this.m_npcAiType = 0;
		this.m_npcAiLevel = 0;
		this.m_npcAiSkillPriorityIndex = 0;
		this.abilityNormalAttackGuard = 0;
		this.abilityTimeReductionValue = 0f;
		this.abilityHardModeAttackUp = 0;
		this.abilityRockReduceNum = 0;
		this.abilityRockCoreDelete = false;
		this.abilityWorldOfProtectList = new List<battleMain.WORLD_OF_PROTECT>();
		this.abilityEnemyBreakGaugeAtkUp = 0;
		this.m_weaponCallLot = new int[ 5 ];
		for (int i = 0; i < this.m_weaponCallLot.Length; i++) {
			this.m_weaponCallLot [i] = 0;
		}
		this.m_weaponStockPieceDarkness = 0;
		this.m_weaponHealBoardPoint = 0;
		this.m_weaponHealEffectFlag = false;

		this.m_pieceSealedLot = new int[5];
		for (int i = 0; i < this.m_pieceSealedLot.Length; i++) {
			this.m_pieceSealedLot [i] = 0;
		}

		// 武器コア 盤面リフレッシュ情報.
		this.m_weaponBoardRefreshInfo.attribute	= 0;
		this.m_weaponBoardRefreshInfo.borderNum	= 0;
		this.m_weaponBoardRefreshInfo.reserveNum	= 0;
		this.m_weaponBoardRefreshInfo.turn	= 0;

		m_unitMonsterCategoryIdList.Clear ();
	}

	// 武器コア 盤面リフレッシュ情報 設定.
	public void setWeaponBoardRefresh(int _attribute, int _borderNum, int _reserveNum, int _turn) {
		// Overwrites all four fields, replacing any countdown already running.
		this.m_weaponBoardRefreshInfo.attribute = _attribute;
		this.m_weaponBoardRefreshInfo.borderNum = _borderNum;
		this.m_weaponBoardRefreshInfo.reserveNum = _reserveNum;
		this.m_weaponBoardRefreshInfo.turn = _turn;
	}
	// 武器コア 盤面リフレッシュ情報 減算.
	public void subtractionWeaponBoardRefresh() {
		// Does nothing at turn 0. Otherwise it decrements the turn, and on reaching zero it clears
		// the other fields. For example, a refresh set with turn 2 drops to 1 after one call and
		// is fully zeroed after the second.
		if (this.m_weaponBoardRefreshInfo.turn <= 0) {
			return;
		}
		this.m_weaponBoardRefreshInfo.turn--;
		if (this.m_weaponBoardRefreshInfo.turn <= 0) {
			this.m_weaponBoardRefreshInfo.turn = 0;
			this.m_weaponBoardRefreshInfo.attribute = 0;
			this.m_weaponBoardRefreshInfo.borderNum = 0;
			this.m_weaponBoardRefreshInfo.reserveNum = 0;
		}
	}

	//--------------------------------------
	public void turnEnd() {
		// Only the used-skill list is reset here. Board counts, call tables and ability values
		// keep their contents.
		this.turnUseSkillIdList.Clear ();
	}

	//--------------------------------------
	public void setTurnUseSkillId(int _skillId) {
		// Each skill id is stored once, however often it is used in the turn.
		if (this.turnUseSkillIdList.Contains (_skillId) == false) {
			this.turnUseSkillIdList.Add (_skillId);
		}
	}
	public bool checkTurnUseSkillId(int _skillId) {
		if (this.turnUseSkillIdList.Contains (_skillId) == true) {
			return true;
		}
		return false;
	}

	//-----------------------------------------------
	// 攻撃計算の際の最大コンボ数を取得.
	//-----------------------------------------------
	public int getAttackCalcComboNum() {
		// Reads the raw pzlMatch and returns at most COMBO_COUNT_UPPER_LIMIT. pzlMatch itself is
		// left unchanged.
		int comboNum = pzlMatch;
		if (comboNum > COMBO_COUNT_UPPER_LIMIT) {
			comboNum = COMBO_COUNT_UPPER_LIMIT;
		}
		return comboNum;
	}

	//-----------------------------------------------
	// プレイヤー情報.
	//-----------------------------------------------
	public int playerUserId;
	//
	public string playerName;
	public string playerGuildName;
	public int 	playerTitleId;
	public int 	playerFrameId;
	public int 	playerRanking;
	public int 	playerWinNum;
	public int playerWeaklyPoint;
	public	int playerRoomId;
	//
	public int		playerArenaClassId;
	//
	public	int		playerNoSelectCount;
	//--------------------------------------
	public	int		playerGuildFlagId;
	//
	public	int	rumbleTargetUserId;
	public	int	rumbleTargetUnitIndex;
	public	int rumbleSeed;
	public	int rumbleHpPercent;
	//
	public gb2PlayerUnit[] unitData;	//Deck data of player.
	//--------------------------------------
	public bool playerFlag;

	//-----------------------------------------------
	// 獲得したコマの数.
	//-----------------------------------------------
	public int[] pieceDeleteNum;
	// ボードに出現したコマ数.
	public int[] boardPieceNum;
	// ボードに出現したコア数.
	public int[] boardCoreNum;
	// ボードに出現した状態異常コマ数.
	public int[] boardPieceStatusNum;
	// コンボ継続を考慮しないコンボ数（最大値）.
	public int pzlMatch;
	// 直前のターン数でのコンボ数.
	public int beforeTurnComboNum;

	//-----------------------------------------------
	// アビリティ効果情報.
	//-----------------------------------------------
	// アビリティ効果 コマ呼び情報.
	public int[] abilityCallLot;
	// アビリティ効果 コア呼び情報.
	public	int[]				abilityCoreBreakerPoint;
	// アビリティ効果 コマガード情報 有効量.
	public	int[]				abilityPieceGuardLot;
	// アビリティ効果 コマガード情報 有効量 補正倍率.
	public	int[]				abilityPieceGuardEnhance;
	// アビリティ効果 コマガード情報 有効になるかどうか 判定.
	public	bool[]				abilityPieceGuardJudge;
	// アビリティ効果 効果時間延長量累積.
	public	float			abilityTimeExtensionValue;
	// アビリティ効果 効果時間短縮量累積.
	public	float			abilityTimeReductionValue;
	// アビリティ効果 魔法の手情報.
	public	List<battleMain.MAGIC_HAND_DATA> magicHandDataList;
	/// <summary>
	/// Not reset anywhere but the constructor, which sets it to 0.
	/// </summary>
	public	int		abilityAllAttackDefense;
	public	bool	abilityBadConditionBrainWashingAttack;
	public	bool	abilityParalysPieceMove;
	// ダメージ軽減アビリティ.
	public	int		abilityNormalAttackGuard;
	// ハードモードアビリティ 攻撃力アップ.
	public	int		abilityHardModeAttackUp;
	// ロックコマ ダメージ軽減アビリティ.
	public	int		abilityRockReduceNum;
	// ロックコマ 直消しアビリティ.
	public	bool	abilityRockCoreDelete;
	// アビリティ ワールドオブプロテクト.
	public	List<battleMain.WORLD_OF_PROTECT> abilityWorldOfProtectList;
	/// <summary>
	/// Left at 0 by the constructor and not changed by any method here.
	/// </summary>
	public	int		abilityEnemyBreakGaugeAtkUp;

	//-----------------------------------------------
	// UNiTE効果情報.
	//-----------------------------------------------
	public int pvpActionUnitNum;
	/// <summary>
	/// Both flags start false in the constructor. No method here changes them.
	/// </summary>
	public	bool	pvpReversal;
	public	bool	pvpInvocationReversal;
	//-----------------------------------------------
	// ターンに使用したスキルID.
	//-----------------------------------------------
	public List<int> turnUseSkillIdList;
	//-----------------------------------------------
	// 配布アビリティデータ.
	//-----------------------------------------------
	public	battlePlayerArtifactData		artifactData;

	//-----------------------------------------------
	// npcフラグ.
	//-----------------------------------------------
	public	bool		m_isNpc;
	/// <summary>
	/// Not set in the constructor, so it keeps the bool default of false.
	/// </summary>
	public	bool		m_isDummyUser;
	//-----------------------------------------------
	// npcのレベル.
	//-----------------------------------------------
	public	int			m_npcAiType;
	public	int			m_npcAiLevel;
	//-----------------------------------------------
	// exAIの重み付け.
	//-----------------------------------------------
	public	int			m_npcAiSkillPriorityIndex;

}
