/*
 * Routes map operations to the data manager of the current world. World 2 goes to
 * TowerMapDataManager, WorldQuestData.ASTRAL_WORLD_ID goes to AstralMapDataManager, and every
 * other world goes to WorldMapDataManager. The current world is read from worldQuestData, so
 * ChangeScreenMap must set it before the lookups here can return the new world's manager or map.
 */
using UnityEngine;
using System.Collections.Generic;

// ワールド（1:ワールドマップ 2:塔 3:アストラル）ごとのマップデータ管理（WorldMapDataManager / TowerMapDataManager / AstralMapDataManager）の窓口
public class WorldMapManager
{
	// ワールドID（サーバーの worldId）
	public enum WorldID
	{
		NORMAL = 1,		// ワールドマップ
	}

	const int TOWER_WORLD_ID = 2;

	// マップを破棄している間 true（ワールド移動の画面が消えたら false にします）
	public static bool WorldMapResetFlg = false;

	// 今いるワールドのID
	public static int GetCurrentWorldId()
	{
		return masterDataManager.Instance.worldQuestData.GetCurrentWorld();
	}

	// ステージのあるワールドのID
	public static int GetWorldId(int stageId)
	{
		WorldStageMasterData stage = masterDataManager.Instance.getWorldStageMasterData(stageId);
		// Astral stages are recognised by an area ID between ASTRAL_SPIRIT and ASTRAL_GOD
		// inclusive; this test comes before the tower test.
		if (stage != null &&
			stage.WorldAreaID >= (int)WorldQuestData.WORLD_AREA.ASTRAL_SPIRIT &&
			stage.WorldAreaID <= (int)WorldQuestData.WORLD_AREA.ASTRAL_GOD)
		{
			return WorldQuestData.ASTRAL_WORLD_ID;
		}
		// 塔のステージはマスターの種類でわかる（塔イベント情報は塔マップの返答が来るまで空）
		if (stage != null && (stage.Type == (int)WorldStageMasterData.STAGE_TYPE.TOWER || stage.Type == (int)WorldStageMasterData.STAGE_TYPE.TOWER_SPECIAL_STAGE))
		{
			return TOWER_WORLD_ID;
		}
		// Any other stage, including one missing from the master data, is resolved by the event
		// lookup.
		return masterDataManager.Instance.worldQuestData.GetWorldIdByStageIdForEvent(stageId);
	}

	// 今いるワールドのマップデータ管理
	static IWorldMapDataManager GetNowDataManager()
	{
		// Any world ID without a case falls through to the world map manager.
		switch (GetCurrentWorldId())
		{
		case TOWER_WORLD_ID:
			return TowerMapDataManager.Instance;
		case WorldQuestData.ASTRAL_WORLD_ID:
			return AstralMapDataManager.Instance;
		}
		return WorldMapDataManager.Instance;
	}

	// 今いるワールドのマップ（まだ作られていなければ null）
	public static WorldMap GetNowWorldMap()
	{
		GameObject map;
		switch (GetCurrentWorldId())
		{
		case TOWER_WORLD_ID:
			// IsCreated is checked before Instance is used, so a manager that has not been created
			// gives null. The world map manager returns the WorldMap directly, while the others
			// return a GameObject that is searched for the component.
			map = TowerMapDataManager.IsCreated ? TowerMapDataManager.Instance.TowerMap : null;
			break;
		case WorldQuestData.ASTRAL_WORLD_ID:
			map = AstralMapDataManager.IsCreated ? AstralMapDataManager.Instance.AstralMap : null;
			break;
		default:
			return WorldMapDataManager.IsCreated ? WorldMapDataManager.Instance.GetWorldMap() : null;
		}
		return map != null ? map.GetComponent<WorldMap>() : null;
	}

	// 今いるワールドのマップのアセットを読み終えたか
	public static bool CheckAssetsNowMap()
	{
		switch (GetCurrentWorldId())
		{
		case TOWER_WORLD_ID:
			// Unlike GetNowWorldMap, this uses Instance without an IsCreated check.
			return TowerMapDataManager.Instance.IsFinishedLoadingAssets();
		case WorldQuestData.ASTRAL_WORLD_ID:
			return AstralMapDataManager.Instance.IsFinishedLoadingAssets();
		}
		return WorldMapDataManager.Instance.IsFinishedLoadingAssets();
	}

	// 今いるワールドのマップ（パス情報）を読み終えたか
	public static bool IsNowWorldMapLoaded()
	{
		return GetNowDataManager().IsWorldMapLoaded();
	}

	// サーバーから返ったマップ情報を、そのワールドのマップデータ管理に渡します（ワールド1 は response_WORLD_MAP_ACTION_INFO が読みます）
	public static void LoadMapResponse(int worldId, JSONObject json, int areaId)
	{
		switch (worldId)
		{
		case TOWER_WORLD_ID:
			TowerMapDataManager.Instance.LoadMapDataFromJson(json);
			break;
		case WorldQuestData.ASTRAL_WORLD_ID:
			AstralMapDataManager.Instance.LoadMapDataFromJson(json, areaId);
			break;
		default:
			Debug.LogWarning("WorldMapManager.LoadMapResponse: no map data for world " + worldId);
			break;
		}
	}

	// ワールドを移って、その画面に切り替えます（areaId はアストラルのエリア）
	public static void ChangeScreenMap(int worldId, int areaId)
	{
		masterDataManager.Instance.worldQuestData.SetCurrentWorld(worldId);
		// An area ID of 0 or less keeps the astral area that was selected before.
		if (worldId == WorldQuestData.ASTRAL_WORLD_ID && areaId > 0)
		{
			QuestManager.Instance.AstralSelectArea = (WorldQuestData.WORLD_AREA)areaId;
		}
		WorldMapStaticInterface.ChangeScreenToCurrentWorld();
	}

	// クエストを始めたマスを、そのワールドの最後にいた位置として記録します
	public static void SetPathProgress(int stageId, MapObject mapObject)
	{
		int worldId = GetWorldId(stageId);
		// The world comes from the stage, not from the current world, so progress is stored in the
		// stage's own world. Only the normal world uses the map object, and it falls back to the
		// stage ID when the object is null.
		if (worldId == TOWER_WORLD_ID)
		{
			TowerMapDataManager.Instance.SetLastPathAndProgress(stageId);
		}
		else if (worldId == WorldQuestData.ASTRAL_WORLD_ID)
		{
			AstralMapDataManager.Instance.SetLastPathAndProgress(stageId);
		}
		else if (mapObject != null)
		{
			WorldMapDataManager.Instance.SetLastPathAndProgress(mapObject);
		}
		else
		{
			WorldMapDataManager.Instance.SetLastPathAndProgress(stageId);
		}
	}
}
