/*
 * Describes one reward item for a stage: its asset category, icon, count and rarity, plus a prize
 * category and id that map to a reward type. CreateDropItemFromIntArray builds an item from an int
 * array and sets its rarity. For materials it sets an owned state instead, which can discard the
 * item. The constructors either derive rarity from a drop rate or take it directly.
 * CompareDropItem sorts by RewardTypeOrder, then by AssetCategoryOrder, then by rank. The filter
 * methods pick items by reward type, and master-data lookups back the area, seasonal and
 * per-category record properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropItem
{
	public AssetData.CATEGORY AssetCategory;
	public DROP_RARITY Rarity;
	public int IconID;
	public string Info;
	public int Num;
	public int Owned;
	public float Rate;
	public int prizeCategory;
	public int prizeId;
	public int FloorNum;
	public int StageId;
	private MATERIAL_STATE m_MatState;
	private ITEM_STATE _State;
	/// <summary>
	/// Stays -1 unless CreateDropItemFromIntArray is asked for progress and the array has a seventh
	/// entry.
	/// </summary>
	public int DropRewardProgress = -1;

	/// <summary>
	/// Rate is kept, and Rarity is derived from it through ToDropRarity.
	/// </summary>
	public DropItem( AssetData.CATEGORY DType, int ID, string Message = "", ITEM_STATE _state = ITEM_STATE.NONE, float _rate = 0 )
	{
		AssetCategory = DType;
		IconID = ID;
		Info = Message;
		this.Rate = _rate;
		Rarity = ToDropRarity( _rate );
	}

	/// <summary>
	/// A whole-number rate (the callers' literal 0) is a rate too, not a DROP_RARITY.
	/// </summary>
	public DropItem( AssetData.CATEGORY DType, int ID, string Message, ITEM_STATE _state, int _rate )
		: this( DType, ID, Message, _state, (float)_rate )
	{
	}

	/// <summary>
	/// Takes the rarity as given, and Rate stays 0.
	/// </summary>
	public DropItem( AssetData.CATEGORY DType, int ID, string Message, ITEM_STATE _state, DROP_RARITY _rarity )
	{
		AssetCategory = DType;
		IconID = ID;
		Info = Message;
		Rarity = _rarity;
	}

	public DropItem()
	{
	}

	/// <summary>
	/// First sort key for CompareDropItem: a lower index sorts earlier, and reward types that are
	/// not listed sort after all listed ones.
	/// </summary>
	public static List<ResultItem.REWARD_TYPE> RewardTypeOrder = new List<ResultItem.REWARD_TYPE>() {
		ResultItem.REWARD_TYPE.REWARD_SPECIAL,
		ResultItem.REWARD_TYPE.REWARD_REQUIREMENT,
		ResultItem.REWARD_TYPE.REWARD_SOLO_NO_CONTINUE,
		ResultItem.REWARD_TYPE.REWARD_DEFIND,
		ResultItem.REWARD_TYPE.REWARD_FIRST_CLEAR,
		ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY,
		ResultItem.REWARD_TYPE.REWARD_MULTI_ONLY,
		ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY,
		ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY,
	};

	/// <summary>
	/// Second sort key, used only when both items have the same reward position; categories that
	/// are not listed sort last.
	/// </summary>
	public static List<AssetData.CATEGORY> AssetCategoryOrder = new List<AssetData.CATEGORY>() {
		AssetData.CATEGORY.STAR_PIECE,
		AssetData.CATEGORY.WEAPON,
		AssetData.CATEGORY.ARTIFACT,
		AssetData.CATEGORY.SOUL_BERRY,
		AssetData.CATEGORY.TREASURE_EVENT,
		AssetData.CATEGORY.SKIN_MONSTER,
		AssetData.CATEGORY.MONSTER_SKIN,
		AssetData.CATEGORY.TITLE,
		AssetData.CATEGORY.MONSTER,
		AssetData.CATEGORY.SOUL_CHUNK,
		AssetData.CATEGORY.MATERIAL,
		AssetData.CATEGORY.MONSTER_CHUNK,
		AssetData.CATEGORY.ITEM,
		AssetData.CATEGORY.MATERIAL_CHUNK,
		AssetData.CATEGORY.GAME_MONEY,
	};

	public int AreaId
	{
		get {
			// Returns 0 when StageId has no stage record, and IsSeasonal treats that as not
			// seasonal.
			WorldStageMasterData stage = masterDataManager.Instance.getWorldStageMasterData( StageId );
			if( stage == null ) {
				return 0;
			}
			return stage.WorldAreaID;
		}
	}

	public bool IsSeasonal
	{
		get {
			if( AreaId <= 0 ) {
				return false;
			}
			return masterDataManager.Instance.worldQuestData.IsSeasonalItem( AreaId, (int)AssetCategory, IconID );
		}
	}

	public MonsterChunkTable.MonsterChunkData ChunkData
	{
		get { return MasterDataAssets.GetMonsterChunkRecord( IconID ); }
	}

	public MonsterEvolutionPieceTable.MonsterEvolutionPieceData MaterialStone
	{
		get { return MasterDataAssets.GetMonsterStone( IconID ); }
	}

	public MonsterSoulPieceTable.MonsterSoulPieceData SoulSeed
	{
		get { return MasterDataAssets.GetMonsterSeed( IconID ); }
	}

	public MonsterSoulBerryTable.MonsterSoulBerryData SoulBerry
	{
		get { return MasterDataAssets.GetMonsterBerry( IconID ); }
	}

	public MATERIAL_STATE MaterialState
	{
		get { return m_MatState; }
		set { m_MatState = value; }
	}

	public ITEM_STATE State
	{
		get { return _State; }
	}

	/// <summary>
	/// Looked up again from prizeCategory and prizeId on every read, including each access in
	/// CompareDropItem and the filters.
	/// </summary>
	public ResultItem.REWARD_TYPE RewardType
	{
		get { return ResultItem.GetRewardType( prizeCategory, prizeId ); }
	}

	public static int CompareDropItem( DropItem a, DropItem b )
	{
		// Example: FIRST_CLEAR has index 4 and SPECIAL has index 0, so the result is 4 and the
		// SPECIAL item comes first. Two unlisted types both give -1, so they fall through to the
		// category step.
		int rewardA = RewardTypeOrder.IndexOf( a.RewardType );
		int rewardB = RewardTypeOrder.IndexOf( b.RewardType );
		if( rewardA != rewardB ) {
			if( rewardA > -1 && rewardB == -1 ) {
				return -1;
			}
			if( rewardB > -1 && rewardA == -1 ) {
				return 1;
			}
			return rewardA - rewardB;
		}

		int categoryA = AssetCategoryOrder.IndexOf( a.AssetCategory );
		int categoryB = AssetCategoryOrder.IndexOf( b.AssetCategory );
		if( categoryA != categoryB ) {
			if( categoryA > -1 && categoryB == -1 ) {
				return -1;
			}
			if( categoryB > -1 && categoryA == -1 ) {
				return 1;
			}
			return categoryA - categoryB;
		}

		// Both items have the same listed category here. Material chunks and soul chunks sort by
		// descending rank, and berries sort by descending rank, then by ascending attribute. Any
		// other category compares as equal.
		if( a.AssetCategory == AssetData.CATEGORY.MATERIAL_CHUNK ) {
			return b.MaterialStone.Rank - a.MaterialStone.Rank;
		}
		if( a.AssetCategory == AssetData.CATEGORY.SOUL_CHUNK ) {
			return b.SoulSeed.Rank - a.SoulSeed.Rank;
		}
		if( a.AssetCategory == AssetData.CATEGORY.SOUL_BERRY ) {
			if( a.SoulBerry.Rank != b.SoulBerry.Rank ) {
				return b.SoulBerry.Rank - a.SoulBerry.Rank;
			}
			return a.SoulBerry.Attribute - b.SoulBerry.Attribute;
		}
		return 0;
	}

	/// <summary>
	/// True for the first six types in RewardTypeOrder and false for the three multi-only types and
	/// any unlisted type.
	/// </summary>
	public static bool FilterDropItemMulti( DropItem x )
	{
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_SPECIAL ) {
			return true;
		}
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_REQUIREMENT ) {
			return true;
		}
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_SOLO_NO_CONTINUE ) {
			return true;
		}
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_DEFIND ) {
			return true;
		}
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_FIRST_CLEAR ) {
			return true;
		}
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY ) {
			return true;
		}
		return false;
	}

	public static bool FilterDropItemMultiHost( DropItem x )
	{
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY ) {
			return true;
		}
		return false;
	}

	public static bool FilterDropItemMultiGuest( DropItem x )
	{
		if( x.RewardType == ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY ) {
			return true;
		}
		return false;
	}

	public string RibbonText
	{
		get {
			// Category 6 with prize id 50 gets the DEFIND_REWARD text, and any other id in
			// category 6 gets the special tag. Category 10 gets the requirement reward text. After
			// that the text follows RewardType, and null means no ribbon.
			if( prizeCategory == 6 ) {
				if( prizeId == 50 ) {
					return UIManager.LocalizeKey( "DEFIND_REWARD", null );
				}
				return UIManager.LocalizeKey( "TAG_SPECIAL", "特別条件報酬" );
			}
			if( prizeCategory == 10 ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_REQUIREMENT_REWARD", "チャレンジ報酬" );
			}
			if( RewardType == ResultItem.REWARD_TYPE.REWARD_FIRST_CLEAR ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_DISC_FIRST_CLEAR", "初回クリア報酬" );
			}
			if( RewardType == ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_DISC_SOLO_ONLY", "ひとりで報酬" );
			}
			if( RewardType == ResultItem.REWARD_TYPE.REWARD_MULTI_ONLY ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_DISC_MULTI_ONLY", "みんなでプレイ報酬" );
			}
			if( RewardType == ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_DISC_MULTI_HOST_ONLY", "オーナー報酬" );
			}
			if( RewardType == ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY ) {
				return UIManager.LocalizeKey( "STAGE_CLEAR_DISC_MULTI_GUEST_ONLY", "ゲスト報酬" );
			}
			return null;
		}
	}

	/// <summary>
	/// A category with no case, such as SKIN_MONSTER, returns an empty string.
	/// </summary>
	public static string getDropTypeName( AssetData.CATEGORY assetCategory )
	{
		string name = string.Empty;
		switch( assetCategory ) {
		case AssetData.CATEGORY.MONSTER_CHUNK:
			name = UIManager.LocalizeKey( "MONSTER_PIECE_INFO_TITLE", null );
			break;
		case AssetData.CATEGORY.GAME_MONEY:
			name = UIManager.LocalizeKey( "GACHA_MANA", null );
			break;
		case AssetData.CATEGORY.STAR_PIECE:
			name = UIManager.LocalizeKey( "RESULT_ITEM_CRYSTAL", null );
			break;
		case AssetData.CATEGORY.MATERIAL:
			name = UIManager.LocalizeKey( "RESULT_ITEM_MATERIAL", null );
			break;
		case AssetData.CATEGORY.MATERIAL_CHUNK:
			name = UIManager.LocalizeKey( "MATERIAL_CHUNK_NAME", null );
			break;
		case AssetData.CATEGORY.MONSTER:
			name = UIManager.LocalizeKey( "RESULT_ITEM_MONSTER", null );
			break;
		case AssetData.CATEGORY.SOUL_CHUNK:
			name = UIManager.LocalizeKey( "SOUL_SEED_NAME", null );
			break;
		case AssetData.CATEGORY.SOUL_BERRY:
			name = UIManager.LocalizeKey( "SOUL_BERRY_NAME", null );
			break;
		case AssetData.CATEGORY.TREASURE_EVENT:
			name = UIManager.LocalizeKey( "RESULT_ITEM_EVENT_ITEM", null );
			break;
		case AssetData.CATEGORY.ITEM:
			name = UIManager.LocalizeKey( "QUEST_ITEM_NAME", null );
			break;
		case AssetData.CATEGORY.TITLE:
			name = UIManager.LocalizeKey( "TITLE_NAME", null );
			break;
		case AssetData.CATEGORY.ARTIFACT:
			name = UIManager.LocalizeKey( "RESULT_ITEM_ARTIFACT", null );
			break;
		case AssetData.CATEGORY.WEAPON:
			name = UIManager.LocalizeKey( "GACHALIST_WEAPON", null );
			break;
		case AssetData.CATEGORY.TREASURE_CHEST:
			name = UIManager.LocalizeKey( "RESULT_TREASURE_CHEST", null );
			break;
		case AssetData.CATEGORY.MONSTER_SKIN:
			name = UIManager.LocalizeKey( "ITEM_SKIN", null );
			break;
		default:
			break;
		}
		return name;
	}

	private void SetRarity( int rare )
	{
		// Casts the raw number, so 1 is EXRARE, 2 is RARE, 3 is NORMAL, 4 is ABSOLUTE and 0 is
		// NONE.
		Rarity = (DROP_RARITY)rare;
	}

	private void SetMaterialState( int rare, int materialId )
	{
		Rarity = (DROP_RARITY)rare;
		bool hasMaterial = masterDataManager.Instance.userMonster.hasMaterial( materialId );
		// Any positive rarity marks the item NOT_GET, whatever the user holds. With rarity 0, the
		// user's stock decides between ALREADY_GET and USED.
		if( rare > 0 ) {
			_State = ITEM_STATE.NOT_GET;
		}
		else if( hasMaterial ) {
			_State = ITEM_STATE.ALREADY_GET;
		}
		else {
			_State = ITEM_STATE.USED;
		}
	}

	private static DROP_RARITY ToDropRarity( float _rate )
	{
		int index = 0;
		// A rate of exactly 100 is ABSOLUTE, whatever the table holds.
		if( _rate == 100f ) {
			return DROP_RARITY.ABSOLUTE;
		}
		// Takes the first table entry that the rate exceeds. Index 0 covers both the first entry
		// being exceeded and no entry being exceeded, so both give NORMAL. A match at index 4 or
		// later gives NONE.
		for( int cnt = 0; cnt < masterDataManager.Instance.MATERIAL_DROP_RARITY_RATE.Length; ++cnt ) {
			if( _rate > masterDataManager.Instance.MATERIAL_DROP_RARITY_RATE[cnt] ) {
				index = cnt;
				break;
			}
		}
		switch( index ) {
		case 0:
			return DROP_RARITY.NORMAL;
		case 1:
			return DROP_RARITY.RARE;
		case 2:
			return DROP_RARITY.EXRARE;
		case 3:
			return DROP_RARITY.ABSOLUTE;
		default:
			return DROP_RARITY.NONE;
		}
	}

	public DROP_RARITY GetMaterialRarity()
	{
		return Rarity;
	}

	public static void SetEvolutionAnim( GameObject _Parent, bool _isActive )
	{
		// Needs both the named child and its TweenColor; if either is missing nothing changes, and
		// otherwise the tween and the child are switched together.
		Transform anim = _Parent.transform.FindChild( "Text_Evolution_anim" );
		if( anim == null || anim.gameObject == null ) {
			return;
		}
		TweenColor tween = anim.GetComponent<TweenColor>();
		if( tween == null ) {
			return;
		}
		tween.enabled = _isActive;
		anim.gameObject.SetActive( _isActive );
	}

	public static DropItem CreateDropItemFromIntArray( int[] _array, int _floorNum = 0, int _stageId = 0, bool _useDropProgress = false )
	{
		// Array layout: prize category, prize id, asset category, icon id, count, rarity, then an
		// optional drop progress value.
		if( _array == null || _array.Length == 0 ) {
			return null;
		}
		DropItem item = new DropItem();
		item.prizeCategory = _array[0];
		item.prizeId = _array[1];
		item.AssetCategory = (AssetData.CATEGORY)_array[2];
		item.IconID = _array[3];
		item.Num = _array[4];
		item.FloorNum = _floorNum;
		item.StageId = _stageId;
		int rare = _array[5];
		if( item.AssetCategory == AssetData.CATEGORY.MATERIAL ) {
			item.SetMaterialState( rare, item.IconID );
			// A material with rarity 0 that the user does not hold becomes null instead of an
			// item.
			if( item.State == ITEM_STATE.USED ) {
				return null;
			}
		}
		else {
			item.SetRarity( rare );
		}
		if( _useDropProgress && _array.Length > 6 ) {
			item.DropRewardProgress = _array[6];
		}
		return item;
	}

	public enum ITEM_STATE
	{
		NONE,
		NOT_GET,
		ALREADY_GET,
		USED,
		INVALID,
	}

	/// <summary>
	/// SetRarity and SetMaterialState cast incoming ints straight to this enum, so renumbering it
	/// changes how array rarities are read.
	/// </summary>
	public enum DROP_RARITY
	{
		NONE = 0,
		EXRARE = 1,
		RARE,
		NORMAL,
		ABSOLUTE,
	}

	public enum MATERIAL_STATE
	{
		NONE = 0,
		RIGHT_NOW = 1,
	}

	public enum MONSTER_RARITY
	{
		NONE = 1,
		ABSOLUTE = 2,
	}
}
