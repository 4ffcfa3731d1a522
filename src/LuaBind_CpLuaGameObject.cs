/*
 * Exposes CpLuaGameObject to Lua scripts as a module named "UnityGameObject". OpenLib builds one
 * library table of C# functions, sets its "__index" to itself, and adds a PrimitiveType table of
 * integer constants. Each function reads its arguments from the Lua stack by position, clears the
 * stack with SetTop(0) if it pushes a result afterwards, calls the matching CpLuaGameObject
 * member, and returns the number of values it pushed. Factory and lookup functions take plain
 * arguments. Instance functions need the wrapped instance table at index 1, as colon-call syntax
 * passes it, and raise a Lua error otherwise.
 */
using System;
using SELLEVIK.Zenbevan.Script;
using UniLua;
using UnityEngine;
using LuaModule = LuaBind_CpLuaGameObject;

//-----------------------------------------------------------------------------
public sealed class LuaBind_CpLuaGameObject : ICpLuaModule {
	//=========================================================================
	/// <summary>
	/// コンストラクタです。
	/// </summary>
	public LuaBind_CpLuaGameObject() {
		/* NOP */
	}
	
	/// <summary>
	/// モジュール名です。
	/// </summary>
	public String Name {
		// Every function here also passes this string to CpLuaStackControl.PushInstance as the
		// class name, so renaming the module means changing those literals in step.
		get { return "UnityGameObject"; }
	}

	/// <summary>
	/// 元のクラス型です。
	/// </summary>
	public Type OriginalType {
		// CpLuaGameObject is the C# type every function in this module unwraps from Lua arguments
		// or wraps into Lua results.
		get { return typeof(CpLuaGameObject); }
	}

	/// <summary>
	/// モジュールを開きます。
	/// </summary>
	public Int32 OpenLib(ILuaState lua) {
		// Each pair binds a Lua-visible key to a C# function; the key "New" is served by __New,
		// and the Get_/Set_ pairs stand in for CpLuaGameObject properties.
		NameFuncPair[] pArray = new NameFuncPair[] {
			new NameFuncPair("Create", Create),
			new NameFuncPair("CreatePrimitive", CreatePrimitive),
			new NameFuncPair("CreateFromResources", CreateFromResources),
			new NameFuncPair("Copy", Copy),
			new NameFuncPair("Find", Find),
			new NameFuncPair("FindWithTag", FindWithTag),
			new NameFuncPair("FindWithTagAll", FindWithTagAll),
			new NameFuncPair("GetGameObject", GetGameObject),
			new NameFuncPair("Destroy", Destroy),
			new NameFuncPair("DestroyImmediate", DestroyImmediate),
			new NameFuncPair("SendMessage", SendMessage),
			new NameFuncPair("SendMessageInt", SendMessageInt),
			new NameFuncPair("SendMessageFloat", SendMessageFloat),
			new NameFuncPair("GetChild", GetChild),
			new NameFuncPair("GetChildAll", GetChildAll),
			new NameFuncPair("MoveWorld", MoveWorld),
			new NameFuncPair("MoveLocal", MoveLocal),
			new NameFuncPair("MoveTarget", MoveTarget),
			new NameFuncPair("SetPositionWorld", SetPositionWorld),
			new NameFuncPair("SetPositionLocal", SetPositionLocal),
			new NameFuncPair("GetPositionWorld", GetPositionWorld),
			new NameFuncPair("GetPositionLocal", GetPositionLocal),
			new NameFuncPair("RotateWorld", RotateWorld),
			new NameFuncPair("RotateLocal", RotateLocal),
			new NameFuncPair("RotateAxisWorld", RotateAxisWorld),
			new NameFuncPair("RotateAxisLocal", RotateAxisLocal),
			new NameFuncPair("SetAngleWorld", SetAngleWorld),
			new NameFuncPair("SetAngleLocal", SetAngleLocal),
			new NameFuncPair("SetAngleAxisWorld", SetAngleAxisWorld),
			new NameFuncPair("SetAngleAxisLocal", SetAngleAxisLocal),
			new NameFuncPair("GetAngleWorld", GetAngleWorld),
			new NameFuncPair("GetAngleLocal", GetAngleLocal),
			new NameFuncPair("Scaling", Scaling),
			new NameFuncPair("SetScale", SetScale),
			new NameFuncPair("GetScaleWorld", GetScaleWorld),
			new NameFuncPair("GetScaleLocal", GetScaleLocal),
			new NameFuncPair("ResetTransformWorld", ResetTransformWorld),
			new NameFuncPair("ResetPositionWorld", ResetPositionWorld),
			new NameFuncPair("ResetAngleWorld", ResetAngleWorld),
			new NameFuncPair("ResetScaleWorld", ResetScaleWorld),
			new NameFuncPair("ResetTransformLocal", ResetTransformLocal),
			new NameFuncPair("ResetPositionLocal", ResetPositionLocal),
			new NameFuncPair("ResetAngleLocal", ResetAngleLocal),
			new NameFuncPair("ResetScaleLocal", ResetScaleLocal),
			new NameFuncPair("SetColliderEnabled", SetColliderEnabled),
			new NameFuncPair("SetBoxColliderBounds", SetBoxColliderBounds),
			new NameFuncPair("Collider2DOverlapPoint", Collider2DOverlapPoint),
			new NameFuncPair("Get_OriginalGameObject", Get_OriginalGameObject),
			new NameFuncPair("Set_OriginalGameObject", Set_OriginalGameObject),
			new NameFuncPair("Get_OriginalTransform", Get_OriginalTransform),
			new NameFuncPair("Set_OriginalTransform", Set_OriginalTransform),
			new NameFuncPair("Get_Tag", Get_Tag),
			new NameFuncPair("Set_Tag", Set_Tag),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Set_Name", Set_Name),
			new NameFuncPair("Get_Active", Get_Active),
			new NameFuncPair("Set_Active", Set_Active),
			new NameFuncPair("Get_Parent", Get_Parent),
			new NameFuncPair("Set_Parent", Set_Parent),
			new NameFuncPair("New", __New)
		};
		// L_NewLib creates a table holding every pair and leaves it on top of the stack.
		lua.L_NewLib(pArray);
		// The library table is duplicated and the copy is stored as its own "__index" field.
		// Afterwards only the table remains on the stack, and it can serve as a metatable whose
		// key lookups fall back to these same functions.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// A nested table is filled with named integers, Sphere=0 through Quad=5. Each SetField(-2,
		// ...) pops the integer just pushed and stores it into the nested table one slot below.
		lua.NewTable();
		lua.PushInteger(0);
		lua.SetField(-2, "Sphere");
		lua.PushInteger(1);
		lua.SetField(-2, "Capsule");
		lua.PushInteger(2);
		lua.SetField(-2, "Cylinder");
		lua.PushInteger(3);
		lua.SetField(-2, "Cube");
		lua.PushInteger(4);
		lua.SetField(-2, "Plane");
		lua.PushInteger(5);
		lua.SetField(-2, "Quad");
		// This SetField pops the nested table and stores it as the library's PrimitiveType field,
		// so scripts can pass PrimitiveType.Cube (3) as CreatePrimitive's second argument. These
		// numbers must match the CpLuaGameObject.PrimitiveType values that the cast in
		// CreatePrimitive produces.
		lua.SetField(-2, "PrimitiveType");
		// The only value left on the stack is the library table, and it is the module's single
		// result.
		return 1;
	}

	/// <summary>
	/// インスタンス化します。
	/// </summary>
	public static Int32 __New(ILuaState lua) {
		// New takes a raw GameObject as argument 1, not an instance table, and does no IsTable
		// check. The direct cast raises InvalidCastException when that argument is some other
		// object.
		UnityEngine.GameObject pFromObj = (UnityEngine.GameObject)lua.ToObject(1);
		// The new wrapper is pushed under the same "UnityGameObject" name that the Name property
		// returns, and becomes the single result.
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", new CpLuaGameObject(pFromObj));
		return 1;
	}

	/// <summary>
	/// This is a static factory with no instance check. Argument 1 is the only value passed on to
	/// CpLuaGameObject.Create.
	/// </summary>
	private static Int32 Create(ILuaState lua) {
		System.String pTagname = lua.ToString(1);

		// Arguments are read before the stack is cleared. Clearing first leaves the pushed wrapper
		// as the only value on the stack, which is what the return count of 1 refers to.
		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.Create(pTagname);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// The integer in argument 2 is cast straight to the enum with no range check. For example,
	/// PrimitiveType.Cylinder from the constants table arrives here as 2.
	/// </summary>
	private static Int32 CreatePrimitive(ILuaState lua) {
		System.String pName = lua.ToString(1);
		CpLuaGameObject.PrimitiveType pPrimitiveType = (CpLuaGameObject.PrimitiveType)lua.ToInteger(2);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.CreatePrimitive(pName, pPrimitiveType);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// Takes a single name string and wraps whatever CpLuaGameObject.CreateFromResources returns.
	/// </summary>
	private static Int32 CreateFromResources(ILuaState lua) {
		System.String pPrefabName = lua.ToString(1);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.CreateFromResources(pPrefabName);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// Argument 1 must be a raw GameObject, not an instance table, because it goes through a direct
	/// cast. Argument 2 is passed on as the name.
	/// </summary>
	private static Int32 Copy(ILuaState lua) {
		UnityEngine.GameObject pOriginal = (UnityEngine.GameObject)lua.ToObject(1);
		System.String pName = lua.ToString(2);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.Copy(pOriginal, pName);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// Takes one string and pushes the wrapped result of CpLuaGameObject.Find as the single return
	/// value.
	/// </summary>
	private static Int32 Find(ILuaState lua) {
		System.String pTagName = lua.ToString(1);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.Find(pTagName);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// Like Find, but the lookup goes through CpLuaGameObject.FindWithTag.
	/// </summary>
	private static Int32 FindWithTag(ILuaState lua) {
		System.String pTagName = lua.ToString(1);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.FindWithTag(pTagName);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// A null array from CpLuaGameObject becomes a single nil. Otherwise PushArray pushes the whole
	/// array as one value, so the function returns 1 in both cases.
	/// </summary>
	private static Int32 FindWithTagAll(ILuaState lua) {
		System.String pTagName = lua.ToString(1);

		lua.SetTop(0);
		CpLuaGameObject[] pReturns = CpLuaGameObject.FindWithTagAll(pTagName);
		if (pReturns == null) { lua.PushNil(); return 1; }
		CpLuaStackControl.PushArray(lua, pReturns);
		return 1;
	}

	/// <summary>
	/// Argument 1 must be a MonoBehaviour object; the direct cast raises InvalidCastException for
	/// anything else.
	/// </summary>
	private static Int32 GetGameObject(ILuaState lua) {
		UnityEngine.MonoBehaviour pMonoBehaviour = (UnityEngine.MonoBehaviour)lua.ToObject(1);

		lua.SetTop(0);
		CpLuaGameObject pReturn = CpLuaGameObject.GetGameObject(pMonoBehaviour);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// The IsTable check limits this to instance calls such as obj:Destroy(); a call without the
	/// instance returns through L_Error. When the table is not a wrapped CpLuaGameObject, the
	/// as-cast leaves pThis null.
	/// </summary>
	private static Int32 Destroy(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Destroy is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.Destroy();
		// Returns 0, so Lua receives no results.
		return 0;
	}

	/// <summary>
	/// Same shape as Destroy; only the CpLuaGameObject member it calls differs.
	/// </summary>
	private static Int32 DestroyImmediate(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("DestroyImmediate is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.DestroyImmediate();
		return 0;
	}

	/// <summary>
	/// Argument 3 goes through ToObject with no conversion, so it may be any Lua value, including
	/// nil. The Int and Float variants below convert it instead.
	/// </summary>
	private static Int32 SendMessage(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SendMessage is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.String pMethodName = lua.ToString(2);
		System.Object pValue = lua.ToObject(3);

		lua.SetTop(0);
		pThis.SendMessage(pMethodName, pValue);
		return 0;
	}

	/// <summary>
	/// Argument 3 is converted with ToInteger before it is sent.
	/// </summary>
	private static Int32 SendMessageInt(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SendMessageInt is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.String pMethodName = lua.ToString(2);
		System.Int32 pValue = lua.ToInteger(3);

		lua.SetTop(0);
		pThis.SendMessageInt(pMethodName, pValue);
		return 0;
	}

	/// <summary>
	/// ToNumber yields a double that is narrowed to Single. For example, 0.1 becomes the nearest
	/// float, about 0.100000001.
	/// </summary>
	private static Int32 SendMessageFloat(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SendMessageFloat is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.String pMethodName = lua.ToString(2);
		System.Single pValue = (System.Single)lua.ToNumber(3);

		lua.SetTop(0);
		pThis.SendMessageFloat(pMethodName, pValue);
		return 0;
	}

	/// <summary>
	/// Argument 2 is the child name; the wrapped child becomes the single result.
	/// </summary>
	private static Int32 GetChild(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetChild is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.String pName = lua.ToString(2);

		lua.SetTop(0);
		CpLuaGameObject pReturn = pThis.GetChild(pName);
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pReturn);
		return 1;
	}

	/// <summary>
	/// A null array gives one nil, and any other array is pushed as a single value, the same as
	/// FindWithTagAll.
	/// </summary>
	private static Int32 GetChildAll(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetChildAll is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		CpLuaGameObject[] pReturns = pThis.GetChildAll();
		if (pReturns == null) { lua.PushNil(); return 1; }
		CpLuaStackControl.PushArray(lua, pReturns);
		return 1;
	}

	/// <summary>
	/// Arguments 2 to 4 are x, y and z. Each is read as a double and narrowed to Single before the
	/// call.
	/// </summary>
	private static Int32 MoveWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("MoveWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.MoveWorld(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Same argument layout as MoveWorld; only the called member differs.
	/// </summary>
	private static Int32 MoveLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("MoveLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.MoveLocal(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Argument 2 must be another wrapped instance. Unlike pThis, it uses a direct cast, so
	/// InvalidCastException is raised when ToInstance returns some other type. Argument 3, the
	/// speed, is narrowed to Single.
	/// </summary>
	private static Int32 MoveTarget(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("MoveTarget is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		CpLuaGameObject pTarget = (CpLuaGameObject)CpLuaStackControl.ToInstance(lua, 2);
		System.Single pSpeed = (System.Single)lua.ToNumber(3);

		lua.SetTop(0);
		pThis.MoveTarget(pTarget, pSpeed);
		return 0;
	}

	/// <summary>
	/// Three coordinates in arguments 2 to 4 are narrowed to Single and passed in x, y, z order.
	/// </summary>
	private static Int32 SetPositionWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetPositionWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.SetPositionWorld(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Same layout as SetPositionWorld, with the local-space member as the target.
	/// </summary>
	private static Int32 SetPositionLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetPositionLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.SetPositionLocal(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Returns the array's elements as separate Lua results, so a three-element array supports x,
	/// y, z = obj:GetPositionWorld(). A null array gives one nil. The return count equals the array
	/// length, so an empty array returns nothing.
	/// </summary>
	private static Int32 GetPositionWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetPositionWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetPositionWorld();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Spreads the local position array into separate results in the same way as GetPositionWorld.
	/// </summary>
	private static Int32 GetPositionLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetPositionLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetPositionLocal();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Arguments 2 to 4 are three Single values passed in x, y, z order.
	/// </summary>
	private static Int32 RotateWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("RotateWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.RotateWorld(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Same layout as RotateWorld, calling the local-space member.
	/// </summary>
	private static Int32 RotateLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("RotateLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.RotateLocal(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Arguments 2 to 4 give the axis components and argument 5 the angle. All four are narrowed to
	/// Single and passed in that order.
	/// </summary>
	private static Int32 RotateAxisWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("RotateAxisWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);
		System.Single pAngle = (System.Single)lua.ToNumber(5);

		lua.SetTop(0);
		pThis.RotateAxisWorld(pX, pY, pZ, pAngle);
		return 0;
	}

	/// <summary>
	/// Same five-argument layout as RotateAxisWorld.
	/// </summary>
	private static Int32 RotateAxisLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("RotateAxisLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);
		System.Single pAngle = (System.Single)lua.ToNumber(5);

		lua.SetTop(0);
		pThis.RotateAxisLocal(pX, pY, pZ, pAngle);
		return 0;
	}

	/// <summary>
	/// Three values in arguments 2 to 4 are narrowed to Single and passed in x, y, z order.
	/// </summary>
	private static Int32 SetAngleWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetAngleWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.SetAngleWorld(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Same layout as SetAngleWorld, calling the local-space member.
	/// </summary>
	private static Int32 SetAngleLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetAngleLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.SetAngleLocal(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Axis x, y and z come before the angle, in the same order RotateAxisWorld uses.
	/// </summary>
	private static Int32 SetAngleAxisWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetAngleAxisWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);
		System.Single pAngle = (System.Single)lua.ToNumber(5);

		lua.SetTop(0);
		pThis.SetAngleAxisWorld(pX, pY, pZ, pAngle);
		return 0;
	}

	/// <summary>
	/// Same five-argument layout as SetAngleAxisWorld.
	/// </summary>
	private static Int32 SetAngleAxisLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetAngleAxisLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);
		System.Single pAngle = (System.Single)lua.ToNumber(5);

		lua.SetTop(0);
		pThis.SetAngleAxisLocal(pX, pY, pZ, pAngle);
		return 0;
	}

	/// <summary>
	/// Spreads the returned array into separate results like GetPositionWorld; a null array gives a
	/// single nil.
	/// </summary>
	private static Int32 GetAngleWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetAngleWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetAngleWorld();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Same spreading of the returned array as GetAngleWorld.
	/// </summary>
	private static Int32 GetAngleLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetAngleLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetAngleLocal();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Arguments 2 to 4 are narrowed to Single and passed to Scaling. SetScale below reads the same
	/// layout but calls a different member.
	/// </summary>
	private static Int32 Scaling(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Scaling is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.Scaling(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Reads the same x, y, z layout as Scaling.
	/// </summary>
	private static Int32 SetScale(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetScale is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Single pX = (System.Single)lua.ToNumber(2);
		System.Single pY = (System.Single)lua.ToNumber(3);
		System.Single pZ = (System.Single)lua.ToNumber(4);

		lua.SetTop(0);
		pThis.SetScale(pX, pY, pZ);
		return 0;
	}

	/// <summary>
	/// Returns each element of the scale array as its own Lua result, or one nil for a null array.
	/// </summary>
	private static Int32 GetScaleWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetScaleWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetScaleWorld();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Same spreading of the returned array as GetScaleWorld.
	/// </summary>
	private static Int32 GetScaleLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("GetScaleLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		System.Single[] pReturns = pThis.GetScaleLocal();
		if (pReturns == null) { lua.PushNil(); return 1; }
		Int32 nNum = pReturns.Length;
		for (Int32 i = 0; i < nNum; ++i) { CpLuaStackControl.PushValue(lua, pReturns[i]); }
		return nNum;
	}

	/// <summary>
	/// Takes no arguments beyond the instance. The World and Local reset functions below share this
	/// shape and differ only in the member they call.
	/// </summary>
	private static Int32 ResetTransformWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetTransformWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetTransformWorld();
		return 0;
	}

	private static Int32 ResetPositionWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetPositionWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetPositionWorld();
		return 0;
	}

	private static Int32 ResetAngleWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetAngleWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetAngleWorld();
		return 0;
	}

	private static Int32 ResetScaleWorld(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetScaleWorld is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetScaleWorld();
		return 0;
	}

	private static Int32 ResetTransformLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetTransformLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetTransformLocal();
		return 0;
	}

	private static Int32 ResetPositionLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetPositionLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetPositionLocal();
		return 0;
	}

	private static Int32 ResetAngleLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetAngleLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetAngleLocal();
		return 0;
	}

	private static Int32 ResetScaleLocal(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("ResetScaleLocal is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.SetTop(0);
		pThis.ResetScaleLocal();
		return 0;
	}

	/// <summary>
	/// ToBoolean follows Lua truthiness: nil and false give false, and any other value, including
	/// 0, gives true.
	/// </summary>
	private static Int32 SetColliderEnabled(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetColliderEnabled is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		System.Boolean pFlag = lua.ToBoolean(2);

		lua.SetTop(0);
		pThis.SetColliderEnabled(pFlag);
		return 0;
	}

	/// <summary>
	/// Arguments 2 and 3 must hold boxed Vector3 values; the unboxing casts raise an exception for
	/// anything else.
	/// </summary>
	private static Int32 SetBoxColliderBounds(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("SetBoxColliderBounds is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		UnityEngine.Vector3 pCenter = (UnityEngine.Vector3)lua.ToObject(2);
		UnityEngine.Vector3 pSize = (UnityEngine.Vector3)lua.ToObject(3);

		lua.SetTop(0);
		pThis.SetBoxColliderBounds(pCenter, pSize);
		return 0;
	}

	/// <summary>
	/// Argument 2 must be a boxed Vector2. The boolean result is pushed after the stack is cleared,
	/// so it is the single return value.
	/// </summary>
	private static Int32 Collider2DOverlapPoint(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Collider2DOverlapPoint is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		UnityEngine.Vector2 pPosition = (UnityEngine.Vector2)lua.ToObject(2);

		lua.SetTop(0);
		System.Boolean pReturn = pThis.Collider2DOverlapPoint(pPosition);
		lua.PushBoolean(pReturn);
		return 1;
	}

	/// <summary>
	/// This property getter does not clear the stack. The pushed value sits above the arguments and
	/// Lua takes it as the single result. A null reference gives nil; otherwise the raw GameObject
	/// goes out as light user data rather than a wrapped table.
	/// </summary>
	private static Int32 Get_OriginalGameObject(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_OriginalGameObject is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		if (pThis.OriginalGameObject == null) { lua.PushNil(); return 1; }
		lua.PushLightUserData(pThis.OriginalGameObject);
		return 1;
	}

	/// <summary>
	/// The as-cast turns any value that is not a GameObject into null, so assigning a wrong type
	/// sets the property to null instead of raising an error.
	/// </summary>
	private static Int32 Set_OriginalGameObject(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_OriginalGameObject is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.OriginalGameObject = lua.ToObject(2) as UnityEngine.GameObject;
		return 0;
	}

	/// <summary>
	/// Pushes nil for a null transform, otherwise pushes the Transform as light user data.
	/// </summary>
	private static Int32 Get_OriginalTransform(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_OriginalTransform is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		if (pThis.OriginalTransform == null) { lua.PushNil(); return 1; }
		lua.PushLightUserData(pThis.OriginalTransform);
		return 1;
	}

	/// <summary>
	/// A value that is not a Transform becomes null through the as-cast before it is assigned.
	/// </summary>
	private static Int32 Set_OriginalTransform(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_OriginalTransform is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.OriginalTransform = lua.ToObject(2) as UnityEngine.Transform;
		return 0;
	}

	/// <summary>
	/// A null tag is returned as nil, not as an empty string.
	/// </summary>
	private static Int32 Get_Tag(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_Tag is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		if (pThis.Tag == null) { lua.PushNil(); return 1; }
		lua.PushString(pThis.Tag);
		return 1;
	}

	/// <summary>
	/// Argument 2 is passed to the Tag setter as ToString returns it.
	/// </summary>
	private static Int32 Set_Tag(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_Tag is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.Tag = lua.ToString(2);
		return 0;
	}

	/// <summary>
	/// A null name is returned as nil; otherwise the string is pushed.
	/// </summary>
	private static Int32 Get_Name(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_Name is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		if (pThis.Name == null) { lua.PushNil(); return 1; }
		lua.PushString(pThis.Name);
		return 1;
	}

	/// <summary>
	/// Argument 2 becomes the new name through ToString.
	/// </summary>
	private static Int32 Set_Name(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_Name is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.Name = lua.ToString(2);
		return 0;
	}

	/// <summary>
	/// Active is a Boolean, so there is no nil case and exactly one value is returned.
	/// </summary>
	private static Int32 Get_Active(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_Active is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		lua.PushBoolean(pThis.Active);
		return 1;
	}

	/// <summary>
	/// Uses the same Lua truthiness as SetColliderEnabled: only nil and false deactivate.
	/// </summary>
	private static Int32 Set_Active(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_Active is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.Active = lua.ToBoolean(2);
		return 0;
	}

	/// <summary>
	/// The parent is pushed through PushInstance as a wrapped instance, not as light user data, and
	/// there is no null check here.
	/// </summary>
	private static Int32 Get_Parent(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Get_Parent is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;

		CpLuaStackControl.PushInstance(lua, "UnityGameObject", pThis.Parent);
		return 1;
	}

	/// <summary>
	/// Argument 2 should be another wrapped instance. When ToInstance yields anything other than a
	/// CpLuaGameObject, the as-cast sets the parent to null.
	/// </summary>
	private static Int32 Set_Parent(ILuaState lua) {
		if (!lua.IsTable(1)) return lua.L_Error("Set_Parent is function not static.");
		CpLuaGameObject pThis = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
		pThis.Parent = CpLuaStackControl.ToInstance(lua, 2) as CpLuaGameObject;
		return 0;
	}
}
