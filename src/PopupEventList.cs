/*
 * Builds the event list for the chosen tab from WorldQuestData. Each tab collects rows for
 * presents or for world, treasure or trade events, sorts them by PriorityPoint and lets the table
 * lay them out. Rows are created as common widgets under the table and tracked so the next rebuild
 * can destroy them. Each row is given this popup through Parent or through its data, so rows can
 * share IsLock, the icon long-press state and the scroll position. Tab changes and the back button
 * are refused while IsLock is set, and RebuildPresentList clears it after a present is taken.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// イベント一覧のポップアップ。タブ (開催中・予定・おすすめ) ごとに、ワールドのイベント情報から行を作って並べる。
/// 行 (ListPartEvent など) は Parent でこのポップアップを持ち、IsLock で操作中をそろえ、マップへ移るときに Hide を呼ぶ。
/// データ: "WorldQuestData"、"OpenScheduleTab" (予定のタブで開く)。
/// </summary>
public class PopupEventList : UIWindow
{
	/// <summary>タブ (行は "tabType" で受け取る)</summary>
	public enum TAB_INFO
	{
		/// <summary>
		/// ChangeTab activates the m_tabOnObjects entry whose index equals the member's int value,
		/// so that list must follow this order: RECOMMEND at 0, SCHEDULE at 1 and NOW at 2.
		/// </summary>
		RECOMMEND,
		SCHEDULE,
		NOW,
	}

	/// <summary>強制開放の絞り込み (PopupForceOpenViewSettings) から戻ったタブ</summary>
	public enum FORCE_TAB_INFO
	{
		NORMAL,
		REBIRTH,
	}

	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UITable m_table;
	[SerializeField] private List<GameObject> m_tabOnObjects;
	[SerializeField] private GameObject m_emptyObject;

	private WorldQuestData m_questData;
	private TAB_INFO m_currentTab = TAB_INFO.NOW;
	/// <summary>
	/// Holds every row created by AddPart, including ones that are not event parts, so BuildList
	/// can destroy them all before refilling.
	/// </summary>
	private readonly List<GameObject> m_rows = new List<GameObject>();
	private bool m_isIconPressed;

	/// <summary>行のボタンを処理中 (行どうしで共有する)</summary>
	public bool IsLock { get; set; }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		IsLock = false;
		// Falls back to the shared world quest data when none is passed in.
		m_questData = UIUtil.GetData<WorldQuestData>(data, "WorldQuestData", masterDataManager.Instance.worldQuestData);
		if (m_scrollView != null)
		{
			// ドラッグが始まったらアイコンの長押しは取り消す
			m_scrollView.onDragStarted = delegate { m_isIconPressed = false; };
		}
		ChangeTab(UIUtil.GetData<bool>(data, "OpenScheduleTab", false) ? TAB_INFO.SCHEDULE : TAB_INFO.NOW);
	}

	public void OnClickTabNow()
	{
		ChangeTab(TAB_INFO.NOW);
	}

	public void OnClickTabSchedule()
	{
		ChangeTab(TAB_INFO.SCHEDULE);
	}

	public void OnClickTabRecommend()
	{
		ChangeTab(TAB_INFO.RECOMMEND);
	}

	private void ChangeTab(TAB_INFO tab)
	{
		if (IsLock)
		{
			return;
		}
		m_currentTab = tab;
		for (int i = 0; m_tabOnObjects != null && i < m_tabOnObjects.Count; i++)
		{
			UIUtil.SetActive(m_tabOnObjects[i], i == (int)tab);
		}
		BuildList();
	}

	private void BuildList()
	{
		foreach (GameObject row in m_rows)
		{
			if (row != null)
			{
				Destroy(row);
			}
		}
		m_rows.Clear();
		// With no quest data, the old rows are gone and only the empty marker shows; the table is
		// not repositioned.
		if (m_questData == null)
		{
			UIUtil.SetActive(m_emptyObject, true);
			return;
		}

		List<ListPartEventBase> parts = new List<ListPartEventBase>();
		switch (m_currentTab)
		{
		case TAB_INFO.NOW:
			AddPresents(parts);
			AddWorldEvents(parts, m_questData.worldEventInfo, "WorldEventInfo", TAB_INFO.NOW);
			AddTreasureEvents(parts, m_questData.treasureEventInfo, "TreasureEventInfo");
			if (m_questData.tradeEventInfo != null)
			{
				foreach (TradeEventInfo trade in m_questData.tradeEventInfo)
				{
					AddPart(parts, "TradeEventListPart", NewParam("TradeEventInfo", trade));
				}
			}
			break;
		case TAB_INFO.SCHEDULE:
			AddWorldEvents(parts, m_questData.worldEventScheduleInfo, "WorldEventScheduleInfo", TAB_INFO.SCHEDULE);
			AddTreasureEvents(parts, m_questData.treasureScheduleEventInfo, "TreasureScheduleEventInfo");
			break;
		case TAB_INFO.RECOMMEND:
			// Recommended world events reuse the "WorldEventInfo" key, and rows tell them apart by
			// "tabType".
			AddWorldEvents(parts, m_questData.worldRecommendEventInfo, "WorldEventInfo", TAB_INFO.RECOMMEND);
			break;
		}

		// 行の優先度の高い順に並べる (表は名前の順に並ぶ)
		parts.Sort((a, b) => b.PriorityPoint.CompareTo(a.PriorityPoint));
		// Names follow the sorted order because the table orders its children by name. For
		// example, priorities 30, 10 and 20 end up as 0000 (30), 0001 (20) and 0002 (10), and four
		// digits keep that order for up to 10,000 rows.
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].gameObject.name = i.ToString("D4");
		}
		// The empty marker shows whenever no event part was made, even if a widget loaded that was
		// not an event part.
		UIUtil.SetActive(m_emptyObject, parts.Count == 0);
		if (m_table != null)
		{
			m_table.Reposition();
		}
		if (m_scrollView != null)
		{
			m_scrollView.ResetPosition();
		}
	}

	private Dictionary<string, object> NewParam(string key, object value)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(key, value);
		param.Add("PopupEventList", this);
		return param;
	}

	private void AddWorldEvents(List<ListPartEventBase> parts, Dictionary<int, WorldEventInfo> events, string key, TAB_INFO tab)
	{
		if (events == null)
		{
			return;
		}
		foreach (KeyValuePair<int, WorldEventInfo> pair in events)
		{
			if (pair.Value == null)
			{
				continue;
			}
			Dictionary<string, object> param = NewParam(key, pair.Value);
			param.Add("isWorld", true);
			param.Add("tabType", (int)tab);
			AddPart(parts, "LIstPartEvent", param);
		}
	}

	private void AddTreasureEvents(List<ListPartEventBase> parts, List<TreasureEventInfo> events, string key)
	{
		if (events == null)
		{
			return;
		}
		foreach (TreasureEventInfo info in events)
		{
			AddPart(parts, "ListPartTreasureEventItem", NewParam(key, info));
		}
	}

	/// <summary>受け取れるプレゼントの行</summary>
	private void AddPresents(List<ListPartEventBase> parts)
	{
		PresentInfoList presents = masterDataManager.Instance.presentInfoList;
		if (presents == null || presents.GetAllPresentItems() == null)
		{
			return;
		}
		foreach (PresentInfoItem item in presents.GetAllPresentItems())
		{
			if (item == null || !item.IsValid())
			{
				continue;
			}
			ListPartPresentInfo part = AddPart(parts, "ListPartPresentInfo", NewParam("PresentInfoItem", item)) as ListPartPresentInfo;
			if (part != null)
			{
				part.SetParent(this);
			}
		}
	}

	/// <summary>プレゼントを受け取ったあと、開催中のタブを作り直す</summary>
	public void RebuildPresentList()
	{
		IsLock = false;
		// Only the NOW tab lists presents, so other tabs are left as they are.
		if (m_currentTab == TAB_INFO.NOW)
		{
			BuildList();
		}
	}

	/// <summary>行を作り、行にこのポップアップを持たせる</summary>
	private ListPartEventBase AddPart(List<ListPartEventBase> parts, string prefabName, Dictionary<string, object> param)
	{
		// Rows fall back to this window's own transform when there is no table.
		Transform root = m_table != null ? m_table.transform : transform;
		UIBase ui = UIManager.LoadCommonWidget(prefabName, param, root, true);
		if (ui == null)
		{
			return null;
		}
		m_rows.Add(ui.gameObject);
		ListPartEventBase part = ui as ListPartEventBase;
		// Each of these row types exposes Parent as its own property, so a new row type needs its
		// own branch here.
		if (part is ListPartEvent)
		{
			((ListPartEvent)part).Parent = this;
		}
		else if (part is ListPartTreasureEventItem)
		{
			((ListPartTreasureEventItem)part).Parent = this;
		}
		else if (part is TradeEventListPart)
		{
			((TradeEventListPart)part).Parent = this;
		}
		if (part != null)
		{
			parts.Add(part);
		}
		// Null when loading failed or the widget is not a ListPartEventBase; such a widget is
		// still tracked in m_rows.
		return part;
	}

	/// <summary>一覧の今のスクロール位置 (長押しとドラッグを見分けるのに使う)</summary>
	public Vector3 GetScrollViewPanelPos()
	{
		return m_scrollView != null ? m_scrollView.transform.localPosition : Vector3.zero;
	}

	public bool IsIconPressed()
	{
		return m_isIconPressed;
	}

	public void SetIconPressed(bool pressed)
	{
		m_isIconPressed = pressed;
	}

	/// <summary>行の処理中は戻るボタンで閉じない</summary>
	public override void OnBack()
	{
		if (IsLock)
		{
			return;
		}
		base.OnBack();
	}
}
