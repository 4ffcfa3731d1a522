/// <summary>
/// 地下迷宮のステージ情報
/// </summary>
public class UndergroundStageInfo : AdditionalWorldStageInfo
{
	/// <summary>
	/// stageNumber passes unchanged to the base constructor along with json.
	/// </summary>
	public UndergroundStageInfo(JSONObject json, int stageNumber) : base(json, stageNumber) {}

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
