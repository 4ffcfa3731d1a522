/*
 * Keeps skin rows in a serialized array on a Unity ScriptableObject; each row holds an id, a name,
 * a monster category id and a skin group number. AddData appends rows and GetAllData returns the
 * array whole. Dump lists every row of the table passed to it as comma-separated text, logs it and
 * returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterSkinTable : ScriptableObject
{
    [SerializeField]
    protected MonsterSkinData[] data_list = new MonsterSkinData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_skin_m.csv" ;
    }
    [CpLuaClass( "MonsterSkinData" )]
    [Serializable]
    public class MonsterSkinData
    {
        public int monster_skin_id_             = 0;
        public int monster_category_id_         = 0;
        public int skin_group_no_               = 0;
        public string name_                       = string.Empty;
        public int MonsterSkinId { get { return monster_skin_id_; } }
        public string Name { get { return name_; } }
        public int MonsterCategoryId { get { return monster_category_id_; } }
        public int SkinGroupNo { get { return skin_group_no_; } }
    }

    public MonsterSkinData[] GetAllData { get { return data_list; } }

    public void AddData(MonsterSkinData item)
    {
        System.Array.Resize<MonsterSkinData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterSkinTable table)
    {
        IEnumerable<MonsterSkinData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterSkinData item in data)
        {
            // Columns follow the property order, not the field order: the name comes second,
            // before the category id and group number. Code that reads this text back by position
            // must use this order.
            result += item.MonsterSkinId + ",";
            result += item.Name + ",";
            result += item.MonsterCategoryId + ",";
            result += item.SkinGroupNo + "\n";
        }
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
