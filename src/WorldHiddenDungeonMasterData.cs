/*
 * Holds one read-only hidden dungeon record that can only be built through makeInstance, which
 * copies each value out of a JSONObject into the private fields behind the getters. Any missing
 * key falls back to 0 for numbers and an empty string for text, so the string getters never return
 * null. The isFromServer flag picks which key names are read for two of the values.
 */
using System;
using UnityEngine;

/// ダンジョンマスターデータ.
public class WorldHiddenDungeonMasterData
{
	private int world_hidden_dungeon_id;
	private int world_hidden_stage_id;
	private int priority;
	private string name;
	private string description;
	private int type;
	private int prerequisite_world_hidden_dungeon_id;
	private int need_stamina;
	private int battle_num;
	private int attribute;
	private int score_bronze;
	private int score_silver;
	private int score_gold;
	private string level;
	private int fluke;
	private int fluke_rise;
	private int clear_border_turn;

	/// <summary>
	/// The private constructor forces creation through makeInstance, so every instance goes through
	/// the JSON mapping once, and no shown member changes the fields afterwards.
	/// </summary>
	private WorldHiddenDungeonMasterData(){}

	public int WorldHiddenDungeonId { get { return world_hidden_dungeon_id; } }

	public int WorldHiddenStageId { get { return world_hidden_stage_id; } }

	public int Priority { get { return priority; } }

	public string Name { get { return name; } }

	public string Description { get { return description; } }

	public int Type { get { return type; } }

	public int PrerequisiteWorldHiddenDungeonId { get { return prerequisite_world_hidden_dungeon_id; } }

	public int NeedStamina { get { return need_stamina; } }

	public int BattleNum { get { return battle_num; } }

	public int Attribute { get { return attribute; } }

	public int ScoreBronze { get { return score_bronze; } }

	public int ScoreSilver { get { return score_silver; } }

	public int ScoreGold { get { return score_gold; } }

	public string Level { get { return level; } }

	public int Fluke { get { return fluke; } }

	public int FlukeRise { get { return fluke_rise; } }

	public int ClearBorderTurn { get { return clear_border_turn; } }

	/// <summary>
	/// Both branches read the same camelCase keys except for the last two: server data supplies
	/// flukeRise and clearBorderTurn, while the other source uses fluke_rise and clear_border_turn.
	/// If a source uses the other spelling, those two values quietly become 0 instead of raising an
	/// error.
	/// </summary>
	public static WorldHiddenDungeonMasterData makeInstance( JSONObject json, bool isFromServer, int i )
	{
		WorldHiddenDungeonMasterData instance = new WorldHiddenDungeonMasterData();
		if ( isFromServer )
		{
			instance.world_hidden_dungeon_id = json.GetInt( "worldHiddenDungeonId", 0 );
			instance.world_hidden_stage_id = json.GetInt( "worldHiddenStageId", 0 );
			instance.priority = json.GetInt( "priority", 0 );
			instance.name = json.GetString( "name", string.Empty );
			instance.description = json.GetString( "description", string.Empty );
			instance.type = json.GetInt( "type", 0 );
			// Defaults to 0 when the key is absent, so a record with no prerequisite and one with
			// a missing key look the same.
			instance.prerequisite_world_hidden_dungeon_id = json.GetInt( "prerequisiteWorldHiddenDungeonId", 0 );
			instance.need_stamina = json.GetInt( "needStamina", 0 );
			instance.battle_num = json.GetInt( "battleNum", 0 );
			instance.attribute = json.GetInt( "attribute", 0 );
			// The three score thresholds are read independently, and nothing here checks that
			// bronze, silver and gold come in ascending order.
			instance.score_bronze = json.GetInt( "scoreBronze", 0 );
			instance.score_silver = json.GetInt( "scoreSilver", 0 );
			instance.score_gold = json.GetInt( "scoreGold", 0 );
			// Level is kept as text rather than parsed to a number, so an absent key yields an
			// empty string.
			instance.level = json.GetString( "level", string.Empty );
			instance.fluke = json.GetInt( "fluke", 0 );
			instance.fluke_rise = json.GetInt( "flukeRise", 0 );
			instance.clear_border_turn = json.GetInt( "clearBorderTurn", 0 );
		}
		else
		{
			instance.world_hidden_dungeon_id = json.GetInt( "worldHiddenDungeonId", 0 );
			instance.world_hidden_stage_id = json.GetInt( "worldHiddenStageId", 0 );
			instance.priority = json.GetInt( "priority", 0 );
			instance.name = json.GetString( "name", string.Empty );
			instance.description = json.GetString( "description", string.Empty );
			instance.type = json.GetInt( "type", 0 );
			instance.prerequisite_world_hidden_dungeon_id = json.GetInt( "prerequisiteWorldHiddenDungeonId", 0 );
			instance.need_stamina = json.GetInt( "needStamina", 0 );
			instance.battle_num = json.GetInt( "battleNum", 0 );
			instance.attribute = json.GetInt( "attribute", 0 );
			instance.score_bronze = json.GetInt( "scoreBronze", 0 );
			instance.score_silver = json.GetInt( "scoreSilver", 0 );
			instance.score_gold = json.GetInt( "scoreGold", 0 );
			instance.level = json.GetString( "level", string.Empty );
			instance.fluke = json.GetInt( "fluke", 0 );
			instance.fluke_rise = json.GetInt( "fluke_rise", 0 );
			instance.clear_border_turn = json.GetInt( "clear_border_turn", 0 );
		}
		return instance;
	}

	public void DumpLog( int i )
	{
	}
}
