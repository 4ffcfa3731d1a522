/*
 * Lets UniLua scripts read AbilityGrowthTable.AbilityGrowthData records through a library table of
 * getters plus a New constructor. OpenLib builds that table, makes it its own __index and returns
 * it as its single result. New pushes a default record through CpLuaStackControl. Each getter
 * needs a table as argument 1, gets the C# object back with ToInstance and pushes one field as a
 * Lua integer. Get_Version pushes a constant instead of a field.
 */
using static AbilityGrowthTable;
using SELLEVIK.Zenbevan.Script;
using System;
using UniLua;

public sealed class LuaBind_AbilityGrowthData : ICpLuaModule
{
  public LuaBind_AbilityGrowthData()
  {
  }

  public string Name
  {
    get
    {
      return "AbilityGrowthData";
    }
  }

  public System.Type OriginalType
  {
    get
    {
      return typeof (AbilityGrowthTable.AbilityGrowthData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // The Lua-visible names are these strings, so renaming a C# method leaves script calls
    // unchanged; "New" maps to __New.
    NameFuncPair[] l = new NameFuncPair[7]
    {
      new NameFuncPair("Get_AbilityGrowthId", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_AbilityGrowthId)),
      new NameFuncPair("Get_AbilityGroupId", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_AbilityGroupId)),
      new NameFuncPair("Get_MonsterId", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_MonsterId)),
      new NameFuncPair("Get_GrowthPoint", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_GrowthPoint)),
      new NameFuncPair("Get_AbilityId", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_AbilityId)),
      new NameFuncPair("Get_Version", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.Get_Version)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_AbilityGrowthData.__New))
    };
    lua.L_NewLib(l);
    // Copies the new table so that SetField(-2) can store the copy as the table's own __index and
    // pop it, leaving one table for the single return value.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // The type string equals Name, tying the pushed object to this module.
    CpLuaStackControl.PushInstance(lua, "AbilityGrowthData", (object) new AbilityGrowthTable.AbilityGrowthData());
    return 1;
  }

  private static int Get_AbilityGrowthId(ILuaState lua)
  {
    // Scripts must use method syntax, record:Get_AbilityGrowthId(), so the instance arrives as
    // argument 1; any non-table there raises this error.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_AbilityGrowthId is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    lua.PushInteger((long) instance.AbilityGrowthId);
    return 1;
  }

  private static int Get_AbilityGroupId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_AbilityGroupId is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    lua.PushInteger((long) instance.AbilityGroupId);
    return 1;
  }

  private static int Get_MonsterId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_MonsterId is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    lua.PushInteger((long) instance.MonsterId);
    return 1;
  }

  private static int Get_GrowthPoint(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_GrowthPoint is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    lua.PushInteger((long) instance.GrowthPoint);
    return 1;
  }

  private static int Get_AbilityId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_AbilityId is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    lua.PushInteger((long) instance.AbilityId);
    return 1;
  }

  private static int Get_Version(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Version is function not static.");
    AbilityGrowthData instance = CpLuaStackControl.ToInstance(lua, 1) as AbilityGrowthData;
    // Pushes the fixed value 0 for this record type, whatever the instance holds.
    lua.PushInteger(0L);
    return 1;
  }
}
