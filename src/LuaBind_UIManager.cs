/*
 * Exposes UIManager to Lua scripts through UniLua. OpenLib builds one library table that maps Lua
 * names to the static wrappers below, makes that table its own __index, and adds two integer enum
 * tables. Each wrapper reads its arguments from the Lua stack, calls into UIManager and pushes at
 * most one result. Null results become nil, strings, booleans and integers become native Lua
 * values, and other objects are pushed as light userdata. Wrappers for static UIManager members
 * take no receiver. Instance wrappers require the instance table as argument 1 and resolve it with
 * CpLuaStackControl.ToInstance.
 */
using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;



/// <summary>
/// Module descriptor: Name is the library key, and OriginalType ties the binding to the wrapped
/// UIManager type.
/// </summary>
public sealed class LuaBind_UIManager : ICpLuaModule
{
    public string Name
    {
        get
        {
            // __New and __GetComponent also pass this literal to PushInstance when they push an
            // instance, so the two strings stay identical.
            return "UIManager";
        }
    }


    public Type OriginalType
    {
        get
        {
            return typeof(UIManager);
        }
    }


    /// <summary>
    /// Builds the library and leaves exactly one table on the stack, which the return count of 1
    /// hands back to the loader.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
            // Lua-visible names may differ from the C# ones: "New" and "GetComponent" map to the
            // constructor-style wrappers, and instance property reads use a Get_ prefix.
            var NameFuncs = new NameFuncPair[]
            {
                    new NameFuncPair("CurrentScreen", CurrentScreen),
					new NameFuncPair("NextScreen", NextScreen),
					new NameFuncPair("PreviousScreen", PreviousScreen),
					new NameFuncPair("IsPreloading", IsPreloading),
					new NameFuncPair("ChangeScreenLua", ChangeScreenLua),
					new NameFuncPair("ChangeScreenScreenGachaTop", ChangeScreenScreenGachaTop),
					new NameFuncPair("ShowCommonWindowLua", ShowCommonWindowLua),
					new NameFuncPair("GetWindow", GetWindow),
					new NameFuncPair("GetWindowLike", GetWindowLike),
					new NameFuncPair("GetActiveWebViewWindow", GetActiveWebViewWindow),
					new NameFuncPair("UnloadCachedWindow", UnloadCachedWindow),
					new NameFuncPair("UnloadAllCachedWindows", UnloadAllCachedWindows),
					new NameFuncPair("UnloadInactiveMeshesOnScreenChange", UnloadInactiveMeshesOnScreenChange),
					new NameFuncPair("UnloadMonsterImagesOnScreenChange", UnloadMonsterImagesOnScreenChange),
					new NameFuncPair("PreloadWindowAtScreenChange", PreloadWindowAtScreenChange),
					new NameFuncPair("ShowModalLua", ShowModalLua),
					new NameFuncPair("ShowOverlayLua", ShowOverlayLua),
					new NameFuncPair("CloseOverlay", CloseOverlay),
					new NameFuncPair("IsActiveOverlay", IsActiveOverlay),
					new NameFuncPair("LoadCommonWidgetLua", LoadCommonWidgetLua),
					new NameFuncPair("GetTopModal", GetTopModal),
					new NameFuncPair("GetModalCount", GetModalCount),
					new NameFuncPair("IsInTransition", IsInTransition),
					new NameFuncPair("ToggleScreenBlur", ToggleScreenBlur),
					new NameFuncPair("LocalizeKey", LocalizeKey),
					new NameFuncPair("LocalizeTitleKey", LocalizeTitleKey),
					new NameFuncPair("LocalizeFont", LocalizeFont),
					new NameFuncPair("RefreshLocalization", RefreshLocalization),
					new NameFuncPair("HideAllModals", HideAllModals),
					new NameFuncPair("AddGlobalAnnouncement", AddGlobalAnnouncement),
					new NameFuncPair("GetRenderQueueUnderPanel", GetRenderQueueUnderPanel),
					new NameFuncPair("GetRenderQueueOnPanel", GetRenderQueueOnPanel),
					new NameFuncPair("FindActiveWebView", FindActiveWebView),
					new NameFuncPair("CheckOverlayDepth", CheckOverlayDepth),
					new NameFuncPair("Get_MainCanvas", Get_MainCanvas),
					new NameFuncPair("Get_Root", Get_Root),
					new NameFuncPair("Get_LuaScriptEngine", Get_LuaScriptEngine),
					new NameFuncPair("Get_Modals", Get_Modals),
					new NameFuncPair("Get_Windows", Get_Windows),
					new NameFuncPair("Get_Screens", Get_Screens),
					new NameFuncPair("Get_Transitions", Get_Transitions),
					new NameFuncPair("Get_Backgrounds", Get_Backgrounds),
					new NameFuncPair("Get_TransitionManager", Get_TransitionManager),
					new NameFuncPair("New", __New),
					new NameFuncPair("GetComponent", __GetComponent),

			};
            // L_NewLib creates a table filled with these pairs and leaves it on top of the stack.
            // All the negative indices below count from it.
            lua.L_NewLib(NameFuncs);

            // setup metatable
            lua.PushValue(-1);
            // A copy of the table is pushed and then stored as its own __index, leaving the
            // original on top. This is the usual Lua pattern that lets a table serve as a
            // metatable whose missing-key lookups resolve to its own functions.
            lua.SetField(-2, "__index");
            {
                // setup CACHE_SATE
                lua.NewTable();
                lua.PushInteger((int)UIManager.CACHE_SATE.NONE);
                lua.SetField(-2, "NONE");
                lua.PushInteger((int)UIManager.CACHE_SATE.RESOURCE_LOAD);
                lua.SetField(-2, "RESOURCE_LOAD");
                lua.PushInteger((int)UIManager.CACHE_SATE.INSTANTIATE);
                lua.SetField(-2, "INSTANTIATE");
                // With the subtable on top and the library just below it, this pops the subtable
                // into the library as CACHE_SATE. The library is again the top value.
                lua.SetField(-2, "CACHE_SATE");

                // setup AutoBlur
                lua.NewTable();
                lua.PushInteger((int)UIManager.AutoBlur.NONE);
                lua.SetField(-2, "NONE");
                lua.PushInteger((int)UIManager.AutoBlur.SCREEN_ONLY);
                lua.SetField(-2, "SCREEN_ONLY");
                lua.PushInteger((int)UIManager.AutoBlur.ALL_WINDOWS);
                lua.SetField(-2, "ALL_WINDOWS");
                lua.SetField(-2, "AutoBlur");
            }
            
            // The library table is the only value this method pushed, so the count is 1.
            return 1;
    }
	

    #region Class

	/// <summary>
	/// Argument 1 must be a GameObject. The `as` cast yields null for any other value, and
	/// AddComponent is then called on that null reference. The new component is pushed as a
	/// UIManager instance.
	/// </summary>
	private static int __New(ILuaState lua)
	{
		GameObject gameObject = lua.ToObject(1) as GameObject;
		UIManager ret = gameObject.AddComponent<UIManager>();
		CpLuaStackControl.PushInstance(lua, "UIManager", ret);
		return 1;
	}

    /// <summary>
    /// Looks up an existing UIManager on the given GameObject instead of adding one. Whatever
    /// GetComponent returns is pushed through PushInstance.
    /// </summary>
    public static int __GetComponent(ILuaState lua)
    {
		GameObject gameObject = lua.ToObject(1) as GameObject;
		UIManager ret = gameObject.GetComponent<UIManager>();
		CpLuaStackControl.PushInstance(lua, "UIManager", ret);
        return 1;
    }

    #endregion

    #region Function

	/// <summary>
	/// Template for the static wrappers. The stack is cleared before the result is pushed, so the
	/// returned count of 1 refers to that single value.
	/// </summary>
	private static int CurrentScreen(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.CurrentScreen();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			// Non-null UIBase objects go to Lua as light userdata, not as a bound instance table.
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// A null screen name is pushed as nil so Lua sees absence rather than an empty string.
	/// </summary>
	private static int NextScreen(ILuaState lua)
	{
		lua.SetTop(0);
		
		string ret;
		ret = UIManager.NextScreen();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(ret);
		}
		
		return 1;
	}

	private static int PreviousScreen(ILuaState lua)
	{
		lua.SetTop(0);
		
		string ret;
		ret = UIManager.PreviousScreen();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// A bool is always pushed, so Lua never receives nil here.
	/// </summary>
	private static int IsPreloading(ILuaState lua)
	{
		lua.SetTop(0);
		
		bool ret;
		ret = UIManager.IsPreloading();
		lua.PushBoolean(ret);
		
		return 1;
	}

	/// <summary>
	/// All three arguments are read before SetTop(0). Clearing the stack first would discard them.
	/// Argument 2 is converted from a Lua table into a DictionaryTable.
	/// </summary>
	private static int ChangeScreenLua(ILuaState lua)
	{
		String screenName;
		DictionaryTable data;
		String directToScreenName;
		screenName = lua.ToString(1);
		data = CpLuaStackControl.ToTable(lua, 2);
		directToScreenName = lua.ToString(3);
		
		lua.SetTop(0);
		
		UIManager.ChangeScreenLua(screenName, data, directToScreenName);
		
		// Returns 0 because nothing is pushed, so the Lua call yields no values.
		return 0;
	}

	/// <summary>
	/// The Lua integer is cast straight to the enum. C# does no range check, so a value such as 99
	/// reaches ChangeScreenScreenGachaTop unchanged as HEADER_TYPE 99.
	/// </summary>
	private static int ChangeScreenScreenGachaTop(ILuaState lua)
	{
		GachaHeader.HEADER_TYPE headerType;
		headerType = (GachaHeader.HEADER_TYPE)lua.ToInteger(1);
		
		lua.SetTop(0);
		
		UIManager.ChangeScreenScreenGachaTop(headerType);
		
		return 0;
	}

	/// <summary>
	/// Same argument handling as ChangeScreenLua. The window that is shown comes back as light
	/// userdata, or nil when UIManager returns null.
	/// </summary>
	private static int ShowCommonWindowLua(ILuaState lua)
	{
		String name;
		DictionaryTable data;
		name = lua.ToString(1);
		data = CpLuaStackControl.ToTable(lua, 2);
		
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.ShowCommonWindowLua(name, data);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// Looks up a window by exact name and returns nil when UIManager returns null.
	/// </summary>
	private static int GetWindow(ILuaState lua)
	{
		String windowName;
		windowName = lua.ToString(1);
		
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.GetWindow(windowName);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// Takes a partial name and hands it unchanged to UIManager.GetWindowLike.
	/// </summary>
	private static int GetWindowLike(ILuaState lua)
	{
		String windowNameLike;
		windowNameLike = lua.ToString(1);
		
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.GetWindowLike(windowNameLike);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	private static int GetActiveWebViewWindow(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.GetActiveWebViewWindow();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// Takes only the string key and returns nothing to Lua.
	/// </summary>
	private static int UnloadCachedWindow(ILuaState lua)
	{
		String key;
		key = lua.ToString(1);
		
		lua.SetTop(0);
		
		UIManager.UnloadCachedWindow(key);
		
		return 0;
	}

	private static int UnloadAllCachedWindows(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIManager.UnloadAllCachedWindows();
		
		return 0;
	}

	private static int UnloadInactiveMeshesOnScreenChange(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIManager.UnloadInactiveMeshesOnScreenChange();
		
		return 0;
	}

	private static int UnloadMonsterImagesOnScreenChange(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIManager.UnloadMonsterImagesOnScreenChange();
		
		return 0;
	}

	/// <summary>
	/// Registers the key with UIManager and returns no value.
	/// </summary>
	private static int PreloadWindowAtScreenChange(ILuaState lua)
	{
		String key;
		key = lua.ToString(1);
		
		lua.SetTop(0);
		
		UIManager.PreloadWindowAtScreenChange(key);
		
		return 0;
	}

	/// <summary>
	/// Argument 3 uses a direct cast, not `as`. A nil value passes through as null, but a non-null
	/// object of another type throws InvalidCastException instead of becoming null.
	/// </summary>
	private static int ShowModalLua(ILuaState lua)
	{
		String name;
		DictionaryTable data;
		CpLuaSandbox controller;
		String transitionEffect;
		name = lua.ToString(1);
		data = CpLuaStackControl.ToTable(lua, 2);
		controller = (CpLuaSandbox)lua.ToObject(3);
		transitionEffect = lua.ToString(4);
		
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.ShowModalLua(name, data, controller, transitionEffect);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// Unlike the other show calls, the result is a GameObject, which is still pushed as light
	/// userdata or nil.
	/// </summary>
	private static int ShowOverlayLua(ILuaState lua)
	{
		String assetName;
		DictionaryTable data;
		assetName = lua.ToString(1);
		data = CpLuaStackControl.ToTable(lua, 2);
		
		lua.SetTop(0);
		
		GameObject ret;
		ret = UIManager.ShowOverlayLua(assetName, data);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	private static int CloseOverlay(ILuaState lua)
	{
		String assetName;
		assetName = lua.ToString(1);
		
		lua.SetTop(0);
		
		UIManager.CloseOverlay(assetName);
		
		return 0;
	}

	/// <summary>
	/// Returns a boolean for the asset name and never returns nil.
	/// </summary>
	private static int IsActiveOverlay(ILuaState lua)
	{
		String assetName;
		assetName = lua.ToString(1);
		
		lua.SetTop(0);
		
		bool ret;
		ret = UIManager.IsActiveOverlay(assetName);
		lua.PushBoolean(ret);
		
		return 1;
	}

	/// <summary>
	/// Argument 3 is direct-cast to Transform, with the same cast rules as the controller in
	/// ShowModalLua.
	/// </summary>
	private static int LoadCommonWidgetLua(ILuaState lua)
	{
		String assetName;
		DictionaryTable data;
		Transform parent;
		assetName = lua.ToString(1);
		data = CpLuaStackControl.ToTable(lua, 2);
		parent = (Transform)lua.ToObject(3);
		
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.LoadCommonWidgetLua(assetName, data, parent);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	private static int GetTopModal(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIBase ret;
		ret = UIManager.GetTopModal();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// The count comes back as a Lua integer.
	/// </summary>
	private static int GetModalCount(ILuaState lua)
	{
		lua.SetTop(0);
		
		int ret;
		ret = UIManager.GetModalCount();
		lua.PushInteger(ret);
		
		return 1;
	}

	private static int IsInTransition(ILuaState lua)
	{
		lua.SetTop(0);
		
		bool ret;
		ret = UIManager.IsInTransition();
		lua.PushBoolean(ret);
		
		return 1;
	}

	/// <summary>
	/// ToBoolean follows Lua truthiness: nil and false give false, and any other value, including
	/// 0, gives true.
	/// </summary>
	private static int ToggleScreenBlur(ILuaState lua)
	{
		Boolean toggle;
		toggle = lua.ToBoolean(1);
		
		lua.SetTop(0);
		
		UIManager.ToggleScreenBlur(toggle);
		
		return 0;
	}

	/// <summary>
	/// Both strings are read before the stack is cleared. A null localization result becomes nil.
	/// </summary>
	private static int LocalizeKey(ILuaState lua)
	{
		String windowName;
		String key;
		windowName = lua.ToString(1);
		key = lua.ToString(2);
		
		lua.SetTop(0);
		
		string ret;
		ret = UIManager.LocalizeKey(windowName, key);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(ret);
		}
		
		return 1;
	}

	private static int LocalizeTitleKey(ILuaState lua)
	{
		String windowName;
		String windowKey;
		windowName = lua.ToString(1);
		windowKey = lua.ToString(2);
		
		lua.SetTop(0);
		
		string ret;
		ret = UIManager.LocalizeTitleKey(windowName, windowKey);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// The font is direct-cast from argument 1, and the returned Font is pushed as light userdata.
	/// </summary>
	private static int LocalizeFont(ILuaState lua)
	{
		Font font;
		font = (Font)lua.ToObject(1);
		
		lua.SetTop(0);
		
		Font ret;
		ret = UIManager.LocalizeFont(font);
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	private static int RefreshLocalization(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIManager.RefreshLocalization();
		
		return 0;
	}

	private static int HideAllModals(ILuaState lua)
	{
		lua.SetTop(0);
		
		UIManager.HideAllModals();
		
		return 0;
	}

	/// <summary>
	/// Argument 1 is direct-cast to UIGlobalAnnouncement, and nothing is returned.
	/// </summary>
	private static int AddGlobalAnnouncement(ILuaState lua)
	{
		UIGlobalAnnouncement announcement;
		announcement = (UIGlobalAnnouncement)lua.ToObject(1);
		
		lua.SetTop(0);
		
		UIManager.AddGlobalAnnouncement(announcement);
		
		return 0;
	}

	/// <summary>
	/// Argument 1 is direct-cast to UIPanel. The integer result is always pushed.
	/// </summary>
	private static int GetRenderQueueUnderPanel(ILuaState lua)
	{
		UIPanel panel;
		panel = (UIPanel)lua.ToObject(1);
		
		lua.SetTop(0);
		
		int ret;
		ret = UIManager.GetRenderQueueUnderPanel(panel);
		lua.PushInteger(ret);
		
		return 1;
	}

	private static int GetRenderQueueOnPanel(ILuaState lua)
	{
		UIPanel panel;
		panel = (UIPanel)lua.ToObject(1);
		
		lua.SetTop(0);
		
		int ret;
		ret = UIManager.GetRenderQueueOnPanel(panel);
		lua.PushInteger(ret);
		
		return 1;
	}

	/// <summary>
	/// Template for instance wrappers. Lua must call this with colon syntax, or pass the instance
	/// table explicitly, so the receiver sits at index 1.
	/// </summary>
	private static int FindActiveWebView(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			// L_Error raises a Lua error with this message. Returning its result is the
			// conventional form, and the lines after it are not reached.
			return lua.L_Error("FindActiveWebView is function not static.");
		}
		
		UIManager self;
		// The `as` cast yields null if the table does not wrap a UIManager.
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		// The receiver is extracted before the stack is cleared, because the clear discards index
		// 1.
		lua.SetTop(0);
		
		UIBase ret;
		ret = self.FindActiveWebView();
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		
		return 1;
	}

	/// <summary>
	/// Same receiver check and extraction as FindActiveWebView. The call returns nothing, so the
	/// count is 0.
	/// </summary>
	private static int CheckOverlayDepth(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("CheckOverlayDepth is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		lua.SetTop(0);
		
		self.CheckOverlayDepth();
		
		return 0;
	}

    #endregion

    #region Get/Set
	/// <summary>
	/// Property getters do not clear the stack. Returning 1 still hands back only the topmost
	/// value, which is the value just pushed, so the receiver left below it is ignored.
	/// </summary>
	private static int Get_MainCanvas(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_MainCanvas is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		// The property is read once for the null test and again for the push. A null value becomes
		// nil.
		if (self.MainCanvas == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.MainCanvas);
		}
		
		return 1;
	}

	private static int Get_Root(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Root is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Root == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Root);
		}
		
		return 1;
	}

	private static int Get_LuaScriptEngine(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_LuaScriptEngine is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.LuaScriptEngine == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.LuaScriptEngine);
		}
		
		return 1;
	}

	/// <summary>
	/// The Modals value is passed to Lua as a single light userdata reference, not as a Lua table.
	/// </summary>
	private static int Get_Modals(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Modals is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Modals == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Modals);
		}
		
		return 1;
	}

	private static int Get_Windows(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Windows is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Windows == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Windows);
		}
		
		return 1;
	}

	private static int Get_Screens(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Screens is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Screens == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Screens);
		}
		
		return 1;
	}

	private static int Get_Transitions(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Transitions is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Transitions == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Transitions);
		}
		
		return 1;
	}

	private static int Get_Backgrounds(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_Backgrounds is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.Backgrounds == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.Backgrounds);
		}
		
		return 1;
	}

	/// <summary>
	/// Same pattern as the other getters: the receiver check, then nil or a light userdata for
	/// TransitionManager.
	/// </summary>
	private static int Get_TransitionManager(ILuaState lua)
	{
		if (!(lua.IsTable(1)))
		{
			return lua.L_Error("Get_TransitionManager is function not static.");
		}
		
		UIManager self;
		self = CpLuaStackControl.ToInstance(lua, 1) as UIManager;
		
		if (self.TransitionManager == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(self.TransitionManager);
		}
		
		return 1;
	}

    #endregion
}
