/*
 * Builds the table that Lua scripts receive for this binding. Each getter, setter and the
 * constructor are bound under string names, the table becomes its own __index, and five nested
 * groups of integer constants are attached. All work is done through the passed ILuaState's stack,
 * and every step relies on the library table sitting directly beneath whatever was pushed last.
 * Each push is matched by a later SetField that pops it, so when the method returns, the stack is
 * exactly one slot taller than on entry. That slot holds the library table, and the return value
 * of 1 tells Lua to take it as the single result.
 */
using UniLua;

using SELLEVIK.Zenbevan.Script;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule
{
    /// <summary>
    /// This registers the module with a Lua state. It leaves exactly one value, the library table,
    /// on the stack for the caller. The table holds the parameter accessors, the constructor, and
    /// the nested constant groups PVP_REQUEST_TYPE, RESERVE_STATUS, PVP_REASON_TYPE,
    /// PUZZLE_LOG_DETAIL and PUZZLE_LOG_COUNT.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Each string is the name Lua scripts use to call the paired C# function. A typo or rename
        // here breaks the scripts without any compile error, since the lookup is by string.
        // Getters and setters are listed in pairs per parameter, and "New" is exposed as the
        // constructor backed by __New.
        NameFuncPair[] array = new NameFuncPair[]
        {
            new NameFuncPair("Get_m_oStrNewPlayerName", Get_m_oStrNewPlayerName),
            new NameFuncPair("Set_m_oStrNewPlayerName", Set_m_oStrNewPlayerName),
            new NameFuncPair("Get_m_nItemIdForConsume", Get_m_nItemIdForConsume),
            new NameFuncPair("Set_m_nItemIdForConsume", Set_m_nItemIdForConsume),
            new NameFuncPair("Get_m_nItemNumForConsume", Get_m_nItemNumForConsume),
            new NameFuncPair("Set_m_nItemNumForConsume", Set_m_nItemNumForConsume),
            new NameFuncPair("Get_m_nInformationId", Get_m_nInformationId),
            new NameFuncPair("Set_m_nInformationId", Set_m_nInformationId),
            new NameFuncPair("Get_m_nPresentRecieveType", Get_m_nPresentRecieveType),
            new NameFuncPair("Set_m_nPresentRecieveType", Set_m_nPresentRecieveType),
            new NameFuncPair("Get_m_naPresentRecieveIds", Get_m_naPresentRecieveIds),
            new NameFuncPair("Set_m_naPresentRecieveIds", Set_m_naPresentRecieveIds),
            new NameFuncPair("Get_m_nAlbumPresentRewardId", Get_m_nAlbumPresentRewardId),
            new NameFuncPair("Set_m_nAlbumPresentRewardId", Set_m_nAlbumPresentRewardId),
            new NameFuncPair("Get_m_oStrTransferCode", Get_m_oStrTransferCode),
            new NameFuncPair("Set_m_oStrTransferCode", Set_m_oStrTransferCode),
            new NameFuncPair("Get_m_oStrTransferUserCode", Get_m_oStrTransferUserCode),
            new NameFuncPair("Set_m_oStrTransferUserCode", Set_m_oStrTransferUserCode),
            new NameFuncPair("Get_m_oStrPreRegisterCode", Get_m_oStrPreRegisterCode),
            new NameFuncPair("Set_m_oStrPreRegisterCode", Set_m_oStrPreRegisterCode),
            new NameFuncPair("Get_m_oStrCampaignCode", Get_m_oStrCampaignCode),
            new NameFuncPair("Set_m_oStrCampaignCode", Set_m_oStrCampaignCode),
            new NameFuncPair("Get_m_reloadInfo", Get_m_reloadInfo),
            new NameFuncPair("Set_m_reloadInfo", Set_m_reloadInfo),
            new NameFuncPair("Get_m_nTransferUserId", Get_m_nTransferUserId),
            new NameFuncPair("Set_m_nTransferUserId", Set_m_nTransferUserId),
            new NameFuncPair("Get_m_nMonsterTargetId", Get_m_nMonsterTargetId),
            new NameFuncPair("Set_m_nMonsterTargetId", Set_m_nMonsterTargetId),
            new NameFuncPair("Get_m_nMonsterId", Get_m_nMonsterId),
            new NameFuncPair("Set_m_nMonsterId", Set_m_nMonsterId),
            new NameFuncPair("Get_m_nMonsterIdForFusionPartner", Get_m_nMonsterIdForFusionPartner),
            new NameFuncPair("Set_m_nMonsterIdForFusionPartner", Set_m_nMonsterIdForFusionPartner),
            new NameFuncPair("Get_m_naMonsterIdsForConsume", Get_m_naMonsterIdsForConsume),
            new NameFuncPair("Set_m_naMonsterIdsForConsume", Set_m_naMonsterIdsForConsume),
            new NameFuncPair("Get_m_naMonsterIdsForSynergyMonster", Get_m_naMonsterIdsForSynergyMonster),
            new NameFuncPair("Set_m_naMonsterIdsForSynergyMonster", Set_m_naMonsterIdsForSynergyMonster),
            new NameFuncPair("Get_m_nMonsterAlbumUserId", Get_m_nMonsterAlbumUserId),
            new NameFuncPair("Set_m_nMonsterAlbumUserId", Set_m_nMonsterAlbumUserId),
            new NameFuncPair("Get_m_nMonsterPartyDefaultNo", Get_m_nMonsterPartyDefaultNo),
            new NameFuncPair("Set_m_nMonsterPartyDefaultNo", Set_m_nMonsterPartyDefaultNo),
            new NameFuncPair("Get_m_naMonsterPartyNos", Get_m_naMonsterPartyNos),
            new NameFuncPair("Set_m_naMonsterPartyNos", Set_m_naMonsterPartyNos),
            new NameFuncPair("Get_m_naaMonsterIdsForPartys", Get_m_naaMonsterIdsForPartys),
            new NameFuncPair("Set_m_naaMonsterIdsForPartys", Set_m_naaMonsterIdsForPartys),
            new NameFuncPair("Get_m_nMonsterFavoriteFlag", Get_m_nMonsterFavoriteFlag),
            new NameFuncPair("Set_m_nMonsterFavoriteFlag", Set_m_nMonsterFavoriteFlag),
            new NameFuncPair("Get_m_nSphereId", Get_m_nSphereId),
            new NameFuncPair("Set_m_nSphereId", Set_m_nSphereId),
            new NameFuncPair("Get_m_nSecretAbilityId", Get_m_nSecretAbilityId),
            new NameFuncPair("Set_m_nSecretAbilityId", Set_m_nSecretAbilityId),
            new NameFuncPair("Get_m_nUseCrystals", Get_m_nUseCrystals),
            new NameFuncPair("Set_m_nUseCrystals", Set_m_nUseCrystals),
            new NameFuncPair("Get_m_nExtendDeckNum", Get_m_nExtendDeckNum),
            new NameFuncPair("Set_m_nExtendDeckNum", Set_m_nExtendDeckNum),
            new NameFuncPair("Get_m_nSoulNum", Get_m_nSoulNum),
            new NameFuncPair("Set_m_nSoulNum", Set_m_nSoulNum),
            new NameFuncPair("Get_m_nSoulBerryId", Get_m_nSoulBerryId),
            new NameFuncPair("Set_m_nSoulBerryId", Set_m_nSoulBerryId),
            new NameFuncPair("Get_m_nKyoukaAddMonsterExp", Get_m_nKyoukaAddMonsterExp),
            new NameFuncPair("Set_m_nKyoukaAddMonsterExp", Set_m_nKyoukaAddMonsterExp),
            new NameFuncPair("Get_m_naaPvpMyFloorUserMonsterIds", Get_m_naaPvpMyFloorUserMonsterIds),
            new NameFuncPair("Set_m_naaPvpMyFloorUserMonsterIds", Set_m_naaPvpMyFloorUserMonsterIds),
            new NameFuncPair("Get_m_nPvpUserId", Get_m_nPvpUserId),
            new NameFuncPair("Set_m_nPvpUserId", Set_m_nPvpUserId),
            new NameFuncPair("Get_m_nPvpDeckNo", Get_m_nPvpDeckNo),
            new NameFuncPair("Set_m_nPvpDeckNo", Set_m_nPvpDeckNo),
            new NameFuncPair("Get_m_nPvpReachFloor", Get_m_nPvpReachFloor),
            new NameFuncPair("Set_m_nPvpReachFloor", Set_m_nPvpReachFloor),
            new NameFuncPair("Get_m_nPvpBeatMonsterNum", Get_m_nPvpBeatMonsterNum),
            new NameFuncPair("Set_m_nPvpBeatMonsterNum", Set_m_nPvpBeatMonsterNum),
            new NameFuncPair("Get_m_naaPvpDefeatMonsterFlags", Get_m_naaPvpDefeatMonsterFlags),
            new NameFuncPair("Set_m_naaPvpDefeatMonsterFlags", Set_m_naaPvpDefeatMonsterFlags),
            new NameFuncPair("Get_m_nPvpAPIType", Get_m_nPvpAPIType),
            new NameFuncPair("Set_m_nPvpAPIType", Set_m_nPvpAPIType),
            new NameFuncPair("Get_m_nPvpType", Get_m_nPvpType),
            new NameFuncPair("Set_m_nPvpType", Set_m_nPvpType),
            new NameFuncPair("Get_m_nPvpPassword", Get_m_nPvpPassword),
            new NameFuncPair("Set_m_nPvpPassword", Set_m_nPvpPassword),
            new NameFuncPair("Get_m_nPvpBattleId", Get_m_nPvpBattleId),
            new NameFuncPair("Set_m_nPvpBattleId", Set_m_nPvpBattleId),
            new NameFuncPair("Get_m_nPvpRoomId", Get_m_nPvpRoomId),
            new NameFuncPair("Set_m_nPvpRoomId", Set_m_nPvpRoomId),
            new NameFuncPair("Get_m_nPvpBattleResult", Get_m_nPvpBattleResult),
            new NameFuncPair("Set_m_nPvpBattleResult", Set_m_nPvpBattleResult),
            new NameFuncPair("Get_m_nPvpReasonType", Get_m_nPvpReasonType),
            new NameFuncPair("Set_m_nPvpReasonType", Set_m_nPvpReasonType),
            new NameFuncPair("Get_m_nPvpBattleClearTurn", Get_m_nPvpBattleClearTurn),
            new NameFuncPair("Set_m_nPvpBattleClearTurn", Set_m_nPvpBattleClearTurn),
            new NameFuncPair("Get_m_nPvpBattleMaxDamage", Get_m_nPvpBattleMaxDamage),
            new NameFuncPair("Set_m_nPvpBattleMaxDamage", Set_m_nPvpBattleMaxDamage),
            new NameFuncPair("Get_m_nPvpBattleTotalDamage", Get_m_nPvpBattleTotalDamage),
            new NameFuncPair("Set_m_nPvpBattleTotalDamage", Set_m_nPvpBattleTotalDamage),
            new NameFuncPair("Get_m_nPvpBattleCrushMonsterIds", Get_m_nPvpBattleCrushMonsterIds),
            new NameFuncPair("Set_m_nPvpBattleCrushMonsterIds", Set_m_nPvpBattleCrushMonsterIds),
            new NameFuncPair("Get_m_naPvpBattleClearUserList", Get_m_naPvpBattleClearUserList),
            new NameFuncPair("Set_m_naPvpBattleClearUserList", Set_m_naPvpBattleClearUserList),
            new NameFuncPair("Get_m_nWorldId", Get_m_nWorldId),
            new NameFuncPair("Set_m_nWorldId", Set_m_nWorldId),
            new NameFuncPair("Get_m_nWorldDungeonIdForStart", Get_m_nWorldDungeonIdForStart),
            new NameFuncPair("Set_m_nWorldDungeonIdForStart", Set_m_nWorldDungeonIdForStart),
            new NameFuncPair("Get_m_nWorldOverrideNeedLife", Get_m_nWorldOverrideNeedLife),
            new NameFuncPair("Set_m_nWorldOverrideNeedLife", Set_m_nWorldOverrideNeedLife),
            new NameFuncPair("Get_m_nWorldDungeonIdForResult", Get_m_nWorldDungeonIdForResult),
            new NameFuncPair("Set_m_nWorldDungeonIdForResult", Set_m_nWorldDungeonIdForResult),
            new NameFuncPair("Get_m_nWorldDeckNoForStart", Get_m_nWorldDeckNoForStart),
            new NameFuncPair("Set_m_nWorldDeckNoForStart", Set_m_nWorldDeckNoForStart),
            new NameFuncPair("Get_m_nWorldDungeonBattleResult", Get_m_nWorldDungeonBattleResult),
            new NameFuncPair("Set_m_nWorldDungeonBattleResult", Set_m_nWorldDungeonBattleResult),
            new NameFuncPair("Get_m_nWorldDungeonBattleScore", Get_m_nWorldDungeonBattleScore),
            new NameFuncPair("Set_m_nWorldDungeonBattleScore", Set_m_nWorldDungeonBattleScore),
            new NameFuncPair("Get_m_nWorldDungeonBattleMaxChain", Get_m_nWorldDungeonBattleMaxChain),
            new NameFuncPair("Set_m_nWorldDungeonBattleMaxChain", Set_m_nWorldDungeonBattleMaxChain),
            new NameFuncPair("Get_m_nWorldDungeonBattleMaxCombo", Get_m_nWorldDungeonBattleMaxCombo),
            new NameFuncPair("Set_m_nWorldDungeonBattleMaxCombo", Set_m_nWorldDungeonBattleMaxCombo),
            new NameFuncPair("Get_m_nWorldDungeonBattleMaxDamage", Get_m_nWorldDungeonBattleMaxDamage),
            new NameFuncPair("Set_m_nWorldDungeonBattleMaxDamage", Set_m_nWorldDungeonBattleMaxDamage),
            new NameFuncPair("Get_m_nWorldDungeonBattleFloorReached", Get_m_nWorldDungeonBattleFloorReached),
            new NameFuncPair("Set_m_nWorldDungeonBattleFloorReached", Set_m_nWorldDungeonBattleFloorReached),
            new NameFuncPair("Get_m_nWorldDungeonIdForRanking", Get_m_nWorldDungeonIdForRanking),
            new NameFuncPair("Set_m_nWorldDungeonIdForRanking", Set_m_nWorldDungeonIdForRanking),
            new NameFuncPair("Get_m_nWorldRewardStarNum", Get_m_nWorldRewardStarNum),
            new NameFuncPair("Set_m_nWorldRewardStarNum", Set_m_nWorldRewardStarNum),
            new NameFuncPair("Get_m_nWorldDungeonClearBorderTurnFlg", Get_m_nWorldDungeonClearBorderTurnFlg),
            new NameFuncPair("Set_m_nWorldDungeonClearBorderTurnFlg", Set_m_nWorldDungeonClearBorderTurnFlg),
            new NameFuncPair("Get_m_nWorldDungeonNoContinueFlg", Get_m_nWorldDungeonNoContinueFlg),
            new NameFuncPair("Set_m_nWorldDungeonNoContinueFlg", Set_m_nWorldDungeonNoContinueFlg),
            new NameFuncPair("Get_m_nWorldDungeonUnhurtFlg", Get_m_nWorldDungeonUnhurtFlg),
            new NameFuncPair("Set_m_nWorldDungeonUnhurtFlg", Set_m_nWorldDungeonUnhurtFlg),
            new NameFuncPair("Get_m_nWorldDungeonAutoFlg", Get_m_nWorldDungeonAutoFlg),
            new NameFuncPair("Set_m_nWorldDungeonAutoFlg", Set_m_nWorldDungeonAutoFlg),
            new NameFuncPair("Get_m_nWorldDungeonLoadCount", Get_m_nWorldDungeonLoadCount),
            new NameFuncPair("Set_m_nWorldDungeonLoadCount", Set_m_nWorldDungeonLoadCount),
            new NameFuncPair("Get_m_naWorldDungeonLogCounts", Get_m_naWorldDungeonLogCounts),
            new NameFuncPair("Set_m_naWorldDungeonLogCounts", Set_m_naWorldDungeonLogCounts),
            new NameFuncPair("Get_m_naWorldDungeonLogScores", Get_m_naWorldDungeonLogScores),
            new NameFuncPair("Set_m_naWorldDungeonLogScores", Set_m_naWorldDungeonLogScores),
            new NameFuncPair("Get_m_naWorldDungeonNervous", Get_m_naWorldDungeonNervous),
            new NameFuncPair("Set_m_naWorldDungeonNervous", Set_m_naWorldDungeonNervous),
            new NameFuncPair("Get_m_bWorldDungeonMultiFlg", Get_m_bWorldDungeonMultiFlg),
            new NameFuncPair("Set_m_bWorldDungeonMultiFlg", Set_m_bWorldDungeonMultiFlg),
            new NameFuncPair("Get_m_nWorldDungeonRoomID", Get_m_nWorldDungeonRoomID),
            new NameFuncPair("Set_m_nWorldDungeonRoomID", Set_m_nWorldDungeonRoomID),
            new NameFuncPair("Get_m_naWorldDungeonClearUserList", Get_m_naWorldDungeonClearUserList),
            new NameFuncPair("Set_m_naWorldDungeonClearUserList", Set_m_naWorldDungeonClearUserList),
            new NameFuncPair("Get_m_nWorldDungeonGuestSingleMode", Get_m_nWorldDungeonGuestSingleMode),
            new NameFuncPair("Set_m_nWorldDungeonGuestSingleMode", Set_m_nWorldDungeonGuestSingleMode),
            new NameFuncPair("Get_m_nWorldDeckNoForHint", Get_m_nWorldDeckNoForHint),
            new NameFuncPair("Set_m_nWorldDeckNoForHint", Set_m_nWorldDeckNoForHint),
            new NameFuncPair("Get_m_nWorldEventId", Get_m_nWorldEventId),
            new NameFuncPair("Set_m_nWorldEventId", Set_m_nWorldEventId),
            new NameFuncPair("Get_m_nItemId", Get_m_nItemId),
            new NameFuncPair("Set_m_nItemId", Set_m_nItemId),
            new NameFuncPair("Get_m_nBoostFlg", Get_m_nBoostFlg),
            new NameFuncPair("Set_m_nBoostFlg", Set_m_nBoostFlg),
            new NameFuncPair("Get_m_nWorldAreaId", Get_m_nWorldAreaId),
            new NameFuncPair("Set_m_nWorldAreaId", Set_m_nWorldAreaId),
            new NameFuncPair("Get_m_nWorldDungeonId", Get_m_nWorldDungeonId),
            new NameFuncPair("Set_m_nWorldDungeonId", Set_m_nWorldDungeonId),
            new NameFuncPair("Get_m_nSubId", Get_m_nSubId),
            new NameFuncPair("Set_m_nSubId", Set_m_nSubId),
            new NameFuncPair("Get_m_nWorldDungeonStoneMoveFlg", Get_m_nWorldDungeonStoneMoveFlg),
            new NameFuncPair("Set_m_nWorldDungeonStoneMoveFlg", Set_m_nWorldDungeonStoneMoveFlg),
            new NameFuncPair("Get_m_nWorldDungeonClearTurnNum", Get_m_nWorldDungeonClearTurnNum),
            new NameFuncPair("Set_m_nWorldDungeonClearTurnNum", Set_m_nWorldDungeonClearTurnNum),
            new NameFuncPair("Get_m_nWorldDungeonSeed", Get_m_nWorldDungeonSeed),
            new NameFuncPair("Set_m_nWorldDungeonSeed", Set_m_nWorldDungeonSeed),
            new NameFuncPair("Get_m_nWorldDungeonPoisonPieceNum", Get_m_nWorldDungeonPoisonPieceNum),
            new NameFuncPair("Set_m_nWorldDungeonPoisonPieceNum", Set_m_nWorldDungeonPoisonPieceNum),
            new NameFuncPair("Get_m_nWorldDungeonParalysisPieceNum", Get_m_nWorldDungeonParalysisPieceNum),
            new NameFuncPair("Set_m_nWorldDungeonParalysisPieceNum", Set_m_nWorldDungeonParalysisPieceNum),
            new NameFuncPair("Get_m_nWorldDungeonConfusionPieceNum", Get_m_nWorldDungeonConfusionPieceNum),
            new NameFuncPair("Set_m_nWorldDungeonConfusionPieceNum", Set_m_nWorldDungeonConfusionPieceNum),
            new NameFuncPair("Get_m_nWorldDungeonFinalWaveTurnCount", Get_m_nWorldDungeonFinalWaveTurnCount),
            new NameFuncPair("Set_m_nWorldDungeonFinalWaveTurnCount", Set_m_nWorldDungeonFinalWaveTurnCount),
            new NameFuncPair("Get_m_nWorldDungeonUnitTotalDamage", Get_m_nWorldDungeonUnitTotalDamage),
            new NameFuncPair("Set_m_nWorldDungeonUnitTotalDamage", Set_m_nWorldDungeonUnitTotalDamage),
            new NameFuncPair("Get_m_WorldSingleEventId", Get_m_WorldSingleEventId),
            new NameFuncPair("Set_m_WorldSingleEventId", Set_m_WorldSingleEventId),
            new NameFuncPair("Get_m_nWorldDungeonRecoverSkillCount", Get_m_nWorldDungeonRecoverSkillCount),
            new NameFuncPair("Set_m_nWorldDungeonRecoverSkillCount", Set_m_nWorldDungeonRecoverSkillCount),
            new NameFuncPair("Get_m_nWorldDungeonAllCoreBreakPieceCount", Get_m_nWorldDungeonAllCoreBreakPieceCount),
            new NameFuncPair("Set_m_nWorldDungeonAllCoreBreakPieceCount", Set_m_nWorldDungeonAllCoreBreakPieceCount),
            new NameFuncPair("Get_m_nWorldDungeonAllRefreshPieceCount", Get_m_nWorldDungeonAllRefreshPieceCount),
            new NameFuncPair("Set_m_nWorldDungeonAllRefreshPieceCount", Set_m_nWorldDungeonAllRefreshPieceCount),
            new NameFuncPair("Get_m_layerId", Get_m_layerId),
            new NameFuncPair("Set_m_layerId", Set_m_layerId),
            new NameFuncPair("Get_m_nPlayType", Get_m_nPlayType),
            new NameFuncPair("Set_m_nPlayType", Set_m_nPlayType),
            new NameFuncPair("Get_m_nLobiRecStatus", Get_m_nLobiRecStatus),
            new NameFuncPair("Set_m_nLobiRecStatus", Set_m_nLobiRecStatus),
            new NameFuncPair("Get_m_oStrLobiMessage", Get_m_oStrLobiMessage),
            new NameFuncPair("Set_m_oStrLobiMessage", Set_m_oStrLobiMessage),
            new NameFuncPair("Get_m_nWorldDungeonSoloFlag", Get_m_nWorldDungeonSoloFlag),
            new NameFuncPair("Set_m_nWorldDungeonSoloFlag", Set_m_nWorldDungeonSoloFlag),
            new NameFuncPair("Get_m_bWorldDungeonGuildRaidFlg", Get_m_bWorldDungeonGuildRaidFlg),
            new NameFuncPair("Set_m_bWorldDungeonGuildRaidFlg", Set_m_bWorldDungeonGuildRaidFlg),
            new NameFuncPair("Get_m_nGachaId", Get_m_nGachaId),
            new NameFuncPair("Set_m_nGachaId", Set_m_nGachaId),
            new NameFuncPair("Get_m_nGachaPlayNum", Get_m_nGachaPlayNum),
            new NameFuncPair("Set_m_nGachaPlayNum", Set_m_nGachaPlayNum),
            new NameFuncPair("Get_m_nGachaThemeId", Get_m_nGachaThemeId),
            new NameFuncPair("Set_m_nGachaThemeId", Set_m_nGachaThemeId),
            new NameFuncPair("Get_m_bFree", Get_m_bFree),
            new NameFuncPair("Set_m_bFree", Set_m_bFree),
            new NameFuncPair("Get_m_bResume", Get_m_bResume),
            new NameFuncPair("Set_m_bResume", Set_m_bResume),
            new NameFuncPair("Get_m_nBindType", Get_m_nBindType),
            new NameFuncPair("Set_m_nBindType", Set_m_nBindType),
            new NameFuncPair("Get_m_naCampaignList", Get_m_naCampaignList),
            new NameFuncPair("Set_m_naCampaignList", Set_m_naCampaignList),
            new NameFuncPair("Get_m_cost", Get_m_cost),
            new NameFuncPair("Set_m_cost", Set_m_cost),
            new NameFuncPair("Get_m_reloadGacha", Get_m_reloadGacha),
            new NameFuncPair("Set_m_reloadGacha", Set_m_reloadGacha),
            new NameFuncPair("Get_m_gachaHeaderId", Get_m_gachaHeaderId),
            new NameFuncPair("Set_m_gachaHeaderId", Set_m_gachaHeaderId),
            new NameFuncPair("Get_m_gachaThemeId", Get_m_gachaThemeId),
            new NameFuncPair("Set_m_gachaThemeId", Set_m_gachaThemeId),
            new NameFuncPair("Get_m_gachaVer", Get_m_gachaVer),
            new NameFuncPair("Set_m_gachaVer", Set_m_gachaVer),
            new NameFuncPair("Get_m_nFriendTargetUserId", Get_m_nFriendTargetUserId),
            new NameFuncPair("Set_m_nFriendTargetUserId", Set_m_nFriendTargetUserId),
            new NameFuncPair("Get_m_naFriendTargetUserIds", Get_m_naFriendTargetUserIds),
            new NameFuncPair("Set_m_naFriendTargetUserIds", Set_m_naFriendTargetUserIds),
            new NameFuncPair("Get_m_oStrFriendCodeForSearch", Get_m_oStrFriendCodeForSearch),
            new NameFuncPair("Set_m_oStrFriendCodeForSearch", Set_m_oStrFriendCodeForSearch),
            new NameFuncPair("Get_m_inviteDialogBgId", Get_m_inviteDialogBgId),
            new NameFuncPair("Set_m_inviteDialogBgId", Set_m_inviteDialogBgId),
            new NameFuncPair("Get_m_inviteType", Get_m_inviteType),
            new NameFuncPair("Set_m_inviteType", Set_m_inviteType),
            new NameFuncPair("Get_m_nShopAssetIdForPurchase", Get_m_nShopAssetIdForPurchase),
            new NameFuncPair("Set_m_nShopAssetIdForPurchase", Set_m_nShopAssetIdForPurchase),
            new NameFuncPair("Get_m_nShopAssetIdForExchange", Get_m_nShopAssetIdForExchange),
            new NameFuncPair("Set_m_nShopAssetIdForExchange", Set_m_nShopAssetIdForExchange),
            new NameFuncPair("Get_m_nShopAgeType", Get_m_nShopAgeType),
            new NameFuncPair("Set_m_nShopAgeType", Set_m_nShopAgeType),
            new NameFuncPair("Get_m_nPurchaseNum", Get_m_nPurchaseNum),
            new NameFuncPair("Set_m_nPurchaseNum", Set_m_nPurchaseNum),
            new NameFuncPair("Get_m_nShopExchangeIdForStage", Get_m_nShopExchangeIdForStage),
            new NameFuncPair("Set_m_nShopExchangeIdForStage", Set_m_nShopExchangeIdForStage),
            new NameFuncPair("Get_m_nShopSaleCrystalItemId", Get_m_nShopSaleCrystalItemId),
            new NameFuncPair("Set_m_nShopSaleCrystalItemId", Set_m_nShopSaleCrystalItemId),
            new NameFuncPair("Get_m_productId", Get_m_productId),
            new NameFuncPair("Set_m_productId", Set_m_productId),
            new NameFuncPair("Get_m_receiptData", Get_m_receiptData),
            new NameFuncPair("Set_m_receiptData", Set_m_receiptData),
            new NameFuncPair("Get_m_signature", Get_m_signature),
            new NameFuncPair("Set_m_signature", Set_m_signature),
            new NameFuncPair("Get_m_nProfileTargetUserId", Get_m_nProfileTargetUserId),
            new NameFuncPair("Set_m_nProfileTargetUserId", Set_m_nProfileTargetUserId),
            new NameFuncPair("Get_m_nProfileTargetMonsterId", Get_m_nProfileTargetMonsterId),
            new NameFuncPair("Set_m_nProfileTargetMonsterId", Set_m_nProfileTargetMonsterId),
            new NameFuncPair("Get_m_nProfileTargetUserMonsterId", Get_m_nProfileTargetUserMonsterId),
            new NameFuncPair("Set_m_nProfileTargetUserMonsterId", Set_m_nProfileTargetUserMonsterId),
            new NameFuncPair("Get_m_oStrProfileMessage", Get_m_oStrProfileMessage),
            new NameFuncPair("Set_m_oStrProfileMessage", Set_m_oStrProfileMessage),
            new NameFuncPair("Get_m_oStrProfileComment", Get_m_oStrProfileComment),
            new NameFuncPair("Set_m_oStrProfileComment", Set_m_oStrProfileComment),
            new NameFuncPair("Get_m_nProfileFavoriteSetType", Get_m_nProfileFavoriteSetType),
            new NameFuncPair("Set_m_nProfileFavoriteSetType", Set_m_nProfileFavoriteSetType),
            new NameFuncPair("Get_m_nProfileFavoriteSetUpdateType", Get_m_nProfileFavoriteSetUpdateType),
            new NameFuncPair("Set_m_nProfileFavoriteSetUpdateType", Set_m_nProfileFavoriteSetUpdateType),
            new NameFuncPair("Get_m_nProfileCommentId", Get_m_nProfileCommentId),
            new NameFuncPair("Set_m_nProfileCommentId", Set_m_nProfileCommentId),
            new NameFuncPair("Get_m_nActivityLogCategory", Get_m_nActivityLogCategory),
            new NameFuncPair("Set_m_nActivityLogCategory", Set_m_nActivityLogCategory),
            new NameFuncPair("Get_m_nActivityLogType", Get_m_nActivityLogType),
            new NameFuncPair("Set_m_nActivityLogType", Set_m_nActivityLogType),
            new NameFuncPair("Get_m_nTutorialStep", Get_m_nTutorialStep),
            new NameFuncPair("Set_m_nTutorialStep", Set_m_nTutorialStep),
            new NameFuncPair("Get_m_nAdditionalTutorialStep", Get_m_nAdditionalTutorialStep),
            new NameFuncPair("Set_m_nAdditionalTutorialStep", Set_m_nAdditionalTutorialStep),
            new NameFuncPair("Get_m_nGuerrilaDungeonId", Get_m_nGuerrilaDungeonId),
            new NameFuncPair("Set_m_nGuerrilaDungeonId", Set_m_nGuerrilaDungeonId),
            new NameFuncPair("Get_m_version", Get_m_version),
            new NameFuncPair("Set_m_version", Set_m_version),
            new NameFuncPair("Get_m_anarizeData", Get_m_anarizeData),
            new NameFuncPair("Set_m_anarizeData", Set_m_anarizeData),
            new NameFuncPair("Get_m_prizeId", Get_m_prizeId),
            new NameFuncPair("Set_m_prizeId", Set_m_prizeId),
            new NameFuncPair("Get_m_prizeCategory", Get_m_prizeCategory),
            new NameFuncPair("Set_m_prizeCategory", Set_m_prizeCategory),
            new NameFuncPair("Get_m_stageId", Get_m_stageId),
            new NameFuncPair("Set_m_stageId", Set_m_stageId),
            new NameFuncPair("Get_m_reserveStatus", Get_m_reserveStatus),
            new NameFuncPair("Set_m_reserveStatus", Set_m_reserveStatus),
            new NameFuncPair("Get_m_reserveItemId", Get_m_reserveItemId),
            new NameFuncPair("Set_m_reserveItemId", Set_m_reserveItemId),
            new NameFuncPair("Get_m_nShopVipCardMerchantInfoStageId", Get_m_nShopVipCardMerchantInfoStageId),
            new NameFuncPair("Set_m_nShopVipCardMerchantInfoStageId", Set_m_nShopVipCardMerchantInfoStageId),
            new NameFuncPair("Get_m_nMerchantPopupViewId", Get_m_nMerchantPopupViewId),
            new NameFuncPair("Set_m_nMerchantPopupViewId", Set_m_nMerchantPopupViewId),
            new NameFuncPair("New", __New)
        };
        // L_NewLib builds one table holding every function in the array and leaves it on top of
        // the stack. All later steps index relative to that table, so it must stay on top between
        // the constant blocks.
        lua.L_NewLib(array);
        // A copy of the library table is pushed so it can be stored into itself. SetField pops
        // only that copy, which leaves the library table at -1 again.
        lua.PushValue(-1);
        // Setting the table's own __index to itself lets the library act as the metatable for
        // objects made by "New", so field lookups on those objects fall through to the Get_/Set_
        // functions and constants here.
        lua.SetField(-2, "__index");
        // Each constant group follows the same stack pattern. NewTable pushes the group table,
        // each PushInteger/SetField(-2, name) pair stores one value into it, and the final
        // SetField(-2, group) pops the group into the library table. Reordering these calls would
        // store values into the wrong table.
        lua.NewTable();
        // The request types are distinct powers of two (1, 2, 4, 8, 16, 32), so they can be OR'd
        // together without overlap. For example, CREATE_LOBBY | ENTRY_BATTLE gives 9, and a mask
        // of 63 covers all six.
        lua.PushInteger(1);
        // With the integer on top, index -2 refers to the group table, not the library table,
        // which sits one slot further down at -3. SetField pops only the integer, so the group
        // table is back on top and the next PushInteger/SetField pair writes into the same group.
        lua.SetField(-2, "CREATE_LOBBY");
        // QUIT_LOBBY takes the next bit, 2. A combined value such as 9 (CREATE_LOBBY plus
        // ENTRY_BATTLE) ANDed with 2 gives 0, which shows this bit is not set.
        lua.PushInteger(2);
        lua.SetField(-2, "QUIT_LOBBY");
        // BREAK_LOBBY is 4. Because each value has exactly one bit, summing different members
        // equals OR-ing them. For example, QUIT_LOBBY plus BREAK_LOBBY is 6, and 6 has only bits 2
        // and 4 set.
        lua.PushInteger(4);
        lua.SetField(-2, "BREAK_LOBBY");
        // ENTRY_BATTLE is 8. Testing a combined value such as 9 against 8 gives 8, a non-zero
        // result, so the flag reads as present.
        lua.PushInteger(8);
        lua.SetField(-2, "ENTRY_BATTLE");
        // CHECK_MATCHING is 16, the fifth bit. Any total below 16 cannot include it.
        lua.PushInteger(16);
        lua.SetField(-2, "CHECK_MATCHING");
        // PAYMENT_LIFE is 32, the highest value in the group. Keeping the doubling pattern, a
        // seventh entry would take 64, and the all-flags total would then rise from 63 to 127.
        lua.PushInteger(32);
        lua.SetField(-2, "PAYMENT_LIFE");
        // The stack is now back to just the library table at -1, so the next NewTable starts a
        // fresh group.
        lua.SetField(-2, "PVP_REQUEST_TYPE");
        // This starts a fresh, empty table for RESERVE_STATUS. Nothing from the request-type group
        // carries over, so the same key may appear in several groups with unrelated values, as
        // PIECE and BOMB do further down.
        lua.NewTable();
        // Reservation states start at 1, so 0 matches none of the named states.
        lua.PushInteger(1);
        // SUCCESS is 1 here. It is a plain number, not a bit, so these values are meant to be
        // compared for equality rather than combined. A sum such as 1 plus 2 gives 3, which is
        // CANCEL.
        lua.SetField(-2, "SUCCESS");
        lua.PushInteger(2);
        // RESERVE is 2. It sits between SUCCESS and CANCEL, so values run in push order with no
        // gaps from 1 to 5.
        lua.SetField(-2, "RESERVE");
        lua.PushInteger(3);
        // CANCEL is 3. From Lua this reads as lib.RESERVE_STATUS.CANCEL once the group is stored
        // under its name below.
        lua.SetField(-2, "CANCEL");
        lua.PushInteger(4);
        // FAILED is 4. Each key is written once into its own table, so no key in this group
        // replaces another.
        lua.SetField(-2, "FAILED");
        lua.PushInteger(5);
        // MAYBE_CANCEL is 5, the last entry. This group has no MAX entry, so a count of the states
        // has to be taken from the highest value, which is 5.
        lua.SetField(-2, "MAYBE_CANCEL");
        // Here the integer values are gone and the group table is at -1, so -2 is the library
        // table again. This SetField pops the group and stores it under the key scripts use, and
        // after it only the library table remains.
        lua.SetField(-2, "RESERVE_STATUS");
        // This opens the group for PVP_REASON_TYPE. The library table drops to -2 once more, and
        // it stays there until the closing SetField below.
        lua.NewTable();
        // End reasons are not contiguous. They run 1 to 4 and then jump to 11 and 12, and 5 to 10
        // have no name. Code that uses these as array indices or loop bounds would have to allow
        // for the gap.
        lua.PushInteger(1);
        // NORMAL is 1. As in RESERVE_STATUS, 0 matches no named reason.
        lua.SetField(-2, "NORMAL");
        lua.PushInteger(2);
        // RETIRE is 2, so NORMAL through LIMIT_TURN form the contiguous run 1 to 4.
        lua.SetField(-2, "RETIRE");
        lua.PushInteger(3);
        // NOCONTEST is 3. Lua must use the key exactly as spelled here, because table lookup
        // compares the whole string.
        lua.SetField(-2, "NOCONTEST");
        lua.PushInteger(4);
        // LIMIT_TURN is 4, the last value of the first run. The next pushed value is 11, so the
        // step from this entry to the next is 7, not 1.
        lua.SetField(-2, "LIMIT_TURN");
        // DISCONECTED_BY_ENEMY is 11. Scripts have to use the key exactly as written, and any
        // other spelling reads as nil from this group.
        lua.PushInteger(11);
        lua.SetField(-2, "DISCONECTED_BY_ENEMY");
        // DISCONECTED_BY_SELF is 12, one above the enemy case. The two disconnect reasons form
        // their own contiguous pair.
        lua.PushInteger(12);
        lua.SetField(-2, "DISCONECTED_BY_SELF");
        // This pops the reason group into the library table. Reading lib.PVP_REASON_TYPE.NORMAL
        // afterwards gives 1.
        lua.SetField(-2, "PVP_REASON_TYPE");
        // This opens PUZZLE_LOG_DETAIL. Unlike the earlier groups, its numbering starts at 0, not
        // 1.
        lua.NewTable();
        // This group is zero-based, and MAX (12) equals the number of entries before it (0 to 11).
        // That makes MAX usable as an array length and as an exclusive loop bound.
        lua.PushInteger(0);
        // PIECE is 0. A Lua table keyed by these values stores PIECE at key 0, and Lua's length
        // operator does not count key 0. With keys 0 to 11 all present, # reports 11, not 12.
        lua.SetField(-2, "PIECE");
        lua.PushInteger(1);
        // BOMB is 1, CHAIN is 2 and TURN is 3. Every name here is one less than its position in
        // push order.
        lua.SetField(-2, "BOMB");
        lua.PushInteger(2);
        lua.SetField(-2, "CHAIN");
        lua.PushInteger(3);
        lua.SetField(-2, "TURN");
        lua.PushInteger(4);
        // CONTINUE is 4. This is the last value that PUZZLE_LOG_DETAIL and PUZZLE_LOG_COUNT share
        // exactly.
        lua.SetField(-2, "CONTINUE");
        lua.PushInteger(5);
        // ATTACK_TOTAL_DAMAGE is 5 in this group. The same key in PUZZLE_LOG_COUNT is 11.
        lua.SetField(-2, "ATTACK_TOTAL_DAMAGE");
        lua.PushInteger(6);
        // PLAYER_TOTAL_DAMAGE is 6, next to ATTACK_TOTAL_DAMAGE. In the count group the pair moves
        // to 11 and 12.
        lua.SetField(-2, "PLAYER_TOTAL_DAMAGE");
        lua.PushInteger(7);
        // BOMB_BOMB is 7. It begins a run of three combination entries (7, 8, 9) that ends at
        // RAINBOW_RAINBOW.
        lua.SetField(-2, "BOMB_BOMB");
        lua.PushInteger(8);
        // RAINBOW_BOMB is 8. The key order BOMB_BOMB, RAINBOW_BOMB, RAINBOW_RAINBOW is the same in
        // the count group, shifted there to 13, 14 and 15.
        lua.SetField(-2, "RAINBOW_BOMB");
        lua.PushInteger(9);
        lua.SetField(-2, "RAINBOW_RAINBOW");
        lua.PushInteger(10);
        // TURN_KILL is 10. Adding the six-slot shift gives its count-group value, 10 plus 6, which
        // is 16.
        lua.SetField(-2, "TURN_KILL");
        lua.PushInteger(11);
        // CLEAR_NUM is 11, the last real entry. An array sized by MAX therefore has valid indices
        // 0 to 11.
        lua.SetField(-2, "CLEAR_NUM");
        // MAX must stay one past the last real entry. A field added before it means MAX must be
        // raised to match.
        lua.PushInteger(12);
        // MAX is stored as a normal field of the group. Lua code that walks the group with pairs
        // will see MAX as a key too, alongside the twelve real entries.
        lua.SetField(-2, "MAX");
        // This pops the detail group into the library table. The stack is left holding only the
        // library table, ready for the last group.
        lua.SetField(-2, "PUZZLE_LOG_DETAIL");
        // This opens PUZZLE_LOG_COUNT, again zero-based. Its keys partly repeat the detail group,
        // but it is a separate table and shares no entries with it.
        lua.NewTable();
        // The names are shared with PUZZLE_LOG_DETAIL but the numbers are not. BOMB_BOMB is 7
        // there and 13 here, and CLEAR_NUM is 11 there and 17 here, so a value from one table must
        // not index data laid out by the other.
        lua.PushInteger(0);
        // PIECE is 0 here, the same as in PUZZLE_LOG_DETAIL. Keys from PIECE through CONTINUE give
        // identical numbers in both groups.
        lua.SetField(-2, "PIECE");
        lua.PushInteger(1);
        // BOMB is 1 and CHAIN is 2, matching the detail group. Indices taken from either table
        // agree for these entries.
        lua.SetField(-2, "BOMB");
        lua.PushInteger(2);
        lua.SetField(-2, "CHAIN");
        lua.PushInteger(3);
        // TURN is 3, and it still matches the detail group.
        lua.SetField(-2, "TURN");
        lua.PushInteger(4);
        // CONTINUE is 4, the last value both groups have in common. From the next entry on, the
        // same number means different things in the two tables.
        lua.SetField(-2, "CONTINUE");
        // From this point the numbering diverges from PUZZLE_LOG_DETAIL. Five skill, damage and
        // recover entries (5 to 10) come before ATTACK_TOTAL_DAMAGE, which shifts every later
        // shared name up by 6.
        lua.PushInteger(5);
        // SKILL_ID takes 5, the value that ATTACK_TOTAL_DAMAGE has in PUZZLE_LOG_DETAIL. A detail
        // value of 5 applied to data laid out by this group would therefore land on SKILL_ID.
        lua.SetField(-2, "SKILL_ID");
        lua.PushInteger(6);
        // SKILL_USE_NUM is 6, which is PLAYER_TOTAL_DAMAGE in the detail group.
        lua.SetField(-2, "SKILL_USE_NUM");
        lua.PushInteger(7);
        // ENEMY_DAMAGE is 7 and PLAYER_DAMAGE is 8. These are the values BOMB_BOMB and
        // RAINBOW_BOMB hold in the detail group.
        lua.SetField(-2, "ENEMY_DAMAGE");
        lua.PushInteger(8);
        lua.SetField(-2, "PLAYER_DAMAGE");
        lua.PushInteger(9);
        // PLAYER_RECOVER is 9 and ENEMY_DAMAGE_RECOVER is 10. Counting from SKILL_ID, six keys (5
        // to 10) exist only in this group.
        lua.SetField(-2, "PLAYER_RECOVER");
        lua.PushInteger(10);
        lua.SetField(-2, "ENEMY_DAMAGE_RECOVER");
        lua.PushInteger(11);
        // ATTACK_TOTAL_DAMAGE is 11, which equals its detail value 5 plus 6. The same number, 11,
        // is CLEAR_NUM in the detail group.
        lua.SetField(-2, "ATTACK_TOTAL_DAMAGE");
        lua.PushInteger(12);
        // PLAYER_TOTAL_DAMAGE is 12, its detail value 6 plus the same shift of 6.
        lua.SetField(-2, "PLAYER_TOTAL_DAMAGE");
        lua.PushInteger(13);
        // BOMB_BOMB is 13, from 7 plus 6. Each shared key from here to CLEAR_NUM follows the same
        // plus-6 rule.
        lua.SetField(-2, "BOMB_BOMB");
        lua.PushInteger(14);
        lua.SetField(-2, "RAINBOW_BOMB");
        lua.PushInteger(15);
        // RAINBOW_RAINBOW is 15, from the detail value 9 plus 6.
        lua.SetField(-2, "RAINBOW_RAINBOW");
        lua.PushInteger(16);
        // TURN_KILL is 16, from 10 plus 6.
        lua.SetField(-2, "TURN_KILL");
        lua.PushInteger(17);
        // CLEAR_NUM is 17, from 11 plus 6. It is the last real entry, so valid indices in this
        // layout run from 0 to 17.
        lua.SetField(-2, "CLEAR_NUM");
        // MAX (18) is again the count of the zero-based entries 0 to 17, so it works as an array
        // length and exclusive loop bound.
        lua.PushInteger(18);
        // MAX is 18, the detail group's MAX of 12 plus the six extra entries. If a field is added
        // before it, both the values after it and MAX have to move up together.
        lua.SetField(-2, "MAX");
        // This pops the last group into the library table. With it, every push since L_NewLib has
        // been consumed, and the library table is the only value this method has added to the
        // stack.
        lua.SetField(-2, "PUZZLE_LOG_COUNT");
        // Returning 1 hands the library table, the only value left on the stack, back to Lua as
        // the module result.
        return 1;
    }
}
