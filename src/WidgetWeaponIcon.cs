/*
 * Builds a weapon icon from a parameter dictionary: InterpretParam takes a weapon id and soul
 * count from a UserWeaponData, a BattleWeaponData or plain keys, then _SetWeaponIcon, _SetInfoView
 * and _SetTapStatus draw the texture, toggle overlay objects by the bits of m_viewBf, and choose
 * which callbacks a tap or long press fires. Initialize and UpdateData run that same sequence, but
 * Initialize first resets press state, flags and soul, and skips drawing while UIManager is
 * preloading. OnPress, OnRelease, OnDragOver and Update share m_isPress, m_isTapLock and
 * m_pressTime: a hold longer than 0.5 seconds fires the long-press callback once from Update and
 * locks the tap, so the following release only clears state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ウィジェット武器アイコン.
/// </summary>
public class WidgetWeaponIcon : UICommonWidget
{
	/// <summary>
	/// コントロール表示
	/// </summary>
	public enum CTRL_VIEW : int
	{
		/// <summary>
		/// Bit flags combined into m_viewBf; isEnableView needs every bit of the tested value, so
		/// NONE always tests true.
		/// </summary>
		NONE				= 0

		,RARE				= 1
		,ATTRIBUTE			= 1 << 1
		,SOUL				= 1 << 2
		,CHECK				= 1 << 3		// チェック状態
		,NEW				= 1 << 4		// New状態
		,SKILL				= 1 << 5		// スキルパターン
		,UNEQUIPABLE		= 1 << 6		// 装備不可
		,SOUL_TYPE2			= 1 << 7		// 剣の光宝珠型
		,WEAPON_CONDITION	= 1 << 8		// 装備条件
		,SET_MONSTER		= 1 << 9		// 装備モンスター表示
		,BUSY				= 1 << 10		// プロフ交換中
	}

	/// <summary>
	/// タイプ一覧
	/// </summary>
	public enum TYPE : int
	{
		/// <summary>
		/// Chooses the collider and tap behaviour in _SetTapStatus; a NONE value in incoming
		/// parameters keeps the previous type.
		/// </summary>
		NONE = 0
		,DEFAULT
		,MONSTER_INFO		// モンスター情報
		,PARTY_TOP			// パーティトップ
		,PARTY_DETAIL		// パーティ用詳細（情報）
		,WEAPON_LIST		// 装備武器一覧
	}

	/// <summary>
	/// InterpretParam falls back to this value whenever the parameters carry no "viewBf" entry, so
	/// a refresh without that key resets the flags to this set.
	/// </summary>
	public const int DEFAULT_VIEW_BF = 39;	// 39 = RARE|ATTRIBUTE|SOUL|SKILL

	private const float LONG_TAP_SEC = 1.0f;		// 長押しと判断する秒数

	// ===== serialize =====
	[SerializeField]
	private UITexture textureIcon;				// アイコンテクスチャ

	[SerializeField]
	private GameObject objectRare = null;		// レアリティ

	[SerializeField]
	private UISprite spriteRare = null;			// レアリティ

	[SerializeField]
	private GameObject objectAttr = null;		// 属性

	[SerializeField]
	private GameObject objectMark = null;		// 状態アイコン

	[SerializeField]
	private GameObject objectSoul = null;		// 報酬表記

	[SerializeField]
	private GameObject objectSoulType2;			// 剣の光宝珠型

	[SerializeField]
	private UISprite[] objectSoulIcons = null;	// 宝珠アイコン

	[SerializeField]
	private UISprite[] objectSoulIconsType2;	// 剣の光宝珠型

	[SerializeField]
	private GameObject objectSoulGrayBG;		// 剣の光最大灰色BG

	[SerializeField]
	private GameObject objectSoulGrayBGType2;	// 剣の光最大灰色BG

	[SerializeField]
	private GameObject objectSoulMaster = null;	// 報酬表記

	[SerializeField]
	private GameObject objectSoulMasterType2;	// 剣の光宝珠型

	[SerializeField]
	private GameObject objectNew = null;		// Newアイコン

	[SerializeField]
	private GameObject objectSkillPattern = null;// スキルパターン

	[SerializeField]
	private UILabel labelUnEquipable = null;	// 装着不可ラベル

	[SerializeField]
	private UITexture textureSkillPattern;		// スキルパターン

	[SerializeField]
	private UILabel labelBusy = null;			// プロフ交換中

	[SerializeField, Header("装備条件関連")]
	private GameObject goWeaponCondition = null;		// 装備条件	

	[SerializeField]
	private UILabel lbWeaponCondition = null;			// 装備条件テキスト表示

	[SerializeField]
	private UITexture txWeaponConditionIcon = null;		// 装備条件：種族タイプ表示

	[SerializeField]
	private UISprite spWeaponConditionIcon = null;		// 装備条件：属性タイプ表示

	[SerializeField]
	private UITexture txWeaponConditionDesignated = null;	// 装備条件：指定モンスター表示


	[SerializeField, Header("装備中のモンスター関連")]
	private GameObject goSetMonster = null;				// 装備中のモンスター


	// ===== member =====
	private int m_weaponId;						// 武器ID
	/// <summary>
	/// _SetData only overwrites this when the new soul is positive, so an UpdateData call with soul
	/// 0 keeps the previous count.
	/// </summary>
	private int m_soul;							// 宝珠
	private TYPE m_iconType;					// タイプ
	/// <summary>
	/// Survives refreshes whose parameters omit the callback; it only becomes the live tap callback
	/// for the types handled in _SetTapStatus.
	/// </summary>
	private Action<int> m_targetCallback;		// 上位タップ時のコールバック
	private Action<int> m_longTargetCallback;	// 上位長押し時のコールバック
	private Action<int> m_tapCallback;			// タップ時の実コールバック
	private Action<int> m_longTapingCallback;	// 長押し状態時の実コールバック
	private bool m_isPress;			// 押している状態
	private bool m_isTapLock;		// タップロック
	private float m_pressTime;		// 押してる時間
	/// <summary>
	/// Replaced on every InterpretParam call and read through isEnableView by each block of
	/// _SetInfoView.
	/// </summary>
	private int m_viewBf;			// 表示のビットフラグ
	private UserWeaponData m_usrWpnData;
	private WeaponMasterCache m_wpnMasterData;
	private MonsterIconLight monsterIconLight;		// 装備モンスターアイコン
	
	// =============================================================
	// function
	// =============================================================

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		
		m_isPress = false;
		m_isTapLock = false;
		m_tapCallback = null;
		m_longTapingCallback = null;
		m_viewBf = 0;
		m_soul = 0;
		m_iconType = TYPE.DEFAULT;

		// After the resets above, a preloading widget keeps no weapon data, no view flags and no
		// tap callbacks.
		if( UIManager.IsPreloading() ) {
			return;
		}

		InterpretParam( data );
		_SetWeaponIcon();
		_SetInfoView();
		_SetTapStatus();
	}

	public void UpdateData(Dictionary<string, object> _param)
	{
		InterpretParam(_param);
		_SetWeaponIcon();
		_SetInfoView();
		_SetTapStatus();
	}

	/// <summary>
	/// 取得したデータを解釈します
	/// </summary>
	/// <param name="_param"></param>
	private void InterpretParam(Dictionary<string, object> _param)
	{
		// Reassigned on every call, so a refresh without "UserWeaponData" drops the previous user
		// data and with it the skill, NEW and equipped-monster sources.
		m_usrWpnData = UIUtil.GetData<UserWeaponData>( _param, "UserWeaponData", null );

		// ユーザー武器情報からストック数
		BattleWeaponData bwd = UIUtil.GetData<BattleWeaponData>( _param, "BattleWeaponData", null );

		// 武器ID
		int wpnId;
		int soul;
		// Source priority is user data, then battle data, then the loose "weaponId" and "soul"
		// keys, which default to 0.
		if ( m_usrWpnData != null )
		{
			wpnId = m_usrWpnData.WeaponId;
			soul = m_usrWpnData.Soul;
		}
		else if ( bwd != null )
		{
			wpnId = bwd.WeaponId;
			soul = bwd.Soul;
		}
		else
		{
			wpnId = UIUtil.GetData<int>(_param, "weaponId", 0);
			soul = UIUtil.GetData<int>(_param, "soul", 0);
		}

		// 押されたときのコールバック
		var tmpTageCallback = UIUtil.GetData<Action<int>>( _param, "tageCallback", null );
		if( tmpTageCallback != null ) {
			m_targetCallback = tmpTageCallback;
		}

		// 押されたとき(長押し)のコールバック
		var tmpLongTageCallback = UIUtil.GetData<Action<int>>( _param, "longTageCallback", null );
		if( tmpLongTageCallback != null ) {
			m_longTargetCallback = tmpLongTageCallback;
		}
		
		// アイコンタイプ
		TYPE tmpType = UIUtil.GetData<TYPE>( _param, "iconType", TYPE.NONE );
		if( tmpType != TYPE.NONE ) {
			m_iconType = tmpType;
		}
		
		// 表示ビットフラグ
		m_viewBf = UIUtil.GetData<int>( _param, "viewBf", DEFAULT_VIEW_BF );

		// Runs last so the master lookup sees the final id; the view flags and type set above must
		// already be in place before _SetInfoView and _SetTapStatus run.
		_SetData( wpnId, soul );
	}

	/// <summary>
	/// 武器IDを取得します
	/// </summary>
	/// <returns></returns>
	public int GetWeaponId()
	{
		return m_weaponId;
	}

	/// <summary>
	/// 押した瞬間
	/// </summary>
	public void OnPress()
	{
		if( m_isTapLock ) {
			return;
		}
		
		// The press start time is what both Update and OnRelease compare against 0.5 seconds.
		m_pressTime = Time.time;
		m_isPress = true;
	}
	
	/// <summary>
	/// 離した瞬間
	/// </summary>
	public void OnRelease()
	{
		// A lock comes from a drag or from Update having already fired the long press; this
		// release only clears state, so no tap or second long-press callback fires.
		if( m_isTapLock ) {
			m_isPress = false;
			m_pressTime = Time.time;
			m_isTapLock = false;
			return;
		}

		// A release more than 0.5 seconds after OnPress goes to the long-press path; a shorter one
		// counts as a tap.
		if( (Time.time - m_pressTime) > 0.5f ) {
			_OnLongTapRelease();
		} else {
			_OnTapRelease();
		}
		
		m_isPress = false;
		m_pressTime = Time.time;
	}

	/// <summary>
	/// 押しながら移動
	/// </summary>
	public void OnDragOver()
	{
		// Clearing m_isPress stops Update from starting a long press, and the lock makes the next
		// release do nothing.
		m_isTapLock = true;
		m_isPress = false;
	}
	
	/// <summary>
	/// タップ
	/// </summary>
	private void _OnTapRelease()
	{
		if( m_tapCallback != null ) {
			// Both callbacks are always invoked with 0; the icon passes no index of its own.
			m_tapCallback( 0 );
		}
	}
	
	/// <summary>
	/// 長押し
	/// </summary>
	private void _OnLongTapRelease()
	{
		if( m_longTapingCallback != null ) {
			m_longTapingCallback( 0 );
		}
	}
	
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update()
	{
		// 長押し始動判定
		if( m_isPress && (Time.time - m_pressTime) > 0.5f ) {
			// Fires while the press is still held, so the long-press callback can run before the
			// finger lifts.
			_OnLongTaping();
		}
	}

	/// <summary>
	/// 長押しホールド状態
	/// </summary>
	private void _OnLongTaping()
	{
		if( !m_isPress ) {
			return;
		}

		if( m_longTapingCallback != null ) {
			m_longTapingCallback( 0 );
		}
		
		// Locking and clearing the press makes the long press fire once and turns the coming
		// release into a plain reset.
		m_isTapLock = true;
		m_isPress = false;
		m_pressTime = Time.time;
	}

	/// <summary>
	/// 武器アイコンをセットします.
	/// </summary>
	private void _SetWeaponIcon()
	{
		// A non-positive id hides the icon texture instead of requesting a weapon texture.
		if( m_weaponId <= 0 ) {
			_SetEmpty();
			return;
		}

		_SetWeaponIconTexture();
	}

	/// <summary>
	/// 情報表示設定.
	/// </summary>
	private void _SetInfoView()
	{
		// レアリティ－
		if( isEnableView( CTRL_VIEW.RARE ) && m_wpnMasterData != null ) {
			// The sprite name is built from the rarity number, e.g. rarity 5 gives
			// "gacha_rarity_5".
			spriteRare.spriteName = "gacha_rarity_" + m_wpnMasterData.Rarity.ToString();
			spriteRare.gameObject.SetActive(true);
			objectRare.SetActive(true);
		} else {
			objectRare.SetActive(false);
		}

		// 属性
		if( isEnableView( CTRL_VIEW.ATTRIBUTE ) && m_wpnMasterData != null ) {
			objectAttr.SetActive(true);
			
			// 属性アイコン				
			UISprite spriteAttr = objectAttr.GetComponent<UISprite>();
			if (spriteAttr != null) {
				MonsterManager.SetAttributeSprite(m_wpnMasterData.Attribute, spriteAttr);
			}
		} else {
			objectAttr.SetActive(false);
		}

		// スキル
		if( isEnableView( CTRL_VIEW.SKILL ) ) {
			// The skill pattern comes from the user weapon when present, otherwise from the growth
			// master for the id and soul pair, which requires both to be positive.
			if( m_usrWpnData != null ) {
				objectSkillPattern.SetActive( true );
				MonsterManager.SetSkillPatternIconTexture( m_usrWpnData.SkillMaster, textureSkillPattern );
			} else if( m_weaponId > 0 && m_soul > 0 ) {
				objectSkillPattern.SetActive( true );
				WeaponGrowthMasterCache growthMaster = WeaponManager.Instance.GetWeaponGrowthMaster(m_weaponId, m_soul);
				MonsterManager.SetSkillPatternIconTexture( growthMaster.SkillMaster, textureSkillPattern );
			} else {
				objectSkillPattern.SetActive( false );
			}
		} else {
			objectSkillPattern.SetActive( false );
		}

		// チェック状態
		if( isEnableView( CTRL_VIEW.CHECK ) ) {
			objectMark.SetActive(true);
		} else {
			objectMark.SetActive(false);
		}

		// Newアイコン
		if( isEnableView( CTRL_VIEW.NEW ) || (m_usrWpnData != null && m_usrWpnData.IsNew) ) {
			if( m_iconType != TYPE.PARTY_TOP ) {	// パーティトップはNEWアイコンを表示しない
				objectNew.SetActive(true);
				
				UIPanel panel = objectNew.GetComponent<UIPanel>();
				if( panel != null ) {
					SetPanelDepthByParent( panel, 2 );
				}
			} else {
				objectNew.SetActive(false);
			}
		} else {
			objectNew.SetActive(false);
		}

		// 宝珠
		Texture bgTex = AssetManager.GetGeneralTexture("Weapon_Master");
		if( isEnableView( CTRL_VIEW.SOUL ) && m_wpnMasterData != null ) {
			objectSoul.SetActive(true);
			// A soul count up to the master-data maximum draws that many soul icons; above it, the
			// icons are cleared by passing 0, the master object is shown with bgTex and the gray
			// background is hidden.
			if (m_soul <= masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.WEAPON_SOUL_MAX)) {
				WeaponManager.SetSoulIconSprite(m_soul, objectSoulIcons, false);
			} else {
				UITexture texture = objectSoulMaster.GetComponent<UITexture>();
				if (texture != null) {
					texture.mainTexture = bgTex;
				}
				WeaponManager.SetSoulIconSprite(0, objectSoulIcons, false);
				objectSoulMaster.SetActive(true);
				objectSoulGrayBG.SetActive(false);
			}
		} else {
			objectSoul.SetActive(false);
		}

		// 剣の光宝珠型
		if (isEnableView(CTRL_VIEW.SOUL_TYPE2) && m_wpnMasterData != null) {
			objectSoulType2.SetActive(true);
			if (m_soul <= masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.WEAPON_SOUL_MAX)) {
				// Same rule as the SOUL block above, applied to the type-2 object set.
				WeaponManager.SetSoulIconSprite(m_soul, objectSoulIconsType2, false);
			} else {
				UITexture texture = objectSoulMasterType2.GetComponent<UITexture>();
				if (texture != null) {
					texture.mainTexture = bgTex;
				}
				WeaponManager.SetSoulIconSprite(0, objectSoulIconsType2, false);
				objectSoulMasterType2.SetActive(true);
				objectSoulGrayBGType2.SetActive(false);
			}
		} else {
			objectSoulType2.SetActive(false);
		}

		//role武器の装備条件設定
		if (isEnableView(CTRL_VIEW.WEAPON_CONDITION) && m_wpnMasterData != null) {
			goWeaponCondition.SetActive(true);
			goWeaponCondition.SetActive(true);
			// All three condition icons are hidden first so only the one matching EquipType is
			// re-enabled; an unmatched type leaves just the container and label.
			txWeaponConditionIcon.gameObject.SetActive(false);
			spWeaponConditionIcon.gameObject.SetActive(false);
			txWeaponConditionDesignated.transform.parent.gameObject.SetActive(false);

			switch (m_wpnMasterData.EquipType) {
				case (int)WeaponMasterCache.EQUIP_TYPE.RACE:
					txWeaponConditionIcon.gameObject.SetActive(true);
					MonsterManager.SetTribeTexture(m_wpnMasterData.EquipValue, txWeaponConditionIcon);
					break;

				case (int)WeaponMasterCache.EQUIP_TYPE.ATTRIBUTE:
					spWeaponConditionIcon.gameObject.SetActive(true);
					UIUtil.SetSprite(spWeaponConditionIcon, "MonsterAttribute_" + m_wpnMasterData.EquipValue);
					break;

				case (int)WeaponMasterCache.EQUIP_TYPE.DESIGNATED:
					txWeaponConditionDesignated.transform.parent.gameObject.SetActive(true);
					// A designated weapon shows the player's own monster of that category if one
					// exists; otherwise it shows the master monster with the highest
					// EvolutionStep.
					userMonsterData userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(m_wpnMasterData.MonsterCategoryId);
					int designatedMonsterId = 0;
					if (userMonsterData == null) {
						List<monsterMasterData> listMaseterMonsterData = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(m_wpnMasterData.MonsterCategoryId);
						int evolStep = 0;
						foreach (monsterMasterData monsterMasterData in listMaseterMonsterData) {
							// A strict comparison keeps the first monster on ties and leaves the
							// id at 0 if every step is 0; e.g. steps 1, 3, 2 pick the step-3
							// monster.
							if (evolStep < monsterMasterData.EvolutionStep) {
								evolStep = monsterMasterData.EvolutionStep;
								designatedMonsterId = monsterMasterData.MonsterId;
							}
						}
					} else {
						designatedMonsterId = userMonsterData.MonsterId;
					}
					MonsterManager.SetMonsterIconTexture(designatedMonsterId, txWeaponConditionDesignated, 0);
					break;

				default:
					goWeaponCondition.SetActive(true);
					break;
			}

			// The label key carries the numeric equip type, e.g. type 2 gives
			// "WEAPON_EQUIP_TYPE_2".
			UIUtil.LocalizeLabel(lbWeaponCondition, string.Format("WEAPON_EQUIP_TYPE_{0}", m_wpnMasterData.EquipType));

		} else {
			goWeaponCondition.SetActive(false);
		}

		// 装備モンスター追加
		if (isEnableView(CTRL_VIEW.SET_MONSTER)) {
			if (m_usrWpnData != null && m_usrWpnData.UserMonsterId > 0) {
				// A light monster icon is loaded under goSetMonster once and reused on later
				// refreshes while a monster is equipped.
				if (monsterIconLight == null) {
					monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, goSetMonster.transform);
				}

				//递归panel
				UIPanel panel = goSetMonster.GetComponent<UIPanel>();
				if (panel != null) {
					SetPanelDepthByParent(panel, 2);
				}

				// The container is activated only when the icon, the monster data and a UIPanel
				// all exist; otherwise it keeps whatever active state it already had.
				UIMonsterData monsterData = MonsterManager.GetMonsterDataByUniqueID(m_usrWpnData.UserMonsterId);

				if (monsterIconLight != null && monsterData != null && panel != null) {
					goSetMonster.SetActive(true);
					monsterIconLight.SetMonster(monsterData.data.MonsterId, true);
					// The attribute sprite of the embedded monster icon is always hidden here.
					monsterIconLight.attributeSprite.gameObject.SetActive(false); 
				}
			} else {
				goSetMonster.SetActive(false);
			}
		} else {
			goSetMonster.SetActive(false);
		}

		// 装着不可
		if( isEnableView( CTRL_VIEW.UNEQUIPABLE ) ) {
			labelUnEquipable.gameObject.SetActive( true );
			labelBusy.gameObject.SetActive( false );
			_SetGray( true );
		} else if( isEnableView( CTRL_VIEW.BUSY ) ) {
			labelUnEquipable.gameObject.SetActive( false );
			labelBusy.gameObject.SetActive( true );
			_SetGray( true );
		} else {
			labelUnEquipable.gameObject.SetActive( false );
			labelBusy.gameObject.SetActive( false );
			_SetGray( false );
		}
	}

	/// <summary>
	/// データをセットします
	/// </summary>
	/// <param name="_weaponId"></param>
	/// <param name="_soul"></param>
	private void _SetData(int _weaponId, int _soul)
	{
		// The master record is fetched only when the id changes; the field starts at 0, so an id
		// of 0 never triggers a lookup and keeps the previous master.
		if( _weaponId != m_weaponId ) {
			m_wpnMasterData = WeaponManager.Instance.GetWeaponMaster(_weaponId);
			m_weaponId = _weaponId;
		}
		
		if( _soul > 0 ) {
			m_soul = _soul;
		}
	}
	
	/// <summary>
	/// 空にする
	/// </summary>
	private void _SetEmpty()
	{
		if( textureIcon != null ) {
			textureIcon.enabled = false;
		}
	}
	
	/// <summary>
	/// 武器アイコンテクスチャを差し替える
	/// </summary>
	private void _SetWeaponIconTexture()
	{
		AssetManager.SetWeaponIconTexture(m_weaponId, textureIcon, m_soul);
	}

	/// <summary>
	/// タップ状態をセットします
	/// </summary>
	private void _SetTapStatus()
	{
		// Both live callbacks are cleared first, so DEFAULT and any unlisted type end with no tap
		// handling.
		m_tapCallback = null;
		m_longTapingCallback = null;
		
		switch( m_iconType ) {
			case TYPE.MONSTER_INFO:
			case TYPE.PARTY_TOP:
			case TYPE.WEAPON_LIST:
			{
				// An empty slot (id 0 or below) disables the collider, so it receives no touches.
				if( m_weaponId <= 0 ) {
					_SetCollider( false );
				} else {
					_SetCollider( true );
					
					m_tapCallback = m_targetCallback;
					m_longTapingCallback = m_longTargetCallback;
				}
			}
				break;
			
			case TYPE.DEFAULT:
			{
				_SetCollider( false );
			}
				break;
			
			case TYPE.PARTY_DETAIL:
			{
				if( m_weaponId <= 0 ) {
					_SetCollider( false );
				} else {
					_SetCollider( true );
					
					// PARTY_DETAIL ignores caller callbacks and opens the weapon information modal
					// as another user's weapon; the lambda reads m_weaponId and m_soul at tap
					// time, not when it is assigned.
					m_tapCallback = (int val) =>
					{
						var data = new Dictionary<string, object>()
						{
							{ "WeaponId", m_weaponId },
							{ "ForceDispSoul", m_soul },
							{ "OtherUser", true },
						};
						
						UIManager.ShowModal("ModalWeaponInformation", data);
					};
				}
			}
				break;
		}
	}

	/// <summary>
	/// ビューの表示確認
	/// </summary>
	/// <param name="ctrlView"></param>
	/// <returns></returns>
	private bool isEnableView(CTRL_VIEW ctrlView)
	{
		// Every bit must match, e.g. with m_viewBf 39, RARE (1) is enabled but CHECK (8) is not.
		return (m_viewBf & (int)ctrlView) == (int)ctrlView;
	}

	/// <summary>
	/// ビュー設定
	/// </summary>
	/// <param name="ctrlView"></param>
	private void setView(CTRL_VIEW ctrlView)
	{
		m_viewBf |= (int)ctrlView;
	}

	/// <summary>
	/// ビュー削除
	/// </summary>
	/// <param name="ctrlView"></param>
	private void cancelView(CTRL_VIEW ctrlView)
	{
		// XOR with 0xffff clears just that bit in the lower 16, e.g. SOUL (4) gives the mask
		// 0xfffb; any bits above 15 are cleared as well.
		int bf = 0xffff;
		bf ^= (int)ctrlView;
		m_viewBf &= bf;
	}

	/// <summary>
	/// コライダーをセットします
	/// </summary>
	/// <param name="_enabled"></param>
	private void _SetCollider(bool _enabled)
	{
		// Without a BoxCollider on this object the call does nothing.
		BoxCollider collider = GetComponent<BoxCollider>();
		if( collider != null ) {
			collider.enabled = _enabled;
		}
	}
	
	/// <summary>
	/// グレーにします
	/// </summary>
	/// <param name="_isGray"></param>
	private void _SetGray(bool _isGray)
	{
		// Gray is applied only to the icon, rarity, attribute and NEW sprites; the other overlays
		// keep their colour.
		Color32 color = Color.white;
		if( _isGray ) {
			color = Color.gray;
		}
		if( textureIcon != null ) {
			textureIcon.color = color;
		}
		
		// レアリティ
		UISprite rareImage = objectRare.transform.Find("IMAGE").gameObject.GetComponent<UISprite>();
		if( rareImage != null ) {
			rareImage.color = color;
		}
		if( spriteRare != null ) {
			spriteRare.color = color;
		}

		// 属性
		UISprite attrSprite = objectAttr.GetComponent<UISprite>();
		if( attrSprite != null ) {
			attrSprite.color = color;
		}
		
		// Newアイコン
		UISprite newSprite = objectNew.GetComponent<UISprite>();
		if( newSprite != null ) {
			newSprite.color = color;
		}
	}
	
	/// <summary>
	/// ログ出力（条件付）
	/// </summary>
	/// <param name="message"></param>
	[System.Diagnostics.Conditional("DEBUG_WIDGET_WEAPON_ICON")]
	private void _DebugLog( object message )
	{
		// Because of the Conditional attribute, calls to this method compile away unless
		// DEBUG_WIDGET_WEAPON_ICON is defined.
		Debug.Log( "<color=#e6add8ff>[WWpnIcon] " + message + "</color>" );
	}
}
