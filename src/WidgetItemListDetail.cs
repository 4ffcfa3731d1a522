/*
 * Builds the detail panel for one reward or item entry. Initialize picks one branch by which key
 * the data dictionary holds. The DropItem branch hands off to InitDataSource, which switches on
 * the item's asset category. Each branch loads an icon widget and parents it under the box object
 * for that kind of entry. Monster-like entries go through BuildMonsterDescription, which stores
 * baseMMD and evoMMD; LoadMonsterImage and OpenBaseMonsterInformation later read those fields. Of
 * the item, monster and skin panels, each path leaves exactly one active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Its inspector fields must all be assigned in the prefab, because every branch writes to its
/// target object without a null check.
/// </summary>
public class WidgetItemListDetail : UICommonWidget
{
	// 情報が入っている実体
	private DropItem DataSource;

	#region Inspector fields

	/// <summary>撃龍カテゴリの場合の撃龍レアリティ表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_monsterBox;
	/// <summary>撃龍激突カテゴリの場合の撃龍レアリティ表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_materialBox;
	/// <summary>撃龍の覚醒の輝石のカテゴリの場合の覚醒の輝石レアリティ表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_stoneIconBox;
	/// <summary>撃龍の闘志の結晶のカテゴリの場合の闘志の結晶レアリティ表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_seedIconBox;
	/// <summary>アイテムのカテゴリの場合のコンポーネント.</summary>
	[SerializeField]
	GameObject m_itemIconBox;
	/// <summary>欠片のカテゴリの場合のコンポーネント.</summary>
	[SerializeField]
	GameObject m_chunkBox;
	/// <summary>護石のカテゴリの場合のコンポーネント.</summary>
	[SerializeField]
    GameObject m_artifactBox;
	/// <summary>救済称号の新撃龍作成の場合のコンポーネント.</summary>
    [SerializeField]
    GameObject m_RebirthBox;

	/// <summary>
	/// Only the ARTIFACT case of InitDataSource turns this label on and fills it with the
	/// artifact's max level.
	/// </summary>
	[SerializeField]
	UILabel m_lableLvMax;

	/// <summary>所持テキストGameObject参照.</summary>
	[SerializeField]
	GameObject m_haveWrap;
	/// <summary>所持テキストチャンク数参照.</summary>
	[SerializeField]
	UILabel m_haveCount;
	/// <summary>所持の文言.</summary>
	[SerializeField]
	UILabel m_haveText;

	/// <summary>アイテムの説明表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_itemDescription;
	/// <summary>撃龍の説明表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_monsterDescription;

	//SKIN
	[Header("Skin")]
	/// <summary>撃龍の皮の説明表示位コンポーネント.</summary>
	[SerializeField]
	GameObject m_skinDescription;
	/// <summary>撃龍の皮の形態画像.</summary>
	[SerializeField]
	UITexture m_skinTexture;
	/// <summary>撃龍の皮の名前.</summary>
	[SerializeField]
	UILabel m_skinLabel;

	/// <summary>
	/// BuildMonsterDescription shows the first Rare entries of this list and hides the rest.
	/// </summary>
	[SerializeField]
	private List<GameObject> Stars;

	#endregion

	/// <summary>
	/// Set by BuildMonsterDescription. It stays null until that runs, or when the monster lookup
	/// fails, and OpenBaseMonsterInformation then does nothing.
	/// </summary>
	private monsterMasterData baseMMD;
	/// <summary>
	/// Reset to null at the start of every BuildMonsterDescription call and filled only in the
	/// MONSTER case, so LoadMonsterImage draws a second image only for that category.
	/// </summary>
	private monsterMasterData evoMMD;

	#region Public Method

	/**
	 * 初期化
	 */
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The item panel is the default. BuildMonsterDescription and BuildSkinDescription switch
		// it off when InitDataSource reaches them.
		UIUtil.SetActive(m_monsterDescription, false);
		UIUtil.SetActive(m_skinDescription, false);
		UIUtil.SetActive(m_itemDescription, true);

		string itemTitle = string.Empty;
		string itemDescription = string.Empty;

		// Keys are tested in this order and only the first match runs. Data holding both DropItem
		// and ItemId takes only the DropItem branch.
		if (data.ContainsKey("DropItem"))
		{
			DataSource = (DropItem)data["DropItem"];

			// InitDataSource sets its own title and description labels. In this branch itemTitle
			// and itemDescription stay empty, so the checks at the end of Initialize leave those
			// labels alone unless UpdateDescription is given.
			InitDataSource();
		}
		else if (data.ContainsKey("userSeedData") || data.ContainsKey("SeedMaster"))
		{
			MonsterSoulPieceTable.MonsterSoulPieceData seedMaster;

			Dictionary<string, object> loadArg = new Dictionary<string, object>();

			// A non-null user record wins over the master entry and also shows the owned count.
			// With only the master, the count row keeps whatever state the prefab gave it.
			if (data.ContainsKey("userSeedData") && data["userSeedData"] != null)
			{
				userSeedData seedData = (userSeedData)data["userSeedData"];
				loadArg.Add("SeedData", seedData);
				seedMaster = MasterDataAssets.GetMonsterSeed(seedData.SeedID);

				UIUtil.SetActive(m_haveWrap, true);
				// The "#,0" format groups thousands with no decimals, so 12345 is shown as 12,345.
				UIUtil.SetText(m_haveCount, seedData == null ? "0" : seedData.SeedCount.ToString("#,0"));
			}
			else
			{
				// The as cast yields null if the value has another type, and seedMaster.Name below
				// then needs a non-null entry. Callers must pass a MonsterSoulPieceData here.
				seedMaster = data["SeedMaster"] as MonsterSoulPieceTable.MonsterSoulPieceData;
				loadArg.Add("SeedMaster", seedMaster);
			}

			// The key passed to the icon widget is SeedData or SeedMaster depending on the source,
			// so the widget can tell user data from master data.
			GameObject seedObject = UIManager.LoadCommonWidget("WidgetSeedIcon", loadArg, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_seedIconBox, seedObject);

			itemTitle = seedMaster.Name;
			itemDescription = UIManager.LocalizeKey("SEED_DESC");
		}
		else if (data.ContainsKey("userBerryData") || data.ContainsKey("BerryMaster"))
		{
			// Berries reuse the seed icon widget and the seed box. Unlike seeds and stones, their
			// description text comes from the master entry rather than a localization key.
			MonsterSoulBerryTable.MonsterSoulBerryData berryMaster;

			Dictionary<string, object> loadArg = new Dictionary<string, object>();

			if (data.ContainsKey("userBerryData") && data["userBerryData"] != null)
			{
				userBerryData berryData = (userBerryData)data["userBerryData"];
				loadArg.Add("userBerryData", berryData);
				berryMaster = MasterDataAssets.GetMonsterBerry(berryData.BerryID);

				UIUtil.SetActive(m_haveWrap, true);
				UIUtil.SetText(m_haveCount, berryData == null ? "0" : berryData.BerryCount.ToString("#,0"));
			}
			else
			{
				berryMaster = data["BerryMaster"] as MonsterSoulBerryTable.MonsterSoulBerryData;
				// The master entry is passed under the berryData key, the same key InitDataSource
				// uses for a SOUL_BERRY drop.
				loadArg.Add("berryData", berryMaster);
			}

			GameObject seedObject = UIManager.LoadCommonWidget("WidgetSeedIcon", loadArg, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_seedIconBox, seedObject);

			itemTitle = berryMaster.Name;
			itemDescription = berryMaster.Description;
		}
		else if (data.ContainsKey("userStoneData") || data.ContainsKey("StoneMaster"))
		{
			// Mirrors the seed branch but loads WidgetStoneIcon into m_stoneIconBox and reads the
			// stone's count and master.
			MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneMaster;

			Dictionary<string, object> loadArg = new Dictionary<string, object>();

			if (data.ContainsKey("userStoneData") && data["userStoneData"] != null)
			{
				userStoneData stoneData = (userStoneData)data["userStoneData"];
				loadArg.Add("StoneData", stoneData);
				stoneMaster = MasterDataAssets.GetMonsterStone(stoneData.StoneID);

				UIUtil.SetActive(m_haveWrap, true);
				UIUtil.SetText(m_haveCount, stoneData == null ? "0" : stoneData.StoneCount.ToString("#,0"));
			}
			else
			{
				stoneMaster = data["StoneMaster"] as MonsterEvolutionPieceTable.MonsterEvolutionPieceData;
				loadArg.Add("StoneMaster", stoneMaster);
			}

			GameObject stoneObject = UIManager.LoadCommonWidget("WidgetStoneIcon", loadArg, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_stoneIconBox, stoneObject);

			itemTitle = stoneMaster.Name;
			itemDescription = UIManager.LocalizeKey("STONE_DESC");
		}
		// LIST出力細分化対応(ここから)
		else if( data.ContainsKey( "ItemId" ) )
		{
			// The quantity defaults to 1 when ItemGetNum is absent. Both casts unbox, so the
			// values must be boxed ints or the cast throws.
			int num = 1;
			if( data.ContainsKey( "ItemGetNum" ) )
			{
				num = (int)data[ "ItemGetNum" ];
			}
			// InitWithItem fills only the icon and the description. The title label keeps its
			// prefab text because itemTitle stays empty.
			InitWithItem( (int)data[ "ItemId" ], num );
			UIUtil.SetActive(m_haveWrap, true);
			// The owned count is read again through GetData with the same ItemId key, independent
			// of ItemGetNum.
			UIUtil.SetText(m_haveCount, masterDataManager.Instance.userDataInfo.GetItemCount(GetData<int>("ItemId",  0)).ToString("#,0"));
		}
		// LIST出力細分化対応(ここまで)
		else if (data.ContainsKey("artifactId"))
		{
			// No title or description is set in this branch. The artifact description widget fills
			// its own content, and the item labels stay unchanged unless UpdateDescription is
			// given.
			var loadArg = new Dictionary<string, object>();
			loadArg.Add("artifactId", data["artifactId"]);

			// 護石レベルを指定して説明文を作る場合
			if (data.ContainsKey ("artifactLv"))
				loadArg.Add("artifactLv", data["artifactLv"]);

			GameObject artifactDescriptionObj = UIManager.LoadCommonWidget("WidgetArtifactDescription", loadArg, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_artifactBox, artifactDescriptionObj);

		}
		else if (data.ContainsKey("weaponId"))
		{
			// Both values default to 0 when missing. The growth master for that weapon and soul
			// supplies the ids for the icon and the skill description.
			var weaponId = UIUtil.GetData<int> (data, "weaponId", 0);
			var soul = UIUtil.GetData<int> (data, "weaponSoul", 0);

			var growthMaster = Singleton<WeaponManager> .Instance.GetWeaponGrowthMaster (weaponId, soul);

			var loadArg = new Dictionary<string, object>();
			loadArg.Add("weaponId", growthMaster.WpnId);
			loadArg.Add("soul", growthMaster.Soul);

			GameObject iconObject = UIManager.LoadCommonWidget("WidgetWeaponIcon", loadArg, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_itemIconBox, iconObject);

			itemDescription = growthMaster.SkillMaster.Description;
		}
		// 救済称号の新撃龍作成の場合
		else if (data.ContainsKey("rebirthItemKvp"))
		{
			// A missing key gives a default pair whose Key is 0, which is then looked up as an
			// item id.
			var kvp = UIUtil.GetData<KeyValuePair<int,int>> (data, "rebirthItemKvp", new KeyValuePair<int, int>());
			var itemData = MasterDataAssets.GetItemData (kvp.Key);

			// This adds to the caller's own dictionary. Dictionary.Add throws on a duplicate key,
			// so the dictionary must not already hold tapEventEnable, for example from an earlier
			// Initialize call with the same dictionary.
			data.Add("tapEventEnable", false);

			// The whole incoming dictionary, including rebirthItemKvp and the flag just added, is
			// passed to the icon widget.
			GameObject rebirthObject = UIManager.LoadCommonWidget("WidgetRebirthItemIcon", data, null, true).gameObject;
			NGUITools.AddChildWithoutInstantiate(m_RebirthBox, rebirthObject);

			itemDescription = itemData.Description;

			UIUtil.SetActive(m_haveWrap, true);
			UIUtil.SetText(m_haveCount, masterDataManager.Instance.userDataInfo.GetItemCount(kvp.Key).ToString("#,0"));
		}

		// Runs after every branch, so it replaces the description in any path. In the DropItem
		// path it overwrites the text InitDataSource already wrote.
		if (data.ContainsKey("UpdateDescription"))
		{
			// 説明文を動的に書き換えたい場合は data[ "UpdateDescription" ]に書き換え後を入れておく
			itemDescription = (string)data["UpdateDescription"];
		}

		// An empty title leaves the label as it was. This keeps the title that InitDataSource
		// wrote from DataSource.Info.
		if (itemTitle.Length > 0)
		{
			// A plain name passed to FindChild matches only a direct child of the item panel, so
			// the prefab must keep ItemTitle directly under it.
			m_itemDescription.transform.FindChild("ItemTitle").transform.GetComponent<UILabel>().text = UIUtil.ReplaceLine(itemTitle);
		}

		if (itemDescription.Length > 0)
		{
			m_itemDescription.transform.FindChild("ItemDescription").transform.GetComponent<UILabel>().text = UIUtil.ReplaceLine(itemDescription);
		}
	}

	/// <summary>
	/// モンスター紹介の入れ替え.
	/// </summary>
	private void BuildMonsterDescription(int monsterId, AssetData.CATEGORY category)
	{
		// Shows only the monster panel. Any text set on the item panel earlier stays but is
		// hidden.
		UIUtil.SetActive(m_skinDescription, false);
		UIUtil.SetActive(m_itemDescription, false);
		UIUtil.SetActive(m_monsterDescription, true);

		// Clearing this first stops an evolution image from an earlier call from being drawn for a
		// non-MONSTER category.
		evoMMD = null;

		baseMMD = masterDataManager.Instance.getMonsterMasterData(monsterId);
		if (baseMMD == null)
		{
			// On a failed lookup the monster panel stays active but unfilled, and baseMMD stays
			// null, so OpenBaseMonsterInformation does nothing.
			Debug.LogError("monsterId:" + monsterId + " baseMMD is null");
			return;
		}

		m_monsterDescription.transform.FindChild("MonsterName").FindChild("L_MonsterName").transform.GetComponent<UILabel>().text = baseMMD.MonsterName;

		int skillId;
		// 素材のスキルはmaxスキルを表示する.
		if (category == AssetData.CATEGORY.MATERIAL)
		{
			skillId = Singleton<MonsterManager>.Instance.GetSkillListEvoAfterLearnLast(baseMMD.EvolutionBeforeID);
		}
		else
		{
			skillId = baseMMD.ActionSkillId;
		}
		actionSkillMasterData actionData = masterDataManager.Instance.getActionSkillMasterData(skillId);
		// A missing skill record leaves the skill name and description labels with their previous
		// text.
		if (actionData != null)
		{
			m_monsterDescription.transform.FindChild("MonsterName").FindChild("L_Skill_Name").transform.GetComponent<UILabel>().text = actionData.SkillName;
			m_monsterDescription.transform.FindChild("MonsterName").FindChild("L_Skill_Desc").transform.GetComponent<UILabel>().text = actionData.SkillDescription;
		}

		UISprite attribute = m_monsterDescription.transform.FindChild("MonsterName").FindChild("MonsterAttribute").transform.GetComponent<UISprite>();
		UISprite subAttribute = m_monsterDescription.transform.FindChild("MonsterName").FindChild("MonsterSubAttribute").transform.GetComponent<UISprite>();
		MonsterManager.SetAttributeSprite(baseMMD.Attribute, attribute, baseMMD.AttributeSub, subAttribute);

		MonsterManager.SetTribeTexture(baseMMD.Tribe, m_monsterDescription.transform.FindChild("MonsterName").FindChild("Tribe").transform.GetComponent<UITexture>());

		// Only MONSTER sets evoMMD, using the last evolution id of the base monster. Categories
		// not listed leave the sub-description label unchanged.
		switch (category)
		{
			case AssetData.CATEGORY.MATERIAL:
				m_monsterDescription.transform.FindChild("DropItemSubDescription").transform.GetComponent<UILabel>().text =
					UIManager.LocalizeKey("DROPITEM_SUBDESCRIPTION_PLATE");
				break;

			case AssetData.CATEGORY.MONSTER_CHUNK:
				m_monsterDescription.transform.FindChild("DropItemSubDescription").transform.GetComponent<UILabel>().text =
					UIManager.LocalizeKey("DROPITEM_SUBDESCRIPTION_PIECE");
				break;

			case AssetData.CATEGORY.MONSTER:
				int evoId = MonsterManager.GetLastEvolutionMonsterId(baseMMD.MonsterId);
				evoMMD = masterDataManager.Instance.getMonsterMasterData(evoId);

				m_monsterDescription.transform.FindChild("DropItemSubDescription").transform.GetComponent<UILabel>().text =
					UIManager.LocalizeKey("DROPITEM_SUBDESCRIPTION_MONSTER");

				break;

			default:
				break;
		}

		// Must come after the switch, because LoadMonsterImage reads the evoMMD value the MONSTER
		// case sets.
		LoadMonsterImage();

		// With Rare 3 and five stars, indices 0 to 2 are shown and 3 and 4 hidden. A Rare at or
		// above the list size shows every star.
		int rare = baseMMD.Rare;
		for (int i = 0; i < Stars.Count; ++i)
		{
			Stars[i].SetActive((i < rare));
		}
	}

	/// <summary>
	/// Reads DataSource.AssetCategory, so it depends on DataSource being set.
	/// BuildMonsterDescription is only reached from InitDataSource, which runs after DataSource is
	/// assigned.
	/// </summary>
	private void LoadMonsterImage()
	{
		if (baseMMD != null)
		{
			UITexture monsterTex = null;
			// For MONSTER the base image goes into m_monsterBox and the evolution image below
			// takes the description's Monster texture. For other categories the base image goes
			// into that description texture itself.
			if (DataSource.AssetCategory == AssetData.CATEGORY.MONSTER)
			{
				monsterTex = m_monsterBox.transform.GetComponent<UITexture>();
			}
			else
			{
				monsterTex = m_monsterDescription.transform.FindChild("Monster").transform.GetComponent<UITexture>();
			}
			MonsterManager.SetMonsterTextureWithDL(baseMMD, monsterTex);
		}

		// Only set in the MONSTER case, so this second draw never overwrites the base image placed
		// in the same texture for other categories.
		if (evoMMD != null)
		{
			UITexture evoTex = m_monsterDescription.transform.FindChild("Monster").transform.GetComponent<UITexture>();
			MonsterManager.SetMonsterTextureWithDL(evoMMD, evoTex);
		}
	}

	private void BuildSkinDescription(int skinId)
	{
		UIUtil.SetActive(m_monsterDescription, false);
		UIUtil.SetActive(m_itemDescription, false);
		UIUtil.SetActive(m_skinDescription, true);

		// Draws the skin on the monster id for its highest evolution step, passing skinId so that
		// skin's texture is loaded.
		var skinData = MonsterSkinData.GetSkinData(skinId);

		var monsterId = skinData.GetMonsterIdForMaxEvoStep();

		MonsterManager.SetMonsterTextureWithDL(monsterId, m_skinTexture, skinId);

		UIUtil.SetText(m_skinLabel, skinData.SkinName);
	}

	/**
	 * DataSource情報から対象を取りにいく
	 */
	private void InitDataSource()
	{
		// The title always comes from DataSource.Info, whatever the category.
		m_itemDescription.transform.FindChild("ItemTitle").transform.GetComponent<UILabel>().text = DataSource.Info;

		string itemDescription = string.Empty;
		Dictionary<string, object> loadArg = new Dictionary<string, object>();

		GameObject itemObject = null;

		// The count row starts hidden, and only the cases that fetch a count turn it back on. The
		// resume block at the end can also turn it on.
		UIUtil.SetActive(m_haveWrap, false);

		switch (DataSource.AssetCategory)
		{
			case AssetData.CATEGORY.GAME_MONEY:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("MANA_DESC");
				break;

			case AssetData.CATEGORY.STAR_PIECE:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("CRYSTAL_DESC");
				break;

			case AssetData.CATEGORY.TREASURE_EVENT:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("TREASURE_ITEM_DESC");

				break;

			case AssetData.CATEGORY.ITEM:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				var itemData = MasterDataAssets.GetItemData(DataSource.IconID);
				itemDescription = itemData.Description;

				UIUtil.SetActive(m_haveWrap, true);
				UIUtil.SetText(m_haveCount, masterDataManager.Instance.userDataInfo.GetItemCount(DataSource.IconID).ToString("#,0"));

				break;

			case AssetData.CATEGORY.TREASURE_CHEST:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("TREASURE_BOX_DESC");

				break;

			case AssetData.CATEGORY.MONSTER_CHUNK:
				// A monster with a chunk count of exactly 6 gets the PLATE piece type, and any
				// other count gets CHUNK. For example, 6 gives PLATE and 4 gives CHUNK.
				loadArg.Add("Type", MasterDataAssets.getMonsterChunkCount(DataSource.ChunkData.MonsterId) == 6 ? WidgetMonsterPiece.PIECETYPE.PLATE : WidgetMonsterPiece.PIECETYPE.CHUNK);
				loadArg.Add("Unique", true);
				loadArg.Add("UniqueID", DataSource.ChunkData.SortId);
				loadArg.Add("MonsterID", DataSource.ChunkData.MonsterId);

				itemObject = UIManager.LoadCommonWidget("WidgetMonsterPiece", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_chunkBox, itemObject);

				// Only the monster panel is shown after this call, so no item description is
				// written for chunks.
				BuildMonsterDescription(DataSource.ChunkData.MonsterId, AssetData.CATEGORY.MONSTER_CHUNK);

				break;

			case AssetData.CATEGORY.MATERIAL:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_materialBox, itemObject);

				// 素材から進化後の最大レアリティを表示する
				monsterMasterData materialMMD = masterDataManager.Instance.getMaterialMonsterMasterData(DataSource.IconID);
				// This declares a local that hides the evoMMD field. The field is set only inside
				// BuildMonsterDescription.
				monsterMasterData evoMMD = masterDataManager.Instance.getEvolutionMonsterMasterData(materialMMD.MonsterCategoryId, materialMMD.EvolutionStep + 1);
				BuildMonsterDescription(evoMMD.MonsterId, AssetData.CATEGORY.MATERIAL);
				break;

			case AssetData.CATEGORY.MATERIAL_CHUNK:
				// Unlike the stone branch in Initialize, this case builds the icon from the drop's
				// MaterialStone and reads the owned count from user stone data by IconID.
				loadArg.Add("StoneMaster", DataSource.MaterialStone);

				itemObject = UIManager.LoadCommonWidget("WidgetStoneIcon", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_stoneIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("STONE_DESC");

				UIUtil.SetActive(m_haveWrap, true);

				// A missing stone record shows 0 instead of hiding the count.
				userStoneData stoneData = masterDataManager.Instance.userMonster.GetStoneData(DataSource.IconID);
				UIUtil.SetText(m_haveCount, stoneData == null ? "0" : stoneData.StoneCount.ToString("#,0"));
				break;

			case AssetData.CATEGORY.SOUL_CHUNK:
				loadArg.Add("SeedMaster", DataSource.SoulSeed);

				itemObject = UIManager.LoadCommonWidget("WidgetSeedIcon", loadArg, null, true).gameObject;
				// Seed chunks are parented under m_stoneIconBox here, not under m_seedIconBox as
				// in Initialize.
				NGUITools.AddChildWithoutInstantiate(m_stoneIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("SEED_DESC");

				UIUtil.SetActive(m_haveWrap, true);

				userSeedData seedData = masterDataManager.Instance.userMonster.GetSeedData(DataSource.IconID);
				UIUtil.SetText(m_haveCount, seedData == null ? "0" : seedData.SeedCount.ToString("#,0"));
				break;

			case AssetData.CATEGORY.SOUL_BERRY:
				loadArg.Add("berryData", DataSource.SoulBerry);

				itemObject = UIManager.LoadCommonWidget("WidgetSeedIcon", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_stoneIconBox, itemObject);
				// 説明文はMasterのものを優先する
				itemDescription = DataSource.SoulBerry.Description;

				UIUtil.SetActive(m_haveWrap, true);

				userBerryData berryData = masterDataManager.Instance.userMonster.GetBerryData(DataSource.IconID);
				UIUtil.SetText(m_haveCount, berryData == null ? "0" : berryData.BerryCount.ToString("#,0"));
				break;

			case AssetData.CATEGORY.MONSTER:
				// Writes no item description text, because the monster panel replaces the item
				// panel.
				BuildMonsterDescription(DataSource.IconID, AssetData.CATEGORY.MONSTER);
				break;

			case AssetData.CATEGORY.TITLE:
				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				var titleData = MasterDataAssets.GetTitleById(DataSource.IconID);
				itemDescription = titleData.Description;

				break;

			case AssetData.CATEGORY.ARTIFACT:
				// Uses the artifact's max level for the description. A null master is only logged,
				// which leaves the icon box empty and the description unchanged.
				var artifactMaster = Singleton<ArtifactManager> .Instance.GetArtifactMaster(DataSource.IconID);
				if (artifactMaster != null)
				{
					loadArg.Add("artifactId", artifactMaster.AfId);
					loadArg.Add("viewBf", 1);

					GameObject iconObject = UIManager.LoadCommonWidget("WidgetArtifactIcon", loadArg, null, true).gameObject;
					NGUITools.AddChildWithoutInstantiate(m_itemIconBox, iconObject);

					// このDatasourceはリストを生成した時点で最終レベルの効果になっている
					itemDescription = CalcArtifact.LevelEffectValueDescription(artifactMaster.AfId, artifactMaster.MaxLevel);

					// This is the only place the max level label is turned on and filled.
					m_lableLvMax.gameObject.SetActive (true);
					m_lableLvMax.text = UIUtil.Format (UIManager.LocalizeKey ("ARTIFACT_APPEAR_LIST_MAX_LEVEL"), artifactMaster.MaxLevel);
				}
				else
				{
					Debug.LogError("No artifact master found for id: " + DataSource.IconID);
				}

				break;

			case AssetData.CATEGORY.WEAPON:
				// Takes the first growth master for the id. On null only a log is written and no
				// icon is added.
				var growthMaster = Singleton<WeaponManager> .Instance.GetWeaponGrowthMasterFirst (DataSource.IconID);
				if (growthMaster != null)
				{
					loadArg.Add("weaponId", growthMaster.WpnId);
					loadArg.Add("soul", growthMaster.Soul);

					GameObject iconObject = UIManager.LoadCommonWidget("WidgetWeaponIcon", loadArg, null, true).gameObject;
					NGUITools.AddChildWithoutInstantiate(m_itemIconBox, iconObject);

					itemDescription = growthMaster.SkillMaster.Description;
				}
				else
				{
					Debug.LogError("No growth master found for id: " + DataSource.IconID);
				}

				break;

			case AssetData.CATEGORY.MONSTER_SKIN:
				// Like MONSTER, this hides the item panel, so no description text is written here.
				BuildSkinDescription(DataSource.IconID);
				break;
			case AssetData.CATEGORY.SUMMON_POINT:

				loadArg.Add("DropItem", DataSource);
				loadArg.Add("IsUseText", false);

				itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
				NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

				itemDescription = UIManager.LocalizeKey("SUMMON_POINT_DESCRIPTION");
				break;

			// Categories not listed get only the title, with no icon and no description.
			default:
				break;
		}

		// Cases that set no text, such as MONSTER, MONSTER_CHUNK or an unknown category, leave the
		// description label untouched.
		if (itemDescription.Length > 0)
		{
			m_itemDescription.transform.FindChild("ItemDescription").transform.GetComponent<UILabel>().text = UIUtil.ReplaceLine(itemDescription);
		}

		// resumeが渡されてきたら、所持個数ではなく継続を表示する.
		int resumeNum = GetData<int>("resumeNum", 0);
		if (resumeNum > 0)
		{
			UIUtil.SetActive(m_haveWrap, true);
			// This is the only place the count caption label changes. Other paths show the
			// prefab's own caption.
			UIUtil.SetText(m_haveText, UIManager.LocalizeKey("COUNT_TEXT"));
			UIUtil.SetText(m_haveCount, resumeNum.ToString("N0"));
		}
	}

	/// <summary>
	/// ベースモンスター情報モーダル開く.
	/// </summary>
	public void OpenBaseMonsterInformation()
	{
		// Nothing opens until BuildMonsterDescription has found a monster record.
		if (baseMMD != null)
		{
			// 上にモーダルが開いていたら、まずそのモーダルを閉じる(ホーム画面でタップするとインスタンスモーダルが積み上がっていくことへの対策)
			UIBase prevModal = UIManager.GetWindowLike("ModalMonsterInformation");
			if (prevModal != null)
			{
				// Closing the existing modal first stops repeated taps from stacking monster
				// information windows.
				prevModal.HideImmediately();
			}

			// The modal shows the final evolution of the base monster, not the base monster
			// itself.
			int maxEvolutionId = MonsterManager.GetLastEvolutionMonsterId(baseMMD.MonsterId);

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("MonsterId", maxEvolutionId);
			data.Add("auraOff", false);

			UIManager.ShowModal("ModalMonsterInformation", data);
		}
	}

	#endregion

	/// <summary>
	/// アイテム紹介の入れ替え.
	/// </summary>
	private void InitWithItem(int itemId, int num)
	{
		ItemTable.ItemData itemData = MasterDataAssets.GetItemData(itemId);

		// A temporary DropItem of ITEM category carries the id and quantity, so the same
		// DropItemObject widget as the DropItem path can draw it.
		DropItem item = new DropItem();
		item.AssetCategory = AssetData.CATEGORY.ITEM;
		item.Num = num;
		item.IconID = itemId;

		var loadArg = new Dictionary<string, object>();
		loadArg.Add("DropItem", item);
		loadArg.Add("IsUseText", false);

		GameObject itemObject = UIManager.LoadCommonWidget("DropItemObject", loadArg, null, true).gameObject;
		NGUITools.AddChildWithoutInstantiate(m_itemIconBox, itemObject);

		// The master record must exist, since its Description is read without a null check. The
		// title is not set here.
		m_itemDescription.transform.FindChild("ItemDescription").transform.GetComponent<UILabel>().text = UIUtil.ReplaceLine(itemData.Description);
	}
}
