using System.Collections.Generic;
using UnityEngine;

public partial class battleMain : MonoBehaviour
{
    // 文字表示速度の初期値
    private static readonly int[] TweenTiming = {600,300,240,180,120,60};

    // ステータス
    private static int m_statusWin = 1;	// 勝ちステータス
    private static int m_statusLose = 2;	// 負けステータス

    /// パズル配置状態
    public gb2Puzzle[] Pzl
    {
        get { return pzl; }
    }

    public PUZZLE_MAS[][] PzlMas
    {
        get { return pzlMas; }
    }

    /// 全状態
    public battlePlayerData BattlePlayer
    {
        // This returns the turn-side copy (turnBattlePlayer), not battlePlayer, which
        // getBattleEnemyPlayer searches. The two may refer to different objects.
        get { return turnBattlePlayer; }
    }

    /// 全状態
    public battlePlayerData BattleEnemyPlayer
    {
        get { return turnBattleEnemyPlayer; }
    }

    /// プレイヤーidから対戦者検索する
    public battlePlayerData getBattleEnemyPlayer(int _playerId)
    {
        // The check goes by id mismatch only, so if neither player has the given id, battlePlayer
        // is returned. If both are null, or both carry that id, the result is null.
        if (battlePlayer != null &&
            battlePlayer.playerUserId != _playerId)
        {
            return battlePlayer;
        }
        else if (battleEnemyPlayer != null &&
                 battleEnemyPlayer.playerUserId != _playerId)
        {
            return battleEnemyPlayer;
        }

        return null;
    }

    /// ユニット状態
    public gb2PlayerUnit[] UnitData
    {
        // This reads through BattlePlayer, so it throws if turnBattlePlayer is null.
        get { return BattlePlayer.unitData; }
    }

    /// 敵リスト
    public List<gb2Enemy> EnemyList
    {
        // The live list is handed out, so callers that add or remove entries change battle state
        // directly.
        get { return enemyList; }
    }

    /// 逃走した敵リスト
    public List<int> EnemyEscapeList
    {
        get { return enemyEscapeList; }
    }

    /// ステージNo
    public int StageNo
    {
        get { return stageNo; }
        // The setter only stores the number and reloads nothing for the new stage.
        set { stageNo = value; }
    }

    /// ステージ報酬情報
    public int DropUserExp
    {
        get { return dropUserExp; }
    }

    public int DropMana
    {
        get { return dropMana; }
    }

    public int DropMonsterExp
    {
        get { return dropMonsterExp; }
    }

    /// データ収集用
    public int ContinueCount
    {
        get { return continueCount; }
    }

    public int TurnCount
    {
        get { return turnCount; }
    }

    public int SkillTurnCount
    {
        get { return skillTurnCount; }
    }

    public int DeadCount
    {
        get { return deadCount; }
    }

    public int MaxDamage
    {
        get { return maxDamage; }
    }

    public int BattleTotalDamage
    {
        get { return battleTotalDamage; }
    }

    public int MaxCombo
    {
        get { return maxCombo; }
    }

    public int AutoCount
    {
        get { return autoCount; }
    }

    public int[] FloorContinueNum
    {
        // The array itself is returned, so writes by callers change the stored per-floor counts.
        get { return floorContinueNum; }
    }

    public int LoadCount
    {
        get { return loadCount; }
    }

    public int TotalCombo
    {
        get { return totalCombo; }
    }

    public bool UnitSkillAllFlag
    {
        get { return unitSkillAllFlag; }
    }

    public int UnitSkillMaxPieceCount
    {
        get { return unitSkillMaxPieceCount; }
    }

    public int CoreBreakMaxPieceCount
    {
        get { return coreBreakMaxPieceCount; }
    }

    public int CoreBreakPieceCount
    {
        get { return coreBreakPieceCount; }
    }

    public bool PieceAllDeleteFlag
    {
        get { return pieceAllDeleteFlag; }
    }

    public int PoisonDeletePieceCount
    {
        get { return poisonDeletePieceCount; }
    }

    public int ParalysisNumDeletePieceCount
    {
        get { return paralysisNumDeletePieceCount; }
    }

    public int BrainwashingNumDeletePieceCount
    {
        get { return brainwashingNumDeletePieceCount; }
    }

    public int FinalWaveTurnCount
    {
        get { return finalWaveTurnCount; }
    }

    public int WaveTurnCount
    {
        get { return waveTurnCount; }
    }

    public int RecoverSkillCount
    {
        get { return recoverSkillCount; }
    }

    public int AllCoreBreakPieceCount
    {
        get { return allCoreBreakPieceCount; }
    }

    public int RefreshMaxPieceCount
    {
        get { return refreshMaxPieceCount; }
    }

    public int RefreshPieceCount
    {
        get { return refreshPieceCount; }
    }

    public int AllRefreshPieceCount
    {
        get { return allRefreshPieceCount; }
    }

    // 死亡ユニット
    public List<DEAD_ENEMY> DeadEnemyList
    {
        get { return deadEnemyList; }
    }

    void Awake()
    {
        // Puzzle play can go without touches for long periods, so the screen timeout is switched
        // off for the battle.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // This frees assets left from the previous scene. The unload runs asynchronously and is
        // not awaited here.
        Resources.UnloadUnusedAssets();
    }
}
