using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 受け取った報酬の一覧 (PopupNewsList の「一括受け取り」の後に開く).
/// INFORMATION_GET_PRESENT の応答で userEtcData.informationDetailListItems に入った行を ListViewNewsPresent に並べる.
/// </summary>
public class PopupNewsPresent : UIWindow
{
	[SerializeField]
	private ListViewNewsPresent m_listView;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_listView.Load();
	}
}
