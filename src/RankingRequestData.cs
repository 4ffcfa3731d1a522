/// <summary>
/// What a ranking request asks for; APIAccessForRanking sends each field as a request parameter.
/// </summary>
public class RankingRequestData
{
	public int EventId;
	public int EventType;
	public int[] RankingType;
	public int ViewType;
	public int Limit;
	public int Offset;
	public int Upper;
	public int Lower;
	// 追加条件（null なら送らない）
	public object Option;
}
