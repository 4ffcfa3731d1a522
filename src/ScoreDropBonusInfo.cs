//! ドロップボーナス情報
public class ScoreDropBonusInfo
{
	public int totalScoreBonus;
	public int maxScoreBonus;
	public int friendBonus;
	public int maxFriendBonus;
	public int assetCategoryId;
	public int assetValue;
	public int assetNum;
	public int previousProgress;
	public int currentProgress;
	/// <summary>
	/// EventRankingScore fills maxProgress, defaulting it to 1000. It sets getReward when
	/// currentProgress reaches maxProgress, and sets convertRatio to maxProgress divided by 100.
	/// </summary>
	public int maxProgress;
	public bool getReward;
	public float convertRatio;

	//! コンストラクタ
	public ScoreDropBonusInfo()
	{
	}

	public override string ToString()
	{
		// The debug text lists most fields, but maxProgress and convertRatio are not included.
		return "ScoreDropBonusInfo ->  totalScoreBonus: " + totalScoreBonus
			+ "  maxScoreBonus: " + maxScoreBonus
			+ "  friendBonus: " + friendBonus
			+ "  maxFriendBonus: " + maxFriendBonus
			+ "  assetCategoryId: " + assetCategoryId
			+ "  assetValue: " + assetValue
			+ "   assetNum: " + assetNum
			+ "  previousProgress: " + previousProgress
			+ "  currentProgress: " + currentProgress
			+ "   getReward: +" + getReward;
	}
}
