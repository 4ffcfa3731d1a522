/*
 * Models one cell of a match puzzle board: its type, its status condition, optional core
 * statistics, and every Unity object that draws it and its overlays. Setup methods such as
 * setPuzzle, setPuzzleDrop, the core setters and the gimmick setters write the data, start iTween
 * tweens and choose a _PZL_STATE. manager then advances that state each time it is called, using
 * Time.deltaTime timers or per-frame counters, and returns the piece to LIVE (or NONE after a
 * delete). The shared timer anmFrameCount, the sub-phase moveStep and the pending type changeColor
 * link each setup call to the later work in manager. The scene objects must be assigned before any
 * method that touches them runs.
 */
using System;
using UnityEngine;

public class gb2Puzzle
{
	/// <summary>
	/// Each value is sent to animationManager by setAnime; IDLE and NONE both stop the current
	/// animation.
	/// </summary>
	public enum _PIECE_ANIME_TYPE : int
	{
		_PIECE_ANIME_TYPE_NONE = 0,
		_PIECE_ANIME_TYPE_IDLE,				// アイドル
		_PIECE_ANIME_TYPE_ADVANCE,			// 前進
		_PIECE_ANIME_TYPE_COLLAPSE,			// 壊れる
		_PIECE_ANIME_TYPE_APPEAR,			// 出現
		_PIECE_ANIME_TYPE_DISAPPEAR,		// 消滅
		_PIECE_ANIME_TYPE_DAMAGE,			// ダメージ
	};

	/// <summary>
	/// Values 0 to 4 are the five drop colours. DROP_MAX is 5 and serves as the colour bound in
	/// setRotateColorChange, but it shares the value 5 with ENEMY_CORE_ATTACK, so any test against
	/// DROP_MAX also matches enemy attack cores.
	/// </summary>
	public enum _PZL_TYPE : int
	{
		_PZL_TYPE_NONE = -1,
		_PZL_TYPE_RED = 0,
		_PZL_TYPE_BLUE = 1,
		_PZL_TYPE_GREEN = 2,
		_PZL_TYPE_YELLOW = 3,
		_PZL_TYPE_PURPLE = 4,
		/// <summary>
		/// Same numeric value as the next member; the two names are interchangeable in comparisons.
		/// </summary>
		_PZL_TYPE_DROP_MAX = 5,
		_PZL_TYPE_ENEMY_CORE_ATTACK = 5,
		_PZL_TYPE_ENEMY_CORE_BARRIER = 6,
		_PZL_TYPE_ENEMY_CORE_HEAL = 7,
		_PZL_TYPE_ENEMY_CORE_SILENCE = 8,
		_PZL_TYPE_SP_BROKEN = 9,
		_PZL_TYPE_ENEMY_CORE_COLOR_SEALED = 10,
		_PZL_TYPE_ENEMY_CORE_COLOR_CHANGE = 11,
		_PZL_TYPE_ENEMY_CORE_ROCK = 12,
		_PZL_TYPE_PLAYER_CORE_ATTACK = 13,
		_PZL_TYPE_PLAYER_CORE_BARRIER = 14,
		_PZL_TYPE_PLAYER_CORE_HEAL = 15,
		_PZL_TYPE_PLAYER_CORE_COLOR_SEALED = 16,

		_PZL_TYPE_VOLCANO = 17,
		_PZL_TYPE_MUSHROOM = 18,
		_PZL_TYPE_BOOK = 19,

		_PZL_TYPE_MAX = 20,
	}

	/// <summary>
	/// States handled by manager. NONE and LIVE have no case there, so a piece in either state is
	/// not advanced.
	/// </summary>
	public enum _PZL_STATE : int
	{
		_PZL_STATE_NONE = 0,
		_PZL_STATE_DROP,
		_PZL_STATE_DROP_FALL,
		_PZL_STATE_LIVE,

		_PZL_STATE_MOVE,
		_PZL_STATE_CHANGE_MOVE,
		_PZL_STATE_COLOR_CHANGE,
		_PZL_STATE_DELETE,
		_PZL_STATE_CHANGE_DROP,
		_PZL_STATE_DRAG,
		_PZL_STATE_CHANGE_BLOCK,
		_PZL_STATE_REFRESH,
		_PZL_STATE_FLOOR_CHANGE,
		_PZL_STATE_CLEAR_MOVE,

		_PZL_STATE_FLOOR_BOARD_GIMMICK_MOVE,

		_PZL_STATE_WAIT,
	}

	/// <summary>
	/// Only NORMAL and FREEZE are tested in this class: setup paths reset the condition to NORMAL,
	/// and FREEZE blocks the advance animation.
	/// </summary>
	public enum _PIECE_CONDITION : int
	{
		_PIECE_CONDITION_NORMAL = 0,		// 正常
		_PIECE_CONDITION_POISON,			// 毒
		_PIECE_CONDITION_BRAINWASHING,		// 洗脳
		_PIECE_CONDITION_PARALYSIS,			// 麻痺
		_PIECE_CONDITION_FREEZE,			// 氷結
		_PIECE_CONDITION_WHIRLWIND,			// 竜巻
		_PIECE_CONDITION_CURSE,				// 呪縛
	}

	/// <summary>
	/// Per-cell data for floor-board gimmicks. turn is counted down by turnEnd; type picks a sprite
	/// variant (0 or 1 for mushroom and book); the other fields are filled by setVolcano,
	/// setMushroom and setGimmickBook.
	/// </summary>
	public struct PIECE_FLOOR_BOARD_GIMMICK_INFO
	{
		public int turn;

		public int type;

		public int maxTurn;

		public int resultAttribute;

		public int val;

		public int subVal;
	}

	/// <summary>
	/// Current phase that manager acts on; most setup methods end by writing it.
	/// </summary>
	public gb2Puzzle._PZL_STATE state = gb2Puzzle._PZL_STATE._PZL_STATE_NONE;
	/// <summary>
	/// Passed into every sprite-name lookup, so it must be changed together with a sprite refresh;
	/// setPuzzleType and setColorChange do both.
	/// </summary>
	public gb2Puzzle._PZL_TYPE type = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;				// タイプ
	public gb2Puzzle._PIECE_CONDITION conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL;

	public GameObject conditionEffectObj = null;

	/// <summary>
	/// conditionPoint and conditionTurn are zeroed whenever conditionType is reset to NORMAL.
	/// </summary>
	public int conditionPoint = 0;
	public int conditionTurn = 0;
	public int coreEnemyId;

	/// <summary>
	/// Written by updateObjectPosition with the condition effect's world Y after it is moved onto
	/// the piece.
	/// </summary>
	public float conditionBasePositionY = 0;

	public bool stateDarkness = false;
	public bool m_selectMoveFlag = false;

	public const float _PUZZLE_SCALE_X = 1.0f;									// マーキングの倍率（横）
	public const float _PUZZLE_SCALE_Y = 1.0f;									// マーキングの倍率（縦）
	public const float _PUZZLE_SCALE_Z = 1.0f;									// マーキングの倍率（深度）
	public const float _DARKNESS_PIECE_COLOR = 0.117f;
	public bool scaleChangeFlag;
	public int scaleCount;															// スケール返還カウンタ
	/// <summary>
	/// dPosition is the logical slot position; setData and dragRelease snap puzzleObj back to it,
	/// and the MOVE and DROP states step it toward nPosition.
	/// </summary>
	public Vector3 dPosition = new Vector3(0.0f, 0.0f, 0.0f);					// 現在表示されている座標
	public Vector3 nPosition = new Vector3(0.0f, 0.0f, 0.0f);					// 目的座標
	/// <summary>
	/// dScale, nScale and addScale drive the per-frame scale step in manager while scaleChangeFlag
	/// is set: addScale is added each frame for scaleCount frames, then nScale is applied. Example:
	/// dScale x 1.0, addScale x 0.1, scaleCount 5 gives 1.1 to 1.5, then nScale.
	/// </summary>
	public Vector3 dScale;															// 表示倍率
	public Vector3 nScale;															// 目標倍率

	public Vector3 addScale;														// スケール変化用加算値
	public Vector3 localScale = new Vector3(0.0f, 0.0f, 0.0f);					// スケール
	public Vector3 baseLocalScale = new Vector3(0.0f, 0.0f, 0.0f);				// ベーススケール

	/// <summary>
	/// Uniform scale written to puzzleObj by the setup and move methods; obj keeps its own
	/// localScale on top of it.
	/// </summary>
	public float baseScale;

	public GameObject puzzleObj = null;
	public GameObject animeObj = null;											
	public GameObject obj = null;												
	public GameObject shadowObj = null;
	public GameObject hpGaugeObj = null;		
	public GameObject hpGaugeBarObj;
	public GameObject silenceObj = null;
	public GameObject changeColorBaseObj = null;
	public GameObject changeColorObj = null;					// 属性変化表示
	public GameObject sealedColorObj = null;					// 属性変化表示
	public GameObject bookOpenColorObj = null;					// 属性変化表示
	public GameObject bookCloseColorObj = null;					// 属性変化表示
	public GameObject coreLvParentObj = null;										// コアレベルの親アイコン
	/// <summary>
	/// One icon per level; setCoreLevelIcon shows the first lv entries, so the array length must be
	/// _CORE_LV_MAX.
	/// </summary>
	public GameObject[] coreLvObj = new GameObject[_CORE_LV_MAX] {null, null, null, null, null};	// コアレベルアイコン
	public GameObject coreLvAuraObj = null;											// コアレベルのオーラアイコン
	public UISprite sprite = null;												// スプライト
	public UISprite changeColorBaseSprite;
	public UISprite changeColorSprite;
	public UISprite sealedColorSprite;
	public UISprite bookOpenColorSprite;
	public UISprite bookCloseColorSprite;
	public GameObject pieceCoverObj = null;
	public UISprite pieceCoverSprite;

	/// <summary>
	/// Frame count for the MOVE state; move is subtracted from dPosition once per manager call
	/// until this reaches zero.
	/// </summary>
	public int moveCount;														// 移動にかかるフレーム数
	public Vector2 move;														// 移動ベクトル

	/// <summary>
	/// Sub-phase for the multi-step DROP, DELETE and CHANGE_BLOCK states; every method that enters
	/// one of those states resets it to 0.
	/// </summary>
	private int moveStep = 0;

	public const int _CORE_LV_MAX = 5;													// コア表示レベル

	/// <summary>
	/// Seconds remaining in the current timed state, reduced by Time.deltaTime in manager; reused
	/// by almost every state, so entering a new state overwrites any pending timer.
	/// </summary>
	private float anmFrameCount;												// アニメーション用フレームカウント

	/// <summary>
	/// Countdown for the four-frame back-sprite loop in moveAnimation; zeroing it makes the next
	/// call switch frames at once.
	/// </summary>
	private float moveAnmFrameCount;											// 移動アニメーション用フレームカウント

	/// <summary>
	/// Type to apply later: COLOR_CHANGE, CHANGE_BLOCK and REFRESH copy it into type when their
	/// timer runs out.
	/// </summary>
	private gb2Puzzle._PZL_TYPE changeColor;

	/// <summary>
	/// Set by setPuzzleDrop so the DROP state shows obj, plays the appear animation and fades alpha
	/// in; cleared when the drop lands.
	/// </summary>
	private bool puzzleDropFlg;													// ドロップしているか
	/// <summary>
	/// Once set by setClearMove, manager keeps calling moveAnimation after the state switch; the
	/// constructor is the only place in this class that clears it.
	/// </summary>
	private bool clearMoveFlg;													// クリア時に動かすか

	public int coreLife;
	public int coreDamage;
	public int coreLifeMax;														// ライフ

	public int corePoint;
	public int coreAttribute;
	public bool coreFirstFlag;													// ドロップ位置を自分にするか1回目
	public int coreChangeAttributeBaseType;
	public int coreChangeAttributeType;
	public gb2Puzzle._PZL_TYPE coreSealedAttributeType;
	public bool corePlayerFlag;
	/// <summary>
	/// Stored by setDropMove and cleared when the MOVE state ends; nothing else in this class reads
	/// it.
	/// </summary>
	private bool dropAnime = false;												// 落下アニメがあるか

	public GameObject pieceMagicSquareObj = null;								// マジックサークルのエフェクト
	public Transform pieceMagicSquareTransform = null;							// マジックサークルのTransform
	/// <summary>
	/// manager counts this down and hides the magic circle when it passes zero; nothing in this
	/// class sets it above zero.
	/// </summary>
	private float pieceMagicSquareTime;											// マジックサークルの表示時間

	/// <summary>
	/// Base sprite depth from setDepth; drag, swap and delete motions add 19 or 20 to draw above
	/// neighbours, and the core-level aura is drawn at one below.
	/// </summary>
	private int puzzleDepth;													// デプス

	public bool puzzleMatch = false;											// マッチフラグ（スプライト変更用）
	public bool puzzleSkillMatch = false;										// スキルマッチフラグ（スキル発動マスか）
	public GameObject skillMatchEffectObj = null;								// スキルマッチ時のエフェクト

	public int pieceAnime;
	/// <summary>
	/// Set by setDeleteAnimeWait when no charge is wanted, so DELETE step 0 does not replay the
	/// disappear animation that was already started.
	/// </summary>
	private bool pieceNoCharge;

	public PieceAnimationManager animationManager;

	public int m_freezeUserId;

	public int m_freezeAttribute;

	public GameObject m_floorBoardGimmickEffectObj = null;

	public PIECE_FLOOR_BOARD_GIMMICK_INFO m_floorBoardGimmickInfo = new PIECE_FLOOR_BOARD_GIMMICK_INFO();

	public bool m_floorBoardGimmickTarget = false;

	/** コンストラクタ */
	public gb2Puzzle()
	{
		// Constructor: puts every logical field into a neutral state. Scene objects stay null and
		// must be assigned before any drawing method runs.
		state = gb2Puzzle._PZL_STATE._PZL_STATE_NONE;
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
		conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL;
		conditionEffectObj = null;
		conditionPoint = 0;
		conditionTurn = 0;
		stateDarkness = false;

		m_selectMoveFlag = false;

		skillMatchEffectObj = null;

		dPosition = new Vector3(0.0f, 0.0f, 0.0f);
		nPosition = new Vector3(0.0f, 0.0f, 0.0f);
		localScale = new Vector3(0.0f, 0.0f, 0.0f);
		baseLocalScale = new Vector3(0.0f, 0.0f, 0.0f);
		puzzleObj = null;
		animeObj = null;
		obj = null;
		sprite = null;
		moveCount = 0;
		move = new Vector2(0.0f, 0.0f);
		puzzleDropFlg = false;
		clearMoveFlg = false;
		coreLife = 0;
		coreLifeMax = 0;
		corePoint = 0;
		coreAttribute = 0;
		coreFirstFlag = false;
		coreChangeAttributeBaseType = 0;
		coreChangeAttributeType = 0;
		coreSealedAttributeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
		corePlayerFlag = false;
		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
		dropAnime = false;
		puzzleDepth = 0;
		puzzleMatch = false;
		puzzleSkillMatch = false;
		scaleChangeFlag = false;
		scaleCount = 0;
		dScale = new Vector3(0.0f, 0.0f, 0.0f);
		nScale = new Vector3(0.0f, 0.0f, 0.0f);
		addScale = new Vector3(0.0f, 0.0f, 0.0f);

		conditionBasePositionY = 0.0f;

		m_freezeUserId = 0;

		m_freezeAttribute = 0;

		m_floorBoardGimmickInfo.turn = 0;

		m_floorBoardGimmickInfo.maxTurn = 0;

		m_floorBoardGimmickInfo.resultAttribute = 0;

		m_floorBoardGimmickInfo.val = 0;

		m_floorBoardGimmickInfo.subVal = 0;

		m_floorBoardGimmickEffectObj = null;

		m_floorBoardGimmickTarget = false;
	}

	/**
	 * マジックサークルのエフェクト設定
	 */
	public void setPieceMagicSquareEffect(GameObject _effect, GameObject _root)
	{
		// The magic circle is re-parented under _root and hidden; setPuzzleDrop later positions
		// and activates it through the cached transform, so this must run first.
		pieceMagicSquareObj = _effect;
		pieceMagicSquareTransform = pieceMagicSquareObj.transform;
		pieceMagicSquareTransform.parent = _root.transform;

		pieceMagicSquareObj.SetActive(false);
	}

	/**
	 * マッチ時エフェクト設定
	 */
	public void setSkillMatchEffect(GameObject _effect, GameObject _root)
	{
		// Must be called before changeSkillMatch or updateObjectPosition move the effect; the
		// effect starts hidden.
		skillMatchEffectObj = _effect;
		skillMatchEffectObj.transform.parent = _root.transform;
		
		skillMatchEffectObj.SetActive(false);
	}

	/// <summary>
	/// A null effect is ignored and the field keeps its old value; the fairy move methods test the
	/// field for null before using it.
	/// </summary>
	public void setFloorBoardGimmickEffect(GameObject _effect, GameObject _root)
	{
		if (_effect == null) {
			return;
		}

		m_floorBoardGimmickEffectObj = _effect;
		m_floorBoardGimmickEffectObj.transform.parent = _root.transform;

		m_floorBoardGimmickEffectObj.SetActive(false);
	}

	/**
	 * ローカル座標を取得
	 * @return Vector2() 表示位置
	 */
	public Vector2 getLocalPos()
	{
		// Drops z from the local position; the tween targets in this class use these x and y
		// values.
		return (Vector2)puzzleObj.transform.localPosition;
	}
	/**
	 * ワールド座標を取得
	 * @return Vector2() 表示位置
	 */
	public Vector2 getWorldPos()
	{
		// World position without z, used to place the skill-match and condition effects over the
		// piece.
		return (Vector2)puzzleObj.transform.position;
	}

	/**
	 * パズルオブジェクトデーター設定
	 */
	public void setData()
	{
		// Resets the piece to its resting look: stops tweens, sets unit scale, shows the normal
		// unmatched sprite, snaps puzzleObj to dPosition, hides the HP gauge, stops the animation
		// and clears darkness. Callers must set dPosition and type first. Gimmick turn, maxTurn,
		// resultAttribute, val and subVal are zeroed here but the gimmick type is kept, so setters
		// that need those values must write them after this call.
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		localScale.x = _PUZZLE_SCALE_X;
		localScale.y = _PUZZLE_SCALE_Y;
		localScale.z = _PUZZLE_SCALE_Z;

		baseLocalScale.x = localScale.x;
		baseLocalScale.y = localScale.y;
		baseLocalScale.z = localScale.z;

		// Vector3 is a struct, so dScale and nScale get their own copies of localScale.
		this.dScale = this.localScale;
		this.nScale = this.localScale;
		this.scaleChangeFlag = false;
		this.scaleCount = 0;

		puzzleMatch = false;
		// The sprite is chosen with puzzleMatch already false so the resting sprite is shown.
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
		sprite.enabled = true;
		puzzleSkillMatch = false;

		animeObj.transform.localPosition = new Vector3(0, 0, 0);
		animeObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		puzzleObj.transform.localPosition = dPosition;
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.localScale = localScale;
		obj.GetComponent<UISprite>().depth = puzzleDepth;
		obj.GetComponent<UISprite>().alpha = 1.0f;
		obj.SetActive(true);
		// The gauge is hidden here; core setters re-enable it after calling setData.
		hpGaugeObj.SetActive(false);

		puzzleDropFlg = false;
		dropAnime = false;

		// NONE stops animationManager, clearing any animation left over from the cell's previous
		// content.
		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_NONE);

		refreshDarkness();

		m_floorBoardGimmickInfo.turn = 0;

		m_floorBoardGimmickInfo.maxTurn = 0;

		m_floorBoardGimmickInfo.resultAttribute = 0;

		m_floorBoardGimmickInfo.val = 0;

		m_floorBoardGimmickInfo.subVal = 0;

		m_selectMoveFlag = false;
	}

	/**
	 * パズルオブジェクトを表示する
	 * @param _type		タイプ
	 * @param _x		表示位置（横）
	 * @param _y		表示位置（縦）
	 * @param _scale	表示倍率
	 */
	public void setPuzzle(gb2Puzzle._PZL_TYPE _type, float _x, float _y, float _scale)
	{
		// Places a new piece instantly: resets condition and pending colour, then setData snaps it
		// to (_x, _y). changeFloorMove then starts the FLOOR_CHANGE back-sprite loop, so the piece
		// is not LIVE until changeFloorMoveEnd or floorMoveEnd runs.
		type = _type;
		conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL;
		conditionPoint = 0;
		conditionTurn = 0;

		dPosition.x = _x;
		dPosition.y = _y;
		nPosition.x = _x;
		nPosition.y = _y;

		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
		dropAnime = false;
		setData();

		// Applied after setData, which does not touch puzzleObj's scale.
		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);

		changeFloorMove();
	}

	/**
	 * パズルオブジェクトドロップ時のデーター初期化
	 * @param _type		タイプ
	 * @param _x		初期表示位置（横）
	 * @param _y		初期表示位置（縦）
	 * @param _scale	初期表示倍率
	 */
	private void initPuzzleDropData(gb2Puzzle._PZL_TYPE _type, float _x, float _y, float _scale)
	{
		// Shared setup for both drop entry points: sets type and position, resets timers, move
		// vector and moveStep, then setData. move is zeroed so the DROP state stays in place until
		// setDropMove supplies a vector.
		type = _type;
		conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL;
		conditionPoint = 0;
		conditionTurn = 0;

		dPosition.x = _x;
		dPosition.y = _y;
		puzzleObj.transform.localPosition = dPosition;
		nPosition.x = _x;
		nPosition.y = _y;
		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
		moveStep = 0;
		dropAnime = false;
		setData();
		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);

		move.x = 0.0f;
		move.y = 0.0f;
		anmFrameCount = 0.0f;
		moveAnmFrameCount = 0.0f;

		m_selectMoveFlag = false;
	}

	/**
	 * パズルオブジェクトドロップ表示
	 * @param _type		タイプ
	 * @param _x		初期表示位置（横）
	 * @param _y		初期表示位置（縦）
	 * @param _scale	初期表示倍率
	 * @param _wait		表示待ち時間
	 */
	public void setPuzzleDrop(gb2Puzzle._PZL_TYPE _type, float _x, float _y, float _scale, int _wait)
	{
		// Order matters: setData inside initPuzzleDropData clears puzzleDropFlg, so the flag is
		// set only after that call. obj stays hidden until DROP step 0 waits 0.15 s (0.5 * 0.3),
		// then shows it with the appear animation.
		initPuzzleDropData(_type, _x, _y, _scale);
		obj.SetActive(false);
		puzzleDropFlg = true;

		// Moves the magic circle under the piece's world position, slightly raised, and restarts
		// its particles from empty.
		Util.SetX(pieceMagicSquareTransform, puzzleObj.transform.position.x);
		Util.SetY(pieceMagicSquareTransform, puzzleObj.transform.position.y + 0.01f);
		pieceMagicSquareObj.particleSystem.Stop();
		pieceMagicSquareObj.particleSystem.Clear();
		pieceMagicSquareObj.SetActive(true);

		anmFrameCount = (0.5f * 0.3f);
		state = gb2Puzzle._PZL_STATE._PZL_STATE_DROP;
	}
	/**
	 * パズルオブジェクトドロップ表示（落ちる演出）
	 * @param _type		タイプ
	 * @param _x		初期表示位置（横）
	 * @param _y		初期表示位置（縦）
	 * @param _scale	初期表示倍率
	 * @param _obj		iTween表示オブジェクト
	 */
	public void setPuzzleDropFall(gb2Puzzle._PZL_TYPE _type, float _x, float _y, float _scale, GameObject _obj)
	{
		// Drops a visible piece from above: raised 120 units, then tweened back to its slot over
		// 0.3 s after a 0.1 s delay while its scale bounces from 1.8x down to normal. The scale
		// tween calls finishPuzzleDropFall on _obj when done.
		initPuzzleDropData(_type, _x, _y, _scale);
		obj.SetActive(true);

		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		// After this raise, getLocalPos().y - 120 in the next line equals the original slot y, so
		// the tween ends back in the slot.
		Util.SetLocalY(puzzleObj.transform, getLocalPos().y + 120.0f);
		iTween.MoveTo(puzzleObj, iTween.Hash("y", getLocalPos().y - 120.0f, "time", 0.3f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
		obj.transform.localScale = new Vector3(localScale.x * 1.8f, localScale.y * 1.8f, localScale.z);
		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x, "y", localScale.y, "islocal", true, "time", 0.3f, "delay", 0.1f, "oncomplete", "finishPuzzleDropFall", "oncompletetarget", _obj, "easetype", iTween.EaseType.easeOutBounce));

		// 0.5 s timer covers the 0.1 s delay plus 0.3 s tween before DROP_FALL returns the piece
		// to LIVE.
		anmFrameCount = (0.5f * 1.0f);
		state = gb2Puzzle._PZL_STATE._PZL_STATE_DROP_FALL;
	}

	/// <summary>
	/// ピースの見た目のタイプを設定。
	/// </summary>
	/// <param name="_type">Type.</param>
	public void setPuzzleType(gb2Puzzle._PZL_TYPE _type)
	{
		// Changes only type and sprite; state, condition and overlays are left as they are.
		type = _type;
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/// <summary>
	/// Repositions and rescales to a saved layout through setData without changing type, condition
	/// or state.
	/// </summary>
	public void updatePuzzleAutoSaveData(float _x, float _y, float _scale)
	{
		dPosition.x = _x;
		dPosition.y = _y;
		nPosition.x = _x;
		nPosition.y = _y;
		setData();
		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);
	}

	/**
	 * 敵コア設定（攻撃）
	 * @param _life		ライフ
	 * @param _enemyId	敵ID
	 * @param _point	効果値
	 * @param _coreLvVal	コアレベルの基準値
	 */
	public void setEnemyCoreAttack(int _life, int _enemyId, int _point, int _coreLvVal)
	{
		// Builds an enemy attack core: overlays off, full life, then setData. setData hides the HP
		// gauge, so the gauge is shown and filled only afterwards. statusRefresh redraws the
		// sprite with the new type and a normal condition, and setCoreLevelIcon sets the level
		// icons from _coreLvVal and corePoint.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ATTACK;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		
		coreEnemyId = _enemyId;
		corePoint = _point;
		coreFirstFlag = true;
		setData();

		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIcon(_coreLvVal);
	}
	/**
	 * 敵コア設定（バリア）
	 * @param _life		ライフ
	 * @param _enemyId	敵ID
	 * @param _point	効果値
	 * @param _coreLvVal	コアレベルの基準値
	 */
	public void setEnemyCoreBarrier(int _life, int _enemyId, int _point, int _coreLvVal)
	{
		// Same sequence as the attack core. corePoint is used as the level value directly in
		// getCorePieceLevel for this type.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		
		coreEnemyId = _enemyId;
		corePoint = _point;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIcon(_coreLvVal);
	}
	/**
	 * 敵コア設定（回復）
	 * @param _life		ライフ
	 * @param _enemyId	敵ID
	 * @param _point	効果値
	 * @param _coreLvVal	コアレベルの基準値
	 */
	public void setEnemyCoreHeal(int _life, int _enemyId, int _point, int _coreLvVal)
	{
		// Same sequence as the attack core; the level comes from _coreLvVal * corePoint / 100.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		
		coreEnemyId = _enemyId;
		corePoint = _point;
		coreFirstFlag = true;
		setData();

		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIcon(_coreLvVal);
	}
	/**
	 * 敵コア設定（サイレンス）
	 * @param _life		ライフ
	 * @param _enemyId	敵ID
	 * @param _attribute	属性
	 */
	public void setEnemyCoreSilence(int _life, int _enemyId, int _attribute)
	{
		// Silence cores carry an attribute instead of a point value and never show level icons.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		
		coreEnemyId = _enemyId;
		corePoint = 0;
		coreAttribute = _attribute;
		coreFirstFlag = true;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();
	}
	/**
	 * 敵コア設定（色変化）
	 * @param _life				ライフ
	 * @param _enemyId			敵ID
	 * @param _attribute		夫婦コア属性
	 * @param _point			効果値
	 */
	public void setEnemyCoreColorSealed(int _life, int _enemyId, gb2Puzzle._PZL_TYPE _attribute, int _point)
	{
		// The sealed attribute is stored in coreSealedAttributeType; the sealed-colour overlay is
		// shown last because coreObjectOff at the start hid it.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		coreEnemyId = _enemyId;
		corePoint = _point;
		coreAttribute = 0;		// this.coreSealedAttributeTypeを使用するので不要
		coreSealedAttributeType = _attribute;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();

		sealedColorSprite.spriteName = GameBattle2Constant.instance.getCoreSealedColorSpriteName((int)coreSealedAttributeType);
        sealedColorObj.SetActive(true);
	}

	/**
	 * 敵コア設定（色変更）
	 * @param _life			ライフ
	 * @param _enemyId		敵ID
	 */
	public void setEnemyCoreColorChange(int _life, int _enemyId, int _baseAttribute, int _changeAttribute, Color _baseColor, Color _changeColor)
    {
		// Stores the base and change attributes and tints the two overlays with the given colours;
		// both overlays are re-enabled after coreObjectOff and setData.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		coreEnemyId = _enemyId;
		corePoint = 0;
		coreAttribute = 0;
		coreChangeAttributeBaseType = _baseAttribute;
        coreChangeAttributeType = _changeAttribute;
        coreFirstFlag = true;
		setData();

		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
        setCoreLevelIconClear();

        changeColorBaseSprite.color = _baseColor;
        changeColorBaseObj.SetActive(true);

        changeColorSprite.color = _changeColor;
        changeColorObj.SetActive(true);
    }

	/**
	 * 敵コア設定（岩石）
	 * @param _life		ライフ
	 * @param _enemyId	敵ID
	 */
	public void setEnemyCoreRock(int _life, int _enemyId)
	{
		// Rock cores carry only life and enemy id; corePoint and coreAttribute are zeroed.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		coreEnemyId = _enemyId;
		corePoint = 0;
		coreAttribute = 0;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();
	}
	/**
	 * プレイヤーコア設定（攻撃）
	 * @param _life		ライフ
	 * @param _point	効果値
	 */
	public void setPlayerCoreAttack(int _life, int _point, bool _player)
	{
		// Player cores take a side flag instead of an enemy id; checkPlayerCoreMove compares
		// against that flag. Level icons are always cleared for player cores.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		corePoint = _point;
		corePlayerFlag = _player;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();
	}
	/**
	 * プレイヤーコア設定（バリア）
	 * @param _life		ライフ
	 * @param _point	効果値
	 */
	public void setPlayerCoreBarrier(int _life, int _point, bool _player)
	{
		// Same sequence as setPlayerCoreAttack with the barrier type.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		corePoint = _point;
		corePlayerFlag = _player;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();
	}
	/**
	 * プレイヤーコア設定（回復）
	 * @param _life		ライフ
	 * @param _point	効果値
	 */
	public void setPlayerCoreHeal(int _life, int _point, bool _player)
	{
		// Same sequence as setPlayerCoreAttack with the heal type.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		corePoint = _point;
		corePlayerFlag = _player;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();
	}
	/**
	 * プレイヤーコア設定（色変化）
	 * @param _life		ライフ
	 * @param _attribute		夫婦コア属性
	 * @param _point	効果値
	 */
	public void setPlayerCoreColorSealed(int _life, gb2Puzzle._PZL_TYPE _attribute, int _point, bool _player)
	{
		// Like the enemy sealed core, but with a side flag and no enemy id; the sealed-colour
		// overlay is enabled last.
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED;
		coreLifeMax = _life;
		coreLife = coreLifeMax;
		corePoint = _point;
		coreAttribute = 0;		// this.coreSealedAttributeTypeを使用するので不要
		coreSealedAttributeType = _attribute;
		corePlayerFlag = _player;
		coreFirstFlag = false;
		setData();
		
		hpGaugeObj.SetActive(true);
		hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		statusRefresh();
		setCoreLevelIconClear();

		sealedColorSprite.spriteName = GameBattle2Constant.instance.getCoreSealedColorSpriteName((int)coreSealedAttributeType);
        sealedColorObj.SetActive(true);
    }

	/**
	 * コアにダメージをあたえる
	 * @param _damage		ダメージ
	 */
	public void damageCore(int _damage)
	{
		// Life is clamped at 0, so damage past zero is not counted. Example: max 200, life 200,
		// damage 50 leaves 150 and scales the gauge bar to 0.75 on x. A max of 0 or less empties
		// the bar instead of dividing by zero.
		coreLife -= _damage;
		if (coreLife < 0) coreLife = 0;

		if (coreLifeMax > 0) {
			float _val = ((float)coreLife / (float)coreLifeMax);
			hpGaugeBarObj.transform.localScale = new Vector3(_val, 1.0f, 1.0f);
		} else {
			hpGaugeBarObj.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		}

		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_DAMAGE);
	}

	/**
	 * コアが受けたダメージを取得
	 * @return Int ダメージ
	 */
	public int getDamage()
	{
		// Damage taken so far is max minus current life; with the example above it is 50.
		int _dmg = coreLifeMax - coreLife;
		return _dmg;
	}

	/// <summary>
	/// Maps a core's effect size to a level from 1 to 5 using the four ascending thresholds from
	/// master data; an empty table gives 0, which makes setCoreLevelIcon show nothing. Attack cores
	/// (matched here through DROP_MAX) and heal cores use _coreLvVal * corePoint / 100 in integer
	/// arithmetic, and barrier cores use corePoint as is. Example: _coreLvVal 200, corePoint 50
	/// gives 100; thresholds 50, 100, 150, 200 give level 2. Other types leave the value at 0.
	/// </summary>
	public int getCorePieceLevel(int _coreLvVal)
	{
		int _ret = 0;
		int _var = 0;
		int[] _data = masterDataManager.Instance.GetBattleCoreLevelValueByType(type);
		if(_data.Length == 0)	return 0;
		
		if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX) {
			// ダメージ
			_var = _coreLvVal * corePoint / 100;
		} else if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER) {
			// ダメージ軽減
			_var = corePoint;
		} else if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL) {
			// 回復
			_var = _coreLvVal * corePoint / 100;
		}
		
		if (_var <= _data[0]) {
			_ret = 1;
		} else if (_var <= _data[1]) {
			_ret = 2;
		} else if (_var <= _data[2]) {
			_ret = 3;
		} else if (_var <= _data[3]) {
			_ret = 4;
		} else {
			_ret = 5;
		}
		
		return _ret;
	}

	/**
	 * 移動ベクトルを作成する
	 * @param _x	移動座標（横）
	 * @param _y	移動座標（縦）
	 * @param _cnt	移動に掛けるカウント数
	 */
	private void setMoveParam(float _x, float _y, int _cnt)
	{
		// move is the per-frame step from the current position to the target, subtracted by
		// manager. Example: y 300 to 100 over 10 frames gives move.y 20, so y falls by 20 each
		// frame.
		moveCount = _cnt;
		move.x = (dPosition.x - _x) / (float)moveCount;
		move.y = (dPosition.y - _y) / (float)moveCount;

		nPosition.x = _x;
		nPosition.y = _y;
	}

	/**
	 * ブロック転換用移動
	 * @param _x		移動座標（横）
	 * @param _y		移動座標（縦）
	 * @param _scale	移動後倍率
	 */
	public void setChangeMove(float _x, float _y, float _scale)
	{
		// Swap motion: tween to the new slot in 0.23 s while drawn 19 depth steps higher, then a
		// 1.4x scale that bounces back over 0.5 s. The CHANGE_MOVE timer matches the move time, so
		// at 0.23 s manager snaps to nPosition and restores the depth while the scale bounce is
		// still running.
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		nPosition.x = _x;
		nPosition.y = _y;
		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);
		obj.GetComponent<UISprite>().depth = puzzleDepth + 19;

		float _time = 0.23f;
		iTween.Stop(puzzleObj);
		iTween.MoveTo(puzzleObj, iTween.Hash("x", nPosition.x, "y", nPosition.y, "time", _time, "islocal", true, "easetype", iTween.EaseType.linear));
		obj.transform.localScale = new Vector3(localScale.x * 1.4f, localScale.y * 1.4f, localScale.z);
		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x, "y", localScale.y, "islocal", true, "time", 0.5f, "delay", _time, "easetype", iTween.EaseType.easeOutBounce));

		anmFrameCount = _time;
		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_MOVE;
	}
	/**
	 * ドロップ用移動
	 * @param _x		移動座標（横）
	 * @param _y		移動座標（削除）
	 * @param _scale	移動後倍率
	 * @param _cnt		移動に掛けるカウント数
	 * @param _state	ステート
	 * @param _flg		アニメ用フラグ
	 */
	public void setDropMove(float _x, float _y, float _scale, int _cnt, gb2Puzzle._PZL_STATE _state, bool _flg)
	{
		// Starts a frame-counted fall to (_x, _y) in the given state (MOVE or DROP are the states
		// that use move) and plays the collapse animation. dPosition is not changed here, so the
		// fall starts from the current slot.
		setMoveParam(_x, _y, _cnt);

		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);
		moveStep = 0;
		dropAnime = _flg;
		state = _state;

		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_COLLAPSE);
	}

	/**
	 * パズルオブジェクトを画面から消す
	 */
	public void setNone()
	{
		// Hides the piece and its core overlays and restores alpha, depth and sprite visibility so
		// the cell can be reused; type and core values are left as they are.
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		sprite.enabled = true;
		obj.GetComponent<UISprite>().alpha = 1.0f;
		obj.GetComponent<UISprite>().depth = puzzleDepth;
		obj.SetActive(false);
		coreObjectOff();

		m_selectMoveFlag = false;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_NONE;
	}

	/// <summary>
	/// Hides every core and gimmick overlay; setters call it first, then turn on only the overlays
	/// they need.
	/// </summary>
	private void coreObjectOff()
	{
		hpGaugeObj.SetActive(false);
		changeColorBaseObj.SetActive(false);
		changeColorObj.SetActive(false);
		sealedColorObj.SetActive(false);

		coreLvParentObj.SetActive(false);
		coreLvAuraObj.SetActive(false);

		bookOpenColorObj.SetActive(false);
		bookCloseColorObj.SetActive(false);
	}

	/**
	 * デプスを設定
	 * @param _depth		デプス値
	 */
	public void setDepth(int _depth)
	{
		// Inverts the order: _depth 3 gives base depth 17, so larger inputs are drawn lower.
		this.puzzleDepth = 20 - _depth;
		obj.GetComponent<UISprite>().depth = this.puzzleDepth;
	}

	/**
	 * パズルオブジェクトのマッチフラグ変更
	 * @param _match	変更後のフラグ
	 */
	public void changeMatch(bool _match)
	{
		// Only the sprite changes; setData and setPuzzleDrop reset the flag to false.
		puzzleMatch = _match;
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/**
	 * マッチ時に呼ばれるスキルマッチ用変更
	 * @param _match	変更後のフラグ
	 */
	public void changeSkillMatch(bool _match)
	{
		// Keeps the flag and the visibility of the particle effect in step.
		puzzleSkillMatch = _match;
		if(puzzleSkillMatch) {
			setActiveSkillMatchEffect(true);
		} else {
			setActiveSkillMatchEffect(false);
		}
	}
	/**
	 * スキルマッチ用エフェクトのアクティブ
	 * @param _active	アクティブフラグ
	 */
	public void setActiveSkillMatchEffect(bool _active)
	{
		// The effect is placed on the piece's world position and coloured for the current type
		// before it is shown.
		if(_active) {
			Util.SetX(skillMatchEffectObj.transform, getWorldPos().x);
			Util.SetY(skillMatchEffectObj.transform, getWorldPos().y);
			skillMatchEffectObj.GetComponent<ParticleColorChange>().changeColor(type);
			skillMatchEffectObj.SetActive(true);
		} else {
			skillMatchEffectObj.SetActive(false);
		}
	}

	/// <summary>
	/// Stops tweens, restores normal scale and snaps the piece and its effects to (_x, _y); state
	/// is left unchanged.
	/// </summary>
	public void clearPieceScale(float _x, float _y)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);
		
		obj.transform.localScale = localScale;
		
		nPosition.x = _x;
		nPosition.y = _y;
		dPosition.x = _x;
		dPosition.y = _y;
		
		puzzleObj.transform.localPosition = nPosition;
		
		updateObjectPosition();
	}

	/// <summary>
	/// Grows the held piece to 1.5x in 0.2 s, then eases to 1.3x, and lifts it 20 depth steps above
	/// neighbours. In DRAG, manager only keeps the effects following the piece.
	/// </summary>
	public void dragPosition()
	{
		iTween.Stop (puzzleObj);
		iTween.Stop (obj);
		iTween.ScaleTo (obj, iTween.Hash ("x", localScale.x * 1.5f, "y", localScale.y * 1.5f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.ScaleTo (obj, iTween.Hash ("x", localScale.x * 1.3f, "y", localScale.y * 1.3f, "islocal", true, "time", 0.2f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
		obj.GetComponent<UISprite>().depth = puzzleDepth + 20;
		
		state = gb2Puzzle._PZL_STATE._PZL_STATE_DRAG;
	}
	
	
	/// <summary>
	/// Writes only the transform; dPosition keeps the slot position so dragRelease can snap back to
	/// it.
	/// </summary>
	public void dragMove(float _x, float _y)
	{
		Util.SetX(puzzleObj.transform, _x);
		Util.SetY(puzzleObj.transform, _y);
	}
	
	/// <summary>
	/// Cancels the drag: stops tweens and the per-frame scale step, snaps back to dPosition at
	/// normal scale, depth and alpha, then goes LIVE.
	/// </summary>
	public void dragRelease()
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		this.scaleChangeFlag = false;
		puzzleObj.transform.localPosition = dPosition;
		obj.transform.localScale = localScale;
		obj.GetComponent<UISprite>().depth = puzzleDepth;
		obj.GetComponent<UISprite>().alpha = 1.0f;

		updateObjectPosition();
		
		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}
	
	/// <summary>
	/// Settles a dragged piece into a new slot at once: both positions become (_x, _y) and the
	/// scale bounces back to normal over 0.5 s; CHANGE_DROP returns to LIVE after 0.2 s.
	/// </summary>
	public void changeDrop(float _x, float _y, float _scale)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		nPosition.x = _x;
		nPosition.y = _y;
		dPosition.x = _x;
		dPosition.y = _y;
		puzzleObj.transform.localPosition = dPosition;
		baseScale = _scale;
		puzzleObj.transform.localScale = new Vector3(_scale, _scale, 1.0f);

		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x, "y", localScale.y, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
		scaleChangeFlag = false;
		obj.GetComponent<UISprite>().depth = puzzleDepth;
		obj.GetComponent<UISprite>().alpha = 1.0f;
		
		anmFrameCount = 0.2f;
		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_DROP;
	}

	/**
	 * 交換ターゲットになる演出
	 */
	public void setMoveTarget()
	{
		// Enlarges the piece to 1.5x in 0.1 s without changing its state; resetMoveTarget undoes
		// it.
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x * 1.5f, "y", localScale.y * 1.5f, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
	}
	/**
	 * 交換ターゲットをもとに戻す
	 */
	public void resetMoveTarget()
	{
		// Snaps the scale back to normal without a tween.
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);
		obj.transform.localScale = localScale;
	}

	/**
	 * ブロック用データ時に呼ばれるコア撃破や、パネル配置時の移動演出および更新時の演出
	 */
	public void changeFloorMove()
	{
		// Shows back-sprite frame 0 and enters FLOOR_CHANGE, where manager cycles the back frames.
		// The listed types include DROP_MAX, which matches enemy attack cores, so every core,
		// block and gimmick type is shrunk to zero with overlays and shadow hidden; plain pieces
		// play the advance animation and show their shadow.
		pieceAnime = 0;
		moveAnmFrameCount = 0;

		sprite.spriteName = GameBattle2Constant.instance.getPuzzleBackSpriteName(type, pieceAnime, coreAttribute,
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);

		// コア本体、ブロックタイプの場合は動かさない
		if(type == gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK) {

			shadowObj.SetActive(false);
			coreObjectOff();
			iTween.Stop(obj);
			iTween.ScaleTo(obj, iTween.Hash("x", 0.0f, "y", 0.0f, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.linear));
		} else {
			setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_ADVANCE);
			shadowObj.SetActive(true);
		}

		state = gb2Puzzle._PZL_STATE._PZL_STATE_FLOOR_CHANGE;
	}

	/**
	 * ブロック用データ配置時に呼ばれる移動終了時の処理
	 */
	public void floorMoveEnd()
	{
		// Puts a moved floor piece back to idle and LIVE.
		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_IDLE);
		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}

	/**
	 * ブロック用データ更新時に呼ばれる移動終了時の処理
	 */
	public void changeFloorMoveEnd()
	{
		// コア本体、ブロックタイプの場合は動かさない
		if(type == gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK) {
			// Static types stay shrunk with no shadow; they go LIVE without an idle call.
			shadowObj.SetActive(false);
		} else {
			// Plain pieces go through floorMoveEnd for the idle animation; their shadow is hidden
			// in both branches.
			floorMoveEnd();
			shadowObj.SetActive(false);
		}

		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}

	/**
	 * パネル配置時に呼ばれる移動中に使用されるスプライトにに戻す
	 * （ブロック用データ配置時に呼ばれる処理）
	 */
	public void changeDefaultSprite()
	{
		// Replaces the back-sprite frame left by moveAnimation with the normal sprite for the
		// current state.
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/**
	 * オブジェクト管理
	 */
	public void manager()
	{
		// Per-call state step. Timed states check anmFrameCount before reducing it by
		// Time.deltaTime, so the change lands on the first call after the timer reaches zero or
		// below. MOVE counts frames with moveCount instead. After the switch, the scale step,
		// effect following (only for states that set _posFlg) and the clear-move back-sprite loop
		// run regardless of state.
		bool _posFlg = false;
		switch (state) {
		case gb2Puzzle._PZL_STATE._PZL_STATE_MOVE:	// 移動
			_posFlg = true;
			dPosition.x -= move.x;
			dPosition.y -= move.y;
			puzzleObj.transform.localPosition = dPosition;
			moveCount--;
			// On the last frame the position snaps exactly to nPosition so rounding in move cannot
			// leave the piece off its slot.
			if (moveCount <= 0) {
				dPosition.x = nPosition.x;
				dPosition.y = nPosition.y;
				puzzleObj.transform.localPosition = dPosition;
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;

				// ここで待機状態に戻す必要がある
				setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_IDLE);

				if(dropAnime) {
					dropAnime = false;
                }
            }
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_MOVE:	// ブロック転換用移動
			_posFlg = true;
			// Ends once the swap tween's time has passed, then snaps to the target and restores
			// the depth raised by setChangeMove or setFloorBoardGimmickFairyDrop.
			if(anmFrameCount <= 0) {
				dPosition.x = nPosition.x;
				dPosition.y = nPosition.y;
				puzzleObj.transform.localPosition = dPosition;

				obj.GetComponent<UISprite>().depth = puzzleDepth;
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_DROP:	// 発生
			_posFlg = true;
			switch(moveStep) {
			// Step 0 waits for the initial delay, then for drops started by setPuzzleDrop shows
			// obj, plays appear and allows 0.3 s for step 1.
			case 0:
				if(anmFrameCount <= 0) {
					moveStep = 1;
					if (puzzleDropFlg) {
						obj.SetActive(true);
						setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_APPEAR);						// 出現させる
						anmFrameCount = (1.0f * 0.3f);
					}
				} else {
					anmFrameCount -= Time.deltaTime;
				}
				break;
			case 1:
				// Step 1 moves by move each call; the y clamp keeps a falling piece from passing
				// its slot, and the drop finishes only when y has arrived and the timer has run
				// out.
				dPosition.x -= move.x;
				dPosition.y -= move.y;
				if (dPosition.y < nPosition.y) dPosition.y = nPosition.y;	// Yが下回らない様に修正、生成タイプではこれが必要
				puzzleObj.transform.localPosition = dPosition;
				if (puzzleDropFlg) {
					// Fades the new piece in by 0.3 alpha per call, capped at 1.
					obj.GetComponent<UISprite>().alpha += 0.3f;
					if (obj.GetComponent<UISprite>().alpha > 1.0f) obj.GetComponent<UISprite>().alpha = 1.0f;
				}
				if ((dPosition.y <= nPosition.y) && (anmFrameCount <= 0)) {
					iTween.Stop(obj);

					// Landing resets scale, position and alpha, clears the drop flag and hides the
					// magic circle before going LIVE.
					obj.transform.localScale = localScale;
					dPosition.x = nPosition.x;
					dPosition.y = nPosition.y;
					puzzleObj.transform.localPosition = dPosition;
					obj.GetComponent<UISprite>().alpha = 1.0f;
					puzzleDropFlg = false;
					pieceMagicSquareObj.SetActive(false);

					// ここで待機状態に戻す必要がある
					setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_IDLE);

					state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
				}

				moveCount--;
				anmFrameCount -= Time.deltaTime;
				break;
			}
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_DROP_FALL:	// 降ってくる
			_posFlg = true;
			if(anmFrameCount <= 0) {
				// ここで待機状態に戻す必要がある
				setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_IDLE);
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_COLOR_CHANGE:	// 変色
			// Applies the pending type when the 0.2 s timer from setColorChangeAnime ends, which
			// is when the scale tween reaches its 1.2x peak.
			if(anmFrameCount <= 0) {
				type = changeColor;
				sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
														corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_DELETE:	// 削除
			switch(moveStep) {
			// Step 0: when the delete delay ends, plays disappear unless setDeleteAnimeWait
			// already did, hides the core and gimmick overlays, and allows 0.2 s for step 1.
			case 0:
				if(anmFrameCount <= 0) {
					// チャージする場合はドロップ側に任せるので非表示にしない
					if(!pieceNoCharge) {
						setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_DISAPPEAR);							// 消滅させる
					}
					changeColorBaseObj.SetActive(false);
					changeColorObj.SetActive(false);
					sealedColorObj.SetActive(false);

					coreLvParentObj.SetActive(false);
					coreLvAuraObj.SetActive(false);

					bookOpenColorObj.SetActive(false);
					bookCloseColorObj.SetActive(false);
					anmFrameCount = 0.2f;
					moveStep = 1;
				}
				break;
			case 1:
				// Step 1: after the extra 0.2 s, setNone hides the piece and frees the cell.
				if(anmFrameCount <= 0) {
					setNone();
					state = gb2Puzzle._PZL_STATE._PZL_STATE_NONE;
				}
				break;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_DRAG:	// ドラッグ
			_posFlg = true;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_DROP:	// ドラック後の変化
			_posFlg = true;
			// Holds CHANGE_DROP for the 0.2 s set by changeDrop so the effects follow the settling
			// piece.
			if(anmFrameCount <= 0) {
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_BLOCK:	// ブロック変化
			switch(moveStep) {
			// Step 0 applies the pending block type after 0.2 s, while the tween has shrunk the
			// piece to zero, so the sprite swap is hidden; step 1 waits 0.15 s more.
			case 0:
				if(anmFrameCount <= 0) {
					type = changeColor;
					sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
					anmFrameCount = 0.15f;
					moveStep = 1;
				}
				break;
			case 1:
				if(anmFrameCount <= 0) {
					// Mushrooms show a full HP gauge once the block change finishes.
					if(type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM) {
						hpGaugeObj.SetActive(true);
						hpGaugeBarObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }
					state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
                }
				break;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_REFRESH:	// リフレッシュ
			// Same timing as the block change: the new type is applied at 0.2 s, when the
			// setRefresh tween has shrunk the piece to zero.
			if(anmFrameCount <= 0) {
				type = changeColor;
				sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
														corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_FLOOR_CHANGE:
			// Floor moves only cycle the back sprite here; changeFloorMoveEnd or floorMoveEnd
			// leaves this state.
			moveAnimation();
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_CLEAR_MOVE:
			// Clear moves go LIVE at once; clearMoveFlg keeps the back-sprite loop running below.
			state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_FLOOR_BOARD_GIMMICK_MOVE:
			_posFlg = true;
			// Snaps to nPosition once the gimmick move time has passed.
			if (anmFrameCount <= 0) {
				dPosition.x = nPosition.x;
				dPosition.y = nPosition.y;
				puzzleObj.transform.localPosition = dPosition;
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		case gb2Puzzle._PZL_STATE._PZL_STATE_WAIT:
			_posFlg = true;
			// Only waits out the timer; unlike the move states it does not snap to nPosition.
			if (anmFrameCount <= 0) {
				state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
			}
			anmFrameCount -= Time.deltaTime;
			break;
		}

		// マジックサークルのエフェクト削除
		if (pieceMagicSquareTime > 0) {
			pieceMagicSquareTime -= Time.deltaTime;
			if (pieceMagicSquareTime <= 0) {
				pieceMagicSquareTime = 0.0f;
				pieceMagicSquareObj.SetActive(false);
			}
		}

		// Linear per-frame scale change, ended by snapping to nScale when scaleCount runs out.
		if (scaleChangeFlag)
        {
			dScale.x += addScale.x;
			dScale.y += addScale.y;
			obj.transform.localScale = dScale;
			scaleCount--;
			if (scaleCount <= 0)
            {
				obj.transform.localScale = nScale;
				scaleChangeFlag = false;
			}
		}

		if (_posFlg)
		{
			updateObjectPosition();
		}


		// パズルステート処理外で呼ばれるようにしています。
		if (clearMoveFlg) {
			moveAnimation();
		}
	}

	/// <summary>
	/// ピースの待機モーション的なモノを実装している処理。
	/// </summary>
	private void moveAnimation()
	{
		// Advances the back sprite through frames 0 to 3 and wraps, switching every 0.08 s; frame
		// 3 wraps to 0.
		if (moveAnmFrameCount <= 0)
		{
			pieceAnime ++;
			pieceAnime %= 4;
			sprite.spriteName = GameBattle2Constant.instance.getPuzzleBackSpriteName(type, pieceAnime, coreAttribute,
											corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
			moveAnmFrameCount = 0.08f;
		}
		moveAnmFrameCount -= Time.deltaTime;
	}

	/**
	 *	アイコンで表示しているピースの位置を更新する
	 */
	private void updateObjectPosition()
	{
		// Keeps the condition effect and the skill-match effect on the piece's current world
		// position; either may be null.
		if (conditionEffectObj != null) {
			Util.SetX(conditionEffectObj.transform, getWorldPos().x);
			Util.SetY(conditionEffectObj.transform, getWorldPos().y);
			conditionBasePositionY = conditionEffectObj.transform.position.y;
		}

		if(skillMatchEffectObj != null) {
			Util.SetX(skillMatchEffectObj.transform, getWorldPos().x);
			Util.SetY(skillMatchEffectObj.transform, getWorldPos().y);
		}

	}

	
	/**
	 * パズルオブジェクトを削除する（チャージ無しの際はsetDeleteAnimeWaitの直前でsetActiveにしてあげる）
	 * @param _x		移動座標（横）　ネガティブなら横は移動しない
	 * @param _y		移動座標（削除）　ネガティブなら縦は移動しない
	 */
	public void setDeleteAnimeWait(float _x, float _y, bool _charge)
	{
		// Starts a delete with a 0.2 s delay and the matched sprite. Cores keep their place with
		// no extra motion. Without a charge the disappear animation starts now. With a charge the
		// piece hops up 100 units in 0.05 s and then moves to (_x, _y) over 0.1 s; the second move
		// is skipped only when _x or _y is exactly -1.
		anmFrameCount = 0.2f;
		moveStep = 0;
		pieceNoCharge = false;
		iTween.Stop(obj);
		if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
		    type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED
		    ) {
			// コア類は何もしない
			// 次の同色処理の演出が入るので	
		} else if (_charge == false) {
			pieceNoCharge = true;
			// チャージ無しのときは細かい演出を省略する。
			setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_DISAPPEAR);	
		} else {
			obj.transform.localScale = localScale;
			iTween.MoveTo(puzzleObj,iTween.Hash("y", getLocalPos().y + 100.0f, "time", 0.05f,"islocal", true, "easetype", iTween.EaseType.linear));
			if (_x != -1.0f && _y != -1.0f) iTween.MoveTo(puzzleObj, iTween.Hash("x", _x, "y", _y, "time", 0.1f, "delay", 0.05f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, true, coreAttribute, 
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
		state = gb2Puzzle._PZL_STATE._PZL_STATE_DELETE;
	}

	/**
	 * パズルオブジェクトを削除する
	 * @param _match	スプライト変更フラグ
	 */
	public void setDelete(bool _match = true)
	{
		// Plain delete: 0.5 s before disappear, then 0.2 s more before setNone. With _match false
		// the current sprite is kept.
		anmFrameCount = 0.5f;
		moveStep = 0;
		pieceNoCharge = false;
		iTween.Stop(obj);
		if (_match) {
			sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, true, coreAttribute, 
														corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
		}
		state = gb2Puzzle._PZL_STATE._PZL_STATE_DELETE;
	}

	/// <summary>
	/// The delete timer equals the tween's delay plus duration, so DELETE step 0 begins the
	/// disappear as the piece reaches (_moveX, _moveY).
	/// </summary>
	public void setWaterFlowDelete(float _moveX, float _moveY, float _time, float _delay)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		anmFrameCount = _time + _delay;
		moveStep = 0;
		pieceNoCharge = false;

		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, true, coreAttribute, 
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);

		// ピースを移動させてから WaterFlow の流れに合わせて削除する
		iTween.MoveTo(puzzleObj, iTween.Hash("x", _moveX, "y", _moveY,
											 "time", _time, "delay", _delay,
											 "islocal", true,
											 "easetype", iTween.EaseType.easeInQuad));

		state = gb2Puzzle._PZL_STATE._PZL_STATE_DELETE;
	}

	/// <summary>
	/// Like setWaterFlowDelete, but the piece is enlarged to 1.4x, drawn 20 depth steps higher and
	/// eased with easeInBack.
	/// </summary>
	public void setMoveDelete(float _moveX, float _moveY, float _time, float _delay)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		anmFrameCount = _time + _delay;
		moveStep = 0;
		pieceNoCharge = false;
		obj.GetComponent<UISprite>().depth = puzzleDepth + 20;
		obj.transform.localScale = new Vector3(localScale.x * 1.4f, localScale.y * 1.4f, localScale.z);
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, true, coreAttribute, 
													corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);

		iTween.MoveTo(puzzleObj, iTween.Hash("x", _moveX, "y", _moveY,
											 "time", _time, "delay", _delay,
											 "islocal", true,
											 "easetype", iTween.EaseType.easeInBack));

		state = gb2Puzzle._PZL_STATE._PZL_STATE_DELETE;
	}

	/**
	 * 色チェンジ用アニメ
	 * @param _type		変化後のタイプ
	 */
	public void setColorChangeAnime(gb2Puzzle._PZL_TYPE _type)
	{
		// Queues the new type in changeColor and pulses the piece from 0.5x to 1.2x in 0.2 s, then
		// back to 1.0x; COLOR_CHANGE swaps the type at 0.2 s.
		changeColor = _type;
		moveStep = 0;
		anmFrameCount = 0.2f;

		iTween.Stop(obj);
		obj.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		iTween.ScaleTo(obj, iTween.Hash("x", 1.2f, "y", 1.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.2f, "delay", 0.2f, "easetype", iTween.EaseType.linear));

		state = gb2Puzzle._PZL_STATE._PZL_STATE_COLOR_CHANGE;
	}
	/**
	 * 色チェンジ用アニメ
	 * @param _type		変化後のタイプ
	 */
	public void setColorChange(gb2Puzzle._PZL_TYPE _type)
	{
		// Same pulse as setColorChangeAnime, but the type and sprite change at once and the state
		// goes straight to LIVE.
		type = _type;
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);

		iTween.Stop(obj);
		obj.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		iTween.ScaleTo(obj, iTween.Hash("x", 1.2f, "y", 1.2f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.2f, "delay", 0.2f, "easetype", iTween.EaseType.linear));

		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}

	/**
	 * クリア演出：フィールド後方に待機させ、表示したピースを下から動かして退避させる。
	 */
	public void setClearMove()
	{
		// コア本体、ブロックタイプの場合は動かさない
		if(type == gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM ||
		   type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK) {
            // Cores, blocks and gimmicks (DROP_MAX here matches enemy attack cores) stay where
            // they are.
            state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
            return;
        }
		// Other pieces rise 1000 units over 1.3 s (2.0 - 0.7). clearMoveFlg keeps their back
		// sprite animating after CLEAR_MOVE turns to LIVE on the next manager call.
		moveStep = 0;
		anmFrameCount = 0.0f;
		iTween.Stop(puzzleObj);
		iTween.MoveTo(puzzleObj, iTween.Hash("y", getLocalPos().y + 1000.0f, "time", (2.0f - 0.7f), "islocal", true, "easetype", iTween.EaseType.linear));
		clearMoveFlg = true;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_CLEAR_MOVE;
	}

	/// <summary>
	/// 無属性ブロック用に種別を変更して、ブロックのアニメーションを動かします。
	/// </summary>
	public void setSpBroken()
	{
		// Turns the cell into a no-colour block. statusRefresh runs while type is still the old
		// one, and CHANGE_BLOCK applies SP_BROKEN at 0.2 s when the shrink tween reaches zero,
		// then scales back up over 0.1 s.
		coreObjectOff();
		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN;
		statusRefresh();
		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_NONE);
		anmFrameCount = 0.2f;
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", 0.0f, "y", 0.0f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.1f, "delay", 0.2f, "easetype", iTween.EaseType.linear));
		moveStep = 0;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_BLOCK;
	}

	/**
	 * 無属性ブロック用初期化
	 */
	public void setStartSpBroken()
	{
		// Sets the block type and sprite at once with no animation and goes LIVE.
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN;
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}

	/// <summary>
	/// Turns the cell into a volcano through CHANGE_BLOCK. The countdown is set only when the cell
	/// is not already a volcano, so re-applying keeps the remaining turns but updates maxTurn,
	/// result attribute and value. type is still the old value at this check because changeColor is
	/// applied later by manager.
	/// </summary>
	public void setVolcano(int _turn, int _resultAttribute, int _val)
	{
		coreObjectOff();
		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO;
		statusRefresh();
		if (type != gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO) {
			m_floorBoardGimmickInfo.turn = _turn;
		}
		m_floorBoardGimmickInfo.maxTurn = _turn;
		m_floorBoardGimmickInfo.resultAttribute = _resultAttribute;
		m_floorBoardGimmickInfo.val = _val;
		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_NONE);
		anmFrameCount = 0.2f;
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", 0.0f, "y", 0.0f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.1f, "delay", 0.2f, "easetype", iTween.EaseType.linear));
		moveStep = 0;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_BLOCK;
	}

	/// <summary>
	/// setData runs first because it zeroes val and subVal; writing them afterwards keeps them.
	/// Life is stored for the HP gauge that CHANGE_BLOCK shows when the type becomes MUSHROOM.
	/// </summary>
	public void setMushroom(int _life, int _val, int _subVal)
	{
		coreObjectOff();
		setData();
		changeColor = gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM;
		statusRefresh();
		setCoreLevelIconClear();
		m_floorBoardGimmickInfo.type = 0;
		m_floorBoardGimmickInfo.val = _val;
        m_floorBoardGimmickInfo.subVal = _subVal;
        coreLifeMax = _life;
		coreLife = coreLifeMax;
		setAnime(gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_NONE);
		anmFrameCount = 0.2f;
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", 0.0f, "y", 0.0f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.1f, "delay", 0.2f, "easetype", iTween.EaseType.linear));
		moveStep = 0;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_BLOCK;
	}

	/// <summary>
	/// Toggles the gimmick sprite variant between 0 and 1 and redraws.
	/// </summary>
	public void changeMushroom()
	{
		m_floorBoardGimmickInfo.type = (m_floorBoardGimmickInfo.type + 1) % 2;
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/// <summary>
	/// Sets up a book with the given life: open (variant 0, open icon) when life is above zero,
	/// closed otherwise. The variant is set before setData, which keeps it, but the attribute is
	/// stored after setData, which zeroes it. Both icons are tinted for the attribute, and an open
	/// book with a positive max life shows the gauge at life / max.
	/// </summary>
	public void setGimmickBook(int _life, int _maxLife, int _attribute)
	{
		coreObjectOff();
		type = gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK;
		coreLifeMax = _maxLife;
		coreLife = _life;

		if (coreLife > 0) {
			m_floorBoardGimmickInfo.type = 0;
			UIUtil.SetActive(bookOpenColorObj, true);
			UIUtil.SetActive(bookCloseColorObj, false);
        } else {
			m_floorBoardGimmickInfo.type = 1;
			UIUtil.SetActive(bookOpenColorObj, false);
			UIUtil.SetActive(bookCloseColorObj, true);
        }

		setData();

		m_floorBoardGimmickInfo.resultAttribute = _attribute;
		bookOpenColorSprite.color = GameBattle2Constant.instance.getBookPieceAttributeColor((monsterMasterData.MONSTER_ATTRIBUTE)m_floorBoardGimmickInfo.resultAttribute, 255.0f);
		bookCloseColorSprite.color = GameBattle2Constant.instance.getBookPieceAttributeColor((monsterMasterData.MONSTER_ATTRIBUTE)m_floorBoardGimmickInfo.resultAttribute, 255.0f);

		if (m_floorBoardGimmickInfo.type == 0 && coreLifeMax > 0) {
			float _val = ((float)coreLife / (float)coreLifeMax);
			hpGaugeBarObj.transform.localScale = new Vector3(_val, 1.0f, 1.0f);
			hpGaugeObj.SetActive(true);
        }
		
		statusRefresh();
		setCoreLevelIconClear();
    }

	/// <summary>
	/// Returns true for any book, closing it first if it is open: variant 1, closed icon, gauge
	/// hidden. Non-book cells return false and are left unchanged.
	/// </summary>
	public bool checkGimmickBookClose()
	{
		if (type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK) {
			return false;
        }

		if (m_floorBoardGimmickInfo.type == 0) {
			m_floorBoardGimmickInfo.type = 1;
			sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
			hpGaugeObj.SetActive(false);
			UIUtil.SetActive(bookOpenColorObj, false);
			UIUtil.SetActive(bookCloseColorObj, true);
		}

		return true;
	}

	/// <summary>
	/// Hides the level icons' parent and aura; the individual icons keep their last active state
	/// under the hidden parent.
	/// </summary>
	public void setCoreLevelIconClear()
	{
		coreLvParentObj.SetActive( false );
		coreLvAuraObj.SetActive( false );
	}

	/// <summary>
	/// Shows up to five level icons for enemy cores. A zero base value or the master display flag
	/// turned off clears them. A level of 0 returns without changing visibility.
	/// </summary>
	public void setCoreLevelIcon(int _coreLvVal)
	{
		if(_coreLvVal == 0)	{
			setCoreLevelIconClear();
			return;
		}

		// コアレベル設定値がtrueの時のみ表示
		if( masterDataManager.Instance.coreLvDispFlg == false) {
			setCoreLevelIconClear();
			return;
		}

		// 基準値を元に $ パーセントのダメージを設定値から割出し
		int	lv = getCorePieceLevel(_coreLvVal);
		if( lv == 0 )	return;

		coreLvParentObj.SetActive( true );

		// Example: level 3 shows icons 0 to 2 and hides 3 and 4.
		for(int i = 0 ; i < coreLvObj.Length ; i ++){
			if (i < lv ) {
				coreLvObj[i].GetComponent<UISprite>().spriteName = GameBattle2Constant.instance.getCoreLevelIconSpriteName(type);
				coreLvObj[i].SetActive( true );
			}else {
				coreLvObj[i].SetActive( false );
			}
		}
		
		// Levels 3 and above also show an aura one depth step behind the piece, tinted for the
		// type and level.
		if(lv >= 3){
			coreLvAuraObj.GetComponent<UISprite>().depth = puzzleDepth - 1;
			coreLvAuraObj.GetComponent<UISprite>().spriteName = GameBattle2Constant.instance.getCoreLevelAuraSpriteName(type);
			coreLvAuraObj.GetComponent<UISprite>().color = GameBattle2Constant.instance.getCoreLevelAuraColor(type, lv, 255.0f);
			coreLvAuraObj.SetActive( true );
		}
	}

	/**
	 * パズルの配置を変える
	 * {@code _type} に指定されるピースに色を変える
	 * @param _type		変化後のタイプ
	 */
	public void setRefresh(gb2Puzzle._PZL_TYPE _type)
	{
		// Queues a new type with a shrink-and-grow tween; REFRESH applies it at 0.2 s when the
		// scale reaches zero. statusRefresh here still draws the old type.
		changeColor = _type;
		statusRefresh();
		coreObjectOff();
		anmFrameCount = 0.2f;
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", 0.0f, "y", 0.0f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(obj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.1f, "delay", 0.2f, "easetype", iTween.EaseType.linear));
		
		state = gb2Puzzle._PZL_STATE._PZL_STATE_REFRESH;
	}

	/// <summary>
	/// Applies the new type at once without a tween and goes LIVE.
	/// </summary>
	public void setRefreshNoEffect(gb2Puzzle._PZL_TYPE _type)
	{
		iTween.Stop(obj);
		type = _type;
		statusRefresh();
		coreObjectOff();
		
		state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
	}

	/// <summary>
	/// Clears the status condition and redraws the sprite, since condition is part of the sprite
	/// lookup.
	/// </summary>
	public void statusRefresh()
	{
		conditionType = gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL;
		conditionPoint = 0;
		conditionTurn = 0;

		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/// <summary>
	/// Pulses the silence marker to 1.5x in 0.25 s, then bounces it back to 1x; the marker stays
	/// visible afterwards.
	/// </summary>
	public void silenceEffect()
	{
		iTween.Stop(silenceObj);
		silenceObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		silenceObj.SetActive(true);
		iTween.ScaleTo(silenceObj, iTween.Hash("x", 1.5f, "y", 1.5f, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(silenceObj, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 0.25f, "delay", 0.25f, "easetype", iTween.EaseType.easeOutBounce));
	}

	/// <summary>
	/// Pulses the piece itself to 1.5x over 0.4 s, then bounces back to normal in 0.25 s.
	/// </summary>
	public void silenceCoreEffect()
	{
		iTween.Stop(obj);
		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x * 1.5f, "y", localScale.y * 1.5f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.ScaleTo(obj, iTween.Hash("x", localScale.x, "y", localScale.y, "islocal", true, "time", 0.25f, "delay", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
	}

	/// <summary>
	/// True only for the four player-core types whose side flag equals _Player.
	/// </summary>
	public bool checkPlayerCoreMove(bool _Player)
	{
		if (type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK
	    || type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER
	    || type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL
	    || type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED) {
			if (corePlayerFlag == _Player) return true;
		}
		return false;
	}

	/// <summary>
	/// Forwards an animation request to animationManager. ADVANCE is skipped for blocks, volcanoes,
	/// mushrooms, books and frozen pieces; IDLE and NONE both stop.
	/// </summary>
	public void setAnime(gb2Puzzle._PIECE_ANIME_TYPE _anime)
	{
		if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_IDLE) {
			animationManager.Stop();
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_ADVANCE) {
			if(type != gb2Puzzle._PZL_TYPE._PZL_TYPE_SP_BROKEN &&
				type != gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO &&
				type != gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM &&
				type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK &&
			   conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE) {
				animationManager.Advance();
			}
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_COLLAPSE) {
			animationManager.Collapse();
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_APPEAR) {
			animationManager.Appear();
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_DISAPPEAR) {
			animationManager.Disappear();
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_DAMAGE) {
			animationManager.Damage();
		}else if (_anime == gb2Puzzle._PIECE_ANIME_TYPE._PIECE_ANIME_TYPE_NONE) {
			animationManager.Stop();
		}
	}

    public void pauseAnimation()
    {
        animationManager.Pause();
    }

    public void unpauseAnimation()
    {
        animationManager.Unpause();
    }

	/// <summary>
	/// Tints the sprite to a dark grey of 0.117 per channel and records it so refreshDarkness can
	/// undo it.
	/// </summary>
	public void setDarkness()
	{
		sprite.color = new Color(_DARKNESS_PIECE_COLOR, _DARKNESS_PIECE_COLOR, _DARKNESS_PIECE_COLOR, 1.0f);
		stateDarkness = true;
	}

	/// <summary>
	/// Restores white only when darkness was applied, so calling it on a normal piece leaves the
	/// sprite colour alone.
	/// </summary>
	public void refreshDarkness()
	{
		if (!stateDarkness) return;

		sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		stateDarkness = false;
	}



	/// <summary>
	/// Lays a dark copy of the piece's current sprite over it at full fill, ready to be wiped away.
	/// </summary>
	public void initPieceCoverDarkness()
	{
		pieceCoverSprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																	corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
		pieceCoverSprite.color = new Color(_DARKNESS_PIECE_COLOR, _DARKNESS_PIECE_COLOR, _DARKNESS_PIECE_COLOR, 1.0f);
		pieceCoverSprite.fillAmount = 1.0f;

		pieceCoverObj.SetActive(true);
	}
	
	/// <summary>
	/// Reduces fill by 0.035 per call, so a full cover is gone after 29 calls.
	/// </summary>
	public void virticalFadePieceCoverDarkness()
	{
		pieceCoverSprite.fillAmount = pieceCoverSprite.fillAmount - 0.035f; 
	}
	
	/// <summary>
	/// Hides the cover and resets colour and fill for the next use.
	/// </summary>
	public void endPieceCoverDarkness()
	{
		pieceCoverObj.SetActive(false);
		pieceCoverSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		pieceCoverSprite.fillAmount = 1.0f;
	}
	
	/// <summary>
	/// Cycles the colour: PURPLE (4) steps to 5 and wraps to RED. NONE (-1) steps to RED, and any
	/// core or gimmick type is at or past 5, so it also becomes RED.
	/// </summary>
	public void setRotateColorChange()
	{
		type++;
		if(type >= _PZL_TYPE._PZL_TYPE_DROP_MAX) {
			type = _PZL_TYPE._PZL_TYPE_RED;
		}
		sprite.spriteName = GameBattle2Constant.instance.getPuzzleSpriteName(type, puzzleMatch, coreAttribute,
																corePlayerFlag, conditionType, m_floorBoardGimmickInfo.type);
	}

	/// <summary>
	/// Tweens to (_x, _y) over _time with easeInQuad; the gimmick move state snaps to the target
	/// when the same time has passed.
	/// </summary>
	public void setFloorBoardGimmickMove(float _x, float _y, float _time)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		nPosition.x = _x;
		nPosition.y = _y;

		iTween.Stop(puzzleObj);
		iTween.MoveTo(puzzleObj, iTween.Hash("x", nPosition.x, "y", nPosition.y, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

		anmFrameCount = _time;

		state = gb2Puzzle._PZL_STATE._PZL_STATE_FLOOR_BOARD_GIMMICK_MOVE;
	}

	/// <summary>
	/// Timeline: the effect restarts at once, the piece waits 0.8 s, rises 50 units in 0.2 s, then
	/// moves to (_x, _y) in 0.2 s starting at 1.0 s. WAIT ends at 1.3 s but does not restore the
	/// depth raised by 19 here.
	/// </summary>
	public void setFloorBoardGimmickFairyMove(float _x, float _y)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		nPosition.x = _x;
		nPosition.y = _y;

		obj.GetComponent<UISprite>().depth = puzzleDepth + 19;

		if (m_floorBoardGimmickEffectObj != null) {
			m_floorBoardGimmickEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_floorBoardGimmickEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			m_floorBoardGimmickEffectObj.particleSystem.Stop();
			m_floorBoardGimmickEffectObj.particleSystem.Clear();
			m_floorBoardGimmickEffectObj.SetActive(true);
		}

		float _time = 0.8f;

		iTween.Stop(puzzleObj);
		// The rise target is computed now from the current position, before the delay starts.
		iTween.MoveTo(puzzleObj, iTween.Hash("y", getLocalPos().y + 50.0f, "time", 0.2f, "delay", _time, "islocal", true, "easetype", iTween.EaseType.linear));

		_time += 0.2f;

		iTween.MoveTo(puzzleObj, iTween.Hash("x", nPosition.x, "y", nPosition.y, "time", 0.2f, "delay", _time, "islocal", true, "easetype", iTween.EaseType.linear));

		_time += 0.3f;

		anmFrameCount = _time;
		state = gb2Puzzle._PZL_STATE._PZL_STATE_WAIT;
	}

	/// <summary>
	/// Restarts the gimmick effect, then after 0.3 s bounces the piece down to _y over 0.2 s.
	/// Reusing CHANGE_MOVE with a 0.5 s timer means manager snaps to (_x, _y) and restores the
	/// raised depth at the end.
	/// </summary>
	public void setFloorBoardGimmickFairyDrop(float _x, float _y)
	{
		iTween.Stop(puzzleObj);
		iTween.Stop(obj);

		nPosition.x = _x;
		nPosition.y = _y;

		obj.GetComponent<UISprite>().depth = puzzleDepth + 19;

		if (m_floorBoardGimmickEffectObj != null) {
			m_floorBoardGimmickEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_floorBoardGimmickEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			m_floorBoardGimmickEffectObj.particleSystem.Stop();
			m_floorBoardGimmickEffectObj.particleSystem.Clear();
			m_floorBoardGimmickEffectObj.SetActive(true);
		}

		float _time = 0.3f;
		
		iTween.Stop(puzzleObj);
		iTween.MoveTo(puzzleObj, iTween.Hash("y", nPosition.y, "time", 0.2f, "delay", _time, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		_time += 0.2f;
		
		anmFrameCount = _time;
		state = gb2Puzzle._PZL_STATE._PZL_STATE_CHANGE_MOVE;
	}

	/// <summary>
	/// Counts the gimmick turn down by one per call, stopping at 0 (3 becomes 0 after three calls),
	/// and clears the selected-move flag for the next turn.
	/// </summary>
	public void turnEnd()
	{
		if (m_floorBoardGimmickInfo.turn > 0) {
			m_floorBoardGimmickInfo.turn--;
			if (m_floorBoardGimmickInfo.turn <= 0) {
				m_floorBoardGimmickInfo.turn = 0;
			}			
		}
		m_selectMoveFlag = false;
	}


	/// <summary>
	/// Marks the piece for the current turn; turnEnd and the reset paths clear it.
	/// </summary>
	public void setSelectMove()
	{
		m_selectMoveFlag = true;
	}
}
