/*
 * Exposes fields of APIAccessParameter to Lua scripts as paired static getter and setter functions
 * that follow the Lua C-function convention. Each function expects the object's Lua table as
 * argument 1 and turns it into the APIAccessParameter instance through
 * CpLuaStackControl.ToInstance. A getter then pushes one field value and returns 1; a setter reads
 * argument 2 into the field and returns 0. Scalar ints are moved directly, the reason type goes
 * through an int cast, and the password string maps null to nil. Array fields are converted
 * between Lua-side object[] tables and C# int[] or int[][] values, with ToIntJaggedArray shared by
 * both jagged-array setters, and no state is kept between calls beyond the fields of the target
 * instance.
 */
using SELLEVIK.Zenbevan.Script;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule {
	/// <summary>
	/// Setter pattern used by every Set_ function below: argument 1 must be the table standing for
	/// the instance, argument 2 carries the new value, and the return of 0 tells Lua that no result
	/// was pushed.
	/// </summary>
	static int Set_m_nUseCrystals(UniLua.ILuaState lua) {
		// A call made with a dot instead of a colon, or with no object at all, leaves something
		// other than a table at index 1; L_Error raises a Lua error with this message, so the
		// instance lookup and assignment are never reached.
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nUseCrystals is function not static.");
		}
		
		// The explicit cast assumes the table wraps an APIAccessParameter; if ToInstance yields an
		// object of another type, the cast throws InvalidCastException before any field is
		// touched.
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nUseCrystals = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	/// <summary>
	/// Getter pattern used by every Get_ function below: the same table check and instance lookup
	/// as the setters, then one value is pushed and the return of 1 tells Lua that one result is on
	/// the stack.
	/// </summary>
	static int Get_m_nExtendDeckNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nExtendDeckNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nExtendDeckNum);
		
		return 1;
	}
	
	static int Set_m_nExtendDeckNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nExtendDeckNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nExtendDeckNum = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nSoulNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nSoulNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nSoulNum);
		
		return 1;
	}
	
	static int Set_m_nSoulNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nSoulNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nSoulNum = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nSoulBerryId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nSoulBerryId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nSoulBerryId);
		
		return 1;
	}
	
	static int Set_m_nSoulBerryId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nSoulBerryId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nSoulBerryId = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nKyoukaAddMonsterExp(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nKyoukaAddMonsterExp is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nKyoukaAddMonsterExp);
		
		return 1;
	}
	
	static int Set_m_nKyoukaAddMonsterExp(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nKyoukaAddMonsterExp is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nKyoukaAddMonsterExp = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	/// <summary>
	/// Jagged-array getter: a null field becomes a single nil result, so Lua callers can tell an
	/// unset field apart from an empty table.
	/// </summary>
	static int Get_m_naaPvpMyFloorUserMonsterIds(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_naaPvpMyFloorUserMonsterIds is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		if (self.m_naaPvpMyFloorUserMonsterIds == null) {
			lua.PushNil();
			return 1;
		}
		// The int[][] can be cast straight to object[] because array covariance applies when the
		// elements are reference types, and each int[] row is one; the rows reach PushArray as
		// they are, unlike the flat int[] getters further down, which must box every element
		// first.
		CpLuaStackControl.PushArray(lua, (object[])self.m_naaPvpMyFloorUserMonsterIds);
		
		return 1;
	}
	
	/// <summary>
	/// Argument 2 goes through CpLuaStackControl.ToArray and is then cast to object[]; an array
	/// whose elements are value types, such as int[], cannot take that cast and would throw
	/// InvalidCastException.
	/// </summary>
	static int Set_m_naaPvpMyFloorUserMonsterIds(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_naaPvpMyFloorUserMonsterIds is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		// Each row from ToArray is converted into an int[] element by element, so a Lua table
		// whose rows are built as object[] is stored as an int[][].
		self.m_naaPvpMyFloorUserMonsterIds = ToIntJaggedArray((object[])CpLuaStackControl.ToArray(lua, (int)2));
		
		return 0;
	}
	
	// Builds an int jagged array from an array of rows, converting each element with
	// Convert.ChangeType. A null array or row stays null.
	private static int[][] ToIntJaggedArray(object[] table) {
		if (table == null) {
			return null;
		}
		// The outer array always gets the input's length, so row indexes line up with the Lua
		// table; a three-row input gives three slots even when some rows end up null.
		int[][] result = new int[table.Length][];
		for (int i = 0; i < table.Length; i++) {
			// Both casts use as, so a row of any other type leaves both variables null and its
			// slot stays null, just like a null row.
			int[] intRow = table[i] as int[];
			object[] row = table[i] as object[];
			if (intRow != null) {
				// An int[] row is stored by reference rather than copied, so the field and the
				// input table share that row afterwards.
				result[i] = intRow;
			} else if (row != null) {
				// A new int[] of the row's length is created, so an empty object[] row becomes an
				// empty int[] rather than null.
				result[i] = new int[row.Length];
				for (int j = 0; j < row.Length; j++) {
					// ChangeType turns each boxed element into an int: a double 4.0 becomes 4, the
					// string "12" becomes 12, and 2.5 becomes 2 because halves round to the
					// nearest even number. A null element or a non-numeric string throws, and
					// since the caller assigns the field only after this method returns, the old
					// value then stays in place.
					result[i][j] = (int)System.Convert.ChangeType(row[j], typeof(int));
				}
			}
		}
		// The result is a new outer array even when every row was reused, so replacing a row in
		// the input later does not change the stored field.
		return result;
	}
	
	static int Get_m_nPvpUserId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpUserId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpUserId);
		
		return 1;
	}
	
	/// <summary>
	/// The plain int setters like this one perform no range or validity check, so 0 or a negative
	/// number is stored exactly as read from argument 2.
	/// </summary>
	static int Set_m_nPvpUserId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpUserId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpUserId = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpDeckNo(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpDeckNo is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpDeckNo);
		
		return 1;
	}
	
	static int Set_m_nPvpDeckNo(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpDeckNo is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpDeckNo = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpReachFloor(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpReachFloor is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpReachFloor);
		
		return 1;
	}
	
	static int Set_m_nPvpReachFloor(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpReachFloor is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpReachFloor = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBeatMonsterNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBeatMonsterNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBeatMonsterNum);
		
		return 1;
	}
	
	static int Set_m_nPvpBeatMonsterNum(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBeatMonsterNum is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBeatMonsterNum = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	/// <summary>
	/// Same nil-or-covariant-cast path as the floor monster id getter, applied to the defeat flag
	/// rows.
	/// </summary>
	static int Get_m_naaPvpDefeatMonsterFlags(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_naaPvpDefeatMonsterFlags is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		if (self.m_naaPvpDefeatMonsterFlags == null) {
			lua.PushNil();
			return 1;
		}
		CpLuaStackControl.PushArray(lua, (object[])self.m_naaPvpDefeatMonsterFlags);
		
		return 1;
	}
	
	static int Set_m_naaPvpDefeatMonsterFlags(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_naaPvpDefeatMonsterFlags is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		// The conversion is the same as for the floor monster ids: each row is converted into an
		// int[] before the whole array is stored.
		self.m_naaPvpDefeatMonsterFlags = ToIntJaggedArray((object[])CpLuaStackControl.ToArray(lua, (int)2));
		
		return 0;
	}
	
	/// <summary>
	/// The API type and the PvP type are two separate int fields; each is pushed as a plain Lua
	/// integer with no mapping to names.
	/// </summary>
	static int Get_m_nPvpAPIType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpAPIType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpAPIType);
		
		return 1;
	}
	
	static int Set_m_nPvpAPIType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpAPIType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpAPIType = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpType);
		
		return 1;
	}
	
	static int Set_m_nPvpType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpType = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	/// <summary>
	/// The password is the only string field here; null is pushed as nil, any other value as a Lua
	/// string.
	/// </summary>
	static int Get_m_nPvpPassword(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpPassword is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		if (self.m_nPvpPassword == null) {
			lua.PushNil();
		} else {
			lua.PushString(self.m_nPvpPassword);
		}
		
		return 1;
	}
	
	/// <summary>
	/// Unlike the integer setters, argument 2 is read with ToString, so the value is stored in text
	/// form.
	/// </summary>
	static int Set_m_nPvpPassword(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpPassword is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpPassword = (string)lua.ToString((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBattleId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBattleId);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBattleId = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpRoomId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpRoomId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpRoomId);
		
		return 1;
	}
	
	static int Set_m_nPvpRoomId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpRoomId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpRoomId = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBattleResult(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleResult is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBattleResult);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleResult(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleResult is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBattleResult = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpReasonType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpReasonType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		// The enum is pushed as its underlying integer, so Lua scripts compare reason types as
		// plain numbers.
		lua.PushInteger((int)self.m_nPvpReasonType);
		
		return 1;
	}
	
	static int Set_m_nPvpReasonType(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpReasonType is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		// Casting an integer to an enum does no range check in C#, so a number that matches no
		// PVP_REASON_TYPE member is still stored; 99 read from Lua stays 99.
		self.m_nPvpReasonType = (APIAccessParameter.PVP_REASON_TYPE)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBattleClearTurn(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleClearTurn is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBattleClearTurn);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleClearTurn(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleClearTurn is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBattleClearTurn = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBattleMaxDamage(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleMaxDamage is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBattleMaxDamage);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleMaxDamage(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleMaxDamage is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBattleMaxDamage = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nPvpBattleTotalDamage(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleTotalDamage is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nPvpBattleTotalDamage);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleTotalDamage(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleTotalDamage is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nPvpBattleTotalDamage = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	/// <summary>
	/// Flat int array getter: null again becomes nil, but the non-null path needs a copy step that
	/// the jagged getters do not.
	/// </summary>
	static int Get_m_nPvpBattleCrushMonsterIds(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nPvpBattleCrushMonsterIds is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		if (self.m_nPvpBattleCrushMonsterIds == null) {
			lua.PushNil();
			return 1;
		}
		// An int[] cannot be cast to object[] because array covariance does not cover value-type
		// elements, so each int is boxed into a new object[] of the same length; for example {5,
		// 8} becomes a two-slot table of boxed 5 and 8.
		object[] new_table = new object[self.m_nPvpBattleCrushMonsterIds.Length];
		for (int i = 0; i < self.m_nPvpBattleCrushMonsterIds.Length; i++) {
			new_table[i] = self.m_nPvpBattleCrushMonsterIds[i];
		}
		// PushArray receives the boxed copy, so writes into new_table do not reach the stored
		// int[].
		CpLuaStackControl.PushArray(lua, new_table);
		
		return 1;
	}
	
	static int Set_m_nPvpBattleCrushMonsterIds(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nPvpBattleCrushMonsterIds is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		// The array from ToArray is used directly for its Length, and every element is converted
		// before the field is touched.
		object[] new_table = (object[])CpLuaStackControl.ToArray(lua, (int)2);
		// A fresh int[] is built, so the field never shares storage with the object[] produced by
		// ToArray.
		int[] new_array = new int[new_table.Length];
		for (int i = 0; i < new_table.Length; i++) {
			// Uses the same ChangeType rules as the jagged rows: 7.0 becomes 7, and a null or
			// non-numeric element throws before the assignment below.
			new_array[i] = (int)System.Convert.ChangeType(new_table[i], typeof(int));
		}
		// Assigned only after every element converted, so a failure part-way leaves the previous
		// ids in place.
		self.m_nPvpBattleCrushMonsterIds = new_array;
		
		return 0;
	}
	
	static int Get_m_naPvpBattleClearUserList(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_naPvpBattleClearUserList is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		if (self.m_naPvpBattleClearUserList == null) {
			lua.PushNil();
			return 1;
		}
		// Same boxing copy as the crush monster id getter, needed for the same covariance reason.
		object[] new_table = new object[self.m_naPvpBattleClearUserList.Length];
		for (int i = 0; i < self.m_naPvpBattleClearUserList.Length; i++) {
			new_table[i] = self.m_naPvpBattleClearUserList[i];
		}
		CpLuaStackControl.PushArray(lua, new_table);
		
		return 1;
	}
	
	static int Set_m_naPvpBattleClearUserList(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_naPvpBattleClearUserList is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		object[] new_table = (object[])CpLuaStackControl.ToArray(lua, (int)2);
		// New int[] sized to the Lua table; an empty table yields an empty array rather than null.
		int[] new_array = new int[new_table.Length];
		for (int i = 0; i < new_table.Length; i++) {
			new_array[i] = (int)System.Convert.ChangeType(new_table[i], typeof(int));
		}
		// Assigned only after the loop finishes, so a failed conversion keeps the old user list.
		self.m_naPvpBattleClearUserList = new_array;
		
		return 0;
	}
	
	/// <summary>
	/// The world fields below are all plain ints and follow the same getter and setter pattern as
	/// the PvP scalars.
	/// </summary>
	static int Get_m_nWorldId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nWorldId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nWorldId);
		
		return 1;
	}
	
	/// <summary>
	/// No existence or range check is made on the world id, so any integer read from argument 2 is
	/// stored as given.
	/// </summary>
	static int Set_m_nWorldId(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nWorldId is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nWorldId = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nWorldDungeonIdForStart(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nWorldDungeonIdForStart is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nWorldDungeonIdForStart);
		
		return 1;
	}
	
	/// <summary>
	/// The dungeon id for start and the dungeon id for result are separate fields; setting one
	/// leaves the other unchanged.
	/// </summary>
	static int Set_m_nWorldDungeonIdForStart(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nWorldDungeonIdForStart is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nWorldDungeonIdForStart = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nWorldOverrideNeedLife(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nWorldOverrideNeedLife is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nWorldOverrideNeedLife);
		
		return 1;
	}
	
	/// <summary>
	/// Stored without any bound, so a zero or negative life value reaches the field unchanged.
	/// </summary>
	static int Set_m_nWorldOverrideNeedLife(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nWorldOverrideNeedLife is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nWorldOverrideNeedLife = (int)lua.ToInteger((int)2);
		
		return 0;
	}
	
	static int Get_m_nWorldDungeonIdForResult(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Get_m_nWorldDungeonIdForResult is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		lua.PushInteger(self.m_nWorldDungeonIdForResult);
		
		return 1;
	}
	
	/// <summary>
	/// Mirrors Set_m_nWorldDungeonIdForStart for the separate result field, with the same table
	/// check and direct int assignment.
	/// </summary>
	static int Set_m_nWorldDungeonIdForResult(UniLua.ILuaState lua) {
		if (lua.IsTable(1) == false) {
			return lua.L_Error("Set_m_nWorldDungeonIdForResult is function not static.");
		}
		
		var self = (APIAccessParameter)SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, (int)1);
		
		self.m_nWorldDungeonIdForResult = (int)lua.ToInteger((int)2);
		
		return 0;
	}
}
