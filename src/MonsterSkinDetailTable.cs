/*
 * Keeps skin detail rows in a serialized array on a Unity ScriptableObject; each row ties an id to
 * a skin id, an evolution step and an image id. AddData appends rows and GetAllData returns the
 * live array. Dump writes any table's rows as four comma-separated columns per line, logs the text
 * and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSkinDetailTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSkinDetailData[] data_list = new MonsterSkinDetailData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_skin_detail_m.csv" ;
    }
    [CpLuaClass( "MonsterSkinDetailData" )]
    [Serializable]
    public class MonsterSkinDetailData
    {
        public int monster_skin_detail_id_  = 0;
        public int monster_skin_id_         = 0;
        public int evolution_step_          = 0;
        public int img_id_                  = 0;
        public int MonsterSkinDetailId { get { return monster_skin_detail_id_; } }
        public int MonsterSkinId { get { return monster_skin_id_; } }
        public int EvolutionStep { get { return evolution_step_; } }
        public int ImgId { get { return img_id_; } }
    }

    /// <summary>
    /// Hands out the stored array itself, so writing into it changes the asset's rows.
    /// </summary>
    public MonsterSkinDetailData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSkinDetailData item)
    {
        // Grows the array by one and writes item into the last slot. A null item is stored, and
        // Dump throws when it reaches that row.
        System.Array.Resize<MonsterSkinDetailData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSkinDetailTable table)
    {
        IEnumerable<MonsterSkinDetailData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSkinDetailData item in data)
        {
            result += item.MonsterSkinDetailId + ",";
            result += item.MonsterSkinId + ",";
            result += item.EvolutionStep + ",";
            result += item.ImgId + "\n";
        }
        // Each row already ends in a newline, so this adds a blank last line; with no rows the
        // result is only this newline.
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
