/*
 * Runs team abilities at turn end and after a skill: reviving fallen units, moving enemy cores,
 * rebuilding or poisoning board pieces and healing. It also provides party queries and rate
 * calculations for other battle steps. Turn-end entry points such as turnEndMovePiece,
 * turnEndStateChangePiece, turnEndPieceRefresh, allCheckAbilityBoardRefresh and
 * checkAbilityChangeHpAllUnit run a per-player helper on turnBattlePlayer, then on
 * turnBattleEnemyPlayer only when checkEnemyPlayerBattle() is true. The helpers walk each unit's
 * abilityList, match entries with checkAbilitySingle against an AUTO_SKILL_EFFECT kind, and read
 * that entry's effect value, OptionValue, Attribute, Tribe or ConditionType. Board work uses the 6
 * by 5 pzlMas grid and shared fields: setCoreMovePieceList fills corePieceList and destinationList
 * for coreRandomMove, and checkAbilityBoardRefresh fills m_abilityPieceReserveInfo for
 * abilityBoardRefreshReservePiece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//=============================================================================
/** NEWターンの演出フローで使用する個別処理.
 */
public partial class battleMain : MonoBehaviour
//=============================================================================
{
    /// <summary>
    /// ターン終了時のチームスキルによる蘇生が発動するかチェック
    /// </summary>
    private bool abilityTurnEndRevive( ref battlePlayerData _battlePlayer )
    {
        // Checks each dead unit of the given player for self-revival abilities, then lets living
        // units with a party-revive ability revive a random dead ally. Returns true if any unit
        // was revived, playing the revive particle at each revived unit.
        bool f_result = false;
        int l_effectValue; //特性の回復量
        int l_recoverHp; //実際の回復量
        int l_checkDeadTurn;
        int l_checkLevel;
        int l_targetUnit;int l_count;
        // Rebuilt for each party-revive entry to hold the indexes of dead allies other than the
        // reviver.
        List<int> l_targetList = new List<int>();
        List<int> l_exceptUnitList = new List<int>(); //行動結果による蘇生後、追加蘇生で対象外とするユニット

        // 永続の短縮ターン数を取得
        int l_turnDecrease = abilityImmortalityTurnDecrease(ref _battlePlayer);
        
        // The team-wide shortening from IMMORTALITY_TURN_REDUCTION abilities, computed just above,
        // lowers the dead-turn threshold of each immortality entry checked in this loop.
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            // Only dead units can self-revive; living units are skipped here and handled by the
            // party-revive pass below.
            if( _battlePlayer.unitData[ii].checkDead() == false ){
                continue;
            }            
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
                // 永続         
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_IMMORTALITY ) == true ){
                    
                    // Revives once deadTurnCount reaches OptionValue minus the team reduction;
                    // e.g. OptionValue 3 with a reduction of 1 revives a unit dead for 2 or more
                    // turns. A reduction larger than OptionValue makes the threshold negative, so
                    // any dead count passes.
                    l_checkDeadTurn = _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.OptionValue - l_turnDecrease;
                    
                    if( _battlePlayer.unitData[ii].deadTurnCount < l_checkDeadTurn ){
                        // Skips the remaining checks for this ability entry, including the other
                        // ability kinds below, and moves on to the unit's next entry.
                        continue;
                    }

                    l_effectValue = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue( jj );
                    if( l_effectValue > 0 ) 
                    {
                        // Runs before unitMaxHp is read for the recovery, so the amount uses the
                        // maximum HP as it stands after this refresh.
                        _battlePlayer.unitData[ii].refreshHpLimitLower();

                        // The recovery amount comes from getSkillParam applied to unitMaxHp and
                        // the ability's effect value.
                        l_recoverHp = getSkillParam( _battlePlayer.unitData[ii].unitMaxHp , l_effectValue );
                        _battlePlayer.unitData[ii].revive(l_recoverHp, true);
                        loadEffectDataParticle( reviveEffectPrefab , _battlePlayer.unitData[ii].getWorldPos().x, _battlePlayer.unitData[ii].getWorldPos().y, 2.0f, false );
                        f_result = true; // 蘇生結果有り
                        // A revived unit stops its ability scan, so at most one self-revive fires
                        // per unit per call.
                        break;
                    }
                }

                // 転生            
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REINCARNATION ) == true ){
                    // 使用回数制限あり
                    if( _battlePlayer.unitData[ii].skillData.checkAbilityUse( jj, 1 ) == false ){
                        // checkAbilityUse(jj, 1) gates this entry by its use count;
                        // addAbilityUseCount below records a use only when the unit is actually
                        // revived.
                        continue;
                    }
                    // Unlike immortality, the dead-turn threshold here is OptionValue alone,
                    // without the team reduction.
                    if( _battlePlayer.unitData[ii].deadTurnCount < _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.OptionValue ){
                        continue;
                    }
                    l_effectValue = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue( jj );
                    if( l_effectValue > 0 ) 
                    {
                        _battlePlayer.unitData[ii].refreshHpLimitLower();
                        
                        l_recoverHp = getSkillParam( _battlePlayer.unitData[ii].unitMaxHp , l_effectValue );
                        _battlePlayer.unitData[ii].revive(l_recoverHp, true);
                        _battlePlayer.unitData[ii].skillData.addAbilityUseCount(jj);
                        loadEffectDataParticle( reviveEffectPrefab , _battlePlayer.unitData[ii].getWorldPos().x, _battlePlayer.unitData[ii].getWorldPos().y, 2.0f, false );
                        f_result = true; // 蘇生結果有り
                        break;
                    }
                }

                // ターン終了時のランダム蘇生            
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TURN_START_RANDOM_REVIVE  ) == true ){
                    // ランダムでパーセンテージ蘇生チェック
                    l_checkLevel = random(0, 100);                    
                    // The roll is compared with <= against the effect value, so a roll equal to
                    // the value still revives. This path revives with 1 HP, has no use-count limit
                    // and does not call refreshHpLimitLower.
                    if( l_checkLevel <= _battlePlayer.unitData[ii].skillData.getAbilityEffectValue( jj ) )
                    {
                        _battlePlayer.unitData[ii].revive(1, true);
                        loadEffectDataParticle( reviveEffectPrefab , _battlePlayer.unitData[ii].getWorldPos().x, _battlePlayer.unitData[ii].getWorldPos().y, 2.0f, false );
                        f_result = true; // 蘇生結果有り
                        break;
                    }
                }
            
            }
        }

        //特性が蘇生した対象外リストを生成
        l_exceptUnitList.Clear();
        // Second pass: living units with a party-revive ability each revive one random dead ally,
        // so units revived in the first pass are no longer candidates.
        for( int k = 0; k < _battlePlayer.unitData.Length; k++ )
        {
            if( _battlePlayer.unitData[k].checkDead() == true ){
                continue;
            }
            // l_exceptUnitList holds units revived earlier in this pass, so a unit brought back by
            // an ally cannot use its own party-revive in the same call.
            if( l_exceptUnitList.Contains( k ) ){
                continue;
            }
            for( int jj=0 ; jj<_battlePlayer.unitData[k].skillData.abilityList.Count ; jj++ )
            {
                // たすき渡し
                if( _battlePlayer.unitData[k].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TURN_START_PARTY_REVIVE ) == true ){
                    // 使用回数制限あり
                    if( _battlePlayer.unitData[k].skillData.checkAbilityUse( jj, 1 ) == false ){
                        continue;
                    }
                    // 死亡キャラを探索
                    l_targetList.Clear();
                    for( int ll=0 ; ll<_battlePlayer.unitData.Length ; ll++ )
                    {
                        // The reviver itself is never a candidate.
                        if( k==ll ){
                            continue;
                        }
                        if( _battlePlayer.unitData[ll].checkDead() == true ){
                            l_targetList.Add( ll );
                        }
                    }
                    // With no dead ally left, the entry is skipped without using a charge.
                    if( l_targetList.Count <= 0 ){
                        continue;
                    }
                    l_effectValue = _battlePlayer.unitData[k].skillData.getAbilityEffectValue( jj );
                    if( l_effectValue > 0 ) 
                    {
                        // The target list is rebuilt for each entry, so several party-revive
                        // entries on the same or later units can each revive a different ally.
                        l_count = random( 0, l_targetList.Count);//!<random
                        l_targetUnit = l_targetList[l_count];
                        _battlePlayer.unitData[l_targetUnit].refreshHpLimitLower();

                        l_recoverHp = getSkillParam( _battlePlayer.unitData[l_targetUnit].unitMaxHp , l_effectValue );
                        _battlePlayer.unitData[l_targetUnit].revive(l_recoverHp, true);
                        loadEffectDataParticle( reviveEffectPrefab , _battlePlayer.unitData[l_targetUnit].getWorldPos().x, _battlePlayer.unitData[l_targetUnit].getWorldPos().y, 2.0f, false );
                        f_result = true; // 蘇生結果有り
                        // The use count is added only after a successful revive.
                        _battlePlayer.unitData[k].skillData.addAbilityUseCount(jj);
                        l_exceptUnitList.Add( l_targetUnit );
                    }
                }
            }
        }
        return f_result;
    }
    //ギミックキャラクターのコアを動かす
    // <summary>
    /// ターン終了時のマス生成・消去変化
    /// </summary>
    bool turnEndMovePiece( )
    {
        // Runs the core-move abilities of the turn player, then those of the enemy player only in
        // an enemy-player battle; returns true if any core moved.
        bool f_result = false;
        //自身の特性
        if( abilityTurnEndMovePiece( ref turnBattlePlayer ) == true ){
            f_result = true;
        }

        //相手の特性
        if( checkEnemyPlayerBattle() == true )
        {
            if( abilityTurnEndMovePiece( ref turnBattleEnemyPlayer ) == true ){
                f_result = true;
            }
        }
        return f_result;    
    }
    bool abilityTurnEndMovePiece( ref battlePlayerData _battlePlayer )
    {
        bool f_result = false;
        // Rebuilds the shared core and destination lists on each call, so the enemy pass works
        // from the board as it stands after the turn player's moves.
        setCoreMovePieceList();
        //ターン終了特性
        for( int k = 0; k < _battlePlayer.unitData.Length; k++ )
        {
            //死んでいたら処理しない
            if( _battlePlayer.unitData[k].checkDead() == true ){
                continue;
            }
            for( int jj=0 ; jj<_battlePlayer.unitData[k].skillData.abilityList.Count ; jj++ )
            {
                // コア特性確認
                if( _battlePlayer.unitData[k].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_CORE_RANDOM_MOVE ) == true ){
                    // Attempts one random core move per point of effect value; e.g. an effect
                    // value of 2 tries two moves. Each move consumes a core and a destination from
                    // the shared lists, and attempts return false once either list is empty.
                    for( int ii = 0 ; ii < _battlePlayer.unitData[k].skillData.getAbilityEffectValue( jj ) ; ii ++ ){
                        if( coreRandomMove() == true ){
                            f_result = true;                        
                        }
                    }
                }
            }
        }
        return f_result;
    }


    // <summary>
    /// 動かしてはいけないピース以外で動かすピースリストをセットする
    /// </summary>
    void setCoreMovePieceList()
    {        
        // Scans the 6 by 5 grid, filling corePieceList with enemy-core pieces and destinationList
        // with pieces a core may be moved onto; empty cells (pzl == -1) are skipped.
        destinationList.Clear();        
        corePieceList.Clear(); 
        for( int ii=0 ; ii<6 ; ii++ )
        {
            for( int jj=0 ; jj<5 ; jj++ )
            {            
                int l_piece = pzlMas[ii][jj].pzl;
                if( l_piece==-1 ){
                    continue;
                }
                // The core check comes before the broken, gimmick and unmovable filters. A core is
                // therefore listed even on such a cell, and it can also enter destinationList if
                // it passes those filters.
                if( checkEnemyCore( pzl[l_piece].type, true ) == true ){
                    corePieceList.Add( l_piece );
                }

                if( checkBrokenSpace( l_piece ) == true ){
                    continue;
                }
                if( checkGimmickPiece( l_piece )==true ){
                    continue;
                }                
                if( checkUmMovablePieceCondition( l_piece, false ) ){
                    continue;
                }
                destinationList.Add( l_piece );
            }            
        }
    }
    // <summary>
    /// ランダムにコアを移動する
    /// </summary>
    bool coreRandomMove( )
    {     
        // Moves one random core to one random destination and removes both from their lists, so
        // later calls in the same pass never reuse them. Returns false if either list is empty or
        // if no destination other than the chosen core remains.
        bool f_result = false;

        int r;
        int targetPiece = -1;
        int mocePiece = -1;
        //移動できないならば移動しない
        if( corePieceList.Count<=0 || destinationList.Count<=0 ){
            return false;
        }  
               
        r = random( 0, corePieceList.Count );   
        targetPiece = corePieceList[r];
        corePieceList.RemoveAt(r);
        
        // Scans backwards so RemoveAt does not shift entries not yet checked; this keeps a core
        // from being chosen as its own destination.
        for( int ii = destinationList.Count-1 ; ii >= 0 ; ii -- )
        {
            if( targetPiece == destinationList[ii] )
            {
                destinationList.RemoveAt(ii);
            }
        }

        //移動先が見つかったなら      
        if( destinationList.Count > 0 )
        {            
            r = random( 0, destinationList.Count );
            mocePiece = destinationList[r];
            destinationList.RemoveAt(r);
        }
        // mocePiece stays -1 when the destination list emptied after the core was removed from it,
        // and then nothing moves, though the core has already left corePieceList.
        if( targetPiece != -1 && mocePiece != -1 ){
            SELECT_MAS_INDEX targetMas = searchPuzzleMas( targetPiece );
            SELECT_MAS_INDEX moveMas = searchPuzzleMas( mocePiece );
            // Both cells' background sprites are set fully opaque before changeMovePiece is called
            // with the two grid positions.
            pzlMas[targetMas.indexX][targetMas.indexY].bgObjSprite.alpha = 1.0f;
            pzlMas[moveMas.indexX][moveMas.indexY].bgObjSprite.alpha = 1.0f;
            changeMovePiece( targetMas.indexX, targetMas.indexY, moveMas.indexX, moveMas.indexY );
            f_result = true;
        }
        return f_result;    
    }
    private bool checkPartyTargetMonsterId( ref battlePlayerData _battlePlayer, int _monsterCategoryId ){
        // True if any unit of the player, dead or alive, has the given monster category ID.
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _battlePlayer.unitData[ii].monsterCategoryID == _monsterCategoryId )
            {
                return true;
            }
        }
        return false;
    }
    private bool checkPartyTargetTribe( ref battlePlayerData _battlePlayer, int _unit, int _tribe ){
        // True if any unit other than index _unit, dead or alive, has the given tribe.
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _unit == ii ){
                continue;
            }
            if( (int)_battlePlayer.unitData[ii].getMonsterTribe() == _tribe )
            {
                return true;
            }
        }
        return false;
    }
    private int getPartyTargetMonsterNum( ref battlePlayerData _battlePlayer, int _monsterCategoryId ){
        // Counts the player's units, dead ones included, whose monster category ID matches.
        int l_number = 0;
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _battlePlayer.unitData[ii].monsterCategoryID == _monsterCategoryId )
            {
                l_number ++;
            }
        }
        return l_number;
    }    
    private bool checkAbilityTurnEndChangePiece( ref battlePlayerData _battlePlayer )
    {
        // For each living unit's POISON_GENERATION entry, requests a poison gimmick with
        // OptionValue as the duration and the effect value as the number argument. Entries with
        // OptionValue 0 or less create nothing, and each matching entry makes its own request.
        bool f_result = false;      
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _battlePlayer.unitData[ii].checkDead() == true ){
                continue;
            }
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle(jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_POISON_GENERATION ) == true ){
                    int time = _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.OptionValue;
                    int number = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue(jj);
                    int point = 999;
                    //上の値に該当する時は持続性
                    if( time > 0 )
                    {
                        // ギミック作成
                        setGimmickPieceCondition( BattleGimmickList.GIMMICK_TYPE.POISON,
                                        time, number, point,
                                        GIMMICK_TARGE_PIECE.NONE, GIMMICK_OPTION_ERASED.NONE );
                        f_result = true;
                    }                        
                }
            }
        }       
        return f_result;    
    }
    // <summary>
    /// ターン終了後のマス生成・消去
    /// </summary>
    bool turnEndStateChangePiece( )
    {
        bool f_result = false;
        // lotAbilityPieceGuard runs before any poison-generation check. The turn player's
        // abilities run next, then the enemy's in an enemy-player battle; returns true if any
        // gimmick was requested.
        lotAbilityPieceGuard();
       //ターン終了特性
        if( checkAbilityTurnEndChangePiece( ref turnBattlePlayer ) == true ){
            f_result = true;
        }

        if( checkEnemyPlayerBattle() == true )
        {
            if( checkAbilityTurnEndChangePiece( ref turnBattleEnemyPlayer ) == true ){
                f_result = true;
            }
        }
        return f_result;    
    }
    private bool checkAbilityFirstAttack( ref battlePlayerData _battlePlayer, int _unit ){
        // True when the unit at _unit has a FIRST_ATTACK ability anywhere in its list.
        if( _battlePlayer.unitData[_unit].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_FIRST_ATTACK ) == true ){
            return true;
        }
        return false;
    }
    /// <summary>
    /// ボード生成特性チェック
    /// </summary>
    private bool checkAbilityBoardRefresh( ref battlePlayerData _battlePlayer )
    {
        // Collects board-refresh reservations from each PIECE_NUM_BORDER_REFRESH entry, dead units
        // included, storing the target count per attribute. When several entries share an
        // attribute the largest target is kept; e.g. targets 5 and 8 leave 8. Returns true if any
        // reservation was made.
        bool f_result = false;
        int l_defaultPiece;
        int l_targetNum;
        int l_piece;

        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
                // ボード生成チェック
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle(jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PIECE_NUM_BORDER_REFRESH ) == true ){
                    l_defaultPiece = _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.Attribute;
                    l_targetNum = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue(jj);
                    l_piece = getPieceTypeNum(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)l_defaultPiece));
                    // Only a board holding more pieces of that attribute than the target skips the
                    // reservation; an equal count still reserves.
                    if( l_piece <= l_targetNum ){
                        if( m_abilityPieceReserveInfo.ContainsKey( l_defaultPiece ) ){
                            if( m_abilityPieceReserveInfo[l_defaultPiece] < l_targetNum ){
                                m_abilityPieceReserveInfo[l_defaultPiece] = l_targetNum;
                            }
                        }
                        else{
                            m_abilityPieceReserveInfo.Add( l_defaultPiece, l_targetNum);
                        }
                        f_result = true;
                    }
                }
            }
        }
        return f_result;        
    }    
    /// <summary>
    /// ボード生成特性チェック
    /// </summary>
    private bool allCheckAbilityBoardRefresh(  )
    {
        bool f_result = false;
        // Clears reservations left from an earlier call before both players add theirs; the board
        // is rebuilt only when at least one reservation was made.
        m_abilityPieceReserveInfo.Clear();

        if( checkAbilityBoardRefresh( ref turnBattlePlayer ) == true ){
            f_result = true;
        }
        if( checkEnemyPlayerBattle() == true )
        {
            if( checkAbilityBoardRefresh( ref turnBattleEnemyPlayer ) == true ){
                f_result = true;
            }
        }

        if( f_result ){
            abilityBoardRefreshReservePiece();
        }  
        return f_result;
    }

    /// <summary>
    /// ボード生成特性をピースを置き換える特性以外を先に置き換える
    /// </summary>
    private void abilityBoardRefreshReservePiece()
    {
        // Rebuilds the board in three steps. It randomizes each eligible cell, then protects
        // pieces that already match, up to each reserved count. It then converts random remaining
        // randomized cells until each reserved attribute reaches its target, playing the
        // color-change sound once at the end.
        int l_checkCount;
        int p;
        int l_reservePiece;
        gb2Puzzle._PZL_TYPE l_piece;
        int q;
        // Holds the cells randomized in the first step; a cell is removed once protected or
        // converted, so steps two and three never change the same cell twice.
        List<int> checkMasList = new List<int>();
        checkMasList.Clear();
        gb2Puzzle._PZL_TYPE l_create;

        //対象外のピース以外をランダムなピースに置き換える
        for( int ii=0 ; ii<6 ; ii++ )
        {
            for( int jj=0 ; jj<5 ; jj++ )
            {
                p = pzlMas[ii][jj].pzl;
                if( p==-1 ){
                    continue;
                }
                // Broken, gimmick, enemy-core and not-target cells keep their pieces and never
                // enter checkMasList.
                if( checkBrokenSpace( p ) == true ){
                    continue;
                }
                if( checkGimmickPiece( p )==true ){
                    continue;
                }
                if( checkEnemyCore( pzl[p].type, true ) == true ){
                    continue;
                }   
                if( checkNotTargetPieceCondition(p) ){
                    continue;
                }
                // Casts random(0, 5) directly to a piece type, so the range random returns decides
                // which types can appear.
                l_create = (gb2Puzzle._PZL_TYPE)(random(0, 5));
                skillChangePuzzle( p, l_create  );
                checkMasList.Add( p );                
            }            
        }
        //ボード生成で生成済みのピースを生成対象から削除する
        for( int ii=1 ; ii<=5 ; ii ++ ){
            if( m_abilityPieceReserveInfo.ContainsKey( ii ) ){
                l_create = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)ii);
                
                // Each jj round removes at most one matching cell, because of the break below, so
                // up to m_abilityPieceReserveInfo[ii] cells are protected.
                for( int jj = 0; jj < m_abilityPieceReserveInfo[ii]; jj ++ )
                {
                    for( int kk = 0; kk < checkMasList.Count; kk ++ )
                    {
                        p = checkMasList[kk];
                        if( p == -1 ){
                            continue;
                        }
                        
                        if( pzl[p].type == l_create ){
                            checkMasList.RemoveAt( kk );
                            break;
                        }
                    }
                }
            }
        }
        //ボード生成ピース生成先が残ったなら生成
        for( int ii=1 ; ii<=5 ; ii ++ ){
            if( m_abilityPieceReserveInfo.ContainsKey( ii ) ){
                l_piece = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)ii);
                if( l_piece == gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE){
                    continue;
                }
                
                // The shortfall is the reserved count minus the current number of that type on the
                // whole board, including cells outside checkMasList. E.g. a reservation of 6 with
                // 4 pieces present converts 2 cells, and a result of 0 or less converts none.
                l_checkCount = m_abilityPieceReserveInfo[ii] - getPieceTypeNum(l_piece);
                if( l_checkCount <= 0 ){
                    continue;;
                }

                for( int jj = 0; jj < l_checkCount; jj ++ )
                {
                    // Once no unprotected cells remain, the remaining iterations do nothing, so an
                    // attribute can end below its target.
                    if( checkMasList.Count <= 0 ){
                        continue;
                    }
                    q = random( 0, checkMasList.Count);//!<random
                    p = checkMasList[q];
                    if( p == -1 ){
                        continue;
                    }
                    skillChangePuzzle( p, l_piece  );
                    checkMasList.RemoveAt( q );                
                }              
            }
        }
        GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE , false, false , 3 );                   
    }




    private void setAbilityChangeTribe( ref battlePlayerData _battlePlayer, int _unit, int _ability ){
        // Each unit whose tribe equals the ability's Tribe value gets setAbilityChangeTribe with
        // the ability's OptionValue; this includes the source unit if its tribe matches.
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( (int)_battlePlayer.unitData[ii].tribe == _battlePlayer.unitData[ _unit ].skillData.abilityList[_ability].autoSkillData.Tribe ){
                _battlePlayer.unitData[ii].setAbilityChangeTribe( _battlePlayer.unitData[ _unit ].skillData.abilityList[_ability].autoSkillData.OptionValue );
            }
        }
    }


    private int getAbilityAuraUp( ref battlePlayerData _battlePlayer, int _unit ){
        // Returns the unit's AURA_UP effect value from getAbilityTypeEffectValue, or 0 when it has
        // no such ability.
        int l_value = 0;
        if( _battlePlayer.unitData[ _unit ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_AURA_UP ) == true ){
            l_value = _battlePlayer.unitData[ _unit ].skillData.getAbilityTypeEffectValue( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_AURA_UP );
        }
        return l_value;
    }
    private bool checkAbilityReverseAura(){

        // True if any unit of the turn player, or of the enemy player in an enemy-player battle,
        // has REVERSE_AURA; no dead check is made, so dead units count too.
        for( int ii=0 ; ii<turnBattlePlayer.unitData.Length ; ii++ )
        {
            if( turnBattlePlayer.unitData[ii].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REVERSE_AURA ) == true )
            {
                return true;
            }
        }
        if( checkEnemyPlayerBattle() == true )
        {
            for( int ii=0 ; ii<turnBattleEnemyPlayer.unitData.Length ; ii++ )
            {
                if( turnBattleEnemyPlayer.unitData[ii].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REVERSE_AURA ) == true )
                {
                    return true;
                }
            }
        }     
        return false;   
    }

    /// <summary>
    /// 特定の属性、種族のスキルブースト率上昇
    /// </summary>
	private int abilityBoostUp( ref battlePlayerData _battlePlayer,  int _attribute, int _tribe, int _basePoint )
	{
	    //特性効果無し
	    int l_result = _basePoint;
        // Takes the highest SKILL_BOOST_UP effect value among entries whose Attribute and Tribe
        // match, where 0 in either field matches anything; dead units are included. The boost
        // scales the base as a percentage: base 200 with value 150 gives 300. Without a match the
        // base is returned unchanged.
        int l_value = 0;
        
        //ブースト効果を作る  
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_BOOST_UP ) == true ){
                    if( _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.Attribute != 0 ){
                        if( _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.Attribute != _attribute ){
                            continue;
                        }
                    }
                    if( _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.Tribe != 0 ){
                        if( _battlePlayer.unitData[ii].skillData.abilityList[jj].autoSkillData.Tribe != _tribe ){
                            continue;
                        }
                    }
                    //同ブーストの場合は基本最大値入りを優先
                    if( l_value < _battlePlayer.unitData[ii].skillData.getAbilityEffectValue(jj) )
                    {
                        l_value = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue(jj);
                    }
                }
            }
        }
     
        //ブースト値がある場合は率を計算
        if( l_value > 0 )
        {
            // The float product is truncated back to int; e.g. base 7 with value 150 gives 10.
            l_result = (int)( (float)_basePoint * (float)l_value/100.0f);
        }
        return l_result;  
	}
    
    /// <summary>
    /// 永続のターンを減らす特性の合計ターン数を取得
    /// </summary>
	private int abilityImmortalityTurnDecrease( ref battlePlayerData _battlePlayer)
	{
	    // Sums the IMMORTALITY_TURN_REDUCTION effect values of each entry of each unit, dead units
	    // included, so several such abilities stack.
	    int l_turn = 0;
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_IMMORTALITY_TURN_REDUCTION ) == true ){
                    l_turn += _battlePlayer.unitData[ii].skillData.getAbilityEffectValue(jj);
                }
            }
        }
        return l_turn;
	}
    
    /// <summary>
    /// スキル終了後のチームスキル
    /// </summary>
    private bool setAbilitySkillEnd( ref battlePlayerData _battlePlayer, int _unit )
    {
        // Applies the acting unit's after-skill team abilities: healing per deleted piece, piece
        // conversion, skill level up and a chance of weather change. Returns true if any of them
        // took effect.
        bool f_result = false;
        int l_animationLevel;
        int l_effect;
        int l_deleteNum;
        int l_conditionType;
        int l_attribute;
        bool f_effectLarge = false;
        bool f_recover = false;
        //値を初期化        
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            // The recovery fields of all units are reset first, because only the acting unit is
            // refilled below while the heal loop afterwards reads each unit.
            _battlePlayer.unitData[ii].skillData.abilityRecoverValue = 0;
            _battlePlayer.unitData[ii].skillData.abilityRecoverFixedValue = 0;
            _battlePlayer.unitData[ii].skillData.abilityRecoverEffectLarge = false;
        }

        // Reset on each call, so the flag shows only whether this skill end changed the weather.
        abilitySkillEndChangeWeather = false;
        //置き換えるピース種類を作成
        setPieceAttributeList();
        
        for( int jj=0 ; jj<_battlePlayer.unitData[ _unit ].skillData.abilityList.Count ; jj++ )
        {
            // 回復        
            if( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_PIECE_NUM_RECOVER ) == true ){
                // The heal is the effect value times the number of deleted pieces of the entry's
                // attribute; e.g. value 100 with 3 deleted pieces adds 300. Several such entries
                // add up on the acting unit.
                l_deleteNum = getDeletePieceTargetAttributeNum( ref _battlePlayer, _battlePlayer.unitData[ _unit ].skillData.abilityList[jj].autoSkillData.Attribute);
                if( l_deleteNum >0 )
                {
                    l_effect = _battlePlayer.unitData[ _unit ].skillData.getAbilityEffectValue( jj ) * l_deleteNum;
                    l_animationLevel = _battlePlayer.unitData[ _unit ].skillData.abilityList[jj].autoSkillData.AnimationLevel;
                    // Any recover entry with an animation level above 1 switches both the stored
                    // flag and the sound to the large variant.
                    if( l_animationLevel> 1 ){
                        f_effectLarge = true;
                        _battlePlayer.unitData[ _unit ].skillData.abilityRecoverEffectLarge = true;
                    }
                    _battlePlayer.unitData[ _unit ].skillData.abilityRecoverValue += l_effect;
                }
            }
            // ピース変換
            if( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_TRANS ) == true ){
                l_effect = _battlePlayer.unitData[ _unit ].skillData.getAbilityEffectValue( jj );
                l_conditionType = _battlePlayer.unitData[ _unit ].skillData.abilityList[jj].autoSkillData.ConditionType;
                l_attribute = _battlePlayer.unitData[ _unit ].skillData.abilityList[jj].autoSkillData.Attribute;
                // The limit getAbilityPieceChangeNum(l_effect) is re-evaluated on each iteration.
                // Each round calls replacePiece with the entry's condition type and attribute.
                for( int ii = 0 ; ii < getAbilityPieceChangeNum( l_effect ) ; ii ++ ){
                    if( replacePiece( l_conditionType, l_attribute, true ) == true ){
                        f_result = true;
                    }
                }
            }
            
            // スキルレベルアップ
            if( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_USE_SKILL_LV_UP  ) == true ){
                _battlePlayer.unitData[ _unit ].skillData.addAbilitySkillLv(_battlePlayer.unitData[ _unit ].skillData.getAbilityEffectValue( jj ));
                f_result = true;
            }
            // 天候変更
            if( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_CHANGE_WEATHER ) == true ){
                int l_random = random(0, 100);//!<random
                // The weather changes when the roll is at most the effect value, with the entry's
                // Attribute passed to changeWeather.
                if( l_random <= _battlePlayer.unitData[ _unit ].skillData.getAbilityEffectValue( jj ) ){
                    changeWeather( _battlePlayer.unitData[ _unit ].skillData.abilityList[jj].autoSkillData.Attribute );
                    abilitySkillEndChangeWeather = true;
                    f_result = true;
                }
            }
        }

        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            // Dead units get no heal even if a value was stored for them.
            if( _battlePlayer.unitData[ii].checkDead() == true ){
                continue;
            }           
            // Heals each living unit with a positive accumulated value through
            // unitActionSkillRecover, passing that unit's stored large-effect flag.
            if( _battlePlayer.unitData[ii].skillData.abilityRecoverValue > 0  ){
                unitActionSkillRecover( ref _battlePlayer, ii, _battlePlayer.unitData[ii].skillData.abilityRecoverValue, _battlePlayer.unitData[ii].skillData.abilityRecoverEffectLarge ); 
                f_recover = true;
                f_result = true;
            }
        }
        // One heal sound plays after all heals, the large one if any recover entry asked for the
        // large effect.
        if( f_recover == true ){
            if(f_effectLarge == true) {
                GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_LARGE , false, false , 3 );                                   
            } else {
                GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL , false, false , 3 );                                   
            }                    
        }
        return f_result;
    }    
    /// <summary>
    /// 敵味方のHpを変更する特性チェック
    /// </summary>
    private void checkAbilityChangeHpAllUnit(){
        // Recomputes revenger attack bonuses for the turn player and, in an enemy-player battle,
        // for the enemy player.
        checkAbilityChangeHp( ref turnBattlePlayer );
        if( checkEnemyPlayerBattle() == true ){
            checkAbilityChangeHp( ref turnBattleEnemyPlayer );
        }

    }
    /// <summary>
    /// 敵味方のHpを変更する特性チェック
    /// </summary>
    private void checkAbilityChangeHp( ref battlePlayerData _battlePlayer ){
        int l_value;
        int l_result;        
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            // The bonus is cleared for each unit first, so units without the ability end at 0.
            // With it, the bonus is the effect value times the summed missing-HP percentage of the
            // other units, divided by 100; e.g. value 50 and a sum of 60 gives 30.
            _battlePlayer.unitData[ ii ].skillData.abilityAtkUpRevenger = 0;
            //復讐
            if( _battlePlayer.unitData[ ii ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REVENGER_HP_RATIO_STATUS_ATK_UP ) == true ){    
                l_value = _battlePlayer.unitData[ ii ].skillData.getAbilityTypeEffectValue( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REVENGER_HP_RATIO_STATUS_ATK_UP );
                l_result = getAbilityRevengerHpRatioValue( ref _battlePlayer, ii );
                _battlePlayer.unitData[ ii ].skillData.abilityAtkUpRevenger = (int)( (float)l_value * (float)l_result/100.0f);
            }
        }
    }
    private int getAbilityRevengerHpRatioValue( ref battlePlayerData _battlePlayer, int _unit ){
        // Sums the missing HP as a percentage, capped at 100 per unit, over each unit except
        // _unit. E.g. allies at 40% and full HP give 60 + 0 = 60, and a dead ally at 0 HP adds
        // 100.
        int l_result = 0;        
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( ii == _unit )
            {
                continue;
            }
            // The percentage is computed in float and truncated; values above 100 are clamped, so
            // units above maximum HP add nothing and never subtract.
            int l_hp = (int)(_battlePlayer.unitData[ii].unitHp * 100.0f/_battlePlayer.unitData[ii].unitMaxHp );
            if( l_hp >= 100 ){
                l_hp = 100;
            }
            l_result += 100 - l_hp;
        }
        return l_result;                       
    }
    /// <summary>
    /// ピースの繁栄値をチェック
    /// </summary>
    private int getAbilityPieceChangeNum( int _num ){
        //特性効果無し
        int l_result = _num;
        // Uses the larger of abilityWorldOfProsperity and getSkillWorldOfProsperityTurn() as a
        // percentage of _num; e.g. 4 conversions at 150 become 6. A value of 0 or less leaves _num
        // unchanged.
        int l_value = abilityWorldOfProsperity;
        if( l_value < getSkillWorldOfProsperityTurn() ){
            l_value = getSkillWorldOfProsperityTurn();
        }
        //上昇値が0以上
        if( l_value > 0 )
        {
            l_result = (int)( (float)l_result * (float)l_value/100.0f);
        }
        return l_result;
    }
    /// <summary>
    /// 盤面上で一番少ないピースの属性を取得
    /// 一番少ない属性数値が被っていた場合は0(なし)
    /// </summary>
    private int getBoardFewPieceAttribute(  ){
        // Scans attributes 1 to 5 for the smallest piece count of their egg type and returns 0
        // when that minimum is shared. E.g. counts 3, 2, 2, 5, 4 return 0, while 3, 2, 4, 5, 4
        // return 2. A later, lower count clears an earlier tie.
        int l_attribute = 0;
        int l_value = 0;
        int l_num;
        bool f_value = false;   
        for( int ii=1 ; ii<=5 ;ii++ )
        {
            l_num = getPieceTypeNum(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)ii));  
            if( l_attribute == 0 )
            {
                l_attribute =ii;
                l_value = l_num;
                f_value = false;
                continue;
            }
            else
            {
                if( l_value == l_num ){
                    f_value = true;
                }
                else if( l_value > l_num )
                {
                    l_attribute =ii;
                    l_value = l_num;
                    f_value = false;
                }
            }
        }  
        
        if( f_value ){
            l_attribute = 0;
            l_value = 0;
        }
        return l_attribute;
   }
    
    /// <summary>
    /// 盤面上で0ではない一番少ないピースの属性を取得
    /// 一番少ない属性数値が被っていた場合は0(なし)
    /// </summary>
    private int getBoardFewRemainPieceAttribute(  ){
        // Skips attributes with no pieces and uses a strict comparison, so a shared minimum keeps
        // the lowest-numbered attribute. Returns 0 only when each attribute's count is 0 or less.
        int l_attribute = 0;
        int l_value = 0;
        int l_num;
   
        for( int ii=1 ; ii<=5 ;ii++ )
        {
            l_num = getPieceTypeNum(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)ii));  
            if( l_num <= 0 )
            {
                continue;
            }
            if( l_attribute == 0 )
            {
                l_attribute =ii;
                l_value = l_num;
            }
            else
            {
                if( l_value > l_num )
                {
                    l_attribute =ii;
                    l_value = l_num;
                }
            }
        }             
        return l_attribute;
   }    
    /// <summary>
    /// 盤面上で一番多いピースの属性を取得
    /// 一番多い属性数値が被っていた場合は後者
    /// </summary>
    private int getBoardManyPieceAttribute(  ){
        // Uses <=, so a shared maximum goes to the higher-numbered attribute; with all counts at 0
        // the result is 5, since l_value starts at 0.
        int l_attribute = 0;
        int l_value = 0;
        int l_num;
        for( int ii=1 ; ii<=5 ;ii++ )
        {
            l_num = getPieceTypeNum(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)ii));          
            if( l_value <= l_num )
            {
                l_attribute =ii;
                l_value = l_num;
            }
        }
        return l_attribute;
   }
    private void abilitySKillMetamorphose( ref battlePlayerData _battlePlayer, int _unit ){
        // When the unit has a positive METAMORPHOSE_RECOVER value, heals it by that ratio through
        // unitActionSkillRatioRecover. The large effect and sound are used when that ability's
        // animation level is above 1.
        bool f_effect = false;
        if( _battlePlayer.unitData[ _unit ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_METAMORPHOSE_RECOVER ) == true ){    
            int l_value = _battlePlayer.unitData[ _unit ].skillData.getAbilityTypeEffectValue( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_METAMORPHOSE_RECOVER );
            if( l_value > 0 )
            {
                int l_level = _battlePlayer.unitData[ _unit ].skillData.getAbilityAnimationLevel( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_METAMORPHOSE_RECOVER );
                if( l_level > 1 ){
                    f_effect = true;
                }
                unitActionSkillRatioRecover( ref _battlePlayer, _unit, l_value, f_effect ); 
                if(f_effect == true) {
                    GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_LARGE , false, false , 3 );                                   
                } else {
                    GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL , false, false , 3 );                                   
                }
            }
        }
    }
    /// <summary>
    /// 永続のターンを減らす処理
    /// </summary>
    private void abilityImmortalityDecrease( ref battlePlayerData _battlePlayer, int _decreaseTurn )
    {  
        // For each dead unit with an IMMORTALITY ability, adds _decreaseTurn to deadTurnCount,
        // bringing it closer to the threshold checked in abilityTurnEndRevive. Each affected unit
        // gets one target particle, and a single sound plays if any unit was affected.
        bool f_effect = false;
        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _battlePlayer.unitData[ii].checkDead() == false ){
                continue;
            }            
            if( _battlePlayer.unitData[ii].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_IMMORTALITY ) == true ){
                    _battlePlayer.unitData[ii].deadTurnCount += _decreaseTurn;        
                loadEffectDataParticle( unitTargetEffectPrefab,  _battlePlayer.unitData[ii].getWorldPos().x, _battlePlayer.unitData[ii].getWorldPos().y, 2.0f, false );
                f_effect = true;
            }
        } 
        if( f_effect == true ){
            GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER, false, false , 3 );                   
        }
    }   
    
    /// <summary>
    /// 永続が発動するかチェック
    /// </summary>
    private bool abilityImmortalityRevive( ref battlePlayerData _battlePlayer )
    {
        // Revives each dead unit with a positive IMMORTALITY effect value at once, without the
        // dead-turn threshold that abilityTurnEndRevive applies. Recovery is computed the same
        // way, and the first matching entry ends that unit's scan.
        bool f_result = false;
        int l_effectValue; //特性の回復量
        int l_recoverHp; //実際の回復量

        for( int ii=0 ; ii<_battlePlayer.unitData.Length ; ii++ )
        {
            if( _battlePlayer.unitData[ii].checkDead() == false ){
                continue;
            }            
            for( int jj=0 ; jj<_battlePlayer.unitData[ii].skillData.abilityList.Count ; jj++ )
            {
            
                // 永続         
                if( _battlePlayer.unitData[ii].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_IMMORTALITY ) == true ){

                    l_effectValue = _battlePlayer.unitData[ii].skillData.getAbilityEffectValue( jj );
                    if( l_effectValue > 0 ) 
                    {
                        _battlePlayer.unitData[ii].refreshHpLimitLower();

                        l_recoverHp = getSkillParam( _battlePlayer.unitData[ii].unitMaxHp , l_effectValue );
                        _battlePlayer.unitData[ii].revive(l_recoverHp, true);
                        loadEffectDataParticle( reviveEffectPrefab , _battlePlayer.unitData[ii].getWorldPos().x, _battlePlayer.unitData[ii].getWorldPos().y, 2.0f, false );
                        f_result = true; // 蘇生結果有り
                        break;
                    }
                }

            
            }
        }
        return f_result;
    }          
    /// <summary>
    /// ターン終了時のマスの状態変化
    /// </summary>
    bool turnEndPieceRefresh( )
    {
        // Runs the piece-refresh abilities of the turn player and, in an enemy-player battle,
        // those of the enemy player; returns true if any cell changed.
        bool f_result = false;
        //自身の特性
        if( abilityTurnEndPieceRefresh( ref turnBattlePlayer ) == true ){
            f_result = true;
        }

        //相手の特性
        if( checkEnemyPlayerBattle() == true )
        {
            if( abilityTurnEndPieceRefresh( ref turnBattleEnemyPlayer ) == true ){
                f_result = true;
            }
        }
        
        return f_result;    
    }
    bool abilityTurnEndPieceRefresh( ref battlePlayerData _battlePlayer )
    {
        bool f_result = false;
        // For each living unit's PIECE_REFRESH entry, maps the entry's ConditionType to the code
        // passed to actionSkillPieceRefresh along with the effect value. ConditionType 6, 7 and 17
        // use fixed codes, 8 uses m_weatherPoisonDamageRatio, and any other type passes 0.
        int drainDamageValue = 0;
        //ターン終了特性
        for( int k = 0; k < _battlePlayer.unitData.Length; k++ )
        {
            //死んでいたら処理しない
            if( _battlePlayer.unitData[k].checkDead() == true ){
                continue;
            }
            for( int jj=0 ; jj<_battlePlayer.unitData[k].skillData.abilityList.Count ; jj++ )
            {
                // ターン終了時マス状態変化特性
                if( _battlePlayer.unitData[k].skillData.checkAbilitySingle( jj, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PIECE_REFRESH ) == true ){
                    // Reset for each entry so a code chosen for one entry does not carry into the
                    // next.
                    drainDamageValue = 0;
                    if( _battlePlayer.unitData[k].skillData.abilityList[jj].autoSkillData.ConditionType == 6 ){
                        drainDamageValue = 8;//!<ポイズンを治癒
                    }
                    else if( _battlePlayer.unitData[k].skillData.abilityList[jj].autoSkillData.ConditionType == 7 ){
                        drainDamageValue = 9;//!<バーンを治癒
                    }
                    else if( _battlePlayer.unitData[k].skillData.abilityList[jj].autoSkillData.ConditionType == 8 ){
                        drainDamageValue = m_weatherPoisonDamageRatio;//!<天候ダメージの値に指定属性を置き換え
                    }
                    else if( _battlePlayer.unitData[k].skillData.abilityList[jj].autoSkillData.ConditionType == 17 ){
                        drainDamageValue = 21;//!<属性口塞ぎを治癒
                    }
                    if( actionSkillPieceRefresh( k, drainDamageValue, _battlePlayer.unitData[k].skillData.getAbilityEffectValue(jj) ) ) {
                        //更新されているマスがあったらTRUEにする
                        f_result = true;
                    }
                }
            }
        }
        return f_result;
    }
}
