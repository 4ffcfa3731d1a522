/*
 * Holds rebirth relation rows as a Unity ScriptableObject asset: the rows sit in one serialized
 * array, which AddData fills one row at a time and GetAllData returns whole. GetMasterTableName
 * names the CSV file the rows belong to. Dump turns any table's rows into comma-separated text,
 * logs it and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterRebirthRelationTable : ScriptableObject
{
    /// <summary>
    /// Starts as an empty array rather than null, so Length is 0 and the first AddData call grows
    /// it to one slot.
    /// </summary>
    [SerializeField]
    protected MonsterRebirthRelationData[] data_list = new MonsterRebirthRelationData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_rebirth_relation_m.csv" ;
    }
    [CpLuaClass( "MonsterRebirthRelationData" )]
    [Serializable]
    public class MonsterRebirthRelationData
    {
        public int monster_rebirth_relation_id_         = 0;
        public int base_monster_category_id_    = 0;
        public int target_type_                 = 0;
        public int need_monster_category_id_    = 0;
        public int idx_                         = 0;
        public string relation_                   = string.Empty;
        public int need_type_                   = 0;
        public int need_value_                  = 0;
        public int MonsterRebirthRelationId { get { return monster_rebirth_relation_id_; } }
        public int BaseMonsterCategoryId { get { return base_monster_category_id_; } }
        public int TargetType { get { return target_type_; } }
        public int NeedMonsterCategoryId { get { return need_monster_category_id_; } }
        public int Idx { get { return idx_; } }
        public string Relation { get { return relation_; } }
        public int NeedType { get { return need_type_; } }
        public int NeedValue { get { return need_value_; } }
    }

    public MonsterRebirthRelationData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterRebirthRelationData item)
    {
        // Array.Resize puts a new array, one slot longer, into data_list, so an array got earlier
        // from GetAllData keeps its old length and never sees this row. Each call copies every
        // existing row, so adding n rows one by one costs n(n-1)/2 copies.
        System.Array.Resize<MonsterRebirthRelationData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterRebirthRelationTable table)
    {
        // Reads the table passed in, not this one, so any instance can be dumped. The pass-through
        // Select keeps array order, and a null table or a null row throws a
        // NullReferenceException.
        IEnumerable<MonsterRebirthRelationData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterRebirthRelationData item in data)
        {
            // Writes one line per row, with eight columns in this fixed order. Relation is written
            // as it is, with no quoting, and a null Relation leaves an empty column.
            result += item.MonsterRebirthRelationId + ",";
            result += item.BaseMonsterCategoryId + ",";
            result += item.TargetType + ",";
            result += item.NeedMonsterCategoryId + ",";
            result += item.Idx + ",";
            result += item.Relation + ",";
            result += item.NeedType + ",";
            result += item.NeedValue + "\n";
        }
        // An empty table yields just this newline, and a filled one ends with a blank line.
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
