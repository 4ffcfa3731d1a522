/*
 * Runs the closing stages of a battle as step methods that are polled until they return true:
 * detecting a wiped party, offering a continue that may open the crystal shop and then revives the
 * party and redraws the board, handling a multiplayer turn skip, and finally sending the result
 * and walking through the result dialogs before leaving for the world map. Dialogs and server
 * requests report back through callbacks that set m_continueAnswer or clear m_modalOpen, and the
 * matching wait step only reads those fields. Each start step therefore resets its field before
 * the call whose callback will change it, or the wait step would pass on a stale value.
 * gameEndMain drives its own sub-sequence through mSubSeq and returns true only at _GAME_END.
 */
using UnityEngine;
using System.Collections.Generic;

// バトルの終わり: ゲームオーバーの確認、コンティニュー、メニュー(リタイア)、クリアの結果送信とリザルト、ワールドマップへ戻る
public partial class battleMain : MonoBehaviour
{
    /// <summary>
    /// Shared by the continue dialog and the continue request. continueInitMain and
    /// continueConnectMain each reset it to -1, and their callbacks write 0 or 1, so it has to be
    /// reset before each of them.
    /// </summary>
    private int m_continueAnswer = -1;      // コンティニューダイアログの答え(0:コンティニュー 1:リタイア -1:未回答)
    /// <summary>
    /// Raised just before a dialog or the shop opens and lowered only from its close callback.
    /// Every wait step here polls this one field, so only one such dialog can be tracked at a time.
    /// </summary>
    private bool m_modalOpen;               // 開いたダイアログ(ショップ、オプション、リザルト)が閉じるまで true
    private _SEQ_PUZZLE m_seqBeforeMenu;    // メニューを開く前のシーケンス

    // GAMEOVER_CHECK: パーティが全滅していればゲームオーバー(ターン制限はギミックのターン終わりが gameOverFlag を立てる)
    private bool gameOverCheckMain()
    {
        // When no unit is in the live state, the whole party is down. This method only ever sets
        // the flag; continueEndMain is where it is cleared after a revive. Returning true in every
        // case lets the check finish in a single call.
        if (checkUnitState(gb2PlayerUnit._UNIT_STATE._UNIT_STATE_LIVE) == 0)
        {
            gameOverFlag = true;
        }
        return true;
    }

    // コンティニューできるか: 全滅した通常のクエスト(チュートリアル、スコアイベントは除く)
    private bool checkContinue()
    {
        // All four conditions must hold: the party is wiped, no tutorial is running,
        // checkScoreGameOverResult is false, and the game mode is normal. In any other game mode
        // this returns false, so the continue dialog is never offered.
        return checkUnitState(gb2PlayerUnit._UNIT_STATE._UNIT_STATE_LIVE) == 0 && !tutorialController.tutorialFlag &&
               !checkScoreGameOverResult() && GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_NORMAL;
    }

    // CONTINUE_INIT: コンティニューダイアログ(獲得したマナと経験値、必要なクリスタル)を開く
    private bool continueInitMain()
    {
        // Reset before the dialog opens so that continueMain waits for this dialog's answer and
        // does not pass on an earlier one.
        m_continueAnswer = -1;
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "mana", dropMana },
            { "exp", dropMonsterExp },
            { "stageid", masterDataManager.Instance.battleData.battleInfo.DungeonId },
        };
        UIManager.ShowModal("ModalGameOver", data, (result) =>
        {
            // If ButtonIndex is missing, the value falls back to 1, which the field treats as
            // retire. A dialog closed without a button index therefore never leads to a continue.
            m_continueAnswer = UIUtil.GetData<int>(result, "ButtonIndex", 1);
        });
        return true;
    }

    // CONTINUE: 答えを待つ。コンティニューならクリスタルが足りるか
    private bool continueMain()
    {
        return m_continueAnswer != -1;
    }

    private bool checkContinueCrystal()
    {
        // Owned crystals must be at least the cost. With 5 owned and a cost of 5 the check passes;
        // with 4 owned it fails.
        return masterDataManager.Instance.userDataInfo.StarPiece >= DataAgent.Instance.ConsumeCrystals;
    }

    // SHOP_INIT: クリスタルが足りないのでショップを開く
    private bool shopInitMain()
    {
        // Raised before OpenShop so that shopMain cannot pass early, before the shop has closed.
        // The same closing action is given for both callback parameters, so whichever one OpenShop
        // calls releases the wait.
        m_modalOpen = true;
        System.Action closed = () => { m_modalOpen = false; };
        // The last argument is the same ConsumeCrystals cost that checkContinueCrystal compared
        // against.
        ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, true, closed, closed, null, false, false, ShopManager.FromWhrere.NONE, DataAgent.Instance.ConsumeCrystals);
        return true;
    }

    // SHOP: ショップが閉じるまで待つ
    private bool shopMain()
    {
        return !m_modalOpen;
    }

    // CONTINUE_CONECT: コンティニューを送る(WORLD_DUNGEON_CONTINUE)
    private bool continueConnectMain()
    {
        // Reset so that continueConnectWaitMain blocks until one of the two callbacks below writes
        // an answer.
        m_continueAnswer = -1;
        // Success and failure come back through the two methods named here. They set
        // m_continueAnswer to 0 or 1.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_DUNGEON_CONTINUE, this, "continueConnectSuccess", "continueConnectError", null, true);
        return true;
    }

    private void continueConnectSuccess()
    {
        m_continueAnswer = 0;
    }

    private void continueConnectError()
    {
        // A failed request writes 1, the same value the dialog uses for retire, so a failure reads
        // exactly like choosing retire.
        m_continueAnswer = 1;
    }

    // CONTINUE_CONECT_WAIT: 返事を待つ
    private bool continueConnectWaitMain()
    {
        return m_continueAnswer != -1;
    }

    // CONTINUE_END: パーティを全回復で復活させ、コンティニューを数える
    private bool continueEndMain()
    {
        // revive is called on every unit in the array, each with its own unitMaxHp.
        for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
        {
            turnBattlePlayer.unitData[i].revive(turnBattlePlayer.unitData[i].unitMaxHp);
        }
        // Cleared so that the wiped state that led here no longer counts as game over when the
        // next check runs.
        gameOverFlag = false;
        continueCount++;
        // The per-floor count is only kept when stageNo falls inside floorContinueNum.
        // continueCount goes up in either case.
        if (stageNo < floorContinueNum.Length)
        {
            floorContinueNum[stageNo]++;
        }
        return true;
    }

    // CONTINUE_PIECE_REFRESH_INIT: 盤面を引き直す
    private bool continuePieceRefreshInitMain()
    {
        pvpBoardRefresh(true);
        // Arms the wait that continuePieceRefreshMain checks through waitSeqEffect.
        m_seqEffectWait = SEQ_EFFECT_WAIT;
        return true;
    }

    // CONTINUE_PIECE_REFRESH: 引き直しの演出を待つ
    private bool continuePieceRefreshMain()
    {
        // Both conditions are needed: the effect wait must be over and every board piece must be
        // back in the live state. A piece that is still moving holds this step.
        return waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE);
    }

    // GAMEOVER_EFFECT: 負けの演出を見せてから結果を送る
    private bool gameOverEffectMain()
    {
        // A wait of zero or less marks the first call, so the BGM is stopped and the wait armed
        // only once. Setting the wait back to 0 after it ends leaves the marker ready for the next
        // game over.
        if (m_seqEffectWait <= 0.0f)
        {
            GameSoundManager.Instance.stopBGM();
            m_seqEffectWait = SEQ_EFFECT_WAIT;
        }
        if (waitSeqEffect())
        {
            m_seqEffectWait = 0.0f;
            // Set to retire here, so getResultParameter reports a loss for a game over.
            resultState = _RESULT_STATE._RESULT_STATE_RETIRE;
            return true;
        }
        return false;
    }

    // マルチのスキップボタン: 自分の手番で、コマを持つ前なら手番を飛ばす(参加者にはホストを通して伝わる)
    public void onSkipButton()
    {
        // The skip is ignored unless all of these hold: the main sequence is in its select
        // sub-step, no piece drag has started, checkSelectHistoryOnline holds, the turn is not a
        // replayed one, and this user has not already skipped.
        if (mSeq != _SEQ_PUZZLE._SEQ_PUZZLE_MAIN || mSeqPlay != _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT || m_bSelectTimeStart ||
            !checkSelectHistoryOnline() || checkReplayTurn() || MultiplayerSystem.Game.IsAlreadySkipSelf)
        {
            return;
        }
        MultiplayerSystem.Game.SkipTurn();
        // Writing mSeq here jumps straight to SKIP_WAIT and bypasses the normal select flow.
        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SKIP_WAIT;
    }

    // 手番のプレイヤーがスキップしたか(自分のスキップはボタンが SKIP_WAIT にする)
    private bool checkMultiTurnSkip()
    {
        // True only in multiplayer, only on a replayed turn, and only when the turn player is
        // flagged as skipped.
        return GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI && checkReplayTurn() && MultiplayerSystem.Game.IsTurnPlayerSkip;
    }

    // SKIP_WAIT: 持っているコマを戻し、盤面が止まるのを待つ
    private bool skipWaitMain()
    {
        // If a piece was being held when the skip arrived, the piece in the cell at m_selectMas is
        // released and the hold flag is cleared. Only then does the step wait for the board to
        // settle.
        if (m_bSelectTimeStart)
        {
            pzl[pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl].dragRelease();
            m_bSelectTimeStart = false;
        }
        return allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE);
    }

    // SKIP: スキップした人を記録し(ボタンは一度だけ)、攻撃しないまま敵のターンへ
    private bool skipMain()
    {
        // The user recorded as skipping is the current turn user from battleMultiData.
        MultiplayerSystem.Game.AddSkipUserList(battleMultiData.multiTurnUserId);
        SetSkipButton();
        pieceNotSelectObject.SetActive(true);
        return true;
    }

    // MENU_INIT: オプション(リタイアの確認)を開く
    private bool menuInitMain()
    {
        // Set to clear before the options open. The _RETIRE sub-step in gameEndMain overwrites it
        // with retire when that path runs.
        resultState = _RESULT_STATE._RESULT_STATE_CLEAR;
        onBackMenuButton();
        return true;
    }

    // MENU: オプションが閉じるまで待つ
    private bool menuMain()
    {
        return !m_modalOpen;
    }

    // GAME_END: 結果を送り、リザルトを見せる(_SUB_SEQ_GAME_END の順)
    private bool gameEndMain()
    {
        // Battle info is read again on every call, because each call handles one sub-step and then
        // returns.
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // Each call runs at most one case and returns false; only _GAME_END returns true. A clear
        // runs _GAME_CLEAR_INIT, _GAME_CLEAR and _GAME_RESULT_CONNECT_INIT, then waits in
        // _GAME_RESULT_CONNECT for a response callback to move it on. A retire starts at _RETIRE
        // and stops any recording before sending.
        switch (mSubSeq)
        {
            case _SUB_SEQ_GAME_END._RETIRE:
                resultState = _RESULT_STATE._RESULT_STATE_RETIRE;
                mSubSeq = _SUB_SEQ_GAME_END._RETIRE_LOBI_STOP_INIT;
                break;
            case _SUB_SEQ_GAME_END._RETIRE_LOBI_STOP_INIT:
                // 録画中なら止める
                if (RecWrapper.Instance.IsCapturing)
                {
                    RecWrapper.Instance.StopRecoding();
                }
                mSubSeq = _SUB_SEQ_GAME_END._RETIRE_LOBI_STOP;
                break;
            case _SUB_SEQ_GAME_END._RETIRE_LOBI_STOP:
                // Stays in this case until the recorder reports that it has stopped, so the result
                // is only sent after recording ends.
                if (!RecWrapper.Instance.IsCapturing)
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_INIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_CLEAR_INIT:
                resultState = _RESULT_STATE._RESULT_STATE_CLEAR;
                GameSoundManager.Instance.stopBGM();
                // Arms the wait that _GAME_CLEAR checks before it records scores.
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                mSubSeq = _SUB_SEQ_GAME_END._GAME_CLEAR;
                break;
            case _SUB_SEQ_GAME_END._GAME_CLEAR:
                if (waitSeqEffect())
                {
                    // ソロタワーは階層ごとのスコアを記録する
                    SoloTowerScoreData soloTower = masterDataManager.Instance.worldQuestData.soloTowerScoreData;
                    // A null soloTowerScoreData is also what sends the solo flag as false in
                    // getResultParameter. When it is null, nothing is recorded here.
                    if (soloTower != null)
                    {
                        for (int i = 0; i < scoreEventDataList.Count; i++)
                        {
                            // Floor numbers are 1-based, so scoreEventDataList[0] is recorded as
                            // floor 1.
                            soloTower.UpdateScore(scoreEventDataList[i], i + 1);
                        }
                    }
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_INIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_INIT:
                // The sub-step moves to the wait before the request goes out, so the next call
                // does not send it a second time.
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT;
                // ゲームオーバーでないリタイアはライフの返還だけを送る
                if (resultState == _RESULT_STATE._RESULT_STATE_RETIRE && !gameOverFlag)
                {
                    APIAccessParameter retire = new APIAccessParameter();
                    // This request carries only the lose status and no other battle records.
                    retire.m_nWorldDungeonBattleResult = m_statusLose;
                    APIAgent.Instance.Access(APIAccessId.ID.WORLD_DUNGEON_RESULT_RETIRE, this, "resultConnectSuccess", "resultConnectError", retire, true);
                }
                else
                {
                    // A game over also lands here. gameOverFlag is set even though resultState is
                    // retire, so a game over sends the full result.
                    APIAgent.Instance.Access(APIAccessId.ID.WORLD_DUNGEON_RESULT, this, "resultConnectSuccess", "resultConnectError", getResultParameter(), true);
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT:
                // 返事(resultConnectSuccess / resultConnectError)を待つ
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_RETRY:
                // 再通信の確認。閉じたら送り直す
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT;
                Dictionary<string, object> retry = new Dictionary<string, object>
                {
                    { "Title", UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER", null) },
                    { "Message", UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER", null) },
                    { "ConfirmText", UIManager.LocalizeKey("RETRY_BTN", null) },
                    { "Layout", ModalMessage.Layout.ONE_BUTTON },
                };
                UIManager.ShowModal("ModalMessage", retry, (result) =>
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_INIT;
                });
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_WAIT:
                // Counts down by frame time. With resultWaitTime set to 0.5 by the story step, the
                // score dialog opens about half a second after the story closes.
                resultWaitTime -= Time.deltaTime;
                if (resultWaitTime <= 0.0f)
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_INIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT_INIT:
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEIN_INIT:
                // ストーリー(クエスト開始で届いた worldStoryInfo、battleInfo.AnimationType がその印)の前後の間
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                // Both start cases share one wait, and the ternary picks the wait case that
                // matches whichever start case ran.
                mSubSeq = mSubSeq == _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT_INIT ? _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT : _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEIN;
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT:
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEIN:
                if (waitSeqEffect())
                {
                    // After the fade-out wait it starts the fade-in, and after the fade-in wait it
                    // opens the story. The order is therefore fade-out, fade-in, story.
                    mSubSeq = mSubSeq == _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT ? _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEIN_INIT : _SUB_SEQ_GAME_END._GAME_RESULT_STORY_INIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY_INIT:
                // ストーリーを見せ、閉じたらリザルトへ
                m_modalOpen = true;
                UIManager.ShowModal("WindowStoryAnimation", null, (result) =>
                {
                    m_modalOpen = false;
                });
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_STORY;
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_STORY:
                if (!m_modalOpen)
                {
                    resultWaitTime = 0.5f;
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_WAIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_INIT:
                // リザルト(経験値、報酬)
                m_modalOpen = true;
                // The next sub-step is set before the dialog opens. TOTAL_SCORE then waits on
                // m_modalOpen, which the close callback clears.
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_TOTAL_SCORE;
                // getStageResultInfo supplies the party's pre-battle levels and experience for
                // this dialog.
                UIManager.ShowModal("ModalStageClear", new Dictionary<string, object> { { "StageResultInfoForUI", getStageResultInfo(info) } }, (result) =>
                {
                    m_modalOpen = false;
                });
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_TOTAL_SCORE:
                if (!m_modalOpen)
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_END;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_DROP_INIT:
                // スコアイベントのゲームオーバー: 記録したスコア(スコアがあればドロップ賞も)を見せてからヒントへ
                // (クリアなら ModalStageClear が同じように見せる)
                m_modalOpen = true;
                System.Action scoreClosed = () => { m_modalOpen = false; };
                // A TotalScore above 0 picks ModalScoreDropBonus, and 0 or less picks ModalScore.
                // Here the close action is passed inside the data under ResultCB, not as a
                // callback argument.
                UIManager.ShowModal(masterDataManager.Instance.worldQuestData.eventRankingScore.TotalScore > 0 ? "ModalScoreDropBonus" : "ModalScore", new Dictionary<string, object> { { "ResultCB", scoreClosed } });
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_DROP;
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_DROP:
                if (!m_modalOpen)
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_TIPS_INIT;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_TIPS_INIT:
                // ゲームオーバーのヒント
                mSubSeq = _SUB_SEQ_GAME_END._GAME_END;
                if (!string.IsNullOrEmpty(info.GameOverHint))
                {
                    m_modalOpen = true;
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        { "TipsTitle", UIManager.LocalizeTitleKey("GAME_OVER_HINT", "ヒント") },
                        { "TipsMessage", info.GameOverHint },
                    };
                    UIManager.ShowModal("PopupHint", data, (result) =>
                    {
                        m_modalOpen = false;
                    });
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_TIPS;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_RESULT_TIPS:
                if (!m_modalOpen)
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_END;
                }
                break;
            case _SUB_SEQ_GAME_END._GAME_END:
                return true;
        }
        return false;
    }

    // 結果送信のパラメータ(バトルの記録から)
    private APIAccessParameter getResultParameter()
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // Anything other than retire counts as a clear. A game over sets retire, so it reports as
        // a loss.
        bool clear = resultState != _RESULT_STATE._RESULT_STATE_RETIRE;
        APIAccessParameter param = new APIAccessParameter();
        param.m_nWorldDungeonIdForResult = info.DungeonId;
        param.m_nWorldDungeonBattleResult = clear ? m_statusWin : m_statusLose;
        param.m_nWorldDungeonBattleMaxDamage = MaxDamage;
        param.m_nWorldDungeonBattleMaxCombo = MaxCombo;
        // StageNo is 0-based, so the floor reached is sent as a 1-based number.
        param.m_nWorldDungeonBattleFloorReached = StageNo + 1;
        // Set only on a clear within the border. With ClearBorderTurn 10, a clear on turn 10 sends
        // 1 and a clear on turn 11 sends 0.
        param.m_nWorldDungeonClearBorderTurnFlg = clear && TurnCount <= info.ClearBorderTurn ? 1 : 0;
        // 1 when the battle had no continue and 0 otherwise. The unhurt flag below works the same
        // way with deaths.
        param.m_nWorldDungeonNoContinueFlg = ContinueCount == 0 ? 1 : 0;
        param.m_nWorldDungeonUnhurtFlg = DeadCount == 0 ? 1 : 0;
        param.m_nWorldDungeonPoisonPieceNum = PoisonDeletePieceCount;
        param.m_nWorldDungeonParalysisPieceNum = ParalysisNumDeletePieceCount;
        param.m_nWorldDungeonConfusionPieceNum = BrainwashingNumDeletePieceCount;
        param.m_nWorldDungeonFinalWaveTurnCount = FinalWaveTurnCount;
        param.m_nWorldDungeonUnitTotalDamage = BattleTotalDamage;
        param.m_nWorldDungeonRecoverSkillCount = RecoverSkillCount;
        param.m_nWorldDungeonAllCoreBreakPieceCount = AllCoreBreakPieceCount;
        param.m_nWorldDungeonAllRefreshPieceCount = AllRefreshPieceCount;
        param.m_nWorldDungeonClearTurnNum = TurnCount;
        param.m_nWorldDungeonSeed = info.RandomSeed;
        // Any auto use at all, even a single one, sends 1.
        param.m_nWorldDungeonAutoFlg = AutoCount > 0 ? 1 : 0;
        param.m_nWorldDungeonLoadCount = LoadCount;
        param.m_nWorldDungeonPlayExtraEpisodeMonsterCategoryId = PlayExtraEpisodeMonsterCategoryId;
        param.m_nWorldDungeonSoloFlag = masterDataManager.Instance.worldQuestData.soloTowerScoreData != null;
        // This collection and the ones that follow are sent empty.
        param.m_naWorldDungeonNervous = new int[0];
        param.m_nWorldDungeonUnitHp = new Dictionary<int, int>();
        param.m_nWorldDungeonUnitMaxHp = new Dictionary<int, int>();
        param.m_nWorldDungeonWeaponSkillCount = new Dictionary<int, int>();
        param.m_nWorldDungeonUnlockSecretAbility = new Dictionary<int, int>();
        param.m_nWorldDungeonUnlockSecretAbilityStepLog = new Dictionary<int, int>();
        param.m_nWorldDungeonSkillEventBonusPointDetail = new Dictionary<int, Dictionary<string, int>>();
        // Keys are the 0-based party slots, and each slot sends its current HP and its max HP.
        for (int i = 0; i < UnitData.Length; i++)
        {
            param.m_nWorldDungeonUnitHp.Add(i, UnitData[i].unitHp);
            param.m_nWorldDungeonUnitMaxHp.Add(i, UnitData[i].unitMaxHp);
        }
        param.m_nWorldDungeonContinueList = new Dictionary<int, int>();
        // Keys are 1-based floors. Per-floor counts {0, 2, 0} are sent as 1:0, 2:2 and 3:0.
        for (int i = 0; i < FloorContinueNum.Length; i++)
        {
            param.m_nWorldDungeonContinueList.Add(i + 1, FloorContinueNum[i]);
        }
        return param;
    }

    // リザルト画面の情報: パーティのモンスターのバトル前のレベルと経験値
    private StageResultInfoForUI getStageResultInfo(BattleInfo _info)
    {
        StageResultInfoForUI result = new StageResultInfoForUI();
        result.stageID = _info.DungeonId;
        // A null StageName is sent as an empty string.
        result.stageName = _info.StageName ?? string.Empty;
        result.worldName = string.Empty;
        List<int> ids = new List<int>();
        List<int> levels = new List<int>();
        List<int> exps = new List<int>();
        foreach (gb2PlayerUnit unit in battlePlayer.unitData)
        {
            // Levels and experience come from the pre-battle snapshot held by StageResultManager.
            // A unit without a snapshot falls back to its current level and 0 experience.
            userMonsterData before = Singleton<StageResultManager>.Instance.getUserMonsterData(unit.monsterID);
            ids.Add((int)unit.userMonsterID);
            levels.Add(before != null ? before.Level : unit.monsterLv);
            exps.Add(before != null ? before.Exp : 0);
        }
        result.memberMonsterId = ids.ToArray();
        result.memberMonsterCurrentLv = levels.ToArray();
        result.memberMonsterCurrentExp = exps.ToArray();
        return result;
    }

    // GAME_END_FADE_OUT: ワールドマップへ戻る(チュートリアルはその続きへ)
    private bool gameEndFadeOutMain()
    {
        // When SceneLoadForTutorial returns false, the save is deleted and the world map loads.
        // When it returns true, the tutorial handles the next scene.
        if (!tutorialController.SceneLoadForTutorial(this))
        {
            LocalQuestMgr.DeleteSaveAndGotoWorldMap();
        }
        return true;
    }

    // チュートリアル: ガチャの一覧が届いたらガチャへ
    private void gachaSuccess()
    {
        UIManager.ChangeScreen("ScreenGachaTop", null, "FadeImage", false);
    }

    private void gachaError()
    {
        // A failed request is sent again with the same callbacks, so the gacha list is requested
        // until it succeeds.
        APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, this, "gachaSuccess", "gachaError", null, false);
    }
}
