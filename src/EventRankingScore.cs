/*
 * Builds an event ranking score from server JSON: end-content counters, calculation results and
 * score names as strings, totals, the per-item breakdown used on result screens and an optional
 * drop bonus. response_WORLD_END_DUNGEON unwraps the "rankingScore" object of a response and
 * returns null when it is missing or empty. Each ScoreItem is filled field by field here,
 * including its sub-window data, and ParseMainImageIds then turns its main image ids into
 * LeaderMonsterData. The parameterless constructor leaves ScoreItems and DropBonus null.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventRankingScore
{
	#region End Content Score Calculation Values
	// エンドコンテンツ関連計算情報
	public string scoreCount_1 { get; private set; }
	public string scoreCount_2 { get; private set; }
	public string scoreCount_3 { get; private set; }
	public string calc_result1 { get; private set; }
	public string calc_result2 { get; private set; }
	public string calc_result3 { get; private set; }
	public string calc_result4 { get; private set; }
	public string calc_result5 { get; private set; }
	public string calc_result6 { get; private set; }
	public string scoreName_1 { get; private set; }
	public string scoreName_2 { get; private set; }
	public string scoreName_3 { get; private set; }
	public string scoreName_4 { get; private set; }
	public string scoreName_5 { get; private set; }
	public string scoreName_6 { get; private set; }
	public int totalScore { get; private set; }
	#endregion

	public int StageId { get; private set; }
	public int EventType { get; private set; }	// eventData.EVENT_TYPE の値と同じだよ！

	public int TotalScore { get; private set; }
	public string TotalScoreFormat { get; private set; }
	public int BestScore { get; private set; }

	public List<ScoreItem> ScoreItems { get; private set; }

	/// ドロップボーナススコア
	public ScoreDropBonusInfo DropBonus { get; private set; }

	// コンストラクタ
	public EventRankingScore(JSONObject json)
	{
		if (json != null)
		{
			#region End Content Score Setting
			// Each of the three counters prefers the numbered key. When that key is missing or
			// empty, it falls back to a named key (totalCombo, totalTurn, totalContinue), and ends
			// at string.Empty if neither exists.
			scoreCount_1 = json.GetString("scoreCount1");
			if (string.IsNullOrEmpty(scoreCount_1))
			{
				scoreCount_1 = json.GetString("totalCombo", string.Empty);
			}

			scoreCount_2 = json.GetString("scoreCount2");
			if (string.IsNullOrEmpty(scoreCount_2))
			{
				scoreCount_2 = json.GetString("totalTurn", string.Empty);
			}

			scoreCount_3 = json.GetString("scoreCount3");
			if (string.IsNullOrEmpty(scoreCount_3))
			{
				scoreCount_3 = json.GetString("totalContinue", string.Empty);
			}
			
			// The result strings are read with no explicit default, unlike the score names below,
			// which fall back to string.Empty.
			calc_result1 = json.GetString("result1");
			calc_result2 = json.GetString("result2");
			calc_result3 = json.GetString("result3");
			calc_result4 = json.GetString("result4");
			calc_result5 = json.GetString("result5");
			calc_result6 = json.GetString("result6");

			scoreName_1 = json.GetString("scoreName1", string.Empty);
			scoreName_2 = json.GetString("scoreName2", string.Empty);
			scoreName_3 = json.GetString("scoreName3", string.Empty);
			scoreName_4 = json.GetString("scoreName4", string.Empty);
			scoreName_5 = json.GetString("scoreName5", string.Empty);
			scoreName_6 = json.GetString("scoreName6", string.Empty);

			// totalScore is read from "score" and is a different value from TotalScore, which is
			// read from "totalScore".
			totalScore = json.GetInt("score");
			#endregion

			StageId = json.GetInt("stageId");
			EventType = json.GetInt("eventType");

			TotalScore = json.GetInt("totalScore");
			BestScore = json.GetInt("bestScore");
			// The default format puts a group separator in the number, so 12345 renders as "12,345
			// pt" under an en-US culture.
			TotalScoreFormat = json.GetString("totalScoreFormat", "{0:n0} pt");

			JSONObject si = json.GetJSONObject("scoreItems");
			// With a non-null json, ScoreItems is always a list. It is empty when scoreItems is
			// missing or is not an array.
			ScoreItems = new List<ScoreItem>();
			
			if (si != null && si.IsArray)
			{
				for (int i=0; i < si.Count; ++i)
				{
					ScoreItem tempItem = new ScoreItem();
					tempItem.title = si[i].GetString("title", string.Empty);
					tempItem.score = si[i].GetInt("score", 0);
					// -1 marks a missing finalScore, and any negative value falls back to score.
					// An item with score 500 and no finalScore ends with finalScore 500.
					tempItem.finalScore = si[i].GetInt("finalScore", -1);
					
					if (tempItem.finalScore < 0)
						tempItem.finalScore = tempItem.score;
					
					tempItem.soundType = (ScoreItem.SoundType) si[i].GetInt("soundType", 0);
					tempItem.maxScore = si[i].GetInt("maxScore", -1);
					tempItem.bonusEffect = si[i].GetFloat("bonusEffect", -1.0f);
					
					tempItem.display = (ScoreItem.DisplayType) si[i].GetInt("displayType", 0);
					tempItem.scoreFormat = si[i].GetString("scoreFormat", "{0:n0} pt");
					
					// Without a subWindow object, the sub-window fields keep their defaults and
					// mainMonsterList stays null. ParseMainImageIds has to run after mainList is
					// assigned, because it converts that array.
					JSONObject sw = si[i].GetJSONObject("subWindow");
					if (sw != null)
					{
						tempItem.subDescription = sw.GetString ("description", string.Empty);
						tempItem.window = (ScoreItem.WindowType) sw.GetInt ("windowType", 0);
						tempItem.mainList = sw.GetStringArray ("mainImageList");
						tempItem.ParseMainImageIds();
						tempItem.subImageList = sw.GetIntArray ("subImageList");
						tempItem.subValue = sw.GetInt ("value", 0);
						tempItem.subValueFormat = sw.GetString("valueFormat", "{0:n0}");
					}
					
					ScoreItems.Add (tempItem);
				}
			}
			
			JSONObject dbi = json.GetJSONObject("dropBonusInfo");
			// A drop bonus is built only when the object has at least one key; otherwise DropBonus
			// is null and callers must check it.
			if(dbi != null && dbi.keys != null && dbi.keys.Count > 0)
			{
				DropBonus = new ScoreDropBonusInfo();
				DropBonus.totalScoreBonus = dbi.GetInt("totalScoreBonus");
				DropBonus.maxScoreBonus = dbi.GetInt("maxScoreBonus");
				
				DropBonus.friendBonus = dbi.GetInt("friendBonus");
				DropBonus.maxFriendBonus = dbi.GetInt("maxFriendBonus");
				
				DropBonus.assetCategoryId = dbi.GetInt("assetCategoryId");
				DropBonus.assetValue = dbi.GetInt("assetValue");
				DropBonus.assetNum = dbi.GetInt("assetNum");
				
				DropBonus.previousProgress = dbi.GetInt("previousProgress");
				DropBonus.currentProgress = dbi.GetInt("currentProgress");
				// maxProgress defaults to 1000 when the key is missing.
				DropBonus.maxProgress = dbi.GetInt("maxProgress", 1000);
				
				// getReward turns true once progress reaches the maximum: current 1000 against max
				// 1000 gives true, and 999 gives false.
				DropBonus.getReward = (DropBonus.currentProgress >= DropBonus.maxProgress);
				
				// convertRatio is maxProgress divided by 100, so the default 1000 gives 10.0
				// progress units per percent.
				DropBonus.convertRatio = (float)DropBonus.maxProgress / 100.0f;
			}
			else
				DropBonus = null;
		}
	}

	//! コンストラクタ
	public EventRankingScore()
	{
		// Only these four values are set. ScoreItems, DropBonus and the string properties stay
		// null.
		StageId = 0;
		EventType = 0;

		totalScore = 0;
		BestScore = 0;
	}

	public static EventRankingScore response_WORLD_END_DUNGEON(JSONObject json)
	{
		// レスポンスではスコア情報は "rankingScore" の中に入ってるよ！
		JSONObject rs = json.GetJSONObject("rankingScore");
		// Null is returned when rankingScore is absent, is a JSON null or has no keys, so callers
		// must handle a null score; json itself must be non-null.
		if (rs != null && rs.IsNull == false && rs.keys != null && rs.keys.Count > 0)	//!< Null だったら終わるよ
		{
			return new EventRankingScore(rs);
		}
		return null;
	}


	#region Debug Log Methods...
	// スコア内容を表示するよ！
	private void DumpLog(JSONObject json)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("-----Score Dump Log------\n");
		
		// A StageId of zero or less counts as no data: only a marker line is logged, and the JSON
		// dump is skipped.
		if (StageId <= 0)
		{
			sb.Append ("score data is NULL");
			Debug.LogWarning(sb.ToString());
			return;
		}
		
		sb.Append ("Stage Id: " + StageId + "\n");
		sb.Append ("Event Type: " + EventType + "\n");
		sb.Append ("Total Score: " + TotalScore + "\n");
		sb.Append ("Best Score: " + BestScore + "\n");
		
		// This loop relies on ScoreItems having been set, which the JSON constructor does.
		foreach (ScoreItem item in ScoreItems)
		{
			sb.Append (item.ToString() + "\n");
		}
		
		if (DropBonus != null)
			sb.Append (DropBonus.ToString() + "\n");
		
		Debug.LogWarning(sb.ToString());
		Debug.LogWarning ("json dump: " + json.ToString());
	}
	#endregion
}
