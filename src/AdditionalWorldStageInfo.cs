/*
 * Parses one stage of an additional challenge world from server JSON into read-only properties and
 * decodes a status bit set into flags. A later call to AddStageInfo fills further display values
 * from a second JSON object. When the entry carries drops and the stage exists in the world stage
 * master data, the constructor builds a UserStageData holding those drop items and inserts it into
 * the world quest data. DropItemList reads drops through QuestManager by StageId rather than from
 * this object, and subclasses only supply EventType.
 */
using System.Collections.Generic;

/// <summary>
/// 追加チャレンジワールドのステージ情報のスーパークラス
/// </summary>
public abstract class AdditionalWorldStageInfo : AbstractStageInfo
{
	/// <summary>
	/// 情報のステータス変数
	/// 追加するなら2のべき乗
	/// </summary>
	private enum StageStatus : int
	{
		/// <summary>
		/// These are bit flags as in the gate and layer infos. Branch marks a branching stage and
		/// is read together with BranchNumber in IsBranch.
		/// </summary>
		None =		0,
		Open =		1 << 0,
		New =		1 << 1,
		Cleared =	1 << 2,
		Branch =	1 << 3,
	}


	public AdditionalWorldStageInfo(JSONObject json, int stageNumber)
	{
		// StageNumber is set before the null check. With null json every other property keeps its
		// default, CumulativeScore stays null and IsCumulative is false.
		StageNumber = stageNumber;

		if (json == null)
		{
			return;
		}

		StageId = json.GetInt("stageId", 0);
		Status = json.GetInt("status", 0);
		BossMaxHp = json.GetInt("maxHp", 0);
		BattleMaxTurn = json.GetInt("maxTurn", 0);
		AdviceSkillName = json.GetStringArray("abiName");
		BranchNumber = json.GetInt("branchIdx", 0);
		NumberTitle = json.GetString("title", string.Empty);
		BestScore = json.GetInt("bestScore", 0);
		// CumulativeScore becomes non-null only when totalScore is present, and that is what
		// IsCumulative tests, so a present total of 0 still marks the stage as cumulative.
		if (json.HasField("totalScore"))
		{
			CumulativeScore = json.GetInt("totalScore", 0);
		}
		// HasReward is true when scoreRewardStatus is 0, and HasRewardList records that the key
		// was present at all. An absent key leaves both false.
		if (json.HasField("scoreRewardStatus"))
		{
			HasReward = json.GetInt("scoreRewardStatus", 0) == 0;
			HasRewardList = true;
		}
		if (json.HasField("drop"))
		{
			int[][] dropAry = json.GetIntArray2D("drop");
			// Drops are registered only for a positive StageId. A stage missing from the master
			// data returns from the constructor here, which is its last step anyway.
			if (dropAry != null && StageId > 0)
			{
				WorldStageMasterData masterData = masterDataManager.Instance.getWorldStageMasterData(StageId);
				if (masterData == null)
				{
					return;
				}

				UserStageData userData = new UserStageData(masterData);
				List<DropItem> dropList = new List<DropItem>();
				// Rows that CreateDropItemFromIntArray turns into null are skipped, so the list
				// can be shorter than the drop array.
				foreach (int[] drop in dropAry)
				{
					DropItem dropItem = DropItem.CreateDropItemFromIntArray(drop);
					if (dropItem != null)
					{
						dropList.Add(dropItem);
					}
				}
				userData.m_dropItemList = dropList;
				Dictionary<int, UserStageData> userDictionary = new Dictionary<int, UserStageData>();
				userDictionary.Add(StageId, userData);
				masterDataManager.Instance.worldQuestData.InsertUserStageData(StageId, userDictionary, new Dictionary<int, int[]>());
			}
		}
	}

	public int StageNumber
	{
		get;
		private set;
	}

	private int Status { get; set; }

	/// <summary>
	/// ステータスが開放されているかどうか
	/// </summary>
	public bool IsOpen
	{
		get { return (this.Status & (int)StageStatus.Open) > 0; }
	}

	/// <summary>
	/// 新規オープンしているかどうか
	/// </summary>
	public bool IsNew
	{
		get { return (this.Status & (int)StageStatus.New) > 0; }
	}

	/// <summary>
	/// クリア状態かどうか
	/// </summary>
	public bool IsCleared
	{
		get { return (this.Status & (int)StageStatus.Cleared) > 0; }
	}

	/// <summary>
	/// ルートが派生しているかどうか
	/// </summary>
	public bool IsBranch
	{
		// Both the Branch bit and a BranchNumber of 0 or less are required. Status 8 with
		// branchIdx 2 gives false, and with branchIdx 0 gives true.
		get { return (this.Status & (int)StageStatus.Branch) > 0 && 0 >= this.BranchNumber; }
	}

	/// <summary>
	/// ボスの最大HP
	/// </summary>
	public int BossMaxHp
	{
		get;
		private set;
	}

	/// <summary>
	/// バトルにおける最大ターン
	/// </summary>
	public int BattleMaxTurn
	{
		get;
		private set;
	}

	/// <summary>
	/// アドバイススキル名称
	/// </summary>
	public string[] AdviceSkillName
	{
		get;
		private set;
	}

	/// <summary>
	/// アドバイススキルアイコンID
	/// </summary>
	public int[] AdviceSkillIcon
	{
		get;
		private set;
	}

	/// <summary>
	/// ナンバー画像ID
	/// </summary>
	public int NumberId
	{
		get;
		private set;
	}

	/// <summary>
	/// ナンバータイトル
	/// </summary>
	public string NumberTitle
	{
		get;
		private set;
	}

	/// <summary>
	/// ランクスコア境界値
	/// </summary>
	public int BorderScore
	{
		get;
		private set;
	}

	/// <summary>
	/// 規定ターン
	/// </summary>
	public int BorderTurn
	{
		get;
		private set;
	}

	/// <summary>
	/// 作曲者
	/// </summary>
	public string Composer
	{
		get;
		private set;
	}

	/// <summary>
	/// ベストスコア
	/// </summary>
	public int BestScore
	{
		get;
		private set;
	}

	/// <summary>
	/// 累計スコア(nullable)
	/// ストーリー型のみ
	/// </summary>
	public int? CumulativeScore
	{
		get;
		private set;
	}

	/// <summary>
	/// ランク報酬があるかどうか
	/// </summary>
	public bool HasReward
	{
		get;
		private set;
	}

	/// <summary>
	/// ランク報酬の受け取りがあるかどうか
	/// </summary>
	public bool HasRewardList
	{
		get;
		private set;
	}

	/// <summary>
	/// ストーリー型かどうか
	/// </summary>
	public bool IsCumulative
	{
		get { return this.CumulativeScore != null; }
	}

	/// <summary>
	/// ドロップアイテムリスト
	/// </summary>
	public List<DropItem> DropItemList
	{
		// The list is fetched from QuestManager by StageId on every read.
		get { return QuestManager.Instance.GetDropItemList(StageId, 0, false, false); }
	}

	/// <summary>
	/// 分岐ステージIndex
	/// </summary>
	public int BranchNumber
	{
		get;
		private set;
	}

	public void AddStageInfo(JSONObject json)
	{
		// Null or empty json leaves the earlier values in place. Otherwise all five fields are
		// overwritten, so a missing numeric key resets its value to 0 and a missing composer to an
		// empty string.
		if (json == null || json.IsEmpty)
		{
			return;
		}

		NumberId = json.GetInt("numId", 0);
		AdviceSkillIcon = json.GetIntArray("abiIcon");
		BorderScore = json.GetInt("borderScore", 0);
		BorderTurn = json.GetInt("clearTurn", 0);
		Composer = json.GetString("composer", string.Empty);
	}

	public abstract AdditionalWorldUtil.EventType EventType { get; }
}
