/*
 * Fills the window with the items of one tab, taken from the "TabType" data and defaulting to
 * Seed. The rows come from the SVSRowItemList creator for that tab, and an empty-state object is
 * shown when there are none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 持ち物一覧のポップアップ。タブ (TabType) の持ち物を SVSRowItemList の行 (1 行 4 個) に並べる。
/// データ "TabType" で開くタブを選ぶ。
/// </summary>
public class PopupItemList : UIWindow
{
	/// <summary>タブ。アイテムのタブはアイテムマスターの TabType と同じ番号。</summary>
	public enum TabType
	{
		Seed,
		Chunk,
		Material,
		Stone,
		Exchange,
		Consume,
		Astral,
		Smith,
		Skin,
	}

	[SerializeField] private ScrollViewSystem m_scrollViewSystem;
	[SerializeField] private GameObject m_emptyObject;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		ShowTab(UIUtil.GetData<TabType>(data, "TabType", TabType.Seed));
	}

	private void ShowTab(TabType tab)
	{
		// A null list from the creator is treated as empty, so the count check below always has a
		// list to read.
		List<Dictionary<string, object>> rows = SVSRowItemList.GetCreaterInstance(tab).CreateSplitList() ?? new List<Dictionary<string, object>>();
		UIUtil.SetActive(m_emptyObject, rows.Count == 0);
		if (m_scrollViewSystem == null)
		{
			return;
		}
		// Clearing and re-initializing before SetData leaves no old rows behind; the panel depth
		// is set relative to this window with an offset of 1.
		m_scrollViewSystem.Clear();
		m_scrollViewSystem.Init();
		if (m_scrollViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_scrollViewSystem.ScrollView.panel, 1);
		}
		m_scrollViewSystem.SetData("SVSRowItemList", rows);
	}
}
