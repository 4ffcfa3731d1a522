/*
 * Lets Lua scripts read and write the fields of an APIAccessParameter object through pairs of
 * static functions that use the UniLua calling convention. __New creates an instance and leaves it
 * on the Lua stack. Every Get_ or Set_ function expects that instance as argument 1, checks that
 * it is a table with IsTable, and unwraps it with CpLuaStackControl.ToInstance before touching one
 * field. Getters push one value and return 1. Setters read argument 2 and return 0, which is the
 * count of results Lua collects from a host function. Numbers travel as Lua integers, text as
 * strings or nil, the flag as a boolean, and id lists are copied between int arrays and Lua arrays
 * through PushArray and ToArray.
 */
using SELLEVIK.Zenbevan.Script;
using System;
using System.Linq;
using UniLua;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule
{
	/// <summary>
	/// Lua-side constructor. Each call allocates a separate APIAccessParameter, registers it under
	/// the type name "APIAccessParameter" and leaves it as the single result, so field changes on
	/// one instance never show on another.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "APIAccessParameter", new APIAccessParameter());
		return 1;
	}
	
	private static int Get_m_oStrNewPlayerName(ILuaState lua)
	{
	    // Argument 1 must be the instance. A number, nil or any other non-table value there is
	    // reported through L_Error with a message naming this accessor, and no field is read.
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_oStrNewPlayerName is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// A null field is pushed as Lua nil rather than as a string, so scripts can test the value
		// against nil to see whether a name was ever set.
		if (o.m_oStrNewPlayerName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(o.m_oStrNewPlayerName);
		}
		return 1;
	}
	
	/// <summary>
	/// Stores argument 2 as the name. The instance stays at index 1 and the value is read from
	/// index 2, so the order of arguments matters.
	/// </summary>
	private static int Set_m_oStrNewPlayerName(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_oStrNewPlayerName is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		o.m_oStrNewPlayerName = lua.ToString(2);
		return 0;
	}
	
	private static int Get_m_nItemIdForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nItemIdForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The int field is pushed as a Lua integer. No range check or transformation is applied on
		// the way out.
		lua.PushInteger(o.m_nItemIdForConsume);
		return 1;
	}
	
	private static int Set_m_nItemIdForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nItemIdForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// ToInteger converts the Lua number at index 2 and writes it straight into the field, with
		// no validation against known item ids.
		o.m_nItemIdForConsume = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nItemNumForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nItemNumForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the stored quantity unchanged. Checking that the count is positive or within
		// limits is left to whoever consumes the parameter object.
		lua.PushInteger(o.m_nItemNumForConsume);
		return 1;
	}
	
	private static int Set_m_nItemNumForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nItemNumForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Overwrites the quantity with the integer at argument 2. Earlier writes are simply
		// replaced, not accumulated.
		o.m_nItemNumForConsume = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nInformationId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nInformationId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(o.m_nInformationId);
		return 1;
	}
	
	private static int Set_m_nInformationId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nInformationId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		o.m_nInformationId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nPresentRecieveType(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nPresentRecieveType is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the receive type exactly as stored, as a plain integer with no mapping to names.
		lua.PushInteger(o.m_nPresentRecieveType);
		return 1;
	}
	
	private static int Set_m_nPresentRecieveType(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nPresentRecieveType is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		o.m_nPresentRecieveType = lua.ToInteger(2);
		return 0;
	}
	
	/// <summary>
	/// Returns the present-receive id list to Lua. A null field becomes nil rather than an empty
	/// array, so scripts can tell an unset list from an empty one.
	/// </summary>
	private static int Get_m_naPresentRecieveIds(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_naPresentRecieveIds is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if (o.m_naPresentRecieveIds == null)
		{
			lua.PushNil();
			// The early return keeps a null array away from the Length loop below.
			return 1;
		}
		// Each int is boxed into a freshly built object[] of the same length before PushArray is
		// called, so the field's own int[] is never handed over. For example, a field of {5, 9}
		// becomes a two-element object[] holding 5 and 9.
		var arrayResult = new object[o.m_naPresentRecieveIds.Length];
		for (int i = 0; i < o.m_naPresentRecieveIds.Length; i++ )
		{
			arrayResult[i] = o.m_naPresentRecieveIds[i];
		}
		CpLuaStackControl.PushArray(lua, arrayResult);
		return 1;
	}
	
	/// <summary>
	/// Replaces the whole id list with a new int[] built from the Lua array at argument 2. The
	/// previous array object is not modified, so any C# code still holding that reference keeps its
	/// old contents.
	/// </summary>
	private static int Set_m_naPresentRecieveIds(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_naPresentRecieveIds is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		var arrayContent = CpLuaStackControl.ToArray(lua, 2);
		var arrayResult = new int[arrayContent.Length];
		for (int i = 0; i < arrayContent.Length; i++)
		{
			// Convert.ChangeType turns each element into an int. A double is rounded to the
			// nearest value with ties going to even, so 3.7 becomes 4 and 2.5 becomes 2. An
			// out-of-range value throws OverflowException and a null element throws
			// InvalidCastException; either happens before the field is assigned, so a failed
			// conversion leaves the old list in place.
			arrayResult[i] = (int)System.Convert.ChangeType(arrayContent[i], typeof(int));
		}
		o.m_naPresentRecieveIds = arrayResult;
		return 0;
	}
	
	private static int Get_m_nAlbumPresentRewardId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nAlbumPresentRewardId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the album reward id as stored; zero is passed through like any other value.
		lua.PushInteger(o.m_nAlbumPresentRewardId);
		return 1;
	}
	
	private static int Set_m_nAlbumPresentRewardId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nAlbumPresentRewardId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		o.m_nAlbumPresentRewardId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_oStrTransferCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_oStrTransferCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Uses the same null-to-nil rule as the other string getters, so an unset code reads as
		// nil in Lua.
		if (o.m_oStrTransferCode == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(o.m_oStrTransferCode);
		}
		return 1;
	}
	
	private static int Set_m_oStrTransferCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_oStrTransferCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Takes the code text from argument 2 and replaces any earlier value.
		o.m_oStrTransferCode = lua.ToString(2);
		return 0;
	}
	
	private static int Get_m_oStrTransferUserCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_oStrTransferUserCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if (o.m_oStrTransferUserCode == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(o.m_oStrTransferUserCode);
		}
		return 1;
	}
	
	private static int Set_m_oStrTransferUserCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_oStrTransferUserCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Stores the user code from argument 2. This field is separate from the code stored by
		// Set_m_oStrTransferCode, so setting one does not change the other.
		o.m_oStrTransferUserCode = lua.ToString(2);
		return 0;
	}
	
	private static int Get_m_oStrPreRegisterCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_oStrPreRegisterCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if (o.m_oStrPreRegisterCode == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(o.m_oStrPreRegisterCode);
		}
		return 1;
	}
	
	private static int Set_m_oStrPreRegisterCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_oStrPreRegisterCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Replaces the pre-register code with the string at argument 2.
		o.m_oStrPreRegisterCode = lua.ToString(2);
		return 0;
	}
	
	private static int Get_m_oStrCampaignCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_oStrCampaignCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if (o.m_oStrCampaignCode == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(o.m_oStrCampaignCode);
		}
		return 1;
	}
	
	private static int Set_m_oStrCampaignCode(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_oStrCampaignCode is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Replaces the campaign code with the string at argument 2.
		o.m_oStrCampaignCode = lua.ToString(2);
		return 0;
	}
	
	private static int Get_m_reloadInfo(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_reloadInfo is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The bool field is pushed as a real Lua boolean, so scripts get true or false rather than
		// 1 or 0.
		lua.PushBoolean(o.m_reloadInfo);
		return 1;
	}
	
	private static int Set_m_reloadInfo(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_reloadInfo is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// ToBoolean follows Lua truthiness: only nil and false give false. Passing 0 or an empty
		// string therefore sets the flag to true, and leaving out argument 2 sets it to false.
		o.m_reloadInfo = lua.ToBoolean(2);
		return 0;
	}
	
	private static int Get_m_nTransferUserId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nTransferUserId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the transfer user id, an int field that is independent of the transfer code
		// strings.
		lua.PushInteger(o.m_nTransferUserId);
		return 1;
	}
	
	private static int Set_m_nTransferUserId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nTransferUserId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Stores the integer at argument 2 as the transfer user id.
		o.m_nTransferUserId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nMonsterTargetId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterTargetId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the target monster id as stored.
		lua.PushInteger(o.m_nMonsterTargetId);
		return 1;
	}
	
	private static int Set_m_nMonsterTargetId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterTargetId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Overwrites the target id. Nothing here checks it against m_nMonsterId or the other
		// monster fields.
		o.m_nMonsterTargetId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nMonsterId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the primary monster id as a Lua integer.
		lua.PushInteger(o.m_nMonsterId);
		return 1;
	}
	
	private static int Set_m_nMonsterId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Writes the primary monster id from argument 2.
		o.m_nMonsterId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nMonsterIdForFusionPartner(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterIdForFusionPartner is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(o.m_nMonsterIdForFusionPartner);
		return 1;
	}
	
	private static int Set_m_nMonsterIdForFusionPartner(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterIdForFusionPartner is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Stores the fusion partner id from argument 2. It is a separate field from m_nMonsterId,
		// so each must be set on its own.
		o.m_nMonsterIdForFusionPartner = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_naMonsterIdsForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_naMonsterIdsForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// A null list becomes nil, as in the other flat-array getters. Otherwise the ints are
		// boxed into a new object[] and pushed.
		if (o.m_naMonsterIdsForConsume == null)
		{
			lua.PushNil();
			return 1;
		}
		var arrayResult = new object[o.m_naMonsterIdsForConsume.Length];
		for (int i = 0; i < o.m_naMonsterIdsForConsume.Length; i++ )
		{
			arrayResult[i] = o.m_naMonsterIdsForConsume[i];
		}
		CpLuaStackControl.PushArray(lua, arrayResult);
		return 1;
	}
	
	private static int Set_m_naMonsterIdsForConsume(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_naMonsterIdsForConsume is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// ToArray reads the Lua array at argument 2. Its elements pass through the same ChangeType
		// conversion and rounding described for the present-receive id setter.
		var arrayContent = CpLuaStackControl.ToArray(lua, 2);
		var arrayResult = new int[arrayContent.Length];
		for (int i = 0; i < arrayContent.Length; i++)
		{
			arrayResult[i] = (int)System.Convert.ChangeType(arrayContent[i], typeof(int));
		}
		o.m_naMonsterIdsForConsume = arrayResult;
		return 0;
	}
	
	private static int Get_m_naMonsterIdsForSynergyMonster(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_naMonsterIdsForSynergyMonster is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Returns nil for an unset synergy list and otherwise a boxed copy of its ints.
		if (o.m_naMonsterIdsForSynergyMonster == null)
		{
			lua.PushNil();
			return 1;
		}
		var arrayResult = new object[o.m_naMonsterIdsForSynergyMonster.Length];
		for (int i = 0; i < o.m_naMonsterIdsForSynergyMonster.Length; i++ )
		{
			arrayResult[i] = o.m_naMonsterIdsForSynergyMonster[i];
		}
		CpLuaStackControl.PushArray(lua, arrayResult);
		return 1;
	}
	
	private static int Set_m_naMonsterIdsForSynergyMonster(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_naMonsterIdsForSynergyMonster is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Builds a new int[] for the synergy list element by element. The field is assigned only
		// once every element has converted.
		var arrayContent = CpLuaStackControl.ToArray(lua, 2);
		var arrayResult = new int[arrayContent.Length];
		for (int i = 0; i < arrayContent.Length; i++)
		{
			arrayResult[i] = (int)System.Convert.ChangeType(arrayContent[i], typeof(int));
		}
		o.m_naMonsterIdsForSynergyMonster = arrayResult;
		return 0;
	}
	
	private static int Get_m_nMonsterAlbumUserId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterAlbumUserId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the album user id as stored.
		lua.PushInteger(o.m_nMonsterAlbumUserId);
		return 1;
	}
	
	private static int Set_m_nMonsterAlbumUserId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterAlbumUserId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		o.m_nMonsterAlbumUserId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nMonsterPartyDefaultNo(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterPartyDefaultNo is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(o.m_nMonsterPartyDefaultNo);
		return 1;
	}
	
	private static int Set_m_nMonsterPartyDefaultNo(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterPartyDefaultNo is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Stores the default party number from argument 2. It is a single int held apart from the
		// m_naMonsterPartyNos list.
		o.m_nMonsterPartyDefaultNo = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_naMonsterPartyNos(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_naMonsterPartyNos is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Returns nil for an unset party-number list and otherwise a boxed object[] copy of it.
		if (o.m_naMonsterPartyNos == null)
		{
			lua.PushNil();
			return 1;
		}
		var arrayResult = new object[o.m_naMonsterPartyNos.Length];
		for (int i = 0; i < o.m_naMonsterPartyNos.Length; i++ )
		{
			arrayResult[i] = o.m_naMonsterPartyNos[i];
		}
		CpLuaStackControl.PushArray(lua, arrayResult);
		return 1;
	}
	
	private static int Set_m_naMonsterPartyNos(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_naMonsterPartyNos is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Converts the Lua array at argument 2 into a new int[] of party numbers, using the same
		// rounding and exception rules as the other array setters.
		var arrayContent = CpLuaStackControl.ToArray(lua, 2);
		var arrayResult = new int[arrayContent.Length];
		for (int i = 0; i < arrayContent.Length; i++)
		{
			arrayResult[i] = (int)System.Convert.ChangeType(arrayContent[i], typeof(int));
		}
		o.m_naMonsterPartyNos = arrayResult;
		return 0;
	}
	
	private static int Get_m_naaMonsterIdsForPartys(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_naaMonsterIdsForPartys is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Unlike the flat-array getters, the jagged int[][] is passed directly to PushArray
		// without first being boxed into an object[].
		if (o.m_naaMonsterIdsForPartys == null)
		{
			lua.PushNil();
			return 1;
		}
		CpLuaStackControl.PushArray(lua, o.m_naaMonsterIdsForPartys);
		return 1;
	}
	
	private static int Set_m_naaMonsterIdsForPartys(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_naaMonsterIdsForPartys is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		var arrayContent = CpLuaStackControl.ToArray(lua, 2);
		// Each inner list from ToArray is converted element by element into a new int[]. The field
		// is assigned only after every element has converted.
		var arrayResult = new int[arrayContent.Length][];
		for (int i = 0; i < arrayContent.Length; i++)
		{
			// Each outer element must be enumerable, or the cast throws InvalidCastException.
			// Inner items use the same ChangeType rounding, so {{1, 2.5}, {7}} becomes [[1, 2],
			// [7]]. Inner arrays may differ in length.
			arrayResult[i] = ((System.Collections.IEnumerable)arrayContent[i]).Cast<object>()
				.Select(x => (int)System.Convert.ChangeType(x, typeof(int))).ToArray();
		}
		o.m_naaMonsterIdsForPartys = arrayResult;
		return 0;
	}
	
	private static int Get_m_nMonsterFavoriteFlag(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nMonsterFavoriteFlag is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The flag is held as an int, not a bool, so it reaches Lua as a number rather than true
		// or false.
		lua.PushInteger(o.m_nMonsterFavoriteFlag);
		return 1;
	}
	
	private static int Set_m_nMonsterFavoriteFlag(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nMonsterFavoriteFlag is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Scripts should pass a number here. Lua's tointeger gives 0 for a non-numeric value such
		// as true, so a boolean does not set the flag to 1.
		o.m_nMonsterFavoriteFlag = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nSphereId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nSphereId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the sphere id as a plain integer.
		lua.PushInteger(o.m_nSphereId);
		return 1;
	}
	
	private static int Set_m_nSphereId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nSphereId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Stores the sphere id from argument 2.
		o.m_nSphereId = lua.ToInteger(2);
		return 0;
	}
	
	private static int Get_m_nSecretAbilityId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nSecretAbilityId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Pushes the secret ability id as stored.
		lua.PushInteger(o.m_nSecretAbilityId);
		return 1;
	}
	
	private static int Set_m_nSecretAbilityId(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Set_m_nSecretAbilityId is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Overwrites the secret ability id with the integer at argument 2.
		o.m_nSecretAbilityId = lua.ToInteger(2);
		return 0;
	}
	
	/// <summary>
	/// Reads the crystal count after the same instance check as every other getter, and returns one
	/// result.
	/// </summary>
	private static int Get_m_nUseCrystals(ILuaState lua)
	{
	    if (!lua.IsTable(1))
	    {
	    	return lua.L_Error("Get_m_nUseCrystals is function not static.");
	    }
		var o = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The count is pushed unchanged; a zero value is passed through as it is.
		lua.PushInteger(o.m_nUseCrystals);
		return 1;
	}
}
