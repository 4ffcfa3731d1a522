/// <summary>
/// A player's championship record as the experience popup shows it. The average ranks are kept
/// in hundredths.
/// </summary>
public class ChampionshipExperienceData
{
	public int IconMonsterId;
	public string NickName = string.Empty;
	public int AreanaClass;
	public int ChampionshipEntryNum;
	public int FinalRoundEntryNum;
	public int SemifinalRoundEntryNum;
	public int QualifyingRoundEntryNum;
	public int BestRankInFinal;
	public int AverageRankInSemifinal;
	public int AverageRankInQualifyingRound;
	public int BestScoreInFinal;
	public int BestScoreInSemifinal;
	public int BestScoreInQualifying;
}
