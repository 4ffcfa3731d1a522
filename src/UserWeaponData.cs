/*
 * Represents one weapon the user owns: its ids, soul, owning monster id, resolved master and
 * growth records and asset bundle version and hash. CreateListByJson builds the full owned list
 * from parallel JSON arrays, and CreateAssetBundleVersionInfoDict turns such a list into a
 * dictionary keyed by file name for asset bundle handling. UpdateData refreshes an existing
 * instance in place, so other holders of the same reference see the new values. CreateCloneData
 * makes an independent copy assigned to another monster.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザーの伝奇武器のデータ
/// </summary>
public class UserWeaponData
{
	/// <summary>
	/// DataCopy does not copy this field, so UpdateData leaves it unchanged and a clone starts at
	/// false.
	/// </summary>
	public bool Equipable;

	private UserWeaponData(){}

	/// <summary>
	/// 武器ID
	/// <remarks>weapon用</remarks>
	/// </summary>
	public int WeaponId{ get; private set; }

	/// <summary>
	/// ユーザー武器ID
	/// </summary>
	public int UserWeaponId{ get; private set; }

	/// <summary>
	/// ソウル
	/// </summary>
	public int Soul{ get; private set; }

	/// <summary>
	/// ユーザーモンスターID
	/// </summary>
	public int UserMonsterId{ get; private set; }

	/// <summary>
	/// マスタデータ
	/// </summary>
	public WeaponMasterCache Master{ get; private set; }

	/// <summary>
	/// 成長マスタデータ
	/// </summary>
	public WeaponGrowthMasterCache GrowthMaster{ get; private set; }

	/// <summary>
	/// 装備時効果マスタデータ
	/// </summary>
	public WeaponActionSkillMasterCache SkillMaster
	{
		get
		{
			// GrowthMasterが取れなかった場合は考慮しない
			if (GrowthMaster == null)
			{
				return null;
			}
			return GrowthMaster.SkillMaster;
		}
	}

	/// <summary>
	/// アセットバンドルのハッシュ値ミディアム
	/// </summary>
	public string abHashMedium { get; private set; }
	/// <summary>
	/// アセットバンドルのバージョン
	/// </summary>
	public int abVersion { get; private set; }

	/// <summary>
	/// NEW状態かどうか
	/// </summary>
	public bool IsNew { get; private set; }

	/// <summary>
	/// (毎回生成ではなく)生成時のインスタンスを使い回し、上書きすることで
	/// 別所の参照(UIなどで参照している部分)も自動的に更新されるようにするメソッド
	/// </summary>
	/// <param name="uwd"></param>
	public void UpdateData(UserWeaponData uwd)
	{
		// Both ids must match before anything is copied, so an update cannot turn this instance
		// into a different weapon; on a mismatch the method logs and leaves every field untouched.
		if (UserWeaponId != uwd.UserWeaponId)
		{
			Debug.LogError("UserWeaponData NotMatch UsrWpnId update " + UserWeaponId);
			return;
		}
		if (WeaponId != uwd.WeaponId)
		{
			Debug.LogError("UserWeaponData NotMatch WpnId update "+ WeaponId);
			return;
		}
		DataCopy(uwd);
	}

	/// <summary>
	/// 各パラメータのコピー
	/// <remarks>使い回す場合は、コレ！
	/// あくまで生成済みのデータを上書きしたい時に使用
	/// </remarks>
	/// </summary>
	/// <param name="uwd"></param>
	private void DataCopy(UserWeaponData uwd)
	{
		// IsNew and Equipable are not copied, so flags set on the live instance survive an update.
		WeaponId = uwd.WeaponId;
		UserWeaponId = uwd.UserWeaponId;
		Soul = uwd.Soul;
		UserMonsterId = uwd.UserMonsterId;
		Master = uwd.Master;
		GrowthMaster = uwd.GrowthMaster;
		abHashMedium = uwd.abHashMedium;
		abVersion = uwd.abVersion;
	}

	/// <summary>
	/// 完全にデータをクローンする
	/// </summary>
	public UserWeaponData CreateCloneData(int overrideUserMonsterId)
	{
		UserWeaponData _clone = new UserWeaponData();
		_clone.DataCopy(this);
		// The clone gets the new owner id but shares the same master and growth references, and
		// its IsNew starts false.
		_clone.UserMonsterId = overrideUserMonsterId;
		return _clone;
	}

	/// <summary>
	/// JSONから伝奇武器所持情報を一括生成
	/// </summary>
	/// <param name="json">JSON</param>
	/// <returns>生成データ</returns>
	public static List<UserWeaponData> CreateListByJson(JSONObject json)
	{
		List<UserWeaponData> ret = new List<UserWeaponData>();

		JSONObject jsonUsrWpn = json.GetJSONObject("userWeaponList");
		if (jsonUsrWpn != null && jsonUsrWpn.HasField("weaponIds"))
		{
			// The int arrays are parallel: index i in each one describes the same weapon.
			int[] _wpnIds = jsonUsrWpn.GetIntArray("weaponIds");
			int[] _usrWpnIds = jsonUsrWpn.GetIntArray("userWeaponIds");
			int[] _souls = jsonUsrWpn.GetIntArray("souls");
			int[] _usrMonIds = jsonUsrWpn.GetIntArray("userMonsterIds");
			string[] _hashs = null;
			if (jsonUsrWpn.HasField("hashs"))
			{
				_hashs = jsonUsrWpn.GetStringArray("hashs");
				Debug.LogError("UserWeaponData: using OLD hash style. use hashListAndroid and hashListIos");
			}
			// When both keys are present, hashListAndroid replaces the hashs array read just
			// above.
			if (jsonUsrWpn.HasField("hashListAndroid")) { _hashs = jsonUsrWpn.GetStringArray("hashListAndroid"); }
			if (_hashs == null) { _hashs = new string[0]; }
			int[] _vers = jsonUsrWpn.GetIntArray("vers");

			int _length = _wpnIds.Length;
			// Any length mismatch among the int arrays returns an empty list rather than a partial
			// one; the hash array is not part of this check.
			if (_usrWpnIds.Length != _length ||
				_souls.Length != _length ||
				_usrMonIds.Length != _length ||
				_vers.Length != _length)
			{
				Debug.LogError("UserWeaponData NoMatch arr length");
				return ret;
			}

			for (int i = 0; i < _length; ++i)
			{
				UserWeaponData _uwd = new UserWeaponData();
				_uwd.WeaponId = _wpnIds[i];
				_uwd.UserWeaponId = _usrWpnIds[i];
				_uwd.Soul = _souls[i];
				_uwd.UserMonsterId = _usrMonIds[i];
				_uwd.Master = Singleton<WeaponManager>.Instance.GetWeaponMaster(_uwd.WeaponId);
				// A hash missing at index i, including the case where no hash key was present at
				// all, leaves abHashMedium null.
				_uwd.abHashMedium = _hashs.Length > i ? _hashs[i] : null;
				_uwd.abVersion = _vers[i];
				_uwd.GrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(_uwd.WeaponId, _uwd.Soul);

				ret.Add(_uwd);
			}
		}
		else
		{
			// NOT EXIST KEY allow location
		}

		return ret;
	}

	/// <summary>
	/// Setter NEW
	/// </summary>
	/// <param name="_isNew"></param>
	public void SetNew(bool _isNew)
	{
		IsNew = _isNew;
	}

	/// <summary>
	/// アセットバンドル管理実行で使用するDictionaryを作成して返す
	/// </summary>
	/// <param name="wdList">武器数ぶんのデータ</param>
	/// <returns>アセットバンドル管理用Dictionary</returns>
	public static Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict(List<UserWeaponData> wdList)
	{
		Dictionary<string, AssetBundleVersionInfo> _out = new Dictionary<string, AssetBundleVersionInfo>();

		for (int i = 0; i < wdList.Count; ++i)
		{
			UserWeaponData _wd = wdList[i];
			response_GET_ASSET_BUNDLE_INFO_ITEM _ai = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(_wd.abHashMedium, _wd.abVersion, _wd.WeaponId);
			AssetBundleVersionInfo _verInfo = _ai.CreateAssetBundleVersionInfo();
			// If two entries produce the same FileName, only the first is kept, so a duplicate
			// does not make Dictionary.Add throw.
			if (!_out.ContainsKey(_verInfo.FileName))
			{
				_out.Add(_verInfo.FileName, _verInfo);
			}
		}

		return _out;
	}

	[System.Diagnostics.Conditional("DEBUG_USER_WEAPON_DATA")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[UsrWpnData] " + message + "</color>");
	}
}
