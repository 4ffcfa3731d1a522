/*
 * Holds one monster entry of a hint party, filled by AdventHintData.setMonsterData. The
 * constructor zeroes the counters, and skinId and ExUnlock keep their default values of 0 and
 * false. Unlock is derived from abilityUnlockFlg1 > 0. The soul burst properties look up master
 * data by monsterId on every read. setMonsterData never sets skillCount.
 */
using UnityEngine;

public class AdventHintPartyData
{
    public AdventHintPartyData()
    {
        userMonsterId = 0;
        userId        = 0;
        monsterId     = 0;
        level         = 0;
        levelLimitPlus= 0;
        ex            = 0;
        levelEx       = 0; 
        nextLevelEx   = 0;
        hp            = 0;
        attack        = 0;
        skillCount    = 0;
        abilityUnlockFlg1 = 0;
        souls = 0;
        statusFlgs = 0;
        ribbonFlg = 0;
    }
    
    public bool          Unlock        {get{return abilityUnlockFlg1 > 0;}}
    public int           userMonsterId {get;set;}
    public int           userId        {get;set;}
    public int           monsterId     {get;set;}
    public int           skinId        {get;set;}
    public int           level         {get;set;}
    public int           levelLimitPlus{get;set;}
    public int           ex            {get;set;}
    public int           levelEx       {get;set;}
    public int           nextLevelEx   {get;set;}
    public int           hp            {get;set;}
    public int           attack        {get;set;}
    public int           skillCount    {get;set;}
    public int           abilityUnlockFlg1  {get;set;}
    public bool ExUnlock {get;set;}

    public int souls { get; set; }
    public int statusFlgs { get; set; }
    public int ribbonFlg { get; set; }

    /// <summary>
    /// Requires both soul burst support and souls strictly above the limit. For example, with a
    /// limit of 10, 11 souls gives true and 10 gives false.
    /// </summary>
    public bool IsSoulBurst { get { return CanSoulBurst && souls > masterDataManager.Instance.getSoulLimit( monsterId ); } }
    public bool CanSoulBurst { get { return ( MonsterMaster != null ) ? MonsterMaster.CanSoulBurst : false; } }
    /// <summary>
    /// A new lookup runs on every access. CanSoulBurst handles a null result by returning false.
    /// </summary>
    public monsterMasterData MonsterMaster { get { return masterDataManager.Instance.getMonsterMasterData( monsterId ); } }
}
