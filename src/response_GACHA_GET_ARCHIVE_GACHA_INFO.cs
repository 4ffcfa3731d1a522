using UnityEngine;

/// <summary>
/// Response gacha get archive gacha info.
/// </summary>
public class response_GACHA_GET_ARCHIVE_GACHA_INFO : response_GACHA_GET_LIST
{
	/// <summary>
	/// Initializes a new instance of the <see cref="response_GACHA_GET_ARCHIVE_GACHA_INFO"/> class.
	/// </summary>
	public response_GACHA_GET_ARCHIVE_GACHA_INFO (JSONObject json)
	{
		// Only the shared draw sections are parsed. The extra fields read by the JSON constructor
		// stay at their defaults.
		CreateBaseGachaData (json);
	}
}
