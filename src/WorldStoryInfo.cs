/*
 * Holds one world map story entry as read-only values that outside code can set only through one
 * of the two constructors.
 */
using UnityEngine;

public class WorldStoryInfo
{
    /// <summary>
    /// Produces an empty entry with every number at 0, both sound flags off and messageKey an empty
    /// string rather than null, so readers of the key always get a string.
    /// </summary>
    public WorldStoryInfo() 
    {
        priority = 0;
        monsterId = 0;
        subMonsterId = 0;
        effectType = 0;
        monsterEffectType = 0;
        monsterEffectSoundFlg = false;
        effectSoundFlg = false;
        messageKey = string.Empty;
        imgCategoryId = 0;
        imgId = 0;
    }
    /// <summary>
    /// Copies each argument into the property of the matching name with no checks, so null or
    /// out-of-range values are stored exactly as passed.
    /// </summary>
    public WorldStoryInfo( int _priority
                         , int _monsterId
                         , int _subMonsterId
                         , int _effectType
                         , int _monsterEffectType
                         , bool _monsterEffectSoundFlg
                         , bool _effectSoundFlg
                         , string _messageKey
                         , int _imgCategoryId
                         , int _imgId )
    {
        priority = _priority;
        monsterId = _monsterId;
        subMonsterId = _subMonsterId;
        effectType = _effectType;
        monsterEffectType = _monsterEffectType;
        monsterEffectSoundFlg = _monsterEffectSoundFlg;
        effectSoundFlg = _effectSoundFlg;
        messageKey = _messageKey;
        imgCategoryId = _imgCategoryId;
        imgId = _imgId;
    }

    ///////////////////////////////////////////////////////
    /// key info
    ///////////////////////////////////////////////////////
    //ストーリー設定順(優先表示(値大))
    public int priority { get; private set; }
    //effectTypeID定義
    public int effectType { get; private set; }
    //モンスターＳＥタイプ定義
    public int monsterEffectType { get; private set; }
    //モンスターeffect有効無効(trueで有効)
    public bool monsterEffectSoundFlg { get; private set; }
    //ストーリーeffect有効無効(trueで有効)
    public bool effectSoundFlg { get; private set; }
    //ストーリーメッセージKEY
    public string messageKey { get; private set; }
    //世界地図ストーリーImageカテゴリID
    public int imgCategoryId { get; private set; }
    //世界地図ストーリーImageID
    public int imgId { get; private set; }

    public int monsterId { get; private set; }

    public int subMonsterId { get; private set; }
}
