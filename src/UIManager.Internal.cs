/*
 * Drives the manager's per-frame work and its startup. Awake makes the first instance the
 * persistent singleton, builds the window, modal and overlay collections, places the UI camera,
 * finds the holder transforms, creates the overlays and opens the starting screen; any later
 * instance destroys itself. Update then runs, in order, the orientation check, the screen
 * transition, one step of the prefab cache loop, the overlay depth check, the announcement pass
 * and the back-key handling. The transition callbacks hide the chat layer while a transition runs
 * and swap screens at its apex, and controlCacheBeforeChangeScreen frees or queues resources by
 * the name of the screen being entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public partial class UIManager
{
    /// <summary>
    /// Returns the instance stored by the first Awake. The static helpers in both files reach all
    /// state through it, so they need that Awake to have run.
    /// </summary>
    [CpLuaIgnoreBind]
    public static UIManager Internal { get { return _instance; } }

    /// <summary>
    /// Lifts the overlay panel to UIPanel.nextUnusedDepth whenever its depth plus one falls below
    /// UIPanel.checkNextUnusedDepth. With depth 11 and checkNextUnusedDepth 15, 12 is below 15 and
    /// the depth is raised; with checkNextUnusedDepth 12 the depth is kept.
    /// </summary>
    public void CheckOverlayDepth()
    {
        if (Internal.m_OverlayPanel.depth + 1 < UIPanel.checkNextUnusedDepth)
        {
            Internal.m_OverlayPanel.depth = UIPanel.nextUnusedDepth;
        }
    }

    /// <summary>
    /// Only these names can be created on demand, by GetOverlay with isMust loading
    /// "UIPrefabs/&lt;name&gt;"; any other overlay exists only if Awake built it from OverlayList.
    /// </summary>
    readonly List<String> m_externalOverlayList = new List<string>()
    {
        "TutorialOverlay",
        "ScreenShotOverlay",
        "OverlayChat",
        "MultiPlayerBtnOverlay",   //バトル中のマルチプレイヤーチャット利便性向上のため、特別扱い
    };

    //グローバルアナウンス
    private List<UIGlobalAnnouncement> m_announcementList = null;

    /// <summary>
    /// Holds indices of m_announcementList gathered in ascending order during one scan, and is
    /// emptied at the end of every scan that used it.
    /// </summary>
    private List<Int32> m_announceRemoveList = new List<Int32>(16);		//除去予約リスト

    /// <summary>
    /// Calls Display on each queued announcement once per frame. An entry that is null or whose
    /// Display returns false is dropped after the scan, so a true result keeps the announcement for
    /// the next frame.
    /// </summary>
    void CheckGlobalAnnouncement()
    {
        if (m_announcementList == null || m_announcementList.Count <= 0) return;
        // Removals are deferred to the second loop, so the count captured here stays valid for the
        // whole scan.
        for (int i = 0, length = m_announcementList.Count; i < length; i++)
        {
            var data = m_announcementList[i];
            if (data == null)
            {
                this.m_announceRemoveList.Add(i);
                Debug.LogWarning("<color=red>RemoveAt 1</color>");
                continue;
            }
            else if (data != null && data.Display() == false)
            {
                this.m_announceRemoveList.Add(i);
                Debug.LogWarning("<color=red>RemoveAt 2</color>");
                continue;
            }
        }
        //抜ける部分があれば抜く
        //インデックスがずれないようにバックワード処理
        if (this.m_announceRemoveList.Count > 0)
        {
            // Going from the last stored index down keeps earlier indices valid. For stored
            // indices 1 and 3 in a list of five, removing 3 first leaves index 1 on the same
            // element, while removing 1 first would shift the old element 3 to index 2.
            for (int i = this.m_announceRemoveList.Count - 1; i >= 0; --i)
            {
                this.m_announcementList.RemoveAt(this.m_announceRemoveList[i]);
            }
            this.m_announceRemoveList.Clear();
        }
    }

    /// <summary>
    /// Notifies active windows only when the screen moves between the landscape pair and the
    /// portrait pair. LandscapeLeft to LandscapeRight, or any change to or from an orientation
    /// outside both pairs, just records the new value without callbacks.
    /// </summary>
    private void CheckOrientation()
    {
        if (Screen.orientation == m_Orientation) return;

        bool doCall = false;
        if (m_Orientation == ScreenOrientation.LandscapeLeft || m_Orientation == ScreenOrientation.LandscapeRight)
        {
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                doCall = true;
        }
        else if (m_Orientation == ScreenOrientation.Portrait || m_Orientation == ScreenOrientation.PortraitUpsideDown)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
                doCall = true;
        }
        // Stored whether or not windows are notified, so the next frame compares against the
        // current orientation.
        m_Orientation = Screen.orientation;
        if (doCall)
        {
            // Only windows in m_activeWindows hear about the change; cached windows in
            // m_inactiveWindows are not told.
            foreach (KeyValuePair<string, UIBase> x in m_activeWindows)
            {
                x.Value.OnOrientationChange();
            }
        }
    }
    /// <summary>
    /// Gives one back press to the first layer that can use it: a tutorial overlay that is active
    /// and not CLOSED, then an open chat, then the top modal, then the active screen. Each branch
    /// that acts returns, so at most one of them handles the press.
    /// </summary>
    [CpLuaIgnoreBind]
    public void AndroidBackButton()
    {
        Debug.Log("AndroidBackButton PRESSED");

        GameObject obj = Internal.GetOverlay("TutorialOverlay");
        if (obj != null && obj.activeSelf)
        {
            TutorialOverlayManager tutorialOverlayManager = obj.GetComponent<TutorialOverlayManager>();
            if (tutorialOverlayManager.GetOverlayState() != TutorialOverlayManager.OverlayState.CLOSED)
            {
                tutorialOverlayManager.OnTapBoard();
                tutorialOverlayManager.ResetOverlayState();
                return;
            }
        }

        obj = Internal.GetOverlay("OverlayChat");
        if (obj != null && obj.activeSelf)
        {
            var chat = obj.GetComponent<OverlayChat>();
            if (chat != null && chat.IsChatOpen == true)
            {
                chat.OnBack();
                return;
            }
        }

        // Only the top of m_modalStack receives the press; modals under it are untouched.
        UIBase modal = TopModal();
        if (modal != null)
        {
            if (modal.CurrentState == UIBase.UIState.LOADING)
            {
                // 読み込み中に戻るを押すとModalが破棄されてクラッシュするので回避
                return;
            }

            // A modal that is still animating ignores the press.
            if (modal.IsAnimationPlaying == true)
            {
                return;
            }
            modal.OnBack();
        }
        else
        {
            // With no modal, the press is dropped while a screen transition runs, so the screen
            // gets no OnBack in the middle of a change.
            if (IsInTransition())
            {
                return;
            }
            if (Internal.m_ActiveScreen != null)
                Internal.m_ActiveScreen.OnBack();
        }
    }

    /// <summary>
    /// Called by Unity once per frame on this component.
    /// </summary>
    private void Update()
    {
        CheckOrientation();

        if (m_ScreenTransition != null)
        {
            m_ScreenTransition.Update();
        }
        // Advances the cache loop by exactly one step, so at most one prefab is loaded or
        // instantiated per frame.
        _UpdateForCache();

        CheckOverlayDepth();
        CheckGlobalAnnouncement();
        // Unity reports the Android back button as KeyCode.Escape, so the same path also answers
        // Escape on desktop.
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            AndroidBackButton();
        }
    }

    #region ObjectCache
    /// <summary>
    /// States of the cache loop in _UpdateForCache: NONE waits for reserved names, RESOURCE_LOAD
    /// loads them and INSTANTIATE turns the loaded prefabs into cached windows.
    /// </summary>
    public enum CACHE_SATE
    {
        NONE,
        RESOURCE_LOAD,
        INSTANTIATE,
    }

    /// <summary>
    /// Names waiting for _LoadObject; each is removed whether its load succeeds, fails or is
    /// skipped.
    /// </summary>
    private List<String> m_reservedCacheUIObjList = null;
    /// <summary>
    /// Loaded prefabs keyed by name, waiting for _InitiateObject; each entry is removed once it is
    /// instantiated or skipped.
    /// </summary>
    private Dictionary<string, GameObject> m_loadedUIObj = null;

    private CACHE_SATE m_cacheState;

    /// <summary>
    /// Takes one step per call. With two reserved names A and B starting in NONE: frame 1 switches
    /// to RESOURCE_LOAD, frames 2 and 3 load A then B, frame 4 finds the list empty and switches to
    /// INSTANTIATE, frames 5 and 6 instantiate the two loaded prefabs, and frame 7 returns to NONE.
    /// </summary>
    void _UpdateForCache()
    {
        switch (m_cacheState)
        {
            case CACHE_SATE.RESOURCE_LOAD:
                if (m_reservedCacheUIObjList.Count == 0)
                {
                    //読み取りリストがなくなった
                    m_cacheState = CACHE_SATE.INSTANTIATE;
                }
                else
                {
                    // The foreach only picks the first element. The break must come right after
                    // _LoadObject, because that call removes the name from this list and moving
                    // the enumerator on after the change would throw.
                    foreach (string reservedObj in m_reservedCacheUIObjList)
                    {
                        _LoadObject(reservedObj);
                        break;
                    }
                }
                break;
            case CACHE_SATE.INSTANTIATE:
                if (m_loadedUIObj.Count == 0)
                {
                    m_cacheState = CACHE_SATE.NONE;
                }
                else
                {
                    // Same pattern as above: _InitiateObject removes the key from m_loadedUIObj,
                    // so the loop breaks before the enumerator moves again.
                    foreach (KeyValuePair<string, GameObject> o in m_loadedUIObj)
                    {
                        string key = o.Key;
                        _InitiateObject(key);
                        break;
                    }
                }
                break;
            case CACHE_SATE.NONE:
                if (m_reservedCacheUIObjList.Count > 0)
                {
                    m_cacheState = CACHE_SATE.RESOURCE_LOAD;
                }
                break;
        }
    }

    /// <summary>
    /// Loads one reserved prefab from "UIPrefabs/&lt;name&gt;" into m_loadedUIObj. A name that
    /// already has a window, active or cached, is dropped from the reserve list without loading.
    /// </summary>
    void _LoadObject(string name)
    {
        if (m_activeWindows.ContainsKey(name) || m_inactiveWindows.ContainsKey(name))
        {
            m_reservedCacheUIObjList.Remove(name);
            Debug.Log("@@@  ALLREADY EXIST");
            return;
        }
        GameObject gameObject = Resources.Load<GameObject>("UIPrefabs/" + name);

        if (gameObject == null)
        {
            Debug.LogError("Could not load prefab named2:  " + name);
            m_reservedCacheUIObjList.Remove(name);
            return;
        }
        gameObject.name = name;
        m_loadedUIObj.Add(name, gameObject);
        m_reservedCacheUIObjList.Remove(name);
    }

    /// <summary>
    /// Turns one loaded prefab into a cached window: the instance goes under the background or
    /// window holder by IsBackground, is deactivated and is put in m_inactiveWindows, where
    /// LoadPrefab later picks it up instead of loading again.
    /// </summary>
    void _InitiateObject(string name)
    {
        // Skips a window that was created through another path meanwhile. This return also
        // drops the entry from m_loadedUIObj.
        if (m_activeWindows.ContainsKey(name) || m_inactiveWindows.ContainsKey(name))
        {
            m_reservedCacheUIObjList.Remove(name);
            m_loadedUIObj.Remove(name);
            return;
        }

        string loadedName = name;

        if (m_loadedUIObj.ContainsKey(name) == false)
        {
            Debug.LogError("alleady loaded prefab named:  " + name);
        }

        GameObject gameObject = m_loadedUIObj[name];

        if (gameObject == null)
        {
            Debug.LogError("Could not load prefab named3:  " + name);
        }
        var item = Instantiate(gameObject);

        var window = item.GetComponent<UIBase>();
        if (window == null)
        {
            Debug.LogError("this object is not UIBase");
        }
        if (window.IsBackground)
        {
            UIUtil.SetParent(item.transform, m_HolderBackgroundWindows);
        }
        else
        {
            UIUtil.SetParent(item.transform, m_HolderWindows);
        }
        // Kept inactive so the window is ready but not shown until LoadPrefab activates it.
        item.SetActive(false);
        item.name = name;
        m_inactiveWindows.Add(name, window);

        m_loadedUIObj.Remove(loadedName);
    }
    #endregion // ObjectCache

    /// <summary>
    /// Runs the full setup only for the first instance, which persists across scene loads; any
    /// later copy destroys its own GameObject. The collections are created before ChangeScreen at
    /// the end, since opening the first screen uses them.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            float gamearea_AspectRatio;//ゲームエリアの縦の幅　（一番縦に長い物を通常モードの大きさに決める）
            float tagetCameraFieldOfView_degre;//カメラの視野角度（ゲーム領域を通常モード時ちょうどおさめる画角）
            float tagetCameraFieldOfView_radian;//ラジアン角に変換
            float needCameraDistance;//カメラの必要な距離（ゲーム領域を通常モード時ぎりぎり写せる距離）
            float gameBaseHeight;           //縦方向の幅
            float gameBaseTan;              //画角の縦の幅のタンジェント

            _instance = this;
            DontDestroyOnLoad(gameObject);
            m_activeWindows = new Dictionary<string, UIBase>();
            m_inactiveWindows = new Dictionary<string, UIBase>();
            m_loadedUIObj = new Dictionary<string, GameObject>();
            m_reservedCacheUIObjList = new List<string>();

            m_cacheState = CACHE_SATE.NONE;

            m_modalStack = new Stack<UIBase>();
            m_modalReserveStack = new Stack<UIBase>();

            m_overlays = new Dictionary<string, GameObject>();

            m_announcementList = new List<UIGlobalAnnouncement>();

            m_Orientation = Screen.orientation;

            m_camera = transform.FindChild("Camera").GetComponent<Camera>();
            m_battleCamera = transform.FindChild("Camera").FindChild("BattleUI").GetComponent<Camera>();
            m_camera.orthographic = true;

            // Half-height, in world units, that the camera must cover; 480 unless the camera is
            // narrower than 2:3.
            gamearea_AspectRatio = 480.0f;//ゲームエリアの縦の幅　（一番縦に長い物を通常モードの大きさに決める）

            // A narrow camera is fitted to the 640 width instead: at aspect 0.5 the half-height
            // becomes 640 / 0.5 / 2 = 640. At exactly 0.6666667 the formula also gives 480, so
            // both cases meet at that aspect.
            if (m_camera.aspect < 0.6666667f)
            {
                //縦長の場合　ゲームエリアの横幅に合わせる。
                gamearea_AspectRatio = 640.0f / m_camera.aspect / 2.0f;
            }
            tagetCameraFieldOfView_degre = m_camera.fieldOfView / 2.0f;//カメラの視野角度（ゲーム領域を通常モード時ちょうどおさめる画角）
            tagetCameraFieldOfView_radian = tagetCameraFieldOfView_degre * Mathf.Deg2Rad;//ラジアン角に変換

            //ゲームの領域を今回いっぱいに映すために必要なカメラの位置を算出
            gameBaseHeight = gamearea_AspectRatio;                                  //縦方向の幅
            gameBaseTan = Mathf.Tan(tagetCameraFieldOfView_radian);                     //画角のtan
            // Distance at which half the vertical field of view spans the half-height. With
            // fieldOfView 60 the half-angle is 30 degrees, its tangent is about 0.577, and 480 /
            // 0.577 puts the camera at about z = -831; the minus sign places it on the negative z
            // side of its parent.
            needCameraDistance = -(gameBaseHeight / gameBaseTan);
            Vector3 campos = m_camera.transform.localPosition;
            campos.z = needCameraDistance;
            m_camera.transform.localPosition = campos;

            m_MainCanvas = transform.FindChild("Root");
            m_preloadAtScreenChange = new List<string>();
            m_HolderScreens = m_MainCanvas.FindChild("Screens");
            m_HolderWindows = m_MainCanvas.FindChild("Windows");
            m_HolderModals = m_MainCanvas.FindChild("Modals");
            m_HolderTransitions = m_MainCanvas.FindChild("Transitions");
            m_HolderOverlays = m_MainCanvas.FindChild("Overlays");
            m_HolderBackgroundWindows = m_MainCanvas.FindChild("BackgroundWindows");

            m_TransitionPanel = m_HolderTransitions.GetComponent<UIPanel>();
            m_OverlayPanel = m_HolderOverlays.GetComponent<UIPanel>();

            // Registers the camera's "2D" layer with the blur system; the blur cameras are
            // initialized later by _WaitToInitBlur.
            WorldCameraBlur.Instance.AddCamera("Camera", "2D", 100.0f * 5.12f, 1.5f, 1.0f, new Color(0.5f * 1.7f, 0.5f * 1.7f, 0.5f * 1.7f, 1), true);

            StartCoroutine(_WaitToInitBlur());
            LayerBlur = LayerMask.NameToLayer("2D");
            LayerNoBlur = LayerMask.NameToLayer("2DNoBlur");
            LayerBattleUI = LayerMask.NameToLayer("BattleUI");
            LayerChatUI = LayerMask.NameToLayer("2DChatUI");

            // With SCREEN_ONLY the window holder goes on the no-blur layer, so BlurUI only affects
            // content left on the blurred layer.
            if (m_AutoBlurOnModals == AutoBlur.SCREEN_ONLY)
            {
                m_HolderWindows.gameObject.layer = LayerNoBlur;
            }

            // Each overlay prefab is instantiated once, inactive, under the overlay holder and
            // keyed by the prefab's name; two prefabs with the same name make Add throw.
            foreach (GameObject o in OverlayList)
            {
                string name = o.name;
                var newObj = Instantiate(o);
                newObj.name = name;
                UIUtil.SetParent(newObj.transform, m_HolderOverlays);
                newObj.SetActive(false);
                m_overlays.Add(o.name, newObj);
            }

            m_ScreenTransition = new UITransitionManager();
            m_ScreenTransition.Setup(m_transitions);

            // Callbacks and panel depths are set before the first ChangeScreen, so its transition
            // reports back here.
            Internal.SetTransitionCallbacks();
            ResetDepths();

            // The literal string "null" is not empty, so ChangeScreen passes it to StartTransition
            // as a transition name rather than using DefaultTransition or swapping at once.
            ChangeScreen(m_StartingScreen, null, "null");
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Destroys an overlay and drops it from m_overlays. Only names in m_externalOverlayList can
    /// come back afterwards, through GetOverlay with isMust.
    /// </summary>
    [CpLuaIgnoreBind]
    public void DestroyOverlay(string name)
    {
        GameObject obj = GetOverlay(name);
        if (obj != null)
        {
            Destroy(obj);
            m_overlays.Remove(name);
        }
    }

    /// <summary>
    /// Waits for five end-of-frame points before WorldCameraBlur.InitializeCameras runs.
    /// </summary>
    private IEnumerator _WaitToInitBlur()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        WorldCameraBlur.Instance.InitializeCameras();
    }

    /// <summary>
    /// Puts the overlay panel one above the transition panel, so overlays draw over a running
    /// transition until the depths are raised again.
    /// </summary>
    private void ResetDepths()
    {
        m_TransitionPanel.depth = 10;
        m_OverlayPanel.depth = 11;
    }

    /// <summary>
    /// At transition start the active screen is told, and the chat layer's bit is cleared from the
    /// camera's culling mask so chat is hidden. The &amp; 31 keeps the shift in 0 to 31: layer 12
    /// clears bit value 4096, and a missing layer (-1) becomes 31.
    /// </summary>
    private void StartedTransition(Dictionary<string, object> dic)
    {
        if (m_ActiveScreen != null)
        {
            m_ActiveScreen.StartTransition();
        }
        m_camera.cullingMask &= ~(1 << (LayerChatUI & 31));
    }

    /// <summary>
    /// The screen swap happens at the apex, while the transition covers the view.
    /// </summary>
    private void ReachedApex(Dictionary<string, object> dic)
    {
        FinalizeScreenChange();
    }

    /// <summary>
    /// Puts back the chat layer bit that StartedTransition cleared.
    /// </summary>
    private void FinishedTransition(Dictionary<string, object> dic)
    {
        m_camera.cullingMask |= (1 << (LayerChatUI & 31));
    }

    /// <summary>
    /// Each handler is removed before being added, so calling this more than once still leaves one
    /// subscription per event.
    /// </summary>
    private void SetTransitionCallbacks()
    {
        m_ScreenTransition.OnStart -= StartedTransition;
        m_ScreenTransition.OnStart += StartedTransition;
        m_ScreenTransition.OnApex -= ReachedApex;
        m_ScreenTransition.OnApex += ReachedApex;
        m_ScreenTransition.OnFinish -= FinishedTransition;
        m_ScreenTransition.OnFinish += FinishedTransition;
    }

    /// <summary>
    /// iTween animations are halted while the application is paused and resumed on return.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("pausing itween...");
            iTween.Pause();
        }
        else
        {
            Debug.Log("Resume itween...");
            iTween.Resume();
        }
    }

    /// <summary>
    /// Render queue just below the panel's first one: a panel starting at 3000 gives 2999.
    /// </summary>
    public static int GetRenderQueueUnderPanel(UIPanel _panel)
    {
        return _panel.startingRenderQueue - 1;
    }

    /// <summary>
    /// Render queue just above everything the panel draws: starting at 3000 with 4 draw calls gives
    /// 3005.
    /// </summary>
    public static int GetRenderQueueOnPanel(UIPanel _panel)
    {
        return _panel.startingRenderQueue + _panel.drawCalls.Count + 1;
    }

    /// <summary>
    /// Runs inside _FinalizeScreenChange after the other windows are hidden but before the outgoing
    /// screen is, so NextScreen still names the target and CurrentScreen still returns the screen
    /// being left. The first switch frees or queues resources for the target; the second hides the
    /// loaded world map when leaving any map screen. The Unload...OnScreenChange calls only set
    /// flags that ClearCachedLists reads later in the same change, and PreloadWindowAtScreenChange
    /// queues windows for that change's preload pass. A target with no case does nothing here.
    /// </summary>
    [CpLuaIgnoreBind]
    public static void controlCacheBeforeChangeScreen()
    {
        string nextScreenName = NextScreen();
        UIBase curScreen = CurrentScreen();

        string curScreenName = string.Empty;
        if (curScreen != null)
        {
            curScreenName = curScreen.Name;
        }

        switch (nextScreenName)
        {
            //====================================================================
            //暗転時間短縮のために容量の大きいScreenはあらかた初期化してメモリ開ける
            case "ScreenBattle":
                // Entering battle resets all three maps, destroys the guild war map, unloads
                // several cached windows and the tutorial overlay, and requests release of both
                // meshes and monster images.
                ScreenWorldMap.ResetWithDestroyWorld();
                ScreenTowerMap.ResetWithDestroyWorld();
                ScreenAstralMap.ResetWithDestroyWorld();
                GuildWarManager.DestroyMap();
                UnloadCachedWindow("ModalMonsterInformation");
                UnloadCachedWindow("ScreenMonsterManage");
                UnloadCachedWindow("BackgroundWindow");

                UnloadCachedWindow("WindowIndicator");
                UnloadCachedWindow("ScreenWorldMap");
                // TutorialOverlay is in m_externalOverlayList, so GetOverlay with isMust can load
                // it again later.
                Internal.DestroyOverlay("TutorialOverlay");
                if (TutorialManager.Instance.IsTutorial == true)
                {
                    TutorialManager.Instance.clearRefTOM();
                }
                UnloadInactiveMeshesOnScreenChange();
                UnloadMonsterImagesOnScreenChange();
                break;

            case "ScreenTowerMap":
                ScreenWorldMap.ResetWithDestroyWorld();
                ScreenAstralMap.ResetWithDestroyWorld();
                GuildWarManager.DestroyMap();
                UnloadInactiveMeshesOnScreenChange();
                // The confirm window is queued to be shown and hidden during this change, so it is
                // already cached when the map screen opens.
                PreloadWindowAtScreenChange(masterDataManager.Instance.confirmWindowName);
                break;

            case "ScreenAstralMap":
                ScreenWorldMap.ResetWithDestroyWorld();
                ScreenTowerMap.ResetWithDestroyWorld();
                GuildWarManager.DestroyMap();
                UnloadInactiveMeshesOnScreenChange();
                PreloadWindowAtScreenChange(masterDataManager.Instance.confirmWindowName);
                break;

            case "ScreenGuildWar":
                ScreenWorldMap.ResetWithDestroyWorld();
                ScreenTowerMap.ResetWithDestroyWorld();
                ScreenAstralMap.ResetWithDestroyWorld();
                UnloadInactiveMeshesOnScreenChange();
                PreloadWindowAtScreenChange(masterDataManager.Instance.confirmWindowName);
                break;

            case "ScreenGachaTop":
            case "ScreenMonsterManage":
                UnloadInactiveMeshesOnScreenChange();
                break;

            case "ScreenArena":
                QuestManager.Instance.HoldQuestPartyContainer();
                UnloadInactiveMeshesOnScreenChange();
                break;
            case "ScreenSoloTower":
                QuestManager.Instance.HoldQuestPartyContainer();
                UnloadInactiveMeshesOnScreenChange();
                break;

            case "ScreenWorldMap":
                // ScreenShotOverlay is in m_externalOverlayList and can be loaded again on demand.
                Internal.DestroyOverlay("ScreenShotOverlay");
                ScreenTowerMap.ResetWithDestroyWorld();
                ScreenAstralMap.ResetWithDestroyWorld();
                GuildWarManager.DestroyMap();
                PreloadWindowAtScreenChange(masterDataManager.Instance.confirmWindowName);
                UnloadInactiveMeshesOnScreenChange();
                break;

            case "ScreenChampionship":
                QuestManager.Instance.HoldQuestPartyContainer();
                UnloadInactiveMeshesOnScreenChange();
                break;

            case "ScreenDownloadTitle":
                // Unloads the confirm window that the map screens preload.
                UnloadCachedWindow(masterDataManager.Instance.confirmWindowName);       //確認ウィンドウをアンロード
                UnloadInactiveMeshesOnScreenChange();
                UnloadMonsterImagesOnScreenChange();
                break;

            default:
                break;
        }

        switch (curScreenName)
        {
            case "ScreenWorldMap":
            case "ScreenTowerMap":
            case "ScreenAstralMap":
            case "ScreenGuildWar":
                // The world object is only hidden when its assets exist and it is loaded.
                if (WorldMapManager.CheckAssetsNowMap() && WorldMapManager.IsNowWorldMapLoaded())
                {
                    UIUtil.SetActive(WorldMapManager.GetNowWorldMap(), false);
                }
                break;

        }
    }
}
