/*
 * Keeps soul berry rows in a serialized array on a Unity ScriptableObject; each row holds an id, a
 * name, a description, a rank, a soul value, an attribute and a tribe. AddData appends rows and
 * GetAllData returns the live array. Dump writes seven comma-separated columns per row of the
 * given table, logs the text and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSoulBerryTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSoulBerryData[] data_list = new MonsterSoulBerryData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_soul_berry_m.csv" ;
    }
    [CpLuaClass( "MonsterSoulBerryData" )]
    [Serializable]
    public class MonsterSoulBerryData
    {
        public int monster_soul_berry_id_           = 0;
        /// <summary>
        /// Defaults to an empty string, so Name and Description on a freshly built row return ""
        /// and not null.
        /// </summary>
        public string name_                         = string.Empty;
        public string description_                  = string.Empty;
        public int rank_                            = 0;
        public int soul_                            = 0;
        public int attribute_                       = 0;
        public int tribe_                           = 0;
        public int MonsterSoulBerryId { get { return monster_soul_berry_id_; } }
        public string Name { get { return name_; } }
        public string Description { get { return description_; } }
        public int Rank { get { return rank_; } }
        public int Soul { get { return soul_; } }
        public int Attribute { get { return attribute_; } }
        public int Tribe { get { return tribe_; } }
    }

    public MonsterSoulBerryData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSoulBerryData item)
    {
        System.Array.Resize<MonsterSoulBerryData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSoulBerryTable table)
    {
        // The table argument is read, not this instance, and rows come out in array order.
        IEnumerable<MonsterSoulBerryData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSoulBerryData item in data)
        {
            result += item.MonsterSoulBerryId + ",";
            result += item.Name + ",";
            // Name and Description are written verbatim with no quoting, so each line splits into
            // seven columns only while neither text holds a comma or a newline.
            result += item.Description + ",";
            result += item.Rank + ",";
            result += item.Soul + ",";
            result += item.Attribute + ",";
            result += item.Tribe + "\n";
        }
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
