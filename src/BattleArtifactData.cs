/*
 * Turns an artifact deck held in JSON into a list with one entry per slot, resolving each equipped
 * id to its master data and its level-scaled effect value. CreateListByJson accepts either long
 * key names inside an artifactDeck object or short keys on the given object itself. It returns an
 * empty list when the deck, the slot count or the array lengths do not fit. Entries can be built
 * only through that method, since the constructor and all setters are private.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class BattleArtifactData
{
    // ----------------------------------------------- 
	// public 
    // ----------------------------------------------- 
    public int ArtifactId { get; private set; }
    public int Level { get; private set; }
    public int LevelEffectValue { get; private set; }
    public ArtifactMasterCache Master { get; private set; }

    /// <summary>
    /// False when the master lookup for ArtifactId returned null.
    /// </summary>
    public bool IsValid
    {
        get
        {
            return ( Master != null );
        }
    }

    // ----------------------------------------------- 

    private BattleArtifactData() {}

    public static List<BattleArtifactData> CreateListByJson( JSONObject json, bool isShortKey = false )
    {
        List<BattleArtifactData> buff = new List<BattleArtifactData>();

        JSONObject jsonArtifactDeck;

        string keyName_slotNum = "slotNum";
        string keyName_artifactIds = "artifactIds";
        string keyName_levels = "levels";
        // With short keys the passed object is itself the deck, and the key names change to n, a
        // and lv.
        if ( isShortKey == false ) {
            jsonArtifactDeck = json.GetJSONObject( "artifactDeck" );
        } else {
            jsonArtifactDeck = json;
            keyName_slotNum = "n";
            keyName_artifactIds = "a";
            keyName_levels = "lv";
        }

        if ( jsonArtifactDeck == null )
        {
            UnityEngine.Debug.LogWarning( "BattleArtifactData json is null" );
            return buff; 
        }

        int slotNum = 0;
        if ( jsonArtifactDeck.HasField( keyName_slotNum ) ) {
            slotNum = jsonArtifactDeck.GetInt( keyName_slotNum, 0 );
        } else {
            UnityEngine.Debug.LogError( "BattleArtifactData No slotNum key" );
            return buff;
        }

        int equipCt = 0;
        if ( jsonArtifactDeck.HasField( keyName_artifactIds ) )
        {
            int[] artifactIds = jsonArtifactDeck.GetIntArray( keyName_artifactIds );
            int[] levels      = jsonArtifactDeck.GetIntArray( keyName_levels );
            equipCt =  artifactIds.Length;

            // Having more equipped ids than slots, or a level count that differs from the id
            // count, rejects the whole deck. Example: n=3 with ids [7,9] and levels [1] fails
            // here.
            if ( levels.Length != equipCt || slotNum < equipCt )
            {
                UnityEngine.Debug.LogError( "BattleArtifactData NoMatch arr length n=" + slotNum + " c=" + equipCt );
                return buff;
            }

            for ( int i=0; i<equipCt; ++i )
            {
                BattleArtifactData baData = new BattleArtifactData();
                baData.ArtifactId = artifactIds[i];
                baData.Level = levels[i];
                baData.Master = Singleton<ArtifactManager>.Instance.GetArtifactMaster( baData.ArtifactId );
                baData.LevelEffectValue = CalcArtifact.LevelEffectValue( baData.Master, baData.Level );

                buff.Add( baData );
            }
        }

        // Pads with nulls so the list length equals slotNum: slotNum 3 with two equipped ids gives
        // [data, data, null]. With no id array every slot is null, and a zero or negative slotNum
        // adds nothing.
        for ( int i=0; i<(slotNum-equipCt); ++i ) {
            buff.Add( null );            
        }

        return buff;
    }


    [Conditional("DEBUG_BATTLE_ARTIFACT_DATA")]
    private static void _DebugLog(object message)
    {
        UnityEngine.Debug.Log("<color=lightblue>[BattleAfData]" + message + "</color>");
    }
}
