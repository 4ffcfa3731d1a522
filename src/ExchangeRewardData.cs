/*
 * Holds one exchange reward read from a JSON object: ids, limits, display text, an optional icon
 * asset and two asset lists. The JSON constructor fills the scalar fields, then builds
 * iconAssetData from the same object when it carries an asset category, and finally reads the
 * needAssetGroup and prizeAssetGroup arrays through response_ASSET_DATA. The default constructor
 * gives group 1, button type EXCHANGE and empty lists.
 */
using JsonFx.Json;
using System.Collections.Generic;

public class ExchangeRewardData
{
	public enum REWARD_ID_TYPE
	{
		ASSET_EXCHANGE_REWARD,
		GACHA_RECOMMEND,
		GACHA_SP_COMMON
	}

	public enum BUTTON_TYPE
	{
		EXCHANGE = 1,
		CREATE,
		REFINE
	}

	public int groupId
	{
		get;
		private set;
	}

	public int rewardId
	{
		get;
		private set;
	}

	public REWARD_ID_TYPE rewardIdType
	{
		get;
		private set;
	}

	public int limitNum
	{
		get;
		private set;
	}

	public int remainNum
	{
		get;
		private set;
	}

	public string description
	{
		get;
		private set;
	}

	public int difficulty
	{
		get;
		private set;
	}

	public int tagType
	{
		get;
		private set;
	}

	public BUTTON_TYPE buttonType
	{
		get;
		private set;
	}

	public string precondition
	{
		get;
		private set;
	}

	public AssetData iconAssetData
	{
		get;
		private set;
	}

	public List<AssetData> needAssetGroup
	{
		get;
		private set;
	}

	public List<AssetData> prizeAssetGroup
	{
		get;
		private set;
	}

	public ExchangeRewardData()
	{
		groupId = 1;
		rewardId = 0;
		rewardIdType = REWARD_ID_TYPE.ASSET_EXCHANGE_REWARD;
		limitNum = 0;
		remainNum = 0;
		description = string.Empty;
		difficulty = 0;
		tagType = 0;
		buttonType = BUTTON_TYPE.EXCHANGE;
		precondition = string.Empty;
		iconAssetData = null;
		needAssetGroup = new List<AssetData>();
		prizeAssetGroup = new List<AssetData>();
	}

	public ExchangeRewardData(JSONObject json)
	{
		rewardId = json.GetInt("rewardId");
		rewardIdType = (REWARD_ID_TYPE)json.GetInt("rewardIdType");
		limitNum = json.GetInt("limitNum");
		remainNum = json.GetInt("remainNum");
		// Missing keys fall back to group 1, difficulty 1 and button type 1 (EXCHANGE); group 1 is
		// also what the default constructor uses.
		groupId = json.GetInt("groupId", 1);
		description = json.GetString("description");
		difficulty = json.GetInt("difficulty", 1);
		tagType = json.GetInt("tagType");
		buttonType = (BUTTON_TYPE)json.GetInt("buttonType", 1);
		precondition = json.GetString("precondition");
		// The reward object itself doubles as an asset record; without a positive assetCategoryId
		// the icon stays null.
		if (json.GetInt("assetCategoryId") > 0)
		{
			response_ASSET_DATA response_ASSET_DATA = new response_ASSET_DATA(json);
			iconAssetData = response_ASSET_DATA.CreateAssetData();
		}
		// Both lists must exist before the two readers run, since the readers only append to them.
		needAssetGroup = new List<AssetData>();
		prizeAssetGroup = new List<AssetData>();
		GetNeedAssetGroup(json);
		GetPrizeAssetGroup(json);
	}

	/// <summary>
	/// A missing or JSON-null needAssetGroup leaves the list empty; otherwise each element becomes
	/// one AssetData, kept in array order.
	/// </summary>
	private void GetNeedAssetGroup(JSONObject json)
	{
		JSONObject jSONObject = json.GetJSONObject("needAssetGroup");
		if (jSONObject != null && !jSONObject.IsNull)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				response_ASSET_DATA response_ASSET_DATA = new response_ASSET_DATA(jSONObject[i]);
				needAssetGroup.Add(response_ASSET_DATA.CreateAssetData());
			}
		}
	}

	/// <summary>
	/// Reads prizeAssetGroup into prizeAssetGroup the same way GetNeedAssetGroup reads
	/// needAssetGroup.
	/// </summary>
	private void GetPrizeAssetGroup(JSONObject json)
	{
		JSONObject jSONObject = json.GetJSONObject("prizeAssetGroup");
		if (jSONObject != null && !jSONObject.IsNull)
		{
			for (int i = 0; i < jSONObject.Count; i++)
			{
				response_ASSET_DATA response_ASSET_DATA = new response_ASSET_DATA(jSONObject[i]);
				prizeAssetGroup.Add(response_ASSET_DATA.CreateAssetData());
			}
		}
	}
}
