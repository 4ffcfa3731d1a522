/// <summary>
/// 地下迷宮のレイヤー情報
/// </summary>
public class UndergroundLayerInfo : AdditionalWorldLayerInfo
{
	/// <summary>
	/// layerId passes unchanged to the base constructor along with json.
	/// </summary>
	public UndergroundLayerInfo(JSONObject json, int layerId) : base(json, layerId) {}

	/// <summary>
	/// Always Underground, whatever the json holds.
	/// </summary>
	public override AdditionalWorldUtil.EventType EventType
	{
		get
		{
			return AdditionalWorldUtil.EventType.Underground;
		}
	}
}
