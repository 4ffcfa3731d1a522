/*
 * Keeps soul piece group rows in a serialized array on a Unity ScriptableObject; each row holds
 * its own id, a group id, a souls count, a soul piece id and a number. AddData appends rows and
 * GetAllData returns the live array. Dump writes five comma-separated columns per row of the given
 * table, logs the text and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSoulPieceGroupTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSoulPieceGroupData[] data_list = new MonsterSoulPieceGroupData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_soul_piece_group_m.csv" ;
    }
    [CpLuaClass( "MonsterSoulPieceGroupData" )]
    [Serializable]
    public class MonsterSoulPieceGroupData
    {
        /// <summary>
        /// All five columns are ints defaulting to 0, and Dump writes them in this declared order.
        /// </summary>
        public int monster_soul_piece_group_id_ = 0;
        public int group_id_                    = 0;
        public int souls_                       = 0;
        public int monster_soul_piece_id_       = 0;
        public int num_                         = 0;
        public int MonsterSoulPieceGroupId { get { return monster_soul_piece_group_id_; } }
        public int GroupId { get { return group_id_; } }
        public int Souls { get { return souls_; } }
        public int MonsterSoulPieceId { get { return monster_soul_piece_id_; } }
        public int Num { get { return num_; } }
    }

    public MonsterSoulPieceGroupData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSoulPieceGroupData item)
    {
        // Array.Resize swaps in a new array, so references taken from GetAllData before this call
        // still point at the old, shorter array.
        System.Array.Resize<MonsterSoulPieceGroupData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSoulPieceGroupTable table)
    {
        IEnumerable<MonsterSoulPieceGroupData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSoulPieceGroupData item in data)
        {
            result += item.MonsterSoulPieceGroupId + ",";
            result += item.GroupId + ",";
            result += item.Souls + ",";
            result += item.MonsterSoulPieceId + ",";
            result += item.Num + "\n";
        }
        // Ends the text with one more newline, so with no rows the result is "\n" and Debug.Log
        // still prints it.
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
