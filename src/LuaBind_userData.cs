/*
 * Exposes the userData class to Lua as a library table named "UserData", where every entry is a
 * static wrapper that reads arguments from the Lua stack, calls into a userData object or one of
 * its static helpers, and pushes any result back. OpenLib builds the table and makes it its own
 * __index, and New creates instances that CpLuaStackControl wraps under the same "UserData" name.
 * Instance wrappers expect the wrapped object as the first argument, as a colon call supplies it,
 * and raise a Lua error otherwise; the static helpers read their arguments from slot 1. Properties
 * are exposed as Get_/Set_ pairs, and some have only a getter registered. String, array and
 * light-userdata getters turn a null C# value into nil.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Implements ICpLuaModule and keeps no state of its own, so every wrapper is static and works only
/// with the Lua stack it is given and the userData objects found on it.
/// </summary>
public sealed class LuaBind_userData : ICpLuaModule
{
    /// <summary>
    /// Library name reported to the module system. The same literal is passed to PushInstance in
    /// __New and GetDiff, so a rename has to change all three places together.
    /// </summary>
    public string Name { get { return "UserData"; } }
    /// <summary>
    /// Reports the C# type this module wraps.
    /// </summary>
    public Type OriginalType { get { return typeof(userData); } }
    
    /// <summary>
    /// Builds the library table and leaves it on top of the stack. Returning 1 hands that single
    /// table back as the result to whatever loaded the module.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Each pair binds a Lua-visible key to a wrapper below. Every key equals its method name
        // except "New", which maps to __New. A wrapper that gets no entry here cannot be reached
        // from Lua, and a property with no Set_ entry cannot be assigned from Lua.
        var reg_table = new NameFuncPair[]
        {
            new NameFuncPair("CalcPartyGrpIdxByTotalPartyIdx", CalcPartyGrpIdxByTotalPartyIdx),
            new NameFuncPair("ConvertTotalPartyIdxToByGrp", ConvertTotalPartyIdxToByGrp),
            new NameFuncPair("IsSamePartyGroup", IsSamePartyGroup),
            new NameFuncPair("ConvertPartyIdxByGrpToTotal", ConvertPartyIdxByGrpToTotal),
            new NameFuncPair("GetItemCount", GetItemCount),
            new NameFuncPair("AddItem", AddItem),
            new NameFuncPair("DoesItemExist", DoesItemExist),
            new NameFuncPair("GetDiff", GetDiff),
            new NameFuncPair("DumpLog", DumpLog),
            new NameFuncPair("FixTimeForStaminaRecovery", FixTimeForStaminaRecovery),
            new NameFuncPair("UpdateOnClient", UpdateOnClient),
            new NameFuncPair("SetLocalPush", SetLocalPush),
            new NameFuncPair("AddExtraInfo", AddExtraInfo),
            new NameFuncPair("ResetExtraInfo", ResetExtraInfo),
            new NameFuncPair("AddTitleInfo", AddTitleInfo),
            new NameFuncPair("CopyExtrasFromOther", CopyExtrasFromOther),
            new NameFuncPair("GetLowestRankInCurrentZone", GetLowestRankInCurrentZone),
            new NameFuncPair("GetHighestRankInCurrentZone", GetHighestRankInCurrentZone),
            new NameFuncPair("Get_UserId", Get_UserId),
            new NameFuncPair("Set_UserId", Set_UserId),
            new NameFuncPair("Get_UserCode", Get_UserCode),
            new NameFuncPair("Set_UserCode", Set_UserCode),
            new NameFuncPair("Get_Lv", Get_Lv),
            new NameFuncPair("Set_Lv", Set_Lv),
            new NameFuncPair("Get_FrameId", Get_FrameId),
            new NameFuncPair("Set_FrameId", Set_FrameId),
            new NameFuncPair("Get_TitleId", Get_TitleId),
            new NameFuncPair("Set_TitleId", Set_TitleId),
            new NameFuncPair("Get_HoldingTitles", Get_HoldingTitles),
            new NameFuncPair("Set_HoldingTitles", Set_HoldingTitles),
            new NameFuncPair("Get_HoldingTitlesCount", Get_HoldingTitlesCount),
            new NameFuncPair("Set_HoldingTitlesCount", Set_HoldingTitlesCount),
            new NameFuncPair("Get_GuildId", Get_GuildId),
            new NameFuncPair("Get_IsInGuild", Get_IsInGuild),
            new NameFuncPair("Get_GuildName", Get_GuildName),
            new NameFuncPair("Get_GuildRoomId", Get_GuildRoomId),
            new NameFuncPair("Set_GuildRoomId", Set_GuildRoomId),
            new NameFuncPair("Get_GuildRole", Get_GuildRole),
            new NameFuncPair("Get_GuildLeaderMonster", Get_GuildLeaderMonster),
            new NameFuncPair("Get_Name", Get_Name),
            new NameFuncPair("Set_Name", Set_Name),
            new NameFuncPair("Get_Description", Get_Description),
            new NameFuncPair("Set_Description", Set_Description),
            new NameFuncPair("Get_StarPiece", Get_StarPiece),
            new NameFuncPair("Set_StarPiece", Set_StarPiece),
            new NameFuncPair("Get_Stamina", Get_Stamina),
            new NameFuncPair("Set_Stamina", Set_Stamina),
            new NameFuncPair("Get_StaminaMax", Get_StaminaMax),
            new NameFuncPair("Set_StaminaMax", Set_StaminaMax),
            new NameFuncPair("Get_RecoverySec", Get_RecoverySec),
            new NameFuncPair("Set_RecoverySec", Set_RecoverySec),
            new NameFuncPair("Get_Exp", Get_Exp),
            new NameFuncPair("Set_Exp", Set_Exp),
            new NameFuncPair("Get_LeaderMonster", Get_LeaderMonster),
            new NameFuncPair("Get_CustomParameters", Get_CustomParameters),
            new NameFuncPair("Set_CustomParameters", Set_CustomParameters),
            new NameFuncPair("Get_Gamemoney", Get_Gamemoney),
            new NameFuncPair("Set_Gamemoney", Set_Gamemoney),
            new NameFuncPair("Get_RealGamemoney", Get_RealGamemoney),
            new NameFuncPair("Get_FriendPoint", Get_FriendPoint),
            new NameFuncPair("Set_FriendPoint", Set_FriendPoint),
            new NameFuncPair("Get_UnitLimitMax", Get_UnitLimitMax),
            new NameFuncPair("Set_UnitLimitMax", Set_UnitLimitMax),
            new NameFuncPair("Get_FriendLimitMax", Get_FriendLimitMax),
            new NameFuncPair("Set_FriendLimitMax", Set_FriendLimitMax),
            new NameFuncPair("Get_PartyCostMax", Get_PartyCostMax),
            new NameFuncPair("Set_PartyCostMax", Set_PartyCostMax),
            new NameFuncPair("Get_Vip", Get_Vip),
            new NameFuncPair("Set_Vip", Set_Vip),
            new NameFuncPair("Get_ClassId", Get_ClassId),
            new NameFuncPair("Set_ClassId", Set_ClassId),
            new NameFuncPair("Get_ClassName", Get_ClassName),
            new NameFuncPair("Set_ClassName", Set_ClassName),
            new NameFuncPair("Get_StraightWinCount", Get_StraightWinCount),
            new NameFuncPair("Set_StraightWinCount", Set_StraightWinCount),
            new NameFuncPair("Get_MaxClassId", Get_MaxClassId),
            new NameFuncPair("Set_MaxClassId", Set_MaxClassId),
            new NameFuncPair("Get_MaxClassName", Get_MaxClassName),
            new NameFuncPair("Set_MaxClassName", Set_MaxClassName),
            new NameFuncPair("Get_MaxStraightWinCount", Get_MaxStraightWinCount),
            new NameFuncPair("Set_MaxStraightWinCount", Set_MaxStraightWinCount),
            new NameFuncPair("Get_TotalWinCount", Get_TotalWinCount),
            new NameFuncPair("Set_TotalWinCount", Set_TotalWinCount),
            new NameFuncPair("Get_TotalBattleCount", Get_TotalBattleCount),
            new NameFuncPair("Set_TotalBattleCount", Set_TotalBattleCount),
            new NameFuncPair("Get_MaterialBonusRatio", Get_MaterialBonusRatio),
            new NameFuncPair("Get_ClearEventCount", Get_ClearEventCount),
            new NameFuncPair("Set_ClearEventCount", Set_ClearEventCount),
            new NameFuncPair("Get_MaxClearEventCount", Get_MaxClearEventCount),
            new NameFuncPair("Set_MaxClearEventCount", Set_MaxClearEventCount),
            new NameFuncPair("Get_ClearEventCountDetail", Get_ClearEventCountDetail),
            new NameFuncPair("Set_ClearEventCountDetail", Set_ClearEventCountDetail),
            new NameFuncPair("Get_LeagueLevelType", Get_LeagueLevelType),
            new NameFuncPair("Get_TrophyCount", Get_TrophyCount),
            new NameFuncPair("Set_TrophyCount", Set_TrophyCount),
            new NameFuncPair("Get_MaxTrophyCount", Get_MaxTrophyCount),
            new NameFuncPair("Set_MaxTrophyCount", Set_MaxTrophyCount),
            new NameFuncPair("Get_TrophyCountDetail", Get_TrophyCountDetail),
            new NameFuncPair("Set_TrophyCountDetail", Set_TrophyCountDetail),
            new NameFuncPair("Get_ChallengeStarCount", Get_ChallengeStarCount),
            new NameFuncPair("Set_ChallengeStarCount", Set_ChallengeStarCount),
            new NameFuncPair("Get_MaxChallengeStarCount", Get_MaxChallengeStarCount),
            new NameFuncPair("Set_MaxChallengeStarCount", Set_MaxChallengeStarCount),
            new NameFuncPair("Get_ChallengeStarCountDetail", Get_ChallengeStarCountDetail),
            new NameFuncPair("Set_ChallengeStarCountDetail", Set_ChallengeStarCountDetail),
            new NameFuncPair("Get_SoulMaxCount", Get_SoulMaxCount),
            new NameFuncPair("Set_SoulMaxCount", Set_SoulMaxCount),
            new NameFuncPair("Get_MaxSoulMaxCount", Get_MaxSoulMaxCount),
            new NameFuncPair("Set_MaxSoulMaxCount", Set_MaxSoulMaxCount),
            new NameFuncPair("Get_SoulMaxCountDetail", Get_SoulMaxCountDetail),
            new NameFuncPair("Set_SoulMaxCountDetail", Set_SoulMaxCountDetail),
            new NameFuncPair("Get_SoloTowerClearCount", Get_SoloTowerClearCount),
            new NameFuncPair("Set_SoloTowerClearCount", Set_SoloTowerClearCount),
            new NameFuncPair("Get_SoloTowerMaxClearCount", Get_SoloTowerMaxClearCount),
            new NameFuncPair("Set_SoloTowerMaxClearCount", Set_SoloTowerMaxClearCount),
            new NameFuncPair("Get_CanChallengeChampionship", Get_CanChallengeChampionship),
            new NameFuncPair("Set_CanChallengeChampionship", Set_CanChallengeChampionship),
            new NameFuncPair("Get_ChampionshipInfo", Get_ChampionshipInfo),
            new NameFuncPair("Get_ExtraInfoTimeSinceUpdate", Get_ExtraInfoTimeSinceUpdate),
            new NameFuncPair("Get_missionNum", Get_missionNum),
            new NameFuncPair("Set_missionNum", Set_missionNum),
            new NameFuncPair("Get_AddDeckNum", Get_AddDeckNum),
            new NameFuncPair("Set_AddDeckNum", Set_AddDeckNum),
            new NameFuncPair("Get_DeckNumMax", Get_DeckNumMax),
            new NameFuncPair("Get_CurrentDeckNumByGrp", Get_CurrentDeckNumByGrp),
            new NameFuncPair("Get_CurrentPartyGroupIdx", Get_CurrentPartyGroupIdx),
            new NameFuncPair("Get_CurrentPartyGroupIconId", Get_CurrentPartyGroupIconId),
            new NameFuncPair("Get_ArtifactSlotNum", Get_ArtifactSlotNum),
            new NameFuncPair("Set_ArtifactSlotNum", Set_ArtifactSlotNum),
            new NameFuncPair("Get_NowExp", Get_NowExp),
            new NameFuncPair("Get_ExpForNextLevel", Get_ExpForNextLevel),
            new NameFuncPair("Get_NextExp", Get_NextExp),
            new NameFuncPair("Get_LevelExp", Get_LevelExp),
            new NameFuncPair("Get_TimeForRecovery", Get_TimeForRecovery),
            new NameFuncPair("Set_TimeForRecovery", Set_TimeForRecovery),
            new NameFuncPair("Get_StaminaRecovery", Get_StaminaRecovery),
            new NameFuncPair("Get_TimeForRecoveryRestText", Get_TimeForRecoveryRestText),
            new NameFuncPair("Get_TimeForRecoveryRestMessage", Get_TimeForRecoveryRestMessage),
            new NameFuncPair("New", __New),
        };
        
        // Creates a fresh table, fills it with the functions listed above and pushes it, so the
        // stack is now [lib].
        lua.L_NewLib(reg_table);
        // Pushes a second reference to the same table, giving [lib, lib]. SetField pops the value
        // it stores, so without this copy the library table itself would be consumed and nothing
        // would be left to return.
        lua.PushValue(-1);
        // Stores the table as its own __index and pops the copy, returning the stack to [lib]. If
        // the table is used as a metatable, any key missing on an object is then looked up here,
        // which is how obj:GetItemCount(...) finds its wrapper.
        lua.SetField(-2, "__index");
        
        return 1;
    }

    /// <summary>
    /// Constructor for Lua, reached as UserData.New(). It reads nothing from the stack, so any
    /// arguments are ignored. It creates a userData with its parameterless constructor, wraps it
    /// under the library name and returns that one value.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "UserData", new userData());
        return 1;
    }

    /// <summary>
    /// Static helper, meant for dot-call syntax: UserData.CalcPartyGrpIdxByTotalPartyIdx(n) puts n
    /// in slot 1. A colon call would put the library table in slot 1 and the integer in slot 2, so
    /// the wrong value would be converted.
    /// </summary>
    private static int CalcPartyGrpIdxByTotalPartyIdx(ILuaState lua)
    {
        int _totalPartyIndex = lua.ToInteger(1);
        // Empties the stack once the argument has been read, so the integer pushed next is the
        // only value on it. Lua takes the top n values as results whatever lies below them, so the
        // main effect here is discarding the arguments.
        lua.SetTop(0);
        
        // A static call, so no instance is resolved and no IsTable check is needed.
        int result = userData.CalcPartyGrpIdxByTotalPartyIdx(_totalPartyIndex);
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Same shape as the helper above: one integer read from slot 1, one integer pushed as the
    /// single result.
    /// </summary>
    private static int ConvertTotalPartyIdxToByGrp(ILuaState lua)
    {
        int _partyIndex = lua.ToInteger(1);
        lua.SetTop(0);
        
        int result = userData.ConvertTotalPartyIdxToByGrp(_partyIndex);
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Static helper that takes two integers, from slots 1 and 2, and pushes one boolean.
    /// </summary>
    private static int IsSamePartyGroup(ILuaState lua)
    {
        int partyIndex1 = lua.ToInteger(1);
        int partyIndex2 = lua.ToInteger(2);
        // Both arguments must be read before this clear; afterwards slots 1 and 2 are gone.
        lua.SetTop(0);
        
        bool result = userData.IsSamePartyGroup(partyIndex1, partyIndex2);
        lua.PushBoolean(result);
        return 1;
    }
    /// <summary>
    /// First of the instance wrappers. The IsTable test requires the wrapped object in slot 1, as
    /// obj:ConvertPartyIdxByGrpToTotal(i) provides. A dot call such as
    /// UserData.ConvertPartyIdxByGrpToTotal(i) leaves a number in slot 1, so L_Error raises a Lua
    /// error carrying the message and the wrapper goes no further. Unlike the two conversions
    /// above, this one needs an instance.
    /// </summary>
    private static int ConvertPartyIdxByGrpToTotal(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("ConvertPartyIdxByGrpToTotal is function not static.");
        // ToInstance maps the table in slot 1 to its C# object. The as cast gives null when that
        // object is not a userData, rather than throwing.
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        int _indexInGroup = lua.ToInteger(2);
        // Arguments are read before this clear, because afterwards indices 1 and 2 no longer refer
        // to them.
        lua.SetTop(0);
        
        int result = _self.ConvertPartyIdxByGrpToTotal(_indexInGroup);
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Instance query that takes one integer, place, from slot 2 and pushes the integer count as
    /// its single result.
    /// </summary>
    private static int GetItemCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("GetItemCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        int place = lua.ToInteger(2);
        lua.SetTop(0);
        
        int result = _self.GetItemCount(place);
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Takes place and amount from slots 2 and 3. It pushes nothing, and returning 0 tells Lua the
    /// call has no results, so local x = obj:AddItem(p, n) leaves x nil.
    /// </summary>
    private static int AddItem(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("AddItem is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        int place = lua.ToInteger(2);
        int amount = lua.ToInteger(3);
        lua.SetTop(0);
        
        _self.AddItem(place, amount);
        return 0;
    }
    /// <summary>
    /// Same argument layout as GetItemCount, but pushes a boolean, so a script can branch on it
    /// directly without comparing a count.
    /// </summary>
    private static int DoesItemExist(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("DoesItemExist is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        int place = lua.ToInteger(2);
        lua.SetTop(0);
        
        bool result = _self.DoesItemExist(place);
        lua.PushBoolean(result);
        return 1;
    }
    /// <summary>
    /// Takes two wrapped instances, self in slot 1 and the earlier state in slot 2, and returns a
    /// third. The result is wrapped with PushInstance under the library name, so Lua can call
    /// methods on it, unlike the light-userdata getters further down.
    /// </summary>
    private static int GetDiff(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("GetDiff is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // Unlike self, which uses as, this is a hard cast: if slot 2 resolves to an object of
        // another type, an InvalidCastException is thrown instead of a null being passed on.
        userData _old = (userData)CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        
        userData result = _self.GetDiff(_old);
        // The result is pushed as returned, with no null-to-nil mapping of the kind the string and
        // array getters use.
        CpLuaStackControl.PushInstance(lua, "UserData", result);
        return 1;
    }
    /// <summary>
    /// Takes only self and returns no values, so any output goes through userData.DumpLog itself.
    /// </summary>
    private static int DumpLog(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("DumpLog is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        _self.DumpLog();
        return 0;
    }
    /// <summary>
    /// Parameterless instance call with no results; everything it changes lives inside the userData
    /// object.
    /// </summary>
    private static int FixTimeForStaminaRecovery(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("FixTimeForStaminaRecovery is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        _self.FixTimeForStaminaRecovery();
        return 0;
    }
    /// <summary>
    /// Takes a time step as the second argument and returns nothing.
    /// </summary>
    private static int UpdateOnClient(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("UpdateOnClient is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // ToNumber yields a double that is narrowed to float. For example, 0.1 becomes roughly
        // 0.100000001, and values with more than about seven significant digits lose their low
        // digits.
        float diffSec = (float)lua.ToNumber(2);
        lua.SetTop(0);
        
        _self.UpdateOnClient(diffSec);
        return 0;
    }
    /// <summary>
    /// Parameterless instance call with no results, like FixTimeForStaminaRecovery.
    /// </summary>
    private static int SetLocalPush(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("SetLocalPush is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        _self.SetLocalPush();
        return 0;
    }
    /// <summary>
    /// Slot 2 must hold a raw C# object rather than a Lua table, because ToObject returns the
    /// stored object as it is. Slot 3 is a flag.
    /// </summary>
    private static int AddExtraInfo(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("AddExtraInfo is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // Hard cast: any non-JSONObject object throws InvalidCastException. Because JSONObject is
        // a reference type (it is used with as elsewhere in this class), a null passes through as
        // null.
        JSONObject _extraInfo = (JSONObject)lua.ToObject(2);
        // ToBoolean follows Lua truthiness: nil and false give false, and anything else gives
        // true, including the number 0. Omitting the third argument therefore passes false.
        bool _enableComparePower = lua.ToBoolean(3);
        lua.SetTop(0);
        
        _self.AddExtraInfo(_extraInfo, _enableComparePower);
        return 0;
    }
    /// <summary>
    /// Takes only self, returns nothing; the counterpart that clears what AddExtraInfo added is
    /// handled inside userData.
    /// </summary>
    private static int ResetExtraInfo(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("ResetExtraInfo is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        _self.ResetExtraInfo();
        return 0;
    }
    /// <summary>
    /// Same raw-object argument convention as AddExtraInfo, but with one JSONObject and no flag;
    /// the same hard cast applies.
    /// </summary>
    private static int AddTitleInfo(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("AddTitleInfo is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        JSONObject _titleInfo = (JSONObject)lua.ToObject(2);
        lua.SetTop(0);
        
        _self.AddTitleInfo(_titleInfo);
        return 0;
    }
    /// <summary>
    /// Takes a second wrapped instance from slot 2 and passes it to self. Like GetDiff, that
    /// instance is hard cast, while self uses as.
    /// </summary>
    private static int CopyExtrasFromOther(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("CopyExtrasFromOther is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        userData _other = (userData)CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        
        _self.CopyExtrasFromOther(_other);
        return 0;
    }
    /// <summary>
    /// Parameterless instance query that pushes a single integer.
    /// </summary>
    private static int GetLowestRankInCurrentZone(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("GetLowestRankInCurrentZone is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        int result = _self.GetLowestRankInCurrentZone();
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Mirrors GetLowestRankInCurrentZone, with the same stack shape and one integer result.
    /// </summary>
    private static int GetHighestRankInCurrentZone(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("GetHighestRankInCurrentZone is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.SetTop(0);
        
        int result = _self.GetHighestRankInCurrentZone();
        lua.PushInteger(result);
        return 1;
    }
    /// <summary>
    /// Property getters skip SetTop(0): the value is pushed above self, and since Lua returns the
    /// top n values, returning 1 delivers just that value.
    /// </summary>
    private static int Get_UserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_UserId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.UserId);
        return 1;
    }
    /// <summary>
    /// Property setters read the new value from slot 2, as obj:Set_UserId(v) supplies it, and
    /// assign it straight to the property. Any range checks belong to the userData property, not to
    /// this wrapper.
    /// </summary>
    private static int Set_UserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_UserId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.UserId = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// A null string is pushed as nil, so a Lua test like if obj:Get_UserCode() then ... treats a
    /// missing code as false.
    /// </summary>
    private static int Get_UserCode(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_UserCode is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.UserCode == null) lua.PushNil(); else lua.PushString(_self.UserCode);
        return 1;
    }
    /// <summary>
    /// The value in slot 2 is converted with ToString and assigned as is.
    /// </summary>
    private static int Set_UserCode(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_UserCode is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.UserCode = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter; the value goes through PushInteger.
    /// </summary>
    private static int Get_Lv(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Lv is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.Lv);
        return 1;
    }
    /// <summary>
    /// Integer setter; the value in slot 2 is converted with ToInteger and assigned.
    /// </summary>
    private static int Set_Lv(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Lv is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Lv = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter with the same shape as Get_Lv.
    /// </summary>
    private static int Get_FrameId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_FrameId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.FrameId);
        return 1;
    }
    /// <summary>
    /// Integer setter with the same shape as Set_Lv.
    /// </summary>
    private static int Set_FrameId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_FrameId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.FrameId = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter for the title id, paired with Set_TitleId below.
    /// </summary>
    private static int Get_TitleId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TitleId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.TitleId);
        return 1;
    }
    /// <summary>
    /// Integer setter, the pair of Get_TitleId above.
    /// </summary>
    private static int Set_TitleId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TitleId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.TitleId = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter: a null array becomes nil. Otherwise each int is boxed into a new object[],
    /// because PushArray takes object[], so the userData's own int[] is not handed over. A
    /// zero-length array yields a zero-length object[].
    /// </summary>
    private static int Get_HoldingTitles(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_HoldingTitles is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.HoldingTitles == null) { lua.PushNil(); return 1; }
        // Sized to match the source exactly; for example, {3, 7} produces a two-element object[]
        // holding boxed 3 and 7.
        object[] result = new object[_self.HoldingTitles.Length];
        for(int i = 0; i < _self.HoldingTitles.Length; i++) result[i] = _self.HoldingTitles[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter: the whole property is replaced by a new int[] built from the Lua array in slot
    /// 2. Nothing is merged with the old contents, and the result's length equals what ToArray
    /// returned.
    /// </summary>
    private static int Set_HoldingTitles(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_HoldingTitles is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        // Convert.ChangeType converts each element to int. A double 3.7 becomes 4, and 2.5 becomes
        // 2 because midpoints round to even. A string "5" becomes 5. A null element throws
        // InvalidCastException, and a value outside the int range throws OverflowException.
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.HoldingTitles = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter with the same boxing copy as Get_HoldingTitles, applied to the companion count
    /// array.
    /// </summary>
    private static int Get_HoldingTitlesCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_HoldingTitlesCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.HoldingTitlesCount == null) { lua.PushNil(); return 1; }
        object[] result = new object[_self.HoldingTitlesCount.Length];
        for(int i = 0; i < _self.HoldingTitlesCount.Length; i++) result[i] = _self.HoldingTitlesCount[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter with the same element conversion; it does not check that its length matches the
    /// array set through Set_HoldingTitles.
    /// </summary>
    private static int Set_HoldingTitlesCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_HoldingTitlesCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.HoldingTitlesCount = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter. No Set_GuildId is registered, so Lua can read this value but cannot assign
    /// it through this library.
    /// </summary>
    private static int Get_GuildId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_GuildId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.GuildId);
        return 1;
    }
    /// <summary>
    /// Pushed as a Lua boolean, so scripts can use it directly in conditions. There is no setter.
    /// </summary>
    private static int Get_IsInGuild(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_IsInGuild is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushBoolean(_self.IsInGuild);
        return 1;
    }
    /// <summary>
    /// String getter without a setter; null becomes nil.
    /// </summary>
    private static int Get_GuildName(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_GuildName is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.GuildName == null) lua.PushNil(); else lua.PushString(_self.GuildName);
        return 1;
    }
    /// <summary>
    /// String getter; unlike the other guild values, this one also has a setter registered.
    /// </summary>
    private static int Get_GuildRoomId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_GuildRoomId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.GuildRoomId == null) lua.PushNil(); else lua.PushString(_self.GuildRoomId);
        return 1;
    }
    /// <summary>
    /// Assigns the converted slot-2 string, the only guild value writable from Lua.
    /// </summary>
    private static int Set_GuildRoomId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_GuildRoomId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.GuildRoomId = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter; no setter is registered.
    /// </summary>
    private static int Get_GuildRole(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_GuildRole is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.GuildRole);
        return 1;
    }
    /// <summary>
    /// Pushed as light userdata rather than as a wrapped instance, so Lua receives an opaque handle
    /// with none of this library's methods attached. It can only be handed back to C# code that
    /// reads it with ToObject.
    /// </summary>
    private static int Get_GuildLeaderMonster(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_GuildLeaderMonster is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.GuildLeaderMonster == null) lua.PushNil(); else lua.PushLightUserData(_self.GuildLeaderMonster);
        return 1;
    }
    /// <summary>
    /// This reads the wrapped object's Name, not the module's Name property at the top of the
    /// class, which is fixed to the library name.
    /// </summary>
    private static int Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Name is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.Name == null) lua.PushNil(); else lua.PushString(_self.Name);
        return 1;
    }
    /// <summary>
    /// String setter for the object's Name; the module's library name is not affected.
    /// </summary>
    private static int Set_Name(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Name is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Name = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// String getter; null becomes nil.
    /// </summary>
    private static int Get_Description(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Description is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.Description == null) lua.PushNil(); else lua.PushString(_self.Description);
        return 1;
    }
    /// <summary>
    /// String setter with the same ToString conversion as the other string setters.
    /// </summary>
    private static int Set_Description(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Description is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Description = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_StarPiece.
    /// </summary>
    private static int Get_StarPiece(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_StarPiece is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.StarPiece);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_StarPiece.
    /// </summary>
    private static int Set_StarPiece(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_StarPiece is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.StarPiece = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_Stamina.
    /// </summary>
    private static int Get_Stamina(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Stamina is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.Stamina);
        return 1;
    }
    /// <summary>
    /// Integer setter. It does not compare the value with StaminaMax; any such limit is up to
    /// userData.
    /// </summary>
    private static int Set_Stamina(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Stamina is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Stamina = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_StaminaMax.
    /// </summary>
    private static int Get_StaminaMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_StaminaMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.StaminaMax);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_StaminaMax.
    /// </summary>
    private static int Set_StaminaMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_StaminaMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.StaminaMax = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_RecoverySec.
    /// </summary>
    private static int Get_RecoverySec(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_RecoverySec is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.RecoverySec);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_RecoverySec.
    /// </summary>
    private static int Set_RecoverySec(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_RecoverySec is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.RecoverySec = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter for the raw Exp value; the derived experience figures are the read-only
    /// getters near the end of the class.
    /// </summary>
    private static int Get_Exp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Exp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.Exp);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_Exp.
    /// </summary>
    private static int Set_Exp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Exp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Exp = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Light-userdata getter like Get_GuildLeaderMonster; no setter is registered.
    /// </summary>
    private static int Get_LeaderMonster(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_LeaderMonster is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.LeaderMonster == null) lua.PushNil(); else lua.PushLightUserData(_self.LeaderMonster);
        return 1;
    }
    /// <summary>
    /// Pushes the JSONObject as light userdata; a handle obtained this way is the kind of raw
    /// object that Set_CustomParameters and AddExtraInfo read with ToObject.
    /// </summary>
    private static int Get_CustomParameters(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_CustomParameters is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.CustomParameters == null) lua.PushNil(); else lua.PushLightUserData(_self.CustomParameters);
        return 1;
    }
    /// <summary>
    /// Setter for an object-valued property. It has no slot-1 wrapper check beyond IsTable.
    /// </summary>
    private static int Set_CustomParameters(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_CustomParameters is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // With as, a non-JSONObject value or nil in slot 2 gives null and clears the property
        // instead of raising an error, unlike the hard cast in AddExtraInfo.
        _self.CustomParameters = lua.ToObject(2) as JSONObject;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_Gamemoney.
    /// </summary>
    private static int Get_Gamemoney(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Gamemoney is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.Gamemoney);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_Gamemoney.
    /// </summary>
    private static int Set_Gamemoney(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Gamemoney is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.Gamemoney = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter only; Lua cannot assign this value through the library.
    /// </summary>
    private static int Get_RealGamemoney(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_RealGamemoney is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.RealGamemoney);
        return 1;
    }
    /// <summary>
    /// Integer getter, paired with Set_FriendPoint.
    /// </summary>
    private static int Get_FriendPoint(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_FriendPoint is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.FriendPoint);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_FriendPoint.
    /// </summary>
    private static int Set_FriendPoint(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_FriendPoint is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.FriendPoint = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_UnitLimitMax.
    /// </summary>
    private static int Get_UnitLimitMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_UnitLimitMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.UnitLimitMax);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_UnitLimitMax.
    /// </summary>
    private static int Set_UnitLimitMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_UnitLimitMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.UnitLimitMax = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_FriendLimitMax.
    /// </summary>
    private static int Get_FriendLimitMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_FriendLimitMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.FriendLimitMax);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_FriendLimitMax.
    /// </summary>
    private static int Set_FriendLimitMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_FriendLimitMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.FriendLimitMax = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_PartyCostMax.
    /// </summary>
    private static int Get_PartyCostMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_PartyCostMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.PartyCostMax);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_PartyCostMax.
    /// </summary>
    private static int Set_PartyCostMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_PartyCostMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.PartyCostMax = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Object-valued getter; the VipData is passed as light userdata, and null becomes nil.
    /// </summary>
    private static int Get_Vip(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Vip is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.Vip == null) lua.PushNil(); else lua.PushLightUserData(_self.Vip);
        return 1;
    }
    /// <summary>
    /// Object-valued setter for the VipData.
    /// </summary>
    private static int Set_Vip(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_Vip is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // As in Set_CustomParameters, a value that is not a VipData becomes null through as, so
        // passing nil or a wrong object clears Vip.
        _self.Vip = lua.ToObject(2) as VipData;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_ClassId.
    /// </summary>
    private static int Get_ClassId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ClassId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ClassId);
        return 1;
    }
    /// <summary>
    /// Integer setter. It changes only ClassId, and ClassName is updated separately.
    /// </summary>
    private static int Set_ClassId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ClassId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.ClassId = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// String getter; null becomes nil.
    /// </summary>
    private static int Get_ClassName(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ClassName is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.ClassName == null) lua.PushNil(); else lua.PushString(_self.ClassName);
        return 1;
    }
    /// <summary>
    /// String setter, independent of Set_ClassId.
    /// </summary>
    private static int Set_ClassName(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ClassName is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.ClassName = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_StraightWinCount.
    /// </summary>
    private static int Get_StraightWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_StraightWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.StraightWinCount);
        return 1;
    }
    /// <summary>
    /// Integer setter. It does not touch MaxStraightWinCount, which has its own setter.
    /// </summary>
    private static int Set_StraightWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_StraightWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.StraightWinCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxClassId.
    /// </summary>
    private static int Get_MaxClassId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxClassId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxClassId);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxClassId.
    /// </summary>
    private static int Set_MaxClassId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxClassId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxClassId = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// String getter; null becomes nil.
    /// </summary>
    private static int Get_MaxClassName(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxClassName is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.MaxClassName == null) lua.PushNil(); else lua.PushString(_self.MaxClassName);
        return 1;
    }
    /// <summary>
    /// String setter, paired with Get_MaxClassName.
    /// </summary>
    private static int Set_MaxClassName(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxClassName is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxClassName = lua.ToString(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxStraightWinCount.
    /// </summary>
    private static int Get_MaxStraightWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxStraightWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxStraightWinCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxStraightWinCount.
    /// </summary>
    private static int Set_MaxStraightWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxStraightWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxStraightWinCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_TotalWinCount.
    /// </summary>
    private static int Get_TotalWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TotalWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.TotalWinCount);
        return 1;
    }
    /// <summary>
    /// Integer setter; it is not checked against TotalBattleCount.
    /// </summary>
    private static int Set_TotalWinCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TotalWinCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.TotalWinCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_TotalBattleCount.
    /// </summary>
    private static int Get_TotalBattleCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TotalBattleCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.TotalBattleCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_TotalBattleCount.
    /// </summary>
    private static int Set_TotalBattleCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TotalBattleCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.TotalBattleCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// The only getter that uses PushNumber, so a fractional value such as 1.5 reaches Lua
    /// unchanged instead of being treated as an integer. It is read-only.
    /// </summary>
    private static int Get_MaterialBonusRatio(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaterialBonusRatio is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushNumber(_self.MaterialBonusRatio);
        return 1;
    }
    /// <summary>
    /// Integer getter, paired with Set_ClearEventCount.
    /// </summary>
    private static int Get_ClearEventCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ClearEventCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ClearEventCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_ClearEventCount.
    /// </summary>
    private static int Set_ClearEventCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ClearEventCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.ClearEventCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxClearEventCount.
    /// </summary>
    private static int Get_MaxClearEventCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxClearEventCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxClearEventCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxClearEventCount.
    /// </summary>
    private static int Set_MaxClearEventCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxClearEventCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxClearEventCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter using the same boxing copy and null-to-nil rule as Get_HoldingTitles.
    /// </summary>
    private static int Get_ClearEventCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ClearEventCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.ClearEventCountDetail == null) { lua.PushNil(); return 1; }
        object[] result = new object[_self.ClearEventCountDetail.Length];
        for(int i = 0; i < _self.ClearEventCountDetail.Length; i++) result[i] = _self.ClearEventCountDetail[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter: replaces the whole detail array, converting each element with
    /// Convert.ChangeType as Set_HoldingTitles does.
    /// </summary>
    private static int Set_ClearEventCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ClearEventCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.ClearEventCountDetail = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// The value is cast to int before being pushed, so Lua sees a plain number rather than a named
    /// value. No setter is registered.
    /// </summary>
    private static int Get_LeagueLevelType(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_LeagueLevelType is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger((int)_self.LeagueLevelType);
        return 1;
    }
    /// <summary>
    /// Integer getter, paired with Set_TrophyCount.
    /// </summary>
    private static int Get_TrophyCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TrophyCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.TrophyCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_TrophyCount.
    /// </summary>
    private static int Set_TrophyCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TrophyCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.TrophyCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxTrophyCount.
    /// </summary>
    private static int Get_MaxTrophyCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxTrophyCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxTrophyCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxTrophyCount.
    /// </summary>
    private static int Set_MaxTrophyCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxTrophyCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxTrophyCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter with the same copy-and-box pattern; the Lua side gets a new array, not the
    /// stored int[].
    /// </summary>
    private static int Get_TrophyCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TrophyCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.TrophyCountDetail == null) { lua.PushNil(); return 1; }
        object[] result = new object[_self.TrophyCountDetail.Length];
        for(int i = 0; i < _self.TrophyCountDetail.Length; i++) result[i] = _self.TrophyCountDetail[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter; a failing element conversion throws before the assignment, so the old array
    /// stays in place.
    /// </summary>
    private static int Set_TrophyCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TrophyCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.TrophyCountDetail = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_ChallengeStarCount.
    /// </summary>
    private static int Get_ChallengeStarCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ChallengeStarCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ChallengeStarCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_ChallengeStarCount.
    /// </summary>
    private static int Set_ChallengeStarCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ChallengeStarCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.ChallengeStarCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxChallengeStarCount.
    /// </summary>
    private static int Get_MaxChallengeStarCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxChallengeStarCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxChallengeStarCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxChallengeStarCount.
    /// </summary>
    private static int Set_MaxChallengeStarCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxChallengeStarCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxChallengeStarCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter; a null array gives nil and an empty one gives an empty array.
    /// </summary>
    private static int Get_ChallengeStarCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ChallengeStarCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.ChallengeStarCountDetail == null) { lua.PushNil(); return 1; }
        object[] result = new object[_self.ChallengeStarCountDetail.Length];
        for(int i = 0; i < _self.ChallengeStarCountDetail.Length; i++) result[i] = _self.ChallengeStarCountDetail[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter; the new length comes entirely from the Lua array in slot 2.
    /// </summary>
    private static int Set_ChallengeStarCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ChallengeStarCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.ChallengeStarCountDetail = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_SoulMaxCount.
    /// </summary>
    private static int Get_SoulMaxCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_SoulMaxCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.SoulMaxCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_SoulMaxCount.
    /// </summary>
    private static int Set_SoulMaxCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_SoulMaxCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.SoulMaxCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_MaxSoulMaxCount.
    /// </summary>
    private static int Get_MaxSoulMaxCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_MaxSoulMaxCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.MaxSoulMaxCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_MaxSoulMaxCount.
    /// </summary>
    private static int Set_MaxSoulMaxCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_MaxSoulMaxCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.MaxSoulMaxCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Array getter with the same boxing copy as the other detail arrays.
    /// </summary>
    private static int Get_SoulMaxCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_SoulMaxCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.SoulMaxCountDetail == null) { lua.PushNil(); return 1; }
        object[] result = new object[_self.SoulMaxCountDetail.Length];
        for(int i = 0; i < _self.SoulMaxCountDetail.Length; i++) result[i] = _self.SoulMaxCountDetail[i];
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }
    /// <summary>
    /// Array setter with the same per-element conversion and full replacement.
    /// </summary>
    private static int Set_SoulMaxCountDetail(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_SoulMaxCountDetail is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        object[] _fromArray = CpLuaStackControl.ToArray(lua, 2);
        int[] _tmp = new int[_fromArray.Length];
        for(int i = 0; i < _fromArray.Length; i++) _tmp[i] = (int)Convert.ChangeType(_fromArray[i], typeof(int));
        _self.SoulMaxCountDetail = _tmp;
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_SoloTowerClearCount.
    /// </summary>
    private static int Get_SoloTowerClearCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_SoloTowerClearCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.SoloTowerClearCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_SoloTowerClearCount.
    /// </summary>
    private static int Set_SoloTowerClearCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_SoloTowerClearCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.SoloTowerClearCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_SoloTowerMaxClearCount.
    /// </summary>
    private static int Get_SoloTowerMaxClearCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_SoloTowerMaxClearCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.SoloTowerMaxClearCount);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_SoloTowerMaxClearCount.
    /// </summary>
    private static int Set_SoloTowerMaxClearCount(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_SoloTowerMaxClearCount is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.SoloTowerMaxClearCount = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Pushed as a Lua boolean.
    /// </summary>
    private static int Get_CanChallengeChampionship(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_CanChallengeChampionship is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushBoolean(_self.CanChallengeChampionship);
        return 1;
    }
    /// <summary>
    /// Boolean setter.
    /// </summary>
    private static int Set_CanChallengeChampionship(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_CanChallengeChampionship is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        // ToBoolean applies Lua truthiness, so obj:Set_CanChallengeChampionship(0) stores true,
        // and only nil, false or a missing argument store false.
        _self.CanChallengeChampionship = lua.ToBoolean(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Light-userdata getter with no setter; null becomes nil.
    /// </summary>
    private static int Get_ChampionshipInfo(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ChampionshipInfo is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.ChampionshipInfo == null) lua.PushNil(); else lua.PushLightUserData(_self.ChampionshipInfo);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter; the value is computed or kept by userData, and Lua has no setter
    /// for it.
    /// </summary>
    private static int Get_ExtraInfoTimeSinceUpdate(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ExtraInfoTimeSinceUpdate is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ExtraInfoTimeSinceUpdate);
        return 1;
    }
    /// <summary>
    /// Property name kept in its lower-case form, and the registered key uses the same spelling.
    /// </summary>
    private static int Get_missionNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_missionNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.missionNum);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_missionNum.
    /// </summary>
    private static int Set_missionNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_missionNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.missionNum = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Integer getter, paired with Set_AddDeckNum.
    /// </summary>
    private static int Get_AddDeckNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_AddDeckNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.AddDeckNum);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_AddDeckNum.
    /// </summary>
    private static int Set_AddDeckNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_AddDeckNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.AddDeckNum = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Read-only integer getter.
    /// </summary>
    private static int Get_DeckNumMax(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_DeckNumMax is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.DeckNumMax);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter; no setter is registered.
    /// </summary>
    private static int Get_CurrentDeckNumByGrp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_CurrentDeckNumByGrp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.CurrentDeckNumByGrp);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter; the group index can be fed to the party-index helpers at the top
    /// of the class.
    /// </summary>
    private static int Get_CurrentPartyGroupIdx(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_CurrentPartyGroupIdx is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.CurrentPartyGroupIdx);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter.
    /// </summary>
    private static int Get_CurrentPartyGroupIconId(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_CurrentPartyGroupIconId is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.CurrentPartyGroupIconId);
        return 1;
    }
    /// <summary>
    /// Integer getter, paired with Set_ArtifactSlotNum.
    /// </summary>
    private static int Get_ArtifactSlotNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ArtifactSlotNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ArtifactSlotNum);
        return 1;
    }
    /// <summary>
    /// Integer setter, paired with Get_ArtifactSlotNum.
    /// </summary>
    private static int Set_ArtifactSlotNum(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_ArtifactSlotNum is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.ArtifactSlotNum = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一樣调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// This and the next three experience getters are read-only; Set_Exp is the only way Lua can
    /// change experience through this library.
    /// </summary>
    private static int Get_NowExp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_NowExp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.NowExp);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter.
    /// </summary>
    private static int Get_ExpForNextLevel(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ExpForNextLevel is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.ExpForNextLevel);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter.
    /// </summary>
    private static int Get_NextExp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_NextExp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.NextExp);
        return 1;
    }
    /// <summary>
    /// Read-only integer getter.
    /// </summary>
    private static int Get_LevelExp(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_LevelExp is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.LevelExp);
        return 1;
    }
    /// <summary>
    /// Integer getter, paired with Set_TimeForRecovery.
    /// </summary>
    private static int Get_TimeForRecovery(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TimeForRecovery is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        lua.PushInteger(_self.TimeForRecovery);
        return 1;
    }
    /// <summary>
    /// Integer setter; it does not call FixTimeForStaminaRecovery, which Lua invokes separately if
    /// needed.
    /// </summary>
    private static int Set_TimeForRecovery(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Set_TimeForRecovery is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        _self.TimeForRecovery = lua.ToInteger(2);
        return 0; // C# 的机制，不跟 Lua 内建的 set 方法一样调用 push，所以 0 个回传值就好
    }
    /// <summary>
    /// Read-only string getter; null becomes nil.
    /// </summary>
    private static int Get_StaminaRecovery(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_StaminaRecovery is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.StaminaRecovery == null) lua.PushNil(); else lua.PushString(_self.StaminaRecovery);
        return 1;
    }
    /// <summary>
    /// Read-only string getter; null becomes nil, so a script can tell "no text" apart from an
    /// empty string.
    /// </summary>
    private static int Get_TimeForRecoveryRestText(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TimeForRecoveryRestText is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.TimeForRecoveryRestText == null) lua.PushNil(); else lua.PushString(_self.TimeForRecoveryRestText);
        return 1;
    }
    /// <summary>
    /// Last registered getter, with the same null-to-nil string handling and no setter.
    /// </summary>
    private static int Get_TimeForRecoveryRestMessage(ILuaState lua)
    {
        if (!lua.IsTable(1)) return lua.L_Error("Get_TimeForRecoveryRestMessage is function not static.");
        userData _self = CpLuaStackControl.ToInstance(lua, 1) as userData;
        if (_self.TimeForRecoveryRestMessage == null) lua.PushNil(); else lua.PushString(_self.TimeForRecoveryRestMessage);
        return 1;
    }
}
