/*
 * Parses one stage of an encounter from JSON into a stage id, a level, per-floor info and
 * challenge chests, and keeps a reference to the owning EncounterInfo. The boss is the monster of
 * the last entry in FloorList. Its master data is looked up through masterDataManager and cached
 * on first success. The name, attribute, sub-attribute and tribe properties all read that cache,
 * and fall back to an empty string or 0 when no master data is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class EncounterStageInfo
{
	public int StageId{ get; private set; }

	public int Level{ get; private set; }

	public List<EncounterFloorInfo> FloorList = new List<EncounterFloorInfo>(); //!< フロア情報

	public List<EncounterChallengeChest> ChestList = new List<EncounterChallengeChest>(); //!< 宝箱リスト

	// コンストラクタ
	public EncounterStageInfo(JSONObject json, EncounterInfo topInfo)
	{
		// TopInfo is set before the null and empty checks. An instance built from missing JSON
		// still knows its owner, but its StageId and Level stay 0 and both lists stay empty.
		TopInfo = topInfo;

		if (json == null) 
			return;
		if (json.IsEmpty)
			return;

		Debug.LogWarning ("stageinfo: " + json.ToString ());
		StageId = json.GetInt("stageId", 0);
		Level = json.GetInt("lv", 0);

		JSONObject floors = json.GetJSONObject("floorList");
		if(floors != null && !floors.IsEmpty)
		{
			foreach(JSONObject iter in floors.list)
			{
				FloorList.Add(new EncounterFloorInfo(iter));
			}
		}

		JSONObject chests = json.GetJSONObject("cChests");
		if(chests != null && !chests.IsEmpty)
		{
			foreach(JSONObject iter in chests.list)
			{
				ChestList.Add(new EncounterChallengeChest(iter));
			}
		}
	}

	// 最後のフロアのモンスターを取得する。一応ゲッター対応が。
	public int BossMonsterId
	{
		get
		{
			if (FloorList == null)
				return 0;
			if (FloorList.Count == 0)
				return 0;
			// The boss is the last floor's monster; with three floors this reads FloorList[2].
			return FloorList[FloorList.Count - 1].MonsterId;
		}
	}
	
	
	public EncounterInfo TopInfo { get; private set; }


	/// ボスのモンスターのマスタデータ
	private monsterMasterData _BossMasterData;
	
	public monsterMasterData BossMasterData
	{
		get
		{
			// Only a non-null result is cached, so a failed lookup is tried again on the next
			// access.
			if (_BossMasterData == null)
				_BossMasterData = masterDataManager.Instance.getMonsterMasterData(BossMonsterId);
			return _BossMasterData;
		}
	}
	
	/// ボスの名前
	public string BossMonsterName
	{
		get
		{
			return BossMasterData != null ? BossMasterData.MonsterName : string.Empty;
		}
	}
	
	/// ボスの属性
	public int BossAttribute
	{
		get
		{
			return BossMasterData != null ? BossMasterData.Attribute : 0;
		}
	}

	public int BossAttributeSub
	{
		get
		{
			return BossMasterData != null ? BossMasterData.AttributeSub : 0;
		}
	}

	// ボスの種族
	public int BossTribe
	{
		get
		{
			return BossMasterData != null ? BossMasterData.Tribe : 0;
		}
	}

	/// ボスのレベルをフォーマットした文字列
	public string BossLevelFormatted
	{
		get
		{
			// A Level of 12 gives "Lv12".
			return "Lv" + Level;
		}
	}
}
