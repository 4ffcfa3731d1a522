/*
 * Builds the battle-time view of one equipped weapon: an id and a soul value paired with master
 * and growth records looked up from the WeaponManager singleton. The constructor is private, so
 * callers create it through one of three factories: from a JSON int array, from raw values, or
 * from an already loaded UserWeaponData. IsValid reports whether both lookups succeeded, and
 * SkillMaster is reached through the growth record. CreateAssetBundleInfo is a separate JSON
 * reader that turns a "wpnAb" string array into asset bundle info for a given weapon id.
 */
using UnityEngine;

/// <summary>
/// バトル用の武器データ
/// </summary>
public class BattleWeaponData
{
	/// <summary>
	/// Positions inside the weapon int array read from JSON; MAX (2) is the only accepted length.
	/// </summary>
	private enum IDX_BASE
	{
		WPN_ID = 0,
		SOUL,
		MAX,
	}

	/// <summary>
	/// Positions inside the "wpnAb" string array; MAX (2) is the largest length accepted.
	/// </summary>
	private enum IDX_AB
	{
		VERSION = 0,
		HASH_MEDIUM,
		MAX,
	}

	private BattleWeaponData() {}

	/// <summary>
	/// 武器ID
	/// <remarks>weapon用</remarks>
	/// </summary>
	public int WeaponId{ get; private set; }

	/// <summary>
	/// ソウル
	/// </summary>
	public int Soul{ get; private set; }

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
				// Returning null here lets a weapon without a growth record report no skill
				// instead of throwing.
				return null;
			}
			return GrowthMaster.SkillMaster;
		}
	}

	/// <summary>
	/// 有効（適応可能）かチェック
	/// </summary>
	public bool IsValid
	{
		get
		{
			// Either lookup in CreateByParam can come back null for an unknown id or soul pair, so
			// the data is usable only when both succeeded.
			return Master != null && GrowthMaster != null;
		}
	}

	/// <summary>
	/// JSONから生成
	/// </summary>
	/// <param name="json">JSONオブジェクト</param>
	/// <param name="isShortKey">略したキーか</param>
	/// <returns>生成データ</returns>
	public static BattleWeaponData CreateByJson(JSONObject json, bool isShortKey = false)
	{
		if (json == null)
		{
			return null;
		}

		int[] _baseArray = null;

		if (!isShortKey)
		{
			_baseArray = json.GetIntArray("weapon");
		}
		else
		{
			_baseArray = json.GetIntArray("wp");
		}

		// バトルとしては武器を「持たない」ケースもあり得るので
		// 致命的エラーではなくケースが対応が必要
		if (_baseArray.Length <= 0)
		{
			return null;
		}
		else if (_baseArray.Length != (int)IDX_BASE.MAX)
		{
			// Any length other than 2 is logged and rejected: for example [1001] or [1001, 3, 7]
			// both return null, while [1001, 3] builds weapon 1001 with soul 3. An empty array
			// returns null without logging.
			Debug.LogError("irregular weapon base " + _baseArray.Length);
			return null;
		}

		return CreateByParam(_baseArray[(int)IDX_BASE.WPN_ID], _baseArray[(int)IDX_BASE.SOUL]);
	}

	/// <summary>
	/// バトル用の生成
	/// </summary>
	/// <param name="weaponId">  武器ID </param>
	/// <param name="soul">      ソウル </param>
	/// <returns>生成データ</returns>
	public static BattleWeaponData CreateByParam(int weaponId, int soul)
	{
		BattleWeaponData _instance = new BattleWeaponData();
		_instance.WeaponId =           weaponId;
		_instance.Soul     =           soul;
		_instance.Master   = Singleton<WeaponManager>.Instance.GetWeaponMaster(_instance.WeaponId);
		// The growth record is looked up per id and soul pair, so the same weapon at a different
		// soul gets a different growth record.
		_instance.GrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(_instance.WeaponId, _instance.Soul);

		return _instance;
	}

	/// <summary>
	/// 伝奇武器編成情報から生成
	/// </summary>
	/// <param name="_uwd"></param>
	/// <returns></returns>
	public static BattleWeaponData CreateByUserWeaponData(UserWeaponData _uwd)
	{
		// Reuses the master references already resolved on the user weapon instead of querying
		// WeaponManager again; a null _uwd throws here.
		return new BattleWeaponData()
		{
			WeaponId = _uwd.WeaponId,
			Soul = _uwd.Soul,
			Master = _uwd.Master,
			GrowthMaster = _uwd.GrowthMaster,
		};
	}

	/// <summary>
	/// アセットバンドル管理用の生成
	/// </summary>
	/// <param name="json">JSONオブジェクト</param>
	/// <param name="_weaponId">武器ID</param>
	/// <returns>生成データ</returns>
	public static response_GET_ASSET_BUNDLE_INFO_ITEM CreateAssetBundleInfo(JSONObject json, int _weaponId)
	{
		if (json == null)
		{
			return null;
		}

		string[] _abArray = json.GetStringArray("wpnAb");
		int _version = 0;
		string _hashMedium = string.Empty;
		int _abArrayLength = _abArray.Length;

		// 付加情報が取れない場合が想定され得るので存在チェック
		if (_abArrayLength <= 0)
		{
			return null;
		}
		else if (_abArrayLength <= (int)IDX_AB.MAX)
		{
			// Both length 1 and length 2 are accepted here: ["12"] gives version 12 and an empty
			// hash, and ["12", "abc"] also sets the hash to "abc".
			string _value = _abArray[(int)IDX_AB.VERSION];
			int _outValue;
			// A version that does not parse as an int aborts the whole result with an error log
			// instead of falling back to version 0.
			if (!int.TryParse(_value, out _outValue))
			{
				_outValue = 0;
				Debug.LogError("int parse error " + _value);
				return null;
			}
			_version = _outValue;

			if ((int)IDX_AB.HASH_MEDIUM < _abArrayLength)
			{
				_hashMedium = _abArray[(int)IDX_AB.HASH_MEDIUM];
			}
		}
		else
		{
			// Three or more entries are treated as malformed.
			Debug.LogError("irregular abArray " + _abArrayLength);
			return null;
		}

		return response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(_hashMedium, _version, _weaponId);
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are compiled away unless
	/// DEBUG_BATTLE_WEAPON_DATA is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_BATTLE_WEAPON_DATA")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[BattleAfData]" + message + "</color>");
	}
}
