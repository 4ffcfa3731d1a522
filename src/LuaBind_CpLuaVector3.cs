/*
 * Exposes CpLuaVector3 to UniLua scripts as a library table named "Vector3", whose functions are
 * small wrappers around CpLuaVector3 calls. OpenLib builds the table and sets its "__index" field
 * to itself. Each wrapper reads its arguments by stack position starting at 1 and calls the
 * matching CpLuaVector3 method. Every wrapper but Get_OriginalVector3 then empties the stack with
 * SetTop(0) before pushing its result. Vector results are pushed through
 * CpLuaStackControl.PushInstance, numbers and booleans directly, and member wrappers reject a call
 * whose first argument is not a table.
 */
using UniLua;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// LuaBind Class for CpLuaVector3
/// </summary>
public sealed class LuaBind_CpLuaVector3 : ICpLuaModule
{
    /// <summary>
    ///  constructor
    /// </summary>
    public LuaBind_CpLuaVector3()
    {
    }

    /// <summary>
    /// return module name
    /// </summary>
    public string Name
    {
        // Returns the same "Vector3" literal that every wrapper below passes to PushInstance; they
        // are separate literals, so renaming the module means changing each of them.
        get
        {

            return "Vector3";
        }
    }


    /// <summary>
    /// return original type
    /// </summary>
    public System.Type OriginalType
    {
        get
        {


                // Reports CpLuaVector3 as the C# type this module wraps, as the ICpLuaModule
                // property requires.
                return typeof(CpLuaVector3);

        }
    }

    /// <summary>
    /// OpenLib function
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Each pair maps the name a script calls, such as Vector3.CreateFromXYZ, to the private
        // wrapper of the same name; adding a wrapper has no effect until it is listed here.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Create", Create),
            new NameFuncPair("CreateFromXYZ", CreateFromXYZ),
            new NameFuncPair("CreateFromVector2", CreateFromVector2),
            new NameFuncPair("one", one),
            new NameFuncPair("right", right),
            new NameFuncPair("up", up),
            new NameFuncPair("zero", zero),
            new NameFuncPair("Angle", Angle),
            new NameFuncPair("ClampMagnitude", ClampMagnitude),
            new NameFuncPair("Distance", Distance),
            new NameFuncPair("Dot", Dot),
            new NameFuncPair("Lerp", Lerp),
            new NameFuncPair("Max", Max),
            new NameFuncPair("Min", Min),
            new NameFuncPair("MoveTowards", MoveTowards),
            new NameFuncPair("Scale", Scale),
            new NameFuncPair("SmoothDamp", SmoothDamp),
            new NameFuncPair("Add", Add),
            new NameFuncPair("Subtract", Subtract),
            new NameFuncPair("Multiply", Multiply),
            new NameFuncPair("Divide", Divide),
            new NameFuncPair("Compare", Compare),
            new NameFuncPair("GetX", GetX),
            new NameFuncPair("GetY", GetY),
            new NameFuncPair("GetZ", GetZ),
            new NameFuncPair("SetX", SetX),
            new NameFuncPair("SetY", SetY),
            new NameFuncPair("SetZ", SetZ),
            new NameFuncPair("GetMagnitude", GetMagnitude),
            new NameFuncPair("GetSqrMagnitude", GetSqrMagnitude),
            new NameFuncPair("GetNormalized", GetNormalized),
            new NameFuncPair("Get_OriginalVector3", Get_OriginalVector3),
        };
        // L_NewLib creates a new table holding every function in reg and leaves it on top of the
        // stack, at index -1.
        lua.L_NewLib(reg);

        // Pushes a second reference to the library table so SetField can consume it while the
        // original stays on the stack.
        lua.PushValue(-1);
        // SetField stores the copy at -1 into the table at -2 under "__index" and pops the copy,
        // so the table's __index is the table itself; if this table is used as an instance's
        // metatable, a call like v:GetX() falls through to these functions.
        lua.SetField(-2, "__index");

        // The library table is the single value left on the stack and is handed back as the
        // loader's one result.
        return 1;
    }


#region static function of Create

    /// <summary>
    /// [Wrapped] static function Create of CpLuaVector3
    /// </summary>
    private static int Create(ILuaState lua)
    {
        // Create takes no arguments, so anything a script passed is discarded before the call.
        lua.SetTop(0);


            var r = CpLuaVector3.Create();

        // Wraps the new CpLuaVector3 for Lua under the "Vector3" name; returning 1 tells Lua that
        // one value was pushed.
        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of CreateFromXYZ

    /// <summary>
    /// [Wrapped] static function CreateFromXYZ of CpLuaVector3
    /// </summary>
    private static int CreateFromXYZ(ILuaState lua)
    {
        // ToNumber yields a double that is narrowed to float; in the Lua API a missing or
        // non-numeric argument converts to 0, so CreateFromXYZ(1, 2) gives x=1, y=2, z=0.
        float arg_x = (float)lua.ToNumber(1);
        float arg_y = (float)lua.ToNumber(2);
        float arg_z = (float)lua.ToNumber(3);

        // All three arguments are read before the stack is cleared; clearing first would leave
        // nothing to read.
        lua.SetTop(0);


            var r = CpLuaVector3.CreateFromXYZ(arg_x, arg_y, arg_z);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of CreateFromVector2

    /// <summary>
    /// [Wrapped] static function CreateFromVector2 of CpLuaVector3
    /// </summary>
    private static int CreateFromVector2(ILuaState lua)
    {
        // The object at index 1 is unboxed to a UnityEngine.Vector2; a value of another type
        // throws InvalidCastException, and a null throws NullReferenceException, before
        // CreateFromVector2 runs.
        UnityEngine.Vector2 arg_unilua_toCs = (UnityEngine.Vector2)lua.ToObject(1);

        lua.SetTop(0);


            var r = CpLuaVector3.CreateFromVector2(arg_unilua_toCs);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of one

    /// <summary>
    /// [Wrapped] static function one of CpLuaVector3
    /// </summary>
    private static int one(ILuaState lua)
    {
        // one takes no arguments, so the stack is simply cleared before the result is pushed.
        lua.SetTop(0);


            var r = CpLuaVector3.one();

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of right

    /// <summary>
    /// [Wrapped] static function right of CpLuaVector3
    /// </summary>
    private static int right(ILuaState lua)
    {
        lua.SetTop(0);


            var r = CpLuaVector3.right();

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of up

    /// <summary>
    /// [Wrapped] static function up of CpLuaVector3
    /// </summary>
    private static int up(ILuaState lua)
    {
        lua.SetTop(0);


            var r = CpLuaVector3.up();

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of zero

    /// <summary>
    /// [Wrapped] static function zero of CpLuaVector3
    /// </summary>
    private static int zero(ILuaState lua)
    {
        lua.SetTop(0);


            var r = CpLuaVector3.zero();

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Angle

    /// <summary>
    /// [Wrapped] static function Angle of CpLuaVector3
    /// </summary>
    private static int Angle(ILuaState lua)
    {
        // A direct cast is used, so an object of another type throws InvalidCastException; a null
        // passes through to Angle unchanged.
        CpLuaVector3 arg_from	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_to	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var ret = CpLuaVector3.Angle(arg_from, arg_to);

        // The float result is widened to a Lua number and returned as the single value.
        lua.PushNumber(ret);
        return 1;

    }

#endregion

#region static function of ClampMagnitude

    /// <summary>
    /// [Wrapped] static function ClampMagnitude of CpLuaVector3
    /// </summary>
    private static int ClampMagnitude(ILuaState lua)
    {
        CpLuaVector3 arg_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        // The vector comes from index 1 and the length limit from index 2; a missing limit reads
        // as 0.
        float arg_maxLength = (float)lua.ToNumber(2);

        lua.SetTop(0);


            var r = CpLuaVector3.ClampMagnitude(arg_vector, arg_maxLength);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Distance

    /// <summary>
    /// [Wrapped] static function Distance of CpLuaVector3
    /// </summary>
    private static int Distance(ILuaState lua)
    {
        CpLuaVector3 arg_a	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_b	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var ret = CpLuaVector3.Distance(arg_a, arg_b);

        lua.PushNumber(ret);
        return 1;

    }

#endregion

#region static function of Dot

    /// <summary>
    /// [Wrapped] static function Dot of CpLuaVector3
    /// </summary>
    private static int Dot(ILuaState lua)
    {
        CpLuaVector3 arg_direct1	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_direct2	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var ret = CpLuaVector3.Dot(arg_direct1, arg_direct2);

        lua.PushNumber(ret);
        return 1;

    }

#endregion

#region static function of Lerp

    /// <summary>
    /// [Wrapped] static function Lerp of CpLuaVector3
    /// </summary>
    private static int Lerp(ILuaState lua)
    {
        CpLuaVector3 arg_a	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_b	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);
        // The interpolation factor is the third argument; a and b are the first two, in that
        // order.
        float arg_t = (float)lua.ToNumber(3);

        lua.SetTop(0);


            var r = CpLuaVector3.Lerp(arg_a, arg_b, arg_t);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Max

    /// <summary>
    /// [Wrapped] static function Max of CpLuaVector3
    /// </summary>
    private static int Max(ILuaState lua)
    {
        CpLuaVector3 arg_lhs	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_rhs	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var r = CpLuaVector3.Max(arg_lhs, arg_rhs);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Min

    /// <summary>
    /// [Wrapped] static function Min of CpLuaVector3
    /// </summary>
    private static int Min(ILuaState lua)
    {
        CpLuaVector3 arg_lhs	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_rhs	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var r = CpLuaVector3.Min(arg_lhs, arg_rhs);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of MoveTowards

    /// <summary>
    /// [Wrapped] static function MoveTowards of CpLuaVector3
    /// </summary>
    private static int MoveTowards(ILuaState lua)
    {
        CpLuaVector3 arg_current	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_target	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);
        // The step size is the third argument, after the current and target vectors.
        float arg_maxDistanceDelta = (float)lua.ToNumber(3);

        lua.SetTop(0);


            var r = CpLuaVector3.MoveTowards(arg_current, arg_target, arg_maxDistanceDelta);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Scale

    /// <summary>
    /// [Wrapped] static function Scale of CpLuaVector3
    /// </summary>
    private static int Scale(ILuaState lua)
    {
        CpLuaVector3 arg_a	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_b	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var r = CpLuaVector3.Scale(arg_a, arg_b);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of SmoothDamp

    /// <summary>
    /// [Wrapped] static function SmoothDamp of CpLuaVector3
    /// </summary>
    private static int SmoothDamp(ILuaState lua)
    {
        CpLuaVector3 arg_current	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_target	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);
        // Three vectors come first, at indexes 1 to 3, followed by three numbers at 4 to 6; any
        // missing number reads as 0.
        CpLuaVector3 arg_currentVelocity	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 3);
        float arg_smoothTime = (float)lua.ToNumber(4);
        float arg_maxSpeed = (float)lua.ToNumber(5);
        float arg_deltaTime = (float)lua.ToNumber(6);

        lua.SetTop(0);


            // Only the vector returned by SmoothDamp is pushed back to Lua, as the single result.
            var r = CpLuaVector3.SmoothDamp(arg_current, arg_target, arg_currentVelocity, arg_smoothTime, arg_maxSpeed, arg_deltaTime);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Add

    /// <summary>
    /// [Wrapped] static function Add of CpLuaVector3
    /// </summary>
    private static int Add(ILuaState lua)
    {
        CpLuaVector3 arg_l_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_r_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var r = CpLuaVector3.Add(arg_l_vector, arg_r_vector);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Subtract

    /// <summary>
    /// [Wrapped] static function Subtract of CpLuaVector3
    /// </summary>
    private static int Subtract(ILuaState lua)
    {
        CpLuaVector3 arg_l_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_r_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var r = CpLuaVector3.Subtract(arg_l_vector, arg_r_vector);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Multiply

    /// <summary>
    /// [Wrapped] static function Multiply of CpLuaVector3
    /// </summary>
    private static int Multiply(ILuaState lua)
    {
        CpLuaVector3 arg_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        // The vector is at index 1 and the scalar at index 2, so a script must put the vector
        // first.
        float arg_scalar = (float)lua.ToNumber(2);

        lua.SetTop(0);


            var r = CpLuaVector3.Multiply(arg_vector, arg_scalar);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Divide

    /// <summary>
    /// [Wrapped] static function Divide of CpLuaVector3
    /// </summary>
    private static int Divide(ILuaState lua)
    {
        CpLuaVector3 arg_vector	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        // Same layout as Multiply: vector at index 1 and divisor at index 2, with a missing
        // divisor read as 0.
        float arg_scalar = (float)lua.ToNumber(2);

        lua.SetTop(0);


            var r = CpLuaVector3.Divide(arg_vector, arg_scalar);

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region static function of Compare

    /// <summary>
    /// [Wrapped] static function Compare of CpLuaVector3
    /// </summary>
    private static int Compare(ILuaState lua)
    {
        CpLuaVector3 arg_v1	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 1);
        CpLuaVector3 arg_v2	= (CpLuaVector3) CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);


            var ret = CpLuaVector3.Compare(arg_v1, arg_v2);

        // Compare returns a bool, which reaches Lua as a boolean rather than a wrapped instance.
        lua.PushBoolean(ret);
        return 1;

    }

#endregion


#region member function of GetX

    /// <summary>
    /// [Wrapped] member function GetX of CpLuaVector3
    /// </summary>
    private static int GetX(ILuaState lua)
    {
        // Member wrappers require the receiver as a table at index 1, which v:GetX() supplies;
        // Vector3.GetX() with no argument, or with a number, takes this branch.
        if(!lua.IsTable(1))
        {
            // The message is reported as a Lua error, and the wrapper returns whatever L_Error
            // returns instead of pushing a result.
            return lua.L_Error("GetX is function not static.");
        }

        // The as cast yields null for a table that does not map to a CpLuaVector3, and the GetX
        // call below then throws NullReferenceException.
        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            // Reads the x component from the instance resolved from the receiver table.
            var r = self.GetX();

        lua.PushNumber(r);
        return 1;

    }

#endregion

#region member function of GetY

    /// <summary>
    /// [Wrapped] member function GetY of CpLuaVector3
    /// </summary>
    private static int GetY(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("GetY is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            var r = self.GetY();

        lua.PushNumber(r);
        return 1;

    }

#endregion

#region member function of GetZ

    /// <summary>
    /// [Wrapped] member function GetZ of CpLuaVector3
    /// </summary>
    private static int GetZ(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("GetZ is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            var r = self.GetZ();

        lua.PushNumber(r);
        return 1;

    }

#endregion

#region member function of SetX

    /// <summary>
    /// [Wrapped] member function SetX of CpLuaVector3
    /// </summary>
    private static int SetX(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("SetX is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;

        // The new value is the argument after the receiver, so v:SetX(5) reads 5 from index 2.
        float arg_x = (float)lua.ToNumber(2);

        lua.SetTop(0);


            self.SetX(arg_x);

        // Returning 0 gives the script no values; the change is made on the instance resolved from
        // the receiver.
        return 0;

    }

#endregion

#region member function of SetY

    /// <summary>
    /// [Wrapped] member function SetY of CpLuaVector3
    /// </summary>
    private static int SetY(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("SetY is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;

        // As in SetX, the value comes from index 2, and a missing value reads as 0.
        float arg_y = (float)lua.ToNumber(2);

        lua.SetTop(0);


            self.SetY(arg_y);

        return 0;

    }

#endregion

#region member function of SetZ

    /// <summary>
    /// [Wrapped] member function SetZ of CpLuaVector3
    /// </summary>
    private static int SetZ(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("SetZ is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;

        // As in SetX, the value comes from index 2, and a missing value reads as 0.
        float arg_z = (float)lua.ToNumber(2);

        lua.SetTop(0);


            self.SetZ(arg_z);

        return 0;

    }

#endregion

#region member function of GetMagnitude

    /// <summary>
    /// [Wrapped] member function GetMagnitude of CpLuaVector3
    /// </summary>
    private static int GetMagnitude(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("GetMagnitude is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            // The magnitude is pushed as a plain number, not a wrapped instance.
            var r = self.GetMagnitude();

        lua.PushNumber(r);
        return 1;

    }

#endregion

#region member function of GetSqrMagnitude

    /// <summary>
    /// [Wrapped] member function GetSqrMagnitude of CpLuaVector3
    /// </summary>
    private static int GetSqrMagnitude(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("GetSqrMagnitude is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            // Same flow as GetMagnitude, but pushes the value GetSqrMagnitude returns.
            var r = self.GetSqrMagnitude();

        lua.PushNumber(r);
        return 1;

    }

#endregion

#region member function of GetNormalized

    /// <summary>
    /// [Wrapped] member function GetNormalized of CpLuaVector3
    /// </summary>
    private static int GetNormalized(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("GetNormalized is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


        lua.SetTop(0);


            // GetNormalized returns a vector, so the result is wrapped through PushInstance under
            // "Vector3" like the static constructors.
            var r = self.GetNormalized();

        CpLuaStackControl.PushInstance(lua, "Vector3", r);
        return 1;

    }

#endregion

#region member function of Get_OriginalVector3

    /// <summary>
    /// [Wrapped] member function Get_OriginalVector3 of CpLuaVector3
    /// </summary>
    private static int Get_OriginalVector3(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_OriginalVector3 is function not static.");
        }

        CpLuaVector3 self = CpLuaStackControl.ToInstance(lua, 1) as CpLuaVector3;


            // The stack is not cleared here, so the arguments stay below the pushed value; Lua
            // takes results from the top of the stack, so this light userdata is still the one
            // value returned.
            lua.PushLightUserData(self.OriginalVector3);
        return 1;

    }

#endregion


}
