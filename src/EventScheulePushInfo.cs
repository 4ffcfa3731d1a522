//! プッシュ可能のリクエスト結果
public class EventSchedulePushResult
{
	//! コンストラクタ
	public EventSchedulePushResult()
	{
		successFlg = false;
		title = string.Empty;
		detail = string.Empty;
		needClearStageId = 0;
	}
	
	//! コンストラクタ
	public EventSchedulePushResult(JSONObject json)
	{
		// Only a positive value counts as success; 0, a negative value or a missing key gives
		// false.
		successFlg = json.GetInt("successFlg", 0) > 0;
		title = json.GetString("title", string.Empty);
		detail = json.GetString("detail", string.Empty);
		needClearStageId = json.GetInt("needClearStageId", 0);
	}
	
	//! プロパティ
	public bool successFlg { get; private set; }
	public string title { get; private set; }
	public string detail { get; private set; }
	public int needClearStageId { get; private set; }
}

//! もっと遊ぶ情報
public class EventScheulePushInfo
{
	//! コンストラクタ
	public EventScheulePushInfo()
	{
		// The ids are kept as strings, with "0" as the default here and as the fallback for
		// missing keys in the JSON constructor.
		stageId = "0";
		pushId = "0";
	}
	
	//! コンストラクタ
	public EventScheulePushInfo(JSONObject json)
	{
		stageId = json.GetString("stageId", "0");
		pushId = json.GetString("pushId", "0");
	}

	//! プロパティ
	public string stageId { get; private set; }
	public string pushId { get; private set; }
}
