/*
 * A confirmation dialog asks whether to join a multiplayer lobby, showing the stage's weak
 * attribute as a sprite and as text. The caller passes Join and NotJoin actions; a Yes click runs
 * Join and disarms NotJoin, while No, Hide, Back or the lobby closing run NotJoin.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalMultiFilterCoution : UIWindow
{
	#region Serialize member

	[SerializeField]
	private UISprite m_stageWeakAttr;

	[SerializeField]
	private UILabel m_weakAttrDetail;

	#endregion

	private bool clickedFlag;
	System.Action JoinLobby_Callback;
	System.Action NotJoin_Callback;

	#region callback methods

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		this.clickedFlag = false;

		int weakAttr = 0;

		if( null != data )
		{
			if( data.ContainsKey("Join") )
			{
				// Entries that are not an Action become null and are skipped when called.
				this.JoinLobby_Callback = data["Join"] as System.Action;
			}
			if( data.ContainsKey("NotJoin") )
			{
				this.NotJoin_Callback = data["NotJoin"] as System.Action;
			}
			weakAttr = UIUtil.GetData<int>(data, "weakAttr", 0);
		}

		// Closing the lobby also closes this dialog through Hide, which runs NotJoin.
		MultiplayerSystem.Lobby.AddCloseCallBack(this.Hide);	// To prevent when lobby was closed in cause Auto-Match

		// A missing or non-positive weakAttr logs an error and leaves the sprite and label
		// untouched.
		if( 0 >= weakAttr )
		{
			UnityEngine.Debug.LogError("irregular WeakAttr=" + weakAttr);
			return;
		}

		if( null != this.m_stageWeakAttr )
		{
			MonsterManager.SetAttributeSprite(weakAttr, this.m_stageWeakAttr);
		}
		if( null != this.m_weakAttrDetail )
		{
			// The label's existing text is used as the format string; the attribute name comes
			// from a key such as SUMMON_TOP_ELEMENTAL_3.
			this.m_weakAttrDetail.text = UIUtil.Format(this.m_weakAttrDetail.text, UIManager.LocalizeKey("SUMMON_TOP_ELEMENTAL_"+weakAttr));
		}
	}

	public void JoinYes()
	{
		if (this.clickedFlag)
			return;
		
		this.clickedFlag = true;

		if(this.JoinLobby_Callback != null)
		{
			this.JoinLobby_Callback();
		}

		// Clearing NotJoin keeps a later Hide or Back from also reporting a decline.
		this.NotJoin_Callback = null;
	}

	public void JoinNo()
	{
		if (this.clickedFlag)
			return;

		this.clickedFlag = true;

		this.Hide();
	}

	public override void Hide()
	{
		if(this.NotJoin_Callback != null)
		{
			this.NotJoin_Callback();
		}

		base.Hide();
	}

	public override void OnBack()
	{
		if(this.NotJoin_Callback != null)
		{
			this.NotJoin_Callback();
		}

		base.OnBack();
	}

	#endregion
}
