/*
 * Keeps one player unit's equipped weapon and its skill state during battle, along with the UI
 * objects that show that state. setEquip stores the weapon and setEquipActionSkill arms its skill
 * with a use count and a charge count. Each turn, turnEnd allows one charge decrement and
 * pieceSelectStart performs it through chargeTurn. setSkillReady and the combo check make the
 * skill activatable, and endSkill consumes a use and restarts the charge. Most queries first pass
 * checkEquip and fall back to 0, empty or false, except checkEquipSkillLimit, which falls back to
 * true. Every state change ends in updateChargeTurnObject or updateActivatedSkillEffect to resync
 * the widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class battlePlayerUnitWeaponData
{
	/// <summary>
	/// Only changeArenaData sets this to true. getEquipSkillValue, getEquipSkillOptionValue and
	/// getEquipSkillAddPoint read it to return the Arena* master values instead of the normal ones.
	/// </summary>
	public bool	m_arenaFlag;				// 武器・スキルの種類・効果は変わらないが、効果値だけバトル用に変更するフラグ

	/// <summary>
	/// WeaponData is a struct, so every change here goes through this field directly. Copying it
	/// into a local and editing the copy would leave the stored state unchanged.
	/// </summary>
	public WeaponData		m_weaponData = new WeaponData();

	public GameObject		m_weaponWidgetObj;	// 武器の表示用ウィジェットオブジェクト
	public GameObject		m_weaponIconObj;	// 武器のアイコンオブジェクト
	public UITexture		m_weaponIconTexture;
	public GameObject		m_weaponIconFrameObj;	// 武器のアイコンフレームオブジェクト
	public UISprite			m_weaponIconFrameSprite;
	public GameObject		m_weaponChargeObj;	// 武器のチャージオブジェクト
	public GameObject		m_weaponChargeEffectObj;	// 武器のチャージエフェクトオブジェクト
	public GameObject		m_weaponActivatedEffectObj;	// 武器のスキルチャージ完了後エフェクトオブジェクト
	public GameObject		m_weaponLimitIconObj;	// 武器の使用制限オブジェクト

	public GameObject		m_weaponSkillQuickEffectObj;	// スキルクリック時エフェクトオブジェクト

	/// <summary>
	/// setWeaponStartAnimeDepth saves the depth here and setWeaponStartAnimeEndDepth restores it,
	/// so calls must come in start/end pairs. Two starts in a row would save the already raised
	/// depth.
	/// </summary>
	private int				m_weaponIconBaseDepth;	// 武器アイコンの本来のDepth保存用変数
	private int				m_weaponIconFrameBaseDepth;	// 武器アイコンフレームの本来のDepth保存用変数

	public GameObject		m_weaponAttackWidgetObj;	// 武器攻撃時の表示用ウィジェットオブジェクト
	public GameObject		m_weaponMainTexObj;
	public UITexture		m_weaponMainTexture;

	/// <summary>
	/// pieceSelectStart and turnEnd reset this field and the two below, so slash state never
	/// carries across turns.
	/// </summary>
	private bool			m_weaponSlashTrigger;	// 特殊スキルの発動が済んだかどうか
	private bool			m_weaponSlashWaitFlag;	// 特殊スキルスラッシュ中フラグ
	private int				m_weaponSlashPieceNum;	// 特殊スキルで消去したパネル数

	// マルチアタック用データ
	public List<WeaponSkillTargetBoardPosition>		m_weaponSkillTargetBoardPositionList = new List<WeaponSkillTargetBoardPosition>();


	// コンストラクタ
	public battlePlayerUnitWeaponData()
	{
		// battleWeaponData stays null from the struct default, so checkEquip reports false until
		// setEquip. An equipSkillIndex of -1 marks that no skill is armed.
		m_weaponData.equip				= false;
		m_weaponData.skillReady			= false;
		m_weaponData.equipSkillIndex	= -1;
		m_weaponData.limitless			= false;
		m_weaponData.limit				= false;
		m_weaponData.skillRestNum		= 0;
		m_weaponData.skillChargeTurn	= 0;
		m_weaponData.skillChargeTurnReduceFlg	= false;
		m_weaponData.skillUseTurn		= false;
		m_weaponData.skillUseNum		= 0;

		m_weaponWidgetObj				= null;
		m_weaponIconObj					= null;
		m_weaponIconTexture				= null;
		m_weaponChargeObj				= null;
		m_arenaFlag						= false;

		m_weaponIconBaseDepth			= 0;
		m_weaponIconFrameBaseDepth		= 0;

		m_weaponSkillTargetBoardPositionList.Clear();

		m_weaponSlashTrigger			= false;
		m_weaponSlashPieceNum			= 0;

		m_weaponAttackWidgetObj			= null;
		m_weaponMainTexObj				= null;
		m_weaponMainTexture				= null;
	}

	// 武器チャージエフェクトのデータセット
	public void	setWeaponChargeEffect( GameObject _effect )
	{
		// The effect is parented to the weapon widget, so that widget must be assigned first.
		// Otherwise the call is ignored and the field keeps its old value.
		if( _effect == null || m_weaponWidgetObj == null ){
			return;
		}

		m_weaponChargeEffectObj = _effect;
		m_weaponChargeEffectObj.transform.parent        = m_weaponWidgetObj.transform;
		m_weaponChargeEffectObj.transform.localPosition = new Vector3( 0.0f,  0.0f, 0.0f );
		m_weaponChargeEffectObj.transform.localScale    = new Vector3( 1.0f,  1.0f, 1.0f );
		// The effect starts hidden. setSkillChargeEffect shows it when the charge reaches zero,
		// and turnEnd hides it again.
		m_weaponChargeEffectObj.SetActive( false );

		// An attribute of 0 means either no weapon or a weapon without an attribute. Only a
		// positive value recolours the particles.
		int attribute = getEquipWeaponAttribute();
		if( attribute > 0 ){
			m_weaponChargeEffectObj.GetComponent<ParticleColorChange>().changeColor(
				(monsterMasterData.MONSTER_ATTRIBUTE)attribute,
				monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE );
		}
	}

	// 武器スキルチャージ完了後エフェクトのデータセット
	public void	setWeaponActivatedEffect( GameObject _effect )
	{
		// Works the same way as setWeaponChargeEffect. This effect is later shown or hidden by
		// updateActivatedSkillEffect.
		if( _effect == null || m_weaponWidgetObj == null ){
			return;
		}

		m_weaponActivatedEffectObj = _effect;
		m_weaponActivatedEffectObj.transform.parent        = m_weaponWidgetObj.transform;
		m_weaponActivatedEffectObj.transform.localPosition = new Vector3( 0.0f,  0.0f, 0.0f );
		m_weaponActivatedEffectObj.transform.localScale    = new Vector3( 1.0f,  1.0f, 1.0f );
		m_weaponActivatedEffectObj.SetActive( false );

		int attribute = getEquipWeaponAttribute();
		if( attribute > 0 ){
			m_weaponActivatedEffectObj.GetComponent<ParticleColorChange>().changeColor(
				(monsterMasterData.MONSTER_ATTRIBUTE)attribute,
				monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE );
		}
	}

	// バトル用ステータスに状態変更
	public void	changeArenaData()
	{
		// One-way switch: nothing in this class sets the flag back to false.
		m_arenaFlag = true;
	}

	// 武器を装備しているかチェック
	public bool	checkEquip()
	{
		// Both battleWeaponData and its SkillMaster must exist. A weapon without a SkillMaster
		// counts as unequipped even when equip is true. After destroyData this returns false.
		if( m_weaponData.battleWeaponData == null ){
			return false;
		}
		if( m_weaponData.battleWeaponData.SkillMaster == null ){
			return false;
		}

		return m_weaponData.equip;
	}

	// 武器の装備をセット
	public void	setEquip( BattleWeaponData _weaponData )
	{
		if( _weaponData == null ){
			return;
		}

		// Resets the counters but arms no skill; setEquipActionSkill does that. skillReady,
		// skillUseTurn and skillUseNum keep their previous values.
		m_weaponData.equip					= true;
		m_weaponData.battleWeaponData		= _weaponData;
		m_weaponData.equipSkillIndex		= -1;
		m_weaponData.skillRestNum			= 0;
		m_weaponData.limitless				= false;
		m_weaponData.limit					= false;
		m_weaponData.skillChargeTurn		= 0;
		m_weaponData.skillChargeTurnReduceFlg =	false;
	}

	// 武器の装備を解除
	public void	removeEquip()
	{
		if( checkEquip() == false ){
			return;
		}

		// equip and battleWeaponData are left as they are, so checkEquip stays true. Only the
		// skill is disarmed and its flags cleared.
		m_weaponData.equipSkillIndex	= -1;
		m_weaponData.skillReady			= false;
		m_weaponData.skillConditionFulfill	= false;

		updateChargeTurnObject();
		updateActivatedSkillEffect();
	}

	// 装備しているスキルが自身の組み込みスキルかどうか
	public bool	checkEquipActionSkillForm( actionSkillMasterData _skillData ){
		if( m_weaponData.battleWeaponData == null ){
			return false;
		}
		if( m_weaponData.battleWeaponData.SkillMaster == null ){
			return false;
		}

		// Two skills count as the same form when width, height, puzzle parameter and attribute all
		// match. _skillData is dereferenced, so it must be non-null.
		if( m_weaponData.battleWeaponData.SkillMaster.Width == _skillData.Puzzle_width
		&&	m_weaponData.battleWeaponData.SkillMaster.Height == _skillData.Puzzle_height
		&&	m_weaponData.battleWeaponData.SkillMaster.PuzzleParam == _skillData.PuzzleParam
		&&	m_weaponData.battleWeaponData.SkillMaster.SkillAttribute == _skillData.SkillAttribute ){
			return true;
		}

		return false;
	}

	// スキルを装備しているかチェック（条件付きで発動しない可能性もある）
	public bool	checkEquipActionSkill()
	{
		if( checkEquip() == false ){
			return false;
		}

		// -1 is the "no skill armed" sentinel that setEquip and removeEquip write.
		if( m_weaponData.equipSkillIndex == -1 ){
			return false;
		}

		return true;
	}

	// 装備スキルがセットスキルとして表示されるかチェック
	public bool checkSettingSkill()
	{
		int skillType = getEquipSkillType();
		// getEquipSkillType also returns 0 when nothing is equipped, so an unequipped unit is
		// never treated as having a set skill.
		if( skillType == 0 || skillType == 18 || skillType == 36 ){
			// スキルを所持していない
			// 装備スキルがリンクスキル
			// 装備スキルが装飾品スキル
			return false;
		}

		return true;
	}

	// スキルを装備
	public void	setEquipActionSkill( int _skillIndex )
	{
		// When the guard fails, equipSkillIndex stays -1, so every later skill check reports "no
		// skill".
		if( checkSettingSkill() == false ){
			return;
		}

		m_weaponData.equipSkillIndex = _skillIndex;
		// The remaining uses come from the master LimitNum, and a value of 0 or less means
		// unlimited. Example: LimitNum 3 gives rest 3 and limitless false; after three endSkill
		// calls rest is 0 and limit becomes true.
		m_weaponData.skillRestNum = getEquipSkillLimitNum();
		m_weaponData.limitless = true;
		if( m_weaponData.skillRestNum > 0 ){
			m_weaponData.limitless = false;
		}
		m_weaponData.limit = false;

		// A first-attack skill starts fully charged at 0. Any other skill must wait the master
		// ChargeTurn turns before its first use.
		if( checkEquipSkillFirstAttack() == true ){
			m_weaponData.skillChargeTurn = 0;
		}
		else{
			m_weaponData.skillChargeTurn = getEquipSkillChargeTurn();
		}
	}

	// 武器情報を再ロード
	public void	loadEquipWeaponInfo( int _restNum, int _chargeTurn, bool _chargeTurnReduceFlg, bool _limit, int _useNum )
	{
		// Restores saved counters. equipSkillIndex and limitless are not touched, so they keep
		// whatever setEquipActionSkill set earlier.
		m_weaponData.skillRestNum = _restNum;
		m_weaponData.skillChargeTurn = _chargeTurn;
		m_weaponData.skillChargeTurnReduceFlg = _chargeTurnReduceFlg;
		m_weaponData.limit = _limit;
		m_weaponData.skillUseNum = _useNum;
		// This only refreshes the charge display when the widget is currently hidden. If the
		// widget is already active, the restored values are not redrawn here.
		setStartChargeTurnObject( false );
	}

	// ========== ↓武器・スキルのデータ参照用↓ ==========
	// 武器IDを取得
	public int	getEquipWeaponId()
	{
		// This getter and the ones after it return 0, an empty string or false when no weapon is
		// equipped, so callers can query them without checking first.
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.WeaponId;
	}

	// 武器成長IDを取得
	public int	getEquipWeaponGrowthId()
	{
		if( checkEquip() == false ){
			return 0;
		}

		// checkEquip guarantees only battleWeaponData and SkillMaster; GrowthMaster is read as is.
		return m_weaponData.battleWeaponData.GrowthMaster.WpnGrowthId;
	}

	// 武器のソウルラインを取得
	public int	getEquipWeaponSoul()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.Soul;
	}

	// スキルタイプを取得
	public int	getEquipSkillType()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.ProcType;
	}

	// スキルターンを取得
	public int	getEquipSkillTurn()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.Turn;
	}

	// スキル発動率を取得
	public int	getEquipSkillRate()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.Rate;
	}

	// スキルターゲットタイプを取得
	public int	getEquipSkillTargetType()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.TargetType;
	}

	// スキルターゲット属性を取得
	public int	getEquipSkillTargetAttribute()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.TargetAttribute;
	}

	// スキルターゲット種族を取得
	public int	getEquipSkillTargetTribe()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.TargetTribe;
	}

	// スキル効果値を取得
	public int	getEquipSkillValue()
	{
		if( checkEquip() == false ){
			return 0;
		}

		// Same master skill, different number. For example, if Value is 100 and ArenaValue is 80,
		// this returns 80 after changeArenaData.
		if( m_arenaFlag == true ){
			return m_weaponData.battleWeaponData.SkillMaster.ArenaValue;
		}

		return m_weaponData.battleWeaponData.SkillMaster.Value;
	}

	// スキルオプションターゲットタイプを取得
	public int	getEquipSkillOptionTargetType()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.OptionTargetType;
	}

	// スキルオプションターゲット属性を取得
	public int	getEquipSkillOptionTargetAttribute()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.OptionTargetAttribute;
	}

	// スキルオプションターゲット種族を取得
	public int	getEquipSkillOptionTargetTribe()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.OptionTargetTribe;
	}

	// スキルオプション効果値を取得
	public int	getEquipSkillOptionValue()
	{
		if( checkEquip() == false ){
			return 0;
		}

		if( m_arenaFlag == true ){
			return m_weaponData.battleWeaponData.SkillMaster.ArenaOptionValue;
		}

		return m_weaponData.battleWeaponData.SkillMaster.OptionValue;
	}

	// スキル追加効果タイプを取得
	public int	getEquipSkillAddType()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.AddType;
	}

	// スキル追加効果値を取得
	public int	getEquipSkillAddPoint()
	{
		if( checkEquip() == false ){
			return 0;
		}

		if( m_arenaFlag == true ){
			return m_weaponData.battleWeaponData.SkillMaster.ArenaAddPoint;
		}

		return m_weaponData.battleWeaponData.SkillMaster.AddPoint;
	}

	// 武器属性を取得
	public int	getEquipWeaponAttribute()
	{
		if( checkEquip() == false ){
			return 0;
		}

		// Master is read without a null check, like GrowthMaster above.
		return m_weaponData.battleWeaponData.Master.Attribute;
	}

	// スキル属性を取得
	public int	getEquipSkillAttribute()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.SkillAttribute;
	}

	// 武器名称を取得
	public string	getEquipWeaponName()
	{
		if( checkEquip() == false ){
			return string.Empty;
		}

		return m_weaponData.battleWeaponData.GrowthMaster.WpnName;
	}

	// スキル説明文を取得
	public string	getEquipSkillDesc()
	{
		if( checkEquip() == false ){
			return string.Empty;
		}

		return m_weaponData.battleWeaponData.SkillMaster.Description;
	}

	// 武器画像管理番号を取得
	public int	getEquipWeaponImageId()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.GrowthMaster.ImageId;
	}

	// 先制攻撃かチェック
	public bool	checkEquipSkillFirstAttack()
	{
		if( checkEquip() == false ){
			return false;
		}

		// Only a flag of exactly 1 counts as first attack; any other value gives false.
		return ( m_weaponData.battleWeaponData.SkillMaster.FastAttackFlag == 1 );
	}

	// スキルチャージターンを取得
	public int	getEquipSkillChargeTurn()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.ChargeTurn;
	}

	// スキル使用制限回数を取得
	public int	getEquipSkillLimitNum()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.LimitNum;
	}

	// スキルのアニメーション番号を取得
	public int	getEquipSkillAnimationId()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.AnimationId;
	}

	// スキル使用残り回数を取得
	public int	getEquipSkillRestNum()
	{
		if( checkEquip() == false ){
			return 0;
		}
		// This is the runtime counter that endSkill decrements, not the master LimitNum.
		return m_weaponData.skillRestNum;
	}

	// スキルの現在のチャージターンを取得
	public int	getEquipNowSkillChargeTurn()
	{
		if( checkEquip() == false ){
			return 0;
		}
		return m_weaponData.skillChargeTurn;
	}

	// スキルチャージターン減少タイミングかチェック
	public bool	checkEquipSkillChargeTurnReduceFlag()
	{
		if( checkEquip() == false ){
			return false;
		}

		return m_weaponData.skillChargeTurnReduceFlg;
	}

	// スキルを使用制限中かチェック
	public bool	checkEquipSkillLimit()
	{
		// Unlike the other checks, an unequipped unit reports "limited". This makes
		// checkSkillChargeTurn and updateChargeTurnObject treat no weapon as an unusable skill.
		if( checkEquip() == false ){
			return true;
		}
		return m_weaponData.limit;
	}

	// スキル発動条件タイプを取得
	public int	getEquipSkillConditionType()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.ConditionType;
	}

	// スキル発動条件値を取得
	public int	getEquipSkillConditionValue()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.SkillMaster.ConditionValue;
	}

	// 武器能力IDを取得
	public int	getEquipAbilityId()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponData.battleWeaponData.GrowthMaster.AbilityId;
	}

	// スキル使用回数取得
	public int	getEquipSkillUseNum()
	{
		// Not guarded by checkEquip. The count is still returned after removeEquip or destroyData.
		return m_weaponData.skillUseNum;
	}

	// ========== ↑武器・スキルのデータ参照用↑ ==========




	// ==================================================
	//
	//
	// 武器・スキル専用処理
	//
	//
	// ==================================================
	// チャージターンオブジェクトを初期化
	public void	initChargeTurnObject()
	{
		// テクスチャをセット
		if( checkEquip() == true ){
			// Textures are loaded only when a weapon is equipped. The main weapon texture is
			// loaded but its object is left inactive.
			AssetManager.SetWeaponIconTexture( getEquipWeaponId(), m_weaponIconTexture, getEquipWeaponSoul() );
			UIUtil.SetActive( m_weaponIconObj, true );

			AssetManager.SetWeaponTexture( getEquipWeaponId(), m_weaponMainTexture, true, getEquipWeaponSoul() );
			UIUtil.SetActive( m_weaponMainTexObj, false );
		}

		// 初期表示はしない
		UIUtil.SetActive( m_weaponWidgetObj, false );
		// All three widgets start hidden whether or not a weapon is equipped.
		// setStartChargeTurnObject and setAttackWeaponObject show them later.
		UIUtil.SetActive( m_weaponLimitIconObj, false );
		UIUtil.SetActive( m_weaponAttackWidgetObj, false );
	}

	// チャージターンオブジェクトを表示開始
	public void setStartChargeTurnObject( bool _startAnime )
	{
		if( checkEquip() == false ){
			return;
		}

		if( m_weaponWidgetObj == null ){
			return;
		}

		// Because of this check, repeated calls do nothing, including the updateChargeTurnObject
		// refresh below.
		if( m_weaponWidgetObj.activeSelf == true ){
			return;
		}

		// チャージターンオブジェクトを表示開始
		UIUtil.SetActive( m_weaponWidgetObj, true );

		updateChargeTurnObject();
	}

	// 武器攻撃時の表示用ウィジェットをセット
	public void setAttackWeaponObject()
	{
		if( checkEquip() == false ){
			return;
		}

		if( m_weaponAttackWidgetObj == null ){
			return;
		}

		if( m_weaponAttackWidgetObj.activeSelf == true ){
			return;
		}

		// Shows the attack widget once; nothing in this class hides it again except
		// initChargeTurnObject.
		UIUtil.SetActive( m_weaponAttackWidgetObj, true );
	}

	// スキルチャージ完了エフェクトを表示
	public void setSkillChargeEffect( bool _dead )
	{
		if( checkEquip() == false ){
			return;
		}
		if( checkEquipActionSkill() == false ){
			return;
		}

		// When _dead is true, the ready effect and sound are suppressed but the charge display is
		// still refreshed. checkSkillChargeTurn is true only when the skill is armed, not limited
		// and the charge is 0.
		if( _dead == false && checkSkillChargeTurn() == true ){
			UIUtil.SetActive( m_weaponChargeEffectObj, true );
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COMMON_CHARGE, false, false, 3 );
		}
		updateChargeTurnObject();
	}

	// チャージターンオブジェクトの画面表示を切り替える
	public void	updateChargeTurnObject()
	{
		if( checkEquip() == false ){
			return;
		}


		// The charge object acts as an overlay that is shown whenever the skill cannot be used:
		// limited (also shown with the limit icon), not armed, or still charging. It is hidden
		// only at charge 0. This method never hides the limit icon.
		if( checkEquipSkillLimit() == true ){
			UIUtil.SetActive( m_weaponChargeObj, true );
			UIUtil.SetActive( m_weaponLimitIconObj, true );
		}
		else if( checkEquipActionSkill() == false ){
			// スキルを所持していない場合もスキル使用不可
			UIUtil.SetActive( m_weaponChargeObj, true );
		}
		else if( m_weaponData.skillChargeTurn > 0 ){
			UIUtil.SetActive( m_weaponChargeObj, true );
		}
		else{
			UIUtil.SetActive( m_weaponChargeObj, false );
		}
	}

	// チャージターン減少
	public void	chargeTurn( bool _dead )
	{
		if( checkEquip() == false ){
			return;
		}
		if( checkEquipActionSkill() == false ){
			return;
		}

		// turnEnd sets the flag only after a turn in which the skill was not used. Example: with
		// ChargeTurn 3, after three such turns the charge goes 3, 2, 1, 0, and the ready effect
		// plays on the last step.
		if( m_weaponData.skillChargeTurnReduceFlg == false ){
			return;
		}

		// A charge already at 0 returns here, so the ready effect does not replay every turn.
		if( m_weaponData.skillChargeTurn <= 0 ){
			return;
		}

		m_weaponData.skillChargeTurn--;
		if( m_weaponData.skillChargeTurn <= 0 ){
			m_weaponData.skillChargeTurn = 0;
			setSkillChargeEffect( _dead );
		}

		updateChargeTurnObject();
	}

	// ドロップ開始時にリセットするべきデータをリセットする
	public void	pieceSelectStart( bool _dead )
	{
		if( checkEquip() == false ){
			return;
		}

		// chargeTurn reads the reduce flag before it is cleared on the next line, so each turnEnd
		// grants at most one decrement.
		chargeTurn( _dead );
		m_weaponData.skillChargeTurnReduceFlg = false;

		clearSlashTrigger();
		clearSlashWaitFlag();
		clearWeaponSlashPiece();
	}

	// ターン終了時にリセットするべきデータをリセットする
	public void	turnEnd()
	{
		if( checkEquip() == false ){
			return;
		}

		// endSkill sets skillUseTurn and resets the charge. Skipping the flag here keeps that
		// fresh charge from dropping at the very next piece selection.
		if( m_weaponData.skillUseTurn == false ){
			m_weaponData.skillChargeTurnReduceFlg = true;
		}
		m_weaponData.skillReady					= false;
		m_weaponData.skillConditionFulfill		= false;

		clearSkillTargetBoardPositionList();
		// Cleared after it has been read above, so the next turn starts as "not used".
		m_weaponData.skillUseTurn				= false;

		clearSlashTrigger();
		clearSlashWaitFlag();
		clearWeaponSlashPiece();

		UIUtil.SetActive( m_weaponChargeEffectObj, false );
		clearQuickSkillEffect();
	}

	// スキルチャージが完了しているかチェック
	public bool checkSkillChargeTurn()
	{
		if( checkEquip() == false ){
			return false;
		}
		if( checkEquipActionSkill() == false ){
			return false;
		}

		// A skill that is out of uses is never reported as charged, even at charge 0.
		if( checkEquipSkillLimit() == true ){
			return false;
		}

		if( m_weaponData.skillChargeTurn <= 0 ){
			return true;
		}

		return false;
	}

	// 発動武器のスキル選択
	public bool	checkEquipSkillIndex( int _skillIndex )
	{
		if( checkEquip() == false ){
			return false;
		}

		if( checkEquipActionSkill() == false ){
			return false;
		}

		// True only when an armed skill was set with exactly this index.
		if( m_weaponData.equipSkillIndex == _skillIndex ){
			return true;
		}
		return false;
	}

	// 発動準備完了ステータスに変更
	public	void	setSkillReady()
	{
		if( checkEquip() == false ){
			return;
		}
		if( checkEquipActionSkill() == false ){
			return;
		}

		// This does not check the charge or refresh the ready effect; callers handle both.
		m_weaponData.skillReady = true;

		// 条件なしは条件達成フラグをtrue
		if( getEquipSkillConditionType() == 0 ){
			m_weaponData.skillConditionFulfill = true;
		}
	}

	// 発動可能状態かチェック
	public bool	checkSkillActivated()
	{
		if( checkEquip() == false ){
			return false;
		}

		if( checkEquipActionSkill() == false ){
			return false;
		}

		// Both ready and condition-fulfilled must hold; setSkillReady alone is not enough for a
		// type 1 skill.
		return ( m_weaponData.skillReady == true && m_weaponData.skillConditionFulfill == true );
	}

	// 発動準備をキャンセル
	public	void	cancelSkillActivated()
	{
		// Not guarded by checkEquip, so it can clear flags even with no weapon equipped.
		m_weaponData.skillReady = false;
		m_weaponData.skillConditionFulfill = false;
		updateActivatedSkillEffect();
	}

	// スキル発動後の処理
	public void	endSkill()
	{
		m_weaponData.skillUseTurn = true;

		m_weaponData.skillReady				= false;
		m_weaponData.skillConditionFulfill	= false;
		// Example with LimitNum 2: the first use leaves rest 1, the second leaves rest 0 and sets
		// limit. Limitless skills only increase skillUseNum.
		m_weaponData.skillUseNum++;
		if( m_weaponData.limitless == false ){
			m_weaponData.skillRestNum--;
			if( m_weaponData.skillRestNum <= 0 ){
				m_weaponData.skillRestNum = 0;
				m_weaponData.limit = true;
			}
		}


		// Once limited, the charge is not reset, and the display switches to the limit icon
		// instead of a countdown.
		if( checkEquipSkillLimit() == false ){
			m_weaponData.skillChargeTurn = getEquipSkillChargeTurn();
		}
		updateChargeTurnObject();
		updateActivatedSkillEffect();
	}

	// 発動可能状態エフェクトを更新
	public void	updateActivatedSkillEffect()
	{
		// When no skill is armed, the method returns here and leaves the activated effect in its
		// current state.
		if( checkEquipActionSkill() == false ){
			return;
		}
		if( checkEquip() == true ){
			if( checkSkillActivated() == true ){
				// The standby sound plays only when the effect switches from hidden to shown, so
				// repeated refreshes stay silent.
				if( m_weaponActivatedEffectObj != null && m_weaponActivatedEffectObj.activeSelf == false ){
					GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STANDBY_ENERGY, false, false, 3 );
				}
				UIUtil.SetActive( m_weaponActivatedEffectObj, true );
			}
			else{
				UIUtil.SetActive( m_weaponActivatedEffectObj, false );
			}
		}
		else{
			UIUtil.SetActive( m_weaponActivatedEffectObj, false );
		}
	}

	// 発動可能状態エフェクトを停止
	public void clearActivatedSkillEffect()
	{
		UIUtil.SetActive( m_weaponActivatedEffectObj, false );
	}

	// スキルターゲット盤座標の保存リストに桁位置を追加
	public void addSkillTargetBoardPositionList( int _x, int _y )
	{
		WeaponSkillTargetBoardPosition info = new WeaponSkillTargetBoardPosition();

		info.x = _x;
		info.y = _y;

		m_weaponSkillTargetBoardPositionList.Add( info );
	}

	// スキルターゲット盤座標の保存リストをクリア
	public void clearSkillTargetBoardPositionList()
	{
		m_weaponSkillTargetBoardPositionList.Clear();
	}

	// スキルターゲット盤座標を1つリストから探してポップする（ポップするデータは優先順で返す）
	public WeaponSkillTargetBoardPosition	popSkillTargetBoardPosition()
	{
		WeaponSkillTargetBoardPosition info = new WeaponSkillTargetBoardPosition();
		int maxIndex = -1;
		int maxVal = -1;
		int value = -1;

		// 座標に優先度があるので、リストの最大値を取得
		for( int i=0; i<m_weaponSkillTargetBoardPositionList.Count; i++ ){
			// Priority is (5 - x) + y * 6, so a larger y wins first and, within the same y, a
			// smaller x wins. Example: (0,1) scores 11, (5,1) scores 6 and (0,0) scores 5. On a
			// tie the strict comparison keeps the earlier entry.
			value = ( 5 - m_weaponSkillTargetBoardPositionList[ i ].x ) + m_weaponSkillTargetBoardPositionList[ i ].y * 6;

			if( maxVal < value ){
				maxIndex = i;
				maxVal = value;
			}
		}

		// 最大値の要素を取得する
		if( maxIndex != -1 ){
			info.x = m_weaponSkillTargetBoardPositionList[ maxIndex ].x;
			info.y = m_weaponSkillTargetBoardPositionList[ maxIndex ].y;
			m_weaponSkillTargetBoardPositionList.RemoveAt( maxIndex );
		}
		else{
			// An empty list returns (-1,-1) instead of throwing.
			info.x = -1;
			info.y = -1;
		}

		return info;
	}

	// コンボ数が条件に達しているかチェック
	public void checkSkillConditionTypeComboNum( int _comboNum )
	{
		if( checkEquipActionSkill() == false ){
			return;
		}

		// スキルの発動準備をしていない
		if( m_weaponData.skillReady == false ){
			return;
		}

		// 既に条件を満たしている
		if( m_weaponData.skillConditionFulfill == true ){
			return;
		}

		// 条件数値以上のコンボを達成している
		if( getEquipSkillConditionType() == 1 && getEquipSkillConditionValue() <= _comboNum ){
			m_weaponData.skillConditionFulfill = true;
			updateActivatedSkillEffect();
		}
	}


	// エフェクトアニメ開始時にデプスを最前面にするため増やす
	public void setWeaponStartAnimeDepth()
	{
		if( m_weaponIconTexture != null ){
			m_weaponIconBaseDepth		= m_weaponIconTexture.depth;
			// Raising the depth by 30 draws the icon and frame above neighbouring widgets while
			// the animation plays.
			m_weaponIconTexture.depth	= m_weaponIconBaseDepth + 30;
		}
		if( m_weaponIconFrameSprite != null ){
			m_weaponIconFrameBaseDepth	 = m_weaponIconFrameSprite.depth;
			m_weaponIconFrameSprite.depth = m_weaponIconFrameBaseDepth + 30;
		}
	}

	// エフェクトアニメ終了時に増やしたデプスを元に戻す
	public void setWeaponStartAnimeEndDepth()
	{
		if( m_weaponIconTexture != null ){
			m_weaponIconTexture.depth		= m_weaponIconBaseDepth;
		}
		if( m_weaponIconFrameSprite != null ){
			m_weaponIconFrameSprite.depth	= m_weaponIconFrameBaseDepth;
		}
	}

	// クイックアクション表示用エフェクトをロード済みかどうか判定
	public bool checkLoadQuickEffect()
	{
		if( m_weaponSkillQuickEffectObj == null ){
			return false;
		}

		return true;
	}

	// クイックアクション表示用エフェクトをセット
	public void loadQuickSkillEffect( GameObject _obj, GameObject _root )
	{
		if( _obj == null ){
			return;
		}

		m_weaponSkillQuickEffectObj				= _obj;
		// _root must be non-null because its transform is read. The effect starts hidden until
		// setQuickSkillEffect.
		m_weaponSkillQuickEffectObj.transform.parent	= _root.transform;
		m_weaponSkillQuickEffectObj.SetActive( false );
	}

	// クイックアクション表示用エフェクトを表示
	public void	setQuickSkillEffect( float _x, float _y )
	{
		if( m_weaponSkillQuickEffectObj == null ){
			return;
		}

		Util.SetX( m_weaponSkillQuickEffectObj.transform, _x );
		Util.SetY( m_weaponSkillQuickEffectObj.transform, _y );
		m_weaponSkillQuickEffectObj.SetActive( true );
		// Stopping and clearing before Play restarts the particles from the beginning, so a
		// repeated tap replays the effect instead of continuing the old one.
		m_weaponSkillQuickEffectObj.particleSystem.Stop();
		m_weaponSkillQuickEffectObj.particleSystem.Clear();
		m_weaponSkillQuickEffectObj.particleSystem.Play();
	}

	// クイックアクション表示用エフェクトを削除
	public void	clearQuickSkillEffect()
	{
		if( m_weaponSkillQuickEffectObj == null ){
			return;
		}

		m_weaponSkillQuickEffectObj.SetActive( false );
	}

	// スラッシュトリガーをチェック
	public bool checkSlashTrigger()
	{
		if( checkEquip() == false ){
			return false;
		}

		// Only add-effect types 1 and 2 carry a slash; for any other type the trigger reads false
		// even when set.
		if( getEquipSkillAddType() != 1 &&
			getEquipSkillAddType() != 2 ){
			return false;
		}

		return m_weaponSlashTrigger;
	}

	// スラッシュの回数を取得
	public int getSlashNum()
	{
		int slash = 1;

		// Type 2 slashes twice; every other type, including those without a slash, reports 1.
		if( getEquipSkillAddType() == 2 ){
			slash = 2;
		}

		return slash;
	}

	// スラッシュトリガーをセット
	public void setSlashTrigger()
	{
		if( checkEquip() == false ){
			return;
		}

		m_weaponSlashTrigger = true;
	}

	// スラッシュトリガーをクリア
	public void clearSlashTrigger()
	{
		m_weaponSlashTrigger = false;
	}

	// スラッシュ誘発中フラグのチェック
	public bool checkSlashWaitFlag()
	{
		if( checkEquip() == false ){
			return false;
		}

		return m_weaponSlashWaitFlag;
	}

	// スラッシュ誘発中フラグのセット
	public void setSlashWaitFlag()
	{
		if( checkEquip() == false ){
			return;
		}

		m_weaponSlashWaitFlag = true;
	}

	// スラッシュ誘発中フラグのクリア
	public void clearSlashWaitFlag()
	{
		m_weaponSlashWaitFlag = false;
	}

	// 武器のスラッシュ誘発スキルで消費したピース数を加算
	public void addWeaponSlashPiece( int _pieceNum )
	{
		if( checkEquip() == false ){
			return;
		}

		// The cap is checked before adding, so the total can pass 60 (for example 58 + 5 = 63).
		// After that, further additions are ignored until clearWeaponSlashPiece.
		if( m_weaponSlashPieceNum < 60 ){
			m_weaponSlashPieceNum += _pieceNum;
		}
	}

	// 武器のスラッシュ誘発スキルで消費したピース数を取得
	public int	getWeaponSlashPiece()
	{
		if( checkEquip() == false ){
			return 0;
		}

		return m_weaponSlashPieceNum;
	}

	// 武器のスラッシュ誘発スキルで消費したピース数をリセット
	public void	clearWeaponSlashPiece()
	{
		m_weaponSlashPieceNum = 0;
	}

	// 武器アイコンと武器画像のテクスチャを解放
	public void destroyData()
	{
		if( m_weaponIconTexture != null ){
			// Clears the texture and material references so the widgets stop holding the weapon
			// images.
			m_weaponIconTexture.mainTexture = null;
			m_weaponIconTexture.material = null;
		}

		if( m_weaponMainTexture != null ){
			m_weaponMainTexture.mainTexture = null;
			m_weaponMainTexture.material = null;
		}

		// After this, checkEquip returns false, so most methods become no-ops or return defaults.
		m_weaponData.battleWeaponData = null;
	}


	// 武器データ
	public struct	WeaponData
	{
		/// <summary>
		/// true alone does not mean equipped; checkEquip also requires battleWeaponData and its
		/// SkillMaster.
		/// </summary>
		public bool				equip;						// 武器を装備しているか

		public BattleWeaponData	battleWeaponData;			// 武器データ

		public bool				skillReady;					// スキル発動準備中か
		public bool				skillConditionFulfill;		// スキル発動条件を満たしているか
		public int				equipSkillIndex;			// 武器スキルインデックス値（-1がスキル未所持、0以上はスキルが装備中）
		public bool				limitless;					// スキル使用無制限か
		public bool				limit;						// スキル使用限界か
		/// <summary>
		/// Only meaningful while limitless is false; endSkill leaves it unchanged for unlimited
		/// skills.
		/// </summary>
		public int				skillRestNum;				// スキル使用残り可能回数
		public int				skillChargeTurn;			// スキルチャージターン
		public bool				skillChargeTurnReduceFlg;	// スキルチャージターン減少フラグ
		public bool				skillUseTurn;				// このターン中にスキルを使用したか
		public int				skillUseNum;				// スキル使用回数
	}

	// 武器スキルターゲット盤座標保存構造体
	public struct	WeaponSkillTargetBoardPosition
	{
		/// <summary>
		/// popSkillTargetBoardPosition ranks entries by x and y to choose which one to pop.
		/// </summary>
		public int				x;							// 攻撃を加えた宝石の桁位置
		public int				y;							// 攻撃を加えた宝石の行位置
	}
}
