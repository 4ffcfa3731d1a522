using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBackupDetail : UIWindow {
	[SerializeField] private UITexture m_bannerTex;

	private bool isLock;

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize( data, cb ) ;
		// The lock is cleared on each opening; it makes a second Hide a no-op.
		isLock = false;
	}
	
	public override void Hide(){
		if (isLock) {
			return;
		}
		isLock = true ;
		base.Hide();
	}

	public void OnDetailBtn(){
		Application.OpenURL(masterDataManager.Instance.icloudDescSiteUrl);
	}
}
