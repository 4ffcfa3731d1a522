/*
 * Static helpers between map objects and the app's screens and popups. StartLevel builds the input
 * dictionary for a stage and opens one confirmation popup chosen by the keys it holds;
 * ChangeScreenToCurrentWorld picks the map screen for the current world; ShowNoEntryPopup and
 * ShowRankLockedPopup move the camera to an object before explaining why it can't be entered.
 * Other members find the loaded map's sprite map, report whether a modal or the chat covers the
 * map, give a seconds timestamp and request a background save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The static class describes interactions between individual
/// Map objects and segments and the main Application handlers.
/// </summary>

public class WorldMapStaticInterface
{
    /// <summary>
    /// Parallel to ActionTypesValues: the name at index i has the value i, e.g. "Material" is 4.
    /// </summary>
    public static string[] ActionTypes = { "None", "Mana", "Sphere", "Monster", "Material", "ManaUpgrade", "Advent" , "IslandInfo" };
    public static int[] ActionTypesValues = { 0, 1, 2, 3, 4, 5, 6, 7 };

    public static Dictionary<int, WorldEventInfo> m_eventInfo = null;


    public static void LoadOthers()
    {
        /* Load 3D Camera. */
        if (UIManager.Internal == null)
        {
            return;
        }

        // Runs only when UIManager.Internal exists; registers the map camera for blur, then
        // initializes the registered cameras.
        WorldCameraBlur.Instance.AddCamera("MapCamera", "MapCamera", 512f, 3f, 1f, new Color(0.85f, 0.85f, 0.85f, 1f), true, null);
        WorldCameraBlur.Instance.InitializeCameras();
    }

    public static void StartLevel(int stageId, bool isEvent = false, Dictionary<string, object> info = null, System.Action<Dictionary<string, object>> callback = null, MapObject mapObject = null)
    {
        // Records the stage as the current dungeon before any popup, even when the method returns
        // early.
        QuestManager.Instance.DungeonID = stageId;
        Dictionary<string, object> inputs = new Dictionary<string, object>();

        // Normal stages get a fresh dictionary; an event with info uses the caller's dictionary
        // itself, so the removals and additions below change it; an event without info starts
        // empty.
        if (!isEvent)
        {
            inputs.Add("Mode", "Normal");
            inputs.Add("DungeonID", stageId);
        }
        
        else if(info != null)
        {
            inputs = info;
        }

        // Both keys are stripped before the dictionary reaches any popup.
        if(inputs.ContainsKey("WorldEventDifficultyInfo"))
        {
            inputs.Remove("WorldEventDifficultyInfo");
        }

        if(inputs.ContainsKey("WorldEventId"))
        {
            inputs.Remove("WorldEventId");
        }


        // MapObject could be null for Dungeon.
        inputs["mapObject"] = mapObject;

        // In the tutorial, stage 1 at the second-quest tap-arrow step returns with no popup and no
        // sequence advance; other cases advance the tutorial one step. Add throws if a reused info
        // dictionary already holds IsTutorial.
        bool isTutorial = TutorialManager.Instance.IsTutorial;
        if (isTutorial)
        {
            inputs.Add ("IsTutorial", true);
            if (stageId == 1)
            {
                if (TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST) return;
            }

            TutorialManager.Instance.NextSequence();
        }

        // Each branch of the else-if chain below clears this flag, so exactly one popup opens per
        // call that gets this far.
        bool useQuestPublicity = true;

        // Mirage mode
        if (inputs.ContainsKey("Mode") && (string)inputs["Mode"] == "SingleEvent")
        {
            // SingleEvent mode opens the mirage confirm popup and hands its result to callback.
            UIManager.ShowModal("PopupMirageConfirm", inputs, x =>
            {
                if(callback != null)
                {
                    callback(x);
                }
            });
            useQuestPublicity = false;
        }

        else if(inputs.ContainsKey("EventInfo"))
        {
            useQuestPublicity = false;
            WorldEventInfo info2 = (WorldEventInfo)inputs["EventInfo"];
            // Looks up stage data by the event's stage id and adds it to inputs for whichever
            // popup opens.
            WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(info2.WorldStageId);
            inputs["StageMasterData"] = stageData;

            // A stage with a key item the player lacks shows the locked popup instead of the stage
            // popup.
            if(info2.KeyItemId > 0 && info2.HasKey == false)
            {
                UIManager.ShowCommonWindow("PopupBossItemLocked", inputs, x =>
                {
                    if (callback != null)
                    {
                        callback(x);
                    }
                });
            }

            else
            {
                UIManager.ShowModal("PopupQuestPublicity", inputs, x =>
                                    {
                    if (callback != null)
                    {
                        callback(x);
                    }
                });
            }
        }

        else if(inputs.ContainsKey("StageMasterData"))
        {
            useQuestPublicity = false;

            UIManager.ShowModal("PopupQuestPublicity", inputs, x => 
            {
                // Closing the stage popup resets the header blur on the indicator window when that
                // window exists.
                WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
                if (window != null)
                {
                    Header header = window.header;
                    header.ResetBlur();
                }

                if (callback != null)
                {
                    callback(x);
                }
            });
        }

        if (useQuestPublicity)
        {
            // Used when no branch matched: opens the window named by master data.
            UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, inputs, x => 
            {
                if(callback != null)
                {
                    callback(x);
                }
            });
        }
    }

    public static void ChangeScreenToCurrentWorld(Dictionary<string, object> parameters = null, string transitionName = null)
    {
        
        // Checked in order: world 2 with a valid tower event, world 3 with astral available, world
        // 4 with guild war entry open, otherwise the normal world map.
        if( masterDataManager.Instance.worldQuestData.GetCurrentWorld() == 2 &&
           masterDataManager.Instance.worldQuestData.towerEventInfo != null &&
           masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid)
        {
            UIManager.ChangeScreen("ScreenTowerMap", parameters, transitionName);
        }
        else if (masterDataManager.Instance.userCompletionData.AstralAvailable &&
            masterDataManager.Instance.worldQuestData.GetCurrentWorld() == 3)
        {
            if (parameters == null)
            {
                // Add throws if the given parameters already contain AstralType.
                parameters = new Dictionary<string, object>();
            }

            parameters.Add("AstralType", AstralMapDataManager.GetAstralTypeByAreaId(QuestManager.Instance.AstralSelectArea));

            UIManager.ChangeScreen("ScreenAstralMap", parameters, transitionName);
        }
        else if(masterDataManager.Instance.worldQuestData.GetCurrentWorld() == 4 &&
            GuildWarManager.EventInfo != null && GuildWarManager.EventInfo.CanEntry)
        {
            UIManager.ChangeScreen("ScreenGuildWar", parameters, transitionName);
        }
        else
        {
            UIManager.ChangeScreen("ScreenWorldMap", parameters, transitionName);
        }
    }

    public static void ShowNoEntryPopup(MapObject AccessStage, System.Action callback = null)
    {
        // Does nothing during the tutorial or without a stage.
        if (TutorialManager.Instance.IsTutorial)
        {
            return;
        }

        if (AccessStage == null)
        {
            return;
        }

        WorldMap w = AccessStage.GetWorld();
        if (w != null && AccessStage != null)
        {
            // In world 2 with a tower hint key, the hint text is shown directly, with a default
            // message as fallback, and the camera does not move.
            if(masterDataManager.Instance.worldQuestData.GetCurrentWorld() == 2 &&
               masterDataManager.Instance.worldQuestData.towerEventInfo != null &&
                !string.IsNullOrEmpty(masterDataManager.Instance.worldQuestData.towerEventInfo.PositionHintMsgKey))
            {
                string hintMsg = UIManager.LocalizeKey(masterDataManager.Instance.worldQuestData.towerEventInfo.PositionHintMsgKey, UIManager.LocalizeKey("TOWER_NO_ENTRY_MSG_DEFAULT"));
                Dictionary<string, object> inputs = new Dictionary<string, object>();
                inputs.Add("UseText", hintMsg);

                UIManager.ShowCommonWindow("PopupNoEntry", inputs, dict => {
                                if (callback != null)
                                {
                                    callback();
                                }
                            });
            }
            else
            {

                // Otherwise an arrow widget is attached to the stage object, scaled to 0.013 and
                // raised 0.013 × 50 = 0.65 local units.
                GameObject StageArrowObj = UIManager.LoadCommonWidget("StageArrow", null, null).gameObject;

                GameObject prevHintTarget;
                prevHintTarget = AccessStage.GetGameObject();

                StageArrowObj = NGUITools.AddChildWithoutInstantiate(prevHintTarget, StageArrowObj);
                float scale = 0.013f;
                StageArrowObj.transform.localScale = new Vector3(scale, scale, 1f);
                Util.SetLocalY(StageArrowObj.transform, scale * 50f);

                // The popup opens only after the camera reaches the stage at default zoom; closing
                // it destroys the arrow and then runs callback.
                w.MoveCameraToObject(AccessStage, w.DefaultZoomToPercent(), () =>
                    {
                        Dictionary<string, object> inputs = new Dictionary<string, object>();
                        inputs.Add("HintChallenge", true);
                        inputs.Add("MapObject", AccessStage);

                        UIManager.ShowCommonWindow("PopupNoEntry", inputs, dict => {
                            if (StageArrowObj != null)
                            {
                                MonoBehaviour.Destroy(StageArrowObj);
                            }
                            if (callback != null)
                            {
                                callback();
                            }
                        });
                    });
            }
        }
    }

    public static void ShowRankLockedPopup(MapObject LockedObject, int requriedRank, System.Action callback = null)
    {
        if (TutorialManager.Instance.IsTutorial)
        {
            return;
        }

        if (LockedObject == null)
        {
            return;
        }

        WorldMap w = LockedObject.GetWorld();
        if (w != null && LockedObject != null)
        {
            // Moves the camera to the locked object first, then passes the object and required
            // rank to the popup.
            w.MoveCameraToObject(LockedObject, w.DefaultZoomToPercent(), () =>
            {
                Dictionary<string, object> inputs = new Dictionary<string, object>();
                inputs.Add("MapObject", LockedObject);
                inputs.Add("RequiredRank", requriedRank);

                UIManager.ShowCommonWindow("PopupRankLocked", inputs, dict => {
                    if (callback != null)
                    {
                        callback();
                    }
                });

            });
        }
    }

    public static WorldMapSpriteMap GetWorldMapSpriteMap()
    {
        // Checks the map kinds in order and returns the sprite map of the first loaded one, or
        // null when none is loaded.
        if (WorldMapDataManager.Instance.IsWorldMapLoaded())
        {
            return WorldMapDataManager.Instance.GetSpriteMap();
        } 
        else if(TowerMapDataManager.Instance.IsWorldMapLoaded())
        {
            return TowerMapDataManager.Instance.GetSpriteMap();
        }
        else if(AstralMapDataManager.Instance.IsWorldMapLoaded())
        {
            return AstralMapDataManager.Instance.GetSpriteMap();
        }
        else if(GuildWarManager.DataManager.IsWorldMapLoaded())
        {
            return GuildWarManager.DataManager.GetSpriteMap();
        }

        return null;
    }

    public static bool IsOtherGUIFocus()
    {
        // With no UI manager nothing covers the map; any open modal, or an active chat overlay
        // whose chat is open, does.
        if (UIManager.Internal == null) return false;

        if (UIManager.GetModalCount() > 0) return true;

        GameObject overlayChat = UIManager.Internal.GetOverlay("OverlayChat", false);

        if (overlayChat != null && overlayChat.activeSelf == true)
        {
            OverlayChat chatOverlay = overlayChat.GetComponent<OverlayChat>();
            if (chatOverlay != null && chatOverlay.IsChatOpen == true)
            {
                return true;
            }
        }

        return false;
    }

    public static int GetTimeNow()
    {
        // Seconds since the Unix epoch counted on local wall-clock time (DateTime.Now), truncated
        // to int.
        return (int)(System.DateTime.Now - (new System.DateTime(1970,1,1))).TotalSeconds;
    }

    public static void SaveMapDataInBackground(Component caller)
    {
        if (APIAgent.Instance != null)
        {
            // The save goes through APIAgent, which reports back by calling the named success or
            // error method on caller; without an APIAgent nothing happens.
            APIAgent.Instance.Access(APIAccessId.ID.COMMON_WORLD_MAP_ACTION_INFO_SAVE, caller, "SaveDataInBackground_Success", "SaveDataInBackground_Error");
        }
    }

    public static void RequestFBProfileTexture(string fbID, GameObject obj)
    {
    }

    public static int GetStageResultRank(int stage_id) {
        return 0;
    }
}
