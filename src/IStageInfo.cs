/*
 * Read-only view of a stage for display and entry: its ids, stamina cost, challenge flags, entry
 * limits, rewards, name, difficulty and boss. AddConfirmInfo takes extra data from a JSON object.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IStageInfo
{
	int StageId { get; }
	int AreaId { get; }
	int NeedStamina { get; }
	bool SingleChallengedFlg { get; }
	bool MultiChallengedFlg { get; }
	List<EntryLimitData> EntryLimitList { get; }
	List<IRewardItem> RewardItemList { get; }
	void AddConfirmInfo(JSONObject json);

	string StageName { get; }
	string StageDescription { get; }
	int Difficulty { get; }
	int DifficultyLevel { get; }

	int BossMonsterId { get; }
	string BossMonsterName { get; }
	int BossAttribute { get; }
	int BossAttributeSub { get; }
	int BossTribe { get; }
}
