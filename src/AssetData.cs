/*
 * Describes one reward or cost as a category, a target id and a count, and turns such triples into
 * display names, descriptions, reward messages, owned counts and textures. The static lookups
 * switch on CATEGORY and read master tables, localization keys or manager singletons. When no case
 * returns, several name and description lookups fall back to the shared s_oaMasterData array.
 * Instances serialize through the LocalBaseData helpers: LoadDataString pops the same three
 * integers that GetDataString pushes, in the same order. Because the numeric CATEGORY values are
 * what gets written, they must stay stable.
 */
using UnityEngine;
using JsonFx.Json;

//アセットカテゴリ
public class AssetData : LocalBaseData
{
	/// <summary>
	/// Asset values of the score trophies.
	/// </summary>
	public const int RAMBLE_SCORE_MAX = 0;
	public const int SOLO_TOWER_BEST_SCORE = 1;

	/// <summary>
	/// Sub types of TW_CARD_CONSUME (type=101, 102).
	/// </summary>
	public enum TW_CARD_CONSUME_TYPE
	{
		PREMIUM_CARD = 101,
		SILVER_CARD = 102,
	}

	/// <summary>
	/// Sub types of the awakening items (type=101 to 106).
	/// </summary>
	public enum TW_AWAKE_ITEM_TYPE
	{
		MANA_AWAKE_CONTINU = 101,
		CRYSTAL_AWAKE_CONTINU = 102,
		SOUL_AWAKE_CONTINU = 103,
		MANA_AWAKE_SINGLE = 104,
		CRYSTAL_AWAKE_SINGLE = 105,
		SOUL_AWAKE_SINGLE = 106,
	}

	/// <summary>
	/// Members after TW_VIPCARD have no explicit value, so each takes the previous value plus one:
	/// DIVINE_DUNGEON is 102, MONSTER_STONE 117 and TW_CONSUME_ITEM 140. TW_VIP_TYPE4 is 112 and
	/// TW_VIP_TYPE2 is 113, because the value follows position and not the digit in the name.
	/// Inserting or reordering a member there shifts every later value and changes the integers
	/// GetDataString writes. No member has the value 21.
	/// </summary>
	public enum CATEGORY : int
	{
		NONE = 0,					//なし
		MONSTER = 1,				//モンスター
		STAR_PIECE = 2,				//スターピース
		MONSTER_EXP = 3,			//EXP
		GAME_MONEY = 4,				//ゲームマネー
		USER_EXP = 5,				//UserEXP
		ABILITY = 6,				//アビリティ
		MONSTER_CHUNK = 7,			//キャラクターかけら
		MANA_LEVELUP = 8,			//マナの泉レベルアップ
		TREASURE_EVENT = 9,			//お宝イベント（お宝ガチャの為に実装）
		MAX_STAMINA = 10,			//STAMINAの表示がMAXから増えるタイミング時の表示に使用
		ITEM = 11,					//アイテム
		MATERIAL = 12,				//素材
		MATERIAL_CHUNK = 13,		//強化石
		SOUL_CHUNK = 14,			//ソウルチャンク
		MONSTER_SOUL = 15,			//ソウルポイント
		DECK_EXTEND = 16,			//デッキ拡張
		ELEMENTAL_CARD = 17,		//元素カード
		ELEMENTAL_CARD_PURCHASE = 18,	//元素カード表示拡張
		ELEMENTAL_CARD_PURCHASE_2 = 19,	//元素カード表示拡張
		SOUL_BERRY = 20,			//ソウルベリー
		TITLE = 22,					// title
		GRADE_FRAME  = 23,			// 顔枠
		ARTIFACT	= 24,			// 聖具
		EXTRA_CARD	= 25,			// エクストラ召喚カード
		ARTIFACT_SLOT = 26,			// 聖具スロット
		WEAPON = 27,				// 武器
		EX_ABILITY = 28,			// EXアビリティ
		TREASURE_CHEST = 29,		// お宝ボックス
		MONSTER_SKIN = 30,			// 守護獣スキン
		SKIN_MONSTER = 31,			// スキン入りの守護獣
		SUMMON_POINT = 32,			// 召喚ポイント
		TW_VIPCARD = 101,			// 台湾ＶＩＰ特典カード
		DIVINE_DUNGEON,
		CONSUMABLE,
		HIDDENCONSUMABLE,
		THIEFCONSUMABLE,
		BLOCKBUSTERCONSUMABLE,
		HIDDENCARD,
		THIEFCARD,
		BLOCKBUSTERCARD,
		MANA,
		TW_VIP_TYPE1,
		TW_VIP_TYPE4,
		TW_VIP_TYPE2,
		TW_VIP_TYPE5,
		TW_VIP_TYPE3,
		TW_VIP_TYPE6,
		MONSTER_STONE,
		MONSTER_SEED,
		CARD,
		PROFILE_CARD,
		GACHA_TICKET,
		PFUND,
		ARTIFACT_BOX,
		ARTIFACT_BOX2,
		GOLD,
		ASCENT_POINT,
		GACHA_SP_POINT,
		MATERIAL_MOVE_TM,
		LOGIN_BONUS_SP_CONSUME_STAMPPANEL,
		LOGIN_BONUS_COIN_CONSUME_STAMPPANEL,
		EXTRA_REWARD_WEAPON,
		EXTRA_REWARD_ARTIFACT,
		CRYSTAL,
		MANA_WELL,
		MATERIAL_STONE,
		SOUL_PIECE,
		HONOR,
		TW_ARTIFACT,
		TW_CARD_CONSUME,
		TW_CONSUME_ITEM,
		/// <summary>
		/// TW_VIP and MONSTERCHUNK are aliases with the values of TW_VIPCARD (101) and
		/// MONSTER_CHUNK (7). A case on one also matches the other, and an alias and its target
		/// cannot both appear as cases in one switch.
		/// </summary>
		TW_VIP = TW_VIPCARD,
		MONSTERCHUNK = MONSTER_CHUNK,
	}
	/// <summary>
	/// Shared by all instances and null by default. GetAssetName and GetAssetDescription scan it
	/// linearly and return the AssetTitle of the first entry whose AssetCategoryId matches, so when
	/// category ids repeat only the first entry counts.
	/// </summary>
	public static AssetCategoryMasterData[] s_oaMasterData = null;

	private CATEGORY	asset_category_id		= CATEGORY.NONE;	//アセットカテゴリ
	private int 		asset_value				= 0;		//アセット対象
	private int			asset_num				= 0;		//数
	private int         ribbonType              = 0;        // 0:通常 1:メールにあるもの
	private string description = null;
	private string assetDisplayName;		// 演出にだけ使う場合設定

	/// <summary>
	/// Unlike the three-argument constructor, this one sets assetDisplayName to string.Empty rather
	/// than leaving it null. All three constructors pass the same "|" separator to SetSepVal.
	/// </summary>
	public AssetData()
	{
		asset_category_id		= AssetData.CATEGORY.NONE;	//アセットカテゴリ
		asset_value				= 0;						//アセット対象
		asset_num				= 0;						//数
		assetDisplayName        = string.Empty;
		SetSepVal("|");
	}

	public AssetData( CATEGORY category, int val, int num )
	{
		asset_category_id		= category;
		asset_value				= val;
		asset_num				= num;
		SetSepVal("|");
	}
		
	/// <summary>
	/// Copies category, value, count, display name and description from _data, but not ribbonType,
	/// which stays 0. A null _data throws NullReferenceException.
	/// </summary>
	public AssetData( AssetData _data )
	{
		asset_category_id		= _data.AssetCategoryId;
		asset_value				= _data.AssetValue;
		asset_num				= _data.AssetNum;
		assetDisplayName		= _data.AssetDisplayName;
		description				= _data.description;
		SetSepVal("|");
		
	}
		
	//アセットカテゴリ

	public CATEGORY AssetCategoryId
	{
		set	{	asset_category_id = value;	}
		get	{	return asset_category_id;	}
	}

	//アセット対象
	public int AssetValue 
	{
		set	{	asset_value = value;		}
		get	{	return asset_value;			}
	}

	//数
	public int AssetNum 
	{
		set	{	asset_num = value;	}
		get	{	return asset_num;	}
	}

	// リボンに表示する種類
	public int RibbonType 
	{
		set	{	ribbonType = value;	}
		get	{	return ribbonType;	}
	}

	/// <summary>
	/// Null unless set or copied; LoadDataString does not change it.
	/// </summary>
	public string Description
	{
		set
		{
			description = value;
		}
		get
		{
			return description;
		}
	}
	/// <summary>
	/// Resolved on each read through GetAssetName with its default assetNum of 1, so a WEAPON name
	/// is looked up with 1 and not with asset_num.
	/// </summary>
	public string AssetName
	{
		get
		{
			return GetAssetName( (int)asset_category_id, asset_value );
		}
	}
	public string AssetDisplayName
	{
		set
		{
			assetDisplayName = value;
		}
		get
		{
			return assetDisplayName;
		}
	}
	/// <summary>
	/// GAME_MONEY puts the count before the name with no separator, while every other category
	/// appends "x" and the count. With asset_num 500 the result is "500" followed by the localized
	/// money name; an item named N with asset_num 3 gives "Nx3".
	/// </summary>
	public string AssetNameAndNum
	{
		get
		{
			string strBuffer	= GetAssetName( (int)asset_category_id, asset_value );
			if ( asset_category_id == CATEGORY.GAME_MONEY)
			{
				strBuffer	= asset_num + strBuffer;
			}
			else
			{
				strBuffer	= strBuffer + "x" + asset_num;
			}
			
			return strBuffer;
		}
	}

	//*********************************************************************
	// ログをはく
	//*********************************************************************
	public void DumpLog()
	{
	}
	/// <summary>
	/// Casts and forwards. A number with no CATEGORY member matches no case and goes straight to
	/// the s_oaMasterData scan.
	/// </summary>
	public static string GetAssetName(int category, int targetId, int assetNum = 1)
	{
		return GetAssetName((CATEGORY)category, targetId, assetNum);
	}
	/// <summary>
	/// Each case either returns a name or breaks to the s_oaMasterData fallback. MONSTER and
	/// MATERIAL break only when their record is missing, and EXTRA_CARD and TW_VIPCARD only when
	/// the id matches none of their pairs. The other record lookups return string.Empty for a
	/// missing record instead of falling back. assetNum is used only by the WEAPON case.
	/// </summary>
	public static string GetAssetName(CATEGORY category, int targetId, int assetNum = 1)
	{
		switch( category )
		{
			case CATEGORY.MONSTER:				//モンスター
				{
					monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(targetId);
					if ( monsterMaster != null )
					{
						return monsterMaster.MonsterName;
					}
				}
				break;
			case CATEGORY.MONSTER_SKIN:
			case CATEGORY.SKIN_MONSTER:
				{
					MonsterSkinData skinMaster = MonsterSkinData.GetSkinData(targetId);
					if (skinMaster == null)
					{
						return string.Empty;
					}
					return skinMaster.SkinName;
				}
			case CATEGORY.STAR_PIECE:			//スターピース
				// STAR_PIECE and GAME_MONEY ignore targetId and return a single localized name
				// each.
				return UIManager.LocalizeKey("STAGE_CLEAR_TEXT_CRYSTAL");
			case CATEGORY.GAME_MONEY:			//ゲームマネー
				return UIManager.LocalizeKey("GACHA_MANA");
			case CATEGORY.MATERIAL:				//素材
				{
					MaterialTable.MaterialData materialMaster = MasterDataAssets.GetEvolutionMaterialRecord(targetId);
					if (materialMaster != null)
					{
						return materialMaster.Name;
					}
				}
				break;
			case CATEGORY.ITEM:					//アイテム
				{
					ItemTable.ItemData itemData = MasterDataAssets.GetItemData(targetId);
					if ( itemData == null )
					{
						// A missing item is logged before string.Empty is returned;
						// GetAssetDescription logs the same text.
						Debug.LogError("GetAssetName.GetItemData id=" + targetId + " is null");
						return string.Empty;
					}
					return itemData.Name;
				}
			case CATEGORY.ELEMENTAL_CARD_PURCHASE:		// 元素カード表示拡張
				return UIManager.LocalizeKey("PROFILE_CARD_TITLE");
			case CATEGORY.EXTRA_CARD:
				// Two ids map to each label: 1 and 101 give the same name, as do 2 and 102. Any
				// other id breaks to the fallback scan.
				if (targetId == 101 || targetId == 1)
				{
					return "「★5以上保証」召喚卡";
				}
				else if (targetId == 102 || targetId == 2)
				{
					return "「每日1次免費」召喚卡";
				}
				break;
			case CATEGORY.TW_VIPCARD:
				// Ids pair up three apart: 101 and 104, 102 and 105, and 103 and 106 each share a
				// name.
				if (targetId == 101 || targetId == 104)
				{
					return "元素魔力卡";
				}
				else if (targetId == 102 || targetId == 105)
				{
					return "水晶行動卡";
				}
				else if (targetId == 103 || targetId == 106)
				{
					return "水晶靈魂卡";
				}
				break;
			case CATEGORY.GRADE_FRAME:
				{
					FrameTable.FrameData frameData = MasterDataAssets.GetFrameById(targetId);
					if (frameData == null)
					{
						return string.Empty;
					}
					return frameData.FrameName;
				}
			case CATEGORY.TITLE:
				{
					TitleTable.TitleData titleData = MasterDataAssets.GetTitleById(targetId);
					if (titleData == null)
					{
						return string.Empty;
					}
					return titleData.Name;
				}
			case CATEGORY.TREASURE_CHEST:	//お宝ボックス
				// The key is built from the id, so targetId 5 reads TREASURE_CHEST_NAME_5.
				return UIManager.LocalizeKey("TREASURE_CHEST_NAME_" + targetId);
			case CATEGORY.MONSTER_CHUNK:	//モンスターパーツ
				{
					MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(targetId);
					if (chunkData == null)
					{
						return string.Empty;
					}
					// Appends a second localized part keyed by the record's SortId, so SortId 2
					// reads MONSTER_PIECE_NUMBER_NAME_2, with string.Empty as LocalizeKey's second
					// argument.
					return chunkData.Name + UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + chunkData.SortId, string.Empty);
				}
			case CATEGORY.SOUL_CHUNK:		//ソウルチャンク
				{
					MonsterSoulPieceTable.MonsterSoulPieceData seedData = MasterDataAssets.GetMonsterSeed(targetId);
					if (seedData == null)
					{
						return string.Empty;
					}
					return seedData.Name;
				}
			case CATEGORY.SOUL_BERRY:		//ソウルベリー
				{
					MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(targetId);
					// A missing berry record still yields a generic localized name, while the
					// other lookups here return string.Empty.
					if (berryData == null)
					{
						return UIManager.LocalizeKey("SOUL_BERRY_NAME", "ソウルベリー");
					}
					return berryData.Name;
				}
			case CATEGORY.MATERIAL_CHUNK:	//ストーンチャンク
				{
					MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneData = MasterDataAssets.GetMonsterStone(targetId);
					if (stoneData == null)
					{
						return string.Empty;
					}
					return stoneData.Name;
				}
			case CATEGORY.ARTIFACT:		// 聖具
				{
					ArtifactMasterCache data = Singleton<ArtifactManager>.Instance.GetArtifactMaster(targetId);
					if ( data == null )
					{
						return string.Empty;
					}
					return data.Name;
				}
			case CATEGORY.ARTIFACT_SLOT :
				return UIManager.LocalizeKey("ASSET_CATEGORY_ARTIFACT_SLOT");
			case CATEGORY.WEAPON :			// 武器
				{
					WeaponGrowthMasterCache data = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(targetId, assetNum);
					if ( data == null )
					{
						return string.Empty;
					}
					return data.WpnName;
				}
			case CATEGORY.SUMMON_POINT:
				// 召喚ポイント
				return UIManager.LocalizeKey("SUMMON_POINT_NAME");
		}

		// Reached only when no case returned. With the array null or no matching entry, the result
		// is string.Empty.
		if( s_oaMasterData != null )
		{
			for (int ii = 0; ii < s_oaMasterData.Length;ii++)
			{
				if ( s_oaMasterData[ii].AssetCategoryId == (int)category )
				{
					return s_oaMasterData[ii].AssetTitle;
				}
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Takes the category only as an int and has no CATEGORY overload. Every case returns, so only
	/// categories without a case reach the s_oaMasterData scan, which returns AssetTitle: such
	/// categories get the same text as their name.
	/// </summary>
	public static string GetAssetDescription(int category, int targetId)
	{
		switch ((CATEGORY)category)
		{
			case CATEGORY.STAR_PIECE:			//スターピース
				return UIManager.LocalizeKey("CRYSTAL_DESC");
			case CATEGORY.GAME_MONEY:			//ゲームマネー
				return UIManager.LocalizeKey("MANA_DESC");
			case CATEGORY.TREASURE_EVENT:		//お宝イベント
				return UIManager.LocalizeKey("TREASURE_ITEM_DESC");
			case CATEGORY.TREASURE_CHEST:	//お宝ボックス
				return UIManager.LocalizeKey("TREASURE_BOX_DESC");
			case CATEGORY.MATERIAL:				//素材
				{
					MaterialTable.MaterialData materialMaster = MasterDataAssets.GetEvolutionMaterialRecord(targetId);
					if (materialMaster == null)
					{
						return string.Empty;
					}
					return materialMaster.Description;
				}
			case CATEGORY.ITEM:					//アイテム
				{
					ItemTable.ItemData itemData = MasterDataAssets.GetItemData(targetId);
					if (itemData == null)
					{
						Debug.LogError("GetAssetName.GetItemData id=" + targetId + " is null");
						return string.Empty;
					}
					return itemData.Description;
				}
			case CATEGORY.TITLE:				// 称号
				{
					TitleTable.TitleData titleData = MasterDataAssets.GetTitleById(targetId);
					if (titleData == null)
					{
						return string.Empty;
					}
					return titleData.Description;
				}
			case CATEGORY.MONSTER_CHUNK:		//モンスターパーツ
				{
					MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(targetId);
					if (chunkData == null)
					{
						return string.Empty;
					}
					return chunkData.Description;
				}
			case CATEGORY.SOUL_CHUNK:		//ソウルチャンク(種)
				return UIManager.LocalizeKey("SEED_DESC");
			case CATEGORY.SOUL_BERRY:		//ソウルベリー
				{
					MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(targetId);
					if (berryData == null)
					{
						return string.Empty;
					}
					return berryData.Description;
				}
			case CATEGORY.MATERIAL_CHUNK:	//ストーンチャンク
				return UIManager.LocalizeKey("STONE_DESC");
			case CATEGORY.MONSTER_SKIN:		// スキン
				{
					// スキン説明
					MonsterSkinData skinData = MonsterSkinData.GetSkinData(targetId);
					// The first true flag picks the message: HasMonsterCanEquip is checked first,
					// then HasMonster, and otherwise the not-owned text is returned.
					if (skinData.HasMonsterCanEquip)
					{
						return UIManager.LocalizeKey("SKIN_MESSAGE_CAN_CHANGE");
					}
					else if (skinData.HasMonster)
					{
						return UIManager.LocalizeKey("SKIN_MESSAGE_NOT_EVOLVE");
					}
					return UIManager.LocalizeKey("SKIN_MESSAGE_NOT_HAVE");
				}
			case CATEGORY.SUMMON_POINT:
				// 召喚ポイント
				return UIManager.LocalizeKey("SUMMON_POINT_DESCRIPTION");
		}
		if( s_oaMasterData != null )
		{
			for (int ii = 0; ii < s_oaMasterData.Length;ii++)
			{
				if ( s_oaMasterData[ii].AssetCategoryId == category )
				{
					return s_oaMasterData[ii].AssetTitle;
				}
			}
		}
		return string.Empty;
	}

	// Load all data from string.
	public override bool LoadDataString(string strData)
	{
		// Pops category, value and count in the order GetDataString pushes them, so changing
		// either order alone assigns the numbers to the wrong fields. Always returns true, and
		// leaves the display name, description and ribbon type as they were.
		SetStringData( strData );

		asset_category_id		= (CATEGORY)PopInt();
		asset_value				= PopInt();
		asset_num				= PopInt();

		return true;
	}

	// Make all data to string.
	public override string GetDataString()
	{
		// Clears the work buffer first so each call writes only these three integers. The category
		// is written as its enum integer, so WEAPON becomes 27.
		ResetWork();
		
		PushData( (int)asset_category_id );
		PushData( asset_value );
		PushData( asset_num );
		return m_oStrData;
	}

	/// <summary>
	/// Builds the text in strResult, which starts empty, so MAX_STAMINA and every category without
	/// a case return string.Empty. Counts for crystals, money, experience, stones, seeds and
	/// berries go through "{0:n0}", which groups digits in the current culture (12345 becomes
	/// 12,345 in English). The other cases pass the raw int.
	/// </summary>
	public static string GetRewardMessage(AssetData.CATEGORY assetCategory, int assetValue, int assetNum)
	{
		string strResult = string.Empty;
		switch (assetCategory)
		{
			case AssetData.CATEGORY.MONSTER:
				{
					monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData( assetValue );
					string strMsg =UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_MONSTER", "★{0} {1} x {2}");
					strResult = string.Format( strMsg, monsterMaster.Rare, monsterMaster.MonsterName, assetNum );
				}
				break;	
			case AssetData.CATEGORY.STAR_PIECE:
				{
					string strMsg =UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_STAR_PIECE", "Crystal x {0}");
					strResult = string.Format( strMsg, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.GAME_MONEY:
				{
					string strMsg =UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_GAME_MONEY", "{0}mana");
					strResult = string.Format( strMsg, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.USER_EXP:
				{
					string strMsg =UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_USER_EXP", "{0}Exp");
					strResult = string.Format( strMsg, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.ABILITY:			//アビリティ
				strResult = UIManager.LocalizeKey("MISSION_REWARD_ABILITY_GET", "覚醒アビリティ解放");
				break;
			case AssetData.CATEGORY.MONSTER_CHUNK:
				{
					MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(assetValue);
					// The monster is found through the chunk's MonsterId, not assetValue, to
					// supply the rarity. The piece label passes SortId as text: SortId 3 reads key
					// MONSTER_PIECE_NUMBER_NAME_3 with "3" as the second argument.
					monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData( chunkData.MonsterId );
					string strMsg =UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_MAX_MONSTER", "★{0} {1} {2} x {3}");
					strResult = string.Format( strMsg,
					                          monsterMaster.Rare,
					                          chunkData.Name,
					                          UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + chunkData.SortId, string.Empty + chunkData.SortId),
					                          assetNum );
				}
				break;	
				
			case AssetData.CATEGORY.MANA_LEVELUP:
				{	
					strResult = UIManager.LocalizeKey("LEVELIUP_MANAWELL", "マナの泉レベルアップ");
				}
				break;
			case AssetData.CATEGORY.GRADE_FRAME:
				{
					strResult = UIManager.LocalizeKey("REWARD_GRADE_UP_TEXT", "グレードアップ");
				}
				break;
			case AssetData.CATEGORY.TREASURE_EVENT:	//お宝イベント（お宝ガチャに使用）
				{
					string strMsg = UIManager.LocalizeKey("INVITE_INFO_BONUS", "{0} x {1}受取りました！");
					strResult = string.Format( strMsg, UIManager.LocalizeKey("TREASURE_EVENT_ITEM"), assetNum );
				}
				break;
			case AssetData.CATEGORY.MAX_STAMINA:	//STAMINA表示拡張時
				break;
			case AssetData.CATEGORY.ITEM:
			// Both categories share the item text and take the name from GetAssetName. A missing
			// item therefore leaves an empty name inside the message rather than an empty message.
			case AssetData.CATEGORY.TREASURE_CHEST:
				{
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ITEM", "{0} x {1}受け取りました！");
					strResult = string.Format( strMsg
					                          , GetAssetName( (int)assetCategory, assetValue)
					                          , assetNum );
				}
				break;
			case AssetData.CATEGORY.MATERIAL:				//素材
				{
					MaterialTable.MaterialData materialMaster = MasterDataAssets.GetEvolutionMaterialRecord(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_MATERIAL", "{0} x {1}");
					strResult = string.Format( strMsg, materialMaster.Name, assetNum  );
				}
				break;
			case AssetData.CATEGORY.MATERIAL_CHUNK:	//ストーンチャンク
				{
					MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneData = MasterDataAssets.GetMonsterStone(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ITEM", "{0} x {1}受け取りました！");
					strResult = string.Format( strMsg, stoneData.Name, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.SOUL_CHUNK:		//ソウルチャンク
				{
					MonsterSoulPieceTable.MonsterSoulPieceData seedData = MasterDataAssets.GetMonsterSeed(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ITEM", "{0} x {1}受け取りました！");
					strResult = string.Format( strMsg, seedData.Name, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.SOUL_BERRY:		//ソウルベリー
				{
					MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ITEM", "{0} x {1}受け取りました！");
					strResult = string.Format( strMsg, berryData.Name, string.Format( "{0:n0}", assetNum ) );
				}
				break;
			case AssetData.CATEGORY.TITLE:				// 称号
				{
					TitleTable.TitleData titleData = MasterDataAssets.GetTitleById(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_TITLE", "称号「{0}」x{1}");
					// A missing title gives string.Empty instead of a message.
					if (titleData != null)
					{
						strResult = UIUtil.Format(strMsg, titleData.Name, assetNum);
					}
					else
					{
						strResult = string.Empty;
					}
				}
				break;

			case AssetData.CATEGORY.ARTIFACT:				// 聖具
				{
					ArtifactMasterCache artifactData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ARTIFACT", "★{0} {1} x {2}");
					strResult = string.Format( strMsg, artifactData.Rarity, artifactData.Name, assetNum );
				}
				break;
			case AssetData.CATEGORY.ARTIFACT_SLOT :	// 聖具スロット
				{
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_ARTIFACT_SLOT", "{0} x {1}受取りました！");
					strResult = string.Format( strMsg, UIManager.LocalizeKey("ASSET_CATEGORY_ARTIFACT_SLOT"), assetNum );
				}
				break;
			case AssetData.CATEGORY.WEAPON :			// 武器
				{
					// Rarity and FirstWpnName come from the weapon master, not from the growth
					// record that GetAssetName reads.
					WeaponMasterCache weaponData = Singleton<WeaponManager>.Instance.GetWeaponMaster(assetValue);
					string strMsg = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_WEAPON", "★{0} {1} x {2}");
					strResult = string.Format( strMsg, weaponData.Rarity, weaponData.FirstWpnName, assetNum );
				}
				break;
			case AssetData.CATEGORY.MONSTER_SKIN:
			case AssetData.CATEGORY.SKIN_MONSTER:
				{
					MonsterSkinData skinMaster = MonsterSkinData.GetSkinData(assetValue);
					// Returns only the skin name with no count, and stays empty when no skin is
					// found.
					if (skinMaster != null)
					{
						strResult = skinMaster.SkinName;
					}
				}
				break;
			case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE:
			case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE_2:
				// Both card-purchase categories share one text, while GetAssetName handles only
				// ELEMENTAL_CARD_PURCHASE directly.
				strResult = UIManager.LocalizeKey("PROFILE_CARD_TITLE");
				break;
			case AssetData.CATEGORY.EXTRA_CARD:
				if (assetValue == 101 || assetValue == 1)
				{
					strResult = "「★5以上保証」召喚卡";
				}
				else if(assetValue == 102 || assetValue == 2)
				{
					strResult = "「每日1次免費」召喚卡";
				}
				break;
			case AssetData.CATEGORY.TW_VIPCARD:
				if (assetValue == 101 || assetValue == 104)
				{
					strResult = "元素魔力卡";
				}
				else if (assetValue == 102 || assetValue == 105)
				{
					strResult = "水晶行動卡";
				}
				else if (assetValue == 103 || assetValue == 106)
				{
					strResult = "水晶靈魂卡";
				}
				break;
			case AssetData.CATEGORY.SUMMON_POINT:
				// 召喚ポイント
				{
					// The localized text is used as a format string, with the point name as {0}
					// and the count as {1}.
					string strMsg = UIManager.LocalizeKey("SUMMON_POINT_GET");
					strResult = string.Format( strMsg, UIManager.LocalizeKey("SUMMON_POINT_NAME"), assetNum);
				}
				break;
		}
		return strResult;
	}

	/// <summary>
	/// Returns 0 for categories without a case and whenever the user data or the matching record is
	/// missing. For ARTIFACT the number returned is the artifact's Level, and for WEAPON its Soul,
	/// not a count of copies.
	/// </summary>
	public static int GetHaveCount(AssetData.CATEGORY assetCategory, int assetValue)
	{
		int nResult = 0;
		switch (assetCategory)
		{
			case AssetData.CATEGORY.ITEM:
				{
					if ( masterDataManager.Instance.userDataInfo != null)
					{
						nResult = masterDataManager.Instance.userDataInfo.GetItemCount(assetValue);
					}
				}
				break;
			case AssetData.CATEGORY.SOUL_CHUNK:		//ソウルチャンク
				{
					if (masterDataManager.Instance.userMonster != null)
					{
						userSeedData seedData = masterDataManager.Instance.userMonster.GetSeedData(assetValue);
						if (seedData != null)
						{
							nResult = seedData.SeedCount;
						}
					}
				}
				break;
			case AssetData.CATEGORY.SOUL_BERRY:		//ソウルベリー
				{
					if (masterDataManager.Instance.userMonster != null)
					{
						userBerryData seedData = masterDataManager.Instance.userMonster.GetBerryData(assetValue);
						if (seedData != null)
						{
							nResult = seedData.BerryCount;
						}
					}
				}
				break;
			case AssetData.CATEGORY.MATERIAL_CHUNK:	//ストーンチャンク
				{
					if (masterDataManager.Instance.userMonster != null)
					{
						userStoneData stoneData = masterDataManager.Instance.userMonster.GetStoneData(assetValue);
						if (stoneData != null)
						{
							nResult = stoneData.StoneCount;
						}
					}
				}
				break;
			case AssetData.CATEGORY.STAR_PIECE:			//スターピース
				{
					if ( masterDataManager.Instance.userDataInfo != null)
					{
						nResult = masterDataManager.Instance.userDataInfo.StarPiece;
					}
				}
				break;
			case AssetData.CATEGORY.GAME_MONEY:			//ゲームマネー
				{
					if ( masterDataManager.Instance.userDataInfo != null)
					{
						nResult = masterDataManager.Instance.userDataInfo.Gamemoney;
					}
				}
				break;
			case AssetData.CATEGORY.MONSTER:				//モンスター
				{
					monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(assetValue);
					// Souls are looked up by monster category, not by master id.
					if (monsterMaster == null || masterDataManager.Instance.userMonster == null)
					{
						break;
					}
					userMonsterData umd = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterMaster.MonsterCategoryId);
					if( umd != null )
					{
						nResult = umd.Souls;
					}
				}
				break;
			case AssetData.CATEGORY.WEAPON:
				{
					UserWeaponData weaponData = Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId(assetValue);
					if ( weaponData != null )
					{
						nResult = weaponData.Soul;
					}
				}
				break;
			case AssetData.CATEGORY.ARTIFACT:
				{
					UserArtifactData artifactData = Singleton<ArtifactManager>.Instance.GetUserArtifactDataByMasterId(assetValue);
					if ( artifactData != null )
					{
						nResult = artifactData.Level;
					}
				}
				break;
		}
		return nResult;
	}
	
	/// <summary>
	/// Does nothing for a null texture or for a category without a case, leaving the texture as it
	/// was. assetNum reaches only the WEAPON and MONSTER loaders.
	/// </summary>
	public static void SetAssetIcon(UITexture tex, CATEGORY assetCategory, int assetValue, int assetNum = 0 )
	{
		if( tex == null )
			return;
		
		switch( assetCategory )
		{
		case CATEGORY.ITEM:
			AssetManager.SetItemTexture( assetValue, tex );
			break;
		case CATEGORY.ARTIFACT:
			AssetManager.SetArtifactIconTexture( assetValue, tex );
			break;
		case CATEGORY.WEAPON:
			AssetManager.SetWeaponIconTexture(assetValue, tex, assetNum);
			break;
		case CATEGORY.MONSTER:
			MonsterManager.SetMonsterIconTexture(assetValue, tex, assetNum);
			break;
		case CATEGORY.SUMMON_POINT:		// 召喚ポイント
			AssetManager.GeneralIcons.SetTexture(tex, "Summon_point");
			break;
		}
	}

	/// <summary>
	/// Handles the same five categories as SetAssetIcon but with different loaders for ARTIFACT,
	/// WEAPON and MONSTER. For WEAPON and MONSTER, assetNum is passed on as the added attribute.
	/// </summary>
	public static void SetAssetTexture(UITexture tex, CATEGORY assetCategory, int assetValue, int assetNum = 0)
	{
		if (tex == null)
			return;

		switch (assetCategory)
		{
		case CATEGORY.ITEM:
			AssetManager.SetItemTexture(assetValue, tex);
			break;
		case CATEGORY.ARTIFACT:
			AssetManager.SetArtifactGachaCharaTexture(assetValue, tex);
			break;
		case CATEGORY.WEAPON:
			{
				int addedAttribute = assetNum;
                AssetManager.SetWeaponTexture(assetValue, tex, true, addedAttribute);
			}
			break;
		case CATEGORY.MONSTER:
			{
				int addedAttribute = assetNum;
			    MonsterManager.SetMonsterTexture(assetValue, tex, null, true, false, addedAttribute);
			}
			break;
		case CATEGORY.SUMMON_POINT:		// 召喚ポイント
			AssetManager.GeneralIcons.SetTexture(tex, "Summon_point");
			break;
		}
	}
}
