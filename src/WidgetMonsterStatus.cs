using UnityEngine;
#if UNITY_EDITOR || DEBUG
using System;
using System.Linq;
#endif
using System.Collections.Generic;

/// <summary>
/// ウィジェットモンスターステータス.
/// </summary>
public class WidgetMonsterStatus : UICommonWidget
{
	/**
	 * 定義.
	 */

	private enum STATUS_TYPE
	{
		STATUS_TYPE_USER_MONSTER = 0,
		STATUS_TYPE_MONSTER_MASTER = 1,
	}

	/**
	 * メンバ変数.
	 */
	
	// HP表示.
	[SerializeField]
	private UILabel HP_TITLE_LABEL = null;

	[SerializeField]
	private UILabel HP_LABEL = null;

	[SerializeField]
	private UIProgressBar m_monsterNowHPBar = null;

	[SerializeField]
	private UIProgressBar m_monsterPlusHPBar = null;

	[SerializeField]
	private UIProgressBar m_monsterSoulHPBar = null;

	[SerializeField]
	private UIProgressBar m_monsterMaxHPBar = null;
	
	// ATK表示.
	[SerializeField]
	private UILabel ATK_TITLE_LABEL = null;

	[SerializeField]
	private UILabel ATK_LABEL = null;
	
	[SerializeField]
	private UILabel m_plusHpEnhanceLabel = null;

	[SerializeField]
	private UILabel HP_ENHANCE_LABEL = null;
	
	[SerializeField]
	private UILabel m_plusAtkEnhanceLabel = null;

	[SerializeField]
	private UILabel ATK_ENHANCE_LABEL = null;
	
	[SerializeField]
	private UIProgressBar m_monsterNowAtkBar = null;

	[SerializeField]
	private UIProgressBar m_monsterPlusAtkBar = null;

	[SerializeField]
	private UIProgressBar m_monsterSoulAtkBar = null;

	[SerializeField]
	private UIProgressBar m_monsterMaxAtkBar = null;

	// ソウル.
	[SerializeField]
	private UILabel SOUL_LABEL = null;

	[SerializeField]
	private GameObject SoulWrap = null;

	[SerializeField]
	private GameObject SoulBurstWrap = null;
	
	// レベル.
	[SerializeField]
	private UILabel LV_TITLE_LABEL = null;

	[SerializeField]
	private UILabel LV_LABEL = null;

	[SerializeField]
	private UILabel LV_MAX_LABEL = null;

	// 性別.
	[SerializeField]
	private GameObject m_genderIcon = null;        //!< 性別アイコン用.
	[SerializeField]
	private UILabel m_genderName = null;           //!< 性別テキスト用.

	// モンスター名.
	[SerializeField]
	private UILabel MONSTER_NAME_LABEL = null;

	[SerializeField]
	private UILabel MONSTER_NO_LABEL = null;

	// 異能ランク.
	[SerializeField]
	private GameObject m_realityTexture = null;

	// 属性.
	[SerializeField]
	private UISprite SP_MONSTER_ATTRIBUTE = null;

	[SerializeField]
	private UISprite SP_MONSTER_SUB_ATTRIBUTE = null;

	// 種族.
	[SerializeField]
	private UITexture TX_MONSTER_TRIBE = null;

	[SerializeField]
	private UILabel LB_MONSTER_TRIBE = null;

	// enforceState 用ゲージ
	[SerializeField]
	private GameObject GO_EXP_GAUGE = null;

	[SerializeField]
	private GameObject GO_WidgetRarity = null;

	[SerializeField]
	private GameObject m_rebirthInfoObject = null;

	[SerializeField]
	private GameObject m_statusMaxTeachingObject = null;

	[SerializeField]
	private GameObject m_hintBtnObject = null;
	
	// モンスターマスターデータ.
	private monsterMasterData m_monsterMaster	= null;

	// ユーザーモンスターデータ.
	private userMonsterData m_userMonsterData	= null;
	
	// カスタマイズ用モンスターデータ.
	private CustomMonsterData m_customMonsterData = null;

	// ステータス表示タイプ.
	private STATUS_TYPE m_statusType = STATUS_TYPE.STATUS_TYPE_USER_MONSTER;

	// ウィジェットレアリティ.
	private WidgetMonsterRarity m_widgetMonsterRarity = null;

	private int m_addLeve = 0;
	private int m_addHp = 0;
	private int m_addAtk = 0;

	public bool m_isMaxTeachingText = false;

	/**
	 * パブリック定義.
	 */
	
	public struct DisplayData
	{
		public int		hp;
		public int		maxHp;
		public int		atk;
		public int		hpPlus;
		public int		atkPlus;
		public int		soul;
		public int		level;
		public int		maxLevel;
		public int		attribute;
		public int		subAttribute;
		public int		tribe;
		public int		monsterId;
		public int		rarityMin;
		public int		rarityMax;
		public int		statusType;
		public float	expGaugeValue;
	}
	
	/**
	 * プロパティ.
	 */
	
	private DisplayData	m_displayData;			// 前画面の表示データ.

	/*
	 * public メソッド.
	 */
	/// <summary>
	/// Initialize the specified data and cb.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_displayData = new DisplayData();
		m_displayData.atk = -1;
		m_displayData.hp = -1;
		m_displayData.hpPlus = -1;
		m_displayData.atkPlus = -1;
		m_displayData.soul = -1;
		m_displayData.level = -1;
		m_displayData.maxLevel = -1;
		m_displayData.attribute = -1;
		m_displayData.subAttribute = -1;
		m_displayData.tribe = -1;
		m_displayData.monsterId = -1;
		m_displayData.rarityMin = -1;
		m_displayData.rarityMax = -1;
		m_displayData.statusType = -1;
		m_displayData.expGaugeValue = -1;


		m_hintBtnObject.SetActive(!TutorialManager.Instance.IsTutorial && UIUtil.GetData(data, "HintHide", true));

		m_customMonsterData = null;
		//作りを見直した結果、ここのコライダーはONにしておく
		SetHintButtonCollider(true);
		
		if(data != null && data.ContainsKey("UserMonsterData"))
		{
			m_userMonsterData = (userMonsterData)data["UserMonsterData"];
			UpdateUserMonster(m_userMonsterData);
		}
		else if(data != null && data.ContainsKey("MonsterMasterData"))
		{
			m_monsterMaster = (monsterMasterData)data["MonsterMasterData"];
			UpdateMonsterMaster(m_monsterMaster);
		}
		else
		{
			_setRarity(1, 1);
			return;
		}
	}
	
	protected override void OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> callback = null)
	{
		base.OnUpdateData(data, callback);
		
		m_customMonsterData = null;
		if(data != null)
		{
			if(data.ContainsKey("CustomMD"))
			{
				m_customMonsterData = (CustomMonsterData)data["CustomMD"];
			}
			if(data.ContainsKey("UserMonsterData"))
			{
				m_userMonsterData = (userMonsterData)data["UserMonsterData"];
				UpdateUserMonster(m_userMonsterData);
			}
			else if(data.ContainsKey("MonsterMasterData"))
			{
				m_monsterMaster = (monsterMasterData)data["MonsterMasterData"];
				UpdateMonsterMaster(m_monsterMaster);
			}
            bool btnLock = UIUtil.GetData<bool>(data, "btnLock", false);
            SetHintButtonCollider(!btnLock);
		}
	}

	public void OnPopupTips()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("TipsTitle", UIManager.LocalizeTitleKey("STATUS_BAR_CLASSIFICATION", null));
		data.Add("TipsMessage", UIManager.LocalizeKey("STATUS_BAR_CLASSIFICATION", null));
		data.Add("TipsImage", "states_tips");

		UIManager.ShowModal("PopupTips", data, null, false);
	}

	public void AvoidCloseButton(bool isAvoid)
	{

	}

	public void SetExpGaugeVisible( bool isVisible )
	{
		GO_EXP_GAUGE.SetActive( isVisible );
	}

	public void UpdateMonsterMaster( monsterMasterData _mmd )
	{
		m_addLeve = 0;
		m_addHp = 0;
		m_addAtk = 0;

		m_monsterMaster  = _mmd;

		InitCommonStatus( m_monsterMaster );
		InitMonsterMaster( m_monsterMaster );

		m_plusHpEnhanceLabel.gameObject.SetActive (false);
		m_plusAtkEnhanceLabel.gameObject.SetActive (false);
		m_plusHpEnhanceLabel.text = string.Empty;
		m_plusAtkEnhanceLabel.text = string.Empty;
	}
	
	public void UpdateUserMonster( userMonsterData _umd )
	{
		m_addLeve = 0;
		m_addHp = 0;
		m_addAtk = 0;

		m_userMonsterData = _umd;

		// モンスターマスターデータ取得.
		m_monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
		
		InitCommonStatus( m_monsterMaster );
		InitUserMonster( _umd );

		m_plusHpEnhanceLabel.gameObject.SetActive (false);
		m_plusAtkEnhanceLabel.gameObject.SetActive (false);
		
		m_plusHpEnhanceLabel.text = string.Empty;
		m_plusAtkEnhanceLabel.text = string.Empty;
	}
	
	public void UpdateAddStatus( int addLevel )
	{
		m_addLeve = addLevel;
		
		// HP
		int hp  = CalcMonster.CalcHp( m_userMonsterData.MonsterId, m_userMonsterData.Level + addLevel );
		int atk = CalcMonster.CalcAttack( m_userMonsterData.MonsterId, m_userMonsterData.Level + addLevel );

		m_addHp = hp - m_userMonsterData.Hp;
		m_addAtk= atk - m_userMonsterData.Attack;

		if( m_addLeve > 0 ){
			m_plusHpEnhanceLabel.gameObject.SetActive (true);
			m_plusAtkEnhanceLabel.gameObject.SetActive (true);

			m_plusHpEnhanceLabel.text = "(+" + m_addHp + ")";
			m_plusAtkEnhanceLabel.text = "(+" + m_addAtk + ")";
		}
		else{
			m_plusHpEnhanceLabel.gameObject.SetActive (false);
			m_plusAtkEnhanceLabel.gameObject.SetActive (false);
			
			m_plusHpEnhanceLabel.text = string.Empty;
			m_plusAtkEnhanceLabel.text = string.Empty;
		}

		InitUserMonster( m_userMonsterData );

		_setBerParam();
	}

	/// <summary>
	/// HP設定関数.
	/// </summary>
	/// <param name="hp">Hp.</param>
	private void _setHP( int hp)
	{
		if( hp != m_displayData.hp)
		{
			m_displayData.hp = hp;
			// HP
			HP_LABEL.text = hp.ToString();
		}
	}

	private void _setNowMaxHP( int nowHp, int maxHp ) {
		if( nowHp != m_displayData.hp || maxHp != m_displayData.maxHp ) {
			m_displayData.hp = nowHp;
			m_displayData.maxHp = maxHp;
			HP_LABEL.text = UIUtil.Format( UIManager.LocalizeKey( "DEVIDE_2_VALUES" ), nowHp, maxHp);
		}
	}

	/// <summary>
	/// ATK設定関数.
	/// </summary>
	/// <param name="atk">Atk.</param>
	private void _setAtk( int atk)
	{
		if(atk != m_displayData.atk)
		{
			m_displayData.atk = atk;
			//ATK
			ATK_LABEL.text = atk.ToString();
		}
	}

	/// <summary>
	/// HP上昇分設定.
	/// </summary>
	/// <param name="hpPlus">Hp plus.</param>
	private void _setHPPlus( int hpPlus )
	{
		if(hpPlus != m_displayData.hpPlus)
		{
			m_displayData.hpPlus = hpPlus;
			HP_ENHANCE_LABEL.text = hpPlus > 0 ? "+" + hpPlus.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// ATK上昇分設定.
	/// </summary>
	/// <param name="atkPlus">Atk plus.</param>
	private void _setAtkPlus( int atkPlus )
	{
		if(atkPlus != m_displayData.atkPlus)
		{
			m_displayData.atkPlus = atkPlus;
			ATK_ENHANCE_LABEL.text = atkPlus > 0 ? "+" + atkPlus.ToString() : string.Empty;
			
		}
	}

	/// <summary>
	/// ソウル値設定.
	/// </summary>
	/// <param name="soul">Soul.</param>
	private void _setSoul( int soul )
	{
		m_displayData.soul  = soul;
		if( soul > masterDataManager.Instance.LIMIT_OVERLAPS){
			UIUtil.SetActive( this.SoulWrap,false);
			UIUtil.SetActive( this.SoulBurstWrap,true);
		}else{
			UIUtil.SetActive( this.SoulWrap,true);
			UIUtil.SetActive( this.SoulBurstWrap,false);
			UIUtil.SetText(this.SOUL_LABEL, soul.ToString() );
		}
	}

	/// <summary>
	/// レベル設定関数.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="maxLevel">Max level.</param>
	private void _setLevel( int level, int maxLevel = 0 )
	{
		if(level != m_displayData.level || maxLevel != m_displayData.maxLevel)
		{
			m_displayData.level = level;
			m_displayData.maxLevel = maxLevel;
			// LEVEL
			this.LV_MAX_LABEL.gameObject.SetActive(false);

			if( maxLevel > 0 )
			{
				if( level >= maxLevel )
				{
					LV_LABEL.text = string.Empty;
					LV_MAX_LABEL.gameObject.SetActive(true);
				}
				else
				{
					LV_LABEL.text = level.ToString() + "/" + maxLevel.ToString();
				}
			}
			else
			{
				LV_LABEL.text = level.ToString();
			}
		}
	}

	/// <summary>
	/// 属性設定関数.
	/// </summary>
	/// <param name="attribute">Attribute.</param>
	/// <param name="subAttribute">Sub attribute.</param>
	private void _setAttribute( int attribute, int subAttribute )
	{
		if(attribute != m_displayData.attribute || subAttribute != m_displayData.subAttribute)
		{
			m_displayData.attribute = attribute;
			m_displayData.subAttribute = subAttribute;
			// 属性
			MonsterManager.SetAttributeSprite( attribute, SP_MONSTER_ATTRIBUTE, subAttribute, SP_MONSTER_SUB_ATTRIBUTE );
		}
	}

	/// <summary>
	/// 種族設定関数.
	/// </summary>
	/// <param name="tribe">Tribe.</param>
	private void _setTribe( int tribe )
	{
		if(tribe != m_displayData.tribe)
		{
			m_displayData.tribe = tribe;
			// 種族
			MonsterManager.SetTribeTexture( tribe, TX_MONSTER_TRIBE );
			LB_MONSTER_TRIBE.text = MonsterManager.GetTribeName( tribe );
		}
	}

	/// <summary>
	/// モンスターID設定関数.
	/// </summary>
	/// <param name="monsterId">Monster identifier.</param>
	private void _setMonsterId( int monsterId )
	{
		if(monsterId != m_displayData.monsterId)
		{
			m_displayData.monsterId = monsterId;
			monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(monsterId);
			// モンスター名
			MONSTER_NAME_LABEL.text = monsterMaster.MonsterName;
			
			// 図鑑番号
			MONSTER_NO_LABEL.text = "No." + monsterMaster.MonsterCollectionId;
			
			int lastMonsterId = MonsterManager.GetLastEvolutionMonsterId(monsterId);
			monsterMasterData lastMonsterMaster = masterDataManager.Instance.getMonsterMasterData(lastMonsterId);
			
			_setRarity(monsterMaster.Rare, lastMonsterMaster.Rare);
		}
	}

	/// <summary>
	/// モンスターレアリティ設定関数.
	/// </summary>
	/// <param name="rarityMin">Rarity minimum.</param>
	/// <param name="rarityMax">Rarity max.</param>
	private void _setRarity( int rarityMin, int rarityMax )
	{
		if(rarityMin != m_displayData.rarityMin || rarityMax != m_displayData.rarityMax)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("max", rarityMax);
			data.Add("min", rarityMin);

			if( m_widgetMonsterRarity == null )
			{
				// ウィジェットレアリティ取得.
				UIBase obj = UIManager.LoadCommonWidget( "WidgetMonsterRarity", data, GO_WidgetRarity.transform, true );
				m_widgetMonsterRarity = obj.transform.GetComponent<WidgetMonsterRarity>();
			}
			else
			{
				// ウィジェットレアリティ更新.
				m_widgetMonsterRarity.UpdateData( data, null );
			}
		}
	}

	/// <summary>
	/// setStatusType 関数.
	/// </summary>
	/// <param name="statusType">Status type.</param>
	private void _setStatusType( int statusType )
	{
		if(statusType != m_displayData.statusType)
		{
			HP_TITLE_LABEL.text = UIManager.LocalizeKey("STATUS_HP", "HP");
			ATK_TITLE_LABEL.text = UIManager.LocalizeKey("STATUS_ATK", "ATK");
			m_displayData.statusType = statusType;
			switch( statusType )
			{
			case 1:
				LV_TITLE_LABEL.text = UIManager.LocalizeKey("STATUS_LV_MAX", "MAXLv");
				break;
				
			case 0:
				LV_TITLE_LABEL.text = UIManager.LocalizeKey("STATUS_LV", "Lv");
				break;

			default:
				break;
			}
		}
	}

	/// <param name="_mmd">Mmd.</param>
	private void InitCommonStatus( monsterMasterData _mmd )
	{
		_setMonsterId(_mmd.MonsterId);
		
		int attribute = _mmd.Attribute;
		int attributeSub = _mmd.AttributeSub;
		int tribe = _mmd.Tribe;
		
		_setAttribute(attribute, attributeSub);

		if(m_customMonsterData != null)
		{
			tribe = m_customMonsterData.Tribe;
		}
		_setTribe(tribe);

		UIUtil.UISprite_SetSprite( m_genderIcon, MonsterManager.GetGenderIconName( _mmd.Gender ) );
		UIUtil.SetText( m_genderName, MonsterManager.GetGenderName( _mmd.Gender ));
	}
	

	/// <param name="_mmd">Mmd.</param>
	private void InitMonsterMaster( monsterMasterData _mmd )
	{
		var soul = masterDataManager.Instance.getSoulLimit( _mmd.MonsterId);

		_setStatusType( (int)STATUS_TYPE.STATUS_TYPE_MONSTER_MASTER );
		
		// LEVEL
		_setLevel(_mmd.MaxLevel, 0);		
		//Soul
		this._setSoul( soul );
		
		// HP
		int hp  = CalcMonster.CalcHp(_mmd.MonsterId, _mmd.MaxLevel);
		
		_setHP( hp );
		
		int plusHp = masterDataManager.Instance.getRiseHp(soul, _mmd.MonsterId);

		plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.AbilityId,           1, false);
		plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.SecretAbilityId1,    1, false);
		plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.RebirthAbilityId,    1, false);
		plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.ExAbilityId,         1, false);
		AbilityTable.AbilityData abilityData = MasterDataAssets.GetSoulAbilityRecord ( m_monsterMaster.SoulAbilityGroupId, this.m_displayData.soul );
		if( abilityData != null )
		{
			plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, abilityData.AbilityId, 1, false);
		}

		_setHPPlus( plusHp );
		
		// ATK
		int atk = CalcMonster.CalcAttack( _mmd.MonsterId, _mmd.MaxLevel );
		
		_setAtk( atk );
		
		int plusAtk = masterDataManager.Instance.getRiseAttack(soul, _mmd.MonsterId);

		plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.AbilityId, 2, false);
		plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.SecretAbilityId1, 2, false);
		plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.RebirthAbilityId, 2, false);
		plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.ExAbilityId, 2, false);
		abilityData = MasterDataAssets.GetSoulAbilityRecord ( m_monsterMaster.SoulAbilityGroupId, this.m_displayData.soul );
		if( abilityData != null )
		{
			plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, abilityData.AbilityId, 2, false);
		}

		_setAtkPlus( plusAtk );

		_setBerParam();
		
		m_rebirthInfoObject.SetActive (false);
		
		// 異能ランクテクスチャ設定.
		UIUtil.UISprite_SetSprite( m_realityTexture, string.Format( "ReaityIcon_{0:D4}", m_monsterMaster.BaseRare ) );
	}

	
	/// <param name="_umd">User monster data.</param>
	private void InitUserMonster( userMonsterData _umd )
	{
		_setStatusType((int)STATUS_TYPE.STATUS_TYPE_USER_MONSTER);
		
		// LEVEL
		_setLevel(_umd.Level + m_addLeve, _umd.LevelMax);
		
		//Soul
		this._setSoul( _umd.Souls );
		
		// unityで計算されていた分をclientの計算で算出するよう修正（仕様変更）
		AbilityTable.AbilityData abilityData = null;
		if( m_customMonsterData != null )
		{
			_setNowMaxHP( m_customMonsterData.NowHp, m_customMonsterData.MaxHp );
			_setHPPlus(0);
		}
		else
		{
			int hp  = CalcMonster.CalcHp(_umd.MonsterId, _umd.Level);
			
			_setHP(hp + m_addHp);
			
			int plusHp = masterDataManager.Instance.getRiseHp(_umd.Souls, _umd.MonsterId);
			
			//仕様変更で追加
			plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.AbilityId,        1, false);
			if( MonsterManager.IsAbilityUnlocked( _umd, m_monsterMaster.SecretAbilityId1) )
			{
				plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.SecretAbilityId1, 1, false);
			}
			plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.RebirthAbilityId, 1, false);
			plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, _umd.ExAbilityId, 1, false);
			abilityData = MasterDataAssets.GetSoulAbilityRecord ( m_monsterMaster.SoulAbilityGroupId, this.m_displayData.soul );
			if( abilityData != null )
			{
				plusHp += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, abilityData.AbilityId, 1, false);
			}
			
			_setHPPlus( plusHp );
		}
		
		if (m_customMonsterData != null)
		{
			_setAtk(m_customMonsterData.Attack + m_addAtk);
			_setAtkPlus(0);
		}
		else
		{
			int atk = CalcMonster.CalcAttack(_umd.MonsterId, _umd.Level);
			_setAtk(atk + m_addAtk);
			
			int plusAtk = masterDataManager.Instance.getRiseAttack(_umd.Souls, _umd.MonsterId);
			
			//仕様変更で追加
			plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.AbilityId, 2, false);
			if( MonsterManager.IsAbilityUnlocked( _umd, m_monsterMaster.SecretAbilityId1) )
			{
				plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.SecretAbilityId1, 2, false);
			}
			plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, m_monsterMaster.RebirthAbilityId, 2, false);
			plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, _umd.ExAbilityId, 2, false);
			if( abilityData == null )
			{
				abilityData = MasterDataAssets.GetSoulAbilityRecord ( m_monsterMaster.SoulAbilityGroupId, this.m_displayData.soul );
			}
			if( abilityData != null )
			{
				plusAtk += MonsterManager.GetAbilityStetasUpValue (m_monsterMaster.MonsterId, abilityData.AbilityId, 2, false);
			}
			
			_setAtkPlus( plusAtk );
		}

		_setBerParam();
		
		// リバース
		if(_umd.RebirthState == UserMonster.REBIRTH_STATE.NONE || _umd.RebirthState == UserMonster.REBIRTH_STATE.COMPLETE)
		{
			m_rebirthInfoObject.SetActive(false);
		}
		else
		{
			m_rebirthInfoObject.SetActive(true);
		}
		if(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableEVOLVE]== true)
		{
			m_rebirthInfoObject.SetActive(false);		
		}
		
		// 異能ランクテクスチャ設定.
		UIUtil.UISprite_SetSprite( m_realityTexture, string.Format( "ReaityIcon_{0:D4}", m_monsterMaster.BaseRare ) );

	}
	
	private void _setBerParam()
	{
		int hp = ((m_displayData.hp) - m_addHp);
		int pHp = (m_displayData.hp);
		int sHp = (pHp + m_displayData.hpPlus);

		bool isHyper = false;

		if(m_displayData.soul > masterDataManager.Instance.LIMIT_OVERLAPS)
		{
			isHyper = true;
		}

		float monsterMax = MonsterManager.GetMonsterMaxHp (m_monsterMaster.MonsterId, isHyper);
		float userMax = MonsterManager.Instance.AllMonsterMaxHp;

		monsterMax = System.Math.Max (monsterMax, hp);
		monsterMax = System.Math.Max (monsterMax, sHp);

		userMax = System.Math.Max (userMax, monsterMax);

		// HP にバーをセットする
		m_monsterNowHPBar.value		= hp   / userMax;
		m_monsterPlusHPBar.value	= pHp  / userMax;
		m_monsterSoulHPBar.value	= sHp  / userMax;
		m_monsterMaxHPBar.value		= monsterMax / userMax;
		
		int atk = (m_displayData.atk - m_addAtk);
		int pAtk = (m_displayData.atk);
		int sAtk = (pAtk + m_displayData.atkPlus);
		
		float monsterMaxAtk = MonsterManager.GetMonsterMaxAtk (m_monsterMaster.MonsterId, isHyper);
		float userMaxAtk = MonsterManager.Instance.AllMonsterMaxAtk;
		
		monsterMaxAtk = System.Math.Max (monsterMaxAtk, atk);
		monsterMaxAtk = System.Math.Max (monsterMaxAtk, sAtk);
		
		userMaxAtk = System.Math.Max (userMaxAtk, monsterMaxAtk);
		
		// ATK にバーをセットする
		m_monsterNowAtkBar.value	= atk   / userMaxAtk;
		m_monsterPlusAtkBar.value	= pAtk  / userMaxAtk;
		m_monsterSoulAtkBar.value	= sAtk  / userMaxAtk;
		m_monsterMaxAtkBar.value	= monsterMaxAtk / userMaxAtk;

		if(m_isMaxTeachingText == true &&
		   m_displayData.level == m_displayData.maxLevel &&
		   m_customMonsterData == null)
		{
			if(sHp != MonsterManager.GetMonsterMaxHp (m_monsterMaster.MonsterId, isHyper) || sAtk != MonsterManager.GetMonsterMaxAtk (m_monsterMaster.MonsterId, isHyper))
			{
				m_statusMaxTeachingObject.gameObject.SetActive(true);
			}
			else
			{
				m_statusMaxTeachingObject.gameObject.SetActive(false);
			}
		}
		else
		{
			m_statusMaxTeachingObject.gameObject.SetActive(false);
		}
	}

	public void SetHintButtonCollider( bool _enable )
	{
		if( m_hintBtnObject == null )
		{
			return;
		}
		BoxCollider collider = m_hintBtnObject.GetComponent<BoxCollider>();
		if( collider != null )
		{
			collider.enabled = _enable;
		}
	}
}
