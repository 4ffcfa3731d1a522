/*
 * Keeps an editable working copy of one artifact deck as two parallel slot arrays: user artifact
 * ids and the matching resolved records. Init or Copy must run first, because the arrays stay null
 * until then. EditSlot then changes one slot at a time, and IsEqual compares the edited ids
 * against a stored deck.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class EditableUserArtifactDeckData
{
    // funcs.
    public EditableUserArtifactDeckData() { }

    // 編集したときだけ呼び出す deckIdx以外は無調整 nullなら外す.
    public void EditSlot( int _slotIdx, UserArtifactData _uad=null )
    {
        // A null argument leaves the id at 0, which clears the slot: no lookup runs and the record
        // entry becomes null.
        int uadId = 0;
        if ( _uad != null ) {
            uadId = _uad.UserArtifactId;
        }

        UserArtifactIds[_slotIdx] = uadId;

        UserArtifactData uad = null;
        if ( uadId > 0 ) {
            // The record is fetched again from ArtifactManager by id rather than kept from the
            // argument. _slotIdx must lie within the arrays, or indexing throws.
            uad = Singleton<ArtifactManager>.Instance.GetUserArtifactData( uadId );
        }

        RefUserArtifactDatas[_slotIdx] = uad;
    }

    public void Init( int _deckIdx )
    {
        DeckIdx = _deckIdx;
        UserArtifactIds = new int[UserArtifactDeckData.MAX_SLOT];
        RefUserArtifactDatas = new UserArtifactData[UserArtifactDeckData.MAX_SLOT];
    }

    public void Copy( UserArtifactDeckData uadd )
    {
        DeckIdx = uadd.DeckIdx;
        // New arrays keep later edits off the source deck, though the record entries still point
        // to the same objects. The source record array must be at least as long as its id array.
        int len = uadd.UserArtifactIds.Length;
        UserArtifactIds = new int[len];
        uadd.UserArtifactIds.CopyTo( UserArtifactIds, 0 );
        RefUserArtifactDatas = new UserArtifactData[len];
        uadd.RefUserArtifactDatas.CopyTo( RefUserArtifactDatas, 0 );
    }

    public bool IsEqual( UserArtifactDeckData uadd )
    {
        // Only the deck index, the length and the ids are compared, not the records. A deck index
        // or length mismatch also logs an error, while a differing id just returns false.
        if ( DeckIdx != uadd.DeckIdx ) {
            UnityEngine.Debug.LogError( "not equal DeckIdx " + DeckIdx + "!=" + uadd.DeckIdx );
            return false;
        }
        int editLen = UserArtifactIds.Length;
        if ( uadd.UserArtifactIds.Length != editLen ) {
            UnityEngine.Debug.LogError( "not equal usrAfLength " + editLen + " != " + uadd.UserArtifactIds.Length );
            return false;
        }

        for ( int i=0; i<editLen; ++i ) {
            if ( UserArtifactIds[i] != uadd.UserArtifactIds[i] ) {
                return false;
            }
        }

        return true;
    }




    [Conditional("DEBUG_EDIT_USER_ARTIFACT_DECK_DATA")]
    private static void _DebugLog(object message)
    {
        UnityEngine.Debug.Log("<color=lightblue>[EditUsrAfDeckData]" + message + "</color>");
    }


    // ----------------------------------------------- 
    // public.
    // ----------------------------------------------- 
    public int DeckIdx { get; private set; }
    public int[] UserArtifactIds { get; private set; }
    public UserArtifactData[] RefUserArtifactDatas { get; private set; }
}
