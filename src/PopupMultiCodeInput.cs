/*
 * Takes a numeric room passcode, asks the server for a matching lobby and either joins it directly
 * or hands the code back to the caller. The mode comes from master data's PASSCODE_DIRECT_JOIN
 * switch. In direct-join mode, a successful lookup calls JoinLobbyWithPassWord with the deck
 * number and the join callbacks from the opening data. Otherwise FinalizeLivingPassCode writes
 * livingPassCode into the return data. clickedFlag lets only one request start per opening and is
 * cleared in Hide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupMultiCodeInput : UIWindow{
	[SerializeField]private GameObject codeObj;

	private UILabel codeLabel;
	
	Action<string> joinSuccess_callBack;
	Action<string, string> joinFail_callBack;

	private int deckNumber;
	private bool clickedFlag;
	private string m_livingPasscode;
	private bool m_isDirectJoin = false;
	// Initialize
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		deckNumber = -1;
		clickedFlag = false;


		Action hideCallback = new Action(this.Hide);
		MultiplayerSystem.Lobby.RegisterInputCodeClose(hideCallback);

		m_livingPasscode = string.Empty;
		m_isDirectJoin = masterDataManager.Instance.isEnableMultiPlay(masterDataManager.CTRL_MULTIPLAY.PASSCODE_DIRECT_JOIN);

		joinSuccess_callBack = (data.ContainsKey("joinSuccess_callBack")) ? data["joinSuccess_callBack"] as Action<string> : null;
		joinFail_callBack = (data.ContainsKey("joinFail_callBack")) ? data["joinFail_callBack"] as Action<string, string> : null;
		// A missing deckNum stays -1, which later prevents the direct join.
		deckNumber = (data.ContainsKey("deckNum")) ? (int)data["deckNum"] : -1;

	
		if(codeObj != null)
		{
			codeLabel = codeObj.GetComponent<UILabel>();
			codeLabel.text = string.Empty;
		}

	}
	
	private bool isVaild(ref string _id)
	{
		
		bool v = true;
		
		int tempId = 0;
		
		if(string.IsNullOrEmpty(_id))
			v = false;
		
		// Only whole numbers within int range pass; for example, "12345" is valid while "12a" and
		// "9999999999" are not.
		if(!int.TryParse(_id, out tempId))
			v = false;
		
		return v;
	
	}

	private void ShowInputError(string title, string msg)
	{
		
		Dictionary<string, object> paramsDialog = new Dictionary<string, object>();
		paramsDialog.Add("Title", title);
		paramsDialog.Add("Message", msg);
		paramsDialog.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		
		//システムエラー表示・空の場所をTAP時の処理
		UIManager.ShowModal("ModalMessage", paramsDialog , delegate(Dictionary<string, object> result){
			Hide();
		},false);
	}

	//ロビー情報リクエスト
	private void RequestLobbyInfo(string _password)
	{
		m_livingPasscode = _password;

		// The outcome arrives through the methods named GetRoomSucess and GetRoomFail on this
		// window.
		MultiplayerBridgeCode.RequestLobbyListByPassCode( this, "GetRoomSucess","GetRoomFail", _password);


	}
	//ロビーリクエスト成功時
	private void GetRoomSucess()
	{
		JSONObject responseJson = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_PASS_ROOM);

		if(responseJson != null)
		{
			if( m_isDirectJoin )
			{
				// If either callback or the deck number is missing, nothing happens here and the
				// window stays open.
				if(joinSuccess_callBack != null && joinFail_callBack != null && deckNumber > -1)
				{
					MultiplayerSystem.Lobby.JoinLobbyWithPassWord(responseJson, deckNumber, joinSuccess_callBack, joinFail_callBack);
				}
			}
			else
			{
				FinalizeLivingPassCode( true );
				Hide();
			}
		}
	}

	//ロビーリクエスト失敗
	private void GetRoomFail()
	{
		FinalizeLivingPassCode( false );
		Hide();
	}

	public override void Hide()
	{
		try
		{
			clickedFlag = false;
			
			// In direct-join mode, closing while the socket is connected resets all multiplayer
			// data.
			if( m_isDirectJoin && MultiplayerSystem.Socket != null && MultiplayerSystem.Socket.IsConnected )
			{
				MultiplayerSystem.Instance.ResetAllData();
			}
			
			base.Hide();
		}
		catch (Exception ex) {
			Debug.Log (ex.Message);
		}

	}

	public void OnIDSubmit(){
		if(codeLabel != null)
		{	
			string _txt = codeLabel.text;
			if(isVaild(ref _txt))
			{
				if(!clickedFlag)
				{	
					clickedFlag = true;
					RequestLobbyInfo(_txt);
				}
			}
			else
			{
				FinalizeLivingPassCode( false );
				ShowInputError(UIManager.LocalizeTitleKey("ERROR_MULTI_ROOM_JOIN_PASS_INVALID"),UIManager.LocalizeKey("ERROR_MULTI_ROOM_JOIN_PASS_INVALID"));
			}
		}
		
	}

	private void FinalizeLivingPassCode( bool isSuccess = false )
	{
		// In direct-join mode nothing is returned to the caller. Otherwise success keeps the
		// passcode and adds the igRel flag, failure clears it, and in both cases the close
		// registration is cleared.
		if( m_isDirectJoin ) return;

		if( isSuccess ) ignoreReloadAtReturnCallback();
		else			m_livingPasscode = string.Empty;
		AddToReturnData( "livingPassCode", m_livingPasscode );
		MultiplayerSystem.Lobby.RegisterInputCodeClose( null );
	}

	public void ignoreReloadAtReturnCallback()
	{
		AddToReturnData("igRel", true);
	}
	

}
