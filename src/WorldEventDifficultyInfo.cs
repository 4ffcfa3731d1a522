using System.Collections.Generic;

/// <summary>
/// One difficulty of a world event stage: the stage, its cost, the boss figures and the player's
/// progress on it. Filled field by field from the event replies (world_models, APIAccessForWorld).
/// </summary>
public class WorldEventDifficultyInfo
{
	// 難易度（WorldEventInfo のキー）。1 から数える
	public enum DIFFICULTY
	{
		EASY = 1,
		NORMAL = 2,
		HARD = 3,
	}

	public int WorldStageId { get; set; }
	public int Difficulty { get; set; }
	public int AbsoluteDifficulty { get; set; }
	public int NeedStamina { get; set; }
	public string Message { get; set; } = string.Empty;
	public int MonsterId { get; set; }
	public int Rank { get; set; }
	public int TotalScore { get; set; }
	public bool HasSingleChallenged { get; set; }
	public bool HasMultiChallenged { get; set; }
	public bool IsClear { get; set; }
	public bool IsNew { get; set; }
	public bool IsComplete { get; set; }

	// 平均クリア情報
	public int AverageRank { get; set; }
	public int AverageMonsterLevel { get; set; }
	public int AverageSouls { get; set; }

	public int BossHp { get; set; }
	public int BossAtk { get; set; }
	public int DropConfirmMonsterNum { get; set; }

	public GaugePrize GaugePrize { get; set; }
	public List<StageStatus> StageStatusList { get; set; }
}
