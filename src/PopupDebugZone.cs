/*
 * Closes itself right after base initialization and does nothing else.
 */
using System;
using System.Collections.Generic;

public class PopupDebugZone : UIWindow
{
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

        // 暫定で何もしない
        this.Hide();
	}
}
