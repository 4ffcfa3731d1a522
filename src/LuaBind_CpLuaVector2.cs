/*
 * Exposes CpLuaVector2 to Lua scripts as a library table of 30 C# functions, built by OpenLib.
 * Each wrapper reads its arguments from stack positions starting at 1, clears the stack with
 * SetTop(0), and calls the matching CpLuaVector2 member. It then pushes a single result and
 * returns how many values it pushed. A result is either a number, a boolean, a light userdata or a
 * new instance wrapped by CpLuaStackControl.PushInstance under the name "Vector2". The
 * instance-style functions, GetX through Get_OriginalVector2, first require argument 1 to be a
 * table and raise a Lua error otherwise, so a call such as Vector2.GetX() with no receiver fails
 * with a message.
 */
using System;
using System.Linq;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_CpLuaVector2 : ICpLuaModule
{
  public LuaBind_CpLuaVector2()
  {
  }

  /// <summary>
  /// The same string is passed to PushInstance by every wrapper below, so renaming it here means
  /// renaming it in each of those calls too.
  /// </summary>
  public string Name
  {
    get
    {
      return "Vector2";
    }
  }

  public Type OriginalType
  {
    get
    {
      return typeof (CpLuaVector2);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // The declared size must equal the number of entries or the C# compiler rejects the
    // initializer, so adding a function means raising 30 as well.
    NameFuncPair[] l = new NameFuncPair[30]
    {
      new NameFuncPair("Create", new CSharpFunctionDelegate(Create)),
      new NameFuncPair("CreateFromXY", new CSharpFunctionDelegate(CreateFromXY)),
      new NameFuncPair("CreateFromVector3", new CSharpFunctionDelegate(CreateFromVector3)),
      new NameFuncPair("one", new CSharpFunctionDelegate(one)),
      new NameFuncPair("right", new CSharpFunctionDelegate(right)),
      new NameFuncPair("up", new CSharpFunctionDelegate(up)),
      new NameFuncPair("zero", new CSharpFunctionDelegate(zero)),
      new NameFuncPair("Angle", new CSharpFunctionDelegate(Angle)),
      new NameFuncPair("ClampMagnitude", new CSharpFunctionDelegate(ClampMagnitude)),
      new NameFuncPair("Distance", new CSharpFunctionDelegate(Distance)),
      new NameFuncPair("Dot", new CSharpFunctionDelegate(Dot)),
      new NameFuncPair("Lerp", new CSharpFunctionDelegate(Lerp)),
      new NameFuncPair("Max", new CSharpFunctionDelegate(Max)),
      new NameFuncPair("Min", new CSharpFunctionDelegate(Min)),
      new NameFuncPair("MoveTowards", new CSharpFunctionDelegate(MoveTowards)),
      new NameFuncPair("Scale", new CSharpFunctionDelegate(Scale)),
      new NameFuncPair("SmoothDamp", new CSharpFunctionDelegate(SmoothDamp)),
      new NameFuncPair("Add", new CSharpFunctionDelegate(Add)),
      new NameFuncPair("Subtract", new CSharpFunctionDelegate(Subtract)),
      new NameFuncPair("Multiply", new CSharpFunctionDelegate(Multiply)),
      new NameFuncPair("Divide", new CSharpFunctionDelegate(Divide)),
      new NameFuncPair("Compare", new CSharpFunctionDelegate(Compare)),
      new NameFuncPair("GetX", new CSharpFunctionDelegate(GetX)),
      new NameFuncPair("GetY", new CSharpFunctionDelegate(GetY)),
      new NameFuncPair("SetX", new CSharpFunctionDelegate(SetX)),
      new NameFuncPair("SetY", new CSharpFunctionDelegate(SetY)),
      new NameFuncPair("GetMagnitude", new CSharpFunctionDelegate(GetMagnitude)),
      new NameFuncPair("GetSqrMagnitude", new CSharpFunctionDelegate(GetSqrMagnitude)),
      new NameFuncPair("GetNormalized", new CSharpFunctionDelegate(GetNormalized)),
      new NameFuncPair("Get_OriginalVector2", new CSharpFunctionDelegate(Get_OriginalVector2))
    };
    // L_NewLib pushes one new table holding all the functions in the array.
    lua.L_NewLib(l);
    // The table is duplicated and then stored in itself as __index, popping the copy and leaving
    // one table on the stack. If this table is used as a metatable, a lookup such as v:GetX() that
    // misses on an instance then falls back to these functions.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    // Reports the single library table left on the stack as the result.
    return 1;
  }

  private static int Create(ILuaState lua)
  {
    // Any arguments the script passed are discarded, because this constructor takes none.
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Create();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int CreateFromXY(ILuaState lua)
  {
    // Arguments are read before SetTop(0) in every wrapper, since clearing the stack first would
    // lose them. A missing or non-numeric argument reads as 0, so CreateFromXY(3) builds the
    // vector (3, 0).
    float x = (float) lua.ToNumber(1);
    float y = (float) lua.ToNumber(2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.CreateFromXY(x, y);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int CreateFromVector3(ILuaState lua)
  {
    // The argument must be a boxed UnityEngine.Vector3. Any other object makes the unboxing cast
    // throw InvalidCastException, and nil makes it throw NullReferenceException.
    UnityEngine.Vector3 v = (UnityEngine.Vector3) lua.ToObject(1);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.CreateFromVector3(v);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  /// <summary>
  /// Like the other constant constructors, this takes no arguments and always pushes a freshly
  /// wrapped instance.
  /// </summary>
  private static int one(ILuaState lua)
  {
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.one();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int right(ILuaState lua)
  {
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.right();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int up(ILuaState lua)
  {
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.up();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int zero(ILuaState lua)
  {
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.zero();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Angle(ILuaState lua)
  {
    // The hard cast throws InvalidCastException if either wrapped object is not a CpLuaVector2.
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    // The float result is widened to double because PushNumber takes a Lua number.
    double num = (double) CpLuaVector2.Angle(cpLuaVector2_1, cpLuaVector2_2);
    lua.PushNumber(num);
    return 1;
  }

  private static int ClampMagnitude(ILuaState lua)
  {
    CpLuaVector2 original = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    // The limit is a plain number at position 2, not a vector; a missing limit reads as 0.
    float maxLength = (float) lua.ToNumber(2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.ClampMagnitude(original, maxLength);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Distance(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    double num = (double) CpLuaVector2.Distance(cpLuaVector2_1, cpLuaVector2_2);
    lua.PushNumber(num);
    return 1;
  }

  private static int Dot(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    double num = (double) CpLuaVector2.Dot(cpLuaVector2_1, cpLuaVector2_2);
    lua.PushNumber(num);
    return 1;
  }

  private static int Lerp(ILuaState lua)
  {
    // The argument order is from, to, t, so the script must pass t third.
    CpLuaVector2 from = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 to = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    float t = (float) lua.ToNumber(3);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Lerp(from, to, t);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Max(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Max(cpLuaVector2_1, cpLuaVector2_2);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Min(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Min(cpLuaVector2_1, cpLuaVector2_2);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int MoveTowards(ILuaState lua)
  {
    // The step size is the third argument and is passed through unchanged.
    CpLuaVector2 current = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 target = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    float maxDistanceDelta = (float) lua.ToNumber(3);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.MoveTowards(current, target, maxDistanceDelta);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Scale(ILuaState lua)
  {
    // Combines two vectors, unlike Multiply, which takes a number as its second argument.
    CpLuaVector2 a = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 b = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Scale(a, b);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int SmoothDamp(ILuaState lua)
  {
    // Arguments 1 to 3 must be wrapped vectors and arguments 4 to 6 are numbers. A missing
    // smoothTime, maxSpeed or deltaTime reads as 0.
    CpLuaVector2 current = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 target = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    CpLuaVector2 currentVelocity = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 3);
    float smoothTime = (float) lua.ToNumber(4);
    float maxSpeed = (float) lua.ToNumber(5);
    float deltaTime = (float) lua.ToNumber(6);
    lua.SetTop(0);
    // Only the returned vector is pushed back to the script.
    CpLuaVector2 instance_value = CpLuaVector2.SmoothDamp(current, target, currentVelocity, smoothTime, maxSpeed, deltaTime);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Add(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Add(cpLuaVector2_1, cpLuaVector2_2);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Subtract(ILuaState lua)
  {
    CpLuaVector2 cpLuaVector2_1 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 cpLuaVector2_2 = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Subtract(cpLuaVector2_1, cpLuaVector2_2);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Multiply(ILuaState lua)
  {
    // The second argument is a scalar; for component-wise multiplication of two vectors use Scale.
    CpLuaVector2 a = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    float d = (float) lua.ToNumber(2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Multiply(a, d);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Divide(ILuaState lua)
  {
    CpLuaVector2 a = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    // The divisor is a number, and whatever CpLuaVector2.Divide returns for it is wrapped
    // unchanged.
    float d = (float) lua.ToNumber(2);
    lua.SetTop(0);
    CpLuaVector2 instance_value = CpLuaVector2.Divide(a, d);
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Compare(ILuaState lua)
  {
    CpLuaVector2 a = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 1);
    CpLuaVector2 b = (CpLuaVector2) CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    // The comparison result reaches Lua as a boolean rather than a number.
    bool b1 = CpLuaVector2.Compare(a, b);
    lua.PushBoolean(b1);
    return 1;
  }

  private static int GetX(ILuaState lua)
  {
    // This rejects calls whose receiver is not a table, for example Vector2.GetX() with no
    // argument, and raises a Lua error carrying the message.
    if (!lua.IsTable(1))
      return lua.L_Error("GetX is function not static.");
    // With `as`, a table that wraps some other type yields null, and the call below then throws
    // NullReferenceException.
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    lua.SetTop(0);
    double num = (double) cpLuaVector2.GetX();
    lua.PushNumber(num);
    return 1;
  }

  private static int GetY(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("GetY is function not static.");
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    lua.SetTop(0);
    double num = (double) cpLuaVector2.GetY();
    lua.PushNumber(num);
    return 1;
  }

  private static int SetX(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("SetX is function not static.");
    // Argument 1 is the instance and argument 2 the new value, so v:SetX(5) sets x to 5.
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    float x = (float) lua.ToNumber(2);
    lua.SetTop(0);
    // The instance is changed in place and nothing is pushed, which is why this returns 0.
    cpLuaVector2.SetX(x);
    return 0;
  }

  private static int SetY(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("SetY is function not static.");
    // Argument 1 is the instance and argument 2 the new value; a missing value reads as 0.
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    float y = (float) lua.ToNumber(2);
    lua.SetTop(0);
    // The instance is changed in place and nothing is pushed, so the script gets no return value.
    cpLuaVector2.SetY(y);
    return 0;
  }

  private static int GetMagnitude(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("GetMagnitude is function not static.");
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    lua.SetTop(0);
    // The float magnitude is widened to a Lua number, as in GetX.
    double num = (double) cpLuaVector2.GetMagnitude();
    lua.PushNumber(num);
    return 1;
  }

  private static int GetSqrMagnitude(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("GetSqrMagnitude is function not static.");
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    lua.SetTop(0);
    // This pushes the squared length, so a script comparing distances can skip a square root.
    double num = (double) cpLuaVector2.GetSqrMagnitude();
    lua.PushNumber(num);
    return 1;
  }

  private static int GetNormalized(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("GetNormalized is function not static.");
    CpLuaVector2 cpLuaVector2_1 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    lua.SetTop(0);
    // The script receives a new wrapped instance, while the receiver is left as
    // CpLuaVector2.GetNormalized leaves it.
    CpLuaVector2 instance_value = cpLuaVector2_1.GetNormalized();
    CpLuaStackControl.PushInstance(lua, "Vector2", (object) instance_value);
    return 1;
  }

  private static int Get_OriginalVector2(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_OriginalVector2 is function not static.");
    // Unlike the other wrappers, this one never calls SetTop(0), so the receiver stays on the
    // stack beneath the pushed value.
    CpLuaVector2 cpLuaVector2 = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector2;
    // The underlying vector is handed to Lua as light userdata. That is the form
    // CreateFromVector3-style readers take back with ToObject.
    lua.PushLightUserData((object) cpLuaVector2.OriginalVector2);
    // Returning 1 makes Lua take only the topmost value, the userdata, and ignore the receiver
    // left below it.
    return 1;
  }
}
