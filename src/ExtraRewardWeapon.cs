/*
 * Parses one weapon reward from JSON: base holds action type, weapon id and user weapon id, after
 * and before hold the soul value, ab holds asset bundle version and hashes, and soulOver lists
 * extra assets. A wrong base or after length leaves actionType 0, so IsValid is false. The parsed
 * version, hash and weapon id feed the bundle info built in ExtraRewardOverall.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class ExtraRewardWeapon
{
	public enum ActionType
	{
		NONE,
		NEW,
		SOULUP,
		SOULMAX,
		SOULMAXOVERITEM
	}

	/// <summary>
	/// Positions inside ab; only VERSION and index 2, HASH_ANDROID, are read, the latter into
	/// abHashMedium.
	/// </summary>
	private enum IDX_AB
	{
		VERSION,
		HASH_IOS,
		HASH_ANDROID,
		MAX
	}

	private enum IDX_BASE
	{
		ACTION_TYPE,
		WPN_ID,
		USR_WPN_ID,
		MAX
	}

	private enum IDX_COMMON
	{
		SOUL,
		MAX
	}

	/// <summary>
	/// Positions inside each soulOver triple.
	/// </summary>
	public enum IDX_SOUL_OVER
	{
		ASSETCATEGORY,
		ASSETVAL,
		ASSETNUM,
		MAX
	}

	public int actionType
	{
		get;
		private set;
	}

	public int userWeaponId
	{
		get;
		private set;
	}

	public int afterWeaponId
	{
		get;
		private set;
	}

	public int afterWeaponSoul
	{
		get;
		private set;
	}

	public int beforeWeaponSoul
	{
		get;
		private set;
	}

	public string abHashMedium
	{
		get;
		private set;
	}

	public int abVersion
	{
		get;
		private set;
	}

	public int Order
	{
		get;
		set;
	}

	public List<AssetData> SoulOverItems
	{
		get;
		private set;
	}

	public bool IsValid => actionType > 0 && afterWeaponId > 0;

	private ExtraRewardWeapon()
	{
	}

	public ExtraRewardWeapon(JSONObject json)
	{
		actionType = 0;
		if (json == null)
		{
			return;
		}
		int[] intArray = json.GetIntArray("base");
		int[] intArray2 = json.GetIntArray("before");
		int[] intArray3 = json.GetIntArray("after");
		string[] stringArray = json.GetStringArray("ab");
		JSONObject jSONObject = json.GetJSONObject("soulOver");
		if (intArray.Length != 3)
		{
			return;
		}
		actionType = intArray[0];
		afterWeaponId = intArray[1];
		userWeaponId = intArray[2];
		if (intArray3.Length != 1)
		{
			actionType = 0;
			return;
		}
		afterWeaponSoul = intArray3[0];
		// A before array without exactly one value leaves beforeWeaponSoul at 0.
		if (intArray2.Length == 1)
		{
			beforeWeaponSoul = intArray2[0];
		}
		int num = stringArray.Length;
		// Up to three strings are accepted; more logs an error and leaves abVersion 0 and
		// abHashMedium null.
		if (num <= 3)
		{
			string text = stringArray[0];

			// An unparsable version becomes 0 with an error log instead of failing the whole
			// reward.
			if (!int.TryParse(text, out int num2))
			{
				num2 = 0;
				UnityEngine.Debug.LogError((object)("int parse error " + text));
			}
			abVersion = num2;
			// The hash is taken only when index 2 exists; with one or two strings it stays null.
			if (2 < num)
			{
				abHashMedium = stringArray[2];
			}
		}
		else
		{
			UnityEngine.Debug.LogError((object)("irregular abArray " + stringArray.Length));
		}
		// Null means no soulOver array; an array whose entries were all skipped gives an empty
		// list.
		SoulOverItems = null;
		if (jSONObject != null && jSONObject.IsArray)
		{
			SoulOverItems = new List<AssetData>();
			for (int i = 0; i < jSONObject.Count; i++)
			{
				int[] intArray4 = jSONObject.GetIntArray(i);
				// Entries shorter than three numbers are skipped; numbers beyond the third are
				// ignored.
				if (intArray4.Length < 3)
				{
					continue;
				}
				int num3 = intArray4[0];
				int num4 = intArray4[1];
				int value = intArray4[2];
				// Categories not defined in AssetData.CATEGORY are logged and skipped rather than
				// cast.
				if (global::System.Enum.IsDefined(typeof(AssetData.CATEGORY), num3))
				{
					AssetData assetData = new AssetData((AssetData.CATEGORY)num3, num4, value);
					// Each item's description is the localized reason text, or the built-in
					// template when the key is missing, filled with the asset name for
					// afterWeaponId.
					assetData.Description = UIUtil.Format(UIManager.LocalizeKey("PRIZE_SOULOVER_REASON_MONSTER", "{0}取得で獲得"), AssetData.GetAssetName(27, afterWeaponId, 1));
					SoulOverItems.Add(assetData);
				}
				else
				{
					UnityEngine.Debug.LogError("GachaResult irregular aCategory=" + num3);
				}
			}
		}
	}

	[Conditional("DEBUG_EXTRA_REWARD_WEAPON")]
	protected virtual void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=lightblue>[" + ToString() + "] " + message + "</color>");
	}
}
