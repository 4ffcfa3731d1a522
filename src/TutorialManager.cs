/*
 * Runs the tutorial as a frame-driven state machine over _SEQ_TUTORIAL, held by a lazily created
 * singleton MonoBehaviour. Awake restores the state from the saved "CheckPoint" preference,
 * rounded down to a restart point. Update then runs one state per frame. Each state shows overlays
 * or boards, changes screens, or starts a map coroutine or API call, and then either sets the next
 * state itself or calls Idle() until NextSequence, StopIdle, an overlay tap or an API callback
 * moves it on. The rest of the class is checks and one-time popups that read master data, world
 * map path progress and client preferences. Static flags keep their values across instances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チュートリアル制御
/// </summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Values match the raw TUTORIAL path progress that TutorialProgress casts. STAGE_1..STAGE_5
	/// are 1..5 and MANAWELL_EVENT is 6, so STAGE_6 is 7, STAGE_10 is 11 and BRIDGE_EVENT is 12.
	/// Every stage after the event sits one above its stage number.
	/// </summary>
	public enum ISLAND_PROGRESS{
		STAGE_1 = 1,
		STAGE_2,
		STAGE_3,
		STAGE_4,
		STAGE_5,
		MANAWELL_EVENT,		//マナ池イベント
		STAGE_6,
		STAGE_7,
		STAGE_8,
		STAGE_9,
		STAGE_10,
		BRIDGE_EVENT ,
		Battle_End = STAGE_10,	// the last tutorial battle
		AwayFromCommunityList = STAGE_10,	// read as "still in the tutorial's stages"; progress ends at BRIDGE_EVENT
	}
	
	//isbattleと関係しているので順番は入れ替え禁止
	public enum _SEQ_TUTORIAL{
		/// <summary>
		/// NextSequence and BackSequence step by adding or subtracting one, and CheckPoint stores
		/// the raw int. Inserting a member shifts every later value and breaks the 23, 25, 37 and
		/// 39 thresholds in AdjustCheckPoint and TutorialSequence.
		/// </summary>
		_SEQ_LOGIN,								//0
		_SEQ_SHOW_STORY,
		
		_SEQ_SHOW_WORLDMAP_LOADING,
		_SEQ_SHOW_TAP_ARROW_ON_FIRST_QUEST,
		_SEQ_SHOW_TAP_ARROW_ON_SINGLE_QUEST,
		
		_SEQ_CONNECT_WORLD,
		
		_SEQ_PUZZLE_STEP_1_1,					//6
		_SEQ_PUZZLE_STEP_1_2,
		_SEQ_PUZZLE_STEP_1_3,
		_SEQ_PUZZLE_STEP_1_4,
		
		_SEQ_PUZZLE_STEP_2_1,					//10
		_SEQ_PUZZLE_STEP_2_2,
		_SEQ_PUZZLE_STEP_2_3,
		_SEQ_PUZZLE_STEP_2_4,
		
		_SEQ_PUZZLE_STEP_3_1,					//14
		_SEQ_PUZZLE_STEP_3_2,
		_SEQ_PUZZLE_STEP_3_3,
		_SEQ_PUZZLE_STEP_3_4,
		_SEQ_PUZZLE_STEP_4_1,					//18
		_SEQ_PUZZLE_STEP_4_2,
		_SEQ_PUZZLE_STEP_4_3,
		_SEQ_PUZZLE_STEP_4_4,
		
		_SEQ_PUZZLE_STEP_END,					//22
		
		_SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST,	//23
		_SEQ_SHOW_TAP_ARROW_ON_SECOND_SINGLE_QUEST,//24
		_SEQ_CONNECT_WORLD_2,					//25

		_SEQ_PUZZLE_STEP_S2_1_1,				//26
		_SEQ_PUZZLE_STEP_S2_1_2,				//27
		_SEQ_PUZZLE_STEP_S2_1_3,				//28
		_SEQ_PUZZLE_STEP_S2_1_4,				//29
		
		_SEQ_PUZZLE_STEP_S2_2_1,				//30
		_SEQ_PUZZLE_STEP_S2_2_2,				//31
		_SEQ_PUZZLE_STEP_S2_2_3,				//32
		_SEQ_PUZZLE_STEP_S2_2_3_1,				//33
		_SEQ_PUZZLE_STEP_S2_2_3_2,				//34
		_SEQ_PUZZLE_STEP_S2_2_4,				//35
		
		_SEQ_PUZZLE_STEP_S2_END,				//36
		
		_SEQ_CONNECT_GACHA,						//37
		
		_SEQ_GACHA_1,							//38
		_SEQ_GACHA_2,                           //39
		_SEQ_GACHA_3,							//40
		
		_SEQ_GACHA_4,							//41
		_SEQ_TUTORIAL_END,						//42
		
		/// <summary>
		/// Value 43. Update's switch has no case for it, so frames spent in this state do nothing.
		/// </summary>
		_SEQ_IDLE,
		/// <summary>
		/// Shares value 4, so a switch case on either name matches the same state.
		/// </summary>
		PARTY_SELECT_END = _SEQ_SHOW_TAP_ARROW_ON_SINGLE_QUEST,	// party chosen: the arrow moves on to the single play button
	}
	
	public delegate void OnSequenceChange(_SEQ_TUTORIAL CurrentSequence);
	public delegate void SequenceProcess();
	
	/// <summary>
	/// One-shot listener. NextSequence and BackSequence call it with the new sequence and then set
	/// it to null, so it must be registered again for each change it should hear.
	/// </summary>
	public OnSequenceChange CallBackOSC;
	
	/// <summary>
	/// Read here only by NeedTransTutorialMonster. A nonzero value stored under TRANS_SKILL (key 1)
	/// asks for the monster tutorial.
	/// </summary>
	public Dictionary<int, int> TutorialAction = new Dictionary<int, int>();
	
	GameObject m_worldMap = null;
	/// <summary>
	/// Lazy cache of the world map object. The check uses Unity's overloaded null test, so a
	/// destroyed map object is fetched again. The assert expects the map to be loaded at first use.
	/// </summary>
	GameObject WorldMapObj
	{
		get {
			if(m_worldMap != null)
			{
				return m_worldMap;
			}
			else
			{
				DebugEx.Assert(WorldMapDataManager.Instance.IsWorldMapLoaded(), "マップがロードされていない");
				m_worldMap = WorldMapDataManager.Instance.WorldMapObj;
				return m_worldMap;
			}
		}
	}
	
	WorldMap m_map = null;
	/// <summary>
	/// Stays null while WorldMapObj is null, so each read retries until a WorldMap component can be
	/// fetched.
	/// </summary>
	WorldMap WorldMap
	{
		get {
			if(m_map != null)
			{
				return m_map;
			}
			else
			{
				if(WorldMapObj != null)
				{
					m_map = WorldMapObj.GetComponent<WorldMap>();
				}
				return m_map;
			}
		}
	}
	
	bool m_isTutorialMana = false;
	/// <summary>
	/// Reads false whenever IsTutorial is false, whatever was stored. The TutorialSequence getter
	/// sets the stored flag.
	/// </summary>
	public bool IsTutorialMana
	{
		get {
			if(!IsTutorial)
			{
				return false;
			}
			return m_isTutorialMana;
		}
		set {
			m_isTutorialMana = value;
		}
	}

	public int Gacha20StageId{
		get{
			return masterDataManager.Instance.missionCmBalloonStageId;
		}
	}
	/// <summary>
	/// One past the balloon stage, for example 5 gives 6. IsPartyTutoAfterGacha20 compares stage
	/// ids against it.
	/// </summary>
	public int Gacha20NextStageId{
		get{
			return masterDataManager.Instance.missionCmBalloonStageId + 1;
		}
	}

	/// <summary>
	/// True while the master data count is positive. SetDoneGacha20Balloon takes 10 from it per
	/// call, so a count of 20 shows the balloon until two calls bring it to 0.
	/// </summary>
	public bool IsShowGacha20Balloon{
		get{
			return masterDataManager.Instance.remainingCmGachaCnt > 0;
		}
	}
	
	public void SetDoneGacha20Balloon()
	{
		masterDataManager.Instance.remainingCmGachaCnt -= (int)CM_GACHA_COUNT.COUNT_10;
	}

	/// <summary>
	/// Returned by NeedCmGacha only when the map path table is null, which lets a request stand
	/// until the paths exist.
	/// </summary>
	static bool NeedGiantGachaPlay = false;
	public static void SetGiantGachaPlay(){NeedGiantGachaPlay = true;}
	
	public enum CM_GACHA_COUNT {
		NONE	,
		COUNT_10 = 10,
		COUNT_20 = 20,
	}

	public enum TUTORIAL_STAGE_ID {
		STAGE_3 = 3,
		STAGE_6 = 6,
		STAGE_7 = 7,
	}

	//ステータスポイント
	public enum STATUSPOINT {
		
		TITLE = 0,			//0
		TAPTOSTART = 80,	//80
		AGREEMENT = 90,		//90
		FIRSTBATTLE = 100,	//100
		MANYAN = 200,		//200
		SECONDBATTLE = 300,	//300
		AWAKEN = 400,		//400
		GACHA = 500,		//500
	}
	
	public enum SUB_STATUS
	{
		NONE = 0,
		FIRST_DOWNLOAD = 1,
		STAGE3_PARTY_EDIT = 2,
		GACHA70_RESULT = 3,
	}
	
	/// <summary>
	/// Static, so the sub status survives DestroyManager and a new instance. IsSkipPop reads it.
	/// </summary>
	static private SUB_STATUS m_subStatus = SUB_STATUS.NONE;

	static private TutorialManager m_instance = null;
	/// <summary>
	/// When there is no instance, this creates a GameObject and adds the component. AddComponent
	/// runs Awake at once while m_instance is still null, so Awake claims the slot and restores the
	/// sequence before this assignment stores the same reference.
	/// </summary>
	public static TutorialManager Instance {
		get {
			if(m_instance == null) 
			{
				GameObject obj = new GameObject("SINGLETON::TutorialManager");
				m_instance = obj.AddComponent<TutorialManager>();
			}
			return m_instance;
		}
	}
	
	public static bool IsInstanced {
		// Tests for an instance without creating one, unlike Instance.
		get { return (m_instance != null); }
	}

	/// <summary>
	/// NeedSecondGacha returns true when path 0 progress equals exactly this value.
	/// </summary>
	static int SecondGachaProgress = 6;
	
	public void SetSubStatus(SUB_STATUS _status) { m_subStatus = _status; }
	
	/// <summary>
	/// A plain setter. It fires no CallBackOSC and does not change IsIdle, unlike NextSequence and
	/// BackSequence.
	/// </summary>
	public _SEQ_TUTORIAL Sequence
	{
		get{ return m_sequence; } 
		set{ m_sequence = value; }
	}
	
	private _SEQ_TUTORIAL m_sequence;
	
	public bool IsTutorial {
		get { return masterDataManager.Instance.tutorialData.IsTutorial; }
	}

	public bool IsTutorialIsland
	{
		get{
			
			//壁が壊れなかったら自分はチュートリアル島
			int _p = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.EARTH);
			// Any EARTH path progress above 0 means the player has left the tutorial island. Zero
			// or negative progress counts as still on it.
			if(_p>0)
			{
				return false;
			}
			
			return true;
		}
	}

	/// <summary>
	/// Static flag that is true only while the modal opened by PopupTransTutorialPartyMessage is on
	/// screen.
	/// </summary>
	private static bool ShowTransTutorialPartyMessage = false;
	public bool IsShowTransTutorialPartyMessage() { return ShowTransTutorialPartyMessage; }

	public ISLAND_PROGRESS TutorialProgress
	{
		get{ 
			// The raw progress is cast without a range check, so values outside 1..12 pass through
			// as unnamed enum values.
			return (ISLAND_PROGRESS)WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);
		}
	}
	
	public int LatestStageId
	{
		get{ 
			ISLAND_PROGRESS _p = TutorialProgress;
			int _id = -1;
			// Turns island progress into a stage number by skipping the mana well slot. Stages 1-5
			// map to themselves, STAGE_6 (7) gives 6, MANAWELL_EVENT (6) gives 5 and BRIDGE_EVENT
			// (12) gives 11. Progress 0 or above 12 gives -1.
			switch(_p)
			{
			case ISLAND_PROGRESS.STAGE_1:
			case ISLAND_PROGRESS.STAGE_2:
			case ISLAND_PROGRESS.STAGE_3:
			case ISLAND_PROGRESS.STAGE_4:
			case ISLAND_PROGRESS.STAGE_5:
				_id = (int)_p;
				break;
				
			case ISLAND_PROGRESS.MANAWELL_EVENT:
			case ISLAND_PROGRESS.STAGE_6:
			case ISLAND_PROGRESS.STAGE_7:
			case ISLAND_PROGRESS.STAGE_8:
			case ISLAND_PROGRESS.STAGE_9:
			case ISLAND_PROGRESS.STAGE_10:
			case ISLAND_PROGRESS.BRIDGE_EVENT:
				_id = (int)_p-1;
				break;
			}
			
			return _id;
		}
	}
	
	public bool IsSkipPop
	{
		get{
			// Any other sub status, including NONE and STAGE3_PARTY_EDIT, gives false.
			return
				m_subStatus == SUB_STATUS.FIRST_DOWNLOAD ||			//初回ダウンロード
				m_subStatus == SUB_STATUS.GACHA70_RESULT //70ガチャ中
				;
		}
	}
	
	public bool IsDownloadComplete
	{
		get{
			return ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.FIRST_DOWNLOAD_COMPLETE); 
		}
	}
	
	public static void DestroyManager()
	{
		if (m_instance != null) 
		{
			// Destroy is given the component, so the GameObject that Instance created remains.
			// Clearing m_instance makes the next Instance access build a new one.
			GameObject.Destroy(m_instance);
			m_instance = null;
		}
	}
	
	public int CheckPoint
	{
		get{
			// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch reads as
			// _SEQ_LOGIN. The getter rounds to a restart point, while the setter stores the raw
			// value and saves at once.
			int _CheckPoint = PlayerPrefs.GetInt("CheckPoint");
			return AdjustCheckPoint(_CheckPoint); 
		}
		set{ 
			PlayerPrefs.SetInt("CheckPoint",value);
			PlayerPrefs.Save();
		}
	}
	
	private _SEQ_TUTORIAL TutorialSequence
	{
		get
		{
			int _CheckPoint = CheckPoint;
			Debug.Log("Load:" + _CheckPoint);
			// AdjustCheckPoint returns only 0, 23, 25 or 37, all at most 39. This check therefore
			// passes on every read, and each read sets IsTutorialMana.
			if(_CheckPoint <= 39)
			{
				IsTutorialMana = true;
			}
			return (_SEQ_TUTORIAL)_CheckPoint; 
		}
	}

	/// <summary>
	/// Rounds a saved step down to the state a restart should resume from. For example 10 gives 0
	/// (login), 24 gives 23, 30 gives 25, and 37 or 42 gives 37 (_SEQ_CONNECT_GACHA). A negative
	/// value fails every range and also gives 37.
	/// </summary>
	private int AdjustCheckPoint(int _CheckPoint)
	{
		//ログイン直後(初めて起動したら)
		//TitleSequenceを経由する。
		if(_CheckPoint >= 0 && _CheckPoint < 23)
		{
			return (int)_SEQ_TUTORIAL._SEQ_LOGIN;
		}
		//ログインあたりのゲーム会話(1人目のステージ1)終了、0-3戦闘終了、ステージ移動前
		else if(_CheckPoint >= 23 && _CheckPoint < 25)
		{
			return (int)_SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST;
		}
		//ステージ移動前から終了直前まで
		else if(_CheckPoint >= 25 && _CheckPoint < 37)
		{
			return (int)_SEQ_TUTORIAL._SEQ_CONNECT_WORLD_2;
		}
		
		return (int)_SEQ_TUTORIAL._SEQ_CONNECT_GACHA;
	}
	
	/// <summary>
	/// Setting IsIdle to IsOneTime means a plain call lets Update run the new state next frame. The
	/// new value is stored before the callback runs, so CallBackOSC sees it. A given SeqProcess is
	/// kept as Process for the single-quest state. With IsOneTime it is also queued to run once on
	/// the next idle frame.
	/// </summary>
	public void NextSequence(SequenceProcess SeqProcess = null, bool IsOneTime = false){
		
		IsIdle = IsOneTime;
		
		int _seq = (int)m_sequence;
		_seq++;
		Sequence = (_SEQ_TUTORIAL)_seq;
		
		//シーケンスが変わった瞬間にここが走る
		if(SeqProcess != null)
		{
			Process = SeqProcess;
			
			if(IsIdle)
			{
				Idle(Process);
			}
		}
		
		if(CallBackOSC != null)
		{
			CallBackOSC(m_sequence);
			CallBackOSC = null;
		}
	}
	
	//一個前に戻る用
	public void BackSequence()
	{
		// Always resumes Update and leaves Process and IdleProcess as they are.
		IsIdle = false;
		
		int _seq = (int)m_sequence;
		_seq--;
		Sequence = (_SEQ_TUTORIAL)_seq;
		
		if(CallBackOSC != null)
		{
			CallBackOSC(m_sequence);
			CallBackOSC = null;
		}
		
	}
	
	/// <summary>
	/// Kept until another NextSequence call replaces it. The single-quest state runs it each time
	/// that state is reached while not idle.
	/// </summary>
	private SequenceProcess Process = null;
	//毎フレームここを走る、その後Idel終了と同時にここを消します。
	bool IsIdle = true;
	private SequenceProcess IdleProcess = null;
	
	/// <summary>
	/// Idleでシーケンスが止まったタイミングでシーケンスを走らせたい場合
	/// </summary>
	public void Idle(SequenceProcess OnIdle = null)
	{
		// Passing null keeps any queued IdleProcess rather than clearing it.
		if(OnIdle != null)
		{
			IdleProcess = OnIdle;
		}
		IsIdle = true;
	}
	public void StopIdle()
	{
		// Update resumes on the next frame with the current Sequence, so the same state runs
		// again.
		IsIdle = false;
	}
	
	TutorialOverlayManager m_refTOM = null;
	
	public void clearRefTOM() {
		// Makes the next refTOM call show the TutorialOverlay again to get a fresh reference.
		m_refTOM = null;
	}

	//チュートリアルからタイトルシーンに行かず
	//スタックで持ってAwakeから実行始める時用。
	//マスターデータロードの直後に使う。
	void Awake()
	{
		// A second component never takes over the singleton or reloads the sequence.
		if (m_instance != null) return;
		m_instance = this;

		// Restores the sequence from the saved checkpoint. Reading it also sets IsTutorialMana.
		Sequence = TutorialSequence; 
		
		refTOM().HideCursors();
	}
	
	TutorialOverlayManager refTOM()
	{
		// The bool cast is Unity's object test, false for both null and destroyed, so a closed
		// overlay is shown again. It returns null and logs an error when ShowOverlay gives
		// nothing.
		if((bool)m_refTOM)
		{
			return m_refTOM;
		}
		else
		{
			GameObject _objOverlay = UIManager.ShowOverlay("TutorialOverlay");
			if(_objOverlay != null)
			{
				m_refTOM = _objOverlay.GetComponent<TutorialOverlayManager>();
				return m_refTOM;
			}
			else
			{
				Debug.LogError("ShowOverlay(TutorialOverlay) is null");
				return null;
			}
		}
	}
	
	/// <summary>
	/// A reused parameter table, cleared before each world map screen change.
	/// </summary>
	Dictionary<string, object> Param = new Dictionary<string, object>();
	
	void Update()
	{
		// While idle, the queued IdleProcess runs on one frame only and no state runs. States that
		// need outside input call Idle() so they are not repeated every frame.
		if(IsIdle)
		{
			if(IdleProcess != null)
			{
				IdleProcess();
				IdleProcess = null;
			}
			return;
		}
		if(!IsTutorial)
		{
			// Outside the tutorial every frame lands in the end state, whatever was stored.
			Sequence = _SEQ_TUTORIAL._SEQ_TUTORIAL_END;
		}
		
		// A state that sets Sequence itself advances one state per frame. Empty cases wait for an
		// overlay tap to set the next state. States without a case, such as _SEQ_PUZZLE_STEP_2_1,
		// 3_1, 4_1, S2_2_1 and the END steps, stay put until other code moves Sequence.
		switch(Sequence)
		{
			/************************************************************
			 * 最初に起動した時
			 * Titleシーンで止めたいのでこのまま、カーソルをシーンチェンジする。
			 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_LOGIN:
			NextSequence();
			break;

		/************************************************************
		 * Loginから移行したもの 
		 * ワールドマップ遷移後のチュートリアルとり
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_SHOW_STORY:
			// Jumps from 1 straight to 5, past the loading and arrow states.
			Sequence = _SEQ_TUTORIAL._SEQ_CONNECT_WORLD;
			break;

		case _SEQ_TUTORIAL._SEQ_SHOW_WORLDMAP_LOADING:
		case _SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_FIRST_QUEST:
			Param.Clear();
			UIManager.ChangeScreen("ScreenWorldMap", Param, "FadeImage");
			Idle();
			break;

		case _SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SINGLE_QUEST:
			
			// Runs the Process passed to the last NextSequence that had one, then parks.
			if(Process != null)
			{
				Process();
			}
			
			Idle();
			break;
			
		case _SEQ_TUTORIAL._SEQ_CONNECT_WORLD:
			
			APIAccessParameter _param = new APIAccessParameter();
			_param.m_nWorldDungeonIdForStart = 1;
			_param.m_nWorldDeckNoForStart = 1;	//チュートリアル中はデッキ固定
			_param.m_nTutorialStep = 1;
			// The coroutine waits for map assets, clears the world and starts tutorial quest 1.
			// Its success callback calls NextSequence, moving 5 to 6 (_SEQ_PUZZLE_STEP_1_1). The
			// Idle below stops this case from starting a second coroutine on the next frame.
			StartCoroutine(_WaitForMapAssets(1));
			Idle();
			break;
			
		/************************************************************
		 *  チュートリアルエリア1
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_1:
			// Runs every frame while in this state. It sets no next state.
			refTOM().HideCursors();
			break;
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_2:
			refTOM().HideCursors();
			
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);
			
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_1,false);			
			
			// The tap handler moves on to the closing step. Parking in 1_3 right after means the
			// board is built only once.
			refTOM().OnTap = () => {	
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_4;
				
			};
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_3;
			break;

		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_3:
			break;

		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_4:
			
			UIManager.CloseOverlay("TutorialOverlay");
			
			// 2_1 has no case, so the sequence waits there for outside code.
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_1;

			break;
			
		/************************************************************
		 *  チュートリアルエリア2
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_2:
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_2, true);
			
			// The same pattern as area 1 with PATTERN_2: build the board once, park in 2_3 and
			// close on tap via 2_4.
			refTOM().OnTap= () => {	
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_4;
			};
		
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_3;
			break;
		
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_3:
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_4:
			
			UIManager.CloseOverlay("TutorialOverlay");
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_1;
			break;
			
			/************************************************************
		 *  チュートリアルエリア3
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_2:
			
			// Skips the 3_3 wait state and shows no board in area 3.
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_4;
			break;
		
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_3:
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_4:
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_1;
			break;


			/************************************************************
		 *  チュートリアルエリア4-1(隠しコンボ)
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_2:
		
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);			
			// PATTERN_13 board. The tap leads to 4_4, which closes the overlay.
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_13,false);			
			
			refTOM().OnTap= () => {	
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_4;
			};
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_3;
			break;
		
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_3:
			break;
			
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_4:
			
			UIManager.CloseOverlay("TutorialOverlay");
			// 200 has no event case in UpdateStatusPoint, so only the tutorial step is queued.
			UpdateStatusPoint((int)STATUSPOINT.MANYAN);
			
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_END;
			break;
		
		case _SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST:
			
			// Uses the trailer fade only when TrailerManager reports it available. Otherwise the
			// screen changes with default arguments.
			if(TrailerManager.IsTrailerAvailable)
			{
				UIManager.ChangeScreen("ScreenWorldMap" ,null , "FadeTrailer");
			}
			else
			{
				UIManager.ChangeScreen("ScreenWorldMap");
			}
			Idle();
			break;
		case _SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_SINGLE_QUEST:
			//SENDEVENT
			UpdateStatusPoint((int)STATUSPOINT.SECONDBATTLE);
			Idle();
			break;
			
			/************************************************************
		 * 第2ステージセクション
		 ************************************************************/

		case _SEQ_TUTORIAL._SEQ_CONNECT_WORLD_2:
			
			// Same flow as the first connect with stage 2. Success moves 25 to 26
			// (_SEQ_PUZZLE_STEP_S2_1_1).
			StartCoroutine(_WaitForMapAssets(2));
			Idle();
			break;
		
		/************************************************************
		 *  チュートリアルエリア2
		 ************************************************************/
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_1:
			
			// Sets map progression to 2, then waits for outside code to advance.
			WorldMapDataManager.Instance.TutorialSetProgression = 2;

			Idle();
			break;

		//モンスター落としてください
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_2:
			refTOM().HideCursors();
			
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_5, false);
			
			
			// The tap jumps past S2_1_3 to S2_1_4, which closes the overlay and moves to S2_2_1.
			refTOM().OnTap = () => {  
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_4;
			};
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_3;
			
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_3:
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_1_4:
			UIManager.CloseOverlay("TutorialOverlay");
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_1;
			break;
		
			
		/************************************************************
		 *  チュートリアルエリア5
		 ************************************************************/
			//危機契機(2スロ落とす)
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_2:
			refTOM().HideCursors();
			
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_11, false);
			
			// This board's tap leads to a second board (S2_2_3_1, PATTERN_6) rather than closing.
			// Its own tap then reaches S2_2_4.
			refTOM().OnTap = () => {  
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3_1;
			};
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3;
			
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3:
			
			break;
			
		//覚醒(光スロ追加)
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3_1:
			refTOM().HideCursors();
			
			UIManager.ShowOverlay("TutorialOverlay");
			refTOM().HideBoard(true);
			refTOM().ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_6, false);  
			refTOM().OnTap = () => {  
				Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_4;
			};
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3_2;			
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_3_2:
			break;
			
		case _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_4:
			UIManager.CloseOverlay("TutorialOverlay");
			
			//SENDEVENT
			UpdateStatusPoint((int)STATUSPOINT.AWAKEN);
			
			Sequence = _SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_END;
			break;
			
			/************************************************************
		 * 第3ステージセクション
		 ************************************************************/
			
		case _SEQ_TUTORIAL._SEQ_CONNECT_GACHA:
			
			// When the tutorial gacha is known to be missing, this case does nothing and does not
			// idle, so it repeats as an empty state each frame. Otherwise it sets path 0 to
			// progress 3 and only clears the world through level 0. It requests the gacha list
			// with handlers named by string and idles until GachaSuccess stops the idle.
			if(!isGachaMissing)
			{
				WorldMapDataManager.Instance.SetLastPathAndProgress(0,3);
				
				StartCoroutine(_WaitForMapAssets(0));
				APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST,this,"GachaSuccess","GachaFail");
				// The friend invite request is sent at most once while isReqdFriendInviteData
				// stays true.
				if(masterDataManager.Instance.isTwitterRetryGachaAvailable() &&
						!masterDataManager.Instance.socialData.isReqdFriendInviteData) {
					APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_FRIEND_INVITE,this);
					masterDataManager.Instance.socialData.isReqdFriendInviteData = true;
				}

				Idle();
			}
			break;

		case _SEQ_TUTORIAL._SEQ_GACHA_1:

			// Saves 37, which AdjustCheckPoint maps back to 37, so a restart from here resumes at
			// _SEQ_CONNECT_GACHA.
			UpdateTutorialStep(37,true);
			
			// A retry gacha or a missing gacha skips the board and goes straight to the status
			// step in GACHA_3.
			if(masterDataManager.Instance.isTutoRetryGacha())
			{
				Sequence = _SEQ_TUTORIAL._SEQ_GACHA_3;
			}
			else if(isGachaMissing)
			{
				Sequence = _SEQ_TUTORIAL._SEQ_GACHA_3;
			}
			else
			{
				UIManager.ShowOverlay("TutorialOverlay");
				refTOM().HideCursors();
				
				
				string generatedMessage = UIManager.LocalizeTitleKey("TUTORIAL_GACHA","マナーあげるよ");
				string spritename = "Battle_Tutorial_GACHA";
				string generatedMessagetxt = UIManager.LocalizeKey("TUTORIAL_GACHA","貰ったマナーでガチャーを引いて");
				refTOM().ShowCommonBoard(generatedMessage, spritename, generatedMessagetxt, false);
				
				// The tap opens the shop exchange modal with a callback that moves to GACHA_3.
				// Meanwhile the state parks in GACHA_2 so the board is built once.
				refTOM().OnTap= () => {	
					Dictionary<string, object> json = new Dictionary<string, object>();
					System.Action cb = () => {
						Sequence = _SEQ_TUTORIAL._SEQ_GACHA_3;
					} ;
					json.Add("TutorialCallBack", cb);
					
					json.Add("ShopResultTitle", UIManager.LocalizeKey("SHOP_EXCHANGE_RESULT_TITLE_TUTORIAL"));
					UIManager.ShowModal("PopupShopExchange", json);
					refTOM().HideBoard(true);
				};
				
				Sequence = _SEQ_TUTORIAL._SEQ_GACHA_2;
			}
			break;
		
		case _SEQ_TUTORIAL._SEQ_GACHA_2:
			break;
		case _SEQ_TUTORIAL._SEQ_GACHA_3:

			//SENDEVENT
			if(!SendPartyStatusGacha)
			{
				UpdateStatusPoint((int)STATUSPOINT.GACHA);
				SendPartyStatusGacha = true;
			}
			Idle();
			break;
		case _SEQ_TUTORIAL._SEQ_GACHA_4:
			
			refTOM().HideCursors();
			
			// Passing null keeps any IdleProcess already queued.
			Idle(null);
			break;
		
		// The switch still runs every frame in this state. This case does nothing.
		case _SEQ_TUTORIAL._SEQ_TUTORIAL_END:
			break;
			
		}
	}

	/// <summary>
	/// These statics are not reset by DestroyManager, so they hold for the whole process.
	/// </summary>
	static public bool SendPartyStatusGacha = false;
	static public bool isFirstGachaPlayedAtBoot = false;
	static public bool isGachaMissing = false;
	static public bool NeedOpenFriendinviteWorldMap = false;
	static public bool NeedSecondGachaPlay = false;
	/// <summary>
	/// Equals (int)ISLAND_PROGRESS.BRIDGE_EVENT. IsTutorialBridge needs progress to equal it
	/// exactly, and IsHideEvoNavi hides below it.
	/// </summary>
	public static int TUTORIAL_BRIDGE_PROGRESS = 12;

	public void SetTutorialEnd()
	{
		UIManager.CloseOverlay("TutorialOverlay");
		// Closes the overlay first, so no tutorial board stays over the next screen.
		Sequence = _SEQ_TUTORIAL._SEQ_TUTORIAL_END;
	}


	
	
	/// <summary>
	/// Polls once per end of frame until map assets finish loading, then destroys the world. Level
	/// 0 stops there. Any other level is used as progression, stage id and dungeon id before the
	/// tutorial quest starts with the connect callbacks below.
	/// </summary>
	IEnumerator _WaitForMapAssets(int level = 0)
	{
		//取りあえずロード終了まで
		while (!WorldMapDataManager.Instance.IsFinishedLoadingAssets())  
		{
			yield return new WaitForEndOfFrame();
		}
		
		//絶対消す
		WorldMapDataManager.Instance.DestroyWorld();
		
		
		if(level != 0)
		{
			WorldMapDataManager.Instance.TutorialSetProgression = level;
			
			WorldMapDataManager.Instance.AdvancePathForStageID(level);
			
			QuestManager.Instance.DungeonID = level;
			QuestManager.Instance.TutorialQuestStart(StageConnectSuccess,StageConnectError);
		}
		
		yield return null;
	}
	
	public void Success()
	{
	}
	public void Fail()
	{
	}

	public void StageConnectSuccess()
	{
		// Fades the music out before the screen change.
		GameSoundManager.Instance.FadeOutToPlay(GameSoundManager._SOUND_BGM._SOUND_BGM_NONE,false);

		Dictionary<string, object> param = new Dictionary<string, object>();
		// The key carries the dungeon id, for example "UseCMTrailer1" for stage 1.
		param.Add("UseCMTrailer" + QuestManager.Instance.DungeonID, true);

		if(masterDataManager.Instance.missionCmBalloonStageId > 0)
		{
			UIManager.ChangeScreen("ScreenBattle", param, "FadeTrailer");
		}
		else
		{
			UIManager.ChangeScreen("ScreenBattle", param, "FadeImage");
		}

		// Clears idle and advances, so the puzzle steps begin. For example 5 becomes 6 and 25
		// becomes 26.
		NextSequence();
	}

	
	public void StageConnectError(APIAccessCallbackArgument _arg)
	{		
		// Sequence is left on the connect state, so the next frame runs it again and retries the
		// map wait and quest start.
		StopIdle();
	}
	
	
	public void GachaSuccess()
	{
		
		// Resumes Update while Sequence is still _SEQ_CONNECT_GACHA.
		StopIdle();
		
		
		// An index of zero or more means a tutorial-theme gacha exists. A negative index takes the
		// missing branch.
		if( masterDataManager.Instance.gachaData.GetDefaultIndexByThemeId( GachaData.GACHA_THEMA_ID_TUTORIAL ) >= 0 ) {
			UIManager.ChangeScreen("ScreenGachaTop");
		}
		//レスポンスが返っても失敗だった時
		else {
			
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			dic.Add("Title", UIManager.LocalizeTitleKey("TUTORIAL_GACHA_MISSING"));
			dic.Add("Message", UIManager.LocalizeKey("TUTORIAL_GACHA_MISSING"));
			UIManager.ShowModal("ModalMessage", dic, 
			                    ((Dictionary<string, object> param) => {
				//ModalMessage OK ボタン押下
				UIManager.ChangeScreen("ScreenWorldMap");
			}), false);		
			
			// Set as soon as the modal opens, not when OK is pressed. From then on
			// _SEQ_CONNECT_GACHA sends no requests and GACHA_1 goes straight to GACHA_3.
			isGachaMissing = true;
			Debug.LogWarning("FirstGacha is not found.");
		}
	}

	public void GachaFail()
	{
		// Requests the list again with the same handlers, so each failure triggers another request
		// at once.
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST,this,"GachaSuccess","GachaFail");
	}
	
	
	public void UpdateTutorialStep(int Step,bool IsImidiate = false)
	{
		// Stores Step raw. Reads round it through AdjustCheckPoint, so 37 comes back as 37 and 30
		// as 25.
		CheckPoint = Step;
	}
	
	public void UpdateStatusPoint(int Point)
	{
		// Points 0, 90, 300, 400 and 500 each send one fixed event number with the user code.
		// Other values, such as 80, 100 and 200, send none.
		switch(Point)
		{
		case (int)STATUSPOINT.TITLE: 
			TWFoxtrack.sendEvent(30505,masterDataManager.Instance.userDataInfo.UserCode);				
			break;
		case (int)STATUSPOINT.AGREEMENT: //利用規約
			TWFoxtrack.sendEvent(30506,masterDataManager.Instance.userDataInfo.UserCode);
			break;
		case (int)STATUSPOINT.SECONDBATTLE:
			TWFoxtrack.sendEvent(30507,masterDataManager.Instance.userDataInfo.UserCode);
			break;
		case (int)STATUSPOINT.AWAKEN:
			TWFoxtrack.sendEvent(30508,masterDataManager.Instance.userDataInfo.UserCode);
			break;
		case (int)STATUSPOINT.GACHA:
			TWFoxtrack.sendEvent(30509,masterDataManager.Instance.userDataInfo.UserCode);
			break;
		}
		APIAccessParameter _parameter = new APIAccessParameter();
		_parameter.m_nTutorialStep = Point;
		// Every point, including those without an event, is handed to ReserveAccess as the
		// TUTORIAL_SET_STEP value.
		APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, _parameter);
	}	
	
	/// <summary>
	/// ナミグモンドブネズミーがいない。
	/// </summary>
	public static bool IsMonsterPartyCheckAtGrassStage()
	{
		//逃避岩前の芝生ステージに飛んだ時、ここが走る
		//ナミグモンドブネズミーがいれば出っぱなし。
		//⑥-3ステージ用
		
		//①デッキ１のチェック
		int lastparty = DataAgent.Instance.LastUsedParty;
		// The party number is LastUsedParty plus one. Slot keys of 0 or less are skipped, as are
		// keys with no user monster data.
		userMonsterPartyData partyData = masterDataManager.Instance.userMonster.getMonsterPartyData(lastparty + 1);
		int[] keyArray = new int[] { partyData.UserMonsterId1, partyData.UserMonsterId2, partyData.UserMonsterId3, partyData.UserMonsterId4 };
		
		List<monsterMasterData> party = new List<monsterMasterData>();
		for(int mIdx = 0; mIdx < keyArray.Length; mIdx++) 
		{
			int userMonsterKey = keyArray[mIdx];
			if(userMonsterKey > 0) 
			{
				userMonsterData data = masterDataManager.Instance.userMonster.getMonsterData(userMonsterKey);
				if (data != null) 
				{
					monsterMasterData mData = masterDataManager.Instance.getMonsterMasterData(data.MonsterId);
					party.Add(mData);
				}
			}
		}
		
		int conditionCount = 0;
		for(int mIdx = 0 ; mIdx < party.Count ; mIdx++)
		{
			monsterMasterData data = party[mIdx];
			
			//レア度3になってかつ、風
			if(data.Rare >= 3 && data.Attribute == 1 && data.MonsterCategoryId != 21)
			{
				conditionCount++;
			}
		}
		
		// Any one such member gives false. None, including an empty party, gives true.
		if(conditionCount > 0)//見つかれば強い
		{
			return false;
		}
		
		return true;
	}

	public static float GetCMLoadingImageWaitTime(){

		float weitTime = 2.0f;
		// Master data gives tenths of a second, so 25 becomes 2.5f. Zero or negative keeps the
		// 2.0f default.
		int at = masterDataManager.Instance.tutorialImageWaitTime;

		if (at > 0) {
			weitTime = at / 10f;
		}

		Debug.LogWarning ("CM_LOADING_IMAGE_WAIT_TIME : " + weitTime);
		return weitTime;
	}


	/*
	 * 初期6体のチェック
	 */
	public static bool IsStartMonsterPartyCheck()
	{
		// Each id in the start list is looked up with getMonsterMasterData, and the result is
		// added even when it is null.
		List<int> initpartycategories = masterDataManager.Instance.GetStartMonsters();
		
		List<monsterMasterData> initparty = new List<monsterMasterData>();
		for (int i = 0; i < initpartycategories.Count; i++)
		{
			int monsterid = initpartycategories[i];
			monsterMasterData mData = masterDataManager.Instance.getMonsterMasterData(monsterid);
			initparty.Add(mData);
		}

		int lastparty = DataAgent.Instance.LastUsedParty;
		userMonsterPartyData partyData = masterDataManager.Instance.userMonster.getMonsterPartyData(lastparty + 1);
		int[] keyArray = new int[] { partyData.UserMonsterId1, partyData.UserMonsterId2, partyData.UserMonsterId3, partyData.UserMonsterId4 };
		
		List<monsterMasterData> now_party = new List<monsterMasterData>();
		for(int mIdx = 0; mIdx < keyArray.Length; mIdx++) 
		{
			int userMonsterKey = keyArray[mIdx];
			if(userMonsterKey > 0) 
			{
				userMonsterData data = masterDataManager.Instance.userMonster.getMonsterData(userMonsterKey);
				if (data != null) 
				{
					monsterMasterData mData = masterDataManager.Instance.getMonsterMasterData(data.MonsterId);
					now_party.Add(mData);
				}
			}
		}
		
		// Every pair of party member and start entry with a matching category adds one. The test
		// passes when matches reach the party size. For example, 4 members with 3 matches gives
		// false, and an empty party passes with 0 >= 0.
		int now_please = now_party.Count;
		int conditionCount = 0;
		for(int mIdx = 0 ; mIdx < now_party.Count ; mIdx++)
		{
			monsterMasterData data = now_party[mIdx];

			for(int idx = 0 ; idx < initparty.Count ; idx++)
			{
				monsterMasterData instance = initparty[idx];
				
				if(data.MonsterCategoryId == instance.MonsterCategoryId)
				{
					conditionCount++;
				}
			}
		}
		
		if(conditionCount >= now_please)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 2度目のガチャチュートリアルを開始する判定
	/// </summary>
	/// <returns></returns>
	public static bool NeedSecondGacha()
	{
		// Once the SecondGacha sub step is flagged, this is always false.
		if(DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.SecondGacha]) return false;
		
		Dictionary<int, MapPath> _map = WorldMapDataManager.Instance.MapPaths;
		if(_map == null){
			Debug.LogWarning("NO MAPPATH SECONDGACHA");
			// Without map paths, the static NeedSecondGachaPlay decides.
			return NeedSecondGachaPlay;
		}

		MapPath p = _map[0];
		
		if(p.GetProgress() == SecondGachaProgress)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// CM訴求ガチャを出す判定
	/// </summary>
	/// <returns></returns>
	public static bool NeedCmGacha()
	{
		// Needs the giant gacha flag, a free rare gacha and a remaining balloon count. Otherwise
		// the result is false.
		if(!masterDataManager.Instance.giantGacha) return false;
		if( masterDataManager.Instance.gachaData.GetDefaultIndexFree(GachaData.GachaCategory.Rare) < 0 ) return false;	//ガチャ出てないからやめとこ

		if (Instance.IsShowGacha20Balloon)
		{

			Dictionary<int, MapPath> _map = WorldMapDataManager.Instance.MapPaths;
			if(_map == null){
				return NeedGiantGachaPlay;
			}
			
			
			//指定ステージ取得
			int stageId = masterDataManager.Instance.missionCmBalloonStageId;
			List<int> _l = WorldMapDataManager.Instance.GetPathAndProgress(stageId);
			// GetPathAndProgress gives {path, progress}, with -1 as the path when the stage is not
			// on the map.
			if(_l[0] == -1)
			{
				Debug.LogWarning("対象ステージが見つからない stageid:" + stageId);
				return false;
			}
			
			int pathId = _l[0];
			int progress = _l[1];
			MapPath p = _map[pathId];
			// True once the path has passed the stage's slot. For a stage at progress 4, path
			// progress 5 or more counts.
			if(p.GetProgress() >= progress+1)
			{
				return true;
			}
		}
		
		return false;
	}
	public static bool IsClearStage( int _stageId )
	{
		Dictionary<int, MapPath> _map = WorldMapDataManager.Instance.MapPaths;
		if(_map == null){
			return false;
		}
		
		//指定ステージ取得
		int stageId = _stageId;
		List<int> _l = WorldMapDataManager.Instance.GetPathAndProgress(stageId);
		if(_l[0] == -1)
		{
			Debug.LogWarning("対象ステージが見つからない stageid:" + stageId);
			return false;
		}else
		{
			int pathId = _l[0];
			int progress = _l[1];
			MapPath p = _map[pathId];
			// For whole numbers this equals the >= progress+1 test in NeedCmGacha.
			if(p.GetProgress() > progress)
			{
				return true;
			}
		}
		return false;
	}

	//初心者カメラ(ずーーーーーっと見せる仕様に)
	public bool NeedBeginnerZoomOut()
	{
		//チュートリアル
		if (IsTutorial)
		{
			// Never during the tutorial.
			return false;
		}


		//指定ステージ取得
		int stageId = masterDataManager.Instance.missionCmBalloonStageId;
		// Zero or less means no balloon stage is configured.
		if(stageId <= 0)
		{
			return false;
		}
		
		List<int> _l = WorldMapDataManager.Instance.GetPathAndProgress(stageId);
		
		// True only when the balloon stage is on path 0 at or beyond current tutorial progress.
		// For example, a stage at slot 8 with progress 7 gives true.
		if(_l[0] == 0 && _l[1] >= (int)TutorialProgress)
		{
			return true;
		}
		return false;
	}
	
	public static bool IsTutorialBridge()
	{
		// Needs a loaded map, the world map screen, a WorldMap component and path 0, and otherwise
		// returns false.
		if(!WorldMapDataManager.Instance.IsWorldMapLoaded()){
			return false;
		}
		
		// 現在表示中の画面がマップ画面でない場合は、無条件に操作を無効化する
		if(UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap) ) return false; 

		WorldMap _w = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
		if(_w == null){
			return false;
		}
		MapPath _p = _w.GetPathByNumber(0);
		if(_p == null) {
			return false;
		}
		int prog = _p.GetProgress();

		// チュートリアルステージ12まで進行しているかどうかを判定する
		if(prog == TUTORIAL_BRIDGE_PROGRESS) return true;
		
		return false;
	}
	
	
	public void ExecTutorialDownload()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		
		// Ends the state machine and sets FIRST_DOWNLOAD, which makes IsSkipPop true.
		Sequence = _SEQ_TUTORIAL._SEQ_TUTORIAL_END;
		
		SetSubStatus(SUB_STATUS.FIRST_DOWNLOAD);
		

			
		dic.Add("Title", UIManager.LocalizeTitleKey("FIRST_DOWNLOAD_REQUIRED"));
		dic.Add("Message", UIManager.LocalizeKey("FIRST_DOWNLOAD_REQUIRED"));
		dic.Add("ConfirmText", UIManager.LocalizeKey("NEXT_BUTTON","次へ"));
		UIManager.ShowModal("ModalMessage",dic,
			((Dictionary<string, object> x) => {
				// On confirm it opens the download title screen in download-only mode and clears
				// secretGachaMerchantInfo.
				Dictionary<string,object> downloadOnly = new Dictionary<string, object>();
				downloadOnly.Add("DownloadOnly",true);
				UIManager.ChangeScreen("ScreenDownloadTitle", downloadOnly);

				masterDataManager.Instance.secretGachaMerchantInfo = null;
			}));
		
		
		
	}
	
	
	//一度きり⛄
	public bool CheckMovieGachaInfo
	{
		// Needs a movie gacha URL and tutorial progress of at most 3. The preference key uses the
		// second '&'-separated part of the URL, so "a&b" gives CM_MOVIE_GACHA_INFO_b, and a URL
		// without '&' uses suffix 0. A positive stored value means the popup was already shown.
		get
		{
			//動画ガチャはURLが無い
			if(string.IsNullOrEmpty(masterDataManager.Instance.specialMovieGachaInformationUrl))
			{
				return false;
			}
			
			int stageId = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);
			if(stageId > 3)
			{
				return false;
			}
			
			string url = masterDataManager.Instance.specialMovieGachaInformationUrl;
			string[] _params = url.Split(new char[]{'&'});
			
			string _clientPrefsKey = string.Format("CM_MOVIE_GACHA_INFO_{0}",0);
			if(_params.Length>1)
			{
				_clientPrefsKey = string.Format("CM_MOVIE_GACHA_INFO_{0}",_params[1]);
			}
			
			if(TeldevoPrefs.GetInt(_clientPrefsKey) > 0)
			{
				return false;
			}	
			return true;
		}
	}
	
	/// <summary>
	/// 〆動画ガチャ情報モーダルを表示
	/// </summary>
	public bool OpenMovieGachaInfo(System.Action cb = null)
	{
		// Repeats the check, then builds the same key so the mark below hits the one the check
		// reads.
		if(!CheckMovieGachaInfo)
		{
			return false;
		}
		
		string url = masterDataManager.Instance.specialMovieGachaInformationUrl;
		string[] _params = url.Split(new char[]{'&'});
		
		string _clientPrefsKey = string.Format("CM_MOVIE_GACHA_INFO_{0}",0);
		if(_params.Length>1)
		{
			_clientPrefsKey = string.Format("CM_MOVIE_GACHA_INFO_{0}",_params[1]);
		}
		
		Dictionary<string, object> cmgachaJson = new Dictionary<string, object>();
		cmgachaJson.Add("url",APIAgent.Instance.FixPath(masterDataManager.Instance.specialMovieGachaInformationUrl));
		cmgachaJson.Add("title", UIManager.LocalizeKey("CMCP_NEWS_TITILE",string.Empty));
		cmgachaJson.Add("isDelayClose",true);
		// The callback, when given, runs when the modal closes.
		UIManager.ShowModal("PopupWebMyMonsterMission" ,cmgachaJson ,
		                                        (Dictionary<string, object> x) => {	if(cb != null) cb();	});
		
		//一度きり⛄
		TeldevoPrefs.SetInt(_clientPrefsKey,1);
		TeldevoPrefs.Save();
		
		return true;
	}
	
	
	/// <summary>
	///周年記念イベントガチャ情報があるなら
	/// </summary>
	public bool CheckAnniversaryInfo
	{
		// Same rules as CheckMovieGachaInfo but uses the special gacha URL and the
		// CM_COMBACK_INFO_ prefix, so the two keep separate once-only marks.
		get
		{
			//周年記念イベントガチャはURLが無い
			if(string.IsNullOrEmpty(masterDataManager.Instance.specialGachaInformationUrl))
			{
				return false;
			}
			
			int stageId = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);
			if(stageId > 3)
			{
				return false;
			}
			
			string url = masterDataManager.Instance.specialGachaInformationUrl;
			string[] _params = url.Split(new char[]{'&'});
			
			string _clientPrefsKey = string.Format("CM_COMBACK_INFO_{0}",0);
			if(_params.Length>1)
			{
				_clientPrefsKey = string.Format("CM_COMBACK_INFO_{0}",_params[1]);
			}
			
			if(TeldevoPrefs.GetInt(_clientPrefsKey) > 0)
			{
				return false;
			}	
			return true;
		}
	}
	
	/// <summary>
	/// 周年記念イベントガチャ情報モーダルを表示
	/// </summary>
	public bool OpenAnniversaryInfo(System.Action cb = null)
	{
		// Same flow as OpenMovieGachaInfo, without isDelayClose and with its own title key.
		if(!CheckAnniversaryInfo)
		{
			return false;
		}
		
		string url = masterDataManager.Instance.specialGachaInformationUrl;
		string[] _params = url.Split(new char[]{'&'});
		
		string _clientPrefsKey = string.Format("CM_COMBACK_INFO_{0}",0);
		if(_params.Length>1)
		{
			_clientPrefsKey = string.Format("CM_COMBACK_INFO_{0}",_params[1]);
		}
		
		Dictionary<string, object> cmgachaJson = new Dictionary<string, object>();
		cmgachaJson.Add("url",APIAgent.Instance.FixPath(masterDataManager.Instance.specialGachaInformationUrl));
		cmgachaJson.Add("title", UIManager.LocalizeKey("EVENT_INFORMATION_TITLE_IN_TUTORIAL",string.Empty));
		UIManager.ShowModal("PopupWebMyMonsterMission" ,cmgachaJson ,
		                                        (Dictionary<string, object> x) => {	if(cb != null) cb();	});
		
		//一度きり⛄
		TeldevoPrefs.SetInt(_clientPrefsKey,1);
		TeldevoPrefs.Save();
		
		return true;
	}
	
	/// <summary>
	/// 周年マッチングガチャごの判定
	/// </summary>
	public void SetGachaSubStatus()
	{
		int stageId = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);
		
		// Only tutorial progress exactly 4 (STAGE_4) sets the sub status. Any other progress
		// leaves it unchanged.
		if(stageId == 4)
		{
			SetSubStatus(SUB_STATUS.GACHA70_RESULT);
		}
	}
	
	/// <summary>
	/// 100ガチャなう(キャラクターバーが消えます)
	/// </summary>
	public bool Show70CpInfomation()
	{			
		// A negative index means no free anniversary gacha. The popup opens only for an
		// information id above 0 whose item exists and is still new, and the result tells whether
		// it opened.
		if(masterDataManager.Instance.gachaData.GetDefaultIndexFree(GachaData.GachaCategory.AnniversaryFree) < 0) {
			return false;	//70ガチャ出てないからやめとこ
		}
		
		//初回起動のみ
		bool IsOpenedCMInformation = false;
		
		int infomationId = masterDataManager.Instance.cm70GachaInfoId;
		if(infomationId > 0)
		{
			informationListItem _information = masterDataManager.Instance.userEtcData.GetInformation(infomationId);
			if(_information != null)
			{
				if(_information.IsNew)
				{
					Dictionary<string, object> _item = new Dictionary<string, object>();
					
					_item.Add("infoItem", _information);
					_item.Add("isForceOpend", true);
					UIManager.ShowModal("PopupNewsInfo", _item,( (Dictionary<string, object> cb) => {
						
					}));
					IsOpenedCMInformation = true;
				}
			}
		}
		return IsOpenedCMInformation;
	}
	
	/// <summary>
	/// 周年記念イベントガチャ用のアニメーション演出再生判定
	/// </summary>
	/// <returns></returns>
	public bool IsPlayFocusAnimFor70Gacha()
	{
		// Tests in order: the open flag, the once-only preference, tutorial mode (true), then
		// progress past 3 with no free anniversary gachas (false). This method never sets the
		// preference.
		if(!masterDataManager.Instance.specialGachaOpenFlg)
		{
			return false;
		}
	
		//一度きり 
		if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PLAY_STAGE3_ANIGACHA_ANIM) > 0)
		{
			return false;
		}
		
		//チュートリアル
		if (IsTutorial)
		{
			return true;
		}
		
		if(	WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL) > 3 
			&& masterDataManager.Instance.gachaData.GetCountByGachaType(GachaData.GachaCategory.AnniversaryFree) == 0)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// フォーカスしてアニメーションする？
	/// </summary>
	/// <param name="stageId"></param>
	/// <returns></returns>
	public bool PlayFocusAnimation(int stageId,string message,System.Action callBack = null)
	{
		
		// Needs a loaded map with paths and a stage found on them, and otherwise returns false.
		if(!WorldMapDataManager.Instance.IsWorldMapLoaded()){
			return false;
		}
		Dictionary<int, MapPath> _map = WorldMapDataManager.Instance.MapPaths;
		if(_map == null){
			return false;
		}


		
		List<int> _l = WorldMapDataManager.Instance.GetPathAndProgress(stageId);
		if(_l[0] == -1)
		{
			Debug.LogWarning("pathとprogressが取得できなかった stageid:" + stageId);
			return false;
		}
		
		int pathId = _l[0];
		int progress = _l[1];

		MapObject _o = null;
		
		//第2配置のパスをさがして
		MapPath p = _map[pathId];
		List<MapObject> _lo = p.GetObjectList();
		for(int idx = 0 ; idx < _lo.Count;idx ++)
		{
			// Only the entry at index progress can match, and it must be a TutorialPoint. GetType
			// here is compared with MapObjectType, so it is MapObject's own member.
			if(_lo[idx].GetType() == MapObject.MapObjectType.TutorialPoint && idx == progress)
			{
				_o = _lo[idx];
				break;
			}
		}
		
		if(_o == null)
		{
			return false;
		}
		
		
		// The WorldMap property looks up and caches the component.
		if(WorldMap == null)
		{
			return false;
		}
		
		//フォーカス
		WorldMap.MoveCameraToObject(_o,WorldMap.DefaultZoomToPercent(),() => {

			if(!string.IsNullOrEmpty(message))
			{
				Dictionary<string, object> _param = new Dictionary<string, object>();
				
				_param.Add("UseText", message);
				_param.Add("FlashEfect", true);
				_param.Add("LockMap", true);
				UIManager.ShowCommonWindow("PopupNoEntry",_param,((Dictionary<string, object> x) => {

					// When the popup closes, the camera goes back to the avatar before callBack
					// runs.
					WorldMap.MoveCameraToObject(WorldMap.GetWorldmapAvatar().GetCurrentLocation(),WorldMap.DefaultZoomToPercent());
					if(callBack != null) callBack();
				}));
			}
		});
		
		return true;
	}
	
	/// <summary>
	/// 指定のステージならチュートリアルをつくっておく
	/// </summary>
	/// <param name="stageId"></param>
	/// <returns></returns>
	public bool IsPartyTutoAfterGacha20(int stageId)
	{
		//該当ステージで、未だにチュートリアルをみてなかったら
		if(stageId == Gacha20NextStageId && stageId == LatestStageId && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.AUTO_PARTY_EDIT_1) == 0)
		{
			return true;
		}
		return false;
	}

	public enum TUTORIAL_CHECK_ACTION_ID
	{
		NONE = 0,
		TRANS_SKILL				= 1,		// ステージ6のマップイベント発生

	}

	public bool NeedTransSkillTutorial()
	{
		// Any configured stage id above 0 asks for the tutorial.
		if(masterDataManager.Instance.transSkillTutorialStageId > 0)
		{	
			return true;
		}

		return false;
	}

	public bool NeedTransTutorialMonster()
	{	
		// A missing key and a zero value both mean no monster tutorial.
		if(Instance.TutorialAction.ContainsKey((int)TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL) && Instance.TutorialAction[(int)TUTORIAL_CHECK_ACTION_ID.TRANS_SKILL] != 0)
		{
			return true;
		}
		
		return false;
	}

	public bool TransTutorialMonserCheck() {
	//ステージ6マップイベント発生時追加のモンスター (No.723/グレイラット、No.51/キュルポフ、No. 224/アピスマン)
		List<int> monsterCategoryIds = new List<int>();

		// The expected categories per slot come from constants, with these defaults used when a
		// constant is missing. The -1 for slot 3 means no category.
		List<int> defaultMonsterCategoryIds = new List<int> { 21, 51, 224, -1};
		List<string> mosterKeys = new List<string> {"TRANS_TUTO_MONSTER_ID1_1", "TRANS_TUTO_MONSTER_ID2", "TRANS_TUTO_MONSTER_ID3", "TRANS_TUTO_MONSTER_ID4"};
		for(int i =0; i< mosterKeys.Count; ++i)
		{
			ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber(mosterKeys[i]);
			if(data != null)
			{
				monsterCategoryIds.Add(data.Value);
			}else{
				monsterCategoryIds.Add(defaultMonsterCategoryIds[i]);
			}
		}

		// Checks party index 1 only, and only as many slots as its monsterData list holds.
		for(int i=0; i < Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData.Count; ++i)
		{
			if(Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData[i] != null && Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData[i].data != null)
			{
				monsterMasterData def = masterDataManager.Instance.getMonsterMasterData(Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData[i].data.MonsterId);
				if(def != null)
				{
					// Slot 0 accepts either the ID1_1 category or the ID1_2 one, which defaults to
					// 723.
					if(i==0 && def.MonsterCategoryId != monsterCategoryIds[i])
					{
						ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber("TRANS_TUTO_MONSTER_ID1_2");
						int defaultId = 723;
						if(data != null)
						{
							defaultId = data.Value;
						}

						if(def.MonsterCategoryId != defaultId)
						{
							return false;
						}
					}else if(i==1 && def.MonsterCategoryId != monsterCategoryIds[i]){
						return false;
					}else if(i==2 && def.MonsterCategoryId != monsterCategoryIds[i]){
						return false;
					}
				}else if(i < 3 && def == null)
				{
					return false;
				}
			}
	
			// Slots 0-2 must be filled and slot 3 must be empty. Passing every slot returns true.
			if(i < 3 && Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData[i] == null)
			{
				return false;
			}

			if(i == 3 && Singleton<MonsterManager>.Instance.monsterPartyList[1].monsterData[i] != null)
			{
				return false;
			}

		}
		return true;
	}

	/// <summary>
	/// 変化チュートリアルのマップイベントを退け
	/// </summary>
	public void SetTransMapEvent(MapEventCheckTransTutorial _mapEvent)
	{
		TransMapEvent = _mapEvent;	
	}
	public void DeactivateTransMapEvent()
	{
		if(TransMapEvent != null)
		{
			// Deactivates once and clears the reference, so a second call does nothing.
			TransMapEvent.DeactivateMapEvent();
			TransMapEvent = null;
		}
	}
	public static bool isDispExpQuestTuto = false;
	private MapEventCheckTransTutorial TransMapEvent = null;

	/// <summary>
	/// パーティー編成のチュートリアルはいります？
	/// </summary>
	/// <returns></returns>
	public bool NeedPopupTransTutorialPartyMessage() {
		// True only when the force flag is on and the stored status is RESERVE (1).
		if(masterDataManager.Instance.forcePopTransDeckExchange && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.TRANS_TUTORIAL_PARTY_CHANGE) == (int)TRANS_TUTORIAL_STATUS.RESERVE) {
			return true;
		}
		return false;
	}
	public enum TRANS_TUTORIAL_STATUS{
		NONE = 0,	//スキル引き継ぎチュートリアル未読
		RESERVE = 1,//スキル引き継ぎチュートリアルまだまだ
		ALREADY = 2,//スキル引き継ぎチュートリアル既読
	}
	
	/// <summary>
	/// 辞書フラグを初期化する
	/// </summary>
	public void FinishTransTutorialPartyMessage() {
		// Writes NONE (0), not ALREADY, which makes NeedPopupTransTutorialPartyMessage false from
		// here on.
		TeldevoPrefs.SetData(TeldevoPrefs.GKEY.TRANS_TUTORIAL_PARTY_CHANGE , (int)TRANS_TUTORIAL_STATUS.NONE );
		TeldevoPrefs.Save();
	}

	/// <summary>
	/// まだだしますよ
	/// </summary>
	public void SetupTransTutorialPartyMessage() {
		TeldevoPrefs.SetData(TeldevoPrefs.GKEY.TRANS_TUTORIAL_PARTY_CHANGE , (int)TRANS_TUTORIAL_STATUS.RESERVE);
		TeldevoPrefs.Save();
	}

	
	/// <summary>
	/// 見せる回数制限を殺す
	/// </summary>
	public void PopupTransTutorialPartyMessage() {
		
		// The reservation is cleared before the modal shows, so one reservation gives one popup.
		// The flag stays true until the modal closes.
		ShowTransTutorialPartyMessage = true;
		FinishTransTutorialPartyMessage();
		
		Dictionary<string, object> modalParam = new Dictionary<string, object>();
		modalParam.Add("Message", UIManager.LocalizeKey("TRANS_TUTO_PARTY_RESET_MESSAGE"));
		modalParam.Add("Title", UIManager.LocalizeTitleKey("TRANS_TUTO_PARTY_RESET_MESSAGE"));
		modalParam.Add("ConfirmText",UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		UIManager.ShowModal("ModalMessage", modalParam, ((Dictionary<string, object> x) => {
			ShowTransTutorialPartyMessage = false;
		}));
	}

	/// <summary>
	/// 進化ナビ隠している?
	/// </summary>
	/// <returns><c>true</c>, if hide evo navi was ised, <c>false</c> otherwise.</returns>
	public bool IsHideEvoNavi()
	{
		if(!masterDataManager.Instance.isUseEvoNaviIcon) return true;
		// Hidden below BRIDGE_EVENT. For example STAGE_10 (11) hides the navi and 12 shows it.
		if( (int)TutorialProgress < TUTORIAL_BRIDGE_PROGRESS)
		{
			return true;
		}
		return false;
	}
}
