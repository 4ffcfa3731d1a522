using UnityEngine;

/// <summary>
/// A bundle entry that the client puts together itself from a short reply (output path, version,
/// hash), as the lobby and gacha results do for a monster's image.
/// </summary>
public class response_GET_ASSET_BUNDLE_INFO_ITEM_MINI : responseBase
{
	public class ArgData
	{
		public string OutPath = string.Empty;
		public int Version = 0;
		public string Hash = string.Empty;
		// true: the address takes the resolution folder
		public bool HasResolution = false;
	}

	private ArgData m_arg;

	public response_GET_ASSET_BUNDLE_INFO_ITEM_MINI(ArgData arg)
	{
		m_arg = arg;
	}

	public AssetBundleVersionInfo CreateAssetBundleVersionInfo()
	{
		string accessPath = m_arg.HasResolution
			? response_GET_ASSET_BUNDLE_INFO_ITEM.CreateAccessPath(m_arg.OutPath, m_arg.Version)
			: NpAddrController.OBB_ROOT_URL + "asset/" + APIAccessBridge.GetOsPath() + masterDataManager.Instance.assetVersionDirName + "/" + m_arg.OutPath + "?version=" + m_arg.Version.ToString();
		AssetBundleVersionInfo info = new AssetBundleVersionInfo(m_arg.OutPath, m_arg.Version, "Asset", accessPath);
		info.UseHash = m_arg.Hash ?? string.Empty;
		return info;
	}
}
