/*
 * Shows the data-transfer options window and starts the export or import flow when a row is
 * tapped. Initialize sets which of the two rows are visible. One isLock flag is shared by both tap
 * handlers and Hide, so only one of these actions runs at a time. Each tap handler clears the flag
 * from its completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalAndAppOption : UIWindow
{
	[SerializeField]
	private GameObject DataTransOutiut;
	[SerializeField]
	private GameObject DataTransInpiut;

	private bool isLock;

	public override void Initialize( Dictionary<string,object> data , System.Action<Dictionary<string,object>> cb )
	{
		base.Initialize (data, cb);
		bool activeVisible = false;
		// The import row is shown only when both hold: the device is iOS and the input menu is
		// enabled.
		if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.IOS) {
			if(masterDataManager.Instance.isEnablePCMenu( masterDataManager.PC_TRANS_MENU.TRANS_CODE_IN ) ){
				activeVisible = true;
			}
		}
		UIUtil.SetActive( this.DataTransInpiut , activeVisible );
		UIUtil.SetActive( this.DataTransOutiut , masterDataManager.Instance.isEnablePCMenu( masterDataManager.PC_TRANS_MENU.TRANS_CODE_OUT) );
	}

	public void OnTapOut()
	{
		if (isLock) {
			return;
		}
		// The flag stays set until the callback below runs, so repeated taps meanwhile are
		// ignored.
		isLock = true;
		Dictionary<string,object> SetData = new Dictionary<string,object>();
		SetData [ "export" ] = true;
		UIManager.ShowModal( "ModalPcTransferPrint" , SetData , delegate(Dictionary<string,object> DataSet) {
			UnLock();
		});
	}

	public void OnTapIn()
	{
		if (isLock) {
			return;
		}
		isLock = true;
		AndAppManager.Instance.ShowTransModalInGame(delegate() {
			UnLock();
		});
	}

	private void UnLock()
	{
		isLock = false;
	}

	public override void Hide ()
	{
		if (isLock) {
			return;
		}
		isLock = true;
		base.Hide ();
	}
}
