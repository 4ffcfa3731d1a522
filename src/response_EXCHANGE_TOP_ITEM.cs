/*
 * Reads one exchange entry from JSON into private fields and hands them to ExchangeListData
 * through CreateExchangeListData. Missing fields default to 0 or an empty string. An optional
 * banner asset is paired with the player's current amount of it, looked up from masterDataManager
 * while parsing. rewardList collects one ExchangeRewardData per reward element.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_EXCHANGE_TOP_ITEM : responseBase 
{

	//"assetExchangeId": 1,
	//"typeCnt": 1,
	//"name":"",
	//"subName":"",
	//"status": 0,
	//"rewardList

	private int assetExchangeId  = 0;
	private int typeCnt          = 0;
	private string name          = string.Empty;
	private string subName       = string.Empty;
	private int status           = 0;
    private int informationid    = 0;
    private int startUnixTime    = 0;
    private int endUnixTime      = 0;
    private int viewType         = 0;
    private int imageId          = 0;
    private int tabType          = 0;
    private int priority         = 0; 
    private List<AssetData> userItemCnt = new List<AssetData>();
	private List<ExchangeRewardData> rewardList = new List<ExchangeRewardData>();

	public response_EXCHANGE_TOP_ITEM(JSONObject json)
    {
		
		assetExchangeId     = json.GetInt   ("assetExchangeId", 0);
		typeCnt 	        = json.GetInt   ("typeCnt", 0);
		name 		        = json.GetString("name", string.Empty);
		subName 	        = json.GetString("subName", string.Empty);
		status              = json.GetInt   ("status", 0);
        informationid       = json.GetInt   ("informationId", 0);
        startUnixTime       = json.GetInt   ("startUnixTime", 0);
        endUnixTime         = json.GetInt   ("endUnixTime", 0);
        viewType            = json.GetInt   ("viewType", 0);
        // The JSON key is imgId, not imageId.
        imageId             = json.GetInt   ("imgId", 0);
        tabType             = json.GetInt   ("tabType", 0);
        priority            = json.GetInt   ("priority", 0);


        // ------ BANNER ------
        int bannerAssetCategoryId = json.GetInt("bannerAssetCategoryId", 0);
        int bannerAssetValue      = json.GetInt("bannerAssetValue", 0);

        // userItemCnt holds at most one AssetData: the banner asset, present only when
        // bannerAssetCategoryId is above 0.
        userItemCnt = new List<AssetData>();
        if (bannerAssetCategoryId > 0)
        {
            AssetData assetData = new AssetData();
            assetData.AssetCategoryId = (AssetData.CATEGORY)bannerAssetCategoryId;
            assetData.AssetValue = bannerAssetValue;
            // AssetNum starts at 0 and stays 0 for MONSTER_EXP and for any category the switch
            // does not name.
            assetData.AssetNum = 0;
            switch (assetData.AssetCategoryId) 
            {
                case AssetData.CATEGORY.STAR_PIECE:
                    // The amount is read once, while the response is parsed.
                    assetData.AssetNum = masterDataManager.Instance.userDataInfo.StarPiece;
                    break;
                case AssetData.CATEGORY.GAME_MONEY:
                    assetData.AssetNum = masterDataManager.Instance.userDataInfo.Gamemoney;
                    break;
                case AssetData.CATEGORY.ITEM:
                    // For ITEM and SOUL_CHUNK, bannerAssetValue is the id used to look the count
                    // up.
                    assetData.AssetNum = masterDataManager.Instance.userDataInfo.GetItemCount(assetData.AssetValue);
                    break;
                case AssetData.CATEGORY.SOUL_CHUNK:
                    assetData.AssetNum = masterDataManager.Instance.userMonster.GetSeedData(assetData.AssetValue).SeedCount;
                    break;
                case AssetData.CATEGORY.MONSTER_EXP:
                    break;

            }
            userItemCnt.Add(assetData);
        }



		JSONObject assetList = json.GetJSONObject("rewardList");
		// Rewards are read only when rewardList is a proper array with rewardId; otherwise
		// rewardList stays empty.
		if (assetList != null && assetList.IsProperArray("rewardId"))
		{
			for (int i = 0; i < assetList.Count; i++)
			{
				rewardList.Add(new ExchangeRewardData(assetList[i]));
			}
		}
    }

	public ExchangeListData CreateExchangeListData()
	{
        // Values go in by position, so this order has to follow ExchangeListData's constructor
        // parameter order.
        ExchangeListData d = new ExchangeListData(assetExchangeId, typeCnt, name, subName, status, userItemCnt, rewardList, informationid, startUnixTime, endUnixTime, viewType, imageId, tabType, priority);
        return d;
    }
}
