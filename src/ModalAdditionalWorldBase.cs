/*
 * Builds the base window for a modal that lists the stages of one layer of an additional world,
 * chosen by the EventId in the window data, and then plays a queue of opening effects over that
 * list. Subclasses supply the gate, layer and stage dictionaries, the texts, the fade settings and
 * the list-part type. Initialize checks that the current gate, layer and stage list exist, builds
 * the UI, and turns StatusList into IOpening objects. Each frame only the head of that queue runs,
 * and it is removed once it reports IsFinish, so the effects play strictly in order.
 * IsButtonPressed is a shared lock that tap handlers and list rows read and set so that only one
 * popup opens at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ModalAdditionalWorldBase<
	G, // この追加ワールドのゲートタイプ
	L, // この追加ワールドのレイヤータイプ
	S // この追加ワールドのステージタイプ
> : UIWindow
	where G : AdditionalWorldGateInfo
	where L : AdditionalWorldLayerInfo 
	where S : AdditionalWorldStageInfo	
{
	/// <summary>
	/// 各モーダルの紐づく追加ワールドのタイプ
	/// </summary>
	protected abstract AdditionalWorldUtil.EventType EventType { get; }

	/// <summary>
	/// 各モーダルの詳細リストタイプ
	/// </summary>
	protected abstract int ListType { get; }

	/// <summary>
	/// 各モーダルのゲート情報
	/// </summary>
	protected abstract Dictionary<int, G> GateDic { get; }

	/// <summary>
	/// 各モーダルのレイヤー情報
	/// </summary>
	protected abstract Dictionary<int, Dictionary<int, L>> LayerDic { get; }

	/// <summary>
	/// 各モーダルのステージ情報
	/// </summary>
	protected abstract Dictionary<int, Dictionary<int, List<S>>> StageDic { get; }

	/// <summary>
	/// 各モーダルのレイヤー一覧のタイトル
	/// </summary>
	protected abstract string LayerListTitle { get; }

	/// <summary>
	/// 各モーダルの演出リスト
	/// </summary>
	protected abstract List<OpeningStatus> StatusList { get; }

	/// <summary>
	/// 各モーダルの詳細ヘルプURL
	/// </summary>
	protected abstract string HelpUrl { get; }

	/// <summary>
	/// 各モーダルの詳細ヘルプTitle
	/// </summary>
	protected abstract string HelpTitle { get; }

	/// <summary>
	/// 各モーダルの閉じるフェードタイプ
	/// </summary>
	protected abstract OverlayUndergroundfade.FADETYPE FadeType { get; }

	/// <summary>
	/// 各モーダルの閉じるフェードカラー（フェードタイプがColorの場合のみ使用）
	/// </summary>
	protected abstract Color FadeColor { get; }

	/// <summary>
	/// Serialized scene references. LayerObject and LayerLabel are shown only when the event has
	/// more than one layer; see SetupLayer.
	/// </summary>
	[SerializeField]
	[Header("For Common")]
	protected GameObject LayerObject;

	[SerializeField]
	private UILabel LayerLabel;

	[SerializeField]
	private GameObject ListButton;

	[SerializeField]
	private UIPanel BgPanel;

	[SerializeField]
	private ScrollViewSystem ViewSystem;

	[SerializeField]
	private UIScrollView Scroll;

	/// <summary>
	/// Slider is the value OpeningScroll animates to move the stage list.
	/// </summary>
	[SerializeField]
	protected UISlider Slider;

	[SerializeField]
	private UIPanel ButtonPanel;
	
	/// <summary>
	/// Shared tap lock. OnTapHelp and OnTapList return early while it is true, and popup close
	/// callbacks reset it. List rows get a getter and a setter for it through their init data, so
	/// they share this same flag. OpeningFinish holds it from the moment the queue is built until
	/// the queue reaches its end.
	/// </summary>
	protected bool IsButtonPressed;

	/// <summary>
	/// Queue of effects, consumed from index 0 by UpdateOpening. It stays null if Initialize bails
	/// out early. OnTapList replaces it with a new Scroll and Finish queue after a layer change.
	/// </summary>
	private List<IOpening> OpeningList;

	protected Texture m_confirmBackground;
	private Header _HeaderInstance;

	protected Dictionary<string, Color> _AttributeColor;

	/// <summary>
	/// Per-layer cache of the current stage's index, keyed by LayerId. A missing key means the
	/// index has not been computed yet.
	/// </summary>
	private Dictionary<int, int?> _NowStageIndexDic = new Dictionary<int, int?>();
	/// <summary>
	/// Per-layer cache of the newly playable stage's index, keyed by LayerId, with -1 meaning none.
	/// </summary>
	private Dictionary<int, int?> _ReleaseStageIndexDic = new Dictionary<int, int?>();
	/// <summary>
	/// Static and keyed by EventId, so the selected layer survives closing and reopening the modal.
	/// C# keeps a separate copy of this static for each closed generic type G, L, S.
	/// </summary>
	private static Dictionary<int, int?> _LayerIdDic = new Dictionary<int, int?>();

	/// <summary>
	/// ステータスによるUI反応の差分
	/// </summary>
	protected enum OpeningStatus
	{
		Wait, // 何もしない
		Scroll,	// スクロールバーを動かす
		Release, // 新プレイアブルステージのみ開放演出
		FirstSubTuto,	// 地下初回ステップアップチュートリアル
		FirstClearSubTuto, // 地下初回クリアチュートリアル
		SecondSubTuto, // 地下2層目解禁チュートリアル
		CollaboFirstSubTuto, // コラボsp初回ステップアップチュートリアル
		CollaboSecondSubTuto, // コラボsp2層目解禁チュートリアル
		Help, // 地下ヘルプ
		CollaboHelp, // コラボヘルプ
		/// <summary>
		/// OnTapList's queue ends with Finish. CreateIOpening also falls back to an OpeningFinish
		/// for any status missing from the factory.
		/// </summary>
		Finish, // 全て終了
	}

	/// <summary>
	/// 演出用クラス
	/// </summary>
	private interface IOpening
	{
		OpeningStatus Status { get; }
		bool IsFinish { get; }

		/// <summary>
		/// Called once per frame, and only while this object is at the head of the queue.
		/// UpdateOpening reads IsFinish right after every Update call, so IsFinish getters also run
		/// every frame.
		/// </summary>
		void Update();
	}

	/// <summary>
	/// Maps each status to a constructor. CreateIOpeningList invokes all of them when the queue is
	/// built, so every constructor's checks (tutorial flags, stage state, pooled rows) are
	/// evaluated at that moment, not when the effect reaches the head of the queue.
	/// </summary>
	private static readonly Dictionary<
		OpeningStatus,
		Func<ModalAdditionalWorldBase<G, L, S>, IOpening>
	> OpeningFactoryDic = new Dictionary<
		OpeningStatus,
		Func<ModalAdditionalWorldBase<G, L, S>, IOpening>
	>() {
		{ OpeningStatus.Wait, x => new OpeningWait(x) },
		{ OpeningStatus.Release, x => new OpeningRelease(x) },
		{ OpeningStatus.Scroll, x => new OpeningScroll(x) },
		{ OpeningStatus.FirstSubTuto, x => new OpeningFirstSubTuto(x) },
		{ OpeningStatus.FirstClearSubTuto, x => new OpeningFirstClearSubTuto(x) },
		{ OpeningStatus.SecondSubTuto, x => new OpeningSecondSubTuto(x) },
		{ OpeningStatus.CollaboFirstSubTuto, x => new OpeningCollaboFirstSubTuto(x) },
		{ OpeningStatus.CollaboSecondSubTuto, x => new OpeningCollaboSecondSubTuto(x) },
		{ OpeningStatus.Help, x => new OpeningHelp(x) },
		{ OpeningStatus.CollaboHelp, x => new OpeningCollaboHelp(x) },
		{ OpeningStatus.Finish, x => new OpeningFinish(x) },
	};

	/// <summary>
	/// 演出用抽象クラス
	/// </summary>
	private abstract class AbstractOpening : IOpening
	{
		/// <summary>
		/// The modal this effect animates; subclasses read its slider, view system and stage index
		/// through it.
		/// </summary>
		protected ModalAdditionalWorldBase<G, L, S> m_Modal;
		/// <summary>
		/// Seconds elapsed, accumulated from Time.deltaTime in Update.
		/// </summary>
		protected float Timer = 0f;

		public abstract OpeningStatus Status { get; }
		public AbstractOpening(ModalAdditionalWorldBase<G, L, S> modal) {
			m_Modal = modal;
		}

		/// <summary>
		/// Elapsed fraction in the range 0 to 1. For example, with TotalTime 1 and Timer 0.25 it is
		/// 0.25. A TotalTime of zero yields 1 instead of dividing by zero.
		/// </summary>
		protected float Progress
		{
			get { return TotalTime == 0f ? 1f : Mathf.Clamp01(Timer / TotalTime); }
		}
		public void Update()
		{
			// The timer advances before the action runs, so the action sees non-zero progress even
			// on its first frame.
			Timer += Time.deltaTime;
			if (UpdateAction == null) { return; }
			UpdateAction.Invoke();
		}
		/// <summary>
		/// By default the effect is finished once elapsed time reaches TotalTime; OpeningScroll
		/// adds an early exit.
		/// </summary>
		public virtual bool IsFinish { get { return Timer >= TotalTime; } }

		public abstract float TotalTime { get; }
		public abstract Action UpdateAction { get; }
	}

	/// <summary>
	/// Waitのときに何もしないクラス
	/// </summary>
	private class OpeningWait : IOpening
	{
		/// <summary>
		/// Ignores the modal. It finishes as soon as the "OverlayUndergroundfade" overlay is no
		/// longer active, which holds back every later effect until the fade has ended.
		/// </summary>
		public OpeningWait(ModalAdditionalWorldBase<G, L, S> modal) { }
		public OpeningStatus Status { get { return OpeningStatus.Finish; } }
		public bool IsFinish { get { return !UIManager.IsActiveOverlay("OverlayUndergroundfade"); } }
		public void Update() { }
	}

	/// <summary>
	/// Scrollのときの挙動クラス
	/// </summary>
	private class OpeningScroll : AbstractOpening
	{
		private const float StartValue = 0f;
		/// <summary>
		/// Cached target value. It stays null until the pooled rows exist, so EndValue keeps
		/// retrying until then.
		/// </summary>
		private float? _EndValue = null;

		public OpeningScroll(ModalAdditionalWorldBase<G, L, S> modal) : base(modal) { }

		/// <summary>
		/// Slider target that brings the current stage row into view: NowStageIndex divided by
		/// (stage count minus the number of rows that fit), clamped to 0..1. Example: a panel 600
		/// high with clip softness 0 and rows 150 high fits 4 rows. With 10 stages and
		/// NowStageIndex 3 this gives 3/(10-4) = 0.5, and any index of 6 or more clamps to 1. Each
		/// early return gives 0 without caching.
		/// </summary>
		private float EndValue
		{
			get
			{
				if (m_Modal == null) { return 0f; }
				if (m_Modal.StageInfoList == null) { return 0f; }
				if (_EndValue == null)
				{
					if (m_Modal == null) { return 0f; }
					ScrollViewSystem viewSystem = m_Modal.ViewSystem;
					if (viewSystem == null) { return 0f; }
					if (viewSystem.ObjectList == null) { return 0f; }
					if (viewSystem.ObjectList.Count == 0) { return 0f; }
					ScrollViewSystem.PoolObject part = viewSystem.ObjectList[0];
					// Row height is taken from the first pooled row's "List_space" widget and is
					// then used for every row.
					ListPartAdditionalWorldBase<G, L, S> baseComponent = part.MyGameObject.GetComponent<ListPartAdditionalWorldBase<G, L, S>>();
					float widgetHeight = 
						baseComponent.transform.FindChild("List_space").GetComponent<UIWidget>().height;
					// Visible height of the list: the clipped panel height minus its soft-clip
					// margin.
					float boxHeight = 
						viewSystem.ScrollView.panel.height - viewSystem.ScrollView.panel.clipSoftness.y;
					float showStageNum = boxHeight / widgetHeight;
					_EndValue = Mathf.Clamp01((float)m_Modal.NowStageIndex / (m_Modal.StageInfoList.Count - showStageNum));
				}
				return _EndValue ?? 0f;
			}
		}

		/// <summary>
		/// Write-only wrapper that skips the write when the modal or its slider is null.
		/// </summary>
		private float SliderValue
		{
			set
			{
				if (m_Modal == null) { return; }
				if (m_Modal.Slider == null) { return; }
				m_Modal.Slider.value = value;
			}
		}

		private UIUtil.Easing Easing
		{
			get { return UIUtil.Easing.EaseOutCubic; }
		}
		private float CurrentSliderValue
		{
			// Eases from 0 to EndValue with EaseOutCubic over Progress, so the list moves fast at
			// first and settles at the target.
			get { return UIUtil.Ease(Easing, StartValue, EndValue, Progress); }
		}

		public override OpeningStatus Status { get { return OpeningStatus.Scroll; } }
		/// <summary>
		/// Ends at once when the target equals the start value 0, for example when the current
		/// stage is the first one or no rows exist. Otherwise it ends after TotalTime, which is one
		/// second.
		/// </summary>
		public override bool IsFinish { get { return EndValue == StartValue || base.IsFinish; } }
		public override float TotalTime { get { return 1f; } }
		public override Action UpdateAction
		{
			get { return UpdateSlider; }
		}

		private Action UpdateSlider
		{
			get
			{
				// A new closure on each read; it writes the eased value to the slider once per
				// frame.
				return () => { SliderValue = CurrentSliderValue; };
			}
		}
	}

	/// <summary>
	/// 新ステージ解放演出クラス
	/// </summary>
	private class OpeningRelease : IOpening
	{
		private ModalAdditionalWorldBase<G, L, S> m_Modal;

		private ListPartAdditionalWorldBase<G, L, S> Part;

		private bool IsStart = false;

		/// <summary>
		/// Takes the pooled row at NowStageIndex. If the pool has no such row, Part stays null and
		/// IsFinish is true immediately. Otherwise it sets ReleaseStageIndex to -1, whose setter
		/// clears the saved first-clear stage id. This runs after SetupScrollView has already
		/// passed IsRelease to the rows, so the current rows keep the flag while later builds do
		/// not.
		/// </summary>
		public OpeningRelease(ModalAdditionalWorldBase<G, L, S> modal)
		{
			m_Modal = modal;
			if (m_Modal == null) { return; }
			if (m_Modal.ViewSystem == null) { return; }
			if (m_Modal.ViewSystem.ObjectList == null) { return; }
			if (m_Modal.ViewSystem.ObjectList.Count <= m_Modal.NowStageIndex) { return; }
			ScrollViewSystem.PoolObject part = m_Modal.ViewSystem.ObjectList[m_Modal.NowStageIndex];
			Part = part.MyGameObject.GetComponent<ListPartAdditionalWorldBase<G, L, S>>();
			m_Modal.ReleaseStageIndex = -1;
		}

		public OpeningStatus Status { get { return OpeningStatus.Release; } }
		/// <summary>
		/// Finished when there is no row to animate, or once that row's animation has stopped.
		/// </summary>
		public bool IsFinish { get { return Part != null ? !Part.IsPlayAnimation : true; } }
		public void Update()
		{
			// Starts the row animation only once, on the first Update call.
			if (!IsStart && Part != null)
			{
				Part.PlayAnimation();
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// 初回プレイアブルステージバトル直後チュートリアル演出クラス
	/// </summary>
	private class OpeningFirstSubTuto : IOpening
	{
		/// <summary>
		/// Same shape as the other tutorial effects. NeedSubTuto is fixed when the object is
		/// constructed. The first Update shows "PopupSlideHelp" once, and that popup's close
		/// callback saves the tutorial step, which makes IsFinish true.
		/// </summary>
		private bool NeedSubTuto;
		private bool IsStart = false;
		public OpeningFirstSubTuto(ModalAdditionalWorldBase<G, L, S> modal)
		{
			// Needed only while the UndergroundFirst tutorial step is not yet recorded.
			NeedSubTuto = !IsSubTutoFinish;
		}

		public OpeningStatus Status { get { return OpeningStatus.FirstSubTuto; } }
		public bool IsSubTutoFinish
		{
			get { return AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundFirst); }
			// Setting true saves the step through the tutorial manager; setting false does
			// nothing.
			set { if (value) { AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundFirst); } }
		}
		public bool IsFinish { get { return !NeedSubTuto || IsSubTutoFinish; } }
		public void Update()
		{
			if (NeedSubTuto && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("ParamList", AdditionalWorldUtil.FirstSubTutoParam);
				UIManager.ShowModal("PopupSlideHelp", initialDataDictionary,
					x => { IsSubTutoFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// 初回プレイアブルステージクリア直後チュートリアル演出クラス
	/// </summary>
	private class OpeningFirstClearSubTuto : IOpening
	{
		private bool NeedSubTuto;
		private bool IsStart = false;
		/// <summary>
		/// Needed only when the last stage of layer 1 for this EventId is cleared and the
		/// UndergroundFirstClear step is not recorded. Any missing level of StageDic returns early,
		/// leaving NeedSubTuto false so the effect finishes immediately.
		/// </summary>
		public OpeningFirstClearSubTuto(ModalAdditionalWorldBase<G, L, S> modal)
		{
			if(modal == null) { return; }
			int eventId = modal.EventId;
			if (modal.StageDic == null) { return; }
			if (!modal.StageDic.ContainsKey(eventId)) { return; }
			if (modal.StageDic[eventId] == null) { return; }
			if (!modal.StageDic[eventId].ContainsKey(1)) { return; }
			if (modal.StageDic[eventId][1] == null) { return; }
			if (modal.StageDic[eventId][1].Count == 0) { return; }
			NeedSubTuto =
				!IsSubTutoFinish &&
				modal.StageDic[eventId][1][modal.StageDic[eventId][1].Count - 1].IsCleared;
		}

		public OpeningStatus Status { get { return OpeningStatus.FirstClearSubTuto; } }
		public bool IsSubTutoFinish
		{
			get { return AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundFirstClear); }
			set { if (value) { AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundFirstClear); } }
		}
		public bool IsFinish { get { return !NeedSubTuto || IsSubTutoFinish; } }
		public void Update()
		{
			if (NeedSubTuto && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("ParamList", AdditionalWorldUtil.FirstClearSubTutoParam);
				UIManager.ShowModal("PopupSlideHelp", initialDataDictionary,
					x => { IsSubTutoFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// 2層目開放後チュートリアル演出クラス
	/// </summary>
	private class OpeningSecondSubTuto : IOpening
	{
		private bool NeedSubTuto;
		private bool IsStart = false;
		/// <summary>
		/// Needed only when layer 2 of this EventId exists and is open and the UndergroundSecond
		/// step is not recorded. A missing layer leaves NeedSubTuto false.
		/// </summary>
		public OpeningSecondSubTuto(ModalAdditionalWorldBase<G, L, S> modal)
		{
			if (modal == null) { return; }
			int eventId = modal.EventId;
			if (modal.LayerDic == null) { return; }
			if (!modal.LayerDic.ContainsKey(eventId)) { return; }
			if (modal.LayerDic[eventId] == null) { return; }
			if (!modal.LayerDic[eventId].ContainsKey(2)) { return; }
			if (modal.LayerDic[eventId][2] == null) { return; }
			NeedSubTuto =
				!IsSubTutoFinish &&
				modal.LayerDic[eventId][2].IsOpen;
		}

		public OpeningStatus Status { get { return OpeningStatus.SecondSubTuto; } }
		public bool IsSubTutoFinish
		{
			get { return AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundSecond); }
			set { if (value) { AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundSecond); } }
		}
		public bool IsFinish { get { return !NeedSubTuto || IsSubTutoFinish; } }
		public void Update()
		{
			if (NeedSubTuto && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("ParamList", AdditionalWorldUtil.SecondSubTutoParam);
				UIManager.ShowModal("PopupSlideHelp", initialDataDictionary,
					x => { IsSubTutoFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// 地下初めて遷移時ヘルプ演出クラス
	/// </summary>
	private class OpeningHelp : IOpening
	{
		private bool NeedHelp;
		private bool IsStart = false;
		private ModalAdditionalWorldBase<G, L, S> m_Modal;
		/// <summary>
		/// On the first visit, opens "ModalWebWindow" with the subclass's HelpUrl and HelpTitle.
		/// Closing it records the UndergroundHelpDisp step.
		/// </summary>
		public OpeningHelp(ModalAdditionalWorldBase<G, L, S> modal)
		{
			m_Modal = modal;
			NeedHelp = !IsHelpFinish;
		}

		public OpeningStatus Status { get { return OpeningStatus.Help; } }

		public bool IsHelpFinish
		{
			get { return AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundHelpDisp); }
			set { if (value) { AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.UndergroundHelpDisp); } }
		}
		public bool IsFinish { get { return !NeedHelp || IsHelpFinish; } }
		public void Update()
		{
			if (NeedHelp && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("url", m_Modal.HelpUrl);
				initialDataDictionary.Add("title", m_Modal.HelpTitle);
				UIManager.ShowModal("ModalWebWindow", initialDataDictionary,
					x => { IsHelpFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// コラボspが遊べるときの初回ステップアップチュートリアル演出クラス
	/// </summary>
	private class OpeningCollaboFirstSubTuto : IOpening
	{
		private int EventId;
		private bool NeedSubTuto;
		private bool IsStart = false;
		/// <summary>
		/// Completion is stored as the EventId of the last event for which this tutorial was shown,
		/// so a new event with a different EventId shows it again. An EventId of 0 or less never
		/// shows it.
		/// </summary>
		public OpeningCollaboFirstSubTuto(ModalAdditionalWorldBase<G, L, S> modal)
		{
			EventId = modal.GateInfo.EventId;
			NeedSubTuto = !IsSubTutoFinish && EventId > 0;
		}

		public OpeningStatus Status { get { return OpeningStatus.CollaboFirstSubTuto; } }
		public bool IsSubTutoFinish
		{
			// True only when the saved id equals this effect's EventId.
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.COLLABO_SUBTUTO_EVENT_ID) == EventId; }
			// Saves the EventId and writes the preferences at once.
			set { if (value) { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.COLLABO_SUBTUTO_EVENT_ID, EventId); TeldevoPrefs.Save(); } }
		}
		public bool IsFinish { get { return !NeedSubTuto || IsSubTutoFinish; } }
		public void Update()
		{
			if (NeedSubTuto && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("ParamList", AdditionalWorldUtil.CollaboFirstSubTutoParam);
				UIManager.ShowModal("PopupSlideHelp", initialDataDictionary,
					x => { IsSubTutoFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// コラボが遊べるときのヘルプ演出クラス
	/// </summary>
	private class OpeningCollaboHelp : IOpening
	{
		private ModalAdditionalWorldBase<G, L, S> m_Modal;
		private int EventId;
		private bool NeedHelp;
		private bool IsStart = false;
		public OpeningCollaboHelp(ModalAdditionalWorldBase<G, L, S> modal)
		{
			m_Modal = modal;
			// Like OpeningCollaboFirstSubTuto, but it records completion under
			// COLLABO_HELP_EVENT_ID and opens the web help window.
			EventId = modal.GateInfo.EventId;
			NeedHelp = !IsHelpFinish && EventId > 0;
		}

		public OpeningStatus Status { get { return OpeningStatus.Help; } }

		public bool IsHelpFinish
		{
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.COLLABO_HELP_EVENT_ID) == EventId; }
			set { if (value) { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.COLLABO_HELP_EVENT_ID, EventId); TeldevoPrefs.Save(); } }
		}
		public bool IsFinish { get { return !NeedHelp || IsHelpFinish; } }
		public void Update()
		{
			if (NeedHelp && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("url", m_Modal.HelpUrl);
				initialDataDictionary.Add("title", m_Modal.HelpTitle);
				UIManager.ShowModal("ModalWebWindow", initialDataDictionary,
					x => { IsHelpFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// コラボspが解禁されたときの初回チュートリアル演出クラス
	/// </summary>
	private class OpeningCollaboSecondSubTuto : IOpening
	{
		private int EventId;
		private bool NeedSubTuto;
		private bool IsStart = false;
		/// <summary>
		/// Needed only when the gate reports IsLayerOpen. Otherwise EventId stays 0 and NeedSubTuto
		/// stays false, so the effect finishes immediately.
		/// </summary>
		public OpeningCollaboSecondSubTuto(ModalAdditionalWorldBase<G, L, S> modal)
		{
			if (modal == null) { return; }
			if (modal.GateInfo == null) { return; }
			if (!modal.GateInfo.IsLayerOpen) { return; }
			EventId = modal.GateInfo.EventId;
			NeedSubTuto = !IsSubTutoFinish && EventId > 0;
		}

		public OpeningStatus Status { get { return OpeningStatus.CollaboSecondSubTuto; } }
		public bool IsSubTutoFinish
		{
			// Compared against its own prefs key, separate from the first collabo tutorial's key.
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.COLLABO_SUBTUTO_SECOND_EVENT_ID) == EventId; }
			set { if (value) { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.COLLABO_SUBTUTO_SECOND_EVENT_ID, EventId); TeldevoPrefs.Save(); } }
		}
		public bool IsFinish { get { return !NeedSubTuto || IsSubTutoFinish; } }
		public void Update()
		{
			if (NeedSubTuto && !IsStart)
			{
				Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
				initialDataDictionary.Add("ParamList", AdditionalWorldUtil.CollaboSecondSubTutoParam);
				UIManager.ShowModal("PopupSlideHelp", initialDataDictionary,
					x => { IsSubTutoFinish = true; }, false);
				IsStart = true;
			}
		}
	}

	/// <summary>
	/// 演出が終了したことを表すクラス
	/// </summary>
	private class OpeningFinish : IOpening
	{
		private ModalAdditionalWorldBase<G, L, S> m_Modal;
		/// <summary>
		/// The constructor runs when the queue is built, so it locks taps from Initialize or from
		/// the layer-change callback onward. The IsFinish getter releases the lock the first time
		/// this object reaches the head of the queue, so taps stay blocked while every earlier
		/// effect plays.
		/// </summary>
		public OpeningFinish(ModalAdditionalWorldBase<G, L, S> modal)
		{
			m_Modal = modal;
			m_Modal.IsButtonPressed = true;
		}

		public OpeningStatus Status { get { return OpeningStatus.Finish; } }
		public bool IsFinish
		{
			get
			{
				m_Modal.IsButtonPressed = false;
				return true;
			}
		}
		public void Update() { return; }
	}

	/// <summary>
	/// UIWindow.Initialize()
	/// </summary>
	public sealed override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// Runs before base.Initialize; it only touches the header and BgPanel.
		SetupHeader();
		base.Initialize(data, cb);
		// GateInfo, LayerInfo and StageInfoList are read after base.Initialize. If any one is
		// missing, the modal fades back through OnBack and no queue is built, so UpdateOpening
		// does nothing.
		if (GateInfo == null || LayerInfo == null || StageInfoList == null)
		{
			OnBack();
			return;
		}
		SetupOnce();
		Setup();
		// Built after Setup because constructors such as OpeningScroll and OpeningRelease read the
		// stage list and pooled rows.
		OpeningList = CreateIOpeningList(StatusList);

		AddInit();
	}

	/// <summary>
	/// Runs every frame: first the head of the effect queue, then the subclass hook.
	/// </summary>
	private void Update()
	{
		UpdateOpening();
		OnUpdate();
	}
	/// <summary>
	/// Runs one effect per frame. An effect is removed in the same frame its IsFinish becomes true,
	/// so the next effect starts updating on the following frame.
	/// </summary>
	private void UpdateOpening()
	{
		if (OpeningList == null) { return; }
		if (OpeningList.Count == 0) { return; }
		IOpening opaning = OpeningList[0];
		opaning.Update();
		if (opaning.IsFinish) { OpeningList.RemoveAt(0); }
	}

	/// <summary>
	/// Called only from Initialize. Setup below is also re-run by OnTapList after a layer change.
	/// </summary>
	private void SetupOnce()
	{
		SetupBg();
		SetupListButton();
		SetupButtonPanel();
		SetupContainerCollider();
	}
	private void Setup()
	{
		SetupLayer();
		SetupScrollView();
	}

	protected virtual void SetupBg() { }
	/// <summary>
	/// Shows the layer name only when this event has more than one layer, the same test ListButton
	/// uses.
	/// </summary>
	private void SetupLayer()
	{
		if (CanLayerChange)
		{
			UIUtil.SetActive(LayerObject, true);
			UIUtil.SetActive(LayerLabel, true);
			UIUtil.SetText(LayerLabel, LayerInfo.LayerName);
		}
		else
		{
			UIUtil.SetActive(LayerObject, false);
			UIUtil.SetActive(LayerLabel, false);
		}
	}
	/// <summary>
	/// Rebuilds the stage rows for the current LayerId. Existing children of the scroll view are
	/// destroyed first, so a re-run after a layer change does not leave the previous layer's rows
	/// behind.
	/// </summary>
	private void SetupScrollView()
	{
		if (StageInfoList == null) { return; }
		if (ViewSystem == null) { return; }
		if (Scroll == null) { return; }
		// すでに生成されちゃってるステージリストあったら消す
		foreach (Transform child in Scroll.transform)
		{
			Destroy(child.gameObject);
		}
		ViewSystem.Init();
		if (ViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(ViewSystem.ScrollView.panel, 1);
			SetPanelDepthByParent(ViewSystem.BarContainerPanel, 1);
		}
		List<Dictionary<string, object>> initList = new List<Dictionary<string, object>>();
		for (int i = 0; i < StageInfoList.Count; i++)
		{
			// Each row receives the shared context and its own stage. NowStageInfo uses
			// NowStageIndex, which falls back to 0 when no stage matches. The button-lock lambdas
			// capture this window, so rows read and write the live flag. IsRelease is true for at
			// most the one row whose index equals ReleaseStageIndex, and for none when that value
			// is -1.
			Dictionary<string, object> initData = new Dictionary<string, object>() {
				{ "EventId", EventId },
				{ "AttributeId", AttributeId },
				{ "GateInfo", GateInfo },
				{ "LayerInfo", LayerInfo },
				{ "BeforeLayerInfo", BeforeLayerInfo },
				{ "StageInfo", StageInfoList[i] },
				{ "NowStageInfo", StageInfoList[NowStageIndex] },	// 最後に挑戦したステージ
				{ "IsButtonPressed", (Func<bool>)(() => IsButtonPressed ) },
				{ "SetButtonPressed", (Action<bool>)(x => IsButtonPressed = x ) },
				{ "IsRelease", i == ReleaseStageIndex ? true : false},
				{ "mapObject", this.GetData<MapObject>("mapObject", null) },
				{ "attributeColor", AttributeColor },
				{ "confirmBg", m_confirmBackground},
				{ "SetTexture", (Action<UITexture, string>)SetTexture },
				{ "GetTexture", (Func<string, Texture>)GetTexture }
			};
			// Row 0 has no BeforeStageInfo key at all, rather than a null value.
			if (i > 0) { initData.Add("BeforeStageInfo", StageInfoList[i-1]); }
			initList.Add(initData);
		}
		// The prefab name comes from ListPartName, so each subclass's EventType and ListType pick
		// the row prefab.
		ViewSystem.SetData(ListPartName, initList);
	}
	private void SetupButtonPanel()
	{
		// Passes 2, where the scroll view and bar panels get 1, so the buttons draw above the
		// list.
		SetPanelDepthByParent(ButtonPanel, 2);
	}
	private void SetupListButton()
	{
		UIUtil.SetActive(ListButton, CanLayerChange);
	}
	/// <summary>
	/// Does nothing at all when there is no WindowIndicator header. In that case BgPanel keeps its
	/// own depth and the tutorial halt is not changed.
	/// </summary>
	private void SetupHeader()
	{
		if (HeaderInstance == null) { return; }
		HeaderInstance.SetLeaderDarkenLevel(1);
		if (BgPanel != null)
		{
			BgPanel.depth = 6;
		}
		HeaderInstance.TutorialHalt(false);
	}
	/// <summary>
	/// Disables the BoxCollider on the "Collider" sibling under this window's parent; any missing
	/// link in that chain returns silently.
	/// </summary>
	private void SetupContainerCollider()
	{
		Transform tr = gameObject.transform.parent;
		if (tr == null) { return; }
		Transform colliderTransform = tr.FindChild("Collider");
		if (colliderTransform == null) { return; }
		GameObject collider = colliderTransform.gameObject;
		if (collider == null) { return; }
		BoxCollider boxCollider = collider.GetComponent<BoxCollider>();
		if (boxCollider == null) { return; }
		boxCollider.enabled = false;
	}

	/// <summary>
	/// Loads from the AssetManager.Underground set. It is handed to rows and to the layer list
	/// popup as a delegate.
	/// </summary>
	protected void SetTexture(UITexture uiTexture, string name)
	{
		this.SetTexture(uiTexture, AssetManager.Underground, name);
	}
	protected Texture GetTexture(string name)
	{
		return this.GetTexture(AssetManager.Underground, name);
	}

	/// <summary>
	/// Ignored while locked. The lock is released in the web window's close callback.
	/// </summary>
	public void OnTapHelp()
	{
		if (IsButtonPressed) { return; }
		IsButtonPressed = true;
		Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>();
		initialDataDictionary.Add("url", HelpUrl);
		initialDataDictionary.Add("title", HelpTitle);
		UIManager.ShowModal("ModalWebWindow", initialDataDictionary,
			x => { IsButtonPressed = false; }, false);
	}
	public void OnTapList()
	{
		if (IsButtonPressed) { return; }
		IsButtonPressed = true;
		// Runs when a layer is picked in the popup. It stores the new LayerId for this EventId,
		// rebuilds the label and rows, re-runs AddInit, and queues Scroll then Finish so the new
		// layer scrolls to its current stage.
		Action<int> SuccessAction = (newLayerId) =>
		{
			LayerId = newLayerId;
			Setup();
			AddInit();
			OpeningList = CreateIOpeningList(new List<OpeningStatus>() { OpeningStatus.Scroll, OpeningStatus.Finish });
		};

		// A Dictionary<int, L> cannot be passed as a Dictionary<int, AdditionalWorldLayerInfo>
		// because C# generic classes are invariant, so the entries are copied into a new
		// dictionary.
		Dictionary<int, AdditionalWorldLayerInfo> layerInfoDic = new Dictionary<int, AdditionalWorldLayerInfo>();
		foreach (KeyValuePair<int, L> layer in LayerDic[EventId])
		{
			layerInfoDic.Add(layer.Key, layer.Value);
		}

		Dictionary<string, object> LayerListDictionary = new Dictionary<string, object>() {
			{ "Title", LayerListTitle },
			{ "LayerId", LayerId },
			{ "LayerDic", layerInfoDic },
			{ "SetLayerId", SuccessAction },
			{ "IsCollaboSp",  GateInfo.ModalType == AdditionalWorldUtil.ModalType.CollaboSp},
			{ "SetTexture", (Action<UITexture, string>)SetTexture }
		};
		// The popup's close callback releases the tap lock.
		UIManager.ShowModal("PopupUndergroundList", LayerListDictionary,
			x => { IsButtonPressed = false; });
	}

	/// <summary>
	/// Shows the fade overlay. At the fade's apex, it invokes the "ReturnAction" from the window
	/// data if one was given, or else hides all modals. FadeColor is always passed, though the
	/// comment on FadeColor says only the Color fade type uses it.
	/// </summary>
	public void OnTapWorldMap(Action<Dictionary<string, object>> callback = null)
	{
		Action ReturnAction = () =>
		{
			Action _ReturnAction = this.GetData<Action>("ReturnAction", null);
			if (_ReturnAction != null) {
				_ReturnAction.Invoke();
			} else {
				UIManager.HideAllModals();
			}
		};
		Dictionary<string, object> initialDataDictionary = new Dictionary<string, object>() {
			{ "fadeType", FadeType },
			{ "apexAction", ReturnAction },
			{ "color", FadeColor },
		};
		UIManager.ShowOverlay("OverlayUndergroundfade", initialDataDictionary, callback);
	}
	/// <summary>
	/// Back navigation goes through the same fade as the world-map button.
	/// </summary>
	public override void OnBack() { OnTapWorldMap(); }

	/// <summary>
	/// Undoes the header darkening from SetupHeader. It reshows and refreshes the world map if it
	/// is loaded, reactivates ScreenWorldMap if that is current, and restarts the map BGM unless
	/// the next screen is a battle.
	/// </summary>
	public override void OnFinal()
	{
		if (HeaderInstance != null)
		{
			HeaderInstance.ResetLeaderDarkenLevel();
		}
		if (WorldMapManager.GetNowWorldMap() != null && 
               WorldMapManager.CheckAssetsNowMap() && 
               WorldMapManager.IsNowWorldMapLoaded())
        {
            UIUtil.SetActive(WorldMapManager.GetNowWorldMap(), true);
            WorldMapManager.GetNowWorldMap().RefreshObjets();
        }
		if (UIManager.CurrentScreen() != null && 
		    UIManager.CurrentScreen().Name == "ScreenWorldMap")
		{
			UIManager.CurrentScreen().gameObject.SetActive(true);
		}
		if (!UIManager.NextScreen().Equals("ScreenBattle")) {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_MAP, -1);	
		}
		base.OnFinal();
	}

	/// <summary>
	/// 各地下ごとの下処理をここに移す
	/// </summary>
	protected virtual void AddInit() { }
	/// <summary>
	/// 各地下ごとの上処理をここに移す
	/// </summary>
	protected virtual void OnUpdate() { }

	/// <summary>
	/// Keeps the order of statusList, which is the order UpdateOpening plays them.
	/// </summary>
	private List<IOpening> CreateIOpeningList(List<OpeningStatus> statusList)
	{
		List<IOpening> OpeningList = new List<IOpening>();
		foreach (OpeningStatus status in statusList)
		{
			OpeningList.Add(CreateIOpening(status));
		}
		return OpeningList;
	}
	/// <summary>
	/// A status missing from the factory becomes an OpeningFinish, which also takes the tap lock in
	/// its constructor.
	/// </summary>
	private IOpening CreateIOpening(OpeningStatus status)
	{
		if (!OpeningFactoryDic.ContainsKey(status))
		{
			return new OpeningFinish(this);
		}
		return OpeningFactoryDic[status].Invoke(this);
	}

	/// <summary>
	/// 現在の地下のイベントコード
	/// </summary>
	protected int EventId { get { return GetData<int>("EventId", 0); } }
	/// <summary>
	/// 現在の地下の属性のコード
	/// </summary>
	protected int AttributeId { get { return GetData<int>("AttributeId", 0); } }
	/// <summary>
	/// 現在の地下の現在のレイヤーコード
	/// </summary>
	protected virtual int LayerId
	{
		// On first read for an EventId, it seeds the value from the gate's NowLayerId, but only if
		// that layer exists in LayerDic. Example: NowLayerId 3 with layers 1 and 2 only leaves the
		// value unset, so this returns 1 and retries on the next read. Once set, the static store
		// keeps the value across modal instances.
		get
		{
			if (_LayerId == null && GateInfo != null)
			{
				int NewLayerId = GateInfo.NowLayerId;
				if (LayerDic.ContainsKey(EventId) &&
					LayerDic[EventId].ContainsKey(NewLayerId))
				{
					_LayerId = NewLayerId;
				}
			}
			return _LayerId ?? 1;
		}
		set { _LayerId = value; }
	}
	/// <summary>
	/// Stores the layer per EventId in the static _LayerIdDic.
	/// </summary>
	private int? _LayerId
	{
		get
		{
			if (!_LayerIdDic.ContainsKey(EventId))
			{
				return null;
			}
			return _LayerIdDic[EventId];
		}
		set
		{
			_LayerIdDic[EventId] = value;
		}
	}
	/// <summary>
	/// 現在の地下のゲート情報
	/// </summary>
	protected G GateInfo
	{
		// Null when there is no GateDic or no entry for this EventId.
		get
		{
			if (GateDic == null) { return null; }
			if(!GateDic.ContainsKey(EventId)) { return null; }
			return GateDic[EventId];
		}
	}
	/// <summary>
	/// 現在の地下の現在のレイヤー情報
	/// </summary>
	protected L LayerInfo
	{
		get
		{
			// Looks up the layer for the current EventId and LayerId, returning null at any
			// missing level.
			if (LayerDic == null) { return null; }
			if(!LayerDic.ContainsKey(EventId)) { return null; }
			if(LayerDic[EventId] == null) { return null; }
			if(!LayerDic[EventId].ContainsKey(LayerId)) { return null; }
			return LayerDic[EventId][LayerId];
		}
	}
	/// <summary>
	/// 現在の地下の現在のレイヤーの下のレイヤーの情報
	/// </summary>
	protected L BeforeLayerInfo
	{
		// The layer numbered one below the current one, so it is null on layer 1.
		get
		{
			if (LayerDic == null) { return null; }
			if (!LayerDic.ContainsKey(EventId)) { return null; }
			if (LayerDic[EventId] == null) { return null; }
			if (!LayerDic[EventId].ContainsKey(LayerId - 1)) { return null; }
			return LayerDic[EventId][LayerId-1];
		}
	}
	/// <summary>
	/// 現在の地下の現在のレイヤーのステージ情報のリスト
	/// </summary>
	protected List<S> StageInfoList
	{
		get
		{
			// Stages for the current EventId and LayerId. Initialize treats null here as a reason
			// to close.
			if (StageDic == null) { return null; }
			if (!StageDic.ContainsKey(EventId)) { return null; }
			if (StageDic[EventId] == null) { return null; }
			if (!StageDic[EventId].ContainsKey(LayerId)) { return null; }
			return StageDic[EventId][LayerId];
		}
	}
	/// <summary>
	/// 現在の地下の現在のレイヤーの、1つ下のレイヤー情報のステージのリスト
	/// </summary>
	protected List<S> BeforeStageInfoList
	{
		get
		{
			// Used by ReleaseStageIndex to check the last stage of the layer below.
			if (StageDic == null) { return null; }
			if (!StageDic.ContainsKey(EventId)) { return null; }
			if (StageDic[EventId] == null) { return null; }
			if (!StageDic[EventId].ContainsKey(LayerId - 1)) { return null; }
			return StageDic[EventId][LayerId - 1];
		}
	}

	/// <summary>
	/// 現在のステージリストの中における、進行中のステージのインデックス
	/// </summary>
	private int NowStageIndex
	{
		// Linear search for the first stage whose StageId equals LayerInfo.NowStageId, cached per
		// LayerId. Example: ids [101, 102, 103] with NowStageId 102 gives 1. When nothing matches,
		// nothing is cached and 0 is returned.
		get
		{
			if (_NowStageIndex == null && LayerInfo != null && StageInfoList != null)
			{
				for (int i = 0; i < StageInfoList.Count; i++)
				{
					if (StageInfoList[i] == null) { continue; }
					if (LayerInfo.NowStageId == StageInfoList[i].StageId)
					{
						_NowStageIndex = i;
						break;
					}
				}
			}
			return _NowStageIndex ?? 0;
		}
	}
	private int? _NowStageIndex
	{
		get
		{
			// Keyed by the current LayerId, so each layer keeps its own cached index.
			if (!_NowStageIndexDic.ContainsKey(LayerId)) { return null; }
			return _NowStageIndexDic[LayerId];
		}
		set
		{
			_NowStageIndexDic[LayerId] = value;
		}
	}
	/// <summary>
	/// 現在のステージリストの中における、プレイアブル状態になったばかりのステージのインデックス(ない時 = -1)
	/// </summary>
	private int ReleaseStageIndex
	{
		get
		{
            // Compares the saved first-clear stage id with the stage before the current one; 0
            // saved means no new release. Example: saved id 205, stage ids [204, 205, 206] and
            // NowStageIndex 2: StageInfoList[1] is 205, so the result is 2.
            if (_ReleaseStageIndex == null && StageInfoList != null && StageInfoList.Count >= NowStageIndex)
            {
                int itemId = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID);
                if (itemId == 0)
                {
                    _ReleaseStageIndex = -1;
                }
                else
                {
                    if (NowStageIndex == 0)
                    {
                        // At the first stage of a layer, Underground gates never report a release.
                        // Other event types compare against the last stage of the layer below.
                        if (GateInfo.EventType == AdditionalWorldUtil.EventType.Underground)
                        {
                            _ReleaseStageIndex = -1;
                        }
                        else if (BeforeStageInfoList != null && BeforeStageInfoList.Count > 0)
                        {
                            int id = BeforeStageInfoList[BeforeStageInfoList.Count - 1].StageId;
                            if (id == itemId)
                            {
                                _ReleaseStageIndex = NowStageIndex;
                            }
                            else
                            {
                                _ReleaseStageIndex = -1;
                            }
                        }
                        else
                        {
                            _ReleaseStageIndex = -1;
                        }
                    }
                    else
                    {
                        // If the ids do not match on this path, nothing is cached, so the getter
                        // returns -1 and evaluates again on the next read.
                        int id = StageInfoList[NowStageIndex - 1].StageId;
                        if (id == itemId)
                        {
                            _ReleaseStageIndex = NowStageIndex;
                        }
                        else
                        {
                            id = -1;
                        }
                    }
                }
            }
            return _ReleaseStageIndex ?? -1;
		}
		// Any negative value also clears the saved first-clear id to 0 and saves preferences, so
		// the release is not offered again.
		set
		{
			_ReleaseStageIndex = value;
            if (value < 0)
            {
                TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, 0);
                TeldevoPrefs.Save();
            }
        }
	}
	private int? _ReleaseStageIndex
	{
		get
		{
			// Keyed by the current LayerId, like the now-stage cache.
			if (!_ReleaseStageIndexDic.ContainsKey(LayerId)) { return null; }
			return _ReleaseStageIndexDic[LayerId];
		}
		set
		{
			_ReleaseStageIndexDic[LayerId] = value;
		}
	}

	/// <summary>
	/// リストボタンタップしてレイヤー変えられるかどうか
	/// </summary>
	protected bool CanLayerChange
	{
		// True only when this event has more than one layer. It controls both the layer label and
		// the list button.
		get
		{
			if (LayerDic == null) { return false; }
			if (!LayerDic.ContainsKey(EventId)) { return false; }
			if (LayerDic[EventId] == null) { return false; }
			return LayerDic[EventId].Count > 1;
		}
	}

	protected WorldQuestData WorldData { get { return masterDataManager.Instance.worldQuestData; } }

	/// <summary>
	/// Passed to every row as "attributeColor". Subclasses may override it or fill _AttributeColor.
	/// </summary>
	protected virtual Dictionary<string, Color> AttributeColor { get { return this._AttributeColor; } }

	protected Header HeaderInstance
	{
		// Looked up lazily from the WindowIndicator window and cached once found. Until then, each
		// access tries the lookup again.
		get
		{
			if (_HeaderInstance == null)
			{
				WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
				if (window != null)
				{
					_HeaderInstance = window.header;
				}
			}
			return _HeaderInstance;
		}
	}
	/// <summary>
	/// Prefab name for the list rows, derived from the subclass's EventType and ListType.
	/// </summary>
	private string ListPartName { get { return AdditionalWorldUtil.GetListPartPrefabName(EventType, ListType); } }
}
