using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///
/// UI大会スケジュール.
///
/// </summary>
public class WidgetChampionshipSchedule : UICommonWidget
{
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <param name="cb">コールバック</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}
}
