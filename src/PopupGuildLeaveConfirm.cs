/*
 * Asks the player to confirm leaving or disbanding the guild; the "isBreakUp" data flag read in
 * Initialize picks which one. The yes button locks the window and sends a request for the player's
 * own guild ID. The lock stays set until the API agent calls back to cbLeaveSuccess or cbReqFail,
 * which are named as strings. Success shows a toast, reloads the guild chat top and closes every
 * modal; failure unlocks and hands the error to GuildManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドの脱退・解散の確認（PopupGuildMenu が isBreakUp で呼び分けます）
/// はいで GUILD_LEAVE / GUILD_BREAK_UP を送り、成功したらギルドを抜けた状態でギルドの画面を閉じます
/// </summary>
public class PopupGuildLeaveConfirm : UIWindow
{
	[SerializeField] UILabel			m_titleLabel			= null;
	[SerializeField] UILabel			m_detailLabel			= null;

	bool								m_isLock				= false;
	bool								m_isBreakUp				= false;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		// The window defaults to leaving when the flag is absent.
		m_isBreakUp = UIUtil.GetData(m_data, "isBreakUp", false);

		// タイトルはメニューの項目名（GUILD_MENU_{PERMISSION}）と同じ
		GuildMemberData.PERMISSION menu = m_isBreakUp ? GuildMemberData.PERMISSION.GUILD_BREAKUP : GuildMemberData.PERMISSION.LEAVE;
		// The permission's integer value is formatted with two digits, so a value of 3 would give
		// the key GUILD_MENU_03.
		m_titleLabel.text	= UIManager.LocalizeKey(string.Format("GUILD_MENU_{0:00}", (int)menu));
		m_detailLabel.text	= UIManager.LocalizeKey(m_isBreakUp ? "GUILD_BREAKUP_CONFIRM" : "GUILD_LEAVE_CONFIRM");
		m_isLock = false;
	}

	public void	BtnYes()
	{
		if( m_isLock ){	return;	}m_isLock = true;

		var apiParam	=	new APIAccessParameter();
		apiParam.m_parameterDictionary	=	new Dictionary<string, System.Object>();
		apiParam.m_parameterDictionary.Add( "gdId",	Singleton<GuildManager>.Instance.GetMyGuild().GuildId );

		// The callbacks are passed by name, so they must match the private methods below.
		APIAgent.Instance.Access(	m_isBreakUp ? APIAccessId.ID.GUILD_BREAK_UP : APIAccessId.ID.GUILD_LEAVE, this,
									"cbLeaveSuccess", "cbReqFail",
									apiParam);
	}

	public void	BtnNo()
	{
		// While a request is pending, the window cannot be dismissed.
		if( m_isLock ){	return;	}
		Hide();
	}

	private void	cbLeaveSuccess()
	{
		m_isLock	= false;

		GuildManager.ShowToast( UIManager.LocalizeKey(m_isBreakUp ? "GUILD_BREAKUP_DONE" : "GUILD_LEAVE_DONE") );

		// ギルドチャットを抜けてギルドトップを閉じ、メニューとこの確認も閉じます
		Singleton<ChatManager>.Instance.ReloadGuildTop(true);
		UIManager.HideAllModals();
	}

	/// <summary>
	/// Unlocks so the user can try again; error display is left to GuildManager.
	/// </summary>
	private void	cbReqFail( object _cbarg=null )
	{
		m_isLock		= false;
		Singleton<GuildManager>.Instance.HandleAPIError( _cbarg, this, false );
	}
}
