/*
 * Resizes this list part's UIWidget to the height passed in as "ListPartHeight", so it fills space
 * in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailSpacer : ListPartGachaDetailBase
{
	#region Function

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// 画面パーツのコンテンツサイズを取得
		var listPartHeight = this.GetData<int>("ListPartHeight", -1);

		// サイズ調整
		var widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			// A missing key yields the default -1, which is written to the widget as is.
			widget.height = listPartHeight;
		}
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	#endregion
}
