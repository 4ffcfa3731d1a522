/*
 * Reads one asset entry from a reply and converts it to AssetData. Fields are set only when the
 * object exists and has assetCategoryId; otherwise they stay 0 or null.
 */
using UnityEngine;

public class response_ASSET_DATA : responseBase {
    public int assetCategoryId;
    public int assetValue;
    public int assetNum;
    public string description;
    public int properPrice;

    public response_ASSET_DATA(JSONObject json)
    {
        if (json != null && json.HasField("assetCategoryId"))
        {
            assetCategoryId = json.GetInt("assetCategoryId");
            assetValue = json.GetInt("assetValue");
            assetNum = json.GetInt("assetNum");
            description = json.GetString("description");
            properPrice = json.GetInt("properPrice");
        }
    }

    public AssetData CreateAssetData()
    {
        AssetData assetData = new AssetData();
        // The integer is cast straight to the CATEGORY enum, which C# permits even for values with
        // no named member.
        assetData.AssetCategoryId = (AssetData.CATEGORY)assetCategoryId;
        assetData.AssetValue = assetValue;
        assetData.AssetNum = assetNum;
        assetData.Description = description;

        return assetData;
    }
}
