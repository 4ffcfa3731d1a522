/*
 * Shows a championship history modal in one of two modes, chosen by the "viewType" init entry: a
 * per-cycle tournament list that can be paged with next and previous buttons, or a detail view for
 * one segment. Initialize reads the type counter and segment id, and schedule info overrides both.
 * InitUI then prepares the scroll view and starts a CHAMPIONSHIP_BATTLE_HISTORY request. Its
 * success handler reads the result back from ChampionshipDataManager under the HISTORY key.
 * m_lockButton is set while a request is pending and blocks paging and Hide until a handler clears
 * it, and fetched counters are remembered so paging back to them redraws without a new request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipTournamentHistory : UIWindow
{
	/// <summary>
	/// NONE makes Initialize hide the window at once; the other two values select which layout
	/// InitUI builds.
	/// </summary>
	public enum HistoryViewType
	{
		NONE,
		TOURNAMENT,
		DETAIL
	}

	[SerializeField]
	private ScrollViewSystem m_viewSystem;

	[SerializeField]
	private UILabel m_HistoryTitleLabel;

	[SerializeField]
	private UILabel m_DailyTitleLabel;

	[SerializeField]
	private GameObject m_NextMonthObj;

	[SerializeField]
	private GameObject m_PreMonthObj;

	[SerializeField]
	private UILabel m_NoHistoryLabel;

	[SerializeField]
	private GameObject m_TournamentCloseObj;

	[SerializeField]
	private GameObject m_DetailCloseObj;

	private ModalChampionshipTournamentHistory.HistoryViewType m_CurrentyViewType;

	/// <summary>
	/// Type counter currently shown; paging moves it by one, and it is sent as "typeCnt" in every
	/// request.
	/// </summary>
	private int m_CurrentTypeCnt;

	/// <summary>
	/// Counter at open time, used by SetButton as the upper bound for paging forward.
	/// </summary>
	private int m_NowTypeCnt;

	private string m_CurrentSegmentID;

	private ChampionshipScheduleRecord m_scheduleInfo;

	/// <summary>
	/// True while a request is pending; paging taps and Hide return early while it is set.
	/// </summary>
	private bool m_lockButton;

	/// <summary>
	/// Set once a getType 1 request has been issued; CallDetailAPI uses it to decide whether that
	/// fetch must run before the getType 2 one.
	/// </summary>
	private bool m_isCalledTournamentAPI;

	private ChampionshipHistoryInfo m_historyInfo;

	/// <summary>
	/// Keys are counters whose getType 1 request succeeded; only the key is checked.
	/// </summary>
	private Dictionary<int, bool> m_HasDataMap = new Dictionary<int, bool>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.m_CurrentyViewType = UIUtil.GetData<ModalChampionshipTournamentHistory.HistoryViewType>(data, "viewType", ModalChampionshipTournamentHistory.HistoryViewType.NONE);
		if (this.m_CurrentyViewType == ModalChampionshipTournamentHistory.HistoryViewType.NONE)
		{
			this.Hide();
			return;
		}
		// A counter of -1 means no cycle, which CallTournamentAPI shows as empty history.
		this.m_CurrentTypeCnt = UIUtil.GetData<int>(this.m_data, "typeCnt", -1);
		this.m_CurrentSegmentID = UIUtil.GetData<string>(this.m_data, "segmentId", string.Empty);
		this.m_scheduleInfo = UIUtil.GetData<ChampionshipScheduleRecord>(data, "scheduleInfo", null);
		// Schedule info, when given, overrides both values and is kept for the fallback in
		// SetupTournamentHistoryFromScheduleInfo.
		if (this.m_scheduleInfo != null)
		{
			this.m_CurrentTypeCnt = this.m_scheduleInfo.TypeCnt;
			this.m_CurrentSegmentID = this.m_scheduleInfo.SegmentId;
		}
		this.m_NowTypeCnt = this.m_CurrentTypeCnt;
		this.InitUI();
	}

	private void InitUI()
	{
		// In tournament view both paging buttons start disabled until the first response arrives.
		this.SetButton(true);
		this.SetActiveNoHistory(false);
		switch (this.m_CurrentyViewType)
		{
		case ModalChampionshipTournamentHistory.HistoryViewType.TOURNAMENT:
			this.m_viewSystem.UseUIWrapContents();
			this.m_viewSystem.Init();
			if (this.m_viewSystem.ScrollView != null)
			{
				// Panel depth is set relative to this window with offset 1, for the scroll panel
				// and the bar panel when each is present.
				base.SetPanelDepthByParent(this.m_viewSystem.ScrollView.panel, 1);
			}
			if (this.m_viewSystem.BarContainerPanel != null)
			{
				base.SetPanelDepthByParent(this.m_viewSystem.BarContainerPanel, 1);
			}
			this.InitTournament();
			break;
		case ModalChampionshipTournamentHistory.HistoryViewType.DETAIL:
			this.m_viewSystem.Init();
			if (this.m_viewSystem.ScrollView != null)
			{
				base.SetPanelDepthByParent(this.m_viewSystem.ScrollView.panel, 1);
			}
			if (this.m_viewSystem.BarContainerPanel != null)
			{
				base.SetPanelDepthByParent(this.m_viewSystem.BarContainerPanel, 1);
			}
			this.InitDetail();
			break;
		default:
			this.Hide();
			break;
		}
	}

	private void InitTournament()
	{
		this.SetTournamentButtonActive(true);
		UIUtil.SetActive(this.m_TournamentCloseObj, true);
		UIUtil.SetActive(this.m_DetailCloseObj, false);
		this.CallTournamentAPI(true);
	}

	private void CallTournamentAPI(bool _forceGet = false)
	{
		// A negative counter has no cycle to ask for, so the empty label shows and no request is
		// sent.
		if (this.m_CurrentTypeCnt < 0)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		this.m_lockButton = true;
		this.m_isCalledTournamentAPI = true;
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("typeCnt", this.m_CurrentTypeCnt);
		dictionary.Add("getType", 1);
		dictionary.Add("segmentId", this.m_CurrentSegmentID);
		aPIAccessParameter.m_parameterDictionary = dictionary;
		// Handlers are named by string, so these strings must match the method names below.
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY, this, "GetTournamentHistorySuccess", "GetTournamentHistoryFail", aPIAccessParameter, false);
	}

	private void GetTournamentHistorySuccess()
	{
		this.m_lockButton = false;
		// The response is not passed in; it is read back from ChampionshipDataManager under the
		// HISTORY key.
		this.m_historyInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipHistoryInfo>(APIAccessForChampionship.ManagementKey.HISTORY, null);
		// Paging is now enabled within bounds: with a start counter of 5, next is disabled at 5
		// and previous at 1.
		this.SetButton(false);
		// The counter is recorded even when the read-back is null, so later paging to it skips the
		// request.
		if (!this.m_HasDataMap.ContainsKey(this.m_CurrentTypeCnt))
		{
			this.m_HasDataMap.Add(this.m_CurrentTypeCnt, true);
		}
		if (this.m_historyInfo == null)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		if (this.m_CurrentTypeCnt < 0)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		this.UpdateHistData(this.m_historyInfo.GetTournamentData(this.m_CurrentTypeCnt));
	}

	private void UpdateHistData(List<ChampionshipTournamentHistoryInfo> _infoList)
	{
		this.m_HistoryTitleLabel.gameObject.SetActive(true);
		if (_infoList == null)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		for (int i = 0; i < _infoList.Count; i++)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("viewType", ListPartChampionshipSchedule.VIEW_TYPE.HISTORY);
			dictionary.Add("typeCnt", this.m_CurrentTypeCnt);
			dictionary.Add("histInfo", _infoList[i]);
			list.Add(dictionary);
		}
		// The view is cleared and reinitialised, and the depth re-applied, before new rows are
		// set, so rows from the previous counter do not remain.
		this.m_viewSystem.Clear();
		this.m_viewSystem.Init();
		base.SetPanelDepthByParent(this.m_viewSystem.ScrollView.panel, 1);
		// One ListPartChampionshipSchedule row per entry, each in HISTORY view with the current
		// counter.
		this.m_viewSystem.SetData("ListPartChampionshipSchedule", list, null, true);
		this.m_viewSystem.OffBoxCollider();
		this.SetActiveNoHistory(false);
	}

	private void SetButton(bool _forceOff = false)
	{
		// With _forceOff the buttons are disabled only in tournament view and left alone
		// otherwise.
		if (_forceOff)
		{
			if (this.m_CurrentyViewType == ModalChampionshipTournamentHistory.HistoryViewType.TOURNAMENT)
			{
				UIUtil.SetDisableButtonWithLabel(this.m_NextMonthObj, true, false, 0.6f, false);
				UIUtil.SetDisableButtonWithLabel(this.m_PreMonthObj, true, false, 0.6f, false);
			}
		}
		else
		{
			// Next is disabled at or above the counter the window opened with, previous at 1 or
			// lower.
			UIUtil.SetDisableButtonWithLabel(this.m_NextMonthObj, this.m_CurrentTypeCnt >= this.m_NowTypeCnt, false, 0.6f, false);
			UIUtil.SetDisableButtonWithLabel(this.m_PreMonthObj, this.m_CurrentTypeCnt <= 1, false, 0.6f, false);
		}
	}

	private void SetActiveNoHistory(bool _active)
	{
		UIUtil.SetActive(this.m_NoHistoryLabel.gameObject, _active);
		if (_active)
		{
			// Showing the empty label also clears the list so stale rows do not stay behind it.
			this.m_viewSystem.Clear();
		}
	}

	private void SetTournamentButtonActive(bool _active)
	{
		UIUtil.SetActive(this.m_NextMonthObj, _active);
		UIUtil.SetActive(this.m_PreMonthObj, _active);
	}

	private void GetTournamentHistoryFail()
	{
		// The lock is cleared first because Hide returns early while it is set.
		this.m_lockButton = false;
		this.Hide();
	}

	private void InitDetail()
	{
		this.SetTournamentButtonActive(false);
		UIUtil.SetActive(this.m_TournamentCloseObj, false);
		UIUtil.SetActive(this.m_DetailCloseObj, true);
		this.CallDetailAPI();
	}

	/// <summary>
	/// Runs twice when no history is held and no getType 1 request was made: the first pass
	/// requests getType 1 with this method as its success handler, and after that the flag is set,
	/// so the second pass requests getType 2 and ends in GetDetailHistorySuccess.
	/// </summary>
	private void CallDetailAPI()
	{
		this.m_lockButton = true;
		bool flag = true;
		this.m_historyInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipHistoryInfo>(APIAccessForChampionship.ManagementKey.HISTORY, null);
		if (this.m_historyInfo == null)
		{
			flag = false;
		}
		if (!this.m_isCalledTournamentAPI && !flag)
		{
			APIAccessParameter aPIAccessParameter = new APIAccessParameter();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("typeCnt", this.m_CurrentTypeCnt);
			dictionary.Add("getType", 1);
			dictionary.Add("segmentId", this.m_CurrentSegmentID);
			aPIAccessParameter.m_parameterDictionary = dictionary;
			APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY, this, "CallDetailAPI", "GetDetailHistoryFail", aPIAccessParameter, false);
			this.m_isCalledTournamentAPI = true;
		}
		else
		{
			APIAccessParameter aPIAccessParameter2 = new APIAccessParameter();
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("typeCnt", this.m_CurrentTypeCnt);
			dictionary2.Add("getType", 2);
			dictionary2.Add("segmentId", this.m_CurrentSegmentID);
			aPIAccessParameter2.m_parameterDictionary = dictionary2;
			APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY, this, "GetDetailHistorySuccess", "GetDetailHistoryFail", aPIAccessParameter2, false);
		}
	}

	private void GetDetailHistorySuccess()
	{
		this.m_lockButton = false;
		this.m_DailyTitleLabel.gameObject.SetActive(true);
		this.m_historyInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipHistoryInfo>(APIAccessForChampionship.ManagementKey.HISTORY, null);
		if (this.m_historyInfo == null)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		// When the segment has no record in the current counter, a segment using a winner list
		// falls back to a record built from schedule info; otherwise the empty label shows.
		ChampionshipTournamentHistoryInfo tournamentDataBySegmentID = this.m_historyInfo.GetTournamentDataBySegmentID(this.m_CurrentTypeCnt, this.m_CurrentSegmentID);
		if (tournamentDataBySegmentID == null)
		{
			if (this.m_historyInfo.IsUseWinnerList(this.m_CurrentSegmentID))
			{
				this.SetupTournamentHistoryFromScheduleInfo();
			}
			else
			{
				this.SetActiveNoHistory(true);
			}
			return;
		}
		List<ChampionshipTournamentHistoryDetailInfo> detailData = this.m_historyInfo.GetDetailData(this.m_CurrentSegmentID);
		// Round types 1 and 2 may render without detail entries, so only other round types require
		// detailData.
		bool flag = tournamentDataBySegmentID.RoundType == 1 || tournamentDataBySegmentID.RoundType == 2;
		if (detailData == null && !flag)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("hist", tournamentDataBySegmentID);
		dictionary.Add("histInfo", detailData);
		dictionary.Add("isUseWinnerList", this.m_historyInfo.IsUseWinnerList(this.m_CurrentSegmentID));
		list.Add(dictionary);
		// A single WidgetChampionshipTournamentHistory entry carries the record, its detail list
		// (possibly null) and the winner-list flag.
		this.m_viewSystem.SetData("WidgetChampionshipTournamentHistory", list, null, true);
	}

	private void SetupTournamentHistoryFromScheduleInfo()
	{
		if (this.m_scheduleInfo == null)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		// Builds the record from m_scheduleInfo, which only Initialize sets, and shows it only for
		// round types 1 and 2, with no detail list.
		ChampionshipTournamentHistoryInfo info = new ChampionshipTournamentHistoryInfo(this.m_scheduleInfo);
		bool flag = info.RoundType == 1 || info.RoundType == 2;
		if (info == null || !flag)
		{
			this.SetActiveNoHistory(true);
			return;
		}
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("hist", info);
		dictionary.Add("histInfo", null);
		dictionary.Add("isUseWinnerList", this.m_historyInfo.IsUseWinnerList(this.m_CurrentSegmentID));
		list.Add(dictionary);
		this.m_viewSystem.SetData("WidgetChampionshipTournamentHistory", list, null, true);
	}

	private void GetDetailHistoryFail()
	{
		this.m_lockButton = false;
		this.Hide();
	}

	public void OnTapNextMonth()
	{
		if (this.m_lockButton)
		{
			return;
		}
		// The counter moves first; if it already succeeded once, the list is rebuilt from
		// m_historyInfo with no request, else a fresh getType 1 request runs.
		this.m_CurrentTypeCnt++;
		if (this.m_HasDataMap.ContainsKey(this.m_CurrentTypeCnt) && this.m_historyInfo != null)
		{
			List<ChampionshipTournamentHistoryInfo> tournamentData = this.m_historyInfo.GetTournamentData(this.m_CurrentTypeCnt);
			this.SetButton(false);
			this.UpdateHistData(tournamentData);
			return;
		}
		this.CallTournamentAPI(false);
	}

	public void OnTapPreMonth()
	{
		if (this.m_lockButton)
		{
			return;
		}
		this.m_CurrentTypeCnt--;
		if (this.m_HasDataMap.ContainsKey(this.m_CurrentTypeCnt) && this.m_historyInfo != null)
		{
			List<ChampionshipTournamentHistoryInfo> tournamentData = this.m_historyInfo.GetTournamentData(this.m_CurrentTypeCnt);
			this.SetButton(false);
			this.UpdateHistData(tournamentData);
			return;
		}
		this.CallTournamentAPI(false);
	}

	public override void Hide()
	{
		// Hide is ignored while a request is pending; both failure handlers clear the lock before
		// calling it.
		if (this.m_lockButton)
		{
			return;
		}
		base.Hide();
	}
}
