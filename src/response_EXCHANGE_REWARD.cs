/*
 * Parses an exchange-reward response: the status, the newAssetList entries converted to AssetData,
 * and the extra-reward and workshop results read from the same root object.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_EXCHANGE_REWARD : responseBase 
{
    public List<AssetData> assetList = new List<AssetData>();
    public int status{get;private set;}
    public ExtraRewardOverall extraRewardOverall { get; private set; }
    public WorkshopResult workshopResult { get; private set; }

    /*
		"newAssetList": 
		[
			{
				"assetValue": 39209,
				"assetCategoryId": 19,
				"assetNum": 2,
				"assetNewFlg": 1
            }
        ],
        */
    public response_EXCHANGE_REWARD(JSONObject json)
    {
        status = json.GetInt("status", 0);

        JSONObject list = json.GetJSONObject("newAssetList");
        // The list is read only when it is a proper array with assetCategoryId; otherwise
        // assetList stays empty.
        if (list != null && list.IsProperArray("assetCategoryId"))
        {
            for (int i = 0; i < list.Count; i++)
            {
                response_ASSET_DATA d = new response_ASSET_DATA(list[i]);
                assetList.Add(d.CreateAssetData());
            }
        }
        // Both result objects are built from the whole response, not from newAssetList.
        extraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson(json);
        workshopResult = WorkshopResult.CreateExtraRewardsByJson(json);
    }
}
