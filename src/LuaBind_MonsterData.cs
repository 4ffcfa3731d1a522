/*
 * Exposes read-only fields of a MonsterTable.MonsterData record to Lua scripts running on UniLua.
 * OpenLib builds one library table that holds a getter for each exposed field plus a New
 * constructor, and makes that table its own __index so wrapped instances can call the getters with
 * colon syntax. Each getter takes the wrapped object as its first Lua argument, unwraps it through
 * CpLuaStackControl.ToInstance, pushes one field value and returns one result. The two string
 * fields become nil when null, and the other 41 fields are pushed as Lua integers. No setter is
 * registered, so Lua code can read these records through this module but cannot change them.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using static MonsterTable;


/// <summary>
/// Fills the ICpLuaModule contract through Name, OriginalType and OpenLib. All the work is in
/// static methods and the class keeps no fields, so every instance behaves the same.
/// </summary>
public sealed class LuaBind_MonsterData : ICpLuaModule
{ 
    public LuaBind_MonsterData() {}

    /// <summary>
    /// The module name. __New passes the same "MonsterData" string to
    /// CpLuaStackControl.PushInstance when it wraps a new object, so the two should stay equal.
    /// </summary>
    public string Name
    {
        get
        {
            return "MonsterData";
        }
    }

    /// <summary>
    /// The C# type this module wraps. Each getter below casts its unwrapped argument to this same
    /// type.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(MonsterTable.MonsterData);
        }
    }

    /// <summary>
    /// Builds the library table and leaves it on the Lua stack as the single return value. Each
    /// Lua-visible name is mapped to the static method that serves it.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) 
    {
        // The Lua-visible names match the C# method names, except New, which maps to __New. A
        // field added to MonsterData only becomes visible to Lua once it has both a getter and an
        // entry in this array.
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_MonsterId", Get_MonsterId),
            new NameFuncPair("Get_MonsterCollectionId", Get_MonsterCollectionId),
            new NameFuncPair("Get_MonsterCategoryId", Get_MonsterCategoryId),
            new NameFuncPair("Get_MonsterName", Get_MonsterName),
            new NameFuncPair("Get_MonsterDescription", Get_MonsterDescription),
            new NameFuncPair("Get_RebirthStageId", Get_RebirthStageId),
            new NameFuncPair("Get_StageStatusBit", Get_StageStatusBit),
            new NameFuncPair("Get_EvolutionStep", Get_EvolutionStep),
            new NameFuncPair("Get_MaterialId", Get_MaterialId),
            new NameFuncPair("Get_DropPosition", Get_DropPosition),
            new NameFuncPair("Get_Rare", Get_Rare),
            new NameFuncPair("Get_BaseRare", Get_BaseRare),
            new NameFuncPair("Get_MaxLevel", Get_MaxLevel),
            new NameFuncPair("Get_Attribute", Get_Attribute),
            new NameFuncPair("Get_AttributeSub", Get_AttributeSub),
            new NameFuncPair("Get_Tribe", Get_Tribe),
            new NameFuncPair("Get_Gender", Get_Gender),
            new NameFuncPair("Get_MonsterActionSkillId1", Get_MonsterActionSkillId1),
            new NameFuncPair("Get_MonsterActionSkillId2", Get_MonsterActionSkillId2),
            new NameFuncPair("Get_MonsterActionSkillId3", Get_MonsterActionSkillId3),
            new NameFuncPair("Get_Hp", Get_Hp),
            new NameFuncPair("Get_HpMax", Get_HpMax),
            new NameFuncPair("Get_Attack", Get_Attack),
            new NameFuncPair("Get_AttackMax", Get_AttackMax),
            new NameFuncPair("Get_ExperienceType", Get_ExperienceType),
            new NameFuncPair("Get_Price", Get_Price),
            new NameFuncPair("Get_MonsterEvolutionUltimateId", Get_MonsterEvolutionUltimateId),
            new NameFuncPair("Get_SoulBurstStatus", Get_SoulBurstStatus),
            new NameFuncPair("Get_SoulBurstUseNum", Get_SoulBurstUseNum),
            new NameFuncPair("Get_AbilityId", Get_AbilityId),
            new NameFuncPair("Get_SoulAbilityGroupId", Get_SoulAbilityGroupId),
            new NameFuncPair("Get_SecretAbilityId1", Get_SecretAbilityId1),
            new NameFuncPair("Get_SecretAbilityRate1", Get_SecretAbilityRate1),
            new NameFuncPair("Get_SecretAbilityPrice", Get_SecretAbilityPrice),
            new NameFuncPair("Get_ExAbilityId", Get_ExAbilityId),
            new NameFuncPair("Get_RebirthAbilityId", Get_RebirthAbilityId),
            new NameFuncPair("Get_SoulPieceGroupId", Get_SoulPieceGroupId),
            new NameFuncPair("Get_SoulBerryGroupId", Get_SoulBerryGroupId),
            new NameFuncPair("Get_Size", Get_Size),
            new NameFuncPair("Get_ShadowSize", Get_ShadowSize),
            new NameFuncPair("Get_FocusPointX", Get_FocusPointX),
            new NameFuncPair("Get_FocusPointY", Get_FocusPointY),
            new NameFuncPair("Get_ReleaseFlg", Get_ReleaseFlg),
            new NameFuncPair("New",  __New),
        };
        
        // Creates a fresh table, stores every pair from reg in it, and leaves it on top of the
        // stack.
        lua.L_NewLib(reg);
        // Duplicates the table reference. SetField below consumes one copy, and the other stays
        // behind as the return value.
        lua.PushValue(-1); 
        // The stack is now [table, table]. SetField at -2 pops the top copy and stores it as
        // table.__index. Any table that uses this library as its metatable then finds missing keys
        // here, so obj:Get_Hp() resolves to the getter of that name.
        lua.SetField(-2, "__index");
        // One result: the library table that is still on the stack.
        return 1;
    } 

    /// <summary>
    /// Lua-callable constructor. It ignores any arguments, wraps a newly built MonsterData and
    /// returns it as one value.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) 
    { 
        // Each call builds a separate object, so two New() calls give independent records. The
        // "MonsterData" key matches Name and ties the wrapped instance to this module.
        CpLuaStackControl.PushInstance(lua, "MonsterData", new MonsterTable.MonsterData()); 
        return 1; 
    }

    // Get_ PropertyInfo
    private static int Get_MonsterId(UniLua.ILuaState lua) 
    {
        // Argument 1 is the receiver. A colon call obj:Get_MonsterId() passes obj there. A dot
        // call obj.Get_MonsterId() passes nothing, so IsTable(1) is false and the call stops here.
        // The same check, with its own message, opens every getter below.
        if (!lua.IsTable(1))
        {
            // L_Error raises a Lua error carrying this text. Nothing is pushed, and the script
            // sees the message instead of a value.
            return lua.L_Error("Get_MonsterId is function not static.");
        }
        
        // The as-cast yields null when the table wraps some other type. Argument 1 must therefore
        // be a table that wraps a MonsterData.
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Pushes the field as a Lua integer. Every getter below follows the same steps: unwrap,
		// push one value, return 1.
		lua.PushInteger(selfValue.MonsterId);

        // Tells Lua that exactly one value was pushed.
        return 1;
    }
    private static int Get_MonsterCollectionId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterCollectionId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterCollectionId);

        return 1;
    }
    private static int Get_MonsterCategoryId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterCategoryId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterCategoryId);

        return 1;
    }
    private static int Get_MonsterName(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterName is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// PushString is never handed null here, because a null name reaches Lua as nil and scripts
		// can test it with `if name then`. An empty string is passed through unchanged, and it is
		// truthy in Lua.
		if (selfValue.MonsterName == null) lua.PushNil();
		else lua.PushString(selfValue.MonsterName);

        return 1;
    }
    private static int Get_MonsterDescription(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterDescription is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Follows the same null-to-nil rule as Get_MonsterName. These two are the only string
		// fields this module exposes.
		if (selfValue.MonsterDescription == null) lua.PushNil();
		else lua.PushString(selfValue.MonsterDescription);

        return 1;
    }
    private static int Get_RebirthStageId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RebirthStageId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.RebirthStageId);

        return 1;
    }
    private static int Get_StageStatusBit(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_StageStatusBit is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Arrives in Lua as an ordinary integer. Any per-bit test is left to the calling script.
		lua.PushInteger(selfValue.StageStatusBit);

        return 1;
    }
    private static int Get_EvolutionStep(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EvolutionStep is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.EvolutionStep);

        return 1;
    }
    private static int Get_MaterialId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MaterialId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MaterialId);

        return 1;
    }
    private static int Get_DropPosition(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DropPosition is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.DropPosition);

        return 1;
    }
    private static int Get_Rare(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Rare is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Rare and BaseRare are read on their own. Nothing in this binding relates one to the
		// other.
		lua.PushInteger(selfValue.Rare);

        return 1;
    }
    private static int Get_BaseRare(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BaseRare is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.BaseRare);

        return 1;
    }
    private static int Get_MaxLevel(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MaxLevel is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MaxLevel);

        return 1;
    }
    private static int Get_Attribute(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Attribute is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.Attribute);

        return 1;
    }
    private static int Get_AttributeSub(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AttributeSub is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.AttributeSub);

        return 1;
    }
    private static int Get_Tribe(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Tribe is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.Tribe);

        return 1;
    }
    private static int Get_Gender(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Gender is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.Gender);

        return 1;
    }
    /// <summary>
    /// The three action skill ids are separate getters, not a list. A script that wants all three
    /// calls Get_MonsterActionSkillId1, 2 and 3 in turn.
    /// </summary>
    private static int Get_MonsterActionSkillId1(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterActionSkillId1 is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterActionSkillId1);

        return 1;
    }
    private static int Get_MonsterActionSkillId2(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterActionSkillId2 is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterActionSkillId2);

        return 1;
    }
    private static int Get_MonsterActionSkillId3(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterActionSkillId3 is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterActionSkillId3);

        return 1;
    }
    private static int Get_Hp(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Hp is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Hp and HpMax, and Attack and AttackMax below, are returned exactly as stored. This
		// binding does no clamping and no comparison between a value and its maximum.
		lua.PushInteger(selfValue.Hp);

        return 1;
    }
    private static int Get_HpMax(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HpMax is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.HpMax);

        return 1;
    }
    private static int Get_Attack(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Attack is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.Attack);

        return 1;
    }
    private static int Get_AttackMax(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AttackMax is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.AttackMax);

        return 1;
    }
    private static int Get_ExperienceType(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ExperienceType is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.ExperienceType);

        return 1;
    }
    private static int Get_Price(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Price is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Price and SecretAbilityPrice further down are separate fields with separate getters, so
		// reading one never touches the other.
		lua.PushInteger(selfValue.Price);

        return 1;
    }
    private static int Get_MonsterEvolutionUltimateId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterEvolutionUltimateId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.MonsterEvolutionUltimateId);

        return 1;
    }
    private static int Get_SoulBurstStatus(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SoulBurstStatus is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SoulBurstStatus);

        return 1;
    }
    private static int Get_SoulBurstUseNum(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SoulBurstUseNum is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SoulBurstUseNum);

        return 1;
    }
    private static int Get_AbilityId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AbilityId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.AbilityId);

        return 1;
    }
    private static int Get_SoulAbilityGroupId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SoulAbilityGroupId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SoulAbilityGroupId);

        return 1;
    }
    private static int Get_SecretAbilityId1(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SecretAbilityId1 is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SecretAbilityId1);

        return 1;
    }
    /// <summary>
    /// The rate comes through PushInteger, so Lua sees a whole number. Any scaling into a fraction
    /// happens on the script side.
    /// </summary>
    private static int Get_SecretAbilityRate1(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SecretAbilityRate1 is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SecretAbilityRate1);

        return 1;
    }
    private static int Get_SecretAbilityPrice(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SecretAbilityPrice is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SecretAbilityPrice);

        return 1;
    }
    private static int Get_ExAbilityId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ExAbilityId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.ExAbilityId);

        return 1;
    }
    private static int Get_RebirthAbilityId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RebirthAbilityId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.RebirthAbilityId);

        return 1;
    }
    private static int Get_SoulPieceGroupId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SoulPieceGroupId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SoulPieceGroupId);

        return 1;
    }
    private static int Get_SoulBerryGroupId(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SoulBerryGroupId is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.SoulBerryGroupId);

        return 1;
    }
    private static int Get_Size(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Size is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Size, ShadowSize and the two focus point coordinates all go through PushInteger, so they
		// reach Lua as integers.
		lua.PushInteger(selfValue.Size);

        return 1;
    }
    private static int Get_ShadowSize(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ShadowSize is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.ShadowSize);

        return 1;
    }
    private static int Get_FocusPointX(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_FocusPointX is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// The X and Y coordinates take two separate calls. A script building a point reads both
		// from the same object.
		lua.PushInteger(selfValue.FocusPointX);

        return 1;
    }
    private static int Get_FocusPointY(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_FocusPointY is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		lua.PushInteger(selfValue.FocusPointY);

        return 1;
    }
    private static int Get_ReleaseFlg(UniLua.ILuaState lua) 
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ReleaseFlg is function not static.");
        }
        
        MonsterTable.MonsterData selfValue = CpLuaStackControl.ToInstance(lua, 1) as MonsterTable.MonsterData;

		// Pushed as a number, not a boolean. In Lua every number, 0 included, is truthy, so
		// scripts must compare the value to a number rather than write `if obj:Get_ReleaseFlg()
		// then`.
		lua.PushInteger(selfValue.ReleaseFlg);

        // The class ends with 43 getters. Each has a matching entry in OpenLib's reg, and each
        // returns 1 for the single value it pushes.
        return 1;
    }
}
