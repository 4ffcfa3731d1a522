/*
 * Holds one battle unit's state and its UI objects, for either side. The fields playerFlag and
 * touchId separate the player's units from the opponent's. HP, death, bind and invincibility are
 * changed through methods that keep state, unitHp and the HP gauge consistent: hpDamage, revive,
 * saveDead and setLoadState. battleMain drives the per-turn parts by incrementing deadTurnCount,
 * ticking checkInvincibleExpire and calling equipWeaponData.turnEnd. manager runs every frame and
 * re-syncs the gauge and the dead marker, so direct field writes still show up on screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトル中のプレイヤーユニット(敵のgb2Enemyに当たる)
/// 対人戦では相手のユニットもこのクラスで持つ(playerFlag = false)
/// </summary>
public class gb2PlayerUnit
{
	/// <summary>
	/// ユニットの状態
	/// </summary>
	public enum _UNIT_STATE
	{
		_UNIT_STATE_LIVE,		//	生存
		_UNIT_STATE_DEAD,		//	死亡
	}

	/// <summary>
	/// ダメージを受けた結果
	/// </summary>
	public enum _UNIT_DAMAGE_STATE
	{
		_UNIT_DAMAGE_STATE_DEAD,		//	死亡した
		_UNIT_DAMAGE_STATE_ENDURE,		//	がんばりで耐えた
		_UNIT_DAMAGE_STATE_INVINCIBLE,	//	無敵で受けなかった
		_UNIT_DAMAGE_STATE_NORMAL,		//	ダメージを受けて生存
	}

	/// <summary>
	/// 攻撃力表示
	/// </summary>
	public class UNIT_ATTACK_LABEL
	{
		public GameObject UnitAttackLabel;

		/// <summary>
		/// ダメージ量を表示する
		/// </summary>
		public void setDamageLabel(int _damage, float _x, float _y)
		{
			// Does nothing when no label object is assigned.
			if (UnitAttackLabel == null) {
				return;
			}
			UILabel label = UnitAttackLabel.GetComponent<UILabel>();
			if (label != null) {
				// Formats with digit grouping and no decimals, e.g. 12345 becomes "12,345" under
				// the current culture.
				label.text = string.Format("{0:n0}", _damage);
			}
			Vector3 pos = UnitAttackLabel.transform.position;
			// Only x and y are replaced, so the label keeps its z.
			pos.x = _x;
			pos.y = _y;
			UnitAttackLabel.transform.position = pos;
			UnitAttackLabel.SetActive(true);
		}
	}

	// モンスター情報
	public long userMonsterID;				//	ユーザーモンスターID
	public int monsterID;					//	モンスターID
	public int monsterCategoryID;			//	モンスターカテゴリID
	public int monsterSkinID;				//	スキンID
	public int textureMonsterId;			//	表示テクスチャのモンスターID
	public int textureSkinId;				//	表示テクスチャのスキンID
	public int monsterLv;					//	レベル
	public int monsterMaxLv;				//	最大レベル
	public int soul;						//	ソウル
	public bool arousal;					//	覚醒済み
	public bool learnExAbility;				//	EXアビリティ習得済み
	public monsterMasterData.MONSTER_ATTRIBUTE attribute;	//	属性
	public monsterMasterData.MONSTER_TRIBE tribe;			//	部族
	public monsterMasterData.MONSTER_TRIBE changeTribe;		//	アビリティで変わった部族(TRIBE_NONEは変化無し)
	public monsterMasterData.MONSTER_GENDER gender;			//	性別
	public List<int> unitAbilitys = new List<int>();		//	アビリティID
	public bool playerFlag;					//	操作側のユニット
	public int touchId;						//	タッチ判定ID

	// スキル・装備
	public gb2PlayerUnitSkillData skillData = new gb2PlayerUnitSkillData();
	public battlePlayerUnitWeaponData equipWeaponData = new battlePlayerUnitWeaponData();
	public int changeMonsterId;				//	変身先モンスターID
	public bool changeMonsterSimple;		//	変身演出を省略
	public int metamorphoseMonsterId;		//	形態変化先モンスターID
	public List<int> metamorphoseSkillIdList = new List<int>();	//	形態変化後のスキルID

	// HP
	public int unitBaseHp;					//	基本HP
	public int unitHp;						//	HP
	public int unitMaxHp;					//	最大HP
	public int unitHpPercent;				//	HP割合
	/// <summary>
	/// Subtracted from getHp() in refreshHpLimitLower to give unitMaxHp.
	/// </summary>
	public int limitLowerHp;				//	最大HPの減少量
	public int unitTurnRecover;				//	ターン回復量
	public int unitTotalDamage;				//	受けたダメージ合計
	/// <summary>
	/// Zeroed on death and on revive, and counted up by battleMain's countDeadTurn while dead.
	/// </summary>
	public int deadTurnCount;				//	死亡してからのターン数
	public bool justDead;					//	このターンに死亡した
	/// <summary>
	/// Any value above 0 makes checkActionImpossible true.
	/// </summary>
	public int bindTurn;					//	拘束ターン数
	public _UNIT_STATE state;				//	状態

	// 攻撃
	public int unitAttack;					//	基本攻撃力
	public int attackNum;					//	攻撃回数
	public bool attackReady;				//	攻撃準備完了
	public bool attackTarget;				//	攻撃対象に選ばれている
	public bool turnDamageHit;				//	このターンにダメージを受けた
	public int attackPzl;					//	消したメイン属性のコマ数
	public int subAttackPzl;				//	消したサブ属性のコマ数
	public int anotherAttackPzl;			//	その他の攻撃コマ数
	public int totalAttackPiece;			//	ターン中のメイン属性のコマ数
	public int totalSubAttackPiece;			//	ターン中のサブ属性のコマ数
	public int attackUpPercent;				//	攻撃力上昇率
	public int comboAttackUpPercent;		//	コンボによる攻撃力上昇率
	public bool actionEnd;					//	行動済み
	public bool actionSkillTriggeringPossible;	//	アクションスキル発動可能
	public int actionSkillUseNum;			//	アクションスキル使用回数
	public int actionSkillEventNum;			//	イベントスキル使用回数
	public int chargeSkillCount;			//	チャージスキルの残りターン
	public List<int> actionSkillPieceIndexList = new List<int>();	//	アクションスキルの対象コマ
	public bool actionSkillAllAttack;		//	全体攻撃
	public List<int> actionSkillAllAttackTargetList = new List<int>();	//	全体攻撃の対象

	// スコア
	public int scoreMaxDamageValue;			//	最大ダメージ
	public int scoreMaxDamageSkillId;		//	最大ダメージを出したスキル

	// チュートリアル
	public bool tutorialSkillEffectFlag;

	// オブジェクト
	public GameObject unitObj;				//	ユニットのルート
	public GameObject thumTex;				//	サムネイル
	public Texture thumUnitFrameTexture;	//	サムネイルの枠
	public GameObject thumUnitFrameObj;		//	サムネイルの枠
	public GameObject hpGaugeObj;			//	HPゲージ
	public GameObject unitSkillEffect;		//	スキル発動エフェクト
	public UNIT_ATTACK_LABEL attackLabel = new UNIT_ATTACK_LABEL();
	public GameObject attackTargetObj;		//	攻撃対象表示
	public GameObject skillIconBgObj;		//	スキルアイコン背景
	public GameObject unitTouchObject;		//	タッチ判定
	public GameObject deadObj;				//	死亡表示
	public int baseDepth;					//	表示順の基準
	public bool weaponStartAnimation;		//	開始時の武器演出中

	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	public void manager()
	{
		// HPゲージを現在のHPに合わせる
		updateHpGaugeScale();
		// Re-applied every frame, so the dead marker follows state even when state is set
		// directly.
		if (deadObj != null) {
			deadObj.SetActive(checkDead());
		}
	}

	/// <summary>
	/// 死亡しているか
	/// </summary>
	public bool checkDead()
	{
		return state == _UNIT_STATE._UNIT_STATE_DEAD;
	}

	/// <summary>
	/// 行動できないか(死亡・拘束)
	/// </summary>
	public bool checkActionImpossible()
	{
		return checkDead() || bindTurn > 0;
	}

	/// <summary>
	/// 拘束する
	/// </summary>
	public void setBind(int _turn)
	{
		if (checkDead()) {
			return;
		}
		// 長いほうを残す
		if (bindTurn < _turn) {
			bindTurn = _turn;
		}
	}

	/// <summary>
	/// 基本HP
	/// </summary>
	public int getHp()
	{
		return unitBaseHp;
	}

	/// <summary>
	/// HPが最大か
	/// </summary>
	public bool checkHpMax()
	{
		return unitHp >= unitMaxHp;
	}

	/// <summary>
	/// 最大HPの減少を反映する
	/// </summary>
	public void refreshHpLimitLower()
	{
		// For example, base 1000 with limitLowerHp 300 gives max 700, and an HP of 850 is cut to
		// 700. The max never drops below 1.
		unitMaxHp = getHp() - limitLowerHp;
		if (unitMaxHp < 1) {
			unitMaxHp = 1;
		}
		if (unitHp > unitMaxHp) {
			unitHp = unitMaxHp;
		}
		updateHpGaugeScale();
	}

	/// <summary>
	/// HPゲージの長さを更新する
	/// </summary>
	public void updateHpGaugeScale()
	{
		if (hpGaugeObj == null) {
			return;
		}
		// Stays 0 when the max HP is 0 or less, so there is no division by zero. The ratio is
		// clamped to 0..1 for the gauge's x scale.
		float scale = 0.0f;
		if (unitMaxHp > 0) {
			scale = (float)unitHp / (float)unitMaxHp;
			if (scale < 0.0f) {
				scale = 0.0f;
			}
			if (scale > 1.0f) {
				scale = 1.0f;
			}
		}
		Vector3 vec = hpGaugeObj.transform.localScale;
		vec.x = scale;
		hpGaugeObj.transform.localScale = vec;
	}

	/// <summary>
	/// ダメージを受ける
	/// </summary>
	/// <param name="_damage">ダメージ量</param>
	/// <param name="_endure">致死ダメージをHP1で耐える</param>
	public _UNIT_DAMAGE_STATE hpDamage(int _damage, bool _endure)
	{
		if (checkDead()) {
			return _UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD;
		}
		// 無敵中はダメージを受けない
		if (skillData.abilityInvincibleTurn > 0) {
			return _UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE;
		}
		turnDamageHit = true;
		// Negative damage is treated as 0, so this method never heals.
		if (_damage < 0) {
			_damage = 0;
		}
		unitTotalDamage += _damage;
		unitHp -= _damage;
		// For example, with HP 100 and 150 damage, endure leaves HP 1; without endure the unit
		// dies. Exactly 0 HP is also lethal.
		if (unitHp > 0) {
			updateHpGaugeScale();
			return _UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_NORMAL;
		}
		if (_endure) {
			unitHp = 1;
			updateHpGaugeScale();
			return _UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_ENDURE;
		}
		unitHp = 0;
		state = _UNIT_STATE._UNIT_STATE_DEAD;
		justDead = true;
		// Starts the death counter at 0 and flags the death as this turn's.
		deadTurnCount = 0;
		updateHpGaugeScale();
		return _UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD;
	}

	/// <summary>
	/// 無敵が切れたか(ターン経過)
	/// </summary>
	public bool checkInvincibleExpire()
	{
		// Decrements once per call and returns true only on the call that reaches 0. Starting at
		// 2, the first call gives 1 and false, the second gives 0 and true.
		if (skillData.abilityInvincibleTurn <= 0) {
			return false;
		}
		skillData.abilityInvincibleTurn--;
		if (skillData.abilityInvincibleTurn > 0) {
			return false;
		}
		// 無敵中に変身していたなら元に戻す
		if (skillData.abilityInvincibleChangeMonsterId > 0) {
			skillData.abilityInvincibleChangeMonsterId = 0;
		}
		return true;
	}

	/// <summary>
	/// 復活する
	/// </summary>
	/// <param name="_hp">復活後のHP</param>
	/// <param name="_ability">アビリティによる復活</param>
	public void revive(int _hp, bool _ability = false)
	{
		// Living units are left untouched. The new HP is clamped to 1..unitMaxHp, so revive(0)
		// gives 1 HP.
		if (!checkDead()) {
			return;
		}
		state = _UNIT_STATE._UNIT_STATE_LIVE;
		justDead = false;
		deadTurnCount = 0;
		unitHp = _hp;
		if (unitHp > unitMaxHp) {
			unitHp = unitMaxHp;
		}
		if (unitHp < 1) {
			unitHp = 1;
		}
		if (_ability) {
			skillData.abilityUseRevive = true;
		}
		updateHpGaugeScale();
		if (deadObj != null) {
			deadObj.SetActive(false);
		}
	}

	/// <summary>
	/// 中断データから死亡状態にする
	/// </summary>
	public void saveDead()
	{
		// Unlike hpDamage, this leaves justDead false and does not touch deadTurnCount, so a
		// restored death is not treated as new this turn.
		state = _UNIT_STATE._UNIT_STATE_DEAD;
		unitHp = 0;
		justDead = false;
		updateHpGaugeScale();
		if (deadObj != null) {
			deadObj.SetActive(true);
		}
	}

	/// <summary>
	/// 中断データの読み込み後に状態を整える
	/// </summary>
	public void setLoadState()
	{
		if (unitHp > unitMaxHp) {
			unitHp = unitMaxHp;
		}
		// A saved unit with no HP but still marked alive is turned into a dead unit.
		if (!checkDead() && unitHp <= 0) {
			saveDead();
		}
		updateHpGaugeScale();
	}

	/// <summary>
	/// 攻撃力
	/// </summary>
	public int getAttackPower()
	{
		// For example, attack 1000 with +20, combo +30 and +10 skill up gives 160%, so 1600. The
		// long multiply keeps unitAttack * percent from overflowing int.
		int percent = 100 + attackUpPercent + comboAttackUpPercent + skillData.actionParamUpAtk - skillData.actionParamDownAtk;
		if (percent < 0) {
			percent = 0;
		}
		return (int)((long)unitAttack * percent / 100);
	}

	/// <summary>
	/// コンボによる攻撃力上昇を準備する(消したコマ数から)
	/// </summary>
	public void comboAttackUpPercentPreparation()
	{
		// 10% per main or sub piece this turn: 3 main and 2 sub give 50.
		comboAttackUpPercent = (totalAttackPiece + totalSubAttackPiece) * 10;
	}

	/// <summary>
	/// 攻撃力上昇をクリアする
	/// </summary>
	public void clearAttackUpPercent()
	{
		attackUpPercent = 0;
		comboAttackUpPercent = 0;
	}

	/// <summary>
	/// コマ選択開始(ターン開始)
	/// </summary>
	public void pieceSelectStart()
	{
		// Clears the per-turn piece counts and hit flag at the start of each turn's selection.
		attackPzl = 0;
		subAttackPzl = 0;
		anotherAttackPzl = 0;
		totalAttackPiece = 0;
		totalSubAttackPiece = 0;
		turnDamageHit = false;
		actionEnd = false;
		actionSkillPieceIndexList.Clear();
		// カウンターは1ターンに1回
		skillData.abilityUsePartyCounter = false;
		skillData.abilityUseAttackCounter = false;
		skillData.abilityUseSkillCounter = false;
		skillData.abilityUseSkillSealedCounter = false;
		skillData.abilityUseDamageUpCounter = false;
	}

	/// <summary>
	/// 攻撃のチャージ開始
	/// </summary>
	public void attackChargeStart(bool _skill)
	{
		// The skill effect is shown or hidden depending on whether this attack is a skill.
		attackReady = true;
		if (unitSkillEffect != null) {
			unitSkillEffect.SetActive(_skill);
		}
	}

	/// <summary>
	/// 行動終了
	/// </summary>
	public void setActionEnd()
	{
		actionEnd = true;
		// Ends the action and clears only the per-action piece counts. The turn totals stay for
		// the combo bonus.
		attackReady = false;
		attackPzl = 0;
		subAttackPzl = 0;
		anotherAttackPzl = 0;
	}

	/// <summary>
	/// アクションスキルの全体攻撃対象を設定する
	/// </summary>
	public void setActionSkillAllAttackInfo()
	{
		actionSkillAllAttack = true;
		actionSkillAllAttackTargetList.Clear();
		// Copies the elements, so later changes to skillData's target list do not change this one.
		actionSkillAllAttackTargetList.AddRange(skillData.attackTargetEnemyList);
	}

	/// <summary>
	/// チャージスキルの残りターンを設定する
	/// </summary>
	public void setChargeSkillCount()
	{
		chargeSkillCount = skillData.actionSkillChargeData.chargeTurn;
	}

	/// <summary>
	/// 部族
	/// </summary>
	public monsterMasterData.MONSTER_TRIBE getMonsterTribe()
	{
		// TRIBE_NONE means unchanged, and the unit's own tribe is returned.
		if (changeTribe != monsterMasterData.MONSTER_TRIBE.TRIBE_NONE) {
			return changeTribe;
		}
		return tribe;
	}

	/// <summary>
	/// アビリティ判定用の部族(スキルによる部族変化を含む)
	/// </summary>
	public monsterMasterData.MONSTER_TRIBE getAbilityMonsterTribe()
	{
		// A turn-limited skill tribe change wins over the ability change while its count is above
		// 0.
		if (skillData.actionSKillChangeTribeTurn.num > 0) {
			return (monsterMasterData.MONSTER_TRIBE)skillData.actionSKillChangeTribeTurn.tribe;
		}
		return getMonsterTribe();
	}

	/// <summary>
	/// アビリティで部族を変える
	/// </summary>
	public void setAbilityChangeTribe(int _tribe)
	{
		changeTribe = (monsterMasterData.MONSTER_TRIBE)_tribe;
	}

	/// <summary>
	/// 覚醒しているか
	/// </summary>
	public bool checkArousal()
	{
		return arousal;
	}

	/// <summary>
	/// EXアビリティを習得しているか
	/// </summary>
	public bool checkLearnExAbility()
	{
		return learnExAbility;
	}

	/// <summary>
	/// 変身する
	/// </summary>
	/// <param name="_monsterId">変身先(0以下は変身しない)</param>
	/// <param name="_simple">演出を省略</param>
	public void changeMonster(int _monsterId, bool _simple = false)
	{
		// Ids of 0 or below are ignored. The texture is switched to the new monster.
		if (_monsterId <= 0) {
			return;
		}
		changeMonsterId = _monsterId;
		changeMonsterSimple = _simple;
		textureMonsterId = _monsterId;
	}

	/// <summary>
	/// 形態変化する
	/// </summary>
	public void setActionSkillMetamorphose(int _monsterId, List<int> _skillIdList, bool _load)
	{
		metamorphoseMonsterId = _monsterId;
		metamorphoseSkillIdList.Clear();
		metamorphoseSkillIdList.AddRange(_skillIdList);
		textureMonsterId = _monsterId;
		// Restoring from save keeps the skill use count; a live change resets it to 0.
		if (!_load) {
			actionSkillUseNum = 0;
		}
	}

	/// <summary>
	/// 開始時の武器を装備する
	/// </summary>
	public void setStartWeapon()
	{
		// Recreated when null so checkEquip can always be called. The start animation flag is set
		// only when a weapon is equipped.
		if (equipWeaponData == null) {
			equipWeaponData = new battlePlayerUnitWeaponData();
		}
		weaponStartAnimation = equipWeaponData.checkEquip();
	}

	/// <summary>
	/// サムネイルの枠を更新する
	/// </summary>
	public void setThumFrame()
	{
		if (thumUnitFrameObj == null) {
			return;
		}
		UITexture frame = thumUnitFrameObj.GetComponent<UITexture>();
		if (frame != null) {
			frame.mainTexture = thumUnitFrameTexture;
		}
	}

	/// <summary>
	/// ワールド座標
	/// </summary>
	public Vector3 getWorldPos()
	{
		if (unitObj == null) {
			// Falls back to the origin when the unit has no object.
			return Vector3.zero;
		}
		return unitObj.transform.position;
	}

	/// <summary>
	/// ローカル座標
	/// </summary>
	public Vector3 getLocalPos()
	{
		if (unitObj == null) {
			return Vector3.zero;
		}
		return unitObj.transform.localPosition;
	}

	/// <summary>
	/// サムネイルのワールド座標
	/// </summary>
	public Vector3 getWorldPosThumTex()
	{
		if (thumTex == null) {
			// Falls back to the unit's own position when there is no thumbnail.
			return getWorldPos();
		}
		return thumTex.transform.position;
	}
	/// <summary>
	/// 表示順をずらす(スキル演出中に後ろに下げる)
	/// </summary>
	public void addDepth(int _depth)
	{
		if (thumTex == null) {
			return;
		}
		UITexture tex = thumTex.GetComponent<UITexture>();
		if (tex != null) {
			// The depth is set relative to baseDepth rather than added up, so addDepth(0) restores
			// the original order.
			tex.depth = baseDepth + _depth;
		}
	}

	/// <summary>
	/// 開始時の武器演出が終わったか
	/// </summary>
	public bool checkWeaponStartAnimationEnd()
	{
		return !weaponStartAnimation;
	}

	/// <summary>
	/// 開始時の武器演出を終える
	/// </summary>
	public void setStartWeaponEnd()
	{
		// Clearing this flag makes checkWeaponStartAnimationEnd report true.
		weaponStartAnimation = false;
	}
}
