/*
 * Shows one underground gate on the world map and picks its data set by position ID. Normal
 * positions use the underground gate, layer and stage records; the position equal to
 * COLLABO_POSITION uses the collabo records. PrepareEventIDs parses the action value into
 * m_possibleEvents, registers the object with the world, and calls RefreshEventLocation. That
 * refresh clears every cached record, hides the visuals, resolves the current layer and stage with
 * fallbacks, then hands off to SetupNormal or SetupEvent. OnTouch plays the one-time unlock
 * coroutine, starts the gate stage, or runs a camera zoom and fade that opens a modal.
 * MapObjectEventLevel.IsEffectPlaying is shared by all instances, so unlock effects run one at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObject_Glotama_Underground : MapObjectEventLevel
{
    /// <summary>
    /// Records for non-collabo positions. RefreshEventLocation resets all three to null on each
    /// call, and SetupNormal and the normal OnTouch branch act only when all three are non-null.
    /// </summary>
    private UndergroundLayerInfo m_layerInfo = null;
    private UndergroundStageInfo m_stageInfo = null;
    private UndergroundGateInfo m_gateInfo = null;

    /// <summary>
    /// Collabo counterparts of the three records above. They are filled only when PositionId equals
    /// COLLABO_POSITION and stay null otherwise.
    /// </summary>
    private CollaboLayerInfo m_collaboLayerInfo = null;
    private CollaboStageInfo m_collaboStageInfo = null;
    private CollaboGateInfo m_collaboGateInfo = null;

    private Transform m_gate;
    private Transform m_ground;
    private Transform m_building;
    private Transform m_openEffect;
    private Transform m_hpPosition;
    /// <summary>
    /// Set by SetupNormal when the stored first-clear stage ID matches this gate and an Animation
    /// exists. OnTouch clears it before starting PlayUnlockEffect, so the effect plays once per
    /// setting.
    /// </summary>
    private bool m_useOpenEffect = false;

    private Animation m_animation;
    private GameObject m_bossHpMarker;
    /// <summary>
    /// Reset to false at each refresh and set true only when SetupNormal shows boss HP. While it
    /// stays false, RefreshEventLocation destroys the HP marker.
    /// </summary>
    private bool m_needsBossHp = false;

    /// <summary>
    /// Material instance of the gate renderer that receives the boss texture. ClearDrawables
    /// empties its texture and drops the reference.
    /// </summary>
    private Material m_gateMaterial = null;
    /// <summary>
    /// Balloon widget created by CreateEventMarker under the NGUI attach point and removed by
    /// DestroyMarker.
    /// </summary>
    private GameObject m_marker = null;

    /// <summary>
    /// Scene instance of the door-transition prefab, parented under this map object.
    /// LoadCollaboParts replaces it and TurnOffCollabo destroys it.
    /// </summary>
    private GameObject m_transitionObject = null;
    /// <summary>
    /// GateImage number whose collabo parts are loaded, with 0 meaning none. SetupEvent reloads
    /// whenever this is 0 or differs from the current GateImage.
    /// </summary>
    private int m_partsLoadedVer = 0;

    // ここから下はコラボマップ
    private static int COLLABO_POSITION = 51;

    /// <summary>
    /// Maps m_pathID to a one-based index used by UpdateZoomOutInfoBoard as skillColors[AttributeId
    /// - 1]. For example, path 67 gives 3 and colour index 2. Unlisted paths give 0.
    /// </summary>
    private static readonly Dictionary<int, int> AttributeIdDic = new Dictionary<int, int>()
    {
        {65, 1},
        {66, 2},
        {67, 3},
        {68, 4},
        {69, 5}
    };

    /// <summary>
    /// Both constructors mark the object as an ACTION map object; the second passes the row data
    /// and world through to the base class.
    /// </summary>
    public MapObject_Glotama_Underground() : base()
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }
    public MapObject_Glotama_Underground(string[] data, WorldMap world) : base(data, world)
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    /// <summary>
    /// たまに対応するヤツが帰って来ないときがあるので安全のため
    /// </summary>
    private int PositionId
    {
        get
        {
            // PositionId falls back to 0 while m_possibleEvents is unset or empty. Since 0 differs
            // from COLLABO_POSITION, such an object takes the normal path and ends inactive unless
            // master data holds a gate for 0.
            if (m_possibleEvents == null) return 0;
            if (m_possibleEvents.Length <= 0) return 0;
            return m_possibleEvents[0];
        }
    }

    private int AttributeId
    {
        get
        {
            if (AttributeIdDic == null) return 0;
            // Unknown path IDs return 0, which keeps the info board hidden for normal gates.
            if (!AttributeIdDic.ContainsKey(m_pathID) ) return 0;

            return AttributeIdDic[m_pathID];
        }
    }


    /// <summary>
    /// After base cleanup, detaches the boss texture from the gate material and forgets it;
    /// CreateGameObject fetches a material again.
    /// </summary>
    public override void ClearDrawables()
    {
        base.ClearDrawables();
        if (m_gateMaterial != null)
        {
            m_gateMaterial.mainTexture = null;
            m_gateMaterial = null;
        }
    }

    /// <summary>
    /// イベントIDにぶら下ガっているものを登録する
    /// </summary>
    public override void PrepareEventIDs()
    {
        // Without an APIAgent nothing is parsed or registered, and m_possibleEvents keeps its
        // previous value.
        if (APIAgent.Instance == null) return;

        WorldMapAction mapAction = WorldMapDataManager.Instance.GetActionByID(this.m_id);
        // The action value is a semicolon-separated list of integers; "51;60" gives {51, 60}, and
        // only the first becomes PositionId. int.Parse throws on any non-numeric entry, including
        // an empty one after a trailing semicolon.
        string[] dungeonList = mapAction.Value.Split(';');
        this.m_possibleEvents = new int[dungeonList.Length];

        for (int i = 0; i < dungeonList.Length; i++)
        {
            m_possibleEvents[i] = int.Parse(dungeonList[i]);
            // Each parsed ID is registered with the world so this object can be looked up by that
            // event ID.
            m_world.InsertAdventMapObject(m_possibleEvents[i], this);
        }

        // Refreshes once so the visuals match the freshly parsed position.
        RefreshEventLocation(false);
    }

    public override GameObject CreateGameObject()
    {
        // Loads the prefab for this action ID and caches child transforms by name. "Image",
        // "Building", "HP_Position" and "Hole_Effect_Loop" come from FindChild and may be null;
        // later code null-checks only some of them.
        m_gameObject = WorldMapDataManager.Instance.LoadPrefab(
            WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, m_id)
        );

        m_drawable = m_gameObject.GetComponent<MapDrawable>();

        m_ground = m_gameObject.transform.FindChild("Image");
        m_building = m_gameObject.transform.FindChild("Building");
        m_hpPosition = m_gameObject.transform.FindChild("HP_Position");

        m_ImageObject = m_gameObject.transform.FindChild("MonsterImage").gameObject;
        m_gate = m_gameObject.transform.FindChild("GateImage");

        // renderer.material yields a per-renderer material instance, so textures set later affect
        // only this object.
        m_material = m_ImageObject.renderer.material;

        if (m_gate == null) Debug.LogError("no gate image at " + m_gameObject.name);
        m_gateMaterial = m_gate.gameObject.renderer.material;

        m_openEffect = m_gameObject.transform.FindChild("Hole_Effect_Loop");
       
        m_animation = m_gameObject.GetComponent<Animation>();
        // Adds the object to the world's refresh list after all child references are cached.
        m_world.AddObjectToRefreshList(this);

        return m_gameObject;
    }

    public override void RefreshEventLocation(bool useUnlockEffect = false)
    {
        // Each refresh first drops all six records and hides ground, building, monster image and
        // gate. A failed lookup therefore leaves the object inactive rather than showing stale
        // data.
        m_layerInfo = null;
        m_stageInfo = null;
        m_gateInfo = null;

        m_collaboLayerInfo = null;
        m_collaboStageInfo = null;
        m_collaboGateInfo = null;

        // Calls UpdateLock with -1 before any rank is known; SetupNormal calls it again with the
        // gate's required rank.
        UpdateLock(-1);

        m_ground.gameObject.SetActive(false);

        if (m_building != null) m_building.gameObject.SetActive(false);
        
        m_ImageObject.gameObject.SetActive(false);
        m_gate.gameObject.SetActive(false);

        m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
        m_needsBossHp = false;

        // With no APIAgent the object stays hidden. Neither setup method runs, nor does the
        // info-board update or the HP marker cleanup.
        if (APIAgent.Instance == null)
        {
            return;
        }

        if (PositionId != COLLABO_POSITION)
        {
            // Resolution is a chain of gate, then layer, then stage; each step runs only when the
            // previous one found a record.
            if (masterDataManager.Instance.worldQuestData.UndergroundGateDic.ContainsKey(PositionId))
                m_gateInfo = masterDataManager.Instance.worldQuestData.UndergroundGateDic[PositionId];

            if (m_gateInfo != null && masterDataManager.Instance.worldQuestData.UndergroundLayerDic.ContainsKey(PositionId))
            {
                Dictionary<int, UndergroundLayerInfo> layerDic = masterDataManager.Instance.worldQuestData.UndergroundLayerDic[PositionId];

                // 使われてるレイヤー
                foreach (KeyValuePair<int, UndergroundLayerInfo> kmp in layerDic)
                {
                    // Prefers the layer whose LayerId equals the gate's NowLayerId.
                    if (kmp.Value.LayerId == m_gateInfo.NowLayerId)
                    {
                        m_layerInfo = kmp.Value;
                        break;
                    }
                }

                // 特に使われてない場合は……
                if (m_layerInfo == null && layerDic.Count > 0)
                {
                    // With no match, takes whichever layer the dictionary enumerates first, so a
                    // gate whose NowLayerId names no layer still resolves one when any exist.
                    foreach (KeyValuePair<int, UndergroundLayerInfo> kmp in layerDic)
                    {
                        m_layerInfo = kmp.Value;
                        break;
                    }
                }
            }

            if (m_layerInfo != null && masterDataManager.Instance.worldQuestData.UndergroundStageDic.ContainsKey(PositionId))
            {
                Dictionary<int, List<UndergroundStageInfo>> stageInfo = masterDataManager.Instance.worldQuestData.UndergroundStageDic[PositionId];

                // ステージ使われてるレイヤー
                if (stageInfo != null && stageInfo.ContainsKey(m_layerInfo.LayerId))
                {
                    // Stage lists are keyed by layer ID. The stage whose StageId equals the
                    // layer's NowStageId wins; otherwise index 0 of the list is used.
                    List<UndergroundStageInfo> m_stageInfos = stageInfo[m_layerInfo.LayerId];

                    foreach (UndergroundStageInfo info in m_stageInfos)
                    {
                        if (info.StageId == m_layerInfo.NowStageId)
                        {
                            m_stageInfo = info;
                            break;
                        }
                    }

                    // 特に使われてない場合は……
                    if (m_stageInfo == null && m_stageInfos.Count > 0)
                        m_stageInfo = m_stageInfos[0];
                }
            }
        }
        else if (PositionId == COLLABO_POSITION)
        {
            // Same gate, layer and stage chain with the same fallbacks, read from the collabo
            // dictionaries.
            if (masterDataManager.Instance.worldQuestData.CollaboGateDic.ContainsKey(PositionId))
                m_collaboGateInfo = masterDataManager.Instance.worldQuestData.CollaboGateDic[PositionId];

            if (m_collaboGateInfo != null && masterDataManager.Instance.worldQuestData.CollaboLayerDic.ContainsKey(PositionId))
            {
                Dictionary<int, CollaboLayerInfo> layerDic = masterDataManager.Instance.worldQuestData.CollaboLayerDic[PositionId];

                // 使われてるレイヤー
                foreach (KeyValuePair<int, CollaboLayerInfo> kmp in layerDic)
                {
                    if (kmp.Value.LayerId == m_collaboGateInfo.NowLayerId)
                    {
                        m_collaboLayerInfo = kmp.Value;
                        break;
                    }
                }

                // 特に使われてない場合は……
                if (m_collaboLayerInfo == null && layerDic.Count > 0)
                {
                    foreach (KeyValuePair<int, CollaboLayerInfo> kmp in layerDic)
                    {
                        m_collaboLayerInfo = kmp.Value;
                        break;
                    }
                }
            }

            if (m_collaboLayerInfo != null && masterDataManager.Instance.worldQuestData.CollaboStageDic.ContainsKey(PositionId))
            {
                Dictionary<int, List<CollaboStageInfo>> stageInfo = masterDataManager.Instance.worldQuestData.CollaboStageDic[PositionId];

                // ステージ使われてるレイヤー
                if (stageInfo != null && stageInfo.ContainsKey(m_collaboLayerInfo.LayerId))
                {
                    List<CollaboStageInfo> m_stageInfos = stageInfo[m_collaboLayerInfo.LayerId];

                    foreach (CollaboStageInfo info in m_stageInfos)
                    {
                        if (info.StageId == m_collaboLayerInfo.NowStageId)
                        {
                            m_collaboStageInfo = info;
                            break;
                        }
                    }

                    // 特に使われてない場合は……
                    if (m_collaboStageInfo == null && m_stageInfos.Count > 0)
                        m_collaboStageInfo = m_stageInfos[0];
                }
            }
        }

        // Setup runs only after every record lookup has finished, because both setup methods read
        // the cached records.
        if (PositionId != COLLABO_POSITION)
        {
            SetupNormal();
        }
        else
        {
            SetupEvent();
        }

        // The info board is updated after setup so it sees the records resolved by this refresh.
        UpdateZoomOutInfoBoard();
        
        // A marker kept by a refresh that still shows HP is repositioned and updated in
        // SetupNormal; any other refresh destroys it.
        if (!m_needsBossHp && m_bossHpMarker != null)
        {
            UnityEngine.Object.Destroy(m_bossHpMarker);
        }
    }

    private void SetupNormal()
    {
        // Missing any of the three records leaves the object inactive with everything still hidden
        // from the refresh.
        if (m_layerInfo == null || m_stageInfo == null || m_gateInfo == null)
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
            return;
        }

        // Uncleared gate: shows the gate with the boss of the gate's stage taken from world stage
        // master data.
        if (!m_gateInfo.IsCleared)
        {
            WorldStageMasterData wsmd = masterDataManager.Instance.getWorldStageMasterData(m_gateInfo.StageId);
            if (wsmd != null)
            {
                m_gate.gameObject.SetActive(true);

                // Outside safe mode the full monster image is used and the gate is hidden if that
                // image is missing; in safe mode the icon texture is used instead.
                if ( !AssetManager.IsSafeMode() )
                {
                    if (MonsterManager.IsMonsterImageExists( wsmd.bossMonsterID, 0) )
                        MonsterManager.SetMonsterTexture(wsmd.bossMonsterID, null, m_gateMaterial);
                    else
                        m_gate.gameObject.SetActive(false);
                }
                else
                    MonsterManager.SetMonsterIconTexture(wsmd.bossMonsterID, m_gateMaterial);
            }

            m_ground.gameObject.SetActive(false);
            // Applies the gate's required rank. OnTouch later starts the stage only while
            // m_lockText is null and shows the rank popup otherwise.
            UpdateLock(m_gateInfo.RequiredRank);
        }
        else
        {
            // When the stored first-clear stage ID equals this gate's stage, the cleared view
            // stays hidden and the next touch plays the unlock effect. PlayUnlockEffect resets the
            // pref to 0, so this happens once.
            int firstClearStageId = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID);
            if (firstClearStageId == m_gateInfo.StageId)
            {
                if (m_animation != null)
                {
                    m_useOpenEffect = true;
                }
            }
            else
            {
                m_ground.gameObject.SetActive(true);
                m_ImageObject.gameObject.SetActive(true);

                if (!AssetManager.IsSafeMode())
                {
                    if (MonsterManager.IsMonsterImageExists(m_stageInfo.BossMonsterId))
                        MonsterManager.SetMonsterTexture(m_stageInfo.BossMonsterId, null, m_material);
                    else
                        m_ImageObject.gameObject.SetActive(false);
                }
                else
                    MonsterManager.SetMonsterIconTexture(m_stageInfo.BossMonsterId, m_material);

                // A negative NowHp counts as full health. With BossMaxHp 5000, NowHp -1 gives hp
                // 5000 and percent 1.0, while NowHp 1250 gives percent 0.25.
                int hp = m_layerInfo.NowHp;
                if (m_layerInfo.NowHp < 0) hp = m_stageInfo.BossMaxHp;
                float percent = (float)hp / (float)m_stageInfo.BossMaxHp;

                m_needsBossHp = true;

                if (m_hpPosition != null)
                {
                    if (m_bossHpMarker == null)
                    {
                        // The marker is instantiated and localized once, then reused by later
                        // refreshes.
                        m_bossHpMarker = UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/BossHpMarker")) as GameObject;
                        UIUtil.LocalizeObject(m_bossHpMarker);
                    }

                    var attach = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
                    // Parents the marker under the NGUI attach point and then places it at the
                    // world position of HP_Position.
                    m_bossHpMarker.transform.parent = attach.transform;
                    m_bossHpMarker.transform.position = m_hpPosition.position;
                    m_bossHpMarker.transform.localScale = Vector3.one;

                    var hpLabel = m_bossHpMarker.transform.FindChild("Hp/HP_Number");
                    var hpProgressBar = m_bossHpMarker.transform.FindChild("Hp/EnemyHpFrame/EnemyHpBar");

                    if (hpLabel != null && hpProgressBar != null)
                    {
                        UILabel label = hpLabel.GetComponent<UILabel>();
                        // "n0" prints the number with group separators and no decimals, e.g. 12345
                        // becomes "12,345" under a culture that groups with commas.
                        label.text = hp.ToString("n0");
                        
                        UIProgressBar pBar = hpProgressBar.GetComponent<UIProgressBar>();
                        pBar.value = percent;
                    }
                }

                m_openEffect.gameObject.SetActive(true);
            }
        }

        // Accessibility decides the final drawable; an inaccessible gate also hides its ground
        // even when cleared.
        if (IsAccessAble)
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
        else
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
            m_ground.gameObject.SetActive(false);
        }
    }

    private void SetupEvent()
    {
        // The balloon is created or removed before the validity checks, so it follows the current
        // collabo records.
        CreateEventMarker();

        if (m_collaboGateInfo == null || m_collaboLayerInfo == null || m_collaboStageInfo == null)
        {
            TurnOffCollabo();
            return;
        }

        if (!m_collaboGateInfo.IsValid)
        {
            TurnOffCollabo();
            return;
        }

        // TurnOffCollabo disables this collider; a valid collabo gate turns it back on.
        m_gameObject.collider2D.enabled = true;

        // A changed GateImage forces a reload of building sprite and transition object.
        if (m_partsLoadedVer != m_collaboGateInfo.GateImage) m_partsLoadedVer = 0;

        if (m_partsLoadedVer <= 0)
        {
            LoadCollaboParts();
        }

        if (m_building != null) m_building.gameObject.SetActive(true);
        if (m_ground != null) m_ground.gameObject.SetActive(true);

        if (IsAccessAble)
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
        else
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
    }

    private void TurnOffCollabo()
    {
        m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
        m_gameObject.collider2D.enabled = false;

        if (m_transitionObject != null)
        {
            GameObject.Destroy(m_transitionObject);
            m_transitionObject = null;
        }

        if (m_building != null) m_building.gameObject.SetActive(false);
        if (m_ground != null) m_ground.gameObject.SetActive(false);

        // Resetting to 0 makes the next valid SetupEvent reload the parts.
        m_partsLoadedVer = 0;
    }

    private void LoadCollaboParts()
    {
        // The ground sprite name is fixed. Building and transition names carry the GateImage in
        // two digits, e.g. GateImage 3 gives "EventBuilding_03" and "EventDoorTransition_03", and
        // 123 gives "123".
        Sprite groundSprite = AssetManager.MapEventObjects.GetObject<Sprite>("EventGround");
        Sprite buildingSprite = null;

        if (m_transitionObject != null)
        {
            GameObject.Destroy(m_transitionObject);
            m_transitionObject = null;
        }

        // Recorded before loading, so SetupEvent will not reload this GateImage even if the assets
        // are missing.
        m_partsLoadedVer = m_collaboGateInfo.GateImage;

        string buildingAssetName = "EventBuilding_" + m_partsLoadedVer.ToString("D2");
        buildingSprite = AssetManager.MapEventObjects.GetObject<Sprite>(buildingAssetName);

        string transitionAssetName = "EventDoorTransition_" + m_partsLoadedVer.ToString("D2");
        m_transitionObject = AssetManager.MapEventObjects.GetObject<GameObject>(transitionAssetName);

        if (m_transitionObject != null)
        {
            // Reassigning transform.parent keeps the world position, so the prefab's local
            // position and scale are read first and restored under the new parent.
            m_transitionObject = GameObject.Instantiate(m_transitionObject);
            m_transitionObject.SetActive(true);
            Vector3 pos = m_transitionObject.transform.localPosition;
            Vector3 scale = m_transitionObject.transform.localScale;
            m_transitionObject.transform.parent = m_gameObject.transform;
            m_transitionObject.transform.localPosition = pos;
            m_transitionObject.transform.localScale = scale;
        }

        if (m_building != null)
        {
            SpriteRenderer renderer = m_building.gameObject.GetComponent<SpriteRenderer>();
            // A missing building asset leaves buildingSprite null, which clears the renderer's
            // sprite.
            renderer.sprite = buildingSprite;
        }

        if (m_ground != null)
        {
            SpriteRenderer renderer = m_ground.gameObject.GetComponent<SpriteRenderer>();
            renderer.sprite = groundSprite;
        }
    }

    private void CreateEventMarker()
    {
        // Creates the balloon only when none exists, all three collabo records are present,
        // BalloonId is positive and the gate is valid.
        if (m_marker == null && m_collaboGateInfo != null && m_collaboLayerInfo != null && m_collaboStageInfo != null && m_collaboGateInfo.BalloonId > 0 && m_collaboGateInfo.IsValid)
        {
            var attach = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
            m_marker = UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/GachableHintBalloon")) as GameObject;
            m_marker.GetComponent<GachableHintBalloon>().TurnOffBalloons();
            m_marker.GetComponent<GachableHintBalloon>().SetTowerBalloon(m_collaboGateInfo.BalloonId);
            
            UIUtil.LocalizeObject(m_marker);

            m_marker.transform.parent = attach.transform;

            // Falls back to the object's root transform when the prefab has no Balloon_Position
            // child.
            Transform markerPosition = m_gameObject.transform.FindChild("Balloon_Position");

            if (markerPosition == null) markerPosition = m_gameObject.transform;
                
            m_marker.transform.position = markerPosition.position;
            m_marker.transform.localScale = Vector3.one;
        }
        else if (m_marker == null || m_collaboGateInfo == null || m_collaboLayerInfo == null || m_collaboStageInfo == null || m_collaboGateInfo.BalloonId <= 0 || !m_collaboGateInfo.IsValid)
        {
            // Reached when any condition fails; DestroyMarker does nothing if no marker exists. A
            // marker that exists while everything is still valid is kept as is.
            DestroyMarker();
        }
    }

    private void DestroyMarker()
    {
        if (m_marker != null)
        {
            UnityEngine.Object.Destroy(m_marker);
            m_marker = null;
        }
    }

    /// <summary>
    /// Checks run in order: an uncleared normal gate removes the board, a normal stage uses
    /// AttributeId for the colour, and a valid collabo stage uses the stage master Attribute minus
    /// one.
    /// </summary>
    protected override void UpdateZoomOutInfoBoard()
    {
        // ゲートが開いてないなら                                              
        if (m_gateInfo != null && !m_gateInfo.IsCleared)
        {
            RemoveZoomOutInfoBoard();
        }
        else if (m_stageInfo != null)
        {
            WorldStageMasterData WSMD = masterDataManager.Instance.getWorldStageMasterData(m_stageInfo.StageId);

            WorldAreaTable.WorldAreaData WAD = null;
            if (WSMD != null)
                WAD = MasterDataAssets.GetWorldArea(WSMD.WorldAreaID);

            if (WAD != null && AttributeId > 0)
            {
                ShowZoomOutInfoBoard(MonsterManager.skillColors[AttributeId - 1], WAD.Name);
            }
            else
            {
                RemoveZoomOutInfoBoard();
            }
        }
        else if (m_collaboStageInfo != null && m_collaboGateInfo != null && m_collaboGateInfo.IsValid)
        {
            // WAD can be non-null only when WSMD was found, so WSMD.Attribute is read only with a
            // record present.
            WorldStageMasterData WSMD = masterDataManager.Instance.getWorldStageMasterData(m_collaboStageInfo.StageId);

            WorldAreaTable.WorldAreaData WAD = null;
            if (WSMD != null)
                WAD = MasterDataAssets.GetWorldArea(WSMD.WorldAreaID);

            if (WAD != null)
            {
                ShowZoomOutInfoBoard(MonsterManager.skillColors[WSMD.Attribute - 1], WAD.Name);
            }
            else
            {
                RemoveZoomOutInfoBoard();
            }
        }
        else
        {
            RemoveZoomOutInfoBoard();
        }
    }

    /// <summary>
    /// Parses event IDs after the game object exists, so the refresh they trigger finds the cached
    /// child transforms.
    /// </summary>
    protected override void PostCreateGameObject()
    {
        PrepareEventIDs();
    }

    /// <summary>
    /// Per-instance guard against overlapping unlock runs, paired with the static IsEffectPlaying
    /// flag shared by all event levels.
    /// </summary>
    private bool m_playing = false;
    public override IEnumerator PlayUnlockEffect()
    {
        if (m_playing) yield break;
        m_playing = true;

        // Waits frame by frame for any other object's effect to end, then claims the shared flag.
        while (MapObjectEventLevel.IsEffectPlaying)
            yield return new WaitForEndOfFrame();

        MapObjectEventLevel.IsEffectPlaying = true;

        // Zooms to 110% of the default zoom. When the camera arrives, plays the unlock sound and
        // clears the first-clear pref. With an animation it waits 5.5 seconds before releasing
        // both flags and calling OnTouch, which then takes the cleared-gate branch because
        // m_useOpenEffect is already false.
        m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent() * 1.1f, delegate
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_CHIKA_UNLOCK, false, false, 3);
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, 0);
            TeldevoPrefs.Save();

            if (m_animation != null)
            {
                m_animation.Play("UndergroundMarker_Unlock");
                m_world.WaitForSeconds(5.5f, delegate
                {
                    MapObjectEventLevel.IsEffectPlaying = false;
                    m_playing = false;
                    this.OnTouch();
                });
            }
            else
            {
                MapObjectEventLevel.IsEffectPlaying = false;
                m_ground.gameObject.SetActive(true);
                m_playing = false;
                this.OnTouch();
            }
        });
    }


    protected override void OnTouch()
    {
        // Touches are ignored while another GUI has focus or an unlock effect is running.
        if (WorldMapStaticInterface.IsOtherGUIFocus()) return;
        if (m_playing) return;
        if (this.IsAccessAble)
        {
            if (m_useOpenEffect)
            {
                m_useOpenEffect = false;
                this.m_drawable.StartCoroutine(this.PlayUnlockEffect());
                return;
            }
            else if (PositionId != COLLABO_POSITION && m_layerInfo != null && m_stageInfo != null && m_gateInfo != null)
            {
                // An uncleared gate starts its stage directly, or shows the rank popup when a lock
                // text exists.
                if (!m_gateInfo.IsCleared)
                {
                    if (m_lockText == null)
                    {
                        WorldMapStaticInterface.StartLevel(m_gateInfo.StageId, false, null, null, this);
                    }
                    else
                    {
                        WorldMapStaticInterface.ShowRankLockedPopup(this, m_gateInfo.RequiredRank);
                    }
                }
                else
                {
                    // Cleared gate: zooms in, then shows a top-bottom fade overlay. At its apex,
                    // lastStep frees the map, opens the underground modal and hides the world.
                    // Closing the modal restores events and refreshes this object.
                    m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate
                    {
                        Action lastStep = delegate
                        {
                            m_world.SetMapFree();
                            Dictionary<string,object> dicParam = new Dictionary<string, object>()
                            {
                                { "EventId", PositionId },
                                { "AttributeId", AttributeId },
                                { "mapObject", this },
                                { "DefaultSounds", false }
                            };
                            UIManager.ShowModalNoBgmFade("ModalUnderground", dicParam, delegate(Dictionary<string, object> result)
                            {
                                m_world.SetEventIfExists();
                                RefreshEventLocation(false);                           
                            });
                            m_world.gameObject.SetActive(false);
                        };  

                        var dic = new Dictionary<string, object>()
                        {
                            { "fadeType", OverlayUndergroundfade.FADETYPE.TOP_BOTTOM_FADE },
                            { "apexAction", lastStep },
                            { "delay", 0.2f }
                        };

                        UIManager.ShowOverlay("OverlayUndergroundfade", dic);

                        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND, -1, 0f, 0f, true);

                        // Zooms to 30% of the minimum zoom, then back to the minimum. Both camera
                        // moves are dropped if the screen changes.
                        var camera = m_world.MoveCameraToObject(this, m_world.m_MinZoom * 0.3f, delegate
                        {
                            var secondCamera = m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate { }, 0.8f);
                            secondCamera.SetRemoveOnScreenChange(true);
                        }, 1.2f);

                        camera.SetRemoveOnScreenChange(true);
                    }, 0.85f);
                    return;
                }
            }
            else if (PositionId == COLLABO_POSITION && m_collaboGateInfo != null && m_collaboLayerInfo != null && m_collaboStageInfo != null && m_collaboGateInfo.IsValid)
            {
                m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate
                {
                    // 多分この瞬間から演出が終わるところまでを確定させないと、消される可能性がある。
                    int posId = PositionId;

                    Action lastStep = delegate
                    {
                        m_world.SetMapFree();
                        Dictionary<string, object> dicParam = new Dictionary<string, object>()
                        {
                            { "EventId", posId },
                            { "mapObject", this },
                            { "DefaultSounds", false }
                        };
                        UIManager.ShowModalNoBgmFade("ModalUndergroundCollabo", dicParam, delegate(Dictionary<string, object> result)
                        {
                            m_world.SetEventIfExists();
                        });

                        if (m_transitionObject != null)
                        {
                            Animation anim = m_transitionObject.GetComponent<Animation>();
                            if (anim != null)
                            {
                                // Playing the close clip, rewinding it to 0, sampling and stopping
                                // leaves the door posed at the clip's first frame while the world
                                // is hidden.
                                anim.Play("Underground_Collabo_Transition_Close");
                                anim["Underground_Collabo_Transition_Close"].time = 0.0f;
                                anim.Sample();
                                anim.Stop();
                            }
                        }

                        m_world.gameObject.SetActive(false);
                    };

                    var dic = new Dictionary<string, object>()
                    {
                        { "fadeType", OverlayUndergroundfade.FADETYPE.NORMAL_FADE },
                        { "apexAction", lastStep },
                        { "color", Color.white },
                        { "delay", 1.0f }
                    };

                    UIManager.ShowOverlay("OverlayUndergroundfade", dic);

                    // The event BGM starts with the white fade, and the door open clip plays
                    // alongside the zoom.
                    GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND_EVENT, -1, 0f, 0f, true);

                    if (m_transitionObject != null)
                    {
                        Animation anim = m_transitionObject.GetComponent<Animation>();
                        if (anim != null)
                        {
                            anim.Play("Underground_Collabo_Transition_Open");
                        }
                    }

                    var camera = m_world.MoveCameraToObject(this, m_world.m_MinZoom * 0.3f, delegate
                    {
                        var secondCamera = m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate 
                        {
                            // The door closes either when the second camera move finishes or when
                            // either camera move is removed on a screen change.
                            CloseDoor();
                        }, 0.8f);
                        secondCamera.SetRemoveOnScreenChange(true, delegate
                        {
                            CloseDoor();
                        });
                    }, 1.8f);

                    camera.SetRemoveOnScreenChange(true, delegate
                    {
                        CloseDoor();
                    });

                }, 0.85f);
            }
            else
            {
                // Records were missing for this position, so the object reloads them instead of
                // acting on the touch.
                Debug.LogWarning("No event data, trying refresh!!!");
                RefreshEventLocation();
            }

        }
        else
        {
            // An inaccessible gate shows the no-entry popup for the accessible dungeon found along
            // this object's path.
            MapObject wdd = WorldMapDataManager.Instance.GetAccessableDungeon(this.GetPathObject(), false);
            WorldMapStaticInterface.ShowNoEntryPopup(wdd);
        }
    }

    /// <summary>
    /// Plays the close clip on the transition object when both the object and its Animation exist.
    /// </summary>
    private void CloseDoor()
    {
        if (m_transitionObject != null)
        {
            Animation anim = m_transitionObject.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play("Underground_Collabo_Transition_Close");
            }
        }
    }
}
