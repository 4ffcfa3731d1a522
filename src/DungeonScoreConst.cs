/*
 * Exposes tuning numbers for dungeon score calculation as static properties. Each one is looked up
 * by key in the master data constant table and has a built-in fallback. Every property read calls
 * GetConstantNumber again, so values follow whatever the table holds at that moment instead of
 * being cached.
 */
using UnityEngine;

public class DungeonScoreConst
{
    /// <summary>
    /// Returns the entry's Value, or defaultValue when the lookup yields null. A missing key with
    /// no second argument gives 0.
    /// </summary>
    public static int GetConstantNumber(string key, int defaultValue = 0){
        ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber(key);
        if (data==null){
            return defaultValue;
        }
        return data.Value;
    }
    
    /// <summary>
    /// If no "OVER_KILL_BASE_SCORE" entry is found, this yields 300. A found entry overrides the
    /// default even when its value is 0.
    /// </summary>
    public static int OVER_KILL_BASE_SCORE { get { return GetConstantNumber("OVER_KILL_BASE_SCORE",300); } }
    public static int OVER_KILL_COEF { get { return GetConstantNumber("OVER_KILL_COEF",700); } }
    public static int OVER_KILL_MAX_SCORE { get { return GetConstantNumber("OVER_KILL_MAX_SCORE",3000); } }
    
    public static int AVERAGE_COMBO_COEF_A { get { return GetConstantNumber("AVERAGE_COMBO_COEF_A",50); } }
    public static int AVERAGE_COMBO_COEF_B { get { return GetConstantNumber("AVERAGE_COMBO_COEF_B",22); } }
    public static int AVERAGE_COMBO_COEF_C { get { return GetConstantNumber("AVERAGE_COMBO_COEF_C",10); } }
    public static int AVERAGE_COMBO_MAX_SCORE { get { return GetConstantNumber("AVERAGE_COMBO_MAX_SCORE",2000); } }
    
    public static int NO_DAMAGE_SCORE { get { return GetConstantNumber("NO_DAMAGE_SCORE",1000); } }
    public static int ONE_TURN_KILL_SCORE { get { return GetConstantNumber("ONE_TURN_KILL_SCORE",1000); } }

    public static int DAMAGE_TAKEN_MAX_SCORE { get { return GetConstantNumber("DAMAGE_TAKEN_MAX_SCORE",1000); } }

    public static int CLEAR_TURN_MAX_SCORE { get { return GetConstantNumber("CLEAR_TURN_MAX_SCORE",1000); } }
    public static int CLEAR_TURN_COEF { get { return GetConstantNumber("CLEAR_TURN_COEF",100); } }

    public static int PIECE_OPERATION_TIME_COEF { get { return GetConstantNumber("PIECE_OPERATION_TIME_COEF",714); } }
    public static int PIECE_OPERATION_TIME_MAX_SCORE { get { return GetConstantNumber("PIECE_OPERATION_TIME_MAX_SCORE",2000); } }
}
