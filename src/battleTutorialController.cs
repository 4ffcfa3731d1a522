/*
 * Holds the battle-side tutorial state and decides which tutorial mode a battle runs in.
 * setTutorial reads the tutorial sequence number, the progress of map path 0 and client flags,
 * then sets behaviour flags and the auto button. The select-piece list and the two check methods
 * limit which cell may be picked and which cell it may be dropped on while forced selection is on.
 * The cursor set methods store UI objects and must run before the anime setters, which load a
 * start position, a per-call step and counters. cursorAnimeMain and pieceGrowAnimeMain advance one
 * step per call, so the caller's call rate sets their speed. Fixed colour tables return set board
 * pieces per turn, and SceneLoadForTutorial moves the tutorial manager on and issues API requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class battleTutorialController
{
    /// <summary>
    /// Mode flags that setTutorial derives for each battle: tutorialFlag covers tutorial sequence
    /// numbers up to 6, tutorial2Flag covers 7 to 26, and tutorial3Flag, tutorial4Flag,
    /// tutorial5Flag and tutorialTransFlag come from the map-progress and transform-skill checks.
    /// SceneLoadForTutorial reads only tutorialFlag and tutorial2Flag.
    /// </summary>
    public bool tutorialFlag;
    public bool tutorial2Flag;
    public bool tutorial3Flag;
    public bool tutorial4Flag;
    public bool tutorial5Flag;
    public bool tutorialTrailerFlag;
    /// <summary>
    /// unitEndure is set for sequences up to 6 and in the transform-skill battle, and unitRevive is
    /// set for sequences 7 to 26. setTutorial clears both first, so a later battle does not inherit
    /// them.
    /// </summary>
    public bool unitEndure;
    public bool unitRevive;
    public bool enemyEndure;
    public bool enemyDamageCut;
    public bool tutorialSkillFlag;
    public bool tutorialSkill2Flag;
    public bool tutorialSkill3Flag;
    public bool tutorialSkill4Flag;
    public bool tutorialAutoFlag;
    public bool tutorialAutoOffFlag;
    public bool tutoriarArena;
    public bool tutorialTransFlag;
    /// <summary>
    /// When false, checkTutorialSelectPiece and checkTutorialDropPiece accept every cell.
    /// setTutorial sets it for sequences up to 6 and for the transform-skill battle.
    /// </summary>
    public bool tutorialForceSelectFlag;
    public bool tutorialAutoSaveOffFlag;

    public bool skillUse;
    public TutorialOverlayManager TOM;
    /// <summary>
    /// Filled by setTutorialCursor: the root cursor object, its "hand" child and its "Tap" child
    /// with that child's UILabel.
    /// </summary>
    public GameObject tutorialCursor;
    public Transform tutorialCursorTransform;
    public GameObject tutorialCursorHand;
    public Transform tutorialCursorHandTransform;
    public GameObject tutorialCursorTap;
    public UILabel tutorialCursorTapLabel;
    /// <summary>
    /// Filled by setTutorialPieceCursor and setTutorialPieceCursor2. endTutorialPieceCursorAnime
    /// hides both of them together.
    /// </summary>
    public GameObject tutorialPieceCursor;
    public Transform tutorialPieceCursorTransform;
    public GameObject tutorialPieceCursor2;
    public Transform tutorialPieceCursor2Transform;
    public GameObject tutorialMask;
    public GameObject tutorialMaskMonsterInfo;
    public GameObject tutorialMaskPieceSelect;
    public GameObject tutorialMaskAttackArea;
    public GameObject tutorialBallon1Obj;
    public GameObject tutorialBallon2Obj;
    public GameObject tutorialBallon3Obj;
    public GameObject tutorialBallon4Obj;
    /// <summary>
    /// Index into selectPieceList that both check methods read. The list setters reset it to 0.
    /// While forcing is active it must stay below selectPieceList.Count, or the list indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public int selectPieceListCount;
    /// <summary>
    /// Initialised at the field so that the constructor's Clear call and the setters always find a
    /// list.
    /// </summary>
    public List<TUTORIAL_PIECE_TARGET> selectPieceList = new List<TUTORIAL_PIECE_TARGET>();

    
    /// <summary>
    /// One forced step: the cell the player must pick (select) and the cell it must be dropped on
    /// (target). It is a value type, so the setters fill a local and Add stores a copy. Reading
    /// selectPieceList[i] also yields a copy, so changing an entry means replacing the element.
    /// </summary>
    public struct TUTORIAL_PIECE_TARGET
    {
        public int selectPieceX;
        public int selectPieceY;
        public int targetPieceX;
        public int targetPieceY;
    }


    public bool unitTapInfoFlag;
    public bool unitTapInfoEndFlag;
    public bool unitTapInfoStartFlag;
    public bool unitTapInfoCloseFlag;
    public bool unitTapInfoCheckFlag;

    public bool unitTapDelayFlag;

    /// <summary>
    /// Second gate in both check methods. Even with tutorialForceSelectFlag on, any cell is
    /// accepted until this is true. The constructor clears it, and setTutorial leaves it alone.
    /// </summary>
    public bool pieceSelectLimitFlag;
    public bool attackButtonFlag;


    /// <summary>
    /// Set true by the matching anime setter and false by the end methods. cursorAnimeMain advances
    /// only the cursors whose flag is true.
    /// </summary>
    public bool cursorAnimeFlag;
    public bool pieceCursorAnimeFlag;
    public bool pieceCursor2AnimeFlag;
    /// <summary>
    /// Cursor animation state. Base is the start position and Add is the step per call. Move is the
    /// offset added so far. Count counts the remaining move calls down from CountMax. StartWait and
    /// EndWait count the pauses before and after a move, and each reloads from its Max value.
    /// </summary>
    public float cursorPositionBaseX;
    public float cursorPositionBaseY;
    public float cursorPositionAddX;
    public float cursorPositionAddY;
    public float cursorPositionMoveX;
    public float cursorPositionMoveY;
    public int cursorAnimeCount;
    public int cursorAnimeCountMax;
    public int cursorAnimeStartWait;
    public int cursorAnimeStartWaitMax;
    public int cursorAnimeEndWait;
    public int cursorAnimeEndWaitMax;
    /// <summary>
    /// Same layout for the first piece cursor, but with no wait phases, so it loops as soon as each
    /// move ends.
    /// </summary>
    public float pieceCursorPositionBaseX;
    public float pieceCursorPositionBaseY;
    public float pieceCursorPositionAddX;
    public float pieceCursorPositionAddY;
    public float pieceCursorPositionMoveX;
    public float pieceCursorPositionMoveY;
    public int pieceCursorAnimeCount;
    public int pieceCursorAnimeCountMax;
    /// <summary>
    /// Same layout for the second piece cursor, advanced independently of the first.
    /// </summary>
    public float pieceCursor2PositionBaseX;
    public float pieceCursor2PositionBaseY;
    public float pieceCursor2PositionAddX;
    public float pieceCursor2PositionAddY;
    public float pieceCursor2PositionMoveX;
    public float pieceCursor2PositionMoveY;
    public int pieceCursor2AnimeCount;
    public int pieceCursor2AnimeCountMax;
    public float unitInfoTime;
    /// <summary>
    /// Alpha ping-pong state for pieceGrowAnimeMain. Rev means the value is currently falling, and
    /// the alpha value stays within 0.0 to 0.7.
    /// </summary>
    public bool pieceCoverGrowFlag;
    public bool pieceCoverGrowRevFlag;
    public float pieceCoverGrowAlphaVal;


    /// <summary>
    /// Set to 0 for sequences up to 6 and to 2 for the transform-skill battle. setTutorial resets
    /// it to 0 in every other case.
    /// </summary>
    public int tutorialForceSelectSkillUnitIndex;

    /// <summary>
    /// Starts with every mode and gate off. Until setTutorial and pieceSelectLimitFlag turn forcing
    /// on, the select and drop checks accept any cell.
    /// </summary>
    public battleTutorialController() {
        tutorialFlag               = false;
        tutorial2Flag              = false;
        tutorial3Flag              = false;
        tutorial4Flag              = false;
        tutorialTrailerFlag        = false;
        unitEndure                 = false;
        unitRevive                 = false;
        enemyEndure                = false;
        enemyDamageCut             = false;
        tutorialSkillFlag          = false;
        tutorialSkill2Flag         = false;
        tutorialSkill3Flag         = false;
        tutorialSkill4Flag         = false;
        tutorialAutoFlag           = false;
        tutorialAutoOffFlag        = false;
        tutoriarArena              = false;
        tutorialTransFlag          = false;
        tutorialForceSelectFlag    = false;
        tutorialAutoSaveOffFlag    = false;
        skillUse                   = false;
        unitTapInfoFlag            = false;
        unitTapInfoEndFlag         = false;
        unitTapInfoCheckFlag       = false;
        pieceSelectLimitFlag       = false;
        attackButtonFlag           = false;
        pieceCoverGrowFlag         = false;
        pieceCoverGrowRevFlag      = false;
        pieceCoverGrowAlphaVal     = 0.0f;
        tutorialForceSelectSkillUnitIndex = 0;
        selectPieceList.Clear();
    }

    
    // チュートリアル戦闘基本設定関数
    // _tutorialSeq         チュートリアルシーケンス番号
    public void setTutorial( int _tutorialSeq )
    {
        // Clears the mode flags first, so the branches below only need to set what differs for
        // this battle. A previous battle's mode cannot carry over.
        tutorialFlag               = false;
        tutorial2Flag              = false;
        tutorial3Flag              = false;
        tutorial4Flag              = false;
        tutorialTrailerFlag        = false;
        tutorialTransFlag          = false;
        unitEndure                 = false;
        unitRevive                 = false;
        enemyEndure                = false;
        enemyDamageCut             = false;
        tutorialAutoOffFlag        = false;
        tutorialForceSelectFlag    = false;
        tutorialAutoSaveOffFlag    = false;
        tutorialForceSelectSkillUnitIndex = 0;

        // Sequence ranges choose the first two modes. Up to 6 gives tutorialFlag with forced
        // selection and unit index 0, 7 to 26 gives tutorial2Flag with unit revive, and anything
        // above 26 falls through to the map checks. For example, sequence 12 sets tutorial2Flag,
        // unitRevive and tutorialAutoSaveOffFlag, with no forced selection.
        if( TutorialManager.Instance.IsTutorial == true ) {
            if( _tutorialSeq <= 6 ) {
                tutorialFlag            = true;
                tutorial2Flag           = false;
                tutorial3Flag           = false;
                tutorial4Flag           = false;
                unitEndure              = true;
                unitRevive              = false;
                enemyEndure             = false;
                tutorialForceSelectFlag = true;
                tutorialAutoSaveOffFlag = true;
                tutorialForceSelectSkillUnitIndex = 0;
            }
            else if( _tutorialSeq <= 26 ) {
                tutorialFlag            = false;
                tutorial2Flag           = true;
                tutorial3Flag           = false;
                tutorial4Flag           = false;
                unitEndure              = false;
                unitRevive              = true;
                enemyEndure             = false;
                tutorialAutoSaveOffFlag = true;
            }
        }

        // The map checks run only when neither sequence mode was chosen. checkTutorialAutoOn runs
        // on its own first, and the chain after it stops at the first match. A later
        // AutoButtonFlag assignment overrides the earlier one. Example: progress 3 with the
        // auto-button client flag unset sets the button true twice and raises tutorial4Flag.
        // Progress 11 with the auto-off flag unset fails AutoOn, then the AutoOff branch sets
        // tutorial5Flag and turns the button off.
        if( tutorialFlag == false && tutorial2Flag == false ) {
            if( checkTutorialAutoOn() == true ) {
                GameManager.instance.AutoButtonFlag = true;
            }
            if( checkTutorial3() == true ) {
                tutorialFlag   = false;
                tutorial2Flag  = false;
                tutorial3Flag  = true;
                tutorial4Flag  = false;
                unitEndure     = false;
                unitRevive     = false;
                enemyEndure    = false;
            }
            else if( checkTutorial4() == true ) {
                tutorialFlag   = false;
                tutorial2Flag  = false;
                tutorial3Flag  = false;
                tutorial4Flag  = true;
                unitEndure     = false;
                unitRevive     = false;
                enemyEndure    = false;
                tutorialAutoOffFlag = true;
                GameManager.instance.AutoButtonFlag = true;
            }
            else if( checkTutorialAutoOff() == true ) {
                tutorialFlag   = false;
                tutorial2Flag  = false;
                tutorial3Flag  = false;
                tutorial4Flag  = false;
                tutorial5Flag  = true;
                unitEndure     = false;
                unitRevive     = false;
                enemyEndure    = false;
                GameManager.instance.AutoButtonFlag = false;
            }
            else if( checkTutorialTrans() == true ) {
                tutorialFlag   = false;
                tutorial2Flag  = false;
                tutorial3Flag  = false;
                tutorial4Flag  = false;
            	tutorial5Flag  = false;
                tutorialTransFlag  = true;
                unitEndure     = true;
                unitRevive     = false;
                enemyEndure    = false;
                tutorialAutoOffFlag = true;
                tutorialForceSelectFlag    = true;
                tutorialAutoSaveOffFlag    = true;
                tutorialForceSelectSkillUnitIndex = 2;
                GameManager.instance.AutoButtonFlag = false;
            }
        }
    }



    // setTutorial下請け関数群    
    // ３戦目の最初の戦闘チェック関数
    private bool checkTutorial3()
    {
        return false;
    }

    // ４戦目の最初の戦闘チェック関数
    private bool checkTutorial4()
    {
        // Reads the progress of the map path stored under key 0. A null dictionary returns false,
        // but a missing key 0 makes the indexer throw KeyNotFoundException. The result is true
        // only when progress is exactly 3 and the auto-button client flag is not set.
        Dictionary<int, MapPath> mapPaths = WorldMapDataManager.Instance.MapPaths;
        if (mapPaths == null) {
            return false;
        }
        MapPath mapPath = mapPaths[0];
        if (mapPath.GetProgress() == 3)
        {
            bool flag = ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_AUTO_BUTTON);
            if (flag == false)
            {
                return true;
            }
        }
        return false;
    }
    
    // オート解除説明の戦闘を行うかチェック関数
    private bool checkTutorialAutoOff()
    {
        // Same lookup as checkTutorial4, but it needs progress of exactly 11 and tests the
        // auto-button-off client flag instead. Progress 10 or 12 returns false whatever the flag
        // holds.
        Dictionary<int, MapPath> mapPaths = WorldMapDataManager.Instance.MapPaths;
        if (mapPaths == null) {
            return false;
        }
        MapPath mapPath = mapPaths[0];
        if (mapPath.GetProgress() == 11)
        {
            bool flag = ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_AUTO_BUTTON_OFF);
            if (flag == false)
            {
                return true;
            }
        }
        return false;
    }

    // オートで戦闘する戦闘チェック関数
    private bool checkTutorialAutoOn()
    {
        // Returns true for any progress below 11, such as 0 through 10, with no client-flag test.
        // Whenever setTutorial reaches the map checks before progress 11, the auto button is
        // turned on.
        Dictionary<int, MapPath> mapPaths = WorldMapDataManager.Instance.MapPaths;
        if (mapPaths == null) {
            return false;
        }
        MapPath mapPath = mapPaths[0];
        if (mapPath.GetProgress() < 11)
        {
            return true;
        }
        return false;
    }

    // 変身スキルチュトリアル戦闘チェック関数
    private bool checkTutorialTrans()
    {
        // All four conditions must hold. The selected dungeon must equal the configured
        // transform-skill stage id. Because the checks are nested, each later TutorialManager call
        // runs only when the earlier ones pass.
        if( TutorialManager.Instance.NeedTransSkillTutorial() == true ) {
            if( GameManager.instance.SelectDungeonId == masterDataManager.Instance.transSkillTutorialStageId ) {
                if( TutorialManager.Instance.NeedTransTutorialMonster() == true ) {
                    if( TutorialManager.Instance.TransTutorialMonserCheck() == true ) {
                        return true;
                    }
                }
            }
        }
        return false;
    }



    // チュートリアル戦闘カーソル生成関数
    // _tutorialCursor  チュートリアル戦闘カーソル情報
    // _root            チュートリアル戦闘カーソル設定先オブジェクト
    public void setTutorialCursor( GameObject _tutorialCursor, GameObject _root )
    {
        // Reparents the cursor under _root and resets its local position and scale. Later
        // SetLocalX and SetLocalY calls are then relative to _root. The root is hidden until
        // setTutorialCursorAnime shows it, but the hand child stays active so it appears together
        // with the root.
        tutorialCursor                   = _tutorialCursor;
        tutorialCursor.transform.parent  = _root.transform;
        tutorialCursor.transform.localPosition = new Vector3( 0, 0, 0 );
        tutorialCursor.transform.localScale    = new Vector3( 1, 1, 1 );

        tutorialCursorTransform          = tutorialCursor.transform;
        tutorialCursor.SetActive( false );

        // The "hand" and "Tap" children must exist. FindChild returns null for a missing child,
        // and reading .gameObject from it then throws NullReferenceException.
        tutorialCursorHand               = tutorialCursorTransform.FindChild( "hand" ).gameObject;
        tutorialCursorHandTransform      = tutorialCursorHand.transform;
        tutorialCursorHand.SetActive( true );

        tutorialCursorTap                = tutorialCursorTransform.FindChild( "Tap" ).gameObject;
        tutorialCursorTapLabel           = tutorialCursorTap.GetComponent<UILabel>();
        tutorialCursorTap.SetActive( false );
    }


    // チュートリアル戦闘カーソル生成関数
    // _tutorialPieceCursor  チュートリアル戦闘カーソル情報
    public void setTutorialPieceCursor( GameObject _tutorialPieceCursor )
    {
        // Stores and hides the piece cursor. setTutorialPieceCursorAnime dereferences this
        // transform, so this method must run first.
        tutorialPieceCursor              = _tutorialPieceCursor;
        tutorialPieceCursorTransform     = tutorialPieceCursor.transform;
        tutorialPieceCursor.SetActive( false );
    }


    // チュートリアル戦闘カーソル生成関数
    // _tutorialPieceCursor  チュートリアル戦闘カーソル情報
    public void setTutorialPieceCursor2( GameObject _tutorialPieceCursor )
    {
        // Same as setTutorialPieceCursor, for the second piece cursor used by
        // setTutorialPieceCursor2Anime.
        tutorialPieceCursor2              = _tutorialPieceCursor;
        tutorialPieceCursor2Transform     = tutorialPieceCursor2.transform;
        tutorialPieceCursor2.SetActive( false );
    }


    // チュートリアル戦闘ピース選択設定関数
    // 説明１戦目の選択ピース選定情報
    public void setSelectPieceList1()
    {
        TUTORIAL_PIECE_TARGET _target;
        _target = new TUTORIAL_PIECE_TARGET();

        // Resets the index and clears the list, so the list holds exactly one step: pick cell
        // (5,1) and drop it on cell (1,2).
        selectPieceListCount = 0;
        selectPieceList.Clear();

        _target.selectPieceX  = 5;
        _target.selectPieceY  = 1;
        _target.targetPieceX  = 1;
        _target.targetPieceY  = 2;
        selectPieceList.Add( _target );
    }


    // チュートリアル戦闘ピース選択設定関数
    // 変身スキルチュトリアル戦閥１戦目の選択ピース選定情報
    public void setTransSelectPieceList()
    {
        TUTORIAL_PIECE_TARGET _target;
        _target = new TUTORIAL_PIECE_TARGET();

        // Same single-step setup for the transform-skill battle: pick cell (1,1) and drop it on
        // cell (4,3).
        selectPieceListCount = 0;
        selectPieceList.Clear();

        _target.selectPieceX  = 1;
        _target.selectPieceY  = 1;
        _target.targetPieceX  = 4;
        _target.targetPieceY  = 3;
        selectPieceList.Add( _target );
    }


    // チュートリアル戦闘ピースタップで設定された位置かチェック関数
    // _x                   X座標
    // _y                   Y座標
    // return True/False    True：OK False：NG
    public bool checkTutorialSelectPiece( int _x, int _y )
    {
        // Any cell is accepted when forcing is off, when the limit gate is off, or when the list
        // is empty. Otherwise only the current step's select cell passes. With setSelectPieceList1
        // loaded and both gates on, (5,1) returns true and (4,1) returns false.
        if( tutorialForceSelectFlag == false ) {
            return true;
        }
        else if( pieceSelectLimitFlag == false ) {
            return true;
        }
        else if( selectPieceList.Count <= 0 ) {
            return true;
        }

        if( selectPieceList[ selectPieceListCount ].selectPieceX == _x ) {
            if( selectPieceList[ selectPieceListCount ].selectPieceY == _y ) {
                return true;
            }
        }
        return false;
    }


    // チュートリアル戦闘ドロップで設定された位置かチェック関数
    // _x                   X座標
    // _y                   Y座標
    // return True/False    True：OK False：NG
    public bool checkTutorialDropPiece( int _x, int _y )
    {
        // Uses the same three gates as checkTutorialSelectPiece, then compares against the current
        // step's target cell. With setSelectPieceList1 loaded, only (1,2) is accepted as the drop.
        if( tutorialForceSelectFlag == false ) {
            return true;
        }
        else if( pieceSelectLimitFlag == false ) {
            return true;
        }
        else if( selectPieceList.Count <= 0 ) {
            return true;
        }

        if( selectPieceList[ selectPieceListCount ].targetPieceX == _x ) {
            if( selectPieceList[ selectPieceListCount ].targetPieceY == _y ) {
                return true;
            }
        }
        return false;
    }


   // チュートリアル戦闘カーソルアニメ設定関数
   // _baseX                 カーソル初期X座標
   // _baseY                 カーソル初期Y座標
   // _targetX               カーソル移動先X座標
   // _targetY               カーソル移動先Y座標
   // _cnt                   移動フレーム数
   // _startWait             移動前待機フレーム数
   // _endWait               移動後待機フレーム数
   // _label                 表示文字列の有無
   // _str                   表示文字列
    public void setTutorialCursorAnime( float _baseX, float _baseY, float _targetX, float _targetY, float _rotateZ, int _cnt, int _startWait, int _endWait, bool _label, string _str )
    {

        // The step per call is the distance divided by _cnt, using float division because the
        // numerator is a float. Example: base (0,0), target (100,-40) and _cnt 20 give a step of
        // (5,-2). A _cnt of 0 does not throw, but yields an infinite or NaN step.
        cursorPositionBaseX  = _baseX;
        cursorPositionBaseY  = _baseY;
        cursorPositionAddX   = (_targetX - _baseX) / _cnt;
        cursorPositionAddY   = (_targetY - _baseY) / _cnt;

        cursorPositionMoveX  = 0;
        cursorPositionMoveY  = 0;
        cursorAnimeCountMax  = _cnt;
        // Count and StartWait start full while EndWait starts at 0. The first cycle therefore
        // opens with the start pause, not the end pause.
        cursorAnimeCount     = cursorAnimeCountMax;
        cursorAnimeStartWaitMax = _startWait;
        cursorAnimeStartWait    = cursorAnimeStartWaitMax;
        cursorAnimeEndWaitMax   = _endWait;
        cursorAnimeEndWait      = 0;

        // Places the cursor at the base at once, so it does not show at a stale position during
        // the start pause.
        Util.SetLocalX( tutorialCursorTransform, cursorPositionBaseX );
        Util.SetLocalY( tutorialCursorTransform, cursorPositionBaseY );

        tutorialCursor.SetActive( true );

        // eulerAngles is the world rotation, so _rotateZ is absolute whatever the parent's
        // rotation. Only the hand is rotated, and it is reactivated in case it was hidden.
        tutorialCursorHandTransform.eulerAngles = new Vector3( 0.0f, 0.0f, _rotateZ );
        tutorialCursorHand.SetActive( true );
        // When the label is shown with a null _str, the label keeps its previous text.
        if( _label == true ) {
            tutorialCursorTap.SetActive( true );
            if( _str != null ) {
                tutorialCursorTapLabel.text = _str;
            }
        }
        else {
            tutorialCursorTap.SetActive( false );
        }

        cursorAnimeFlag      = true;
    }


    // チュートリアル戦闘カーソルアニメ強制終了関数
    public void endTutorialCursorAnime()
    {
        // Hiding the root also hides the hand and the label. Positions and counters are left as
        // they are, and the next setTutorialCursorAnime reloads all of them.
        tutorialCursor.SetActive( false );
        cursorAnimeFlag      = false;
    }


   // チュートリアル戦闘ドラッグカーソルアニメ設定関数
   // _baseX                 カーソル初期X座標
   // _baseY                 カーソル初期Y座標
   // _targetX               カーソル移動先X座標
   // _targetY               カーソル移動先Y座標
   // _cnt                   移動フレーム数
    public void setTutorialPieceCursorAnime( float _baseX, float _baseY, float _targetX, float _targetY, float _rotateZ, int _cnt )
    {

        // Uses the same step derivation as setTutorialCursorAnime. For example, a base of 10, a
        // target of 70 and _cnt 30 give a step of 2 per call.
        pieceCursorPositionBaseX  = _baseX;
        pieceCursorPositionBaseY  = _baseY;
        pieceCursorPositionAddX   = (_targetX - _baseX) / _cnt;
        pieceCursorPositionAddY   = (_targetY - _baseY) / _cnt;

        pieceCursorPositionMoveX  = 0;
        pieceCursorPositionMoveY  = 0;
        pieceCursorAnimeCountMax  = _cnt;
        pieceCursorAnimeCount     = pieceCursorAnimeCountMax;

        Util.SetLocalX( tutorialPieceCursorTransform, pieceCursorPositionBaseX );
        Util.SetLocalY( tutorialPieceCursorTransform, pieceCursorPositionBaseY );

        // The rotation here is applied to the piece cursor object itself, not to a child.
        tutorialPieceCursorTransform.eulerAngles = new Vector3( 0.0f, 0.0f, _rotateZ );

        tutorialPieceCursor.SetActive( true );

        pieceCursorAnimeFlag      = true;
    }


   // チュートリアル戦闘ドラッグカーソルアニメ設定関数
   // _baseX                 カーソル初期X座標
   // _baseY                 カーソル初期Y座標
   // _targetX               カーソル移動先X座標
   // _targetY               カーソル移動先Y座標
   // _cnt                   移動フレーム数
    public void setTutorialPieceCursor2Anime( float _baseX, float _baseY, float _targetX, float _targetY, float _rotateZ, int _cnt )
    {

        // Second piece cursor. It has its own step and counters, so both piece cursors can move
        // along different paths at once.
        pieceCursor2PositionBaseX  = _baseX;
        pieceCursor2PositionBaseY  = _baseY;
        pieceCursor2PositionAddX   = (_targetX - _baseX) / _cnt;
        pieceCursor2PositionAddY   = (_targetY - _baseY) / _cnt;

        pieceCursor2PositionMoveX  = 0;
        pieceCursor2PositionMoveY  = 0;
        pieceCursor2AnimeCountMax  = _cnt;
        pieceCursor2AnimeCount     = pieceCursor2AnimeCountMax;

        Util.SetLocalX( tutorialPieceCursor2Transform, pieceCursor2PositionBaseX );
        Util.SetLocalY( tutorialPieceCursor2Transform, pieceCursor2PositionBaseY );

        tutorialPieceCursor2Transform.eulerAngles = new Vector3( 0.0f, 0.0f, _rotateZ );

        tutorialPieceCursor2.SetActive( true );

        pieceCursor2AnimeFlag      = true;
    }


    // チュートリアル戦闘カーソルアニメ強制終了関数
    public void endTutorialPieceCursorAnime()
    {
        // Stops and hides both piece cursors together and clears both flags.
        tutorialPieceCursor.SetActive( false );
        tutorialPieceCursor2.SetActive( false );
        pieceCursorAnimeFlag      = false;
        pieceCursor2AnimeFlag     = false;
    }



    // チュートリアル戦闘カーソルアニメメイン関数
    public void cursorAnimeMain()
    {

        // Each call does exactly one thing, in this order: count down the start pause, or count
        // down the end pause, or advance the move. Example: with StartWait 10, cnt 20 and EndWait
        // 15, calls 1–10 pause, calls 11–30 move, calls 31–45 hold, and the cursor then snaps back
        // and waits again.
        if( cursorAnimeFlag == true ) {
            if( cursorAnimeStartWait > 0 ) {
                --cursorAnimeStartWait;
            }
            else if( cursorAnimeEndWait > 0 ) {
                --cursorAnimeEndWait;
                // When the end pause runs out, the cursor returns to the base and the start pause
                // reloads, so the cycle repeats. During the end pause the cursor holds its last
                // drawn position.
                if( cursorAnimeEndWait <= 0 ) {
                    Util.SetLocalX( tutorialCursorTransform, cursorPositionBaseX );
                    Util.SetLocalY( tutorialCursorTransform, cursorPositionBaseY );
                    cursorAnimeStartWait = cursorAnimeStartWaitMax;
                }
            }
            else {
                // Each position is drawn before the step is added, so the drawn offsets run from 0
                // to (cnt-1) steps. With cnt 20 and a step of 5, the last drawn offset is 95 of
                // 100.
                Util.SetLocalX( tutorialCursorTransform, cursorPositionBaseX + cursorPositionMoveX );
                Util.SetLocalY( tutorialCursorTransform, cursorPositionBaseY + cursorPositionMoveY );
                cursorPositionMoveX  += cursorPositionAddX;
                cursorPositionMoveY  += cursorPositionAddY;
                --cursorAnimeCount;
                // At the end of the move, the offset resets and the count reloads. If EndWaitMax
                // is 0, the next call moves again straight from the base with no start pause,
                // because StartWait only reloads in the end-pause branch.
                if( cursorAnimeCount <= 0 ) {
                    cursorPositionMoveX  = 0;
                    cursorPositionMoveY  = 0;
                    cursorAnimeCount     = cursorAnimeCountMax;
                    cursorAnimeEndWait   = cursorAnimeEndWaitMax;
                }
            }
        }

        // The piece cursor has no pauses. After cnt calls its offset resets, so the next call
        // draws the base again and the slide repeats right away.
        if( pieceCursorAnimeFlag == true ) {

            Util.SetLocalX( tutorialPieceCursorTransform, pieceCursorPositionBaseX + pieceCursorPositionMoveX );
            Util.SetLocalY( tutorialPieceCursorTransform, pieceCursorPositionBaseY + pieceCursorPositionMoveY );
            pieceCursorPositionMoveX  += pieceCursorPositionAddX;
            pieceCursorPositionMoveY  += pieceCursorPositionAddY;
            --pieceCursorAnimeCount;
            if( pieceCursorAnimeCount <= 0 ) {
                pieceCursorPositionMoveX  = 0;
                pieceCursorPositionMoveY  = 0;
                pieceCursorAnimeCount     = pieceCursorAnimeCountMax;
            }
        }

        // Same loop for the second piece cursor. Its counters are separate, so the two cursors can
        // have different lengths and fall out of step.
        if( pieceCursor2AnimeFlag == true ) {

            Util.SetLocalX( tutorialPieceCursor2Transform, pieceCursor2PositionBaseX + pieceCursor2PositionMoveX );
            Util.SetLocalY( tutorialPieceCursor2Transform, pieceCursor2PositionBaseY + pieceCursor2PositionMoveY );
            pieceCursor2PositionMoveX  += pieceCursor2PositionAddX;
            pieceCursor2PositionMoveY  += pieceCursor2PositionAddY;
            --pieceCursor2AnimeCount;
            if( pieceCursor2AnimeCount <= 0 ) {
                pieceCursor2PositionMoveX  = 0;
                pieceCursor2PositionMoveY  = 0;
                pieceCursor2AnimeCount     = pieceCursor2AnimeCountMax;
            }
        }

    }


    // チュートリアル戦闘ピース増加アニメメイン関数
    public void pieceGrowAnimeMain()
    {
        // The alpha moves 0.01 per call between 0.0 and 0.7, which is about 70 calls each way. It
        // is clamped at both ends because float accumulation does not land exactly on the bound.
        // Turning the flag off freezes the value wherever it stopped.
        if( pieceCoverGrowFlag == false ) {
            return;
        }

        if( pieceCoverGrowRevFlag ) {
            pieceCoverGrowAlphaVal -= 0.01f;
            if( pieceCoverGrowAlphaVal <= 0.0f ) {
                pieceCoverGrowAlphaVal = 0.0f;
                pieceCoverGrowRevFlag  = false;
            }
        }
        else {
            pieceCoverGrowAlphaVal += 0.01f;
            if( pieceCoverGrowAlphaVal >= 0.7f ) {
                pieceCoverGrowAlphaVal = 0.7f;
                pieceCoverGrowRevFlag  = true;
            }
        }
    }


    // チュートリアル戦闘固定ドロップ（説明戦闘）対象の
    // ドロップする色を返す。
    public gb2Puzzle._PZL_TYPE getTutorialPieceColor( int _x, int _y, int _turn )
    {
        // Turn 0 defines the whole 6-by-5 board, with x from 0 to 5 and y from 0 to 4. Turn 1
        // defines five cells. Any other turn or cell returns NONE. Example: (1,2) returns BLUE on
        // turn 0 and RED on turn 1, while (0,0) on turn 1 returns NONE.
        if( _turn == 0 ) {
            if( _x == 0 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 1 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 2 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 3 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 4 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 5 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 0 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 1 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 2 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 3 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 4 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 5 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 0 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 1 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 2 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 3 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 4 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 5 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 0 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 1 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 2 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 3 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 4 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 5 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 0 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 1 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 2 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 3 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 4 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 5 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
        }
        else if( _turn == 1 ) {
            // Turn 1 covers only these five cells in the lower-left area, and every other cell
            // falls through to NONE.
            if( _x == 1 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 1 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 0 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 1 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 2 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
        }

        return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
    }


    // チュートリアル戦闘固定ドロップ（操作説明１戦目）対象の
    // ドロップする色を返す。
    public gb2Puzzle._PZL_TYPE getTutorial2PieceColor( int _x, int _y, int _turn )
    {
        // Only turn 0 is defined, and all five listed cells are RED. For example, (0,2) returns
        // RED and (0,3) returns NONE, as does every cell on any other turn.
        if( _turn == 0 ) {
            if( _x == 0 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 1 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 1 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 2 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 4 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
        }

        return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
    }


    // チュートリアル戦闘固定ドロップ（オート説明）対象の
    // ドロップする色を返す。
    public gb2Puzzle._PZL_TYPE getAutoPlayPieceColor( int _x, int _y )
    {
        // There is no turn parameter, so the same table applies on every call. (0,0) and (5,0)
        // return NONE explicitly, which matches the fallback for cells off the board.
        if( _x == 0 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
        }
        else if ( _x == 1 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 2 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
        }
        else if ( _x == 3 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
        }
        else if ( _x == 4 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
        }
        else if ( _x == 5 && _y == 0 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
        }
        else if ( _x == 0 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 1 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
        }
        else if ( _x == 2 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 3 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 4 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 5 && _y == 1 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 0 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 1 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 2 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 3 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 4 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 5 && _y == 2 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 0 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 1 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 2 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 3 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 4 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 5 && _y == 3 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }
        else if ( _x == 0 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 1 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 2 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
        }
        else if ( _x == 3 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
        }
        else if ( _x == 4 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
        }
        else if ( _x == 5 && _y == 4 ) {
            return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
        }

        return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
    }


    // チュートリアル戦闘固定ドロップ（変身スキルチュトリアル説明）対象の
    // ドロップする色を返す。
    public gb2Puzzle._PZL_TYPE getTutorialTransPieceColor( int _x, int _y, int _turn )
    {
        // Turn 0 again fills the whole 6-by-5 board and turn 1 fills five cells. For example,
        // (4,3) returns RED on turn 0 and RED on turn 1, and (5,3) returns GREEN on turn 0 and
        // BLUE on turn 1.
        if( _turn == 0 ) {
            if( _x == 0 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 1 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 2 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 3 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 4 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 5 && _y == 0 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 0 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 1 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 2 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 3 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 4 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 5 && _y == 1 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 0 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 1 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 2 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 3 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 4 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 5 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 0 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 1 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 2 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 3 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 4 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 5 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 0 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 1 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 2 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 3 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
            }
            else if ( _x == 4 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
            }
            else if ( _x == 5 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
        }
        else if( _turn == 1 ) {
            if( _x == 4 && _y == 2 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
            }
            else if ( _x == 4 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 5 && _y == 3 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
            else if ( _x == 3 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
            }
            else if ( _x == 4 && _y == 4 ) {
                return gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
            }
        }
        return gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
    }


    public bool checkAutoPlayPieceColor( gb2Puzzle._PZL_TYPE _color, int _x, int _y )
    {
        // Compares the given colour with the auto-play table. Because the table returns NONE at
        // (0,0), (5,0) and every off-board cell, passing NONE there gives true. Example: (RED,4,1)
        // is true and (BLUE,4,1) is false.
        gb2Puzzle._PZL_TYPE col = getAutoPlayPieceColor( _x, _y );

        if( _color == col ) {
            return true;
        }

        return false;
    }


    // チュートリアルフラグに応じた
    // 「SceneLoadhandler」の
    // 前処理を実行する。
    public bool SceneLoadForTutorial( battleMain obj )
    {
        // tutorialFlag is checked first, so at most one branch runs. The method returns true only
        // if one did, and returns false with no side effects when both flags are off.
        bool flag = false;
        if( tutorialFlag == true ) {
            // The sequence is assigned before NextSequence, so the manager moves on from the
            // puzzle end step.
            TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_END;
            TutorialManager.Instance.NextSequence( null, false );
            flag = true;
        }
        else if( tutorial2Flag == true ) {
            TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_END;

            // The invite request is sent only when the retry gacha is available and no request has
            // been recorded. The record is set right after sending, so later calls skip it. The
            // gacha list request below is sent every time this branch runs.
            if( masterDataManager.Instance.isTwitterRetryGachaAvailable() && ( !masterDataManager.Instance.socialData.isReqdFriendInviteData ) )
            {
                APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_FRIEND_INVITE, obj, null, null, null, false);
                masterDataManager.Instance.socialData.isReqdFriendInviteData = true;
            }
            APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, obj, "gachaSuccess", "gachaError", null, false);
            flag = true;
        }
        return flag;
    }
}
