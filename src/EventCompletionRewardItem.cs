/*
 * Holds one reward parsed from JSON in one of two layouts: a positional array under "data", or
 * named fields. Both layouts also read optional ranking bounds and an extra value. When ranking
 * bounds are present, RequiredAssetNum and DisplayRequiredNum switch to those bounds. Status can
 * change after construction only through SetAsReceived.
 */
using LitJson;

/// <summary>
/// Event completion reward item.
/// Holder class for reward data, works with the EventCompletionRewardData class
/// which holds a list of these items.
/// </summary>
public class EventCompletionRewardItem : IRewardItem 
{
	/// <summary>
	/// Backing store for RequiredAssetNum, kept separate so the getter can return RankingLower in
	/// its place.
	/// </summary>
	private int _RequiredAssetNum;

	//----------------------------------------------------------------------
	// Properties
	//----------------------------------------------------------------------
	public int RewardId
	{
		get; private set;
	}
	
	public int AssetCategoryId
	{
		get; private set;
	}
	
	public int AssetValue
	{
		get; private set;
	}
	
	public int AssetNum
	{
		get; private set;
	}
	
	public int RequiredAssetCategory
	{
		get; private set;
	}
	
	public int RequiredAssetValue
	{
		get; private set;
	}
	
	public int RequiredAssetNum
	{
		// RankingLower is -1 when "rankingLower" is absent, so the stored target is used. Any
		// value of 0 or more replaces it: with rankingLower 50 and targetAssetNum 300 this returns
		// 50. The sort order in EventCompletionRewardData follows this value.
		get{ return RankingLower < 0  ? _RequiredAssetNum : RankingLower; }
		private set{ _RequiredAssetNum = value; }
	}

	public int RankingUpper
	{
		get; private set;
	}

	public int RankingLower
	{
		get; private set;
	}

	public int ExValue
	{
		get; private set;
	}

	public string DisplayRequiredNum
	{
		get
		{
			// A range text is shown only when both bounds are positive. For example, upper 11 and
			// lower 50 fill the localized pattern with 11 and 50. Otherwise the requirement is
			// printed with group separators and no decimals, such as 12345 as 12,345 in an English
			// culture.
			if (RankingUpper > 0 && RankingLower > 0)
			{
				return string.Format(UIManager.LocalizeKey("GUILD_RAID_REWARD_RANGE"), RankingUpper, RankingLower);
			} else
			{
				return RequiredAssetNum.ToString("n0");
			}
		}
	}
	
	public string Title
	{
		get; private set;
	}
	
	public string Message
	{
		get; private set;
	}
	
	public EventCompletionRewardData.RewardStatus Status
	{
		get; private set;
	}

	public string ParentDescription {
		get;private set;
	}

	/// <summary>
	/// 親クラスに見れないように、完了したらコレを呼んで受領済みにして下さい。
	/// </summary>
	public void SetAsReceived()
	{
		Status = EventCompletionRewardData.RewardStatus.RECEIVED;
	}

	//----------------------------------------------------------------------
	// constructor
	//----------------------------------------------------------------------
	#region Constructors
	public EventCompletionRewardItem(){}
	public EventCompletionRewardItem (int id, JSONObject itemJson, string parentDescription = null)
	{
		// With a null JSON nothing is set and RewardId stays 0, which makes
		// EventCompletionRewardData discard the item.
		if (itemJson != null)
		{
			RewardId = id;

			// In the positional layout each slot is read only if the array is long enough, so a
			// short array leaves the later fields at 0 or empty. The slot order is: category,
			// value, num, required category, required value, required num, title, message, status.
			if( itemJson.HasField( "data" ) ){

				JSONObject dataJson = itemJson.GetJSONObject( "data" );
				// An empty "data" array leaves every asset field at its default and Status as
				// INCOMPLETE.
				if( dataJson != null && !dataJson.IsEmpty ){
					AssetCategoryId 			= dataJson.Count > 0 ? dataJson[0].GetInt(0) : 0;
					AssetValue 					= dataJson.Count > 1 ? dataJson[1].GetInt(0) : 0;
					AssetNum					= dataJson.Count > 2 ? dataJson[2].GetInt(0) : 0;
					RequiredAssetCategory		= dataJson.Count > 3 ? dataJson[3].GetInt(0) : 0;
					RequiredAssetValue			= dataJson.Count > 4 ? dataJson[4].GetInt(0) : 0;
					RequiredAssetNum			= dataJson.Count > 5 ? dataJson[5].GetInt(0) : 0;
					Title						= dataJson.Count > 6 ? dataJson[6].GetString() : string.Empty;
					Message						= dataJson.Count > 7 ? dataJson[7].GetString() : string.Empty;
					Status = (EventCompletionRewardData.RewardStatus)( dataJson.Count > 8 ? dataJson[8].GetInt(0) : 0 );
				}
			}else{
				AssetCategoryId 			= itemJson.GetInt("assetCategoryId", 0);
				AssetValue 					= itemJson.GetInt("assetValue", 0);
				AssetNum					= itemJson.GetInt("assetNum", 0);
				RequiredAssetCategory		= itemJson.GetInt("targetAssetCategoryId", 0);
				RequiredAssetValue			= itemJson.GetInt("targetAssetValue", 0);
				RequiredAssetNum			= itemJson.GetInt("targetAssetNum", 0);
				Title						= itemJson.GetString("title", string.Empty);
				Message						= itemJson.GetString("message", string.Empty);
				Status = (EventCompletionRewardData.RewardStatus)itemJson.GetInt("status", 0);
			}


			// The ranking bounds and exValue come from the outer object in both layouts,
			// defaulting to -1, -1 and 0.
			RankingUpper				= itemJson.GetInt("rankingUpper", -1);
			RankingLower				= itemJson.GetInt("rankingLower", -1);
			ExValue						= itemJson.GetInt("exValue", 0);
			ParentDescription = parentDescription;
		}
	}
	#endregion

	//----------------------------------------------------------------------
	// Debug
	//----------------------------------------------------------------------
	#region Debug
	public override string ToString ()
	{
		return "rewardId: " + RewardId 
			+ "   AssetCategoryId: " + AssetCategoryId
			+ "   AssetValue: " + AssetValue 
			+ "  AssetNum: " + AssetNum 
			+ "  Required Trophies: " + RequiredAssetNum
			+ "  Title: " + Title
			+ "  Message: " + Message
			+ "  Status?: " + Status;
	}
	#endregion
}
