/*
 * Exposes the fields of an APIAccessParameter instance to Lua scripts as paired Get_ and Set_
 * native functions, one pair per field. Every function expects the instance table as Lua argument
 * 1 and turns it into the C# object through CpLuaStackControl.ToInstance. A getter then pushes the
 * field's value and returns 1. A setter reads argument 2 into the field and returns 0; each return
 * value is the number of Lua results. Int fields use PushInteger and ToInteger, the one bool field
 * uses PushBoolean and ToBoolean, and the int-array fields go through CpLuaStackControl.PushArray
 * and ToArray as object[]. No state is kept here between calls, and every call reads or writes the
 * instance directly.
 */
using System;
using SELLEVIK.Zenbevan.Script;
using UniLua;
using LuaState = UniLua.ILuaState;
using LuaNativeFunction = UniLua.NativeFunction;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule
{
    #region WebAPI通信用パラメータ
    /// <summary>
    /// Template for all the scalar getters. A script calls it with colon syntax,
    /// obj:Get_m_nWorldDeckNoForStart(), which puts obj in slot 1. A dot call with no receiver has
    /// no table there and reaches the error branch.
    /// </summary>
    private static int Get_m_nWorldDeckNoForStart( LuaState lua )
    {
        // This only checks that slot 1 is a table. Which C# object that table stands for is
        // decided by ToInstance, not here.
        if( lua.IsTable( 1 ) == false )
        {
            // L_Error raises a Lua error instead of returning normally. The return keyword only
            // satisfies the int result type.
            return lua.L_Error( @"Get_m_nWorldDeckNoForStart is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // Exactly one value is pushed, which matches the count of 1 returned below.
        lua.PushInteger( (int)self.m_nWorldDeckNoForStart );

        // Lua native functions return how many values they left on the stack as results, so a
        // getter reports one.
        return 1;
    }


    /// <summary>
    /// Template for the scalar setters. The new value is Lua argument 2, right after the instance,
    /// so obj:Set_m_nWorldDeckNoForStart(3) stores 3.
    /// </summary>
    private static int Set_m_nWorldDeckNoForStart( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDeckNoForStart is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // The value is stored as given, with no range or validity check in this binding.
        self.m_nWorldDeckNoForStart = (int)lua.ToInteger( 2 );

        // Returns 0 because a setter pushes nothing back to Lua.
        return 0;
    }


    /// <summary>
    /// Follows the getter template: it returns the stored battle result as a Lua integer.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleResult( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleResult is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleResult );

        return 1;
    }


    /// <summary>
    /// Any integer Lua passes becomes the new battle result. Nothing here restricts it to a set of
    /// known codes.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleResult( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleResult is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleResult = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the stored score. It is pushed as an int, so Lua sees an integer rather than a
    /// float.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleScore( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleScore is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleScore );

        return 1;
    }


    /// <summary>
    /// Writes the score from argument 2. A later Get_m_nWorldDungeonBattleScore on the same
    /// instance returns exactly this value.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleScore( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleScore is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleScore = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Reads the max-chain counter using the same two-slot protocol as the other getters.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleMaxChain( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleMaxChain is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleMaxChain );

        return 1;
    }


    /// <summary>
    /// Overwrites the max-chain value outright. It does not compare against the previous value or
    /// keep the larger one.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleMaxChain( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleMaxChain is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleMaxChain = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the max-combo counter, which is independent of the max-chain field above.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleMaxCombo( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleMaxCombo is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleMaxCombo );

        return 1;
    }


    /// <summary>
    /// Like the chain setter, this replaces the stored combo value rather than taking a maximum.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleMaxCombo( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleMaxCombo is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleMaxCombo = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the max-damage field cast to int before pushing.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleMaxDamage( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleMaxDamage is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleMaxDamage );

        return 1;
    }


    /// <summary>
    /// Stores max damage from argument 2. Because of the int cast, the value is limited to the int
    /// range.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleMaxDamage( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleMaxDamage is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleMaxDamage = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the floor-reached value as a plain integer.
    /// </summary>
    private static int Get_m_nWorldDungeonBattleFloorReached( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonBattleFloorReached is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonBattleFloorReached );

        return 1;
    }


    /// <summary>
    /// Sets the floor-reached value. No ordering with other fields is required, since each setter
    /// touches only its own field.
    /// </summary>
    private static int Set_m_nWorldDungeonBattleFloorReached( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonBattleFloorReached is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonBattleFloorReached = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the dungeon id kept for ranking. It is a separate field from the room id and event
    /// id further down.
    /// </summary>
    private static int Get_m_nWorldDungeonIdForRanking( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonIdForRanking is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonIdForRanking );

        return 1;
    }


    /// <summary>
    /// Writes the ranking dungeon id without checking it against any other field.
    /// </summary>
    private static int Set_m_nWorldDungeonIdForRanking( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonIdForRanking is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonIdForRanking = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the star count for the reward.
    /// </summary>
    private static int Get_m_nWorldRewardStarNum( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldRewardStarNum is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldRewardStarNum );

        return 1;
    }


    /// <summary>
    /// Stores the star count as given. A negative or zero value is accepted unchanged.
    /// </summary>
    private static int Set_m_nWorldRewardStarNum( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldRewardStarNum is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldRewardStarNum = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Flag fields with the Flg suffix are plain ints in this binding, so Lua receives a number
    /// such as 0 or 1, not a boolean.
    /// </summary>
    private static int Get_m_nWorldDungeonClearBorderTurnFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonClearBorderTurnFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonClearBorderTurnFlg );

        return 1;
    }


    /// <summary>
    /// Since the flag is an int, Lua must pass a number here. Passing true does not become 1
    /// through this path.
    /// </summary>
    private static int Set_m_nWorldDungeonClearBorderTurnFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonClearBorderTurnFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonClearBorderTurnFlg = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the no-continue flag as an integer, following the same convention as the other Flg
    /// fields.
    /// </summary>
    private static int Get_m_nWorldDungeonNoContinueFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonNoContinueFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonNoContinueFlg );

        return 1;
    }


    /// <summary>
    /// Stores the no-continue flag. Any integer is accepted, not only 0 and 1.
    /// </summary>
    private static int Set_m_nWorldDungeonNoContinueFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonNoContinueFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonNoContinueFlg = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the unhurt flag as an integer.
    /// </summary>
    private static int Get_m_nWorldDungeonUnhurtFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonUnhurtFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonUnhurtFlg );

        return 1;
    }


    /// <summary>
    /// Writes the unhurt flag from argument 2 with no normalisation to 0 or 1.
    /// </summary>
    private static int Set_m_nWorldDungeonUnhurtFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonUnhurtFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonUnhurtFlg = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the auto flag as an integer. Compare the multi flag below, which is a real bool.
    /// </summary>
    private static int Get_m_nWorldDungeonAutoFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonAutoFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonAutoFlg );

        return 1;
    }


    /// <summary>
    /// Stores the auto flag as an int. This differs from Set_m_bWorldDungeonMultiFlg, which uses
    /// Lua truthiness.
    /// </summary>
    private static int Set_m_nWorldDungeonAutoFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonAutoFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonAutoFlg = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the load count as an integer.
    /// </summary>
    private static int Get_m_nWorldDungeonLoadCount( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonLoadCount is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonLoadCount );

        return 1;
    }


    /// <summary>
    /// Replaces the load count. Incrementing it is left to the caller, which must read it, add to
    /// it and write it back.
    /// </summary>
    private static int Set_m_nWorldDungeonLoadCount( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonLoadCount is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonLoadCount = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Template for the array getters. The result is nil when the field is null; otherwise it is an
    /// array built from the field's elements.
    /// </summary>
    private static int Get_m_naWorldDungeonLogCounts( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_naWorldDungeonLogCounts is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // A null field gives Lua nil rather than an empty array, so a script can tell an unset
        // field from an empty one.
        if( self.m_naWorldDungeonLogCounts == null )
        {
            lua.PushNil();

            return 1;
        }

        // PushArray takes object[]. An int[] cannot be passed as object[] because array covariance
        // does not cover value types. Each element is therefore boxed into a new array of the same
        // length; for example, {5, 0, 12} becomes three boxed ints.
        object[] tmpArray = new object[self.m_naWorldDungeonLogCounts.Length];

        for( int i = 0; i < self.m_naWorldDungeonLogCounts.Length; i++ )
        {
            tmpArray[i] = self.m_naWorldDungeonLogCounts[i];
        }

        CpLuaStackControl.PushArray( lua , tmpArray );

        return 1;
    }


    /// <summary>
    /// Template for the array setters. Argument 2 is read as an array and converted element by
    /// element to int before the field is replaced.
    /// </summary>
    private static int Set_m_naWorldDungeonLogCounts( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_naWorldDungeonLogCounts is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // ToArray reads the Lua value in slot 2 into an object[] whose length sets the size of the
        // destination array.
        object[] tmpArray = CpLuaStackControl.ToArray( lua , 2 );

        // If ToArray yields an empty array, the field becomes a zero-length array rather than
        // null. The getter then pushes an empty array instead of nil.
        int[] destArray = new int[tmpArray.Length];

        for( int i = 0; i < tmpArray.Length; i++ )
        {
            // Convert.ChangeType turns each boxed element into an int. A double such as 7.0
            // becomes 7, 2.5 rounds to even and gives 2, and 3.5 gives 4. A null element throws
            // InvalidCastException, and a value outside the int range throws OverflowException.
            // Either exception leaves the field untouched, because the assignment happens only
            // after the loop finishes.
            destArray[i] = (int)Convert.ChangeType( tmpArray[i] , typeof( int ) );
        }

        // Replaces the reference with the new array. C# code still holding the previous array
        // keeps the old contents.
        self.m_naWorldDungeonLogCounts = destArray;

        return 0;
    }


    /// <summary>
    /// Same nil-or-boxed-array shape as the log-counts getter, applied to the log scores.
    /// </summary>
    private static int Get_m_naWorldDungeonLogScores( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_naWorldDungeonLogScores is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // An unset score log reaches Lua as nil, matching the log-counts behaviour.
        if( self.m_naWorldDungeonLogScores == null )
        {
            lua.PushNil();

            return 1;
        }

        // Boxing copy of the scores into object[] so that PushArray can accept them.
        object[] tmpArray = new object[self.m_naWorldDungeonLogScores.Length];

        for( int i = 0; i < self.m_naWorldDungeonLogScores.Length; i++ )
        {
            tmpArray[i] = self.m_naWorldDungeonLogScores[i];
        }

        CpLuaStackControl.PushArray( lua , tmpArray );

        return 1;
    }


    /// <summary>
    /// Rebuilds the score log from the Lua array in argument 2. Its length need not match the log
    /// counts, since nothing here ties the two arrays together.
    /// </summary>
    private static int Set_m_naWorldDungeonLogScores( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_naWorldDungeonLogScores is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        object[] tmpArray = CpLuaStackControl.ToArray( lua , 2 );

        int[] destArray = new int[tmpArray.Length];

        for( int i = 0; i < tmpArray.Length; i++ )
        {
            // Same conversion rules as the log counts: fractional numbers round to even, and null
            // or out-of-range elements throw before the field changes.
            destArray[i] = (int)Convert.ChangeType( tmpArray[i] , typeof( int ) );
        }

        // The score log is swapped in as a whole new array.
        self.m_naWorldDungeonLogScores = destArray;

        return 0;
    }


    /// <summary>
    /// Returns the Nervous int array as nil or as a boxed array, using the same path as the other
    /// array getters.
    /// </summary>
    private static int Get_m_naWorldDungeonNervous( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_naWorldDungeonNervous is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        if( self.m_naWorldDungeonNervous == null )
        {
            lua.PushNil();

            return 1;
        }

        // Each element is boxed into object[] for PushArray.
        object[] tmpArray = new object[self.m_naWorldDungeonNervous.Length];

        for( int i = 0; i < self.m_naWorldDungeonNervous.Length; i++ )
        {
            tmpArray[i] = self.m_naWorldDungeonNervous[i];
        }

        CpLuaStackControl.PushArray( lua , tmpArray );

        return 1;
    }


    /// <summary>
    /// Converts argument 2 into a fresh int[] for the Nervous field.
    /// </summary>
    private static int Set_m_naWorldDungeonNervous( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_naWorldDungeonNervous is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        object[] tmpArray = CpLuaStackControl.ToArray( lua , 2 );

        int[] destArray = new int[tmpArray.Length];

        for( int i = 0; i < tmpArray.Length; i++ )
        {
            // Conversion happens per element. A failure on any element aborts the whole setter
            // before assignment.
            destArray[i] = (int)Convert.ChangeType( tmpArray[i] , typeof( int ) );
        }

        self.m_naWorldDungeonNervous = destArray;

        return 0;
    }


    /// <summary>
    /// The only bool field in this group. It is pushed as a Lua boolean, so scripts test it
    /// directly rather than comparing it with 0.
    /// </summary>
    private static int Get_m_bWorldDungeonMultiFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_bWorldDungeonMultiFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // PushBoolean gives Lua true or false, unlike the integer flags above.
        lua.PushBoolean( self.m_bWorldDungeonMultiFlg );

        return 1;
    }


    /// <summary>
    /// Reads argument 2 by Lua truthiness instead of as a number.
    /// </summary>
    private static int Set_m_bWorldDungeonMultiFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_bWorldDungeonMultiFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        // ToBoolean yields false only for nil and false. So obj:Set_m_bWorldDungeonMultiFlg(0)
        // stores true, and a call with no second argument stores false.
        self.m_bWorldDungeonMultiFlg = lua.ToBoolean( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the room id as an integer.
    /// </summary>
    private static int Get_m_nWorldDungeonRoomID( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonRoomID is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonRoomID );

        return 1;
    }


    /// <summary>
    /// Stores the room id. It is independent of the multi flag, and either can be set first.
    /// </summary>
    private static int Set_m_nWorldDungeonRoomID( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonRoomID is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonRoomID = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the clear-user list as nil when unset, otherwise as a boxed array of its ints.
    /// </summary>
    private static int Get_m_naWorldDungeonClearUserList( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_naWorldDungeonClearUserList is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        if( self.m_naWorldDungeonClearUserList == null )
        {
            lua.PushNil();

            return 1;
        }

        // Boxing copy sized to the current list length. An empty list yields an empty array, not
        // nil.
        object[] tmpArray = new object[self.m_naWorldDungeonClearUserList.Length];

        for( int i = 0; i < self.m_naWorldDungeonClearUserList.Length; i++ )
        {
            tmpArray[i] = self.m_naWorldDungeonClearUserList[i];
        }

        CpLuaStackControl.PushArray( lua , tmpArray );

        return 1;
    }


    /// <summary>
    /// Replaces the clear-user list with ints converted from the Lua array in argument 2.
    /// </summary>
    private static int Set_m_naWorldDungeonClearUserList( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_naWorldDungeonClearUserList is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        object[] tmpArray = CpLuaStackControl.ToArray( lua , 2 );

        int[] destArray = new int[tmpArray.Length];

        for( int i = 0; i < tmpArray.Length; i++ )
        {
            // Elements that Convert.ChangeType cannot turn into int make the setter throw, and the
            // previous list stays in place.
            destArray[i] = (int)Convert.ChangeType( tmpArray[i] , typeof( int ) );
        }

        // Assigns a new array reference, so earlier readers of the list keep their copy.
        self.m_naWorldDungeonClearUserList = destArray;

        return 0;
    }


    /// <summary>
    /// Returns the guest single-mode value as an int, not as a boolean.
    /// </summary>
    private static int Get_m_nWorldDungeonGuestSingleMode( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDungeonGuestSingleMode is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDungeonGuestSingleMode );

        return 1;
    }


    /// <summary>
    /// Stores the guest single-mode value as given.
    /// </summary>
    private static int Set_m_nWorldDungeonGuestSingleMode( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDungeonGuestSingleMode is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDungeonGuestSingleMode = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the deck number kept for hints. It is separate from m_nWorldDeckNoForStart at the
    /// top.
    /// </summary>
    private static int Get_m_nWorldDeckNoForHint( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldDeckNoForHint is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldDeckNoForHint );

        return 1;
    }


    /// <summary>
    /// Writes the hint deck number. Setting it does not change the start deck number.
    /// </summary>
    private static int Set_m_nWorldDeckNoForHint( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldDeckNoForHint is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldDeckNoForHint = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the event id as an integer.
    /// </summary>
    private static int Get_m_nWorldEventId( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nWorldEventId is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nWorldEventId );

        return 1;
    }


    /// <summary>
    /// Stores the event id from argument 2 unchanged.
    /// </summary>
    private static int Set_m_nWorldEventId( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nWorldEventId is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nWorldEventId = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the item id as an integer.
    /// </summary>
    private static int Get_m_nItemId( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nItemId is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nItemId );

        return 1;
    }


    /// <summary>
    /// Sets the item id. Nothing here clears it afterwards; it keeps its value until the next set.
    /// </summary>
    private static int Set_m_nItemId( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nItemId is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nItemId = (int)lua.ToInteger( 2 );

        return 0;
    }


    /// <summary>
    /// Returns the boost flag as an int, following the Flg convention.
    /// </summary>
    private static int Get_m_nBoostFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Get_m_nBoostFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        lua.PushInteger( (int)self.m_nBoostFlg );

        return 1;
    }


    /// <summary>
    /// Stores the boost flag. Any integer passes through, and a bool argument does not map to 0 or
    /// 1 here.
    /// </summary>
    private static int Set_m_nBoostFlg( LuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( @"Set_m_nBoostFlg is function not static." );
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance( lua , 1 ) as APIAccessParameter;

        self.m_nBoostFlg = (int)lua.ToInteger( 2 );

        return 0;
    }
    #endregion
}
