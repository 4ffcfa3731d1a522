/*
 * Plays the score-result animation for an event ranking stage, using the ranking score record held
 * in the world quest data. Initialize fills the area and stage names and starts ShowScore.
 * ShowScore counts up three score rows and then three bonus rows, one after another. After that it
 * shows the total and, for a best score, the record mark. Hide is ignored until AnimationDone is
 * set. Once it is set, Hide either opens a ranking list (for a best score) or calls the result
 * callback, and then closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupScore : UIWindow
{
	/// <summary>
	/// Ranking score record that every row, name and total is read from; set only when world quest
	/// data exists.
	/// </summary>
	private EventRankingScore						ERS;
	private DungeonResultData						DRD;
	/// <summary>
	/// Gate for Hide; set when ShowScore finishes, or immediately when there is nothing to show.
	/// </summary>
	private bool									AnimationDone;
	/// <summary>
	/// Set from BestScore == 1 at the end of ShowScore, independent of the stage-type check that
	/// hides the record mark.
	/// </summary>
	private bool									IsBestScore;
	private Action ResultCallBack;

	[SerializeField]
	private UILabel AreaNameLbl;
	[SerializeField]
	private UILabel StageNameLbl;

	[SerializeField]
	private UnityEngine.GameObject[] m_scoreList;
	[SerializeField]
	private UILabel[] m_scoreName;	// スコア名
	[SerializeField]
	private UILabel[] m_scoreCount;	// スコア値
	[SerializeField]
	private UILabel[] m_scorePoint;	// スコア計

	[SerializeField]
	private UnityEngine.GameObject[] m_bonusList;
	[SerializeField]
	private UILabel[] m_bonusName;	// ボーナス名
	[SerializeField]
	private UILabel[] m_bonusPoint;	// ボーナス値

	[SerializeField]
	private UILabel TotalScoreLbl;
	[SerializeField]
	private UnityEngine.GameObject BestRecordGO;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The indexer throws KeyNotFoundException if "ResultCB" is missing, so callers must always
		// pass it, even as null.
		ResultCallBack = (Action)data["ResultCB"];

		WorldQuestData WQD = masterDataManager.Instance.worldQuestData;
		if(WQD != null)
		{
			ERS = WQD.eventRankingScore;
			AreaNameLbl.text = QuestManager.Instance.GetAreaName(ERS.StageId);
			StageNameLbl.text = QuestManager.Instance.GetNormalQuestTitle(ERS.StageId);
			StartCoroutine(ShowScore());
		}
		else
		{
			// With no record to animate, the popup can be closed straight away.
			AnimationDone = true;
		}
	}

	private System.Collections.IEnumerator ShowScore()
	{
		// Labels are zeroed first so that no prefab or stale values show before each row counts
		// up.
		foreach(UILabel Label in m_scoreCount)
		{
			Label.text = "0";
		}
		foreach(UILabel Label in m_scorePoint)
		{
			Label.text = "0";
		}
		foreach(UILabel Label in m_bonusPoint)
		{
			Label.text = "0";
		}
		UpdateNames();

		// A row is visible only when its calc_result string is non-empty; rows 1 to 3 are scores
		// and rows 4 to 6 are bonuses.
		m_scoreList[0].SetActive(!string.IsNullOrEmpty(ERS.calc_result1));
		m_scoreList[1].SetActive(!string.IsNullOrEmpty(ERS.calc_result2));
		m_scoreList[2].SetActive(!string.IsNullOrEmpty(ERS.calc_result3));

		m_bonusList[0].SetActive(!string.IsNullOrEmpty(ERS.calc_result4));
		m_bonusList[1].SetActive(!string.IsNullOrEmpty(ERS.calc_result5));
		m_bonusList[2].SetActive(!string.IsNullOrEmpty(ERS.calc_result6));

		// Yielding on each nested coroutine makes the six rows animate strictly one after another.
		yield return StartCoroutine(UpdateScore(ERS.calc_result1, ERS.scoreCount_1, 0));
		yield return StartCoroutine(UpdateScore(ERS.calc_result2, ERS.scoreCount_2, 1));
		yield return StartCoroutine(UpdateScore(ERS.calc_result3, ERS.scoreCount_3, 2));

		yield return StartCoroutine(UpdateBonus(ERS.calc_result4, 0));
		yield return StartCoroutine(UpdateBonus(ERS.calc_result5, 1));
		yield return StartCoroutine(UpdateBonus(ERS.calc_result6, 2));

		bool bestFlg = true;
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(this.ERS.StageId);
		if (worldStageMasterData != null)
		{
			// Stages of type 10 never show the best-record mark or its sound.
			if (worldStageMasterData.Type == 10)
			{
				bestFlg = false;
			}
		}
		// The n0 format groups thousands, so 1234567 shows as 1,234,567 where the culture uses
		// commas.
		TotalScoreLbl.text = string.Format("{0:n0}", this.ERS.totalScore);
		this.IsBestScore = (this.ERS.BestScore == 1);

		if (bestFlg && this.IsBestScore)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER, false, false, 3);
			BestRecordGO.SetActive(true);
		}
		else
		{
			BestRecordGO.SetActive(false);
		}
		AnimationDone = true;
	}
	// スコア更新
	private System.Collections.IEnumerator UpdateScore(string stringValue, string scoreValue, int index)
	{
		// Sets the count label straight away, then animates the point label from 0 to its value
		// and waits until it finishes.
		int resultValue = -1;
		bool Done = false;

		// スコア値
		int intValue;
		// An integer count is shown grouped. Otherwise a float is shown with one decimal, so
		// "1234.56" becomes 1,234.6. Text that parses as neither leaves the label at "0".
		if (Int32.TryParse(scoreValue, out intValue) == true)
		{
			m_scoreCount[index].text = string.Format("{0:n0}", intValue);
		}
		else
		{
			float floatValue;
			if (float.TryParse(scoreValue, out floatValue) == true)
			{
				m_scoreCount[index].text = floatValue.ToString("n1");
			}
		}

		// The interpolation calls this when it finishes; it ends the wait loop and stops the
		// looping sound.
		Action CountUp = () =>
		{
			Done = true;
			GameSoundManager.Instance.stopLoopSe();
		};

		// 途中計算結果表示
		if (!string.IsNullOrEmpty(stringValue))
		{
			if (Int32.TryParse(stringValue, out resultValue))
			{
				// 数字に変換完了
			}
			else
			{
				// TryParse sets the out value to 0 on failure, so -1 is forced here to send
				// non-numeric text to the text branch.
				resultValue = -1;
			}
			if (resultValue >= 0)
			{
				m_scorePoint[index].InterpolateNumbers(0, resultValue, 1.0f, CountUp, 0, "{0:n0}", GameSoundManager._SOUND_SE._SOUND_SE_NONE);
				// The loop keeps the gauge sound playing each frame until the count-up reports
				// done. A value of 0 skips the loop, so the coroutine does not wait.
				while (Done == false && resultValue > 0)
				{
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
					yield return new UnityEngine.WaitForEndOfFrame();
				}
			}
			else
			{
				// 文字列で"?"などの場合
				m_scorePoint[index].text = stringValue;
			}
		}
		else
		{
			m_scoreList[index].SetActive(false);
		}
	}
	// ボーナス更新
	private System.Collections.IEnumerator UpdateBonus(string stringValue, int index)
	{
		// Same flow as UpdateScore without the count label; it drives the bonus rows.
		int resultValue = -1;
		bool Done = false;
		
		Action CountUp = () =>
		{
			Done = true;
			GameSoundManager.Instance.stopLoopSe();
		};

		// 途中計算結果表示
		if (!string.IsNullOrEmpty(stringValue))
		{
			if (Int32.TryParse(stringValue, out resultValue))
			{
				// 数字に変換完了
			}
			else
			{
				resultValue = -1;
			}
			if (resultValue >= 0)
			{
				m_bonusPoint[index].InterpolateNumbers(0, resultValue, 1.0f, CountUp, 0, "{0:n0}", GameSoundManager._SOUND_SE._SOUND_SE_NONE);
				while (Done == false && resultValue > 0)
				{
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
					yield return new UnityEngine.WaitForEndOfFrame();
				}
			}
			else
			{
				// 文字列で"?"などの場合
				m_bonusPoint[index].text = stringValue;
			}
		}
		else
		{
			m_bonusList[index].SetActive(false);
		}
	}
	// 文言更新
	private void UpdateNames()
	{
		// Each name is replaced only when the record supplies one; otherwise the label keeps its
		// prefab text.
		if (!string.IsNullOrEmpty(ERS.scoreName_1))
		{
			m_scoreName[0].text = ERS.scoreName_1;
		}
		if (!string.IsNullOrEmpty(ERS.scoreName_2))
		{
			m_scoreName[1].text = ERS.scoreName_2;
		}
		if (!string.IsNullOrEmpty(ERS.scoreName_3))
		{
			m_scoreName[2].text = ERS.scoreName_3;
		}
		if (!string.IsNullOrEmpty(ERS.scoreName_4))
		{
			m_bonusName[0].text = ERS.scoreName_4;
		}
		if (!string.IsNullOrEmpty(ERS.scoreName_5))
		{
			m_bonusName[1].text = ERS.scoreName_5;
		}
		if (!string.IsNullOrEmpty(ERS.scoreName_6))
		{
			m_bonusName[2].text = ERS.scoreName_6;
		}
	}

	public override void Hide()
	{
		// Close requests made during the animation are dropped entirely, not queued.
		if( AnimationDone )
		{
			if (IsBestScore)
			{
				int id = 0;
				int type = 0;
				string title;
				bool isEvent = true;

				// Tower events rank by the tower event's id and title, with isEvent false. Other
				// events rank by the selected dungeon as a normal quest.
				if ( masterDataManager.Instance.worldQuestData.eventRankingScore.EventType == (int)EventData.EVENT_TYPE.TOWER)
				{
					id = masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventId;
					type = masterDataManager.Instance.worldQuestData.eventRankingScore.EventType;
					title = masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventTitle;
					isEvent = false;
				}
				else
				{
					title = QuestManager.Instance.GetNormalQuestTitle(GameManager.instance.SelectDungeonId);
					id = GameManager.instance.SelectDungeonId;
					type = (int)EventData.EVENT_TYPE.NORMAL_QUEST;
				}

				// The result callback is deferred until the ranking list closes.
				Action<Dictionary<string, object>> callback = (dict) =>
				{
					if(ResultCallBack != null){ResultCallBack();}
				};
				// The request parameters are set before the list is opened.
				RankingManager.Instance.SetupRequestData(id, type, null, 1/*period = 1*/, 10/*objectType = 10*/, 1/*disporder = 1*/, 5/*limit = 5*/, 5/*disptype = 5*/, null);
				RankingManager.OpenRankingList((EventData.EVENT_TYPE)type, title, isEvent, callback);
			}
			else
			{
				if(ResultCallBack != null){ResultCallBack();}
			}
			// The popup closes in both branches, including while the ranking list is open.
			base.Hide();
		}
	}
}
