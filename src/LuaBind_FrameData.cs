using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Exposes the fields of FrameTable.FrameData to Lua as a library table of getters, each taking the
/// instance as its first argument.
/// </summary>
public sealed class LuaBind_FrameData : ICpLuaModule
{
  public LuaBind_FrameData(){}
  public String Name { get { return "FrameData"; } }
  public Type OriginalType { get { return typeof(FrameTable.FrameData); } }

  public int OpenLib(ILuaState lua)
  {
    // Each pair maps a Lua-visible name to a static handler: "New" builds an instance, and the
    // rest read one field each.
    NameFuncPair[] funcs = {
      new NameFuncPair("Get_FrameId", Get_FrameId),
      new NameFuncPair("Get_FrameName", Get_FrameName),
      new NameFuncPair("Get_FrameIconId", Get_FrameIconId),
      new NameFuncPair("Get_FrameDetail", Get_FrameDetail),
      new NameFuncPair("Get_FrameGradeName", Get_FrameGradeName),
      new NameFuncPair("Get_ClearNum", Get_ClearNum),
      new NameFuncPair("New", __New),
    };

    lua.L_NewLib(funcs);

    // Copies the new library table and stores the copy as its own "__index" field, so lookups
    // through a metatable set to this table find these functions.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");

    // One result: the library table still on the stack.
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // A fresh, default-constructed FrameData is pushed under the "FrameData" name as the single
    // result.
    lua.PushInstance( "FrameData", new FrameTable.FrameData() );
    return 1;
  }

  private static int Get_FrameId(ILuaState lua)
  {
    // Slot 1 must be a table, so a dot-call with no object raises a Lua error before any field is
    // read.
    if(lua.IsTable(1)==false) return lua.L_Error("Get_FrameId is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    lua.PushInteger(obj.FrameId);

    return 1;
  }

  private static int Get_FrameName(ILuaState lua)
  {
    if(lua.IsTable(1)==false) return lua.L_Error("Get_FrameName is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    // A null string becomes nil, not an empty string, so scripts can test for absence.
    if(obj.FrameName == null)
      lua.PushNil();
    else
      lua.PushString(obj.FrameName);

    return 1;
  }

  private static int Get_FrameIconId(ILuaState lua)
  {
    if(lua.IsTable(1)==false) return lua.L_Error("Get_FrameIconId is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    lua.PushInteger(obj.FrameIconId);

    return 1;
  }

  private static int Get_FrameDetail(ILuaState lua)
  {
    if(lua.IsTable(1)==false) return lua.L_Error("Get_FrameDetail is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    if(obj.FrameDetail == null)
      lua.PushNil();
    else
      lua.PushString(obj.FrameDetail);

    return 1;
  }

  private static int Get_FrameGradeName(ILuaState lua)
  {
    if(lua.IsTable(1)==false) return lua.L_Error("Get_FrameGradeName is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    if(obj.FrameGradeName == null)
      lua.PushNil();
    else
      lua.PushString(obj.FrameGradeName);

    return 1;
  }

  private static int Get_ClearNum(ILuaState lua)
  {
    // Same receiver check as the other getters; the count is pushed as a Lua integer.
    if(lua.IsTable(1)==false) return lua.L_Error("Get_ClearNum is function not static.");
    var obj = lua.ToInstance(1) as FrameTable.FrameData;

    lua.PushInteger(obj.ClearNum);

    return 1;
  }
}
