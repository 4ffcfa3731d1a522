/// <summary>
/// Debug request builders that register a debug request id, some adding refresh requests to the
/// same APIRequest, plus matching update handlers. Only the world clear handler acts on its result:
/// it drops the cached world map data so it is built again.
/// </summary>
public class APIAccessForDebug {
	public APIAccessForDebug(){
	}

	// Recover All Life
	public static void setRequestOnline_DEBUG_LIFE_RECOVER( APIRequest request, APIAccessParameter param ){
		request.SetRequestId(APIRequest.REQUEST_ID.DEBUG_RECOVER_ALL_LIFE, false);
		// User info is requested in the same APIRequest, after the recovery id.
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO, false);
	}

	// Monster Aquire
	public static void setRequestOnline_DEBUG_MONSTER_AQUIRE( APIRequest request, APIAccessParameter param ){
		request.SetRequestId(APIRequest.REQUEST_ID.DEBUG_RECOVER_ALL_MONSTER, false);
	}

	// Monster Stat Max Aquire
	public static void setRequestOnline_DEBUG_MAX_STAT_MONSTER_ACQUIRE( APIRequest request, APIAccessParameter param ){
		request.SetRequestId(APIRequest.REQUEST_ID.DEBUG_RECOVER_ALL_MAX_STAT_MONSTER, false);
	}

	// World Clear
	public static void setRequestOnline_DEBUG_WORLD_CLEAR( APIRequest request, APIAccessParameter param ){
		request.SetRequestId(APIRequest.REQUEST_ID.DEBUG_RECOVER_ALL_STAGE, false);

		APIAccessForWorld.setRequestOnline_COMMON_WORLD_GET_DUNGEON_INFO(request, -1, -1);
		// The dungeon info refresh passes -1 for both ids, and the map action info is requested
		// for the world currently selected in master data.
		request.AddRequestParam("worldId", masterDataManager.Instance.worldQuestData.GetCurrentWorld());
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_WORLD_MAP_ACTION_INFO, false);
	}

	// Soul Agete
	public static void setRequestOnline_DEBUG_SOUL_AQUIRE( APIRequest request, APIAccessParameter param ){
        request.AddRequestParam("monsterId", param.m_nMonsterTargetId);
        // The soul amount comes from m_nSphereId, and the user's monsters are fetched again in the
        // same request.
        request.AddRequestParam("addSoul", param.m_nSphereId);
        request.SetRequestId(APIRequest.REQUEST_ID.DEBUG_RECOVER_ALL_SOUL, false);
        request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_MONSTER, false);
    }

	public static void updateOnline_DEBUG_LIFE_RECOVER( APIRequestResult result ){
	}

	public static void updateOnline_DEBUG_MONSTER_AQUIRE( APIRequestResult result ){
	}

	public static void updateOnline_DEBUG_WORLD_CLEAR( APIRequestResult result ){
		// Both the world and its data manager are destroyed instead of being patched with the
		// clear result.
		WorldMapDataManager.Instance.DestroyWorld();
		WorldMapDataManager.Instance.DestroyDataManager();
	}

	// Soul Agete
	public static void updateOnline_DEBUG_SOUL_AQUIRE( APIRequestResult result ){
	}
}
