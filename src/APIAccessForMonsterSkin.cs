/*
 * Builds requests for monster skin ownership and skin changes, and applies the ownership response
 * to shared state. The list response replaces userMonster.userMonsterSkin and feeds its asset
 * bundle versions into userTemporary's dictionary. The change request also bundles a refreshed
 * monster list through APIAccessForSystem.
 */
using System.Collections.Generic;

/// <summary>
/// モンスター限定スキンAPIアクセスクラス
/// </summary>
public class APIAccessForMonsterSkin
{
	#region str

	public const string PKEY_EQUIP_USR_WPN_ID  = "eqUWpnId" ;
	public const string PKEY_EQUIP_USR_MONS_ID = "eqUMonsId" ;
	public const string PKEY_EQUIP_USR_WPN_IDS  = "eqUWpnIds" ;
	public const string PKEY_EQUIP_USR_MONS_IDS = "eqUMonsIds" ;
	public const string PKEY_EQUIP_TYPE = "eqType" ;
	public const string PKEY_AB_WPN_ID  = "abWpnId" ;
	public const string PKEY_AB_WPN_IDS = "abWpnIds" ;

	public enum EQUIP_TYPE {
		EQUIP   =1,
		UNEQUIP =2,
	}
	#endregion

	/// <summary>/// ユーザのモンスター限定スキン一覧取得(装備済みのスキンを取得する)/// </summary>
	public static void setRequestOnline_COMMON_GET_USER_MONSTER_SKINS( APIRequest request, APIAccessParameter param, bool isRefresh=false )
	{
		// refreshFlg=1 is sent only when isRefresh is true; otherwise the request carries no
		// parameters.
		if (isRefresh) {
			request.AddRequestParam("refreshFlg", 1);
		}
		// This registers the monster-skin request id, which the update reads as
		// COMMON_GET_USER_MONSTER_SKINS.
		request.SetRequestId( APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_SKINS, true );
	}

	public static void updateOnline_COMMON_GET_USER_MONSTER_SKINS( APIRequestResult result )
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER_SKINS);
		if(json == null) return;

		UserMonster monster = masterDataManager.Instance.userMonster;
		monster.userMonsterSkin = new UserMonsterSkin( json );

		// When the temporary dictionary already has entries, only new file names are added and
		// existing ones are kept. When it is null or empty, the skin dictionary reference itself
		// is assigned rather than copied.
		Dictionary<string, AssetBundleVersionInfo> oDict = monster.userMonsterSkin.CreateAssetBundleVersionInfoDict();
		if(oDict != null)
		{
			UserTemporary temporary = masterDataManager.Instance.userTemporary;
			if(temporary.m_oDictAssetBundleInfo != null && temporary.m_oDictAssetBundleInfo.Count > 0)
			{
				foreach (string fileName in oDict.Keys)
				{
					if(!temporary.m_oDictAssetBundleInfo.ContainsKey(fileName)) {
						temporary.m_oDictAssetBundleInfo.Add(fileName, oDict[fileName]);
					}
				}
			}
			else
			{
				temporary.m_oDictAssetBundleInfo = oDict;
			}
		}
	}



	/// <summary>/// モンスター限定スキン変更API/// </summary>
	public static void setRequestOnline_MONSTER_SKIN_CHANGE( APIRequest request, APIAccessParameter param )
	{
		if( param == null || param.m_parameterDictionary == null ){
			UnityEngine.Debug.LogError("WEAPON setRequestOnline_WEAPON_EQUIP param null");
			return ;
		}
		// Missing arrays are sent as null and setType defaults to 0.
		int[] weaponIds  = UIUtil.GetData<int[]>( param.m_parameterDictionary, "userMonsterSkinIds", null);
		int[] monsterIds = UIUtil.GetData<int[]>( param.m_parameterDictionary, "userMonsterIds", null);
		int setType = UIUtil.GetData<int>( param.m_parameterDictionary, "setType", 0);
		request.AddRequestParam( "userMonsterSkinIds", weaponIds );
		request.AddRequestParam( "userMonsterIds", monsterIds );
		request.AddRequestParam( "setType", setType );
		request.SetRequestId( APIRequest.REQUEST_ID.MONSTER_SKIN_CHANGE );

		// Only the monster common request is bundled with the change.
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param
														, (APIAccessForSystem.COMMON_REQS.MONSTER));
	}
	
	/// <summary>/// モンスター限定スキン変更API/// </summary>
	public static void updateOnline_MONSTER_SKIN_CHANGE( APIRequestResult result )
	{
	}
	
	
	/// <summary>/// デバッグログを吐く/// </summary>
	[System.Diagnostics.Conditional("DEBUG_WEAPON_API")]
	private static void _DebugLog(object message)
	{
		// Calls to this method are compiled out unless DEBUG_WEAPON_API is defined, because of the
		// Conditional attribute.
		UnityEngine.Debug.Log("<color=#e6add8ff>[WeaponAPI]" + message + "</color>");
	}

}
