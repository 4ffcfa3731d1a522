/*
 * Holds one AI danger rule, made up of an HP range, a type and a point value, stored as a
 * '/'-separated string of four integers. LoadDataString and GetDataString both use the order
 * minHpRange, maxHpRange, type, point. Swapping any two pushes or pops would put values into the
 * wrong fields.
 */
using System;

public class DungeonFloorMonsterAIDanger : LocalBaseData
{
    public DungeonFloorMonsterAIDanger()
    {
        minHpRange = 0;
        maxHpRange = 0;
        type = 0;
        point=0;
        SetSepVal("/");
    }


    private int minHpRange;
    public int MinHpRange { get { return minHpRange; } set { minHpRange = value; } }
    private int maxHpRange;
    public int MaxHpRange { get { return maxHpRange; } set { maxHpRange = value; } }
    private int type;
    /// <summary>
    /// DANGER_TYPE names the values kept in the int Type. For example, a Type of 1 reads as
    /// ATTACK_UP and 0 reads as NONE. Nothing stops Type from holding other numbers.
    /// </summary>
    public enum DANGER_TYPE {
        NONE = 0,
        ATTACK_UP = 1,
        DEFENSE_UP = 2,
        DAMAGE_CUT = 3
    }
    public int Type { get { return type; } set { type = value; } }
    private int point;
    public int Point { get { return point; } set { point = value; } }

    public void DumpLog(int id)
    {
        
    }
    public override Boolean LoadDataString(string strData)
    {
        SetStringData(strData);
       
        minHpRange=PopInt();
		maxHpRange=PopInt();
		type=PopInt();
		point=PopInt();
        return true;
    }
    public override string GetDataString()
    {
        ResetWork();
        PushData(minHpRange);
        PushData(maxHpRange);
        PushData(type);
        PushData(point);
        return m_oStrData;
    }
}
