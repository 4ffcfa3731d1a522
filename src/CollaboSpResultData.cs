/*
 * Builds the result of a collabo SP stage from a server response. CreateInstance pulls the
 * collaboSpScore object out of the response and hands it to the private constructor, which reads
 * title, jacket name, scores and combo data. When a score array is present, the constructor fills
 * two parallel five-entry lists: a count per judgment, and that count times the judgment's points
 * from constants read through UIUtil. IsClear compares the stage score with the border score and
 * selects the result texture and sound effect.
 */
using System.Collections.Generic;

/// <summary>
/// コラボ用SPリザルト情報
/// </summary>
public class CollaboSpResultData
{
	/// <summary>
	/// ランクボードの1回あたりのポイント
	/// </summary>
	private List<int> _OnceScoreList;

	private CollaboSpResultData(int stageId, JSONObject json)
	{
		// For null or empty json every property keeps its default and CountList and ScoreList stay
		// null.
		if (json == null || json.IsEmpty)
		{
			return;
		}
		var numId = json.GetInt("numId");
		// The title comes from the dungeon currently selected in GameManager, not from the JSON.
		Title = QuestManager.Instance.GetNormalQuestTitle(GameManager.instance.SelectDungeonId);
		// The jacket name is the prefix plus numId, so numId 3 gives Collabo_sp_3.
		JacketTextureName = "Collabo_sp_" + numId;
		BorderScore = json.GetInt("borderScore");
		BestScore = json.GetInt("bestScore");
		CumulativeScore = json.GetInt("totalScore");
		ComboCount = json.GetInt("maxComboNum");
		Bonus = json.GetFloat("comboBonus");
		TotalScore = json.GetInt("currentScore");

		JSONObject scoreList = json.GetJSONObject("score");
		if (scoreList != null && !scoreList.IsEmpty)
		{
			this.CountList = new List<int>();
			this.ScoreList = new List<int>();
			// Each judgment takes the first integer of its entry in the score array, and an entry
			// missing from a short array counts as 0. With three entries, sad and worst are both
			// 0.
			var cool = scoreList.Count > 0 ? scoreList[0].GetInt(0) : 0;
			this.CountList.Add(cool);
			// Indexes 0 to 4 of CountList, ScoreList and OnceScoreList line up as cool, fine,
			// safe, sad and worst. With cool 10 and a cool constant of 100, CountList[0] is 10 and
			// ScoreList[0] is 1000.
			this.ScoreList.Add(cool * this.OnceScoreList[0]);
			var fine = scoreList.Count > 1 ? scoreList[1].GetInt(0) : 0;
			this.CountList.Add(fine);
			this.ScoreList.Add(fine * this.OnceScoreList[1]);
			var safe = scoreList.Count > 2 ? scoreList[2].GetInt(0) : 0;
			this.CountList.Add(safe);
			this.ScoreList.Add(safe * this.OnceScoreList[2]);
			var sad = scoreList.Count > 3 ? scoreList[3].GetInt(0) : 0;
			this.CountList.Add(sad);
			this.ScoreList.Add(sad * this.OnceScoreList[3]);
			var worst = scoreList.Count > 4 ? scoreList[4].GetInt(0) : 0;
			this.CountList.Add(worst);
			this.ScoreList.Add(worst * this.OnceScoreList[4]);
		}
	}

	/// <summary>
	/// リザルト画像名
	/// </summary>
	public string ResultTextureName
	{
		get { return this.IsClear ? "Collabo_sp_GameClear" : "Collabo_sp_GameOver"; }
	}

	/// <summary>
	/// リザルトSE
	/// </summary>
	public GameSoundManager._SOUND_SE ResultSE
	{
		get { return this.IsClear ? GameSoundManager._SOUND_SE.result_collabo_sp_clear : GameSoundManager._SOUND_SE.result_collabo_sp_failure; }
	}

	/// <summary>
	/// ジャケット画像名
	/// </summary>
	public string JacketTextureName
	{
		get;
		private set;
	}

	/// <summary>
	/// タイトル
	/// </summary>
	public string Title
	{
		get;
		private set;
	}

	/// <summary>
	/// ランクのスコア境界値
	/// </summary>
	public int BorderScore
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
	/// 判定ごとの回数リスト
	/// </summary>
	public List<int> CountList
	{
		get;
		private set;
	}

	/// <summary>
	/// 判定ごとのスコアリスト
	/// </summary>
	public List<int> ScoreList
	{
		get;
		private set;
	}

	/// <summary>
	/// 最大連続コンボ数
	/// </summary>
	public int ComboCount
	{
		get;
		private set;
	}

	/// <summary>
	/// コンボボーナス値
	/// </summary>
	public float Bonus
	{
		get;
		private set;
	}

	/// <summary>
	/// ステージスコア
	/// </summary>
	public int TotalScore
	{
		get;
		private set;
	}

	/// <summary>
	/// 累計スコア
	/// </summary>
	public int CumulativeScore
	{
		get;
		private set;
	}

	/// <summary>
	/// クリアしているかどうか
	/// </summary>
	public bool IsClear
	{
		// Reaching the border exactly counts as a clear, so a score of 5000 against a border of
		// 5000 clears.
		get { return this.TotalScore >= BorderScore; }
	}

	/// <summary>
	/// 判定ごとのポイントリスト
	/// </summary>
	public List<int> OnceScoreList
	{
		get
		{
			// The five constants are fetched on first read and cached for the life of this object,
			// in the same order as the judgment lists.
			if (this._OnceScoreList == null)
			{
				this._OnceScoreList = new List<int>()
				{
					UIUtil.GetConstantNumber("COLLABO_SCORE_VALUE_COOL"),
					UIUtil.GetConstantNumber("COLLABO_SCORE_VALUE_FINE"),
					UIUtil.GetConstantNumber("COLLABO_SCORE_VALUE_SAFE"),
					UIUtil.GetConstantNumber("COLLABO_SCORE_VALUE_SAD"),
					UIUtil.GetConstantNumber("COLLABO_SCORE_VALUE_WORST")
				};
			}
			return this._OnceScoreList;
		}
	}

	public static CollaboSpResultData CreateInstance(JSONObject json)
	{
		if (json == null || json.IsEmpty)
		{
			return null;
		}
		// Returns null when the response or its collaboSpScore object is null or empty, so every
		// instance is built from a non-empty score object.
		var obj = json.GetJSONObject("collaboSpScore");
		if (obj == null || obj.IsEmpty)
		{ 
			return null;
		}
		var stageId = json.GetInt("stageId");
	
		return new CollaboSpResultData(stageId, obj);
	}
}
