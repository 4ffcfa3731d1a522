public sealed partial class LuaBind_APIAccessParameter : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    /// <summary>
    /// Lua-side getter for m_nWorldAreaId. Argument 1 must be the script table that stands for an
    /// APIAccessParameter. The field is pushed as the one result, which is why the method returns
    /// 1, the count of values handed back to Lua. Every Get_ method below follows these same three
    /// steps.
    /// </summary>
    private static int Get_m_nWorldAreaId(UniLua.ILuaState lua)
    {
        // Argument 1 must be a table, as it is when a script calls with colon syntax and passes
        // the object itself. A number, nil or an empty argument list raises a Lua error with this
        // message instead of reading a field.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldAreaId is function not static.");
        // ToInstance maps the table at stack index 1 to the C# object behind it. The as-cast types
        // it as APIAccessParameter so its fields can be used directly.
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldAreaId);
        return 1;
    }
    /// <summary>
    /// Setter counterpart. Argument 1 is the object table and argument 2 the new value. Nothing is
    /// pushed, so it returns 0 results. Every Set_ method below uses this same stack layout.
    /// </summary>
    private static int Set_m_nWorldAreaId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldAreaId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // As in the Lua C API, ToInteger gives 0 for a value that cannot become a number. Calling
        // with nil, a boolean or a non-numeric string as argument 2 therefore stores 0 rather than
        // raising an error.
        instance.m_nWorldAreaId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonId exactly like the area id above. Lua receives a plain number, so the
    /// two ids can be compared or combined in script arithmetic.
    /// </summary>
    private static int Get_m_nWorldDungeonId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonId);
        return 1;
    }
    /// <summary>
    /// Stores whatever integer Lua passes, with no range check. A negative or zero id is accepted
    /// as is.
    /// </summary>
    private static int Set_m_nWorldDungeonId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nSubId. The value crosses to Lua as a number, like the other int fields in this
    /// class.
    /// </summary>
    private static int Get_m_nSubId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nSubId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nSubId);
        return 1;
    }
    /// <summary>
    /// Writes m_nSubId. Numeric strings follow Lua's string-to-number coercion, so passing "7" as
    /// argument 2 stores 7.
    /// </summary>
    private static int Set_m_nSubId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nSubId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nSubId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// m_nWorldDungeonStoneMoveFlg is read as an int, not a bool, so Lua receives a number. A
    /// script that tests it with a bare if sees even 0 as true, because Lua treats only nil and
    /// false as false. It has to compare against a number instead.
    /// </summary>
    private static int Get_m_nWorldDungeonStoneMoveFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonStoneMoveFlg is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonStoneMoveFlg);
        return 1;
    }
    /// <summary>
    /// Since this field goes through ToInteger, passing true from Lua does not store 1. A boolean
    /// cannot be converted, so the stored value becomes 0.
    /// </summary>
    private static int Set_m_nWorldDungeonStoneMoveFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonStoneMoveFlg is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonStoneMoveFlg = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonClearTurnNum as a number. The getter pushes whatever the setter or C#
    /// code last stored, with no adjustment.
    /// </summary>
    private static int Get_m_nWorldDungeonClearTurnNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonClearTurnNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonClearTurnNum);
        return 1;
    }
    private static int Set_m_nWorldDungeonClearTurnNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonClearTurnNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonClearTurnNum = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// The seed crosses to Lua as a number. The getter returns exactly what was last written, so a
    /// script can save the value and write it back unchanged through the setter below.
    /// </summary>
    private static int Get_m_nWorldDungeonSeed(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonSeed is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonSeed);
        return 1;
    }
    /// <summary>
    /// Stores the seed from argument 2. Passing 12345 and then calling the getter yields 12345.
    /// Passing nil silently resets it to 0 through ToInteger.
    /// </summary>
    private static int Set_m_nWorldDungeonSeed(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonSeed is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonSeed = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// The poison, paralysis and confusion counts below are three separate int fields. Each has its
    /// own getter and setter pair, and none of them reads or changes another.
    /// </summary>
    private static int Get_m_nWorldDungeonPoisonPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonPoisonPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonPoisonPieceNum);
        return 1;
    }
    private static int Set_m_nWorldDungeonPoisonPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonPoisonPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonPoisonPieceNum = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonParalysisPieceNum as a number, independently of the poison and
    /// confusion counts.
    /// </summary>
    private static int Get_m_nWorldDungeonParalysisPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonParalysisPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonParalysisPieceNum);
        return 1;
    }
    private static int Set_m_nWorldDungeonParalysisPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonParalysisPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonParalysisPieceNum = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonConfusionPieceNum as a number, independently of the poison and
    /// paralysis counts.
    /// </summary>
    private static int Get_m_nWorldDungeonConfusionPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonConfusionPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonConfusionPieceNum);
        return 1;
    }
    private static int Set_m_nWorldDungeonConfusionPieceNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonConfusionPieceNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonConfusionPieceNum = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonFinalWaveTurnCount as a number for Lua.
    /// </summary>
    private static int Get_m_nWorldDungeonFinalWaveTurnCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonFinalWaveTurnCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonFinalWaveTurnCount);
        return 1;
    }
    private static int Set_m_nWorldDungeonFinalWaveTurnCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonFinalWaveTurnCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonFinalWaveTurnCount = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonUnitTotalDamage. It is read and written as a 32-bit int like the other
    /// counters, not as a Lua floating-point value.
    /// </summary>
    private static int Get_m_nWorldDungeonUnitTotalDamage(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonUnitTotalDamage is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonUnitTotalDamage);
        return 1;
    }
    private static int Set_m_nWorldDungeonUnitTotalDamage(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonUnitTotalDamage is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonUnitTotalDamage = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// m_WorldSingleEventId has no n prefix, but the code reads and writes it as an int exactly
    /// like the n-prefixed fields.
    /// </summary>
    private static int Get_m_WorldSingleEventId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_WorldSingleEventId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_WorldSingleEventId);
        return 1;
    }
    private static int Set_m_WorldSingleEventId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_WorldSingleEventId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_WorldSingleEventId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonRecoverSkillCount as a number for Lua.
    /// </summary>
    private static int Get_m_nWorldDungeonRecoverSkillCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonRecoverSkillCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonRecoverSkillCount);
        return 1;
    }
    private static int Set_m_nWorldDungeonRecoverSkillCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonRecoverSkillCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonRecoverSkillCount = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonAllCoreBreakPieceCount as a number for Lua.
    /// </summary>
    private static int Get_m_nWorldDungeonAllCoreBreakPieceCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonAllCoreBreakPieceCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonAllCoreBreakPieceCount);
        return 1;
    }
    private static int Set_m_nWorldDungeonAllCoreBreakPieceCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonAllCoreBreakPieceCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonAllCoreBreakPieceCount = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nWorldDungeonAllRefreshPieceCount as a number for Lua.
    /// </summary>
    private static int Get_m_nWorldDungeonAllRefreshPieceCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonAllRefreshPieceCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nWorldDungeonAllRefreshPieceCount);
        return 1;
    }
    private static int Set_m_nWorldDungeonAllRefreshPieceCount(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonAllRefreshPieceCount is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nWorldDungeonAllRefreshPieceCount = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_layerId as a number. It is accessed the same way as the n-prefixed int fields.
    /// </summary>
    private static int Get_m_layerId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_layerId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_layerId);
        return 1;
    }
    private static int Set_m_layerId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_layerId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_layerId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nPlayType as a raw number. Any meaning of its values is left to the script or the C#
    /// side.
    /// </summary>
    private static int Get_m_nPlayType(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nPlayType is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nPlayType);
        return 1;
    }
    private static int Set_m_nPlayType(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nPlayType is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nPlayType = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nLobiRecStatus as a number for Lua.
    /// </summary>
    private static int Get_m_nLobiRecStatus(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nLobiRecStatus is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nLobiRecStatus);
        return 1;
    }
    private static int Set_m_nLobiRecStatus(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nLobiRecStatus is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nLobiRecStatus = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// This is the only string field in this part of the class. Unlike the numeric getters, it has
    /// to guard against a null value before pushing.
    /// </summary>
    private static int Get_m_oStrLobiMessage(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_oStrLobiMessage is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // A null field reaches Lua as nil rather than being passed to PushString. Scripts can
        // therefore test the result with a bare if.
        if (instance.m_oStrLobiMessage == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString((System.String)instance.m_oStrLobiMessage);
        }
        return 1;
    }
    private static int Set_m_oStrLobiMessage(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_oStrLobiMessage is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // As in the Lua C API, ToString returns null for anything that is neither a string nor a
        // number. Passing nil therefore clears the field, and the getter then pushes nil again. A
        // number such as 5 is stored as the string "5".
        instance.m_oStrLobiMessage = (System.String)lua.ToString(2);
        return 0;
    }
    /// <summary>
    /// m_nWorldDungeonSoloFlag carries an n prefix but is a bool. Unlike the int flag fields above,
    /// Lua sees true or false here.
    /// </summary>
    private static int Get_m_nWorldDungeonSoloFlag(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nWorldDungeonSoloFlag is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushBoolean((System.Boolean)instance.m_nWorldDungeonSoloFlag);
        return 1;
    }
    private static int Set_m_nWorldDungeonSoloFlag(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nWorldDungeonSoloFlag is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // ToBoolean applies Lua truthiness: only nil and false give false. Passing 0 or an empty
        // string as argument 2 sets the field to true, while leaving argument 2 out sets it to
        // false.
        instance.m_nWorldDungeonSoloFlag = (System.Boolean)lua.ToBoolean(2);
        return 0;
    }
    /// <summary>
    /// Reads m_bWorldDungeonGuildRaidFlg as a Lua boolean. Its setter below follows the same
    /// truthiness rule as the solo flag.
    /// </summary>
    private static int Get_m_bWorldDungeonGuildRaidFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_bWorldDungeonGuildRaidFlg is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushBoolean((System.Boolean)instance.m_bWorldDungeonGuildRaidFlg);
        return 1;
    }
    private static int Set_m_bWorldDungeonGuildRaidFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_bWorldDungeonGuildRaidFlg is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_bWorldDungeonGuildRaidFlg = (System.Boolean)lua.ToBoolean(2);
        return 0;
    }
    /// <summary>
    /// The gacha fields that follow are separate ints and bools on the same instance. Each getter
    /// and setter touches only its own field.
    /// </summary>
    private static int Get_m_nGachaId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nGachaId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nGachaId);
        return 1;
    }
    private static int Set_m_nGachaId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nGachaId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nGachaId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nGachaPlayNum as a number. The value is not checked against m_nGachaId or any other
    /// field.
    /// </summary>
    private static int Get_m_nGachaPlayNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nGachaPlayNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nGachaPlayNum);
        return 1;
    }
    private static int Set_m_nGachaPlayNum(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nGachaPlayNum is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nGachaPlayNum = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nGachaThemeId as a number for Lua.
    /// </summary>
    private static int Get_m_nGachaThemeId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nGachaThemeId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nGachaThemeId);
        return 1;
    }
    private static int Set_m_nGachaThemeId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nGachaThemeId is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nGachaThemeId = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Reads m_bFree as a Lua boolean.
    /// </summary>
    private static int Get_m_bFree(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_bFree is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushBoolean((System.Boolean)instance.m_bFree);
        return 1;
    }
    private static int Set_m_bFree(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_bFree is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // Because of Lua truthiness, calling this with the number 0 marks the field true.
        instance.m_bFree = (System.Boolean)lua.ToBoolean(2);
        return 0;
    }
    /// <summary>
    /// Reads m_bResume as a Lua boolean.
    /// </summary>
    private static int Get_m_bResume(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_bResume is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushBoolean((System.Boolean)instance.m_bResume);
        return 1;
    }
    private static int Set_m_bResume(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_bResume is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_bResume = (System.Boolean)lua.ToBoolean(2);
        return 0;
    }
    /// <summary>
    /// Reads m_nBindType as a raw number. Any meaning of its values is left to the caller.
    /// </summary>
    private static int Get_m_nBindType(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_nBindType is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        lua.PushInteger((System.Int32)instance.m_nBindType);
        return 1;
    }
    private static int Set_m_nBindType(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Set_m_nBindType is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        instance.m_nBindType = (System.Int32)lua.ToInteger(2);
        return 0;
    }
    /// <summary>
    /// Getter for the campaign list, the only array field here. Instead of a scalar it pushes a
    /// whole array, built from a fresh copy of the field.
    /// </summary>
    private static int Get_m_naCampaignList(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_m_naCampaignList is function not static.");
        APIAccessParameter instance = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
        // A null list takes this early exit and reaches Lua as nil. An empty list does not take
        // it: it still goes on to PushArray, with length 0.
        if (instance.m_naCampaignList == null)
        {
            lua.PushNil();
            return 1;
        }
        // PushArray is handed a new object array of the same length, not the field's own array.
        // For a 3-element list, slots 0 to 2 of the copy receive elements 0 to 2 in order.
        System.Object[] arrayDataClone = new System.Object[instance.m_naCampaignList.Length];
        for (int i = 0; i < instance.m_naCampaignList.Length; i++)
        {
            arrayDataClone[i] = instance.m_naCampaignList[i];
        }
        // Both the nil path and the array path return 1, so Lua always receives exactly one result
        // from this getter.
        SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, arrayDataClone);
        return 1;
    }
}
