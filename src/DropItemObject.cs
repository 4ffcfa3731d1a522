/*
 * Shows one reward entry as an icon and, when tapped, opens a detail popup for it. Initialize and
 * OnUpdateData read a DropItem and display flags from a dictionary, Init decides whether quantity
 * text is written, and BuildUI hides every variant through ResetAll before turning on the single
 * child object for the item's AssetCategory and adding the ribbon, progress bar and rarity
 * overlays. Tap handling uses two parallel lists: OnPress records the position of each registered
 * scroll view, and OnRelease opens a popup only if none of them moved. ShowDropItemDetail picks a
 * modal from the prize or asset category. While a popup is pending it holds a wait flag on the
 * optional PopupQuestConfirm, and OnEndShowDropItemDetail clears that flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ドロップ品表示クラス
/// </summary>
public class DropItemObject : UICommonWidget
{
	/// <summary>
	/// Root shown for the MONSTER and SKIN_MONSTER categories; BuildMonster fills its "Texture"
	/// child and its "Num" label.
	/// </summary>
	[SerializeField]private GameObject		Monster;

	[SerializeField]private GameObject		MonsterBorder;

	/// <summary>
	/// Root shown for the MONSTER_SKIN category; BuildSkin sets only its texture and writes no
	/// count.
	/// </summary>
	[SerializeField]private GameObject		Skin;

	[SerializeField]private GameObject		Material;		// 進化素材
	[SerializeField]private GameObject		Chunk;			// かけら
	[SerializeField]private GameObject		Treasure;		// アイテム
	[SerializeField]private GameObject		Crystal;		// クリスタル
	[SerializeField]private GameObject		Mana;			// 魔力
	[SerializeField]private GameObject		SpecialRibon;	// 特別なリボン
	/// <summary>
	/// Receives DropItem.RibbonText when that text is non-empty, in which case the progress bar is
	/// not shown.
	/// </summary>
	[SerializeField]private UILabel			RibonLabel;		// リボンラベル
	[SerializeField]private GameObject		MaterialChunk;	// 強化経験値
	[SerializeField]private GameObject		SoulChunk;		// 心覚醒種部分
	/// <summary>
	/// Always entry 0 of dragScrollViewList, and its scrollView being null switches OnPress and
	/// OnRelease to plain tap handling with no drag check.
	/// </summary>
	[SerializeField]private UIDragScrollView dragScrollView;// ドラッグスクロールビュー
	/// <summary>
	/// Shared by BuildItem and BuildSummonPoint; both fill its "Texture" child and "Num" label.
	/// </summary>
	[SerializeField]private GameObject		ArenaCoin;		// アリーナコイン
	/// <summary>
	/// BuildItem turns this on with the owned count once the owned amount reaches the item's
	/// maximum.
	/// </summary>
	[SerializeField]private GameObject		MaxBatchCoin;	// 心覚醒種の最大所持数
	[SerializeField]private GameObject		CrownObject;	// 称号フレーム
	[SerializeField]private GameObject		ProgressBarObject;	// プログレスバーオブジェクト
	[SerializeField]private GameObject		BackgroundFrame;	// 背景フレーム
	[SerializeField]private GameObject		Artifact;		// 神具
	[SerializeField]private GameObject		Weapon;			// 装備
	[SerializeField]private GameObject		TreasureChest;	// 手に入るモノカケラ
	/// <summary>
	/// Filled from DropRewardProgress read as a percentage, so a value of 45 gives 0.45.
	/// </summary>
	[SerializeField]private UIProgressBar	ProgressBar;	// プログレスバー
	[SerializeField]public int MyIndex = 0;

	/// <summary>
	/// Looked up in Initialize from Crystal's "Sprite" child; the card categories in BuildUI change
	/// its sprite, so they depend on Initialize having run with Crystal assigned.
	/// </summary>
	private UISprite		TW_CrystalSprite;				// クリスタル表示用
	private UILabel			TW_CrystalLabel;
	[SerializeField]private GameObject SeasonalTag; // 期間限定しるし
	[SerializeField]private GameObject RareRibbon;	// 激レアリボン

	/// <summary>
	/// Passed unchanged as "extraParameter" to the news popup opened for treasure-event items.
	/// </summary>
	private const string URL_EX_PARAMETER = "";

	////////ドロップ品データ
	private DropItem DataSource;		// ドロップ品データ
	////////ドロップ品データ

	private List<UIDragScrollView> dragScrollViewList;	// ドラッグスクロールビュー
	private List<Vector3> onPressPosList;	// 押下時のスクロール位置

	/// <summary>
	/// When false, SetIconNum writes an empty string, so the count label can be active but blank.
	/// </summary>
	private bool	m_isUseText;			// 数量
	private bool	m_isMirage;				// 蜃気楼状態
	private bool	m_useBgFrame = true;	// ドロップ品の背景窓
	/// <summary>
	/// Passed as the label-activation argument to SetIconNum by most builders, so their count label
	/// is hidden unless this is set; crystal, mana, item and summon-point builders pass true
	/// instead.
	/// </summary>
	private bool	m_isForceDispNum = false;	// 数値強制表示フラグ
	/// <summary>
	/// -1 when not supplied; ShowDefaultDetail and ShowSpecialDetail forward it as "DungeonID" only
	/// when it is above 0.
	/// </summary>
	private int		m_stageId = -1;	// ステージID
	private bool	m_isWeaponSkillPattern = false;	// 装備のスキルパターン代替表示フラグ
	private bool	m_isMonsterInfoRebirthTab = false;	// モンスター情報の転生タブ表示フラグ

	/// <summary>
	/// Optional; its wait-response flag allows only one pending detail popup. ShowDropItemDetail
	/// sets it, and OnEndShowDropItemDetail or the onTap path clears it.
	/// </summary>
	PopupQuestConfirm	m_PopupQuestConfirm = null;


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"> 初期化時に親から渡されるデータ</param>
	/// <param name="cb">json 初期化が完了したら実行する</param>
	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data,cb);

		// The lists are rebuilt on every Initialize, so slot 0 is always the serialized
		// dragScrollView with a zero press position; views added by an earlier AddDragScrollView
		// call are dropped.
		dragScrollViewList = new List<UIDragScrollView>();
		onPressPosList = new List<Vector3>();

		dragScrollViewList.Add(dragScrollView);
		onPressPosList.Add(Vector3.zero);

		// Default only; Init overwrites it whenever a DropItem is present.
		m_isUseText = true;

		// Read before the null check, so a null dictionary still yields the default of true.
		m_useBgFrame = UIUtil.GetData<bool>(data, "useBgFrame", true);

		if (data != null) {
			// A missing key gives null or false, but a present key is cast directly, so a value of
			// the wrong type throws InvalidCastException.
			DataSource = data.ContainsKey("DropItem") ? (DropItem)data["DropItem"] : null;
			m_isForceDispNum = data.ContainsKey("IsForceDispNum") ? (bool)data["IsForceDispNum"] : false;
			m_isWeaponSkillPattern = data.ContainsKey("IsWeaponSkillPattern") ? (bool)data["IsWeaponSkillPattern"] : false;
			m_isMonsterInfoRebirthTab = data.ContainsKey("IsMonsterInfoRebirthTab") ? (bool)data["IsMonsterInfoRebirthTab"] : false;

			// Read from m_data, the widget's stored data, rather than from the data parameter;
			// OnUpdateData never reads it again, so the mirage scale depends only on Initialize.
			m_isMirage = UIUtil.GetData<bool>(m_data, "mirage", false);

			// Later set again by OnUpdateData, which unlike the keys below is kept up to date on
			// every update.
			m_stageId = UIUtil.GetData<int>(data, "stageId", -1);

			if (data.ContainsKey("PopupQuestConfirm") == true) {
				m_PopupQuestConfirm = (PopupQuestConfirm)data["PopupQuestConfirm"];
			}

		}

		// The card categories in BuildUI use these cached references, and they expect Crystal to
		// have "Sprite" and "Num" children.
		if (Crystal != null) {
			TW_CrystalSprite = Crystal.transform.FindChild("Sprite").GetComponent<UISprite>();
			TW_CrystalLabel = Crystal.transform.FindChild("Num").GetComponent<UILabel>();
		}

		// Without a DropItem the prefab is left as authored and the wrap collider is not turned
		// off.
		if (DataSource == null) return;

		// Must run before BuildUI, because the builders' SetIconNum calls read m_isUseText.
		Init(data);

		BuildUI();
		// After the first build the "wrap" collider is off, so taps reach this item only after a
		// caller passes true to setTouchenabled.
		setTouchenabled( false );
	}

	/// <summary>
	/// ドロップ品更新
	/// </summary>
	/// <param name="data">ドロップ品のデータ</param>
	/// <param name="cb">更新時に実行するコールバック.現状使わない</param>
	protected override void OnUpdateData (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null)
	{
		// Only DropItem, IsForceDispNum and stageId are re-read here; the weapon skill-pattern,
		// rebirth-tab, mirage and PopupQuestConfirm values keep what Initialize set.
		base.OnUpdateData(data, cb);

		if (data != null) {
			DataSource = data.ContainsKey("DropItem") ? (DropItem)data["DropItem"] : null;
			m_isForceDispNum = data.ContainsKey("IsForceDispNum") ? (bool)data["IsForceDispNum"] : false;
			m_stageId = UIUtil.GetData<int>(data, "stageId", -1);
		} else {
			DataSource = null;
		}


		if (DataSource == null) {
			// Hides every variant, including the background frame, so an emptied slot shows
			// nothing.
			ResetAll();
			return;
		}

		// data cannot be null at this point, because DataSource can only be non-null when it came
		// from data.
		Init(data);

		BuildUI();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init( Dictionary<string, object> data )
	{
		// An explicit "IsUseText" entry wins. Otherwise counts are written only for STAR_PIECE,
		// ITEM and MONSTER. For example, a MATERIAL with Num 3 and no key gives false, so its
		// label text is empty.
		m_isUseText = data.ContainsKey("IsUseText")
		              ? (bool)data["IsUseText"]
		              : (DataSource != null &&
		                (DataSource.AssetCategory == AssetData.CATEGORY.STAR_PIECE ||
						DataSource.AssetCategory == AssetData.CATEGORY.ITEM ||
		                 DataSource.AssetCategory == AssetData.CATEGORY.MONSTER));
	}

	/// <summary>
	/// DepthをParentからのoffset分上げる
	/// </summary>
	public void OffsetDepth() {
		// Includes inactive children (the true argument) and adds to their current depth, so
		// repeated calls accumulate. With a parent depth of 10, a child at 2 becomes 12, then 22
		// after a second call.
		if( this.transform.parent != null ) {
			UIWidget[] uiObjs = this.gameObject.GetComponentsInChildren<UIWidget>( true );
			UIWidget parentWidget = this.transform.parent.GetComponent<UIWidget>();
			if( parentWidget != null
				&& uiObjs != null && 0 < uiObjs.Length ) {
				foreach( UIWidget tmpObj in uiObjs ) {
					tmpObj.depth += parentWidget.depth;
				}
			}
		}
	}

	/// <summary>
	/// タッチoff, 複数表示を内包したdropItemに呼び出してタッチ多重判定を回避する用
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void setTouchenabled( bool value )
	{
		// Expects a "wrap" child carrying a BoxCollider; without one, this call throws
		// NullReferenceException.
		this.transform.FindChild("wrap").GetComponent<BoxCollider>().enabled = value;
	}

	// UIDragScrollViewはuGUIのインターフェースを継承していないため、設定できる仕組みを用意（副作用に注意）
	public void AddDragScrollView(UIScrollView scrollView){
		// Each call attaches one more drag component to "wrap" and a matching press-position slot,
		// so OnRelease also checks whether this scroll view moved.
		UIDragScrollView dsv = this.transform.FindChild("wrap").gameObject.AddComponent<UIDragScrollView>();
		dsv.scrollView = scrollView;
		dragScrollViewList.Add(dsv);
		onPressPosList.Add(Vector3.zero);
	}

	/// <summary>
	/// ドロップ品UI作成
	/// </summary>
	private void BuildUI()
	{
		// Clearing first stops an object from a previous category staying visible when
		// OnUpdateData switches to a different category.
		ResetAll();

		if (DataSource == null) return;

		// 背景窓オブジェクトがあるか
		if (BackgroundFrame != null) {
			// 背景窓を使用するか
			if (m_useBgFrame == true) {
				BackgroundFrame.SetActive(true);
			} else {
				BackgroundFrame.SetActive(false);
			}
		}

		// One builder or inline block per category. Categories with no case leave only the
		// background frame and overlays, and BuildMonster and BuildSkin turn the frame back off.
		switch (DataSource.AssetCategory)
		{
		case AssetData.CATEGORY.MONSTER:
		case AssetData.CATEGORY.SKIN_MONSTER:
			BuildMonster();
			break;

			case AssetData.CATEGORY.MONSTER_SKIN:				// モンスタースキン
			BuildSkin();
			break;

		case AssetData.CATEGORY.MATERIAL:
			BuildMaterial();
			break;
			
		case AssetData.CATEGORY.MONSTER_CHUNK:					// モンスターのかけら
			BuildChunk();
			break;
			
		case AssetData.CATEGORY.TREASURE_EVENT:
			BuildTreasure();
			break;

		case AssetData.CATEGORY.MATERIAL_CHUNK:
			BuildMaterialChunk();
			break;

		case AssetData.CATEGORY.SOUL_CHUNK:
			BuildSoulSeed();
			break;

		case AssetData.CATEGORY.SOUL_BERRY:
			BuildSoulBerry();
			break;
			
		case AssetData.CATEGORY.ITEM:
			BuildItem();
			break;
			
		case AssetData.CATEGORY.STAR_PIECE:						// クリスタル
			BuildCrystal();
			break;
			
		case AssetData.CATEGORY.GAME_MONEY:						// 魔力
			BuildMana();
			break;

		case AssetData.CATEGORY.TITLE:							// 称号アイテム
			BuildTitle();
			break;
		case AssetData.CATEGORY.ARTIFACT:						// 神具
			BuildARTIFACT();
			break;

		case AssetData.CATEGORY.WEAPON:							// 装備
			BuildWeapon();
			break;

		case AssetData.CATEGORY.TREASURE_CHEST:					// 宝箱
			BuildTreasureChest();
			break;
		case AssetData.CATEGORY.SUMMON_POINT:						// 召喚点
			BuildSummonPoint();
			break;
		case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE:
		case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE_2:
			// Returning here, rather than breaking out of the switch, also skips the ribbon,
			// progress-bar and rarity steps below.
			if( Crystal == null ){
				return;
			}
			Crystal.SetActive(true);
			// Card categories reuse the Crystal object with its count label hidden, so no quantity
			// is shown for them.
			TW_CrystalLabel.cachedGameObject.SetActive(false);
			Crystal.GetComponent<UISprite>().spriteName = "card_icon";
			break;
		case AssetData.CATEGORY.EXTRA_CARD:						// 追加召喚カード
			if( Crystal == null ){
				return;
			}
			Crystal.SetActive(true);
			TW_CrystalLabel.cachedGameObject.SetActive(false);

			UISprite sprite = TW_CrystalSprite;
			// The atlas is loaded from Resources on each build. IconID 1 or 101 selects
			// "Premium_Card", 2 or 102 selects "Silver_Card", and any other ID keeps the sprite
			// already on the object.
			sprite.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");
			switch (DataSource.IconID) {
			case 101:
			case 1:
				// プレミア
				sprite.spriteName = "Premium_Card";
				break;
			case 102:
			case 2:
				// ガチ
				sprite.spriteName = "Silver_Card";
				break;
			}
			break;
		case AssetData.CATEGORY.TW_VIPCARD:
			if( Crystal == null ){
				return;
			}
			Crystal.SetActive(true);
			TW_CrystalLabel.cachedGameObject.SetActive(false);
			// IconID pairs 101/104, 102/105 and 103/106 each map to one of three sprite names; any
			// other ID leaves the current sprite in place.
			if( DataSource.IconID == 101 || DataSource.IconID == 104 ){
				Crystal.SetActive(true);
				TW_CrystalSprite.spriteName = "TW_mana_card";
			} else if( DataSource.IconID == 102 || DataSource.IconID == 105 ){
				Crystal.SetActive(true);
				TW_CrystalSprite.spriteName = "TW_crystal_card";
			} else if( DataSource.IconID == 103 || DataSource.IconID == 106 ){
				Crystal.SetActive(true);
				TW_CrystalSprite.spriteName = "TW_crystal_soul_card";
			}
			break;
		}

		// 蜃気楼は縮小表示
		if (m_isMirage) {
			// Uniform 0.75 scale, so a 100-unit icon is drawn at 75.
			transform.localScale = Vector3.one * 0.75f;
		}

		string ribbonText = DataSource.RibbonText;
		// Ribbon text takes priority over the progress bar. A DropRewardProgress of -1 shows
		// neither; 0 shows the bar object with the bar itself hidden; 60 shows the bar filled to
		// 0.6.
		if (string.IsNullOrEmpty(ribbonText) == false) {
			UIUtil.SetActive(SpecialRibon, true);
			UIUtil.SetText(RibonLabel, ribbonText);
		} else if (DataSource.DropRewardProgress > -1 && ProgressBarObject) {
			// クエストにドロップ報酬がある場合

			// プログレスバー表示ON
			ProgressBarObject.SetActive(true);

			// プログレスバーの設定
			ProgressBar.value = DataSource.DropRewardProgress / 100.0f;

			// プログレスバーの表示ON・OFF
			UIUtil.SetActive(ProgressBar, DataSource.DropRewardProgress > 0);
		}

		// The parent ribbon is always turned on, and ToogleMaterialRarity then decides whether its
		// "Rare" child is visible. Passing NOT_GET means the already-obtained state never hides it
		// here.
		UIUtil.SetActive( RareRibbon, true );	// 激レアリボンの表示
		ToogleMaterialRarity( RareRibbon, DataSource.Rarity, DropItem.ITEM_STATE.NOT_GET );

		return;
	}

	/// <summary>
	/// 全ドロップ品非表示
	/// </summary>
	private void ResetAll()
	{
		// Only the category roots and overlays are reset. Child states such as count labels,
		// SkillPatterns and SoulAddNum keep their last values until the next builder sets them.
		UIUtil.SetActive(BackgroundFrame, false);

		UIUtil.SetActive(Monster, false);
		UIUtil.SetActive(Skin, false);
		UIUtil.SetActive(Chunk, false);	// かけら消去
		UIUtil.SetActive(Material, false);
		UIUtil.SetActive(Treasure, false);
		UIUtil.SetActive(MaterialChunk, false);
		UIUtil.SetActive(SoulChunk, false);
		UIUtil.SetActive(ArenaCoin, false);
		UIUtil.SetActive(Crystal, false);
		UIUtil.SetActive(Mana, false);
		UIUtil.SetActive(SpecialRibon, false);
		UIUtil.SetActive(MaxBatchCoin, false);
		UIUtil.SetActive(ProgressBarObject, false);	// プログレスバーオブジェクト
		UIUtil.SetActive(CrownObject, false);				// 称号フレーム
		UIUtil.SetActive(Artifact, false);					// 神具
		UIUtil.SetActive(Weapon, false);					// 装備
		UIUtil.SetActive(TreasureChest, false);				// 宝箱
		UIUtil.SetActive(RareRibbon, false);				// 激レアリボン
	}
	/// <summary>
	/// モンスター作成
	/// </summary>
	private void BuildMonster()
	{
		// Without the object nothing is drawn, but the frame and overlays from BuildUI still
		// apply.
		if (Monster == null) return;

		// 背景窓無し
		if (BackgroundFrame != null) {
			// Forces the frame off even when m_useBgFrame is true, which overrides the setting
			// BuildUI applied.
			BackgroundFrame.SetActive(false);
		}
		UIUtil.LocalizeObject( Monster, false );
		Monster.SetActive(true);
		UITexture tex = GetUITexture(Monster);

		int monsterId = 0;
		int monsterSkinId = 0;

		// For MONSTER, IconID is the monster ID. For SKIN_MONSTER, it is a skin ID that resolves
		// to the lowest evolution form; an unknown skin leaves monsterId at 0.
		if (DataSource.AssetCategory == AssetData.CATEGORY.MONSTER) {
			monsterId = DataSource.IconID;
		} else {
			monsterSkinId = DataSource.IconID;
			MonsterSkinData monsterSkinData = MonsterSkinData.GetSkinData(monsterSkinId);
			if (monsterSkinData != null) {
				monsterId = monsterSkinData.GetMonsterIdForMinEvoStep();
			}
		}

		MonsterManager.SetMonsterIconTexture(monsterId, tex, monsterSkinId);

		// The count label appears only when forced, while its text still follows m_isUseText,
		// which defaults to true for MONSTER.
		SetIconNum(Monster, DataSource.Num, "Num", m_isForceDispNum && DataSource.AssetCategory != AssetData.CATEGORY.MONSTER_SKIN);
	}

	/// <summary>
	/// スキン作成
	/// </summary>
	private void BuildSkin() {
		if (Skin == null) return;

		// 背景窓無し
		if (BackgroundFrame != null) {
			BackgroundFrame.SetActive(false);
		}
		UIUtil.LocalizeObject( Skin, false );
		Skin.SetActive(true);
		UITexture tex = GetUITexture(Skin);

		int monsterId = 0;
		int monsterSkinId = DataSource.IconID;
		// IconID is a skin ID that resolves to the lowest evolution form; an unknown skin leaves
		// monsterId at 0, and no count label is written.
		MonsterSkinData monsterSkinData = MonsterSkinData.GetSkinData(monsterSkinId);
		if (monsterSkinData != null) {
			monsterId = monsterSkinData.GetMonsterIdForMinEvoStep();
		}

		MonsterManager.SetMonsterIconTexture(monsterId, tex, monsterSkinId);

	}

	/// <summary>
	/// 素材作成
	/// </summary>
	private void BuildMaterial()
	{
		if (Material == null) return;

		UIUtil.LocalizeObject( Material, false );
		Material.SetActive(true);
		UITexture tex = GetUITexture(Material);

		// Plays the evolution animation only when the material state is RIGHT_NOW.
		DropItem.SetEvolutionAnim(Material, DataSource.MaterialState == DropItem.MATERIAL_STATE.RIGHT_NOW);
		MonsterManager.SetEvolutionMaterialIconTexture(DataSource.IconID, tex);

		// Material already obtained is tinted gray, and everything else is drawn in white.
		if (DataSource.State == DropItem.ITEM_STATE.ALREADY_GET) {
			tex.color = Color.gray;
		} else {
			tex.color = Color.white;
		}

		SetIconNum(Material, DataSource.Num, "Num", m_isForceDispNum);
	}
	
	/// <summary>
	/// かけら作成
	/// </summary>
	private void BuildChunk() {
		if (Chunk == null) return;

		UIUtil.LocalizeObject( Chunk, false );
		Chunk.SetActive(true);
		UITexture tex = GetUITexture(Chunk);

		if (DataSource.ChunkData != null) {
			MonsterManager.SetMonsterChunkPartTexture(DataSource.ChunkData.MonsterId, DataSource.ChunkData.SortId, tex);
		}

		// Initialize already turns touch off after building; this matters when OnUpdateData
		// rebuilds a chunk during the tutorial, where touch would otherwise keep its current
		// state.
		if( TutorialManager.Instance.IsTutorial ) setTouchenabled(false);
	}
	
	/// <summary>
	/// イベントデータ作成
	/// </summary>
	private void BuildTreasure()
	{
		if (Treasure == null) return;

		UIUtil.LocalizeObject( Treasure, false );
		Treasure.SetActive(true);
		UITexture tex = GetUITexture(Treasure);

		// Treasure-event items show only a texture, with no count label.
		TreasureEventInfo.SetEventItemTexture(DataSource.IconID, tex);

	}

	/// <summary>
	/// クリスタル作成
	/// </summary>
	private void BuildCrystal() {
		if (Crystal == null) return;

		UIUtil.LocalizeObject( Crystal, false );
		Crystal.SetActive(true);
		// The label is always active. STAR_PIECE defaults m_isUseText to true, so Num 1500 shows
		// "x1,500" under a culture that uses comma grouping.
		SetIconNum(Crystal, DataSource.Num, "Num", true);
	}

	/// <summary>
	/// 魔力作成
	/// </summary>
	private void BuildMana() {
		if (Mana == null) return;

		UIUtil.LocalizeObject( Mana, false );
		Mana.SetActive(true);
		// GAME_MONEY is not among Init's default categories, so unless "IsUseText" is passed the
		// label is active but blank.
		SetIconNum(Mana, DataSource.Num, "Num", true);
	}

	/// <summary>
	/// 神具
	/// </summary>
	private void BuildARTIFACT()
	{
		if (Artifact == null) return;

		UIUtil.LocalizeObject( Artifact, false );
		Artifact.SetActive(true);
		UITexture tex = GetUITexture(Artifact);

		// Like materials, the count label is shown only when m_isForceDispNum is set.
		AssetManager.SetArtifactIconTexture(DataSource.IconID, tex);
		SetIconNum(Artifact, DataSource.Num, "Num", m_isForceDispNum);
	}

	/// <summary>
	/// 装備
	/// </summary>
	private void BuildWeapon()
	{
		if (Weapon == null) return;

		UIUtil.LocalizeObject( Weapon, false );
		Weapon.SetActive(true);
		UITexture tex = GetUITexture(Weapon);

		// "AfterRefineSoul" comes from the widget's own data, with 0 when it is absent.
		AssetManager.SetWeaponIconTexture(DataSource.IconID, tex, GetData("AfterRefineSoul", 0));
		SetIconNum(Weapon, DataSource.Num, "Num", m_isForceDispNum);

		// 強制表示でなく、装備のスキルパターンの代替表示フラグがONの場合
		var objSkillPatterns = Weapon.transform.FindChild("SkillPatterns").gameObject;
		if( m_isForceDispNum == false && m_isWeaponSkillPattern && objSkillPatterns != null ) {
			var texSkillPattern = objSkillPatterns.transform.FindChild("SkillPatternTexture").GetComponent<UITexture>();

			// スキルパターンの代替表示オブジェクトがあるか
			if( texSkillPattern != null ) {
				objSkillPatterns.SetActive(true);

				// パターン多重対応
				WeaponGrowthMasterCache masterCache = Singleton<WeaponManager>.Instance.GetWeaponGrowthMasterFirst( DataSource.IconID );
				if( masterCache != null ) {
					MonsterManager.SetSkillPatternIconTexture(masterCache.SkillMaster, texSkillPattern);
				}
			}
		} else if( objSkillPatterns != null ) {
			objSkillPatterns.SetActive(false);
		}
	}

	/// <summary>
	/// 手に入るカケラ
	/// </summary>
	private void BuildTreasureChest() {
		if (TreasureChest == null) return;

		UIUtil.LocalizeObject( TreasureChest, false );
		TreasureChest.SetActive(true);
		UITexture tex = GetUITexture(TreasureChest);

		// The texture key is built from the icon ID, so IconID 3 gives "chest_3".
		AssetManager.ItemResources.SetTexture(tex, "chest_" + DataSource.IconID, null);
		SetIconNum(TreasureChest, DataSource.Num, "Num", m_isForceDispNum);
	}


	/// <summary>
	/// 無色の魂作成
	/// </summary>
	private void BuildMaterialChunk() {
		if (MaterialChunk == null) return;

		UIUtil.LocalizeObject( MaterialChunk, false );
		MaterialChunk.SetActive(true);
		UISprite stone = GetUISprite(MaterialChunk, "wrap/StoneTexture");
		UITexture tribe = MaterialChunk.transform.FindChild("wrap/TribeTexture").GetComponent<UITexture>();
		// The count label sits under "wrap" and is always active; its text still follows
		// m_isUseText.
		SetIconNum(MaterialChunk.transform.FindChild("wrap").gameObject, DataSource.Num, "Num", true);

		if (stone != null && tribe != null) {
			// The stone sprite name is built from the rank, so rank 2 gives "evolve_stone_2". The
			// tribe texture is set only when both targets exist.
			stone.spriteName = "evolve_stone_" + DataSource.MaterialStone.Rank.ToString();
			MonsterManager.SetTribeTexture(DataSource.MaterialStone.Tribe, tribe);
		}
	}

	/// <summary>
	/// シード作成
	/// </summary>
	private void BuildSoulSeed() {
		if (SoulChunk == null) return;

		UIUtil.LocalizeObject( SoulChunk, false );
		SoulChunk.SetActive(true);
		UISprite seed = GetUISprite(SoulChunk, "wrap/SeedTexture");
		UISprite soulElement = GetUISprite(SoulChunk, "wrap/ElementTexture");
		UITexture tribe = SoulChunk.transform.FindChild("wrap/TribeTexture").GetComponent<UITexture>();
		// Seeds never show the soul bonus label, which BuildSoulBerry uses; turning it off here
		// clears any state left from a berry.
		GameObject soulPower = SoulChunk.transform.FindChild("wrap/SoulAddNum").gameObject;
		if (soulPower != null) {
			soulPower.SetActive(false);
		}

		if (SoulChunk.transform.FindChild("wrap/SoulAddNum")) {
			SoulChunk.transform.FindChild("wrap/SoulAddNum").gameObject.SetActive( false );
		}

		SetIconNum(SoulChunk.transform.FindChild("wrap").gameObject, DataSource.Num, "Num", true);

		if (seed != null && soulElement != null && tribe != null) {
			// Rank, attribute and tribe all come from SoulSeed, which this method reads without a
			// null check.
			MonsterManager.SetSeedImage(DataSource.SoulSeed.Rank, DataSource.SoulSeed.Attribute, DataSource.SoulSeed.Tribe, seed, soulElement, tribe);
		}
	}

	/// <summary>
	/// ベリー作成
	/// </summary>
	private void BuildSoulBerry() {
		// A berry entry without SoulBerry data is left hidden.
		if (SoulChunk == null || DataSource.SoulBerry == null) return;

		UIUtil.LocalizeObject( SoulChunk, false );
		SoulChunk.SetActive(true);
		UISprite berry = GetUISprite(SoulChunk, "wrap/SeedTexture");
		UISprite soulElement = GetUISprite(SoulChunk, "wrap/ElementTexture");
		UITexture tribe = SoulChunk.transform.FindChild("wrap/TribeTexture").GetComponent<UITexture>();
		UILabel soulPower = SoulChunk.transform.FindChild("wrap/SoulAddNum").GetComponent<UILabel>();

		if (SoulChunk.transform.FindChild("wrap/Num")) {
			// The count label is shown only when forced and Num is positive, in the same "x{n}"
			// format used by SetIconNum.
			if (m_isForceDispNum && DataSource.Num > 0) {
				SoulChunk.transform.FindChild("wrap/Num").gameObject.SetActive(true);
				UILabel numLabel = SoulChunk.transform.FindChild("wrap/Num").GetComponent<UILabel>();
				string strNum = string.Empty;
				if (m_isUseText && DataSource.Num > 0) {
					strNum = string.Format("x{0:n0}", DataSource.Num);
				}
				numLabel.text = strNum;
			} else {
				SoulChunk.transform.FindChild("wrap/Num").gameObject.SetActive(false);
			}
		}

		// 上限に達するなら「＋最大」にする

		UILabel soulAddText = SoulChunk.transform.FindChild("wrap/SoulAddNum").GetComponent<UILabel>();
		if (soulAddText != null) {
			string text = string.Empty;

			// With a soul limit of 100, Soul 99 gives the localized MAX text, and Soul 98 gives
			// "+98", capped at limit minus 2.
			if (DataSource.SoulBerry.Soul >= masterDataManager.Instance.getSoulLimit(0) - 1) {
				// 上限が +1でも上回ってしまうのなら「＋最大」を表示
				text = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
				soulAddText.text = text;
			} else {
				// 通常時は 　最大値-1 を超えないように調整して表示
				text = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
				soulAddText.text = string.Format(text, Mathf.Min(DataSource.SoulBerry.Soul, masterDataManager.Instance.getSoulLimit(0) - 2));
			}
		}

		if (berry != null && soulElement != null && tribe != null) {
			MonsterManager.SetBerryImage(DataSource.SoulBerry.Rank, DataSource.SoulBerry.Attribute, DataSource.SoulBerry.Tribe, berry, soulElement, tribe);
		}

		// soulPower and soulAddText are the same SoulAddNum label, so this later text is what ends
		// up shown. Soul 50 shows "+50", and any value from 98 up shows "MAX".
		if (soulPower != null) {
			soulPower.gameObject.transform.gameObject.SetActive(true);

			string text = "+" + DataSource.SoulBerry.Soul.ToString();

			if( DataSource.SoulBerry.Soul >= 98 ) {
				text = "MAX";
			}
			soulPower.text = text;
		}

	}

	/// <summary>
	/// アイテム作成
	/// </summary>
	private void BuildItem()
	{

		// ITEM entries reuse the ArenaCoin object.
		if (ArenaCoin == null) return;

		UIUtil.LocalizeObject( ArenaCoin, false );
		ArenaCoin.SetActive(true);
		ItemTable.ItemData data = MasterDataAssets.GetItemData( DataSource.IconID );
		// A MaxNum of 0 or less skips the cap check. With MaxNum 99 and Owned 99, the max badge
		// appears and shows "99".
		if( data != null && data.MaxNum > 0 && DataSource.Owned >= data.MaxNum ){
			UIUtil.LocalizeObject( MaxBatchCoin, false );
			MaxBatchCoin.SetActive( true );
			SetText( MaxBatchCoin, DataSource.Owned.ToString(), "Num", true );
		}

		// 異常な数値表示にならないように
		m_isUseText = m_isUseText && (data != null && data.Type != 22);

		// The label is always active but is blank whenever m_isUseText was cleared above.
		SetIconNum(ArenaCoin, DataSource.Num, "Num", true);

		UITexture texture = ArenaCoin.transform.FindChild("Texture").GetComponent<UITexture>();
		if (texture != null) {
			texture.gameObject.SetActive(true);

			// アイテム画像切り替え
			UserItemData.SetItemTexture( DataSource.IconID, texture );
		}
	}

	/// <summary>
	/// 称号作成
	/// </summary>
	private void BuildTitle() {
		if (CrownObject == null) return;

		UIUtil.LocalizeObject( CrownObject, false );
		UIUtil.SetActive(CrownObject, true);
		// Expects all four honor children under CrownObject, since each lookup chains GetComponent
		// onto FindChild.
		UISprite honorFrame = CrownObject.transform.FindChild("Honor_frame_sprite").GetComponent<UISprite>();
		UITexture honorFrameTex = CrownObject.transform.FindChild("Honor_frame_tex").GetComponent<UITexture>();
		UITexture honorIcon = CrownObject.transform.FindChild("Honor_Icon").GetComponent<UITexture>();
		UITexture honorIconFree = CrownObject.transform.FindChild("Honor_Icon_free").GetComponent<UITexture>();

		// 称号アイコンの更新
		UserTitle.SetupTitle(null, honorFrame, honorIcon, DataSource.IconID, true, honorFrameTex, honorIconFree);
	}

	/// <summary>
	/// 召喚点トースト
	/// </summary>
	private void BuildSummonPoint() {
		// Summon points reuse the ArenaCoin object but take their icon from AssetData rather than
		// item data.
		if (ArenaCoin == null) return;

		UIUtil.LocalizeObject( ArenaCoin, false );
		ArenaCoin.SetActive(true);

		SetIconNum(ArenaCoin, DataSource.Num, "Num", true);

		UITexture texture = ArenaCoin.transform.FindChild("Texture").GetComponent<UITexture>();
		if (texture != null) {
			texture.gameObject.SetActive(true);

			// アイテム画像切り替え
			AssetData.SetAssetIcon( texture, AssetData.CATEGORY.SUMMON_POINT, DataSource.IconID, 0);
		}
	}

	/// <summary>
	/// UITextureを取得
	/// </summary>
	private UITexture GetUITexture( GameObject Parent, string ChildName = "Texture" )
	{
		// Returns null when either the parent or the named child is missing, so callers test the
		// result rather than catching an exception.
		UITexture Result = null;

		if (Parent != null) {
			Transform child = Parent.transform.FindChild(ChildName);
			if (child != null) {
				Result = child.GetComponent<UITexture>();
			}
		}

		return Result;
	}

	/// <summary>
	/// UISpriteを取得
	/// </summary>
	private UISprite GetUISprite( GameObject Parent, string ChildName = "Texture" )
	{
		// Same lookup as GetUITexture, but for a UISprite; returns null when the parent or child
		// is missing.
		UISprite Result = null;
		
		if (Parent != null) {
			Transform child = Parent.transform.FindChild(ChildName);
			if (child != null) {
				Result = child.GetComponent<UISprite>();
			}
		}
		
		return Result;
	}

	#region イベント

	public void OnPress()
	{
		// Only the first scroll view is checked for null, yet a position is recorded for every
		// registered view.
		if(dragScrollView.scrollView != null){
			for(int i = 0; i < dragScrollViewList.Count; i++){
				onPressPosList[i] = dragScrollViewList[i].scrollView.transform.localPosition;
			}
		}
	}

	public void OnRelease()
	{
		// アイテム付与中はブロック
		if (QuestManager.Instance.IsWaitingResponse) {
			return;
		}

		if(dragScrollView.scrollView != null){
			var isSlide = false;
			for(int i = 0; i < dragScrollViewList.Count; i++){
				// Movement is measured in each scroll view's local units. A move of 12 in any view
				// counts as a drag and opens no popup; moves of 6 in all views count as a tap.
				var dis = Vector3.Distance(onPressPosList[i], dragScrollViewList[i].scrollView.transform.localPosition);
				// 少しでも動いていたら抜ける
				if(dis > 10){
					isSlide = true;
					break;
				}
			}
			if(isSlide == false){
				ShowDropItemDetail();
			}
		}else{
			ShowDropItemDetail();
		}

 	}

 	void OnEndShowDropItemDetail(Dictionary<string, object> data)
	{
		// Runs when a detail popup closes. In the tutorial, GestureManager.IsOtherUI is left set
		// and only the wait flag is cleared.
		if( m_PopupQuestConfirm ) m_PopupQuestConfirm.setWaitResponse( false );
		if( TutorialManager.Instance.IsTutorial ) return;

		GestureManager.Instance.IsOtherUI = false;
	}

	/// <summary>
	/// ドロップ品詳細ポップアップ
	/// </summary>
	public void ShowDropItemDetail() {

		// 当該ドロップItemに保留中のドロップイベントがあった場合はブロック
		if( m_PopupQuestConfirm ) {
			// A second tap while a popup is still pending does nothing.
			if( m_PopupQuestConfirm.getWaitResponse() ) return;
			m_PopupQuestConfirm.setWaitResponse( true );
		}

		// タップ拡張（外部からタップ時の動作を上書きしたい場合使用。新イベント表示で使用中）
		if( this.GetData<System.Action>("onTap", null) != null ){
			System.Action onTap = this.GetData<System.Action>("onTap", null);
			// An "onTap" action passed in by the caller takes precedence over every category-based
			// popup below. The wait-response flag set just above is cleared once the action
			// returns.
			onTap();
			if( m_PopupQuestConfirm ) m_PopupQuestConfirm.setWaitResponse( false );
		}else if( ( ( DataSource.prizeCategory != 6 || DataSource.prizeId != 50 )
			&& ( DataSource.prizeCategory == 6 || DataSource.prizeCategory == 10 ) )
		|| ( DataSource.prizeCategory == 1
		&& DataSource.prizeId == 12 ) ) {
			// Reached for prizeCategory 10, for prizeCategory 6 with any prizeId except 50, and
			// for prizeCategory 1 with prizeId 12. A pair such as (6, 50) falls through to the
			// asset-category branches.
			ShowSpecialDetail();
		} else if (DataSource.AssetCategory == AssetData.CATEGORY.MONSTER || DataSource.AssetCategory == AssetData.CATEGORY.SKIN_MONSTER) {
			int monsterId = 0;
			int monsterSkinId = 0;
			if (DataSource.AssetCategory == AssetData.CATEGORY.MONSTER) {
				monsterId = DataSource.IconID;
			} else {
				MonsterSkinData monsterSkinData = MonsterSkinData.GetSkinData(DataSource.IconID);
				if (monsterSkinData != null) {
					// The popup uses the highest evolution form, whereas BuildMonster draws the
					// lowest. An unknown skin sends 0 for both IDs.
					monsterId = monsterSkinData.GetMonsterIdForMaxEvoStep();
					monsterSkinId = monsterSkinData.MonsterSkinId;
				}
			}

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("MonsterId", monsterId);
			data.Add("auraOff", false);
			data.Add("IsRebirthTab", m_isMonsterInfoRebirthTab);
			data.Add( "OverrideSkinId", monsterSkinId );

			UIManager.ShowModal("ModalMonsterInformation", data, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
		} else if (DataSource.AssetCategory == AssetData.CATEGORY.MONSTER_SKIN) {
			// モンスタースキン
			int monsterSkinId = DataSource.IconID;

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("skinId", monsterSkinId);

			UIManager.ShowModal("PopupSkinChange", data, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
		} else if (DataSource.AssetCategory == AssetData.CATEGORY.WEAPON) {
			var mData = new Dictionary<string, object>();
			mData.Add("WeaponId", DataSource.IconID);
			var data = mData;
			// With "AfterRefineSoul" present, ForceDispSoul is that value minus 1, with a floor of
			// 1: 3 gives 2, while 1 and 0 both give 1. Without it, ForceDispSoul is 1 and
			// ShopDetail is added.
			if (m_data.ContainsKey("AfterRefineSoul")) {
				int afterRefineSoul = GetData<int>("AfterRefineSoul", 0);
				data.Add("AfterRefineSoul", afterRefineSoul);
				data.Add("ForceDispSoul", (afterRefineSoul > 1) ? afterRefineSoul - 1 : 1 );	// 突破後なので
			} else {
				data.Add("ForceDispSoul", 1);	// 突破前なので
				data.Add("ShopDetail", true);							// 限界突破値を表示する
			}

			UIManager.ShowModal("ModalWeaponInformation", data, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
		} else if (DataSource.AssetCategory == AssetData.CATEGORY.TREASURE_EVENT) {
			int informationId = -1;
			if (masterDataManager.Instance.worldQuestData != null
				&& masterDataManager.Instance.worldQuestData.treasureEventInfo != null
				&& masterDataManager.Instance.worldQuestData.treasureEventInfo.Count > 0) {
				// Uses only the first treasure-event entry; a missing or empty list leaves -1 and
				// falls back to the default popup.
				informationId = masterDataManager.Instance.worldQuestData.treasureEventInfo[0].informationId;
			}

			if (informationId > 0) {
				bool IsMulti = UIUtil.GetData<bool>(m_data, "IsMulti", false);

				// お知らせ配列の取得
				for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++) {
					// The popup receives the position of the matching news entry, not its ID.
					if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == informationId) {
						// お知らせポップアップを表示
						Dictionary<string, object> contents = new Dictionary<string, object>();
						contents.Add("index", i);
						contents.Add("IsMulti", IsMulti);
						contents.Add("extraParameter", URL_EX_PARAMETER);

						UIManager.ShowModal("PopupNewsInfo", contents, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
						break;
					}
				}
				// Runs right after the search, whether or not a popup was opened, so the wait flag
				// is cleared at once; a popup that was opened calls it again when it closes.
				OnEndShowDropItemDetail(null);
			} else {
				ShowDefaultDetail();
			}
		} else {
			ShowDefaultDetail();
		}
	}
    private void ShowDefaultDetail(){
        // Nothing opens if a matching popup already exists, and the wait flag set by
        // ShowDropItemDetail is then not cleared here.
        if (UIManager.GetWindowLike("PopupItemListDetail") == null)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("DropItem", DataSource);
			// クエストステージ・ミッションの場合（クエスト連続フローを選択したか含める）
			if( m_stageId > 0 ) {
				data.Add("DungeonID", m_stageId);
			}
			// Set before the modal opens; OnEndShowDropItemDetail clears it on close, except
			// during the tutorial.
			GestureManager.Instance.IsOtherUI = true;
			UIManager.ShowModal("PopupItemListDetail", data, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
        }
    }
    private void ShowSpecialDetail(){
        // Same flow as ShowDefaultDetail, but it checks for and opens the special detail popup.
        if (UIManager.GetWindowLike("PopupItemListDetailSpecial") == null)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("DropItem", DataSource);
			// クエストステージ・ミッションの場合（クエスト連続フローを選択したか含める）
			if( m_stageId > 0 ) {
				data.Add("DungeonID", m_stageId);
			}
			GestureManager.Instance.IsOtherUI = true;
			UIManager.ShowModal("PopupItemListDetailSpecial", data, new System.Action<Dictionary<string, object>>(OnEndShowDropItemDetail));
        }
    }
    #endregion

    private void CloseDropItemPopup()
	{
	}

	/// <summary>
	/// Waits for the end of two frames before calling CloseDropItemPopup.
	/// </summary>
	private IEnumerator WaitAndClose()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		CloseDropItemPopup();
	}

	/// <summary>
	/// SetIconNum
	/// </summary>
	private void SetIconNum( GameObject obj, int num, string labelName, bool isSetActive = true )
	{
		// Empty when m_isUseText is false or num is 0 or less. Otherwise 12000 gives "x12,000"
		// with the culture's grouping. The activation argument applies whether or not there is
		// text.
		string strNum = string.Empty;
		if (m_isUseText && num > 0) {
			strNum = string.Format("x{0:n0}", num);
		}
		SetText(obj, strNum, labelName, isSetActive);
	}

	/// <summary>
	/// SetText
	/// </summary>
	private void SetText( GameObject Parent, string Text, string Child = "Label", bool isSetActive = true )
	{
		// A missing child is ignored, but a child without a UILabel throws when its text is set.
		Transform celsubChild = Parent.transform.FindChild(Child);
		if (celsubChild != null) {
			UILabel label = celsubChild.GetComponent<UILabel>();

			label.text = Text;
			UIUtil.SetActive(celsubChild, isSetActive);
		}
	}

	/// <summary>
	/// ToogleMaterialRarity : TRUE = BOX / FALSE = STONE
	/// </summary>
	private void ToogleMaterialRarity( GameObject Parent, DropItem.DROP_RARITY Rarity = DropItem.DROP_RARITY.NORMAL, DropItem.ITEM_STATE State = DropItem.ITEM_STATE.NONE)
	{
		// The checks run in order: NORMAL hides the "Rare" child, then ALREADY_GET or USED hides
		// it, and only then does the rarity pick a sprite and label.
		if( Parent == null ) return;
		
		Transform celsubChild = Parent.transform.FindChild("Rare");
		if( celsubChild != null ){
			if( Rarity == DropItem.DROP_RARITY.NORMAL ) {
				celsubChild.gameObject.SetActive(false);
				
			}else if( State == DropItem.ITEM_STATE.ALREADY_GET || State == DropItem.ITEM_STATE.USED  ){
				celsubChild.gameObject.SetActive(false);
				
			}else{
				celsubChild.gameObject.SetActive(true);
				UISprite sprite = celsubChild.GetComponent<UISprite>();

				string labelText = string.Empty;
				if( Rarity == DropItem.DROP_RARITY.RARE	){
					sprite.spriteName = "gold_ribbon";
					labelText = UIManager.LocalizeKey("MATERIAL_RARE", "レア");
				}else if( Rarity == DropItem.DROP_RARITY.EXRARE	){
					sprite.spriteName = "rainbow_ribbon";
					labelText = UIManager.LocalizeKey("MATERIAL_EX_RARE", "激レア");
				}else if( Rarity == DropItem.DROP_RARITY.ABSOLUTE	){
					sprite.spriteName = "Event_Title_001";
					labelText = UIManager.LocalizeKey("MATERIAL_ABSOLUTE", "確定");
				}else{
					// 未判定なら表示しない
					celsubChild.gameObject.SetActive(false);
				}

				// For an unrecognized rarity the "Rare" child is hidden, but this still writes an
				// empty label under it.
				SetText(celsubChild.gameObject, labelText);
			}
		}
	}
}
