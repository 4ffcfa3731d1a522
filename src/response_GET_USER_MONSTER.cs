using System.Collections.Generic;

/// <summary>
/// Reply of the player's monsters ("userMonsterList"), each with its image bundle. While
/// IsCompactAssetInfo is set, a monster's bundle comes in the compact form (version and hash
/// only).
/// </summary>
public class response_GET_USER_MONSTER : responseBase
{
	public static bool IsCompactAssetInfo = false;

	private List<response_MONSTER_DATA> m_monsters = new List<response_MONSTER_DATA>();

	public response_GET_USER_MONSTER(JSONObject json)
	{
		JSONObject list = json.GetJSONObject("userMonsterList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject monster in list.list)
			{
				m_monsters.Add(new response_MONSTER_DATA(monster, false, IsCompactAssetInfo));
			}
		}
	}

	public Dictionary<int, userMonsterData> CreateUserMonsterDataList()
	{
		Dictionary<int, userMonsterData> dict = new Dictionary<int, userMonsterData>();
		foreach (response_MONSTER_DATA monster in m_monsters)
		{
			dict[monster.user_monster_id] = monster.CreateUserMonsterData();
		}
		return dict;
	}

	/// <summary>
	/// The monsters' bundles keyed by file name; the first of a repeated name is kept.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		Dictionary<string, AssetBundleVersionInfo> dict = new Dictionary<string, AssetBundleVersionInfo>();
		foreach (response_MONSTER_DATA monster in m_monsters)
		{
			if (monster.assetBundle == null)
			{
				continue;
			}
			AssetBundleVersionInfo info = monster.assetBundle.CreateAssetBundleVersionInfo();
			if (!string.IsNullOrEmpty(info.FileName) && !dict.ContainsKey(info.FileName))
			{
				dict.Add(info.FileName, info);
			}
		}
		return dict;
	}
}
