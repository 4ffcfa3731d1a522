/*
 * Parses one dungeon floor: its id, number, type, exp and board form, the enemy list with one
 * asset bundle per enemy, per-floor missions and a gimmick. CreateDungeonFloor then builds a
 * DungeonFloor. It looks up the floor's start and end message ids in master data and tags each
 * converted monster with the floor number.
 */
using System;
using System.Collections.Generic;
using MasterDataTable;

public class response_WORLD_START_DUNGEON_FLOOR : responseBase
{
	public int floorId;
	public int floorNum;
	public int floorType;
	public int exp;
	public string puzzle_board_form;
	public response_WORLD_START_DUNGEON_FLOOR_MONSTER[] enemy;
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();
	public BattleFloorGimmick battleFloorGimmick;
	//ステージごとのミッションを追加
	public List<BattleFloorMission> battleFloorMissionList = new List<BattleFloorMission>();

	public response_WORLD_START_DUNGEON_FLOOR(JSONObject json)
	{
		this.floorId = json.GetInt("floorId", 0);
		this.floorNum = json.GetInt("floorNum", 0);
		this.floorType = json.GetInt("floorType", 0);
		this.exp = json.GetInt("exp", 0);
		this.puzzle_board_form = json.GetString("puzzleBoardForm", string.Empty);
		JSONObject enemyJson = json.GetJSONObject("enemy");
		// Enemies failing the IsProperArray check with monsterId give an empty array, so
		// CreateDungeonFloor can read enemy.Length directly.
		if (enemyJson.IsProperArray("monsterId"))
		{
			this.enemy = new response_WORLD_START_DUNGEON_FLOOR_MONSTER[enemyJson.Count];
			for (int i = 0; i < enemyJson.Count; i++)
			{
				this.enemy[i] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER(enemyJson[i]);
				JSONObject enemyAssetJson = enemyJson[i].GetJSONObject("assetbundle");
				// Enemy asset entries are added in enemy order, one for each enemy, built from its
				// assetbundle object.
				this.assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(enemyAssetJson, false, 0));
			}
		}
		else
		{
			this.enemy = new response_WORLD_START_DUNGEON_FLOOR_MONSTER[0];
		}
		//ステージごとのミッションを追加
		this.battleFloorMissionList.Clear();
		JSONObject missionJson = json.GetJSONObject("floorMission");
		// Missions are read by index. A missing, "null" or empty floorMission section leaves the
		// list empty.
		if (missionJson != null && missionJson.ToString() != "null" && !missionJson.IsEmpty)
		{
			for (var j = 0; j < missionJson.Count; j++)
			{
				this.battleFloorMissionList.Add(new BattleFloorMission(missionJson[j]));
			}
		}
		//ステージギミック
		JSONObject gimmickJson = json.GetJSONObject("gimmick");
		// battleFloorGimmick is never left null: absent, "null" or empty data builds it from null.
		if (gimmickJson != null && gimmickJson.ToString() != "null" && !gimmickJson.IsEmpty)
		{
			this.battleFloorGimmick = new BattleFloorGimmick(gimmickJson);
		}
		else
		{
			this.battleFloorGimmick = new BattleFloorGimmick(null);
		}
	}

	public DungeonFloor CreateDungeonFloor()
	{
		DungeonFloor dungeonFloor = new DungeonFloor();
		dungeonFloor.FloorId = this.floorId;
		dungeonFloor.FloorNo = this.floorNum;
		dungeonFloor.FloorType = (DungeonFloor.TYPE)this.floorType;
		dungeonFloor.Exp = this.exp;
		dungeonFloor.Puzzle_board_form = this.puzzle_board_form;
		// Uses two passes over the message ids. The first counts type 1 and type 2 messages to
		// size the arrays; the second fills them in master-data order. Ids with no master data, or
		// with another type, are dropped. Example: ids [10, 11, 12] with types 1, 2, 1 give
		// StartMessageIds [10, 12] and EndMessageIds [11].
		int[] messageIds = masterDataManager.Instance.getWorldDungeonFloorMessageIdsByWorldDungeonFloorId(this.floorId);
		int startCount = 0;
		int endCount = 0;
		for (int i = 0; i < messageIds.Length; i++)
		{
			WorldDungeonFloorMessageMasterData messageData = masterDataManager.Instance.getWorldDungeonFloorMessageMasterData(messageIds[i]);
			if (messageData != null)
			{
				if (messageData.Type == 1)
				{
					startCount++;
				}
				else if (messageData.Type == 2)
				{
					endCount++;
				}
			}
		}
		int startIndex = 0;
		int endIndex = 0;
		int[] startMessageIds = new int[startCount];
		int[] endMessageIds = new int[endCount];
		for (int j = 0; j < messageIds.Length; j++)
		{
			WorldDungeonFloorMessageMasterData messageData2 = masterDataManager.Instance.getWorldDungeonFloorMessageMasterData(messageIds[j]);
			if (messageData2 != null)
			{
				if (messageData2.Type == 1)
				{
					startMessageIds[startIndex++] = messageIds[j];
				}
				else if (messageData2.Type == 2)
				{
					endMessageIds[endIndex++] = messageIds[j];
				}
			}
		}
		dungeonFloor.StartMessageIds = startMessageIds;
		dungeonFloor.EndMessageIds = endMessageIds;
		DungeonFloorMonster[] monsters = new DungeonFloorMonster[this.enemy.Length];
		for (int k = 0; k < this.enemy.Length; k++)
		{
			monsters[k] = this.enemy[k].CreateDungeonFloorMonster();
			// The floor number comes from this floor's floorNum, not from the enemy JSON.
			monsters[k].FloorNo = this.floorNum;
		}
		dungeonFloor.Monsters = monsters;
		//ステージごとのミッションを追加
		dungeonFloor.BattleFloorMissionList = this.battleFloorMissionList;
		//ステージギミック
		dungeonFloor.BattleFloorGimmickInfo = this.battleFloorGimmick;
		return dungeonFloor;
	}
}
