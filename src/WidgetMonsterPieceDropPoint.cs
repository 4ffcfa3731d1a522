/*
 * Shows one monster piece with its count badge and the stage where it can be obtained, and lets a
 * button send the player to that stage. Initialize passes the "chunkData" entry to SetUp, which
 * fills the labels, picks stageId and sets isButton. OnWorld later reads those two fields to
 * either jump on the current world map or change to the world map screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetMonsterPieceDropPoint : UICommonWidget {
    [SerializeField]
    UITexture iconTexture;
    [SerializeField]
    GameObject badgeObject;
    [SerializeField]
    UILabel pieceNum;
    [SerializeField]
    UILabel pieceName;
    [SerializeField]
    UILabel pieceDropPoint;
    bool isButton;
    int stageId;

    [SerializeField]
    int maxNum = 99;

    public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb) {

        base.Initialize(data,cb);
        SetUp((UserMonsterChunkData)data["chunkData"]);
	}

    void SetUp(UserMonsterChunkData _chunkData) {
        MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(_chunkData.monsterChunkId);
        MonsterManager.SetMonsterChunkPartTexture(chunkData.MonsterId, _chunkData.sortId, iconTexture);
        badgeObject.SetActive(true);
        if(_chunkData.num > maxNum) {
            pieceNum.text = maxNum + "+";
        } else if(_chunkData.num <= 0) {
            badgeObject.SetActive(false);
        }else {
            pieceNum.text = _chunkData.num.ToString();
        }
        pieceName.text = UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + _chunkData.sortId);

        //ステージ表示
        List<WorldStageChunkTable.WorldStageChunkData> worldStageChunkDatas = MasterDataAssets.GetWorldStageChunkReverseLookup(7, _chunkData.monsterChunkId);
        if(worldStageChunkDatas != null) {
            foreach(var worldStageChunkData in worldStageChunkDatas) {
                // Only stages whose first progress value is non-negative count. Among them the
                // lowest WorldStageId is kept, unless one is unlocked, which wins and ends the
                // loop. For stages 30, 12 and 25 with only 25 unlocked, stageId goes 30, then 12,
                // then 25.
                if(WorldMapDataManager.Instance.GetPathAndProgress(worldStageChunkData.WorldStageId)[0] >= 0) {
                    if(stageId == 0) {
                        stageId = worldStageChunkData.WorldStageId;
                    } else {
                        if(stageId > worldStageChunkData.WorldStageId) {
                            stageId = worldStageChunkData.WorldStageId;
                        }
                    }
                    if(WorldMapDataManager.Instance.IsStageUnlocked(worldStageChunkData.WorldStageId)) {
                        stageId = worldStageChunkData.WorldStageId;
                        break;
                    }
                }
            }

            WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(stageId);

            if(worldStageMasterData != null) {
                var areaData = MasterDataAssets.GetWorldArea(worldStageMasterData.WorldAreaID);
                string format = UIManager.LocalizeKey("MONSTER_PIECE_STAGE_INFO", "{0} など");
                // The format receives the area name and the stage name on two separate lines.
                pieceDropPoint.text = string.Format(format, areaData.Name+"\n"+ worldStageMasterData.Name);
                isButton = true;
            } else {
                pieceDropPoint.text = UIManager.LocalizeKey("MONSTER_PIECE_INFO_SECRET");
                isButton = false;
            }
        } else {
            pieceDropPoint.text = UIManager.LocalizeKey("MONSTER_PIECE_INFO_SECRET");
            isButton = false;
        }
    }

    /// <summary>
    /// ステージボタン
    /// </summary>
    public void OnWorld() {
        // isButton is true only when SetUp found stage master data for stageId.
        if(!isButton) return;

        // Only stages in the NORMAL world are handled; for any other world the button does
        // nothing.
        if(WorldMapManager.GetWorldId(stageId) != (int)WorldMapManager.WorldID.NORMAL) return;
        WorldMap nowWorldMap = null;
        if(WorldMapManager.GetWorldId(stageId) == WorldMapManager.GetCurrentWorldId()) {
            nowWorldMap = WorldMapManager.GetNowWorldMap();
        }
        // If the stage's world is already shown, the map jumps in place and the modals close.
        // Otherwise the world map screen opens with the jump parameters, which are added only for
        // a positive stageId.
        if(nowWorldMap != null) {
            nowWorldMap.JumpToLevel(stageId);
            UIManager.HideAllModals();
        } else {
            Dictionary<string, object> jumpCache = new Dictionary<string, object>();
            if(stageId > 0) {
                jumpCache.Add("JumpToLevel", stageId);
                jumpCache.Add("ForceTouchJump", true);
            }
            UIManager.ChangeScreen("ScreenWorldMap", jumpCache);
        }
    }
}
