/*
 * Lists the soul-gate stages from the world stage table as ListPartDailySelect rows sorted by
 * weekday, and passes each row its stage and this popup. The event info, fetch time and refresh
 * callback taken from the data are exposed as properties for the rows to read. IsLock is the one
 * flag rows set while a button is being handled, and it also blocks the back button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 魂の扉 (曜日ダンジョン) を選んで開けるポップアップ。魂の扉のステージを ListPartDailySelect で並べる。
/// データ: "WorldDailyEventInfo" (今日の曜日ダンジョン)、"WorldSeedEventInfo" (鍵で開いている扉)、
/// "WorldSeedEventCrystalInfo" (クリスタルで開いている扉)、"InfoGetTime" (情報を取った Time.time)、
/// "RefreshEvent" (扉を開けたあとに呼ぶ。引数は開放演出を出すか)。
/// </summary>
public class PopupDailySelect : UIWindow
{
	/// <summary>月曜から金曜の順の属性 (ListPartDailySelect の曜日表示と同じ)</summary>
	private static readonly int[] WEEKDAY_ATTRIBUTES = { 5, 1, 2, 3, 4 };

	[SerializeField] private ScrollViewSystem m_scrollViewSystem;

	/// <summary>行のボタンを処理中 (行どうしで共有する)</summary>
	public bool IsLock { get; set; }

	public WorldDailyEventInfo DailyEventInfo { get; private set; }
	public WorldSeedEventInfo OpenEventInfo { get; private set; }
	public WorldSeedEventInfo OpenEventCrystalInfo { get; private set; }
	public float InfoGetTime { get; private set; }
	public Action<bool> RefreshEvent { get; private set; }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		IsLock = false;
		DailyEventInfo = UIUtil.GetData<WorldDailyEventInfo>(data, "WorldDailyEventInfo", null);
		OpenEventInfo = UIUtil.GetData<WorldSeedEventInfo>(data, "WorldSeedEventInfo", null);
		OpenEventCrystalInfo = UIUtil.GetData<WorldSeedEventInfo>(data, "WorldSeedEventCrystalInfo", null);
		// Without "InfoGetTime", the time at which the popup opened is used.
		InfoGetTime = UIUtil.GetData<float>(data, "InfoGetTime", Time.time);
		RefreshEvent = UIUtil.GetData<Action<bool>>(data, "RefreshEvent", null);
		SetupList();
	}

	private void SetupList()
	{
		if (m_scrollViewSystem == null)
		{
			return;
		}
		WorldStageTable table = (WorldStageTable)DataAssetManager.Instance.GetTable("WorldStageTable");
		List<WorldStageTable.WorldStageData> stages = (from x in table.GetAllData
			where x.WorldAreaId == (int)WorldQuestData.WORLD_AREA.SOUL_GATE
			select x).ToList();
		// 曜日の順、曜日の無いものは後ろ
		stages.Sort((a, b) => WeekdayOrder(a).CompareTo(WeekdayOrder(b)));

		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (WorldStageTable.WorldStageData stage in stages)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("StageData", stage);
			param.Add("PopupDailySelect", this);
			list.Add(param);
		}
		m_scrollViewSystem.Clear();
		m_scrollViewSystem.Init();
		if (m_scrollViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_scrollViewSystem.ScrollView.panel, 1);
		}
		m_scrollViewSystem.SetData("ListPartDailySelect", list);
	}

	/// <summary>
	/// List.Sort is not stable, so stages with the same order value may come out in either relative
	/// order.
	/// </summary>
	private static int WeekdayOrder(WorldStageTable.WorldStageData stage)
	{
		// For example, an attribute at position 0 of WEEKDAY_ATTRIBUTES sorts first, while one not
		// in the array gets 5, the array's length, so every such stage follows all weekday stages.
		int index = Array.IndexOf(WEEKDAY_ATTRIBUTES, stage.Attribute);
		return index < 0 ? WEEKDAY_ATTRIBUTES.Length : index;
	}

	public override void OnBack()
	{
		if (IsLock)
		{
			return;
		}
		base.OnBack();
	}
}
