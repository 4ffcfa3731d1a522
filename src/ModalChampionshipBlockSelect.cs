/*
 * Lists the seed groups, numbered from 1 up to RankingManager's stored seedGroupCnt, as selectable
 * rows. Each row gets its number, the currently selected block, this window's m_callback, and
 * BlockSelectHide so the row can close the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModalChampionshipBlockSelect : UIWindow
{
	[SerializeField]
	private ScrollViewSystem scroll_view_systm_;

	private int select_number_ = 1;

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
		scroll_view_systm_.Init();
		// A missing key gives 0, replacing the field's initial 1; the opener passes -1 before any
		// block has loaded.
		select_number_ = UIUtil.GetData(data, "select_block", 0);
		if (scroll_view_systm_.ScrollView != null)
		{
			SetPanelDepthByParent(scroll_view_systm_.ScrollView.panel, 1);
			SetPanelDepthByParent(scroll_view_systm_.BarContainerPanel, 2);
		}
		List<int> list = new List<int>();
		// Example: seedGroupCnt 3 gives rows 1, 2 and 3, and zero gives an empty list.
		for (int i = 0; i < RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupCnt; i++)
		{
			list.Add(i + 1);
		}
		Action block_call_back = BlockSelectHide;
		List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
		for (int j = 0; j < list.Count; j++)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("number", list.ElementAt(j));
			dictionary.Add("select", select_number_);
			dictionary.Add("block_call_back", m_callback);
			dictionary.Add("hide_call_back", block_call_back);
			list2.Add(dictionary);
		}
		scroll_view_systm_.SetData("ListPartChampionshipBlockSelect", list2, null, true);
	}

	public void CloseOnTap()
	{
		Hide();
	}

	public void BlockSelectHide()
	{
		Hide();
	}
}
