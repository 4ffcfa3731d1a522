/*
 * Rebuilds saved battle stage progress from JSON. It reads scalar values (stage id, wave, mana,
 * exp, artifact rock count) and three collections: rock grid positions, live enemies and dead
 * enemies. The JSON constructor reads the sub-objects by numeric index and sets
 * BattleStageSaveFlag to true only after all parsing finishes. A null input leaves an empty object
 * with the flag false. The parameterless constructor parses a fixed embedded JSON literal by key
 * names instead. All lists are created up front, so readers never see null lists unless a setter
 * replaces them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleStageSaveInfo
{
	private bool m_battleStageSaveFlag;

	private int m_battleStageSaveId;

	private int m_battleStageSaveWave;

	private int m_battleStageSaveMana;

	private int m_battleStageSaveExp;

	private int m_battleStageSaveArtifactRockReduceNum;

	private bool m_battleStageSaveRockFlag;

	/// <summary>
	/// Each rock is stored as a Vector2 whose x and y come from integer JSON values; the JSON
	/// object key of each rock is not kept.
	/// </summary>
	private List<Vector2> m_battleStageSaveRockInfoList;

	private List<BattleStageSaveEnemyItem> m_battleStageSaveEnemyInfoList;

	private List<BattleStageSaveDeadEnemyItem> m_battleStageSaveDeadEnemyInfoList;

	/// <summary>
	/// Logs a warning, then parses the embedded literal below into the same fields the JSON
	/// constructor fills. This path never assigns BattleStageSaveFlag, so it stays at its default
	/// false.
	/// </summary>
	public BattleStageSaveInfo()
	{
		global::Debug.LogWarning("makign dummy stageSaveData");
		// The literal has "wave", "rockData" and "enemyData" but no "stageId", "mana", "exp",
		// "afRockNum" or "deadEnemyData". Those therefore fall back to 0 and the dead-enemy list
		// stays empty.
		JSONObject json = new JSONObject("{\"wave\":0,\"rockData\":{\"10\":{\"x\":2,\"y\":0},\"13\":{\"x\":2,\"y\":3},\"21\":{\"x\":4,\"y\":1},\"22\":{\"x\":4,\"y\":2},\"24\":{\"x\":4,\"y\":4}},\"enemyData\":{\"0\":{\"id\":2132,\"hp\":109135,\"pos\":0,\"rev\":0,\"call\":0},\"1\":{\"id\":2130,\"hp\":1000,\"pos\":1,\"rev\":0,\"call\":0},\"2\":{\"id\":2194,\"hp\":1000,\"pos\":2,\"rev\":0,\"call\":0}}}");
		this.m_battleStageSaveId = 0;
		this.m_battleStageSaveWave = -1;
		this.m_battleStageSaveMana = 0;
		this.m_battleStageSaveExp = 0;
		this.m_battleStageSaveArtifactRockReduceNum = 0;
		this.m_battleStageSaveRockFlag = false;
		this.m_battleStageSaveRockInfoList = new List<Vector2>();
		this.m_battleStageSaveRockInfoList.Clear();
		this.m_battleStageSaveEnemyInfoList = new List<BattleStageSaveEnemyItem>();
		this.m_battleStageSaveEnemyInfoList.Clear();
		this.m_battleStageSaveDeadEnemyInfoList = new List<BattleStageSaveDeadEnemyItem>();
		this.m_battleStageSaveDeadEnemyInfoList.Clear();
		this.m_battleStageSaveId = json.GetInt("stageId", 0);
		// A missing "wave" key yields -1, which matches the value set just above. The literal
		// supplies 0, so here the wave becomes 0.
		this.m_battleStageSaveWave = json.GetInt("wave", -1);
		this.m_battleStageSaveMana = json.GetInt("mana", 0);
		this.m_battleStageSaveExp = json.GetInt("exp", 0);
		this.m_battleStageSaveArtifactRockReduceNum = json.GetInt("afRockNum", 0);
		JSONObject jsonobject = json.GetJSONObject("rockData");
		// Walks rockData by key name; entries that are null or empty are skipped. For the literal,
		// five x/y pairs are added in key iteration order.
		if (jsonobject != null && jsonobject.keys != null)
		{
			foreach (string name in jsonobject.keys)
			{
				JSONObject jsonobject2 = jsonobject.GetJSONObject(name);
				if (jsonobject2 != null && !jsonobject2.IsEmpty)
				{
					Vector2 item = default(Vector2);
					item.x = (float)jsonobject2.GetInt("x", 0);
					item.y = (float)jsonobject2.GetInt("y", 0);
					this.m_battleStageSaveRockInfoList.Add(item);
				}
			}
			// Set whenever rockData exists, even if every entry was skipped and the list is empty.
			this.m_battleStageSaveRockFlag = true;
		}
		JSONObject jsonobject3 = json.GetJSONObject("enemyData");
		if (jsonobject3 != null && jsonobject3.keys != null)
		{
			foreach (string name2 in jsonobject3.keys)
			{
				JSONObject jsonobject4 = jsonobject3.GetJSONObject(name2);
				if (jsonobject4 != null && !jsonobject4.IsEmpty)
				{
					BattleStageSaveEnemyItem item2 = new BattleStageSaveEnemyItem();
					item2.WorldEnemyId = jsonobject4.GetInt("id", 0);
					item2.Hp = jsonobject4.GetInt("hp", 0);
					item2.PositionId = jsonobject4.GetInt("pos", 0);
					item2.Revive = jsonobject4.GetInt("rev", 0);
					item2.Call = jsonobject4.GetInt("call", 0);
					this.m_battleStageSaveEnemyInfoList.Add(item2);
				}
			}
		}
		JSONObject jsonobject5 = json.GetJSONObject("deadEnemyData");
		if (jsonobject5 != null && jsonobject5.keys != null)
		{
			foreach (string name3 in jsonobject5.keys)
			{
				JSONObject jsonobject6 = jsonobject5.GetJSONObject(name3);
				if (jsonobject6 != null && !jsonobject6.IsEmpty)
				{
					BattleStageSaveDeadEnemyItem item3 = new BattleStageSaveDeadEnemyItem();
					item3.WorldEnemyId = jsonobject6.GetInt("id", 0);
					item3.PositionId = jsonobject6.GetInt("pos", 0);
					this.m_battleStageSaveDeadEnemyInfoList.Add(item3);
				}
			}
		}
	}

	/// <summary>
	/// Same field layout as the parameterless constructor, but sub-objects are read by position
	/// index instead of by key name.
	/// </summary>
	public BattleStageSaveInfo(JSONObject json)
	{
		this.BattleStageSaveFlag = false;
		this.m_battleStageSaveId = 0;
		this.m_battleStageSaveWave = -1;
		this.m_battleStageSaveMana = 0;
		this.m_battleStageSaveExp = 0;
		this.m_battleStageSaveArtifactRockReduceNum = 0;
		this.m_battleStageSaveRockFlag = false;
		this.m_battleStageSaveRockInfoList = new List<Vector2>();
		this.m_battleStageSaveRockInfoList.Clear();
		this.m_battleStageSaveEnemyInfoList = new List<BattleStageSaveEnemyItem>();
		this.m_battleStageSaveEnemyInfoList.Clear();
		this.m_battleStageSaveDeadEnemyInfoList = new List<BattleStageSaveDeadEnemyItem>();
		this.m_battleStageSaveDeadEnemyInfoList.Clear();
		// A null input returns early, leaving the defaults: wave -1, other numbers 0, empty lists
		// and both flags false.
		if (json == null)
		{
			return;
		}
		this.m_battleStageSaveId = json.GetInt("stageId", 0);
		this.m_battleStageSaveWave = json.GetInt("wave", -1);
		this.m_battleStageSaveMana = json.GetInt("mana", 0);
		this.m_battleStageSaveExp = json.GetInt("exp", 0);
		this.m_battleStageSaveArtifactRockReduceNum = json.GetInt("afRockNum", 0);
		JSONObject jsonobject = json.GetJSONObject("rockData");
		if (jsonobject != null)
		{
			// Iterates by index up to Count; empty entries are skipped, so list positions need not
			// match JSON positions.
			for (int i = 0; i < jsonobject.Count; i++)
			{
				if (!jsonobject[i].IsEmpty)
				{
					Vector2 item = default(Vector2);
					item.x = (float)jsonobject[i].GetInt("x", 0);
					item.y = (float)jsonobject[i].GetInt("y", 0);
					this.m_battleStageSaveRockInfoList.Add(item);
				}
			}
			// As in the key-based path, the rock flag means "rockData was present", not "at least
			// one rock was loaded".
			this.m_battleStageSaveRockFlag = true;
		}
		JSONObject jsonobject2 = json.GetJSONObject("enemyData");
		if (jsonobject2 != null)
		{
			for (int j = 0; j < jsonobject2.Count; j++)
			{
				if (!jsonobject2[j].IsEmpty)
				{
					BattleStageSaveEnemyItem item2 = new BattleStageSaveEnemyItem();
					item2.WorldEnemyId = jsonobject2[j].GetInt("id", 0);
					item2.Hp = jsonobject2[j].GetInt("hp", 0);
					item2.PositionId = jsonobject2[j].GetInt("pos", 0);
					item2.Revive = jsonobject2[j].GetInt("rev", 0);
					item2.Call = jsonobject2[j].GetInt("call", 0);
					this.m_battleStageSaveEnemyInfoList.Add(item2);
				}
			}
		}
		JSONObject jsonobject3 = json.GetJSONObject("deadEnemyData");
		if (jsonobject3 != null)
		{
			for (int k = 0; k < jsonobject3.Count; k++)
			{
				if (!jsonobject3[k].IsEmpty)
				{
					BattleStageSaveDeadEnemyItem item3 = new BattleStageSaveDeadEnemyItem();
					item3.WorldEnemyId = jsonobject3[k].GetInt("id", 0);
					item3.PositionId = jsonobject3[k].GetInt("pos", 0);
					this.m_battleStageSaveDeadEnemyInfoList.Add(item3);
				}
			}
		}
		// Set last, so it is true only when parsing reached the end. That is always the case for
		// non-null input, whatever sub-objects were missing.
		this.BattleStageSaveFlag = true;
	}

	public bool BattleStageSaveFlag
	{
		get
		{
			return this.m_battleStageSaveFlag;
		}
		set
		{
			this.m_battleStageSaveFlag = value;
		}
	}

	public int BattleStageSaveId
	{
		get
		{
			return this.m_battleStageSaveId;
		}
		set
		{
			this.m_battleStageSaveId = value;
		}
	}

	public int BattleStageSaveWave
	{
		get
		{
			return this.m_battleStageSaveWave;
		}
		set
		{
			this.m_battleStageSaveWave = value;
		}
	}

	public int BattleStageSaveMana
	{
		get
		{
			return this.m_battleStageSaveMana;
		}
		set
		{
			this.m_battleStageSaveMana = value;
		}
	}

	public int BattleStageSaveExp
	{
		get
		{
			return this.m_battleStageSaveExp;
		}
		set
		{
			this.m_battleStageSaveExp = value;
		}
	}

	public int BattleStageSaveArtifactRockReduceNum
	{
		get
		{
			return this.m_battleStageSaveArtifactRockReduceNum;
		}
		set
		{
			this.m_battleStageSaveArtifactRockReduceNum = value;
		}
	}

	public bool BattleStageSaveRockFlag
	{
		get
		{
			return this.m_battleStageSaveRockFlag;
		}
		set
		{
			this.m_battleStageSaveRockFlag = value;
		}
	}

	public List<Vector2> BattleStageSaveRockInfoList
	{
		get
		{
			return this.m_battleStageSaveRockInfoList;
		}
		set
		{
			this.m_battleStageSaveRockInfoList = value;
		}
	}

	public List<BattleStageSaveEnemyItem> BattleStageSaveEnemyInfoList
	{
		get
		{
			return this.m_battleStageSaveEnemyInfoList;
		}
		set
		{
			this.m_battleStageSaveEnemyInfoList = value;
		}
	}

	public List<BattleStageSaveDeadEnemyItem> BattleStageSaveDeadEnemyInfoList
	{
		get
		{
			return this.m_battleStageSaveDeadEnemyInfoList;
		}
		set
		{
			this.m_battleStageSaveDeadEnemyInfoList = value;
		}
	}
}
