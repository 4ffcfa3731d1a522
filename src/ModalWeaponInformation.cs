/*
 * Shows one weapon's details in a modal window: its image, rarity effects, attribute, soul-level
 * icons, skill and ability text, equip state, and a before/after comparison between two growth
 * records. Initialize works out the caller and the data source (a user weapon, another user's
 * weapon at a forced soul level, or master data only) from the argument dictionary. It then
 * resolves the master and growth records, fills the widgets, sets up both tab sets, and queues
 * animation clip names. Tab switches and startup push clip names into m_queueAnimationName.
 * LateUpdate starts them one at a time while m_animState is READY and sets END once the queue is
 * empty; END is also what lets SetUncloseable re-enable the close buttons. m_isLock and
 * m_uncloseable make Hide a no-op and block repeated clicks while another modal or a server
 * request is pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ModalWeaponInformation : UIWindow
{
	/// <summary>
	/// BEFORE shows the current or forced soul level's growth record; AFTER shows
	/// m_targetWpnGrowthMaster, the last or post-refine growth record.
	/// </summary>
	enum TAB_TYPE
	{
		BEFORE,
		AFTER,
	};

	/// <summary>
	/// These values are used directly as indices into goCategoryTabsOn, goCategoryTextWrap,
	/// goCategoryTabsOff and lbCategoryTabsOff, so SKILL must stay 0 and ABILITY 1.
	/// </summary>
	private enum CATEGORY_TAB_TYPE
	{
		SKILL = 0,
		ABILITY,
	};

	/// <summary>
	/// Passed as the last argument of every UIUtil.SetDisableButtonWithLabel call on the equip
	/// buttons.
	/// </summary>
	private const float TEXT_FLOAT_TIMER = 0.6f;

	// ロック状態を確認する間隔
	private const float LOCKCHECKTIME = 0.2f;

	#region SERIALIZE

	/// <summary>
	/// SetUncloseable disables both close buttons until its wait ends and the animation queue
	/// reaches END; OnFinal resets their tweens.
	/// </summary>
	[HeaderAttribute("Button")]
	[SerializeField]	private GameObject	m_closeBtn;
	[SerializeField]	private GameObject	m_close2Btn;
	[SerializeField]	private GameObject	m_equipBtn;

	[SerializeField][HeaderAttribute("For Weapon ,Effects")]
	private UIPanel			m_panel;
	/// <summary>
	/// comWeaponTexture holds the before image and comSoulMaxWeaponTexture the after image; the
	/// after image is only assigned when the two growth records have different ImageId values. The
	/// glow textures mirror whichever image sits in the matching main texture.
	/// </summary>
	[SerializeField]	private UITexture	comWeaponTexture	= null;
	[SerializeField]	private UITexture	comWeaponSoulGlowTexture = null;
	[SerializeField]	private UITexture	comSoulMaxWeaponTexture = null;
	[SerializeField]	private UITexture	comSoulMaxWeaponSoulGlowTexture	= null;
	[SerializeField]	private GameObject	m_rock	;
	[SerializeField]	private GameObject	m_rootWidgetSkillPattern	;
	[SerializeField]	private GameObject	m_rarityEffectTop	;
	/// <summary>
	/// Must hold exactly 3 effects, one each for rarity 4, 5 and 6; rarity 7 reuses the rarity 6
	/// slot.
	/// </summary>
	[SerializeField]	private GameObject[]	m_rarityEffects	;
	[SerializeField]	private UISprite	m_attributeSpr	;
	[SerializeField]	private GameObject	goSoulIconWrap;
	/// <summary>
	/// Filled by WeaponManager.SetSoulIconSprite for the current soul level, the foreground set
	/// with false and the back set with true.
	/// </summary>
	[SerializeField]	private UISprite[]	m_soulIconsSpr;
	[SerializeField]	private UISprite[]	m_soulIconsBackSpr;
	[SerializeField]	private UITexture	txSoulMaster;
	[SerializeField]	private UISprite	m_skillTypeIconSpr	;
	[SerializeField]	private UILabel		m_skillTypeIconLabel	;
	[SerializeField]	private UILabel		m_wpnNameLabel	;
	/// <summary>
	/// Must hold exactly 4 objects, one for each rarity from 4 to 7.
	/// </summary>
	[SerializeField]	private GameObject[]	m_rarityNumbers	;
	[SerializeField]	private UILabel		m_description	;
	[SerializeField]	private UILabel		m_abilityDescription	;
	[SerializeField]	private UILabel		m_skillUseCnt	;
	[SerializeField]	private UILabel		m_skillCooldownTurn	;
	[SerializeField]	private GameObject	m_skillMovieBtn	;
	[SerializeField]	private GameObject	m_rootWidgetMonsterIconLight	;
	[SerializeField]	private UILabel		m_noMonsterLabel	;
	[SerializeField]	private UILabel		m_monsterEquippedLabel	;
	[SerializeField]	private UILabel		m_equipLabel	;

	[SerializeField]	private GameObject	m_equipWrap	;
	[SerializeField]	private GameObject	m_singleEquipBtnsTop	;

	[SerializeField]	private GameObject	m_doubleEquipBtnsTop	;

	[SerializeField]	private UILabel		m_otherLabel	;
	[SerializeField]	private GameObject	m_otherEquipBtn	;
	[SerializeField]	private UISprite	m_background	;
	[SerializeField]	private GameObject	m_rootWishMonster	;
	[SerializeField]	private UILabel		m_wishMonsterLabel	;

	[SerializeField]	private GameObject	m_monsterIconDesignated	;
	[SerializeField]	private UITexture	m_monsterIconDesignatedTexture	;

	[SerializeField][HeaderAttribute("Tabs")]
	private GameObject m_tabTop;

	[SerializeField]	private GameObject	m_beforeTabBtn	= null;
	[SerializeField]	private UILabel		m_beforeTabText	= null;
	[SerializeField]	private GameObject	m_afterTabBtn	= null;
	[SerializeField]	private UILabel		m_afterTabText	= null;


	// 覚醒時に利用するディスプレイ
	[SerializeField][HeaderAttribute("For animations")]
	private GameObject m_skillUseCnt_eff;
	[SerializeField]	private GameObject	m_skillCooldownTurn_eff	= null;

	[SerializeField]	private UILabel		m_description_aft = null;
	[SerializeField]	private UILabel		m_abilityDescription_aft = null;
	/// <summary>
	/// The _bef and _aft labels are hidden by StopAnimationQueue. The animation clips are left to
	/// show them, while the number tweens write to the main labels m_skillUseCnt and
	/// m_skillCooldownTurn.
	/// </summary>
	[SerializeField]	private UILabel		m_skillUseCnt_bef = null;
	[SerializeField]	private UILabel		m_skillUseCnt_aft = null;
	[SerializeField]	private UILabel		m_skillCooldownTurn_bef	= null;
	[SerializeField]	private UILabel		m_skillCooldownTurn_aft	= null;

	[SerializeField][HeaderAttribute("Skill&AbilityCategoryInfo")]
	private GameObject[]	goCategoryTextWrap	= null;
	[SerializeField]	private GameObject[]	goCategoryTabsOn	= null;
	[SerializeField]	private GameObject[]	goCategoryTabsOff	= null;
	[SerializeField]	private	UILabel[]		lbCategoryTabsOff = null;

	/// <summary>
	/// Only one of the texture or the sprite is activated, chosen by EquipType 3 or 4 in
	/// SetBaseWeaponInfo; the label is set for any positive EquipType.
	/// </summary>
	[SerializeField]	private UITexture	txWeaponEquipCondition	= null;
	[SerializeField]	private UISprite	spWeaponEquipCondition	= null;
	[SerializeField]	private UILabel		lbWeaponEquipCondition	= null;

	/// <summary>
	/// Applied to m_background whenever a shop-like caller hides the equip area.
	/// </summary>
	[SerializeField]
	private Vector2 m_backgroundShopSize = new Vector2(640f, 820f);

	#region FIELD

	// 武器生データ
	private UserWeaponData				m_usrWpnData			= null;
	/// <summary>
	/// Resolved in InitializeDictionary, either from the user weapon's Master or from WeaponManager
	/// by id. Most Setter methods return early when it is null.
	/// </summary>
	private WeaponMasterCache			m_wpnMaster				= null;
	// 画面側もらうデータ
	private WeaponGrowthMasterCache		m_targetWpnGrowthMaster	= null;
	// 変更前に使うデータ
	private WeaponGrowthMasterCache		m_beforeWpnGrowthMaster	= null;
	// 装着 or 解除予定のモンスターのデータ
	private userMonsterData				m_wishEquipMonster			= null;

	/// <summary>
	/// Created once in Initialize and kept across later calls; SetBaseWeaponSkillWidget does
	/// nothing while it is null.
	/// </summary>
	private WidgetSkillPattern			m_widgetSkillPattern	= null;
	private MonsterIconLight			m_monsterIconLight		= null;
	private MonsterAuraCombo			FX_MonsterAura			= null;

	private ParticleRenderQueue			comAuraFront			= null;
	private ParticleRenderQueue			comAuraMiddle			= null;
	private ParticleRenderQueue			comAuraBottom			= null;

	// 誰が武器情報を呼ぶかを確認する
	private FROM_WHERE fromWhere = FROM_WHERE.NONE;
	/// <summary>
	/// Set by SetFromWhere from the first matching key in the data dictionary; Initialize switches
	/// on it to pick layout and starting tab.
	/// </summary>
	public enum FROM_WHERE
	{
		NONE				= 0,	// 未初期化
		MONSTER_CAMP,		// ・モンスター＞所持武器から、武器詳細
		MONSTER_ALBUM,		// ★
		GACHA,				// ・ガチャ＞ガチャ結果後、ドロップアイテムの一つから、武器詳細
		GACHA_TOP,			// ・オススメの武器から、武器詳細
		SHOP_DETAIL,		// ・武器の購入画面から、武器詳細
		WINDOW_DROP_ITEM,	// ・デバッグメニュー＞ドロップウィンドウで確認
		MULTI,
		BATTLE_RESULT,

		SCREEN_EVOLVE,
		PARTY_SELECT,
		QUEST_PARTY_SELECT,
		QUEST_PARTY_EDIT,
		SCREEN_REBIRTH,
		QUEST_PARTY_EDIT_TUTO_STAGE3,
		OTHER_USER_PARTY,
		AFTER_EXCHANGE,
		WORKSHOP_REFINE,// ・武器工房での覚醒
	}

	private Action StateAction = null;

	// 武器情報蓄積のタイプ
	private enum INFO_TYPE
	{
		/// <summary>
		/// Chosen in InitializeDictionary. SetBaseWeaponInfo reads the image from cached user data
		/// for USER_WEAPON and through LoadWeaponImage for the other two.
		/// </summary>
		NONE,				// 未初期化
		USER_WEAPON,		// 生武器情報
		OTHER_USER_WEAPON,	// 他のユーザーの武器
		WEAPON_MASTER,		// 武器情報のマスターデータ
	}
	private INFO_TYPE infoType = INFO_TYPE.NONE;

	// 武器タブを変更内容を確認するには使う
	private TAB_TYPE m_selectTabType;

	/// <summary>
	/// Read from the "UncloseableTime" key with a default of -1, so the close lock is only started
	/// when the caller passes a positive time. m_uncloseable stays true while SetUncloseable runs.
	/// </summary>
	private float	m_uncloseableTime	= 0;
	private bool	m_uncloseable		= false;
	/// <summary>
	/// Set when OnEquip hides an open ModalMonsterList; OnFinal then reopens the monster list on
	/// its weapon tab.
	/// </summary>
	private bool	m_forceClosedMonsterList	= false;

	/// <summary>
	/// Reset to false in Initialize and passed to SwitchWeaponData by the BEFORE tab, so that tab
	/// shows the forced or current growth record rather than the target one.
	/// </summary>
	private bool	m_isGachaResult		= false;
	/// <summary>
	/// Set while a monster-information modal or the unequip request is pending; Hide, OnEquip,
	/// OnUnEquip and OnClickedMonster do nothing while it is set.
	/// </summary>
	private bool	m_isLock			= false;

	// アビリティを持っているか
	private bool	m_haveAbility		= false;

	//覚醒アニメーション回数
	private	int	m_soulUpAnimCnt;
	//強制soulLv
	private int	m_forceDispSoul;
	//武器工房の結果。覚醒Lvを取得する
	private int m_afterRefineSoul;

	//画像ロード用の覚醒Lv
	private int m_imageSoul;

	/// <summary>
	/// m_refineNeedAssetInfo and exchangeRewardData are read from the data dictionary.
	/// m_refineBtnCallbackAction comes from "cbExchangeExec" and is only invoked by OnTapBtnRefine
	/// after the confirmation succeeds.
	/// </summary>
	private List<AssetData>	m_refineNeedAssetInfo = null;
	private Action m_refineBtnCallbackAction = null;
	private ExchangeRewardData exchangeRewardData = null;
	private bool m_busyInGuildWar = false;

	private UISprite[,] skillPattern_base = null;
	private UISprite[,] skillPattern_figure = null;

	/// <summary>
	/// READY lets LateUpdate pull clips from the queue and END means nothing is left to play;
	/// SetUncloseable waits for END before re-enabling the close buttons.
	/// </summary>
	private ANIM_STATE m_animState = ANIM_STATE.NONE;
	#endregion

	/// <summary>
	/// The clip queued for every kind except WEAPON_IMAGE when no user weapon data is present.
	/// </summary>
	private const string ANIM_NAME_WPN_DEFAULT		= "Weapon_Info_default";


	/// <summary>
	/// The order of the steps below matters. fromWhere must be known before the layout switch, the
	/// growth records must exist before CheckHaveAbility, and m_haveAbility must be set before any
	/// SwitchWeaponData call fills the ability text.
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// base.Initialize で data に値が保存されるため、UI 関連情報を初期化する
		SetPanelDepthByParent(m_panel ,1);

		// Per-view state is cleared before the new data is read so that values from an earlier
		// Initialize on this instance do not carry over.
		m_usrWpnData	= null;
		m_wpnMaster		= null;

		m_forceClosedMonsterList = false;
		m_isLock		= false;
		m_isGachaResult	= false;

		// 0 means the AFTER tab has not yet been shown; AddQueueAnimationSoulUp then compares
		// against the passed-in before record instead of the target record.
		m_soulUpAnimCnt	= 0;

		// スキルパターンウィジットの作成
		if( m_widgetSkillPattern == null )
		{
			// The loaded widget is attached under m_rootWidgetSkillPattern without being
			// instantiated again.
			WidgetSkillPattern created	= UIManager.LoadCommonWidget("WidgetSkillPattern", null, null, true) as WidgetSkillPattern;
			NGUITools.AddChildWithoutInstantiate(m_rootWidgetSkillPattern, created.gameObject);
			m_widgetSkillPattern = created;
		}
		// With no data only the skill widget exists; no weapon is resolved and the animation state
		// is left as it was.
		if( data == null ) {
			return;
		}

		SetFromWhere( data );

		// Returns false only when there is no user weapon and no positive WeaponId;
		// InitializeDictionary has already hidden the window in that case.
		if( InitializeDictionary( data ) == false ){ return; }

		// 武器を閲覧する前、共通配置から配置を切り替え
		SetBaseWeaponInfo();

		// Needs m_targetWpnGrowthMaster from InitializeDictionary, and must run before
		// SwitchWeaponData because SetBaseWeaponAbilityWidget skips its work while m_haveAbility
		// is false.
		CheckHaveAbility();

		// These callers hide the tab bar, which makes the forced SwitchTab in InitTab return
		// early, so the SwitchWeaponData call here is what fills the skill and ability widgets.
		// GACHA_TOP passes true and shows the target growth record; OTHER_USER_PARTY passes false
		// and shows the forced soul level when ForceDispSoul is positive.
		switch (fromWhere) {
		case FROM_WHERE.GACHA_TOP:
		case FROM_WHERE.WINDOW_DROP_ITEM:
			ShowMonsterAura(true);

			m_selectTabType = TAB_TYPE.AFTER;
			m_tabTop.SetActive(false);

			m_equipWrap.SetActive(false);
			m_background.width = (int)m_backgroundShopSize.x;
			m_background.height = (int)m_backgroundShopSize.y;

			SwitchWeaponData(true);
			break;
		case FROM_WHERE.OTHER_USER_PARTY:
			ShowMonsterAura(true);

			m_selectTabType = TAB_TYPE.AFTER;
			m_tabTop.SetActive(false);

			m_equipWrap.SetActive(false);
			m_background.width = (int)m_backgroundShopSize.x;
			m_background.height = (int)m_backgroundShopSize.y;

			SwitchWeaponData(false);
			break;
		// These callers keep the tab bar that SetBaseWeaponInfo activated, so InitTab's forced
		// SwitchTab redraws on top of the before-state data filled here.
		case FROM_WHERE.SHOP_DETAIL:
		case FROM_WHERE.BATTLE_RESULT:		//	戦闘結果・ドロップ報酬
		case FROM_WHERE.WORKSHOP_REFINE:		//工房からの場合。
			ShowMonsterAura(true);

			m_equipWrap.SetActive(false);
			m_background.width = (int)m_backgroundShopSize.x;
			m_background.height = (int)m_backgroundShopSize.y;

			SwitchWeaponData(false);
			break;
		case FROM_WHERE.MONSTER_ALBUM:
			ShowMonsterAura(false);
			break;
		case FROM_WHERE.NONE:
		case FROM_WHERE.MONSTER_CAMP:
		case FROM_WHERE.GACHA:
		case FROM_WHERE.MULTI:
		case FROM_WHERE.SCREEN_EVOLVE:
		case FROM_WHERE.SCREEN_REBIRTH:
			ShowMonsterAura(true);

			break;
		case FROM_WHERE.PARTY_SELECT:
		case FROM_WHERE.QUEST_PARTY_SELECT:
		case FROM_WHERE.QUEST_PARTY_EDIT:
			ShowMonsterAura(true);
			break;
		case FROM_WHERE.QUEST_PARTY_EDIT_TUTO_STAGE3:
			ShowMonsterAura(true);
			break;
		}

		// InitTab forces a SwitchTab even when the tab is unchanged, which queues clips;
		// InitCategoryTab picks the starting skill or ability pane.
		InitTab();
		InitCategoryTab();

		// 画面起動アニメーション
		StopAnimationQueue();
		// StopAnimationQueue just above dropped whatever SwitchTab queued and reset the labels.
		// The opening sequence therefore holds only these three kinds, and only when a before
		// record exists, either passed in by the caller or set by a SwitchTab to AFTER.
		if (m_beforeWpnGrowthMaster != null) {
			AddQueueAnimationSoulUp(ANIM_KIND.DESCRIPTION_NUM);
			AddQueueAnimationSoulUp(ANIM_KIND.LIMIT_NUM);
			AddQueueAnimationSoulUp(ANIM_KIND.TURN_NUM);
		}
		// With nothing queued the state goes straight to END, which lets a pending SetUncloseable
		// re-enable the close buttons once its timer has elapsed.
		if (m_queueAnimationName.Count == 0) {
			m_animState = ANIM_STATE.END;
		} else {
			m_animState = ANIM_STATE.READY;
		}

	}

	public override void OnFinal()
	{
		// アセットを解除
		comWeaponTexture.mainTexture = null;
		// Releases the image references held by the window's textures before it closes.
		comSoulMaxWeaponTexture.mainTexture = null;

		UIUtil.ResetTween (m_closeBtn);
		UIUtil.ResetTween (m_close2Btn);

		// Set by OnEquip when it hid ModalMonsterList. The list is reopened with its weapon tab
		// forced active, and the gesture block that OnEquip set on the monster-manage screen is
		// cleared.
		if (m_forceClosedMonsterList) {
			UIBase current = UIManager.CurrentScreen ();
			if (current != null && current.GetType () == typeof(ScreenMonsterManage)) {
				GestureManager.Instance.IsOtherUI = false;
			}

			// モンスター一覧を開き直す
			UIBase window = UIManager.GetWindowLike ("ScreenMonsterManage");
			// The cast relies on GetWindowLike("ScreenMonsterManage") returning a
			// ScreenMonsterManage instance.
			if (window != null) { 
				ScreenMonsterManage screen = (ScreenMonsterManage)window;
				Dictionary<string, object> args = new Dictionary<string, object> () {
					{ "DefaultTabWpn", true },
					{ "forceTabActive", true },
				};
				screen.OpenModalMonsterList (args);
			}
		}

		base.OnFinal();
	}

	/// <summary>
	/// Closing is ignored while the uncloseable timer or a pending modal or request lock is active.
	/// Otherwise the tweens and the animation queue are stopped before the base class hides the
	/// window.
	/// </summary>
	public override void Hide()
	{
		if(m_uncloseable || m_isLock)	{return;}
		iTween.StopByName(gameObject, GetHashCode().ToString());
		StopAnimationQueue();
		base.Hide();
	}

	/// <summary>
	/// Picks the data source in priority order. A userWeaponData entry wins, and its WeaponId
	/// replaces the "WeaponId" argument. Without it, a positive WeaponId together with a positive
	/// ForceDispSoul means another user's weapon; for example WeaponId 120 with ForceDispSoul 3
	/// gives OTHER_USER_WEAPON, while WeaponId 120 with ForceDispSoul 0 gives WEAPON_MASTER.
	/// </summary>
	private bool InitializeDictionary( Dictionary<string, object> data )
	{
		// 引数から取得
		m_usrWpnData = UIUtil.GetData<UserWeaponData>(data, "userWeaponData", null);
		// Soul level forced by the caller; 0 means none, and SwitchWeaponData, CheckHaveAbility
		// and _SetBaseWeaponInfoByMaster then fall back to other records.
		m_forceDispSoul	= UIUtil.GetData<int>( data ,"ForceDispSoul",0);

		m_refineNeedAssetInfo = UIUtil.GetData<List<AssetData>>( data, "RefineData", null );
		m_refineBtnCallbackAction = UIUtil.GetData<Action>( data, "cbExchangeExec", null );

		m_afterRefineSoul = UIUtil.GetData<int>(data,"AfterRefineSoul",0);
		exchangeRewardData = UIUtil.GetData<ExchangeRewardData> (data, "ExchangeRewardData", null);
		int w_id = UIUtil.GetData<int>(data, "WeaponId", 0);
		if (m_usrWpnData != null)
		{
			infoType	= INFO_TYPE.USER_WEAPON;
			m_wpnMaster	= m_usrWpnData.Master;
			w_id = m_usrWpnData.WeaponId;
		}
		else if ( w_id > 0 && m_forceDispSoul > 0)
		{
			// 他のユーザーの武器情報
			infoType	= INFO_TYPE.OTHER_USER_WEAPON;
			m_wpnMaster	= Singleton<WeaponManager>.Instance.GetWeaponMaster(w_id);
		}
		else
		{
			// 武器データなし（武器マスター情報）
			if( w_id <= 0 )
			{
				// No weapon could be identified, so the window hides itself and Initialize stops.
				Debug.LogError("not initialized Weapon param");
				Hide();
				return false;
			}
			infoType	= INFO_TYPE.WEAPON_MASTER;
			m_wpnMaster	= Singleton<WeaponManager>.Instance.GetWeaponMaster(w_id);
		}
		// The monster the weapon is meant to be equipped to; SetEquipBtn and OnEquip change their
		// labels and actions when it is present.
		m_wishEquipMonster = UIUtil.GetData<userMonsterData>(data, "WishEquipMonster", null);

		// With AfterRefineSoul 0 the target is the weapon's last growth record. A value such as 4
		// selects the growth record at soul level 4 and relabels the after tab for the refine
		// result.
		if (m_afterRefineSoul == 0) {
			m_targetWpnGrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMasterLast (w_id);
		} else {
			m_targetWpnGrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster (w_id, m_afterRefineSoul);
			UIUtil.SetText( m_afterTabText ,UIManager.LocalizeKey("WEAPON_TAB_TEXT_AFTER_REFINE") );//変更後ラベルを設定する。
		}
		m_beforeWpnGrowthMaster = UIUtil.GetData<WeaponGrowthMasterCache>(data, "beforeWpnGrowthMaster", null);

		// Read from m_data, the dictionary stored by base.Initialize.
		m_uncloseableTime = UIUtil.GetData<float>(m_data ,"UncloseableTime", -1f);
		if (m_uncloseableTime  > 0) {
			StartCoroutine(SetUncloseable(m_uncloseableTime));
		}
		//ギルド戦中
		m_busyInGuildWar = UIUtil.GetData<bool> (m_data, "BusyInGuildWar", false);
		return true;
	}

	private void ShowMonsterAura(bool isVisible) {
	}


	#region Setter
	// 武器の画面情報更新
	private void SetBaseWeaponInfo()
	{
		// Without a master record nothing is drawn, including the tab bar, which keeps whatever
		// state it had.
		if(m_wpnMaster == null)	{ return; }

		MonsterManager.SetMonsterRockTable(m_wpnMaster.Rarity, m_rock.GetComponent<UITexture>());

		switch( infoType )
		{
		case INFO_TYPE.OTHER_USER_WEAPON:
		case INFO_TYPE.WEAPON_MASTER:
			// 武器のマスターデータから表示
			_SetBaseWeaponInfoByMaster();
			// Both data sources start on the BEFORE tab with the tab bar visible; Initialize then
			// hides the bar for shop-like callers.
			m_tabTop.SetActive(true);
			m_selectTabType = TAB_TYPE.BEFORE;
			break;

		case INFO_TYPE.USER_WEAPON:
			// 武器の生データから表示
			_SetBaseWeaponInfoByUser();
			m_tabTop.SetActive(true);
			m_selectTabType = TAB_TYPE.BEFORE;
			break;
		}


		MonsterManager.SetAttributeSprite(m_wpnMaster.Attribute, m_attributeSpr);

		// Example: rarity 5 lights m_rarityEffects[1] and m_rarityNumbers[1]. Rarity 3 or lower
		// lights no effect and no number and leaves both arrays as they were.
		int rarityId = m_wpnMaster.Rarity;

		// A length mismatch logs an error and returns, which also skips the movie button and
		// equip-condition setup further down.
		if (rarityId >= 4 && rarityId <= 7) {
			if (m_rarityEffects.Length != 3) {
				Debug.LogError ("m_rarityEffects length 3 != " + m_rarityEffects.Length);
				return;
			}

			// ★4以上なら存在する分だけオンにする
			if (rarityId == 7) {
				// Rarity 7 maps to the third effect slot, so it shows the same effect as rarity 6.
				rarityId = 6; // ★7の場合は使わないエフェクトのためセット
			}

			for (int i = 0; i < m_rarityEffects.Length; i++) {
				// Only the slot at index rarity − 4 is active; its particle colour is set from the
				// weapon attribute and the particle restarts from empty.
				var enabled = (i == rarityId - 4);
				m_rarityEffects [i].SetActive (enabled);

				if (enabled) {
					ParticleSystem particle = m_rarityEffects [i].GetComponent<ParticleSystem> ();
					ParticleColorChange fxColor = m_rarityEffects [i].GetComponent<ParticleColorChange> ();
					fxColor.changeColor ((monsterMasterData.MONSTER_ATTRIBUTE)(m_wpnMaster.Attribute), monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE);
					particle.Stop ();
					particle.Clear ();
					particle.Play ();
				}
			}
		}

		// Restored because the effect block may have changed 7 to 6; the number objects need the
		// real rarity, so rarity 7 lights m_rarityNumbers[3].
		rarityId = m_wpnMaster.Rarity;
		if (rarityId >= 4 && rarityId <= 7) {
			if (m_rarityNumbers.Length != 4) {
				Debug.LogError ("m_rarityNumbers length 4 != " + m_rarityNumbers.Length);
				return;
			}

			for (int i = 0; i < m_rarityNumbers.Length; i++) {
				m_rarityNumbers [i].SetActive (i == rarityId - 4);
			}
		}

		// The same platform and feature-flag test that OnSkillVideo uses, so the button is shown
		// only when the URL kind that the press would open is valid.
		if(	DeviceBridge.Platfortm != DeviceBridge.PLATFORM.AMAZON &&
			masterDataManager.Instance.isEnableWeapon(masterDataManager.CTRL_WEAPON.MOVIE_PLAYER))
		{
			m_skillMovieBtn.SetActive(m_wpnMaster.IsValidMovieFileUrl);
		}
		else
		{
			m_skillMovieBtn.SetActive(m_wpnMaster.IsValidMovieUrl);
		}

		// モンスター固有じゃない
		m_monsterIconDesignated.SetActive (false);
		// Weapons tied to a monster category show that monster's icon. The user's own monster of
		// that category is used when there is one; otherwise the master entry with the highest
		// EvolutionStep is used.
		var categoryId = m_wpnMaster.MonsterCategoryId;
		if (categoryId > 0) {
			userMonsterData userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory (categoryId);
			var monsterId = 0;
			if (userMonsterData == null) {
				// 所持なし、カテゴリを取って、一番進化したモンスターを取得
				List<monsterMasterData> monsterList =  masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId (categoryId);
				// Ties keep the first monster found. If every step is 0 or the list is empty,
				// monsterId stays 0 and the designated icon stays hidden.
				int Lv = 0;
				foreach (var monster in monsterList) {
					if (Lv < monster.EvolutionStep) {
						Lv = monster.EvolutionStep;
						monsterId = monster.MonsterId;
					}
				}
			} else {
				monsterId = userMonsterData.MonsterId;
			}

			if (monsterId > 0) {
				m_monsterIconDesignated.SetActive (true);
				MonsterManager.SetMonsterIconTexture (monsterId, m_monsterIconDesignatedTexture);

				UIUtil.LocalizeLabel (lbWeaponEquipCondition, "WEAPON_DESIGNATED", false);
			}
		} else if (m_wpnMaster.EquipType > 0) {
			// EquipValue is a tribe for type 3 and an attribute number for type 4, for example
			// attribute 2 selects sprite "MonsterAttribute_2". Other positive types only get the
			// label.
			switch (m_wpnMaster.EquipType) {
			case 3:
				txWeaponEquipCondition.gameObject.SetActive (true);
				MonsterManager.SetTribeTexture (m_wpnMaster.EquipValue, txWeaponEquipCondition);
				break;
			case 4:
				spWeaponEquipCondition.gameObject.SetActive (true);
				// 属性画像
				UIUtil.SetSprite (spWeaponEquipCondition, "MonsterAttribute_" + m_wpnMaster.EquipValue);
				break;
			}

			// The localisation key comes from the type number, for example EquipType 3 reads
			// "WEAPON_EQUIP_TYPE_3".
			UIUtil.LocalizeLabel (lbWeaponEquipCondition, string.Format (("WEAPON_EQUIP_TYPE_{0}"), m_wpnMaster.EquipType), false);
		}
	}

	/// <summary>
	/// スキルの画面情報更新
	/// </summary>
	private void SetBaseWeaponSkillWidget( WeaponGrowthMasterCache wgm )
	{
		// Fills the skill pattern, description, use count, cooldown, name and soul display from
		// one growth record; SwitchWeaponData picks which record.
		if( m_widgetSkillPattern == null ) { return; }

		WeaponActionSkillMasterCache skillCache	= wgm.SkillMaster;
		
		m_widgetSkillPattern.SetSkillPatternForWeapon( skillCache, true );
		m_description.text = skillCache.Description;
		m_skillUseCnt.text = WeaponActionSkillMasterCache.LimitNumString( skillCache.LimitNum );
		m_skillCooldownTurn.text = skillCache.ChargeTurn.ToString();
		m_wpnNameLabel.text = wgm.WpnName;
		// Soul levels up to the WEAPON_SOUL_MAX constant are drawn as icon rows; a higher soul
		// level replaces the rows with the "Weapon_Master" texture.
		if(	wgm.Soul <= masterDataManager.Instance.GetConstNumber(
												masterDataManager.CONST_ID.WEAPON_SOUL_MAX,
												string.Empty))
		{
			UIUtil.SetActive( goSoulIconWrap, true );
			UIUtil.SetActive( txSoulMaster.gameObject, false );
			WeaponManager.SetSoulIconSprite( wgm.Soul ,m_soulIconsSpr, false );
			WeaponManager.SetSoulIconSprite( wgm.Soul ,m_soulIconsBackSpr, true );
		}
		else
		{
			txSoulMaster.mainTexture	= AssetManager.GetGeneralTexture("Weapon_Master");
			UIUtil.SetActive( txSoulMaster.gameObject ,true );
			UIUtil.SetActive( goSoulIconWrap         ,false );
		}
		// スキルタイプのアイコン
		WeaponManager.SetSkillIconTexture( skillCache ,m_skillTypeIconSpr ,m_skillTypeIconLabel );
	}

	/// <summary>
	/// Skipped entirely when neither growth record has an ability, so m_abilityDescription keeps
	/// its previous text.
	/// </summary>
	private void SetBaseWeaponAbilityWidget( WeaponGrowthMasterCache wgm )
	{
		if (!m_haveAbility) {
			return;
		}
		UIUtil.SetText (m_abilityDescription ,GetAbilityDescription (wgm.AbilityId));
	}

	/// <summary>
	/// Picks the before record with the same priority as SwitchWeaponData(false): forced soul
	/// level, then the user's current growth, then the target. The weapon counts as having an
	/// ability if either record has a positive AbilityId.
	/// </summary>
	private void CheckHaveAbility ()
	{
		// Uses m_wpnMaster.WpnId when ForceDispSoul is positive, so it depends on
		// InitializeDictionary having resolved the master.
		WeaponGrowthMasterCache beforeWeaponGrowthMasterCache = null;
		if (m_forceDispSoul > 0) {
			beforeWeaponGrowthMasterCache = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster (m_wpnMaster.WpnId, m_forceDispSoul);
		}
		else if (m_usrWpnData != null) {
			beforeWeaponGrowthMasterCache = m_usrWpnData.GrowthMaster;
		}
		else {
			beforeWeaponGrowthMasterCache = m_targetWpnGrowthMaster;
		}
		WeaponGrowthMasterCache afterWeaponGrowthMasterCache = m_targetWpnGrowthMaster;
		if ((beforeWeaponGrowthMasterCache != null && beforeWeaponGrowthMasterCache.AbilityId > 0) ||
			(afterWeaponGrowthMasterCache != null && afterWeaponGrowthMasterCache.AbilityId > 0) ) {
			m_haveAbility = true;
		}
	}

	/// <summary>
	/// Used for master-only and other-user weapons; soul level 1 is shown unless the caller forced
	/// a level.
	/// </summary>
	private void _SetBaseWeaponInfoByMaster () {
		if (m_wpnMaster == null) {
			return;
		}

		// Example: ForceDispSoul 3 loads the soul 3 image, and ForceDispSoul 0 loads the soul 1
		// image.
		int soul = 1;
		if (m_forceDispSoul > 0) {
			soul = m_forceDispSoul;
		}

		LoadWeaponImage (soul);
	}

	/// <summary>
	/// 画像ロード必要であれば。
	/// </summary>
	/// <param name="soul"> Soul. </param>
	private void LoadWeaponImage(int soul){
		// Local textures are used only when the images for both the requested soul level and the
		// target soul level exist. Otherwise the weapon's asset bundle is requested and the images
		// are set in AssetReqSuccess.
		if( m_wpnMaster == null) { return; }

		if( AssetManager.IsWeaponTextureExist(m_wpnMaster.WpnId, soul) == true //武器画像があるかを確認する
			&& AssetManager.IsWeaponTextureExist(m_wpnMaster.WpnId, m_targetWpnGrowthMaster.Soul) == true ) {
			AssetManager.SetWeaponTexture (m_wpnMaster.WpnId, comWeaponTexture, true, soul);

			WeaponGrowthMasterCache before = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster( m_wpnMaster.WpnId ,soul );

			// The after texture is filled only when the two soul levels use different images,
			// which is what SwitchTab checks to decide whether the image-change clips run.
			if( before.ImageId != m_targetWpnGrowthMaster.ImageId ) {
				AssetManager.SetWeaponTexture (m_wpnMaster.WpnId, comSoulMaxWeaponTexture, true, m_targetWpnGrowthMaster.Soul);
			}

		} else {
			//weapontextureがなければアセットをダウンロードして、再ロードする。
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary.Add ("abWpnId", m_wpnMaster.WpnId );
			// Kept for AssetReqSuccess, which receives no arguments from the request.
			m_imageSoul = soul;	

			// APIAgent calls back by method name, so "AssetReqSuccess" and "AssetReqFail" must
			// keep matching the method names below.
			APIAgent.Instance.Access( APIAccessId.ID.WEAPON_ASSETBUNDLE, this, "AssetReqSuccess", "AssetReqFail", param, false );	
		}
	}

	/// <summary>
	/// Repeats the texture assignment of LoadWeaponImage using the soul level stored before the
	/// request.
	/// </summary>
	private void AssetReqSuccess(){
		AssetManager.SetWeaponTexture (m_wpnMaster.WpnId, comWeaponTexture, true, m_imageSoul );

		WeaponGrowthMasterCache before = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster( m_wpnMaster.WpnId ,m_imageSoul );

		if( before.ImageId != m_targetWpnGrowthMaster.ImageId ) {
			AssetManager.SetWeaponTexture (m_wpnMaster.WpnId, comSoulMaxWeaponTexture, true, m_targetWpnGrowthMaster.Soul );
		}
	}

	/// <summary>
	/// On failure the textures keep whatever they held before, so the image area stays as it was.
	/// </summary>
	private void AssetReqFail(){
		//失敗したら、表示できない。
	}

	/// <summary>
	/// 武器の画面情報更新
	/// </summary>
	private void _SetBaseWeaponInfoByUser()
	{
		// Draws from cached textures for the user weapon, then fills the equip area.
		if(m_wpnMaster == null || m_usrWpnData == null)	{ return; }

		// 武器画像のセット
		AssetManager.WeaponTexture tex = AssetManager.Instance.GetWeaponTextureFromCache( m_wpnMaster.WpnId ,m_usrWpnData.Soul ,true);
		// The glow texture shows the same image as the main one.
		comWeaponTexture.mainTexture = tex.tex;
		comWeaponSoulGlowTexture.mainTexture = tex.tex;

		WeaponGrowthMasterCache before = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster( m_wpnMaster.WpnId ,m_usrWpnData.Soul );
		AssetManager.WeaponTexture afterTex = AssetManager.Instance.GetWeaponTextureFromCache( m_wpnMaster.WpnId ,m_targetWpnGrowthMaster.Soul ,true);

		// The after image and its glow are assigned only when the target soul level uses a
		// different image.
		if( before.ImageId != m_targetWpnGrowthMaster.ImageId ) {
			comSoulMaxWeaponTexture.mainTexture = afterTex.tex;
			comSoulMaxWeaponSoulGlowTexture.mainTexture = afterTex.tex;
		}

		// キャッシュに画像がなければ再ロード
		if( tex.tex == null || 
			(before.ImageId != m_targetWpnGrowthMaster.ImageId && afterTex.tex == null) ) 
		{
			// A missing cached before image, or a missing after image that is needed, falls back
			// to LoadWeaponImage at the user's current soul level.
			LoadMainTextureAfterAnimation(m_wpnMaster.WpnId,m_usrWpnData.Soul);
		}

		SetEquipMonster();
	}

	/// <summary>
	/// Only reached for a user weapon, so m_usrWpnData is set here.
	/// </summary>
	private void SetEquipMonster()
	{
		if (m_monsterIconLight == null)
		{
			// 左下装着モンスターアイコンウィジットの作成
			m_monsterIconLight = UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_rootWidgetMonsterIconLight.transform, true)as MonsterIconLight;
		}
		// Button labels are set even when no monster is equipped, so the equip action stays
		// available.
		SetEquipBtn();

		// A UserMonsterId of 0 or less means the weapon is unequipped.
		if (m_usrWpnData.UserMonsterId <= 0)
		{
			m_noMonsterLabel.gameObject.SetActive(true);
			m_monsterEquippedLabel.gameObject.SetActive(false);
			return;
		}

		m_noMonsterLabel.gameObject.SetActive(false);

		// 使用モンスターの情報を取得
		if (m_monsterIconLight != null)
		{
			UIMonsterData uimData = MonsterManager.GetMonsterDataByUniqueID(m_usrWpnData.UserMonsterId);
			if( uimData != null ) {
				m_monsterIconLight.SetMonster(uimData.data.MonsterId ,false ,false ,false ,0);
				m_monsterIconLight.SetUpClickedEventTriggir(OnClickedMonster);
			}
		}

		m_monsterEquippedLabel.gameObject.SetActive(true);
	}

	// 装備ボタンのテキストと状態を設定
	private void SetEquipBtn()
	{
		// Starts from the single-button "equip" state; each branch below only changes what differs
		// from it.
		m_singleEquipBtnsTop.SetActive(true);
		m_doubleEquipBtnsTop.SetActive(false);
		m_rootWishMonster.SetActive(false);
		m_equipLabel.text = UIManager.LocalizeKey("WEAPON_ATTACH_EQUIP");
		m_otherLabel.text = UIManager.LocalizeKey("WEAPON_ATTACH_CHANGE");
		UIUtil.SetDisableButtonWithLabel(m_equipBtn, false, false, TEXT_FLOAT_TIMER);

		// With a target monster, the label explains whether this weapon fits it. Without one, the
		// label depends only on the weapon's current equip state.
		if (m_wishEquipMonster != null)
		{
			// During guild war the button is disabled before any equip check is made.
			if (m_busyInGuildWar) {
				m_equipLabel.text = UIManager.LocalizeKey("GUILD_WAR_WEAPON_BUSY");
				UIUtil.SetDisableButtonWithLabel(m_equipBtn, true, false, TEXT_FLOAT_TIMER);
				return;
			}
			// 装着モンスターのマスターデータ
			monsterMasterData mMast = masterDataManager.Instance.getMonsterMasterData(m_wishEquipMonster.MonsterId);
			if(mMast == null)	{ return; }
			string monsterName = mMast.MonsterName;
			
			m_rootWishMonster.SetActive(true);

			m_wishMonsterLabel.gameObject.SetActive(true);
			m_wishMonsterLabel.text = monsterName;

			// いつか装着可能か
			WeaponManager.EQUIPABLE_STAT stat = WeaponManager.EQUIPABLE_STAT.IMPOSSIBLE;
			// When DISP_EQUIPABLE_SOMEDAY is disabled, any result other than IMPOSSIBLE collapses
			// to NOW, so the "evolve first" message below can only appear with that feature
			// enabled.
			if (masterDataManager.Instance.isEnableWeapon (masterDataManager.CTRL_WEAPON.DISP_EQUIPABLE_SOMEDAY)) {
				stat = Singleton<WeaponManager>.Instance.IsEquipableSomeday (m_usrWpnData, m_wishEquipMonster);
			} else {
				if(Singleton<WeaponManager>.Instance.IsEquipableSomeday(m_usrWpnData, m_wishEquipMonster) != WeaponManager.EQUIPABLE_STAT.IMPOSSIBLE) {
					stat = WeaponManager.EQUIPABLE_STAT.NOW;
				}
			}
			// IMPOSSIBLE gets a message that depends on whether the weapon is tied to a different
			// monster category; any other state short of NOW means the monster must evolve first.
			// Both cases disable the equip button.
			if (stat != WeaponManager.EQUIPABLE_STAT.NOW)
			{
				if (stat == WeaponManager.EQUIPABLE_STAT.IMPOSSIBLE) {
					// Example: a weapon tied to category 10 and a wish monster of category 12
					// shows the designated-weapon message; an untied weapon shows the generic one.
					if (m_usrWpnData.Master.MonsterCategoryId > 0 && m_wishEquipMonster.MonsterMaster.MonsterCategoryId != m_usrWpnData.Master.MonsterCategoryId) {
						m_equipLabel.text = UIUtil.Format (UIManager.LocalizeKey ("WEAPON_CANT_ATTACH_DESIGNATED"), monsterName);
					} else {
						m_equipLabel.text = UIUtil.Format (UIManager.LocalizeKey ("WEAPON_CANT_ATTACH_GENERIC"), monsterName);
					}
				} else {
					m_equipLabel.text = UIUtil.Format(UIManager.LocalizeKey("WEAPON_CANT_ATTACH_THIS_MONSTER_EVOLVE"), monsterName);
				}
				UIUtil.SetDisableButtonWithLabel(m_equipBtn, true, false, TEXT_FLOAT_TIMER);
			} 

			else if (m_usrWpnData != null && 
					 m_usrWpnData.UserMonsterId == m_wishEquipMonster.UserMonsterId)
			{
				// このモンスターに装備済みなので、解除ボタンを追加
				m_singleEquipBtnsTop.SetActive(false);
				// The weapon is already on the wish monster, so the double layout with a remove
				// option is shown; category-tied weapons disable that option.
				m_doubleEquipBtnsTop.SetActive(true);

				if (m_usrWpnData.Master.MonsterCategoryId > 0)
				{
					m_otherLabel.text = UIManager.LocalizeKey("WEAPON_CANT_REMOVE_DESIGNATED");
					UIUtil.SetDisableButtonWithLabel(m_otherEquipBtn, true, false, TEXT_FLOAT_TIMER);
				}
			}
			// そうでなければ、モンスター名入りのボタンテキスト
			else
			{
				m_equipLabel.text = UIUtil.Format(UIManager.LocalizeKey("WEAPON_ATTACH_THIS_MONSTER"), monsterName);
			}
		} 
		else
		{
			// Without a target monster, an equipped weapon is offered for change; a category-tied
			// weapon the user cannot equip has the button disabled instead.
			if( m_usrWpnData != null && 0 < m_usrWpnData.UserMonsterId )
			{
				if( 0 < m_usrWpnData.Master.MonsterCategoryId && !m_usrWpnData.Equipable ) 
				{
					m_equipLabel.text = UIUtil.Format(UIManager.LocalizeKey("WEAPON_CANT_REMOVE_DESIGNATED"), string.Empty );
					UIUtil.SetDisableButtonWithLabel(m_equipBtn, true, false, TEXT_FLOAT_TIMER);
				} 
				else
				{
					m_equipLabel.text = UIManager.LocalizeKey("WEAPON_ATTACH_CHANGE");
				}
			}
		}
	}
	#endregion

	#region Method

	/// <summary>
	/// The weaponId argument is not read; the id comes from m_wpnMaster inside LoadWeaponImage.
	/// </summary>
	private void LoadMainTextureAfterAnimation( int weaponId ,int soul )
	{
		LoadWeaponImage(soul);

		// Copies whatever textures are set at this point. When LoadWeaponImage started an asset
		// request, this happens before AssetReqSuccess assigns the images.
		comWeaponSoulGlowTexture.mainTexture = comWeaponTexture.mainTexture;
		comWeaponSoulGlowTexture.subTexture = comWeaponTexture.subTexture;
		if( comSoulMaxWeaponTexture != null ) {
			comSoulMaxWeaponSoulGlowTexture.mainTexture = comSoulMaxWeaponTexture.mainTexture;
			comSoulMaxWeaponSoulGlowTexture.subTexture = comSoulMaxWeaponTexture.subTexture;
		}
	}
	/// <summary>一定時間トリガーのロック。戻るボタンのロック</summary>
	private IEnumerator SetUncloseable( float unclosableTime )
	{
		// Closing stays blocked first for the given time and then for as long as the animation
		// queue has not reached END.
		m_closeBtn.GetComponent<UIButton>().isEnabled = false;
		m_close2Btn.GetComponent<UIButton>().isEnabled = false;
		m_uncloseable = true;
		if(0 <= unclosableTime)
		{
			yield return new WaitForSeconds(unclosableTime);
		}

		// Polls once per frame; StopAnimationQueue or LateUpdate setting END releases it.
		while( m_animState != ANIM_STATE.END )
		{
			yield return new WaitForEndOfFrame();
		}

		m_closeBtn.GetComponent<UIButton>().isEnabled = true;
		m_close2Btn.GetComponent<UIButton>().isEnabled = true;
		m_uncloseable = false;
	}

	// 呼び出し元を調べる
	private void SetFromWhere( Dictionary<string, object> data )
	{
		// The first matching key wins. For example, data containing both "IsGacha" and "GachaTop"
		// gives GACHA, because that key is tested first.
		if( data.ContainsKey("MonsterCamp"))
		{
			fromWhere = FROM_WHERE.MONSTER_CAMP;
		}
		else if( data.ContainsKey("IsGacha"))
		{
			fromWhere = FROM_WHERE.GACHA;
		}
		else if( data.ContainsKey("MonsterAlbum"))
		{
			fromWhere = FROM_WHERE.MONSTER_ALBUM;
		}
		else if( data.ContainsKey("GachaTop"))
		{
			fromWhere = FROM_WHERE.GACHA_TOP;
		}
		else if( data.ContainsKey("ShopDetail"))
		{
			fromWhere = FROM_WHERE.SHOP_DETAIL;
		}
		else if (data.ContainsKey ("BattleResult"))
		{
			fromWhere = FROM_WHERE.BATTLE_RESULT;
		}
		else if (data.ContainsKey ("ScreenEvolve"))
		{
			fromWhere = FROM_WHERE.SCREEN_EVOLVE;
		}
		else if (data.ContainsKey ("ScreenRebirth"))
		{
			fromWhere = FROM_WHERE.SCREEN_REBIRTH;
		}
		else if (data.ContainsKey ("MultiUserMonsterData"))
		{
			fromWhere = FROM_WHERE.MULTI;
		}
		else if( data.ContainsKey("MonsterPartySelect"))
		{
			fromWhere = FROM_WHERE.PARTY_SELECT;
		}
		else if( data.ContainsKey("QuestPartySelect"))
		{
			fromWhere = FROM_WHERE.QUEST_PARTY_SELECT;
		}
		else if( data.ContainsKey("QuestPartyEdit"))
		{
			fromWhere = FROM_WHERE.QUEST_PARTY_EDIT;
		}
		else if( data.ContainsKey("QuestPartyEditTutorialStage3"))
		{
			fromWhere = FROM_WHERE.QUEST_PARTY_EDIT_TUTO_STAGE3;
		}
		else if( data.ContainsKey("OtherUser"))
		{
			fromWhere = FROM_WHERE.OTHER_USER_PARTY;
		}
		else if( data.ContainsKey("IsAfterExchange"))
		{
			fromWhere = FROM_WHERE.AFTER_EXCHANGE;
		}
		else if (data.ContainsKey ("AfterRefineSoul")) 
		{
			// "AfterRefineSoul" is also read by InitializeDictionary to pick the target growth
			// record, so the same key selects both the caller and the target.
			fromWhere = FROM_WHERE.WORKSHOP_REFINE;
		}
		else
		{
			fromWhere = FROM_WHERE.NONE;
		}
	}

	// アニメーション終わったら可能にする
	public void EndAnim()
	{
		// No method in this class calls it; it turns on closing by touching outside the window.
		CloseOnOutsideTouch = true;
	}

	// オーラの位置を武器画像に合わせる
	public void SetupMonsterAura ()
	{
		// Parenting to the weapon texture with a zero local position places the aura on the
		// texture's origin. Moving it back under this window keeps that world position, because
		// Transform.parent keeps world coordinates by default.
		FX_MonsterAura.transform.parent = comWeaponTexture.transform;
		FX_MonsterAura.transform.localPosition = Vector3.zero;
		FX_MonsterAura.transform.parent = transform;

		// The whole aura hierarchy is moved to the "2DNoBlur" layer unless its root is already on
		// it.
		int FX2DLayer = LayerMask.NameToLayer ("2DNoBlur");
		if (FX_MonsterAura.gameObject.layer != FX2DLayer) {
			UIUtil.RecursiveLayerChange (FX_MonsterAura.transform, FX2DLayer);
		}
	}
		
	/// <summary>
	/// Opens the equipped monster's information modal. The lock is held until that modal's close
	/// callback runs, or released at once if no modal opened.
	/// </summary>
	public void OnClickedMonster(MonsterIconLight.ReturnDataStruct _retData)
	{
		if(m_isLock) {return;}
		m_isLock = true;
		if (_retData.MonsterID > 0)
		{
			// 既に開いているモンスター情報を閉じる
			UIBase mmiModal = UIManager.GetWindowLike("ModalMonsterInformation");
			// An information modal that is already open is closed first, so only one is shown.
			if( mmiModal != null ) {
				mmiModal.HideImmediately();
			}
			
			// Looks up the monster by the weapon's equipped UserMonsterId, not by the id in
			// _retData.
			UIMonsterData mData = MonsterManager.GetMonsterDataByUniqueID(m_usrWpnData.UserMonsterId);
			// 装着モンスターの情報を開く
			Dictionary< string, object >	args =  new Dictionary<string,object>() {
				{"IsGacha", true},
				{"monster:userMonsterData", mData.data},
			};
			UIBase uiModal = UIManager.ShowModal("ModalMonsterInformation", args,(Dictionary<string, object> result) => {
				m_isLock = false;
			}, false);
			if( null == uiModal ) {
				m_isLock = false;
			}
		} else {
			m_isLock = false;
		}

	}

	#endregion

	#region AnimationMethod

	private void Awake ()
	{
	}
		
	/// <summary>
	/// Starts the next queued clip only when the state is READY and no clip is playing; an empty
	/// queue moves the state to END.
	/// </summary>
	public void LateUpdate ()
	{
		// DequeAnimation only starts a wait coroutine; the clip is played after it, and
		// IsAnimationPlaying then holds back the next dequeue.
		if(	m_animState == ANIM_STATE.READY && !IsAnimationPlaying ())
		{
			if( m_queueAnimationName.Count == 0 ) {
				m_animState = ANIM_STATE.END;
			} else {
				DequeAnimation();
			}
		}
	
		if( m_data == null) {return;}	
	}

	private void InitAnimation (bool isLastSoul = false)
	{
	}

	#region SkillAndAbilityUp
	/// <summary>
	/// DEFAULT, LIMIT_NUM, TURN_NUM and DESCRIPTION_NUM become DEFAULT whenever there is no user
	/// weapon; WEAPON_IMAGE is never converted.
	/// </summary>
	public enum ANIM_KIND
	{
		NONE = 0,
		DEFAULT,		// デフォルト状態のアニメーション
		LIMIT_NUM,		// 使用回数
		TURN_NUM,		// 再使用
		DESCRIPTION_NUM,// 説明文
		WEAPON_IMAGE,
	}

	/// <summary>
	/// NONE only exists before the first Initialize or StopAnimationQueue; both set READY or END.
	/// </summary>
	public enum ANIM_STATE
	{
		NONE = 0,
		READY,		// 再生待ち
		END,		// 再生完了
	}

	/// <summary>
	/// _forceLastStat false compares the user's current growth against the before record on the
	/// first pass (m_soulUpAnimCnt 0) and against the target afterwards. True compares the current
	/// growth against the target. Kinds whose values match queue nothing.
	/// </summary>
	private void AddQueueAnimationSoulUp(ANIM_KIND _kind, bool _forceLastStat = false)
	{
		bool _isAnim = false;
		bool _isAbAnim = false;
		string beforeUseCnt = string.Empty;
		string afterUseCnt = string.Empty;
		bool _isWait = false;

		// Example: a master-only view queueing LIMIT_NUM, TURN_NUM and DESCRIPTION_NUM ends up
		// with three Weapon_Info_default entries.
		if (m_usrWpnData == null && ANIM_KIND.WEAPON_IMAGE != _kind)
		{
			_kind = ANIM_KIND.DEFAULT;
		}

		switch (_kind)
		{
			// デフォルトのアニメーションはここを通る
			case ANIM_KIND.DEFAULT :
			AddQueueAnimation(ANIM_NAME_WPN_DEFAULT);
			break;

		// The forced branch dereferences m_usrWpnData without a check; it is reached only with a
		// user weapon, because a null user weapon has already turned the kind into DEFAULT.
		case ANIM_KIND.LIMIT_NUM:
			if (!_forceLastStat) {
				if (m_usrWpnData != null && m_beforeWpnGrowthMaster != null) {
						m_skillUseCnt_bef.text = string.Empty;
						m_skillUseCnt_aft.text = string.Empty;
						// First pass example: a before LimitNum of 2 and a current LimitNum of 3
						// show "2" and count up to 3.
						if (m_soulUpAnimCnt == 0) {
							if (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum != m_beforeWpnGrowthMaster.SkillMaster.LimitNum) {
								beforeUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_beforeWpnGrowthMaster.SkillMaster.LimitNum);
								afterUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum);
								_isAnim = true;
							}
						} else {
							if (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum != m_targetWpnGrowthMaster.SkillMaster.LimitNum) {
								beforeUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_targetWpnGrowthMaster.SkillMaster.LimitNum);
								afterUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum);
								_isAnim = true;
							}
						}
				}
			} else {
				if (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum != m_targetWpnGrowthMaster.SkillMaster.LimitNum) {
					m_skillUseCnt_bef.text = string.Empty;
					m_skillUseCnt_aft.text = string.Empty;
					beforeUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_usrWpnData.GrowthMaster.SkillMaster.LimitNum);
					afterUseCnt = WeaponActionSkillMasterCache.LimitNumString (m_targetWpnGrowthMaster.SkillMaster.LimitNum);
					_isAnim = true;
				}
			}

			// int.Parse requires LimitNumString to return plain digits here; any other text makes
			// it throw a FormatException.
			if (_isAnim)
			{
				m_skillUseCnt.text = beforeUseCnt;

				// Only the first pass queues the pop clip and delays the count by 0.3 s; later
				// passes count at once without a clip.
				if (m_soulUpAnimCnt == 0) {
					_isWait = true;
					AddQueueAnimation("Weapon_Info_SkillNum1");
				}

				StartCoroutine(StartNumCount(m_skillUseCnt, int.Parse(beforeUseCnt), int.Parse(afterUseCnt), _isWait));
			}
			break;


			// Same flow as LIMIT_NUM using ChargeTurn, with the Weapon_Info_SkillNum2 clip on the
			// first pass.
			case ANIM_KIND.TURN_NUM:
			if (!_forceLastStat) {
				if (m_usrWpnData != null && m_beforeWpnGrowthMaster != null) {
					m_skillCooldownTurn_bef.text = string.Empty;
					m_skillCooldownTurn_aft.text = string.Empty;
						if (m_soulUpAnimCnt == 0) {
							if (m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn != m_beforeWpnGrowthMaster.SkillMaster.ChargeTurn) {
								beforeUseCnt = m_beforeWpnGrowthMaster.SkillMaster.ChargeTurn.ToString ();
								afterUseCnt = m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn.ToString ();
								_isAnim = true;
							}
						} else {
							if (m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn != m_targetWpnGrowthMaster.SkillMaster.ChargeTurn) {
								beforeUseCnt = m_targetWpnGrowthMaster.SkillMaster.ChargeTurn.ToString ();
								afterUseCnt = m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn.ToString ();
								_isAnim = true;
							}
						}
				}
			} else {
				if (m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn != m_targetWpnGrowthMaster.SkillMaster.ChargeTurn) {
					m_skillCooldownTurn_bef.text = string.Empty;
					m_skillCooldownTurn_aft.text = string.Empty;
					beforeUseCnt = m_usrWpnData.GrowthMaster.SkillMaster.ChargeTurn.ToString ();
					afterUseCnt = m_targetWpnGrowthMaster.SkillMaster.ChargeTurn.ToString ();
					_isAnim = true;
				}
			}

			if (_isAnim)
			{				
				m_skillCooldownTurn.text = beforeUseCnt;

				if (m_soulUpAnimCnt == 0) {
					_isWait = true;
					AddQueueAnimation("Weapon_Info_SkillNum2");
				}

				StartCoroutine(StartNumCount(m_skillCooldownTurn, int.Parse(beforeUseCnt), int.Parse(afterUseCnt), _isWait));
			}
			break;

			// Puts the new text into the _aft labels and hides both the main and _aft labels; the
			// queued text clips then run while those labels stay hidden.
			case ANIM_KIND.DESCRIPTION_NUM:
			if (!_forceLastStat) {
				if (m_usrWpnData != null && m_beforeWpnGrowthMaster != null) {
					
						if (m_soulUpAnimCnt == 0) {
							if (m_usrWpnData.GrowthMaster.SkillMaster.Description != m_beforeWpnGrowthMaster.SkillMaster.Description) {
								m_description_aft.text = m_usrWpnData.GrowthMaster.SkillMaster.Description;
								_isAnim = true;
							}

							// Ability texts are compared after formatting, so two ids without an
							// ability record both give the localised "none" text, compare equal
							// and queue nothing.
							string afterAbilityDescription = GetAbilityDescription (m_usrWpnData.GrowthMaster.AbilityId);
							if (afterAbilityDescription != GetAbilityDescription (m_beforeWpnGrowthMaster.AbilityId)) {
								m_abilityDescription_aft.text = afterAbilityDescription;
								_isAbAnim = true;
							}
						} else {
							if (m_usrWpnData.GrowthMaster.SkillMaster.Description != m_targetWpnGrowthMaster.SkillMaster.Description) {
								m_description_aft.text = m_usrWpnData.GrowthMaster.SkillMaster.Description;
								_isAnim = true;
							}
							string afterAbilityDescription = GetAbilityDescription (m_usrWpnData.GrowthMaster.AbilityId);
							if (afterAbilityDescription != GetAbilityDescription (m_targetWpnGrowthMaster.AbilityId)) {
								m_abilityDescription_aft.text = afterAbilityDescription;
								_isAbAnim = true;
							}
						}
				}
			} else {
				// In the forced direction the after label shows the target's text instead of the
				// user's current text.
				if (m_usrWpnData.GrowthMaster.SkillMaster.Description != m_targetWpnGrowthMaster.SkillMaster.Description) {
					m_description_aft.text = m_targetWpnGrowthMaster.SkillMaster.Description;
					_isAnim = true;
				}

				string afterAbilityDescription = GetAbilityDescription (m_targetWpnGrowthMaster.AbilityId);
				if (afterAbilityDescription != GetAbilityDescription (m_usrWpnData.GrowthMaster.AbilityId)) {
					m_abilityDescription_aft.text = afterAbilityDescription;
					_isAbAnim = true;
				}
			}
			if (_isAnim)
			{
				m_description_aft.gameObject.SetActive(false);
				m_description.gameObject.SetActive(false);
				AddQueueAnimation("Weapon_Info_SkillText");
			}
			if (_isAbAnim)
			{
				m_abilityDescription_aft.gameObject.SetActive(false);
				m_abilityDescription.gameObject.SetActive(false);
				AddQueueAnimation("Weapon_Info_AbilityText");
			}
			break;
		// Queued only by SwitchTab, and only when an after image was loaded, so the clip plays on
		// an existing image change.
		case ANIM_KIND.WEAPON_IMAGE:
			_DebugLog ("ANIM_KIND.WEAPON_IMAGE :" + _forceLastStat);	
			if (_forceLastStat) {
				AddQueueAnimation ("Weapon_Image_Change_After");
			} else {
				AddQueueAnimation ("Weapon_Image_Change_Before");
			}
			break;	
		}
	}

	/// <summary>
	/// Returns the ability name and description on two lines, coloured differently with NGUI inline
	/// colour tags.
	/// </summary>
	private string GetAbilityDescription(int abilityId) {
		AbilityTable.AbilityData ability =  MasterDataAssets.GetAbilityRecord(abilityId);
		// An unknown or zero id yields the localised "no ability" text instead of an empty string.
		if (ability == null) {
			return UIManager.LocalizeKey ("WEAPON_ABILITY_NONE"); // 空欄ではなく「特殊能力はありません」を表記
		}
		string delemiter = "\n";
		return string.Format ("[FFD700]{0}{1}[FFFFFF]{2}", ability.Name, delemiter, ability.Description);
	}

	/// <summary>
	/// Consumed first-in first-out by StartAnimation; StopAnimationQueue and a failure in
	/// DequeAnimationExec empty it.
	/// </summary>
	private Queue<string> m_queueAnimationName = new Queue<string>();
	private void AddQueueAnimation(string _animationName)
	{
		m_queueAnimationName.Enqueue(_animationName);
	}

	/// <summary>
	/// Always passes a wait function, so the clip starts from the WaitAndStartAnimation coroutine
	/// and not directly.
	/// </summary>
	private void DequeAnimation()
	{
		DequeAnimationExec( new System.Func<bool>( AnimationWaitLock ) );
	}

	/// <summary>
	/// True means keep waiting; anything other than READY blocks playback.
	/// </summary>
	private bool AnimationWaitLock() {
		if ( m_animState != ANIM_STATE.READY ) { // 再生待ち以外の場合、ロック
			return true;
		}

		return false;
	}
	private Func<bool> m_animWaitLock = null;

	/// <summary>
	/// The coroutine is started by name so that StopCoroutine("WaitAndStartAnimation") in
	/// StopAnimationQueue can cancel it. Any exception cancels it and drops all queued clips.
	/// </summary>
	public void DequeAnimationExec( Func<bool> _WaitLock ) {
		try {
			if( _WaitLock != null ) {
				// 待ち状態になったら再生
				m_animWaitLock = _WaitLock;
				StartCoroutine( "WaitAndStartAnimation" );
			}
			else {
				StartAnimation();
			}
		}
		catch ( Exception e ) {
			Debug.LogError( "DequeAnimationExec Error: " + e.Message );
			StopCoroutine( "WaitAndStartAnimation" );
			m_queueAnimationName.Clear();
		}
	}
	/// <summary>
	/// Checks the lock every LOCKCHECKTIME (0.2 s) and then plays exactly one queued clip.
	/// </summary>
	private IEnumerator WaitAndStartAnimation(){
		if( m_animWaitLock == null ) yield break;
		while ( m_animWaitLock() ) {
			yield return new WaitForSeconds( LOCKCHECKTIME );
		}

		StartAnimation();
	}
	/// <summary>
	/// Removes one clip name and plays it on m_animation; a missing component still consumes the
	/// name.
	/// </summary>
	private void StartAnimation() {
		if ( m_queueAnimationName != null && m_queueAnimationName.Count > 0 ) {
			string _animationName = m_queueAnimationName.Dequeue();
			if ( m_animation != null ) {
				try{
					// A failed Play is logged and that clip is skipped; LateUpdate moves on to the
					// next name.
					m_animation.Play( _animationName );
				}
				catch( Exception e ) {
					Debug.LogError( "StartAnimation NAME=" + _animationName + ", Error: " + e.Message );
				}
			}
		}
	}
	/// <summary>
	/// Public and not called in this class; plays the given sound effect with the same arguments
	/// SwitchTab uses.
	/// </summary>
	public void animCbPlaySe(GameSoundManager._SOUND_SE _se)
	{
		GameSoundManager.Instance.playSE(_se, false, false, 3);
	}

	/// <summary>
	/// Resets the animation queue and display to a rest state: pending clips are dropped, playback
	/// stops, effect and comparison labels are hidden, the main labels are shown and the state
	/// becomes END.
	/// </summary>
	private void StopAnimationQueue()
	{
		// Stops the queue's wait coroutine and empties the queue.
		if(m_queueAnimationName != null){
			StopCoroutine( "WaitAndStartAnimation" );
			m_queueAnimationName.Clear();
		}
		
		if (m_animation != null)
		{			
			StopCoroutine("WaitForAnimationPlay");
			
			if (m_animation.isPlaying)
				m_animation.Stop();
		}
		
		m_skillUseCnt_eff.SetActive(false);
		m_skillCooldownTurn_eff.SetActive(false);
		
		m_skillUseCnt_bef.gameObject.SetActive(false);
		m_skillUseCnt_aft.gameObject.SetActive(false);
		m_skillCooldownTurn_bef.gameObject.SetActive(false);
		m_skillCooldownTurn_aft.gameObject.SetActive(false);
		m_description_aft.gameObject.SetActive(false);
		m_abilityDescription_aft.gameObject.SetActive(false);
		m_skillUseCnt.gameObject.SetActive(true);
		m_skillCooldownTurn.gameObject.SetActive(true);
		m_description.gameObject.SetActive(true);
		m_abilityDescription.gameObject.SetActive(true);

		// END also lets a pending SetUncloseable re-enable the close buttons.
		m_animState = ANIM_STATE.END;
	}

	/// <summary>
	/// Grows the label from scale 1 to 2 over 0.4 s, then tweens the number from _from to _to over
	/// 0.4 s while the scale shrinks back toward 1.
	/// </summary>
	private IEnumerator StartNumCount (UILabel _label, int _from, int _to, bool _isWait = false)
	{
		if(_isWait) {
			yield return new WaitForSeconds(0.3f);
		}

		float _waitTime = 0.4f;
		if (_label != null)
		{
			// 拡大
			iTween.ValueTo(gameObject, iTween.Hash("time", _waitTime, "from", 1f, "to", 2f, "easetype", iTween.EaseType.easeOutBack
		   		,"onupdate", (Action<float>)((value) => {
					if (_label != null)
					{
						float val = value;
						_label.gameObject.transform.localScale = new Vector3(val, val, 1f);
					}
				})
			));
		}

		// Waits for the growth tween so the count starts at full size.
		yield return new WaitForSeconds(_waitTime);

		if (_label != null)
		{	
			// Equal values start no count tween and leave the label at scale 2; the callers only
			// start this coroutine when the values differ.
			if (_from > _to) {
				iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f, "from", _from, "to", _to
		    		, "oncomplete", (Action<float>)((value) => {})
				    , "oncompletetarget", gameObject
				    ,"onupdate", (Action<float>)((value) => {
						if (_label != null)
						{
							_label.text = ((int)value).ToString();
							// Example: counting from 5 down to 2, value 5 gives scale 1 + 3/3 = 2
							// and value 2 gives 1, so the label shrinks as it nears the target.
							float val = 1 + (value - _to) / (_from - _to);
							_label.gameObject.transform.localScale = new Vector3(val, val, 1f);
						}
					})
				));
			} else if (_from < _to)  {
				iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f, "from", _from, "to", _to
					, "oncomplete", (Action<float>)((value) => {})
					, "oncompletetarget", gameObject
					,"onupdate", (Action<float>)((value) => {
						if (_label != null)
						{
							_label.text = ((int)value).ToString();
							// Example: counting from 2 up to 5, value 2 gives 1 + 3/3 = 2 and
							// value 5 gives 1.
							float val = 1 + (_to - value) / (_to - _from);
							_label.gameObject.transform.localScale = new Vector3(val, val, 1f);
						}
					})
				));
			}

		}
	}
	#endregion

	#region 変わる前と変わった後の注意書きボタン

	/// <summary>変更前と変更後の初期セット</summary>
	private void InitTab()
	{
		// The shop uses a different before-tab caption; every other caller shares one.
		if (fromWhere == FROM_WHERE.SHOP_DETAIL)
		{
			m_beforeTabText.text = UIManager.LocalizeKey("WEAPON_TAB_TEXT_01_2");
		}
		else
		{
			m_beforeTabText.text = UIManager.LocalizeKey("WEAPON_TAB_TEXT_01");
		}

		//最初に変更前ボタンを触る
		SwitchTab(m_selectTabType, true);
	}
	/// <summary>
	/// Redraws the widgets for the chosen tab, queues the matching comparison clips and sets READY
	/// so LateUpdate plays them.
	/// </summary>
	private void SwitchTab(TAB_TYPE _tabType, bool _force = false)
	{
		// _force lets InitTab redraw the tab chosen by SetBaseWeaponInfo or Initialize even though
		// it is already selected.
		if (m_selectTabType == _tabType && !_force) { return; } // 同じタブが選ばれた場合は何もしない
		// With the tab bar hidden nothing changes, so callers that hide it keep the widgets filled
		// in Initialize.
		if (!m_tabTop.activeSelf) { return; }

		// Stops anything still playing from the previous tab before its labels are overwritten.
		StopAnimationQueue();
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN, false, false, 3);

		switch (_tabType)
		{
		case TAB_TYPE.BEFORE:
			m_beforeTabBtn.GetComponent<UISprite>().enabled = false;
			m_afterTabBtn.GetComponent<UISprite>().enabled = true;
			//変更前ディスプレイである。
			SwitchWeaponData(m_isGachaResult);
			// An after image exists only when the soul levels use different images; it is hidden
			// and the change-back clip is queued.
			if( comSoulMaxWeaponTexture.mainTexture != null ) {
				comSoulMaxWeaponTexture.alpha = 0f;
				comSoulMaxWeaponTexture.gameObject.SetActive(false);
				AddQueueAnimationSoulUp (ANIM_KIND.WEAPON_IMAGE);
			}
			AddQueueAnimationSoulUp(ANIM_KIND.DESCRIPTION_NUM);
			AddQueueAnimationSoulUp(ANIM_KIND.LIMIT_NUM);
			AddQueueAnimationSoulUp(ANIM_KIND.TURN_NUM);
			m_animState = ANIM_STATE.READY;
			break;

		case TAB_TYPE.AFTER:
			m_beforeTabBtn.GetComponent<UISprite>().enabled = true;
			m_afterTabBtn.GetComponent<UISprite>().enabled = false;
			//変更後ディスプレイである。
			if (m_usrWpnData != null)
			{
				// From here on the before record is the user's current growth, or the weapon's
				// first growth in master-only views.
				m_beforeWpnGrowthMaster = m_usrWpnData.GrowthMaster;
			}
			else
			{
				m_beforeWpnGrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMasterFirst(m_wpnMaster.WpnId);
			}
			SwitchWeaponData(true);
			if( comSoulMaxWeaponTexture.mainTexture != null ) {
				// The before image is made almost transparent rather than deactivated while the
				// after image is shown.
				comWeaponTexture.alpha = 0.01f;
				comSoulMaxWeaponTexture.gameObject.SetActive(true);
				AddQueueAnimationSoulUp (ANIM_KIND.WEAPON_IMAGE,true);
			}
			AddQueueAnimationSoulUp(ANIM_KIND.DESCRIPTION_NUM, true);
			AddQueueAnimationSoulUp(ANIM_KIND.LIMIT_NUM, true);
			AddQueueAnimationSoulUp(ANIM_KIND.TURN_NUM, true);
			// After the first visit to AFTER, BEFORE-tab comparisons in AddQueueAnimationSoulUp
			// use the target record instead of the passed-in before record.
			if(m_soulUpAnimCnt == 0 ) {
				m_soulUpAnimCnt++;
			}
			m_animState = ANIM_STATE.READY;
			break;

		default:
			break;
		}

		// Stored only after the redraw, so the early-return check at the top compares against the
		// tab that is actually shown.
		m_selectTabType = _tabType;
	}

	/// <summary>
	/// Priority for false: forced soul level, then the user's current growth, then the target. True
	/// always uses the target record.
	/// </summary>
	private void SwitchWeaponData(bool _forceLastStat)
	{
		WeaponGrowthMasterCache growthCache;
		if( !_forceLastStat && 0 < m_forceDispSoul ) {
			growthCache = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster( m_wpnMaster.WpnId ,m_forceDispSoul );
		} else if (m_usrWpnData != null && !_forceLastStat) {
			growthCache = m_usrWpnData.GrowthMaster;
		} else {
			growthCache = m_targetWpnGrowthMaster;
		}
		
		SetBaseWeaponSkillWidget( growthCache );
		SetBaseWeaponAbilityWidget( growthCache );
	}

	#endregion

	#region 装備可能モンスターもらうボタン

	// 装備
	public void OnEquip()
	{
		// Ignored for master-only views and while another action holds the lock.
		if(m_usrWpnData == null || m_isLock)	{ return;}

		// 別のモンスターに装着する場合は確認ポップアップを出す
		if (m_wishEquipMonster != null && m_wishEquipMonster.UserMonsterId != m_usrWpnData.UserMonsterId)
		{
			// モンスターを指定
			Dictionary<string, object> data = new Dictionary<string, object>();
			// Equipping to a different monster goes through a confirmation modal with the monster
			// and the weapon id.
			data.Add("userMonsterData", m_wishEquipMonster);
			data.Add("EquipWeaponId", m_usrWpnData.WeaponId);
			// 装着確認メッセージへ。
			UIManager.ShowModal("ModalWeaponEquipConfirm", data, (ret) =>
			{

			}, false);
		} else {
			// Otherwise, including when the wish monster already holds the weapon, the
			// equipable-monster list opens; an open list is closed first and flagged so OnFinal
			// reopens it.
			UIBase uiBase;
			uiBase = UIManager.GetWindowLike("ModalMonsterList");
			if(uiBase != null ) { 
				uiBase.HideImmediately();
				// The gesture block is set only for the monster-manage screen and is cleared again
				// in OnFinal.
				m_forceClosedMonsterList = true;

				UIBase currentScreen = UIManager.CurrentScreen();
				if (currentScreen.GetType() == typeof(ScreenMonsterManage)) {
					GestureManager.Instance.IsOtherUI = true;
				}
			}
			
			// "DesignatedMonster" passes the weapon's category so the list can match category-tied
			// weapons.
			Dictionary< string, object >	_sendData =  new Dictionary<string,object>() {
				//武器装着可能なモンスターリストを乗せるモーダル画面
				{"ChangeTitle", UIManager.LocalizeKey("WEAPON_EQUIPABLE_MONSTER_LIST")},
				{"UseCloseOnly", true},
				{"MonsterOnly", true},
				{"EquipWeaponId", m_usrWpnData.WeaponId},
				{"DesignatedMonster", m_usrWpnData.Master.MonsterCategoryId}
			};
			UIManager.ShowModal("ModalMonsterList", _sendData,(Dictionary<string, object> ret) => {
			}, false );
		}
	}

	// 装備解除
	public void OnUnEquip()
	{
		// The lock stays set until SuccessUnEquip or FailUnEquip, both called by name from
		// APIAgent.
		if(m_isLock)	{return;}
		m_isLock = true;
		APIAccessParameter p = new APIAccessParameter ();
		p.m_parameterDictionary = new Dictionary<string, object>();
		p.m_parameterDictionary.Add ("eqType", APIAccessForWeapon.EQUIP_TYPE.UNEQUIP);
		p.m_parameterDictionary.Add ("eqUWpnId", m_usrWpnData.UserWeaponId);
		p.m_parameterDictionary.Add ("eqUMonsId", m_usrWpnData.UserMonsterId);
		// Sends the weapon's current equip pair so the server removes that exact link.
		APIAgent.Instance.Access (APIAccessId.ID.WEAPON_EQUIP, this, "SuccessUnEquip", "FailUnEquip", p, false );
	}

	// 解除成功
	private void SuccessUnEquip()
	{
		// The lock must be cleared before Hide, because Hide does nothing while m_isLock is set.
		m_isLock = false;
		WeaponManager.ShowToast(UIManager.LocalizeKey("UNEQUIP_SUCCESS"));
		Hide();

		// モンスター画面ならば、画面詳細を再取得
		if (UIManager.CurrentScreen().GetType() == typeof(ScreenMonsterManage)) {
			// Lets the monster-manage screen refresh its equip display after the weapon is
			// removed.
			ScreenMonsterManage uiScreen = (ScreenMonsterManage)UIManager.CurrentScreen ();
			uiScreen.NoticeEquipWeaponChange ();
		}
	}

	/// <summary>
	/// On failure only the lock is released, and the window stays open.
	/// </summary>
	private void FailUnEquip()
	{
		m_isLock = false;
	}
	#endregion

	#region SkillVideo

	/// <summary> 武器スキルの動画を開きます </summary>
	public void OnSkillVideo()
	{
		// Uses the in-app player with MovieFileUrl when not on the AMAZON platform and
		// MOVIE_PLAYER is enabled; otherwise MovieUrl opens in the external browser.
		if(	DeviceBridge.Platfortm != DeviceBridge.PLATFORM.AMAZON &&
			masterDataManager.Instance.isEnableWeapon( masterDataManager.CTRL_WEAPON.MOVIE_PLAYER ))
		{
			string movieUrl	= m_wpnMaster.MovieFileUrl;
			if(string.IsNullOrEmpty(movieUrl) == true)
			{
				return;
			}

			// Both movie callbacks have empty bodies, so playback ends without any change to this
			// window.
			MoviePlayer.PlayMovie( "http" , movieUrl ,null ,CbFailMovie ,CbFinishMovie ,MoviePlayer.SCREEN_MODE.FULL );
		}
		else
		{
			string movieUrl	= m_wpnMaster.MovieUrl;
			if(string.IsNullOrEmpty(movieUrl) == true)
			{
				return;
			}

			// An empty URL returns above, so OpenURL only receives a non-empty string.
			Application.OpenURL( movieUrl );
		}
	}
	#endregion

	// 変更前タブ
	public void OnTabBefore()
	{
		// SwitchTab does nothing if BEFORE is already selected or the tab bar is hidden.
		SwitchTab(TAB_TYPE.BEFORE);
	}
	// 変更後タブ
	public void OnTabAfter()
	{
		SwitchTab(TAB_TYPE.AFTER);
	}

	#region Skill&AbilityCategoryTab

	/// <summary>
	/// When the weapon has no ability, or no skill widget exists, the ability tab is greyed out and
	/// disabled and the skill pane is selected.
	/// </summary>
	private void InitCategoryTab() {
		//1 = 能力, 0 = スキル
		var idx = 0;
		if (m_widgetSkillPattern == null) {
			idx = 1;
		} else if (m_widgetSkillPattern == null) {
			idx = 0; 
		} else if (!m_haveAbility) {
			idx = 1;
		}

		// idx 0 returns, so weapons with an ability keep whichever pane is already active.
		if (idx <= 0) {
			return;
		}

		// The button's own disabledColor is applied to the sprite and label because disabling the
		// component alone does not recolour them.
		UIButton button = goCategoryTabsOff [idx].GetComponent<UIButton> ();
		// use the disabled color defined in the button
		UISprite spr = goCategoryTabsOff [idx].GetComponent<UISprite> ();
		spr.color = button.disabledColor;
		button.enabled = false;
		lbCategoryTabsOff [idx].color = button.disabledColor;

		// Selecting the other pane: a disabled ABILITY tab (idx 1) switches to SKILL.
		switch (idx) {
		case (int)CATEGORY_TAB_TYPE.SKILL:
			OnTouchCategoryTab ((int)CATEGORY_TAB_TYPE.ABILITY);
			break;
		case (int)CATEGORY_TAB_TYPE.ABILITY:
			OnTouchCategoryTab ((int)CATEGORY_TAB_TYPE.SKILL);
			break;
		}
	}

	/// <summary>
	/// スキル＆アビリティ切り替えエリアのタブ選択処理
	/// </summary>
	public void OnTouchCategoryTab(int idx) {
		// Tapping the pane that is already active does nothing.
		if (goCategoryTabsOn[idx].activeSelf)
		{
			return;
		}

		goCategoryTabsOn[idx].SetActive(true);
		goCategoryTextWrap[idx].SetActive(true);

		// Exactly one of the two panes and its tab highlight stay active after a change.
		switch (idx) {
		case (int)CATEGORY_TAB_TYPE.SKILL:
			goCategoryTabsOn[(int)CATEGORY_TAB_TYPE.ABILITY].SetActive(false);
			goCategoryTextWrap[(int)CATEGORY_TAB_TYPE.ABILITY].SetActive(false);
			break;
		case (int)CATEGORY_TAB_TYPE.ABILITY:
			goCategoryTabsOn[(int)CATEGORY_TAB_TYPE.SKILL].SetActive(false);
			goCategoryTextWrap[(int)CATEGORY_TAB_TYPE.SKILL].SetActive(false);
			break;
		}
	}

	#endregion

	/// <summary>
	/// Opens the workshop popup for the user weapon; the close callback does nothing.
	/// </summary>
	public void OnTapBtnWorkshop()
	{
		//ウィンドウ生成に渡すデータリストを作成
		Dictionary< string, object >	_data	= new Dictionary<string,object>{
			{"userWpnData", m_usrWpnData},
		};
		
		// ウィンドウ生成＋ウィンドウ終了ハンドル登録
		UIManager.ShowModal(
			"PopupWorkshop",
			_data,
			(Dictionary< string, object >	resp) => {
			}, false);
	}

	/// <summary>
	/// Asks for confirmation with a two-button message before running the caller's refine action.
	/// </summary>
	public void OnTapBtnRefine()
	{
		//ウィンドウ生成に渡すデータリストを作成
		Dictionary< string, object  >	_data	= new Dictionary<string,object>{
			{"Title", UIManager.LocalizeTitleKey( "WORKSHOP_CONFIRM", string.Empty )},
			{"Message", UIManager.LocalizeKey( "WORKSHOP_CONFIRM", string.Empty )},
			{"Layout", ModalMessage.Layout.TWO_BUTTON}
		};

		// ウィンドウ生成＋ウィンドウ終了ハンドル登録
		UIManager.ShowModal(
			"ModalMessage",
			_data,
			(Dictionary< string, object >	cb) => {
				// Runs the action only if the caller passed "cbExchangeExec" and the message
				// result contains the value "success".
				if( m_refineBtnCallbackAction != null && cb.ContainsValue("success" ) )
				{
					m_refineBtnCallbackAction.Invoke();
				}
			}, false);
	}

	public void OnPress()
	{
	}

	#region Play Movie

	/// <summary> 再生失敗（iOSだけ返す） </summary>
	public void CbFailMovie()
	{
	}

	/// <summary> 終了時イベント </summary>
	public void CbFinishMovie()
	{
	}

	#endregion

	// デバッグログ
	[System.Diagnostics.Conditional("DEBUG_WEAPON_INFO")]
	private void _DebugLog(object message)
	{
		// Runs only when DEBUG_WEAPON_INFO is defined; the Conditional attribute removes the
		// calls, including the evaluation of their arguments, otherwise. The rich-text colour tag
		// tints the message in the Unity console.
		Debug.Log("<color=#e6add8ff>[WpnInfo] " + message + "</color>");
	}
	#endregion
	#endregion
}
