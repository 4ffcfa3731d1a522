/*
 * Describes one stage for display by combining values pushed in from a Stage#confirm response with
 * fields read lazily from world-stage and monster master data. The stage and boss master records
 * are fetched from masterDataManager on first access and then cached. The boss record depends on
 * BossMonsterId, which is either a stored override or the stage record's value. Getters fall back
 * to 0 or an empty string when a record cannot be found, and overrides stored by AddConfirmInfo
 * take priority over master data.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// ステージ情報のインターフェース.
/// </summary>
public class AbstractStageInfo : IStageInfo
{
	/// <summary>
	/// 獲得情報オブジェクトのリスト.
	/// </summary>
	private List<IRewardItem> _RewardItemList = new List<IRewardItem>();

	/// <summary>
	/// 報酬アイテムリスト.
	/// </summary>
	public List<IRewardItem> RewardItemList 
	{ 
		// The same list instance is returned every time; AddConfirmInfo clears and refills it in
		// place rather than replacing it.
		get { return _RewardItemList; }
	}

	/// <summary>
	/// 必要スタミナのキャッシュ.
	/// </summary>
	private int? _NeedStamina = null;

	/// <summary>
	/// 必要スタミナ.
	/// </summary>
	public int NeedStamina 
	{ 
		// A value stored through the setter wins; otherwise the stage record's stamina is used,
		// and 0 if there is no record. For example, after AddConfirmInfo stores 12 the getter
		// returns 12 whatever the master data says.
		get { return _NeedStamina != null ? (int)_NeedStamina : StageMasterData != null ? StageMasterData.NeedStamina : 0; }
		set { _NeedStamina = value; }
	}

	/// <summary>
	/// ステージID
	/// </summary>
	public int StageId { protected set; get; }

	private WorldStageMasterData _StageMasterData = null;

	/// <summary>
	/// ステージマスターデータ.(キャッシュ機構付き)
	/// </summary>
	protected WorldStageMasterData StageMasterData
	{
		get
		{
			// A null lookup result is not cached, so the lookup repeats on every access until it
			// succeeds; once loaded, the record is kept even if StageId is changed later.
			if (_StageMasterData == null)
			{
				_StageMasterData = masterDataManager.Instance.getWorldStageMasterData(StageId);
			}
			return _StageMasterData;
		}
	}

	/// <summary>
	/// エリアID
	/// </summary>
	public int AreaId { get { return StageMasterData != null ? StageMasterData.WorldAreaID : 0;} }

	/// <summary>
	/// ステージ名
	/// </summary>
	public string StageName 
	{
		get { return StageMasterData != null ? StageMasterData.Name : string.Empty;}
	}

	/// <summary>
	/// ステージ説明
	/// </summary>
	public string StageDescription 
	{
		get { return StageMasterData != null ? StageMasterData.Description : string.Empty;}
	}

	/// <summary>
	/// ボスモンスターID
	/// </summary>
	private int? _BossMonsterId = null;
	/// <summary>
	/// ボスモンスターID
	/// </summary>
	public int BossMonsterId { 
		// Same precedence as NeedStamina: the stored override first, then the stage record's
		// bossMonsterID, then 0.
		get { return _BossMonsterId != null ? (int)_BossMonsterId : StageMasterData != null ? StageMasterData.bossMonsterID : 0;}
		set { _BossMonsterId = value; }
	}

	/// <summary>
	/// ステージ難易度
	/// </summary>
	public int Difficulty { get { return StageMasterData != null ? StageMasterData.difficulty : 0;}	}

	/// <summary>
	/// ステージ難易度レベル
	/// </summary>
	public int DifficultyLevel { get { return StageMasterData != null ? StageMasterData.difficultyLevel : 0;}	}

	private monsterMasterData _BossMasterData = null;

	/// <summary>
	/// ボスマスターデータ.
	/// </summary>
	protected monsterMasterData BossMasterData
	{
		get
		{
			// Keyed on BossMonsterId at the first successful load; setting BossMonsterId
			// afterwards does not refresh the cached monster record.
			if (_BossMasterData == null)
			{
				_BossMasterData = masterDataManager.Instance.getMonsterMasterData(BossMonsterId);
			}
			return _BossMasterData;
		}
	}

	/// <summary>
	/// ボスモンスター名
	/// </summary>
	public string BossMonsterName 
	{
		get { return BossMasterData != null ? BossMasterData.MonsterName : string.Empty;}
	}

	/// <summary>
	/// ボスモンスター属性
	/// </summary>
	public int BossAttribute 
	{
		get { return BossMasterData != null ? BossMasterData.Attribute : 0;}
	}

	/// <summary>
	/// ボスモンスターサブ属性
	/// </summary>
	public int BossAttributeSub 
	{
		get { return BossMasterData != null ? BossMasterData.AttributeSub : 0;}
	}

	/// <summary>
	/// ボス種族 
	/// </summary>
	public int BossTribe 
	{
		get { return BossMasterData != null ? BossMasterData.Tribe : 0;}
	}

	/// <summary>
	/// ソロで挑戦済みか否か.
	/// </summary>
	public bool SingleChallengedFlg { get; private set; }

	/// <summary>
	/// マルチで挑戦済みか否か.
	/// </summary>
	public bool MultiChallengedFlg { get; private set; }

	/// <summary>
	/// 入場制限リスト.
	/// </summary>
	public List<EntryLimitData> EntryLimitList { get; private set; }


	/// <summary>
	/// Stage#confirmのレスポンスから必要プロパティを追加します.
	/// </summary>
	public void AddConfirmInfo(JSONObject json)
	{
		// A null or empty response returns before anything is touched, so EntryLimitList keeps its
		// previous value, which is null if this has never run with data.
		if (json == null || json.IsEmpty)
		{
			return;
		}
		var staminaInfo = json.GetJSONObject("staminaInfo");
		// The two flags are reassigned only when staminaInfo is present; a missing flag field
		// reads as 0 and so becomes false.
		if (!UIUtil.JSON_IsNull(staminaInfo) && !UIUtil.JSON_IsEmpty(staminaInfo))
		{
			//必要スタミナ
			if (staminaInfo.HasField("needStamina"))
			{
				NeedStamina = staminaInfo.GetInt("needStamina", 0);
			}
			//ソロ挑戦済みフラグ.
			SingleChallengedFlg = staminaInfo.GetInt("singleChallengedFlg", 0) > 0;
			//マルチ挑戦済みフラグ.
			MultiChallengedFlg = staminaInfo.GetInt("multiChallengedFlg", 0) > 0;
		}


		//入場制限リスト.
		this.EntryLimitList = new List<EntryLimitData>();

		// EntryLimitList was already replaced above, so a response without mEntryLimit leaves an
		// empty list rather than the old entries.
		var entryLimit = json.GetJSONObject("mEntryLimit");
		if (!UIUtil.JSON_IsNull(entryLimit) && !UIUtil.JSON_IsEmpty(entryLimit) && 0 < entryLimit.Count)
		{
			for (var i = 0; i < entryLimit.Count; i++)
			{
				// Null or empty entries are skipped, so the list can be shorter than
				// entryLimit.Count.
				if (!UIUtil.JSON_IsNull(entryLimit[i]) && !UIUtil.JSON_IsEmpty(entryLimit[i]))
				{
					this.EntryLimitList.Add(new EntryLimitData(entryLimit[i]));
				}
			}
		}

		//クエスト到達報酬.
		var reachingRewardList = json.GetJSONObject("reachingRewardList");
		if (null != reachingRewardList && !reachingRewardList.IsEmpty)
		{
			var tmp = reachingRewardList;
			if (null != tmp && !tmp.IsEmpty)
			{
				// Existing rewards are dropped only when the response carries a non-empty reward
				// list; otherwise the previous rewards stay.
				this.RewardItemList.Clear();
				// Entries are added in JSON order and then sorted by descending RequiredAssetNum,
				// so required counts 1, 3, 2 end up as 3, 2, 1.
				for (int i = 0; i < tmp.Count; i++)
				{
					// i is the entry's position in the JSON and is passed before sorting, so it
					// need not match the entry's list index afterwards.
					this.RewardItemList.Add(new EventCompletionRewardItem(i, tmp[i], null));
				}
				//星が多い順に整列.
				this.RewardItemList.Sort((IRewardItem a, IRewardItem b) => { return b.RequiredAssetNum - a.RequiredAssetNum; });
			}
		}
	}
}
