/// <summary>
/// Exposes the static helpers of UIUtil to Lua scripts as a single module table. OpenLib registers
/// each Lua_ wrapper under its Lua-visible name and makes the table its own __index. It then
/// attaches nested tables of integer constants, which scripts pass back into the wrappers as enum
/// codes. Almost every wrapper follows one protocol: read its arguments by position, clear the
/// stack with SetTop(0), call the matching UIUtil member, push at most one result and return how
/// many values it pushed. Null reference results become nil. Arrays and tables go through
/// CpLuaStackControl, and other objects are pushed as light userdata.
/// </summary>
public sealed class LuaBind_UIUtil : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    /// <summary>
    /// Fixed module name reported through ICpLuaModule. It is the same name as the static class the
    /// wrappers forward to.
    /// </summary>
    public string Name { get { return "UIUtil"; } }

    /// <summary>
    /// Reports UIUtil as the wrapped type. The wrappers that call out all reach static members or
    /// properties of this one class.
    /// </summary>
    public System.Type OriginalType { get { return typeof(UIUtil); } }

    /// <summary>
    /// Builds the module table and leaves it on top of the stack. The return value of 1 hands that
    /// table back to the caller. Functions and constant groups end up as keys of the same table, so
    /// scripts reach both through one name.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // Each pair maps a Lua-visible name to its wrapper. The string is the key scripts call by,
        // so renaming a string here breaks existing scripts even when the C# method stays the
        // same. Lua lookups are case-sensitive, and the names mix styles (changeFrameRate,
        // CopyClipBoard, UIPanel_GetDepth), so each must be called exactly as spelled.
        UniLua.NameFuncPair[] defArray = new UniLua.NameFuncPair[]
        {
            new UniLua.NameFuncPair("IsPurchasePopupActive", Lua_IsPurchasePopupActive),
            new UniLua.NameFuncPair("ReplaceUserCodeString", Lua_ReplaceUserCodeString),
            new UniLua.NameFuncPair("changeFrameRate", Lua_changeFrameRate),
            new UniLua.NameFuncPair("isNetworkDead", Lua_isNetworkDead),
            new UniLua.NameFuncPair("CopyClipBoard", Lua_CopyClipBoard),
            new UniLua.NameFuncPair("HasInformation", Lua_HasInformation),
            new UniLua.NameFuncPair("GetInformation", Lua_GetInformation),
            new UniLua.NameFuncPair("OpenInformationWindow", Lua_OpenInformationWindow),
            new UniLua.NameFuncPair("GetConstantNumber", Lua_GetConstantNumber),
            new UniLua.NameFuncPair("DeleteFolderContents", Lua_DeleteFolderContents),
            new UniLua.NameFuncPair("FileCreate", Lua_FileCreate),
            new UniLua.NameFuncPair("FileDelete", Lua_FileDelete),
            new UniLua.NameFuncPair("FileExists", Lua_FileExists),
            new UniLua.NameFuncPair("AssetCreateFromFile", Lua_AssetCreateFromFile),
            new UniLua.NameFuncPair("FileReadAllBytes", Lua_FileReadAllBytes),
            new UniLua.NameFuncPair("FileWriteAllBytes", Lua_FileWriteAllBytes),
            new UniLua.NameFuncPair("FileSetAttributes", Lua_FileSetAttributes),
            new UniLua.NameFuncPair("DirExists", Lua_DirExists),
            new UniLua.NameFuncPair("DirCreateDirectory", Lua_DirCreateDirectory),
            new UniLua.NameFuncPair("DirGetFiles", Lua_DirGetFiles),
            new UniLua.NameFuncPair("ConvertFilePath", Lua_ConvertFilePath),
            new UniLua.NameFuncPair("ConvertToLinuxPath", Lua_ConvertToLinuxPath),
            new UniLua.NameFuncPair("LocalizeObject", Lua_LocalizeObject),
            new UniLua.NameFuncPair("LocalizeLabel", Lua_LocalizeLabel),
            new UniLua.NameFuncPair("GetFont", Lua_GetFont),
            new UniLua.NameFuncPair("SetLabelFont", Lua_SetLabelFont),
            new UniLua.NameFuncPair("SetGray", Lua_SetGray),
            new UniLua.NameFuncPair("SetDisableButton", Lua_SetDisableButton),
            new UniLua.NameFuncPair("SetDisableButtonWithLabel", Lua_SetDisableButtonWithLabel),
            new UniLua.NameFuncPair("AllChildColorChange", Lua_AllChildColorChange),
            new UniLua.NameFuncPair("SetParent", Lua_SetParent),
            new UniLua.NameFuncPair("RecursiveLayerChange", Lua_RecursiveLayerChange),
            new UniLua.NameFuncPair("SetBaseDepth", Lua_SetBaseDepth),
            new UniLua.NameFuncPair("SetActiveFade", Lua_SetActiveFade),
            new UniLua.NameFuncPair("ResetTween", Lua_ResetTween),
            new UniLua.NameFuncPair("Blink", Lua_Blink),
            new UniLua.NameFuncPair("TypeWriter", Lua_TypeWriter),
            new UniLua.NameFuncPair("UIPanel_GetDepth", Lua_UIPanel_GetDepth),
            new UniLua.NameFuncPair("UIPanel_SetDepth", Lua_UIPanel_SetDepth),
            new UniLua.NameFuncPair("UIPanel_GetNextUnusedDepth", Lua_UIPanel_GetNextUnusedDepth),
            new UniLua.NameFuncPair("UIWidget_AddWidget", Lua_UIWidget_AddWidget),
            new UniLua.NameFuncPair("UIWidget_SetPivot", Lua_UIWidget_SetPivot),
            new UniLua.NameFuncPair("UIWidget_SetHeight", Lua_UIWidget_SetHeight),
            new UniLua.NameFuncPair("UIWidget_GetHeight", Lua_UIWidget_GetHeight),
            new UniLua.NameFuncPair("UIWidget_SetWidth", Lua_UIWidget_SetWidth),
            new UniLua.NameFuncPair("UIWidget_GetWidth", Lua_UIWidget_GetWidth),
            new UniLua.NameFuncPair("UIWidget_SetDepth", Lua_UIWidget_SetDepth),
            new UniLua.NameFuncPair("UIWidget_GetDepth", Lua_UIWidget_GetDepth),
            new UniLua.NameFuncPair("UILabel_AddLabel", Lua_UILabel_AddLabel),
            new UniLua.NameFuncPair("UILabel_SetText", Lua_UILabel_SetText),
            new UniLua.NameFuncPair("UILabel_GetText", Lua_UILabel_GetText),
            new UniLua.NameFuncPair("UILabel_SetFontSize", Lua_UILabel_SetFontSize),
            new UniLua.NameFuncPair("UILabel_SetOverflowMethod", Lua_UILabel_SetOverflowMethod),
            new UniLua.NameFuncPair("UILabel_SetAlignment", Lua_UILabel_SetAlignment),
            new UniLua.NameFuncPair("UILabel_SetSpacingX", Lua_UILabel_SetSpacingX),
            new UniLua.NameFuncPair("UILabel_SetSpacingY", Lua_UILabel_SetSpacingY),
            new UniLua.NameFuncPair("UILabel_SetMaxLines", Lua_UILabel_SetMaxLines),
            new UniLua.NameFuncPair("UILabel_SetColor", Lua_UILabel_SetColor),
            new UniLua.NameFuncPair("UISprite_SetSprite", Lua_UISprite_SetSprite),
            new UniLua.NameFuncPair("UISprite_GetSprite", Lua_UISprite_GetSprite),
            new UniLua.NameFuncPair("UISprite_SetAtlasByName", Lua_UISprite_SetAtlasByName),
            new UniLua.NameFuncPair("UISprite_SetFillType", Lua_UISprite_SetFillType),
            new UniLua.NameFuncPair("UITexture_AddTexture", Lua_UITexture_AddTexture),
            new UniLua.NameFuncPair("UITexture_SetTexture", Lua_UITexture_SetTexture),
            new UniLua.NameFuncPair("UITexture_GetTextureName", Lua_UITexture_GetTextureName),
            new UniLua.NameFuncPair("UITexture_SetSubTexture", Lua_UITexture_SetSubTexture),
            new UniLua.NameFuncPair("UITexture_SetMaterial", Lua_UITexture_SetMaterial),
            new UniLua.NameFuncPair("UITexture_SetShader", Lua_UITexture_SetShader),
            new UniLua.NameFuncPair("UITexture_SetShaderByName", Lua_UITexture_SetShaderByName),
            new UniLua.NameFuncPair("UITexture_SetUVRect", Lua_UITexture_SetUVRect),
            new UniLua.NameFuncPair("UIWindow_SetCloseOnOutsideTouch", Lua_UIWindow_SetCloseOnOutsideTouch),
            new UniLua.NameFuncPair("UIWindow_SetUseBackButton", Lua_UIWindow_SetUseBackButton),
            new UniLua.NameFuncPair("UIBase_GetSandbox", Lua_UIBase_GetSandbox),
            new UniLua.NameFuncPair("UIBase_Hide", Lua_UIBase_Hide),
            new UniLua.NameFuncPair("UIBase_UseHeader", Lua_UIBase_UseHeader),
            new UniLua.NameFuncPair("UIBase_SetModalUseBackground", Lua_UIBase_SetModalUseBackground),
            new UniLua.NameFuncPair("UIBase_SetKeepCached", Lua_UIBase_SetKeepCached),
            new UniLua.NameFuncPair("UIBase_SetPanelDepthByParent", Lua_UIBase_SetPanelDepthByParent),
            new UniLua.NameFuncPair("UIBase_StartLuaUpdate", Lua_UIBase_StartLuaUpdate),
            new UniLua.NameFuncPair("UIBase_StopLuaUpdate", Lua_UIBase_StopLuaUpdate),
            new UniLua.NameFuncPair("UIBase_GetData", Lua_UIBase_GetData),
            new UniLua.NameFuncPair("UIButton_AddOnClickLuaCallback", Lua_UIButton_AddOnClickLuaCallback),
            new UniLua.NameFuncPair("JSON_GetJsonObject", Lua_JSON_GetJsonObject),
            new UniLua.NameFuncPair("JSON_GetInt", Lua_JSON_GetInt),
            new UniLua.NameFuncPair("JSON_GetFloat", Lua_JSON_GetFloat),
            new UniLua.NameFuncPair("JSON_GetDouble", Lua_JSON_GetDouble),
            new UniLua.NameFuncPair("JSON_GetString", Lua_JSON_GetString),
            new UniLua.NameFuncPair("JSON_GetIntArray", Lua_JSON_GetIntArray),
            new UniLua.NameFuncPair("JSON_GetIntArray2D", Lua_JSON_GetIntArray2D),
            new UniLua.NameFuncPair("JSON_IsNull", Lua_JSON_IsNull),
            new UniLua.NameFuncPair("JSON_IsEmpty", Lua_JSON_IsEmpty),
            new UniLua.NameFuncPair("JSON_IsProperArray", Lua_JSON_IsProperArray),
            new UniLua.NameFuncPair("Color_ToArray", Lua_Color_ToArray),
            new UniLua.NameFuncPair("Color32_ToArray", Lua_Color32_ToArray),
            new UniLua.NameFuncPair("IsAndroid", Lua_IsAndroid),
            new UniLua.NameFuncPair("IsIos", Lua_IsIos),
            new UniLua.NameFuncPair("Round", Lua_Round),
            new UniLua.NameFuncPair("Floor", Lua_Floor),
            new UniLua.NameFuncPair("Ease_float", Lua_Ease_float),
            new UniLua.NameFuncPair("Ease_vector", Lua_Ease_vector),
            new UniLua.NameFuncPair("Ease_progress", Lua_Ease_progress),
            new UniLua.NameFuncPair("reportGeneralLog", Lua_reportGeneralLog),
            new UniLua.NameFuncPair("reportGeneralLogByLogStack", Lua_reportGeneralLogByLogStack),
            new UniLua.NameFuncPair("setGeneralNotify", Lua_setGeneralNotify),
            new UniLua.NameFuncPair("getGeneralNotify", Lua_getGeneralNotify),
            new UniLua.NameFuncPair("deleteGeneralNotifyFile", Lua_deleteGeneralNotifyFile),
            new UniLua.NameFuncPair("checkPlayerPrefsReport", Lua_checkPlayerPrefsReport),
            new UniLua.NameFuncPair("reserveReportError", Lua_reserveReportError),
            new UniLua.NameFuncPair("doReservedReportError", Lua_doReservedReportError),
            new UniLua.NameFuncPair("clearReservedReport", Lua_clearReservedReport),
            new UniLua.NameFuncPair("isReportErrorActive", Lua_isReportErrorActive),
            new UniLua.NameFuncPair("reportError", Lua_reportError),
            new UniLua.NameFuncPair("judgeDisableReportErrorDevices", Lua_judgeDisableReportErrorDevices),
            new UniLua.NameFuncPair("ConvertVerToInteger", Lua_ConvertVerToInteger),
            new UniLua.NameFuncPair("startTimePerf", Lua_startTimePerf),
            new UniLua.NameFuncPair("checkPointTimePerf", Lua_checkPointTimePerf),
            new UniLua.NameFuncPair("finishTimePerf", Lua_finishTimePerf),
            new UniLua.NameFuncPair("startSubTimePerf", Lua_startSubTimePerf),
            new UniLua.NameFuncPair("checkPointSubTimePerf", Lua_checkPointSubTimePerf),
            new UniLua.NameFuncPair("finishSubTimePerf", Lua_finishSubTimePerf),
            new UniLua.NameFuncPair("startTempFlagTimePerf", Lua_startTempFlagTimePerf),
            new UniLua.NameFuncPair("checkTempFlagTimePerf", Lua_checkTempFlagTimePerf),
            new UniLua.NameFuncPair("finishTempFlagTimePerf", Lua_finishTempFlagTimePerf),
            new UniLua.NameFuncPair("CheckNetworkSpdInfoResult", Lua_CheckNetworkSpdInfoResult),
            new UniLua.NameFuncPair("GetNGUIWidth", Lua_GetNGUIWidth),
            new UniLua.NameFuncPair("GetNGUIHeight", Lua_GetNGUIHeight),
            new UniLua.NameFuncPair("clampResolution", Lua_clampResolution),
            new UniLua.NameFuncPair("getScreenRectArray", Lua_getScreenRectArray),
            new UniLua.NameFuncPair("GetActiveOffsetArray", Lua_GetActiveOffsetArray),
            new UniLua.NameFuncPair("Format", Lua_Format),
            new UniLua.NameFuncPair("ReplaceLine", Lua_ReplaceLine),
            new UniLua.NameFuncPair("ReplaceStr", Lua_ReplaceStr),
            new UniLua.NameFuncPair("StringToIntArray", Lua_StringToIntArray),
            new UniLua.NameFuncPair("ConvertRemainingSecToString", Lua_ConvertRemainingSecToString),
            new UniLua.NameFuncPair("ConvertRemainingSecToStringShort", Lua_ConvertRemainingSecToStringShort),
            new UniLua.NameFuncPair("ConvertRemainingSecToFormatString", Lua_ConvertRemainingSecToFormatString),
            new UniLua.NameFuncPair("CalcRemainingSec", Lua_CalcRemainingSec),
            new UniLua.NameFuncPair("CalcRemainingSecString", Lua_CalcRemainingSecString),
            new UniLua.NameFuncPair("CalcRemainingSecStringShort", Lua_CalcRemainingSecStringShort),
            new UniLua.NameFuncPair("CalcRemainingSecFormatString", Lua_CalcRemainingSecFormatString),
            new UniLua.NameFuncPair("ConvertRemainingSecToStringDigital", Lua_ConvertRemainingSecToStringDigital),
            new UniLua.NameFuncPair("Get_UtcNowTime", Lua_Get_UtcNowTime),
            new UniLua.NameFuncPair("Get_UtcNowTimeDouble", Lua_Get_UtcNowTimeDouble),
            new UniLua.NameFuncPair("Get_LocalNowDateTime", Lua_Get_LocalNowDateTime),
            new UniLua.NameFuncPair("Get_UtcNowDateTime", Lua_Get_UtcNowDateTime)
        };
        // L_NewLib creates a fresh table holding every pair and pushes it. That table stays at
        // index -1 until the first copy or nested table is pushed.
        lua.L_NewLib(defArray);
        // Duplicates the module table. The next SetField consumes the copy, while the original
        // stays on the stack as the value returned at the end.
        lua.PushValue(-1);
        // With the copy at -1 and the original at -2, SetField(-2) stores module.__index = module
        // and pops the copy. When this table serves as a metatable, keys missing on the other
        // table fall through to these functions and constants.
        lua.SetField(-2, "__index");
        // Every constant group uses the same stack pattern. NewTable pushes the group at -1, with
        // the module now at -2. Each PushInteger and SetField(-2, key) pair stores one entry into
        // the group and pops the number. The final SetField(-2, groupName) stores the group into
        // the module and pops it, leaving the module on top again. Dropping or reordering one call
        // would leave a stray value and send every later -2 to the wrong table.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "LOGIN_WORLD");
        lua.PushInteger(1);
        lua.SetField(-2, "POPUP_VIEWSETTINGS_INIT");
        // TIME_PERF_ID holds two codes, 0 and 1. The time-performance wrappers cast their first
        // argument to UIUtil.TIME_PERF_ID, so these are the numbers scripts pass there.
        lua.SetField(-2, "TIME_PERF_ID");
        // ReportJoinLobbyFailedType is three consecutive codes starting at UNKNOWN = 0, with ROUTE
        // = 1 and SERVER = 2.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "UNKNOWN");
        lua.PushInteger(1);
        lua.SetField(-2, "ROUTE");
        lua.PushInteger(2);
        lua.SetField(-2, "SERVER");
        lua.SetField(-2, "ReportJoinLobbyFailedType");
        // GENERAL_NOTIFY_TYPE has the single entry TYPE_EXIST_USER = 1. setGeneralNotify casts its
        // first argument to UIUtil.GENERAL_NOTIFY_TYPE, so this is the number scripts pass to it.
        lua.NewTable();
        lua.PushInteger(1);
        lua.SetField(-2, "TYPE_EXIST_USER");
        lua.SetField(-2, "GENERAL_NOTIFY_TYPE");
        // In CHG_WRITE_PERMI_RESULT, NONE is 0 and the others are 1, 2, 4 and 8, each a separate
        // bit. Any set of them can share one integer and still be told apart. For example,
        // DIFF_DEL plus REPORTED is 12, and bits 4 and 8 of 12 identify both.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "NONE");
        lua.PushInteger(1);
        lua.SetField(-2, "SAME");
        lua.PushInteger(2);
        lua.SetField(-2, "DIFF_BUT_SKIP");
        lua.PushInteger(4);
        lua.SetField(-2, "DIFF_DEL");
        lua.PushInteger(8);
        lua.SetField(-2, "REPORTED");
        lua.SetField(-2, "CHG_WRITE_PERMI_RESULT");
        // GENERAL_LOG_TYPE runs consecutively from TYPE_BEGIN = 1000 to TYPE_OLD_ASSETPATH_RESULT
        // = 1018, nineteen entries. reportGeneralLog casts its second argument straight to
        // UIUtil.GENERAL_LOG_TYPE by number. A value here is therefore only meaningful while it
        // equals the matching enum member, and a new log type needs a line in both places.
        lua.NewTable();
        lua.PushInteger(1000);
        lua.SetField(-2, "TYPE_BEGIN");
        lua.PushInteger(1001);
        lua.SetField(-2, "TYPE_UPDATE_STORE_BUTTON");
        lua.PushInteger(1002);
        lua.SetField(-2, "TYPE_USER_TRANSFER_SENT");
        lua.PushInteger(1003);
        lua.SetField(-2, "TYPE_USER_TRANSFER_CLOSE");
        lua.PushInteger(1004);
        lua.SetField(-2, "TYPE_PLAYERPREFS_FAILED");
        lua.PushInteger(1005);
        lua.SetField(-2, "TYPE_SUDDENLY_UCODE_CHANGE");
        lua.PushInteger(1006);
        lua.SetField(-2, "TYPE_CLOUD_RESTORE_BKUP");
        lua.PushInteger(1007);
        lua.SetField(-2, "TYPE_CLOUD_SIGN_ERROR");
        lua.PushInteger(1008);
        lua.SetField(-2, "TYPE_CLOUD_SAVE_ERROR");
        lua.PushInteger(1009);
        lua.SetField(-2, "TYPE_CLOUD_LOAD_ERROR");
        lua.PushInteger(1010);
        lua.SetField(-2, "TYPE_CLOUD_BACK_UUID_CHANGED");
        lua.PushInteger(1011);
        lua.SetField(-2, "TYPE_CLOUD_SAVE_SUCCESS");
        lua.PushInteger(1012);
        lua.SetField(-2, "TYPE_FORCE_LOCATION_INFO");
        lua.PushInteger(1013);
        lua.SetField(-2, "TYPE_NET_SPEED_INFO");
        lua.PushInteger(1014);
        lua.SetField(-2, "TYPE_CLOUD_SIGN_CANCEL");
        lua.PushInteger(1015);
        lua.SetField(-2, "TYPE_PVP_BG_STATE");
        lua.PushInteger(1016);
        lua.SetField(-2, "TYPE_REPORT_PERF_TIME");
        lua.PushInteger(1017);
        lua.SetField(-2, "TYPE_CLOUD_AUTO_SIGNEDIN");
        lua.PushInteger(1018);
        lua.SetField(-2, "TYPE_OLD_ASSETPATH_RESULT");
        lua.SetField(-2, "GENERAL_LOG_TYPE");
        // Easing codes run from Linear = 0 to EaseInOutBack = 12. Ease_float, Ease_vector and
        // Ease_progress cast their first argument to UIUtil.Easing by value, so these numbers must
        // keep matching that enum's values. Otherwise a script asking for EaseOutCubic (5) would
        // get whatever member has value 5.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "Linear");
        lua.PushInteger(1);
        lua.SetField(-2, "EaseInQuad");
        lua.PushInteger(2);
        lua.SetField(-2, "EaseOutQuad");
        lua.PushInteger(3);
        lua.SetField(-2, "EaseInOutQuad");
        lua.PushInteger(4);
        lua.SetField(-2, "EaseInCubic");
        lua.PushInteger(5);
        lua.SetField(-2, "EaseOutCubic");
        lua.PushInteger(6);
        lua.SetField(-2, "EaseInOutCubic");
        lua.PushInteger(7);
        lua.SetField(-2, "EaseInExpo");
        lua.PushInteger(8);
        lua.SetField(-2, "EaseOutExpo");
        lua.PushInteger(9);
        lua.SetField(-2, "EaseInOutExpo");
        lua.PushInteger(10);
        lua.SetField(-2, "EaseInBack");
        lua.PushInteger(11);
        lua.SetField(-2, "EaseOutBack");
        lua.PushInteger(12);
        lua.SetField(-2, "EaseInOutBack");
        lua.SetField(-2, "Easing");
        // eFrameRateType runs from FLEXIBLE = 0 to HIGH = 4 and feeds both arguments of
        // changeFrameRate. For example, passing HIGH and LOW sends 4 and 2, which are cast to the
        // enum unchanged.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "FLEXIBLE");
        lua.PushInteger(1);
        lua.SetField(-2, "SUPER_LOW");
        lua.PushInteger(2);
        lua.SetField(-2, "LOW");
        lua.PushInteger(3);
        lua.SetField(-2, "MEDIUM");
        lua.PushInteger(4);
        lua.SetField(-2, "HIGH");
        lua.SetField(-2, "eFrameRateType");
        // The module table is back on top after the last group was stored into it, so returning 1
        // gives Lua exactly that table.
        return 1;
    }

    /// <summary>
    /// Takes no arguments; anything Lua passes is discarded by SetTop(0). The boolean from UIUtil
    /// is the single result.
    /// </summary>
    static int Lua_IsPurchasePopupActive(UniLua.ILuaState lua)
    {
        // Clearing first means the pushed boolean is the only value on the stack when the wrapper
        // returns.
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.IsPurchasePopupActive();
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Forwards one string and returns one string or nil.
    /// </summary>
    static int Lua_ReplaceUserCodeString(UniLua.ILuaState lua)
    {
        // Arguments are read before SetTop(0). Clearing the stack discards them, so reading after
        // the clear would find nothing at index 1. Every wrapper below keeps this order.
        string str = lua.ToString(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ReplaceUserCodeString(str);
            // A null result is pushed as nil rather than an empty string, so a script can tell "no
            // value" apart from "".
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        // Exactly one value, the string or nil, was pushed, and 1 tells Lua to take it.
        return 1;
    }

    /// <summary>
    /// Both rates arrive as plain integers and are cast to UIUtil.eFrameRateType with no range
    /// check. For example, 7 becomes an enum value with no named member and reaches
    /// UIUtil.changeFrameRate as is. Scripts should pass the eFrameRateType constants, 0 to 4,
    /// registered in OpenLib.
    /// </summary>
    static int Lua_changeFrameRate(UniLua.ILuaState lua)
    {
        UIUtil.eFrameRateType gamePlayRate = (UIUtil.eFrameRateType)lua.ToInteger(1);
        UIUtil.eFrameRateType menuRate = (UIUtil.eFrameRateType)lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.changeFrameRate(gamePlayRate, menuRate);
        }
        // Nothing is pushed, so 0 results are returned and the Lua call evaluates to no values.
        return 0;
    }

    /// <summary>
    /// Takes no arguments and returns the boolean from UIUtil.isNetworkDead.
    /// </summary>
    static int Lua_isNetworkDead(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.isNetworkDead();
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Passes the text at index 1 on unchanged and returns no values.
    /// </summary>
    static int Lua_CopyClipBoard(UniLua.ILuaState lua)
    {
        string txt = lua.ToString(1);
        lua.SetTop(0);
        {
            UIUtil.CopyClipBoard(txt);
        }
        return 0;
    }

    /// <summary>
    /// The id at index 1 is read as an integer and the boolean answer is returned.
    /// </summary>
    static int Lua_HasInformation(UniLua.ILuaState lua)
    {
        int infoId = lua.ToInteger(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.HasInformation(infoId);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Looks up an informationListItem by integer id. The item comes back as light userdata, or nil
    /// when UIUtil returns null.
    /// </summary>
    static int Lua_GetInformation(UniLua.ILuaState lua)
    {
        int infoId = lua.ToInteger(1);
        lua.SetTop(0);
        {
            informationListItem c__output;
            c__output = UIUtil.GetInformation(infoId);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                // The C# object reaches Lua as light userdata, not as a table of its fields, so
                // scripts can only hand it on to code that accepts objects.
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes an id and an optional Lua table and returns nothing.
    /// </summary>
    static int Lua_OpenInformationWindow(UniLua.ILuaState lua)
    {
        int infoId = lua.ToInteger(1);
        // The Lua table at index 2 is turned into a DictionaryTable by CpLuaStackControl.ToTable.
        // This has to happen while index 2 still exists, before the stack is cleared.
        DictionaryTable optional = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToTable(lua, 2);
        lua.SetTop(0);
        {
            UIUtil.OpenInformationWindow(infoId, optional);
        }
        return 0;
    }

    /// <summary>
    /// Takes a type string and an integer id and returns the integer UIUtil.GetConstantNumber
    /// yields for that pair.
    /// </summary>
    static int Lua_GetConstantNumber(UniLua.ILuaState lua)
    {
        string type = lua.ToString(1);
        int id = lua.ToInteger(2);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.GetConstantNumber(type, id);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a directory path and an integer hDir and passes both through unchanged. No result is
    /// returned.
    /// </summary>
    static int Lua_DeleteFolderContents(UniLua.ILuaState lua)
    {
        string targetDir = lua.ToString(1);
        int hDir = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.DeleteFolderContents(targetDir, hDir);
        }
        return 0;
    }

    /// <summary>
    /// Returns the System.IO.FileStream from UIUtil.FileCreate as light userdata, or nil when it
    /// returns null.
    /// </summary>
    static int Lua_FileCreate(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        lua.SetTop(0);
        {
            System.IO.FileStream c__output;
            c__output = UIUtil.FileCreate(strFileName);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Forwards the file name and returns no values, so Lua gets no success flag from this call.
    /// </summary>
    static int Lua_FileDelete(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        lua.SetTop(0);
        {
            UIUtil.FileDelete(strFileName);
        }
        return 0;
    }

    /// <summary>
    /// Returns the boolean from UIUtil.FileExists for the path at index 1.
    /// </summary>
    static int Lua_FileExists(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.FileExists(strFileName);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Returns the UnityEngine.AssetBundle from UIUtil.AssetCreateFromFile as light userdata, or
    /// nil when the result is null.
    /// </summary>
    static int Lua_AssetCreateFromFile(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        lua.SetTop(0);
        {
            UnityEngine.AssetBundle c__output;
            c__output = UIUtil.AssetCreateFromFile(strFileName);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Returns a file's bytes as a Lua array, or nil when UIUtil.FileReadAllBytes gives null. For
    /// example, a three-byte file holding 10, 20 and 30 becomes a three-element array of those
    /// numbers.
    /// </summary>
    static int Lua_FileReadAllBytes(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        lua.SetTop(0);
        {
            byte[] c__output;
            c__output = UIUtil.FileReadAllBytes(strFileName);
            if (c__output == null)
            {
                
                lua.PushNil();
                // Returning here keeps the copying loop below from ever touching a null array.
                return 1;
            }
            // The bytes are boxed one by one into an object[], because PushArray is called with an
            // object array for the numeric results. An empty file gives a zero-length array, and
            // the loop is skipped.
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// Writes a Lua array of numbers to a file. The array at index 2 becomes an object[], and each
    /// element is converted with Convert.ChangeType to byte. A numeric element outside 0–255, such
    /// as 256, makes Convert throw an OverflowException before anything is written. A double
    /// element with a fraction is rounded to even by Convert, so 2.5 gives 2.
    /// </summary>
    static int Lua_FileWriteAllBytes(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        byte[] data = null;
        object[] o_from_lua = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray(lua, 2);
        // The byte array has the same length as the Lua array, so an empty Lua array produces a
        // zero-length byte array that is still passed on.
        data = new byte[o_from_lua.Length];
        for (int i = 0; i < o_from_lua.Length; ++i)
            data[i] = (byte)System.Convert.ChangeType(o_from_lua[i], typeof(byte));
        // The stack is cleared only after the array at index 2 has been fully read.
        lua.SetTop(0);
        {
            UIUtil.FileWriteAllBytes(strFileName, data);
        }
        return 0;
    }

    /// <summary>
    /// The integer is cast to System.IO.FileAttributes, a flags enum, so several attributes are
    /// combined by adding their bits. For example, ReadOnly (1) plus Hidden (2) is passed as 3.
    /// </summary>
    static int Lua_FileSetAttributes(UniLua.ILuaState lua)
    {
        string strFileName = lua.ToString(1);
        System.IO.FileAttributes fileAttr = (System.IO.FileAttributes)lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.FileSetAttributes(strFileName, fileAttr);
        }
        return 0;
    }

    /// <summary>
    /// Returns the boolean from UIUtil.DirExists for the directory path at index 1.
    /// </summary>
    static int Lua_DirExists(UniLua.ILuaState lua)
    {
        string strDirName = lua.ToString(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.DirExists(strDirName);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Returns the System.IO.DirectoryInfo from UIUtil.DirCreateDirectory as light userdata, or nil
    /// when it is null.
    /// </summary>
    static int Lua_DirCreateDirectory(UniLua.ILuaState lua)
    {
        string strDirName = lua.ToString(1);
        lua.SetTop(0);
        {
            System.IO.DirectoryInfo c__output;
            c__output = UIUtil.DirCreateDirectory(strDirName);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Returns the file list as a Lua array of strings, or nil when UIUtil returns null.
    /// </summary>
    static int Lua_DirGetFiles(UniLua.ILuaState lua)
    {
        string strDirName = lua.ToString(1);
        lua.SetTop(0);
        {
            string[] c__output;
            c__output = UIUtil.DirGetFiles(strDirName);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            // Unlike the numeric arrays, the string array is handed to PushArray directly, without
            // the per-element copy into a new object[].
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, c__output);
        }
        return 1;
    }

    /// <summary>
    /// Returns the converted path string, or nil if the conversion gives null.
    /// </summary>
    static int Lua_ConvertFilePath(UniLua.ILuaState lua)
    {
        string strPath = lua.ToString(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertFilePath(strPath);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Forwards one path string and returns UIUtil.ConvertToLinuxPath's result, or nil.
    /// </summary>
    static int Lua_ConvertToLinuxPath(UniLua.ILuaState lua)
    {
        string filePath = lua.ToString(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertToLinuxPath(filePath);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Object arguments are read with ToObject and cast to the expected type. A null from ToObject
    /// passes through the cast as null. An object of another type throws InvalidCastException
    /// before the stack is cleared or UIUtil is reached. The same holds for every GameObject,
    /// Transform and component argument below.
    /// </summary>
    static int Lua_LocalizeObject(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        // ToBoolean follows Lua truthiness: only nil, false or a missing argument read as false.
        // The number 0 therefore reads as true.
        bool modify = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.LocalizeObject(top, modify);
        }
        return 0;
    }

    /// <summary>
    /// Takes a UILabel, a string id and a conversion flag and returns nothing. An omitted third
    /// argument reads as false.
    /// </summary>
    static int Lua_LocalizeLabel(UniLua.ILuaState lua)
    {
        UILabel target = (UILabel)lua.ToObject(1);
        string stringId = lua.ToString(2);
        bool needConvert = lua.ToBoolean(3);
        lua.SetTop(0);
        {
            UIUtil.LocalizeLabel(target, stringId, needConvert);
        }
        return 0;
    }

    /// <summary>
    /// Returns the UnityEngine.Font found for the name as light userdata, or nil when
    /// UIUtil.GetFont returns null.
    /// </summary>
    static int Lua_GetFont(UniLua.ILuaState lua)
    {
        string fontName = lua.ToString(1);
        lua.SetTop(0);
        {
            UnityEngine.Font c__output;
            c__output = UIUtil.GetFont(fontName);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes a UILabel and a font name and returns nothing.
    /// </summary>
    static int Lua_SetLabelFont(UniLua.ILuaState lua)
    {
        UILabel target = (UILabel)lua.ToObject(1);
        string fontName = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.SetLabelFont(target, fontName);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and three flags. Omitted trailing flags read as false, so SetGray(obj,
    /// true) passes false for both _interactable and _saturation.
    /// </summary>
    static int Lua_SetGray(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool sw = lua.ToBoolean(2);
        bool _interactable = lua.ToBoolean(3);
        bool _saturation = lua.ToBoolean(4);
        lua.SetTop(0);
        {
            UIUtil.SetGray(target, sw, _interactable, _saturation);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and one switch flag and returns nothing.
    /// </summary>
    static int Lua_SetDisableButton(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool sw = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.SetDisableButton(target, sw);
        }
        return 0;
    }

    /// <summary>
    /// Takes five arguments. The alpha at index 4 is a Lua number narrowed to float, and the other
    /// three after the object are booleans.
    /// </summary>
    static int Lua_SetDisableButtonWithLabel(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool sw = lua.ToBoolean(2);
        bool needGray = lua.ToBoolean(3);
        float alpha = (float)lua.ToNumber(4);
        bool shadowOff = lua.ToBoolean(5);
        lua.SetTop(0);
        {
            UIUtil.SetDisableButtonWithLabel(target, sw, needGray, alpha, shadowOff);
        }
        return 0;
    }

    /// <summary>
    /// Takes a root GameObject and a colour.
    /// </summary>
    static int Lua_AllChildColorChange(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        // UnityEngine.Color32 is a struct, so this cast is an unboxing. The value at index 2 must
        // be a boxed Color32 exactly. Null, or a boxed Color, throws before the call.
        UnityEngine.Color32 color = (UnityEngine.Color32)lua.ToObject(2);
        lua.SetTop(0);
        {
            UIUtil.AllChildColorChange(top, color);
        }
        return 0;
    }

    /// <summary>
    /// Takes child and parent Transforms plus a flag, which UIUtil.SetParent receives as stays.
    /// Omitting the flag passes false.
    /// </summary>
    static int Lua_SetParent(UniLua.ILuaState lua)
    {
        UnityEngine.Transform child = (UnityEngine.Transform)lua.ToObject(1);
        UnityEngine.Transform parent = (UnityEngine.Transform)lua.ToObject(2);
        bool stays = lua.ToBoolean(3);
        lua.SetTop(0);
        {
            UIUtil.SetParent(child, parent, stays);
        }
        return 0;
    }

    /// <summary>
    /// The layer arrives as an integer and is passed on unchanged, with no range check here.
    /// </summary>
    static int Lua_RecursiveLayerChange(UniLua.ILuaState lua)
    {
        UnityEngine.Transform trans = (UnityEngine.Transform)lua.ToObject(1);
        int l = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.RecursiveLayerChange(trans, l);
        }
        return 0;
    }

    /// <summary>
    /// Takes a parent GameObject and an integer base depth and returns nothing.
    /// </summary>
    static int Lua_SetBaseDepth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject parent = (UnityEngine.GameObject)lua.ToObject(1);
        int baseDepth = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.SetBaseDepth(parent, baseDepth);
        }
        return 0;
    }

    /// <summary>
    /// Takes one GameObject and returns nothing.
    /// </summary>
    static int Lua_SetActiveFade(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.SetActiveFade(target);
        }
        return 0;
    }

    /// <summary>
    /// Takes one GameObject and returns nothing.
    /// </summary>
    static int Lua_ResetTween(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.ResetTween(top);
        }
        return 0;
    }

    /// <summary>
    /// Takes a UIWidget, a target value and a duration. Both numbers are narrowed from Lua numbers
    /// to float.
    /// </summary>
    static int Lua_Blink(UniLua.ILuaState lua)
    {
        UIWidget widget = (UIWidget)lua.ToObject(1);
        float to = (float)lua.ToNumber(2);
        float duration = (float)lua.ToNumber(3);
        lua.SetTop(0);
        {
            UIUtil.Blink(widget, to, duration);
        }
        return 0;
    }

    /// <summary>
    /// Takes a UILabel, text, an interval narrowed to float, a condition flag and a callback.
    /// </summary>
    static int Lua_TypeWriter(UniLua.ILuaState lua)
    {
        UILabel target = (UILabel)lua.ToObject(1);
        string tex = lua.ToString(2);
        float interval = (float)lua.ToNumber(3);
        bool condition = lua.ToBoolean(4);
        // The cast needs ToObject to yield a System.Action or null at index 5. Any other object
        // there throws InvalidCastException before UIUtil.TypeWriter is called.
        System.Action func = (System.Action)lua.ToObject(5);
        lua.SetTop(0);
        {
            UIUtil.TypeWriter(target, tex, interval, condition, func);
        }
        return 0;
    }

    /// <summary>
    /// Returns the integer panel depth that UIUtil reads from the given GameObject.
    /// </summary>
    static int Lua_UIPanel_GetDepth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.UIPanel_GetDepth(top);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a GameObject and a new integer depth and returns nothing.
    /// </summary>
    static int Lua_UIPanel_SetDepth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        int newDepth = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UIPanel_SetDepth(top, newDepth);
        }
        return 0;
    }

    /// <summary>
    /// Takes no arguments and returns the integer from UIUtil.UIPanel_GetNextUnusedDepth.
    /// </summary>
    static int Lua_UIPanel_GetNextUnusedDepth(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.UIPanel_GetNextUnusedDepth();
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes one GameObject and returns nothing.
    /// </summary>
    static int Lua_UIWidget_AddWidget(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.UIWidget_AddWidget(top);
        }
        return 0;
    }

    /// <summary>
    /// The pivot arrives as a plain integer, not as a named constant. This module registers no
    /// table for pivot values.
    /// </summary>
    static int Lua_UIWidget_SetPivot(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        int newValue = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UIWidget_SetPivot(top, newValue);
        }
        return 0;
    }

    /// <summary>
    /// Height and width setters take a GameObject and an integer, and the getters return the
    /// integer UIUtil reads back.
    /// </summary>
    static int Lua_UIWidget_SetHeight(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        int newValue = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UIWidget_SetHeight(top, newValue);
        }
        return 0;
    }

    static int Lua_UIWidget_GetHeight(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject widget = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.UIWidget_GetHeight(widget);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    static int Lua_UIWidget_SetWidth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        int newValue = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UIWidget_SetWidth(top, newValue);
        }
        return 0;
    }

    static int Lua_UIWidget_GetWidth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject widget = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.UIWidget_GetWidth(widget);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    static int Lua_UIWidget_SetDepth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        int p_newValue = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UIWidget_SetDepth(top, p_newValue);
        }
        return 0;
    }

    /// <summary>
    /// The second argument is read as an integer named force and passed unchanged. An omitted
    /// argument comes through as whatever ToInteger yields for a missing value.
    /// </summary>
    static int Lua_UIWidget_GetDepth(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject widget = (UnityEngine.GameObject)lua.ToObject(1);
        int force = lua.ToInteger(2);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.UIWidget_GetDepth(widget, force);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes one GameObject and returns nothing.
    /// </summary>
    static int Lua_UILabel_AddLabel(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject top = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.UILabel_AddLabel(top);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and the text to set and returns nothing.
    /// </summary>
    static int Lua_UILabel_SetText(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject label = (UnityEngine.GameObject)lua.ToObject(1);
        string text = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetText(label, text);
        }
        return 0;
    }

    /// <summary>
    /// Returns the label text, or nil when UIUtil gives null.
    /// </summary>
    static int Lua_UILabel_GetText(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject label = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.UILabel_GetText(label);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes a GameObject and an integer size and returns nothing.
    /// </summary>
    static int Lua_UILabel_SetFontSize(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject label = (UnityEngine.GameObject)lua.ToObject(1);
        int size = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetFontSize(label, size);
        }
        return 0;
    }

    /// <summary>
    /// The overflow method is a raw integer; no named constants for it are registered in this
    /// module.
    /// </summary>
    static int Lua_UILabel_SetOverflowMethod(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        int method = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetOverflowMethod(target, method);
        }
        return 0;
    }

    /// <summary>
    /// The alignment is a raw integer, passed unchanged.
    /// </summary>
    static int Lua_UILabel_SetAlignment(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        int alignment = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetAlignment(target, alignment);
        }
        return 0;
    }

    /// <summary>
    /// Horizontal spacing as an integer; the Y variant below works the same way for vertical
    /// spacing.
    /// </summary>
    static int Lua_UILabel_SetSpacingX(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        int spacingX = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetSpacingX(target, spacingX);
        }
        return 0;
    }

    static int Lua_UILabel_SetSpacingY(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        int spacingY = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetSpacingY(target, spacingY);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and an integer line count and returns nothing.
    /// </summary>
    static int Lua_UILabel_SetMaxLines(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        int num = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetMaxLines(target, num);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and four channel values in the order r, g, b, a.
    /// </summary>
    static int Lua_UILabel_SetColor(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        // ToUnsigned is cast to byte in C#'s default unchecked context, which keeps only the low 8
        // bits. 255 stays 255, but 256 becomes 0 and 300 becomes 44, so scripts must pass channels
        // in 0–255.
        byte r = (byte)lua.ToUnsigned(2);
        byte g = (byte)lua.ToUnsigned(3);
        byte b = (byte)lua.ToUnsigned(4);
        byte a = (byte)lua.ToUnsigned(5);
        lua.SetTop(0);
        {
            UIUtil.UILabel_SetColor(target, r, g, b, a);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a sprite name and returns nothing.
    /// </summary>
    static int Lua_UISprite_SetSprite(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject sprite = (UnityEngine.GameObject)lua.ToObject(1);
        string spriteName = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.UISprite_SetSprite(sprite, spriteName);
        }
        return 0;
    }

    /// <summary>
    /// Returns the current sprite name, or nil when UIUtil returns null.
    /// </summary>
    static int Lua_UISprite_GetSprite(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject sprite = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.UISprite_GetSprite(sprite);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes a GameObject and an atlas name, both passed unchanged.
    /// </summary>
    static int Lua_UISprite_SetAtlasByName(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject p_object = (UnityEngine.GameObject)lua.ToObject(1);
        string p_name = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.UISprite_SetAtlasByName(p_object, p_name);
        }
        return 0;
    }

    /// <summary>
    /// The fill type is a raw integer handed to UIUtil.UISprite_SetFillType.
    /// </summary>
    static int Lua_UISprite_SetFillType(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject sprite = (UnityEngine.GameObject)lua.ToObject(1);
        int fillType = lua.ToInteger(2);
        lua.SetTop(0);
        {
            UIUtil.UISprite_SetFillType(sprite, fillType);
        }
        return 0;
    }

    /// <summary>
    /// Takes one GameObject and returns nothing.
    /// </summary>
    static int Lua_UITexture_AddTexture(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.UITexture_AddTexture(target);
        }
        return 0;
    }

    /// <summary>
    /// Takes a target GameObject and a UnityEngine.Texture read with ToObject. A non-Texture object
    /// throws on the cast.
    /// </summary>
    static int Lua_UITexture_SetTexture(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.Texture p_tex = (UnityEngine.Texture)lua.ToObject(2);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetTexture(target, p_tex);
        }
        return 0;
    }

    /// <summary>
    /// Returns the texture name string, or nil when UIUtil yields null.
    /// </summary>
    static int Lua_UITexture_GetTextureName(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.UITexture_GetTextureName(target);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes the same two arguments as UITexture_SetTexture, forwarded to
    /// UIUtil.UITexture_SetSubTexture.
    /// </summary>
    static int Lua_UITexture_SetSubTexture(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.Texture p_tex = (UnityEngine.Texture)lua.ToObject(2);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetSubTexture(target, p_tex);
        }
        return 0;
    }

    /// <summary>
    /// The material at index 2 must be a UnityEngine.Material or null.
    /// </summary>
    static int Lua_UITexture_SetMaterial(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.Material mat = (UnityEngine.Material)lua.ToObject(2);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetMaterial(target, mat);
        }
        return 0;
    }

    /// <summary>
    /// The shader object at index 2 must be a UnityEngine.Shader or null.
    /// </summary>
    static int Lua_UITexture_SetShader(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.Shader shader = (UnityEngine.Shader)lua.ToObject(2);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetShader(target, shader);
        }
        return 0;
    }

    /// <summary>
    /// The shader is passed by name here; the wrapper above passes it as an object.
    /// </summary>
    static int Lua_UITexture_SetShaderByName(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        string name = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetShaderByName(target, name);
        }
        return 0;
    }

    /// <summary>
    /// The four rectangle values arrive as Lua numbers and are narrowed to float in the order x, y,
    /// w, h.
    /// </summary>
    static int Lua_UITexture_SetUVRect(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        float x = (float)lua.ToNumber(2);
        float y = (float)lua.ToNumber(3);
        float w = (float)lua.ToNumber(4);
        float h = (float)lua.ToNumber(5);
        lua.SetTop(0);
        {
            UIUtil.UITexture_SetUVRect(target, x, y, w, h);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a flag and returns nothing.
    /// </summary>
    static int Lua_UIWindow_SetCloseOnOutsideTouch(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool flag = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIWindow_SetCloseOnOutsideTouch(target, flag);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a flag and returns nothing.
    /// </summary>
    static int Lua_UIWindow_SetUseBackButton(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool use = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIWindow_SetUseBackButton(target, use);
        }
        return 0;
    }

    /// <summary>
    /// Returns the CpLuaSandbox that UIUtil finds for the GameObject as light userdata, or nil when
    /// none is returned.
    /// </summary>
    static int Lua_UIBase_GetSandbox(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            SELLEVIK.Zenbevan.Script.CpLuaSandbox c__output;
            c__output = UIUtil.UIBase_GetSandbox(target);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes a GameObject and one flag, which reaches UIUtil.UIBase_Hide as isProxyProcessed.
    /// </summary>
    static int Lua_UIBase_Hide(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool isProxyProcessed = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIBase_Hide(target, isProxyProcessed);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a flag and returns nothing.
    /// </summary>
    static int Lua_UIBase_UseHeader(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool use = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIBase_UseHeader(target, use);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a flag and returns nothing.
    /// </summary>
    static int Lua_UIBase_SetModalUseBackground(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool use = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIBase_SetModalUseBackground(target, use);
        }
        return 0;
    }

    /// <summary>
    /// Takes a GameObject and a flag and returns nothing.
    /// </summary>
    static int Lua_UIBase_SetKeepCached(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        bool _keepCached = lua.ToBoolean(2);
        lua.SetTop(0);
        {
            UIUtil.UIBase_SetKeepCached(target, _keepCached);
        }
        return 0;
    }

    /// <summary>
    /// Takes the target, a parent GameObject and an integer depth index, in that order.
    /// </summary>
    static int Lua_UIBase_SetPanelDepthByParent(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.GameObject _parent = (UnityEngine.GameObject)lua.ToObject(2);
        int indexDepth = lua.ToInteger(3);
        lua.SetTop(0);
        {
            UIUtil.UIBase_SetPanelDepthByParent(target, _parent, indexDepth);
        }
        return 0;
    }

    /// <summary>
    /// Start and Stop each take only the target GameObject and push nothing.
    /// </summary>
    static int Lua_UIBase_StartLuaUpdate(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.UIBase_StartLuaUpdate(target);
        }
        return 0;
    }

    static int Lua_UIBase_StopLuaUpdate(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            UIUtil.UIBase_StopLuaUpdate(target);
        }
        return 0;
    }

    /// <summary>
    /// Unlike the other object results, the DictionaryTable is converted into a Lua table by
    /// CpLuaStackControl.PushTable rather than pushed as light userdata.
    /// </summary>
    static int Lua_UIBase_GetData(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject p_object = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            DictionaryTable c__output;
            c__output = UIUtil.UIBase_GetData(p_object);
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushTable(lua, c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a target GameObject, a second GameObject called myself, a method name string and a
    /// flag. All four are passed on unchanged.
    /// </summary>
    static int Lua_UIButton_AddOnClickLuaCallback(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject target = (UnityEngine.GameObject)lua.ToObject(1);
        UnityEngine.GameObject myself = (UnityEngine.GameObject)lua.ToObject(2);
        string method = lua.ToString(3);
        bool flg = lua.ToBoolean(4);
        lua.SetTop(0);
        {
            UIUtil.UIButton_AddOnClickLuaCallback(target, myself, method, flg);
        }
        return 0;
    }

    /// <summary>
    /// Takes a JSONObject and a path string and returns the JSONObject found there as light
    /// userdata, or nil when the result is null.
    /// </summary>
    static int Lua_JSON_GetJsonObject(UniLua.ILuaState lua)
    {
        JSONObject top = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            JSONObject c__output;
            c__output = UIUtil.JSON_GetJsonObject(top, path);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushLightUserData(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Returns the integer UIUtil reads at the path.
    /// </summary>
    static int Lua_JSON_GetInt(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.JSON_GetInt(json, path);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// The float result is widened to a Lua number. The widening is exact but shows the float's
    /// rounding, so 0.1f reaches Lua as about 0.10000000149.
    /// </summary>
    static int Lua_JSON_GetFloat(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            float c__output;
            c__output = UIUtil.JSON_GetFloat(json, path);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// The double result is pushed unchanged, without the float rounding seen in JSON_GetFloat.
    /// </summary>
    static int Lua_JSON_GetDouble(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            double c__output;
            c__output = UIUtil.JSON_GetDouble(json, path);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Returns the string at the path, or nil when UIUtil gives null.
    /// </summary>
    static int Lua_JSON_GetString(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string p_path = lua.ToString(2);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.JSON_GetString(json, p_path);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Returns the int[] at the path as a Lua array, boxing each element into an object[] first, or
    /// nil when the result is null.
    /// </summary>
    static int Lua_JSON_GetIntArray(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            int[] c__output;
            c__output = UIUtil.JSON_GetIntArray(json, path);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// The jagged int[][] goes straight to PushArray without a per-element copy. A null result
    /// returns nil early.
    /// </summary>
    static int Lua_JSON_GetIntArray2D(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            int[][] c__output;
            c__output = UIUtil.JSON_GetIntArray2D(json, path);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes only a JSONObject and returns UIUtil's boolean.
    /// </summary>
    static int Lua_JSON_IsNull(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.JSON_IsNull(json);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes only a JSONObject and returns UIUtil's boolean.
    /// </summary>
    static int Lua_JSON_IsEmpty(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.JSON_IsEmpty(json);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a JSONObject and a path and returns UIUtil's boolean for that path.
    /// </summary>
    static int Lua_JSON_IsProperArray(UniLua.ILuaState lua)
    {
        JSONObject json = (JSONObject)lua.ToObject(1);
        string path = lua.ToString(2);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.JSON_IsProperArray(json, path);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// UnityEngine.Color is a struct, so index 1 must hold a boxed Color; null or another type
    /// throws on unboxing. The float[] result is boxed element by element and pushed as a Lua
    /// array.
    /// </summary>
    static int Lua_Color_ToArray(UniLua.ILuaState lua)
    {
        UnityEngine.Color color = (UnityEngine.Color)lua.ToObject(1);
        lua.SetTop(0);
        {
            float[] c__output;
            c__output = UIUtil.Color_ToArray(color);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// The argument must be a boxed Color32. The int[] result is boxed into an object[] and pushed
    /// as a Lua array, or nil.
    /// </summary>
    static int Lua_Color32_ToArray(UniLua.ILuaState lua)
    {
        UnityEngine.Color32 color = (UnityEngine.Color32)lua.ToObject(1);
        lua.SetTop(0);
        {
            int[] c__output;
            c__output = UIUtil.Color32_ToArray(color);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// Takes no arguments and returns UIUtil's platform boolean; IsIos below works the same way.
    /// </summary>
    static int Lua_IsAndroid(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.IsAndroid();
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    static int Lua_IsIos(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.IsIos();
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// The value is narrowed to float before UIUtil.Round sees it. A Lua 2.675 therefore arrives as
    /// about 2.67499995, and the double result is computed from that value.
    /// </summary>
    static int Lua_Round(UniLua.ILuaState lua)
    {
        float def = (float)lua.ToNumber(1);
        int digit = lua.ToInteger(2);
        lua.SetTop(0);
        {
            double c__output;
            c__output = UIUtil.Round(def, digit);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a number narrowed to float and an integer digit count, and returns a float result
    /// widened to a Lua number.
    /// </summary>
    static int Lua_Floor(UniLua.ILuaState lua)
    {
        float num = (float)lua.ToNumber(1);
        int digit = lua.ToInteger(2);
        lua.SetTop(0);
        {
            float c__output;
            c__output = UIUtil.Floor(num, digit);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes an Easing code, start, end and position. All three numbers are narrowed to float, and
    /// the eased float is returned.
    /// </summary>
    static int Lua_Ease_float(UniLua.ILuaState lua)
    {
        UIUtil.Easing easing = (UIUtil.Easing)lua.ToInteger(1);
        float start = (float)lua.ToNumber(2);
        float end = (float)lua.ToNumber(3);
        float pos = (float)lua.ToNumber(4);
        lua.SetTop(0);
        {
            float c__output;
            c__output = UIUtil.Ease_float(easing, start, end, pos);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes the same four values as Ease_float, reads them the same way and returns one float.
    /// </summary>
    static int Lua_Ease_vector(UniLua.ILuaState lua)
    {
        UIUtil.Easing easing = (UIUtil.Easing)lua.ToInteger(1);
        float start = (float)lua.ToNumber(2);
        float end = (float)lua.ToNumber(3);
        float pos = (float)lua.ToNumber(4);
        lua.SetTop(0);
        {
            float c__output;
            c__output = UIUtil.Ease_vector(easing, start, end, pos);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes only the easing code and a position and returns the float from UIUtil.Ease_progress.
    /// </summary>
    static int Lua_Ease_progress(UniLua.ILuaState lua)
    {
        UIUtil.Easing easing = (UIUtil.Easing)lua.ToInteger(1);
        float pos = (float)lua.ToNumber(2);
        lua.SetTop(0);
        {
            float c__output;
            c__output = UIUtil.Ease_progress(easing, pos);
            lua.PushNumber(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes a message string, a GENERAL_LOG_TYPE code, a UnityEngine.Component and a method name.
    /// The code is cast to the enum by value, so it should be one of the GENERAL_LOG_TYPE
    /// constants, 1000 to 1018.
    /// </summary>
    static int Lua_reportGeneralLog(UniLua.ILuaState lua)
    {
        string value = lua.ToString(1);
        UIUtil.GENERAL_LOG_TYPE type = (UIUtil.GENERAL_LOG_TYPE)lua.ToInteger(2);
        UnityEngine.Component component = (UnityEngine.Component)lua.ToObject(3);
        string methodName = lua.ToString(4);
        lua.SetTop(0);
        {
            UIUtil.reportGeneralLog(value, type, component, methodName);
        }
        return 0;
    }

    /// <summary>
    /// Takes no arguments; anything passed is discarded before UIUtil.reportGeneralLogByLogStack
    /// runs.
    /// </summary>
    static int Lua_reportGeneralLogByLogStack(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.reportGeneralLogByLogStack();
        }
        return 0;
    }

    /// <summary>
    /// The type is cast to UIUtil.GENERAL_NOTIFY_TYPE, whose only registered constant is
    /// TYPE_EXIST_USER = 1. The file name is passed unchanged.
    /// </summary>
    static int Lua_setGeneralNotify(UniLua.ILuaState lua)
    {
        UIUtil.GENERAL_NOTIFY_TYPE type = (UIUtil.GENERAL_NOTIFY_TYPE)lua.ToInteger(1);
        string fileName = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.setGeneralNotify(type, fileName);
        }
        return 0;
    }

    /// <summary>
    /// Returns the string from UIUtil.getGeneralNotify, or nil when it is null.
    /// </summary>
    static int Lua_getGeneralNotify(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.getGeneralNotify();
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    static int Lua_deleteGeneralNotifyFile(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.deleteGeneralNotifyFile();
        }
        return 0;
    }

    /// <summary>
    /// Takes a PlayerPrefs key and a string and passes both to UIUtil.checkPlayerPrefsReport.
    /// Nothing is returned.
    /// </summary>
    static int Lua_checkPlayerPrefsReport(UniLua.ILuaState lua)
    {
        string playerPrefKey = lua.ToString(1);
        string writeString = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.checkPlayerPrefsReport(playerPrefKey, writeString);
        }
        return 0;
    }

    /// <summary>
    /// The error code is cast to masterDataManager.REPORT_NET_ERROR by value; this module registers
    /// no constants for that enum. Four strings follow in the order title, message, token, genre
    /// name.
    /// </summary>
    static int Lua_reserveReportError(UniLua.ILuaState lua)
    {
        masterDataManager.REPORT_NET_ERROR perrorCode = (masterDataManager.REPORT_NET_ERROR)lua.ToInteger(1);
        string pstrTitle = lua.ToString(2);
        string pstrMessage = lua.ToString(3);
        string pstrToken = lua.ToString(4);
        string pstrGenreName = lua.ToString(5);
        lua.SetTop(0);
        {
            UIUtil.reserveReportError(perrorCode, pstrTitle, pstrMessage, pstrToken, pstrGenreName);
        }
        return 0;
    }

    /// <summary>
    /// Takes an error code and a genre name, cast and passed the same way as in reserveReportError.
    /// </summary>
    static int Lua_doReservedReportError(UniLua.ILuaState lua)
    {
        masterDataManager.REPORT_NET_ERROR perrorCode = (masterDataManager.REPORT_NET_ERROR)lua.ToInteger(1);
        string pGenreName = lua.ToString(2);
        lua.SetTop(0);
        {
            UIUtil.doReservedReportError(perrorCode, pGenreName);
        }
        return 0;
    }

    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    static int Lua_clearReservedReport(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.clearReservedReport();
        }
        return 0;
    }

    /// <summary>
    /// Returns UIUtil's boolean for the REPORT_NET_ERROR code at index 1.
    /// </summary>
    static int Lua_isReportErrorActive(UniLua.ILuaState lua)
    {
        masterDataManager.REPORT_NET_ERROR perrorCode = (masterDataManager.REPORT_NET_ERROR)lua.ToInteger(1);
        lua.SetTop(0);
        {
            bool c__output;
            c__output = UIUtil.isReportErrorActive(perrorCode);
            lua.PushBoolean(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes six arguments: the error code, then title, message, token, user token and genre name
    /// as strings. No result is returned.
    /// </summary>
    static int Lua_reportError(UniLua.ILuaState lua)
    {
        masterDataManager.REPORT_NET_ERROR perrorCode = (masterDataManager.REPORT_NET_ERROR)lua.ToInteger(1);
        string pstrTitle = lua.ToString(2);
        string pstrMessage = lua.ToString(3);
        string pstrToken = lua.ToString(4);
        string pstrUserToken = lua.ToString(5);
        string pGenreName = lua.ToString(6);
        lua.SetTop(0);
        {
            UIUtil.reportError(perrorCode, pstrTitle, pstrMessage, pstrToken, pstrUserToken, pGenreName);
        }
        return 0;
    }

    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    static int Lua_judgeDisableReportErrorDevices(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.judgeDisableReportErrorDevices();
        }
        return 0;
    }

    /// <summary>
    /// Returns the integer UIUtil.ConvertVerToInteger derives from the version string at index 1.
    /// </summary>
    static int Lua_ConvertVerToInteger(UniLua.ILuaState lua)
    {
        string currentVersion = lua.ToString(1);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.ConvertVerToInteger(currentVersion);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    static int Lua_startTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_checkPointTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        string i_message = lua.ToString(2);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_finishTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        string i_message = lua.ToString(2);
        bool _report = lua.ToBoolean(3);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_startSubTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        string i_subType = lua.ToString(2);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_checkPointSubTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        string i_nameOfCheckPoint = lua.ToString(2);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_finishSubTimePerf(UniLua.ILuaState lua)
    {
        UIUtil.TIME_PERF_ID i_type = (UIUtil.TIME_PERF_ID)lua.ToInteger(1);
        string i_nameOfCheckPoint = lua.ToString(2);
        lua.SetTop(0);
        return 0;
    }

    static int Lua_startTempFlagTimePerf(UniLua.ILuaState lua)
    {
        bool[] i_ReportFlags = null;
        object[] o_from_lua = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray(lua, 1);
        i_ReportFlags = new bool[o_from_lua.Length];
        for (int i = 0; i < o_from_lua.Length; ++i)
            i_ReportFlags[i] = (bool)System.Convert.ChangeType(o_from_lua[i], typeof(bool));
        lua.SetTop(0);
        return 0;
    }

    static int Lua_checkTempFlagTimePerf(UniLua.ILuaState lua)
    {
        bool[] i_ReportFlags = null;
        object[] o_from_lua = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray(lua, 1);
        i_ReportFlags = new bool[o_from_lua.Length];
        for (int i = 0; i < o_from_lua.Length; ++i)
            i_ReportFlags[i] = (bool)System.Convert.ChangeType(o_from_lua[i], typeof(bool));
        lua.SetTop(0);
        return 0;
    }

    static int Lua_finishTempFlagTimePerf(UniLua.ILuaState lua)
    {
        string i_nameOfCheckPoint = lua.ToString(1);
        lua.SetTop(0);
        return 0;
    }

    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    static int Lua_CheckNetworkSpdInfoResult(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.CheckNetworkSpdInfoResult();
        }
        return 0;
    }

    /// <summary>
    /// Returns the integer width from UIUtil; GetNGUIHeight below returns the height the same way.
    /// </summary>
    static int Lua_GetNGUIWidth(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.GetNGUIWidth();
            lua.PushInteger(c__output);
        }
        return 1;
    }

    static int Lua_GetNGUIHeight(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.GetNGUIHeight();
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    static int Lua_clampResolution(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            UIUtil.clampResolution();
        }
        return 0;
    }

    /// <summary>
    /// Returns the float[] from UIUtil as a Lua array of boxed numbers, or nil when it is null.
    /// </summary>
    static int Lua_getScreenRectArray(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        {
            float[] c__output;
            c__output = UIUtil.getScreenRectArray();
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// The UIRoot at index 1 is forwarded, and the float[] result comes back as a Lua array or nil.
    /// </summary>
    static int Lua_GetActiveOffsetArray(UniLua.ILuaState lua)
    {
        UIRoot root = (UIRoot)lua.ToObject(1);
        lua.SetTop(0);
        {
            float[] c__output;
            c__output = UIUtil.GetActiveOffsetArray(root);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            for (int i = 0; i < c__output.Length; ++i)
                o_to_lua[i] = c__output[i];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// The format arguments arrive as a single Lua array at index 2, not as extra positional
    /// arguments. A script writes Format(fmt, {a, b}) rather than Format(fmt, a, b).
    /// </summary>
    static int Lua_Format(UniLua.ILuaState lua)
    {
        string pFormatString = lua.ToString(1);
        object[] pArgs = null;
        object[] o_from_lua = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray(lua, 2);
        // pArgs has the same length as the Lua array, so an empty array gives an empty argument
        // list.
        pArgs = new object[o_from_lua.Length];
        for (int i = 0; i < o_from_lua.Length; ++i)
            pArgs[i] = System.Convert.ChangeType(o_from_lua[i], typeof(object));
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.Format(pFormatString, pArgs);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes one string and returns UIUtil.ReplaceLine's result, or nil.
    /// </summary>
    static int Lua_ReplaceLine(UniLua.ILuaState lua)
    {
        string pText = lua.ToString(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ReplaceLine(pText);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes three strings, i_str, i_word and i_args, in that order and returns the resulting
    /// string or nil.
    /// </summary>
    static int Lua_ReplaceStr(UniLua.ILuaState lua)
    {
        string i_str = lua.ToString(1);
        string i_word = lua.ToString(2);
        string i_args = lua.ToString(3);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ReplaceStr(i_str, i_word, i_args);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Splits a string into an int[] using a separator. The result is pushed as a Lua array of
    /// boxed integers, or nil when UIUtil returns null.
    /// </summary>
    static int Lua_StringToIntArray(UniLua.ILuaState lua)
    {
        string val = lua.ToString(1);
        // (char) on ToObject's result is an unboxing, so index 2 must hold a boxed char. A boxed
        // string or number, such as "," or 44, throws InvalidCastException.
        char i = (char)lua.ToObject(2);
        lua.SetTop(0);
        {
            int[] c__output;
            c__output = UIUtil.StringToIntArray(val, i);
            if (c__output == null)
            {
                
                lua.PushNil();
                return 1;
            }
            object[] o_to_lua = new object[c__output.Length];
            // The loop counter is named i0 because i already holds the separator.
            for (int i0 = 0; i0 < c__output.Length; ++i0)
                o_to_lua[i0] = c__output[i0];
            SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, o_to_lua);
        }
        return 1;
    }

    /// <summary>
    /// Turns an integer number of seconds into display text, returned as a string or nil.
    /// </summary>
    static int Lua_ConvertRemainingSecToString(UniLua.ILuaState lua)
    {
        int remainingSec = lua.ToInteger(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertRemainingSecToString(remainingSec);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Same input as ConvertRemainingSecToString; the text comes from
    /// UIUtil.ConvertRemainingSecToStringShort.
    /// </summary>
    static int Lua_ConvertRemainingSecToStringShort(UniLua.ILuaState lua)
    {
        int remainingSec = lua.ToInteger(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertRemainingSecToStringShort(remainingSec);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes seconds plus a format string passed unchanged, and returns the text or nil.
    /// </summary>
    static int Lua_ConvertRemainingSecToFormatString(UniLua.ILuaState lua)
    {
        int remainingSec = lua.ToInteger(1);
        string formatString = lua.ToString(2);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertRemainingSecToFormatString(remainingSec, formatString);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes an integer fixTime and returns the integer second count from UIUtil.CalcRemainingSec.
    /// </summary>
    static int Lua_CalcRemainingSec(UniLua.ILuaState lua)
    {
        int fixTime = lua.ToInteger(1);
        lua.SetTop(0);
        {
            int c__output;
            c__output = UIUtil.CalcRemainingSec(fixTime);
            lua.PushInteger(c__output);
        }
        return 1;
    }

    /// <summary>
    /// Takes the same fixTime input and returns text instead of a number, or nil.
    /// </summary>
    static int Lua_CalcRemainingSecString(UniLua.ILuaState lua)
    {
        int fixTime = lua.ToInteger(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.CalcRemainingSecString(fixTime);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes an integer fixTime and returns the string from UIUtil.CalcRemainingSecStringShort, or
    /// nil.
    /// </summary>
    static int Lua_CalcRemainingSecStringShort(UniLua.ILuaState lua)
    {
        int fixTime = lua.ToInteger(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.CalcRemainingSecStringShort(fixTime);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes fixTime and a format string, both passed unchanged, and returns the text or nil.
    /// </summary>
    static int Lua_CalcRemainingSecFormatString(UniLua.ILuaState lua)
    {
        int fixTime = lua.ToInteger(1);
        string formatString = lua.ToString(2);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.CalcRemainingSecFormatString(fixTime, formatString);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// Takes integer seconds and returns the string from UIUtil.ConvertRemainingSecToStringDigital,
    /// or nil.
    /// </summary>
    static int Lua_ConvertRemainingSecToStringDigital(UniLua.ILuaState lua)
    {
        int remainingSec = lua.ToInteger(1);
        lua.SetTop(0);
        {
            string c__output;
            c__output = UIUtil.ConvertRemainingSecToStringDigital(remainingSec);
            if (c__output == null)
            {
                
                lua.PushNil();
            }
            else
            {
                lua.PushString(c__output);
            }
            
        }
        return 1;
    }

    /// <summary>
    /// The property getters read no arguments and skip SetTop(0). Returning 1 makes the value just
    /// pushed the result, so any leftover arguments below it do no harm.
    /// </summary>
    static int Lua_Get_UtcNowTime(UniLua.ILuaState lua)
    {
        lua.PushInteger(UIUtil.UtcNowTime); return 1;
    }

    /// <summary>
    /// Pushes the double from UIUtil.UtcNowTimeDouble as a Lua number.
    /// </summary>
    static int Lua_Get_UtcNowTimeDouble(UniLua.ILuaState lua)
    {
        lua.PushNumber(UIUtil.UtcNowTimeDouble); return 1;
    }

    /// <summary>
    /// Pushes the value of UIUtil.LocalNowDateTime as light userdata, not as a number or string.
    /// </summary>
    static int Lua_Get_LocalNowDateTime(UniLua.ILuaState lua)
    {
        lua.PushLightUserData(UIUtil.LocalNowDateTime); return 1;
    }

    /// <summary>
    /// Pushes the value of UIUtil.UtcNowDateTime as light userdata, the same way as
    /// Get_LocalNowDateTime.
    /// </summary>
    static int Lua_Get_UtcNowDateTime(UniLua.ILuaState lua)
    {
        lua.PushLightUserData(UIUtil.UtcNowDateTime); return 1;
    }
}
