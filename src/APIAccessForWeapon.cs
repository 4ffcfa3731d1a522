/*
 * Builds and parses the weapon API calls: fetching the user's weapon list, equipping or
 * unequipping weapons on monsters, and fetching weapon asset bundle info. The list parser and the
 * asset-bundle parser both write into the shared userTemporary.m_oDictAssetBundleInfo. The list
 * parser only adds missing keys, while the asset-bundle parser overwrites entries by file name.
 * The equip builder accepts either single ids or id arrays and routes to the guild war call or the
 * normal equip call by GuildWarManager.InGuildWar. The equip response parser checks that flag
 * again when the response arrives.
 */
using System.Diagnostics;

/****************************************************************
武器関連のAPIアクセスクラス
****************************************************************/
public class APIAccessForWeapon
{
	/****************************************************************
	オンライン API_Request作成
	****************************************************************/
	static public void setRequestOnline_COMMON_GET_USER_WEAPONS(APIRequest request, APIAccessParameter param, bool isRefresh = false)
	{
		// refreshFlg is only added when refreshing, and the parser reads it back from the echoed
		// request to choose refresh mode.
		if (isRefresh)
			request.AddRequestParam("refreshFlg", 1);

		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_WEAPONS, true);
	}


	/****************************************************************
	オンライン API_Result解析
	****************************************************************/
	static public void updateOnline_COMMON_GET_USER_WEAPONS(APIRequestResult result)
	{
		JSONObject jsonResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_WEAPONS);
		if (jsonResponse == null)
			return;
		// A missing echoed request is logged and the list is then applied as a non-refresh update.
		JSONObject jsonRequest = result.GetActivityRequest(APIRequest.REQUEST_ID.COMMON_GET_USER_WEAPONS);
		bool isRefresh = false;
		if (jsonRequest != null)
			isRefresh = jsonRequest.GetInt("refreshFlg", 0) != 0;
		else
			UnityEngine.Debug.LogError("jsonRequest is null");

		var userWeaponDataList = UserWeaponData.CreateListByJson(jsonResponse);
		Singleton<WeaponManager>.Instance.SetUserWeaponDataList(userWeaponDataList, isRefresh);


		var weaponAbInfoDict = UserWeaponData.CreateAssetBundleVersionInfoDict(userWeaponDataList);

		UserTemporary tmp = masterDataManager.Instance.userTemporary;
		// When a non-empty dictionary exists, entries already present are kept and only new names
		// are added. For example, an existing key "a" keeps its old info while a new "b" is
		// inserted. A null or empty dictionary is replaced by the weapon dictionary object itself.
		if (tmp.m_oDictAssetBundleInfo != null && tmp.m_oDictAssetBundleInfo.Count > 0)
		{
			// マージ
			foreach (string name in weaponAbInfoDict.Keys)
			{
				if (tmp.m_oDictAssetBundleInfo.ContainsKey(name))
					continue; //上書きしない
				tmp.m_oDictAssetBundleInfo.Add(name, weaponAbInfoDict[name]);
			}
		}
		else
		{
			// まるまる入れ替え
			tmp.m_oDictAssetBundleInfo = weaponAbInfoDict;
		}
	}




	/// <summary>
	/// These values are sent as ints in the setTypes array.
	/// </summary>
	public enum EQUIP_TYPE
	{
		EQUIP = 1,
		UNEQUIP = 2,
	}

	/// <summary>
	/// Parameter dictionary keys: the singular keys carry one weapon/monster pair and one type, and
	/// the plural keys carry parallel arrays for batch equips.
	/// </summary>
	public const string PKEY_EQUIP_USR_WPN_ID = "eqUWpnId";
	public const string PKEY_EQUIP_USR_MONS_ID = "eqUMonsId";
	public const string PKEY_EQUIP_USR_WPN_IDS = "eqUWpnIds";
	public const string PKEY_EQUIP_USR_MONS_IDS = "eqUMonsIds";
	public const string PKEY_EQUIP_TYPE = "eqType";
	public const string PKEY_EQUIP_TYPES = "eqTypes";

	static public void setRequestOnline_WEAPON_EQUIP(APIRequest request, APIAccessParameter param)
	{
		if (param == null || param.m_parameterDictionary == null)
		{
			UnityEngine.Debug.LogError("WEAPON setRequestOnline_WEAPON_EQUIP param null");
			return;
		}

		// The weapon id array is preferred, and the single-id keys are used only when it is
		// absent.
		int[] usrWpnIds = UIUtil.GetData<int[]>(param.m_parameterDictionary, PKEY_EQUIP_USR_WPN_IDS, null);
		int[] usrMonsIds;

		if (usrWpnIds == null)
		{
			// 互換
			int usrWpnId = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_EQUIP_USR_WPN_ID, 0);
			int usrMonsId = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_EQUIP_USR_MONS_ID, 0);
			// Ids of 0 or less are logged but are still sent as one-element arrays.
			if (usrWpnId <= 0 || usrMonsId <= 0)
				UnityEngine.Debug.LogError("id0req usrWpnId=" + usrWpnId + " usrMonsId=" + usrMonsId);

			usrWpnIds = new int[] { usrWpnId };
			usrMonsIds = new int[] { usrMonsId };
		}
		else
		{
			// When a weapon id array is given, the monster id array must also be given, or the
			// method logs and returns without building a request.
			usrMonsIds = UIUtil.GetData<int[]>(param.m_parameterDictionary, PKEY_EQUIP_USR_MONS_IDS, null);
		}

		if (usrMonsIds == null)
		{
			UnityEngine.Debug.LogError("usrMonsIds null");
			return;
		}

		var setTypeList = new System.Collections.Generic.List<int>();
		// With a single eqType, that type is repeated once per monster id. For example, three
		// monster ids with EQUIP give setTypes [1, 1, 1]. Otherwise the eqTypes array is copied
		// element by element.
		if (param.m_parameterDictionary.ContainsKey(PKEY_EQUIP_TYPE))
		{
			var setType = UIUtil.GetData<EQUIP_TYPE>(param.m_parameterDictionary, PKEY_EQUIP_TYPE, EQUIP_TYPE.EQUIP);
			for (int i = 0; i < usrMonsIds.Length; ++i)
			{
				setTypeList.Add((int)setType);
			}
		}
		else
		{
			var setTypes = UIUtil.GetData<EQUIP_TYPE[]>(param.m_parameterDictionary, PKEY_EQUIP_TYPES, null);
			for (int i = 0; i < setTypes.Length; ++i)
			{
				setTypeList.Add((int)setTypes[i]);
			}
		}

		request.AddRequestParam("userWeaponIds", usrWpnIds);
		request.AddRequestParam("userMonsterIds", usrMonsIds);
		request.AddRequestParam("setTypes", setTypeList.ToArray());

		// The guild war path adds its own parameters, and the normal path adds a common
		// weapon-list fetch instead.
		if (GuildWarManager.InGuildWar)
		{
			request.SetRequestId(APIRequest.REQUEST_ID.GUILD_WAR_SET_WEAPONS);
			APIAccessForGuildWar.setRequestOnline_GUILD_WAR_WEAPONS(request, param);
		}
		else
		{
			request.SetRequestId(APIRequest.REQUEST_ID.WEAPON_EQUIP);
			// 連動採用するため、装備しているユニットIDリストが必要。再び誰かがユニットの武器を変えても
			// この武器しか見ないといけないため必要
			APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.WEAPONS);
		}
	}


	/// <summary>
	/// The branch follows InGuildWar at response time, mirroring the choice made when the request
	/// was built.
	/// </summary>
	static public void updateOnline_WEAPON_EQUIP(APIRequestResult result)
	{
		if (GuildWarManager.InGuildWar)
		{
			APIAccessForGuildWar.updateOnline_GUILD_WAR_WEAPONS(result);
		}
		else
		{
			// 量に関わらず、装備武器は全く常時参照するものになっているので、ダーティー延命が使われています。
			Singleton<WeaponManager>.Instance.SetDiryUserWeaponData();
		}
	}

	/****************************************************************
	オンライン AB版
	****************************************************************/
	public const string PKEY_AB_WPN_ID = "abWpnId";
	/// <summary>
	/// Request keys for the asset-bundle call: one weapon id or an array of ids, with the array
	/// taking precedence.
	/// </summary>
	public const string PKEY_AB_WPN_IDS = "abWpnIds";

	static public void setRequestOnline_WEAPON_ASSETBUNDLE(APIRequest request, APIAccessParameter param)
	{
		if (param == null || param.m_parameterDictionary == null)
		{
			UnityEngine.Debug.LogError("WEAPON setRequestOnline_WEAPON_ASSETBUNDLE param null");
			return;
		}

		int[] wpnIds = UIUtil.GetData<int[]>(param.m_parameterDictionary,PKEY_AB_WPN_IDS , null);

		if (wpnIds == null)
		{
			// 互換
			int wpnId = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_AB_WPN_ID, 0);
			// An id of 0 or less is logged but still sent.
			if (wpnId <= 0)
				UnityEngine.Debug.LogError("id0req wpnId=" + wpnId);

			wpnIds = new int[] { wpnId };
		}

		request.AddRequestParam("weaponIds", wpnIds);
		request.SetRequestId(APIRequest.REQUEST_ID.WEAPON_ASSETBUNDLE);
	}


	static public void updateOnline_WEAPON_ASSETBUNDLE(APIRequestResult result)
	{
		JSONObject jsonResponse = result.GetActivityResponse(APIRequest.REQUEST_ID.WEAPON_ASSETBUNDLE);
		if (jsonResponse == null)
			return;

		// 情報のもらえない古いWebviewでくると、Dictionaryが存在しない
		UserTemporary tmp = masterDataManager.Instance.userTemporary;
		// The dictionary is created when absent so that the writes below have a target.
		if (tmp.m_oDictAssetBundleInfo == null )
		{
			tmp.m_oDictAssetBundleInfo = new System.Collections.Generic.Dictionary<string, AssetBundleVersionInfo>();
		}

		JSONObject jAb = jsonResponse.GetJSONObject("weaponAssetbundle");
		if (jAb != null)
		{
			int[] ids = jAb.GetIntArray("weaponIds");

			string[] hashs = null; // idsを通じて対象が確実に限定されるため、android,ios で別hashをかえす時はこれが変化しうる

			// The legacy "hashs" field is read first and logged; hashListAndroid replaces it when
			// present. With neither field present, an empty array is used, so every hash becomes
			// null.
			if (jAb.HasField("hashs"))
			{
				hashs = jAb.GetStringArray("hashs");
				UnityEngine.Debug.LogError("updateOnline_WEAPON_ASSETBUNDLE: using OLD hash style. use hashListAndroid and hashListIos");
			}
			if (jAb.HasField("hashListAndroid"))
			{
				hashs = jAb.GetStringArray("hashListAndroid");
			}

			if (hashs == null)
			{
				hashs = new string[0];
			}

			int[] vers = jAb.GetIntArray("vers");

			// The loop count follows ids, and a length mismatch with vers is only logged.
			int length = ids.Length;

			if (ids.Length != vers.Length)
				UnityEngine.Debug.LogError("wpnLen " + ids.Length + " != verLen " + vers.Length);

			for (int z = 0; z < length; z++)
			{
				// Indexes past the end of hashs get a null hash. For example, three ids with two
				// hashes leave the third hash null.
				string hash = hashs.Length > z ? hashs[z] : null;
				response_GET_ASSET_BUNDLE_INFO_ITEM abInfo = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(hash, vers[z], ids[z]);
				// Each entry is stored by its FileName and replaces any existing entry with the
				// same name, unlike the merge in updateOnline_COMMON_GET_USER_WEAPONS.
				AssetBundleVersionInfo verInfo = abInfo.CreateAssetBundleVersionInfo();

				// 参照されないかもだし一端入れ込み
				tmp.m_oDictAssetBundleInfo[verInfo.FileName] = verInfo;
			}
		}

	}


	#region Debug用

	/// <summary>
	/// Calls to this method are removed at compile time unless the DEBUG_WEAPON_API symbol is
	/// defined.
	/// </summary>
	[Conditional("DEBUG_WEAPON_API")]
	static private void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=#e6add8ff>[WeaponAPI]" + message + "</color>");
	}

	#endregion
}
