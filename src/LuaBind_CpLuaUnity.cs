/// <summary>
/// Exposes the static functions of CpLuaUnity to Lua scripts as one library table named "Unity".
/// OpenLib builds that table from name/function pairs. Each private wrapper follows the same
/// pattern: it reads its arguments from the Lua stack, clears the stack, calls the matching
/// CpLuaUnity function, and pushes any result. __New is also registered in the table so scripts can
/// create CpLuaUnity instances. Because the table is its own __index, such instances can presumably
/// reach the same functions through method lookup.
/// </summary>
public sealed class LuaBind_CpLuaUnity : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
	public LuaBind_CpLuaUnity()
	{
	}

	public string Name
	{
		get
		{
			return "Unity";
		}
	}

	public System.Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Zenbevan.Script.CpLuaUnity);
		}
	}

	public int OpenLib(UniLua.ILuaState lua)
	{
		// Each entry maps a Lua-visible name to a wrapper; a name missing here cannot be called
		// from scripts, even if its wrapper exists below.
		UniLua.NameFuncPair[] array = new UniLua.NameFuncPair[]
		{
			new UniLua.NameFuncPair("GetRunningTime", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetRunningTime)),
			new UniLua.NameFuncPair("GetFrameTime", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetFrameTime)),
			new UniLua.NameFuncPair("GetFrameCount", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetFrameCount)),
			new UniLua.NameFuncPair("GetPhysicsFrameTime", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetPhysicsFrameTime)), 
			new UniLua.NameFuncPair("GameStop", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GameStop)),
			new UniLua.NameFuncPair("ChangeScene", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.ChangeScene)), 
			new UniLua.NameFuncPair("CleanMemory", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.CleanMemory)),
			new UniLua.NameFuncPair("GetScreenSize", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetScreenSize)),
			new UniLua.NameFuncPair("PlayerPrefs_SetString", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_SetString)), 
			new UniLua.NameFuncPair("PlayerPrefs_SetInt", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_SetInt)),
			new UniLua.NameFuncPair("PlayerPrefs_SetFloat", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_SetFloat)),
			new UniLua.NameFuncPair("PlayerPrefs_GetString", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_GetString)),
			new UniLua.NameFuncPair("PlayerPrefs_GetInt", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_GetInt)),
			new UniLua.NameFuncPair("PlayerPrefs_GetFloat", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.PlayerPrefs_GetFloat)), 
			new UniLua.NameFuncPair("New", new UniLua.CSharpFunctionDelegate(LuaBind_CpLuaUnity.__New))
		};
		
        ((UniLua.ILuaAuxLib)lua).L_NewLib(array);
		((UniLua.ILuaAPI)lua).PushValue(-1);
		((UniLua.ILuaAPI)lua).SetField(-2, "__index");
		
        // The library table is still on the stack after its __index field points back to itself,
        // and returning 1 hands that table to the caller.
        return 1;
	}

	/// <summary>
	/// Returns one value to Lua, the new CpLuaUnity object that PushInstance places on the stack
	/// under the "Unity" name.
	/// </summary>
	public static int __New(UniLua.ILuaState lua)
	{
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "Unity", new SELLEVIK.Zenbevan.Script.CpLuaUnity());
		return 1;
	}

	/// <summary>
	/// Clearing the stack first leaves the pushed number as the only value, so the single declared
	/// result is exactly that number. The frame and physics wrappers below repeat this pattern.
	/// </summary>
	private static int GetRunningTime(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		float runningTime = SELLEVIK.Zenbevan.Script.CpLuaUnity.GetRunningTime();
		((UniLua.ILuaAPI)lua).PushNumber((double)runningTime);
		return 1;
	}

	private static int GetFrameTime(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		float frameTime = SELLEVIK.Zenbevan.Script.CpLuaUnity.GetFrameTime();
		((UniLua.ILuaAPI)lua).PushNumber((double)frameTime);
		return 1;
	}
	
	private static int GetFrameCount(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		int frameCount = SELLEVIK.Zenbevan.Script.CpLuaUnity.GetFrameCount();
		((UniLua.ILuaAPI)lua).PushInteger(frameCount);
		return 1;
	}
	
	private static int GetPhysicsFrameTime(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		float physicsFrameTime = SELLEVIK.Zenbevan.Script.CpLuaUnity.GetPhysicsFrameTime();
		((UniLua.ILuaAPI)lua).PushNumber((double)physicsFrameTime);
		return 1;
	}

	private static int GameStop(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.GameStop();
		return 0;
	}
	
	/// <summary>
	/// Both arguments must be read before SetTop(0) discards them. Under Lua truthiness, an omitted
	/// or nil second argument reads as false, so the load is non-async.
	/// </summary>
	private static int ChangeScene(UniLua.ILuaState lua)
	{
		string scenePath = ((UniLua.ILuaAPI)lua).ToString(1);
		bool async = ((UniLua.ILuaAPI)lua).ToBoolean(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.ChangeScene(scenePath, async);
		return 0;
	}
	
	private static int CleanMemory(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.CleanMemory();
		return 0;
	}
	
	private static int GetScreenSize(UniLua.ILuaState lua)
	{
		((UniLua.ILuaAPI)lua).SetTop(0);
		// A null array becomes a single nil; otherwise every element is returned as a separate Lua
		// value.
		int[] screenSize = SELLEVIK.Zenbevan.Script.CpLuaUnity.GetScreenSize();
		
        if(screenSize == null)
        {
            ((UniLua.ILuaAPI)lua).PushNil();
            return 1;
        }
        
        int num = screenSize.Length;
        for (int i = 0; i < num; i++)
        {
        	SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushValue(lua, screenSize[i]);		
        }
		// The count of returned values equals the array length. A two-element array gives the
		// script two numbers, and an empty array returns nothing.
		return num;
	}

	/// <summary>
	/// The PlayerPrefs setters return no values to Lua, and the getters return exactly one. The
	/// second argument is the value for a setter and the fallback for a getter.
	/// </summary>
	private static int PlayerPrefs_SetString(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		string value = ((UniLua.ILuaAPI)lua).ToString(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_SetString(key, value);
		return 0;
	}
	
	private static int PlayerPrefs_SetInt(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		int value = ((UniLua.ILuaAPI)lua).ToInteger(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_SetInt(key, value);
		return 0;
	}
	
	private static int PlayerPrefs_SetFloat(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		// A Lua number is a double but is stored as a float. For example, 0.1 is saved as the
		// nearest float and comes back as about 0.100000001490116.
		float value = (float)((UniLua.ILuaAPI)lua).ToNumber(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_SetFloat(key, value);
		return 0;
	}
	
	private static int PlayerPrefs_GetString(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		string defaultValue = ((UniLua.ILuaAPI)lua).ToString(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		string value = SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_GetString(key, defaultValue);
		// A null string maps to Lua nil rather than being passed to PushString.
		if (value == null) ((UniLua.ILuaAPI)lua).PushNil();
        else ((UniLua.ILuaAPI)lua).PushString(value);
		return 1;
	}
	
	private static int PlayerPrefs_GetInt(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		// Under standard Lua conversion rules, a missing or non-numeric default reads as 0.
		int defaultValue = ((UniLua.ILuaAPI)lua).ToInteger(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		int value = SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_GetInt(key, defaultValue);
		((UniLua.ILuaAPI)lua).PushInteger(value);
		return 1;
	}
	
	private static int PlayerPrefs_GetFloat(UniLua.ILuaState lua)
	{
		string key = ((UniLua.ILuaAPI)lua).ToString(1);
		float defaultValue = (float)((UniLua.ILuaAPI)lua).ToNumber(2);
		((UniLua.ILuaAPI)lua).SetTop(0);
		// The stored float is widened back to double for Lua, so any precision lost when it was
		// saved is not recovered.
		float value = SELLEVIK.Zenbevan.Script.CpLuaUnity.PlayerPrefs_GetFloat(key, defaultValue);
		((UniLua.ILuaAPI)lua).PushNumber((double)value);
		return 1;
	}
}
