/*
 * Reads a room pass code from a label, checks that it parses as an integer and requests that
 * room's info. On success the popup closes and opens PopupPvPBattleReady as a private join,
 * forwarding the RentalDeck it received. An invalid code closes it through an error modal, and a
 * missing APIAgent closes it directly. Every close path runs through OnCancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvPCodeInput : UIWindow
{
	#region UnityEditor member field
	[SerializeField] private UILabel T_CODE;
	#endregion

	private bool clickedFlag;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		GestureManager.Instance.IsOtherUI = true;
		clickedFlag = false;
	}

	public void OnEnter()
	{
		if (T_CODE != null)
		{
			string input_text = T_CODE.text;

			// clickedFlag stops a second tap from sending another request; Hide clears it.
			if (isVaild(ref input_text))
			{
				if(!clickedFlag)
				{
					clickedFlag = true;
					RequestLobbyInfo(input_text);
				}
			}
			else
			{
				ShowInputError(UIManager.LocalizeTitleKey("ERROR_PVP_ROOM_JOIN_PASS_INVALID"), UIManager.LocalizeKey("ERROR_PVP_ROOM_JOIN_PASS_INVALID"));
			}
		}
	}

	public void OnCancel()
	{
		GestureManager.Instance.SwipeReset();
		base.Hide();
	}

	private void ShowInputError(string title, string msg)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Title", title);
		data.Add("Message", msg);
		data.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

		UIManager.ShowModal("ModalMessage", data, delegate (Dictionary<string, object> result) {
			Hide();
		});
	}

	private bool isVaild(ref string _id)
	{
		// Only int.TryParse decides the result: "0123" and "-5" pass, while "12a", "" and values
		// beyond the int range fail.
		bool valid = true;
		int value = 0;
		if (string.IsNullOrEmpty(_id))
		{
			valid = false;
		}

		if (!int.TryParse(_id, out value))
		{
			valid = false;
		}
		return valid;
	}

	private void RequestLobbyInfo(string _password)
	{
		if (APIAgent.Instance != null)
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_nPvpPassword = _password;
			// GetRoomSucess and GetRoomFail are named here as the success and failure handlers of
			// the room-info request.
			APIAgent.Instance.Access(APIAccessId.ID.API_ArenaFriendRoomInfo, this, "GetRoomSucess", "GetRoomFail", param);
		}
		else
		{
			GetRoomFail();
		}
	}

	private void GetRoomSucess()
	{
		// Closes this window first and then opens the battle-ready modal, taking the rental deck
		// from this window's own input data.
		this.Hide();
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "JoinType", PvPInfomation.JOIN_TYPE.PRIVATE_JOIN );
		data.Add( "RentalDeck", GetData<RentalDeckDetail>( "RentalDeck" ) );
		UIManager.ShowModal( "PopupPvPBattleReady", data, null );
	}

	private void GetRoomFail()
	{
		Hide();
	}

	public override void Hide()
	{
		try
		{
			clickedFlag = false;
			// Routes through OnCancel, so every close also resets swipe state and ends in
			// base.Hide.
			OnCancel();
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}
}
