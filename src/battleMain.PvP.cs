/*
 * Runs the phases of battles against another player's party, plus the turn handling of multiplayer
 * rooms, one state-machine step per call. Each *Main method advances its own m_seq field. It
 * returns false while it waits on an effect, the socket or a modal, and true once its END step is
 * reached. Three paths decide the outcome: the battle check, the final-turn limit and the
 * disconnect. Each writes m_pvpWin and m_pvpReason and sets m_seqPvpResult to INIT, so
 * pvpResultMain always starts fresh. Turn ownership lives in
 * turnBattlePlayer/turnBattleEnemyPlayer, m_pvpTurnSide and battleMultiData.multiTurnUserId, and
 * pvpTurnPlayerSet keeps all three in step. Piece moves travel as select-history entries: the turn
 * holder appends and sends them, and the other client replays them up to an END entry.
 */
using System.Collections.Generic;
using UnityEngine;

// battleMain's states of the battles against another player's party (arena PvP, guild war): the opening
// (cut-in and coin toss, the first board refresh, the arena's first abilities, the stage's gimmick), the
// battle after each puzzle (the turn's side attacks the other side), the turn's evaluation, the final turn,
// the change of the turn's side and its start, the result and the opponent's disconnect. The turn's side is
// turnBattlePlayer and the other side turnBattleEnemyPlayer; a turn change swaps them.
public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Current step of each *Main method. Most put themselves back to INIT on END. The cut-in and
	/// board-refresh steps stay at END once done; only setGuildWarNextEnemy sets the cut-in back to
	/// INIT, and the result step is reset by whichever path decides the match.
	/// </summary>
	private _SEQ_PVP_CUTIN m_seqPvpCutin;
	private _SEQ_PVP_BOARD_REFRESH m_seqPvpBoardRefresh;
	private _SEQ_PVP_BATTLE m_seqPvpBattle;
	private _SEQ_PVP_TURN_EVALUATION m_seqPvpTurnEvaluation;
	private _SEQ_PVP_FINAL_TURN m_seqPvpFinalTurn;
	private _SEQ_PVP_RESULT m_seqPvpResult;
	private _SEQ_PVP_DISCONNECT m_seqPvpDisconnect;

	/// <summary>
	/// Increased only in pvpFinalTurnMain when m_pvpTurnSide is 2. With BattleLimitTurn 5, the
	/// match stops when the count reaches 5, after the second side's fifth turn.
	/// </summary>
	private int m_pvpTurnNum;					// 両方のプレイヤーが終えたターン数
	/// <summary>
	/// Counts position within a round, not which party moves. The coin toss can swap the parties
	/// while this stays 1.
	/// </summary>
	private int m_pvpTurnSide = 1;				// このターンの手番のプレイヤーの数(1: 先攻 2: 後攻)
	private bool m_pvpWin;						// 勝ち
	private bool m_pvpResultConnect;			// 結果の送信中
	private int m_guildWarEnemyIndex;			// ギルド戦の何人目の相手か
	private bool m_multiContinueStandBy;		// ホストのコンティニューを待っている
	private BattleFloorList m_pvpFloor;			// 対人戦の盤面(階層の代わり)
	/// <summary>
	/// NORMAL unless the turn limit (LIMIT_TURN) or the disconnect path (PvPInfo.ReasonType)
	/// replaces it. The result modal shows RETIRE separately.
	/// </summary>
	private APIAccessParameter.PVP_REASON_TYPE m_pvpReason = APIAccessParameter.PVP_REASON_TYPE.NORMAL;
	/// <summary>
	/// Read only when the result is a championship result. It is captured in the cut-in, and only
	/// while the socket is in LOADING.
	/// </summary>
	private ChampionshipMatchStatus m_championshipMatchStatus;	// 対戦前のチャンピオンシップの状態(結果で掛け金の上限の上がりを見せる)

	/**************************************************************
	 * 対戦の始まり
	 **************************************************************/

	// カットイン: 対戦相手の紹介、コイントスで先攻を決める(乱数の種は両方で同じ)
	private bool pvpCutinMain()
	{
		switch (m_seqPvpCutin)
		{
			case _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_INIT:
				m_pvpTurnNum = 0;
				m_pvpTurnSide = 1;
				// Arms the effect wait that the MAIN step polls through waitSeqEffect.
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				// 対戦相手がいれば(デッキにオーナーが無いので)ユーザーIDはマッチングの相手から。読み込みが済んだことを伝え、両方が済むのを待つ
				if (PvPSystem.isSocketActive() && PvPSystem.PvPInfo.MyStatus.GAME_STATE == PvPInfomation.GameState.LOADING)
				{
					battlePlayer.playerUserId = PvPSystem.Instance.UserID;
					// The rival is the OtherUserList entry whose OtherUsers record has IsRival
					// set.
					battleEnemyPlayer.playerUserId = PvPSystem.PvPInfo.OtherUserList.Find(id => PvPSystem.PvPInfo.OtherUsers[id].IsRival);
					m_championshipMatchStatus = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>(APIAccessForChampionship.ManagementKey.MATCH_STATUS);
					// After FinishLoading, the MAIN step keeps waiting while the state is
					// WAIT_OTHER, so both clients leave the cut-in together.
					PvPSystem.PvPGame.FinishLoading();
				}
				// multiUserId is the local player. checkReplayTurn compares it with
				// multiTurnUserId to choose between live input and replay.
				battleMultiData.multiUserId = battlePlayer.playerUserId;
				battleMultiData.multiSelectHistoryStep = 0;
				m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_MAIN;
				break;
			case _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_MAIN:
				// Offline the socket clause is true at once, so only the effect wait holds this
				// step.
				if (waitSeqEffect() && (!PvPSystem.isSocketActive() || PvPSystem.PvPInfo.MyStatus.GAME_STATE != PvPInfomation.GameState.WAIT_OTHER))
				{
					m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_COIN_TOSS_INIT;
				}
				break;
			case _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_COIN_TOSS_INIT:
				// 対戦相手がいればマッチングで決まった先攻(PLAY_TOP)、いなければコイントス
				if (PvPSystem.isSocketActive() ? PvPSystem.PvPInfo.MyStatus.PlayState == PvPInfomation.PLAY_MODE.PLAY_BOTTOM : random(0, 2) == 1)
				{
					// 相手が先攻
					swapPvpTurnPlayer();
				}
				// Set after the possible swap, so the first turn's owner is already settled when
				// the puzzle starts.
				battleMultiData.multiTurnUserId = turnBattlePlayer.playerUserId;
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_COIN_TOSS;
				break;
			case _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_COIN_TOSS:
				if (waitSeqEffect())
				{
					m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_END;
				}
				break;
			case _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_END:
				return true;
		}
		return false;
	}

	// 最初の盤面の入れ替え(ステージの設定にあれば)
	private bool pvpFirstBoardRefreshMain()
	{
		switch (m_seqPvpBoardRefresh)
		{
			case _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_INIT:
				// A FirstRefresh of 0 or less skips the refresh and ends on the next call.
				m_seqPvpBoardRefresh = masterDataManager.Instance.battleData.battleInfo.FirstRefresh > 0 ? _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_PIECE_REFRESH : _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_END;
				break;
			case _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_PIECE_REFRESH:
				pvpBoardRefresh(true);
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPvpBoardRefresh = _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_PIECE_DROP;
				break;
			case _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_PIECE_DROP:
				// Waits for both the effect and every piece reaching LIVE, so the puzzle never
				// starts while pieces are still dropping.
				if (waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
				{
					m_seqPvpBoardRefresh = _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_END;
				}
				break;
			case _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_END:
				return true;
		}
		return false;
	}

	// アリーナの最初のアビリティ: 魅了・狙われやすさで攻撃先を決める(両方のパーティ)
	private bool arenaFirstAbilityMain()
	{
		// Both parties are checked, turn side first, because either may hold charm or targeting
		// abilities.
		checkAbilityAttackTargetChangeArena(ref turnBattlePlayer);
		checkAbilityAttackTargetChangeArena(ref turnBattleEnemyPlayer);
		return true;
	}

	// ステージのギミック(天候)
	private bool pvpStageGimmickMain()
	{
		BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
		// A WeatherType of 0 or less leaves the weather unchanged.
		if (info.WeatherType > 0)
		{
			changeWeather(info.WeatherType);
		}
		return true;
	}

	/**************************************************************
	 * 手番の攻撃
	 **************************************************************/

	// パズルの後: 手番のユニットが相手のユニットを攻撃し、相手が全滅したかを見る
	private bool pvpBattleMain()
	{
		switch (m_seqPvpBattle)
		{
			case _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_INIT:
				// Resets the attack sequence so playerAttackMain starts from INIT on every battle
				// phase.
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_INIT;
				m_seqPvpBattle = _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK;
				break;
			case _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK:
				if (playerAttackMain())
				{
					m_seqPvpBattle = _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_ENEMY_PLAYER_LOSE_CHECK;
				}
				break;
			case _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_ENEMY_PLAYER_LOSE_CHECK:
				// どちらかのパーティが全滅すれば勝負あり(自分のパーティが残っていれば勝ち)
				if (checkPvpPartyDead(battleEnemyPlayer) || checkPvpPartyDead(battlePlayer))
				{
					// Uses battlePlayer, the local party, not the turn side, so the outcome is
					// always from this client's view.
					m_pvpWin = !checkPvpPartyDead(battlePlayer);
					m_pvpReason = APIAccessParameter.PVP_REASON_TYPE.NORMAL;
					// Only primes pvpResultMain to start at INIT. The step itself still ends
					// normally through END.
					m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_INIT;
				}
				m_seqPvpBattle = _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_END;
				break;
			case _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_END:
				m_seqPvpBattle = _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_INIT;
				return true;
		}
		return false;
	}

	// パーティが全滅しているか
	private bool checkPvpPartyDead(battlePlayerData _player)
	{
		// An empty unitData counts as dead and returns true.
		foreach (gb2PlayerUnit unit in _player.unitData)
		{
			if (!unit.checkDead())
			{
				return false;
			}
		}
		return true;
	}

	// ギルド戦: 相手のパーティを倒し、次の相手がいれば入れ替えて(自分の先攻から)カットインをやり直す
	private bool setGuildWarNextEnemy()
	{
		BattlePlayerMonsterList[][] enemies = masterDataManager.Instance.battleData.battleGuildWarEnemyPlayerMonsterLists;
		// Continues only in guild war, with the enemy dead, the local party alive and another
		// opponent left. With 3 opponents and index 2, 2 + 1 >= 3 returns false.
		if (GameManager.instance.GameMode != GameManager.GAME_MODE.GAME_MODE_GUILD_WAR || !checkPvpPartyDead(battleEnemyPlayer) ||
			checkPvpPartyDead(battlePlayer) || m_guildWarEnemyIndex + 1 >= enemies.Length)
		{
			return false;
		}
		m_guildWarEnemyIndex++;
		battleEnemyPlayer = createBattlePlayer(enemies[m_guildWarEnemyIndex], false);
		// Restores the local party as the turn side. The cut-in restarting from INIT also resets
		// the turn count and m_pvpTurnSide.
		turnBattlePlayer = battlePlayer;
		turnBattleEnemyPlayer = battleEnemyPlayer;
		m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_INIT;
		return true;
	}

	// 階層の設定。対人戦・ギルド戦には階層が無く(BattleData.UpdateForPvP は階層を作らない)、盤面の形はバトルの設定が持つ
	private BattleFloorList getBattleFloor(int _stage)
	{
		BattleData data = masterDataManager.Instance.battleData;
		// Non-PvP battles index their floor list by stage.
		if (!checkEnemyPlayerBattle())
		{
			return data.battleFloorLists[_stage];
		}
		if (m_pvpFloor == null)
		{
			// Built once and reused for every stage. Only the board form is filled in.
			m_pvpFloor = new BattleFloorList { Puzzle_board_form = data.battleInfo.Puzzle_board_form };
		}
		return m_pvpFloor;
	}

	// 勝負がついたか(結果へ進む)
	private bool checkPvpDecision()
	{
		// Same test as the battle check, for callers outside the battle sequence.
		return checkPvpPartyDead(battleEnemyPlayer) || checkPvpPartyDead(battlePlayer);
	}

	/**************************************************************
	 * ターンの評価、最終ターン、手番の交代
	 **************************************************************/

	// ターンの評価: このターンのコンボ数、次に逆転(HPの割合が設定より下の側は逆転のアビリティが働く)
	private bool pvpTurnEvaluationMain()
	{
		switch (m_seqPvpTurnEvaluation)
		{
			case _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_INIT:
				m_seqPvpTurnEvaluation = _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_COMBO_INIT;
				break;
			case _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_COMBO_INIT:
				// Combos are credited to the turn side's user id.
				setPvpPlayerCombo(turnBattlePlayer.playerUserId, turnBattlePlayer.pzlMatch);
				m_seqPvpTurnEvaluation = _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_REVERSAL_INIT;
				break;
			case _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_REVERSAL_INIT:
				BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
				// Reversal > 0 enables the check, and ReversalValue1 is the percentage border for
				// both parties.
				if (info.Reversal > 0)
				{
					setPvpReversal(ref turnBattlePlayer, info.ReversalValue1);
					setPvpReversal(ref turnBattleEnemyPlayer, info.ReversalValue1);
				}
				m_seqPvpTurnEvaluation = _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_END;
				break;
			case _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_END:
				m_seqPvpTurnEvaluation = _SEQ_PVP_TURN_EVALUATION._SEQ_PVP_TURN_EVALUATION_INIT;
				return true;
		}
		return false;
	}

	// 残りHPの割合(%)が境目以下になった側は一度だけ逆転する
	private void setPvpReversal(ref battlePlayerData _player, int _border)
	{
		// pvpReversal makes this a one-time trigger per party object.
		if (_player.pvpReversal)
		{
			return;
		}
		long hp = 0;
		long maxHp = 0;
		foreach (gb2PlayerUnit unit in _player.unitData)
		{
			hp += unit.unitHp;
			maxHp += unit.unitMaxHp;
		}
		// Compares hp/maxHp to border/100 without division: hp 300, maxHp 1000, border 30 gives
		// 30000 <= 30000, which triggers. A maxHp of 0 never triggers.
		if (maxHp > 0 && hp * 100 <= maxHp * _border)
		{
			_player.pvpReversal = true;
			checkAbilityArenaReversal(ref _player);
		}
	}

	// 最終ターン: 制限ターンを使い切れば残りHPの多い方の勝ち
	private bool pvpFinalTurnMain()
	{
		switch (m_seqPvpFinalTurn)
		{
			case _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN_INIT:
				// A limit of 0 or less means no turn limit.
				int limit = masterDataManager.Instance.battleData.battleInfo.BattleLimitTurn;
				m_seqPvpFinalTurn = _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN_END;
				if (m_pvpTurnSide == 2)
				{
					m_pvpTurnNum++;
				}
				if (limit > 0 && m_pvpTurnNum >= limit)
				{
					// The comparison is strict, so equal rates count as a loss for the local
					// player.
					m_pvpWin = getPvpHpRate(battlePlayer) > getPvpHpRate(battleEnemyPlayer);
					m_pvpReason = APIAccessParameter.PVP_REASON_TYPE.LIMIT_TURN;
					m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_INIT;
					m_seqEffectWait = SEQ_EFFECT_WAIT;
					// Only the limit case goes through the effect wait; otherwise END is reached
					// on the next call.
					m_seqPvpFinalTurn = _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN;
				}
				break;
			case _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN:
				if (waitSeqEffect())
				{
					m_seqPvpFinalTurn = _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN_END;
				}
				break;
			case _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN_END:
				m_seqPvpFinalTurn = _SEQ_PVP_FINAL_TURN._SEQ_PVP_FINAL_TURN_INIT;
				return true;
		}
		return false;
	}

	// 残りHPの割合(万分率)
	private long getPvpHpRate(battlePlayerData _player)
	{
		long hp = 0;
		long maxHp = 0;
		foreach (gb2PlayerUnit unit in _player.unitData)
		{
			hp += unit.unitHp;
			maxHp += unit.unitMaxHp;
		}
		// In ten-thousandths, truncated: hp 1234 and maxHp 5000 give 12340000 / 5000 = 2468. A
		// maxHp of 0 gives 0.
		return maxHp > 0 ? hp * 10000 / maxHp : 0;
	}

	// 手番を相手に渡す
	private void pvpTurnPlayerSet()
	{
		// Swaps the parties and flips the side together, so side 1 stays PLAY_TOP and side 2
		// PLAY_BOTTOM in the message below.
		swapPvpTurnPlayer();
		m_pvpTurnSide = m_pvpTurnSide == 1 ? 2 : 1;
		battleMultiData.multiTurnUserId = turnBattlePlayer.playerUserId;
		// Clears the history so the new turn's replay starts from step 0.
		battleMultiData.multiSelectHistoryList.Clear();
		battleMultiData.multiSelectHistoryStep = 0;
		if (PvPSystem.isSocketActive())
		{
			PvPSystem.PvPGame.ChangePlayerTurn(turnBattlePlayer.playerUserId, (int)(m_pvpTurnSide == 1 ? PvPInfomation.PLAY_MODE.PLAY_TOP : PvPInfomation.PLAY_MODE.PLAY_BOTTOM));
		}
	}

	// 手番の始まり: このターンを終えたことを相手に伝える
	private void pvpTurnStartInit()
	{
		if (PvPSystem.isSocketActive())
		{
			// pvpTurnStartMain polls IsGoToNext after this. Offline, both return at once.
			PvPSystem.PvPGame.GoNext();
		}
	}

	// 両方がターンを終えるのを待つ
	private bool pvpTurnStartMain()
	{
		return !PvPSystem.isSocketActive() || PvPSystem.PvPGame.IsGoToNext();
	}

	/// <summary>
	/// Swaps references only. The coin toss and every turn change share this.
	/// </summary>
	private void swapPvpTurnPlayer()
	{
		battlePlayerData player = turnBattlePlayer;
		turnBattlePlayer = turnBattleEnemyPlayer;
		turnBattleEnemyPlayer = player;
	}

	// 手番の始まりに、相手との接続が切れていないか
	private bool checkPvpDisconnect()
	{
		// Only reports a timeout while the socket is active; offline it is always false.
		return PvPSystem.isSocketActive() && PvPSystem.PvPInfo.IsTimeOut;
	}

	/**************************************************************
	 * 手番の操作: 自分の手番は操作を送り、相手の手番は受け取った操作を再生する
	 **************************************************************/

	// 相手とつながった対人戦・マルチか
	private bool checkSelectHistoryOnline()
	{
		// Multi needs online mode and a live game object. Other modes need an enemy-player battle
		// with an active socket.
		if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
		{
			return !battleMultiData.multiOffLineMode && MultiplayerSystem.Game != null;
		}
		return checkEnemyPlayerBattle() && PvPSystem.isSocketActive();
	}

	// 相手の手番で、その操作を再生するか
	private bool checkReplayTurn()
	{
		// True when someone other than the local player holds the turn, so their sent moves are
		// replayed instead of reading touches.
		return checkSelectHistoryOnline() && battleMultiData.multiTurnUserId != battleMultiData.multiUserId;
	}

	// 自分の操作を履歴に足して送る(_update なら最後の操作の位置を置き換える)
	private void addSelectHistory(battleMultiData.MULTI_ACTION_STATE _state, int _x, int _y, bool _update)
	{
		// Offline nothing is recorded or sent.
		if (!checkSelectHistoryOnline())
		{
			return;
		}
		// The world touch position is stored along with the cell, so the replay can drag the piece
		// along the same path.
		Vector3 pos = getTouchWorldPos();
		battleMultiData.MULTI_SELECT_HISTORY hist = new battleMultiData.MULTI_SELECT_HISTORY { state = _state, pieceX = _x, pieceY = _y, piecePositionX = pos.x, piecePositionY = pos.y };
		List<battleMultiData.MULTI_SELECT_HISTORY> list = battleMultiData.multiSelectHistoryList;
		// Dragging updates the last entry in place, so the list does not grow every frame. On an
		// empty list it falls back to Add.
		if (_update && list.Count > 0)
		{
			list[list.Count - 1] = hist;
		}
		else
		{
			list.Add(hist);
		}
		// The list is handed to the sender that matches the mode.
		if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
		{
			multiActiveUserSetHistory();
		}
		else
		{
			pvpActiveUserSetHistory();
		}
	}

	// 操作の終わり(コマを離した、オートで動かした)を送る
	private void sendSelectHistoryEnd()
	{
		// Drop comes before END, so the replay releases the piece before it reports the turn
		// complete.
		addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_DROP, m_selectMas.indexX, m_selectMas.indexY, false);
		addSelectHistory(battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END, m_selectMas.indexX, m_selectMas.indexY, false);
	}

	// 受け取った相手の操作を順に再生する。操作の終わりまで再生したら true
	private bool replaySelectHistory()
	{
		// The received list is read fresh on each call. The position in it persists in
		// multiSelectHistoryStep.
		List<battleMultiData.MULTI_SELECT_HISTORY> list = GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI ? MultiplayerSystem.Game.GetHistory() : PvPSystem.PvPGame.GetHistory();
		while (list != null && battleMultiData.multiSelectHistoryStep < list.Count)
		{
			battleMultiData.MULTI_SELECT_HISTORY hist = list[battleMultiData.multiSelectHistoryStep];
			switch (hist.state)
			{
				case battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_SELECT:
					SELECT_MAS_INDEX mas;
					mas.indexX = hist.pieceX;
					mas.indexY = hist.pieceY;
					// The first select picks up the piece. Later selects on another cell move it
					// with moveSelectPiece.
					if (!m_bSelectTimeStart)
					{
						// コマを持つ
						m_selectMas = mas;
						m_bSelectTimeStart = true;
						pzl[pzlMas[mas.indexX][mas.indexY].pzl].dragPosition();
						playSePieceSelect();
					}
					else if (mas.indexX != m_selectMas.indexX || mas.indexY != m_selectMas.indexY)
					{
						moveSelectPiece(mas);
					}
					pzl[pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl].dragMove(hist.piecePositionX, hist.piecePositionY);
					// 最後の操作は動かしている途中なら置き換わるので、次が届くまで待つ
					if (battleMultiData.multiSelectHistoryStep == list.Count - 1)
					{
						return false;
					}
					break;
				case battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_PIECE_DROP:
					// A drop while no piece is held is ignored.
					if (m_bSelectTimeStart)
					{
						pzl[pzlMas[m_selectMas.indexX][m_selectMas.indexY].pzl].dragRelease();
						m_bSelectTimeStart = false;
					}
					break;
				case battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_ENEMY_TARGET:
					setEnemyTarget(hist.pieceX);
					break;
				case battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END:
					// Advanced here because the return skips the shared increment below.
					battleMultiData.multiSelectHistoryStep++;
					// 対人戦は全部受け取ったことを手番のプレイヤーに伝える
					if (checkEnemyPlayerBattle())
					{
						// The turn holder sees this through IsOtherReceiveEnd in
						// checkPvpSelectHistoryReceived.
						PvPSystem.PvPGame.DataReceiveEND();
					}
					return true;
			}
			battleMultiData.multiSelectHistoryStep++;
		}
		// A null or fully replayed list returns false, so the caller keeps polling.
		return false;
	}

	// 対人戦の手番のプレイヤーは、相手が操作を全部受け取るのを待つ
	private bool checkPvpSelectHistoryReceived()
	{
		// Always true outside PvP or offline, so only a socket PvP turn waits.
		return !checkEnemyPlayerBattle() || !PvPSystem.isSocketActive() || PvPSystem.GameInfo.IsOtherReceiveEnd;
	}

	/**************************************************************
	 * 結果
	 **************************************************************/

	// 結果: 勝敗の演出、結果の送信、結果のモーダル(アリーナは ModalPvPResult、ギルド戦は IsGuildWar 付き、
	// チャンピオンシップは ModalChampionshipResult)、閉じたら闘技場・チャンピオンシップの画面へ
	private bool pvpResultMain()
	{
		bool guildWar = GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR;
		// Championship is possible only with an active socket and never in guild war.
		bool championship = !guildWar && PvPSystem.isSocketActive() && PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP;
		switch (m_seqPvpResult)
		{
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_INIT:
				// Runs once at INIT, before the effect.
				clearSaveData();
				m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_EFFECT_INIT;
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_EFFECT_INIT:
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_EFFECT;
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_EFFECT:
				if (waitSeqEffect())
				{
					m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_CONNECT_INIT;
				}
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_CONNECT_INIT:
				// Cleared by pvpResultConnectSuccess. An error sends the step back to
				// CONNECT_INIT, so the result is resent with no retry limit in this code.
				m_pvpResultConnect = true;
				// The API id depends on the mode, and the callbacks are given by name, so they
				// must match the method names below.
				APIAgent.Instance.Access(guildWar ? APIAccessId.ID.GUILD_WAR_BATTLE_RESULT : championship ? APIAccessId.ID.CHAMPIONSHIP_BATTLE_RESULT : APIAccessId.ID.ARENA_BATTLE_RESULT, this, "pvpResultConnectSuccess", "pvpResultConnectError", getPvpResultParameter(), true);
				m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_CONNECT;
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_CONNECT:
				if (!m_pvpResultConnect)
				{
					m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_REWARD_INIT;
				}
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_REWARD_INIT:
				// The modal's close callback clears m_modalOpen, and the REWARD step polls it.
				m_modalOpen = true;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
					{ "IsWin", m_pvpWin },
					{ "IsRetire", m_pvpReason == APIAccessParameter.PVP_REASON_TYPE.RETIRE },
					{ "IsGuildWar", guildWar },
					{ "EnemyData", battleEnemyPlayer },
				};
				if (championship)
				{
					// Only championship results carry the match state captured at the cut-in.
					data["matchState"] = m_championshipMatchStatus;
				}
				UIManager.ShowModal(championship ? "ModalChampionshipResult" : "ModalPvPResult", data, (result) =>
				{
					m_modalOpen = false;
				});
				m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_REWARD;
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_REWARD:
				if (!m_modalOpen)
				{
					m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_END;
				}
				break;
			case _SEQ_PVP_RESULT._SEQ_PVP_RESULT_END:
				// Tears down the socket and timeout controller once, at the end of the result.
				if (PvPSystem.isSocketActive())
				{
					PvPSystem.Instance.DeleteSocketSystem();
					PvPSystem.Instance.DeleteTimeOutController();
				}
				// アリーナ・チャンピオンシップは来た画面へ戻る(ギルド戦は終わりのフェードでワールドマップへ)
				if (!guildWar)
				{
					// Guild war keeps its save file and GameMode here.
					LocalQuestMgr.DeleteSaveFile();
					GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NONE;
					UIManager.ChangeScreen(championship ? "ScreenChampionship" : "ScreenArena", null, "FadeImage", false);
				}
				return true;
		}
		return false;
	}

	/// <summary>
	/// Found by name by APIAgent; renaming breaks the string in pvpResultMain.
	/// </summary>
	private void pvpResultConnectSuccess()
	{
		m_pvpResultConnect = false;
	}

	// 送れなければ送り直す
	private void pvpResultConnectError()
	{
		// Sends the result again on the next call.
		m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_CONNECT_INIT;
	}

	// 結果送信のパラメータ(バトルの記録と、両方のユニットの残りHP・攻撃力から)
	private APIAccessParameter getPvpResultParameter()
	{
		BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
		APIAccessParameter param = new APIAccessParameter();
		param.m_nPvpBattleId = info.arenaBattleId;
		// m_statusWin and m_statusLose are sent as given.
		param.m_nPvpBattleResult = m_pvpWin ? m_statusWin : m_statusLose;
		param.m_nPvpReasonType = m_pvpReason;
		// Counts the round in progress: a match decided in the first round sends 1.
		param.m_nPvpBattleClearTurn = m_pvpTurnNum + 1;
		param.m_nPvpBattleMaxDamage = MaxDamage;
		param.m_nPvpBattleTotalDamage = BattleTotalDamage;
		param.m_naPvpBattleClearUserList = new int[0];
		param.m_nPvpBattleSkillCount = new Dictionary<int, int>();
		param.m_nPvpBattleLastHpList = new Dictionary<int, int>();
		param.m_nPvpBattleLastAtkList = new Dictionary<int, int>();
		// Only the local party's units are sent. Units with the same userMonsterID overwrite each
		// other's entry.
		foreach (gb2PlayerUnit unit in battlePlayer.unitData)
		{
			param.m_nPvpBattleLastHpList[(int)unit.userMonsterID] = unit.unitHp;
			param.m_nPvpBattleLastAtkList[(int)unit.userMonsterID] = unit.unitAttack;
		}
		param.m_nPvpBattleCrushMonsterIds = new int[0];
		return param;
	}

	/**************************************************************
	 * 切断
	 **************************************************************/

	// 相手との接続が切れた: 知らせを出し、閉じたら結果へ(相手の切断なら勝ち、自分の切断なら負け)
	private bool pvpDisconnectMain()
	{
		switch (m_seqPvpDisconnect)
		{
			case _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_INIT:
				// Uses the reason from PvPInfo. The enemy disconnecting or RETIRE counts as a win.
				m_pvpReason = PvPSystem.PvPInfo.ReasonType;
				m_pvpWin = m_pvpReason == APIAccessParameter.PVP_REASON_TYPE.DISCONECTED_BY_ENEMY || m_pvpReason == APIAccessParameter.PVP_REASON_TYPE.RETIRE;
				m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT_WAIT;
				break;
			case _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT_WAIT:
				// Waits for any modal already open before showing the disconnect message.
				if (!m_modalOpen)
				{
					m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT_INIT;
				}
				break;
			case _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT_INIT:
				m_modalOpen = true;
				UIManager.ShowModal("ModalMessage", new Dictionary<string, object>
				{
					{ "Message", UIManager.LocalizeKey(m_pvpWin ? "PVP_DISCONNECTED_BY_ENEMY" : "PVP_DISCONNECTED", null) },
				}, (result) =>
				{
					m_modalOpen = false;
				});
				m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT;
				break;
			case _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_ALERT:
				if (!m_modalOpen)
				{
					m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_END;
				}
				break;
			case _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_END:
				m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_INIT;
				// Primes pvpResultMain to start at INIT.
				m_seqPvpResult = _SEQ_PVP_RESULT._SEQ_PVP_RESULT_INIT;
				return true;
		}
		return false;
	}

	/**************************************************************
	 * マルチ: 手番の決定
	 **************************************************************/

	// マルチの参加者(部屋のメンバー)、ホストが最初の手番、乱数の種は開始データから
	private void setMultiBattleData()
	{
		// 部屋のゲーム(MultiplayerGameSystem は battleMultiData を継ぎ、スキップの受け取りは手番をそこで読む)と同じデータを使う
		if (MultiplayerSystem.Game != null)
		{
			// Shares the room game's object rather than copying its data.
			battleMultiData = MultiplayerSystem.Game;
		}
		battleMultiData.multiUserId = MultiplayerBridgeCode.GetUserIDFromGame();
		battleMultiData.multiHost = MultiplayerSystem.Instance.userType == UserType.HOST;
		battleMultiData.multiHostUserId = MultiplayerSystem.Lobby.GetHostID();
		battleMultiData.multiMemberInfoList.Clear();
		// Sorted ids give every client the same order, so turn-order indexes match across clients.
		foreach (int id in MultiplayerSystem.Lobby.GetSortedIDList())
		{
			battleMultiData.multiMemberInfoList.Add(new battleMultiData.MULTI_MEMBER_INFO { id = id, connect = true });
		}
		// The host moves first, with the seed from the battle info.
		setMultiTurn(battleMultiData.multiHostUserId, masterDataManager.Instance.battleData.battleInfo.RandomSeed);
	}

	// ターンの始まり(覚醒の前): マルチは先に次の手番を決める
	private _SEQ_PUZZLE getTurnStartSeq()
	{
		// Multi decides the turn owner before arousal; other modes go straight to arousal.
		return GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI ? _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION : _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
	}

	// 手番の決定: このターンを終えたことをホストに伝え(ホストはゲスト全員が終えてから次へ進む)、ホストは次の参加者
	// (つながっている人を順番に)と乱数の種を全員に送る。ひとりなら自分の手番
	private bool multiTurnDecisionMain()
	{
		if (battleMultiData.multiOffLineMode)
		{
			// Offline the local player always holds the turn, with a new local seed.
			setMultiTurn(battleMultiData.multiUserId, random(0, int.MaxValue));
			return true;
		}
		// Every client reports; only the host chooses the next user and seed. The wait happens in
		// multiTurnDecisionWaitMain.
		MultiplayerSystem.Game.goToNext();
		if (battleMultiData.multiHost)
		{
			MultiplayerSystem.Game.sendTurnAllUser(getMultiNextTurnUser(), random(0, int.MaxValue));
		}
		return true;
	}

	// 全員が受け取ったら、その手番と乱数の種で続ける
	private bool multiTurnDecisionWaitMain()
	{
		if (battleMultiData.multiOffLineMode)
		{
			return true;
		}
		if (!MultiplayerSystem.Game.isAllUserReceived())
		{
			return false;
		}
		// Every client applies the same user and seed, so random results match.
		setMultiTurn(MultiplayerSystem.Game.getNextTurnUser(), MultiplayerSystem.Game.getRandomSeed());
		return true;
	}

	// 今の手番の次の、つながっている参加者
	private int getMultiNextTurnUser()
	{
		List<battleMultiData.MULTI_MEMBER_INFO> members = battleMultiData.multiMemberInfoList;
		// Starts after the current holder and ends with them: with 3 members and order 2, the
		// indexes checked are 0, 1, 2. If nobody is connected, the local user is returned.
		for (int i = 1; i <= members.Count; i++)
		{
			battleMultiData.MULTI_MEMBER_INFO member = members[(battleMultiData.multiTurnOrder + i) % members.Count];
			if (member.connect && MultiplayerSystem.Game.isUserConnect(member.id))
			{
				return member.id;
			}
		}
		return battleMultiData.multiUserId;
	}

	private void setMultiTurn(int _userId, int _seed)
	{
		battleMultiData.multiTurnUserId = _userId;
		// FindIndex gives -1 for an unknown user, and the next search then starts at index 0.
		battleMultiData.multiTurnOrder = battleMultiData.multiMemberInfoList.FindIndex(m => m.id == _userId);
		battleMultiData.multiRandSeed = _seed;
		battleMultiData.multiSelectHistoryList.Clear();
		battleMultiData.multiSelectHistoryStep = 0;
		// Clearing the history and reseeding prepare the new turn on every client alike.
		setRandomSeed(_seed);
	}

	// ゲストがひとり残された: ソロモードが許されていればひとりで続け(ゲストのコストを払う)、でなければ部屋を出る
	private bool checkMultiGuestAlone()
	{
		// A live count of 1 or less means only this guest remains.
		return !battleMultiData.multiHost && !battleMultiData.multiOffLineMode && MultiplayerSystem.Game.GetLiveMemberCount() <= 1;
	}

	private void setMultiGuestSingleMode()
	{
		// Offline mode switches replay and turn decisions to their local paths.
		battleMultiData.multiOffLineMode = true;
		battleMultiData.multiGuestCostPayment = true;
		battleMultiData.multiTurnUserId = battleMultiData.multiUserId;
	}

	// ゲストはホストのコンティニューを待つ(ホストが続ければ一緒に続ける)
	private bool multiContinueStandByMain()
	{
		// The flag makes WaiContinue run once per wait. It is cleared after the host continues.
		if (!m_multiContinueStandBy)
		{
			MultiplayerSystem.Game.WaiContinue();
			m_multiContinueStandBy = true;
		}
		if (!MultiplayerSystem.Game.isHostSuccessContinue())
		{
			return false;
		}
		m_multiContinueStandBy = false;
		return true;
	}

	// 部屋を出る: ゲームを抜け、抜けたらワールドマップへ
	private bool multiRoomOutWaitMain()
	{
		// Offline there is no game to quit, so this returns true at once.
		if (!battleMultiData.multiOffLineMode)
		{
			MultiplayerSystem.Game.QuitGame("battleMain.multiRoomOut");
		}
		return true;
	}
}
