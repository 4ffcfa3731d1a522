/// <summary>
/// 地下迷宮のゲート情報
/// </summary>
public class UndergroundGateInfo : AdditionalWorldGateInfo
{
	/// <summary>
	/// All parsing of json is left to the AdditionalWorldGateInfo constructor.
	/// </summary>
	public UndergroundGateInfo(JSONObject json) : base(json) {}

	/// <summary>
	/// Fixed to Underground for every instance.
	/// </summary>
	public override AdditionalWorldUtil.EventType EventType
	{
		get
		{
			return AdditionalWorldUtil.EventType.Underground;
		}
	}
}
