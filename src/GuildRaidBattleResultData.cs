/*
 * Turns a guild raid battle result from JSON into read-only values: scores, times, rank changes,
 * rank rewards and an MVP list. CreateInstance takes the outer response and passes its nested
 * "guildRaidData" object to the constructor. It returns null when either object is missing.
 * HasDamageScoreReward is not read from JSON; CheckHasDamageScoreReward fills it afterwards from
 * the result item list.
 */
using System.Collections.Generic;


public class GuildRaidBattleResultData {
	public GuildRaidBattleResultData(JSONObject json) {
		// A null json returns before any assignment, so numbers stay 0, flags stay false, and
		// MvpList and both rewards stay null.
		if (json == null) {
			return;
		}
		TotalDamageScore = json.GetInt("tdScore", 0);
		NowDamageScore = json.GetInt("nScore", 0);
		NowDamage = json.GetInt("nDamage", 0);
		// Flags are true only for the exact value 1; a missing key gives 0, and a value such as 2
		// also reads as false.
		IsBestTime = json.GetInt("bestScore", 0) == 1;
		PastBestTime = json.GetInt("pbTime", 0);
		NowTime = json.GetInt("nTime", 0);
		StageId = json.GetInt("stageId", 0);
		IsTimeOut = json.GetInt("isTimeOut", 0) == 1;

		PersonalRankingRemainingTime = json.GetInt("damageRankTime", 0);
		GuildRankingRemainingTime = json.GetInt("teamRankTime", 0);

		JSONObject damageReward = json.GetJSONObject("damagePrize");
		// Only the first element of each prize array is read; any further elements are ignored.
		if(damageReward != null && damageReward.IsArray && damageReward[0] != null) {
			PersonalRaidRankReward = new GuildRaidRewardData(damageReward[0]);
		}

		JSONObject teamReward = json.GetJSONObject("teamPrize");
		if(teamReward != null && teamReward.IsArray && teamReward[0] != null) {
			GuildRaidRankReward = new GuildRaidRewardData(teamReward[0]);
		}

		// When a rank object is absent, both its before and after ranks stay 0.
		JSONObject damageRank = json.GetJSONObject("damageRank");
		if(damageRank != null) {
			PersonalPreviousRank = damageRank.GetInt("before", 0);
			PersonalCurrentRank = damageRank.GetInt("after", 0);
		}

		JSONObject teamRank = json.GetJSONObject("teamRank");
		if(teamRank != null) {
			GuildPreviousRank = teamRank.GetInt("before", 0);
			GuildCurrentRank = teamRank.GetInt("after", 0);
		}

		JSONObject mvpJson = json.GetJSONObject("mvpList");
		// The list is created before the array check, so a missing or non-array mvpList gives an
		// empty list rather than null.
		MvpList = new List<GuildRaidBattleResultMvpData>();
		if(mvpJson != null && mvpJson.IsArray) {
			for(int i = 0;i < mvpJson.Count;i++) {
				var mvpData = new GuildRaidBattleResultMvpData(mvpJson[i]);
				MvpList.Add(mvpData);
			}
		}
	}

	public class GuildRaidRewardData : DungeonRewardData {
		public GuildRaidRewardData(JSONObject _json) : base(_json) {
			if(_json == null) {
				return;
			}
			// The base constructor has already run with the same object; this check only guards
			// the three extra fields.
			UpFlg = _json.GetInt("upFlg", 0) == 1;
			Name = _json.GetString("name", string.Empty);
			BossCrushCount = _json.GetInt("bossClearCount", 0);
		}
		public bool UpFlg { get; private set; }
		public string Name { get; private set; }
		public int BossCrushCount { get; private set; }
	}

	public int TotalDamageScore { get; private set; }
	public int NowDamage { get; private set; }
	public int NowDamageScore { get; private set; }
	public int PastBestTime { get; private set; }
	public int NowTime { get; private set; }
	public bool IsBestTime { get; private set; }
	public bool IsTimeOut { get; private set; }
	public bool HasDamageScoreReward { get; private set; }
	public int StageId { get; private set; }
	public int EventType { get; private set; }
	public int PersonalPreviousRank { get; private set; }
	public int PersonalCurrentRank { get; private set; }
	public int PersonalRankingRemainingTime { get; private set; }
	public int GuildPreviousRank { get; private set; }
	public int GuildCurrentRank { get; private set; }
	public int GuildRankingRemainingTime { get; private set; }
	public List<GuildRaidBattleResultMvpData> MvpList { get; private set; }
	public GuildRaidRewardData PersonalRaidRankReward { get; private set; }
	public GuildRaidRewardData GuildRaidRankReward { get; private set; }

	public static GuildRaidBattleResultData CreateInstance(JSONObject _json) {
		if(_json == null) {
			return null;
		}

		JSONObject guildRaidJson = _json.GetJSONObject("guildRaidData");
		if(guildRaidJson == null) {
			return null;
		}

		return new GuildRaidBattleResultData(guildRaidJson);
	}

	/// <summary>
	/// Looks for a guild raid category item with PrizeId 1; a null or empty list sets the flag
	/// false, but a list with no match leaves the flag as it was.
	/// </summary>
	public void CheckHasDamageScoreReward(List<ResultItem> _itemList) {
		if(_itemList == null || _itemList.Count == 0) {
			HasDamageScoreReward = false;
			return;
		}

		for(int i = 0;i < _itemList.Count;i++) {
			if(_itemList[i].PrizeCategory == ResultItem.PRIZE_CATEGORY.GUILD_RAID && _itemList[i].PrizeId == 1) {
				HasDamageScoreReward = true;
				break;
			}
		}
	}
}
