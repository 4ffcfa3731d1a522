/// <summary>
/// A replacement of the loading screen's picture or text for a while: which kinds of loading
/// screen it may replace (a bit mask), what it shows instead, when, and its share of the draw.
/// </summary>
public class LoadingOverwriteItem
{
	public enum OVERWRITE_TYPE
	{
		// 有効期間内
		NORMAL,
		// 有効期間外
		OUT_OF_TERM,
	}

	public int BeforeTypes;
	public int AfterType;
	public string Text = string.Empty;
	public UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE AdditionalBeforeType;
	public int StartTime;
	public int EndTime;
	public int GachaThemeId;
	public bool LogicContinue;
	public int Lot;
	public int Priority;

	public LoadingOverwriteItem()
	{
	}

	public LoadingOverwriteItem(JSONObject json)
	{
		BeforeTypes = json.GetInt("beforeTypes", 0);
		AfterType = json.GetInt("afterType", 0);
		Text = json.GetString("text", string.Empty);
		AdditionalBeforeType = (UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE)json.GetInt("additionalBeforeType", 0);
		StartTime = json.GetInt("startTime", 0);
		EndTime = json.GetInt("endTime", 0);
		GachaThemeId = json.GetInt("gachaThemeId", 0);
		LogicContinue = json.GetInt("logicContinue", 0) != 0;
		Lot = json.GetInt("lot", 0);
		Priority = json.GetInt("priority", 0);
	}

	public OVERWRITE_TYPE GetState()
	{
		int now = UIUtil.UtcNowTime;
		return (StartTime <= now && now < EndTime) ? OVERWRITE_TYPE.NORMAL : OVERWRITE_TYPE.OUT_OF_TERM;
	}
}
