/// <summary>
/// Extends the dungeon deck-monster parse, whose base constructor runs first, with a list of asset
/// bundle entries. It adds one entry per element of a non-empty "assetList" array, then one for the
/// weapon when the base set weaponData and CreateAssetBundleInfo returns an entry.
/// </summary>
public class response_PVP_START_DECK_MONSTER : response_WORLD_START_DUNGEON_DECK_MONSTER
{
    public System.Collections.Generic.List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new System.Collections.Generic.List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

    public response_PVP_START_DECK_MONSTER(JSONObject json) : base(json)
    {
		JSONObject assetList = json.GetJSONObject("assetList");
		
		if( assetList != null
		    && assetList.ToString() != "null"
		    && assetList.IsArray
		    && assetList.Count > 0 )
		{
			for(int i=0; i<assetList.Count; i++)
			{
				this.assetBundle.Add( new response_GET_ASSET_BUNDLE_INFO_ITEM( assetList[i], false, 0 ) );
			}
		}

        if (weaponData != null)
        {
            response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfoItem = BattleWeaponData.CreateAssetBundleInfo(json, weaponData.WeaponId);
            if (assetBundleInfoItem != null)
            {
                this.assetBundle.Add(assetBundleInfoItem);
            }
        }
    }
}
