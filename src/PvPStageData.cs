/*
 * Holds one PvP stage's details read from a JSON object: stamina cost, start and end times,
 * life-reduction messages, coin limit, marquee data and a class drop list. Both constructors
 * record a creation time in seconds since 1970, taken from the local clock. IsValid measures
 * seconds elapsed since then against the stage's start-to-end span. The drop-list methods turn
 * each AssetData into a DropItem through one helper per category, and any helper returning null
 * leaves that entry out of the result.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

#region Stage詳細情報データ
public class PvPStageData
{
	#region 変数
	private int needStamina;
	private int startUxTime;
	private int endUxTime;

	private string m_LifeReduceStr;
	private string m_LifeReduceStrShort;

	/// <summary>
	/// Read only by IsValid. DateTime.Now is local time, so this is not a true UTC Unix time, but
	/// IsValid measures against the same local clock.
	/// </summary>
	private int creationTimeStamp;
	private MarqueeData m_marqueeData;
	private List<AssetData> classDropList;
	#endregion
	#region コンストラクタ
	public PvPStageData()
	{
		needStamina = 0;
		startUxTime = 0;
		endUxTime = 0;

		m_LifeReduceStr = string.Empty;
		m_LifeReduceStrShort = string.Empty;

		// The int cast drops fractional seconds.
		TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1);
		creationTimeStamp = (int)ts.TotalSeconds;

		classDropList = new List<AssetData>();
	}

	/// <summary>
	/// If json is null or IsNull, every field keeps its default: ints and creationTimeStamp are 0,
	/// strings and classDropList are null. IsValid then subtracts 0 from the current time, which
	/// far exceeds a RemainingSecond of 0, so it returns false.
	/// </summary>
	public PvPStageData( JSONObject json )
	{
		Debug.Log( "<color=Lime>" + (json != null ? json.ToString() : "null") + "</color>" );
		if( json != null && !json.IsNull )
		{
			needStamina = json.GetInt( "needStamina", 0 );
			startUxTime = json.GetInt( "startUxTime", 0 );

			m_LifeReduceStr = json.GetString( "lifeMsg", string.Empty );

            this.CoinLimitNum = json.GetInt( "todayCanGetCoinNum", 0 );

			m_LifeReduceStrShort = json.GetString( "lifeMsgShort", string.Empty );
			
			// If marqueeList is absent, m_marqueeData stays null, so the MarqueeData property can
			// return null.
			JSONObject m_marquee = json.GetJSONObject( "marqueeList" );
			if( m_marquee != null )
			{
				 m_marqueeData = new MarqueeData( m_marquee );
			}
			
			endUxTime = json.GetInt( "endUxTime", 0 );
			// CreateClassDropList never returns null, so after this branch ClassDropList is at
			// least an empty list.
			classDropList = CreateClassDropList(json.GetJSONObject("classDropList"));

			TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1);
			creationTimeStamp = (int)ts.TotalSeconds;
		}
	}
	#endregion
	#region アクセス
	public int NeedStamina
	{
		get {return needStamina;}
		set	{needStamina = value;}
	}

	public int StartUxTime
	{
		get {return startUxTime;}
		set {startUxTime = value;}
	}

	public int EndUxTime
	{
		get {return endUxTime;}
		set {endUxTime = value;}
	}

	public string LifeReduceStr
	{
		get {return m_LifeReduceStr;}
		set {m_LifeReduceStr = value;}
	}

	public string LifeReduceStrShort
	{
		get {return m_LifeReduceStrShort;}
		set {m_LifeReduceStrShort = value;}
	}

    public int CoinLimitNum { get; private set; }

	/// <summary>
	/// This is the length of the start-to-end window, not the time left from now. For example,
	/// start 1000 and end 4600 give 3600.
	/// </summary>
	public int RemainingSecond
	{
		get
		{
			return EndUxTime - StartUxTime;
		}
	}

	public MarqueeData MarqueeData
	{
		get
		{
			return m_marqueeData;
		}
	}

	/// <summary>
	/// Returns true while seconds elapsed since construction are fewer than RemainingSecond. With a
	/// 3600-second window and construction at 10:00, this turns false at 11:00. If EndUxTime is not
	/// later than StartUxTime, it is false from the start.
	/// </summary>
	public bool IsValid
	{
		get
		{
			TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1);
			int unixTime = (int)ts.TotalSeconds;
			int difference = unixTime - creationTimeStamp;
			if( difference < RemainingSecond )
			{
				return true;
			}
			return false;
		}
	}

	public WorldStageMasterData.STAGE_TYPE Type
	{
		get {return WorldStageMasterData.STAGE_TYPE.PVP;}
	}
	#endregion

	#region クラスドロップ
	public List<AssetData> ClassDropList
	{
		get {return classDropList;}
		set
		{
			classDropList = value;
		}
	}

	/// <summary>
	/// Keeps source order and skips null or IsNull elements. Missing keys default to 0 or empty.
	/// The category int is cast to the enum unchecked.
	/// </summary>
	public List<AssetData> CreateClassDropList(JSONObject json)
	{
		List<AssetData> listClassDrop = new List<AssetData>();
		if (json != null && !json.IsNull)
		{
			for (int i = 0;i < json.Count;i++)
			{
				JSONObject json_ = json[i];
				if (json_ != null && !json_.IsNull)
				{
					int assetCategoryId = json_.GetInt("assetCategoryId",0);
					int assetValue = json_.GetInt("assetValue",0);
					int assetNum = json_.GetInt("assetNum",0);
					string name = json_.GetString("name",string.Empty);
					int ribbonType = json_.GetInt("ribbonType",0);
					AssetData asset = new AssetData((AssetData.CATEGORY)assetCategoryId,assetValue,assetNum);
					asset.AssetDisplayName = name;
					asset.RibbonType = ribbonType;
					listClassDrop.Add(asset);
				}
			}
		}
		return listClassDrop;
	}



	/// <summary>
	/// Reads the list from PvPSystem.Instance.PvPStageDataObject, not from this instance's
	/// classDropList. Categories without a case leave dropItem null and are dropped. ITEM entries
	/// are given the SOUL_BERRY category.
	/// </summary>
	public List<DropItem> GetDropItemList()
	{
		List<DropItem> dropItemList = new List<DropItem>();
		List<AssetData> listclassDrop =  PvPSystem.Instance.PvPStageDataObject.ClassDropList;
		if (listclassDrop != null)
		{
			foreach(AssetData asset in listclassDrop)
			{
				DropItem dropItem = null;
				switch(asset.AssetCategoryId)
				{
				case AssetData.CATEGORY.MONSTER:
					dropItem = GetMonsterByAssetData(asset);
					break;
				case AssetData.CATEGORY.MATERIAL:
					dropItem = GetMaterialByAssetData(asset);
					break; 
				case AssetData.CATEGORY.MONSTER_CHUNK:
					dropItem = GetChunkByAssetData(asset);
					break;
				case AssetData.CATEGORY.SOUL_CHUNK:
					dropItem = GetSoulSeedByAssetData(asset);
					break;
				case AssetData.CATEGORY.MATERIAL_CHUNK:
					dropItem = GetMaterialChunkByAssetData(asset);
					break;
				case AssetData.CATEGORY.TREASURE_EVENT:
					dropItem = GetTreasureByAssetData(asset);
					break;
				case AssetData.CATEGORY.ITEM:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.SOUL_BERRY);
					break;
				case AssetData.CATEGORY.SOUL_BERRY:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.SOUL_BERRY);
					break;
				case AssetData.CATEGORY.TITLE:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.TITLE);
					break;
				case AssetData.CATEGORY.ARTIFACT:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.ARTIFACT);
					break;
				case AssetData.CATEGORY.WEAPON:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.WEAPON);
					break;
				}
				if (dropItem != null)
				{
					dropItemList.Add(dropItem);
				}
			}
		}
		return dropItemList;
	}

	/// <summary>
	/// Converts a list supplied by the caller. Unlike GetDropItemList, ITEM keeps its own category,
	/// and the default branch copies the category, so unlisted categories are kept rather than
	/// dropped.
	/// </summary>
	public List<DropItem> TWGetDropItemList(List<AssetData> ServerData)
	{
		List<DropItem> dropItemList = new List<DropItem>();
		List<AssetData> listclassDrop = ServerData;
		if (listclassDrop != null)
		{
			foreach(AssetData asset in listclassDrop)
			{
				DropItem dropItem = null;
				switch(asset.AssetCategoryId)
				{
				case AssetData.CATEGORY.MONSTER:
					dropItem = GetMonsterByAssetData(asset);
					break;
				case AssetData.CATEGORY.MATERIAL:
					dropItem = GetMaterialByAssetData(asset);
					break; 
				case AssetData.CATEGORY.MONSTER_CHUNK:
					dropItem = GetChunkByAssetData(asset);
					break;
				case AssetData.CATEGORY.SOUL_CHUNK:
					dropItem = GetSoulSeedByAssetData(asset);
					break;
				case AssetData.CATEGORY.MATERIAL_CHUNK:
					dropItem = GetMaterialChunkByAssetData(asset);
					break;
				case AssetData.CATEGORY.TREASURE_EVENT:
					dropItem = GetTreasureByAssetData(asset);
					break;
				case AssetData.CATEGORY.ITEM:
					dropItem = TWGetDropItemByAssetData(asset);
					break;
				case AssetData.CATEGORY.SOUL_BERRY:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.SOUL_BERRY);
					break;
				case AssetData.CATEGORY.TITLE:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.TITLE);
					break;
				case AssetData.CATEGORY.ARTIFACT:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.ARTIFACT);
					break;
				case AssetData.CATEGORY.WEAPON:
					dropItem = GetDropItemByAssetData(asset, AssetData.CATEGORY.WEAPON);
					break;
				default:
					dropItem = TWGetDropItemByAssetData(asset);
					break;
				}
				if (dropItem != null)
				{
					dropItemList.Add(dropItem);
				}
			}
		}
		return dropItemList;
	}

	/// <summary>
	/// Copies icon, count and display name under the MONSTER category.
	/// </summary>
	DropItem GetMonsterByAssetData(AssetData asset)
	{
		DropItem dropItem = null;
		dropItem = new DropItem() {AssetCategory = AssetData.CATEGORY.MONSTER , IconID = asset.AssetValue,Num = asset.AssetNum, Info = asset.AssetDisplayName} ;
		return dropItem;
	}

	/// <summary>
	/// The state is chosen in a fixed order. If ribbonType is above 0, the state is NOT_GET, for
	/// example ribbon 2 gives NOT_GET with rarity 2. Otherwise an owned material is ALREADY_GET,
	/// with rarity cast from a ribbon of 0 or less. Otherwise the state is USED and null is
	/// returned. The name comes from DataAgent, and Num is not set.
	/// </summary>
	DropItem GetMaterialByAssetData(AssetData asset)
	{
		DropItem dropItem = null;
		DropItem.ITEM_STATE itemState;
		bool hasMaterial = masterDataManager.Instance.userMonster.hasMaterial(asset.AssetValue);
		int ribbonTypeNum = asset.RibbonType;
		string name = DataAgent.Instance.GetMaterialName(asset.AssetValue);
		
		//取得判定
		if(ribbonTypeNum > 0) {
			//取得前
			itemState = DropItem.ITEM_STATE.NOT_GET;
		} else if(hasMaterial) {
			itemState = DropItem.ITEM_STATE.ALREADY_GET;
		} else {
			//素材被ってる
			itemState = DropItem.ITEM_STATE.USED;
		}
		
		//被ってはドロップには出さない
		if(itemState != DropItem.ITEM_STATE.USED)
		{
			dropItem = new DropItem(AssetData.CATEGORY.MATERIAL, asset.AssetValue, name, itemState, (DropItem.DROP_RARITY)ribbonTypeNum);
		}
		return dropItem;
	}

	DropItem GetTreasureByAssetData(AssetData asset)
	{
		DropItem dropItem = null;
		dropItem = new DropItem() {AssetCategory = AssetData.CATEGORY.TREASURE_EVENT , IconID = asset.AssetValue,Num = asset.AssetNum, Info = asset.AssetDisplayName} ;
		return dropItem;
	}
	
	/// <summary>
	/// The chunk record is looked up by AssetNum, while AssetValue supplies the icon. The label
	/// comes from that record's monster and sort ids, and Num is left unset.
	/// </summary>
	DropItem GetChunkByAssetData(AssetData asset)
	{
		DropItem dropItem = new DropItem();
		MonsterChunkTable.MonsterChunkData monsterChunk = MasterDataAssets.GetMonsterChunkRecord(asset.AssetNum);
		dropItem.IconID = asset.AssetValue;
		dropItem.AssetCategory = AssetData.CATEGORY.MONSTER_CHUNK;
		dropItem.Info = QuestManager.Instance.GetChunkLabel(monsterChunk.MonsterId,monsterChunk.SortId);

		return dropItem;
	}
	
	/// <summary>
	/// Only category and icon are set. Num and Info keep DropItem's defaults.
	/// </summary>
	DropItem GetMaterialChunkByAssetData(AssetData asset)
	{
		return new DropItem() {AssetCategory = AssetData.CATEGORY.MATERIAL_CHUNK , IconID = asset.AssetValue};
	}
	
	/// <summary>
	/// Emits the SOUL_CHUNK category with the icon only.
	/// </summary>
	DropItem GetSoulSeedByAssetData(AssetData asset)
	{
		return new DropItem() {AssetCategory = AssetData.CATEGORY.SOUL_CHUNK , IconID = asset.AssetValue};
	}

	/// <summary>
	/// The category comes from _dropType, not from the asset, which lets callers relabel entries.
	/// </summary>
	DropItem GetDropItemByAssetData(AssetData asset, AssetData.CATEGORY _dropType)
	{
		return new DropItem() {AssetCategory = _dropType , IconID = asset.AssetValue,Num = asset.AssetNum,Info = asset.AssetDisplayName};
	}

	/// <summary>
	/// Copies the asset's own category unchanged.
	/// </summary>
	DropItem TWGetDropItemByAssetData(AssetData asset)
	{
		return new DropItem() {AssetCategory = asset.AssetCategoryId , IconID = asset.AssetValue,Num = asset.AssetNum,Info = asset.AssetDisplayName};
	}
	#endregion
}
#endregion
