/*
 * Shows a modal calendar of championship schedule days, one day widget per date in the range of a
 * selected event period, along with stamp reward progress. Initialize may first show a help page,
 * then FirstInit resets the UI in PreSet and calls SetUpDate, which either builds the grid at once
 * through SetupCalendar or fetches the schedule and builds it in APISuccess. The next and previous
 * handlers change m_CurrentTypeCount and run SetUpDate again. m_lock is held while a request is
 * pending, and it blocks navigation, reward and help taps, and Hide. Player prefs record the help,
 * the tutorial and the segment whose stamp animation was already shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ModalChampionshipCalendar : UIWindow {

	/// <summary>
	/// Layout values applied by PreSet only in the SHOW_STAMP view: the background height and the y
	/// positions of the background and inlay.
	/// </summary>
	private const int m_StampBGSize = 815;
	private const int m_StampBGPosY = 75;
	private const int m_InlayPosY = 290;
	/// <summary>
	/// Maximum distance, in type counts, from the current event's typeCnt. For example, with
	/// typeCnt 5, IsNextLimit is true at 6 and IsPreviousLimit is true at 4, so navigation stays
	/// within 4..6.
	/// </summary>
	private const int RANGE_LIMIT = 1;
	
	[SerializeField]
	private GameObject m_GridContainer;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIWidget m_BG;

	[SerializeField]
	private GameObject m_NextMonthObj;

	[SerializeField]
	private GameObject m_PreviousMonthObj;

	[SerializeField]
	private GameObject m_RewardItemContainer;

	[SerializeField]
	private UILabel m_GetItemStampNumLabel1;

	[SerializeField]
	private UILabel m_GetItemStampNumLabel2;

	[SerializeField]
	private UILabel m_NowStampNumLabel;

	[SerializeField]
	private GameObject[] m_stampObjs;

	[SerializeField]
	private UITexture m_StampBG;

	[SerializeField]
	private UITexture m_StampRibbonTex;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_coutionLabel;

	[SerializeField]
	private BoxCollider m_SkipCollider;

	[SerializeField]
	private GameObject m_InlayObj;

	[SerializeField]
	private GameObject m_StampBnrContainer;

	[SerializeField]
	private GameObject m_HelpButtonObj;

	/// <summary>
	/// Day widgets in grid order. The list only grows: later months reuse entries by index, and
	/// surplus entries are cleared with a null record.
	/// </summary>
	private List<ListPartChampionshipCalendar> m_DayList;

	private DateTime StartDate;

	private DateTime EndDate;

	/// <summary>
	/// Whether the stamp animation was already recorded for today's segment. FirstInit sets it from
	/// prefs before PreSet writes the pref, so writing the pref does not suppress the stamp in this
	/// session.
	/// </summary>
	private bool IsShowStampToday = true;
	private bool m_lock;
	private int m_CurrentTypeCount = -1;
	/// <summary>
	/// -1 means the stamp count and reward panel have not been filled yet. SetupCalendar does this
	/// once, on the first build.
	/// </summary>
	private int m_NowStampNum = -1;

	/// <summary>
	/// Indexed with !allGet, so "PVP_stamp_bg" is used while rewards remain and "PVP_stamp_bg_2"
	/// once all are taken.
	/// </summary>
	private readonly Dictionary<bool, string> m_BnrNameDic = new Dictionary<bool, string> (){
		{ false, "PVP_stamp_bg_2" },
		{ true, "PVP_stamp_bg" }
	};

	ChampionshipScheduleInfo ScheduleInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo> (APIAccessForChampionship.ManagementKey.SCHEDULE); } }
	ChampionshipScheduleRecord TodaySchedule { get { return ScheduleInfo == null ? null : ScheduleInfo.TodaySchedule; } }
	/// <summary>
	/// True when there is no today schedule, or when today's date lies within StartDate..EndDate
	/// inclusive.
	/// </summary>
	bool IsThisMonth { get { return TodaySchedule == null ? true : (StartDate <= (UIUtil.ConvertUnixTimeToLocalDateTime(TodaySchedule.Date)) && (UIUtil.ConvertUnixTimeToLocalDateTime(TodaySchedule.Date)) <= EndDate); } }
	/// <summary>
	/// Today counts as won only when the stored win pref equals today's SegmentId.
	/// </summary>
	bool IsWinToday {
		get {
			if (TodaySchedule == null) {
				return false;
			}
			string writeDate = TeldevoPrefs.GetData(TeldevoPrefs.GKEY.CHAMPIONSHIP_WIN_DATE) as string;
			return string.IsNullOrEmpty(writeDate) ? false : writeDate.Equals(TodaySchedule.SegmentId);
		}
	}
	/// <summary>
	/// True only if the calendar info is still SHOW_NOT_YET, today is won, and the stamp animation
	/// has not yet been recorded for this segment.
	/// </summary>
	bool ShowStampInNormalCalendar { get { return CalendarReward != null ? CalendarReward.CalendarAnimState == ChampionshipCalendarInfo.AnimationShowState.SHOW_NOT_YET && IsWinToday && !IsShowStampToday : false; } }
	/// <summary>
	/// Priority: "recentDate" from the window data first, then today in the normal view when a
	/// stamp is pending. Otherwise it returns default(DateTime), 1 Jan of year 1.
	/// </summary>
	DateTime GetStampDate {
		get {
			if (m_data != null && m_data.ContainsKey ("recentDate")) {
				return UIUtil.GetData (m_data, "recentDate", new DateTime ());
			}
			if (m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR && ShowStampInNormalCalendar) {
				return UIUtil.ConvertUnixTimeToLocalDateTime(TodaySchedule.Date);
			}
			return new DateTime ();
		}
	}
	ChampionshipCalendarInfo CalendarReward { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCalendarInfo> (APIAccessForChampionship.ManagementKey.CALENDAR_INFO); } }
	public enum VIEW_TYPE {
		SHOW_NORMAL_CALENDAR,
		SHOW_STAMP,
	}

	/// <summary>
	/// Inclusive day count. For example, a start of 1 Mar 00:00 and an end of 31 Mar 23:59:59 give
	/// a Days value of 30, so the count is 31.
	/// </summary>
	int DaySpan { get { return 1 + (EndDate - StartDate).Days; } }

	EventListItem EventItem { get { return masterDataManager.Instance.userEtcData.GetEventItemFromEventType (EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP); } }

	bool IsNextLimit { get { return EventItem == null ? true : ((m_CurrentTypeCount - EventItem.typeCnt) >= RANGE_LIMIT); } }

	bool IsPreviousLimit { get { return EventItem == null ? true : ((EventItem.typeCnt - m_CurrentTypeCount) >= RANGE_LIMIT); } }

	/// <summary>
	/// "typeCnt" in the window data overrides the current event's typeCnt. -1 means neither exists,
	/// and FirstInit then hides the window.
	/// </summary>
	int BaseTypeCnt { get {
			if (m_data != null && m_data.ContainsKey ("typeCnt")) {
				return UIUtil.GetData (m_data, "typeCnt", 0);
			}
			if (EventItem != null) {
				return EventItem.typeCnt;
			}
			return -1;
		} }

	VIEW_TYPE m_viewType;

	bool m_CanSkip;

	/// <summary>
	/// Hides at once without an event or schedule. The help page is forced only in the normal view
	/// until it has been closed once, and closing it sets the pref and then continues to FirstInit.
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		if (EventItem == null || ScheduleInfo == null) {
			Hide ();
			return;
		}
		m_viewType = UIUtil.GetData (data, "viewType", VIEW_TYPE.SHOW_NORMAL_CALENDAR);
		if (IsForceHelp && m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR) {
			ShowHelp (() => {
				TeldevoPrefs.SetInt (TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_HELP, 1);
				TeldevoPrefs.Save ();
				FirstInit ();
			});
		} else {
			FirstInit ();
		}
	}

	/// <summary>
	/// Adds one header widget (VIEW_TYPE.NONE) to the grid container before any day widgets.
	/// </summary>
	void FirstInit ()
	{
		Dictionary<string,object> widgetData = new Dictionary<string, object> (){
			{ "viewType", ListPartChampionshipCalendar.VIEW_TYPE.NONE },
			{ "parentView", m_viewType }
		};
		ListPartChampionshipCalendar roomItem = UIManager.LoadCommonWidget ("ListPartChampionshipCalendar", widgetData) as ListPartChampionshipCalendar;
		NGUITools.AddChildWithoutInstantiate (m_GridContainer, roomItem.gameObject);
		m_CurrentTypeCount = BaseTypeCnt;
		if (m_CurrentTypeCount < 0) {
			Hide ();
			return;
		}
		var writeDate = TeldevoPrefs.GetData (TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_ANIM) as string;
		// If the pref is set but there is no today schedule, IsShowStampToday keeps its default of
		// true.
		if (!string.IsNullOrEmpty (writeDate) && TodaySchedule != null) {
			IsShowStampToday = writeDate.Equals (TodaySchedule.SegmentId);
		} else if (string.IsNullOrEmpty (writeDate)) {
			IsShowStampToday = false;
		}
		PreSet ();
		SetUpDate ();
	}

	/// <summary>
	/// Both navigation buttons start disabled; SetupCalendar enables them once the range is known.
	/// </summary>
	void PreSet ()
	{
		UIUtil.SetDisableButtonWithLabel (m_NextMonthObj, true, true);
		UIUtil.SetDisableButtonWithLabel (m_PreviousMonthObj, true, true);
		UIUtil.SetActive (m_StampBnrContainer, m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR);
		UIUtil.SetActive (m_coutionLabel.gameObject, m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR);
		UIUtil.SetActive (m_HelpButtonObj, m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR);
		m_SkipCollider.enabled = m_viewType == VIEW_TYPE.SHOW_STAMP;
		m_GetItemStampNumLabel1.text = string.Empty;
		m_GetItemStampNumLabel2.text = string.Empty;
		m_TitleLabel.text = string.Empty;
		m_NowStampNumLabel.text = string.Empty;
		if (m_viewType == VIEW_TYPE.SHOW_STAMP) {
			m_BG.height = m_StampBGSize;
			var newBGPosition = m_BG.transform.localPosition;
			newBGPosition.y = m_StampBGPosY;
			m_BG.transform.localPosition = newBGPosition;
			var newInlayPosition = m_InlayObj.transform.localPosition;
			newInlayPosition.y = m_InlayPosY;
			m_InlayObj.transform.localPosition = newInlayPosition;
		}
		
		if (TodaySchedule != null) {
			// The stamp counts as shown for today's segment when the data's "segId" matches it, or
			// when a stamp is pending in the normal view; the segment is then saved so later
			// openings skip the animation.
			var stampOk = TodaySchedule.SegmentId.Equals (UIUtil.GetData (m_data, "segId", string.Empty));
			stampOk |= (m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR && ShowStampInNormalCalendar);

			if (stampOk) {
				TeldevoPrefs.SetData (TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_ANIM, TodaySchedule.SegmentId);
				TeldevoPrefs.Save ();
			}
		}
	}

	/// <summary>
	/// Builds directly only when event info exists for this type count, the schedule covers
	/// StartDate..EndDate, and no stamp is pending. A pending stamp forces a refetch.
	/// </summary>
	void SetUpDate ()
	{
		var additionalTypeEventItem = masterDataManager.Instance.userEtcData.GetAdditionalEventItemFromEventType (EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP, m_CurrentTypeCount);
		if (additionalTypeEventItem != null) {
			StartDate = DateTime.ParseExact (additionalTypeEventItem.startDateTime, "yyyy-MM-dd HH:mm:ss", null);
			EndDate = DateTime.ParseExact (additionalTypeEventItem.endDateTime, "yyyy-MM-dd HH:mm:ss", null);
			if ((!ScheduleInfo.HasSchedule (StartDate, EndDate) || ShowStampInNormalCalendar)) {
				CallScheduleAPI ();
			} else {
				SetupCalendar ();
			}
		} else {
			CallScheduleAPI ();
		}
	}

	/// <summary>
	/// The callbacks are resolved by the method names "APISuccess" and "APIFail", so renaming those
	/// methods breaks the response handling.
	/// </summary>
	void CallScheduleAPI ()
	{
		m_lock = true;
		APIAccessParameter parameter = new APIAccessParameter ();
		var eventType = EventItem != null ? EventItem.type : -1;
		Dictionary<string, object> d = new Dictionary<string, object> {
			{ "getType", 6 },
			{ "extra", m_CurrentTypeCount.ToString() },
			{ "eventType", eventType },
			{ "typeCnt", m_CurrentTypeCount }
		};
		parameter.m_parameterDictionary = d;
		APIAgent.Instance.Access (APIAccessId.ID.CHAMPIONSHIP_SCHEDULE, this, "APISuccess", "APIFail", parameter);
	}

	void APISuccess ()
	{
		m_lock = false;
		// The window may already be destroyed when the response arrives; Unity's overloaded null
		// check covers that case.
		if (this != null && this.gameObject != null) {
			SetupCalendar ();
		}
	}

	void APIFail ()
	{
		// The lock must be cleared first, because Hide returns early while m_lock is set.
		m_lock = false;
		Hide ();
	}

	/// <summary>
	/// Re-reads the period dates, because SetUpDate may have run with no event info and the fetch
	/// may have supplied it.
	/// </summary>
	void SetupCalendar ()
	{
		if (m_DayList == null) {
			m_DayList = new List<ListPartChampionshipCalendar> ();
		}
		var argEventInfo = masterDataManager.Instance.userEtcData.GetAdditionalEventItemFromEventType (EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP, m_CurrentTypeCount);
		if (argEventInfo == null) {
			UIUtil.SetDisableButtonWithLabel (m_NextMonthObj, true, true);
			UIUtil.SetDisableButtonWithLabel (m_PreviousMonthObj, true, true);
			return;
		}
		StartDate = DateTime.ParseExact (argEventInfo.startDateTime, "yyyy-MM-dd HH:mm:ss", null);
		EndDate = DateTime.ParseExact (argEventInfo.endDateTime, "yyyy-MM-dd HH:mm:ss", null);
		// Next or previous is unavailable when the adjacent day has no schedule or the range limit
		// is reached. Both buttons are always disabled in the stamp view.
		var rangeNext = !ScheduleInfo.HasSchedule (EndDate.AddDays (1)) || IsNextLimit;
		var rangePrev = !ScheduleInfo.HasSchedule (StartDate.AddDays (-1)) || IsPreviousLimit;

		UIUtil.SetDisableButtonWithLabel (m_NextMonthObj, rangeNext || (m_viewType == VIEW_TYPE.SHOW_STAMP));
		UIUtil.SetDisableButtonWithLabel (m_PreviousMonthObj, rangePrev || (m_viewType == VIEW_TYPE.SHOW_STAMP));

		// The title uses EndDate's month.
		m_TitleLabel.text = UIUtil.Format (UIManager.LocalizeKey ("CHAMPIONSHIP_SCHEDULE_MONTHLY"), EndDate.Month);
		var depth = m_BG.depth;
		var stampDate = GetStampDate;
		var stampIndex = -1;
		// New widgets are created only for indices beyond the list; existing ones are refilled in
		// place. The stamp day is looked for only while creating widgets.
		for (int i = 0; i < DaySpan; i++) {
			var now = StartDate.AddDays (i);
			if (m_DayList.Count <= i) {
				var scheduleRec = ScheduleInfo.GetSchedule(now);
				// A date without a record is logged and gets no widget.
				if (scheduleRec == null) {
					Debug.LogError("scheduleRec is null! the target date === " + now.ToString());
					continue;
				}
				var isStamp = false;
				if (stampIndex < 0 && stampDate.Year == now.Year && stampDate.Month == now.Month && stampDate.Day == now.Day) {
					stampIndex = i;
					isStamp = true;
				}
				Dictionary<string, object> d = new Dictionary<string, object>{
					{ "record", scheduleRec },
					{ "viewType", ListPartChampionshipCalendar.VIEW_TYPE.SCHEDULE },
					{ "depth", depth + 1 },
					{ "parentView", m_viewType },
					{ "Entry", new Action (Entry) },
					{ "isStamp", isStamp }
				};
				ListPartChampionshipCalendar roomItem = UIManager.LoadCommonWidget ("ListPartChampionshipCalendar", d) as ListPartChampionshipCalendar;
				NGUITools.AddChildWithoutInstantiate (m_GridContainer, roomItem.gameObject);
				m_DayList.Add (roomItem);
			} else {
				var scheduleRec = ScheduleInfo.GetSchedule(now);
				m_DayList[i].SetUpSchedule(scheduleRec);
			}
		}
		if (DaySpan < m_DayList.Count) {
			for (int i = DaySpan; i < m_DayList.Count; i++) {
				m_DayList [i].SetUpSchedule (null);
			}
		}
		if (stampIndex >= 0 && stampIndex < m_DayList.Count) {
			m_DayList [stampIndex].ShowStampAnim (StampAnimCallBack);
		}
		m_Grid.Reposition ();
		// Runs only on the first build, so the stamp count and reward panel keep the values of the
		// first month shown.
		if (m_NowStampNum < 0) {
			m_NowStampNum = ScheduleInfo.GetLoginStampNum (StartDate, EndDate);
			SetRewardData ();
		}
		// The stamp banner is disabled when the shown range does not contain today.
		UIUtil.SetDisableButtonWithLabel (m_StampBnrContainer, !IsThisMonth);
	}

	/// <summary>
	/// Called when the stamp animation ends. It enables tap-to-close and, in the normal view, shows
	/// a one-time tutorial overlay that is marked seen when tapped.
	/// </summary>
	void StampAnimCallBack ()
	{
		m_CanSkip = true;
		if (m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR
		    && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_NORMAL_TUTORIAL) == 0) {
			TutorialOverlayManager overlay = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager> ();
			var msg = UIManager.LocalizeKey ("CHAMPIONSHIP_CALENDAR_TUTORIAL_STAMP_NORMAL", "スタンプボーナス報酬は\n結果発表時に付与されます");
			overlay.ShowMessage (msg, TutorialOverlayManager.Middle);
			overlay.OnTap = () => {
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_NORMAL_TUTORIAL, 1);
				TeldevoPrefs.Save();
				UIManager.CloseOverlay("TutorialOverlay");
			};
		}
	}

	void SetRewardData ()
	{
		if (ScheduleInfo == null || CalendarReward == null) {
			return;
		}
		// When every reward of this period is taken, only the banner is updated and the reward
		// item and labels stay empty.
		var allGet = CalendarReward.IsGetAllReward (m_CurrentTypeCount);
		SetStampBnr (allGet);
		if (allGet) {
			return;
		}
		var drop = CalendarReward.GetRecentReward (m_NowStampNum, m_CurrentTypeCount);
		if (drop == null) { return; }
		var dropItem = new DropItem ((AssetData.CATEGORY)drop.AssetCategoryId, drop.AssetValue, drop.Message);
		dropItem.Num = drop.AssetNum;
		Dictionary<string, object> d = new Dictionary<string, object> {
			{ "IsUseText", true },
			{ "IsMonsterInfoRebirthTab", true },
			{ "DropItem", dropItem },
		};
		UIManager.LoadCommonWidget ("DropItemObject", d, m_RewardItemContainer.transform);
		// Both labels show the stamp count required for the next reward.
		string label = UIUtil.Format(UIManager.LocalizeKey ("STAMP_BONUS_GET"), drop.RequiredAssetNum);
		m_GetItemStampNumLabel1.text = label;
		m_GetItemStampNumLabel2.text = label;
		m_NowStampNumLabel.text = m_NowStampNum.ToString ();
	}

	void SetStampBnr (bool _allGet)
	{
		if (m_stampObjs == null || m_stampObjs.Length == 0) {
			return;
		}
		for (int i = 0; i < m_stampObjs.Length; ++i) {
			// Stamp objects show only in the normal view while rewards remain.
			UIUtil.SetActive (m_stampObjs [i], !_allGet && m_viewType == VIEW_TYPE.SHOW_NORMAL_CALENDAR);
		}
		AssetManager.PvP.SetTexture (m_StampBG, m_BnrNameDic [!_allGet]);
		AssetManager.PvP.SetTexture (m_StampRibbonTex, "PVP_stamp_ribbon");
	}

	/// <summary>
	/// Does nothing while a request is pending, at the range limit, or when the day after EndDate
	/// has no schedule. Otherwise it advances the type count and rebuilds, which may fetch.
	/// </summary>
	public void GoToNextMonth ()
	{
		if (m_lock) {
			return;
		}
		if (IsNextLimit) {
			return;
		}
		if (!ScheduleInfo.HasSchedule (EndDate.AddDays (1))) {
			return;
		}
		m_CurrentTypeCount++;
		SetUpDate ();
	}

	public void GoToPreviousMonth ()
	{
		if (m_lock) {
			return;
		}
		if (IsPreviousLimit) {
			return;
		}
		// Type counts below 0 are never requested.
		if (m_CurrentTypeCount <= 0) {
			return;
		}
		if (!ScheduleInfo.HasSchedule (StartDate.AddDays (-1))) {
			return;
		}
		m_CurrentTypeCount--;
		SetUpDate ();
	}

	/// <summary>
	/// A pref value of 0 means the help page has not yet been closed.
	/// </summary>
	bool IsForceHelp { get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_HELP) == 0; } }

	/// <summary>
	/// Ignored in the stamp view and while a request is pending.
	/// </summary>
	public void OnTapReward ()
	{
		if (m_viewType == VIEW_TYPE.SHOW_STAMP || m_lock) {
			return;
		}
		var data = new Dictionary<string, object> (){
			{ "RewardType", PopupDivinePalaceReward.RewardType.ChampionshipCalendar },
			{ "BgTexture", AssetManager.PvP.GetTexture("PVP_Ranking_Bg_000") },
			{ "TrophyTexture", AssetManager.PvP.GetTexture("Arena_Stamp") },
			{ "CurrentNum", m_NowStampNum },
			{ "TrophyTitle", UIManager.LocalizeKey("COUNT_TEXT") },
		};
		UIManager.ShowModal ("PopupChampionshipCalendarReward", data);
	}

	public void OnTapHelp ()
	{
		if (m_lock) {
			return;
		}
		ShowHelp ();
	}

	void ShowHelp (Action _callBack = null)
	{
		var data = new Dictionary<string, object> ();
		data.Add ("url", APIAgent.Instance.GetUrl (APIAgent.URL.URL_CHAMPIONSHIP_STAMP_HELP));
		data.Add ("title", UIManager.LocalizeKey ("CHAMPIONSHIP_STAMP_HELP"));
		// The callback runs whenever the web modal closes, whatever its result.
		UIManager.ShowModal ("ModalWebWindow", data, _res => {
			if (_callBack != null) { _callBack(); }
		});
	}

	/// <summary>
	/// Closes only after the stamp animation has finished.
	/// </summary>
	public void Ontap ()
	{
		if (!m_CanSkip) {
			return;
		}
		Hide ();
	}

	/// <summary>
	/// Passed to every day widget. It marks "Entry" in the return data and closes the window.
	/// </summary>
	void Entry ()
	{
		AddToReturnData ("Entry", true);
		Hide ();
	}

	/// <summary>
	/// Ignored while a schedule request is pending.
	/// </summary>
	public override void Hide ()
	{
		if (m_lock) {
			return;
		}
		base.Hide ();
	}
}
