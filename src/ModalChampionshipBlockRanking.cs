/*
 * Shows one championship segment's seed-group ranking as a paged scroll list, with veteran and
 * rookie tabs and a picker for the seed group (block). Every tab change, block change or page step
 * updates the paging fields and calls RankingDataGet. That method configures RankingManager, shows
 * a spinner, sets m_apiLock and sends the seed-user request. The success handler, named by string,
 * rebuilds the list from RankingManager's stored data and scrolls to the player's row after the
 * frame ends. While m_apiLock is set, tab changes and Hide are ignored, so the failure handler
 * clears it before hiding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipBlockRanking : UIWindow
{
	public enum RankingType
	{
		EntryList,
		RankingList
	}

	private const int RANKING_LIMIT_NUM = 10;

	[SerializeField]
	private ScrollViewSystem scroll_view_system_;

	[SerializeField]
	private UILabel block_label_;

	[SerializeField]
	private UILabel m_BlockName;

	[SerializeField]
	private GameObject m_CenterCloseButton;

	[SerializeField]
	private GameObject m_BlockButtonObj;

	[SerializeField]
	private UILabel m_NonDataLabel;

	[SerializeField]
	private GameObject m_tabVeteranOn;

	[SerializeField]
	private GameObject m_tabVeteranOff;

	[SerializeField]
	private GameObject m_tabRookieOn;

	[SerializeField]
	private GameObject m_tabRookieOff;

	private int m_SelfIndex;

	private bool m_apiLock;

	/// <summary>
	/// -1 means no block has been chosen yet; the request then carries no seedGroupId, and the
	/// first response fills this in.
	/// </summary>
	private int m_SelectBlock = -1;

	private int offset = 1;

	/// <summary>
	/// Starts as SELFRANK and switches to TOPRANK on the first Next or Previous; only ChangeTab
	/// sets it back.
	/// </summary>
	private RankingManager.ViewType view_type = RankingManager.ViewType.SELFRANK;

	/// <summary>
	/// Overwritten in Initialize, where a missing key gives 0 rather than this initial 1; it is
	/// only forwarded to each row.
	/// </summary>
	private int league_type = 1;

	private string m_segmentId = string.Empty;

	private int m_pageNum = 1;

	private PvPInfomation.LeagueLevelType m_tabType = PvPInfomation.LeagueLevelType.VETERAN;

	private ChampionshipScheduleInfo ScheduleInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE, null);
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		league_type = UIUtil.GetData(data, "league_type", 0);
		m_segmentId = UIUtil.GetData(data, "segmentId", string.Empty);
		// An absent key falls back to RankingList; the value only picks the title text.
		RankingType data2 = UIUtil.GetData(data, "RankingList", RankingType.RankingList);
		m_tabType = masterDataManager.Instance.userDataInfo.LeagueLevelType;
		if (data2 == RankingType.EntryList)
		{
			m_BlockName.text = UIManager.LocalizeKey("CHAMPIONSHIP_GROUP_BTN", string.Empty);
		}
		else if (data2 == RankingType.RankingList)
		{
			m_BlockName.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_PRIZEWINNER_TITLE", null), UIUtil.GetData(data, "LeagueName", string.Empty));
		}
		scroll_view_system_.Init();
		view_type = RankingManager.ViewType.SELFRANK;
		block_label_.text = string.Empty;
		m_NonDataLabel.gameObject.SetActive(false);
		m_CenterCloseButton.SetActive(false);
		m_BlockButtonObj.SetActive(false);
		if (scroll_view_system_.ScrollView != null)
		{
			SetPanelDepthByParent(scroll_view_system_.ScrollView.panel, 1);
			SetPanelDepthByParent(scroll_view_system_.BarContainerPanel, 2);
		}
		// Opening the tab that matches the player's league level also sends the first request.
		if (masterDataManager.Instance.userDataInfo.LeagueLevelType == PvPInfomation.LeagueLevelType.VETERAN)
		{
			OnTap_Veteran();
		}
		else
		{
			OnTap_Rookie();
		}
	}

	public void OnTap_Veteran()
	{
		ChangeTab(PvPInfomation.LeagueLevelType.VETERAN);
	}

	public void OnTap_Rookie()
	{
		ChangeTab(PvPInfomation.LeagueLevelType.ROOKIE);
	}

	private void ChangeTab(PvPInfomation.LeagueLevelType type)
	{
		// A tab tap while a request is pending is dropped, so the highlighted tab always matches
		// the request in flight.
		if (!m_apiLock)
		{
			m_tabType = type;
			offset = 1;
			m_pageNum = 1;
			view_type = RankingManager.ViewType.SELFRANK;
			if (type == PvPInfomation.LeagueLevelType.VETERAN)
			{
				m_tabVeteranOn.SetActive(true);
				m_tabVeteranOff.SetActive(false);
				m_tabRookieOn.SetActive(false);
				m_tabRookieOff.SetActive(true);
				RankingDataGet();
			}
			else
			{
				m_tabVeteranOn.SetActive(false);
				m_tabVeteranOff.SetActive(true);
				m_tabRookieOn.SetActive(true);
				m_tabRookieOff.SetActive(false);
				RankingDataGet();
			}
		}
	}

	/// <summary>
	/// Before the first successful load, this passes -1.
	/// </summary>
	public void BlockSelectOnTap()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("select_block", m_SelectBlock);
		UIManager.ShowModal("ModalChampionshipBlockSelect", dictionary, ResetBlockData, false);
	}

	public void ResetBlockData(Dictionary<string, object> Param)
	{
		// A missing key gives -1 and is ignored, and picking the current block again skips the
		// reload. Unlike ChangeTab, this does not check m_apiLock or reset view_type.
		int data = UIUtil.GetData(Param, "block_num", -1);
		if (data != -1 && data != m_SelectBlock)
		{
			m_SelectBlock = data;
			offset = 1;
			m_pageNum = 1;
			RankingDataGet();
		}
	}

	public void CloseOnTap()
	{
		Hide();
	}

	public override void Hide()
	{
		if (!m_apiLock)
		{
			base.Hide();
		}
	}

	private void RankingDataGet()
	{
		m_NonDataLabel.gameObject.SetActive(false);
		EventListItem eventItemFromEventType = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);
		string overallType = RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.Monthly.ToString();
		// offset is only reset here, never advanced, so paging relies on pageNo.
		RankingManager.Instance.SetupRequestData(eventItemFromEventType.eventId, 14, null, (int)view_type, RANKING_LIMIT_NUM, offset, 5, 5, overallType);
		UIManager.ShowOverlay("Spinner", null, null);
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("segmentId", m_segmentId);
		// The seedGroupId key is left out while no block is chosen, rather than being sent as -1.
		if (m_SelectBlock != -1)
		{
			dictionary.Add("seedGroupId", m_SelectBlock);
		}
		dictionary.Add("pageNo", m_pageNum);
		dictionary.Add("leagueLvType", (int)m_tabType);
		aPIAccessParameter.m_parameterDictionary = dictionary;
		// Locked before the call so that taps and Hide wait for one of the two callbacks, each of
		// which clears it.
		m_apiLock = true;
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_SEED_USER, this, "SuccessGetRankingData", "FaildGetRankingData", aPIAccessParameter, false);
	}

	private void SetUpRankingData()
	{
		// The block picker appears only when the segment has more than one seed group; otherwise a
		// centred close button is shown.
		if (RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupCnt > 1)
		{
			m_CenterCloseButton.SetActive(false);
			m_BlockButtonObj.SetActive(true);
		}
		else
		{
			m_CenterCloseButton.SetActive(true);
			m_BlockButtonObj.SetActive(false);
		}
		// forceMsg is set as the empty-list text even when rows exist; the label is only shown in
		// the else branch.
		m_NonDataLabel.text = RankingManager.Instance.championshipSeedUserRankingBlockData.forceMsg;
		if (RankingManager.Instance.championshipSeedUserRankingDataList != null && RankingManager.Instance.championshipSeedUserRankingDataList.Count > 0)
		{
			m_NonDataLabel.gameObject.SetActive(false);
			// The response decides the block, so the first load, sent without seedGroupId, settles
			// m_SelectBlock.
			m_SelectBlock = RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupId;
			block_label_.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_SELECT_BLOCK", null), m_SelectBlock);
			scroll_view_system_.Clear();
			scroll_view_system_.Init();
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			List<ChampionshipSeedUserRankingData> list2 = new List<ChampionshipSeedUserRankingData>();
			for (int i = 0; i < RankingManager.Instance.championshipSeedUserRankingDataList.Count; i++)
			{
				list2.Add(RankingManager.Instance.championshipSeedUserRankingDataList[i]);
			}
			// Stays 0 if the player is not on this page; if the id appears twice, the last match
			// wins.
			m_SelfIndex = 0;
			for (int j = 0; j < list2.Count; j++)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("SeedData", list2[j]);
				dictionary.Add("ModalChampionshipRankingALL", this);
				dictionary.Add("league_type", league_type);
				list.Add(dictionary);
				if (list2[j].userId == masterDataManager.Instance.userDataInfo.UserId)
				{
					m_SelfIndex = j;
				}
			}
			scroll_view_system_.SetData("ListPartChampionshipRankng", list, null, true);
			// Example: page 1 of 3 gets only Next, page 3 of 3 only Previous, and page 2 both; a
			// single page adds no navigation row.
			bool flag = m_pageNum < RankingManager.Instance.championshipSeedUserRankingBlockData.totalPageCnt;
			bool flag2 = m_pageNum >= 2;
			if (flag || flag2)
			{
				List<Dictionary<string, object>> list3 = new List<Dictionary<string, object>>();
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				if (flag)
				{
					dictionary2.Add("next", new Action(ShowNext));
				}
				if (flag2)
				{
					dictionary2.Add("pre", new Action(ShowPrevious));
				}
				list3.Add(dictionary2);
				scroll_view_system_.AddData("ListPartNextPrevious", list3, null, true);
			}
			StartCoroutine(SetSelfPosition());
		}
		else
		{
			m_SelectBlock = RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupId;
			block_label_.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_SELECT_BLOCK", null), m_SelectBlock);
			scroll_view_system_.Clear();
			m_NonDataLabel.gameObject.SetActive(true);
		}
	}

	private void SuccessGetRankingData()
	{
		m_apiLock = false;
		UIManager.CloseOverlay("Spinner");
		SetUpRankingData();
	}

	private void FaildGetRankingData()
	{
		m_apiLock = false;
		UIManager.CloseOverlay("Spinner");
		m_CenterCloseButton.SetActive(true);
		m_BlockButtonObj.SetActive(false);
		// m_apiLock was cleared above, because Hide is ignored while it is set.
		Hide();
	}

	/// <summary>
	/// The bounds come from SetUpRankingData, which offers Next only below totalPageCnt and
	/// Previous only from page 2.
	/// </summary>
	private void ShowNext()
	{
		if (view_type == RankingManager.ViewType.SELFRANK)
		{
			view_type = RankingManager.ViewType.TOPRANK;
		}
		m_pageNum++;
		RankingDataGet();
	}

	private void ShowPrevious()
	{
		if (view_type == RankingManager.ViewType.SELFRANK)
		{
			view_type = RankingManager.ViewType.TOPRANK;
		}
		m_pageNum--;
		RankingDataGet();
	}

	public override void OnFinal()
	{
		UIManager.CloseOverlay("Spinner");
		base.OnFinal();
	}

	/// <summary>
	/// Waits for the end of the frame before reading the row objects and widget heights.
	/// </summary>
	private IEnumerator SetSelfPosition()
	{
		yield return new WaitForEndOfFrame();
		ScroolIndexPosition(m_SelfIndex);
	}

	private void ScroolIndexPosition(int _index)
	{
		if (scroll_view_system_ == null || scroll_view_system_.ObjectList == null)
		{
			Debug.LogError("ScroolIndexPosition scrollViewのリストが作られていない");
			return;
		}
		if (_index >= scroll_view_system_.ObjectList.Count)
		{
			Debug.LogWarning("ScroolIndexPosition _indexの値が不正" + _index);
			return;
		}
		if (scroll_view_system_.ObjectList[0].MyGameObject == null)
		{
			return;
		}
		// The target row's height is taken as the height of every row, both in the fit test and in
		// the offset.
		float height = scroll_view_system_.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;
		// Only scrolls when the rows fill the panel. Example: a panel of 600, rows of 100, 10 rows
		// and index 5 give 1000 >= 600 and y = -300 + 500 - 100 = 100.
		if (height * (float)scroll_view_system_.ObjectList.Count >= scroll_view_system_.ScrollView.panel.height)
		{
			Vector3 localPosition = scroll_view_system_.transform.localPosition;
			localPosition.y = scroll_view_system_.ScrollView.panel.height * -0.5f + height * (float)_index - height;
			scroll_view_system_.ScrollView.MoveToPosition(localPosition);
			scroll_view_system_.ScrollView.UpdatePosition();
		}
	}
}
