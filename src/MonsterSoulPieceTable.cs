/*
 * Keeps soul piece rows in a serialized array on a Unity ScriptableObject; each row holds an id, a
 * name, a rank, an attribute, a tribe and a world id. AddData appends rows and GetAllData returns
 * the live array. Dump writes six comma-separated columns per row of the given table, logs the
 * text and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSoulPieceTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSoulPieceData[] data_list = new MonsterSoulPieceData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_soul_piece_m.csv" ;
    }
    [CpLuaClass( "MonsterSoulPieceData" )]
    [Serializable]
    public class MonsterSoulPieceData
    {
        /// <summary>
        /// Has the same shape as the soul berry rows, but without a description or soul column and
        /// with world_id_ added. Name is the only text column.
        /// </summary>
        public int monster_soul_piece_id_           = 0;
        public string name_                         = string.Empty;
        public int rank_                            = 0;
        public int attribute_                       = 0;
        public int tribe_                           = 0;
        public int world_id_                        = 0;
        public int MonsterSoulPieceId { get { return monster_soul_piece_id_; } }
        public string Name { get { return name_; } }
        public int Rank { get { return rank_; } }
        public int Attribute { get { return attribute_; } }
        public int Tribe { get { return tribe_; } }
        public int WorldId { get { return world_id_; } }
    }

    public MonsterSoulPieceData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSoulPieceData item)
    {
        System.Array.Resize<MonsterSoulPieceData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSoulPieceTable table)
    {
        IEnumerable<MonsterSoulPieceData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSoulPieceData item in data)
        {
            // Writes six columns per row in declared field order, with Name second and WorldId
            // last.
            result += item.MonsterSoulPieceId + ",";
            result += item.Name + ",";
            result += item.Rank + ",";
            result += item.Attribute + ",";
            result += item.Tribe + ",";
            result += item.WorldId + "\n";
        }
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
