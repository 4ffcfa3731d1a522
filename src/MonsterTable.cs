/*
 * Keeps the main monster rows in a serialized array on a Unity ScriptableObject, one MonsterData
 * of 44 columns (42 ints and 2 strings) per monster. It also defines two number sets used with
 * those columns: attribute values and drop-position bit numbers. Rows come in through AddData,
 * which grows the array by one slot per call, and go out through GetAllData as the live array.
 * Dump writes every column of every row of a given table as comma-separated text, logs it and
 * returns it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class MonsterTable : ScriptableObject
{
    /// <summary>
    /// Attribute values of MonsterData.Attribute (the same numbers as MonsterManager.MONSTER_ATTRIBUTE).
    /// </summary>
    public enum MonsterAttr
    {
        /// <summary>
        /// FIRE is fixed at 1 and the rest count up from it, so WATER is 2, WOOD 3, LIGHT 4 and
        /// DARK 5. The default attribute_ of 0 matches no member, and casting it gives an unnamed
        /// MonsterAttr value.
        /// </summary>
        FIRE = 1,
        WATER,
        WOOD,
        LIGHT,
        DARK,
    }

    /// <summary>
    /// Bit numbers of dropPosition (1 << value), after monsterMasterData.DropPosition's bits;
    /// the relation text walks them from OTHER down to CAPTURE.
    /// </summary>
    public enum DROP_POSITION
    {
        /// <summary>
        /// CAPTURE is 13 and the others follow, so QUEST is 14, SUBQUEST 15, UNDERGROUND_MAP 16 and
        /// OTHER 17. As masks, CAPTURE is 1 &lt;&lt; 13 = 8192 and OTHER is 1 &lt;&lt; 17 = 131072,
        /// both within the int range of drop_position_.
        /// </summary>
        CAPTURE = 13,
        QUEST,
        SUBQUEST,
        UNDERGROUND_MAP,
        OTHER,
    }

    /// <summary>
    /// Unity saves this array with the asset. It starts empty so that AddData can read Length
    /// before any row exists.
    /// </summary>
    [SerializeField]
    protected MonsterData[] data_list = new MonsterData[]{};
    public virtual string GetMasterTableName()
    {
        return "monster_m.csv" ;
    }
    [CpLuaClass( "MonsterData" )]
    [Serializable]
    public class MonsterData
    {
        /// <summary>
        /// Field order matches the column order Dump writes. Every field defaults to 0 or an empty
        /// string, so a row built in code without setting a field reads 0 or "" there.
        /// </summary>
        public int monster_id_                          = 0;
        public int monster_collection_id_               = 0;
        public int monster_category_id_                 = 0;
        public string monster_name_                       = string.Empty;
        public string monster_description_                = string.Empty;
        public int rebirth_stage_id_                    = 0;
        public int stage_status_bit_                    = 0;
        public int evolution_step_                      = 0;
        public int material_id_                         = 0;
        /// <summary>
        /// Read with DROP_POSITION as bit numbers, a value of 24576 = 8192 + 16384 has bits 13 and
        /// 14 set, which are CAPTURE and QUEST.
        /// </summary>
        public int drop_position_                       = 0;
        public int rare_                                = 0;
        public int base_rare_                           = 0;
        public int max_level_                           = 0;
        public int attribute_                           = 0;
        public int attribute_sub_                       = 0;
        public int tribe_                               = 0;
        public int gender_                              = 0;
        /// <summary>
        /// The three skill ids sit in fixed slots 1 to 3, and Dump writes them in slot order.
        /// </summary>
        public int monster_action_skill_id1_            = 0;
        public int monster_action_skill_id2_            = 0;
        public int monster_action_skill_id3_            = 0;
        /// <summary>
        /// hp_/hp_max_ and attack_/attack_max_ are separate columns, and nothing in this class
        /// checks that a value stays at or under its max.
        /// </summary>
        public int hp_                                  = 0;
        public int hp_max_                              = 0;
        public int attack_                              = 0;
        public int attack_max_                          = 0;
        public int experience_type_                     = 0;
        public int price_                               = 0;
        public int monster_evolution_ultimate_id_       = 0;
        public int soul_burst_status_                   = 0;
        public int soul_burst_use_num_                  = 0;
        public int ability_id_                          = 0;
        public int soul_ability_group_id_               = 0;
        public int secret_ability_id1_                  = 0;
        public int secret_ability_rate1_                = 0;
        public int secret_ability_price_                = 0;
        public int ex_ability_id_                       = 0;
        public int rebirth_ability_id_                  = 0;
        public int soul_piece_group_id_                 = 0;
        public int soul_berry_group_id_                 = 0;
        public int size_                                = 0;
        public int shadow_size_                         = 0;
        public int focus_point_x_                       = 0;
        public int focus_point_y_                       = 0;
        public int premium_flg_                         = 0;
        public int release_flg_                         = 0;
        /// <summary>
        /// Unity serializes the public fields. These getters only read them, so code holding a
        /// MonsterData can still write the fields directly.
        /// </summary>
        public int MonsterId { get { return monster_id_; } }
        public int MonsterCollectionId { get { return monster_collection_id_; } }
        public int MonsterCategoryId { get { return monster_category_id_; } }
        public string MonsterName { get { return monster_name_; } }
        public string MonsterDescription { get { return monster_description_; } }
        public int RebirthStageId { get { return rebirth_stage_id_; } }
        public int StageStatusBit { get { return stage_status_bit_; } }
        public int EvolutionStep { get { return evolution_step_; } }
        public int MaterialId { get { return material_id_; } }
        public int DropPosition { get { return drop_position_; } }
        public int Rare { get { return rare_; } }
        public int BaseRare { get { return base_rare_; } }
        public int MaxLevel { get { return max_level_; } }
        public int Attribute { get { return attribute_; } }
        public int AttributeSub { get { return attribute_sub_; } }
        public int Tribe { get { return tribe_; } }
        public int Gender { get { return gender_; } }
        public int MonsterActionSkillId1 { get { return monster_action_skill_id1_; } }
        public int MonsterActionSkillId2 { get { return monster_action_skill_id2_; } }
        public int MonsterActionSkillId3 { get { return monster_action_skill_id3_; } }
        public int Hp { get { return hp_; } }
        public int HpMax { get { return hp_max_; } }
        public int Attack { get { return attack_; } }
        public int AttackMax { get { return attack_max_; } }
        public int ExperienceType { get { return experience_type_; } }
        public int Price { get { return price_; } }
        public int MonsterEvolutionUltimateId { get { return monster_evolution_ultimate_id_; } }
        public int SoulBurstStatus { get { return soul_burst_status_; } }
        public int SoulBurstUseNum { get { return soul_burst_use_num_; } }
        public int AbilityId { get { return ability_id_; } }
        public int SoulAbilityGroupId { get { return soul_ability_group_id_; } }
        public int SecretAbilityId1 { get { return secret_ability_id1_; } }
        public int SecretAbilityRate1 { get { return secret_ability_rate1_; } }
        public int SecretAbilityPrice { get { return secret_ability_price_; } }
        public int ExAbilityId { get { return ex_ability_id_; } }
        public int RebirthAbilityId { get { return rebirth_ability_id_; } }
        public int SoulPieceGroupId { get { return soul_piece_group_id_; } }
        public int SoulBerryGroupId { get { return soul_berry_group_id_; } }
        public int Size { get { return size_; } }
        public int ShadowSize { get { return shadow_size_; } }
        public int FocusPointX { get { return focus_point_x_; } }
        public int FocusPointY { get { return focus_point_y_; } }
        public int PremiumFlg { get { return premium_flg_; } }
        public int ReleaseFlg { get { return release_flg_; } }
    }

    public MonsterData[] GetAllData { get { return data_list; } }

    /// <summary>
    /// Copies all existing rows into a new array one slot longer on every call. Loading n rows this
    /// way makes n(n-1)/2 row copies in all; for example, 1000 rows give 499500.
    /// </summary>
    public void AddData(MonsterData item)
    {
        System.Array.Resize<MonsterData>(ref data_list, data_list.Length + 1);
        data_list[data_list.Length - 1] = item;
    }

    public string Dump(MonsterTable table)
    {
        // Dumps the table argument, which need not be this instance. The pass-through Select keeps
        // array order, and a null row throws on its first property read.
        IEnumerable<MonsterData> data = table.GetAllData.Select(x => x);
        string result = string.Empty;
        foreach (MonsterData item in data)
        {
            // Writes 44 columns per row in field order. MonsterName and MonsterDescription are
            // written without quotes, and the last column ends the line with "\n" instead of a
            // comma.
            result += item.MonsterId + ",";
            result += item.MonsterCollectionId + ",";
            result += item.MonsterCategoryId + ",";
            result += item.MonsterName + ",";
            result += item.MonsterDescription + ",";
            result += item.RebirthStageId + ",";
            result += item.StageStatusBit + ",";
            result += item.EvolutionStep + ",";
            result += item.MaterialId + ",";
            result += item.DropPosition + ",";
            result += item.Rare + ",";
            result += item.BaseRare + ",";
            result += item.MaxLevel + ",";
            result += item.Attribute + ",";
            result += item.AttributeSub + ",";
            result += item.Tribe + ",";
            result += item.Gender + ",";
            result += item.MonsterActionSkillId1 + ",";
            result += item.MonsterActionSkillId2 + ",";
            result += item.MonsterActionSkillId3 + ",";
            result += item.Hp + ",";
            result += item.HpMax + ",";
            result += item.Attack + ",";
            result += item.AttackMax + ",";
            result += item.ExperienceType + ",";
            result += item.Price + ",";
            result += item.MonsterEvolutionUltimateId + ",";
            result += item.SoulBurstStatus + ",";
            result += item.SoulBurstUseNum + ",";
            result += item.AbilityId + ",";
            result += item.SoulAbilityGroupId + ",";
            result += item.SecretAbilityId1 + ",";
            result += item.SecretAbilityRate1 + ",";
            result += item.SecretAbilityPrice + ",";
            result += item.ExAbilityId + ",";
            result += item.RebirthAbilityId + ",";
            result += item.SoulPieceGroupId + ",";
            result += item.SoulBerryGroupId + ",";
            result += item.Size + ",";
            result += item.ShadowSize + ",";
            result += item.FocusPointX + ",";
            result += item.FocusPointY + ",";
            result += item.PremiumFlg + ",";
            result += item.ReleaseFlg + "\n";
        }
        // A trailing newline leaves a blank line after the last row, and the same text is both
        // logged and returned.
        result += "\n";
        
        // Debug.Log receives the whole dump as one message, however many rows there are.
        Debug.Log(result);
        return result;
    }
}
