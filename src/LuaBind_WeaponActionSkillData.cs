/// <summary>
/// Exposes the fields of a WeaponActionSkillTable.WeaponActionSkillData record to Lua scripts as a
/// read-only module named "WeaponActionSkillData". OpenLib registers a constructor and one getter
/// per field in a single library table, then sets that table's "__index" to itself. When the table
/// is used as a metatable, method lookups on a wrapped instance then resolve to these functions.
/// Each getter expects the wrapped instance as its first argument, unwraps it through
/// CpLuaStackControl.ToInstance, and pushes exactly one field value back to Lua. The binding offers
/// no setters, so scripts can read a record built in C# or by New but cannot change its fields.
/// </summary>
public sealed class LuaBind_WeaponActionSkillData : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public LuaBind_WeaponActionSkillData(){}

    /// <summary>
    /// クラス名の取得.
    /// </summary>
    public string Name { get { return "WeaponActionSkillData";} }

    /// <summary>
    /// 元のクラスの型.
    /// </summary>
    public System.Type OriginalType { get { return typeof(WeaponActionSkillTable.WeaponActionSkillData); } }

    /// <summary>
    /// ライブラリ取得.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // Maps each Lua-visible name to its C# function, and the string here is the only name
        // scripts can call. A new getter is unreachable from Lua until it gets an entry in this
        // array. The array holds 34 field getters plus "New", which is bound to __New rather than
        // to a method of the same name.
        var lib = new UniLua.NameFuncPair[]
        {
            new UniLua.NameFuncPair("Get_WeaponActionSkillId", Get_WeaponActionSkillId), 
            new UniLua.NameFuncPair("Get_Description", Get_Description), 
            new UniLua.NameFuncPair("Get_SkillGroupId", Get_SkillGroupId), 
            new UniLua.NameFuncPair("Get_SkillAttribute", Get_SkillAttribute), 
            new UniLua.NameFuncPair("Get_Width", Get_Width), 
            new UniLua.NameFuncPair("Get_Height", Get_Height), 
            new UniLua.NameFuncPair("Get_PuzzleParam", Get_PuzzleParam), 
            new UniLua.NameFuncPair("Get_MonsterActionSkillPuzzleParamGroupId", Get_MonsterActionSkillPuzzleParamGroupId), 
            new UniLua.NameFuncPair("Get_ProcType", Get_ProcType), 
            new UniLua.NameFuncPair("Get_FastAttackFlag", Get_FastAttackFlag), 
            new UniLua.NameFuncPair("Get_ChargeTurn", Get_ChargeTurn), 
            new UniLua.NameFuncPair("Get_Turn", Get_Turn), 
            new UniLua.NameFuncPair("Get_Rate", Get_Rate), 
            new UniLua.NameFuncPair("Get_LimitNum", Get_LimitNum), 
            new UniLua.NameFuncPair("Get_AddType", Get_AddType), 
            new UniLua.NameFuncPair("Get_AddPoint", Get_AddPoint), 
            new UniLua.NameFuncPair("Get_ArenaAddPoint", Get_ArenaAddPoint), 
            new UniLua.NameFuncPair("Get_IconType", Get_IconType), 
            new UniLua.NameFuncPair("Get_IconColor", Get_IconColor), 
            new UniLua.NameFuncPair("Get_AnimationId", Get_AnimationId), 
            new UniLua.NameFuncPair("Get_SearchGroup1", Get_SearchGroup1), 
            new UniLua.NameFuncPair("Get_SearchGroup2", Get_SearchGroup2), 
            new UniLua.NameFuncPair("Get_TargetType", Get_TargetType), 
            new UniLua.NameFuncPair("Get_TargetAttribute", Get_TargetAttribute), 
            new UniLua.NameFuncPair("Get_TargetTribe", Get_TargetTribe), 
            new UniLua.NameFuncPair("Get_Value", Get_Value), 
            new UniLua.NameFuncPair("Get_ConditionType", Get_ConditionType), 
            new UniLua.NameFuncPair("Get_ConditionValue", Get_ConditionValue), 
            new UniLua.NameFuncPair("Get_OptionTargetType", Get_OptionTargetType), 
            new UniLua.NameFuncPair("Get_OptionTargetAttribute", Get_OptionTargetAttribute), 
            new UniLua.NameFuncPair("Get_OptionTargetTribe", Get_OptionTargetTribe), 
            new UniLua.NameFuncPair("Get_OptionValue", Get_OptionValue), 
            new UniLua.NameFuncPair("Get_ArenaValue", Get_ArenaValue), 
            new UniLua.NameFuncPair("Get_ArenaOptionValue", Get_ArenaOptionValue), 
            new UniLua.NameFuncPair("New", __New)
        };

        // L_NewLib creates a fresh table, stores every pair from the array in it, and leaves that
        // table on top of the stack. The next two calls depend on finding it at index -1.
        lua.L_NewLib(lib);
        { lua.PushValue(-1); lua.SetField(-2, "__index"); }
        // Returns 1 so the caller receives the library table that is still on the stack. The
        // __index copy was already consumed by SetField, so only one value remains.
        return 1;
    }

    /// <summary>
    /// インスタンス生成.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        // Wraps a new record holding its type's default field values under the type name
        // "WeaponActionSkillData", the same string the Name property reports. Lua arguments are
        // ignored, so New(anything) and New() give the same result.
        SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WeaponActionSkillData", new WeaponActionSkillTable.WeaponActionSkillData());
        // Returns one value, the wrapped instance that PushInstance left on the stack.
        return 1;
    }

    /// <summary>
    /// Every getter below follows the same three steps: reject a non-table first argument, unwrap
    /// it, and push one field. A call such as data:Get_WeaponActionSkillId() passes data as
    /// argument 1. Calling it with a dot and no argument reaches L_Error, which raises a Lua error
    /// with the message shown; the return exists only to satisfy the int signature.
    /// </summary>
    private static int Get_WeaponActionSkillId(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_WeaponActionSkillId is function not static.");

        // The IsTable check only proves that argument 1 is some table. The as-cast gives null
        // whenever ToInstance yields an object of a different type, so the getter relies on
        // scripts passing a table that wraps this exact record type.
        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        // The field reaches Lua through PushInteger, so scripts receive it as a number. The 1
        // returned below tells Lua that exactly one result is on the stack.
        lua.PushInteger(self.WeaponActionSkillId);
        return 1;
    }

    /// <summary>
    /// Reads a text field. Unlike the numeric getters, it must handle a missing value explicitly.
    /// </summary>
    private static int Get_Description(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Description is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        // A null Description becomes nil, so Lua code can test it with "if desc then". Any
        // non-null string, including an empty one, is pushed as a Lua string, and every Lua string
        // is truthy.
        if (self.Description == null) lua.PushNil();
        else lua.PushString(self.Description);
        return 1;
    }

    /// <summary>
    /// Returns the group id as a plain number. Any lookup of the group it names has to be done by
    /// the calling script.
    /// </summary>
    private static int Get_SkillGroupId(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_SkillGroupId is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.SkillGroupId);
        return 1;
    }

    private static int Get_SkillAttribute(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_SkillAttribute is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.SkillAttribute);
        return 1;
    }

    /// <summary>
    /// Width and Height come from two separate getters. A script that needs both must make two
    /// calls on the same instance, since no combined accessor exists.
    /// </summary>
    private static int Get_Width(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Width is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.Width);
        return 1;
    }

    private static int Get_Height(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Height is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.Height);
        return 1;
    }

    /// <summary>
    /// PuzzleParam is text, so it uses the same null-to-nil rule as Description rather than
    /// PushInteger.
    /// </summary>
    private static int Get_PuzzleParam(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_PuzzleParam is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        // A record with no puzzle parameter gives nil here rather than an empty string. Scripts
        // should therefore check for nil before parsing the value.
        if (self.PuzzleParam == null) lua.PushNil();
        else lua.PushString(self.PuzzleParam);
        return 1;
    }

    /// <summary>
    /// Although its name resembles PuzzleParam, this field is pushed as a number. Scripts must not
    /// expect the string-or-nil result of Get_PuzzleParam.
    /// </summary>
    private static int Get_MonsterActionSkillPuzzleParamGroupId(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_MonsterActionSkillPuzzleParamGroupId is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.MonsterActionSkillPuzzleParamGroupId);
        return 1;
    }

    private static int Get_ProcType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ProcType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ProcType);
        return 1;
    }

    /// <summary>
    /// The flag is read through the integer path like any counter.
    /// </summary>
    private static int Get_FastAttackFlag(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_FastAttackFlag is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        // The flag arrives in Lua as a number, not a boolean. Since both 0 and 1 are truthy in
        // Lua, scripts must compare it, for example flag == 1, instead of writing "if flag then".
        lua.PushInteger(self.FastAttackFlag);
        return 1;
    }

    private static int Get_ChargeTurn(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ChargeTurn is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ChargeTurn);
        return 1;
    }

    private static int Get_Turn(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Turn is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.Turn);
        return 1;
    }

    private static int Get_Rate(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Rate is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.Rate);
        return 1;
    }

    private static int Get_LimitNum(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_LimitNum is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.LimitNum);
        return 1;
    }

    private static int Get_AddType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_AddType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.AddType);
        return 1;
    }

    /// <summary>
    /// AddPoint and ArenaAddPoint below are exposed side by side. The binding never chooses between
    /// them, so the script decides which one applies.
    /// </summary>
    private static int Get_AddPoint(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_AddPoint is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.AddPoint);
        return 1;
    }

    /// <summary>
    /// Like the other Arena-prefixed getters, this one reads its own field unconditionally, with no
    /// fallback to the non-Arena value.
    /// </summary>
    private static int Get_ArenaAddPoint(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ArenaAddPoint is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ArenaAddPoint);
        return 1;
    }

    private static int Get_IconType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_IconType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.IconType);
        return 1;
    }

    private static int Get_IconColor(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_IconColor is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.IconColor);
        return 1;
    }

    private static int Get_AnimationId(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_AnimationId is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.AnimationId);
        return 1;
    }

    /// <summary>
    /// SearchGroup1 and SearchGroup2 are independent fields with identical getters. Each pushes
    /// only its own value.
    /// </summary>
    private static int Get_SearchGroup1(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_SearchGroup1 is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.SearchGroup1);
        return 1;
    }

    private static int Get_SearchGroup2(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_SearchGroup2 is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.SearchGroup2);
        return 1;
    }

    private static int Get_TargetType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_TargetType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.TargetType);
        return 1;
    }

    private static int Get_TargetAttribute(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_TargetAttribute is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.TargetAttribute);
        return 1;
    }

    private static int Get_TargetTribe(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_TargetTribe is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.TargetTribe);
        return 1;
    }

    /// <summary>
    /// Value, OptionValue, ArenaValue and ArenaOptionValue are four separate fields. Each is
    /// exposed unchanged and is never combined or scaled here.
    /// </summary>
    private static int Get_Value(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_Value is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.Value);
        return 1;
    }

    private static int Get_ConditionType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ConditionType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ConditionType);
        return 1;
    }

    private static int Get_ConditionValue(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ConditionValue is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ConditionValue);
        return 1;
    }

    private static int Get_OptionTargetType(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_OptionTargetType is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.OptionTargetType);
        return 1;
    }

    private static int Get_OptionTargetAttribute(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_OptionTargetAttribute is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.OptionTargetAttribute);
        return 1;
    }

    private static int Get_OptionTargetTribe(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_OptionTargetTribe is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.OptionTargetTribe);
        return 1;
    }

    private static int Get_OptionValue(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_OptionValue is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.OptionValue);
        return 1;
    }

    /// <summary>
    /// Pushes the stored field as it stands, even when it equals the default of a record created by
    /// New.
    /// </summary>
    private static int Get_ArenaValue(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ArenaValue is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ArenaValue);
        return 1;
    }

    /// <summary>
    /// This is the last registered getter. A new field needs a method in this same shape and a
    /// matching entry in the OpenLib array, or Lua cannot call it.
    /// </summary>
    private static int Get_ArenaOptionValue(UniLua.ILuaState lua)
    {
        // １番目の引数がクラスのテーブルかどうかのチェック.
        if (!lua.IsTable(1)) return lua.L_Error("Get_ArenaOptionValue is function not static.");

        var self = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as WeaponActionSkillTable.WeaponActionSkillData;
        lua.PushInteger(self.ArenaOptionValue);
        // Ends the getter like every other, with a single result on the stack.
        return 1;
    }

}
