/*
 * Builds the history menu by creating one ListPartHistory widget under the grid for each
 * ListPartHistory.LIST_ID value, in the enum's declared order. Each widget gets a localized title
 * and its numeric id as "index". The grid is repositioned once, after all the widgets exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// その他メニューの「履歴」：履歴の種類（ListPartHistory.LIST_ID の順）ごとに履歴画面へのリンクを並べます
/// リンクをタップすると、その種類の PopupHistory（HistoryDialogManager）が開きます
/// </summary>
public class PopupHistoryListView : UIWindow
{
	[SerializeField] UIGrid m_grid;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		foreach (ListPartHistory.LIST_ID id in Enum.GetValues(typeof(ListPartHistory.LIST_ID)))
		{
			// 見出しは項目ごとのキー（HISTORY_MENU_00 から）、PopupHistory の題名にもなります
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("title", UIManager.LocalizeKey(string.Format("HISTORY_MENU_{0:00}", (int)id)));
			param.Add("index", (int)id);
			UIManager.LoadCommonWidget("ListPartHistory", param, m_grid.transform, true);
		}
		m_grid.repositionNow = true;
		m_grid.Reposition();
	}
}
