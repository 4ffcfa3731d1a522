/// <summary>
/// 画像DLデータ
/// </summary>
public class DownloadImageData
{

	/// <summary>アクセスURL</summary>
	public string url;
	/// <summary>ファイル名</summary>
	public string filePath;
	/// <summary>格納先</summary>
	public int index;
	/// <summary>処理ダウンロード終了か</summary>
	public bool DownloadFinished;

	/// <summary>
	/// 初期化
	/// </summary>
	public DownloadImageData()
	{
		// Strings start empty rather than null, and DownloadFinished stays false.
		filePath = string.Empty;
		url = string.Empty;
		index = 0;
	}

	/// <summary>
	/// JSONで初期化
	/// </summary>
	public DownloadImageData(JSONObject json)
	{
		// A null object leaves every field at its default: null strings and index 0.
		if (json == null)
			return;

		// Each field is copied only when its key exists, so a missing key leaves null or 0.
		if (json.HasField("assetbundlePath"))
			filePath = json.GetString("assetbundlePath");

		if (json.HasField("accessPath"))
			url = json.GetString("accessPath");

		if (json.HasField("slotIndex"))
			index = json.GetInt("slotIndex");
	}

	/// <summary>
	/// Takes the storage path, access URL and slot index as given.
	/// </summary>
	public DownloadImageData(string _filePath, string _url, int _slotIndex)
	{
		filePath = _filePath;
		url = _url;
		index = _slotIndex;
	}
}
