/*
 * Holds the piece-break settings for a battle, read from an optional JSON object and adjustable
 * afterwards through its setters.
 */
using UnityEngine;

public class BattleBreakInfo
{
    public BattleBreakInfo( JSONObject json )
    {
        battleBreakFlag  = false;
        pieceBreakPoint	 = 0;
        pieceReloadNum	 = 0;
        pieceCallValue	 = 0;
        pieceBreakNum	 = 0;

        // A null object leaves every value at zero and the flag off. Any non-null object turns the
        // flag on, even if all four keys are absent and default to 0.
        if ( json != null )
        {
            pieceBreakPoint	= json.GetInt( "pieceBreakPoint", 0 );
            pieceReloadNum	= json.GetInt( "pieceReloadNum", 0 );
            pieceCallValue	= json.GetInt( "pieceCallValue", 0 );
            pieceBreakNum	= json.GetInt( "pieceBreakNum", 0 );

            battleBreakFlag = true;
        }
    }

    private bool battleBreakFlag; //バトルブレークOn/Off用フラグ
    private int pieceBreakPoint;
    private int pieceReloadNum;
    private int pieceCallValue;
    private int pieceBreakNum;

    public bool BattleBreakFlag
    {
        get { return battleBreakFlag; }
        set { battleBreakFlag = value; }
    }

    public int PieceBreakPoint
    {
        get { return pieceBreakPoint; }
        set { pieceBreakPoint = value; }
    }

    public int PieceReloadNum
    {
        get { return pieceReloadNum; }
        set { pieceReloadNum = value; }
    }

    public int PieceCallValue
    {
        get { return pieceCallValue; }
        set { pieceCallValue = value; }
    }

    public int PieceBreakNum
    {
        get { return pieceBreakNum; }
        set { pieceBreakNum = value; }
    }
}
