/*
 * Builds the astral top batch: the ASTRAL_TOP ID, on-demand asset bundle info, world map action
 * info and dungeon info for the astral event type. It then applies the ASTRAL_TOP response to
 * AstralMapDataManager and processes the asset bundle info.
 */
using UnityEngine;

public class APIAccessForAstral {

	//--------------------------------------
	// リクエスト
	//--------------------------------------
	public static void setRequestOnline_ASTRAL_TOP(APIRequest request,APIAccessParameter param)
	{
		//APIの指定
		request.SetRequestId(APIRequest.REQUEST_ID.ASTRAL_TOP,false);
		APIAccessForSystem.GetAssetbundleInfo(request, param, AssetManager.DownloadType.OnDemand, AssetManager.DownloadSubType.Astral);

		//必要情報を列挙
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_MAP_ACTION_INFO(request,param);
		APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, (int)APIAccessForWorld.EventTypeEnum.ASTRAL, -1);

	}

	//--------------------------------------
	// レスポンス
	//--------------------------------------
	public static void updateOnline_ASTRAL_TOP(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.ASTRAL_TOP);
		// If ASTRAL_TOP is missing the method returns before the asset bundle info is handled,
		// unlike the arena top handler.
		if (response == null)
		{
			return;
		}

		AstralMapDataManager.Instance.SetupAstralTopFromJson(response);

		//APIの取得
		APIAccessForSystem.updateOnline_GET_ASSET_BUNDLE_INFO(result);
	}

}
