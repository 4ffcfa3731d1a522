/*
 * Manages every UI element through one singleton: screens, windows, modals and overlays. Windows
 * live in two dictionaries keyed by name, m_activeWindows for shown ones and m_inactiveWindows for
 * cached ones; LoadPrefab takes a cached window or loads a prefab, and HideWindow with
 * RemoveWindow either caches it again or destroys it. Modals are wrapped in a ModalContainer and
 * kept on m_modalStack, and the background blur follows that stack. ChangeScreen stores the target
 * and starts a transition whose apex calls FinalizeScreenChange, a coroutine that tears down the
 * current UI, releases assets, runs queued preloads, loads the new screen and then lets the
 * transition continue.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;

[CpLuaClass]
public sealed partial class UIManager : MonoBehaviour
{
    public const float LONG_PRESS_DURATION = 0.5f;
    /// <summary>
    /// Volume passed to setBgmNextVol when a modal opens without the IgnoreBgmFade key.
    /// </summary>
    public const float BGM_FADE_ON_POPUP = 0.5f;
    /// <summary>
    /// Prefabs that Awake instantiates once each as overlays.
    /// </summary>
    public GameObject[] OverlayList;
    [SerializeField]
    private GameObject[] m_transitions;
    /// <summary>
    /// NONE turns off blurring for modals; SCREEN_ONLY also puts the window holder on the no-blur
    /// layer in Awake.
    /// </summary>
    public AutoBlur m_AutoBlurOnModals;
    [HideInInspector]
    public UIScreen m_ActiveScreen;
    /// <summary>
    /// Parameters for the pending screen; set by ChangeScreen and cleared once that screen is
    /// loaded.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, object> m_ScreenPassParameters;
    //メッシュ解放 今のシーン情報 NOT INACTIVE MESHES
    [HideInInspector]
    public bool m_ReleaseGUIMeshOnScreenChange;
    /// <summary>
    /// Set by UnloadMonsterImagesOnScreenChange, passed to UIBridgeCode.ClearCachedLists during the
    /// next screen change and reset to false there.
    /// </summary>
    [HideInInspector]
    public bool m_ReleaseMonstersOnScreenChange;

    public enum AutoBlur : int
    {
        NONE = 0,
        SCREEN_ONLY,
        ALL_WINDOWS,
    }
    /// <summary>
    /// Screen that Awake opens first.
    /// </summary>
    public string m_StartingScreen = "Launch";
    /// <summary>
    /// Transition used when ChangeScreen gets a null transition name.
    /// </summary>
    public string DefaultTransition = "FadeImage";
    /// <summary>
    /// Name of the pending screen: non-empty from ChangeScreen until the new screen is loaded, and
    /// FinalizeScreenChange does nothing while it is empty.
    /// </summary>
    [HideInInspector]
    public string m_NextScreen = string.Empty;
    [HideInInspector]
    public string m_PreviousScreen = string.Empty;
    public float TimeToBlur = 0.15f;
    /// <summary>
    /// Layer indices looked up by name in Awake; each is -1 if that layer is not defined.
    /// </summary>
    public static int LayerBlur;
    public static int LayerNoBlur;
    public static int LayerBattleUI;
    public static int LayerChatUI;

    public UIPanel m_TransitionPanel = null;
    public UIPanel m_OverlayPanel = null;

    private Transform m_HolderWindows;
    private Transform m_HolderBackgroundWindows;
    private Transform m_HolderScreens;
    private Transform m_HolderModals;
    private Transform m_HolderTransitions;
    private Transform m_HolderOverlays;
    private Transform m_MainCanvas;
    private UIWidget m_MainCanvasWidget = null;
    /// <summary>
    /// Looks up the canvas widget on first use and keeps it.
    /// </summary>
    public UIWidget MainCanvas
    {
        get
        {
            if (m_MainCanvasWidget == null)
            {
                m_MainCanvasWidget = m_MainCanvas.GetComponent<UIWidget>();
            }

            return m_MainCanvasWidget;
        }
    }
    private UIRoot m_Root = null;
    public UIRoot Root
    {
        get
        {
            if (m_Root == null)
            {
                m_Root = base.GetComponent<UIRoot>();
            }

            return m_Root;
        }
    }

    private CpScriptEngine m_luaScriptEngine = null;
    /// <summary>
    /// Created only when masterDataManager has an instance with useLuaFlg set; otherwise it returns
    /// null and the next access tries again. An existing component is reused before one is added,
    /// and LuaScriptManager.CreateInstance runs each time the engine is set up here.
    /// </summary>
    public CpScriptEngine LuaScriptEngine
    {
        get
        {
            if (m_luaScriptEngine == null && masterDataManager.isInstance && masterDataManager.Instance.useLuaFlg)
            {
                m_luaScriptEngine = base.gameObject.GetComponent<CpScriptEngine>();
                if (m_luaScriptEngine == null)
                {
                    m_luaScriptEngine = base.gameObject.AddComponent<CpScriptEngine>();
                }
                //register luaEnv to system's
                LuaScriptManager.Instance.CreateInstance();
            }

            return m_luaScriptEngine;
        }
    }

    public Transform Modals
    {
        get { return m_HolderModals; }
    }

    public Transform Windows
    {
        get { return m_HolderWindows; }
    }

    public Transform Screens
    {
        get { return m_HolderScreens; }
    }

    public Transform Transitions
    {
        get { return m_HolderTransitions; }
    }

    public Transform Backgrounds
    {
        get { return m_HolderBackgroundWindows; }
    }

    [CpLuaIgnoreBind]
    public static Camera Camera
    {
        get
        {
            return UIManager.Internal.m_camera;
        }
    }

    [CpLuaIgnoreBind]
    public static Camera BattleCamera
    {
        get
        {
            return UIManager.Internal.m_battleCamera;
        }
    }

    /// <summary>
    /// Returns 0 when no manager exists yet.
    /// </summary>
    [CpLuaIgnoreBind]
    public static float BlurTime
    {
        get
        {
            if(UIManager.Internal != null)
            return UIManager.Internal.TimeToBlur;
            return 0f;
        }
    }

    private UITransitionManager m_ScreenTransition = null;
    public UITransitionManager TransitionManager { get { return m_ScreenTransition; } }

    #region PUBLIC METHODS

    public static UIBase CurrentScreen()
    {
        return UIManager.Internal.m_ActiveScreen;
    }

    public static string NextScreen()
    {
        return UIManager.Internal.m_NextScreen;
    }

    public static string PreviousScreen()
    {
        return UIManager.Internal.m_PreviousScreen;
    }

    public static bool IsPreloading()
    {
        return UIManager.Internal._IsPreloading();
    }
    /// <summary>
    /// Lua form of ChangeScreen; it never forces the change.
    /// </summary>
    public static void ChangeScreenLua(string ScreenName, DictionaryTable table, string transitionName)
    {
        ChangeScreen(ScreenName, table, transitionName, false);
    }
    /// <summary>
    /// Starts a change to ScreenName; unless forced, the call is ignored during a transition or
    /// when that screen is already active. A non-empty transition name plays that transition, null
    /// plays DefaultTransition, and an empty string swaps at once through
    /// FinalizeScreenChange(false), which does not wait for the asset unload. Either transition
    /// path reaches FinalizeScreenChange at its apex.
    /// </summary>
    [CpLuaIgnoreBind]
    public static void ChangeScreen(string ScreenName,
                                    Dictionary<string, object> passingParameters = null,
                                    string transitionName = null, bool forceChange = false)
    {
        Debug.LogWarning("ChangeScreen(" + ScreenName + ")");
        if (!forceChange)
        {
            if (UIManager.IsInTransition()) return;
            if (UIManager.Internal.m_ActiveScreen != null && ScreenName == UIManager.Internal.m_ActiveScreen.Name) return;
        }

        if (ScreenName.Equals("ScreenSplash") == false)
        {
            ChatManager.Instance.CloseOverlayChat();
        }

        UIBridgeCode.RecordAnalyzeData(ScreenName, null, null);

        UIManager.Internal.m_NextScreen = ScreenName;
        UIManager.Internal.m_ScreenPassParameters = passingParameters;
        // Raised so the transition panel draws above every panel that exists now.
        UIManager.Internal.m_TransitionPanel.depth = UIPanel.nextUnusedDepth;

        if (!string.IsNullOrEmpty(transitionName))
        {
            UIManager.Internal.m_ScreenTransition.StartTransition(transitionName, passingParameters);
        }
        else if(transitionName == null)
        {
            UIManager.Internal.m_ScreenTransition.StartTransition(UIManager.Internal.DefaultTransition, passingParameters);
        }
        else
        {
            UIManager.Internal.FinalizeScreenChange(false);
        }
    }
    /// <summary>
    /// Opens the gacha top screen for the first header of the given type in the dictionary's
    /// enumeration order; if no header matches, the screen does not change.
    /// </summary>
    public static void ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE headerType)
    {
        foreach (int gachaHeaderId in masterDataManager.Instance.gachaData.gachaHeader.Keys)
        {
            if (masterDataManager.Instance.gachaData.gachaHeader[gachaHeaderId].HeaderType == headerType)
            {
                Dictionary<string, object> passingParameter = new Dictionary<string, object>
            {
                { "GachaHeaderId", masterDataManager.Instance.gachaData.gachaHeader[gachaHeaderId].GachaHeaderId }
            };
                ChangeScreen("ScreenGachaTop", passingParameter);
                break;
            }
        }
    }
    public static UIBase ShowCommonWindowLua(string windowName, DictionaryTable table)
    {
        return ShowCommonWindow(windowName, table);
    }
    /// <summary>
    /// Shows a non-modal window at once. Returns null if a window of that name is already active or
    /// the prefab cannot be loaded. Initialize runs before PostInitialize, and IsInitCalled reports
    /// whether the window's Initialize reached the base class.
    /// </summary>
    [CpLuaIgnoreBind]
    public static UIBase ShowCommonWindow(string windowName,
                                          Dictionary<string, object> passingParameters = null, System.Action<Dictionary<string, object>> callback = null)
    {
        UIBase window = UIManager.Internal.LoadPrefab(windowName, false, true);
        if (window == null)
        {
            return null;
        }

        window.Initialize(passingParameters, callback);
        window.PostInitialize();

        if (window.IsInitCalled == false)
        {
            Debug.LogWarning("base.Initialize() not called on object : " + window.name);
        }

        return window;
    }

    public static UIBase GetWindow(string windowName)
    {
        return UIManager.Internal.FindWindow(windowName);
    }

    /// <summary>
    /// Matches by substring, which also finds modals whose registered names carry the creation
    /// counter, such as "ModalFoo3" for "ModalFoo".
    /// </summary>
    public static UIBase GetWindowLike(string windowName)
    {
        return UIManager.Internal.FindWindowLike(windowName);
    }

    public static UIBase GetActiveWebViewWindow()
    {
        return UIManager.Internal.FindActiveWebView();
    }

    /// <summary>
    /// Destroys the first cached window whose name contains windowName; active windows are not
    /// affected.
    /// </summary>
    public static void UnloadCachedWindow(string windowName)
    {
        UIManager.Internal.ForceDestroyInactive(windowName);
    }

    public static void UnloadAllCachedWindows()
    {
        UIManager.Internal.ForceDestroyAllInactive();
    }

    /// <summary>
    /// Only sets a flag; the release happens during the next screen change.
    /// </summary>
    public static void UnloadInactiveMeshesOnScreenChange()
    {
        UIManager.Internal.m_ReleaseGUIMeshOnScreenChange = true;
    }

    public static void UnloadMonsterImagesOnScreenChange()
    {
        UIManager.Internal.m_ReleaseMonstersOnScreenChange = true;
    }

    /// <summary>
    /// Queues a window to be shown and hidden during the next screen change so it is cached
    /// afterwards. A window that already exists, active or cached, or is already queued, is not
    /// added again.
    /// </summary>
    public static void PreloadWindowAtScreenChange(string windowName)
    {
        if (!UIManager.Internal.m_inactiveWindows.ContainsKey(windowName) &&
            !UIManager.Internal.m_activeWindows.ContainsKey(windowName) &&
            !UIManager.Internal.m_preloadAtScreenChange.Contains(windowName))
        {
            UIManager.Internal.m_preloadAtScreenChange.Add(windowName);
        }
    }

    /// <summary>
    /// The C# callback copies the result dictionary into a DictionaryTable and calls the named Lua
    /// function with it as the only argument, or with no arguments when the result is null. Nothing
    /// is called when sandbox is null or callbackString is empty, and a failed call logs the
    /// sandbox's last error.
    /// </summary>
    public static UIBase ShowModalLua(string modalname, DictionaryTable table, CpLuaSandbox sandbox, string callbackString)
    {
        return ShowModal(modalname, table, (x) =>
        {
            if ((sandbox != null) && (string.IsNullOrEmpty(callbackString) == false))
            {
                DictionaryTable table2 = new DictionaryTable();
                if (x != null)
                {
                    foreach (var kvp in x)
                        table2[kvp.Key] = kvp.Value;
                }
                object[] param = null;
                if (x != null)
                {
                    param = new object[] { table2 };
                }
                if (!sandbox.CallLuaFunction(callbackString, null, param))
                {
                    Debug.LogError(sandbox.LastErrorMessage);
                }
            }
        });
    }
    /// <summary>
    /// Opens a modal in this order: optionally hide an earlier one, hide any active web view,
    /// create and push the modal, initialize it, apply isCanClose, fade the BGM, record the name
    /// and adjust child panel depths. An "overlap" value of false first hides the first active
    /// window whose name contains modalname. Returns null when CreateModal cannot load the modal.
    /// </summary>
    [CpLuaIgnoreBind]
    public static UIBase ShowModal(string modalname,
                                   Dictionary<string, object> passingParameters = null, System.Action<Dictionary<string, object>> callback = null, bool BlurPrevious = false, bool isCanClose = true)
    {
        if (!UIUtil.GetData<bool>(passingParameters, "overlap", true))
        {
            var lastModal = GetWindowLike(modalname);
            if (lastModal != null)
                lastModal.Hide();
        }

        var webView = GetActiveWebViewWindow();
        if (webView != null)
        {
            webView.Hide();
        }

        UIBase window = UIManager.Internal.CreateModal(modalname, passingParameters, BlurPrevious);
        if (window == null)
        {
            return null;
        }

        window.Initialize(passingParameters, callback);
        window.PostInitialize();

        if (window.IsInitCalled == false)
        {
            Debug.LogWarning("base.Initialize() not called on object : " + window.name);
        }

        // isCanClose false keeps the modal open when the player taps outside it.
        UIWindow modalWindow = window as UIWindow;
        if (isCanClose == false && modalWindow != null)
        {
            modalWindow.CloseOnOutsideTouch = false;
        }

        //BGMのフェード指示を送る処理を入れる
        if ((passingParameters == null) ||
             ((passingParameters != null) && (passingParameters.ContainsKey("IgnoreBgmFade") == false))
           )
        {
            // Only the presence of the IgnoreBgmFade key matters; its value is not read.
            if (GameSoundManager.Instance != null)
            {
                GameSoundManager.Instance.setBgmNextVol(BGM_FADE_ON_POPUP);
            }
        }

        //対象のウィンドウ名を記録するよ
        UIBridgeCode.RecordAnalyzeData(modalname, null, passingParameters);

        //ここで直接もう呼んどこう
        if (window.AutoAdjustChildrenPanelDepth == true)
        {
            window.AdjustChildrenPanelDepth();
        }

        return window;
    }
    //BgmのPopup時のフェード処理を飛ばして呼ぶための関数
    //ここを介してShowModalを呼んでいるものはbgmのフェード処理を行わない
    [CpLuaIgnoreBind]
    public static UIBase ShowModalNoBgmFade(string modalname,
                              Dictionary<string, object> passingParameters = null,
                              System.Action<Dictionary<string, object>> callback = null,
                              bool BlurPrevious = false, bool isCanClose = true)
    {
        // The key is added to the caller's own dictionary, so it stays there if the caller reuses
        // that dictionary; one that already has the key is left as it is.
        if(passingParameters == null)
        {
            passingParameters = new Dictionary<string, object>();
        }

        if(!passingParameters.ContainsKey("IgnoreBgmFade"))
        {
            passingParameters.Add("IgnoreBgmFade", true);
        }

        return ShowModal(modalname,passingParameters,callback,BlurPrevious,isCanClose);
    }

    public static GameObject ShowOverlayLua(string overlayName, DictionaryTable table)
    {
        return ShowOverlay(overlayName, table);
    }
    /// <summary>
    /// Creates the overlay if needed, refreshes the overlay depth, activates it and runs Initialize
    /// again on every show, even when it is already visible. Returns null when the name is neither
    /// created nor in m_externalOverlayList.
    /// </summary>
    [CpLuaIgnoreBind]
    public static GameObject ShowOverlay(string overlayName,
                                         Dictionary<string, object> passingParameters = null,
                                         System.Action<Dictionary<string, object>> callback = null)
    {
        // The counter counts the shows not yet closed, from 1 on the first show as after a hard
        // close. After N shows, N-1 soft closes keep the overlay and only the Nth hides it.
        if (OverlayReqCnt.ContainsKey(overlayName))
            OverlayReqCnt[overlayName]++;
        else
            OverlayReqCnt.Add(overlayName, 1);

        GameObject overlay = UIManager.Internal.GetOverlay(overlayName, true);
        if (overlay != null)
        {
            UIManager.Internal.CheckOverlayDepth();
            overlay.SetActive(true);
            UIWindow window = overlay.GetComponent<UIWindow>();
            if (window != null)
            {
                window.Initialize(passingParameters, callback);
                window.PostInitialize();
                if (window.IsInitCalled == false)
                {
                    Debug.LogError("base.Initialize() not called on overlay : " + window.name);
                }
            }
            return overlay;
        }
        return null;
    }
    /// <summary>
    /// Open show count per overlay name, shared across all callers; CloseOverlay sets it back to 0.
    /// </summary>
    static Dictionary<string, int> OverlayReqCnt = new Dictionary<string, int>();
    /// <summary>
    /// A name that was never shown, or whose count is already 0, closes at once; otherwise the
    /// count drops by one and the overlay closes only when it reaches 0.
    /// </summary>
    public static void CloseOverlaySoft(string overlayName)
    {
        if (OverlayReqCnt.ContainsKey(overlayName))
        {
            if (OverlayReqCnt[overlayName] > 0)
                OverlayReqCnt[overlayName]--;
            if (OverlayReqCnt[overlayName] > 0)
                return;
        }
        UIManager.CloseOverlay(overlayName);
    }
    /// <summary>
    /// Closes right away whatever the count, resetting it. The three final callbacks run before
    /// deactivation, and an overlay that was never created is not loaded just to close it.
    /// </summary>
    public static void CloseOverlay(string overlayName)
    {
        if (OverlayReqCnt.ContainsKey(overlayName))
            OverlayReqCnt[overlayName] = 0;
        GameObject overlay = UIManager.Internal.GetOverlay(overlayName, false);
        if (overlay != null)
        {
            UIWindow window = overlay.GetComponent<UIWindow>();
            if (window != null)
            {
                window.OnPreFinal();
                window.OnFinal();
                window.OnPostFinal();
                if (window.IsFinalCalled == false)
                {
                    Debug.LogError("base.OnFinal() not called on overlay : " + window.name);
                }

            }
            overlay.SetActive(false);
        }
    }

    /// <summary>
    /// Also false when the overlay has not been created.
    /// </summary>
    public static bool IsActiveOverlay(string overlayName)
    {
        GameObject obj = UIManager.Internal.GetOverlay(overlayName);
        if(obj == null)
        {
            return false;
        }
        return obj.activeSelf;
    }

    public static UIBase LoadCommonWidgetLua(string name, DictionaryTable table, Transform attachToParent)
    {
        return LoadCommonWidget(name, table, attachToParent, true);
    }
    /// <summary>
    /// Instantiates a widget and initializes it without a callback. The prefab is looked up through
    /// UIBridgeCode.LoadAsset first, then in Resources by plain name, then under "UIWidgets/", then
    /// under "UIPrefabs/". The widget is not added to m_activeWindows or m_inactiveWindows, so the
    /// caller owns its lifetime. Returns null when no prefab is found or it has no UIBase.
    /// </summary>
    [CpLuaIgnoreBind]
    public static UIBase LoadCommonWidget(string name, Dictionary<string, object> passingParameters = null, Transform attachToParent = null, bool doRecursiveLayerChange = true)
    {
        object lcx = UIBridgeCode.LoadAsset(name);
        GameObject go = null;
        if (lcx != null)
        {
            go = (GameObject)lcx;
        }
        else
        {
            go = Resources.Load<GameObject>(name);
            if (go == null)
            {
                go = Resources.Load<GameObject>("UIWidgets/" + name);
            }
            if (go == null)
            {
                go = Resources.Load<GameObject>("UIPrefabs/" + name);
            }
        }

        if (go != null)
        {
            go = Instantiate(go);
        }
        else
        {
            Debug.LogError("Could not load common parts named: " + name);
            return null;
        }
        go.name = name;

        if (attachToParent != null)
        {
            UIUtil.SetParent(go.transform, attachToParent, doRecursiveLayerChange);
        }

        UIBase ui = go.GetComponent<UIBase>();
        if (ui != null)
        {
            ui.Initialize(passingParameters, null);
            ui.PostInitialize();
            if (ui.IsInitCalled == false)
            {
                Debug.LogError("base.Initialize() not called on object : " + ui.name);
            }
        }
        else
        {
            Debug.LogError("No UIBase on widget: " + name);
            return null;
        }
        return ui;
    }

    public static UIBase GetTopModal()
    {
        return UIManager.Internal.TopModal();
    }

    public static int GetModalCount()
    {
        return UIManager.Internal.ModalCount();
    }

    public static bool IsInTransition()
    {
        return Internal.TransitionManager.IsTransitioning;
    }

    public static void ToggleScreenBlur(bool turnOn)
    {
        if(turnOn)
        {
            Internal.BlurUI();
        }
        else
        {
            Internal.BlurFinished();
        }
    }
    /// <summary>
    /// Returns the localized text with each literal backslash-n turned into a newline, so "A\\nB"
    /// in the table shows as two lines. A null or empty key, or a key with no entry, returns
    /// defaultText if given, otherwise the key itself.
    /// </summary>
    public static string LocalizeKey(string key, string defaultText = null)
    {
        string ret = null;
        if (!string.IsNullOrEmpty(key))
        {
            ret = UIBridgeCode.GetLocalString(key);
        }
        if (ret == null)
        {
            if (defaultText != null)
                return defaultText;
            return key;
        }

        ret = ret.Replace("\\n", "\n");
        return ret;
    }

    /// <summary>
    /// Same fallback and newline handling as LocalizeKey, looked up in the title strings.
    /// </summary>
    public static string LocalizeTitleKey(string key,string defaultText = null)
    {
        string ret = null;
        if (!string.IsNullOrEmpty(key))
        {
            ret = UIBridgeCode.GetLocalTitleString(key);
        }
        if (ret == null)
        {
            if (defaultText != null)
                return defaultText;
            return key;
        }

        ret = ret.Replace("\\n", "\n");
        return ret;
    }
    public static Font LocalizeFont(Font currentFont)
    {
        return UIBridgeCode.GetLocalFont(currentFont);
    }
    public static void RefreshLocalization()
    {
        UIManager.Internal.LocalizeAll();
    }

    public static void HideAllModals()
    {
        UIManager.Internal._HideAllModals();
    }

    public static void AddGlobalAnnouncement(UIGlobalAnnouncement announce)
    {
        UIManager.Internal._AddGlobalAnnouncement(announce);
    }


    #region PRIVATE API
    /// <summary>
    /// Ignores null, an ID already queued and an ID already in the display history. The list is
    /// re-sorted with CompareAnnouncements after each add, which sets the order
    /// CheckGlobalAnnouncement walks them in.
    /// </summary>
    [CpLuaIgnoreBind]
    public void _AddGlobalAnnouncement(UIGlobalAnnouncement announce)
    {
        if (m_announcementList == null || announce == null) return;

        //すでに登録済み判定
        foreach (var item in m_announcementList)
        {
            if (item.GetID() == announce.GetID())
            {
                return;
            }
        }

        //すでに掲載完了済み判定
        if (UIGlobalAnnouncement.IsInHistory(announce.GetID()) == true)
        {
            return;
        }

        m_announcementList.Add(announce);
        m_announcementList.Sort(UIGlobalAnnouncement.CompareAnnouncements);
    }

    [CpLuaIgnoreBind]
    public bool _IsPreloading()
    {
        return m_preloading;
    }

    /// <summary>
    /// An active window wins over a cached one registered under the same name.
    /// </summary>
    [CpLuaIgnoreBind]
    public UIBase FindWindow(string windowName)
    {
        if (m_activeWindows.ContainsKey(windowName))
        {
            return m_activeWindows[windowName];
        }
        else if (m_inactiveWindows.ContainsKey(windowName))
        {
            return m_inactiveWindows[windowName];
        }
        return null;
    }

    /// <summary>
    /// Returns the first active window in enumeration order whose name contains the text;
    /// dictionary order is not defined, so with several matches the one returned is not fixed.
    /// </summary>
    [CpLuaIgnoreBind]
    public UIBase FindWindowLike(string windowName)
    {
        foreach (var o in m_activeWindows)
        {
            if (o.Value.Name.Contains(windowName))
            {
                return o.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// First active window flagged as a web view, or null.
    /// </summary>
    public UIBase FindActiveWebView()
    {
        foreach (var o in m_activeWindows)
        {
            if (o.Value.IsWebView)
            {
                return o.Value;
            }
        }

        return null;
    }

    [CpLuaIgnoreBind]
    public int ModalCount()
    {
        return m_modalStack.Count;
    }

    [CpLuaIgnoreBind]
    public UIBase TopModal()
    {
        if (m_modalStack.Count > 0)
        {
            return m_modalStack.Peek();
        }
        return null;
    }

    /// <summary>
    /// Pops the top, peeks the one below and pushes the top back, leaving the stack as it was. With
    /// fewer than two modals it returns null.
    /// </summary>
    [CpLuaIgnoreBind]
    private UIBase GetSecondFromTopModal()
    {
        UIBase ret = null;
        if (m_modalStack.Count > 1)
        {
            UIBase tempModal = m_modalStack.Pop();
            ret = m_modalStack.Peek();
            m_modalStack.Push(tempModal);
        }

        return ret;
    }


    /// <summary>
    /// Cached windows are updated too, so they show the current language when reused.
    /// </summary>
    [CpLuaIgnoreBind]
    public void LocalizeAll()
    {
        foreach (var o in m_activeWindows)
        {
            o.Value.OnLanguageChange();
        }

        foreach (var o in m_inactiveWindows)
        {
            o.Value.OnLanguageChange();
        }
    }

    [CpLuaIgnoreBind]
    public void BlurUI()
    {
        // 画面をぼかす
        WorldCameraBlur.Instance.BlurBackground(true);
    }

    [CpLuaIgnoreBind]
    public void BlurFinished()
    {
        // ぼかしを解除
        WorldCameraBlur.Instance.BlurBackground(false);
    }

    /// <summary>
    /// The stack is copied first so the loop does not enumerate m_modalStack while modals are being
    /// hidden. Only modals still active are hidden.
    /// </summary>
    [CpLuaIgnoreBind]
    public void _HideAllModals()
    {
        List<UIBase> tempList = new List<UIBase>();
        foreach (UIBase window in m_modalStack)
        {
            tempList.Add(window);
        }

        foreach (UIBase w in tempList)
        {
            if (w != null && m_activeWindows.ContainsKey(w.Name))
            {
                w.Hide();
            }
        }
    }

    /// <summary>
    /// Removes a modal from anywhere in the stack and keeps the rest in order: with A, B, C and C
    /// on top, removing B moves C to the reserve stack, pops B and pushes C back, leaving C over A.
    /// If the stack becomes empty the blur ends unless blur is off; otherwise the new top goes to
    /// the no-blur layer and the parents of it and the modal below are moved back to the origin.
    /// BGM volume is restored to 1 only when the stack is already empty on entry.
    /// </summary>
    [CpLuaIgnoreBind]
    public void StartHideWindow(UIBase window)
    {
        if (m_modalStack.Count > 0)
        {
            if (m_modalStack.Contains(window) == true)
            {
                while (m_modalStack.Peek() != window)
                {
                    UIBase tempModal = m_modalStack.Pop();
                    m_modalReserveStack.Push(tempModal);
                }
                m_modalStack.Pop();

                while (m_modalReserveStack.Count > 0)//トップ以外のModalが消された場合、退避したModalをスタックに戻す
                {
                    Debug.LogWarning("[Modal Warning] Modal destroyed that was not Top most modal.");
                    UIBase tempModal = m_modalReserveStack.Pop();
                    m_modalStack.Push(tempModal);
                }

                if (m_modalStack.Count <= 0)
                {
                    if (this.m_AutoBlurOnModals != AutoBlur.NONE)
                        this.BlurFinished();
                }
                else
                {
                    Transform topModal = m_modalStack.Peek().transform;
                    if (topModal.gameObject.layer != LayerNoBlur)
                        UIUtil.RecursiveLayerChange(topModal, LayerNoBlur);

                    topModal.parent.localPosition = Vector3.zero;
                    UIBase topBg = GetSecondFromTopModal();
                    if (topBg != null)
                    {
                        topBg.transform.parent.localPosition = Vector3.zero;
                    }
                }
            }
        }
        else
        {
            GameSoundManager.Instance.setBgmNextVol(1.0f);
        }
    }

    [CpLuaIgnoreBind]
    public void HideWindow(UIBase window, bool deleteIfNotFound = true)
    {
        if (window == null || window.gameObject == null)
        {
            return;
        }
        if (m_activeWindows.ContainsKey(window.Name))
        {
            m_activeWindows.Remove(window.Name);

            if (m_modalStack.Count > 0)
            {
                if (m_modalStack.Contains(window) == true)
                {
                    StartHideWindow(window);
                }
            }

            if (m_isForceDestroy) window.IsForceDestroy = true;

            window.OnPreFinal();
            window.OnFinal();
            window.OnPostFinal();

            if (window.IsFinalCalled == false)
            {
                Debug.LogError("base.OnFinal() not called on window : " + window.name);
            }
            RemoveWindow(window);
        }
        else
        {
            RemoveWindow(window, true);
        }
    }

    /// <summary>
    /// Returns an overlay already created, or with isMust loads one named in m_externalOverlayList,
    /// inactive under the overlay holder; the caller activates it.
    /// </summary>
    [CpLuaIgnoreBind]
    public GameObject GetOverlay(string name, bool isMust = false)
    {
        if (m_overlays.ContainsKey(name))
        {
            return m_overlays[name];
        }
        else if (isMust)
        {
            //外部リストに存在したら。
            if (m_externalOverlayList.Contains(name))
            {
                string resourcePath = "UIPrefabs/" + name;
                var resource = Resources.Load(resourcePath);
                if (resource == null)
                {
                    Debug.LogWarning("COULD NOT FIND " + resourcePath);
                    return null;
                }
                var item = Instantiate((GameObject)resource);
                item.name = name;
                UIUtil.SetParent(item.transform, m_HolderOverlays);
                item.SetActive(false);
                m_overlays.Add(name, item);

                return m_overlays[name];
            }
        }

        return null;
    }

    /// <summary>
    /// Runs RemoveWindow at the end of the current frame.
    /// </summary>
    private IEnumerator _RemoveWindow(UIBase window, bool forceDelete = false)
    {
        yield return new WaitForEndOfFrame();
        RemoveWindow(window, forceDelete);
    }

    /// <summary>
    /// A cached window (KeepCached and not forced) goes into m_inactiveWindows and is put aside in
    /// one of three ways: a Move-type window in a container has the container moved 10000 units up,
    /// out of view, and stays active; a container directly under the modal holder is deactivated,
    /// or set static when its modal is Move-type; anything else is deactivated. Every other window
    /// leaves the cache, is cleaned up and destroyed.
    /// </summary>
    private void RemoveWindow(UIBase window, bool forceDelete = false)
    {
        if (window.KeepCached && !forceDelete)
        {
            if (!m_inactiveWindows.ContainsKey(window.Name))
            {
                m_inactiveWindows.Add(window.Name, window);
            }

            if (window.ParentUI != null && window.CacheType == UIBase.CacheTypes.Move)
            {
                window.ParentUI.transform.localPosition = 10000.0f * Vector3.up;
                window.transform.localPosition = Vector3.zero;
            }
            else if (window.transform.parent == m_HolderModals)
            {
                //Modalで保持をするのはModalContainerになるので、Container配下のWindowとしての処理は除外
                UIModalContainer modalThis = (UIModalContainer)window;
                // Anything parented directly under m_HolderModals is taken to be a
                // UIModalContainer; the cast throws otherwise.
                if (modalThis.m_modal.CacheType != UIBase.CacheTypes.Move)
                {
                    window.gameObject.SetActive(false);
                }
                else
                {
                    modalThis.SetToStatic();
                }
            }
            else
            {
                window.gameObject.SetActive(false);
            }

            // Back to LOADING with the called flags reset, so the next Initialize and OnFinal are
            // checked afresh when the window is reused.
            window.SetState(UIBase.UIState.LOADING);
            window.ResetCalledFlags();
        }
        else
        {
            if (m_inactiveWindows.ContainsKey(window.Name))
            {
                m_inactiveWindows.Remove(window.Name);
            }
            window.CleanUp();
            Destroy(window.gameObject);
        }
    }

    /// <summary>
    /// A window inside a container is taken off the modal stack if it is there, and then its
    /// container is looked up by name in turn instead of the window being destroyed alone; a window
    /// without a container is destroyed directly.
    /// </summary>
    [CpLuaIgnoreBind]
    public void ForceDestroyInactive(string windowName)
    {
        // Finds by substring and removes the entry found. Removing inside the
        // foreach is safe only because the loop breaks right after.
        foreach (var o in m_inactiveWindows)
        {
            if (o.Value.Name.Contains(windowName))
            {
                UIBase window = o.Value;
                m_inactiveWindows.Remove(o.Key);
                if (window.ParentUI != null)
                {
                    if (m_modalStack.Count > 0)
                    {
                        if (m_modalStack.Contains(window) == true)
                        {
                            StartHideWindow(window);
                        }
                    }
                    ForceDestroyInactive(window.ParentUI.Name);
                }
                else
                {
                    Destroy(window.gameObject);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Destroys every cached window and sets two flags: ForceClear makes the next screen change
    /// clear again and reset depths and transitions, and m_isForceDestroy marks windows hidden
    /// before that change ends as force-destroyed.
    /// </summary>
    [CpLuaIgnoreBind]
    public void ForceDestroyAllInactive()
    {
        Debug.LogWarning("FORCE DESTROY ALL INACTIVE!");
        foreach (KeyValuePair<string, UIBase> window in m_inactiveWindows)
        {
            Destroy(window.Value.gameObject);
        }
        m_inactiveWindows.Clear();
        ForceClear = true;
        m_isForceDestroy = true;
    }


    //画面変更予定がある場合
    [CpLuaIgnoreBind]
    public void FinalizeScreenChange(bool waitForUnload = true)
    {
        // Does nothing without a pending screen.
        if (string.IsNullOrEmpty(m_NextScreen)) { return; }

        //画面切り替え中にしつこく呼ぶとDestroyをやり続けるので、1回で中止する。
        StopCoroutine("_FinalizeScreenChange");

        // Both calls use the string form because Unity's StopCoroutine(string) only stops
        // coroutines started by name; the new run starts the teardown from the beginning.
        StartCoroutine("_FinalizeScreenChange", waitForUnload);
    }

    /// <summary>
    /// The outgoing screen gets OnScreenChange and is waited on until it reaches at least READY. If
    /// it is FINAL, or there is none, the whole change runs: hide every other window, apply the
    /// per-target cache rules, hide the screen, optionally clear everything, release caches, unload
    /// assets, run queued preloads, hide overlays and load the new screen, waiting until it leaves
    /// LOADING. Any other state cancels the change: the screen is set to READY and m_NextScreen
    /// keeps its value. Either way the transition continues only if a screen is active.
    /// </summary>
    private IEnumerator _FinalizeScreenChange(bool waitForUnload)
    {
        if (m_ActiveScreen != null)
        {
            m_ActiveScreen.OnScreenChange(m_ScreenPassParameters);
            while (m_ActiveScreen.CurrentState < UIBase.UIState.READY)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (m_ActiveScreen == null || (m_ActiveScreen != null && m_ActiveScreen.CurrentState == UIBase.UIState.FINAL))
        {
            if (m_ActiveScreen != null)
            {
                m_PreviousScreen = m_ActiveScreen.Name;
                GameSoundManager.Instance.stopLoopSe();
            }
            else
            {
                m_PreviousScreen = string.Empty;
            }

            BlurFinished();

            // Copied first because HideWindow removes entries from m_activeWindows.
            List<UIBase> activeList = new List<UIBase>();
            foreach (KeyValuePair<string, UIBase> kvp in m_activeWindows)
            {
                if (kvp.Value != m_ActiveScreen)
                    activeList.Add(kvp.Value);
            }

            foreach (UIBase ui in activeList)
            {
                HideWindow(ui);
            }
            activeList.Clear();
            activeList = null;

            // Must run before the screen is hidden so CurrentScreen still returns it.
            controlCacheBeforeChangeScreen();

            if (m_ActiveScreen != null)
            {
                this.HideWindow(m_ActiveScreen);    //ここはScreenが閉じる処理が入る
            }
            m_ActiveScreen = null;
            // Leaves the dictionary empty before the preload pass starts.
            m_activeWindows.Clear();

            if (ForceClear)
            {
                ForceDestroyAllInactive();
                ResetDepths();
                Internal.m_ScreenTransition.Reset();
                foreach (Transform obj in m_HolderTransitions)
                {
                    obj.gameObject.SetActive(false);
                }
            }

            // Uses the flags collected since the last change, then clears them for the next one.
            UIBridgeCode.ClearCachedLists(m_ReleaseGUIMeshOnScreenChange, m_ReleaseMonstersOnScreenChange);
            //Bridgeで使うデータ領域をリセットする
            m_ReleaseGUIMeshOnScreenChange = false;
            m_ReleaseMonstersOnScreenChange = false;

            //動画キャプチャ実行中であった場合はキャプチャを中止する
            if (RecWrapper.Instance.IsCapturing == true)
            {
                RecWrapper.Instance.StopRecoding();
            }

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // False on the immediate path from ChangeScreen, where the unload starts without being
            // waited for.
            if (waitForUnload)
            {
                yield return Resources.UnloadUnusedAssets();
            }
            else
            {
                Resources.UnloadUnusedAssets();
            }

            ForceClear = false;
            GC.Collect();

            // Each queued window is shown, so it initializes, and after three frames hidden
            // through HideWindow, which caches or destroys it by its own KeepCached. New sounds
            // are blocked meanwhile and m_preloading is true. A Move-cached window is first put in
            // a container and the transition panel is raised six above the next free depth. One
            // try covers the whole loop, so an exception stops the rest of the batch.
            if (m_preloadAtScreenChange.Count > 0)
            {
                m_preloading = true;
                GameSoundManager.Instance.SetAllowNewPlayCommands(false);
                List<UIBase> preloadedList = new List<UIBase>();
                try
                {
                    foreach (string w in m_preloadAtScreenChange)
                    {
                        Debug.Log("PRELOAD ->>> " + w);
                        UIBase preload = UIManager.ShowCommonWindow(w);
                        if (preload.KeepCached && preload.CacheType == UIBase.CacheTypes.Move)
                        {
                            AttachToContainer(null, preload);
                            m_TransitionPanel.depth = UIPanel.nextUnusedDepth + 6;
                        }
                    }
                }
                catch
                {
                    Debug.LogError("Error during window preload");
                }

                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                // m_activeWindows was cleared earlier, so it now holds only what the preload
                // added, containers included.
                foreach (var o in m_activeWindows)
                {
                    preloadedList.Add(o.Value);
                }
                foreach (UIBase ui in preloadedList)
                {
                    try
                    {
                        HideWindow(ui);
                    }
                    catch
                    {
                        Debug.LogError("Error hiding preload window");
                    }
                }
                preloadedList.Clear();
                preloadedList = null;

                m_activeWindows.Clear();
                GameSoundManager.Instance.SetAllowNewPlayCommands(true);
            }
            m_preloadAtScreenChange.Clear();
            m_preloading = false;

            // Every overlay is hidden before the new screen loads.
            foreach (KeyValuePair<string, GameObject> o in m_overlays)
            {
                o.Value.SetActive(false);
            }

            //ここから新しくScreenを読み込む
            UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);

            // Loaded as a non-modal window and shown at once, so it is registered in
            // m_activeWindows.
            m_ActiveScreen = LoadPrefab(m_NextScreen, false) as UIScreen;

            m_ActiveScreen.Initialize(m_ScreenPassParameters);
            m_ActiveScreen.PostInitialize();
            if (m_ActiveScreen.IsInitCalled == false)
            {
                Debug.LogError("base.Initialize() not called on screen : " + m_ActiveScreen.name);
            }
            UIBridgeCode.RecordAnalyzeData(m_NextScreen, null, m_ScreenPassParameters);
            m_NextScreen = string.Empty;
            m_ScreenPassParameters = null;

            UIUtil.SetParent(m_ActiveScreen.transform, m_HolderScreens, !m_ActiveScreen.IgnoreLayerOnLoad);

            yield return new WaitForEndOfFrame();
            // The transition only continues once the new screen leaves LOADING or is gone.
            while (m_ActiveScreen != null && m_ActiveScreen.CurrentState == UIBase.UIState.LOADING)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            m_ActiveScreen.SetState(UIBase.UIState.READY);
        }

        yield return new WaitForEndOfFrame();

        if (m_ActiveScreen != null)
        {
            Internal.m_ScreenTransition.ContinueTransition();
        }
        m_isForceDestroy = false;
    }
    /// <summary>
    /// Loads a ModalContainer as a modal, gives it the window as m_modal, reparents the window
    /// under it and links it back with SetParent, then initializes the container. A cached window
    /// makes its container cached too, so both are reused together.
    /// </summary>
    private void AttachToContainer(Dictionary<string, object> passingParameters, UIBase window)
    {
        UIBase holder = LoadPrefab("ModalContainer", true);
        ((UIModalContainer)(holder)).m_modal = (UIWindow)window;
        UIUtil.SetParent(window.transform, holder.transform);
        window.SetParent(holder);

        holder.Initialize(passingParameters);
        holder.PostInitialize();

        if (window.KeepCached)
        {
            holder.KeepCached = true;
        }
    }

    /// <summary>
    /// A new modal gets a fresh container through AttachToContainer; a reused modal that still has
    /// one reloads that container by name, undoes SetToStatic with RemoveStatic and moves both back
    /// to the origin. The first modal blurs the background unless UseBlur is false or blur is off;
    /// later ones use the container background unless UseBackground is false or the modal opts out;
    /// on a screen with NoBlurOnThisScreen the direct background is used instead.
    /// </summary>
    [CpLuaIgnoreBind]
    public UIBase CreateModal(string modalName, Dictionary<string, object> passingParameters, bool BlurPrevious)
    {
        UIBase modal = LoadPrefab(modalName, true);
        if (modal == null)
        {
            return null;
        }
        modal.transform.localScale = Vector3.one;

        if (modal.ParentUI == null)
        {
            AttachToContainer(passingParameters, modal);
        }
        else // Using a parent holder component
        {
            UIBase holder = LoadPrefab(modal.ParentUI.Name, true);
            UIModalContainer holderScript = holder.GetComponent<UIModalContainer>();
            holderScript.RemoveStatic();
            modal.ParentUI.gameObject.SetActive(true);
            modal.ParentUI.Initialize(passingParameters);
            modal.ParentUI.transform.localPosition = Vector3.zero;
            modal.transform.localPosition = Vector3.zero;
        }

        Debug.Log(modalName + "  -> Current modal count :: " + GetModalCount() + "   is webview? " + modal.IsWebView);

        if (m_ActiveScreen != null && m_ActiveScreen.NoBlurOnThisScreen)
        {
            UIModalContainer container = modal.ParentUI.GetComponent<UIModalContainer>();
            container.UseBackgroundDirect();
        }
        else if (GetModalCount() == 0)
        {
            bool useBlur = true;
            if (passingParameters != null && passingParameters.ContainsKey("UseBlur"))
            {
                useBlur = (bool)passingParameters["UseBlur"];
            }

            if (useBlur && this.m_AutoBlurOnModals != AutoBlur.NONE)
            {
                BlurUI();
            }
        }
        else
        {
            bool useBackground = true;
            if (passingParameters != null && passingParameters.ContainsKey("UseBackground"))
            {
                useBackground = (bool)passingParameters["UseBackground"];
            }

            if (useBackground && modal.ModalUseBackground)
            {
                UIModalContainer container = modal.ParentUI.GetComponent<UIModalContainer>();
                container.UseBackground();
            }
        }

        // Pushed before activation, so the stack already holds the modal when it becomes active.
        m_modalStack.Push(modal);
        modal.gameObject.SetActive(true);
        return modal;
    }

    /// <summary>
    /// Returns null when the name is already active, so a second show of an active window fails. A
    /// cached window is taken out of m_inactiveWindows and reused; otherwise the prefab comes from
    /// UIBridgeCode.LoadAsset or "UIPrefabs/&lt;name&gt;" and is instantiated. With showNow it is
    /// registered as active, otherwise as cached and inactive.
    /// </summary>
    [CpLuaIgnoreBind]
    public UIBase LoadPrefab(string name, bool isModal = false, bool showNow = true)
    {
        if (m_activeWindows.ContainsKey(name))
        {
            return null;
        }

        GameObject item;
        UIBase item_uibase;
        bool resetPos = false;
        if (m_inactiveWindows.ContainsKey(name))
        {
            //inactiveWindowsにある場合はそれを再利用する
            item_uibase = m_inactiveWindows[name];
            item = item_uibase.gameObject;
            m_inactiveWindows.Remove(name);
            // A reused modal keeps its place instead of being reparented under the modal holder.
            resetPos = true;
        }
        else
        {
            object lcx = UIBridgeCode.LoadAsset(name);
            if (lcx != null)
            {
                item = (GameObject)lcx;
            }
            else
            {
                // Resources.Load()の中に文字列で指定が必要
                item = Resources.Load<GameObject>("UIPrefabs/" + name);
            }
            if (item != null)
            {
                item = Instantiate(item);
            }
            else
            {
                Debug.LogError("Could not load prefab named: " + name);
                return null;
            }


            item.name = name;

            item_uibase = item.GetComponent<UIBase>();
        }

        if (item_uibase == null)
        {
            Debug.LogError("Prefab " + name + " has no uibase!");
            return null;
        }
        if (!isModal)
        {
            if (item_uibase.IsBackground)
            {
                UIUtil.SetParent(item.transform, m_HolderBackgroundWindows);
            }
            else
            {
                UIUtil.SetParent(item.transform, m_HolderWindows, !item_uibase.IgnoreLayerOnLoad);
            }
        }
        else
        {
            // A non-cached modal gets the creation counter appended, so several can exist at once:
            // "ModalFoo" with the counter at 3 becomes "ModalFoo3" and the counter moves to 4.
            // Lookups by the plain name then need FindWindowLike.
            if (!item_uibase.KeepCached)
                name += m_ModalCreationCount++;
            item.name = name;
            if (item_uibase.ParentUI == null)
            {
                if (!resetPos)
                {
                    UIUtil.SetParent(item.transform, m_HolderModals);
                }
            }
        }

        if (showNow)
        {
            m_activeWindows.Add(name, item_uibase);
            //Modal is supposed to showNow=true; so it's only needed to be calld setActive(true) when it is a Window
            if (!isModal)
            {
                item.SetActive(true);
            }
        }
        else
        {
            m_inactiveWindows.Add(name, item_uibase);
            item.SetActive(false);
        }

        return item_uibase;
    }
    #endregion


    #region Private Data
    /// <summary>
    /// Set by the first Awake.
    /// </summary>
    private static UIManager _instance = null;

    private Camera m_camera;
    private Camera m_battleCamera;
    private ScreenOrientation m_Orientation;
    /// <summary>
    /// True only while queued windows are being preloaded.
    /// </summary>
    private bool m_preloading;
    private bool m_isForceDestroy;
    private bool ForceClear;

    #region Window List
    /// <summary>
    /// Windows to preload during the next screen change; emptied after each change.
    /// </summary>
    [HideInInspector]
    public List<string> m_preloadAtScreenChange;
    private Dictionary<string, GameObject> m_overlays;
    private Dictionary<string, UIBase> m_activeWindows;
    private Dictionary<string, UIBase> m_inactiveWindows;
    #endregion

    #region Modals
    /// <summary>
    /// Open modals, the most recent on top.
    /// </summary>
    private Stack<UIBase> m_modalStack;
    /// <summary>
    /// Scratch stack for StartHideWindow; empty between its calls.
    /// </summary>
    private Stack<UIBase> m_modalReserveStack;
    /// <summary>
    /// Only ever increases, which keeps modal names unique.
    /// </summary>
    private int m_ModalCreationCount;
    #endregion
    #endregion

    #endregion
}
