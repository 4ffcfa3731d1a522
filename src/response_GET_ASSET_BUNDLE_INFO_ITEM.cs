using UnityEngine;

/// <summary>
/// One asset bundle entry of a reply. The full form names the file ("assetbundlePath"), its
/// address ("accessPath"), version, save type and hash; the compact form (a monster's bundle)
/// holds only the version and hash, and the file name and address are built from the monster id.
/// </summary>
public class response_GET_ASSET_BUNDLE_INFO_ITEM : responseBase
{
	private const string SAVE_TYPE_DEFAULT = "Asset";
	private const string MONSTER_PATH = "Images/QuestMonster/monster_{0:D4}.unity3d";
	private const string WEAPON_PATH = "Images/Weapons/weapon_{0:D4}.unity3d";
	private const string RESOLUTION_PATH = "MidRes/";

	private string assetbundlePath = string.Empty;
	private string accessPath = string.Empty;
	private int version = 0;
	private string saveType = SAVE_TYPE_DEFAULT;
	private string hash = string.Empty;

	private response_GET_ASSET_BUNDLE_INFO_ITEM()
	{
	}

	public response_GET_ASSET_BUNDLE_INFO_ITEM(JSONObject json, bool isCompact = false, int monsterId = 0)
	{
		// A null block gives an entry with no file name.
		if (json == null)
		{
			return;
		}
		version = json.GetInt("version", 0);
		hash = json.GetString(APIAccessBridge.GetHashName(), string.Empty);
		if (isCompact)
		{
			// 簡易形式: ファイル名とアクセスパスはモンスターIDから作る
			assetbundlePath = string.Format(MONSTER_PATH, monsterId);
			accessPath = CreateAccessPath(assetbundlePath, version);
		}
		else
		{
			assetbundlePath = json.GetString("assetbundlePath", string.Empty);
			accessPath = json.GetString("accessPath", string.Empty);
			saveType = json.GetString("saveType", SAVE_TYPE_DEFAULT);
		}
	}

	/// <summary>
	/// Entry of a weapon's bundle, named from the weapon id.
	/// </summary>
	public static response_GET_ASSET_BUNDLE_INFO_ITEM CreateWeapon(string hash, int version, int weaponId)
	{
		response_GET_ASSET_BUNDLE_INFO_ITEM item = new response_GET_ASSET_BUNDLE_INFO_ITEM();
		item.assetbundlePath = string.Format(WEAPON_PATH, weaponId);
		item.accessPath = CreateAccessPath(item.assetbundlePath, version);
		item.version = version;
		item.hash = hash ?? string.Empty;
		return item;
	}

	/// <summary>
	/// The download address of a bundle that the client names itself. For example version 3 of
	/// "Images/QuestMonster/monster_0007.unity3d" is read at
	/// OBB_ROOT_URL + "asset/android" + dir + "/MidRes/Images/QuestMonster/monster_0007.unity3d?version=3".
	/// </summary>
	public static string CreateAccessPath(string fileName, int version)
	{
		return NpAddrController.OBB_ROOT_URL + "asset/" + APIAccessBridge.GetOsPath() + masterDataManager.Instance.assetVersionDirName + "/" + RESOLUTION_PATH + fileName + "?version=" + version.ToString();
	}

	public AssetBundleVersionInfo CreateAssetBundleVersionInfo()
	{
		AssetBundleVersionInfo info = new AssetBundleVersionInfo(assetbundlePath, version, saveType, accessPath);
		info.UseHash = hash;
		return info;
	}
}
