/*
 * Keeps soul berry group rows in a serialized array on a Unity ScriptableObject; each row pairs
 * its own id with a group id and a soul berry id. AddData appends rows one at a time and
 * GetAllData returns the live array. Dump writes three comma-separated columns per row for the
 * table given, logs the text and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSoulBerryGroupTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSoulBerryGroupData[] data_list = new MonsterSoulBerryGroupData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_soul_berry_group_m.csv" ;
    }
    [CpLuaClass( "MonsterSoulBerryGroupData" )]
    [Serializable]
    public class MonsterSoulBerryGroupData
    {
        /// <summary>
        /// Nothing here looks rows up or checks for duplicate ids, so finding rows by GroupId means
        /// scanning the whole array.
        /// </summary>
        public int monster_soul_berry_group_id_ = 0;
        public int group_id_                    = 0;
        public int monster_soul_berry_id_       = 0;
        public int MonsterSoulBerryGroupId { get { return monster_soul_berry_group_id_; } }
        public int GroupId { get { return group_id_; } }
        public int MonsterSoulBerryId { get { return monster_soul_berry_id_; } }
    }

    public MonsterSoulBerryGroupData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSoulBerryGroupData item)
    {
        // Each call replaces data_list with a new array one longer and copies all earlier rows
        // into it.
        System.Array.Resize<MonsterSoulBerryGroupData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSoulBerryGroupTable table)
    {
        IEnumerable<MonsterSoulBerryGroupData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSoulBerryGroupData item in data)
        {
            result += item.MonsterSoulBerryGroupId + ",";
            result += item.GroupId + ",";
            result += item.MonsterSoulBerryId + "\n";
        }
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
