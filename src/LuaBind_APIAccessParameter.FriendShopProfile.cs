/*
 * Exposes fields of an APIAccessParameter instance to Lua scripts as static getter and setter
 * callbacks in this part of LuaBind_APIAccessParameter. Every callback expects the instance as a
 * table in stack slot 1 and resolves it through CpLuaStackControl.ToInstance. When slot 1 is not a
 * table, it raises a Lua error through L_Error instead. Getters push one value and return 1;
 * setters read the new value from slot 2, write the field and return 0, so Lua gets nothing back.
 * Integer, boolean and string fields map directly to Lua values, null strings and arrays come back
 * as nil, and int arrays travel as object arrays converted element by element.
 */
using System;
using SELLEVIK.Zenbevan.Script;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule
{
	/// <summary>
	/// Replaces the campaign list with a new int array built from the Lua array in slot 2; nothing
	/// from the previous array is kept or merged.
	/// </summary>
	private static int Set_m_naCampaignList(UniLua.ILuaState lua)
	{
		// Slot 1 must hold the instance table, which a method-style call such as
		// obj:Set_m_naCampaignList(list) supplies; a call without it stops here with the error
		// text.
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_naCampaignList is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The Lua value in slot 2 arrives as a plain object array whose element types depend on
		// CpLuaStackControl.ToArray, so each element still needs converting.
		object[] val01 = CpLuaStackControl.ToArray(lua, 2);
		int[] val02 = new int[val01.Length];
		for(int i03 = 0; i03 < val01.Length; ++i03)
		{
			// Convert.ChangeType goes through IConvertible, so a double element is rounded to the
			// nearest integer with ties to even (2.5 becomes 2, 3.5 becomes 4). A null element
			// throws InvalidCastException, a non-numeric string throws FormatException, and a
			// value outside int range throws OverflowException.
			val02[i03] = (int)Convert.ChangeType(val01[i03], typeof(int));
		}
		// Assignment happens only after every element converted, so a failing element leaves the
		// old list on the instance untouched.
		val00.m_naCampaignList = val02;
		// Returning 0 tells the Lua runtime that no results were pushed.
		return 0;
	}
	/// <summary>
	/// Integer getter pattern used by most accessors below: resolve the instance, push the field,
	/// and report one result.
	/// </summary>
	private static int Get_m_cost(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_cost is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The int field is pushed as a Lua integer, so Lua sees the exact stored value.
		lua.PushInteger(val00.m_cost);
		return 1;
	}
	private static int Set_m_cost(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_cost is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The value is read from slot 2, right after the instance in slot 1; the argument order
		// matters, and swapping the two fails the table check.
		val00.m_cost = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Boolean getter: the field becomes a Lua true or false rather than a number.
	/// </summary>
	private static int Get_m_reloadGacha(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_reloadGacha is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushBoolean(val00.m_reloadGacha);
		return 1;
	}
	private static int Set_m_reloadGacha(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_reloadGacha is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// ToBoolean follows Lua truthiness, so only nil and false give false; 0 or an empty string
		// passed from Lua set the flag to true.
		val00.m_reloadGacha = lua.ToBoolean(2);
		return 0;
	}
	/// <summary>
	/// Header id, theme id and version accessors below are independent integers; setting one does
	/// not touch the others.
	/// </summary>
	private static int Get_m_gachaHeaderId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_gachaHeaderId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_gachaHeaderId);
		return 1;
	}
	private static int Set_m_gachaHeaderId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_gachaHeaderId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_gachaHeaderId = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_gachaThemeId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_gachaThemeId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_gachaThemeId);
		return 1;
	}
	private static int Set_m_gachaThemeId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_gachaThemeId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_gachaThemeId = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// The version is stored as a plain int with no check against the header or theme ids.
	/// </summary>
	private static int Get_m_gachaVer(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_gachaVer is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_gachaVer);
		return 1;
	}
	private static int Set_m_gachaVer(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_gachaVer is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_gachaVer = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Single-user target; the list form is held separately in m_naFriendTargetUserIds and the two
	/// are not synchronised here.
	/// </summary>
	private static int Get_m_nFriendTargetUserId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nFriendTargetUserId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nFriendTargetUserId);
		return 1;
	}
	private static int Set_m_nFriendTargetUserId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nFriendTargetUserId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nFriendTargetUserId = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Array getter: a null field is reported to Lua as nil rather than as an empty array.
	/// </summary>
	private static int Get_m_naFriendTargetUserIds(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_naFriendTargetUserIds is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_naFriendTargetUserIds == null)
		{
			lua.PushNil();
		}
		else
		{
			// The ints are boxed into a fresh object array, so the int array held by the instance
			// is never handed to PushArray itself.
			object[] val01 = new object[val00.m_naFriendTargetUserIds.Length];
			for(int i02 = 0; i02 < val00.m_naFriendTargetUserIds.Length; ++i02)
			{
				// Order and duplicates are preserved; for example {5, 5, 9} is pushed as three
				// entries in that order.
				val01[i02] = val00.m_naFriendTargetUserIds[i02];
			}
			CpLuaStackControl.PushArray(lua, val01);
		}
		return 1;
	}
	/// <summary>
	/// Same conversion as Set_m_naCampaignList: an empty Lua array yields an empty int array
	/// (length 0), not null.
	/// </summary>
	private static int Set_m_naFriendTargetUserIds(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_naFriendTargetUserIds is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		object[] val01 = CpLuaStackControl.ToArray(lua, 2);
		int[] val02 = new int[val01.Length];
		for(int i03 = 0; i03 < val01.Length; ++i03)
		{
			val02[i03] = (int)Convert.ChangeType(val01[i03], typeof(int));
		}
		// The new array replaces the reference, so arrays previously read out through the getter
		// are unaffected by later sets.
		val00.m_naFriendTargetUserIds = val02;
		return 0;
	}
	/// <summary>
	/// String getter pattern: a null field is pushed as nil so Lua can test it with a plain nil
	/// check.
	/// </summary>
	private static int Get_m_oStrFriendCodeForSearch(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_oStrFriendCodeForSearch is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_oStrFriendCodeForSearch == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_oStrFriendCodeForSearch);
		}
		return 1;
	}
	private static int Set_m_oStrFriendCodeForSearch(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_oStrFriendCodeForSearch is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Whatever ToString returns for slot 2 is stored as is, with no trimming or length check.
		val00.m_oStrFriendCodeForSearch = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// The invite background id and invite type are separate integers with no range check in either
	/// getter or setter.
	/// </summary>
	private static int Get_m_inviteDialogBgId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_inviteDialogBgId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_inviteDialogBgId);
		return 1;
	}
	private static int Set_m_inviteDialogBgId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_inviteDialogBgId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_inviteDialogBgId = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_inviteType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_inviteType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_inviteType);
		return 1;
	}
	private static int Set_m_inviteType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_inviteType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// Any integer Lua passes is accepted, including zero and negatives.
		val00.m_inviteType = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Purchase and exchange asset ids are kept in two separate fields; setting one leaves the
	/// other as it was.
	/// </summary>
	private static int Get_m_nShopAssetIdForPurchase(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nShopAssetIdForPurchase is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nShopAssetIdForPurchase);
		return 1;
	}
	private static int Set_m_nShopAssetIdForPurchase(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nShopAssetIdForPurchase is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nShopAssetIdForPurchase = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nShopAssetIdForExchange(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nShopAssetIdForExchange is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nShopAssetIdForExchange);
		return 1;
	}
	private static int Set_m_nShopAssetIdForExchange(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nShopAssetIdForExchange is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nShopAssetIdForExchange = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// The age type is read and written as a raw integer; no mapping to named values happens in
	/// this binding.
	/// </summary>
	private static int Get_m_nShopAgeType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nShopAgeType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nShopAgeType);
		return 1;
	}
	private static int Set_m_nShopAgeType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nShopAgeType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nShopAgeType = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nPurchaseNum(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nPurchaseNum is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nPurchaseNum);
		return 1;
	}
	/// <summary>
	/// The purchase count is stored unchanged; zero or negative counts pass through.
	/// </summary>
	private static int Set_m_nPurchaseNum(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nPurchaseNum is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nPurchaseNum = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Stage exchange id and sale crystal item id below follow the same integer pattern as the
	/// other shop fields.
	/// </summary>
	private static int Get_m_nShopExchangeIdForStage(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nShopExchangeIdForStage is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nShopExchangeIdForStage);
		return 1;
	}
	private static int Set_m_nShopExchangeIdForStage(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nShopExchangeIdForStage is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nShopExchangeIdForStage = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nShopSaleCrystalItemId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nShopSaleCrystalItemId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nShopSaleCrystalItemId);
		return 1;
	}
	private static int Set_m_nShopSaleCrystalItemId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nShopSaleCrystalItemId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nShopSaleCrystalItemId = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Product id is a string field, so it uses the nil-for-null getter pattern rather than
	/// PushInteger.
	/// </summary>
	private static int Get_m_productId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_productId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_productId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_productId);
		}
		return 1;
	}
	private static int Set_m_productId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_productId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_productId = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// Receipt data travels as a Lua string in both directions; its content is not inspected here.
	/// </summary>
	private static int Get_m_receiptData(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_receiptData is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_receiptData == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_receiptData);
		}
		return 1;
	}
	private static int Set_m_receiptData(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_receiptData is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_receiptData = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// Signature is handled like the receipt data; the two strings are stored independently and not
	/// checked against each other.
	/// </summary>
	private static int Get_m_signature(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_signature is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_signature == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_signature);
		}
		return 1;
	}
	private static int Set_m_signature(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_signature is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_signature = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// Profile target user id, monster id and user monster id are three independent integers set
	/// one call at a time.
	/// </summary>
	private static int Get_m_nProfileTargetUserId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileTargetUserId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileTargetUserId);
		return 1;
	}
	private static int Set_m_nProfileTargetUserId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileTargetUserId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nProfileTargetUserId = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nProfileTargetMonsterId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileTargetMonsterId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileTargetMonsterId);
		return 1;
	}
	private static int Set_m_nProfileTargetMonsterId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileTargetMonsterId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nProfileTargetMonsterId = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nProfileTargetUserMonsterId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileTargetUserMonsterId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileTargetUserMonsterId);
		return 1;
	}
	private static int Set_m_nProfileTargetUserMonsterId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileTargetUserMonsterId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nProfileTargetUserMonsterId = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Profile message getter: null maps to nil, and an empty string is pushed as an empty Lua
	/// string.
	/// </summary>
	private static int Get_m_oStrProfileMessage(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_oStrProfileMessage is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_oStrProfileMessage == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_oStrProfileMessage);
		}
		return 1;
	}
	private static int Set_m_oStrProfileMessage(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_oStrProfileMessage is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_oStrProfileMessage = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// The comment text is separate from the numeric m_nProfileCommentId further below; neither
	/// accessor updates the other.
	/// </summary>
	private static int Get_m_oStrProfileComment(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_oStrProfileComment is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		if(val00.m_oStrProfileComment == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(val00.m_oStrProfileComment);
		}
		return 1;
	}
	private static int Set_m_oStrProfileComment(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_oStrProfileComment is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_oStrProfileComment = lua.ToString(2);
		return 0;
	}
	/// <summary>
	/// Favourite set type and favourite update type are plain integers with no validation in this
	/// binding.
	/// </summary>
	private static int Get_m_nProfileFavoriteSetType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileFavoriteSetType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileFavoriteSetType);
		return 1;
	}
	private static int Set_m_nProfileFavoriteSetType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileFavoriteSetType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nProfileFavoriteSetType = (int)lua.ToInteger(2);
		return 0;
	}
	private static int Get_m_nProfileFavoriteSetUpdateType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileFavoriteSetUpdateType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileFavoriteSetUpdateType);
		return 1;
	}
	private static int Set_m_nProfileFavoriteSetUpdateType(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileFavoriteSetUpdateType is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		val00.m_nProfileFavoriteSetUpdateType = (int)lua.ToInteger(2);
		return 0;
	}
	/// <summary>
	/// Last integer accessor pair in this part, same pattern as Get_m_cost and Set_m_cost.
	/// </summary>
	private static int Get_m_nProfileCommentId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Get_m_nProfileCommentId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		lua.PushInteger(val00.m_nProfileCommentId);
		return 1;
	}
	private static int Set_m_nProfileCommentId(UniLua.ILuaState lua)
	{
		if(!lua.IsTable(1))
			return lua.L_Error("Set_m_nProfileCommentId is function not static.");
		APIAccessParameter val00 = CpLuaStackControl.ToInstance(lua, 1) as APIAccessParameter;
		// The setter reports no result back to Lua (return 0).
		val00.m_nProfileCommentId = (int)lua.ToInteger(2);
		return 0;
	}

}
