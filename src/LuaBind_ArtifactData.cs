/*
 * Lets UniLua scripts read ArtifactTable.ArtifactData records through a library table of sixteen
 * getters plus a New constructor. OpenLib registers the name/function pairs, sets the table as its
 * own __index and returns it. New pushes a default-constructed record through CpLuaStackControl.
 * Each getter requires a table as argument 1, recovers the C# object with ToInstance and pushes
 * one field. Numeric fields are pushed as Lua integers and the three text fields as strings or
 * nil. Get_Version instead pushes the constant 1.
 */
using static ArtifactTable;
using SELLEVIK.Zenbevan.Script;
using System;
using UniLua;

public sealed class LuaBind_ArtifactData : ICpLuaModule
{
  public LuaBind_ArtifactData()
  {
  }

  public string Name
  {
    get
    {
      return "ArtifactData";
    }
  }

  public System.Type OriginalType
  {
    get
    {
      return typeof (ArtifactTable.ArtifactData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // Eighteen pairs: sixteen getters, Get_Version and New. Adding a field to scripts means
    // writing a getter and listing it here with a matching array size.
    NameFuncPair[] l = new NameFuncPair[18]
    {
      new NameFuncPair("Get_ArtifactId", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactId)),
      new NameFuncPair("Get_ArtifactName", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactName)),
      new NameFuncPair("Get_ArtifactDescription", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactDescription)),
      new NameFuncPair("Get_ArtifactSimpleDescription", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactSimpleDescription)),
      new NameFuncPair("Get_ArtifactCategory", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactCategory)),
      new NameFuncPair("Get_Rarity", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_Rarity)),
      new NameFuncPair("Get_Type", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_Type)),
      new NameFuncPair("Get_Attribute", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_Attribute)),
      new NameFuncPair("Get_Tribe", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_Tribe)),
      new NameFuncPair("Get_ConditionType", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ConditionType)),
      new NameFuncPair("Get_ArenaOnly", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArenaOnly)),
      new NameFuncPair("Get_EffectValueMin", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_EffectValueMin)),
      new NameFuncPair("Get_EffectValueMax", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_EffectValueMax)),
      new NameFuncPair("Get_OptionValue", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_OptionValue)),
      new NameFuncPair("Get_MaxLevel", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_MaxLevel)),
      new NameFuncPair("Get_ArtifactExperienceType", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_ArtifactExperienceType)),
      new NameFuncPair("Get_Version", new CSharpFunctionDelegate(LuaBind_ArtifactData.Get_Version)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_ArtifactData.__New))
    };
    lua.L_NewLib(l);
    // Duplicating the table lets SetField(-2, "__index") point the table at itself and pop the
    // copy. The stack then ends with just the library table, which is the one value OpenLib
    // returns.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // Registers the record under the same string that Name returns. The record comes from its
    // parameterless constructor, so its fields hold whatever that constructor sets.
    CpLuaStackControl.PushInstance(lua, "ArtifactData", (object) new ArtifactTable.ArtifactData());
    return 1;
  }

  private static int Get_ArtifactId(ILuaState lua)
  {
    // Only the method form artifact:Get_ArtifactId() passes a table as argument 1. A dot call with
    // no arguments fails this check and raises the error.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactId is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.ArtifactId);
    return 1;
  }

  private static int Get_ArtifactName(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactName is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // A null name reaches Lua as nil, so scripts can test it with a plain if before using it as a
    // string.
    if (instance.ArtifactName != null)
      lua.PushString(instance.ArtifactName);
    else
      lua.PushNil();
    return 1;
  }

  private static int Get_ArtifactDescription(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactDescription is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // The same null-to-nil rule as for the name, applied to the long description.
    if (instance.ArtifactDescription != null)
      lua.PushString(instance.ArtifactDescription);
    else
      lua.PushNil();
    return 1;
  }

  private static int Get_ArtifactSimpleDescription(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactSimpleDescription is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // The short description follows the same rule: nil in Lua when the C# field is null.
    if (instance.ArtifactSimpleDescription != null)
      lua.PushString(instance.ArtifactSimpleDescription);
    else
      lua.PushNil();
    return 1;
  }

  private static int Get_ArtifactCategory(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactCategory is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // The cast widens the field to long, the integer type that PushInteger takes. Scripts
    // therefore see a plain number here.
    lua.PushInteger((long) instance.ArtifactCategory);
    return 1;
  }

  private static int Get_Rarity(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Rarity is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.Rarity);
    return 1;
  }

  private static int Get_Type(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Type is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // Type reaches Lua as a number, not as a Lua type name.
    lua.PushInteger((long) instance.Type);
    return 1;
  }

  private static int Get_Attribute(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Attribute is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.Attribute);
    return 1;
  }

  private static int Get_Tribe(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Tribe is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.Tribe);
    return 1;
  }

  private static int Get_ConditionType(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ConditionType is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.ConditionType);
    return 1;
  }

  private static int Get_ArenaOnly(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArenaOnly is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // ArenaOnly is pushed as a number, not a boolean. Lua treats 0 as true, so scripts must
    // compare the value rather than test it directly.
    lua.PushInteger((long) instance.ArenaOnly);
    return 1;
  }

  private static int Get_EffectValueMin(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_EffectValueMin is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // The minimum and maximum come from separate fields through separate calls. Nothing here
    // compares them to each other.
    lua.PushInteger((long) instance.EffectValueMin);
    return 1;
  }

  private static int Get_EffectValueMax(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_EffectValueMax is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    lua.PushInteger((long) instance.EffectValueMax);
    return 1;
  }

  private static int Get_OptionValue(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_OptionValue is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // Pushed as an integer like the other numeric fields.
    lua.PushInteger((long) instance.OptionValue);
    return 1;
  }

  private static int Get_MaxLevel(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_MaxLevel is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // Passed through as stored, with no clamping.
    lua.PushInteger((long) instance.MaxLevel);
    return 1;
  }

  private static int Get_ArtifactExperienceType(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ArtifactExperienceType is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // ArtifactExperienceData's binding exposes a field with the same name, so scripts can compare
    // the two numbers directly.
    lua.PushInteger((long) instance.ArtifactExperienceType);
    return 1;
  }

  private static int Get_Version(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Version is function not static.");
    ArtifactData instance = CpLuaStackControl.ToInstance(lua, 1) as ArtifactData;
    // Pushes the constant 1 for this record type. It does not depend on the instance's fields.
    lua.PushInteger(1L);
    return 1;
  }
}
