/*
 * Builds the encounter event's top-level state from one JSON reply, all inside the constructor.
 * Scalar values are read with a default of 0, or an empty string for text, so missing keys never
 * throw. The stage, chest, reward and full reward arrays are each turned into lists, and are
 * skipped when absent or not an array. The derived properties add the normal and rainbow chest
 * counts for display and for full checks. ChestOpenStatus and GetItem do not come from the reply;
 * they hold the result of a later chest open, and SetEventInfo attaches the owning event info
 * after construction.
 */
using System.Collections.Generic;

/// <summary>
/// The top of the encounter event (WORLD_ENCOUNTER_INFO): the stages by level, the chests the
/// player holds and the keys to open them, the score, ranking and rewards, and the main monster
/// the event grows. Kept as the top info of the encounter TreasureEventInfo.
/// </summary>
public class EncounterInfo
{
	public EncounterInfo(JSONObject json)
	{
		EventId = json.GetInt("eventId", 0);
		MainMonsterCategory = json.GetInt("mainMonsterCategory", 0);
		VideoUrl = json.GetString("videoUrl", string.Empty);
		// These flags arrive as ints, and any nonzero value counts as true.
		IsBossChallenge = json.GetInt("bossChallengeFlg", 0) != 0;
		IsRainbowChance = json.GetInt("rainbowChanceFlg", 0) != 0;
		IsReceiveCharacter = json.GetInt("receiveCharacterFlg", 0) != 0;
		BeforeSouls = json.GetInt("beforeSouls", 0);
		AddSoulsToMainCharacter = json.GetInt("addSouls", 0);
		Score = json.GetInt("score", 0);
		EventRanking = json.GetInt("ranking", 0);
		EventRankingGroup = json.GetInt("rankingGroup", 0);
		PointsForNextReward = json.GetInt("nextRewardPoint", 0);
		ExchangeType = json.GetInt("exchangeType", 0);
		KeyItemId = json.GetInt("keyItemId", 0);
		HaveKeyItems = json.GetInt("keyItemNum", 0);
		TreasureBoxCount = json.GetInt("chestNum", 0);
		MaxTreasureBox = json.GetInt("chestMax", 0);
		RainbowTreasureBoxCount = json.GetInt("rainbowChestNum", 0);
		MaxRainbowTreasureBox = json.GetInt("rainbowChestMax", 0);
		ChestOpenStatus = -1;
		PowerUpDict = MonsterPowerUp.CreateDict(json.GetJSONObject("mPowerUp"));

		JSONObject stages = json.GetJSONObject("stageList");
		if (stages != null && stages.IsArray)
		{
			foreach (JSONObject stage in stages.list)
			{
				// Each stage receives this object while its constructor is still running, so the
				// chest and reward lists are still empty at that moment.
				StageList.Add(new EncounterStageInfo(stage, this));
			}
		}
		// 先頭は虹の宝箱の枠
		JSONObject chests = json.GetJSONObject("chestList");
		if (chests != null && chests.IsArray)
		{
			foreach (JSONObject chest in chests.list)
			{
				// Items are added in reply order, so the rainbow slot noted above stays at index 0
				// only if the reply sends it first.
				ChestList.Add(new EncounterChestInfo(chest));
			}
		}
		JSONObject rewards = json.GetJSONObject("rewardList");
		if (rewards != null && rewards.IsArray)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				// The array index is passed with each reward, so every item carries its position
				// in the reply's order.
				RewardList.Add(new EventCompletionRewardItem(i, rewards[i], string.Empty));
			}
		}
		JSONObject fullRewards = json.GetJSONObject("fullRewardList");
		if (fullRewards != null && fullRewards.IsArray)
		{
			for (int i = 0; i < fullRewards.Count; i++)
			{
				FullRewardList.Add(new EventCompletionRewardItem(i, fullRewards[i], string.Empty));
			}
		}
	}

	public int EventId { get; private set; }
	private TreasureEventInfo m_eventInfo;
	public int MainMonsterCategory { get; private set; }
	public string VideoUrl { get; private set; }
	public bool IsBossChallenge { get; private set; }
	public bool IsRainbowChance { get; private set; }
	public bool IsReceiveCharacter { get; private set; }
	// 報酬を受け取る前のメインモンスターのソウル
	public int BeforeSouls { get; private set; }
	public int AddSoulsToMainCharacter { get; private set; }
	public int Score { get; private set; }
	public int EventRanking { get; private set; }
	public int EventRankingGroup { get; private set; }
	public int PointsForNextReward { get; private set; }
	public int ExchangeType { get; private set; }
	public int KeyItemId { get; private set; }
	public int HaveKeyItems { get; private set; }
	public int TreasureBoxCount { get; private set; }
	public int MaxTreasureBox { get; private set; }
	public int RainbowTreasureBoxCount { get; private set; }
	public int MaxRainbowTreasureBox { get; private set; }
	public Dictionary<int, MonsterPowerUp> PowerUpDict { get; private set; }
	public List<EncounterStageInfo> StageList = new List<EncounterStageInfo>();
	public List<EncounterChestInfo> ChestList = new List<EncounterChestInfo>();
	public List<EventCompletionRewardItem> RewardList = new List<EventCompletionRewardItem>();
	/// <summary>
	/// Declared with the interface type, while RewardList keeps the concrete type, although both
	/// are filled with the same item class.
	/// </summary>
	public List<IRewardItem> FullRewardList = new List<IRewardItem>();

	// 宝箱を開けた結果（-1: 未処理）と手に入れた物
	public int ChestOpenStatus;
	public List<AssetData> GetItem;

	public int TotalTreasureBoxCount
	{
		get { return TreasureBoxCount + RainbowTreasureBoxCount; }
	}

	public int MaxTotalTreasureBox
	{
		get { return MaxTreasureBox + MaxRainbowTreasureBox; }
	}

	public bool AnyChestIsFull
	{
		// True when either kind is at or over its own maximum, even if the other has room: 8 of 8
		// normal with 0 of 2 rainbow gives true. When both maximums are missing from the reply
		// they default to 0, so this is true.
		get { return TreasureBoxCount >= MaxTreasureBox || RainbowTreasureBoxCount >= MaxRainbowTreasureBox; }
	}

	/// <summary>
	/// The held chests over the most, e.g. "3/8".
	/// </summary>
	public string TreasureBoxCountFormated
	{
		// With 3 normal and 1 rainbow chest against maximums of 8 and 2, this gives "4/10".
		get { return string.Format("{0}/{1}", TotalTreasureBoxCount, MaxTotalTreasureBox); }
	}

	public void SetEventInfo(TreasureEventInfo eventInfo)
	{
		m_eventInfo = eventInfo;
	}
}
