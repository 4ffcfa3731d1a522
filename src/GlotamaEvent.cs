/*
 * Two world-map action objects show, at one map location, whichever encounter or guild-raid event
 * the quest master data currently places there. Each one reads a semicolon-separated list of
 * position IDs from its action record and registers itself under each ID. RefreshEventLocation
 * then matches the live event against those IDs, loads or drops the event's image prefab, sets the
 * drawable, collider and rank lock, and creates or removes a floating marker balloon. Unlock and
 * boss-appear effects run as coroutines on the drawable. They wait behind the shared
 * MapObjectEventLevel.IsEffectPlaying flag, and the per-object m_isPlayingEffect flag blocks a
 * second start. Touching an active object zooms the camera, plays an open animation, then switches
 * to the event's screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObject_Glotama_Encounter : MapObjectEventLevel
{
    /// <summary>
    /// Gate tint per MapEffectLevel, picked by the switch in LoadMapImageObjects: levels 1 to 4 use
    /// the matching index, and any other level uses index 0.
    /// </summary>
    Color32[] m_gateColors = {
        new Color32(0x00, 0x00, 0x00, 0x00), // off
        new Color32(0x00, 0xE6, 0xFF, 0xFF), // low
        new Color32(0x50, 0x00, 0xFF, 0x9D), // mid
        new Color32(0xFF, 0xA4, 0x00, 0xc8), // high
        new Color32(0xFF, 0xFF, 0xFF, 0xc8), // rainbow
    };

    /// <summary>
    /// The MapEffectLevel value that selects the Effects04 object, gate colour index 4 and the
    /// rainbow boss balloon text.
    /// </summary>
    const int RAINBOW = 4;  // エフェクトレベルのバリエーション数

    /// <summary>
    /// The encounter shown here, or null when the live encounter is missing, closed or placed at
    /// another position; most methods return early or hide the object when it is null.
    /// </summary>
    TreasureEventInfo m_eventInfo;
    /// <summary>
    /// Child of the prefab that the instantiated event image is parented under; it is found in
    /// CreateGameObject, so that must run before an image loads.
    /// </summary>
    Transform m_loadLocator;
    /// <summary>
    /// Instance of the event image, created on demand and destroyed once no event is assigned.
    /// </summary>
    GameObject m_loadedImage;
    /// <summary>
    /// True while this object's unlock or boss effect coroutine runs; it blocks a second start and
    /// keeps RefreshEventLocation from triggering effects.
    /// </summary>
    bool m_isPlayingEffect;
    /// <summary>
    /// Animation on the loaded image; it is cleared together with the image, so the old instance's
    /// clips are never played.
    /// </summary>
    Animation m_animation;
    GameObject m_marker;
    /// <summary>
    /// Door sprite tinted from m_gateColors; it stays null if the image has no Wrap/Obj1/DoorSprite
    /// child.
    /// </summary>
    SpriteRenderer m_gate;
    /// <summary>
    /// CanChallengeBoss shows exactly one of m_doors and m_portal, and MapEffectLevel 1 to 4 picks
    /// at most one of the four effect objects.
    /// </summary>
    GameObject m_doors;
    GameObject m_portal;
    GameObject m_effectLow;
    GameObject m_effectMid;
    GameObject m_effectHigh;
    GameObject m_effectRainbow;

    /// <summary>
    /// Both constructors mark the object as an ACTION map object; the second also passes the raw
    /// map data and the owning world to the base.
    /// </summary>
    public MapObject_Glotama_Encounter()
        : base()
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    public MapObject_Glotama_Encounter(string[] data, WorldMap world)
        : base(data, world)
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    /// <summary>
    /// Parses the action's Value, so "12;34" becomes [12, 34], registers this object with the world
    /// under each ID, then refreshes. It does nothing when APIAgent.Instance is null. int.Parse
    /// throws on any non-numeric entry, including the empty entry left by a trailing semicolon.
    /// </summary>
    public override void PrepareEventIDs()
    {
        if (APIAgent.Instance == null)
            return;

        WorldMapAction action = WorldMapDataManager.Instance.GetActionByID(m_id);
        string[] ids = action.Value.Split(';');
        m_possibleEvents = new int[ids.Length];
        for (int i = 0; i < ids.Length; i++ )
        {
            m_possibleEvents[i] = int.Parse(ids[i]);
            m_world.InsertAdventMapObject(m_possibleEvents[i], this);
        }

        // m_possibleEvents must be filled before this call, because the refresh matches the live
        // event against it.
        RefreshEventLocation();
    }

    /// <summary>
    /// Loads the prefab for this action ID and caches its drawable, unlock particle system and load
    /// locator. The prefab must have an UnlockEffect child, since GetComponent is called on the
    /// FindChild result directly.
    /// </summary>
    public override GameObject CreateGameObject()
    {
        m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, m_id));
        m_drawable = m_gameObject.GetComponent<MapDrawable>();
        m_unlockEffect = m_gameObject.transform.FindChild("UnlockEffect").GetComponent<ParticleSystem>();
        m_loadLocator = m_gameObject.transform.FindChild("LoadLocator");

        m_world.AddObjectToRefreshList(this);

        return m_gameObject;
    }

    /// <summary>
    /// The master-data encounter is used only while it is open and its WorldPositionId is one of
    /// m_possibleEvents. Without a match the object becomes inactive and untouchable, gets
    /// UpdateLock(-1) and loses its marker. With a match it is activated, locked by RequiredRank
    /// and may start one effect. useUnlockEffect is not read.
    /// </summary>
    public override void RefreshEventLocation(bool useUnlockEffect = false)
    {
        if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            return;
        }

        if (m_animation != null)
        {
            // Returns an existing image to its default clip, for example after an open animation
            // has played.
            m_animation.Play("Encounter_Map_Default");
        }

        m_eventInfo = null;
        TreasureEventInfo encounterInfo = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
        if (encounterInfo != null && !encounterInfo.IsClosed)
        {
            foreach (int id in m_possibleEvents)
            {
                if (id == encounterInfo.WorldPositionId)
                {
                    m_eventInfo = encounterInfo;
                    break;
                }
            }
        }

        // Both calls read m_eventInfo, so they must follow the search above; LoadMapImageObjects
        // destroys the image when no event matched.
        UpdateZoomOutInfoBoard();
        LoadMapImageObjects();

        if (m_eventInfo == null)
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE);
            m_gameObject.collider2D.enabled = false;
            UpdateLock(-1);
            DestroyMarker();
            return;
        }

        m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
        m_gameObject.collider2D.enabled = true;
        UpdateLock(m_eventInfo.RequiredRank);

        // Effects start only once the path's progress has reached this object's unlock progress
        // and no effect is running here. IsNew wins over IsBossAnimation, and its unlock effect
        // later chains into the boss effect itself. Each flag is cleared before its coroutine
        // starts, so a later refresh does not replay it.
        if (GetPathObject().GetProgress() >= GetUnlockProgress() && !m_isPlayingEffect)
        {
            if (m_eventInfo.IsNew)
            {
                m_eventInfo.RemoveNew();
                m_drawable.StartCoroutine(PlayEventLevelEffect());
            }
            else if (m_eventInfo.IsBossAnimation)
            {
                m_eventInfo.RemoveBossAnimation();
                m_drawable.StartCoroutine(PlayBossAppearEffect());
            }
        }

        // Runs after UpdateLock because CreateMarker checks m_lockText.
        CreateMarker();
    }

    /// <summary>
    /// Instantiates the image only once per assignment, then updates door, portal, effect objects
    /// and gate colour from the current event. While an event stays assigned the image is kept and
    /// only its children change.
    /// </summary>
    void LoadMapImageObjects()
    {
        if (m_eventInfo == null)
        {
            if (m_loadedImage != null)
            {
                UnityEngine.Object.Destroy(m_loadedImage);
                m_animation = null;
                m_loadedImage = null;
            }
            return;
        }

        if (m_loadedImage == null)
        {
            // If GetObject yields null, nothing is instantiated and every child reference below
            // keeps its old value.
            m_loadedImage = AssetManager.MapEventObjects.GetObject<GameObject>("MapObj_Encounter");
            if (m_loadedImage != null)
            {
                m_loadedImage = UnityEngine.Object.Instantiate(m_loadedImage);
                UIUtil.SetParent(m_loadedImage.transform, m_loadLocator, true);

                Transform door = m_loadedImage.transform.FindChild("Wrap/Obj1/DoorSprite");
                if (door != null)
                {
                    m_gate = door.GetComponent<SpriteRenderer>();
                }
                // These paths must exist in the prefab, because .gameObject is read straight off
                // each FindChild result.
                m_effectLow = m_loadedImage.transform.FindChild("Wrap/Effects01").gameObject;
                m_effectMid = m_loadedImage.transform.FindChild("Wrap/Effects02").gameObject;
                m_effectHigh = m_loadedImage.transform.FindChild("Wrap/Effects03").gameObject;
                m_effectRainbow = m_loadedImage.transform.FindChild("Wrap/Effects04").gameObject;
                m_doors = m_loadedImage.transform.FindChild("Wrap/Door").gameObject;
                m_portal = m_loadedImage.transform.FindChild("Wrap/OpenEffect").gameObject;

                m_animation = m_loadedImage.GetComponent<Animation>();
                if (m_animation != null)
                {
                    m_animation.Play("Encounter_Map_Default");
                }
            }
        }

        if (m_eventInfo == null) return;

        UIUtil.SetActive(m_doors, !m_eventInfo.CanChallengeBoss);
        UIUtil.SetActive(m_portal, m_eventInfo.CanChallengeBoss);

        // A level of 0 or above 4 leaves all four effect objects hidden.
        UIUtil.SetActive(m_effectLow, (m_eventInfo.MapEffectLevel == 1));
        UIUtil.SetActive(m_effectMid, (m_eventInfo.MapEffectLevel == 2));
        UIUtil.SetActive(m_effectHigh, (m_eventInfo.MapEffectLevel == 3));
        UIUtil.SetActive(m_effectRainbow, (m_eventInfo.MapEffectLevel == RAINBOW));

        if (m_gate != null )
        {
            // Example: level 3 tints the gate with m_gateColors[3], while level 0 or 5 falls to
            // default and uses index 0.
            switch (m_eventInfo.MapEffectLevel)
            {
                case 1:  m_gate.color = m_gateColors[1]; break;
                case 2:  m_gate.color = m_gateColors[2]; break;
                case 3:  m_gate.color = m_gateColors[3]; break;
                case 4:  m_gate.color = m_gateColors[4]; break;
                default: m_gate.color = m_gateColors[0]; break;
            }
        }
    }

    void DestroyMarker()
    {
        if (m_marker != null)
        {
            UnityEngine.Object.Destroy(m_marker);
            m_marker = null;
        }
    }

    /// <summary>
    /// A new marker is made only when none exists, the event is valid and the object is not
    /// rank-locked (m_lockText null). An existing marker under the same conditions only has its
    /// text refreshed. Any other state, such as locked or invalid, removes it.
    /// </summary>
    void CreateMarker()
    {
        if (m_marker == null && m_eventInfo != null && m_eventInfo.IsValid && m_lockText == null)
        {
            GameObject NGUI = m_world.GetNGUIAttachPoint();

            // The marker is parented under the NGUI attach point but placed at the world position
            // of the Balloon_Position child, or at the object itself when that child is missing.
            m_marker = UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/CommonEventMarker")) as GameObject;
            UIUtil.LocalizeObject(m_marker);
            SetMarkerText();

            m_marker.transform.parent = NGUI.transform;

            Transform markerPosition = m_gameObject.transform.FindChild("Balloon_Position");
            if (markerPosition == null)
            {
                markerPosition = m_gameObject.transform;
            }
            m_marker.transform.position = markerPosition.position;
            // Scale is reset after re-parenting so the marker keeps unit size under the NGUI root.
            m_marker.transform.localScale = Vector3.one;
        }
        else if (m_marker != null && m_eventInfo != null && m_lockText == null && m_eventInfo.IsValid)
        {
            SetMarkerText();
        }
        else
        {
            DestroyMarker();
        }
    }

    /// <summary>
    /// Rainbow boss text when the boss can be challenged at level RAINBOW, open text when it can be
    /// challenged at any other level, closed text otherwise. m_eventInfo must be non-null, which
    /// both callers ensure before calling.
    /// </summary>
    void SetMarkerText()
    {
        if (m_marker == null)
        {
            return;
        }
        
        Transform balloon_text = m_marker.transform.FindChild("balloon/text01");
        if (balloon_text != null)
        {
            UILabel label = balloon_text.gameObject.GetComponent<UILabel>();
            if (label != null)
            {
                if (m_eventInfo.CanChallengeBoss && m_eventInfo.MapEffectLevel == RAINBOW)
                {
                    label.text = UIManager.LocalizeKey("ENCOUNTER_MAP_BALLOON_BOSS_RAINBOW");
                }
                else if (m_eventInfo.CanChallengeBoss)
                {
                    label.text = UIManager.LocalizeKey("ENCOUNTER_MAP_BALLOON_BOSS_OPEN");
                }
                else
                {
                    label.text = UIManager.LocalizeKey("ENCOUNTER_MAP_BALLOON_BOSS_CLOSE");
                }
            }
        }
    }

    /// <summary>
    /// Shows an orange board titled with eventTitle while an event is assigned, and removes it
    /// otherwise.
    /// </summary>
    protected override void UpdateZoomOutInfoBoard()
    {
        if (m_eventInfo != null)
        {
            ShowZoomOutInfoBoard(new Color(1.0f, 0.6f, 0.0f), m_eventInfo.eventTitle);
        }
        else
        {
            RemoveZoomOutInfoBoard();
        }
    }

    /// <summary>
    /// The IDs are read only after the game object exists, because the refresh they trigger uses
    /// m_drawable and m_gameObject.
    /// </summary>
    protected override void PostCreateGameObject()
    {
        PrepareEventIDs();
    }

    /// <summary>
    /// Runs on m_drawable. It returns if an effect already runs here, claims m_isPlayingEffect,
    /// waits frame by frame until no other object holds IsEffectPlaying, then claims it and moves
    /// the camera. On arrival it plays the sound and particle. When the particle ends it either
    /// chains to the boss effect, keeping both flags held, or releases both flags.
    /// </summary>
    public override IEnumerator PlayEventLevelEffect()
    {
        if (m_isPlayingEffect)
        {
            yield break;
        }
        m_isPlayingEffect = true;

        if (m_unlockEffect == null)
        {
            yield break;
        }

        while (MapObjectEventLevel.IsEffectPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        MapObjectEventLevel.IsEffectPlaying = true;

        m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate()
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3);
            m_unlockEffect.Play();
            m_world.WaitForParticleToFinish(m_unlockEffect, delegate()
            {
                if (m_eventInfo.IsBossAnimation)
                {
                    m_eventInfo.RemoveBossAnimation();
                    // false skips the boss effect's own wait, because this object already holds
                    // both flags; the boss modal's close callback releases them.
                    m_drawable.StartCoroutine(PlayBossAppearEffect(false));
                }
                else
                {
                    m_isPlayingEffect = false;
                    MapObjectEventLevel.IsEffectPlaying = false;
                }
            });
        });
    }

    /// <summary>
    /// With waitForOtherEffects true it acts as a fresh effect: it returns if one runs here, claims
    /// m_isPlayingEffect and waits for the shared flag. With false the caller must already hold
    /// both flags. It then shows the release modal for monsterId, and the modal's callback releases
    /// both flags.
    /// </summary>
    public IEnumerator PlayBossAppearEffect(bool waitForOtherEffects = true)
    {
        if (m_eventInfo == null)
        {
            yield break;
        }
        if (waitForOtherEffects)
        {
            if (m_isPlayingEffect)
            {
                yield break;
            }
            m_isPlayingEffect = true;
            while (MapObjectEventLevel.IsEffectPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // Clearing here as well covers callers that did not clear IsBossAnimation first;
        // RefreshEventLocation and the unlock callback already have.
        m_eventInfo.RemoveBossAnimation();
        MapObjectEventLevel.IsEffectPlaying = true;

        m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("monsterId", m_eventInfo.monsterId);

            UIManager.ShowModalNoBgmFade("ModalEncounterReleaseAnimation", dictionary, delegate(Dictionary<string, object> param)
            {
                m_isPlayingEffect = false;
                MapObjectEventLevel.IsEffectPlaying = false;
            });
        });
    }

    /// <summary>
    /// A closed event only triggers a refresh. Otherwise the marker is updated and, unless another
    /// GUI has focus, a rank-locked object shows the lock popup, an inaccessible one points to the
    /// reachable dungeon on its path, and an open one zooms in and enters.
    /// </summary>
    protected override void OnTouch()
    {
        if (m_eventInfo == null)
        {
            return;
        }

        if (m_eventInfo.IsClosed)
        {
            //  Detected encounter is finished. Refresh map and return.
            RefreshEventLocation();
            return;
        }

        CreateMarker();

        if (!WorldMapStaticInterface.IsOtherGUIFocus())
        {
            if (IsAccessAble)
            {
                if (m_lockText != null)
                {
                    WorldMapStaticInterface.ShowRankLockedPopup(this, m_eventInfo.RequiredRank, null);
                    return;
                }

                // When the camera arrives, the open clip plays and a second move toward half of
                // m_MinZoom is started with the clip length as its last argument; GoToEvent runs
                // in that move's callback. Without an animation the screen changes at once.
                m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate()
                {
                    if (m_animation != null)
                    {
                        m_animation.Play("Encounter_Map_Open");
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_CLOUD_CLEAR, false, false, 3);
                        float fadeTime = m_animation["Encounter_Map_Open"].length;
                        MapEventFocusCamera focusCam = m_world.MoveCameraToObject(this, m_world.m_MinZoom * 0.5f, delegate()
                        {
                            GoToEvent();
                        }, fadeTime);
                        focusCam.SetRemoveOnScreenChange(true);
                    }
                    else
                    {
                        GoToEvent();
                    }
                }, 0.85f);
            }
            else
            {
                MapObject accessableDungeon = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject());
                WorldMapStaticInterface.ShowNoEntryPopup(accessableDungeon, null);
            }
        }
    }

    /// <summary>
    /// Hands this object to the encounter screen under the key "mapObject".
    /// </summary>
    void GoToEvent()
    {
        if (m_eventInfo == null)
        {
            return;
        }

        Dictionary<string, object> dictionary = new Dictionary<string, object>() { { "mapObject", this } };
        UIManager.ChangeScreen("ScreenEncounter", dictionary);
    }
}

/// <summary>
/// Guild raid counterpart: it accepts any valid guild event placed at a listed position, picks its
/// image by event type and the raid's MapViewType, and has no boss-appear effect.
/// </summary>
public class MapObject_Glotama_GuildRaid : MapObjectEventLevel
{
    GuildEventInfo m_eventInfo;
    Transform m_loadLocator;
    GameObject m_loadedImage;
    bool m_isPlayingEffect;
    /// <summary>
    /// Event type whose image is loaded; LoadMapImageObjects compares it to decide whether to
    /// rebuild. It starts at the enum's default value.
    /// </summary>
    EventData.EVENT_TYPE m_eventType;
    Animation m_animation;
    GameObject m_marker;

    public MapObject_Glotama_GuildRaid()
        : base()
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    public MapObject_Glotama_GuildRaid(string[] data, WorldMap world)
        : base(data, world)
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    /// <summary>
    /// Same ID parsing and world registration as the encounter object, followed by a refresh.
    /// </summary>
    public override void PrepareEventIDs()
    {
        if (APIAgent.Instance == null)
            return;

        WorldMapAction action = WorldMapDataManager.Instance.GetActionByID(m_id);
        string[] ids = action.Value.Split(';');
        m_possibleEvents = new int[ids.Length];
        for (int i = 0; i < ids.Length; i++ )
        {
            m_possibleEvents[i] = int.Parse(ids[i]);
            m_world.InsertAdventMapObject(m_possibleEvents[i], this);
        }

        RefreshEventLocation();
    }

    public override GameObject CreateGameObject()
    {
        m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, m_id));
        m_drawable = m_gameObject.GetComponent<MapDrawable>();
        m_unlockEffect = m_gameObject.transform.FindChild("UnlockEffect").GetComponent<ParticleSystem>();
        m_loadLocator = m_gameObject.transform.FindChild("LoadLocator");

        m_world.AddObjectToRefreshList(this);

        return m_gameObject;
    }

    /// <summary>
    /// The default clip and, later, the image and marker depend on the MapViewType of the
    /// GuildEvents entry under GUILD_RAID, not on the matched event.
    /// </summary>
    public override void RefreshEventLocation(bool useUnlockEffect = false)
    {
        if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            return;
        }
        
        if (m_animation != null)
        {
            // Only Normal and Special have clips; any other view type leaves the animation
            // untouched.
            switch (masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].MapViewType)
            {
            case GuildEventInfo.ViewType.Normal:
                m_animation.Play("GuildRaid_Map_Default");
                break;
            case GuildEventInfo.ViewType.Special:
                m_animation.Play("GuildRaidCollaboration_Map_Default");
                break;
            }
        }

        m_eventInfo = null;
        // Every guild event is checked against every listed position. The break leaves only the
        // inner loop, so when several valid events match, the one enumerated last is kept.
        foreach (KeyValuePair<EventData.EVENT_TYPE, GuildEventInfo> kvp in masterDataManager.Instance.worldQuestData.GuildEvents)
        {
            foreach (int id in m_possibleEvents)
            {
                if (id == kvp.Value.WorldPositionId 
                    && kvp.Value.IsValid)
                {
                    m_eventInfo = kvp.Value;
                    break;
                }
            }
        }

        UpdateZoomOutInfoBoard();
        LoadMapImageObjects();

        if (m_eventInfo == null)
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE);
            m_gameObject.collider2D.enabled = false;
            UpdateLock(-1);
            DestroyMarker();
            return;
        }

        m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
        m_gameObject.collider2D.enabled = true;
        UpdateLock(m_eventInfo.RequiredRank);

        // IsNew is cleared whether or not the path's progress has reached this object's unlock
        // progress, so a new event gets this one chance to start the unlock effect.
        if (m_eventInfo.IsNew == true)
        {
            m_eventInfo.RemoveNew();

            if (GetPathObject().GetProgress() >= GetUnlockProgress())
            {
                m_drawable.StartCoroutine(PlayEventLevelEffect());
            }
        }

        CreateMarker();
    }

    void LoadMapImageObjects()
    {
        if (m_eventInfo == null)
        {
            if (m_loadedImage != null)
            {
                UnityEngine.Object.Destroy(m_loadedImage);
                m_animation = null;
                m_loadedImage = null;
            }
            return;
        }

        // Rebuilds the image only when the event type changes or no image is loaded; a change of
        // MapViewType alone with the same type keeps the old image.
        if (m_eventType == m_eventInfo.EventType && m_loadedImage != null) return;

        if (m_loadedImage != null)
        {
            UnityEngine.Object.Destroy(m_loadedImage);
            m_animation = null;
            m_loadedImage = null;
        }
        m_loadedImage = null;

        //  Load based on the event type
        EventData.EVENT_TYPE eventType = m_eventInfo.EventType;
        // Only GUILD_RAID has an image; any other type leaves m_loadedImage null, and the next
        // refresh tries loading again because the early return needs a loaded image.
        switch (eventType)
        {
            case EventData.EVENT_TYPE.GUILD_RAID:
                switch (masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].MapViewType)
                {
                case GuildEventInfo.ViewType.Normal:
                    m_loadedImage = AssetManager.MapEventObjects.GetObject<GameObject>("MapObj_GuildRaid");
                    break;
                case GuildEventInfo.ViewType.Special:
                    m_loadedImage = AssetManager.MapEventObjects.GetObject<GameObject>("MapObj_GuildRaidCollaboration");
                    break;
                }
                break;
        }


        if (m_loadedImage != null)
        {
            m_loadedImage = UnityEngine.Object.Instantiate(m_loadedImage);
            UIUtil.SetParent(m_loadedImage.transform, m_loadLocator, true);

            m_animation = m_loadedImage.GetComponent<Animation>();
        }

        if (m_animation != null)
        {
            switch (masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].MapViewType)
            {
            case GuildEventInfo.ViewType.Normal:
                m_animation.Play("GuildRaid_Map_Default");
                break;
            case GuildEventInfo.ViewType.Special:
                m_animation.Play("GuildRaidCollaboration_Map_Default");
                break;
            }
        }

        // Recorded last, so a later refresh with the same type and a loaded image returns early.
        m_eventType = m_eventInfo.EventType;
    }

    void DestroyMarker()
    {
        if (m_marker != null)
        {
            UnityEngine.Object.Destroy(m_marker);
            m_marker = null;
        }
    }

    /// <summary>
    /// A marker is created once the event has started, has not finished and the player's Lv is at
    /// least RequiredRank. An existing marker for a started, unfinished event is kept unchanged,
    /// with neither text nor position refreshed; every other state removes it.
    /// </summary>
    void CreateMarker()
    {
        if (m_marker == null 
            && m_eventInfo != null
            && m_eventInfo.HasStarted
            && ! m_eventInfo.IsFinished
            && masterDataManager.Instance.userDataInfo.Lv >= m_eventInfo.RequiredRank)
        {
            GameObject NGUI = m_world.GetNGUIAttachPoint();

            m_marker = UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/CommonEventMarker")) as GameObject;
            UIUtil.LocalizeObject(m_marker);

            Transform balloon_bg = m_marker.transform.FindChild("balloon/balloon_bg");
            Transform balloon_text = m_marker.transform.FindChild("balloon/text01");
            if (balloon_text != null)
            {
                UILabel label = balloon_text.gameObject.GetComponent<UILabel>();
                if (label != null)
                {
                    // The balloon text is the localized format string filled with the event's
                    // EndTimeDate.
                    label.text = UIUtil.Format(UIManager.LocalizeKey("COMMON_EVENT_MAKER_TEXT"), m_eventInfo.EndTimeDate);
                }
            }
            m_marker.transform.parent = NGUI.transform;

            Transform markerPosition = m_gameObject.transform.FindChild("Balloon_Position");
            // In the Special view the marker is anchored to the loaded image's Balloon_Position,
            // and the background and text are mirrored by negating the x scale and x positions, so
            // a background at local x 40 moves to -40. This case needs m_loadedImage and
            // balloon/balloon_bg to exist.
            switch (masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].MapViewType)
            {
            case GuildEventInfo.ViewType.Special:
                markerPosition = m_loadedImage.transform.FindChild("Balloon_Position");
                //  Need to flip the balloon
                Vector3 scale = balloon_bg.localScale;
                scale.x *= -1;
                balloon_bg.localScale = scale;
                Vector3 pos = balloon_bg.localPosition;
                pos.x *= -1;
                balloon_bg.localPosition = pos;
                pos = balloon_text.localPosition;
                pos.x *= -1;
                balloon_text.localPosition = pos;
                break;
            }
            if (markerPosition == null)
            {
                markerPosition = m_gameObject.transform;
            }
            m_marker.transform.position = markerPosition.position;
            m_marker.transform.localScale = Vector3.one;
        }
        else if (m_marker != null 
            && m_eventInfo != null
            && m_eventInfo.HasStarted
            && ! m_eventInfo.IsFinished)
        {

        }
        else
        {
            DestroyMarker();
        }
    }

    /// <summary>
    /// Same board as the encounter, titled with EventName.
    /// </summary>
    protected override void UpdateZoomOutInfoBoard()
    {
        if (m_eventInfo != null)
        {
            ShowZoomOutInfoBoard(new Color(1.0f, 0.6f, 0.0f), m_eventInfo.EventName);
        }
        else
        {
            RemoveZoomOutInfoBoard();
        }
    }

    protected override void PostCreateGameObject()
    {
        PrepareEventIDs();
    }

    /// <summary>
    /// Same queueing as the encounter's unlock effect, but when the particle finishes it always
    /// releases both flags, with nothing chained.
    /// </summary>
    public override IEnumerator PlayEventLevelEffect()
    {
        if (m_isPlayingEffect)
        {
            yield break;
        }
        m_isPlayingEffect = true;

        if (m_unlockEffect == null)
        {
            yield break;
        }

        while (MapObjectEventLevel.IsEffectPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        MapObjectEventLevel.IsEffectPlaying = true;

        m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate()
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3);
            m_unlockEffect.Play();
            m_world.WaitForParticleToFinish(m_unlockEffect, delegate()
            {
                m_isPlayingEffect = false;
                MapObjectEventLevel.IsEffectPlaying = false;
            });
        });
    }

    /// <summary>
    /// An invalid event only triggers a refresh. Unlike the encounter, the marker is not touched
    /// here before the focus and lock checks.
    /// </summary>
    protected override void OnTouch()
    {
        if (m_eventInfo == null)
        {
            return;
        }

        if (! m_eventInfo.IsValid)
        {
            //  Detected guild raid is finished. Refresh map and return.
            RefreshEventLocation();
            return;
        }

        if (! WorldMapStaticInterface.IsOtherGUIFocus())
        {
            if (IsAccessAble)
            {
                if (m_lockText != null)
                {
                    WorldMapStaticInterface.ShowRankLockedPopup(this, m_eventInfo.RequiredRank, null);
                    return;
                }

                // After the zoom, the open clip for the current view type plays and WaitForSeconds
                // waits its length, so a 2 s clip enters the raid 2 s later. An unlisted view type
                // plays no clip and keeps fadeTime at 0.
                m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate()
                {
                    if (m_animation != null)
                    {
                        float fadeTime = 0.0f;
                        switch (masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].MapViewType)
                        {
                        case GuildEventInfo.ViewType.Normal:
                            m_animation.Play("GuildRaid_Map_Open");
                            fadeTime = m_animation["GuildRaid_Map_Open"].length;
                            break;
                        case GuildEventInfo.ViewType.Special:
                            m_animation.Play("GuildRaidCollaboration_Map_Open");
                            fadeTime = m_animation["GuildRaidCollaboration_Map_Open"].length;
                            break;
                        }
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_CLOUD_CLEAR, false, false, 3);
                        m_world.WaitForSeconds(fadeTime, delegate()
                        {
                            GoToEvent();
                        });
                    }
                    else
                    {
                        GoToEvent();
                    }
                }, 0.85f);
            }
            else
            {
                MapObject accessableDungeon = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject());
                WorldMapStaticInterface.ShowNoEntryPopup(accessableDungeon, null);
            }
        }
    }

    /// <summary>
    /// Only GUILD_RAID events lead to a screen; any other type returns without changing screens.
    /// </summary>
    void GoToEvent()
    {
        if (m_eventInfo == null)
        {
            return;
        }

        Dictionary<string, object> dictionary = new Dictionary<string, object>() { { "mapObject", this } };
        EventData.EVENT_TYPE eventType = m_eventInfo.EventType;
        switch (eventType)
        {
            case EventData.EVENT_TYPE.GUILD_RAID:
                UIManager.ChangeScreen("ScreenGuildRaid", dictionary);
                break;
        }
    }
}
