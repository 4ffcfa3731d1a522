/*
 * Collects per-floor battle results for a solo tower run and turns each into a list of bonus
 * ScoreData entries. Before UpdateScore runs for a floor, PartyHPSUM must hold the party's total
 * HP and AddBestScore must have stored the earlier best scores. UpdateScore then finds or creates
 * that floor's BattleScoreData, copies the battle stats in and recomputes five bonuses. The
 * summary checks and ClearFloorNum read the stored list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ソロタワーのスコアデータ
/// </summary>
public class SoloTowerScoreData
{	
	// 被ダメージ総計
	private int deadCount = 0;
	// パーティ残存HP総計。初期値としてパーティHP総計が保存されていること
	private int partyHPSUM = 0;
	// 先頭から前回までの各フロアベストスコア。Dictionaryのキーはフロア数。
	// 今回クリアしたフロアを含めないことに注意！！！
	private Dictionary<int, int> bestScoreDict = new Dictionary<int, int>();
	// バトルリザルトデータ。フロア順に格納されている
	private List<BattleScoreData> battleScoreList = new List<BattleScoreData>();
	
	/// <summary>
	/// 被ダメージ総計.
	/// </summary>
	public int DeadCount
	{
		get
		{
			return deadCount;
		}
		set
		{
			deadCount = value;
		}
	}

	/// <summary>
	/// パーティ残存HP総計.
	/// </summary>
	public int PartyHPSUM
	{
		get
		{
			return partyHPSUM;
		}
		set
		{
			partyHPSUM =value;
		}
	}
	
	/// <summary>
	/// <para> BATTLE ○○ はデータの送受信があるので、文言は変更しないでください。</para>
	/// ダンジョンのステージ名を取得
	/// </summary>
	public static string GetStageName(int floor)
	{
		// With the default format, floor 3 gives "BATTLE 3".
		string floorNameFormat = UIManager.LocalizeKey ("SCORE_EVENT_FLOOR_NAME", "BATTLE {0}");
		return String.Format(floorNameFormat, floor);
	}
	
	/// <summary>
	/// ベストスコアを登録する。
	/// </summary>
	public void AddBestScore(int floor, int score)
	{
		// Scores of 0 or less are not stored; Dictionary.Add throws if the same floor is added
		// twice.
		if(score > 0)
		{
			bestScoreDict.Add(floor, score);
		}
	}

	/// <summary>
	/// ベストスコアを返す
	/// </summary>
	public int GetBestScore()
	{
		// Reads the dungeon result's high score, not bestScoreDict, and gives 0 when no result
		// data exists.
		if (masterDataManager.Instance.worldQuestData.dungeonResultData != null)
		{
			return masterDataManager.Instance.worldQuestData.dungeonResultData.highScore;
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// BattleScoreDataを返す。取得キーはフロア数
	/// </summary>
	public BattleScoreData getBattleScore(int floorNum)
	{
		// Linear search by floor number; returns null when no battle for that floor has been
		// recorded.
		for(int i = 0; i < battleScoreList.Count; i++)
		{
			if(battleScoreList[i].FloorNumber == floorNum)
			{
				return battleScoreList[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// 全てのフロアでノーダメージクリアしていたらtrue
	/// </summary>
	public bool IsAllNoDamage()
	{
		// An empty list returns true, as it does in IsAllOneTurnKill.
		for(int i = 0; i < battleScoreList.Count; i++)
		{
			if(battleScoreList[i].DamagePoint > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 　全てのフロアで1ターンキルしていたらtrue
	/// </summary>
	public bool IsAllOneTurnKill()
	{
		for(int i = 0; i < battleScoreList.Count; i++)
		{
			if(battleScoreList[i].TurnNum > 1)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// クリアしたダンジョンの階層数
	/// </summary>
	public int ClearFloorNum()
	{
		// Counts stored entries, one per distinct floor passed to UpdateScore.
		return battleScoreList.Count;
	}
	
	/// <summary>
	/// スコアを更新する
	/// </summary>
	public void UpdateScore(battleMain.SCORE_EVENT_DATA data, int floorNum)
	{
		int turnNum = data.turnNum;
		
		// Non-positive floor numbers are ignored.
		if(floorNum <= 0)
		{
			return;
		}
		
		// A turn count of 0 or less is treated as 1. This avoids dividing by zero in the average
		// combo bonus and also grants the one-turn kill bonus.
		if(turnNum <= 0)
		{
			turnNum = 1;
		}
		
		BattleScoreData battleData = null;
		
		for(int i = 0; i < battleScoreList.Count; i++)
		{
			if(battleScoreList[i].FloorNumber == floorNum)
			{
				battleData = battleScoreList[i];
			}
		}
		
		// Floors seen before reuse their entry, so calling this again for a floor overwrites its
		// stats.
		if(battleData == null)
		{
			battleData = new BattleScoreData();
			battleScoreList.Add(battleData);
		}
		
		battleData.TurnNum = turnNum;
		battleData.DamagePoint = data.damagePoint;
		battleData.ComboNum = data.comboNum;
		battleData.OverKillPoint = data.overKillPoint;
		battleData.OverKillEnemyHp = data.overKillEnemyHp;
		battleData.FloorNumber = floorNum;
		battleData.PieceMoveCount = data.pieceMoveCount;
		battleData.PieceOperationTime = data.pieceOperationTime;

		// Without a stored best score, a reused entry keeps its previous BestScore.
		if(bestScoreDict.ContainsKey(floorNum))
		{
			battleData.BestScore = bestScoreDict[floorNum];
		}

		// Cleared so the bonuses below replace the old list instead of adding to it.
		battleData.ScoreDataList.Clear();

		int score = 0;
		
		// オーバーキルスコア
		double tmp = Math.Sqrt((double)data.overKillPoint / data.overKillEnemyHp);
		
		// The bonus grows with the square root of overkill damage divided by the enemy's HP. The
		// ones digit is then dropped (1234 becomes 1230) and the result is capped at
		// OVER_KILL_MAX_SCORE.
		score = (int)(DungeonScoreConst.OVER_KILL_BASE_SCORE + tmp * DungeonScoreConst.OVER_KILL_COEF);
		score /= 10; //（10の位切り捨て）
		score *= 10;
		score = score > DungeonScoreConst.OVER_KILL_MAX_SCORE ? DungeonScoreConst.OVER_KILL_MAX_SCORE : score;
		
		_AddScore(battleData.ScoreDataList, ScoreData.SOLO_TOWER_SCORE_ID.OVER_KILL_BONUS, ScoreData.SCORE_CATEGORY.SOLO_TOWER_SCORE, score);
		
		// ターン数ボーナス
		score = DungeonScoreConst.CLEAR_TURN_MAX_SCORE - (turnNum - 1) * DungeonScoreConst.CLEAR_TURN_COEF;
		
		// Each turn after the first subtracts CLEAR_TURN_COEF from CLEAR_TURN_MAX_SCORE, so 3
		// turns lose two coefficients; a one-turn kill adds ONE_TURN_KILL_SCORE on top.
		if(turnNum == 1)
		{
			score += DungeonScoreConst.ONE_TURN_KILL_SCORE;
		}
		
		_AddScore(battleData.ScoreDataList, ScoreData.SOLO_TOWER_SCORE_ID.TURN_BONUS, ScoreData.SCORE_CATEGORY.SOLO_TOWER_SCORE, score);

		// 被ダメージスコア
		tmp = (double)data.damagePoint / PartyHPSUM;
		// Scales the maximum by the share of party HP kept: taking half of PartyHPSUM gives half
		// the maximum. Taking more than PartyHPSUM goes negative, which _AddScore turns into 0.
		score = (int)(DungeonScoreConst.DAMAGE_TAKEN_MAX_SCORE - tmp * DungeonScoreConst.DAMAGE_TAKEN_MAX_SCORE);
		
		_AddScore(battleData.ScoreDataList, ScoreData.SOLO_TOWER_SCORE_ID.DAMAGE_TAKEN_BONUS, ScoreData.SCORE_CATEGORY.SOLO_TOWER_SCORE, score);
		
		// 平均コンボボーナス
		tmp = (double)data.comboNum / turnNum;
		// tmp is combos per turn (6 combos over 3 turns gives 2.0). The linear term and the
		// floored power term are added, scaled by COEF_C/10 and truncated, then capped at the
		// maximum, and any result under 100 becomes 0.
		score = (int)((tmp * DungeonScoreConst.AVERAGE_COMBO_COEF_A / 10d + Math.Floor(Math.Pow(tmp, DungeonScoreConst.AVERAGE_COMBO_COEF_B / 10d))) * DungeonScoreConst.AVERAGE_COMBO_COEF_C / 10d);
		score = score > DungeonScoreConst.AVERAGE_COMBO_MAX_SCORE ? DungeonScoreConst.AVERAGE_COMBO_MAX_SCORE : score;
		score = score < 100 ? 0 : score;
		
		_AddScore(battleData.ScoreDataList, ScoreData.SOLO_TOWER_SCORE_ID.AVERAGE_COMBO_BONUS, ScoreData.SCORE_CATEGORY.SOLO_TOWER_SCORE, score);
		
		// ピース操作時間ボーナス
		int realDamagePoint = (int)(data.pieceOperationTime * 10f);
		// realDamagePoint holds the operation time in truncated tenths of a second (12.37 s gives
		// 123). The deduction is therefore that time in seconds times
		// PIECE_OPERATION_TIME_COEF/10, and the ones digit is dropped afterwards.
		score = (int)(DungeonScoreConst.PIECE_OPERATION_TIME_MAX_SCORE - (realDamagePoint * 0.1 * DungeonScoreConst.PIECE_OPERATION_TIME_COEF) * 0.1);
		score /= 10; //（10の位切り捨て）
		score *= 10;
		
		_AddScore(battleData.ScoreDataList, ScoreData.SOLO_TOWER_SCORE_ID.PIECE_OPERATION_TIME_BONUS, ScoreData.SCORE_CATEGORY.SOLO_TOWER_SCORE, score);
	}
	
	private void _AddScore(List<ScoreData> scoreData, int scoreId, int scoreCategory, int score)
	{
		ScoreData data = new ScoreData();
		data.ScoreID = scoreId;
		data.ScoreCategory = scoreCategory;
		// Negative scores are stored as 0.
		data.Score = score < 0 ? 0 : score;
		scoreData.Add(data);
	}
}
