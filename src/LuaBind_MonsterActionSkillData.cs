/// <summary>
/// Exposes MonsterActionSkillTable.MonsterActionSkillData records to Lua scripts as a module of
/// getter functions plus a constructor. OpenLib builds one Lua table that holds every registered
/// function and makes that table its own __index, so a Lua object that uses it as a metatable
/// resolves calls such as obj:Get_Name() to the C# functions here. New creates a record and pushes
/// it through CpLuaStackControl.PushInstance under the module name. Each Get_ function expects that
/// Lua-side object as its first argument, converts it back with CpLuaStackControl.ToInstance, and
/// pushes one value. String fields become nil when null, and numeric fields go out through
/// PushInteger.
/// </summary>
public sealed class LuaBind_MonsterActionSkillData : SELLEVIK.Zenbevan.Script.ICpLuaModule {
    //Create new Lua Module.
    public LuaBind_MonsterActionSkillData() { }
    //Module table name. It will be used for lua script.(ex."class123")
    public string Name { get { return "MonsterActionSkillData"; }}
    //OriginalType.
    public System.Type OriginalType { get { return typeof(MonsterActionSkillTable.MonsterActionSkillData); }}
    /// <summary>
    /// Called with the Lua state to load the module. It leaves exactly one value, the library
    /// table, on the stack and reports that count by returning 1. The steps must run in this order:
    /// the table has to exist before it can be duplicated, and the duplicate has to be on top
    /// before SetField consumes it.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        //registor functions and setup metatable
        var reg = new UniLua.NameFuncPair[]{
            new UniLua.NameFuncPair("Get_MonsterActionSkillId" , Get_MonsterActionSkillId)
            ,new UniLua.NameFuncPair("Get_Name" , Get_Name)
            ,new UniLua.NameFuncPair("Get_Description" , Get_Description)
            ,new UniLua.NameFuncPair("Get_SkillLargeGroupId" , Get_SkillLargeGroupId)
            ,new UniLua.NameFuncPair("Get_SkillGroupId" , Get_SkillGroupId)
            ,new UniLua.NameFuncPair("Get_IconId" , Get_IconId)
            ,new UniLua.NameFuncPair("Get_IconText" , Get_IconText)
            ,new UniLua.NameFuncPair("Get_CutinType" , Get_CutinType)
            ,new UniLua.NameFuncPair("Get_AnimationId" , Get_AnimationId)
            ,new UniLua.NameFuncPair("Get_AnimationLevel" , Get_AnimationLevel)
            ,new UniLua.NameFuncPair("Get_Type" , Get_Type)
            ,new UniLua.NameFuncPair("Get_SkillAttribute" , Get_SkillAttribute)
            ,new UniLua.NameFuncPair("Get_TargetType" , Get_TargetType)
            ,new UniLua.NameFuncPair("Get_Width" , Get_Width)
            ,new UniLua.NameFuncPair("Get_Height" , Get_Height)
            ,new UniLua.NameFuncPair("Get_PuzzleParam" , Get_PuzzleParam)
            ,new UniLua.NameFuncPair("Get_ChargeTurn" , Get_ChargeTurn)
            ,new UniLua.NameFuncPair("Get_LimitNum" , Get_LimitNum)
            ,new UniLua.NameFuncPair("Get_Num" , Get_Num)
            ,new UniLua.NameFuncPair("Get_TargetAttribute" , Get_TargetAttribute)
            ,new UniLua.NameFuncPair("Get_SubTargetAttribute" , Get_SubTargetAttribute)
            ,new UniLua.NameFuncPair("Get_TargetTribe" , Get_TargetTribe)
            ,new UniLua.NameFuncPair("Get_ResultAttribute" , Get_ResultAttribute)
            ,new UniLua.NameFuncPair("Get_ResultDetail" , Get_ResultDetail)
            ,new UniLua.NameFuncPair("Get_Turn" , Get_Turn)
            ,new UniLua.NameFuncPair("Get_Rate" , Get_Rate)
            ,new UniLua.NameFuncPair("Get_Point" , Get_Point)
            ,new UniLua.NameFuncPair("Get_ChainAddPoint" , Get_ChainAddPoint)
            ,new UniLua.NameFuncPair("Get_SpecialConditionType" , Get_SpecialConditionType)
            ,new UniLua.NameFuncPair("Get_SpecialConditionValue" , Get_SpecialConditionValue)
            ,new UniLua.NameFuncPair("Get_OptionTargetType" , Get_OptionTargetType)
            ,new UniLua.NameFuncPair("Get_OptionTargetAttribute" , Get_OptionTargetAttribute)
            ,new UniLua.NameFuncPair("Get_OptionTargetTribe" , Get_OptionTargetTribe)
            ,new UniLua.NameFuncPair("Get_OptionResultAttribute" , Get_OptionResultAttribute)
            ,new UniLua.NameFuncPair("Get_OptionTurn" , Get_OptionTurn)
            ,new UniLua.NameFuncPair("Get_OptionRate" , Get_OptionRate)
            ,new UniLua.NameFuncPair("Get_OptionPoint" , Get_OptionPoint)
            ,new UniLua.NameFuncPair("Get_OptionChainAddPoint" , Get_OptionChainAddPoint)
            ,new UniLua.NameFuncPair("Get_ArenaPoint" , Get_ArenaPoint)
            ,new UniLua.NameFuncPair("Get_ArenaChainAddPoint" , Get_ArenaChainAddPoint)
            ,new UniLua.NameFuncPair("Get_ArenaOptionPoint" , Get_ArenaOptionPoint)
            ,new UniLua.NameFuncPair("Get_ArenaOptionChainAddPoint" , Get_ArenaOptionChainAddPoint)
            ,new UniLua.NameFuncPair("Get_SearchGroup1" , Get_SearchGroup1)
            ,new UniLua.NameFuncPair("Get_SearchGroup2" , Get_SearchGroup2)
            ,new UniLua.NameFuncPair("Get_MonsterActionSkillPuzzleParamGroupId" , Get_MonsterActionSkillPuzzleParamGroupId)
            ,new UniLua.NameFuncPair("Get_Version" , Get_Version)
            ,new UniLua.NameFuncPair("New", __New) };
        // L_NewLib creates a fresh table, fills it with the pairs in reg, and leaves it on top of
        // the stack at index -1.
        lua.L_NewLib(reg);
        // Pushes a second reference to the same table, so the stack now holds table, table. The
        // copy is needed because SetField pops the value it assigns, and the original must survive
        // as the module's return value.
        lua.PushValue(-1);
        // Sets table.__index = table, using the copy at -1 and the original now at -2. After the
        // pop only the original remains. Without this field, objects whose metatable is this table
        // would not find the Get_ functions by key.
        lua.SetField(-2, "__index");
        // One return value: the library table left on the stack by the three steps above.
        return 1;
    }
    //constructor
    public static int __New(UniLua.ILuaState lua) {
        // Wraps a newly constructed record as a Lua object under the same name that Name returns,
        // and leaves it on the stack. No arguments are read, so both New() and module:New() give
        // the same result.
        SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterActionSkillData", new MonsterActionSkillTable.MonsterActionSkillData());
        // Reports one result, the new object, to the Lua caller.
        return 1;
    }
    /// <summary>
    /// Every getter below follows the same three steps: reject a call whose first argument is not a
    /// table, recover the C# record from that table, then push one value and return 1. This getter
    /// pushes the record's id as an integer.
    /// </summary>
    private static int Get_MonsterActionSkillId(UniLua.ILuaState lua) {
        // Index 1 holds self in method-call syntax. obj:Get_MonsterActionSkillId() passes obj
        // there, while obj.Get_MonsterActionSkillId() with no argument leaves index 1 empty and
        // fails this check. Lua objects for this module are therefore tables.
        if (!lua.IsTable(1)) {
            // L_Error raises a Lua error carrying this message, and the method returns at once, so
            // no field is read for a bad call.
            return lua.L_Error("Get_MonsterActionSkillId is function not static.");
        }
        // ToInstance maps the table at index 1 back to the C# object it wraps. The as cast yields
        // null when that object is some other type.
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Pushed as an integer, so the script receives a number and no string conversion takes
        // place.
        lua.PushInteger(classInstance.MonsterActionSkillId);
        return 1;
    }
    /// <summary>
    /// A string-valued getter. Unlike the integer getters, it has to choose what to push when the
    /// field is unset.
    /// </summary>
    private static int Get_Name(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Name is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // A null Name becomes Lua nil rather than a string, so a script can test presence with if
        // obj:Get_Name() then.
        if(null == classInstance.Name) {lua.PushNil();} else   {lua.PushString(classInstance.Name);}
        return 1;
    }
    private static int Get_Description(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Description is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Uses the same null-to-nil mapping as Get_Name, applied to Description.
        if(null == classInstance.Description) {lua.PushNil();} else   {lua.PushString(classInstance.Description);}
        return 1;
    }
    private static int Get_SkillLargeGroupId(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SkillLargeGroupId is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.SkillLargeGroupId);
        return 1;
    }
    private static int Get_SkillGroupId(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SkillGroupId is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.SkillGroupId);
        return 1;
    }
    private static int Get_IconId(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_IconId is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // IconId is the numeric counterpart of IconText below and is pushed without any null
        // check.
        lua.PushInteger(classInstance.IconId);
        return 1;
    }
    private static int Get_IconText(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_IconText is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // IconText is a string field, so it takes the nil branch when unset.
        if(null == classInstance.IconText) {lua.PushNil();} else   {lua.PushString(classInstance.IconText);}
        return 1;
    }
    private static int Get_CutinType(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CutinType is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // CutinType reaches Lua as a plain integer. Any meaning attached to particular values lies
        // with the script that reads it.
        lua.PushInteger(classInstance.CutinType);
        return 1;
    }
    private static int Get_AnimationId(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AnimationId is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.AnimationId);
        return 1;
    }
    private static int Get_AnimationLevel(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AnimationLevel is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.AnimationLevel);
        return 1;
    }
    private static int Get_Type(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Type is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Type here is a field of the record, pushed as an integer. It is not the System.Type that
        // OriginalType reports for the module.
        lua.PushInteger(classInstance.Type);
        return 1;
    }
    private static int Get_SkillAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SkillAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.SkillAttribute);
        return 1;
    }
    private static int Get_TargetType(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_TargetType is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // TargetType is a separate field from OptionTargetType further down. Each has its own
        // getter, and neither falls back to the other.
        lua.PushInteger(classInstance.TargetType);
        return 1;
    }
    private static int Get_Width(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Width is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Width and Height are read by separate calls. A script that needs both makes two calls
        // and combines the results itself.
        lua.PushInteger(classInstance.Width);
        return 1;
    }
    private static int Get_Height(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Height is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Reads Height from the same record that Get_Width would read, so two calls on one object
        // give a consistent pair as long as the record is not changed between them.
        lua.PushInteger(classInstance.Height);
        return 1;
    }
    private static int Get_PuzzleParam(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_PuzzleParam is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // PuzzleParam is pushed as a string as-is and is not parsed. Any structure inside it is
        // left to the script. Null maps to nil as in the other string getters.
        if(null == classInstance.PuzzleParam) {lua.PushNil();} else   {lua.PushString(classInstance.PuzzleParam);}
        return 1;
    }
    private static int Get_ChargeTurn(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ChargeTurn is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // ChargeTurn is pushed unchanged. No clamping or range check happens here, so negative or
        // zero values reach the script as stored.
        lua.PushInteger(classInstance.ChargeTurn);
        return 1;
    }
    private static int Get_LimitNum(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_LimitNum is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.LimitNum);
        return 1;
    }
    private static int Get_Num(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Num is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Num and LimitNum are independent fields. Nothing here compares them or caps one by the
        // other.
        lua.PushInteger(classInstance.Num);
        return 1;
    }
    private static int Get_TargetAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_TargetAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.TargetAttribute);
        return 1;
    }
    private static int Get_SubTargetAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SubTargetAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // SubTargetAttribute is exposed alongside TargetAttribute as a separate integer. The
        // script decides how the two relate.
        lua.PushInteger(classInstance.SubTargetAttribute);
        return 1;
    }
    private static int Get_TargetTribe(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_TargetTribe is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.TargetTribe);
        return 1;
    }
    private static int Get_ResultAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ResultAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.ResultAttribute);
        return 1;
    }
    private static int Get_ResultDetail(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ResultDetail is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.ResultDetail);
        return 1;
    }
    private static int Get_Turn(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Turn is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Turn is returned as stored. No turn counting or decrementing happens in this binding.
        lua.PushInteger(classInstance.Turn);
        return 1;
    }
    private static int Get_Rate(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Rate is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Rate is pushed as an integer, so any fractional scale is applied by the caller, not
        // here.
        lua.PushInteger(classInstance.Rate);
        return 1;
    }
    private static int Get_Point(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Point is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.Point);
        return 1;
    }
    private static int Get_ChainAddPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ChainAddPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Point and ChainAddPoint are separate fields. Nothing here adds them, so any combined
        // value such as Point plus ChainAddPoint times a chain count is computed by the script.
        lua.PushInteger(classInstance.ChainAddPoint);
        return 1;
    }
    private static int Get_SpecialConditionType(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SpecialConditionType is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.SpecialConditionType);
        return 1;
    }
    private static int Get_SpecialConditionValue(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SpecialConditionValue is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // SpecialConditionValue is paired with SpecialConditionType above. Each getter reads only
        // its own field, so a script needs both calls to interpret the pair.
        lua.PushInteger(classInstance.SpecialConditionValue);
        return 1;
    }
    private static int Get_OptionTargetType(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionTargetType is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // The Option getters from here to Get_OptionChainAddPoint mirror the main Target, Result,
        // Turn, Rate and Point getters but read distinct fields of the same record.
        lua.PushInteger(classInstance.OptionTargetType);
        return 1;
    }
    private static int Get_OptionTargetAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionTargetAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionTargetAttribute);
        return 1;
    }
    private static int Get_OptionTargetTribe(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionTargetTribe is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionTargetTribe);
        return 1;
    }
    private static int Get_OptionResultAttribute(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionResultAttribute is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionResultAttribute);
        return 1;
    }
    private static int Get_OptionTurn(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionTurn is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionTurn);
        return 1;
    }
    private static int Get_OptionRate(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionRate is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionRate);
        return 1;
    }
    private static int Get_OptionPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // OptionPoint is read independently of Point. An unset option value reaches Lua as
        // whatever integer the record holds, not as nil.
        lua.PushInteger(classInstance.OptionPoint);
        return 1;
    }
    private static int Get_OptionChainAddPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OptionChainAddPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.OptionChainAddPoint);
        return 1;
    }
    private static int Get_ArenaPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ArenaPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // The Arena getters read their own fields. A script choosing between Point and ArenaPoint
        // must call the matching getter, because no fallback from one to the other happens here.
        lua.PushInteger(classInstance.ArenaPoint);
        return 1;
    }
    private static int Get_ArenaChainAddPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ArenaChainAddPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.ArenaChainAddPoint);
        return 1;
    }
    private static int Get_ArenaOptionPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ArenaOptionPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // ArenaOptionPoint mirrors OptionPoint for the arena fields and is likewise pushed as
        // stored.
        lua.PushInteger(classInstance.ArenaOptionPoint);
        return 1;
    }
    private static int Get_ArenaOptionChainAddPoint(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ArenaOptionChainAddPoint is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.ArenaOptionChainAddPoint);
        return 1;
    }
    private static int Get_SearchGroup1(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SearchGroup1 is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // SearchGroup1 and SearchGroup2 are separate integer fields, each exposed through its own
        // getter.
        lua.PushInteger(classInstance.SearchGroup1);
        return 1;
    }
    private static int Get_SearchGroup2(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_SearchGroup2 is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        lua.PushInteger(classInstance.SearchGroup2);
        return 1;
    }
    private static int Get_MonsterActionSkillPuzzleParamGroupId(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_MonsterActionSkillPuzzleParamGroupId is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // Pushes the integer group id stored on the record. No lookup into another table is done
        // here.
        lua.PushInteger(classInstance.MonsterActionSkillPuzzleParamGroupId);
        return 1;
    }
    /// <summary>
    /// Unlike every other getter, this one never reads a field of the record. After the same self
    /// check and lookup, it pushes a constant.
    /// </summary>
    private static int Get_Version(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Version is function not static.");
        }
        var classInstance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as MonsterActionSkillTable.MonsterActionSkillData;
        // The result is 0 for every record, including records created by New, whatever the record
        // holds.
        lua.PushInteger(0);
        return 1;
    }
}
