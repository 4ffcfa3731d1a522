/*
 * Wraps one artifact master record so that callers read its fields through named, read-only
 * properties instead of touching the record directly. Instances come only from makeInstance, which
 * stores the record; each property then reads from it on every access, and ArenaOnly turns its
 * stored number into a flag. The two enums name the integer codes that AfCategory and AfType
 * return. The debug logger is compiled in only when its symbol is defined.
 */
using UnityEngine;
using System.Diagnostics;

public class ArtifactMasterCache
{
    /// <summary>
    /// Being private, the constructor leaves makeInstance as the only way to build an instance, so
    /// the record field is always set at creation.
    /// </summary>
    private ArtifactMasterCache() { }

    /// <summary>
    /// NONE takes the value 0 implicitly, so a stored category of 0 maps to it; the other members
    /// match the codes 1 to 5.
    /// </summary>
    public enum AF_CATEGORY
    {
        NONE,
        STATUS_UP			= 1,    // ステータスアップ.
        PIECE_RESIST		= 2,    // ピースにより変化する耐性アップ.
        CORE				= 3,    // コアに関する効果.
        ARENA				= 4,    // 闘技場専用.
        QUEST_SUPPORT		= 5,    // クエスト支援
    };

    /// <summary>
    /// These are the codes to compare AfType against after casting; NONE is implicitly 0 and the
    /// rest run from 1 to 21.
    /// </summary>
    public enum AF_TYPE
    {
        NONE,
        STATUS_UP					= 1,    // コスト毎のステータスアップ.
        MULTI_ATTRIBUTE_STATUS_UP	= 2,    // 属性数に応じてXToY系の効果値が上昇する.
        PIECE_GUARD					= 3,    // 貪欲捨食
        CORE_BREAKER				= 4,    // データインバーター
        WEAK_ATTRIBUTE_RESIST		= 5,    // 風属性無効
        ARENA_FIRST_PROBABILITY_UP	= 6,    // 先頭コスト固定値以上を入手する確率アップ
        ARENA_LATER_PROBABILITY_UP	= 7,    // 2個目以降固定値を（ドロップ値行動後コスト固定値）確率アップ
        ARENA_SAME_COMBO_FIRST		= 8,    // 2行動目以降でコンボを重ねる度確率で最初に同行動を繰り返すよう6行動の上限まで変更する
        MONSTER_EXP_UP				= 9,    // 獲得経験値アップ
        MATERIAL_DROP_UP			= 10,   // 初クリア時の覚醒素材ドロップ率アップ
        MONSTER_DROP_UP				= 11,   // 仲間がドロップする確率アップ
        MONSTER_CHUNK_DROP_UP		= 12,   // ドロップする仲間のステータスアップ
        EVENT_POINT_UP				= 13,   // ポイントドロップアップ
        AWAKEN_UP					= 14,   // 覚醒スキル追加
        ROCK_REDUCE					= 15,   // がれき軽減
        PIECE_CALL					= 16,   // ピースコールの効果を倍にします。Lvによって最大2倍に(TIME_EXTENSIONと連動)
        PIECE_ANTI_CALL_3_ATTRIBUTE	= 17,   // 始めに出る3属性のピースにピースコール、色変換の効果がかからない
        PIECE_ANTI_CALL_2_ATTRIBUTE	= 18,   // 始めに出る2属性のピースにピースコール、色変換の効果がかからない
        TIME_EXTENSION				= 19,   // ピースコールの待ち時間短縮(PIECE_CALLと連動)
        ABILITY_WEAK_INVALID		= 20,   // 弱点無効(雪国色のプリンス限定)
        TARGET_GUARD				= 21    // 指定属性以外のピースを消すと、指定属性回復
    };


    //--------------------------------- funcs. ---------------------------------
    public int AfId
    {
        get { return m_refAfData.ArtifactId; }
    }

    public string Name
    {
        get { return m_refAfData.ArtifactName; }
    }

    public string Description
    {
        get { return m_refAfData.ArtifactDescription; }
    }

    public string SimpleDescription
    {
        get { return m_refAfData.ArtifactSimpleDescription; }
    }

    public int AfCategory
    {
        get { return m_refAfData.ArtifactCategory; }
    }

    public int AfType
    {
        get { return m_refAfData.Type; }
    }

    public int Rarity
    {
        get { return m_refAfData.Rarity; }
    }

    public int Attribute
    {
        get { return m_refAfData.Attribute; }
    }

    public int Tribe
    {
        get { return m_refAfData.Tribe; }
    }

    public int ConditionType
    {
        get { return m_refAfData.ConditionType; }
    }

    /// <summary>
    /// Any value above zero counts as true: a stored 1 gives true, while 0 or a negative value
    /// gives false.
    /// </summary>
    public bool ArenaOnly
    {
        get { return m_refAfData.ArenaOnly > 0; }
    }

    public int EffectValueMin
    {
        get { return m_refAfData.EffectValueMin; }
    }

    public int EffectValueMax
    {
        get { return m_refAfData.EffectValueMax; }
    }

    public int OptionValue
    {
        get { return m_refAfData.OptionValue; }
    }

    public int MaxLevel
    {
        get { return m_refAfData.MaxLevel; }
    }

    public int ExpType
    {
        get { return m_refAfData.ArtifactExperienceType; }
    }

    // funcs.
    public static ArtifactMasterCache makeInstance(ArtifactTable.ArtifactData data)
    {
        return new ArtifactMasterCache
        () { m_refAfData = data };
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are dropped unless
    /// DEBUG_AF_MASTER_CACHE is defined at compile time, and so is the evaluation of their message
    /// argument.
    /// </summary>
    [Conditional("DEBUG_AF_MASTER_CACHE")]
    private static void _DebugLog(object message)
    {
        UnityEngine.Debug.Log("<color=lightblue>[AfMasterCache]" + message + "</color>");
    }

    // members.

    ArtifactTable.ArtifactData m_refAfData;

}
