using UnityEngine;

// battleMain's top level: Start sets the battle up, Update runs the per-frame managers and the
// state machine over mSeq. Each state calls its handler and moves on once the handler is done.
public partial class battleMain : MonoBehaviour
{
    void Update()
    {
        puzzleManager();
        enemyManager();
        playerUnitManager();
        mapManager();
        itemDropManager();
        floorProgressMain();
        pieceBgFadeMain();
        fpsController.fpsControlMain();
        tutorialController.cursorAnimeMain();
        tutorialController.pieceGrowAnimeMain();

        switch (mSeq)
        {
            case _SEQ_PUZZLE._SEQ_PUZZLE_RESOURCES_LOAD:
                if (resourcesLoadMain())
                {
                    m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_STAGE_TITLE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_STAGE_TITLE:
                if (stageTitleMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_WEATHER_EFFECT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_CUTIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_CUTIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_STAGE_CHECK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_RESULT_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_LAST_RESULT_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_FLOOR_MISSION_RESULT_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_WEATHER_EFFECT:
                if (weatherEffectMain())
                {
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL1:
                if (puzzleTutorial1Main())
                {
                    m_seqPuzzleTutorial2 = _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL2;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL2:
                if (puzzleTutorial2Main())
                {
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK:
                if (playerBattleStartAbilityMain())
                {
                    m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_FIRST_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_FIRST_ABILITY_CHECK:
                if (playerFirstAbilityMain())
                {
                    m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_FIRST_ATTACK_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_FIRST_ATTACK_CHECK:
                // 次は敵の先制攻撃(ENEMY_FIRST_ATTACK_CHECK の後は UNIT_AROUSAL)
                if (unitFirstAttackMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_ENEMY_FIRST_ATTACK_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_ENEMY_FIRST_ATTACK_CHECK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION_WAIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_GUEST_COST_PAYMENT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL:
                if (unitArousalMain())
                {
                    m_seqPlayerAbilityTurnStart = _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_ABILITY_TURN_START;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_ABILITY_TURN_START:
                if (playerAbilityTurnStartMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_EVALUATION:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FINAL_TURN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_PLAYER_SET:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_CHECK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT:
                // ターン制限は puzzleMain の中で数える
                mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT;
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MAIN;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_LIMIT_TURN_START:
                if (limitTurnStartMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FIRST_BOARD_REFRESH:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ARENA_FIRST_ABILITY_CHECK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_STAGE_GIMMICK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MAIN:
                if (puzzleMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_BATTLE_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_CORE_EFFECT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_CORE_EFFECT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_ESCAPE:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GIMMICK_TURN_END:
                break;
            case _SEQ_PUZZLE._SEQ_GUILD_RAID_MEMBER_DAMAGE_MAIN:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TURN_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND1:
                if (puzzleTutorial3Main())
                {
                    m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND2;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND2:
                if (puzzleTutorial5Main())
                {
                    m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR1_END:
                if (tutorialTransFloor1EndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR2_END:
                if (tutorialTransFloor2EndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END_FADE_OUT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MENU_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MENU:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT_WAIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_MULTI_STAND_BY:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SKIP_WAIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SKIP:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_EFFECT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SHOP_INIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SHOP:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_WAIT:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_END:
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_DISCONNECT:
                break;
        }
    }

    private _SEQ_STAGE_TITLE m_seqStageTitle;
    private _SEQ_PLAYER_FIRST_ABILITY m_seqPlayerFirstAbility;
    private _SEQ_UNIT_FIRST_ATTACK m_seqUnitFirstAttack;
    private _SEQ_UNIT_AROUSAL m_seqUnitArousal;
    private _SEQ_PLAYER_ABILITY_TURN_START m_seqPlayerAbilityTurnStart;

    // 戦闘に使うリソースの読み込み待ち
    private bool resourcesLoadMain()
    {
        return true;
    }

    // ステージタイトル表示
    private bool stageTitleMain()
    {
        switch (m_seqStageTitle)
        {
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_INIT:
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE;
                break;
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE:
                if (waitSeqEffect())
                {
                    m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_END;
                }
                break;
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_END:
                return true;
        }
        return false;
    }

    // 天候演出
    private bool weatherEffectMain()
    {
        return true;
    }

    // 最初のアビリティ
    private bool playerFirstAbilityMain()
    {
        switch (m_seqPlayerFirstAbility)
        {
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_INIT:
                m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_END;
                break;
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_END:
                return true;
        }
        return false;
    }

    // 先制攻撃
    private bool unitFirstAttackMain()
    {
        switch (m_seqUnitFirstAttack)
        {
            case _SEQ_UNIT_FIRST_ATTACK.INIT:
                m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.END;
                break;
            case _SEQ_UNIT_FIRST_ATTACK.END:
                return true;
        }
        return false;
    }

    // 覚醒
    private bool unitArousalMain()
    {
        switch (m_seqUnitArousal)
        {
            case _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT:
                m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_END;
                break;
            case _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_END:
                return true;
        }
        return false;
    }

    // ターン開始時のアビリティ
    private bool playerAbilityTurnStartMain()
    {
        switch (m_seqPlayerAbilityTurnStart)
        {
            case _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_INIT:
                m_seqPlayerAbilityTurnStart = _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_END;
                break;
            case _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_END:
                return true;
        }
        return false;
    }
}
