/*
 * Base component for UI screens and windows. Initialize stores the input data and result callback,
 * localizes the object, binds an optional Lua sandbox, hooks the indicator header and starts any
 * opening sequence, then sets READY. Lua hooks named Initialize, PostInitialize, UpdateData,
 * PostUpdateData, OnFinal, OnPostFinal and Update are called at the matching points, and their
 * failures are logged, not thrown. OnFinal passes m_returnData, filled through AddToReturnData, to
 * the callback and sets CLOSED. Helper coroutines wait until a widget has a panel before adjusting
 * depths, and textures are cached by asset and name.
 */
using SELLEVIK.Zenbevan.Script;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public enum UIState
    {
        LOADING, READY, FINAL, FINAL_ERROR, CLOSED
    }
    public UIState CurrentState { get { return m_state; } }
    public virtual bool IsWebView { get { return false; } }

    protected interface IOpening
    {
        void Initialize();
        void Update();
        bool IsFinish { get; }
    }

    /// <summary>
    /// Timed opening step. Update adds frame time and fires each timed action whose key was crossed
    /// this frame, that is, lies in (BeforeProgress, Progress]. Example: with TotalTime 2 and a key
    /// of 0.5, a frame moving Timer from 0.9 to 1.05 gives 0.45 to 0.525, so that action runs once.
    /// </summary>
    protected abstract class AbstractTimerOpening : IOpening
    {
        protected float Timer;
        public abstract void Initialize();
        public void Update()
        {
            // A zero TotalTime makes Update a no-op, and IsFinish is then true at once because
            // Timer 0 is at least 0.
            if (TotalTime == 0f)
            {
                return;
            }

            Timer += Time.deltaTime;
            if( UpdateAction != null )
            {
                UpdateAction();
            }

            if (TimingActionDic != null)
            {
                foreach (var item in TimingActionDic)
                {
                    if (BeforeProgress < item.Key
                     && item.Key <= Progress)
                    {
                        if (item.Value != null)
                        {
                            item.Value();
                        }
                    }
                }
            }
        }

        protected float Progress { get { return TotalTime == 0f ? 1f : Mathf.Clamp01(Timer / TotalTime); } }
        /// <summary>
        /// BeforeProgress rebuilds last frame's position from the current deltaTime. Because its
        /// bound is exclusive and it is clamped at 0, a key of 0 never fires, while a key of 1
        /// fires on the frame the timer reaches the end.
        /// </summary>
        protected float BeforeProgress { get { return TotalTime == 0f ? 1f : Mathf.Clamp01((Timer-Time.deltaTime) / TotalTime); } }
        protected virtual Dictionary<float, Action> TimingActionDic { get { return null; } }
        protected abstract Action UpdateAction { get; }
        protected abstract float TotalTime { get; }
        /// <summary>
        /// The opening coroutine checks this right after each Update call.
        /// </summary>
        public virtual bool IsFinish { get { return Timer >= TotalTime; } }
    }
    
	public enum CacheTypes
	{
		Activate,
		Move
    }

    [SerializeField]
    protected UIState m_state = UIState.LOADING;
    [SerializeField]
    protected string m_LuaScript;
    [SerializeField]
    protected bool m_RunLuaAtStart = true;
    [SerializeField]
    protected bool m_autoLocalize = true;
    [SerializeField]
    protected bool m_useNewLuaThread;
    /// <summary>
    /// Created in Initialize only when the Lua engine exists and a script exists for the resolved
    /// file name. Every Lua hook is skipped while it is null, and CleanUp or a repeat Initialize
    /// deletes it.
    /// </summary>
    protected CpLuaSandbox m_LuaSandBox;
    [SerializeField]
    protected object[] m_LuaParameters;
    public bool KeepCached;
    public bool UseHeader;
	public CacheTypes CacheType;
    public bool IsBackground;
    public GameObject m_Portrait;
    public GameObject m_Landscape;
    public bool IgnoreLayerOnLoad;
    public bool ModalUseBackground = true;
    [SerializeField]
    public bool AutoAdjustChildrenPanelDepth;

    /// <summary>
    /// Filled by GetTexture; null textures are not stored, so a failed load is tried again on the
    /// next call.
    /// </summary>
    public Dictionary<TextureKey, Texture> TextureDic = new Dictionary<TextureKey, Texture>();

    protected Animation m_animation;

    protected Dictionary<string, object> m_data;
    protected Action<Dictionary<string, object>> m_callback;
    protected Dictionary<string, object> m_returnData;
    protected UIBase m_parentUI;

    protected bool m_isForceDestroy;
    public CpLuaSandbox GetSandBox()
    {
        return m_LuaSandBox;
    }
    public bool IsForceDestroy { get { return m_isForceDestroy; } set { m_isForceDestroy = value; } }

    public bool IsAnimationPlaying
    {
        get
        {
            if (m_animation == null)
            {
                return false;
            }

            return m_animation.isPlaying;
        }
    }

    public bool IsInitCalled
    {
        get
        {
            return m_initCalled;
        }
    }

    public bool IsFinalCalled
    {
        get
        {
            return m_finalCalled;
        }
    }

    public UIBase ParentUI { get { return m_parentUI; } }

    public string Name { get { return gameObject.name; } }

    /// <summary>
    /// Header of the indicator window, taken in Initialize when UseHeader is set. Its blur is off
    /// while this UI is open and is turned back on in OnFinal.
    /// </summary>
    private Header m_uiHeader;

    public void SetParent(UIBase p)
    {
        m_parentUI = p;
    }

    public void SetState(UIState s)
    {
        m_state = s;
    }

	protected bool m_isDepthSet = false;
    private bool m_initCalled = false;
    private bool m_finalCalled = false;

    /// <summary>
    /// Order matters: data and callback are stored, then localization, then Lua, then the header,
    /// then openings, and READY is set last.
    /// </summary>
    [CpLuaIgnoreBind]
    public virtual void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb = null)
    {
        m_data = data;
        m_callback = cb;

        m_initCalled = true;

        // A fresh dictionary on each Initialize, so values added before an earlier close do not
        // reach the next callback.
        m_returnData = new Dictionary<string, object>();

        m_animation = GetComponent<Animation>();

        CheckOrientation();
        
        if( m_autoLocalize )
        {
			UIUtil.LocalizeObject(gameObject);
        }

        string file = m_LuaScript;
        if (string.IsNullOrEmpty(file))
        {
            // Without an explicit script name, the object name with every digit removed is used;
            // for example, an instance named Dialog01 looks up Dialog.
            file = Regex.Replace(gameObject.name, @"\d", string.Empty);
        }
        
        if( UIManager.Internal.LuaScriptEngine != null && LuaScriptManager.Instance.Exists(file) )
        {
            // A sandbox left from an earlier Initialize is deleted first, so re-initializing a
            // cached UI never keeps two.
            if( null != m_LuaSandBox )
            {
                m_LuaSandBox.DeleteSandbox();
                m_LuaSandBox = null;
            }

            m_LuaSandBox = UIManager.Internal.LuaScriptEngine.GetNewSandbox();
            if (m_useNewLuaThread)
            {
                m_LuaSandBox.OwnerThread = UIManager.Internal.LuaScriptEngine.GetNewThread();
            }
            // With m_RunLuaAtStart off, the file is not run, but the Lua Initialize function is
            // still called with the wrapped game object and the sandbox.
            if (null != m_LuaSandBox && m_RunLuaAtStart && !m_LuaSandBox.DoFile(file, m_LuaParameters))
            {
                Debug.LogError( "DoFile: Lua Error: " + m_LuaSandBox.LastErrorMessage );
            }
            
            if( null != m_LuaSandBox )
            {
                object[] args = new object[] { new CpLuaGameObject(gameObject), m_LuaSandBox };
                if (!m_LuaSandBox.CallLuaFunction("Initialize", null, args))
                {
                    Debug.LogError("Initialize: Lua Error: " + m_LuaSandBox.LastErrorMessage);
                }
            }
        }

        m_isForceDestroy = false;

        if (UseHeader)
        {
            // The header is hooked only once the widget has a panel. Without one yet,
            // _WaitForPanel repeats the same lookup later, after READY has already been set.
            if (GetComponent<UIWidget>().panel != null)
            {
                var w = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
                if (w != null && w.gameObject.activeSelf)
                {
                    m_uiHeader = w.header;
                    m_uiHeader.ToggleBlur(false);
                }
            }
            else
            {
                StartCoroutine(_WaitForPanel(GetComponent<UIWidget>(), () => {
                var w = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
                    if (w != null && w.gameObject.activeSelf)
                    {
                        m_uiHeader = w.header;
                        m_uiHeader.ToggleBlur(false);
                    }
                }
                ));
            }
        }

        // Reading OpeningList builds it once through CreateOpeningList, and the coroutine starts
        // only when a subclass returns a list.
        if (OpeningList != null)
        {
            StartCoroutine(OpeningCoroutine());
        }

        // READY comes before the opening sequence and any deferred header hook finish, since both
        // go on as coroutines.
        m_state = UIState.READY;
    }

    [CpLuaIgnoreBind]
    public void PostInitialize()
    {
        if (null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction("PostInitialize"))
        {
            Debug.LogError("PostInitialize: Lua Error: " + m_LuaSandBox.LastErrorMessage + " name=" + gameObject.name);
        }
    }

    /// <summary>
    /// Null arguments keep the stored data and callback. Calls run in order: Lua UpdateData, the
    /// OnUpdateData override, then Lua PostUpdateData, and OnUpdateData gets the raw arguments,
    /// which may be null.
    /// </summary>
    [CpLuaIgnoreBind]
    public virtual void UpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
    {
        if (data != null)
            m_data = data;
        if (callback != null)
            m_callback = callback;

        if (null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction("UpdateData"))
        {
            Debug.LogError("UpdateData: Lua Error: " + m_LuaSandBox.LastErrorMessage);
        }
        OnUpdateData(data, callback);
        PostUpdateData();
    }

    protected virtual void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
    {
    }

    protected void PostUpdateData()
    {
        if (null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction("PostUpdateData"))
        {
            Debug.LogError("PostUpdateData: Lua Error: " + m_LuaSandBox.LastErrorMessage);
        }
    }

    /// <summary>
    /// Inserts or overwrites by key; before Initialize m_returnData is null and the value is
    /// dropped.
    /// </summary>
    public virtual void AddToReturnData(string key, object retData)
    {
        if (null != m_returnData)
        {
            if (m_returnData.ContainsKey(key))
                m_returnData[key] = retData;
            else
                m_returnData.Add(key, retData);
        }
    }

    /// <summary>
    /// Runs only the Lua OnFinal hook; the C# OnFinal below is separate and is not called from
    /// here.
    /// </summary>
    public void OnPreFinal()
    {
        if( null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction("OnFinal"))
        {
            Debug.LogError("OnFinal: Lua Error: " + m_LuaSandBox.LastErrorMessage );
        }
    }

    public void OnPostFinal()
    {
        if (null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction("OnPostFinal"))
        {
            Debug.LogError("OnPostFinal: Lua Error: " + m_LuaSandBox.LastErrorMessage);
        }
    }
    
    /// <summary>
    /// Turns the header blur back on and passes m_returnData to the callback. The state becomes
    /// CLOSED only if the callback does not throw; an exception is logged as a warning and the
    /// state stays unchanged.
    /// </summary>
    [CpLuaIgnoreBind]
    public virtual void OnFinal()
    {
        m_finalCalled = true;

        if (UseHeader && m_uiHeader != null)
        {
            m_uiHeader.ToggleBlur(true);
        }

        try
        {
            if(m_callback != null)
                m_callback(m_returnData);
            m_state = UIState.CLOSED;
        }
        catch (Exception ex)
        {
            Debug.LogWarning("OnFinal failed calling callback() -> " + ex);
        }
    }

    [CpLuaIgnoreBind]
    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// After this, every Lua hook does nothing until Initialize creates a new sandbox.
    /// </summary>
    public void CleanUp()
    {
        if (null != m_LuaSandBox)
        {
            m_LuaSandBox.DeleteSandbox();
            m_LuaSandBox = null;
        }
    }

    /// <summary>
    /// Hide defers to HideImmediately, and OnBack defers to Hide, so overriding HideImmediately
    /// alone changes all three.
    /// </summary>
    public virtual void Hide()
    {
        HideImmediately();
    }

    public virtual void HideImmediately()
    {
    }

    [CpLuaIgnoreBind]
    public virtual void OnChildHiding(UIBase child)
    {
    }

    [CpLuaIgnoreBind]
    public virtual void OnChildHide(UIBase child)
    {
    }

    public virtual void OnBack()
    {
        Hide();
    }

    /// <summary>
    /// Acts only when both variants are assigned. Landscape left or right shows the landscape
    /// object, and any other orientation shows the portrait one.
    /// </summary>
    [CpLuaIgnoreBind]
    protected void CheckOrientation()
    {
        if (m_Portrait != null && m_Landscape != null)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                m_Landscape.SetActive(true);
                m_Portrait.SetActive(false);
            }
            else
            {
                m_Portrait.SetActive(true);
                m_Landscape.SetActive(false);
            }
        }
    }

    [CpLuaIgnoreBind]
    public virtual void OnOrientationChange()
    {
        CheckOrientation();
    }

    [CpLuaIgnoreBind]
    public virtual void OnLanguageChange()
    {
        UIUtil.LocalizeObject(gameObject, true);
    }

    /// <summary>
    /// Once this object's widget has a panel, the given panel's depth becomes that depth plus plus;
    /// for example, depth 10 with the default 1 gives 11. m_isDepthSet turns true only after that.
    /// </summary>
    public void SetPanelDepthByParent(UIPanel p, int plus = 1)
    {
        StartCoroutine(_SetPanelDepth(p, GetComponent<UIWidget>(), plus));
    }

    public Dictionary<string, object> GetData()
    {
        return m_data;
    }

    public void ResetCalledFlags()
    {
        m_initCalled = false;
        m_finalCalled = false;
    }

    /// <summary>
    /// Stopping first keeps a single LuaUpdate running. The string form of StartCoroutine is what
    /// lets StopCoroutine stop it by name.
    /// </summary>
    public void StartLuaUpdate()
    {
        StopLuaUpdate();
        StartCoroutine("LuaUpdate");
    }

    public void StopLuaUpdate()
    {
        StopCoroutine("LuaUpdate");
    }

    /// <summary>
    /// Resumes the Lua Update at the end of each frame. The loop ends for good on the first Lua
    /// error, and with no sandbox it keeps looping without doing anything.
    /// </summary>
    IEnumerator LuaUpdate()
    {
        while (true)
        {
            if( null != m_LuaSandBox && !m_LuaSandBox.CallLuaResume("Update"))
            {
                UIManager.Internal.LuaScriptEngine.LogError( m_LuaSandBox.LastErrorMessage );
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    [CpLuaIgnoreBind]
    IEnumerator _SetPanelDepth(UIPanel setme, UIWidget parent, int plus)
    {
        while (parent.panel == null)
        {
            yield return new WaitForEndOfFrame();
        }

        setme.depth = parent.panel.depth + plus;

        m_isDepthSet = true;
    }

    public Coroutine AdjustChildrenPanelDepth()
    {
        return StartCoroutine(_AdjustChildrenPanelDepth());
    }

    /// <summary>
    /// Adds this widget's panel depth to every child panel, inactive ones included, and
    /// GetComponentsInChildren also returns a panel on this object itself. A second run adds the
    /// offset again: a child at 2 under panel depth 10 becomes 12, then 22.
    /// </summary>
    [CpLuaIgnoreBind]
    IEnumerator _AdjustChildrenPanelDepth()
    {
        UIWidget self = GetComponent<UIWidget>();
        if (!self)
        {
            yield break;
        }
        while (self.panel == null)
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (var childPanel in transform.GetComponentsInChildren<UIPanel>(true))
        {
            childPanel.depth += self.panel.depth;
        }
    }
    /// <summary>
    /// Polls at the end of each frame until the widget has a panel, then runs the action once.
    /// </summary>
    [CpLuaIgnoreBind]
    IEnumerator _WaitForPanel(UIWidget parent, Action act)
    {
        while (parent.panel == null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (act != null)
            act();
    }
    /// <summary>
    /// Calls a named Lua function with no arguments; an empty or null name only logs a warning.
    /// </summary>
    [CpLuaIgnoreBind]
    public void OnCallbackToLua(string funcName)
    {
        if (string.IsNullOrEmpty(funcName))
        {
            Debug.LogWarning("no funcName given as callback");
            return;
        }
        if (null != m_LuaSandBox && !m_LuaSandBox.CallLuaFunction(funcName))
        {
            Debug.LogError("OnCallbackToLua: Lua Error: " + m_LuaSandBox.LastErrorMessage);
        }
    }

    /// <summary>
    /// Returns the cached texture for the asset and name key, or loads it from the bundle and
    /// caches the result if it is not null.
    /// </summary>
    [CpLuaIgnoreBind]
    public Texture GetTexture(IAssetBundle asset, string name)
    {
        var key = TextureKey.GetKey(asset, name);
        if (TextureDic.ContainsKey(key))
        {
            return TextureDic[key];
        }

        var texture = asset.GetTexture(name);

        if (texture != null)
        {
            TextureDic.Add(key, texture);
        }

        return texture;
    }

    [CpLuaIgnoreBind]
    public void SetTexture(UITexture uiTexture, IAssetBundle asset, string name)
    {
        if (uiTexture == null) return;

        uiTexture.mainTexture = GetTexture(asset, name);
    }

    [CpLuaIgnoreBind]
    public T GetData<T>(string key, T defValue = default(T))
    {
        return UIUtil.GetData(m_data, key, defValue);
    }

    [CpLuaIgnoreBind]
    public T GetData<T>(Dictionary<string, object> data, string key, T defValue = default(T))
    {
        return UIUtil.GetData(data, key, defValue);
    }

    [CpLuaIgnoreBind]
    public bool SetActive(GameObject obj, bool active)
    {
        return UIUtil.SetActive(obj, active);
    }

    [CpLuaIgnoreBind]
    public bool SetActive(Component component, bool active)
    {
        return UIUtil.SetActive(component, active);
    }

    [CpLuaIgnoreBind]
    public void SetSprite(GameObject obj, string spriteName)
    {
        UIUtil.SetSprite(obj, spriteName);
    }

    [CpLuaIgnoreBind]
    public void SetSprite(UISprite sprite, string spriteName)
    {
        UIUtil.SetSprite(sprite, spriteName);
    }

    /// <summary>
    /// FindChild accepts a name or path below this transform; a missing child returns false and
    /// nothing changes.
    /// </summary>
    [CpLuaIgnoreBind]
    public bool SetActive(string name, bool active)
    {
        var obj = transform.FindChild(name);
        if (obj == null) return false;

        return UIUtil.SetActive(obj.gameObject, active);
    }

    [CpLuaIgnoreBind]
    public T GetComponent<T>(string name) where T : Component
    {
        var obj = transform.FindChild(name);
        if (obj == null) return null;

        return UIUtil.GetComponent<T>(obj.gameObject);
    }

    [CpLuaIgnoreBind]
    public void SetText(UILabel label, string text)
    {
        if (label == null) return;

        UIUtil.SetText(label.gameObject, text);
    }

    #region Opening
    private List<IOpening> _OpeningList;

    /// <summary>
    /// Built lazily on first read. A null result is not kept, so CreateOpeningList is called again
    /// on every read.
    /// </summary>
    private List<IOpening> OpeningList
    {
        get
        {
            if (_OpeningList == null)
            {
                _OpeningList = CreateOpeningList();
            }
            return _OpeningList;
        }
    }

    protected virtual List<IOpening> CreateOpeningList()
    {
        return null;
    }

    /// <summary>
    /// Index of the current opening step; IsOpening stays true until it passes the last entry.
    /// </summary>
    protected int OpeningIndex;

    public bool IsOpening { get { return OpeningIndex < OpeningList.Count; } }

    /// <summary>
    /// Each loop pass yields first, so the first step starts one frame after Initialize. A step is
    /// initialized when reached and updated once per frame, and it is dropped for the next one as
    /// soon as IsFinish is true right after an Update.
    /// </summary>
    private IEnumerator OpeningCoroutine()
    {
        if (OpeningList == null)
        {
            yield break;
        }
        IOpening nowOpening = null;

        while (IsOpening)
        {
            yield return null;

            if (nowOpening == null)
            {
                nowOpening = OpeningList[OpeningIndex];
                nowOpening.Initialize();
            }

            if (nowOpening == null)
            {
                OpeningIndex++;
                continue;
            }

            nowOpening.Update();

            if (nowOpening.IsFinish)
            {
                nowOpening = null;
                OpeningIndex++;
                continue;
            }
        }
    }
    #endregion
}
