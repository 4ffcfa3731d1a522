using System.Collections.Generic;

/// <summary>
/// Reply of the master data versions: the overall version ("versionManagerMaster") and each
/// table's name and version ("masterDataList").
/// </summary>
public class response_GET_MASTER_DATA_INFO : responseBase
{
	public response_VERSION_INFO version;
	private List<MasterDataVersionInfo> m_tables = new List<MasterDataVersionInfo>();

	public response_GET_MASTER_DATA_INFO(JSONObject json)
	{
		version = new response_VERSION_INFO(json.GetJSONObject("versionManagerMaster"));
		JSONObject list = json.GetJSONObject("masterDataList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject table in list.list)
			{
				m_tables.Add(new MasterDataVersionInfo(table.GetString("tableName", string.Empty), table.GetInt("version", 0)));
			}
		}
	}

	/// <summary>
	/// The tables keyed by name; a repeated name keeps the later entry.
	/// </summary>
	public Dictionary<string, MasterDataVersionInfo> CreateMasterDataVersionInfoDict()
	{
		Dictionary<string, MasterDataVersionInfo> dict = new Dictionary<string, MasterDataVersionInfo>();
		foreach (MasterDataVersionInfo table in m_tables)
		{
			dict[table.TableName] = table;
		}
		return dict;
	}
}
