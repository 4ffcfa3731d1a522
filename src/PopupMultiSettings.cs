/*
 * Lets the player choose a public or a private lobby before it is created. Either button runs
 * DoConfirmCallBack once. That method invokes the ConfirmGPS callback from the opening data, sets
 * the lobby's public and private flags to opposite values, and drops the callback so it cannot run
 * twice. Close instead hides and resets all multiplayer data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class PopupMultiSettings : UIWindow
{
	Action<Dictionary<string, object>> ConfirmGPS_CallBack;
	bool ClickedFlag;
	// Initialize
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		ClickedFlag = false;

		Action hideCallback = new Action(this.Hide);
		MultiplayerSystem.Lobby.RegisterCloseSetting(hideCallback);

		// The indexer throws if ConfirmGPS is missing; a value of another type becomes null, and
		// the buttons then just hide.
		ConfirmGPS_CallBack = data["ConfirmGPS"] as Action<Dictionary<string, object>>;
	}

	public override void Hide()
	{
		try
		{
			base.Hide();
			UIManager.CloseOverlay("SpinnerBottomLeft");//一応戻す処理

			if(ClickedFlag)
			{
				ClickedFlag = false;
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}

	public void Close(){

		Debug.Log("close called!!!!!!!!");
		try
		{	
			Hide();
			MultiplayerSystem.Instance.ResetAllData();

		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}

	
	public void OnPublic(){
		Debug.Log("on public!!!!!!!!!  create lobby!!!");
		if(!ClickedFlag)
		{
			ClickedFlag = true;
			DoConfirmCallBack(true);
		}
	}
	
	public void OnPrivate(){

		Debug.Log("on private!!!!!!!! create lobby!!!");
		if(!ClickedFlag)
		{
			ClickedFlag = true;
			DoConfirmCallBack(false);
		}
	}

	private void DoConfirmCallBack(bool _settingFlag)
	{
		if(ConfirmGPS_CallBack != null)
		{
			ClickedFlag = true;
		
			// The callback runs before the flags change, so it still sees the previous public and
			// private values.
			ConfirmGPS_CallBack(null);
			MultiplayerSystem.Lobby.IsPublicRoom = _settingFlag;
			MultiplayerSystem.Lobby.IsPrivateRoom = !_settingFlag;
			
			ConfirmGPS_CallBack = null;
		}
		else
		{
			Hide();
		}


	}
	
}
