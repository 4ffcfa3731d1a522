/*
 * Fills a table with ranking rows for one event and view, taken from the Initialize data with
 * defaults. Initialize picks between a no-rank label, a friend-find widget for sparse guild
 * rankings, or nothing, then calls BuildRanking. BuildRanking optionally adds a guild-war term
 * widget, then one row per entry through LoadRankPartByEventType, which chooses the row prefab and
 * its settings. When useAuto is set, CalcMyPos adds up row heights until the player's own row
 * appears. If that point lies below the visible area, MoveToCurrentReward scrolls the list to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WidgetRankingList : UICommonWidget
{
	[Header("Objects")]
	[SerializeField] UITable m_listTable;
	[SerializeField] UILabel m_noRankLabel;
	[SerializeField] UIPanel m_panel;
	[SerializeField] UIPanel m_scrollPanel;

	[SerializeField, Header("Other")]
	private RankingManager.RankingType m_rankingType = RankingManager.RankingType.DEFAULT;
	[SerializeField]
	private RankingManager.ViewType m_rankingView = RankingManager.ViewType.TOPRANK;
	[SerializeField]
	private EventData.EVENT_TYPE m_eventType = EventData.EVENT_TYPE.ORDEAL_EVENT;
	private List<RankingData> m_rankingData;
	private PopupRankingList m_parentWindow;
	private int m_rankingOption;
	private float m_myPos;
	private bool m_isSet;
	private bool m_useAuto;
	private bool m_showMissionListButton;

	public override void Initialize(Dictionary<string, System.Object> data, System.Action<Dictionary<string, System.Object>> cb)
	{
		base.Initialize(data, cb);
		m_eventType = UIUtil.GetData<EventData.EVENT_TYPE>(data, "EventType", EventData.EVENT_TYPE.ORDEAL_EVENT);
		m_rankingView = UIUtil.GetData<RankingManager.ViewType>(data, "ViewType", RankingManager.ViewType.TOPRANK);
		m_rankingType = UIUtil.GetData<RankingManager.RankingType>(data, "RankingType", RankingManager.RankingType.DEFAULT);
		m_rankingData = UIUtil.GetData<List<RankingData>>(data, "RankingData", null);
		m_parentWindow = UIUtil.GetData<PopupRankingList>(data, "ParentWindow", null);
		m_rankingOption = UIUtil.GetData<int>(data, "RankingOption", 0);
		m_useAuto = UIUtil.GetData<bool>(data, "useAuto", false);
		m_showMissionListButton = UIUtil.GetData<bool>(data, "ShowMissionListButton", false);

		// A guild ranking with zero or one entry shows the friend-find widget instead of the
		// no-rank text, and still builds any row it has.
		if ((m_rankingData != null) && (m_rankingType == RankingManager.RankingType.GUILD) && (m_rankingData.Count < 2))
		{
			m_noRankLabel.gameObject.SetActive(false);
			LoadFriendFindWidget();
			m_listTable.Reposition();
		} 
		else if ((m_rankingData == null) || (m_rankingData.Count <= 0))
		{
			m_noRankLabel.gameObject.SetActive(true);
			// SELFRANK shows the out-of-range text and every other view shows the in-calculation
			// text.
			string key = (m_rankingView == RankingManager.ViewType.SELFRANK) ? "RANKING_OUT_OF_RANGE" : "RANKING_IN_CALCULATION";
			m_noRankLabel.text = UIManager.LocalizeKey(key);
		}
		else
		{
			m_noRankLabel.gameObject.SetActive(false);
		}

		BuildRanking();
	}

	public UIPanel GetPanel()
	{
		return m_panel;
	}

	public UIPanel GetScrollPanel()
	{
		return m_scrollPanel;
	}

	private void BuildRanking()
	{
		int index = 0;
		if (m_rankingView == RankingManager.ViewType.GUILD_WAR_DAILY)
		{
			LoadGuildWarTermWidget();
		}

		if ((m_rankingData != null) && (m_rankingData.Count > 0))
		{
			foreach (RankingData data in m_rankingData)
			{
				LoadRankPartByEventType(data, index++);
			}

			// With a pageable ranking, one more row with null RankData is added after the entries,
			// except for guild rankings and guild-war daily views.
			if (RankingManager.Instance.Pagable &&
				(m_rankingType != RankingManager.RankingType.GUILD))
			{
				if (m_rankingView != RankingManager.ViewType.GUILD_WAR_DAILY)
				{
					LoadRankPartByEventType(null, index++);
				}
			}

			// Reposition runs before the view size is read so the rows are laid out when the
			// scroll is decided.
			m_listTable.Reposition();
			Vector2 viewSize = m_panel.GetViewSize();
			// m_myPos only grows when useAuto is on, so the list never scrolls without it.
			if (m_isSet && (m_myPos > viewSize.y))
			{
				StartCoroutine(MoveToCurrentReward(viewSize.y));
			}
		}
	}

	private void LoadGuildWarTermWidget()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("DisplayTerm", m_rankingOption);
		UIBase ui = UIManager.LoadCommonWidget("WidgetGuildWarRankingTerm", data, m_listTable.transform, true);
		// The term widget is named "0" and the friend-find widget "00000000", while rows use
		// eight-digit padded indices.
		ui.gameObject.name = "0";
		
	}

	private void LoadFriendFindWidget()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (m_showMissionListButton)
		{
            data.Add("ShowMissionListButton", m_showMissionListButton);
		}
		UIBase ui = UIManager.LoadCommonWidget("WidgetRankingListNonBrother" , data, m_listTable.transform, true);
		ui.gameObject.name = "00000000";
	}

	private void LoadRankPartByEventType(RankingData data, int index)
	{
		Dictionary<string, System.Object> settingData = new Dictionary<string, System.Object>();
		settingData.Add("EventType", m_eventType);
		settingData.Add("ViewType", m_rankingView);
		settingData.Add("RankingType", m_rankingType);
		settingData.Add("RankData", data);
		settingData.Add("ParentWindow", m_parentWindow);
		// Event types not handled below keep the leader-ranking prefab and add no TabType.
		string linkTable = "ListPartLeaderRanking";
		switch (m_eventType)
		{
			case EventData.EVENT_TYPE.ORDEAL_EVENT:
				settingData.Add("TabType", PopupRankingList.TabType.ALL_RANK_FRIEND);
				linkTable = "ListPartPartyRanking";
				break;
			case EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT:
				settingData.Add("TabType", PopupRankingList.TabType.ALL_GUILD);
				if (m_rankingType == RankingManager.RankingType.GUILD)
				{
					settingData.Add("UsePvpIcon", true);
				}
				linkTable = "ListPartPartyRanking";
				break;
			case EventData.EVENT_TYPE.NORMAL_STAGE:
				settingData.Add("TabType", PopupRankingList.TabType.RANK_FRIEND);
				linkTable = "ListPartPartyRanking";
				break;
			case EventData.EVENT_TYPE.TROPHY_RANKING:
				settingData.Add("ScoreIcon", AssetManager.GetItemTexture(16));
				settingData.Add("TabType", PopupRankingList.TabType.ALL_GUILD);
				break;
		}

		// Guild-event data overrides the prefab chosen by event type.
		if ((data != null) && (data.DataType == RankingData.RankingDataType.GuildEvent))
		{
			if (m_rankingView == RankingManager.ViewType.EVENT_WEEK_TOP)
			{
				linkTable = "ListPartGuildEventRankingWeekly";
			}
			else
			{
				linkTable = "ListPartGuildEventRanking";
			}
		}

		if ((data != null) && (data.rank == 1) && (m_rankingView != RankingManager.ViewType.EVENT_WEEK_TOP))
		{
			// The top row gets a Large variant except in the week-top view. For example, rank 1 in
			// an ordeal event loads "ListPartPartyRankingLarge".
			linkTable += "Large";
		}

		UIBase ui = UIManager.LoadCommonWidget(linkTable, settingData, m_listTable.transform, true);
		if (data != null)
		{
			CalcMyPos(ui, data.userId);
		}

		// Padding to eight digits turns index 3 into "00000003", so the names sort in alphabetical
		// order the same way as by index.
		ui.gameObject.name = index.ToString("D8");
	}


	/// <summary>
	/// Rows that come after the player's row are not counted, because m_isSet stops the sum.
	/// </summary>
	private void CalcMyPos(UIBase widget, int userId)
	{
		if (!m_useAuto)
		{
			return;
		}

		if (m_isSet)
		{
			return;
		}

		UIWidget size = null;
		// Row height comes from a Margin child, or else from a Wrap child, and rows with neither
		// add nothing.
		Transform wrap = widget.transform.FindChild("Margin");
		if (wrap == null)
		{
			wrap = widget.transform.FindChild("Wrap");
		}
		if (wrap != null)
		{
			size = wrap.GetComponent<UIWidget>();
		}

		if (size == null)
		{
			return;
		}

		m_myPos += size.localSize.y;
		if (userId == masterDataManager.Instance.userDataInfo.UserId)
		{
			// The player's row counts one and a half times. With 100-high rows and the player
			// third, m_myPos is 100+100+100+50 = 350.
			m_myPos += (size.localSize.y * 0.5f);
			m_isSet = true;
		}
	}
	

	private IEnumerator MoveToCurrentReward(float viewSize)
	{
		GameObject obj = this.transform.FindChild("Scroll View").gameObject;

		// A view of 300 with m_myPos 350 scrolls the list by 50.
		float distance = m_myPos - viewSize;
		float scrollTime = 0.8f;
		if (distance <= 0)
		{
			yield break;
		}

		UIScrollView view = obj.transform.GetComponent<UIScrollView>();
		view.ClippingForceUpdate = true;

		// The blocker overlay and forced clipping last until the completion delegate undoes them.
		UIManager.ShowOverlay("OverlayBlocker", null, null);
		yield return new WaitForSeconds(0.3f);
		iTween.MoveTo(obj, iTween.Hash(
			"name", "AutoScroll",
			"y", distance,
			"time", scrollTime,
			"islocal", true,
			"oncomplete", 
			new System.Action<float>(delegate(float value) { 
				view.ClippingForceUpdate = false;
				UIManager.CloseOverlay("OverlayBlocker");
				return;
			})
			));
		
	}

}
