/*
 * Runs the world map screen: Initialize sets up the header, footer and side buttons and asks for
 * the information list. The opening steps then wait for assets, the map, loading and the
 * transition, may divert to a gacha screen or forced notices, and end in OnOpeningFinish. Update
 * mirrors the map's state onto the buttons, refreshes badges once a second, steps the mission
 * button's animation states and fires pending forced transitions. SetupPopupQueue fills
 * PopupQueueManager, and each popup's close callback calls DequePopup, which WaitLock gates. Hint
 * balloons are cloned onto stages and tracked by stage id, and event banners follow
 * UpdateBannerType's ordered list, drawn per swipe slot by EventSwipeUpdate.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


/// <summary>
///	ワールドマップ
/// </summary>
public class ScreenWorldMap : UIScreen
{
	/// <summary>
	/// ワールドマップ形態
	/// </summary>
	protected virtual GameObject m_worldMap	{ get{ return WorldMapDataManager.Instance.WorldMapObj; } }

	/// <summary>
	/// マイキャラドロップ子要素のポップの寿命等の構造体
	/// </summary>
	protected struct mymonPop
	{
		/// <summary>
		/// Key of the pop. IsContainMyMonPop refuses a second pop on a stage that already has one,
		/// and SetPopSlideUpper finds pops to slide by this value.
		/// </summary>
		public int				stageId;	// 出ている場所
		/// <summary>
		/// The cloned balloon instance on the map, not the template. DeleteMyMonPop destroys it
		/// through this reference.
		/// </summary>
		public GameObject		pop;		// popしたオブジェクト
		/// <summary>
		/// Holds a POP_TYPE value cast to int. The comment's list names only the first two values,
		/// but every POP_TYPE value can be stored here.
		/// </summary>
		public int				popType;	// ポップの種類: 0:モンスター 1:キャラミッションポップ
		public mymonPop( int _stageId, GameObject _pop, int _popType )
		{
			stageId = _stageId;
			pop = _pop;
			popType = _popType;
		}
	}

	/// <summary>
	/// マップ上に付加するオブジェクト
	/// </summary>
	public class MapAttachObject
	{
		/// <summary>
		/// Offset in the attach parent's local space. AdjustAttachObject adds it on top of whatever
		/// local position the clone already has, so callers set the world position first and this
		/// offset second.
		/// </summary>
		protected Vector2		Position;
		/// <summary>
		/// The template object, not a spawned copy. Callers clone it with NGUITools.AddChild and
		/// pass the clone's transform to AdjustAttachObject.
		/// </summary>
		public GameObject		AttachObject;
		protected Animation		AnimationHandler;
		public string			Name;

		/// <summary>
		/// Name comes from the last argument, not from _Key. AddTutorialObjectOnMap compares Name
		/// against tags such as "ChaosDragon" or "SecondGachaBaloon" to decide how to configure
		/// each clone.
		/// </summary>
		public MapAttachObject( Vector2 _Pos, float _Scale, GameObject _LoadObject, string _Key, string _Animation )
		{
			Position = _Pos;
			AttachObject = _LoadObject;
			Name = _Animation;
		}

		/// <summary>
		/// The parameter hides the AttachObject field, so every step here works on the spawned
		/// clone, not on the template. Callers must run this before PlayAnimation, because only
		/// this method fills AnimationHandler; without it PlayAnimation finds a null handler and
		/// plays nothing.
		/// </summary>
		public void AdjustAttachObject( Transform AttachObject )
		{
			UIUtil.LocalizeObject( AttachObject.gameObject, false );
			// Scale is reset to one and the offset is then added to both axes. A clone placed at a
			// stage's position with Position (1, 235) ends 1 unit right and 235 units up from that
			// stage in local space.
			AttachObject.localScale = Vector3.one;
			Util.SetLocalY( AttachObject, AttachObject.localPosition.y + Position.y );
			Util.SetLocalX( AttachObject, AttachObject.localPosition.x + Position.x );
			// Takes the first Animation found in the clone or its children. A clone with no
			// Animation leaves the handler null, and later PlayAnimation calls then do nothing.
			AnimationHandler = AttachObject.GetComponentInChildren<Animation>();
		}

		public GameObject GetLoadObject()
		{
			return AttachObject;
		}

		/// <summary>
		/// MapAttachObject is not a MonoBehaviour, so the coroutine is hosted by
		/// UIManager.Internal. The coroutine outlives this screen's own coroutines, and it stops
		/// playing only when the handler becomes null.
		/// </summary>
		public void PlayAnimation( string Clip )
		{
			UIManager.Internal.StartCoroutine( WaitandPlay( Clip ) );
		}

		/// <summary>
		/// Chains clips. The first call runs synchronously up to its first yield: if nothing is
		/// playing, it starts its clip at once. A second call made in the same frame then sees
		/// isPlaying true and waits frame by frame until the first clip ends. Calling with
		/// "GachableHintBalloon" then "GachableHintBalloon02" therefore plays them back to back.
		/// </summary>
		protected IEnumerator WaitandPlay( string Clip )
		{
			while( null != AnimationHandler && AnimationHandler.isPlaying )
			{
				yield return new WaitForEndOfFrame();
			}
			if( null != AnimationHandler )
			{
				AnimationHandler.Play( Clip );
			}
		}
	}

	/// <summary> ボタン関連 </summary>
	protected enum MISSION_BUTTON_STATE	//////////////////////////////////////////////////////
	{
		/// <summary>
		/// ToogleButtonsDisable chooses between ENABLE and DISABLE, and PlayMissionIconAnimation
		/// requests PLAY_ANIMATION. Update_MissionButton then moves PLAY_ANIMATION to
		/// WAITING_ANIMATION, and moves that to DISABLE once the clip has stopped.
		/// </summary>
		ENABLE,						// 有効状態
		DISABLE,					// 使用不可状態
		PLAY_ANIMATION,				// アニメーション再生開始状態
		WAITING_ANIMATION,			// アニメーション待ち
	}
	
	/// <summary>
	/// Written from several places. Update_MissionButton applies it only when it differs from
	/// m_missionButtonStateBefore, or while it is WAITING_ANIMATION.
	/// </summary>
	protected MISSION_BUTTON_STATE m_missionButtonState;			// イベントボタン状態
	/// <summary>
	/// Last state that Update_MissionButton applied. Keeping it stops the button from being
	/// re-disabled or re-enabled every frame.
	/// </summary>
	protected MISSION_BUTTON_STATE m_missionButtonStateBefore;		// イベントボタン状態(前回)

	/// <summary> 機能実行依頼フラグ関連 </summary>
	protected enum LOCATIOIN_BUTTON_TYPE //////////////////////////////////////////////////////
	{
		/// <summary>
		/// Chooses which icon and label ToggleLocationButton shows on TravelBack, and what Update
		/// does with that button. It stays NONE until OnOpeningFinish sets GO_TO_NOW_POSITION.
		/// </summary>
		NONE,						// なし
		GO_TO_NOW_POSITION,			// 今いるところに戻るボタン
		SHOW_SHORT_CUT,				// 前回閲覧した場所へ戻るボタン
	}

	/// <summary>
	/// Bit flags. The banner setup methods OR them into a status value, and SetActiveBannerObjects
	/// shows each banner child whose bit is set. A status of 12 (SUB_TEXT | COUNT_DOWN) shows the
	/// sub text and the countdown and hides the monster icon and the large text.
	/// </summary>
	public enum BANNER_OBJECT_STATUS
	{
		MONSTER_ICON_TEXTURE	= 1,	//モンスターアイコン
		SUB_TEXT_LARGE			= 2,	//注釈テキスト（大）
		SUB_TEXT				= 4,	//注釈テキスト
		COUNT_DOWN				= 8,	//カウントダウン
	};
	
	/// <summary>
	/// Bits kept in m_ctrlSubBunner. SetSubBannerCtrlFlg sets them and isEnableSubBanner tests
	/// them, so the life sale banner can stack below the force-open banner.
	/// </summary>
	public enum CTRL_EVENT_SUB_BANNER
	{
		LIFE_SALE				= 2,	//生命力大特価バナー
		STAGE_FORCE_OPEN		= 8,	//強制開放イベント
	};
	
	/// <summary>
	/// Passed as int to AddMyMonPopToMap and stored in mymonPop.popType. The value chooses the
	/// balloon's offsets and the GachableHintBalloon setup call.
	/// </summary>
	public enum POP_TYPE
	{
		MONSTER = 0,
		CM_MISSION = 1,
		ATTRIBUTE = 2,
		ANNIVERSARY = 3,
		MINIGACHA = 4,
		MOVIEGACHA = 5,
		MOVIEGACHA_ANIM = 6,
		_20GACHA_ANIM = 7,
	};


	/// <summary>
	/// The numeric values also serve as keys in the master banner order list that UpdateBannerType
	/// sorts by. A type missing from that list gets the sort value (int)type * 1000; for example
	/// TOWER, which is 5, gets 5000.
	/// </summary>
	public enum EVENT_BANNER_TYPE
	{
		NONE = 0	,				//なし
		PRESENT_INFO				,	//プレゼント
		CHAMPIONSHIP				,	//選手権
		GUILD_WAR					,	//ギルド対抗戦
		PVP							,	//未実装
		TOWER						,	//タワークエスト
		TREASURE_EVENT				,	//トレジャークエスト
		TREASURE_EVENT_FEVER		,	//トレジャークエストフィーバー
		GRAND_SLAM					,	//一人しばり
		SHURAISAI					,	//修羅祭
		STAGE_FORCE_OPEN_NEWS		,	//ステージ強制解放
		SHINKIROU					,	//神魔録
		ADVENT_QUEST				,
		DEFAULT_BANNER				,	//デフォルト
		NEW_ORDEAL					,	//新イベント
	};

	/// <summary>
	/// Rebuilt by UpdateBannerType. Its indices are the swipe slot indices passed to
	/// EventSwipeUpdate, and PRESENT_INFO may appear more than once, once per flagged present.
	/// </summary>
	[SerializeField] protected List<EVENT_BANNER_TYPE> WorldEventBannerTypeList = new List<EVENT_BANNER_TYPE>();
	/// <summary>
	/// One cached texture per banner type. Setup methods set an entry to null when the event has
	/// gone away, so the texture is loaded again if the event comes back.
	/// </summary>
	protected Dictionary<EVENT_BANNER_TYPE, Texture> m_eventBannerTextureMap = new Dictionary<EVENT_BANNER_TYPE, Texture>();
	/// <summary>
	/// Present banner textures cached by MapBannerId, because several PRESENT_INFO banners can show
	/// at once. SetupPresentInfoBanner clears the whole map when the present it needs has gone
	/// away.
	/// </summary>
	protected Dictionary<int, Texture> m_presentInfoBannerTextureMap = new Dictionary<int, Texture>();

	/// <summary>
	/// Shared header and footer window created in Initialize. ToogleButtonsDisable,
	/// SetIndicatorByMapState and others call it without a null check, so they must not run before
	/// Initialize.
	/// </summary>
	protected WindowIndicator indicator;

	//プレゼント演出用
	[SerializeField] protected GameObject SubEventTitleBanner;
	/// <summary>
	/// Template for the pointing cursor. It is cloned in tutorial case 2 and by ShowFingerCursor,
	/// each time at the offset (25, -60).
	/// </summary>
	[SerializeField] protected GameObject CursorHolder;

	[SerializeField] protected GameObject GachaHintBoxL;
	[SerializeField] protected GameObject GachaHintBoxR;
	/// <summary>
	/// Template cloned for every balloon on the map: mission pops, attribute pops, minigacha pops
	/// and the tutorial balloons.
	/// </summary>
	[SerializeField] protected GameObject GachableHintBallon;

	[Header("Present Box")]
	[SerializeField] protected GameObject			OpenEventListButton;
	/// <summary>
	/// Hidden all at once when the present list asks for banners to be hidden. SetupBanner then
	/// resizes the event button's collider to cover what is left.
	/// </summary>
	[SerializeField] protected GameObject[]			BannerObjects;

	//スワイプ回転
	[SerializeField] protected SwipeRotation		m_eventSwipeRotation;
	//ギフトボックス内アイテム数表示
	[SerializeField] protected UILabel				m_presentCount;
	/// <summary>
	/// Shows the event text from the present box. SetPresentCount switches it between the empty-box
	/// key and the get-presents key.
	/// </summary>
	[SerializeField] protected UILabel				m_presentLabel;
	/// <summary>
	/// Plays the present box clips "EventTitlePresent", "EventTitlePresentOpen" and
	/// "EventTitlePresentClose" chosen by the methods in the present region.
	/// </summary>
	[SerializeField] protected Animation			m_presentAnimation;
//	ギフトボックス演出
	[SerializeField] protected GameObject			m_presentInsideItems;

	[Header("For Mission")]
	[SerializeField] protected GameObject			OpenMissionListButton;
	[SerializeField] protected GameObject			MissionEffect;
	/// <summary>
	/// Parent of NewMissionCountLabel. FlashMissionButtonObject shows it only when
	/// MissionManager.NewCount is above zero.
	/// </summary>
	[SerializeField] protected GameObject			NewMissionParent;				// 新規ミッション数
	[SerializeField] protected UILabel				NewMissionCountLabel;			// 新規ミッション数
	/// <summary>
	/// Parent of ClearMissionCountLabel. It is shown only when MissionManager.ClearCount is above
	/// zero.
	/// </summary>
	[SerializeField] protected GameObject			ClearMissionParent;				// クリアミッション数
	[SerializeField] protected UILabel				ClearMissionCountLabel;			// クリアミッション数
	/// <summary>
	/// Taken from OpenMissionListButton in Initialize. The WAITING_ANIMATION state polls its
	/// isPlaying flag to know when the flash has ended.
	/// </summary>
	protected Animation								m_missionAnimation;				// アニメーション用


	/// <summary>
	/// Set to GO_TO_NOW_POSITION in OnOpeningFinish. Update also handles SHOW_SHORT_CUT, which
	/// spins and scales the spinner while the map is touched.
	/// </summary>
	protected LOCATIOIN_BUTTON_TYPE	m_LocationButtonType = LOCATIOIN_BUTTON_TYPE.NONE;	// 画面表示:今いるところに戻るボタン
	[Header("Other")]
	[SerializeField] protected GameObject			OpenInfoListButton;

	[SerializeField] protected GameObject			InfoIcon;
	[SerializeField] protected GameObject			TravelBack;

	[SerializeField] protected UILabel				InfoLabel;


	[SerializeField] protected GameObject			MyMonsterMissionBtn;			// マイモンスターミッション詳細ボタン
	[SerializeField] protected UITexture			MyMonsterMissionBtnMonsterTexture;	// マイモンスターミッション詳細ボタンのモンスター画像
	[SerializeField] protected UILabel				MyMonsterMissionTopLabel;		// 上段テキスト
	[SerializeField] protected UILabel				MyMonsterMissionBottomLabel;	// 下段テキスト

	[SerializeField] protected Animation			BannerAnimation;				// イベントバナーアニメーション
	[SerializeField] protected AnimationClip		BannerOpenClip;					// バナーアニメーションオープン

	[SerializeField] protected UILabel				FeverLable = null;				// トレジャーフィーバーの文言

	[SerializeField] protected GameObject			StageForceOpenBanner;			// 強制開放バナー
	[SerializeField] protected GameObject			StageForceOpenBadge;			// 強制開放バナー-開催中バッジ
	[SerializeField] protected GameObject			StageForceOpenEndBadge;			// 強制開放バナー-再選択可能バッジ

	[SerializeField] protected UISprite				MissionIcon;					// ミッションアイコン
	[SerializeField] protected UILabel				missionLabel;					// ミッションラベル

	[SerializeField] protected GameObject			m_elementalCard;				// エレメンタルカードバナー
	[SerializeField] protected UILabel				m_elementalCardBannerText;		// エレメンタルカードバナーのテキスト
	[SerializeField] protected UISprite				m_elementalCardBanner;			// エレメンタルカードバナー

	[SerializeField] protected GameObject			m_Community;					// コミュニティボタン
	[SerializeField] protected GameObject			m_Brother;						// ブラザーボタン
	[SerializeField] protected GameObject			m_BrotherLabel;					// ブラザーのラベル
	[SerializeField] protected GameObject			m_BrotherCampaignRibbon;		// ブラザーリボン

	[SerializeField] protected GameObject			m_BrotherCampaignCrystal;		// ブラザーキャンペーン　水晶
	[SerializeField] protected GameObject			m_BrotherCampaignMakeBrother;	// ブラザーキャンペーン　ブラザー作る

	[SerializeField] protected GameObject			m_BrotherBadge;					// ブラザー招待状態表示バッジ
	[SerializeField] protected UILabel				m_BrotherBadgeNum;				// ブラザー招待数

	[SerializeField] protected GameObject			m_BrotherNewContent;			// ギルド対抗戦種別

	[SerializeField] protected GameObject			m_LifeSaleObject;				// 生命力大特価バナー

	/// <summary>
	/// Its local Euler angles are set from the map camera's direction every other frame, but only
	/// while the location button is in SHOW_SHORT_CUT mode.
	/// </summary>
	[SerializeField] protected Transform			m_shortCutSpinner = null;		// 以前の視点に戻るボタンを回すオブジェクト
	[SerializeField] protected UITweener			m_shortCutSpinnerScaleAnim;		// 以前の視点に戻るボタンのスケーリングのアニメーション
													/// <summary>
													/// Keeps the scale tween from restarting every frame.
													/// The tween is started once when a touch begins and
													/// reset to scale one once the touch ends.
													/// </summary>
													protected bool m_spinnerStarted = false;

	[SerializeField] protected GameObject m_evoNaviButton;                               // エヴォナビボタン
    [SerializeField] protected GameObject m_evoNaviButtonNewPop;                         // NEW表示

	[SerializeField] protected GameObject			HowToButton;					// 操作方法ボタン
	[SerializeField] protected GameObject			BackMapSelectButton;			// 戻るボタン(マップ選択)

	[Header("For Update Banner")]
	[SerializeField] protected GameObject			UpdateBannerObj;
	[SerializeField] protected UITexture			UpdateBannerTexture;

	/// <summary>
	/// Hidden in Initialize and shown again by Initialize or SetOldBrotherButton only when the
	/// close switch allows it and the player is level 20 or above.
	/// </summary>
	[SerializeField] private GameObject m_OldBrother = null; // 古いブラザー遷移

	/// <summary>
	/// Backing field for m_map. It is filled on first access once the world map object exists.
	/// </summary>
	private WorldMap _map;
	/// <summary>
	/// Lazy lookup. While WorldMapObj is null this returns null and caches nothing, so coroutines
	/// such as RecheckAdvent and SetupPopupQueue poll it until the map appears.
	/// </summary>
	protected WorldMap m_map { get {
			if (_map == null && m_worldMap != null )
			{
				_map = m_worldMap.GetComponent<WorldMap>();
			}
			return _map;
	}}

	/// <summary>
	/// アップデートお知らせ
	/// </summary>
	public informationListItem UpdateInfo
	{
		get { return masterDataManager.Instance.UpdateInfo; }
	}

	/// <summary>
	/// アップデートバナーを表示するか
	/// </summary>
	protected bool IsDisplayUpdateBanner
	{
		// The update banner needs both an update notice and an unread flag. NoticeOpenUpdateInfo
		// clears the flag, which keeps the banner hidden from then on.
		get { return masterDataManager.Instance.HasUpdateInfo && masterDataManager.Instance.UpdateInfoIsNew; }
	}

	/// <summary>
	/// アップデートお知らせのURL
	/// </summary>
	protected string UpdateInfoUrl
	{
		// Used as a format string. OpenUpdateInfo fills it with the user code before opening it in
		// the browser.
		get { return masterDataManager.Instance.UpdateInfoUrl; }
	}


	/// <summary>
	/// True only after the information list request succeeds, or when no request was needed. Tap
	/// handlers such as OnTapMissionListBtn return early while it is false, so taps stay blocked
	/// after a failed request.
	/// </summary>
	protected bool IsApiFinish = false;  //アイコンタップオッケーフラグ
	/// <summary>
	/// Set on success and on failure of the information request. Update does nothing past the timer
	/// step, and OpeningWaitLoad does not finish, until it is true.
	/// </summary>
	protected bool IsApiReturn = false;  //募集案内取得フラグ
	/// <summary>
	/// Set once SetupPopupQueue has queued its popups, or at once when no request is made.
	/// IsEnableShowMissionAlert refuses while it is false.
	/// </summary>
	protected bool m_isSetupPopupQueueFinish = false;

	/// <summary>
	/// Bitmask of CTRL_EVENT_SUB_BANNER values. Initialize resets it to 0; in this class it is
	/// otherwise only ever OR'ed.
	/// </summary>
	protected int							m_ctrlSubBunner = 0;						// サブバナーコントロールビット
	/// <summary>
	/// Pops created with autoClean set. DeleteMyMonPop empties it, and IsContainMyMonPop checks it
	/// for duplicates.
	/// </summary>
	protected List<mymonPop>				mymonPopList = new List<mymonPop>();		// マイモンスターが出現している位置リスト
	/// <summary>
	/// Cache of localized strings keyed by message key. GetPopMessage fills it on first use, so
	/// each key is localized once per screen instance.
	/// </summary>
	protected Dictionary<string, string>	m_popMessageList = new Dictionary<string, string> ();
	/// <summary>
	/// Stage ids that receive an attribute pop once the main path has passed progress 11.
	/// SetAttributeHintPop walks them in this order.
	/// </summary>
	protected int[]							m_attributeHitPopStage = new int[]{ 11, 31, 51, 71, 91 };	// 属性ポップを出すステージ

	/// <summary>
	/// Last information count that Update saw. A change triggers ToogleInfoCount so the badge
	/// follows DataAgent.InfoCount.
	/// </summary>
	protected int			NotificationCount;

	/// <summary>
	/// Static, so it survives the screen being rebuilt. ResetWithDestroyWorld clears it together
	/// with NeedRecommendMonster.
	/// </summary>
	public static bool		RecommendMonsterTapped;
	public static bool		NeedRecommendMonster;

	/// <summary>
	/// Static main-path progress at the last ShowGachableBoxHint run. When progress has not
	/// changed, that coroutine stops before its one-off tutorial and attribute steps.
	/// ResetWithDestroyWorld sets it back to 0.
	/// </summary>
	protected static int	LastProgress;
	/// <summary>
	/// Seconds between UpdateTimers calls. m_delta starts at 1, equal to the interval, so the first
	/// Update calls UpdateTimers at once.
	/// </summary>
	protected float m_interval = 1f;
	protected float m_delta = 1f;

	/// <summary>
	/// Time.time of the last championship countdown refresh; -1 lets the first refresh through.
	/// SetupChampionshipBanner rewrites the countdown only when more than a second has passed.
	/// </summary>
	protected float m_championshipBannerTimer = -1f;

	protected string			AppendTextFromLabel;
	protected int				BrotherBadgeNum = 0;

	/// <summary>
	/// Realtime of the last pause, recorded only when a background refresh timeout is configured.
	/// The value -1 means no pause is pending.
	/// </summary>
	private float m_backgroundTimer = -1f;
	/// <summary>
	/// When true, UpdateBannerType adds a STAGE_FORCE_OPEN_NEWS banner. OpeningBrickSheet and the
	/// event list close callback recompute it.
	/// </summary>
	protected bool m_isStageForceOpenNewsBanner = false;

	/// <summary>
	/// Whether the event button should be visible. ToogleButtonsDisable re-shows the button only
	/// while this is true, so a banner turned off by ToogleEventButton or HideAllEventBanner stays
	/// off.
	/// </summary>
	protected bool m_eventBannerEnable = true;

	/// <summary>
	/// Mirrors the last Flag that ToogleButtonsDisable applied. Update uses it during a tutorial to
	/// disable the buttons once rather than every frame.
	/// </summary>
	protected bool m_isButtonDisabled = false;
	protected EVENT_BANNER_TYPE LastBannerType = EVENT_BANNER_TYPE.NONE;
	protected GameObject myMonsterObj = null;
	/// <summary>
	/// Becomes true once forced transitions are allowed on this screen: either in Initialize when
	/// no request is needed, or in SetupPopupQueue.
	/// </summary>
	protected bool isEnableForceTransit = false;
	/// <summary>
	/// Set when _forceTransit has acted or cancelled. OnApplicationPause and reEnableForceTransit
	/// clear it again so a pending transit can run after a resume.
	/// </summary>
	protected bool doneForceTransit = false;

	/// <summary>
	/// Copy of the map's state. Update compares it with m_map.CurrentMapState every frame and calls
	/// SetIndicatorByMapState on a change.
	/// </summary>
	protected WorldMap.MapState m_mapState;
	/// <summary>
	/// Set by IsForceAlert when the anniversary notice is due. OpenInformation then shows that
	/// notice instead of the normal forced ones.
	/// </summary>
	protected bool m_AnniversaryForce;
	/// <summary>
	/// Once true, the tutorial, invite and hint popups are left out of the queue. SetupPopupQueue
	/// and OpenForceInformationPriority set it when a no-effect notice is new.
	/// </summary>
	protected bool m_skipPop;
	/// <summary>
	/// Static flag that other code can raise. Update consumes it in FREE state and refreshes
	/// mission counts unless a tutorial is running or the API has not finished.
	/// </summary>
	public static bool MissionBadgeDirtyFlg;
	/// <summary>
	/// Counts consecutive ToogleEventButton retries. UpdateTimers resets it every second, so a loop
	/// of more than 5 retries inside one second closes the banner.
	/// </summary>
	private int eventBannerRetries;
	/// <summary>
	/// Set by a force notice's close callback when that notice leads to a gacha or another modal.
	/// OpenForceInformationPriority then stops showing the rest.
	/// </summary>
	protected bool m_forceInfoBreak;
	/// <summary>
	/// Number of forced notices. IsForceAlert and IsForceAlertPriority each overwrite it with their
	/// own count.
	/// </summary>
	protected int ForceInfoCount;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb ) 
	{
		// Base initialization comes first, so m_data is available to
		// isJumpMapObjectFromOtherScreen further down.
		base.Initialize(data, cb);

		// The per-instance flags are reset here because the screen can be initialized again. Force
		// transit stays disabled until the no-request branch below or SetupPopupQueue turns it on.
		isEnableForceTransit = false;
		doneForceTransit = false;
		m_ctrlSubBunner = 0;
		m_delta = 1f;
		m_skipPop = false;

		// 初期状態をローディングに
		m_state					= UIBase.UIState.LOADING;

		//MAPだけは特別にリセットフラグ
		WorldMapManager.WorldMapResetFlg = false;		// ワールド移動の画面が消えたら消してね

		// 配置モンスターリストを設定
		masterDataManager.Instance.worldQuestData.SetCurrentWorld(1);	// とりあえず1に設定（仮実装）

		//自動で下げる
		UIUtil.changeFrameRate(
			UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);
		
		// Add PopupQueueManager
		gameObject.AddComponent<PopupQueueManager>();

		//ミッションのアニメーション
		m_missionAnimation = OpenMissionListButton.GetComponent<Animation>();

		// Create Indicator
		indicator = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;

		// Shows the footer tabs and hides the back button. It needs the indicator created just
		// above and does nothing if that failed.
		ToogleHeaderFooterMember(true);

		Singleton<ChatManager>.Instance.Init();
		// The chat UI is attached only after ChatManager.Init, and only when both the indicator
		// and its footer exist.
		if (indicator != null && indicator.footer != null) indicator.footer.SetChatUI();

		//BGMの開始
		if (UIManager.PreviousScreen() == "ScreenDownloadTitle")
		{			// 起動時のかくにんプロセスが終わったときの遷移ならば
			// The title BGM plays only when arriving straight from the download title screen; any
			// other previous screen gets the map BGM.
			GameSoundManager.Instance.playBGM( GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE, -1, 0.0f, 0.0f, true );
		}
		else
		{								// もし違っていたら
			GameSoundManager.Instance.playBGM( GameSoundManager._SOUND_BGM._SOUND_BGM_MAP, -1, 0.0f, 0.0f, true );
		}

		// ギルド：メインUI画面ボタン、ブラザーボタンの表示状態を決定
		if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI) &&
			null != this.m_Brother)
		{
			// With the guild main UI disabled, the brother button stays hidden; SetBrotherBadge
			// can show it later when invites arrive.
			UIUtil.SetActive(this.m_Brother, false);
		}

		// The old brother button is hidden first and shown only when the close switch is off and
		// the level is at least 20. At level 19 it stays hidden.
		if( null != this.m_OldBrother ){
			this.m_OldBrother.SetActive( false );
		}
		// ギルド：古いブラザーボタンはレベル２０以上で解放されるまで表示しない
		if( !(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableOldBrother]) &&
			(20 <= masterDataManager.Instance.userDataInfo.Lv) &&
			(null != m_OldBrother)){
			m_OldBrother.SetActive(true);
		}
		// -1 cannot equal any invite total, which is never negative, so the first Update that is
		// not in a tutorial calls SetBrotherBadge.
		BrotherBadgeNum = -1;

        // エヴォナビボタン
        SetEvoNaviButton();

		// Checks for a forced transition reserved for restore before anything else reads the
		// force-transit state.
		Singleton<FirstExecManager>.Instance.checkReservedForceTransitForRestore();		// お引越し切り替え画面から舞い戻ってきたときのチェック

		// Without map data none of the request logic runs, and the API flags are set at once so
		// the screen does not wait for a response.
		if( null != masterDataManager.Instance && null != masterDataManager.Instance.worldQuestData && null != masterDataManager.Instance.worldQuestData.mapDataInfo && 0 < masterDataManager.Instance.worldQuestData.mapDataInfo.Count )
		{
			// Tutorials and jumps from another screen skip the information request. Those routes
			// never set isEnableForceTransit in this method.
			if( !TutorialManager.Instance.IsTutorial && !isJumpMapObjectFromOtherScreen() )
			{
				// A request is made only when DataAgent says one is due. SetWorldInitRequestTimer
				// below restarts that timing after the request.
				if( DataAgent.Instance.IsValidWorldInitRequest() )
				{
					// Buttons stay disabled until GetInformatinSuccess re-enables them.
					// GetInformatinFail does not re-enable them.
					ToogleButtonsDisable( true );

					UIUtil.IsReportNetSpdNextAccess = true;

					// Reset so that IsEnableShowMissionAlert refuses until SetupPopupQueue,
					// started from the success callback, has finished queueing.
					m_isSetupPopupQueueFinish = false;
					//イベント情報取得
					APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this,
											 "GetInformatinSuccess", "GetInformatinFail" );
					DataAgent.Instance.SetWorldInitRequestTimer();
				}
				else
				{
					// No request is made, so everything the success callback would set is set now.
					// SetupPopupQueue does not run on this path, so force transit is enabled here
					// instead.
					IsApiFinish = true;
					IsApiReturn = true;
					ToogleEventButton();
					isEnableForceTransit = true;
					m_isSetupPopupQueueFinish = true;
				}
			}
			else
			{
				// Tutorial or jump route: the API counts as done, but force transit and the popup
				// queue are left off.
				IsApiFinish = true;
				IsApiReturn = true;
				ToogleEventButton();
			}
		}
		else
		{
			IsApiFinish = true;
			IsApiReturn = true;
			ToogleEventButton();
		}

		// Badge first drawn from the cached information count, before any response arrives.
		ToogleInfoCount();


		if( TutorialManager.Instance.IsTutorial )
		{//チュートリアル中のクエストに戻るボタン
			// During a tutorial the buttons and event banners are hidden, even if the branches
			// above enabled them.
			ToogleButtonsDisable( true );
			HideAllEventBanner();
		}

		// Sends the once-a-day login event before the rest of startup continues.
		SendLoginEvent();
		// The coroutine runs synchronously until its yield break, so mission counts are refreshed
		// during this call.
		StartCoroutine( InitializeCroutiune() );
	}

	/// <summary>
	/// Lets a subclass run UIScreen's Initialize without the world map setup above.
	/// </summary>
	protected void BaseInitialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);
	}

	private IEnumerator InitializeCroutiune()
	{
		//ミッション通知アイコンの表示更新
		ToggleMissionCount();
		// Ends at once; ToggleMissionCount above is the whole body.
		yield break;
	}

	/// <summary>
	/// 会員紹介カードバナーの演出
	/// </summary>
	public void UpdateCardInfo(  )
	{
		// Needs both the ribbon sprite and its text. If either is missing the banner keeps its
		// current state.
		if( null != m_elementalCardBanner && null != m_elementalCardBannerText )
		{
			m_elementalCardBanner.enabled = true;
			m_elementalCardBannerText.enabled = true;
			// Ticket type 0 hides the ribbon. Types 1, 2 and 3 choose rainbow, gold and silver,
			// and any other value falls back to gold.
			switch(masterDataManager.Instance.userDataInfo.Vip.TicketType)
			{
				case 0:
					m_elementalCardBannerText.enabled = false;
					m_elementalCardBanner.enabled = false;
					break;
				case 1:
					m_elementalCardBannerText.text   = UIManager.LocalizeKey("CARD_RAINBOW");
					m_elementalCardBanner.spriteName = "rainbow_ribbon";
					break;
				case 2:
					m_elementalCardBannerText.text   = UIManager.LocalizeKey("CARD_GOLD");
					m_elementalCardBanner.spriteName = "gold_ribbon";
					break;
				case 3:
					m_elementalCardBannerText.text   = UIManager.LocalizeKey("CARD_SILVER");
					m_elementalCardBanner.spriteName = "silver_ribbon";
					break;
				default:
					m_elementalCardBannerText.text   = UIManager.LocalizeKey("CARD_GOLD");
					m_elementalCardBanner.spriteName = "gold_ribbon";
					break;
			}
		}
	}

	/// <summary>
	/// クリスタル購入ポップアップを開く
	/// </summary>
	public void OpenBuyCrystalPopup()
	{
		//チュートリアルを優先するため、閉じる
		if (TutorialManager.Instance.IsTutorial) return;
		// A non-zero ticket type opens the profile instead of the crystal shop.
		if( masterDataManager.Instance.userDataInfo.Vip.TicketType != 0)
		{
			// 会員カードに入っているならばプロフィール
			OpenPlayerProfile();
		}
		else
		{
			// 入っていないならば課金ショップ
			ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP );
		}
	}

	/// <summary>
	/// コミュニティモーダルを開く
	/// </summary>
	public void OnTapOpenModalCommunity()
	{
		// With more than one community a chooser modal opens; with one or none the official
		// community handler runs directly.
		if( masterDataManager.Instance.socialData.GetCommunityList().Count > 1 )
		{
			UIManager.ShowModal( "ModalSelectCommunity", null );
		}
		else
		{
			CommunityBridge.OfficialCommunityHandler();
		}
	}

	/// <summary>
	/// ブラザーボタンタップ時アクション
	/// </summary>
	public void OnTapOpenBrotherTop()
	{
		// ギルド機能使えない場合は何もしない
		if ( !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI) )
		{
			return;
		}

		// The invite list opens with empty init data. Its close result decides whether to go on to
		// the guild top.
		Dictionary<string, object> initData = new Dictionary<string, object>();

		UIManager.ShowModal( "PopupGuildInviteList", initData, (Dictionary<string, object> dict) =>
		{
			bool goGuild = UIUtil.GetData<bool>( dict, "ToGuild", false );
			// Goes to the guild only when the modal asked for it, no tutorial is running and the
			// player is in a guild.
			if ( goGuild && !TutorialManager.Instance.IsTutorial && Singleton<GuildManager>.Instance.IsInGuild() )
			{
				GuildManager.ShowGuildTop();
			}
		} );
	}

	/// <summary>
    /// エヴォナビ一覧ボタンタップ時アクション
	/// </summary>
	public void OnTapEvolveNavi()
	{
		//チュートリアルを優先するため、閉じる
		if (TutorialManager.Instance.IsTutorial) return;

        // On close the NEW badge is recomputed, because viewing the list may have marked its
        // entries as seen.
        UIManager.ShowModal( "PopupEvolveNavi", null, (Dictionary<string, object> x) =>
        {
            // A stored value of 0 means not yet confirmed, so either flag at 0 keeps the NEW badge
            // lit.
            bool isNewForceOrdeal = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW) == 0; // 未確認の新イベント有り
            bool isNewEpisode = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EPISODE_EVOL_NAVI_NEW) == 0; // 未確認の神魔

            UIUtil.SetActive(m_evoNaviButtonNewPop, isNewForceOrdeal || isNewEpisode);
        });
		
	}

	/// <summary>
	/// ブラザー：招待状態のリボン表示設定
	/// </summary>
	protected void SetBrotherRibbon()
	{
	}

	/// <summary>
	/// ブラザー：招待状態のバッジ、ボタン表示設定
	/// </summary>
	private void SetBrotherBadge()
	{
		// リボン表示設定
		this.SetBrotherRibbon();
		// Never set to true in this method, so the badge below depends only on the new invite
		// count.
		bool activeBrotherCampaign = false;

		// New invites drive the number on the badge; all invites decide whether the brother button
		// is visible.
		int guildWarNewingCount = Singleton<GuildManager>.Instance.NewInviteCntForMe;
		int guildWarCount = Singleton<GuildManager>.Instance.InviteCntForMe;
		// Shows the brother button only when there is at least one invite, the guild UI is on and
		// the button exists. Both branches then refresh the old brother button.
		if ( 0 < guildWarCount && masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI) && null != this.m_Brother )
		{
			//ブラザーが未加入
			//ギルド対抗戦参加中 or 参加予定
			UIUtil.SetActive( this.m_Brother, true );
			SetOldBrotherButton(); // ギルド：古いブラザーの遷移ボタンの表示設定
		}
		else
		{
			UIUtil.SetActive( this.m_Brother, false );
			SetOldBrotherButton(); // ギルド：古いブラザーの遷移ボタンの表示設定
		}

		// Example: 3 new invites show the badge with "3"; 0 new invites hide it even if older
		// invites keep the button visible.
		if ( !activeBrotherCampaign && 0 < guildWarNewingCount )
		{
			//キャンペーンが終了済み
			//誘われているギルド対抗戦がある
			UIUtil.SetActive( this.m_BrotherBadge, true );
			this.m_BrotherBadgeNum.text = guildWarNewingCount.ToString();
		}
		else
		{
			UIUtil.SetActive( this.m_BrotherBadge, false );
		}
	}

	/// <summary>
	/// プロフィールウィンドウを開く
	/// </summary>
	public void OpenPlayerProfile()
	{
		UIManager.ShowModal( "PopupUserProfile", null );

	}

	protected bool isJumpMapObjectFromOtherScreen()
	{
		// Without init data the screen cannot have been opened as a jump.
		if( null == m_data ){ return false; }
		// Any one of these keys makes Initialize skip the information request; OnOpeningFinish
		// later acts on the matching key.
		if( m_data.ContainsKey("JumpToLevel") || m_data.ContainsKey("JumpToObject") || m_data.ContainsKey("JumpToWorldPosition") || m_data.ContainsKey("JumpToManaIzumi") || m_data.ContainsKey("JumpToPvp") )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
  	/// ログインイベントを送信
	/// </summary>
	protected void SendLoginEvent()
	{
		// ローカルデータが存在するかチェック
		if(PlayerPrefs.HasKey("LastLoginTime"))
		{
			// 現在時間
			string currentTime = CalcTimeString.GetTimeString();

			// 最終ログイン時間
			string lastLoginTime = PlayerPrefs.GetString("LastLoginTime");

			// Both timestamps are logged before the comparison. The event is skipped only when
			// year, month and day all match, so it goes out at most once per calendar day per
			// device and always on the first run.
			Debug.Log(currentTime);
			Debug.Log(lastLoginTime);

			// 比較日付が日付を超えているかチェック
			if( CalcTimeString.GetYear(lastLoginTime) == CalcTimeString.GetYear(currentTime) &&
				CalcTimeString.GetMonth(lastLoginTime) == CalcTimeString.GetMonth(currentTime) &&
				CalcTimeString.GetDay(lastLoginTime) == CalcTimeString.GetDay(currentTime))
			{
				// 超えてないので再送しない
			}
			else
			{
				// 超えているので送信
				TWFoxtrack.sendEvent(30616, masterDataManager.Instance.userDataInfo.UserCode);
				// Sends the fixed tracking event id with the user code when the stored day differs
				// from today.
				Debug.Log("Send LOGIN EVENT");
			}
		}
		else
		{
			//初回ログイン
			TWFoxtrack.sendEvent(30616, masterDataManager.Instance.userDataInfo.UserCode);
			// No stored login time yet counts as a first login and sends the same event.
			Debug.Log("Send LOGIN EVENT");
		}


		// ログインを送信したら、今の時間を保存
		PlayerPrefs.SetString("LastLoginTime", CalcTimeString.GetTimeString());
	}

	public void ToogleButtonsDisable( bool Flag )
	{
		// Keeps the caller's request. The close switch below can force Flag to true, but the
		// mission and my-monster buttons follow only this original value.
		bool forceDisable = Flag;

		// The menu close switch forces the disabled look on most buttons, even when the caller
		// asked to enable them.
		if( TW_CloseManager.Instance.IsDisableMenuButton )
		{
			Flag = true;
		}

		// Record the effective value, which Update reads during tutorials.
		m_isButtonDisabled = Flag;

		// Disabling goes through the indicator so the header and footer can show the disabled
		// look. Each button is skipped when it is not assigned.
		if( null != OpenInfoListButton )   indicator.DisableButton( OpenInfoListButton.transform , Flag );
		if( null != m_Brother )
		{
			indicator.DisableButton( m_Brother.transform, Flag );
		}

		// The sub event title banner is hidden while buttons are disabled and shown again on
		// enable.
		UIUtil.SetActive( SubEventTitleBanner, !Flag );

		// The event button is re-shown only while banners are enabled, so a banner list with no
		// entries keeps it hidden.
		if( m_eventBannerEnable) UIUtil.SetActive( OpenEventListButton, !Flag );

		// Setting the state here lets Update_MissionButton apply it on the next frame rather than
		// at once.
		m_missionButtonState = forceDisable ? MISSION_BUTTON_STATE.DISABLE : MISSION_BUTTON_STATE.ENABLE;

		// The badge is refreshed only while the brother button is visible.
		if( null != m_Brother && m_Brother.activeSelf){
			SetBrotherBadge();
		}

		if( null != m_elementalCard ) indicator.DisableButton( m_elementalCard.transform, Flag );

		// マイモンスターミッションボタン
		if ( null != MyMonsterMissionBtn )
		{
			// Uses forceDisable, so the close switch alone does not disable this button.
			indicator.DisableButton( MyMonsterMissionBtn.transform, forceDisable );
		}

        // When the evo navi feature is hidden, the button is deactivated instead of being
        // disabled.
        if (!TutorialManager.Instance.IsHideEvoNavi() && null != m_evoNaviButton)
        {
            indicator.DisableButton(m_evoNaviButton.transform, Flag);
        }
        else
        {
            UIUtil.SetActive(m_evoNaviButton, false);
        }

		if( null != TravelBack )            indicator.DisableButton( TravelBack.transform   , Flag );
		if( null != HowToButton )           indicator.DisableButton( HowToButton.transform  , Flag );
		if( null != BackMapSelectButton )   indicator.DisableButton( BackMapSelectButton.transform  , Flag );
		// On enable, the multiplayer button follows the multiplayer system's availability; on
		// disable it is always disabled.
		if( !Flag ) 
		{
			indicator.footer.DisableMultiButton( MultiplayerSystem.Instance.IsUnavailable() );
		}
		else
		{
			indicator.footer.DisableMultiButton( true );
		}
		// Each footer event tab recomputes its own state after the change.
		indicator.footer.ToggleItemEventTab();
		indicator.footer.ToogleGachaEventTab();
		indicator.footer.ToogleShopEventTab();
		indicator.footer.ToggleMonsterEventTab();
		indicator.footer.ToggleGuild();
		indicator.footer.DisableChatBox( Flag );
		// On enable, SetupUpdateBanner decides again whether the update banner should show; on
		// disable it is simply hidden.
		if( !Flag ){
			SetupUpdateBanner();
		}else{
			if( null != UpdateBannerObj )
			{
				UIUtil.SetActive( UpdateBannerObj, false );
			}
		}
	}

    /// <summary>
    /// エヴォナビボタンをセット
    /// </summary>
    protected void SetEvoNaviButton()
    {
		// When evo navi is hidden, the brother button moves to the origin and takes the evo navi
		// widget's anchors, so it sits where evo navi would be.
		if (TutorialManager.Instance.IsHideEvoNavi() && null != m_Brother)
        {
            //以前表示していた位置にギルドを表示
            m_Brother.gameObject.transform.localPosition = Vector3.zero;

            UIWidget brotherWidget = m_Brother.GetComponent<UIWidget>();
            // GetComponent is used without a null check, so m_evoNaviButton must be assigned when
            // evo navi is hidden.
            UIWidget evoNaviWidget = m_evoNaviButton.GetComponent<UIWidget>();
            evoNaviWidget.CopyAnchorTo(brotherWidget);

            UIUtil.SetActive(m_evoNaviButton, false);
        }
        else
        {
            UIUtil.SetActive(m_evoNaviButton, true);
        }

        // The same NEW check as OnTapEvolveNavi: a stored 0 for either key lights the badge.
        bool isNewForceOrdeal = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW) == 0; // 未確認の新イベント有り
        bool isNewEpisode = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.EPISODE_EVOL_NAVI_NEW) == 0; // 未確認の神魔

        UIUtil.SetActive(m_evoNaviButtonNewPop, isNewForceOrdeal || isNewEpisode);
    }


	/// <summary>
	/// 記念ガチャ遷移するかを調べる
	/// </summary>
	/// <returns></returns>
	public bool NeedTransitionAnniversaryGacha()
	{
		// Needs at least one free anniversary gacha. Then any one of three conditions is enough:
		// the transition was not cancelled, tutorial progress is below STAGE_5, or the player came
		// from the download title.
		if(masterDataManager.Instance.gachaData != null &&
			masterDataManager.Instance.gachaData.GetCountByGachaType( GachaData.GachaCategory.AnniversaryFree ) > 0 )
		{
			// Example: cancel flag set, progress STAGE_6, previous screen the map gives false; the
			// same state arriving from the download title gives true.
			if(  masterDataManager.Instance.specialGachaTransCancelFlg == false ||
				 TutorialManager.Instance.TutorialProgress < TutorialManager.ISLAND_PROGRESS.STAGE_5 ||
				 UIManager.PreviousScreen() == "ScreenDownloadTitle"
				)
				return true;
		}
		return false;
	}

	protected void SuccessGoToCmGacha()
	{
		// Marked before the index lookup, so the giant gacha flag is set even when no CM gacha is
		// found.
		TutorialManager.SetGiantGachaPlay();

		// A negative index means no free rare gacha exists; the method only logs a warning and
		// stays on the map.
		int index = masterDataManager.Instance.gachaData.GetDefaultIndexFree( GachaData.GachaCategory.Rare );
		if(index < 0)
		{
			Debug.LogWarning( "CM Gacha is not found!" );
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "GachaIndex", index );
		UIManager.ChangeScreen( "ScreenGachaTop", null );
	}

	protected void FaildRetryGachaList()
	{
		// Reissues the gacha list request with this method as its own failure handler, so a
		// failing request is repeated until it succeeds.
		APIAgent.Instance.Access( APIAccessId.ID.GACHA_GET_LIST, this, "SuccessGoToCmGacha", "FaildRetryGachaList", null, true );
	}

	/// <summary>
	/// ミッション用ブタちゃんを出す
	/// </summary>
	protected IEnumerator SetMissionHintBaloon()
	{
		// Waits for the map to reach FREE so balloons are not placed while the camera is moving or
		// an event runs.
		while( m_map.CurrentMapState != WorldMap.MapState.FREE )
		{
			yield return new WaitForEndOfFrame();
		}
		ShowMissionHintBaloon();
	}

	protected void ShowMissionHintBaloon(  )
	{
		// Clearing first is needed because AddMyMonPopToMap refuses a stage that still has a
		// tracked pop. The order of the calls below matters: the first pop placed on a stage wins
		// it.
		DeleteMyMonPop();
		SetCMGachaMonsterMissionPop();
		SetAttributeHintPop();
		SetMinigachaHintPop();
		AddCmGachaHintPop();
		AddMovieGachaHintPop();
	}


	protected string GetPopMessage( string _messageKey )
	{
		// Localizes each key once and caches the result, so repeated balloon setups reuse it.
		if( true == m_popMessageList.ContainsKey( _messageKey ) )
		{
			return m_popMessageList[ _messageKey ];
		}
		else
		{
			string message = UIManager.LocalizeKey( _messageKey);
			m_popMessageList.Add( _messageKey, message );
			return message;
		}
	}

	/// <summary>
	///キャラミッションのポップをセットする
	/// </summary>
	protected void SetCMGachaMonsterMissionPop()
	{

		// Skipped while movie gacha is open at tutorial STAGE_7, so those stage balloons are not
		// covered by mission pops.
		if (masterDataManager.Instance.specialMovieGachaOpenFlg
		 && (TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_7
		))
		{
			return;
		}

		// クリアしてないモンスターゲットミッションのリストを取る
		if( !MissionManager.MissionDicByWorldPopupType.ContainsKey(MissionWorldPopupType.Monster) ) return;
		// Missions keyed by the monster popup type. A missing key or a null list means no pops.
		List<Mission> missions = MissionManager.MissionDicByWorldPopupType[ MissionWorldPopupType.Monster ];
		if( missions == null ) return;

		foreach( Mission miss in missions )
		{
			// クリアミッションはパス
			if( miss.IsClear ) continue;

			// Each uncleared mission places a monster pop on its destination stage, using
			// PrizeExtraValue as the monster id shown in the balloon.
			AddMyMonPopToMap( miss.DestinationId, miss.PrizeExtraValue, (int)POP_TYPE.MONSTER );
		}
	}

	/// <summary>
	///属性のポップをセットする
	/// </summary>
	protected void SetAttributeHintPop()
	{
		// Only after the main path has passed progress 11.
		if (CheckAttributeHintPopable())
		{
			for( int i = 0; i < m_attributeHitPopStage.Length; i++ )
			{
				// Position 0 is passed, so attribute balloons skip the side choice that uses the
				// stage's special bits.
				AddMyMonPopToMap( m_attributeHitPopStage[i], 0, (int)POP_TYPE.ATTRIBUTE, true, 0 );
			}
		}
	}

	/// <summary>
	///ミニガチャのポップをセットする
	/// </summary>
	public void SetMinigachaHintPop()
	{
		WorldMinigachaInfo minigachaInfo = masterDataManager.Instance.worldminigachaInfo;
		// A null info object or an empty stage list places nothing.
		if( minigachaInfo != null && minigachaInfo.targetStages.Length > 0 )
		{
			for(int i = 0; i < minigachaInfo.targetStages.Length; i++)
			{
				AddMyMonPopToMap( minigachaInfo.targetStages[i], 0, (int)POP_TYPE.MINIGACHA );
			}
		}
	}

	protected bool CheckAttributeHintPopable()
	{
		//すり抜け解除
		MapPath TutorialPath = m_map.GetPathByNumber( 0 );
		// Path 0 is the main quest path; without it no attribute pop is possible.
		if( null == TutorialPath ){ return false; }
		
		//10クリアしたら表示する
		int Progress = TutorialPath.GetProgress();
		// Strictly greater than 11: progress 12 shows pops, progress 11 does not.
		if( Progress > 11 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ガチャ可能ブタちゃん見せる
	/// </summary>
	protected IEnumerator ShowGachableBoxHint()
	{
		// Without the main path the whole coroutine ends at once.
		MapPath Path = m_map.GetPathByNumber(0);
		if( null == Path ){ yield break; }
		//すり抜け解除
		int Progress = Path.GetProgress();
		// Past progress 11 the force-open and life sale banners are refreshed; below that the life
		// sale banner is hidden.
		if( Progress > 11 )
		{
				SetupStageForceOpen( true );
				SetupLifeSaleBanner();
		}
		else
		{
			UIUtil.SetActive( m_LifeSaleObject, false );
		}
		
		//クリアしたら表示する
		if( LastProgress == Progress )
		{
			// Stops here when progress has not changed since the last run, so the one-off tutorial
			// steps below run once per progress value.
			yield break;
		}
		
		// Stored before the remaining checks, so a later early exit still counts this progress as
		// handled.
		LastProgress = Progress;

		//チュートリアル（混沌の古竜）フラグ判定
		MapPath pathChaosDragon = m_map.GetPathByNumber(28);
		// Path 28's progress decides the chaos dragon tutorial balloon.
		if( null == pathChaosDragon ){ yield break; }
		int progressChaosDragon = pathChaosDragon.GetProgress();
		if( progressChaosDragon == 1 )
		{
			// Progress exactly 1 on path 28 adds the chaos dragon balloon at the advent object.
			AddTutorialObjectOnMap( 0 );
		}

		//2回目チュートリアルフラグ判定
		if (DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.SecondGacha] == false)
		{
			// Progress 4 adds the second gacha balloon at once.
			if( Progress == 4 )
			{
				AddTutorialObjectOnMap( 5 );
			}
			
			//念のための4以外でも出しとく
			else if( (Progress == 3) || (Progress == 5) )
			{
				//移動終わるまで待つ
				while( m_map.CurrentMapState != WorldMap.MapState.FREE )
				{
					// Progress 3 or 5 waits for the map to become free before adding the same
					// balloon.
					yield return new WaitForEndOfFrame();
				}
				AddTutorialObjectOnMap( 5 );
			}
		}
		
			// Progress 12 is the first value that passes CheckAttributeHintPopable, so attribute
			// pops are added as soon as it is reached.
			if( Progress == 12 )
			{
				SetAttributeHintPop();
			}


			// Runs for any progress change, even when the earlier checks matched nothing.
			SetMinigachaHintPop();
	}

	/// <summary>
	///キャラミッションのポップをセットする
	/// </summary>
	protected void AddCmGachaHintPop()
	{
		// Stages 3 to 7 of the movie gacha flow have their own balloon, so CM and anniversary pops
		// are skipped there.
		if (IsShowMovieGachaAnim())
		{
			return;
		}

		if (masterDataManager.Instance.specialGachaOpenFlg)
		{
			// The anniversary balloon always goes on stage 3.
			int CmStageId			= 3;
			// Example: with latest stage 2 the pop goes on stage 3; with latest stage 4, or 0 when
			// nothing is cleared, no pop is placed.
			if( 0 < TutorialManager.Instance.LatestStageId && TutorialManager.Instance.LatestStageId <= CmStageId )
			{
				AddMyMonPopToMap( CmStageId, 0, (int)POP_TYPE.ANNIVERSARY );
				// The anniversary pop takes the place of the CM mission pop below.
				return;
			}
		}

		// A configured balloon stage and the 20-gacha flag are both needed.
		if (masterDataManager.Instance.missionCmBalloonStageId > 0
		    && TutorialManager.Instance.IsShowGacha20Balloon)
		{
			int CmStageId = masterDataManager.Instance.missionCmBalloonStageId;
			// Same rule as above: the pop shows only while the latest stage is at or before the
			// balloon stage.
			if (0 < TutorialManager.Instance.LatestStageId && TutorialManager.Instance.LatestStageId <= CmStageId)
			{
				AddMyMonPopToMap(CmStageId, 0, (int)POP_TYPE.CM_MISSION);
			}
		}
	}


	/// <summary>
	/// 20ガチャのバルーン
	/// </summary>
	protected void AddMovieGachaHintPop()
	{
		// Movie gacha balloons cover tutorial progress STAGE_3 to STAGE_8.
		if (masterDataManager.Instance.specialMovieGachaOpenFlg
		    && TutorialManager.Instance.TutorialProgress >= TutorialManager.ISLAND_PROGRESS.STAGE_3
		    && TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.STAGE_8)
		{
			// Goes in as the monster id argument; the stage ids are the literal 6 and 7.
			int StageId = 0;
			// The stage 6 balloon stops after STAGE_7; the stage 7 balloon lasts to STAGE_8.
			if (TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.STAGE_7)
			{
				AddMyMonPopToMap( 6, StageId, (int)POP_TYPE._20GACHA_ANIM );
			}
			if (TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.STAGE_8)
			{
				AddMyMonPopToMap( 7, StageId, (int)POP_TYPE.MOVIEGACHA_ANIM );
			}
		}
	}

	protected void AddTutorialObjectOnMap( int StageID )
	{
		// Usually one attach object; case 2 adds a cursor and a balloon.
		List<MapAttachObject> mao = new List<MapAttachObject>();
		float Scale = 1.0f;
		// Every case starts from this origin and adds its own offset.
		Vector2 Pos = new Vector2( 0, 0 );
		//カーソル
		switch( StageID )
		{
		// Case 0 is the chaos dragon balloon. It uses the "ChaosDragon" tag that selects the
		// monster setup below.
		case 0:
			Pos.x = Scale;
			Pos.y = Scale * 235.0f;
			MapAttachObject mao_01 = new MapAttachObject( Pos, Scale, GachableHintBallon, string.Empty, "ChaosDragon" );
			mao.Add( mao_01 );
			break;
		
		// Case 2 adds the pointing cursor and the gacha hint balloon together.
		case 2:
			Pos.x = Scale * 25.0f;
			Pos.y = Scale * -60.0f;
			MapAttachObject mao_02 = new MapAttachObject( Pos, Scale, CursorHolder, string.Empty, string.Empty );
			mao.Add( mao_02 );
			
			Pos = new Vector2( 0, 0 );
			Pos.x = Scale;
			Pos.y = Scale * 250.0f;
			MapAttachObject mao_03 = new MapAttachObject( Pos, Scale, GachableHintBallon, "TUTORIAL_BALLOON_MISSION_POINT_"+StageID, "GachableHintBallon" );
			mao.Add( mao_03 );
			break;
		
		// Case 5 is the second gacha balloon. Its height depends on main path progress: 3 or 4
		// gives 175, 5 or more gives 230, and lower values leave 0.
		case 5:
			Pos.x = Scale;
			//吹き出し位置
			MapPath pathDefault = m_map.GetPathByNumber(0);
			if( null == pathDefault ){ return; }
			int pathProgress = pathDefault.GetProgress();
			if( (pathProgress == 3)
			 || (pathProgress == 4) )
			{
				Pos.y = Scale * 175.0f;
			}
			else if( pathProgress >= 5 )
			{
				Pos.y = Scale * 230.0f;
			}
			MapAttachObject mao_05 = new MapAttachObject( Pos, Scale, GachableHintBallon, "TUTORIAL_BALLOON_MISSION_POINT_"+StageID, "SecondGachaBaloon" );
			mao.Add( mao_05 );
			break;

		// Case 8 is the first evolution balloon. Progress 6 or 7 moves it to (-35, 155); other
		// values keep (1, 250).
		case 8:
			Pos = new Vector2( 0, 0 );
			Pos.x = Scale;
			Pos.y = Scale * 250.0f;
			MapPath pathShadowTransform3 = m_map.GetPathByNumber(0);
			if( null == pathShadowTransform3 ){ return; }
			int pathShadowTransform3Progress = pathShadowTransform3.GetProgress();
			if( (pathShadowTransform3Progress == 7)
			 || (pathShadowTransform3Progress == 6) )
			{
				Pos.y = Scale * 155.0f;
				Pos.x = Scale * -35.0f;

			}
			else if( pathShadowTransform3Progress >= 8 )
			{
				Pos.y = Scale * 250.0f;
			}
			MapAttachObject mao_06 = new MapAttachObject( Pos, Scale, GachableHintBallon, "TUTORIAL_BALLOON_MISSION_POINT_"+StageID, "FirstEvoBaloon" );
			mao.Add( mao_06 );
			break;
		}
		
		// Any id without a case produces nothing.
		if( mao.Count == 0 ) return;

		Dictionary<int, MapPath> Paths = WorldMapDataManager.Instance.MapPaths;
		if( null != Paths )
		{
			// Index 0 is the main quest path. The indexer is used without a key check, so path 0
			// must exist.
			MapPath ModelPath 			= Paths[0];//メインクエスト
			MapObject ModelObject = null;
			List<MapObject> objectList = ModelPath.GetObjectList();
			for( int i = 0; i < objectList.Count; i++ )
			{
				// The match is on unlock progress, not on stage id; when several level objects
				// match, the last one wins.
				if( objectList[i].GetType() == MapObject.MapObjectType.LEVEL && objectList[i].GetUnlockProgress() == StageID )
				{
					ModelObject = objectList[i];
				}
			}
			
			//見つからなければ（Progress == 0のチュートリアル）
			if( ModelObject == null )
			{
				// Id 0 has no level object, so the balloon goes on the first object's advent
				// object instead.
				if( StageID == 0 )
				{
					ModelObject				= objectList[0].GetWorld().GetAdventMapObject( 0 );
				}
			}

			// No anchor means nothing is attached.
			if( ModelObject == null ){ return; }



			GameObject ModelObjectObject 	= ModelObject.GetGameObject();
			WorldMap World 					= ModelObject.GetWorld();
			
			if( World == null )
			{
				return;
			}
			
			// Balloons go on the map's normal NGUI panel so they follow the map.
			GameObject NGUIAttachPoint 		= World.GetNGUIAttachPoint( WorldMap.PanelType.NORMAL );
			
			foreach( MapAttachObject attachObj in mao )
			{
				// Clones the template under the panel, then moves the clone to the stage's world
				// position.
				GameObject AtObject = NGUITools.AddChild( NGUIAttachPoint, attachObj.GetLoadObject() );
				AtObject.transform.position = ModelObjectObject.transform.position;
				AtObject.transform.localScale = Vector3.one;
				
				// Scale and offset are applied after positioning, so the offset is measured from
				// the stage.
				attachObj.AdjustAttachObject( AtObject.transform );
				if( attachObj.Name == "ChaosDragon" ){
					// Uses fixed monster ids from the chaos dragon tutorial and the third hint
					// message.
					AtObject.GetComponent<GachableHintBalloon>().SetMonsterActive();
					AtObject.GetComponent<GachableHintBalloon>().SetMonterTextureByMonsterID( 118 );
					AtObject.GetComponent<GachableHintBalloon>().SetBottomText( GetPopMessage( "GACHABLE_HINT_03" ) );

					// A missing main path returns from the whole method, not just from this
					// object.
					MapPath TutorialPath = m_map.GetPathByNumber(0);
					if( null == TutorialPath ){ return; }

					int Progress = TutorialPath.GetProgress();
					// At progress 4 both clips are queued and play one after another; otherwise
					// only the second clip plays.
					if( Progress == 4 )
					{
						attachObj.PlayAnimation( "GachableHintBalloon" );
						attachObj.PlayAnimation( "GachableHintBalloon02" );
					}
					else
					{
						attachObj.PlayAnimation( "GachableHintBalloon02" );
					}
				}
				else if( attachObj.Name == "SecondGachaBaloon" ){
					// The second gacha balloon shows the gacha icon on side position 1.
					AtObject.GetComponent<GachableHintBalloon>().SetGachaActive();
					// 左右の位置の選定
					AtObject.GetComponent<GachableHintBalloon>().SetPositionByPositionId( 1 );

				}else if( attachObj.Name == "FirstEvoBaloon" ){
					// The first evolution balloon uses a fixed monster id and the fourth hint
					// message on side 1.
					AtObject.GetComponent<GachableHintBalloon>().SetMonsterActive();
					AtObject.GetComponent<GachableHintBalloon>().SetMonterTextureByMonsterID( 106 );
					AtObject.GetComponent<GachableHintBalloon>().SetBottomText( GetPopMessage( "GACHABLE_HINT_04" ) );
					// 左右の位置の選定
					AtObject.GetComponent<GachableHintBalloon>().SetPositionByPositionId( 1 );
				}else if( attachObj.Name == "SecondEvoBaloon" ){
					// SecondEvoBaloon is never created by a case above.
					AtObject.GetComponent<GachableHintBalloon>().SetMonsterActive();
					AtObject.GetComponent<GachableHintBalloon>().SetMonterTextureByMonsterID( 107 );
					AtObject.GetComponent<GachableHintBalloon>().SetBottomText( GetPopMessage( "GACHABLE_HINT_04" ) );
				}
				else if( attachObj.Name == "GachableHintBallon"  )
				{
					// Progress picks the clips: 4 plays only the second clip; 2, 3 or 5 play both
					// in order; other values play none.
					MapPath TutorialPath = m_map.GetPathByNumber(0);
					if( null == TutorialPath ){ return; }

					int Progress = TutorialPath.GetProgress();
					AtObject.GetComponent<GachableHintBalloon>().SetGachaActive();
					if( Progress == 4 )
					{
						attachObj.PlayAnimation( "GachableHintBalloon02" );
					}
					else if(
						    ( Progress == 2 )
						 || ( Progress == 3 )
						 || ( Progress == 5 )
						   )
					{
						attachObj.PlayAnimation( "GachableHintBalloon" );
						attachObj.PlayAnimation( "GachableHintBalloon02" );
					}
				}
			}
		}
	}

	protected bool IsCurrentStageAvater( int stageId )
	{
		// True only when the avatar stands on the map object with this stage id.
		WorldMapAvatar _Avatar = m_map.GetWorldmapAvatar();
		if( null != _Avatar ) {
			MapObject curobj = _Avatar.GetCurrentLocation();
			if ( null != curobj && curobj.GetID() == stageId )
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// マイキャラクタージャンプのポップを指定ステージに出す
	/// 出せなかった場合はnullを返す
	/// </summary>
	public GameObject AddMyMonPopToMap( int _stageid, int _monsterId, int popType = 0, bool autoClean = true, int position = -1 )
	{
		// At most one pop per stage: a second request while the first is tracked returns null.
		if( IsContainMyMonPop( _stageid ) )
		{
			Debug.LogWarning("既にポップが出ている stageid:"+_stageid);
			return null;
		}
		// Stage id 0 is rejected, so callers can pass 0 to mean "no stage".
		if( 0 == _stageid )
		{
			Debug.LogWarning("stageIdが0 stageid:"+_stageid);
			return null;
		}
		
		Dictionary<int, MapPath> Paths = WorldMapDataManager.Instance.MapPaths;
		
		if( null != Paths )
		{
			// Returns [path number, progress index]. A path of -1 means the stage is not on any
			// path.
			List<int> pathList = WorldMapDataManager.Instance.GetPathAndProgress( _stageid );
			if( pathList[0] == -1 )
			{
				Debug.LogWarning("マイキャラドロップ情報がおかしい stageid:"+_stageid);
				return null;
			}
			int TutorialPathNumber = pathList[0];
			int progress = pathList[1];

			// Accessed without a key check, so the looked-up path must be in MapPaths.
			MapPath TutorialPath = Paths[ TutorialPathNumber ];
			
			MapObject ModelObject = null;
			List<MapObject> objectList = TutorialPath.GetObjectList();
			// Only the object at index progress can match, and only if it is a level.
			for( int i = 0; i < objectList.Count; i++ )
			{
				if( objectList[i].GetType() == MapObject.MapObjectType.LEVEL && i == progress )
				{
					ModelObject = objectList[i];
				}
			}
			//見つからなければ
			if( ModelObject == null )
			{
				Debug.LogWarning("マイキャラドロップ場所がなかった stageid:"+_stageid);
				return null;
			}

			//有効なオブジェクトである
			//カーソル
			float Scale = 1.0f;
			// Offsets depend on whether the avatar stands on the stage and on the pop type.
			Vector2 Pos = new Vector2( 0, 0 );
			//現在地なら
			if( IsCurrentStageAvater( _stageid ) )
			{
				// With the avatar on the stage the balloon sits higher, at 225 by default, so it
				// clears the avatar.
				Pos.y = 225.0f;
				// Example: an anniversary pop on stage 3 with the avatar present gets (0, 220); on
				// another stage it also moves right to (30, 220).
				if( popType == (int)POP_TYPE.CM_MISSION || popType == (int)POP_TYPE.ANNIVERSARY )
				{
					if( _stageid == 3 )
					{
						Pos.y = 220.0f;
					}
					else
					{
						Pos.y = 220.0f;
						Pos.x =  30.0f;
					}
				}else if( popType == (int)POP_TYPE.MOVIEGACHA || popType == (int)POP_TYPE.MOVIEGACHA_ANIM )
				{
					Pos.y = 170.0f;
					Pos.x = 100.0f;
				}
				else if( popType == (int)POP_TYPE._20GACHA_ANIM )
				{
					Pos.x = 50.0f;
					Pos.y = 170.0f;
				}
				else if (_stageid == 7)
				{
					Pos.y = 154.0f;
					Pos.x =  33.0f;
				}
			}
			else
			{
				// Without the avatar the default height is 170.
				Pos.y = 170.0f;
				// うるぎすイベント
				if ( 0 < (ModelObject.GetSpecialValue() & 1) ) {
					// Special bit 1 raises the balloon to 210, for example for a stage value of 1
					// or 3.
					Pos.y = 210.0f;
				}
				// These pop types then override the height. A CM pop away from stage 3 ends at
				// (30, 170) even on a bit-1 stage.
				if( popType == (int)POP_TYPE.CM_MISSION || popType == (int)POP_TYPE.ANNIVERSARY )
				{
					if( _stageid == 3 )
					{
						Pos.y = 170.0f;
					}
					else
					{
						Pos.y = 170.0f;
						Pos.x =  30.0f;
					}
				}else if( popType == (int)POP_TYPE.MOVIEGACHA || popType == (int)POP_TYPE.MOVIEGACHA_ANIM )
				{
					Pos.x = 90.0f;
					Pos.y = 190.0f;
				}
				else if( popType == (int)POP_TYPE._20GACHA_ANIM )
				{
					Pos.x = 35.0f;
					Pos.y = 170.0f;
				}
			}

			// The balloon template is wrapped with the offset computed above; the tag name is not
			// read again.
			MapAttachObject mao = new MapAttachObject( Pos, Scale, GachableHintBallon, string.Empty, "MyMonsterBallon"+_stageid );

			// すでに進み済みであれば、表示をキャンセル
			if ( popType == (int)POP_TYPE.ATTRIBUTE  && progress < TutorialPath.GetProgress() )
			{
				// Attribute pops are cancelled for stages the path has already passed. Example:
				// progress index 11 with path progress 12 returns null.
				return null;
			}

			//ダンジョンならすり抜け表示は消す
			if ( (int)objectList[progress].GetType() == 0 )
			{
				// Level objects lose their drop marker so it does not overlap the balloon.
				MapObjectLevel _objectLevel = (MapObjectLevel)objectList[progress];
 				_objectLevel.RemoveDropMarker();
 			}
			GameObject ModelObjectObject 	= ModelObject.GetGameObject();
			WorldMap World 					= ModelObject.GetWorld();
			// Uses the world that owns the stage, which may differ from the world this screen
			// caches.
			GameObject NGUIAttachPoint 		= World.GetNGUIAttachPoint( WorldMap.PanelType.NORMAL );
			GameObject AtObject 			= NGUITools.AddChild( NGUIAttachPoint, mao.GetLoadObject() );
			AtObject.transform.position 	= ModelObjectObject.transform.position;
			AtObject.transform.localScale 	= Vector3.one;
			// The record is built even when autoClean is false.
			mymonPop _mymonPop 				= new mymonPop( _stageid, AtObject, popType );

			// Untracked pops are not destroyed by DeleteMyMonPop and are not seen by the duplicate
			// check, so later calls can stack more pops on the same stage.
			if( autoClean) mymonPopList.Add( _mymonPop );
			mao.AdjustAttachObject( AtObject.transform );
			// Each pop type calls its own GachableHintBalloon setup; unknown type values skip
			// setup and keep only position and bottom text.
			if( POP_TYPE.MONSTER == (POP_TYPE)popType )
			{
				AtObject.GetComponent<GachableHintBalloon>().SetMonsterActive();
				AtObject.GetComponent<GachableHintBalloon>().SetMonterTextureByMonsterID( _monsterId );
			}else if( POP_TYPE.CM_MISSION == (POP_TYPE)popType ){
				AtObject.GetComponent<GachableHintBalloon>().SetCMBalloon();
			}else if( POP_TYPE.ANNIVERSARY == (POP_TYPE)popType ){
				AtObject.GetComponent<GachableHintBalloon>().SetAnniversaryBalloon();
			}else if( POP_TYPE.ATTRIBUTE == (POP_TYPE)popType ){
				// The emblem attribute, area name and fixed label are passed to the balloon for
				// attribute pops.
				int attribute = DataAgent.Instance.GetEmblemAttr( _stageid );
				string areaName = QuestManager.Instance.GetAreaName( _stageid ).ToString();
				string emblemName = GetPopMessage("GACHABLE_STAGE01");
				AtObject.GetComponent<GachableHintBalloon>().SetAttributeActive(attribute, emblemName, areaName ); //属性
			}else if( POP_TYPE.MINIGACHA == (POP_TYPE)popType ){

				GachableHintBalloon _hintBalloon = AtObject.GetComponent<GachableHintBalloon>();
				if(_hintBalloon != null)
				{
					_hintBalloon.SetGachaActiveAndText(UIManager.LocalizeKey("MINIGACHA_BALLOON_TOP"),UIManager.LocalizeKey("MINIGACHA_BALLOON_BOTTOM"));
				}
				// When the minigacha stage is a blocked level, the level checks its boss for the
				// minigacha path.
				if( objectList[progress].IsBlocked() && (int)objectList[progress].GetType() == 0 )
				{
					MapObjectLevel _objectLevel = (MapObjectLevel)objectList[progress];
					_objectLevel.CheckMinigachaPathBoss();
				}
			}else if( POP_TYPE.MOVIEGACHA == (POP_TYPE)popType ){
				AtObject.GetComponent<GachableHintBalloon>().SetMovieGachaBalloon();
			}
			else if( POP_TYPE.MOVIEGACHA_ANIM == (POP_TYPE)popType ){
				AtObject.GetComponent<GachableHintBalloon>().SetMovieGachaBalloonAnim();
			}
			else if( POP_TYPE._20GACHA_ANIM == (POP_TYPE)popType ){
				AtObject.GetComponent<GachableHintBalloon>().Set20GachaBalloonAnim();
			}

			// With position -1, special bit 4 chooses side 1 and bit 8 chooses side 2, otherwise
			// 0. Bit 4 wins when both are set, so a special value of 12 gives 1.
			if (position == -1)
			{
				// 左右の位置の選定
				int positionId = (ModelObject.GetSpecialValue() & 4) > 0 ? 1 : (ModelObject.GetSpecialValue() & 8) > 0 ? 2 : 0;
				AtObject.GetComponent<GachableHintBalloon>().SetPositionByPositionId( positionId );
			}
			else
			{
				// 左右の位置の選定
				AtObject.GetComponent<GachableHintBalloon>().SetPositionByPositionId( position );
			}

			// The same bottom text goes on every pop type, last, so no type-specific setup can
			// keep a different one.
			AtObject.GetComponent<GachableHintBalloon>().SetBottomText( GetPopMessage( "GACHABLE_HINT_04" ) );
			return AtObject;
		}
		// Reached only when the data manager has no path map.
		Debug.LogWarning( "[AddMyMonPopToMap] No MapPaths" );

		return null;
	}


	protected bool UseSetPopSlideUpper()
	{
		// && binds tighter than ||, so this is false only when movie gacha is open and progress is
		// STAGE_6 or STAGE_7.
		if ( masterDataManager.Instance.specialMovieGachaOpenFlg
		 && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_6
		 ||	masterDataManager.Instance.specialMovieGachaOpenFlg
		 && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_7
		)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// ポップを上にスライドさせる
	/// </summary>
	/// <param name="_targetStage"></param>
	public void SetPopSlideUpper( int _targetStage )
	{
		if (UseSetPopSlideUpper() == false)
		{
			return;
		}

		// Slides every tracked pop on the stage. Untracked pops are not in this list and stay put.
		for( int i = 0; i < mymonPopList.Count; i++ )
		{
			if( mymonPopList[i].stageId == _targetStage )
			{
				// ポップを上にスライドさせる
				if( null != mymonPopList[i].pop )
				{
					GachableHintBalloon _monPop = mymonPopList[i].pop.GetComponent<GachableHintBalloon>();
					if( null != _monPop ){
						_monPop.SetballoonSlideUp();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 移動ボタンのモードを設定
	/// </summary>
	protected void ToggleLocationButton()
	{
		if( null == TravelBack ) return;
		// Expects four named children. All four are hidden before the current mode shows its pair.
		GameObject iconObj1 = TravelBack.transform.FindChild("icon").gameObject;
		GameObject iconObj2 = TravelBack.transform.FindChild("Label").gameObject;
		GameObject iconObj3 = TravelBack.transform.FindChild("ShortCut_anime/icon").gameObject;
		GameObject iconObj4 = TravelBack.transform.FindChild("Label_ShortCut").gameObject;
		UIUtil.SetActive( iconObj1, false );
		UIUtil.SetActive( iconObj2, false );
		UIUtil.SetActive( iconObj3, false );
		UIUtil.SetActive( iconObj4, false );
		// NONE leaves all four hidden.
		if( m_LocationButtonType == LOCATIOIN_BUTTON_TYPE.SHOW_SHORT_CUT )
		{//ショートカット
			UIUtil.SetActive( iconObj3, true );
			UIUtil.SetActive( iconObj4, true );
		}else if( m_LocationButtonType == LOCATIOIN_BUTTON_TYPE.GO_TO_NOW_POSITION )
		{//アイコン
			UIUtil.SetActive( iconObj1, true );
			UIUtil.SetActive( iconObj2, true );
		}
	}

	/// <summary>
	/// 新規・クリアミッション数を表示し、いずれかがあればエフェクトを表示する
	/// </summary>
	public void FlashMissionButtonObject()
	{
		// Counts from MissionManager. Each parent shows only when its count is above zero.
		int DispIconCount = MissionManager.NewCount;
		if( DispIconCount > 0 ) {
			UIUtil.SetActive( NewMissionParent, true );
			UIUtil.SetText( NewMissionCountLabel, DispIconCount.ToString() );
		}else
		{
			UIUtil.SetActive( NewMissionParent, false );
		}
		int DispClearCount = MissionManager.ClearCount;
		if( DispClearCount > 0 ) {
			UIUtil.SetActive( ClearMissionParent, true );
			UIUtil.SetText( ClearMissionCountLabel, DispClearCount.ToString() );
		}else
		{
			UIUtil.SetActive( ClearMissionParent, false );
		}
		// The effect shows when either count is above zero.
		UIUtil.SetActive( MissionEffect, ( DispIconCount > 0 || DispClearCount > 0 ) );
	}

	
	/// <summary>
	/// ミッション情報をリロード　新規とクリアの数を変える
	/// </summary>
	protected void ToggleMissionCount()
	{
		// Badge counts are refreshed first.
		FlashMissionButtonObject();
		// Pops are rebuilt only when some already exist, so this does not place pops before the
		// hint coroutines have run.
		if( mymonPopList.Count > 0 )
		{
			ShowMissionHintBaloon();
			// ShowMissionHintBaloon has already called AddCmGachaHintPop, so this second call
			// finds the stage taken and returns null.
			AddCmGachaHintPop();
		}
		// Map object icons and the my-monster button are updated after the pops.
		MissionManager.SetMapObjectIcon();
		SetMyMonsterMissionBtn();
	}
	
	/// <summary>
	/// マイキャラミッション通知の表示を設定
	/// </summary>
	protected void SetMyMonsterMissionBtn()
	{
		// Reported as an error because the button is expected to be wired in the scene.
		if ( null == MyMonsterMissionBtn )
		{
			Debug.LogError( "ScreenWorldMap MyMonsterMissionBtn is NULL" );
			return;
		}
		// Hidden first, so every early return below leaves it hidden.
		UIUtil.SetActive( MyMonsterMissionBtn, false );
		
		//マイモンスターミッション
		Mission _Mission = MissionManager.MyMonsterMission;
		if ( null == _Mission )
		{
			return;
		}
		
		//クエストマップ以外の場合は表示しない
		if( m_map.GetMapType() != WorldMap.MapType.WORLD )
		{
			// Shown only on the world map type.
			return;
		}

		// モンスターアイコン設定
		userMonsterData umData = masterDataManager.Instance.userMonster.getMonsterData( _Mission.SelectionId );
		// Needs the user monster named by the mission and a texture slot; otherwise a warning is
		// logged and the button stays hidden.
		if ( null != umData && null != MyMonsterMissionBtnMonsterTexture )
		{
			// 現在見ているミッションのテキストをベースに表示調整
			List<MissionPrize> prizeList = null;
			prizeList = _Mission.PrizeList;
			// For each prize, Select shows the top label with text 2 and Second hides it with text
			// 3; the last matching prize decides.
			foreach( MissionPrize prize in prizeList )
			{
				if ( MissionNoticeViewType.Select == prize.NoticeViewType )
				{
					// 自動追従中
					UIUtil.SetActive( MyMonsterMissionTopLabel, true );
					UIUtil.SetText( MyMonsterMissionBottomLabel, UIManager.LocalizeKey("WORLD_MYMISSION_TEXT_2") );
				}
				else if ( MissionNoticeViewType.Second == prize.NoticeViewType )
				{
					// 自動追従強制解除中
					UIUtil.SetActive( MyMonsterMissionTopLabel, false );
					UIUtil.SetText( MyMonsterMissionBottomLabel, UIManager.LocalizeKey("WORLD_MYMISSION_TEXT_3") );
				}
			}
			UIUtil.SetActive( MyMonsterMissionBtn, true );
			MonsterManager.SetMonsterIconTexture( umData.MonsterId, MyMonsterMissionBtnMonsterTexture );
		}
		else
		{
			Debug.LogWarning( "マイモンスターミッションに指定されたusermonsterIdがみつからない usermonsterId:" + _Mission.SelectionId );
		}
	}
	
	public void OnTapMyMonsterMissionBtn()
	{
		// Taps are ignored during tutorials and until the information request has succeeded.
		if ( TutorialManager.Instance.IsTutorial || !IsApiFinish )
		{
			return;
		}

		OpenMyMonsterMission();
	}
	
	protected void OpenMyMonsterMission()
	{
		Mission _Mission = MissionManager.MyMonsterMission;
		if ( null == _Mission )
		{
			return;
		}

		
		// The popup receives the mission id and type plus a flag saying it was opened from this
		// button.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "MissionId", _Mission.MissionId );
		dictionary.Add( "EventType", _Mission.EventType );
		dictionary.Add( "FromMyMonsterMissionBtn", true );


		UIManager.ShowModal( "PopupMissionChallenge", dictionary );
	}
	
	/// <summary>
	/// インフォメーション情報をリロード
	/// </summary>
	protected void ToogleInfoCount()
	{
		// The icon shows only when the count is above zero, with the count as text.
		if( HasNotification() )
		{
			UIUtil.SetActive( InfoIcon, true );
			InfoLabel.text = DataAgent.Instance.InfoCount.ToString();
		}
		else
		{
			UIUtil.SetActive( InfoIcon, false );
		}
	}

    /// <summary>
    /// お知らせが通知済みか
    /// </summary>
    protected static bool Notified = false;

    /// <summary>
    /// 最後に通知した日付（dd形式）
    /// </summary>
    protected static string LastNotifyDate = string.Empty;

    /// <summary>
    /// 通知可能か
    /// </summary>
    /// <returns></returns>
    protected bool CanNotify() { return !Notified && HasNotification(); }

    /// <summary>
    /// 通知すべきか
    /// </summary>
    /// <returns></returns>
    protected bool WillNotify() { return HasNotification() && IsDateChanged(); }

    /// <summary>
    /// 通知情報があるか
    /// </summary>
    protected bool HasNotification() { return DataAgent.Instance.InfoCount > 0; }

    /// <summary>
    /// 日付が変わったか
    /// </summary>
    /// <returns></returns>
    protected bool IsDateChanged()
    {
        // Formatted with the invariant culture, so index 1 after splitting on '/' is always the
        // two-digit day of the month.
        var todayString = DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        var day = todayString.Split('/')[1];

        // Only the day is compared: the same day number in a later month counts as unchanged.
        return !day.Equals(LastNotifyDate);
    }

    /// <summary>
    /// 通知する
    /// </summary>
    protected void Notify()
    {
		// The first call in a process can notify, since Notified is static; later calls need a new
		// day number.
		if( CanNotify() || WillNotify() )
		{
			Notified = true;
            var todayString = DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            var day = todayString.Split('/')[1];

            Debug.Log("Date:" + day);
            // The day is stored only when a notification is shown.
            LastNotifyDate = day;

            Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add( "News", DataAgent.Instance.InfoCount );
			UIManager.ShowModal( "ModalNewsNotification", data );
        }
	}

	protected void Update_MissionButton()
	{
		// 状態が変化したか、WAITING_ANIMATION か
		if( m_missionButtonState == MISSION_BUTTON_STATE.WAITING_ANIMATION
		 || m_missionButtonState != m_missionButtonStateBefore
		)
		{}else{ return; }
		
		// 状態を記録しておいて更新
		m_missionButtonStateBefore = m_missionButtonState;
		
		// Recording the state before the switch means a state changed inside the switch is applied
		// on the next frame.
		switch( m_missionButtonState )
		{
		// DISABLE disables the button through the indicator and leaves its colliders alone.
		case MISSION_BUTTON_STATE.DISABLE:
			if( null != OpenMissionListButton ) indicator.DisableButton( OpenMissionListButton.transform , true );
			break;
		// Plays the button's clip, shows it enabled and turns the colliders off, so it cannot be
		// tapped mid-animation.
		case MISSION_BUTTON_STATE.PLAY_ANIMATION:
			if( null != OpenMissionListButton )
			{
				OpenMissionListButton.GetComponent<Animation>().Play();
				indicator.DisableButton( OpenMissionListButton.transform , false );
			}
			SetMissionButtonCollider( false );
			// WAITING_ANIMATION keeps this method running every frame until the clip stops.
			m_missionButtonState = MISSION_BUTTON_STATE.WAITING_ANIMATION;
			break;
		case MISSION_BUTTON_STATE.WAITING_ANIMATION:
			// Once the clip has stopped, colliders come back, the state becomes DISABLE and the
			// map state is applied again. In FREE outside a tutorial that calls
			// ToogleButtonsDisable(false), which sets ENABLE for the next frame.
			if( false == m_missionAnimation.isPlaying )
			{
				SetMissionButtonCollider( true );
				m_missionButtonState = MISSION_BUTTON_STATE.DISABLE;
				SetIndicatorByMapState();
			}
			break;
		// ENABLE and unknown values enable the button and its colliders and refresh the counts.
		case MISSION_BUTTON_STATE.ENABLE:
		default:
			if( null != OpenMissionListButton ) indicator.DisableButton( OpenMissionListButton.transform , false );
			SetMissionButtonCollider(true);
			FlashMissionButtonObject();
			break;
		}
	}
	protected void SetMissionButtonCollider( bool _IsEnable )
	{
		// Without the mission button neither collider changes.
		if( null == OpenMissionListButton ) return;

		BoxCollider Col = OpenMissionListButton.GetComponent<BoxCollider>();
		if( null != Col ) Col.enabled = _IsEnable;
		
		// The my-monster button is used without a null check, so it must be assigned whenever the
		// mission button is.
		BoxCollider Col2 = MyMonsterMissionBtn.GetComponent<BoxCollider>();
		if( null != Col2 ) Col2.enabled = _IsEnable;
	}
	
	protected void SetIndicatorByMapState()
	{
		// LOAD does nothing. EVENT and OBJECT_CONTROL halt the header and footer and disable
		// buttons; FREE releases them unless a tutorial is running.
		switch( m_mapState )
		{
			case WorldMap.MapState.LOAD:
				break;
			case WorldMap.MapState.EVENT:
				indicator.header.TutorialHalt(true, false);
				indicator.footer.TutorialHalt( true );
				ToogleButtonsDisable( true );
				break;
			case WorldMap.MapState.FREE:
				if( !TutorialManager.Instance.IsTutorial )
				{
					indicator.header.TutorialHalt(false, false);
					indicator.footer.TutorialHalt( false );
					ToogleButtonsDisable( false );
				}
				break;
			case WorldMap.MapState.OBJECT_CONTROL:
				indicator.header.TutorialHalt(true, false);
				indicator.footer.TutorialHalt( true );
				ToogleButtonsDisable( true );
				break;
		}	
	}

	protected void UpdateTimers()
	{
		// Refreshes the force-open banner's countdown without reloading its texture.
		SetupStageForceOpen( false );

		// Resets the retry count once a second, so ToogleEventButton's limit applies to bursts of
		// retries.
		ResetEventBannerRetries();
		
		//ミッション添付
		FlashMissionButtonObject();
	}
	
	protected void Update()
	{
		// Accumulates frame time. With a 1-second interval, 60 fps frames call UpdateTimers about
		// once every 60 frames.
		m_delta += Time.deltaTime;
		if( m_delta >= m_interval )
		{
			// Reset to 0, not reduced by the interval, so extra time beyond the interval is
			// dropped.
			m_delta = 0f;
			UpdateTimers();
		}

		// Until the information request has returned, only the timer step runs.
		if( !IsApiReturn ){ return; }

		// Further work waits for READY, which OpeningCheckTransition sets.
		if( m_state != UIBase.UIState.READY ){ return; }
		
		// Map state changes are mirrored only after the request has succeeded and the map exists.
		if( true == IsApiFinish && null != m_map && m_mapState != m_map.CurrentMapState )
		{
			m_mapState = m_map.CurrentMapState;
			SetIndicatorByMapState();
		}
		
		//チュートリアルやモーダル中は処理しない
		if( !TutorialManager.Instance.IsTutorial )
		{
			// The info badge follows the count without rebuilding it every frame.
			if(NotificationCount != DataAgent.Instance.InfoCount)
			{
				NotificationCount = DataAgent.Instance.InfoCount;
				ToogleInfoCount();
			}

			// Location button work and the restore check run only with no modal open and the map
			// free.
			if( UIManager.GetModalCount() < 1 && m_mapState == WorldMap.MapState.FREE )
			{
				Singleton<FirstExecManager>.Instance.checkReservedForceTransitForRestore();		// お引越し切り替え画面から舞い戻ってきたときのチェック
				
				// Shortcut mode keeps TravelBack visible and drives the spinner from map touches.
				if( m_LocationButtonType == LOCATIOIN_BUTTON_TYPE.SHOW_SHORT_CUT  )
				{
					if( null != TravelBack && false == TravelBack.activeSelf )
					{
						UIUtil.SetActive( TravelBack, true );
					}

					if( null != m_map && null != m_shortCutSpinner )
					{
						// A touch starts the scale tween once; releasing resets it and the scale.
						if( m_map.IsTouching() )
						{
							if( false == m_spinnerStarted )
							{
								m_spinnerStarted = true;
								m_shortCutSpinnerScaleAnim.enabled = true;
								m_shortCutSpinnerScaleAnim.ResetToBeginning();
								m_shortCutSpinnerScaleAnim.Play();
							}
						}else
						{
							if( false != m_spinnerStarted )
							{
								m_spinnerStarted = false;
								m_shortCutSpinnerScaleAnim.enabled = false;
								m_shortCutSpinnerScaleAnim.transform.localScale = Vector3.one;
							}
						}

						// Camera direction is copied every other frame.
						if( 0 == Time.frameCount % 2 ) m_shortCutSpinner.localEulerAngles = m_map.GetCameraDirectionEulerAngles();
					}
				}
				else if( m_LocationButtonType == LOCATIOIN_BUTTON_TYPE.GO_TO_NOW_POSITION  )
				{
					// In "back to avatar" mode the button shows only when the avatar is off
					// screen.
					UIUtil.SetActive( TravelBack, !(m_map.IsAvatarOnScreen()) );
				}
			}

			// The sum of all invites and new invites; a change in either refreshes the badge.
			int newestBrotherBadgeNum = Singleton<GuildManager>.Instance.InviteCntForMe + Singleton<GuildManager>.Instance.NewInviteCntForMe;
			if( this.BrotherBadgeNum != newestBrotherBadgeNum )
			{
				this.BrotherBadgeNum = newestBrotherBadgeNum;
				SetBrotherBadge();
			}
		}
		else
		{
			// During a tutorial the buttons are disabled once and TravelBack stays hidden.
			if ( !m_isButtonDisabled )
			{
				ToogleButtonsDisable( true );
			}
			UIUtil.SetActive( TravelBack, false );
		}

		//ミッションが動く可能性のあるプロセスの後に通る
		if (m_mapState == WorldMap.MapState.FREE)
		{
			// A pending force transit is attempted each FREE frame until _forceTransit sets
			// doneForceTransit.
			if( true == isEnableForceTransit && false == doneForceTransit )
			{
				_forceTransit();
			}

			// The dirty flag is cleared even when a tutorial or an unfinished request blocked the
			// refresh, so that refresh is dropped.
			if( MissionBadgeDirtyFlg )
			{
				if( !TutorialManager.Instance.IsTutorial && IsApiFinish )
				{
					ToggleMissionCount();
				}
				MissionBadgeDirtyFlg = false;
			}
		}

		// The button state machine runs last, after anything above that changed its state.
		Update_MissionButton();
	}

	#region プレゼント演出用法

	public int SetPresentCount()
	{
		// A missing present list counts as zero presents.
		int presentCount = 0;

		if (masterDataManager.Instance.presentInfoList != null) {
			presentCount = masterDataManager.Instance.presentInfoList.GetAvailablePresentCount();
		}

		// "n0" adds digit grouping, for example 1234 becomes "1,234".
		UIUtil.SetText( m_presentCount, presentCount.ToString("n0") );

		// The inside items are hidden by default and shown below only when a crystal can be shown.
		UIUtil.SetActive( m_presentInsideItems, false );
		//ギフトが無いならなにもしない
		if( null != m_presentCount && 0 >= presentCount )
		{
			// With no presents the counter is hidden and the label shows the empty-box text.
			m_presentCount.transform.parent.gameObject.SetActive( false );
			m_presentLabel.text = UIManager.LocalizeKey("PRESENT_BOX_EVENT");
		}
		else
		{
			//CRYSTALが見つかれば演出
			if((null != m_presentInsideItems) && (null != masterDataManager.Instance.presentInfoList) && masterDataManager.Instance.presentInfoList.CanShowCrystal() )
				m_presentInsideItems.SetActive( true );

			if( null != m_presentCount )
			{
				m_presentCount.transform.parent.gameObject.SetActive( true );
			}
			UIUtil.SetText( m_presentLabel, UIManager.LocalizeKey("PRESENT_BOX_GET") );
			// With presents the title clip plays.
			m_presentAnimation.Play( "EventTitlePresent" );
		}

		return presentCount;
	}

	public void PlayPresentOpenSoundEffect()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_OVER );
	}

	public void PlayPresentOpenAnimation()
	{
		// Hides the counter before the open clip.
		if( null != m_presentCount )
		{
			m_presentCount.transform.parent.gameObject.SetActive( false );
		}
		// Rebuilds the banner list, since opening can change the present flags.
		ToogleEventButton();
		m_presentAnimation.Play( "EventTitlePresentOpen" );
	}

	public void PlayPresentGetAnimation()
	{
		// The indicator plays the get animations; without it the close clip plays instead.
		if( null != indicator )
		{
			indicator.PlayPresentAnimations();
		}
		else
		{
			PlayPresentCloseAnimation();
		}
	}

	public void PlayPresentCloseAnimation()
	{
		m_presentAnimation.Play( "EventTitlePresentClose" );
	}
	#endregion
	
	

	/// <summary>
	/// 表示するバナーを判定して種類管理配列作成
	/// </summary>
	protected void UpdateBannerType()
	{
		// The list is rebuilt from scratch on every call.
		WorldEventBannerTypeList.Clear();

		// During a tutorial the list stays empty, which yields NONE below.
		if (!TutorialManager.Instance.IsTutorial)
		{
			//プレゼント情報
			if (masterDataManager.Instance.presentInfoList != null) {
				// One PRESENT_INFO entry per valid present with flag bit 8, so duplicates are
				// expected. SetupPresentInfoBanner uses the same filter to find the nth one.
				foreach (PresentInfoItem presentItem in masterDataManager.Instance.presentInfoList.GetAllPresentItems()) {
					if (presentItem != null && presentItem.IsValid() && (presentItem.Flags & 8) > 0) {
						WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.PRESENT_INFO);
					}
				}
			}

			if (masterDataManager.Instance.worldQuestData != null)
			{
				//強制解放バナー
				if (m_isStageForceOpenNewsBanner == true)
				{
					// The news banner is added when OpeningBrickSheet or the event list close
					// flagged it.
					WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS);
				}

				//世界選手権
				if (masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo != null && masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo.IsValid)
				{
					WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.CHAMPIONSHIP);
				}

				//ギルド対抗戦
				if (GuildWarManager.IsBannerDisplay) {
					// The guild war banner follows the guild war manager's own display flag.
					WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.GUILD_WAR );
				}

				//人縛り
				if( masterDataManager.Instance.worldQuestData.IsUseSoloTowerTopBanner() )
				{
					WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.GRAND_SLAM );
				}

				//トレジャーイベント
				if( masterDataManager.Instance.worldQuestData.HasFeverTime() )
				{
					// Fever replaces the plain treasure banner, so at most one treasure type is
					// listed.
					WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.TREASURE_EVENT_FEVER );
				}
				else if ( masterDataManager.Instance.worldQuestData.IsTreasureOpened() )
				{
					WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.TREASURE_EVENT );
				}

				//タワー
				if (masterDataManager.Instance.worldQuestData.towerEventInfo != null &&
					masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventId > 0 &&
					masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid &&
					!string.IsNullOrEmpty(masterDataManager.Instance.worldQuestData.towerEventInfo.InnerBannerImagePath))
				{
					// Needs a valid tower event with an id and a banner image path;
					// SetupTowerBanner checks the same conditions.
					WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.TOWER);
				}

				//神魔録
				if (masterDataManager.Instance.worldQuestData.worldSingleEventInfo != null)
				{
					// At most one SHINKIROU entry, however many single events are valid.
					foreach (KeyValuePair<int, WorldSingleEventInfo> singleEvent in masterDataManager.Instance.worldQuestData.worldSingleEventInfo)
					{
						if (singleEvent.Value.IsValid)
						{
							WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.SHINKIROU );
							break;
						}
					}
				}

				//降臨イベント
				if ( masterDataManager.Instance.worldQuestData.IsDescentEventOpened && masterDataManager.Instance.worldQuestData.GetOpenedDesentEventInfo() != null)
				{
					// An open descent event adds SHURAISAI; a new ordeal icon id adds NEW_ORDEAL
					// beside it.
					WorldDesentEventInfo desInfo = masterDataManager.Instance.worldQuestData.GetOpenedDesentEventInfo();
					if (desInfo != null)
					{
						WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.SHURAISAI);
					}

                    if (masterDataManager.Instance.worldQuestData.GetNewOrdealMonsterIconId() > 0)   // 表示中の新イベントがあれば表示
                    {
					    WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.NEW_ORDEAL);
                    }
				}
				else if( masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD ).Count > 0)
				{
					// With no open descent event, world map events add NEW_ORDEAL if there is an
					// icon id, otherwise ADVENT_QUEST.
					if (masterDataManager.Instance.worldQuestData.GetNewOrdealMonsterIconId() > 0)      // 表示中の新イベントがあれば表示
					{
	                    WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.NEW_ORDEAL);
	                }
					else
					{
						WorldEventBannerTypeList.Add( EVENT_BANNER_TYPE.ADVENT_QUEST );
					}
	            }
			}

			//プレゼント情報があってイベントが存在しない時はデフォルトバナーを表示
			int presentCount = SetPresentCount();
			// The default banner stands in only when presents exist and nothing else was listed.
			if (presentCount > 0 && WorldEventBannerTypeList.Count == 0)
			{
				WorldEventBannerTypeList.Add(EVENT_BANNER_TYPE.DEFAULT_BANNER);
			}
		}

		//順番を決める
		if (WorldEventBannerTypeList.Count > 0)
		{
			//マスタに従って配置
			List<int> bannerOrder = masterDataManager.Instance.worldQuestData.m_worldBannerOrder;
			// Without a master order list the insertion order above is kept.
			if (bannerOrder != null && bannerOrder.Count > 0)
			{
				List<KeyValuePair<EVENT_BANNER_TYPE, int>> bannerOrderList = new List<KeyValuePair<EVENT_BANNER_TYPE, int>>();
				foreach (EVENT_BANNER_TYPE bannder in WorldEventBannerTypeList)
				{
					// The position in the master list is the sort key. Example: master list [9, 2]
					// gives SHURAISAI 0 and CHAMPIONSHIP 1, and an unlisted TOWER 5000, so TOWER
					// goes last.
					int order = bannerOrder.IndexOf((int)bannder);
					if (order < 0) order = (int)bannder*1000;
					bannerOrderList.Add(new KeyValuePair<EVENT_BANNER_TYPE, int>(bannder, order));
				}
				// A subtraction comparator is fine here because the sort keys are small.
				bannerOrderList.Sort((a, b) => (a.Value - b.Value));
				WorldEventBannerTypeList.Clear();
				foreach (KeyValuePair<EVENT_BANNER_TYPE, int> pair in bannerOrderList)
				{
					WorldEventBannerTypeList.Add(pair.Key);
				}
			}

			//マップのstaticに突っ込む
			WorldMapDataManager.Instance.NowEventBannerType = WorldEventBannerTypeList[0];
		}
		else
		{
			// An empty list clears the banner type on the shared data manager.
			WorldMapDataManager.Instance.NowEventBannerType = EVENT_BANNER_TYPE.NONE;
		}
	}

	/// <summary>
	/// 生命力大特価キャンペーンバナー
	/// </summary>
	protected void SetupLifeSaleBanner( )
	{
		// Hidden first; shown again only when a valid campaign and its label are found.
		if( null != m_LifeSaleObject && m_LifeSaleObject.activeSelf )
		{
			UIUtil.SetActive( m_LifeSaleObject, false );
		}

		// The campaign is looked up by type and must be valid.
		CampaignListItem lifeCostCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType( CampaignListItem.CAMPAIGN_TYPE.LIFE_COST_DOWN_CAMPAIGN );
		if( null != lifeCostCampaign && lifeCostCampaign.IsValid )
		{
			Transform Field = m_LifeSaleObject.transform.FindChild("LifeSale_Drop/T_Info");
			if( null != Field )
			{
				// The flag is set before positioning. The position also depends on whether the
				// force-open flag was set earlier, and bits are cleared only by Initialize.
				SetSubBannerCtrlFlg( CTRL_EVENT_SUB_BANNER.LIFE_SALE );
				SetSubBannerGoodPosition( CTRL_EVENT_SUB_BANNER.LIFE_SALE );

				string campaignNeedVal = string.Empty;
				// The banner text comes from the campaign's "bannerMsg" setting with line breaks
				// converted.
				campaignNeedVal = UIUtil.ReplaceLine( lifeCostCampaign.GetSetting("bannerMsg") );
				//スタミナ使用数表示
				Field.GetComponent<UILabel>().text = campaignNeedVal;
				UIUtil.SetActive( m_LifeSaleObject, true );
			}
		}
	}

	/// <summary>
	/// イベントバナー再設定の回数をリセット
	/// </summary>
	protected void ResetEventBannerRetries()
	{
		// Called every second from UpdateTimers.
		eventBannerRetries = 0;
	}

	/// <summary>
	/// イベントログ回り
	/// </summary>
	protected void ToogleEventButton( bool isRetry = false )
	{
		// Banner setup methods pass true when their event has gone away, and each such call adds
		// one retry.
		if( isRetry )
		{
			Debug.LogWarning( "ToggleEventButton retries: " + eventBannerRetries );
			eventBannerRetries++;
		}
		else
		{
			// A normal call starts the count again.
			eventBannerRetries = 0;
		}

		//再設定が続く場合はバナーを閉じる
		if( eventBannerRetries > 5 )
		{
			// The sixth consecutive retry (count 6 > 5) closes the banner and disables it, so
			// ToogleButtonsDisable no longer re-shows it.
			UIUtil.SetActive( OpenEventListButton, false );
			m_eventBannerEnable = false;
			Debug.LogWarning( "Event Banner setup failed. (Retry loop break)" );
			return;
		}

		// Checked after the retry count, so a tutorial still counts retries.
		if( TutorialManager.Instance.IsTutorial ){ return; }

		if(null != masterDataManager.Instance.worldQuestData)
		{
			//表示するバナーを判定
			UpdateBannerType();

			// An empty list hides the event button and disables banners.
			if(WorldEventBannerTypeList.Count > 0)
			{
				UIUtil.SetActive( OpenEventListButton, true );
				m_eventBannerEnable = true;

				// The swipe control is set up only when there is at least one banner.
				SetupBanner();
			}
			else
			{
				UIUtil.SetActive( OpenEventListButton, false );
				m_eventBannerEnable = false;
			}
		}
	}

	protected void SetupBanner()
	{
		// When presents ask for banners to be hidden, every banner object is hidden and only the
		// event button remains.
		if (masterDataManager.Instance.presentInfoList != null && masterDataManager.Instance.presentInfoList.ShouldHideBanners()) {
			if (BannerObjects != null) {
				foreach (GameObject banner in BannerObjects) {
					UIUtil.SetActive (banner, false);
				}
			}

			// Set the button's clickable area.
			BoxCollider bc = OpenEventListButton.GetComponent<BoxCollider>();
			if (bc != null) {
				// Shrinks the tap area to the part of the button still visible.
				bc.center = new Vector3 (0.0f, 60.0f, 0.0f);
				bc.size = new Vector3 (274.0f, 80.0f, 0.0f);
			}
		}
		else {
			if (m_eventSwipeRotation != null) {
				// The total count and callback are set before Initialize, so the swipe starts with
				// the current list.
				m_eventSwipeRotation.SetDataTotal (WorldEventBannerTypeList.Count);
				m_eventSwipeRotation.SetUpdateFunction (EventSwipeUpdate);
				m_eventSwipeRotation.Initialize ();
			}
		}
	}

	//baner状態設定
	protected void SetActiveBannerObjects( GameObject gObj, int bannerStatus )
	{
		//モンスターのアイコンテクスチャ
		Transform monsterIconTexture = gObj.transform.FindChild("MonsterIconTexture");
		// Each child is shown or hidden from its bit; children that are absent are skipped.
		if (monsterIconTexture != null) {
			bool isVisible = (bannerStatus & (int)BANNER_OBJECT_STATUS.MONSTER_ICON_TEXTURE) > 0;
			UIUtil.SetActive(monsterIconTexture, isVisible);
		}

		//注釈テキスト（大）
		UILabel subTextLarge = gObj.transform.FindChild ("T_SubTextLarge").GetComponent<UILabel>();
		// FindChild is followed straight by GetComponent, so a banner without T_SubTextLarge
		// cannot reach this null check.
		if (subTextLarge != null) {
			bool isVisible = (bannerStatus & (int)BANNER_OBJECT_STATUS.SUB_TEXT_LARGE) > 0;
			UIUtil.SetActive (subTextLarge, isVisible);
		}

		//注釈テキスト
		Transform subText = gObj.transform.FindChild ("T_SubText");
		if (subText != null) {
			bool isVisible = (bannerStatus & (int)BANNER_OBJECT_STATUS.SUB_TEXT) > 0;
			UIUtil.SetActive (subText, isVisible);
		}

		//カウントダウン
		Transform countdown = gObj.transform.FindChild ("CountDown");
		if (countdown != null) {
			bool isVisible = (bannerStatus & (int)BANNER_OBJECT_STATUS.COUNT_DOWN) > 0;
			UIUtil.SetActive (countdown, isVisible);
		}
	}

	/// <summary>
	/// イベントメニューバナーバナーの切り替えを行う
	/// </summary>
	protected void EventSwipeUpdate( int index, GameObject gObj, int centerIndex )
	{
		// An index outside the list renders as an advent banner.
		EVENT_BANNER_TYPE type = EVENT_BANNER_TYPE.ADVENT_QUEST;
		if (index >= 0 && index < WorldEventBannerTypeList.Count)
		{
			type = WorldEventBannerTypeList[index];
		}
		
		switch (type)
		{
			case EVENT_BANNER_TYPE.ADVENT_QUEST:
				SetupAdventBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.TREASURE_EVENT:
			case EVENT_BANNER_TYPE.TREASURE_EVENT_FEVER:
				SetupTreasureBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.CHAMPIONSHIP:
				SetupChampionshipBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.GRAND_SLAM:
				SetupGrandSlamBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.SHURAISAI:
				SetupShuraisaiBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS:
				SetupStageForceOpenNews(gObj);
				break;
			case EVENT_BANNER_TYPE.PRESENT_INFO:
			{
				// Counts PRESENT_INFO entries before this slot. Example: list [PRESENT,
				// CHAMPIONSHIP, PRESENT] with index 2 gives 1, the second flagged present.
				int presentIndex = 0;
				for (int i = 0; i < index; i++)
				{
					if (i < WorldEventBannerTypeList.Count && WorldEventBannerTypeList[i] == EVENT_BANNER_TYPE.PRESENT_INFO)
					{
						presentIndex++;
					}
				}
				SetupPresentInfoBanner(gObj, presentIndex);
				break;
			}
			case EVENT_BANNER_TYPE.DEFAULT_BANNER:
				SetupDefaultBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.TOWER:
				SetupTowerBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.SHINKIROU:
				SetupShinkirouBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.NEW_ORDEAL:
				SetupNewOrdealBanner(gObj);
				break;
			case EVENT_BANNER_TYPE.GUILD_WAR:
				SetupGuildWarBanner(gObj);
				break;
			// Types without their own case, such as NONE or PVP, also render as advent banners.
			default:
				SetupAdventBanner(gObj);
				break;

		}
	}

	protected void SetupDefaultBanner(GameObject gObj)
	{
		// The default banner shows no extra children, so all of them end up hidden.
		int bannerStatus = 0;

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			// A cached texture is used if present; otherwise the resource is loaded and cached
			// only when it exists.
			if (m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.DEFAULT_BANNER) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.DEFAULT_BANNER] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.DEFAULT_BANNER];
			}
			else
			{
				uiTexture.mainTexture = AssetManager.LoadGameObject("Images/EventBanners/Bnr_Map_Default", "Bnr_Map_Default", typeof(Texture)) as Texture;
				if (uiTexture.mainTexture != null)
				{
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.DEFAULT_BANNER] = uiTexture.mainTexture;
				}
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// 降臨初心者クエスト用バナー
	/// </summary>
	protected void SetupNewOrdealBanner(GameObject gObj)
	{
		int bannerStatus = 0;

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			// Uses the cache first; a failed load leaves the texture empty and caches nothing.
			if(m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.NEW_ORDEAL) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.NEW_ORDEAL] != null)
            {
                uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.NEW_ORDEAL];
            }
			else
            {
				Texture tex = AssetManager.LoadGameObject("Images/EventBanners/Map_ordeal_quest_new", "Map_ordeal_quest_new", typeof(Texture)) as Texture;
				if( null != tex ){
					uiTexture.mainTexture = tex;
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.NEW_ORDEAL] = tex;
				}
			}
		}

        // The monster icon comes from the new ordeal data, and its bit is set only when the
        // texture component exists.
        int Mon_Id = masterDataManager.Instance.worldQuestData.GetNewOrdealMonsterIconId();
        Transform monsterIconTexture = gObj.transform.FindChild("MonsterIconTexture");
        if (monsterIconTexture != null)
        {
            UITexture MonsterTexture = monsterIconTexture.GetComponent<UITexture>();
            if( null != MonsterTexture)
            {
                UIUtil.SetActive(monsterIconTexture, true);
                MonsterManager.SetMonsterIconTexture( Mon_Id, MonsterTexture );
				bannerStatus |= (int)BANNER_OBJECT_STATUS.MONSTER_ICON_TEXTURE;
            }
        }

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// ギルド対抗戦用バナー
	/// </summary>
	protected void SetupGuildWarBanner(GameObject gObj)
	{
		int bannerStatus = 0;

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if(m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.GUILD_WAR) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.GUILD_WAR] != null)
            {
                uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.GUILD_WAR];
            }
			else
            {
				// Loaded from the guild war slide banner's file path. A texture that cannot be
				// loaded is not cached, so the next render tries again.
				Texture tex = AssetManager.LoadTexture( GuildWarManager.EventInfo.SlideBanner.filePath, 1, 1, TextureFormat.RGBA4444 );
				if( null != tex ){
					uiTexture.mainTexture = tex;
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.GUILD_WAR] = tex;
				}
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	protected void SetupAdventBanner(GameObject gObj)
	{
		int bannerStatus = 0;

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if(m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.ADVENT_QUEST) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.ADVENT_QUEST] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.ADVENT_QUEST];
			}
			else
			{
				// Monster id 0 asks the monster manager for the advent banner texture, which is
				// then cached.
				MonsterManager.SetMonsterBannerTexture( 0, uiTexture );
				if( null != uiTexture.mainTexture )
				{
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.ADVENT_QUEST] = uiTexture.mainTexture;
				}
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// 古いブラザーの遷移ボタンの表示設定
	/// </summary>
	private void SetOldBrotherButton()
	{
		// Shown when the switch is off and the level is 20 or more; hidden when the switch is on.
		// Below level 20 with the switch off, the current state is left as it is.
		if ( !(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableOldBrother]) )
		{
			if( (20 <= masterDataManager.Instance.userDataInfo.Lv) && null != this.m_OldBrother )
			{
				// ブラザーの遷移を容易するレベルかつ遷移ボタンの参照が存在する場合、遷移ボタンを表示する。
				this.m_OldBrother.SetActive(true);
			}
		}
		else if( null != this.m_OldBrother )
		{
			this.m_OldBrother.SetActive(false);
		}
	}

	/// <summary>
	/// 古いブラザー画面を開く
	/// </summary>
	public void OnTapOpenOldBrotherTop()
	{
		Dictionary<string, object> initData = new Dictionary<string, object>();
		// Opens the old brother top with its mission list button enabled.
		initData.Add( "ShowMissionListButton", true );
		UIManager.ShowModal( "TW_PopupOldBrotherTop", initData );
	}

	protected void SetupPresentInfoBanner(GameObject gObj, int index)
	{
		int bannerStatus = 0;

		// Walks the presents with the same filter as UpdateBannerType, so index n picks the nth
		// flagged present.
		PresentInfoItem presentItem = null;
		int j = 0;
		if (masterDataManager.Instance.presentInfoList != null) {
			foreach (PresentInfoItem item in masterDataManager.Instance.presentInfoList.GetAllPresentItems())
			{
				if (item != null && item.IsValid () && (item.Flags & 8) > 0)
				{
					if (j == index)
					{
						presentItem = item;
						break;
					}
					j++;
				}
			}
		}

		// The present has gone, so the cache is dropped and the banner list rebuilt as a retry.
		if (presentItem == null)
		{
			m_presentInfoBannerTextureMap.Clear();
			ToogleEventButton( true );
			return;
		}

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture> ();
		if (uiTexture != null) {
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			// Cache first, then a downloaded file, then a delayed load when the download is still
			// running.
			if (m_presentInfoBannerTextureMap.ContainsKey(presentItem.MapBannerId) && m_presentInfoBannerTextureMap[presentItem.MapBannerId] != null)
			{
				uiTexture.mainTexture = m_presentInfoBannerTextureMap[presentItem.MapBannerId];
			}else if (presentItem.HasMapBanner())
			{
				if (presentItem.MapBannerDownloadFinished)
				{
					Texture tex = AssetManager.LoadTexture( presentItem.MapBannerPath, 1, 1, TextureFormat.RGBA4444 );
					if( null != tex )
					{
						m_presentInfoBannerTextureMap[presentItem.MapBannerId] = tex;
						uiTexture.mainTexture = tex;
					}
				}
				else
				{
					// バナーダウンロードが完了していなかった場合、ダウンロード完了後に読み込む。
					DelayedTextureLoader loader = gObj.GetComponent<DelayedTextureLoader>();
					if (loader != null)
					{
						// The wait condition stays true while the download is unfinished; the load
						// function caches the texture it manages to load.
						Func<bool> delayFunc = () =>
						{
							return presentItem.MapBannerDownloadFinished == false;
						};
						Func<Texture> loadFunc = () =>
						{
							Texture tex = AssetManager.LoadTexture(presentItem.MapBannerPath, 1, 1, TextureFormat.RGBA4444);
							if (tex != null)
							{
								m_presentInfoBannerTextureMap[presentItem.MapBannerId] = tex;
							}
							return tex;
						};
						// 1000 is added to the banner id, keeping these indices apart from the
						// fixed 5, 6, 8 and 9 other banners use.
						int loaderIndex = 1000 + presentItem.MapBannerId;
						loader.DelayLoadTexture(delayFunc, loadFunc, loaderIndex);
					}
				}
			}
		}

		// Flag 16 shows the remaining time; otherwise the count-down-subtext flag puts
		// BannerSubText in the timer label. Flag 16 wins when both are set.
		if ( (presentItem.Flags & 16) > 0 ||
			 (presentItem.Flags & (int)PresentInfoItem.PRESENT_FLAGS.BANNER_COUNT_DOWN_SUBTEXT) > 0) 
		{
			Transform countdown = gObj.transform.FindChild("CountDown");
			if (countdown != null) {
				UIUtil.SetActive(countdown, true);
				UILabel Timer = countdown.transform.FindChild("L_Timer").GetComponent<UILabel>();
				bannerStatus |= (int)BANNER_OBJECT_STATUS.COUNT_DOWN;

				if( (presentItem.Flags& 16) > 0)
				{
					Timer.text = UIUtil.Format( UIManager.LocalizeKey("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort(presentItem.GetRemainingTime()) );

				}else if( (presentItem.Flags & (int)PresentInfoItem.PRESENT_FLAGS.BANNER_COUNT_DOWN_SUBTEXT) > 0){

					Timer.text = presentItem.BannerSubText;
				}
			}
		}

		//テキスト
		if (!string.IsNullOrEmpty(presentItem.MapBannerText)) {
			// The large-subtext flag chooses the large label; otherwise the normal one is used.
			if( (presentItem.Flags & (int)PresentInfoItem.PRESENT_FLAGS.BANNER_LARGE_SUBTEXT ) > 0 ){
				UILabel subTextLarge = gObj.transform.FindChild ("T_SubTextLarge").GetComponent<UILabel>();
				if (subTextLarge != null) {
					UIUtil.SetActive (subTextLarge, true);
					subTextLarge.text = presentItem.MapBannerText;
					bannerStatus |= (int)BANNER_OBJECT_STATUS.SUB_TEXT_LARGE;
				}
			}else{
				UILabel subText = gObj.transform.FindChild ("T_SubText").GetComponent<UILabel>();
				if (subText != null) {
					UIUtil.SetActive (subText, true);
					subText.text = presentItem.MapBannerText;
					bannerStatus |= (int)BANNER_OBJECT_STATUS.SUB_TEXT;
				}
			}
		}

		// Children whose bits were not set above are hidden here.
		SetActiveBannerObjects(gObj, bannerStatus);
	}


	protected void SetupTowerBanner(GameObject gObj)
	{
		WorldTowerEventInfo eventInfo = null;
		// Uses the same tower conditions as UpdateBannerType. If they now fail, the event has
		// ended since the list was built.
		if (masterDataManager.Instance.worldQuestData.towerEventInfo != null &&
			masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventId > 0 &&
			masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid &&
			!string.IsNullOrEmpty(masterDataManager.Instance.worldQuestData.towerEventInfo.InnerBannerImagePath))
		{
			eventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		}

		if (eventInfo == null)
		{
			// The cache entry is nulled and the list rebuilt.
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.TOWER] = null;
			ToogleEventButton( true );
			return;
		}

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if (m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.TOWER) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.TOWER] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.TOWER];
			}else
			{
				//　マップ(完成＆ダウンロード完了判定用の関数を渡して遅延ロードする)
				DelayedTextureLoader loader = gObj.GetComponent<DelayedTextureLoader>();
				if (loader != null)
				{
					Func<bool> delayFunc = () =>
					{
						return eventInfo.InnerBannerDownloadFinished == false;
					};
					Func<Texture> loadFunc = () =>
					{
						Texture tex = AssetManager.LoadTexture( eventInfo.InnerBannerImagePath, 1, 1, TextureFormat.RGBA4444 );
						if( null != tex )
						{
							m_eventBannerTextureMap[EVENT_BANNER_TYPE.TOWER] = tex;
						}
						return tex;
					};
					// Fixed loader index for the tower banner.
					int index = 5;
					loader.DelayLoadTexture(delayFunc, loadFunc, index);
				}
			}
		}

		// The tower banner sets its children directly instead of building a status for
		// SetActiveBannerObjects.
		Transform countdown = gObj.transform.FindChild ("CountDown");
		if (countdown != null) {
			UIUtil.SetActive (countdown, true);
			UILabel Timer = countdown.transform.FindChild ("L_Timer").GetComponent<UILabel>();
			Timer.text = UIUtil.Format (UIManager.LocalizeKey ("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort (eventInfo.TimeTillClose));
		}

		Transform subText = gObj.transform.FindChild ("T_SubText");
		UIUtil.SetActive (subText, false);

		UILabel subTextLarge = gObj.transform.FindChild ("T_SubTextLarge").GetComponent<UILabel>();
		UIUtil.SetActive (subTextLarge, false);

		Transform monsterIconTexture = gObj.transform.FindChild ("MonsterIconTexture");
		UIUtil.SetActive (monsterIconTexture, false);
	}


	protected void SetupShinkirouBanner(GameObject gObj)
	{
		int bannerStatus = 0;
		WorldSingleEventInfo eventInfo = null;

		if (masterDataManager.Instance.worldQuestData.worldSingleEventInfo != null)
		{
			// The first valid single event is used, the same one UpdateBannerType checked for.
			foreach (KeyValuePair<int, WorldSingleEventInfo> singleEvent in masterDataManager.Instance.worldQuestData.worldSingleEventInfo)
			{
				if (singleEvent.Value.IsValid)
				{
					eventInfo = singleEvent.Value;
					break;
				}
			}
		}

		if ( null == eventInfo )
		{
			// No valid event is left, so the cache is nulled and the list rebuilt.
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHINKIROU] = null;
			ToogleEventButton( true );
			return;
		}

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if (m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.SHINKIROU) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHINKIROU] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHINKIROU];
			}
			else
			{
				// Index 0 asks for the solo event banner texture, which is cached when it loads.
				MonsterManager.SetSoloEventBannerTexture( 0, uiTexture );
				if( null != uiTexture.mainTexture )
				{
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHINKIROU] = uiTexture.mainTexture;
				}
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}


	protected void SetupShuraisaiBanner(GameObject gObj)
	{
		int bannerStatus = 0;

		// Needs an open descent event with info; either failure nulls the cache and rebuilds the
		// list.
		if (masterDataManager.Instance.worldQuestData.IsDescentEventOpened)
		{
			WorldDesentEventInfo desInfo = masterDataManager.Instance.worldQuestData.GetOpenedDesentEventInfo();
			if (desInfo != null)
			{
				//テクスチャ
				UITexture uiTexture = gObj.GetComponent<UITexture>();
				if (uiTexture != null)
				{
					//モンスターIDをセットしてテクスチャをロード
					uiTexture.mainTexture = null;
					if (m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.SHURAISAI) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHURAISAI] != null)
					{
						uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHURAISAI];
					}
					else
					{
						//　マップ(完成＆ダウンロード完了判定用の関数を渡して遅延ロードする)
						DelayedTextureLoader loader = gObj.GetComponent<DelayedTextureLoader>();
						if (loader != null)
						{
							Func<bool> delayFunc = () =>
							{
								return desInfo.WorldTopImageDownloadFinished == false;
							};
							Func<Texture> loadFunc = () =>
							{
								Texture tex = AssetManager.LoadTexture( desInfo.WorldTopImagePath, 1, 1, TextureFormat.RGBA4444 );
								if( tex != null)
								{
									m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHURAISAI] = tex;
								}
								return tex;
							};
							// Fixed loader index for the descent banner.
							int index = 9;
							loader.DelayLoadTexture(delayFunc, loadFunc, index);
						}
					}
				}
			}
			else
			{
				ToogleEventButton( true );
				m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHURAISAI] = null;
				return;
			}
		}
		else
		{
			ToogleEventButton( true );
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.SHURAISAI] = null;
			return;
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// Shared with the download callback, which clears it once the download finishes.
	/// </summary>
	protected bool _downloadingGrandSlamImage = false;

	protected void SetupGrandSlamBanner(GameObject gObj )
	{
		int bannerStatus = 0;
		SoloTowerInfo _info = null;
		// Only the first solo tower entry is used.
		if( masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count > 0 )
		{
			_info = masterDataManager.Instance.worldQuestData.soloTowerInfoList[0];
		}

		// A missing or invalid entry triggers the same retry as the other banners.
		if( null == _info ||  false == _info.IsValid )
		{
			ToogleEventButton( true );
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.GRAND_SLAM] = null;
			return;
		}
		
		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if( m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.GRAND_SLAM) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.GRAND_SLAM] != null )
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.GRAND_SLAM];
			}
			else
			{
				// Set before the download starts; the loader waits on it.
				_downloadingGrandSlamImage = true;
				System.Action downloadCallback = () => { _downloadingGrandSlamImage = false; }; //　遅延管理
				
				//Topバナーは動的に存在しないファイルをDLで下してくるパターンなので、通常の面倒な処理は省略
				if( _info.topBannerImageData != null && _info.topBannerImageData.url != null && _info.topBannerImageData.filePath != string.Empty )
				{
					// Starts a raw image download to the file path and clears the flag on
					// completion. It runs only when the image data, its URL and its file path are
					// all set.
					DownloadManager.Instance.StartDownloadRawImage( _info.topBannerImageData.filePath, _info.topBannerImageData.url, _info.topBannerImageData.filePath, downloadCallback );
					//　マップ(完成＆ダウンロード完了判定用の関数を渡して遅延ロードする)
					DelayedTextureLoader loader = gObj.GetComponent<DelayedTextureLoader>();
					if( loader != null )
					{
						Func<bool> delayFunc = () => { return _downloadingGrandSlamImage; };
						Func<Texture> loadFunc = () => {
							Texture tex = AssetManager.LoadTexture( _info.topBannerImageData.filePath, 1,1, TextureFormat.RGBA4444 ); 
							if( null != tex )
							{
								m_eventBannerTextureMap[EVENT_BANNER_TYPE.GRAND_SLAM] = tex;
							}
							return tex;
						};
						
						// Fixed loader index for the grand slam banner.
						int index = 8;
						loader.DelayLoadTexture( delayFunc, loadFunc, index );
					}
				}
			}
		}
		
		//先着
		if( 0 < _info.topBannerNum )
		{
			UILabel subText = gObj.transform.FindChild ("T_SubText").GetComponent<UILabel>();
			if (subText != null) {
				// The second argument is the fallback text when the key is missing. The remaining
				// count is formatted with "n0", so 1500 shows as "1,500".
				string rt = UIManager.LocalizeKey("SCORE_EVENT_TOP_BANNER_TEXT", "先着報酬残り{0}個");
				subText.text = string.Format(rt, _info.topBannerNum.ToString("n0"));
				UIUtil.SetActive (subText, true);
				bannerStatus |= (int)BANNER_OBJECT_STATUS.SUB_TEXT;
			}
		}
		
		//先着ですよ　開催期間
		Transform countdown = gObj.transform.FindChild("CountDown");
		// The countdown shows the time until the tower closes.
		if( null != countdown )
		{
			UIUtil.SetActive(countdown,true);
			bannerStatus |= (int)BANNER_OBJECT_STATUS.COUNT_DOWN;
			UILabel Timer = countdown.transform.FindChild("L_Timer").GetComponent<UILabel>();
			Timer.text = UIUtil.Format( UIManager.LocalizeKey("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort(_info.TimeTillClose) );
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// 強制開放お知らせバナー
	/// </summary>
	protected void SetupStageForceOpenNews(GameObject gObj)
	{
		int bannerStatus = 0;

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if (m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS];
			}
			else
			{
				// Loaded from a fixed resource and cached when it exists.
				Texture tex = AssetManager.LoadGameObject("Images/EventBanners/Bnr_StageForceOpenNews", "Bnr_StageForceOpenNews", typeof(Texture)) as Texture;
				if( null != tex ){
					uiTexture.mainTexture = tex;
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.STAGE_FORCE_OPEN_NEWS] = tex;
				}
			}
		}
		
		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// イベント: トレジャークエスト
	/// </summary>
	protected void SetupTreasureBanner( GameObject gObj )
	{
		int bannerStatus = 0;
		WorldQuestData WQD = masterDataManager.Instance.worldQuestData;
		TreasureEventInfo TEI = null;

		// The fever index appears only in the warning below.
		int tWD = WQD.GetFeverIndex();

		// Only the first treasure event is read, and it must be valid.
		if( masterDataManager.Instance.worldQuestData.treasureEventInfo.Count > 0 )
		{
			TEI = masterDataManager.Instance.worldQuestData.treasureEventInfo[ 0 ];
			if( !TEI.IsValid ) TEI = null;
		}

		if( null == TEI )
		{
			Debug.LogWarning( "No treasure event found at fever index: " + tWD );
			ToogleEventButton( true );
			// Only the TREASURE_EVENT cache key is cleared; fever banners share that key.
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.TREASURE_EVENT] = null;
			return;
		}

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			// Fever and normal treasure banners share one cached texture.
			if( m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.TREASURE_EVENT) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.TREASURE_EVENT] != null )
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.TREASURE_EVENT];
			}
			else
			{
				//　マップ(完成＆ダウンロード完了判定用の関数を渡して遅延ロードする)
				DelayedTextureLoader loader = gObj.GetComponent<DelayedTextureLoader>();
				if (loader != null)
				{
					Func<bool> delayFunc = () =>
					{
						return TEI.WorldTopBannerData.DownloadFinished == false;
					};
					Func<Texture> loadFunc = () =>
					{
						Texture tex = AssetManager.LoadTexture( TEI.WorldTopBannerData.filePath, 1,1, TextureFormat.RGBA4444 );
						if( tex != null)
						{
							m_eventBannerTextureMap[EVENT_BANNER_TYPE.TREASURE_EVENT] = tex;
						}
						return tex;
					};
					// Fixed loader index for the treasure banner.
					int index = 6;
					loader.DelayLoadTexture(delayFunc, loadFunc, index);
				}
			}
		}

		//先着ですよ　開催期間
		Transform countdown = gObj.transform.FindChild("CountDown");
		if( null != countdown )
		{
			UIUtil.SetActive(countdown,true);
			bannerStatus |= (int)BANNER_OBJECT_STATUS.COUNT_DOWN;
			UILabel Timer = countdown.transform.FindChild("L_Timer").GetComponent<UILabel>();
			Timer.text = UIUtil.Format( UIManager.LocalizeKey("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort(TEI.RemainingTime) );
		}

		UILabel subText = gObj.transform.FindChild ("T_SubText").GetComponent<UILabel>();
		if( null != subText )
		{
			// Sub text is set only when the event has some; an empty value leaves the bit unset.
			string str = TEI.MapBannerSubText;
			if( !string.IsNullOrEmpty( str ) )
			{
				subText.text = str;
				bannerStatus |= (int)BANNER_OBJECT_STATUS.SUB_TEXT;
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);

	}

	/// <summary>
	/// イベント: ワールドチャンピオンシップ
	/// </summary>
	protected void SetupChampionshipBanner(GameObject gObj)
	{
		int bannerStatus = 0;
		WorldChampionshipEventInfo info = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;

		// A missing or invalid event triggers a list rebuild.
		if ((info == null || (info != null && !info.IsValid)))
		{
			//バナー無効
			ToogleEventButton( true );
			m_eventBannerTextureMap[EVENT_BANNER_TYPE.CHAMPIONSHIP] = null;
			return;
		}

		//テクスチャ
		UITexture uiTexture = gObj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			//モンスターIDをセットしてテクスチャをロード
			uiTexture.mainTexture = null;
			if(m_eventBannerTextureMap.ContainsKey(EVENT_BANNER_TYPE.CHAMPIONSHIP) && m_eventBannerTextureMap[EVENT_BANNER_TYPE.CHAMPIONSHIP] != null)
			{
				uiTexture.mainTexture = m_eventBannerTextureMap[EVENT_BANNER_TYPE.CHAMPIONSHIP];
			}
			else
			{
				//文字列決定
				string collaboNumString = string.Empty;
				// For collaborations the name gets the four-digit event id and "_". Event 12 in
				// round 3 gives "Map_Championship_open_0012_03".
				if (Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo)
				{
					ChampionshipCollaboInfo collaboInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO);
					collaboNumString = collaboInfo.EventId.ToString("D4") + "_";
				}

				string imageName = "Map_Championship_open_" + collaboNumString + info.RoundType.ToString("D2");
				Texture tex = AssetManager.LoadGameObject("Images/EventBanners/" + imageName, imageName, typeof(Texture)) as Texture;
				if( null == tex)
				{
					// Fallback name with the round first and "_0000", for example
					// "Map_Championship_open_03_0000".
					imageName = "Map_Championship_open_" + info.RoundType.ToString("D2") + "_0000";
					tex = AssetManager.LoadGameObject("Images/EventBanners/" + imageName, imageName, typeof(Texture)) as Texture;
				}
				if( null != tex ){
					uiTexture.mainTexture = tex;
					m_eventBannerTextureMap[EVENT_BANNER_TYPE.CHAMPIONSHIP] = uiTexture.mainTexture;
				}
			}
		}

		//注釈
		UILabel subText = gObj.transform.FindChild ("T_SubText").GetComponent<UILabel>();
		// The sub name is always shown when the label exists.
		if (subText != null) {
			subText.text = info.SubName;
			bannerStatus |= (int)BANNER_OBJECT_STATUS.SUB_TEXT;
		}

		//カウントダウン
		if (info.IsValid && m_championshipBannerTimer + 1.0f < Time.time)
		{
			// Refreshes the countdown at most once a second.
			m_championshipBannerTimer = Time.time;
			Transform countdown = gObj.transform.FindChild ("CountDown");
			if (countdown != null) {
				UIUtil.SetActive (countdown, true);
				UILabel Timer = countdown.transform.FindChild("L_Timer").GetComponent<UILabel>();
				Timer.text = info.DisplayTimeString(false);
				bannerStatus |= (int)BANNER_OBJECT_STATUS.COUNT_DOWN;
			}
		}

		SetActiveBannerObjects(gObj, bannerStatus);
	}

	/// <summary>
	/// バナーとボタンを非表示にする
	/// </summary>
	protected void HideAllEventBanner()
	{
		// Disabling banners keeps ToogleButtonsDisable from showing the event button again.
		m_eventBannerEnable = false;
		UIUtil.SetActive( OpenEventListButton, false );
		UIUtil.SetActive( StageForceOpenBanner, false );
		UIUtil.SetActive( m_LifeSaleObject, false );
	}

	#region 強制開放

	/// <summary>
	/// Remaining seconds, taken from ForceExpireTime when the event is first seen.
	/// </summary>
	protected int m_stageForceOpenLimit;									// 強制開放イベントの残り時間

	/// <summary>
	/// True while the banner is counting down; the countdown branch clears it once the state is
	/// settled.
	/// </summary>
	protected bool m_isStageForceOpen = false;								// 強制開放中すか
	/// <summary>
	/// The event last applied. A different event on a later call rebuilds the banner.
	/// </summary>
	protected WorldEventInfo	m_forceOpenEventInfo = null;				// 強制開放イベントの保存用

	/// <summary>
	/// 強制開放バナーの更新
	/// </summary>
	protected void SetupStageForceOpen( bool isChangeType )
	{
		// The force-open event is looked up by its fixed event id.
		WorldEventInfo eventInfo = masterDataManager.Instance.getWorldEventInfoByEventId( ForceStageInfo.FORCE_OPENED_EVENT_ID );

		// The texture and badges change only when the event differs from the stored one.
		if ( eventInfo != m_forceOpenEventInfo )
		{
			//強制開放イベントが変わった場合
			m_forceOpenEventInfo = eventInfo;
			// The event has ended; nothing is hidden here.
			if ( m_forceOpenEventInfo ==  null)
			{
				//強制開放イベントがおわった
				m_isStageForceOpen = false;
				return;
			}
			else
			{
				// An event that is not force-opened or not in its open time is dropped. Because
				// the stored value is reset, the next call checks it again.
				if (!m_forceOpenEventInfo.IsForceOpend || !m_forceOpenEventInfo.IsOpenTime())
				{
					//強制開放店頭じゃない
					m_isStageForceOpen = false;
					m_forceOpenEventInfo = null;
					return;
				}
			}

			//変わったときはテクスチャ再表示
			m_isStageForceOpen = true;
			// The limit is read once per event change.
			m_stageForceOpenLimit = m_forceOpenEventInfo.ForceExpireTime;
			
			//テクスチャ更新
			Texture tex = AssetManager.LoadGameObject("Images/EventBanners/Bnr_StageForceOpen_"+m_forceOpenEventInfo.WorldEventId, "Bnr_StageForceOpen_"+m_forceOpenEventInfo.WorldEventId, typeof(Texture)) as Texture;
			// A missing texture keeps the previous banner image; the monster icon and badges are
			// still updated.
			if (tex != null)
			{
				UITexture uiTexture = StageForceOpenBanner.gameObject.transform.FindChild("ForceOpen").GetComponent<UITexture>();
				uiTexture.mainTexture = tex;
			}
			UITexture monsterIconTexture = StageForceOpenBanner.gameObject.transform.FindChild("ForceOpen/MonsterBorder/MonsterIconTexture").GetComponent<UITexture>();
			MonsterManager.SetMonsterIconTexture( m_forceOpenEventInfo.MonsterId1, monsterIconTexture );

			//注釈テキスト
			UILabel T_Info2 = StageForceOpenBanner.gameObject.transform.FindChild("ForceOpen/Bomb/T_Info2").GetComponent<UILabel>();
			if (T_Info2 != null)
			{
				// The second argument is fallback text when the key is missing.
				T_Info2.text = UIManager.LocalizeKey("SCREEN_WORLD_MAP_FORCE_OPEN_BANNER01", "開催中");
			}

			// The flag is set before positioning, which puts the force-open banner at the origin.
			SetSubBannerCtrlFlg( CTRL_EVENT_SUB_BANNER.STAGE_FORCE_OPEN );
			SetSubBannerGoodPosition( CTRL_EVENT_SUB_BANNER.STAGE_FORCE_OPEN );
			// Shows the banner with the open badge and hides the end badge.
			UIUtil.SetActive( StageForceOpenBanner, true );
			UIUtil.SetActive( StageForceOpenBadge , true );
			UIUtil.SetActive( StageForceOpenEndBadge , false );
		}

		//バナー変更
		if (m_isStageForceOpen)
		{
			// Runs every second while counting. Each branch except the countdown clears
			// m_isStageForceOpen, so the text stops being rewritten.
			UILabel T_Info3 = StageForceOpenBanner.gameObject.transform.FindChild ("ForceOpen/T_Info3").GetComponent<UILabel>();
			if (T_Info3 != null) 
			{
				string infomation = string.Empty;
				// A follow-up event changes the text to the challenge label.
				if (m_forceOpenEventInfo.GetAnotherEvent() != null)
				{
					//クエスト見る
					infomation = UIManager.LocalizeKey("EVENT_BTN_TOWER_CHALLENGE");
					m_isStageForceOpen = false;
				}
				else if ( !m_forceOpenEventInfo.IsOpenTime() )
				{
					//強制開放終了済み
					infomation = UIManager.LocalizeKey("FORCE_OPEN_AGAIN", "もう一度開放する");
					// The open time has ended: the text offers to open again and the end badge
					// replaces the open badge.
					m_isStageForceOpen = false;
					UIUtil.SetActive( StageForceOpenBadge , false );
					UIUtil.SetActive( StageForceOpenEndBadge , true );
				}
				//まだ残り時間がある
				else if (m_stageForceOpenLimit > 0)
				{
					// A positive limit shows the remaining time using the "LEFT_COUNT_FORMAT"
					// template.
					string counter = UIUtil.CalcRemainingSecString(m_stageForceOpenLimit);
					string format = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
					infomation = UIUtil.Format(format, counter);
				}
				else 
				{
					// A zero limit stops the updates and leaves the text as it is.
					m_isStageForceOpen = false;
				}

				// The label is written only when its text changed.
				if (T_Info3.text != infomation)
				{
					T_Info3.text = infomation;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// マップ移動が完了したらガチャ可能ブタちゃんと演出を開始する
	/// </summary>
	protected IEnumerator WaitMapAnimationAndShowHint()
	{
		//ガチャ可能通知をだす
		AddCmGachaHintPop();

		//移動終わるまで待つ
		while( m_map.CurrentMapState != WorldMap.MapState.FREE )
		{
			// Waits for FREE so focus animations and balloons come after any map movement.
			yield return new WaitForEndOfFrame();
		}

		// Read once, after the wait.
		bool _isTutorial = TutorialManager.Instance.IsTutorial;
		
		//ガチャ可能通知をだす

		if ( masterDataManager.Instance.specialMovieGachaOpenFlg
		  && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_2
		)
		{

			// Movie gacha at STAGE_2 shows its own balloon instead of the CM ones.
			ShowMovieGachaBalloon();
		}
		else
		if( masterDataManager.Instance.specialGachaOpenFlg &&
			TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.STAGE_3 )
		{
			// Anniversary gacha up to STAGE_3 focuses stage 3.
			ShowCMMissionBalloon( 3 );
		}
		else
		if( !masterDataManager.Instance.specialMovieGachaOpenFlg && masterDataManager.Instance.remainingCmGachaCnt > 0 )
		{
			// Without movie gacha, remaining CM gacha counts focus the configured stage.
			ShowCMMissionBalloon( masterDataManager.Instance.missionCmBalloonStageId );
		}else if( _isTutorial && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_2 )
		{
			// A tutorial at STAGE_2 without any of the above gets the cursor and balloon only.
			AddTutorialObjectOnMap( 2 );
		}
		
		if( _isTutorial )
		{
			// On the second quest's arrow the stage is 2, otherwise 1. Stage 1 not already on the
			// first quest's arrow moves the tutorial on.
			int TutorialStage = TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST ? 2 : 1;
			if( TutorialStage == 1 && TutorialManager.Instance.Sequence != TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_FIRST_QUEST )
			{
				TutorialManager.Instance.NextSequence( null, false );
			}
		}
	}

	protected void ShowTransTutorialObject()
	{
		// Shows the finger cursor only when the trans skill tutorial is due.
		if (TutorialManager.Instance.NeedTransSkillTutorial())
		{
			ShowFingerCursor(masterDataManager.Instance.transSkillTutorialStageId);
		}
	}

	protected void ShowFingerCursor( int _stageId )
	{
		// Nothing is shown for a stage that is not on the map.
		MapObject targetObj = m_map.GetMapObjectFromStageId( _stageId );
		if( null != targetObj )
		{
			Vector2 pos = new Vector2( 0, 0 );
			pos.x = 25;
			pos.y = -60;
			// Same offset as the cursor in tutorial case 2.
			MapAttachObject mao = new MapAttachObject( pos, 1.0f, CursorHolder, string.Empty, string.Empty );
			GameObject NGUIAttachPoint 		= m_map.GetNGUIAttachPoint( WorldMap.PanelType.NORMAL );
			GameObject AtObject 			= NGUITools.AddChild( NGUIAttachPoint, mao.GetLoadObject() );
			AtObject.transform.position 	= targetObj.GetGameObject().transform.position;
			AtObject.transform.localScale 	= Vector3.one;
			mao.AdjustAttachObject( AtObject.transform );
		}
	}

	protected void ShowCMMissionBalloon( int _stageId )
	{
		// Chooses which stored flag marks the focus animation as played.
		TeldevoPrefs.GKEY keyPlayMissionAnim = TeldevoPrefs.GKEY.PLAY_STAGE3_ANIGACHA_ANIM;
		if ( masterDataManager.Instance.specialGachaOpenFlg)
		{
			// Anniversary mode places the anniversary pop on the given stage.
			AddMyMonPopToMap( _stageId,  0, (int)POP_TYPE.ANNIVERSARY );
			keyPlayMissionAnim = TeldevoPrefs.GKEY.PLAY_STAGE3_ANIGACHA_ANIM;
		}
		else
		{
			//CMミッションバルーン
			if (masterDataManager.Instance.specialMovieGachaOpenFlg)
			{
				// Otherwise movie gacha places the 20-gacha pop and anything else the CM pop, both
				// under the CM flag.
				AddMyMonPopToMap(_stageId, 0, (int)POP_TYPE._20GACHA_ANIM);
			}
			else
			{
				AddMyMonPopToMap(_stageId, 0, (int)POP_TYPE.CM_MISSION);
			}
			keyPlayMissionAnim = TeldevoPrefs.GKEY.PLAY_CM_MISSION_ANIM;

		}

		// When the animation was already played, only the tutorial cursor is added at STAGE_2.
		if( TeldevoPrefs.GetInt( keyPlayMissionAnim ) > 0 )
		{
			if( TutorialManager.Instance.IsTutorial && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_2 )
			{
				AddTutorialObjectOnMap( 2 );
			}
			return;
		}
		
		//CMミッションカットイン演出
		string _dialog = string.Empty;

		
		
		//25ガチャ欠損リカバリできないイベントは通常どり
		if( !TutorialManager.isGachaMissing )
		{
			// The dialog text is chosen only when gacha recovery is not in progress; otherwise it
			// stays empty.
			if( masterDataManager.Instance.specialGachaOpenFlg)
			{
				// Returns before the focus animation when the 70-gacha progress check fails, so
				// the flag is not stored and it can play later.
				if (!TutorialManager.Instance.IsPlayFocusAnimFor70Gacha())
				{
					//70ガチャは進行度を見る
					return;
				}

				_dialog = UIManager.LocalizeKey("CM_BALLOON_DIALOG_TEXT_70GACHA");
			}
			else
			{
				_dialog = UIManager.LocalizeKey("CM_BALLOON_DIALOG_TEXT");
			}
		}

		// The callback adds the tutorial cursor after the focus when a tutorial is running.
		bool IsDone = TutorialManager.Instance.PlayFocusAnimation( _stageId,  _dialog, delegate() {
			if( TutorialManager.Instance.IsTutorial)
			{
				AddTutorialObjectOnMap(2);
			}
		});

		if( IsDone )
		{
			// The flag is saved only when PlayFocusAnimation reports it ran, so a refused focus is
			// tried again next time.
			TeldevoPrefs.SetInt( keyPlayMissionAnim, 1 );
			TeldevoPrefs.Save();
		}
	}

	/// <summary>
	/// そのステージで20ガチャの演出があるか
	/// </summary>
	/// <returns></returns>
	protected bool IsShowMovieGachaAnim()
	{
		// Same range as the movie gacha pops: STAGE_3 to STAGE_7 while movie gacha is open.
		return masterDataManager.Instance.specialMovieGachaOpenFlg &&
			TutorialManager.Instance.TutorialProgress >= TutorialManager.ISLAND_PROGRESS.STAGE_3 &&
			TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.STAGE_7;
	}

	protected void ShowMovieGachaBalloon()
	{
		//CMミッションバルーン
		AddMyMonPopToMap( 7, 0, (int)POP_TYPE.MOVIEGACHA );

		// Once the movie gacha animation has played, only the tutorial cursor is added at STAGE_2.
		if( TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.GKEY_MOVIE_GACHA_ANIM ) > 0 )
		{
			if( TutorialManager.Instance.IsTutorial && TutorialManager.Instance.TutorialProgress == TutorialManager.ISLAND_PROGRESS.STAGE_2 )
			{
				AddTutorialObjectOnMap( 2 );
			}
			return;
		}
		
		//CMミッションカットイン演出
		string _dialog = UIManager.LocalizeKey( "CM_BALLOON_DIALOG_TEXT_MOVIEGACHA" );
		
		// Focuses stage 7 and saves the flag only when the focus ran.
		bool IsDone = TutorialManager.Instance.PlayFocusAnimation( 7,  _dialog, delegate() {
			if( TutorialManager.Instance.IsTutorial)
			{
				AddTutorialObjectOnMap(2);
			}
		});

		if( IsDone )
		{
			TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.GKEY_MOVIE_GACHA_ANIM, 1 );
			TeldevoPrefs.Save();
		}
	}

	#region APIコールバック


	/// <summary>
	/// イベント情報取得に成功した時
	/// </summary>
	protected void GetInformatinSuccess()
	{
		// Buttons are re-enabled before the flags are set, so the first refresh of those buttons
		// already uses the new data.
		ToogleButtonsDisable( false );
		IsApiFinish = true;
		IsApiReturn = true;
		ToogleEventButton();
		//チュートリアルクエストのためにAdventMapObjectが設定されている可能性があるので、ModelのAdventMapObjectを設定しなおす
		StartCoroutine( RecheckAdvent() );
		// Popup queueing also waits for the map before it starts.
		StartCoroutine( SetupPopupQueue() );
		UIUtil.CheckNetworkSpdInfoResult();

		// Counts are refreshed once more with the returned data.
		ToggleMissionCount();
	}

	/// <summary>
	/// マップの読み込みを待ってから降臨クエストを再確認する
	/// </summary>
	protected IEnumerator RecheckAdvent()
	{
		// Waits first for the map object, then for its load, before refreshing objects and advent
		// quests.
		while( m_map == null )
		{
			yield return new WaitForEndOfFrame();
		}
		while( ! m_map.IsLoaded() )
		{
			yield return new WaitForEndOfFrame();
		}
		m_map.RefreshObjets();
		m_map.RecheckAdventQuests();
	}

	/// <summary>
	/// イベント情報取得に失敗した時
	/// </summary>
	protected void GetInformatinFail()
	{
		// Failure lets the opening continue but leaves IsApiFinish false, so taps stay blocked.
		IsApiReturn = true;
		ToogleEventButton();
	}

	/// <summary>
	/// イベント情報ボタンがおされた
	/// </summary>
	public void OpenEventListPopup()
	{
		//チュートリアルをか優先するため、いかす
		if( TutorialManager.Instance.IsTutorial ) return;
		
		// The list opens only when the map is free.
		if( m_mapState != WorldMap.MapState.FREE ) return;
		
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "WorldQuestData", masterDataManager.Instance.worldQuestData );

		// On close the news banner decision is recomputed, since viewing the list can change it.
		UIManager.ShowModal( "PopupEventList", dictionary, (Dictionary<string, object> x) => {
			//切り替わったら
			m_isStageForceOpenNewsBanner = IsStageForceOpenNewsBanner();
		} );
	}

	/// <summary>
	/// インフォメーションボタンがおされた
	/// </summary>
	public void OpenInformationPopup( System.Action callback = null )
	{
		//チュートリアルをか優先するため、いかす
		if( TutorialManager.Instance.IsTutorial || !IsApiFinish )
		{
			// The callback also runs when the popup is refused, so OpeningInfoList still finishes.
			if (callback != null)
			{
				callback();
			}
			return;
		}

		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_OK );
		// On close the callback runs, for OpeningInfoList that is what ends its step.
		UIManager.ShowModal( "PopupNewsList", null, (Dictionary<string, object> x) => {
			//切り替わったら
			if (callback != null)
			{
				callback();
			}
		} );
	}

	/// <summary>
	/// ミッションリストボタンが押された
	/// </summary>
	public void OnTapMissionListBtn()
	{
		// Taps are ignored during tutorials and until the request succeeds.
		if ( TutorialManager.Instance.IsTutorial || !IsApiFinish ) return;
		
		// ミッション画面からの戻り時にミッションボタンの表示を更新する
		Dictionary<string, object> initData = new Dictionary<string, object>{
			{ "UpdateMissionButton", (System.Action)FlashMissionButtonObject }
		};

		// The popup receives a callback that refreshes the mission button when it returns.
		UIManager.ShowModal( "PopupMission", initData );
	}

	/// <summary>
	/// 生命力大特価キャンペーン対象STAGE一覧バナー
	/// </summary>
	public void OpenLifeSaleWebView()
	{
		// Opens only when the map is free.
		if (m_mapState != WorldMap.MapState.FREE)
		{
			return;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		string apiRootUrl = NpAddrController.GetApiRootUrl();
		// The campaign page is built from the API root URL and shown in a news info modal in
		// URL-only mode.
		dictionary.Add( "url", apiRootUrl + "quest/StaminaCampaignInfo" );
		dictionary.Add("title", UIManager.LocalizeKey("LIFE_SALE_CP_TITLE", "キャンペーン対象STAGE") );
		dictionary.Add("OnlyUrl", true );
		UIManager.ShowModal( "PopupNewsInfo", dictionary );
	}

	/// <summary>
	/// 強制開放バナーが押された
	/// </summary>
	public void OpenStageForceOpenPopup()
	{
		// Does nothing unless the force-open event exists and is force-opened.
		WorldEventInfo eventInfo = masterDataManager.Instance.getWorldEventInfoByEventId( ForceStageInfo.FORCE_OPENED_EVENT_ID );

		if ( eventInfo == null ) return;
		if ( !eventInfo.IsForceOpend )return;

		WorldEventInfo anotherEvent = eventInfo.GetAnotherEvent();
		// A follow-up event replaces the original as the one whose stage is shown.
		if ( anotherEvent != null ) eventInfo = anotherEvent;

		
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "StageMasterData", masterDataManager.Instance.getWorldStageMasterData(eventInfo.WorldStageId) );
		dictionary.Add( "IsForceOpened", eventInfo.IsForceOpend);

		UIManager.ShowModal( "PopupQuestPublicity", dictionary, (Dictionary<string, object> x) => {} );
	}
	#endregion

	/// <summary>
	/// ワールドを破棄して状態をリセットする
	/// </summary>
	public static void ResetWithDestroyWorld()
	{
		//マップが破棄されて読み込みされてなかったらへんじはないだろう
		if( WorldMapDataManager.Instance.IsWorldMapLoaded() )
		{
			// Destroys the world only if it was loaded, then clears the static progress and
			// recommend flags.
			WorldMapDataManager.Instance.DestroyWorld();
		}
		LastProgress = 0;
		RecommendMonsterTapped = false;
		NeedRecommendMonster = false;
	}

	public override void OnFinal()
	{
		// 画面に表示しているマイキャラポップを破棄する
		DeleteMyMonPop();
		
		//強制的に閉じる
		UIManager.CloseOverlay("BrickSheet");

		// モーダル制限用Coroutine破棄
		StopCoroutine("WaitTransitionAndDeque");
		// Auto save stops with this screen.
		Singleton<CloudDataManager>.Instance.StopTryAutoSave();
		// Releases the event banner lock if it is still held.
		if( DataAgent.Instance.EventBannerLock ){ DataAgent.Instance.EventBannerLock = false; }

		//モデルのFINALが必要だ
		if( null != m_worldMap )
		{
			// The cache is handled before the screen changes, but only when the map exists.
			UIManager.controlCacheBeforeChangeScreen();
		}

		if( null != m_map ){
			// Resets map state while the map still exists.
			m_map.ResetWorldState();
		}

		// Map events tied to this screen are deactivated so they do not run elsewhere.
		if( null != MissionManager.MissionMapEvent ) MissionManager.MissionMapEvent.DeactivateMapEvent();
		if( null != masterDataManager.Instance.worldminigachaInfo ) masterDataManager.Instance.worldminigachaInfo.DeactivateMapEvent();

		TutorialManager.Instance.DeactivateTransMapEvent();

		//下げていたフレームレートを元に戻す
		UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW,UIUtil.eFrameRateType.SUPER_LOW);

		// Base cleanup runs last, after the map has been reset.
		base.OnFinal();
	}
	
	/// <summary>
	/// ビュー内メンバーのスイッチ
	/// </summary>
	protected void ToogleHeaderFooterMember( bool flag )
	{
		// Without the indicator nothing is switched.
		if( null != indicator )
		{
			//Footer可変
			indicator.footer.SwitchFooterTab( flag );
			// The back button is the opposite of the footer tabs.
			indicator.footer.SwitchBackButton( ! flag );

			//consume可変
			indicator.header.SwitchMembers( flag );

			//ガチャアイコンの対応
			if( Singleton<ArtifactManager>.Instance.CheckGachable() == ArtifactManager.GACHABLE.ALLOW )
			{
				// When artifacts can be drawn, the gacha icon and text switch to the artifact
				// version.
				indicator.footer.ChangeIcon( Footer.ICON_IDX.GACHA, "footer_gnavi_summon_artifact" );
				indicator.footer.ChangeText( Footer.ICON_IDX.GACHA, UIManager.LocalizeKey( "TOPPAGE_SUMMON_AND_ARTIFACT", string.Empty ) );
			}
		}
	}

	public override void OnBack()
	{
		// Back asks for confirmation with a two-button modal.
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Title", UIManager.LocalizeTitleKey("APPLICATION_QUIT"));
		data.Add("Message", UIManager.LocalizeKey("APPLICATION_QUIT"));
		data.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
		
		UIManager.ShowModal("ModalMessage", data, (Dictionary<string, object> result) =>
		                      {
			if (result.ContainsKey("Response"))
			{
				string res = (string)result["Response"];
				// Only the "success" response quits; any other response or a missing one keeps the
				// app running.
				if (res.Equals("success"))
				{
					Debug.LogWarning("Application Quit");
					Application.Quit();
				}
			}
		});
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// A pause records realtime only when a refresh timeout is configured.
		if (pauseStatus)
		{
			if (masterDataManager.Instance.backgroundRefreshTimeout > 0)
			{
				m_backgroundTimer = Time.realtimeSinceStartup;
			}
		}
		else
		{
			if( isEnableForceTransit )
			{
				// On resume a pending force transit can run again.
				doneForceTransit = false;
			}
			if (masterDataManager.Instance.backgroundRefreshTimeout > 0 &&
			    m_backgroundTimer > -1)
			{
				float interval = Time.realtimeSinceStartup - m_backgroundTimer;
				m_backgroundTimer = -1;
				Debug.LogWarning("Return to world map: " + interval);
				// Example: timeout 600 and 700 seconds away reloads the current screen through
				// ScreenPassthrough; 500 seconds away keeps it. A screen transition in progress
				// also prevents the reload.
				if (interval > masterDataManager.Instance.backgroundRefreshTimeout &&
				    !UIManager.IsInTransition())
				{
					Dictionary<string, object> data = new Dictionary<string, object>();
					data.Add("ChangeToScreen", UIManager.CurrentScreen().name);
					UIManager.ChangeScreen("ScreenPassthrough", data);
				}
			}
		}
	}

	public override void StartTransition()
	{
		// Leaving for the gacha top marks this screen as final.
		if ( UIManager.NextScreen() == "ScreenGachaTop" )
		{
			GachaSuccess();
		}
	}

	protected void GachaSuccess()
	{
		m_state = UIBase.UIState.FINAL;
	}
	
	protected void GachaFail()
	{
		m_state = UIBase.UIState.FINAL_ERROR;
	}


	/// <summary>
	/// 現在地に戻るボタン
	/// </summary>
	public void TravelBackButton()
	{
		// Ignored during tutorials.
		if( TutorialManager.Instance.IsTutorial) return;
		
		//現在地に移動
		m_map.MoveCameraToPlayer();
	}
	
	/// <summary>
	///　ここでPopupQueueManagerのDequePopup呼ぶ
	/// </summary>
	protected void DequePopup()
	{
		// Does nothing when no queue manager exists.
		if( null != PopupQueueManager.Instance )
		{
			PopupQueueManager.Instance.DequePopup( WaitLock );
		}
	}

	/// <summary>
	/// モーダル制限関数
	/// </summary>
	protected bool WaitLock()
	{
		// WorldMapが無くなったら無効
		bool mapHalt = m_map == null;

		// The mana well tutorial also blocks popups.
		bool maHalt = IsManaWellTutorial();
		
		//モーダル破棄の前に次のモーダルオペレーションが走ってしまうので待つことにした
		bool overlayHalt = false;
		// A tutorial overlay with any active board holds the queue until it closes.
		GameObject overlayTutorialGameObject = UIManager.Internal.GetOverlay( "TutorialOverlay" );
		TutorialOverlayManager overlayTutorial = null;
		if( null != overlayTutorialGameObject )
		{
			overlayTutorial = overlayTutorialGameObject.GetComponent<TutorialOverlayManager>();
			if( null != overlayTutorial )
			{
				overlayHalt = overlayTutorial.IsAnyBoardsActive();
			}
		}

		// Any one reason blocks dequeueing.
		return mapHalt || maHalt || overlayHalt;
	}

	#region 強制遷移

	/// <summary>
	/// 起動時に、レく処理を呼び出さなかった場合の再呼び出しに使用する。
	/// 個別にスキームでアクセスしてきたとき、たまにレく処理が呼ばれずに
	/// ワールドマップ起動処理に入ることがある。
	/// で、イベント確認から戻ってくるとレく処理を呼び出しているという問題があったため、
	/// 持越しで強制フラグを元に戻すためのコードを挿入しています。
	/// </summary>
	/// <returns></returns>
	public bool reEnableForceTransit()
	{
		// Re-arms only when force transit was enabled; otherwise it returns false and changes
		// nothing.
		if( isEnableForceTransit )
		{
			doneForceTransit = false;
			return true;
		}
		return false;
	}

	#endregion
	
	protected IEnumerator SetupPopupQueue()
	{
		//マップが見つからないとへんじはできない
		while( m_map == null ) yield return new WaitForEndOfFrame();
		
		// The queue manager is given WaitLock as its gate for world map popups.
		PopupQueueManager.Instance.setDequeWorldPopup(WaitLock);

		// In tutorials a pending force transit is cancelled and no popups are queued.
		if( TutorialManager.Instance.IsTutorial )
		{											//チュートリアル中は強制遷移のフラグを残さないようにクリアする
			if( Singleton<FirstExecManager>.Instance.isForceTransitActive() )
			{
				Debug.LogWarning( "SetupPopupQueue: ForceTransitActive but IsTutorialExists is true" );
				Singleton<FirstExecManager>.Instance.cancelForceTransit(true);
			}
			yield break;		// チュートリアル中は標準処理
		}

		// From here on force transit is allowed, and it is tried once before queueing.
		isEnableForceTransit = true;
		if( ! doneForceTransit )
		{
			// A true result means the transit acted or is held, and queueing stops.
			if( _forceTransit() )
			{
				yield break;
			}
		}

		// A new no-effect notice sets m_skipPop, which leaves the tutorial, invite and hint popups
		// out below. Tutorial island skips this check.
		int[] _infoList = masterDataManager.Instance.ForceNoEffectInfoIdList;
		if( ! TutorialManager.Instance.IsTutorialIsland )
		{
			foreach( int _infoId in _infoList )
			{
				informationListItem _item = masterDataManager.Instance.userEtcData.GetInformation( _infoId );
				if( _item != null && _item.IsNew )
				{
					m_skipPop = true;
				}
			}
		}

		// Queue order is the order popups appear: repayment first.
		if( masterDataManager.Instance.RepaymentStatus > 0 )
		{
			//タイトル補填ポップ
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowRepaymentPopup();
			});
		}

		if( masterDataManager.Instance.IsWorldMapForcePopup() )
		{
			//キャラ会員特別販売
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowVipCardMerchantPopup();
			});
		}

		/**
		 * 紋章の欠片チュートリアル
		 */
		if( false == m_skipPop && IsEvolutionPieceTutorial() )
		{
			// Each entry's handler shows one modal and calls DequePopup when it closes.
			PopupQueueManager.Instance.AddToQueue( delegate() {
				EvolePieceTutorial();
			});
		}
		/**
		 * スキルの種チュートリアル
		 */
		if( false == m_skipPop && IsSoulPieceTutorial() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				SoulPieceTutorial();
			});
		}
		/**
		 * 強制お知らせ表示
		 */
		if( IsNewInformation() && !TutorialManager.Instance.IsSkipPop && masterDataManager.Instance.needWorldPopInformation )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				OpenInformation();
			});
		}

		/**
		 * 復帰用シークレットショップ
		 */
		if( IsFujiwaraGachaCrystalCampaignResume() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowFujiwaraCrystalCampaignResume();
			} );
		}

		/**
		 * シークレットショップの実行
		 */
		if( IsSecretGachaShop() || IsSecretCrystalShop() || IsSecretCrystalCampaignShop() )
		{
			// Only one secret shop is queued: gacha first, then crystal, then campaign.
			if( IsSecretGachaShop() )
			{
				PopupQueueManager.Instance.AddToQueue( delegate() {
					ShowSecretGachaShop();
				} );
			}
			else if( IsSecretCrystalShop() )
			{
				PopupQueueManager.Instance.AddToQueue( delegate() {
					ShowSecretCrystalShop();
				} );
			}
			else if( IsSecretCrystalCampaignShop() )
			{
				PopupQueueManager.Instance.AddToQueue( delegate() {
					ShowSecretCrystalCampaignShop();
				} );
			}
		}

		/**
		 * 大ガチャ復帰チケット
		 */
		if( IsGachaResume() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowGachaResume();
			} );
		}



		/**
		 *追加チュートリアルでワールドチャンピオンシップ専用チュートリアルがあるときは表示する
		 */
		if( false == m_skipPop && IsChampionshipFirstTutorial() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowChampionshipTutorial();
			});
		}

		/**
		 *フレンドからの誘われ成功で招待ポップアップを出す
		 */
		if( false == m_skipPop && IsFriendInvitePopup() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowFriendInvitePop();
			});
		}

		/**
		 *月末クリスタル使節店開催
		 */
		if( IsSecretCrystalMonthlyShop() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				ShowSecretCrystalMonthlyShop();
			});
		}
		
		/**
		 *マイモンスターミッションの勧誘がある場合に表示
		 */
		if( IsMyMonsterMission() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				OpenMyMonsterMissionWebView();
			});
		}
		
		/**
		 *新規ミッション、クリアミッション通知
		 */
		if( IsMissionPopup() )
		{
			// The mission check runs as a map event. Its callback shows the alert, then queues
			// mirage and underground, then an empty entry.
			MapEventCheckMissions missionEvent = m_map.CreateCheckMissionEvent( delegate() {
				ShowMissonAlert();
				CheckForMirageAndUnderground();
				PopupQueueManager.Instance.AddToQueue( delegate() {
				});
			});
			// Stored so OnFinal can deactivate it.
			MissionManager.MissionMapEvent = missionEvent;
		} else
		{
			// Without a mission popup, mirage and underground are queued at once.
			CheckForMirageAndUnderground();
		}
		
		
		// Set before the exp quest tip, so alerts can show once the main queue is built.
		m_isSetupPopupQueueFinish = true;

		if ( IsExpQuestPopup() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				OpenExpQuestTips();
			});
		}
	}

	protected void CheckForMirageAndUnderground()
	{
		// Mirage first, then either the underground gate or a guild notice.
		if( IsMiragePopup() )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				OpenMirageStageList();
			});
		}

		if( IsUnderGroundPop )
		{
			PopupQueueManager.Instance.AddToQueue( delegate() {
				OpenUndergroundModal();
			});
		}
		else if( 0 >= UIManager.GetModalCount() && masterDataManager.Instance.isEnableGuild( masterDataManager.CTRL_GUILD.MAIN_UI ) )
		{

			// ギルド：強制表示
			GuildManager guildMgr = Singleton<GuildManager>.Instance;
			// A forced guild notice wins over the brother hint, and the hint flag is turned off in
			// both cases.
			if ( guildMgr.TryShowGuildNotice(true) )
			{
				guildMgr.SetForceOpenGuildHint( false ); // うざったイからオフ
				PopupQueueManager.Instance.AddToQueue( delegate() {
					Singleton<GuildManager>.Instance.TryShowGuildNotice( false, (Dictionary<string, object> x) => {
						DequePopup();
					} );
				});
			}
			else if( !m_skipPop && guildMgr.IsForceOpenGuildHintInWorldMap )
			{
				guildMgr.SetForceOpenGuildHint( false ); // ワールドマップ起動時にはオフ
				PopupQueueManager.Instance.AddToQueue( delegate() {
					ShowBrotherHint();
				});
			}
		}
	}

	public bool IsEnableShowMissionAlert()
	{
		// Alerts need the queue built, the map free and no modal open.
		if ( !m_isSetupPopupQueueFinish || m_mapState != WorldMap.MapState.FREE || 0 < UIManager.GetModalCount() )
		{
			return false;
		}
		return true;
	}
	
	public bool ReShowMissionAlert()
	{
		if (!IsEnableShowMissionAlert()) return false;
		ShowMissonAlert();
		return true;
	}

	/// <ForceTransitキャンセル条件判定追加の時用>
	static public bool checkForceTransitCancels()
	{
		// Cancels transits whose feature is unavailable and returns true, so the caller marks them
		// done.
		FirstExecManager FEmgr = Singleton<FirstExecManager>.Instance;

		ForceTransitSchemeData.TransitType ttype = FEmgr.forceTransitSchemeData.GetTransitType;

		if( ttype == ForceTransitSchemeData.TransitType.MULTIJOIN )
		{
			if( MultiplayerSystem.Instance.IsUnavailable() )
			{
				//所与の条件により、cancel
				FEmgr.cancelForceTransit( true );
				return true;
			}
		}else
			if( ttype == ForceTransitSchemeData.TransitType.BROTHERAPPLY )
		{
			if( ! masterDataManager.Instance.isEnableGuild( masterDataManager.CTRL_GUILD.BROTHER_CREATE ) )
			{
				//所与の条件により、cancel
				FEmgr.cancelForceTransit( true );
				return true;
			}
		}else
			if( ttype == ForceTransitSchemeData.TransitType.PUSHMULTICALL )
		{
			if( ! masterDataManager.Instance.isEnableGuild( masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL ) )
			{
				//所与の条件により、cancel
				FEmgr.cancelForceTransit( true );
				return true;
			}
		}

		return false;
	}


	/// <ForceTransitホールド条件判定追加の時用>
	static public bool checkForceTransitHolds()
	{
		FirstExecManager FEmgr = Singleton<FirstExecManager>.Instance;

		ForceTransitSchemeData.TransitType ttype = FEmgr.forceTransitSchemeData.GetTransitType;
		// Only push multi call transits can be held.
		if( ttype == ForceTransitSchemeData.TransitType.PUSHMULTICALL )
		{
			if( FEmgr.forceTransitSchemeData.IsHold )
			{
				return true;
			}
		}
		return false;
	}

	/// <強制遷移の実際の処理>
	protected bool _forceTransit()
	{

		FirstExecManager FEmgr = Singleton<FirstExecManager>.Instance;

		// Nothing to do without an active transit.
		if( ! FEmgr.isForceTransitActive() )
		{
			return false;
		}

		ForceTransitSchemeData.TransitType ttype = FEmgr.forceTransitSchemeData.GetTransitType;

		if( checkForceTransitCancels() )
		{
			// A cancelled transit counts as done, but the result is false so queueing continues.
			doneForceTransit = true;
			return false;
		}

		if( checkForceTransitHolds() )	// フォースホールドがかかっているときはスルー。
		{
			// A held transit returns true, which stops queueing, without setting doneForceTransit,
			// so Update tries again later.
			return true;
		}

		doneForceTransit = true;

		//遷移路線（ルート）の検査
		if( ! FEmgr.forceTransitSchemeData.transitedRoute( "ScreenWorldMap" ) )
		{
			// A route check failure returns false after marking done.
			return false;
		}

		if( ttype == ForceTransitSchemeData.TransitType.MULTIJOIN ||
			ttype == ForceTransitSchemeData.TransitType.PUSHMULTICALL)
		{
			// When the player is the host, the last hosted stage is reopened; otherwise the join
			// popup is shown.
			if( FEmgr.forceTransitSchemeData.isHostEqualSelf() )
			{
				int hostedStageID = FEmgr.GetLastHostedStageId();
				if( hostedStageID > 0 )
				{
					int hostedWI = WorldMapManager.GetWorldId( hostedStageID );
					// Worlds 2 and 3 change map screen once the transition ends. Other worlds
					// touch the level, or open it as a world event.
					if( hostedWI == 2 || hostedWI == 3 )
					{
						StartCoroutine( WaitTransitionAndChangeScreen( hostedWI ) );
					}else
					{
						WorldMap WMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent< WorldMap >();
						MapObject _object = WMap.GetMapObjectFromStageId( hostedStageID );
						if( _object != null && _object.GetType() == MapObject.MapObjectType.LEVEL )
						{
							_object.ForceTouch();
						}
						else
						{
							QuestManager.Instance.DungeonID = hostedStageID;
							if( !QuestManager.Instance.OpenWorldEvent( hostedStageID, true ) )		// このフラグは今は使っていません
							{
								FEmgr.cancelForceTransit( true );					//チェックしたけど失敗とあきらめギブアップ
							}
						}
					}
				}else
				{
					// No hosted stage gives up on the transit.
					FEmgr.cancelForceTransit( true );						//チェックしたけど失敗とあきらめギブアップ
					return false;
				}

			}else
			{
				FEmgr.closePopupForJoin();

				Dictionary<string, object> initData = new Dictionary<string, object>
				{
					{"HostUserCode"		, FEmgr.forceTransitSchemeData.HostUserCode		},
					{"RoomType"			, MultiplayerLobbySystem.ROOM_TYPE.SNS			},
				};
				UIManager.ShowModal( "PopupMultiplayerJoin", initData );

				// The join popup is one-shot, so the transit is cancelled right after it opens.
				FEmgr.cancelForceTransit( true );						// 一回拒否して元にもどったので1回限りにとどまさなきゃだめでしょ

			}
		}else
		{
			FEmgr.closePopupForJoin();

			// Any other transit type only closes the join popup and cancels.
			FEmgr.cancelForceTransit( true );
		}

		return true;
	}

	protected IEnumerator WaitTransitionAndChangeScreen( int worldId )
	{
		// Waits for the transition before changing map screen.
		while( UIManager.IsInTransition() )
		{
			yield return new WaitForEndOfFrame();
		}
		WorldMapManager.ChangeScreenMap( worldId, 0 );
	}

	/**
	 * 紋章の欠片でチュートリアルにでいい欠片があるかを探す
	 */
	protected bool IsEvolutionPieceTutorial()
	{
		// Any stone with a count above zero returns the opposite of the tutorial flag; with no
		// stones the result is false.
		bool _isCheeck = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.EvolutionPiece];
		foreach( userStoneData data in masterDataManager.Instance.userMonster.stoneDataList )
		{
			if( data.StoneCount > 0 )
			{
				return !_isCheeck;
			}
		}

		return false;
	}

	/**
	 * スキルの種でチュートリアルにでいい欠片があるかを探す
	 */
	protected bool IsSoulPieceTutorial()
	{
		bool _isCheeck = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.SoulPiece];
		// Same rule for seeds.
		List<userSeedData> seedDataList = masterDataManager.Instance.userMonster.GetSeedDataList();
		foreach( userSeedData data in seedDataList )
		{
			if( data.SeedCount > 0 )
			{
				return !_isCheeck;
			}
		}

		return false;
	}

	/**
	 * マイモンスターミッションの勧誘があるかを判定する
	 */
	protected bool IsMyMonsterMission()
	{
		// マイモンスターが設定されている
		bool has = null != MonsterManager.getMyMonsterUserData();
		
		// メインクエストの4クエストクリア済み
		bool needMission = false;
		// Needs a my monster, main path progress exactly 4 and an unset flag.
		bool _isCheck = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.MyMonsterMission];
		MapPath pathA = m_map.GetPathByNumber(0);		//メインクエスト
		if( pathA != null )
		{
			int progress = pathA.GetProgress();
			needMission = (progress == 4);
		}
		return has && needMission && ! _isCheck;
	}

	/**
	 * インフォメーションする必要があるかの調査
	 */
	protected bool IsNewInformation()
	{
		return GetNewInformationCount() > 0;
	}

	/**
	 * 強制アレートが必要であるかの調査
	 */
	protected bool IsForceAlert()
	{
		//記念draw調査
		m_AnniversaryForce = false;
		// Count of forced notices, plus one when the anniversary notice is due.
		ForceInfoCount = masterDataManager.Instance.ForceInformationCount;
		if( TutorialManager.Instance.CheckAnniversaryInfo )
		{
			m_AnniversaryForce = true;
			ForceInfoCount ++;
		}
		
		return ForceInfoCount > 0;
	}

	/**
	 * 強制アレート-Priority
	 */
	protected bool IsForceAlertPriority()
	{
		// Overwrites ForceInfoCount with the priority count.
		ForceInfoCount = masterDataManager.Instance.ForceInformationPriorityCount;
		
		return ForceInfoCount > 0;
	}

	/**
	 * ログインボーナスがあるかの調査
	 */
	protected bool IsLoginBonus()
	{
		return masterDataManager.Instance.loginBonus > 0;
	}

	/**
	 * シークレットショップ
	 */
	protected bool IsSecretShop()
	{
		return ( null != masterDataManager.Instance.secretMerchantInfo && null != masterDataManager.Instance.secretMerchantInfo.ItemList && masterDataManager.Instance.secretMerchantInfo.ItemList.Count > 0 );
	}

	/**
	 * 復帰用ガチャチケットシークレットショップ
	 */
	protected bool IsFujiwaraGachaCrystalCampaignResume()
	{
		return ( null != masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo && null != masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList && masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList.Count > 0 );
	}

	/**
	 * クリスタルシークレットショップ
	 */
	protected bool IsSecretCrystalShop()
	{
		// A forced display shows even with an empty item list.
		return ( null != masterDataManager.Instance.secretCrystalMerchantInfo && ( masterDataManager.Instance.secretCrystalMerchantInfo.IsForcedDisplay || ( null != masterDataManager.Instance.secretCrystalMerchantInfo.ItemList && masterDataManager.Instance.secretCrystalMerchantInfo.ItemList.Count > 0 ) ) );
	}

	/**
	 * キャンペーンクリスタルシークレットショップ
	 */
	protected bool IsSecretCrystalCampaignShop()
	{
		return ( null != masterDataManager.Instance.secretCrystalCampaignMerchantInfo && null != masterDataManager.Instance.secretCrystalCampaignMerchantInfo.ItemList && masterDataManager.Instance.secretCrystalCampaignMerchantInfo.ItemList.Count > 0 );
	}

	/**
	 * 月末クリスタルシークレットショップ
	 */
	protected bool IsSecretCrystalMonthlyShop()
	{
		// The monthly shop needs items and remaining time.
		return ( null != masterDataManager.Instance.secretCrystalMerchantMonthlyInfo && null != masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.ItemList && masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.ItemList.Count > 0 && 0 < masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.RemainingSecond );
	}

	/**
	 * ガチャシークレットショップ
	 */
	protected bool IsSecretGachaShop()
	{
		return ( null != masterDataManager.Instance.secretGachaMerchantInfo && null != masterDataManager.Instance.secretGachaMerchantInfo.ItemList && masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Count > 0 );
	}

	/**
	 * 大ガチャ復帰判定
	 */
	protected bool IsGachaResume()
	{
		// Both saved files must exist.
		return LocalQuestMgr.isExistOtherDataFile() && LocalQuestMgr.Load_OtherFileData( "GachaResult" ) != null && LocalQuestMgr.Load_OtherFileData( "GachaThemeId" ) != null;
	}

	/**
	 * フレンド招待ポップアップ
	 */
	protected bool IsFriendInvitePopup()
	{
		// Feature off, or main path progress 6, means no invite popup.
		if( ! masterDataManager.Instance.isFriendInviteAvailable() ){ return false; }
		
		//光ブタちゃん
		if( IsProgressManawellTutorial() ){ return false; }

		return TutorialManager.NeedOpenFriendinviteWorldMap;
	}

	/// <summary>
	/// 強制開放対象クエストで、特殊イベントが開催されているか判定
	/// </summary>
	/// <returns></returns>
	protected bool IsMiragePopup()
	{
		// Needs a forced single event that is still listed and valid.
		if( masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent != null
		    && masterDataManager.Instance.worldQuestData.worldSingleEventInfo.ContainsKey(masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent.WorldSingleEventId)
		    && masterDataManager.Instance.worldQuestData.worldSingleEventInfo[masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent.WorldSingleEventId].IsValid)
		{
			return true;
		}

		return false;
	}

	protected void OpenMirageStageList()
	{
		if( IsMiragePopup() )
		{
			WorldSingleEventInfo tmpWorldSingleEvent = masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent;
			// Cleared before the modal opens, so it shows once.
			masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent = null;
			WorldSingleEventInfo worldSingleEventInfo = null;
			if (masterDataManager.Instance.worldQuestData.worldSingleEventInfo.ContainsKey(tmpWorldSingleEvent.WorldSingleEventId))
			{
				worldSingleEventInfo = masterDataManager.Instance.worldQuestData.worldSingleEventInfo[tmpWorldSingleEvent.WorldSingleEventId];
			}
			
			if( worldSingleEventInfo != null )
			{
				MapObject mObj = null;
				if (m_map != null)
				{
					// The advent object goes to the popup when the map exists.
					mObj = m_map.GetAdventMapObject(worldSingleEventInfo.WorldPositionId);
				}

				Dictionary<string, object> initData = new Dictionary<string, object>
				{
					{"EventInfo"		, worldSingleEventInfo},
					{"MapObject"		, mObj}
				};
				UIManager.ShowModal( "PopupMirageLayerList", initData, (Dictionary<string, object> x) =>
				{
					DebugEx.LogLime( "PopupMirageLayerList->DequePopup()" );
					DequePopup();
				});
			}
			else
			{
				// Every branch dequeues, either directly or when the modal closes.
				DequePopup();
			}
		}
		else
		{
			DequePopup();
		}
	}

	protected bool IsUnderGroundPop
	{
		get
		{
			// The first-clear stage id comes from the stored preference.
			int stageId = TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID );
			bool isNewFlag = true;
			int requiredRank = 100;
			bool isAnyCL = false;
			Dictionary<int, UndergroundGateInfo> dic = masterDataManager.Instance.worldQuestData.UndergroundGateDic;
			foreach( KeyValuePair<int, UndergroundGateInfo> dpair in dic )
			{
				// A gate whose stage matches returns true at once.
				if( dpair.Value.StageId == stageId )
				{
					return true;
				}
				// Any gate that is not new turns the flag off.
				if( !dpair.Value.IsNew )
				{
					isNewFlag = false;
				}
				// Takes the rank of the last gate visited.
				requiredRank = dpair.Value.RequiredRank;
				
				// Any gate whose path has reached its unlock point counts as cleared.
				if ( null != m_map && false == isAnyCL)
				{
					MapObject checkObj = m_map.GetAdventMapObject( dpair.Key );
					if( null != checkObj && checkObj.GetPathObject().GetProgress() >= checkObj.GetUnlockProgress()  )
					{
						isAnyCL = true;
					}
				}
			}

			bool needTutorial = !AdditionalTutorialManager.Instance.IsFlgOn( AdditionalTutorialManager.TUTORIAL_STEP.UndergroundOpen );

			// Example: all gates new, one reached, last rank 30 and level 50 shows the tutorial;
			// level 20 does not.
			if ( needTutorial && isAnyCL && isNewFlag && requiredRank <= masterDataManager.Instance.userDataInfo.Lv )
			{
				return true;
			}
			
			return false;
		}
	}

	/**
	 * 隠しゲートポップ
	 */
	protected void OpenUndergroundModal()
	{
		
		// Repeats the property's scan and also finds the gate matching the first-clear stage.
		int stageId = TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID );
		int gateId = 0; // forceTouchあとで使用
		bool isNewFlag = true;
		int requiredRank = 100;
		bool isAnyCL = false;
		Dictionary<int, UndergroundGateInfo> dic = masterDataManager.Instance.worldQuestData.UndergroundGateDic;
		foreach( KeyValuePair<int, UndergroundGateInfo> dpair in dic )
		{
			// Only a positive stage id can match a gate.
			if( stageId > 0 && dpair.Value.StageId == stageId )
			{
				gateId = dpair.Key;
			}
			if( !dpair.Value.IsNew )
			{
				isNewFlag = false;
			}
			requiredRank = dpair.Value.RequiredRank;
			
			if ( null != m_map && false == isAnyCL)
			{
				MapObject checkObj = m_map.GetAdventMapObject( dpair.Key );
				if( null != checkObj && checkObj.GetPathObject().GetProgress() >= checkObj.GetUnlockProgress()  )
				{
					isAnyCL = true;
				}
			}
		}

		bool needTutorial = !AdditionalTutorialManager.Instance.IsFlgOn( AdditionalTutorialManager.TUTORIAL_STEP.UndergroundOpen );
		
		// The tutorial is shown first. Its close saves the step and calls this method again, which
		// then skips the tutorial.
		if( needTutorial && isAnyCL && isNewFlag && requiredRank <= masterDataManager.Instance.userDataInfo.Lv)
		{
			Dictionary<string, object> dictionary  = new Dictionary<string, object>();
			dictionary.Add( "ParamList", AdditionalWorldUtil.OpenSubTutoParam );
			UIManager.ShowModal( "PopupSlideHelp", dictionary, (Dictionary<string, object> x) =>
			{
				AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep( AdditionalTutorialManager.TUTORIAL_STEP.UndergroundOpen );
				OpenUndergroundModal();
			} );
			return;
		}

		// No matching gate: dequeue.
		if( gateId <= 0 )
		{
			DequePopup();
			return;
		}
		
		MapObject _obj = m_map.GetAdventMapObject( gateId );
		if( _obj == null )
		{
			DequePopup();
			return;
		}
		// Touching the gate opens it, then the queue continues.
		_obj.ForceTouch();
		DequePopup();
	}

	/**
	 * ミッションポップ
	 */
	protected bool IsMissionPopup()
	{
		//光ブタちゃん
		if( IsProgressManawellTutorial() ){ return false; }

		// The mission popup shows when there are notifications or it has not been shown today.
		return MissionManager.HasNotification || ! MissionManager.IsTodayDisplay;
	}

	/**
	 * 追加チュートリアルがワールドチャンピオンシップを解放するチュートリアルが呼ばれるかを判定
	 */
	protected bool IsChampionshipFirstTutorial()
	{
		// Championship entry must be possible and the tutorial flag unset.
		if( false == Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship ){ return false; }
		
		return false == AdditionalTutorialManager.Instance.IsFlgOn(
															AdditionalTutorialManager.TUTORIAL_STEP.ChampionshipFirstTutorial );
	}

	/**
	 * 挑戦超クエスト紹介ページ表示
	 */
	private bool IsExpQuestPopup()
	{
		return TutorialManager.isDispExpQuestTuto;
	}

	#region 画面表示系
	protected void EvolePieceTutorial()
	{
		// Shows the evolution shard tutorial, saves it as seen, then dequeues.
		DataAgent.Instance.ShowAndSaveSubTutorial( DataAgent.SubStep.EvolutionPiece,
													"TUTORIAL_EVOLUTION_SHARD",
													"tutorial_evolve_peace",
														delegate() {
															DequePopup();
														});
	}

	protected void SoulPieceTutorial()
	{
		DataAgent.Instance.ShowAndSaveSubTutorial( DataAgent.SubStep.SoulPiece,
													"TUTORIAL_SOUL_SEED",
													"tutorial_soul_seed",
														delegate() {
															DequePopup();
														});
	}
	
	/// <summary>
	///マイモンスターミッションの勧誘
	/// </summary>
	protected void OpenMyMonsterMissionWebView()
	{
		if( MonsterManager.getMyMonsterUserData() != null )
		{
			// Marked as seen before opening the page.
			DataAgent.Instance.SaveSubTutorialStep( DataAgent.SubStep.MyMonsterMission );	// マイミションのチュートリアルを見たというフラグ
			Dictionary<string,object> dictionary = new Dictionary<string,object>();
			dictionary["url"] = APIAgent.Instance.GetUrlForMyMonsterMission_Tutorial();		// マイミションのWebページへのURL
			dictionary["title"] = UIManager.LocalizeKey("MY_MONSTER_WEB_TITLE");			// WebページのTitleテキスト
			
			// PopupWebMyMonsterMissionモーダルウィンドゥにdictinaryを登録。
			Action<Dictionary<string,object>> action = ( Dictionary<string,object> cbdict ) =>
			{
				// On close mission data is reloaded, and both outcomes dequeue.
				FlashMissionListData();		// 各種処理が終了した時点で、ミッションデータを読込み（awake直後に送受信の通信状態判定となる）
			};
		
			UIManager.ShowModal( "PopupWebMyMonsterMission", dictionary, action );
		}else
		{
			DequePopup();
		}
	}
	
	/// <summary>
	///経験値クエスト紹介のTipsを表示する
	/// </summary>
	private void OpenExpQuestTips()
	{
		Dictionary<string,object> dictionary = new Dictionary<string,object>();
		dictionary.Add( "TipsTitle", UIManager.LocalizeTitleKey("EXP_QUEST_MODAL_TEXT") );
		dictionary.Add( "TipsMessage", UIManager.LocalizeKey("EXP_QUEST_MODAL_TEXT") );
		dictionary.Add( "TipsImage", "tutorial_BorgIsland" );
		
		Action<Dictionary<string,object>> action = ( Dictionary<string,object> result ) =>
		{
			// The camera moves only if the world map is still the current screen.
			if( typeof( ScreenWorldMap ) == UIManager.CurrentScreen().GetType() )
			{
				MapObject mobj = WorldMapDataManager.Instance.GetBorgIslandMapObject();
				if( null != mobj ) _map.MoveCameraToObject( mobj, _map.DefaultZoomToPercent(), () =>mobj.ForceTouch() );
			}
		};
		UIManager.ShowModal( "PopupTips", dictionary, action );
	}

	/// <summary>
	/// ミッションデータの読込みを行う
	/// </summary>
	protected void FlashMissionListData()
	{
		// Both callbacks dequeue; success also refreshes counts.
		APIAgent.Instance.Access( APIAccessId.ID.MISSION_LIST_AND_RESULT, this, "FlashMissionSuccess", "FlashMissionEroor" );
	}
	
	/// <summary>
	/// ミッション読込み時のCB（成功時）
	/// </summary>
	public void FlashMissionSuccess()
	{
		ToggleMissionCount();
		DequePopup();
	}
	
	/// <summary>
	/// ミッション読込み時のCB（失敗時）
	/// </summary>
	public void FlashMissionEroor()
	{
		DequePopup();
	}
	

	/// <summary>
	/// PVPチュートリアルのWebページを表示する
	/// </summary>
	protected void ShowPvPTutorial()
	{
		// Marked as seen before showing the page.
		DataAgent.Instance.SaveSubTutorialStep( DataAgent.SubStep.PVPTutoWebView );
		Dictionary<string,object> dictionary = new Dictionary<string,object>();
		dictionary.Add( "title", UIManager.LocalizeKey("PVP_BATTLE_OPTION_TITLE") );
		dictionary.Add( "url", APIAgent.Instance.GetUrlForArena_FirstTutorial() );
		
		Action<Dictionary<string,object>> action = ( Dictionary<string,object> cbdict ) =>
		{
			DequePopup();
		};
		
		UIManager.ShowModal( "ModalWebWindow", dictionary, action );
	}

	/// <summary>
	/// 追加チュートリアル項目でワールドチャンピオンシップを解放するチュートリアルのお知らせを表示させる
	/// </summary>
	protected void ShowChampionshipTutorial()
	{
		// The championship step and the PVP web view step are both saved.
		AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep( AdditionalTutorialManager.TUTORIAL_STEP.ChampionshipFirstTutorial );
		DataAgent.Instance.SaveSubTutorialStep( DataAgent.SubStep.PVPTutoWebView );

		Dictionary<string,object> dictionary = new Dictionary<string,object>();
		dictionary.Add( "title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE") );
		// "1" is appended to the championship info URL.
		dictionary.Add( "url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + "1");

		Action<Dictionary<string,object>> action = ( Dictionary<string,object> cbdict ) =>
		{
			DequePopup();
		};

		UIManager.ShowModal( "ModalWebWindow", dictionary, action );
	}

	/// <summary>
	///フレンド招待ポップアップを表示
	/// </summary>
	protected void ShowFriendInvitePop()
	{
		// Cleared before showing, so the invite shows once.
		TutorialManager.NeedOpenFriendinviteWorldMap = false;

		Action<Dictionary<string,object>> action = ( Dictionary<string,object> cbdict ) =>
		{
			DequePopup();
		};
		UIManager.ShowModal( "PopupInvite", null, action );
	}


	/// <summary>
	///お知らせ仕様は中のも含めるべき、強制お知らせ徹底
	/// </summary>
	protected void OpenInformation()
	{
		// Priority notices are left to OpeningForceInfo, so this entry only dequeues.
		if(IsForceAlertPriority())
		{
			DequePopup();
			DebugEx.LogLime( "OpenInformation deque" );
		}
		else if( IsForceAlert() )
		{
			bool hasList = false;

			// The anniversary notice replaces the others.
			if( m_AnniversaryForce )
			{
				TutorialManager.Instance.OpenAnniversaryInfo( delegate() {
					DequePopup();
				});
				return;
			}

			if( ! hasList )
			{
				// A new no-effect notice is shown first, outside tutorial island.
				hasList = ShowTargetPop();			//　フェスで強制配信するならこれ
			}
			if (!m_skipPop && !hasList)				//　フェスがなくて、アイキャッチしたい時はこれ
			{
				int informationId = 0;
				// Takes the first new forced id and zeroes it, so each call shows one notice.
				for(int i=0; i<ForceInfo.Count; i++ ){
					int index = masterDataManager.Instance.userEtcData.GetInformationIndex( ForceInfo[i] );
					if( ForceInfo[i]>0 && 0 <= index && masterDataManager.Instance.userEtcData.informationListItems[index].IsNew ){
						informationId = ForceInfo[i];
						ForceInfo[i] = 0;
						break;	// お知らせが１回ずつあらわれるため。
					}
				}

				// Finds that notice in the list and opens it; closing it dequeues.
				for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++ )
				{
					if(masterDataManager.Instance.userEtcData.informationListItems[ i ].InformationId == informationId &&
						masterDataManager.Instance.userEtcData.informationListItems[i].IsNew
					)
					{
						Dictionary<string, object> dictionary = new Dictionary<string, object>();
						dictionary.Add( "index", i );
						dictionary.Add( "isForceOpend", true );
						Action<Dictionary<string,object>> NextModal = (Dictionary<string, object> dict) => {
							DequePopup();
						};
						dictionary.Add( "NextModal", NextModal );
						
						UIManager.ShowModal( "PopupNewsInfo", dictionary );
						hasList = true;
						// Marks the notice read and refreshes the badge.
						if( masterDataManager.Instance.userEtcData.informationListItems[i].IsNew ){
							masterDataManager.Instance.userEtcData.informationListItems[i].IsNew = false;
							masterDataManager.Instance.userEtcData.ResetUnConfirmCnt();
							ToogleInfoCount();
						}
						break;
					}
				}
			}

			// Nothing shown: dequeue.
			if( ! hasList )
			{
				DequePopup();
			}
		}else if( IsLoginBonus() )
		{
			ShowLoginBonus();
		} else {

			ConstantNumberTable.ConstantNumberData _cnDat = MasterDataAssets.GetConstantNumber( "INFO_LIST_DELAY_TIME" );
			// The default gap is 12 * 60 * 60 = 43200 seconds unless the constant table overrides
			// it.
			int capTime = 12 * 60 * 60;
			if( null != _cnDat ){ capTime = _cnDat.Value; }

			// Example: opened at 100 seconds and now at 5000 is within 43200, so only dequeue. A
			// first open, with time 0, always shows the list.
			if( masterDataManager.Instance.m_openNewsListTime > 0f && (int)(Time.time - masterDataManager.Instance.m_openNewsListTime) < capTime )
			{
				DequePopup();
			}else
			{
				masterDataManager.Instance.m_openNewsListTime = Time.time;
				Dictionary<string, object> dictionary = new Dictionary<string, object>();

				Action<Dictionary<string,object>> NextModal = (Dictionary<string, object> dict) => {
					DequePopup();
				};
				dictionary.Add( "NextModal", NextModal );
				
				UIManager.ShowModal( "PopupNewsList", dictionary );
			}
		}
	}

	protected bool ShowTargetPop()
	{
		// Tutorial island never shows these.
		if( TutorialManager.Instance.IsTutorialIsland){ return false; }

		int[] _infoList = masterDataManager.Instance.ForceNoEffectInfoIdList;
		foreach( int _infoId in _infoList )
		{
			informationListItem _item = masterDataManager.Instance.userEtcData.GetInformation( _infoId );
			if( _item != null && _item.IsNew )
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add( "infoItem", _item );
				dictionary.Add( "isForceOpend", true );
				Action<Dictionary<string,object>> NextModal = (Dictionary<string, object> dict) => {
					DequePopup();
				};
				dictionary.Add( "NextModal", NextModal );

				UIManager.ShowModal( "PopupNewsInfo", dictionary );
				// Returns after the first new one.
				return true;
			}
		}
		return false;
	}

	/// <summary>
	///優先度付きの強制お知らせを順に表示する
	/// </summary>
	protected IEnumerator OpenForceInformationPriority( System.Action callback = null )
	{
		// Indices of notices to show, built from the forced id list.
		bool _isTutorial = TutorialManager.Instance.IsTutorialIsland;
		List<int> forceIndexList = new List<int>();

		for( int i = 0; i < ForceInfo.Count; i++ )
		{
			if( ForceInfo[ i ] > 0 )
			{
				int index = masterDataManager.Instance.userEtcData.GetInformationIndex( ForceInfo[ i ] );
				// Ids not in the list are skipped.
				if( index < 0 ){ continue; }
				
				informationListItem _infoItem = masterDataManager.Instance.userEtcData.informationListItems[ index ];

				//優先度が無い場合はなにもしない
				if( _infoItem.Priority <= 0 ){ continue; }

				//70ガチャのお知らせは、ガチャチケットを持っていない場合は表示しない
				if( _infoItem.InformationId == masterDataManager.Instance.cm70GachaInfoId )
				{
					if( masterDataManager.Instance.gachaData.GetDefaultIndexFree( GachaData.GachaCategory.AnniversaryFree ) < 0 )
					{
						continue;
					}
				}else
				if( ! _infoItem.IsNew )
				{
					continue;
				}

 				// New no-effect notices set m_skipPop outside tutorial island.
 				if( ! _isTutorial && 0 < masterDataManager.Instance.ForceNoEffectInfoIdList.Length &&
						0 <= System.Array.IndexOf<int>( masterDataManager.Instance.ForceNoEffectInfoIdList, _infoItem.InformationId ) )
				{
					m_skipPop = true;
				}

				//一度切りのお知らせはOneTimeフラグがあるので、HashSetに登録されていない場合のみ強制表示
				if( _infoItem.IsSetting( informationListItem.InfoSettings.IS_DISPLAY_ONLY_ONCE ) && ( !masterDataManager.Instance.WasOpenedOneTimeList.Add( _infoItem.InformationId ) ) )
				{
					//続けて優先を消化
					continue;
				}

				forceIndexList.Add( index );
				// Zeroed so OpenInformation does not show it again.
				ForceInfo[ i ] = 0;

				if( _infoItem.CategoryType == (int)informationListItem.CATEGORY_TYPE.GACHA )
				{
					// A gacha notice ends the collection after it.
					break;		// ピックアップガチャは1個出したらぬける
				}

			}
		}

		// モーダルが閉じたかのフラグ
		bool infoClosed		= false;
		m_forceInfoBreak	= false;

		for( int i = 0; i < forceIndexList.Count; i++ )
		{
			// モーダルが閉じたかのフラグ
			infoClosed = false;

			// Each notice waits for its close. A close that opens a gacha or another modal stops
			// the rest.
			Action<Dictionary<string,object>> NextModal = (Dictionary<string, object> dict) => {
				infoClosed = true;
				if( null != dict )
				{
					//後ろに何か見せるモーダルがあったらモーダル停止
					if( dict.ContainsKey("GachaIndex") || dict.ContainsKey("igShowModal") )
					{
						m_forceInfoBreak = true;
					}
				}
			};

			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add( "index", forceIndexList[ i ] );
			dictionary.Add( "isForceOpend", true );
			dictionary.Add( "NextModal", NextModal );
			UIManager.ShowModal( "PopupNewsInfo", dictionary );


			// モーダルが閉じるまで待機して次へ
			while( false == infoClosed )
			{
				yield return new WaitForEndOfFrame();
			}

			if( m_forceInfoBreak )
			{
				break;
			}

			// Counts are reset after each notice.
			masterDataManager.Instance.userEtcData.ResetUnConfirmCnt();
			ToogleInfoCount();
		}

		// The callback runs after the loop, even when it stopped early.
		if( callback != null)
			callback();
	}

	protected void ShowLoginBonus()
	{
		bool hasList = false;
		// Finds the login bonus notice, shows it and clears the bonus id.
		for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++ )
		{
			if( masterDataManager.Instance.userEtcData.informationListItems[ i ].InformationId == masterDataManager.Instance.loginBonus )
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add( "index", i );
				dictionary.Add( "isForceOpend", true );
				Action<Dictionary<string,object>> NextModal = (Dictionary<string, object> dict) => {
					DequePopup();
				};
				dictionary.Add( "NextModal", NextModal );

				UIManager.ShowModal( "PopupNewsInfo", dictionary );
				masterDataManager.Instance.loginBonus = 0;
				hasList = true;
				break;
			}
		}
		// Not found: dequeue.
		if( !hasList )
		{
			DequePopup();
		}
	}

	/// <summary>
	/// シークレットショップポップ
	/// </summary>
	protected void ShowSecretCrystalShop()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Merchant type 0 is the crystal shop.
		dictionary.Add( "MerchantType", 0 );	// クリスタルシークレットショップ

		UIManager.ShowModal( "PopupMerchant", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}

	/**
	 *キャンペーンシークレットショップポップ
	 */
	protected void ShowSecretCrystalCampaignShop()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "MerchantType", 1 ); 		// キャンペーンシークレットショップ
		UIManager.ShowModal( "PopupMerchant", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}

	/**
	 * 月末クリスタルシークレットショップポップ
	 */
	protected void ShowSecretCrystalMonthlyShop()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "MerchantType", 8 );	// 月末クリスタルシークレットショップ
		
		UIManager.ShowModal( "PopupMerchant", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}
	
	
	/// <summary>
	///キャンペーン復帰用クリスタルシークレットショップポップ
	/// </summary>
	protected void ShowFujiwaraCrystalCampaignResume()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo != null )
		{
			// View type 1 gives merchant type 5 and 2 gives 6; other values pass no type.
			if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ViewType == 1 )
			{
				dictionary.Add( "MerchantType", 5 );	// 復帰用
			}
			else if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ViewType == 2 )
			{
				dictionary.Add( "MerchantType", 6 );	// 復帰用 WHITE ver 
			}
		}
		UIManager.ShowModal( "PopupMerchant", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}

	/// <summary>
	/// ガチャシークレットショップポップ
	/// </summary>
	protected void ShowSecretGachaShop()
	{
		// Missing data dequeues.
		if( null == masterDataManager.Instance.secretGachaMerchantInfo )
		{
			DequePopup();
			return;
		}
		if( null == masterDataManager.Instance.secretGachaMerchantInfo.ItemList )
		{
			DequePopup();
			return;
		}
		
		// Exactly one item uses merchant type 4; any other count opens the gacha merchant list.
		if( 1 == masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Count )
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add( "MerchantType", 4 );	// ガチャシークレットショップ
			
			UIManager.ShowModal( "PopupMerchant", dictionary, 
								( Dictionary<string, object> param ) => { DequePopup(); }
								);
		}else
		{
			UIManager.ShowModal( "PopupGachaMerchant", null, 
								( Dictionary<string, object> x ) => { DequePopup(); }
								);
		}
	}

	
	/// <summary>
	/// 大ガチャ復帰ポップ	
	/// </summary>
	protected void ShowGachaResume()
	{
		UIManager.ShowModal( "PopupGachaResume", null, (Dictionary<string, object> dict) => {
			DequePopup();
		} );
	}

	/// <summary>
	///ミッション通知を表示する
	/// </summary>
	protected void ShowMissonAlert()
	{
		// The alert is shown by the mission manager.
		MissionManager.PopupMissionNotice();
	}

	/// <summary>
	///キャラクター補填ポップ
	/// </summary>
	protected void ShowRepaymentPopup()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Closing dequeues.
		UIManager.ShowModal( "ModalPrizeRepayment", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}

	/**
	 *キャラ会員特別販売
	 */
	protected void ShowVipCardMerchantPopup()
	{
		//ビックガチャフラグ
		masterDataManager.Instance.vipCardMerchantInfo.BorgFlg = false;
		// Merchant type 7 is the VIP card.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add( "MerchantType", 7 );	// VIPカード
		UIManager.ShowModal( "PopupMerchant", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}


	/**
	 *ブラザーヒントポップ
	 *ギルド機能が有効な場合のみ
	 */
	protected void ShowBrotherHint()
	{
		// Returns without dequeueing when the guild UI is off.
		if( ! masterDataManager.Instance.isEnableGuild( masterDataManager.CTRL_GUILD.MAIN_UI ) ){ return; }
		
		Dictionary<string, object> dictionary = new Dictionary<string, object>{
			{"route"				, PopupBrotherHint.BeforeRoute.GameOver	}
        };
		UIManager.ShowModal( "PopupGuildHint", dictionary, (Dictionary<string, object> x) => {
			DequePopup();
		} );
	}
	#endregion

	
	/// <summary>
	/// 未読で非表示でないお知らせの数を取得
	/// </summary>
	protected int GetNewInformationCount()
	{
	
		// Counts new notices that are not hidden.
		int _count = 0;
		for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++ )
		{
			if( masterDataManager.Instance.userEtcData.informationListItems[ i ].IsNew && ! masterDataManager.Instance.userEtcData.informationListItems[ i ].IsHidden )
			{
				_count ++;
			}
		}

		return _count;
	}

	/// <summary>
	/// The forced id list lives in the data manager; readers zero its entries in place.
	/// </summary>
	protected List<int> ForceInfo {
		get{
			return masterDataManager.Instance.ForceInformation;
		}
	}

	///////////////////////////////////////////////////////////
	////　----------------------　光ブタちゃんチュートリアル　----------------　/////

	/// <summary>
	/// 光ブタちゃんを出すべきであるのかを判定
	/// stage7の判定
	/// </summary>
	protected bool IsManaWellTutorial()
	{
		//すり抜け解除
		MapPath TutorialPath = m_map.GetPathByNumber(0);
		// Main path progress must be exactly 7.
		if( null == TutorialPath ){ return false; }

		int Progress = TutorialPath.GetProgress();
		if( Progress == 7 )
		{
			//ガチャ後見るべきだ
			if( !DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Fountain] )
			{
				// The mana well object is found from the action's path and progress.
				WorldMap World = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
				WorldMapAction Action = WorldMapDataManager.Instance.GetActionByTag( "Action:Mana_Well" );
				int ActionPath = Action.RequiredPath;
				int ActionProgress = Action.RequiredProgress;
				var _object = (MapObject_Glotama_ManaWell)World.GetPathByNumber( ActionPath ).GetObjectAt( ActionProgress );
				
				// Only a well that still has its tutorial hand returns true.
				if( _object.HasTutorialHand() )
				{
					return true;
				}
			}
		}
		return false;
	}

	///////////////////////////////////////////////////////////
	////　---------------------　マイモンスターオブジェクト類　----------------　/////
	
	/// <summary>
	///マイキャラポップをすべて削除し管理リストもクリアする
	/// </summary>
	public void DeleteMyMonPop()
	{
		// Destroys each tracked pop, then clears the list.
		for( int i = 0; i < mymonPopList.Count; i++ )
		{
			GameObject _mob = mymonPopList[ i ].pop;
			if( null != _mob )
			{
				Destroy( _mob );
			}
		}
		mymonPopList.Clear();
	}
	
	/// <summary>
	/// マイキャラポップマネージャーを検査
	/// </summary>
	protected bool IsContainMyMonPop( int _stageId )
	{
		
		// Linear scan over the tracked pops.
		for( int i = 0; i < mymonPopList.Count; i++ )
		{
			if( mymonPopList[i].stageId == _stageId )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 光ブタちゃんを出すべきであるのかを判定
	/// stage6の判定
	/// </summary>
	protected bool IsProgressManawellTutorial()
	{
		//すり抜け解除
		MapPath TutorialPath = m_map.GetPathByNumber(0);
		if( null == TutorialPath ){ return false; }
		
		int Progress = TutorialPath.GetProgress();
		// Main path progress exactly 6.
		if( Progress == 6 )
		{
			return true;
		}
		return false;
	}

	#region ミッションのアニメーション関連

	/// <summary>
	/// ミッションボタンを光らせます。
	/// </summary>
	public void PlayMissionIconAnimation()
	{
		// Counts refresh first, then the state machine plays the animation.
		if( null != OpenMissionListButton )
		{
			FlashMissionButtonObject();
			m_missionButtonState = MISSION_BUTTON_STATE.PLAY_ANIMATION;
		}
	}
	#endregion


	#region ぷっしゅ初期化実行メソッドと関数

	/// <summary>
	/// ぷっしゅ初期化状況
	/// </summary>
	protected enum PUSH_INIT_STATUS
	{
		/// <summary>
		/// Tracks push initialization across screens.
		/// </summary>
		NONE,					// 実行なし
		INITIALIZING,			// 初期化中
		SUCCESS,				// 成功
		FAILED					// 失敗
	}
	/// <summary>
	/// Static: OpeningInitPush retries only when not initializing and not successful.
	/// </summary>
	protected static PUSH_INIT_STATUS s_pushInitStatus = PUSH_INIT_STATUS.NONE;			// ぷっしゅ初期化状況変数

	/// <summary>
	/// ぷっしゅ：緊急お知らせWebViewからのレスポンス
	/// 緊急お知らせ用
	/// </summary>
	/// <param name="responseSt"></param>
	protected static void pushResponse( string responseSt )
	{
		// Only logs the response.
		Debug.Log( "pushResponse responseSt: " + responseSt );
	}
	
	
	/// <summary>
	/// ぷっしゅ初期化成功時のコールバック
	/// </summary>
	protected static void pushInitSuccess()
	{
		// The callbacks record the result for later openings.
		Debug.Log("pushInitSuccess!");
		s_pushInitStatus = PUSH_INIT_STATUS.SUCCESS;
	}
	
	/// <summary>
	/// ぷっしゅ初期化失敗時のコールバック
	/// </summary>
	protected static void pushInitError()
	{
		Debug.Log("pushInitError!");
		s_pushInitStatus = PUSH_INIT_STATUS.FAILED;
	}

	#endregion

	#region バナーの位置関係調整

	/// <summary>
	/// サブバナーの表示位置を調整する
	/// </summary>
	protected void SetSubBannerGoodPosition( CTRL_EVENT_SUB_BANNER _ctrl )
	{
		// Life sale goes 250 below the force-open banner when that one is flagged, otherwise to
		// the origin.
		switch( _ctrl )
		{
		case CTRL_EVENT_SUB_BANNER.LIFE_SALE:
			if( isEnableSubBanner( CTRL_EVENT_SUB_BANNER.STAGE_FORCE_OPEN ) )
			{
				//強制開放バナーの下に並べる
				Vector3 forceOpenPos = StageForceOpenBanner.transform.localPosition;
				// Example: force-open at y 0 puts life sale at y -250.
				m_LifeSaleObject.transform.localPosition = new Vector3( 0f, forceOpenPos.y - 250f, 0f );
			}
			else
			{
				m_LifeSaleObject.transform.localPosition = new Vector3( 0f, 0f, 0f );
			}
			break;
		case CTRL_EVENT_SUB_BANNER.STAGE_FORCE_OPEN:
			// The force-open banner is always placed at the origin.
			StageForceOpenBanner.transform.localPosition = new Vector3( 0f, 0f, 0f );
			break;
		}
	}

	/// <summary>
	/// サブバナーの表示フラグを立てる
	/// </summary>
	protected void SetSubBannerCtrlFlg( CTRL_EVENT_SUB_BANNER _ctrl )
	{
		// ORs the bit in.
		m_ctrlSubBunner |= (int)_ctrl;
	}

	/// <summary>
	/// サブバナーが表示されているか
	/// </summary>
	public bool isEnableSubBanner( CTRL_EVENT_SUB_BANNER _ctrl )
	{
		// True only when all of the value's bits are set.
		return (m_ctrlSubBunner & (int)_ctrl) == (int)_ctrl;
	}

	#endregion

	/// <summary>
	/// 強制開放お知らせバナーが必要かを調べる
	/// </summary>
	/// <returns></returns>
	public bool IsStageForceOpenNewsBanner()
	{
		// Type 0 disables the news banner.
		if( masterDataManager.Instance.forceStageDescentType == 0 )
		{
			return false;		//バナー表示しない
		}

		// Shown until the stored first-display flag is 1.
		if( TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.STAGE_FORCE_OPEN_FIRSTDISP ) == 1 )
		{
			return false;
		}

		// Needs the rare-4 event stage check.
		if( !QuestManager.Instance.IsChallengeRare4EventStage() )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 画面遷移の終了時にアニメーションが必要なものは終わるまで非表示にしておくことにより、動きの残骸を消す
	/// </summary>
	/// <param name="gameObject"></param>
	/// <returns></returns>
	protected IEnumerator DisplayAfterTransition( GameObject gameObject )
	{
		// Waits for the transition to finish, then shows the object if it still exists.
		while( UIManager.IsInTransition() ){ yield return null; }
		if( null == gameObject ){ yield break; }
		UIUtil.SetActive( gameObject, true );
	}

	#region アップデートバナー

	/// <summary>
	/// アップデートバナーを設定する
	/// </summary>
	public void SetupUpdateBanner()
	{
		// Hidden first, then shown only when the banner is due and its texture exists.
		if( null != UpdateBannerObj )
		{
			UIUtil.SetActive( UpdateBannerObj, false );
		}

		if( !IsDisplayUpdateBanner ){ return; }

		Texture tex = AssetManager.Title.GetTexture( "Bnr_update_1" );
		if( null == tex ){ return; }

		if( null != UpdateBannerObj )
		{
			UIUtil.SetActive( UpdateBannerObj, true );
		}

		if( null == UpdateBannerTexture ){ return; }

		UpdateBannerTexture.mainTexture = tex;
	}

	/// <summary>
	/// アップデートバナーがタップされた
	/// </summary>
	public void OnTapUpdateBanner()
	{
		// A tap opens the update notice and marks it read.
		NoticeOpenUpdateInfo( true );
	}

	/// <summary>
	/// アップデートバナーの閉じるボタンがタップされた
	/// </summary>
	public void OnTapUpdateBannerClose()
	{
		// Close hides the banner and marks it read without opening.
		if( null != UpdateBannerObj )
		{
			UIUtil.SetActive( UpdateBannerObj, false );
		}
		NoticeOpenUpdateInfo( false );
	}

	/// <summary>
	/// アップデートお知らせを既読にする
	/// </summary>
	protected void NoticeOpenUpdateInfo( bool isOpen )
	{
		// Without notice data the URL is opened directly when requested, and the flag is cleared.
		informationListItem info = UpdateInfo;
		if( null == info )
		{
			if( isOpen )
			{
				OpenUpdateInfo();
			}
			masterDataManager.Instance.UpdateInfoIsNew = false;
			return;
		}

		// Marked read locally before the request.
		info.IsNew = false;
		info.WasOpened = true;
		masterDataManager.Instance.UpdateInfoIsNew = false;

		APIAccessParameter param = new APIAccessParameter();
		// Receive type 3 goes to the present request.
		param.m_nPresentRecieveType = 3;
		// Success opens the page only for a tap. Failure calls the same tap handler again, which
		// retries the request.
		APIAgent.Instance.Access( APIAccessId.ID.INFORMATION_GET_PRESENT, this,
								isOpen ? "OpenUpdateInfo" : null,
								isOpen ? "OnTapUpdateBanner" : "OnTapUpdateBannerClose",
								param );
	}

	/// <summary>
	/// アップデートお知らせのページを開く
	/// </summary>
	protected void OpenUpdateInfo()
	{
		if( null != UpdateBannerObj )
		{
			UIUtil.SetActive( UpdateBannerObj, false );
		}
		// The user code fills the URL template.
		Application.OpenURL( UIUtil.Format( UpdateInfoUrl, masterDataManager.Instance.userDataInfo.UserCode ) );
	}

	#endregion

	#region ファクトリー

	protected override List<IOpening> CreateOpeningList()
	{
		// Later steps rely on earlier ones: OpeningCheckActive needs the map object
		// OpeningCheckMap waited for, and OpeningWaitLoad needs IsApiReturn. A gacha step that
		// changes screen never finishes.
		return new List<IOpening>{
			new OpeningCheckAsset( this ),
			new OpeningCheckMap( this ),
			new OpeningCheckActive( this ),
			new OpeningWaitLoad( this ),
			new OpeningBrickSheet ( this ),
			new OpeningCheckTransition( this ),
			new OpeningInitPush( this ),
			new OpeningSecondGacha( this ),
			new OpeningCmGacha( this ),
			new OpeningMiniGacha( this ),
			new OpeningCm70Gacha( this ),
			new OpeningAnniversaryGacha( this ),
			new OpeningForceGacha( this ),
			new OpeningOtherGacha( this ),
			new OpeningForceStampSheet( this ),
			new OpeningForceInfo( this ),
			new OpeningInfoList( this ),
			new OpeningFinish( this )
		};
	}

	void OnCheckActiveFinish( bool wasInactive )
	{
		// The event button and footer blocker colliders stop taps from reaching the map.
		if( null != OpenEventListButton )
		{
			m_map.AddUIMapCollider( OpenEventListButton.GetComponent<BoxCollider>() );
		}
		if( null != indicator )
		{
			//Footerの透明ブロッカー
			Transform blocker = indicator.footer.transform.FindChild( "MapBlocker" );
			if( null != blocker ){ m_map.AddUIMapCollider( blocker.GetComponent<BoxCollider>() ); }
			//Footerの透明ブロッカー終わり
		}
		// Avatar position is refreshed.
		m_map.UpdateAvatar();

		// A map that was inactive refreshes its objects, and refreshes advent quests only when the
		// request succeeded.
		if( wasInactive )
		{
			m_map.RefreshObjets();
			if( IsApiFinish ) m_map.RecheckAdventQuests();
		}
	}

	/// <summary>
	/// オープニング終了時の処理
	/// </summary>
	protected void OnOpeningFinish()
	{
		//ボーナスモンスターのお知らせ
		if ( true == masterDataManager.Instance.BonusMonsterInfoFlg )
		{
			// Cleared before showing, so the notice shows once.
			masterDataManager.Instance.BonusMonsterInfoFlg = false;
			// モーダル呼び出し
			Dictionary<string, object> _initData = new Dictionary<string, object>{
				{ "Banner", AssetManager.GetEventBannerTexture("bnr_seasonal_list_event") },
				{ "IsDisplayHelpButton", false },
				{ "IsNotArenaBonusMonster", true },
			};
			UIManager.ShowModal( "PopupSeasonalList", _initData );
		}


		// Chat, the screen-change signal and CM pops come before any jumps.
		Singleton<ChatManager>.Instance.ShowOverlayChat();
		m_map.SetScreenChangeComplete();
		AddCmGachaHintPop();
		//別終点
		AddMovieGachaHintPop();

		//指定ステージへのジャンプ
		if( null != m_data && m_data.ContainsKey( "JumpToLevel" )
			&& !TutorialManager.IsTutorialBridge()			//チュートリアルから来たならスルー
		)
		{
			// The value must be boxed as int, or the cast fails.
			int targetStage = (int)m_data["JumpToLevel"];
			// Missions pass a monster id; -1 means none.
			int monsterId = UIUtil.GetData<int>( m_data, "monsterId", -1 );//ミッションで飛んできた時はモンスターid情報が入っている
			
			bool forceTouch = false;
			bool hintJump = false;
			bool forcePublicityPopup = false;
			if( m_data.ContainsKey( "ForceTouchJump" ) )
			{
				forceTouch = true;
			}
			if( m_data.ContainsKey( "IsHintJump" ) )
			{
				hintJump = true;
			}
			if( m_data.ContainsKey( "ForcePublicityPopup" ) )
			{
				forcePublicityPopup = true;
			}

			// Jump flags are presence-only keys.
			m_map.JumpToLevel( targetStage, false, hintJump, forceTouch, forcePublicityPopup, monsterId );
		}

		if( null != m_data && m_data.ContainsKey( "JumpToObject" ) )
		{
			// Jumps to a given map object and touches it afterwards when asked.
			MapObject mObj = (MapObject)m_data["JumpToObject"];
			m_map.MoveCameraToObject( mObj, m_map.DefaultZoomToPercent(), () =>
				{
					if( m_data.ContainsKey( "ForceTouchJump" ) )
					{
						mObj.ForceTouch();
					}
				} );
		}

		if( null != m_data && m_data.ContainsKey( "JumpToWorldPosition" ) )
		{
			int worldPositionId = (int)m_data["JumpToWorldPosition"];
			// Jumps to an advent object by world position id.
			MapObject m_EventStageObject = m_map.GetAdventMapObject( worldPositionId );		//宇宙人クエストとか
			if( null != m_EventStageObject )
			{
				m_map.MoveCameraToObject( m_EventStageObject, m_map.DefaultZoomToPercent(), () =>
				  {
					if( m_data.ContainsKey( "ForceTouchJump" ) )
					{
						m_EventStageObject.ForceTouch();
					}
				} );
			}
		}

		//光ブタ
		if ( null != m_data && m_data.ContainsKey( "JumpToManaIzumi" ) )
		{
			// The mana well action tag locates the well. After the camera moves there, the well is
			// set to the mission count.
			WorldMapAction Action = WorldMapDataManager.Instance.GetActionByTag( "Action:Mana_Well" );
			int ActionPath = Action.RequiredPath;
			int ActionProgress = Action.RequiredProgress;
			var izumi = (MapObject_Glotama_ManaWell)m_map.GetPathByNumber( ActionPath ).GetObjectAt( ActionProgress );
			m_map.MoveCameraToObject( izumi, m_map.DefaultZoomToPercent(), () =>
				{
					izumi.SetToLevel( MissionManager.ManaWellCount );
						
				} );
		}
		
		//PVP中のモンスター強制解放時に行うワールドマップからの遷移
		if ( null != m_data && m_data.ContainsKey( "JumpToPvp" ) )
		{
			// Path 45's first object is touched after the camera move.
			MapPath tmpPath = m_map.GetPathByNumber( 45 );
			if( null != tmpPath )
			{
				MapObject tmpMapObj = tmpPath.GetObjectAt( 0 );
				if( null != tmpMapObj )
				{
					m_map.MoveCameraToObject(tmpMapObj, m_map.DefaultZoomToPercent(), () => tmpMapObj.ForceTouch() );
				}
			}
		}

		if ( null != m_data && m_data.ContainsKey( "JumpToPath" ) )
		{
			// Walks back from current progress to the nearest level. Example: progress 5 not a
			// level and 4 a level gives 4; with no level found, 0.
			int jumpPath = (int)m_data["JumpToPath"];
			MapPath tmpPath = m_map.GetPathByNumber( jumpPath );
			int progress = tmpPath.GetProgress();
			for ( ;
				 progress >= 0 &&
				 tmpPath.GetObjectAt( progress ) != null &&
				 tmpPath.GetObjectAt( progress ).GetType() != MapObject.MapObjectType.LEVEL;
				 progress-- )
			{
			}
			if ( progress < 0 )
			{
				progress = 0;
			}
			MapObject tmpMapObj = tmpPath.GetObjectAt( progress );
			if( null != tmpMapObj )
			{
				m_map.MoveCameraToObject( tmpMapObj, m_map.DefaultZoomToPercent() );
			}
		}

		
		//移動ボタン変更
		m_LocationButtonType = LOCATIOIN_BUTTON_TYPE.GO_TO_NOW_POSITION;
		// The location button becomes "back to avatar".
		ToggleLocationButton();
		
		//光ブタちゃんワールドマップで待機するから
		StartCoroutine( WaitMapAnimationAndShowHint() );
		
		// These coroutines wait for the map to be free before adding balloons.
		StartCoroutine( ShowGachableBoxHint() );
		StartCoroutine( SetMissionHintBaloon() );
		
		// The update banner is set once the opening has finished.
		SetupUpdateBanner();
		
		 // Popups start after the map's own popups finish.
		 m_map.WaitForPopupsToFinish( new Action( () => { DequePopup(); } ) );
	}
	#endregion

	#region オープニング

	/// <summary>
	/// アセットの確認
	/// </summary>
	protected class OpeningCheckAsset : IOpening
	{
		public OpeningCheckAsset( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			// Finishes when the current map's assets are present.
			get { return WorldMapManager.CheckAssetsNowMap(); }
		}
	}

	/// <summary>
	/// マップの存在確認
	/// </summary>
	protected class OpeningCheckMap : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningCheckMap( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			// Finishes once the world map object exists.
			get { return null != Screen.m_worldMap; }
		}
	}

	/// <summary>
	/// マップのアクティブ化と読み込み待ち
	/// </summary>
	protected class OpeningCheckActive : IOpening
	{
		private ScreenWorldMap Screen;
		private bool WasInactive;

		public OpeningCheckActive( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// An inactive map is activated once and the effect flag reset.
			if( !Screen.m_worldMap.activeSelf )
			{
				MapObjectEventLevel.IsEffectPlaying = false;
				UIUtil.SetActive( Screen.m_worldMap, true );
				WasInactive = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			get
			{
				// When the map has loaded, the finish hook runs and reports whether it was
				// inactive.
				bool isLoaded = Screen.m_map.IsLoaded();
				if( isLoaded )
				{
					Screen.OnCheckActiveFinish( WasInactive );
				}
				return isLoaded;
			}
		}
	}

	/// <summary>
	/// API応答とマップロード待ち
	/// </summary>
	protected class OpeningWaitLoad : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningWaitLoad( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			// Needs the request returned and the map out of LOAD.
			get { return Screen.IsApiReturn && Screen.m_map.CurrentMapState != WorldMap.MapState.LOAD; }
		}
	}

	/// <summary>
	/// ガチャ遷移がある場合は遷移前にシートで覆う
	/// </summary>
	protected class OpeningBrickSheet : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningBrickSheet( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// The sheet covers the map when a gacha transition step below may fire.
			bool needSheet = false;
			if( !Screen.IsForceAlertPriority() && Screen.NeedTransitionAnniversaryGacha() )
			{
				needSheet = true;
			}
			if( masterDataManager.Instance.gachaData.GetCountByGachaType( GachaData.GachaCategory.MiniFree ) > 0 )
			{
				needSheet = true;
			}
			if( !Screen.IsForceAlertPriority() && masterDataManager.Instance.gachaData.GetForceGachaIndex() >= 0 )
			{
				needSheet = true;
			}
			if( TutorialManager.NeedSecondGacha() || TutorialManager.NeedCmGacha() )
			{
				needSheet = true;
			}
			if( needSheet )
			{
				UIManager.ShowOverlay( "BrickSheet", null, null );
			}
			// The news banner decision is computed here.
			Screen.m_isStageForceOpenNewsBanner = Screen.IsStageForceOpenNewsBanner();
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			get { return true; }
		}
	}

	/// <summary>
	/// 画面遷移の完了待ち
	/// </summary>
	protected class OpeningCheckTransition : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningCheckTransition( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// READY lets Update start its work; the step finishes after the transition.
			Screen.m_state = UIBase.UIState.READY;
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			get { return !UIManager.IsInTransition(); }
		}
	}

	/// <summary>
	/// ぷっしゅ初期化と自動セーブ
	/// </summary>
	protected class OpeningInitPush : IOpening
	{
		public OpeningInitPush( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			if( !TutorialManager.Instance.IsTutorial )
			{
				// Push setup runs when not in a tutorial and not already started or done.
				if( s_pushInitStatus != PUSH_INIT_STATUS.INITIALIZING && s_pushInitStatus != PUSH_INIT_STATUS.SUCCESS )
				{
					s_pushInitStatus = PUSH_INIT_STATUS.INITIALIZING;
					NpPushController.InitPush( NpAddrController.PUSH_API_SENDERID,
												new NpPushController.ServerSendSuccess( pushInitSuccess ),
												new NpPushController.ServerSendError( pushInitError ) );
				}
				// Auto save is tried outside tutorials.
				Singleton<CloudDataManager>.Instance.TryAutoSave();
			}
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			get { return true; }
		}
	}

	/// <summary>
	/// 2回目ガチャへの遷移
	/// </summary>
	protected class OpeningSecondGacha : IOpening
	{
		public OpeningSecondGacha( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			// Changing screen leaves IsFinish false, so the opening stops here.
			if( TutorialManager.NeedSecondGacha() )
			{
				TutorialManager.NeedSecondGachaPlay = true;
				UIManager.ChangeScreen( "ScreenGachaTop", null );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// CMガチャへの遷移
	/// </summary>
	protected class OpeningCmGacha : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningCmGacha( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// The gacha list request ends in SuccessGoToCmGacha. IsFinish stays false on this
			// path.
			if( TutorialManager.NeedCmGacha() )
			{
				APIAgent.Instance.Access( APIAccessId.ID.GACHA_GET_LIST, Screen, "SuccessGoToCmGacha", "FaildRetryGachaList", null, true );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// ミニガチャへの遷移
	/// </summary>
	protected class OpeningMiniGacha : IOpening
	{
		public OpeningMiniGacha( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			// A minigacha of the right type changes screen; otherwise the step finishes.
			int gachaIndex = masterDataManager.Instance.gachaData.GetDefaultIndex( GachaData.GachaCategory.MiniFree, true );
			if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( gachaIndex ) &&
				masterDataManager.Instance.gachaData.gachaLists[ gachaIndex ].GachaType == GachaData.GachaCategory.MiniFree )
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add( "GachaIndex", gachaIndex );
				UIManager.ChangeScreen( "ScreenGachaTop", data );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// 70ガチャのお知らせ表示
	/// </summary>
	protected class OpeningCm70Gacha : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningCm70Gacha( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// The 70-gacha notice shows with the priority notices when it exists.
			if( Screen.IsForceAlertPriority() &&
				null != masterDataManager.Instance.userEtcData.GetInformation( masterDataManager.Instance.cm70GachaInfoId ) )
			{
				Screen.StartCoroutine( Screen.OpenForceInformationPriority( () => { IsFinish = true; } ) );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// 記念ガチャへの遷移
	/// </summary>
	protected class OpeningAnniversaryGacha : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningAnniversaryGacha( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Goes to the free anniversary gacha when needed.
			if( Screen.NeedTransitionAnniversaryGacha() )
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add( "GachaIndex", masterDataManager.Instance.gachaData.GetDefaultIndex( GachaData.GachaCategory.AnniversaryFree, true ) );
				UIManager.ChangeScreen( "ScreenGachaTop", data );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// 強制ガチャへの遷移
	/// </summary>
	protected class OpeningForceGacha : IOpening
	{
		public OpeningForceGacha( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			// A non-negative force index changes screen.
			int gachaIndex = masterDataManager.Instance.gachaData.GetForceGachaIndex();
			if( gachaIndex >= 0 )
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add( "GachaIndex", gachaIndex );
				UIManager.ChangeScreen( "ScreenGachaTop", data );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// 無料レアガチャへの遷移
	/// </summary>
	protected class OpeningOtherGacha : IOpening
	{
		public OpeningOtherGacha( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			int gachaIndex = masterDataManager.Instance.gachaData.GetDefaultIndexFree( GachaData.GachaCategory.Rare );
			// Needs a free rare gacha whose ten-pull price is 0.
			if( gachaIndex >= 0 &&
				masterDataManager.Instance.gachaData.gachaLists[ gachaIndex ].GachaType == GachaData.GachaCategory.Rare &&
				masterDataManager.Instance.gachaData.gachaLists[ gachaIndex ].Free > 0 &&
				masterDataManager.Instance.gachaData.gachaLists[ gachaIndex ].Price10 == 0 )
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add( "GachaIndex", gachaIndex );
				UIManager.ChangeScreen( "ScreenGachaTop", data );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// ログインスタンプシートの表示
	/// </summary>
	protected class OpeningForceStampSheet : IOpening
	{
		public OpeningForceStampSheet( ScreenWorldMap screen )
		{
		}

		public void Initialize()
		{
			// Stamp sheets are shown one by one.
			if( null != masterDataManager.Instance.stampBonus )
			{
				DispStampBonus( 1 );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }

		private void DispStampBonus( int sheetIndex )
		{
			// Index is 1-based. Example: 2 sheets show index 1, then 2; index 3 exceeds the total
			// and finishes.
			if( masterDataManager.Instance.stampBonus.totalSheetNum >= sheetIndex )
			{
				string stampSheetId = masterDataManager.Instance.stampBonus.stampSheetIds[ sheetIndex - 1 ];
				if( masterDataManager.Instance.stampBonus.loginStampData[ stampSheetId ].isDisp )
				{
					Dictionary<string, object> data = new Dictionary<string, object>();
					data.Add( "isGetMode", true );
					data.Add( "stampSheetId", stampSheetId );
					UIManager.ShowModal( "PopupStampInfo", data, (Dictionary<string, object> x) => {
						// The next sheet shows after this one closes.
						DispStampBonus( ++sheetIndex );
					} );
				}
				else
				{
					DispStampBonus( ++sheetIndex );
				}
			}
			else
			{
				IsFinish = true;
			}
		}
	}

	/// <summary>
	/// 優先度付き強制お知らせの表示
	/// </summary>
	protected class OpeningForceInfo : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningForceInfo( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Priority notices show one after another before finishing.
			if( Screen.IsForceAlertPriority() )
			{
				Screen.StartCoroutine( Screen.OpenForceInformationPriority( () => { IsFinish = true; } ) );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// お知らせ一覧の表示
	/// </summary>
	protected class OpeningInfoList : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningInfoList( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		/// <summary>
		/// 今日すでに表示したか
		/// </summary>
		private bool IsTodayDisplay
		{
			// The stored value is a yyyyMMdd integer; equality means already shown today.
			get { return TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.NEWS_LIST_LAST_DISPLAY ) == TodayFormat; }
			set
			{
				if( value )
				{
					TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.NEWS_LIST_LAST_DISPLAY, TodayFormat );
					TeldevoPrefs.Save();
				}
			}
		}

		/// <summary>
		/// 今日の日付（yyyyMMdd）
		/// </summary>
		private int TodayFormat
		{
			get
			{
				int today = 0;
				// A parse failure leaves 0.
				int.TryParse( UIUtil.LocalNowDateTime.ToString( "yyyyMMdd" ), out today );
				return today;
			}
		}

		public void Initialize()
		{
			// Shows when forced, or daily and not yet shown today.
			if( masterDataManager.Instance.userEtcData.IsForceInfoList ||
				( masterDataManager.Instance.userEtcData.IsDailyForce && !IsTodayDisplay ) )
			{
				// Marked before opening, so a crash does not repeat it the same day.
				IsTodayDisplay = true;
				Screen.OpenInformationPopup( () => { IsFinish = true; } );
			}
			else
			{
				IsFinish = true;
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}

	/// <summary>
	/// オープニング終了
	/// </summary>
	protected class OpeningFinish : IOpening
	{
		private ScreenWorldMap Screen;

		public OpeningFinish( ScreenWorldMap screen )
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// The finish hook runs once.
			Screen.OnOpeningFinish();
		}

		public void Update()
		{
		}

		public bool IsFinish
		{
			get { return true; }
		}
	}

	#endregion
}
