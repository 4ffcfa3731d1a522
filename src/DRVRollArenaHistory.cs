/*
 * Table row whose columns are PvP history widgets. CreateColumn caches the "Data" list and the
 * owning ModalArenaHistory from PassingParameter, then loads a "ListPartPvPHistory" widget for
 * each index. SetDataByIndex refreshes an existing column with the same two values and relies on
 * that cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVRollArenaHistory : DRVRow
{
	private List<object> data;

	private ModalArenaHistory baseUIWindow;

	protected override void CreateColumn(int index)
	{
		this.data = (List<object>)this.PassingParameter["Data"];
		this.baseUIWindow = (ModalArenaHistory)this.PassingParameter["ModalArenaHistory"];
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("HistoryData", (PvPHistory)this.data[index]);
		dictionary.Add("ModalArenaHistory", this.baseUIWindow);
		// Each widget gets its own dictionary with the history entry and the owning window.
		UIBase uIBase = UIManager.LoadCommonWidget("ListPartPvPHistory", dictionary, null, true);
		NGUITools.AddChildWithoutInstantiate(base.gameObject, uIBase.gameObject);
		this.m_Childs.Add(uIBase.gameObject);
	}

	protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("HistoryData", (PvPHistory)this.data[index]);
		dictionary.Add("ModalArenaHistory", this.baseUIWindow);
		((WidgetPvPHistory)drvcol).UpdateData(dictionary, null);
	}
}
