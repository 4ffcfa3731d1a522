/*
 * Holds the event type codes. The values are explicit and skip numbers, and TOWER and NORMAL_QUEST
 * are aliases with the values of TOWER_MAP and NORMAL_STAGE.
 */
using UnityEngine;

public class EventData
{
	public EventData()
	{
	}

	public enum EVENT_TYPE
	{
		NONE = 0,
		MULTI_PLAY = 1,
		EXTERNAL_LINK = 2,
		HIDDEN_TREASURE = 3,
		SOLO_EVENT = 4,
		BORG_EVENT = 5,
		NEW_HIDDEN_TREASURE = 6,
		ORDEAL_EVENT = 7,
		SKILL_EVENT = 8,
		PVP_BATTLE_ARENA_EVENT = 9,
		TOWER_MAP = 11,
		GRAND_SLAM = 12,
		EVENT_COMPLETION = 13,
		EVENT_CHAMPIONSHIP = 14,
		COLLABO = 15,
		ENCOUNTER = 22,
		GUILD_RAID	= 23,
		GUILD_WAR	= 26,
		NORMAL_STAGE = 100,
		TROPHY_RANKING = 999,
		TOWER = TOWER_MAP,
		NORMAL_QUEST = NORMAL_STAGE,
	}
}
