/*
 * Keeps tip rows in a serialized array on a Unity ScriptableObject, together with a tip-kind enum
 * and a category mask enum. AddData adds rows and GetAllData returns the live array. Dump writes
 * every row of a given table as twelve comma-separated columns, logs the text and returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class TipsTable : ScriptableObject
{
    /// <summary>
    /// Tips categories of MasterDataAssets.GetTipsList.
    /// </summary>
    public enum TIPS_TYPE
    {
        /// <summary>
        /// ENEMY_SKILL is the only member, so it takes the implicit value 0.
        /// </summary>
        ENEMY_SKILL,
    }

    /// <summary>
    /// All is ~0, which is -1 as an int with all 32 bits set. ANDing any category_id_ with it
    /// returns that category_id_ unchanged, e.g. 6 &amp; ~0 = 6.
    /// </summary>
    public enum TipsSheetName
    {
        // Every category bit: GetTipsList tests a row's category_id_ against the bits asked for.
        All = ~0,
    }

    [SerializeField]
    protected TipsData[] data_list = new TipsData[]{};
    public virtual string GetMasterTableName()
    {
        return "tips_m.csv" ;
    }
    [CpLuaClass( "TipsData" )]
    [Serializable]
    public class TipsData
    {
        /// <summary>
        /// There are twelve columns, in the order Dump writes them. The three text fields default
        /// to empty strings and the rest to 0.
        /// </summary>
        public int tips_id_                         = 0;
        public int category_id_                     = 0;
        public int attribute_                       = 0;
        public int world_stage_id_                  = 0;
        public string search_key_                   = string.Empty;
        public string image_path_                   = string.Empty;
        public int icon_id_                         = 0;
        /// <summary>
        /// Holds another tip's id, and nothing in this class follows it or checks that such a tip
        /// exists.
        /// </summary>
        public int next_tips_id_                    = 0;
        public int priority_                        = 0;
        public int skill_type_                      = 0;
        public string description_                  = string.Empty;
        public int hidden_                          = 0;
        public int TipsId { get { return tips_id_; } }
        public int CategoryId { get { return category_id_; } }
        public int Attribute { get { return attribute_; } }
        public int WorldStageId { get { return world_stage_id_; } }
        public string SearchKey { get { return search_key_; } }
        public string ImagePath { get { return image_path_; } }
        public int IconId { get { return icon_id_; } }
        public int NextTipsId { get { return next_tips_id_; } }
        public int Priority { get { return priority_; } }
        public int SkillType { get { return skill_type_; } }
        public string Description { get { return description_; } }
        public int Hidden { get { return hidden_; } }
    }

    public TipsData[] GetAllData { get { return data_list; } }

    public void AddData(TipsData item)
    {
        // Grows the array by exactly one per call and copies every earlier row, so a reference
        // from GetAllData taken before this call misses the new tip.
        System.Array.Resize<TipsData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(TipsTable table)
    {
        IEnumerable<TipsData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (TipsData item in data)
        {
            // The text columns SearchKey, ImagePath and Description are written verbatim with no
            // quoting, and Hidden ends each line with "\n".
            result += item.TipsId + ",";
            result += item.CategoryId + ",";
            result += item.Attribute + ",";
            result += item.WorldStageId + ",";
            result += item.SearchKey + ",";
            result += item.ImagePath + ",";
            result += item.IconId + ",";
            result += item.NextTipsId + ",";
            result += item.Priority + ",";
            result += item.SkillType + ",";
            result += item.Description + ",";
            result += item.Hidden + "\n";
        }
        // The result ends in a blank line, and with no rows it is only "\n".
        result += "\n";
        
        Debug.Log(result);
        return result;
    }
}
