/// <summary>
/// Fixed values of the championship.
/// </summary>
public class ChampionshipConstants
{
	// 開催中のラウンド（PvPInfomation.RoundType と同じ値）
	public static class EventChampionshipRound
	{
		public const int Qualifying = (int)PvPInfomation.RoundType.QUALIFYING;
		public const int Semifinal = (int)PvPInfomation.RoundType.SEMIFINALS;
		public const int Final = (int)PvPInfomation.RoundType.FINAL;
	}
}
