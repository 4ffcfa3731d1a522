/*
 * Offers two ways into a private arena match: creating a room opens PopupPvPBattleReady, and
 * entering a code opens PopupPvPCodeInput. Both actions close this popup first and pass on the
 * RentalDeck it received. The caller's optional "LoadParty" and "DestoryParty" actions let room
 * creation destroy the caller's party widget and rebuild it when the battle-ready modal closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvpSelect_F : UIWindow
{
	private System.Action m_LoadPartyHolderAction = null;
	private System.Action m_DestroyPartyAction = null;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		GestureManager.Instance.IsOtherUI = true;
		// Each action stays null when its key is absent, and the calls below then skip it.
		if (data != null && data.ContainsKey("LoadParty"))
		{
			m_LoadPartyHolderAction = (System.Action)data["LoadParty"];
		}

		if (data != null && data.ContainsKey("DestoryParty"))
		{
			m_DestroyPartyAction = (System.Action)data["DestoryParty"];
		}
	}

	public void OnCreateRoom()
	{
		this.OnCancel();

		if (m_DestroyPartyAction != null)
		{
			m_DestroyPartyAction();
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("JoinType", PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM );
		data.Add( "RentalDeck", GetData<RentalDeckDetail>( "RentalDeck" ) );
		UIManager.ShowModal("PopupPvPBattleReady", data, delegate (Dictionary<string, object> dict) {
			if (m_LoadPartyHolderAction != null)
			{
				m_LoadPartyHolderAction();
			}
		}, false);

	}

	public void OnEntryRoom()
	{
		OnCancel();

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "RentalDeck", GetData<RentalDeckDetail>( "RentalDeck" ) );
		UIManager.ShowModal("PopupPvPCodeInput", data, null);
	}

	public void OnCancel()
	{
		GestureManager.Instance.SwipeReset();
		this.Hide();
	}

	public override void OnFinal()
	{
		// Swipe state is also reset on final teardown, not only on cancel.
		GestureManager.Instance.SwipeReset();
		base.OnFinal();
	}
}
