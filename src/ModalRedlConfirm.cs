/*
 * Confirms a full data reset: OnRedl resets and reloads version data, deletes assets and cached
 * video, returns DataCleared and closes. The shared isLock flag lets only the first call to Hide
 * or OnRedl take effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalRedlConfirm : UIWindow
{
	private bool isLock;
	public override void Hide()
	{
		if (!isLock)
		{
			isLock = true;
			base.Hide();
		}
	}

	public void OnRedl()
	{
		if (!isLock)
		{
			isLock = true;
			VersionDataMgr.ResetAll();
			AssetManager.DeleteAllAssets();
			MoviePlayer.ClearVideoCache();
			AddToReturnData("DataCleared", true);
			VersionDataMgr.LoadAll();
			GC.Collect();
			base.Hide();
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}
}
