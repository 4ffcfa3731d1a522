/*
 * Holds the data for one battle floor, its missions and its start and end messages. A
 * BattleFloorList starts with empty message arrays and board form "0". A caller sets ids and
 * settings through the setters, then calls FixData. FixData turns StartMessageIds and
 * EndMessageIds into BattleFloorMessage arrays through CreateBattleFloorMessage. That method
 * copies each id's name, message and priority from the world dungeon floor message master data and
 * orders them by ascending priority. Each BattleFloorMission is filled from a JSON object, with 0
 * or an empty string passed as the fallback for each key.
 */
using System;
using System.Collections.Generic;

public class BattleFloorList
{
	/// <summary>
	/// FloorType is stored as a plain int rather than as this enum. By the enum's implicit
	/// numbering, the constructor's 0 matches FLOOR_TYPE_NONE and FLOOR_TYPE_AROUSAL_BOSS is 4.
	/// </summary>
	public enum FLOOR_TYPE
	{
		FLOOR_TYPE_NONE,
		FLOOR_TYPE_NORMAL,
		FLOOR_TYPE_NORMAL_BOSS,
		FLOOR_TYPE_BOSS,
		FLOOR_TYPE_AROUSAL_BOSS
	}

	private int floorId;
	private int floorType;
	private int floorExp;
	private int floorProgress;
	private string puzzle_board_form;
	private List<BattleFloorMission> battleFloorMissionList;
	private BattleFloorGimmick battleFloorGimmickInfo;
	/// <summary>
	/// The id arrays are the input to FixData and the message arrays are its output. Setting new
	/// ids does not refresh StartMessages or EndMessages until FixData runs again.
	/// </summary>
	private int[] start_message_ids;
	private int[] end_message_ids;
	private BattleFloorMessage[] startMessages;
	private BattleFloorMessage[] endMessages;
	private string start_name;
	private string start_message;
	private string end_name;
	private string end_message;

	public int FloorId
	{
		get
		{
			return this.floorId;
		}
		set
		{
			this.floorId = value;
		}
	}

	public int FloorType
	{
		get
		{
			return this.floorType;
		}
		set
		{
			this.floorType = value;
		}
	}

	public int FloorExp
	{
		get
		{
			return this.floorExp;
		}
		set
		{
			this.floorExp = value;
		}
	}

	public int FloorProgress
	{
		get
		{
			return this.floorProgress;
		}
		set
		{
			this.floorProgress = value;
		}
	}

	/// <summary>
	/// Write-only: the string is read back only as numbers, through Puzzle_board_form_Array.
	/// </summary>
	public string Puzzle_board_form
	{
		set
		{
			this.puzzle_board_form = value;
		}
	}

	/// <summary>
	/// Splits the board form on '_' and parses each part, storing 0 for any part that is not an
	/// int. Empty parts are kept, so "4__x_2" gives [4, 0, 0, 2], and the default "0" gives [0]. A
	/// new array is built on every read. The string must not be null, because Split is called on it
	/// directly.
	/// </summary>
	public int[] Puzzle_board_form_Array
	{
		get
		{
			char[] c = new char[1];
			c[0] = '_';
			string[] array = this.puzzle_board_form.Split(c);
			int[] array2 = new int[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				int num;
				if (int.TryParse(array[i], out num))
				{
					array2[i] = num;
				}
				else
				{
					array2[i] = 0;
				}
			}
			return array2;
		}
	}

	public List<BattleFloorMission> BattleFloorMissionList
	{
		get
		{
			return this.battleFloorMissionList;
		}
		set
		{
			this.battleFloorMissionList = value;
		}
	}

	public BattleFloorGimmick BattleFloorGimmickInfo
	{
		get
		{
			return this.battleFloorGimmickInfo;
		}
		set
		{
			this.battleFloorGimmickInfo = value;
		}
	}

	public int[] StartMessageIds
	{
		get
		{
			return this.start_message_ids;
		}
		set
		{
			this.start_message_ids = value;
		}
	}

	public int[] EndMessageIds
	{
		get
		{
			return this.end_message_ids;
		}
		set
		{
			this.end_message_ids = value;
		}
	}

	public BattleFloorMessage[] StartMessages
	{
		get
		{
			return this.startMessages;
		}
		set
		{
			this.startMessages = value;
		}
	}

	public BattleFloorMessage[] EndMessages
	{
		get
		{
			return this.endMessages;
		}
		set
		{
			this.endMessages = value;
		}
	}

	public string StartName
	{
		get
		{
			return this.start_name;
		}
		set
		{
			this.start_name = value;
		}
	}

	public string StartMessage
	{
		get
		{
			return this.start_message;
		}
		set
		{
			this.start_message = value;
		}
	}

	public string EndName
	{
		get
		{
			return this.end_name;
		}
		set
		{
			this.end_name = value;
		}
	}

	public string EndMessage
	{
		get
		{
			return this.end_message;
		}
		set
		{
			this.end_message = value;
		}
	}

	/// <summary>
	/// Starts with empty arrays and an empty mission list rather than null, so FixData and callers
	/// can read their lengths at once. The gimmick stays null until it is assigned.
	/// </summary>
	public BattleFloorList()
	{
		this.floorId = 0;
		this.floorType = 0;
		this.floorExp = 0;
		this.start_message_ids = new int[0];
		this.end_message_ids = new int[0];
		this.startMessages = new BattleFloorMessage[0];
		this.endMessages = new BattleFloorMessage[0];
		this.puzzle_board_form = "0";
		this.battleFloorMissionList = new List<BattleFloorMission>();
		this.battleFloorGimmickInfo = null;
	}

	/// <summary>
	/// Run this after StartMessageIds and EndMessageIds are set. With the constructor's empty id
	/// arrays it yields empty message arrays. A null id array would throw when
	/// CreateBattleFloorMessage reads its Length.
	/// </summary>
	public void FixData()
	{
		this.startMessages = BattleFloorMessage.CreateBattleFloorMessage(this.start_message_ids);
		this.endMessages = BattleFloorMessage.CreateBattleFloorMessage(this.end_message_ids);
	}

	public void DumpLog()
	{
	}
}

public class BattleFloorMessage
{
	private string name;
	private string message;
	private int priority;

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public string Message
	{
		get
		{
			return this.message;
		}
		set
		{
			this.message = value;
		}
	}

	public int Priority
	{
		get
		{
			return this.priority;
		}
		set
		{
			this.priority = value;
		}
	}

	public BattleFloorMessage()
	{
		this.name = string.Empty;
		this.message = string.Empty;
		this.priority = 0;
	}

	public void DumpLog(int id)
	{
	}

	/// <summary>
	/// Builds one message per id, in id order, from master data, then selection-sorts the array by
	/// ascending Priority.
	/// </summary>
	public static BattleFloorMessage[] CreateBattleFloorMessage(int[] ids)
	{
		BattleFloorMessage[] array = new BattleFloorMessage[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			WorldDungeonFloorMessageMasterData worldDungeonFloorMessageMasterData = masterDataManager.Instance.getWorldDungeonFloorMessageMasterData(ids[i]);
			array[i] = new BattleFloorMessage();
			array[i].Name = worldDungeonFloorMessageMasterData.Name;
			array[i].Message = worldDungeonFloorMessageMasterData.Message;
			array[i].Priority = worldDungeonFloorMessageMasterData.Priority;
		}
		// Each pass finds the lowest remaining priority and swaps it into place j; because the
		// test is a strict >, the first of equal values wins. Priorities [3, 1, 2] become [1, 3,
		// 2] and then [1, 2, 3]. Swaps can reorder equal priorities. An empty or one-item array
		// skips the loop.
		for (int j = 0; j < array.Length - 1; j++)
		{
			int num = j;
			for (int k = j + 1; k < array.Length; k++)
			{
				if (array[num].Priority > array[k].Priority)
				{
					num = k;
				}
			}
			if (num != j)
			{
				BattleFloorMessage battleFloorMessage = array[num];
				array[num] = array[j];
				array[j] = battleFloorMessage;
			}
		}
		return array;
	}
}

public class BattleFloorMission
{
	private int type;
	private string description;
	private int point;
	private int targetType;
	private int targetAttribute;
	private int targetTribe;
	private int targetValue;
	private int rewardType;
	private int rewardNum;

	public int Type
	{
		get
		{
			return this.type;
		}
		set
		{
			this.type = value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	public int Point
	{
		get
		{
			return this.point;
		}
		set
		{
			this.point = value;
		}
	}

	public int TargetType
	{
		get
		{
			return this.targetType;
		}
		set
		{
			this.targetType = value;
		}
	}

	public int TargetAttribute
	{
		get
		{
			return this.targetAttribute;
		}
		set
		{
			this.targetAttribute = value;
		}
	}

	public int TargetTribe
	{
		get
		{
			return this.targetTribe;
		}
		set
		{
			this.targetTribe = value;
		}
	}

	public int TargetValue
	{
		get
		{
			return this.targetValue;
		}
		set
		{
			this.targetValue = value;
		}
	}

	public int RewardType
	{
		get
		{
			return this.rewardType;
		}
		set
		{
			this.rewardType = value;
		}
	}

	public int RewardNum
	{
		get
		{
			return this.rewardNum;
		}
		set
		{
			this.rewardNum = value;
		}
	}

	/// <summary>
	/// True only when both reward values are positive, so RewardType 3 with RewardNum 0 gives
	/// false.
	/// </summary>
	public bool IsChance
	{
		get
		{
			return this.RewardType > 0 && this.RewardNum > 0;
		}
	}

	/// <summary>
	/// Sets every field to 0 or empty first, so a null json gives a mission with only these
	/// defaults. The JSON keys "desc" and "num" fill Description and RewardNum.
	/// </summary>
	public BattleFloorMission(JSONObject json)
	{
		this.type = 0;
		this.description = string.Empty;
		this.Point = 0;
		this.targetType = 0;
		this.targetAttribute = 0;
		this.targetTribe = 0;
		this.targetValue = 0;
		this.rewardType = 0;
		this.rewardNum = 0;
		if (json != null)
		{
			this.type = json.GetInt("type", 0);
			this.description = json.GetString("desc", string.Empty);
			this.Point = json.GetInt("point", 0);
			this.targetType = json.GetInt("targetType", 0);
			this.targetAttribute = json.GetInt("targetAttribute", 0);
			this.targetTribe = json.GetInt("targetTribe", 0);
			this.targetValue = json.GetInt("targetValue", 0);
			this.rewardType = json.GetInt("rewardType", 0);
			this.rewardNum = json.GetInt("num", 0);
		}
	}
}
