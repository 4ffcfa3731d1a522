/*
 * Represents one scored item of a dungeon result: a score value, an ID, a category and an optional
 * message key. ScoreTitle turns these into a display label. Values come from a JSON object or are
 * set through the properties, as SoloTowerScoreData does when it builds bonus entries. The nested
 * constant classes give the category and bonus IDs that ScoreTitle recognizes.
 */
using UnityEngine;
/*
 * ダンジョンのスコアデータ
 * 
 */
public class ScoreData
{
	private int score = 0;
	private int scoreId = 0;
	private int scoreCategory = 0;
	private string messageKey = string.Empty;
	
	public ScoreData(JSONObject json)
	{
		// Each field is read only when present, so missing fields keep 0; the message key is never
		// read from JSON.
		if(json.HasField("score"))
		{
			score = json.GetInt("score");
		}
		
		if(json.HasField("scoreId"))
		{
			scoreId = json.GetInt("scoreId");
		}
		
		if(json.HasField("scoreCategory"))
		{
			scoreCategory = json.GetInt("scoreCategory");
		}
	}
	
	public ScoreData()
	{
		
	}
	
	/// <summary>
	/// スコア.
	/// </summary>
	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
		}
	}	
	
	/// <summary>
	/// スコアID.
	/// </summary>
	public int ScoreID
	{
		get
		{
			return scoreId;
		}
		set
		{
			scoreId = value;
		}
	}
	
	/// <summary>
	/// スコア種類.
	/// </summary>
	public int ScoreCategory
	{
		get
		{
			return scoreCategory;
		}
		set
		{
			scoreCategory = value;
		}
	}
	
	/// <summary>
	/// スコアのメッセージキー.
	/// </summary>
	public string MessageKey
	{
		get
		{
			return messageKey;
		}
		set
		{
			messageKey = value;
		}
	}
	
	/// <summary>
	/// スコアタイトル.
	/// </summary>
	public string ScoreTitle
	{
		get
		{
			// A non-empty message key takes priority over the ID and category.
			if(messageKey != string.Empty)
			{
				return UIManager.LocalizeKey(MessageKey);
			}
			else
			{
				// Without a key, a label is produced only for a positive ID in the solo tower
				// category; any other combination yields an empty string.
				if(ScoreID > 0)
				{
					if(ScoreCategory == SCORE_CATEGORY.SOLO_TOWER_SCORE)
					{
						switch(ScoreID)
						{
							// Each ID maps to a localization key of the same name, with the
							// Japanese text passed as the second argument.
							case SOLO_TOWER_SCORE_ID.OVER_KILL_BONUS:
								return UIManager.LocalizeKey("OVER_KILL_BONUS", "オーバーキルボーナス");
							case SOLO_TOWER_SCORE_ID.TURN_BONUS:
								return UIManager.LocalizeKey("TURN_BONUS", "撃破ターンボーナス");
							case SOLO_TOWER_SCORE_ID.DAMAGE_TAKEN_BONUS:
								return UIManager.LocalizeKey("DAMAGE_TAKEN_BONUS", "被ダメージボーナス");
							case SOLO_TOWER_SCORE_ID.AVERAGE_COMBO_BONUS:
								return UIManager.LocalizeKey("AVERAGE_COMBO_BONUS", "平均コンボボーナス");
							case SOLO_TOWER_SCORE_ID.NO_DAMAGE_BONUS:
								return UIManager.LocalizeKey("NO_DAMAGE_BONUS", "ノーダメージボーナス");
							case SOLO_TOWER_SCORE_ID.ONE_TURN_KILL_BONUS:
								return UIManager.LocalizeKey("ONE_TURN_KILL_BONUS", "1ターンキルボーナス");
							case SOLO_TOWER_SCORE_ID.PIECE_OPERATION_TIME_BONUS:
								return UIManager.LocalizeKey("PIECE_OPERATION_TIME_BONUS", "ピース操作時間ボーナス");
							case SOLO_TOWER_SCORE_ID.BATTLE_SCORE:
								return UIManager.LocalizeKey("BATTLE_SCORE", "バトルスコア");
							case SOLO_TOWER_SCORE_ID.NO_DEATH_BONUS:
								return UIManager.LocalizeKey("NO_DEATH_BONUS", "全員生還ボーナス");
							case SOLO_TOWER_SCORE_ID.CLEAR_FLOOR_NUM_BONUS:
								return UIManager.LocalizeKey("CLEAR_FLOOR_NUM_BONUS", "先頭勝利数ボーナス");
							case SOLO_TOWER_SCORE_ID.ALL_NO_DAMAGE_BONUS:
								return UIManager.LocalizeKey("ALL_NO_DAMAGE_BONUS", "全バトルノーダメージ");
							case SOLO_TOWER_SCORE_ID.ALL_ONE_TURN_KILL_BONUS:
								return UIManager.LocalizeKey("ALL_ONE_TURN_KILL_BONUS", "全バトル1ターンキル");
							// IDs outside 1 to 12 give an empty label.
							default:
								return string.Empty;
						}
					}
				}
			}
			return string.Empty;
		}
	}
	
	public class SCORE_CATEGORY
	{
		public const int SOLO_TOWER_SCORE = 1;
	}
	
	/// <summary>
	/// IDs 1 to 12 match the cases handled in ScoreTitle.
	/// </summary>
	public class SOLO_TOWER_SCORE_ID
	{
		public const int OVER_KILL_BONUS = 1;
		public const int TURN_BONUS = 2;
		public const int DAMAGE_TAKEN_BONUS = 3;
		public const int AVERAGE_COMBO_BONUS = 4;
		public const int NO_DAMAGE_BONUS = 5;
		public const int ONE_TURN_KILL_BONUS = 6;
		public const int PIECE_OPERATION_TIME_BONUS = 7;
		public const int BATTLE_SCORE = 8;
		public const int NO_DEATH_BONUS = 9;
		public const int CLEAR_FLOOR_NUM_BONUS = 10;
		public const int ALL_NO_DAMAGE_BONUS = 11;
		public const int ALL_ONE_TURN_KILL_BONUS = 12;
	}
}
