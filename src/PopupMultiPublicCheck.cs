/*
 * Asks the player to make the current lobby public. OnPublic sends one unlock request at a time
 * through the lobby. On success the public flag is set, the private flag cleared and the popup
 * closed; on failure the message is shown and the popup closes at once. Initialize registers Hide
 * so the lobby can close this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupMultiPublicCheck : UIWindow{
	
	bool clickedFlag;
	
	// Initialize
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		Action hideCallback = new Action(this.Hide);
		MultiplayerSystem.Lobby.RegisterPublicCheckClose(hideCallback);

		clickedFlag = false;
	}

	public override void Hide()
	{
		try
		{
			clickedFlag = false;
			base.Hide();
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}	


	
	public void OnPublic()
	{
		Debug.Log("on public called----------------------------------");
		if(!clickedFlag)
		{
			clickedFlag = true;
			MultiplayerSystem.Lobby.RequestUnLockLobby(new Action<string>(BePublicSuccess),new Action<string ,string>(BePublicFailure));
		}
	}
	
	
	
	private void BePublicSuccess(string code)
	{
		Debug.Log("unlock room success!!!");
		
		MultiplayerSystem.Lobby.IsPublicRoom = true;
		MultiplayerSystem.Lobby.IsPrivateRoom = false;
		
		clickedFlag = false;
		
		// base.Hide is called directly, bypassing this class's try/catch around it.
		base.Hide();
	}
	
	
	private void BePublicFailure(string titleKey, string msgKey)
	{
		Debug.Log("unlock fail..........");
		//Title, Messageこのままの時は、管理画面から今までどおり


		
		Dictionary<string, object> paramsDialog = new Dictionary<string, object>();
		// The title and message come already localized from the lobby (UnlockLobbyFailure).
		paramsDialog.Add("Title", titleKey);
		// The dialog's close callback calls Hide again after the window has already been hidden
		// below.
		paramsDialog.Add("Message", msgKey);
		paramsDialog.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		
		//システムエラー表示・空の場所をTAP時の処理
		UIManager.ShowModal("ModalMessage", paramsDialog , delegate(Dictionary<string, object> dict){
			Hide();
		},false);
		
		clickedFlag = false;
		base.Hide();
		
	}
	
	
	public void Back(){
		Debug.Log("back--------------------------------------------------");
		if(!clickedFlag)
		{
			// Hide is the only method here that clears clickedFlag, so Back runs once per opening.
			clickedFlag = true;
			try
			{
				base.OnBack();
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}
	}

}
