/*
 * Lets UniLua scripts read ArtifactExperienceTable.ArtifactExperienceData records through getters
 * for id, type, level and experience amount, plus a Version getter and New. OpenLib registers
 * these, makes the table its own __index and returns it. New pushes a default record through
 * CpLuaStackControl. Each getter needs a table as argument 1, from which ToInstance recovers the
 * C# object, and pushes one value as a Lua integer.
 */
using static ArtifactExperienceTable;
using SELLEVIK.Zenbevan.Script;
using System;
using UniLua;

public sealed class LuaBind_ArtifactExperienceData : ICpLuaModule
{
  public LuaBind_ArtifactExperienceData()
  {
  }

  public string Name
  {
    get
    {
      return "ArtifactExperienceData";
    }
  }

  public System.Type OriginalType
  {
    get
    {
      return typeof (ArtifactExperienceTable.ArtifactExperienceData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // Six pairs: four field getters, Get_Version and New. The Lua names are the string literals.
    NameFuncPair[] l = new NameFuncPair[6]
    {
      new NameFuncPair("Get_ArtifactExperienceId", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.Get_ArtifactExperienceId)),
      new NameFuncPair("Get_ArtifactExperienceType", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.Get_ArtifactExperienceType)),
      new NameFuncPair("Get_Level", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.Get_Level)),
      new NameFuncPair("Get_ExperienceNum", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.Get_ExperienceNum)),
      new NameFuncPair("Get_Version", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.Get_Version)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_ArtifactExperienceData.__New))
    };
    lua.L_NewLib(l);
    // The copy becomes the table's __index through SetField(-2) and is popped, leaving only the
    // table to return.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // Uses the same type string that Name returns.
    CpLuaStackControl.PushInstance(lua, "ArtifactExperienceData", (object) new ArtifactExperienceTable.ArtifactExperienceData());
    return 1;
  }

  private static int Get_ArtifactExperienceId(ILuaState lua)
  {
    // Method syntax, record:Get_ArtifactExperienceId(), is required; without a table as argument 1
    // the call raises this error.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactExperienceId is function not static.");
    ArtifactExperienceData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactExperienceData;
    lua.PushInteger((long) instance.ArtifactExperienceId);
    return 1;
  }

  private static int Get_ArtifactExperienceType(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactExperienceType is function not static.");
    ArtifactExperienceData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactExperienceData;
    lua.PushInteger((long) instance.ArtifactExperienceType);
    return 1;
  }

  private static int Get_Level(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Level is function not static.");
    ArtifactExperienceData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactExperienceData;
    lua.PushInteger((long) instance.Level);
    return 1;
  }

  private static int Get_ExperienceNum(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ExperienceNum is function not static.");
    ArtifactExperienceData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactExperienceData;
    // ExperienceNum is pushed unchanged as an integer.
    lua.PushInteger((long) instance.ExperienceNum);
    return 1;
  }

  private static int Get_Version(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Version is function not static.");
    ArtifactExperienceData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactExperienceData;
    // Pushes the constant 1 regardless of the instance.
    lua.PushInteger(1L);
    return 1;
  }
}
