/// <summary>
/// A descent event of the world ("descentEventInfo"): its theme, its span, and the world top
/// image that is fetched when the info arrives.
/// </summary>
public class WorldDesentEventInfo
{
	public WorldDesentEventInfo(JSONObject json)
	{
		EventThemeId = json.GetInt("eventThemeId", 0);
		EventStartTime = json.GetInt("startTime", 0);
		EventEndTime = json.GetInt("endTime", 0);
		WorldTopImagePath = string.Empty;
		JSONObject assetbundle = json.GetJSONObject("assetbundle");
		if (assetbundle == null || assetbundle.IsNull)
		{
			// 画像がなければ待つものもない
			WorldTopImageDownloadFinished = true;
			return;
		}
		WorldTopImagePath = assetbundle.GetString("assetbundlePath", string.Empty);
		string url = assetbundle.GetString("accessPath", string.Empty);
		DownloadManager.Instance.StartDownloadRawImage(WorldTopImagePath, url, WorldTopImagePath, () => { WorldTopImageDownloadFinished = true; });
	}

	public int EventThemeId { get; private set; }
	public int EventStartTime { get; private set; }
	public int EventEndTime { get; private set; }
	public string WorldTopImagePath { get; private set; }
	public bool WorldTopImageDownloadFinished { get; private set; }
}
