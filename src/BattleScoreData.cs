/*
 * Mutable holder for one battle's figures: floor, turns, damage, combo, overkill and
 * piece-operation values as plain get/set properties, plus a growing list of ScoreData entries.
 * Nothing is computed here. Callers set each value and append entries through AddScoreData.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleScoreData
{
    /// <summary>
    /// The list is created with the object and the getter returns this same instance, so readers of
    /// ScoreDataList see later AddScoreData calls and can also change the list directly.
    /// </summary>
    List<ScoreData> m_scoreDataList = new List<ScoreData>();
    
    public List<ScoreData> ScoreDataList{
        get{ return this.m_scoreDataList; }
    }
    
    // 倒し方ボーナスポイント
    private int bestScore;
    public int BestScore { get{ return this.bestScore; } set{ this.bestScore = value; } }
    // 階層数
    private int floorNumber;
    public int FloorNumber { get{ return this.floorNumber; } set{ this.floorNumber = value; } }
    // ターン数
    private int turnNum;
    public int TurnNum { get{ return this.turnNum; } set{ this.turnNum = value; } }
    // ダメージポイント
    private int damagePoint;
    public int DamagePoint { get{ return this.damagePoint; } set{ this.damagePoint = value; } }
    // コンボ数
    private int comboNum;
    public int ComboNum { get{ return this.comboNum; } set{ this.comboNum = value; } }
    // オーバーキルポイント
    private int overKillPoint;
    public int OverKillPoint { get{ return this.overKillPoint; } set{ this.overKillPoint = value; } }
    // オーバーキル時の敵HP
    private int overKillEnemyHp;
    public int OverKillEnemyHp { get{ return this.overKillEnemyHp; } set{ this.overKillEnemyHp = value; } }
    // ピース移動回数
    private int pieceMoveCount;
    public int PieceMoveCount { get{ return this.pieceMoveCount; } set{ this.pieceMoveCount = value; } }
    // ピース操作時間
    private float pieceOperationTime;
    public float PieceOperationTime { get{ return this.pieceOperationTime; } set{ this.pieceOperationTime = value; } }

    /// <summary>
    /// Appends with no checks, so null or duplicate entries are stored as given.
    /// </summary>
    public void AddScoreData(ScoreData data){
        m_scoreDataList.Add(data);
    }
}
